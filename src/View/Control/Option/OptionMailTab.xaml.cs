using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;

namespace GaldaLix.View.Control.Option
{
    /// <summary>
    /// Option画面;メールのタブ
    /// The mail server settings (MailSetting) and the recipients with their notified events
    /// (MailNotificationSetting, edited in NotificationInfoWindow). CommitData writes them to the environment
    /// settings; MonitorEngine.SaveEnvironmentInfo (main window, after OK) saves them and hands them to the mailer.
    /// </summary>
    public partial class OptionMailTab : UserControl
    {
        /// <summary>編集中の通知先（環境情報の複製）</summary>
        private readonly ObservableCollection<MailNotificationSetting> NotificationSettings = new ObservableCollection<MailNotificationSetting>();

        public OptionMailTab()
        {
            InitializeComponent();

            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            MailSetting mail = env.MailSetting;
            chkMailNotification.IsChecked = mail.MailNotificationFlag;
            textServer.Text = mail.MailSMTPServerAddress;
            textPort.Text = mail.SMTPServerPort.ToString();
            chkTLS.IsChecked = mail.TLSAuthntication;
            chkSMTPAuth.IsChecked = mail.SMTPAuthntication;
            textUserName.Text = mail.SMTPServerUserName;
            passwordBox.Password = mail.SMTPServerPassword ?? string.Empty;
            textFromAddress.Text = mail.FromAddress;

            foreach (MailNotificationSetting setting in env.MailNotificationSettings)
            {
                NotificationSettings.Add((MailNotificationSetting)setting.Clone());
            }
            listAddress.ItemsSource = NotificationSettings;
        }

        /// <summary>入力値の確認（通知する場合はサーバー・ポート・送信元が必要）</summary>
        public bool CheckData()
        {
            if (chkMailNotification.IsChecked != true)
            {
                return true;
            }
            int port;
            string message = null;
            if (string.IsNullOrWhiteSpace(textServer.Text))
            {
                message = "Enter the SMTP server.";
            }
            else if (!int.TryParse(textPort.Text, out port) || port < MailSetting.MailPort_Min_Value || MailSetting.MailPort_Max_Value < port)
            {
                message = string.Format("Enter a value from {0} to {1}.", MailSetting.MailPort_Min_Value, MailSetting.MailPort_Max_Value);
            }
            else if (string.IsNullOrWhiteSpace(textFromAddress.Text))
            {
                message = "Enter the sender address.";
            }
            if (message != null)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, message, MSG_BUTTON.OK, null, Window.GetWindow(this));
                return false;
            }
            return true;
        }

        /// <summary>設定を内部データに確定</summary>
        public bool CommitData()
        {
            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            MailSetting mail = env.MailSetting;
            mail.MailNotificationFlag = chkMailNotification.IsChecked == true;
            mail.MailSMTPServerAddress = textServer.Text.Trim();
            int port;
            if (int.TryParse(textPort.Text, out port))
            {
                mail.SMTPServerPort = port;
            }
            mail.TLSAuthntication = chkTLS.IsChecked == true;
            mail.SMTPAuthntication = chkSMTPAuth.IsChecked == true;
            mail.SMTPServerUserName = textUserName.Text;
            mail.SMTPServerPassword = passwordBox.Password;
            mail.FromAddress = textFromAddress.Text.Trim();

            env.MailNotificationSettings.Clear();
            env.MailNotificationSettings.AddRange(NotificationSettings);
            return true;
        }

        private void ClickAddButton(object sender, RoutedEventArgs e)
        {
            if (MailNotificationSetting.MaxItemCount <= NotificationSettings.Count)
            {
                return;
            }
            NotificationInfoWindow dlg = new NotificationInfoWindow(null);
            dlg.Owner = Window.GetWindow(this);
            if (dlg.ShowDialog() == true)
            {
                NotificationSettings.Add(dlg.GetMailNotificationSetting());
            }
        }

        private void ClickEditButton(object sender, RoutedEventArgs e)
        {
            EditSelected();
        }

        private void ListAddress_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            EditSelected();
        }

        private void EditSelected()
        {
            int index = listAddress.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            NotificationInfoWindow dlg = new NotificationInfoWindow(NotificationSettings[index]);
            dlg.Owner = Window.GetWindow(this);
            if (dlg.ShowDialog() == true)
            {
                NotificationSettings[index] = dlg.GetMailNotificationSetting();
            }
        }

        private void ClickDeleteButton(object sender, RoutedEventArgs e)
        {
            int index = listAddress.SelectedIndex;
            if (index >= 0)
            {
                NotificationSettings.RemoveAt(index);
            }
        }
    }
}
