/*
 * Shows a progress window whose controls bind to a ProgressBarWindowViewModel set as its
 * DataContext, and callers drive the bar and the text visibility through that view model. After
 * loading, a window hook swallows Alt+F4 and Escape. Window_Closing refuses every close until
 * IsEnabledWindowClosing is true, so an owner sets that flag before calling Close. Cancel clicks
 * are forwarded through EventCancel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// プログレスバーウィンドウの表示を担当するクラス
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        private ProgressBarWindowViewModel ViewModel = new ProgressBarWindowViewModel();

        /// <summary>
        /// Starts false, so every close, including Close() called from code, is cancelled until an
        /// owner sets it to true.
        /// </summary>
        public bool IsEnabledWindowClosing;
        public event System.EventHandler EventCancel = delegate (object sender, EventArgs e) { };

        public ProgressBarWindow()
        {
            InitializeComponent();
            // Set after InitializeComponent so the markup's bindings resolve against this view
            // model.
            this.DataContext = ViewModel;

            // ビューページの左右表示は、言語設定から決定する
            this.FlowDirection = Common.Localize.LanguageFlowDirection(App.LanguageID);
        }

        public void SetTextVisibility(Visibility vb)
        {
            ViewModel.TextVisible = vb;
        }

        #region WINDOW_EVE

        /// <summary>
        /// hWnd(ウィンドウハンドル）が利用可能になった後の処理
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Alt+F4、Escキーによるウィンドウ操作を無効にする
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                // FromHwnd can return null, so the hook is added only when a source exists; an
                // exception is only logged, and the window then stays up without the key block.
                if (source != null)
                {
                    source.AddHook(WndProc);
                }
            }
            catch (Exception ex)
            {
                Common.Tools.DebugLog(Common.LOG_TYPE.LOG_TYPE_VIEW, Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                    string.Format("Exception Error!!({0}).", ex.ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// ウインドウメッセージのハンドラ
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Setting handled stops further processing of these two key messages so their default
            // close does not run; every other message passes on with a zero result.
            if (msg == 0x0104 && wParam.ToInt32() == 0x0073)
            {   // SystemKey・Alt+F4(ウィンドウを閉じる)
                handled = true;
            }
            else if (msg == 0x0100 && wParam.ToInt32() == 0x001B)
            {   // Key・Escape(ウィンドウを閉じる)
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// キャンセルボタン押下時の処理
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (EventCancel != null)
            {
                // The window stays open here; the subscriber decides what cancelling means and
                // when to close.
                EventCancel(sender, e);
            }
            else
            {
                if (DialogResult != null)
                {
                    DialogResult = false;
                }
                this.Close();
            }
        }

        /// <summary>
        /// ウィンドウを閉じようとした時に実行されるイベント
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (IsEnabledWindowClosing == false)
            {
                e.Cancel = true;    // 画面を閉じるのをキャンセルします
            }
        }

        /// <summary>
        /// ウィンドウ初期化時の処理
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
        }
        #endregion
    }

    /// <summary>
    /// プログレスバーウィンドウ画面のバインドデータセットを担当するクラス
    /// </summary>
    public class ProgressBarWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns the application version resource rather than a fixed title; the label getters
        /// below likewise read localized resources on each access and never raise change
        /// notifications.
        /// </summary>
        public string WindowTitle       // タイトル
        {
            get { return GaldaLix.Properties.Resources.LOC_APP_VERSION; }
        }

        private double progress;          //プログレスバー進捗
        /// <summary>
        /// No range check: the value is stored as given, and change notification goes through
        /// SetProperty under the name Progress.
        /// </summary>
        public double Progress
        {
            get { return this.progress; }
            set
            {
                this.SetProperty(ref progress, value, "Progress");
            }
        }

        public string LabelGetProjectorSettingData
        {
            get { return GaldaLix.Properties.Resources.LOC_MSG_PJINFO_ACQUISITION; }
        }

        public string LabelWaitMessage
        {
            get { return GaldaLix.Properties.Resources.LOC_MSG_ACQUISITION_TAKES_TIME; }
        }

        /// <summary>
        /// Starts Visible, so the wait texts show until SetTextVisibility hides them.
        /// </summary>
        private Visibility visibleFlag = Visibility.Visible;
        public Visibility TextVisible
        {
            get { return visibleFlag; }
            set
            {
                this.SetProperty(ref visibleFlag, value, "TextVisible");
            }
        }

        public string ButtonCancel
        {
            get { return GaldaLix.Properties.Resources.LOC_CANCEL; }
        }
    }
}
