/*
 * Sends one plain mail over SMTP with System.Net.Mail and reports the outcome as a
 * MailClientResult instead of throwing. A caller builds the client with a server address and port,
 * can set SMTP credentials and SSL, and then calls SendMail. Each call opens its own SmtpClient
 * and disposes it afterwards. DebugModeSSLAuthentication installs a certificate check on the
 * process-wide ServicePointManager, and the finalizer removes it again. MailData,
 * SmtpAuthentication and MailClientResult are the small carrier types passed between this client,
 * MailSendItem and the send thread.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using GaldaLix.Common;

namespace GaldaLix.Model.Communication.Mail
{
    /// <summary>
    /// メールクライアント
    /// </summary>
    class MailClient
    {
        /// <summary>SMTPサーバポート</summary>
        int ServerPort;
        /// <summary>SMTPサーバアドレス</summary>
        string ServerAddress = string.Empty;
        /// <summary>SMTP認証情報</summary>
        SmtpAuthentication SmptAuth;
        /// <summary>SSL接続フラグ</summary>
        bool EnableSSL;
        
        /// <summary>
        /// Set only by DebugModeSSLAuthentication; it tells the finalizer and the validation
        /// callback that this instance installed the global certificate callback.
        /// </summary>
        bool EnableDebugModeSSLAuthentication;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverAddress">サーバーアドレス</param>
        /// <param name="serverPort">サーバーポート番号</param>
        public MailClient(string serverAddress, int serverPort)
        {
            ServerAddress       = serverAddress;
            ServerPort          = serverPort;
            // Starts with authentication disabled, so SendMail sends without credentials unless
            // SetSmtpAuthentication supplies them.
            SmptAuth            = new SmtpAuthentication();
            EnableSSL           = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~MailClient()
        {
            // ServicePointManager.ServerCertificateValidationCallback is static, so clearing it
            // affects every connection in the process, not just this client. The check makes sure
            // it is cleared only if this instance had installed it.
            if (EnableDebugModeSSLAuthentication == true)
            {
                // デバッグ用コールバック設定を無効にする
                System.Net.ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>
        /// SMTP認証情報設定
        /// </summary>
        /// <param name="param">認証情報</param>
        public void SetSmtpAuthentication(SmtpAuthentication param) { SmptAuth = param; }
        
        /// <summary>
        /// SSL利用の設定
        /// </summary>
        /// <param name="enableSSL">SSL利用設定</param>
        public void SetSSL(bool enableSSL) { EnableSSL = enableSSL; }

        /// <summary>
        /// メール送信
        /// </summary>
        /// <param name="addressFrom">送信元メールアドレス</param>
        /// <param name="addressTo">送信先メールアドレス</param>
        /// <param name="sendData">件名と本文</param>
        public MailClientResult SendMail(string addressFrom, string addressTo, MailData sendData)
        {
            // Starts as Success with status Ok; only a caught exception changes it, so reaching
            // the end of the try means the send succeeded.
            MailClientResult result = new MailClientResult();

            try
            {
                // A malformed address throws FormatException here; it is caught below and reported
                // as SmtpError with GeneralFailure.
                MailAddress fromAddress = new MailAddress(addressFrom);
                MailAddress toAddress   = new MailAddress(addressTo);

                using (MailMessage mailMessage = new MailMessage(fromAddress, toAddress))
                {
                    mailMessage.Subject = sendData.Subject;            // 件名をセット
                    mailMessage.Body    = sendData.Body;               // 本文をセット

                    using (SmtpClient smtpClient = new SmtpClient(ServerAddress, ServerPort))
                    {
                        smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                        // SmptAuth is whatever object SetSmtpAuthentication handed in; if that was
                        // null, this line throws and the generic catch handles it.
                        if (SmptAuth.EnableSmtpAuth)
                        {
                            // 認証情報を要求された
                            smtpClient.Credentials = new NetworkCredential(SmptAuth.UserName, SmptAuth.Password);
                        }

                        if (EnableSSL)
                        {
                            // SSLを使用する
                            smtpClient.EnableSsl = true;
                        }
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("MailClient.SendMail SendTo[{0}]", addressTo));

                        // 送信
                        smtpClient.Send(mailMessage);
                    }
                }
            }
            catch (SmtpException ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailClient.SendMail SmtpException", ex);
                // Only this branch keeps the server's real status code, for example
                // MailboxUnavailable when the recipient is rejected; every other failure reports
                // GeneralFailure.
                result.Kind = MailClientResult.ErrorKind.SmtpError;
                result.SmtpStatus = ex.StatusCode;
            }
            catch (InvalidOperationException ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailClient.SendMail InvalidOperationException", ex);
                result.Kind = MailClientResult.ErrorKind.SmtpError;
                result.SmtpStatus = SmtpStatusCode.GeneralFailure;
            }
            catch (AuthenticationException ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailClient.SendMail AuthenticationException", ex);
                result.Kind = MailClientResult.ErrorKind.SmtpError;
                result.SmtpStatus = SmtpStatusCode.GeneralFailure;
            }
            catch (FormatException ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailClient.SendMail FormatException", ex);
                result.Kind = MailClientResult.ErrorKind.SmtpError;
                result.SmtpStatus = SmtpStatusCode.GeneralFailure;
            }
            catch (Exception ex)
            {
                // Catches everything else, including a null sendData or an empty address, so
                // SendMail always returns a result. This method only ever produces Success or
                // SmtpError, never Internal.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailClient.SendMail Exception", ex);
                result.Kind = MailClientResult.ErrorKind.SmtpError;
                result.SmtpStatus = SmtpStatusCode.GeneralFailure;
            }

            return result;
        }

        public bool DebugModeSSLAuthentication(bool debugEnable)
        {
            bool result = false;
            
            // Returns true only when SSL is enabled on this client and debugEnable is true;
            // otherwise nothing changes and false is returned.
            if ((EnableSSL == true) && (debugEnable == true))
            {
                // Recorded so that the finalizer knows to clear the global callback later.
                EnableDebugModeSSLAuthentication = true;

                // デバッグ用コールバック設定を有効にする
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);

                result = true;
            }

            return result;
        }

        private bool OnRemoteCertificateValidationCallback(object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when the TLS policy check reported no errors;
            // with the flag off, every certificate is rejected.
            if  (EnableDebugModeSSLAuthentication == true)
            {
                // 検証に通った証明書のみ送信可能
                return sslPolicyErrors == SslPolicyErrors.None;
            }
            return false;
        }
    }

    /// <summary>
    /// メールクライアントの結果
    /// </summary>
    public class MailClientResult
    {
        /// <summary>エラー種別</summary>
        public enum ErrorKind
        {
            /// <summary>送信成功</summary>
            Success = 0,

            /// <summary>内部エラー</summary>
            Internal,

            /// <summary>SMTPエラー</summary>
            SmtpError,
        }

        /// <summary>エラー種別</summary>
        public ErrorKind Kind;

        /// <summary>SMTPステータス</summary>
        public SmtpStatusCode SmtpStatus;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MailClientResult()
        {
            // These defaults describe a successful send, which SendMail returns unchanged when no
            // exception occurs.
            Kind = ErrorKind.Success;
            SmtpStatus = SmtpStatusCode.Ok;
        }
    }

    /// <summary>
    /// メールデータ
    /// </summary>
    public class MailData
    {
        /// <summary>Subject(タイトル)</summary>
        public string Subject;

        /// <summary>Body(本文)</summary>
        public string Body;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MailData()
        {
            // Empty strings rather than null, so a default instance always carries usable text.
            Subject = string.Empty;
            Body = string.Empty;

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MailData(string subject,string body)
        {
            Subject = subject;
            Body = body;
        }
    }

    /// <summary>
    /// SMTP認証情報
    /// </summary>
    public class SmtpAuthentication
    {
        /// <summary>SMTP認証使用フラグ</summary>
        public bool EnableSmtpAuth;

        /// <summary>ユーザ名</summary>
        public string UserName;

        /// <summary>パスワード</summary>
        public string Password;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SmtpAuthentication()
        {
            // Defaults to no authentication, which SendMail treats as sending without credentials.
            EnableSmtpAuth = false;
            UserName = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SmtpAuthentication(bool enableAuth, string username, string password)
        {
            EnableSmtpAuth = enableAuth;
            UserName = username;
            Password = password;
        }
    }
}
