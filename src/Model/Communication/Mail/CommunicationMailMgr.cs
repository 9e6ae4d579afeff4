/*
 * Connects a mail-creation thread to a mail-sending thread. The creation thread raises
 * SendMailEvent, which arrives at AddSendMailData. That method builds a MailSendItem from the
 * current MailSetting and queues it on the send thread. Initialize must run before
 * SetMailSettingList or AddSendMailData, and SetMailEnvironment must run before any mail is
 * queued, because a null setting makes AddSendMailData throw. Initialize and UnInitialize each
 * tear down any existing thread first, so calling Initialize again restarts both threads.
 */
using GaldaLix.Model.Common;
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.Mail
{
    internal class CommunicationMailMgr
    {
        /// <summary>
        /// Public so callers can reach the creation thread; it is null until Initialize runs and
        /// becomes null again after UnInitialize.
        /// </summary>
        public CreateMailThread CreateMailThread;
        private MailSendThread ThreadMailSend;

        /// <summary>
        /// Set only through SetMailEnvironment and read again on every AddSendMailData call, so a
        /// new setting applies only to mail queued after it.
        /// </summary>
        private Data.info.MailSetting EnvironmentMail;

        public void Initialize()
        {
            // The send thread starts first because the creation thread may raise SendMailEvent as
            // soon as it starts, and AddSendMailData then needs ThreadMailSend to exist.
            InitializeMailSendThread();
            InitializeCreateMailThread();
        }

        public void UnInitialize()
        {
            UnInitializeMailSendThread();
            UnInitializeCreateMailThread();
        }

        /// <summary>
        /// メール作成スレッド開始
        /// </summary>
        private void InitializeCreateMailThread()
        {
            // Stops any earlier instance so that a repeated call does not leave two creation
            // threads running.
            UnInitializeCreateMailThread();

            CreateMailThread = new CreateMailThread();
            // Subscribed before Start so that no event raised by the new thread is missed.
            CreateMailThread.CreateMailThreadObject.SendMailEvent += AddSendMailData;

            CreateMailThread.Start();
        }

        /// <summary>
        /// メール作成スレッド終了
        /// </summary>
        private void UnInitializeCreateMailThread()
        {
            if (CreateMailThread != null)
            {
                CreateMailThread.Stop();
                CreateMailThread = null;
            }
        }

        public void SetMailSettingList(List<Data.info.MailNotificationSetting> mailSettings)
        {
            // Throws NullReferenceException if Initialize has not run, because CreateMailThread is
            // still null.
            CreateMailThread.CreateMailThreadObject.SetMailSettingList(mailSettings);
        }

        /// <summary>
        /// メール送信スレッド開始
        /// </summary>
        private void InitializeMailSendThread()
        {
            UnInitializeMailSendThread();

            ThreadMailSend = new MailSendThread();
            ThreadMailSend.Start();
        }

        /// <summary>
        /// メール送信スレッド終了
        /// </summary>
        private void UnInitializeMailSendThread()
        {
            if (ThreadMailSend != null)
            {
                ThreadMailSend.Stop();
                ThreadMailSend = null;
            }
        }

        /// <summary>
        /// 送信メール要求を追加
        /// </summary>
        /// <param name="addressTo">送信先メールアドレス</param>
        /// <param name="sendMailData">メール情報</param>
        public void AddSendMailData(string addressTo,MailData sendMailData)
        {
            if (EnvironmentMail == null)
            {
                throw new System.NotImplementedException("");
            }

            // When notification is switched off, the request is dropped silently instead of being
            // queued.
            if (!EnvironmentMail.MailNotificationFlag)
            {
                // メール通知なし
                return;
            }

            MailSendItem sendItem = ParseMailSendItem(addressTo,sendMailData);
            ThreadMailSend.MailSendThreadObject.AddSendMailData(sendItem);
        }

        public void SetMailEnvironment(Data.info.MailSetting mailSetting)
        {
            EnvironmentMail = mailSetting;
        }

        /// <summary>
        /// Data.info.MailSetting -> Mail.MailSendItem
        /// </summary>
        private MailSendItem ParseMailSendItem(string addressTo,MailData sendMailData)
        {
            MailSendItem item;

            if (EnvironmentMail == null)
            {
                throw new System.NotImplementedException();
            }

            // SmtpAuth = { ... } is a nested object initializer: it sets fields on the
            // SmtpAuthentication instance already created by the MailSendItem constructor rather
            // than assigning a new one.
            item = new MailSendItem()
            {
                ServerAddress = EnvironmentMail.MailSMTPServerAddress,
                ServerPort = EnvironmentMail.SMTPServerPort,
                SmtpAuth =
                          {
                            EnableSmtpAuth = EnvironmentMail.SMTPAuthntication,
                            UserName = EnvironmentMail.SMTPServerUserName,
                            Password = EnvironmentMail.SMTPServerPassword
                          },
                EnableSSL = EnvironmentMail.TLSAuthntication,
                AddressFrom = EnvironmentMail.FromAddress,
                AddressTo = addressTo,

                SendData = sendMailData,

            };

            return item;
        }
    }
}
