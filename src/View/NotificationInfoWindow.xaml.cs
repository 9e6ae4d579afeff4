using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// メール通知設定画面（動作設定のメールタブから）
    /// One notification recipient: the address and the events (errors, warnings, notifications, network
    /// errors) mailed to it, through NotificationInfoViewModel.
    /// </summary>
    public partial class NotificationInfoWindow : Window
    {
        private readonly NotificationInfoViewModel ViewModel;

        /// <param name="setting">編集する設定（新規は null）</param>
        public NotificationInfoWindow(MailNotificationSetting setting)
        {
            InitializeComponent();
            ViewModel = new NotificationInfoViewModel(setting);
            this.DataContext = ViewModel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
        }

        /// <summary>入力された設定</summary>
        public MailNotificationSetting GetMailNotificationSetting()
        {
            return ViewModel.GetMailNotificationNewData();
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            if (!ViewModel.EnableOK)
            {
                return;
            }
            DialogResult = true;
        }
    }
}
