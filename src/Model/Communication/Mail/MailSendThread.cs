/*
 * Thread wrapper whose work object is a MailSendThreadObject. The MailSendThreadObject property
 * casts the base ThreadObject back to that type so callers can queue mail on it.
 */
using GaldaLix.Model.Common;

namespace GaldaLix.Model.Communication.Mail
{
    /// <summary>
    /// メール送信スレッド
    /// </summary>
    internal class MailSendThread : BaseThread
    {
        /// <summary>メール送信スレッドオブジェクト</summary>
        public MailSendThreadObject MailSendThreadObject { get { return (MailSendThreadObject)ThreadObject; } }

        /// <summary>コンストラクタ</summary>
        public MailSendThread() : base(new MailSendThreadObject())
        {
        }

        ~MailSendThread()
        {
        }

    }
}
