#region Using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using GaldaLix.Common;
using GaldaLix.View.Common;

using RP = GaldaLix.Properties.Resources;

#endregion

namespace GaldaLix.View
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        #region Creator / Destructor
        public SplashWindow()
        {
            InitializeComponent();

            this.Title = RP.LOC_APP_VERSION;
            this.TextVersion.Text = "Version 5.52";
            this.TextStatus.Text = RP.LOC_READING;
            this.TextCopyright.Text = RP.LOC_APP_COPYRIGHT;

            this.TextStatus.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
            this.TextCopyright.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
        }
        #endregion

        #region Private Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // WndProcフック処理の登録
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                // FromHwnd returns null when no HwndSource exists for the handle, and then the
                // hook is skipped instead of throwing.
                if (source != null) source.AddHook(WndProc);
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Static because it uses no window state. It only filters key messages for this window's
        /// handle.
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Alt + F4 (Alt + Space / Shiftで表示されるメニューとALTでフォーカスを外す可能性のあるキーは処理がコールされない）
            if (msg == 0x0104 && wParam.ToInt32() == 0x73)  // WM_SYSKEYDOWN  VK_F4
            {
                // Marking the message handled stops WPF's default processing, so Alt+F4 no longer
                // closes the splash.
                handled = true;
            }
            // ESC
            else if (msg == 0x0100 && wParam.ToInt32() == 0x1B) // WM_KEYDOWN  VK_ESCAPE
            {
                handled = true;
            }

            // The returned value is the message result for handled messages; unhandled ones
            // continue to normal processing.
            return IntPtr.Zero;
        }

        public MSG_RESULT ShowMessageBox(MSG_TYPE type, string msg, MSG_BUTTON button = MSG_BUTTON.OK, string title = null)
        {
            return CustomMessage.Show(type, msg, button, title);
        }

        public bool ShowAppPasswordUnlockWindow()
        {
            var appUnlockWin = new AppPasswordUnlockWindow(
                AppPasswordUnlockWindow.WindowMode.ApplicationInitialize);
            
            // Reads the nullable result of ShowDialog, so it is true only when the unlock dialog
            // set DialogResult to true.
            return appUnlockWin.ShowDialog().Value;
        }
    }

    internal class SplashWindowThread : Model.Common.BaseThread
    {
        #region Public Property

        /// <summary>
        /// Casts the object given to the base constructor; the constructor below always passes a
        /// SplashWindowThreadObject.
        /// </summary>
        public SplashWindowThreadObject SplashWindowObject { get { return (SplashWindowThreadObject)ThreadObject; } }

        #endregion

        #region Creator / Destructor

        public SplashWindowThread()
            : base(new SplashWindowThreadObject())
        {
        }

        ~SplashWindowThread()
        {
        }

        #endregion

        #region public method

        public bool IsWindowInitialized()
        {
            bool RetValue = false;

            // Without a wrapped object, the window counts as not initialized.
            if (null != SplashWindowObject)
                RetValue = SplashWindowObject.IsWindowInitialized();

            return RetValue;
        }

        public bool ShowAppPasswordUnlockWindow()
        {
            bool retVal = false;

            // Without a wrapped object, no dialog is shown and the unlock is reported as failed.
            if (null != SplashWindowObject)
            {
                retVal = SplashWindowObject.ShowAppPasswordUnlockWindow();
            }

            return retVal;
        }

        public MSG_RESULT ShowMessage(MSG_TYPE type, string msg, MSG_BUTTON button = MSG_BUTTON.OK, string title = null)
        {
            MSG_RESULT ret = MSG_RESULT.OK;

            // Without a wrapped object, no message is shown, but callers still receive OK.
            if (null == SplashWindowObject)
                return ret;

            ret = SplashWindowObject.ShowMessage(type, msg, button, title);

            return ret;
        }
        #endregion

    }

}
