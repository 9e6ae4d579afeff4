using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.View.Common;

namespace GaldaLix.View
{
    /// <summary>
    /// アプリケーションパスワード解除画面
    /// Asks for the application password, at start (ApplicationInitialize, shown from the splash thread) or to
    /// unlock the locked application (ApplicationNormal). DialogResult is true when the password matches the
    /// one held in the environment settings.
    /// </summary>
    public partial class AppPasswordUnlockWindow : Window
    {
        public enum WindowMode
        {
            ApplicationInitialize,  // 起動時
            ApplicationNormal,      // アプリケーションロック解除
        }

        private readonly WindowMode Mode;

        public AppPasswordUnlockWindow(WindowMode mode)
        {
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
            Mode = mode;
            if (mode == WindowMode.ApplicationInitialize)
            {
                // 起動時はオーナーがいないので画面中央に表示する
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                ShowInTaskbar = true;
                Topmost = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            passwordBox.Focus();
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            string appPassword = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword ?? string.Empty;
            if (passwordBox.Password != appPassword)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_PASSWORD_INCORRECT, MSG_BUTTON.OK, null, this);
                passwordBox.Clear();
                passwordBox.Focus();
                return;
            }
            DialogResult = true;
        }
    }
}
