using System.Net.Http;
using System.Security.Cryptography;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    /// <summary>
    /// PJLinkで使用する、認証情報を持った構造体
    /// </summary>
    public class PJLinkAuthentication
    {
        /// <summary> 認証が成功したかどうか</summary>
        public bool IsAuthenticationSuccess;

        /// <summary>[o] 認証を行ったかどうか true:する false:しない</summary>
        public bool IsAuthentication;

        /// <summary>ダイジェスト値</summary>
        public string Digest = "";

        /// <summary>認証文字列だったもの(16進数)</summary>
        public string RandomNumber = "";
    }
}
