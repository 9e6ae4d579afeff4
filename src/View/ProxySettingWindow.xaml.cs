using System.Windows;
using GaldaLix.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// プロキシ設定画面（動作設定の監視タブから）
    /// The proxy used to reach the update web server (ProxySettingViewModel); OK commits it to the environment
    /// settings, which the option window's OK saves.
    /// </summary>
    public partial class ProxySettingWindow : Window
    {
        private readonly ProxySettingViewModel ViewModel = new ProxySettingViewModel();

        public ProxySettingWindow()
        {
            InitializeComponent();
            this.DataContext = ViewModel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
            passwordBox.Password = ViewModel.Password ?? string.Empty;
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            ViewModel.Password = passwordBox.Password;
            ViewModel.CommitProxySetting();
            DialogResult = true;
        }
    }
}
