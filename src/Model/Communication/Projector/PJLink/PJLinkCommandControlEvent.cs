namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// コマンドイベント情報
    /// </summary>
    public class PJLinkCommandControlEvent
    {
        /// <summary>
        /// PJLink class
        /// </summary>
        public int PJLinkClass;

        /// <summary>
        /// 命令kind
        /// </summary>
        public PJLinkCommand.PJLINK_COMMAND_ID Kind;

        /// <summary>
        /// 入力切替ソースのパラメータ
        /// </summary>
        public string Param = string.Empty;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="pjlinkClass">PJLink class</param>
        /// <param name="kind">命令kind</param>
        /// <param name="param">入力切替ソースのパラメータ</param>
        public PJLinkCommandControlEvent(int pjlinkClass, PJLinkCommand.PJLINK_COMMAND_ID kind, string param)
        {
            Init();
            this.PJLinkClass = pjlinkClass;
            this.Kind = kind;
            this.Param = param;
        }

        /// <summary>
        /// フィールドを初期化する
        /// </summary>
        public void Init()
        {
            this.PJLinkClass = 0;
            this.Kind = PJLinkCommand.PJLINK_COMMAND_ID.UNKOWN;
            this.Param = string.Empty;
        }
    }
}
