namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// PJLink要求応答("%1POWR=1"など)のパース結果
    /// </summary>
    public class PJLinkParceRequestCommand
    {
        /// <summary>PJLinkクラス</summary>
        public int Class;

        /// <summary>コマンド(4文字)</summary>
        public string Command = string.Empty;

        /// <summary>パラメータ('='以降)</summary>
        public string Param = string.Empty;

        /// <summary>エラー状態</summary>
        public PJLinkStatus Status = new PJLinkStatus();

        public PJLinkParceRequestCommand()
        {
            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            Class = 0;
            Command = string.Empty;
            Param = string.Empty;
            Status.SetErrorSuccess();
        }
    }
}
