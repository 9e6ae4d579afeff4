/*
 * Holds everything one queued mail needs: SMTP server and port, credentials, SSL flag, addresses
 * and content. CommunicationMailMgr fills it, and the send thread reads it to build a MailClient.
 */
namespace GaldaLix.Model.Communication.Mail
{
    /// <summary>
    /// メール送信情報
    /// </summary>
    public class MailSendItem
    {
        /// <summary>SMTPサーバアドレス</summary>
        public string ServerAddress = string.Empty;

        /// <summary>SMTPサーバポート</summary>
        public int ServerPort;

        /// <summary>SMTP認証フラグ</summary>
        public SmtpAuthentication SmtpAuth;

        /// <summary>SSL接続フラグ</summary>
        public bool EnableSSL;

        /// <summary>FROM-アドレス</summary>
        public string AddressFrom = string.Empty;

        /// <summary>TO-アドレス</summary>
        public string AddressTo = string.Empty;

        /// <summary>メール情報</summary>
        public MailData SendData;

        /// <summary>
        /// メール情報
        /// </summary>
        public MailSendItem()
        {
            // 初期化
            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Init creates new SmtpAuth and SendData objects, so calling it again detaches the
            // item from any instances it shared before.
            ServerAddress = string.Empty;
            ServerPort = 0;

            // SMTP認証情報初期化
            SmtpAuth = new SmtpAuthentication();

            EnableSSL = false;

            AddressFrom = string.Empty;
            AddressTo = string.Empty;
            SendData = new MailData();
        }
    }
}
