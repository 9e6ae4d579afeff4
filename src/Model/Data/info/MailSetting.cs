using System;

using GaldaLix.Common;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// E-mail settings
    /// </summary>
    class MailSetting : ICloneable
    {
        public const int tlsPortNumEnable = 587;
        public const int tlsPortNumDisable = 25;

        public const int MailPort_Min_Value = 1;
        public const int MailPort_Max_Value = 65535;

        /// <summary>
        /// Are you using e-mail correspondence? ON/OFF
        /// </summary>
        public bool MailNotificationFlag;

        /// <summary>
        /// SMTP server address
        /// </summary>
        public string MailSMTPServerAddress;

        /// <summary>
        /// SMTP server port
        /// </summary>
        public int SMTPServerPort;

        /// <summary>
        /// Is TLS used? ON/OFF
        /// </summary>
        public bool TLSAuthntication;

        /// <summary>
        /// SMTP authentication required? ON/OFF
        /// </summary>
        public bool SMTPAuthntication;

        /// <summary>
        /// SMTP server user name
        /// </summary>
        public string SMTPServerUserName;

        /// <summary>
        /// SMTP server password
        /// </summary>
        public string SMTPServerPassword;

        /// <summary>
        /// Originator to be displayed to the SMTP server
        /// </summary>
        public string FromAddress;

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        public bool CopyData(MailSetting newMailSetting)
        {
            try
            {
                MailNotificationFlag = newMailSetting.MailNotificationFlag;
                MailSMTPServerAddress = newMailSetting.MailSMTPServerAddress;
                SMTPServerPort = newMailSetting.SMTPServerPort;
                TLSAuthntication = newMailSetting.TLSAuthntication;
                SMTPAuthntication = newMailSetting.SMTPAuthntication;
                SMTPServerUserName = newMailSetting.SMTPServerUserName;
                SMTPServerPassword = newMailSetting.SMTPServerPassword;
                FromAddress = newMailSetting.FromAddress;
            }
            catch
            {
                return false;
            }

            return true;

        }

    }
}
