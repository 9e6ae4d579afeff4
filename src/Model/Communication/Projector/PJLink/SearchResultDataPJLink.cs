using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Communication.Projector.Common;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// PJLink 検索結果用データクラス
    /// </summary>
    public class SearchResultDataPJLink : SearchResultData
    {
        // PJLink属性
        /// <summary>PJLink Class</summary>
        public int PJLinkClass;
        /// <summary>エラー状態</summary>
        public PJLinkClient.ErrorCodePJLink Status;
        /// <summary>MACアドレス</summary>
        public string MacAddress = string.Empty;
        /// <summary>プロジェクタ名</summary>
        public string ProjectorName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ipAddress"></param>
        public SearchResultDataPJLink(string ipAddress, int port)
            : base(ProjectorProtocol.PJLink, ipAddress, port)
        {
        }
    }
}
