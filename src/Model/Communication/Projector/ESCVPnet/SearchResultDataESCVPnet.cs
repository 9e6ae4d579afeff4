using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.Search;



namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// 概要) SearchResultDataESCVPnet データクラス
    /// </summary>
    public class SearchResultDataESCVPnet : SearchResultData
    {
        #region


        /// <summary>
        /// 概要) プロジェクタ名
        /// </summary>
        public string ProjectorName;

        /// <summary>
        /// 概要) IMType
        /// </summary>
        public byte IMType;

        /// <summary>
        /// 概要) コマンドタイプ
        /// </summary>
        public byte CommandType;

        /// <summary>
        /// 概要) コンストラクタ
        /// </summary>
        public SearchResultDataESCVPnet(string ipAddress, int port, string name, byte byteIMType, byte byteCommandType)
            : base(ProjectorProtocol.ESCVPnet, ipAddress, port)
        {
            this.ProjectorName = name;
            this.IMType = byteIMType;
            this.CommandType = byteCommandType;
        }

        #endregion
    }
}
