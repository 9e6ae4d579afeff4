using System.Windows;
using GaldaLix.Common;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// アプリケーションパスワード変更画面
    /// The old password must match the current one and the new one must be typed twice the same; then
    /// AppPasswordEditViewModel.SetNewPassword stores it (environment settings, database, registry).
    /// </summary>
    public partial class AppPasswordEditWindow : Window
    {
        private readonly AppPasswordEditViewModel ViewModel = new AppPasswordEditViewModel();

        public AppPasswordEditWindow()
        {
            InitializeComponent();
            this.DataContext = ViewModel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            ViewModel.OldPassword = passwordOld.Password;
            ViewModel.NewPassword = passwordNew.Password;
            ViewModel.ConfirmPassword = passwordConfirm.Password;

            if (!ViewModel.CheckOldPassword())
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.OldPWErrorMsg, MSG_BUTTON.OK, null, this);
                passwordOld.Clear();
                passwordOld.Focus();
                return;
            }
            if (!ViewModel.CheckNewPassword())
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.NewPWErrorMsg, MSG_BUTTON.OK, null, this);
                passwordConfirm.Clear();
                passwordConfirm.Focus();
                return;
            }

            if (!ViewModel.SetNewPassword(ViewModel.NewPassword))
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_APPLICATION_INTERNAL_ERROR, MSG_BUTTON.OK, null, this);
                return;
            }
            DialogResult = true;
        }
    }
}
