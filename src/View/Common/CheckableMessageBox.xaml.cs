/*
 * Provides a modal dialog in the manner of a message box, with a caption, a system icon, OK/Cancel
 * or Yes/No buttons, and an optional checkbox. The constructor fills a private view model that
 * serves as DataContext, so the XAML bindings show the title, text, button labels and icon. A
 * caller constructs the dialog, optionally calls SetCheckBoxStatus, calls ShowDialog, and then
 * reads the result and GetCheckboxChecked. OK or Yes ends the dialog with true, and Cancel or No
 * ends it with false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GaldaLix.ViewModel;
using GaldaLix.Common;
using System.Windows.Interop;

namespace GaldaLix.View.Common
{
    /// <summary>
    /// Holds the bound texts and icon of one dialog. Each setter goes through the base class's
    /// SetProperty.
    /// </summary>
    class CheckableMessageBoxViewModel : ViewModelBase
    {
        /// <summary>
        /// The labels start as empty strings rather than null, so a label that is never set shows
        /// blank.
        /// </summary>
        private string _TitleLabel = string.Empty;
        private string _CaptionLabel = string.Empty;
        private string _CheckBoxLabel = string.Empty;
        private string _OkLabel = string.Empty;
        private string _CancelLabel = string.Empty;
        /// <summary>
        /// Holds whichever icon the constructor chose, not only the question icon.
        /// </summary>
        private ImageSource _questionImage;

        public string TitleLabel
        {
            get { return this._TitleLabel; }

            set
            {
                SetProperty(ref this._TitleLabel, value);
            }
        }

        public string CaptionLabel
        {
            get { return this._CaptionLabel; }

            set
            {
                SetProperty(ref this._CaptionLabel, value);
            }
        }

        public string CheckBoxLabel
        {
            get { return this._CheckBoxLabel; }

            set
            {
                SetProperty(ref this._CheckBoxLabel, value);
            }
        }

        public string OkLabel
        {
            get { return this._OkLabel; }

            set
            {
                SetProperty(ref this._OkLabel, value);
            }
        }

        public string CancelLabel
        {
            get { return this._CancelLabel; }

            set
            {
                SetProperty(ref this._CancelLabel, value);
            }
        }

        public ImageSource QuestionImage
        {
            get { return this._questionImage; }

            set
            {
                SetProperty(ref this._questionImage, value);
            }
        }
    }

    /// <summary>
    /// CheckableMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckableMessageBox : Window
    {
        #region ** Member **
        /// <summary>
        /// Each dialog gets its own view model, so dialogs open at the same time do not share
        /// labels.
        /// </summary>
        private CheckableMessageBoxViewModel ViewModel = new CheckableMessageBoxViewModel();
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="caption">メッセージ</param>
        /// <param name="title">タイトル</param>
		/// <param name="messageboxButton">MessageBoxButton</param>
		/// <param name="iconType">アイコンタイプ</param>
        public CheckableMessageBox(string caption, string title, MessageBoxButton messageboxButton, MSG_TYPE iconType)
        {
            InitializeComponent();

            // DataContext is assigned before the labels are filled, so those values reach the
            // controls through the view model's properties.
            this.DataContext = ViewModel;

            // Follows the app language, so right-to-left languages mirror the layout.
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            this.ViewModel.TitleLabel = title;
            this.ViewModel.CaptionLabel = caption;

            // ボタン設定
            switch (messageboxButton)
            {
                // A MessageBoxButton value with no case below, such as YesNoCancel, leaves both
                // buttons visible with empty labels.
                case MessageBoxButton.OKCancel:
                    this.btnOK.Visibility = System.Windows.Visibility.Visible;
                    this.ViewModel.OkLabel = Properties.Resources.LOC_OK;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    this.ViewModel.CancelLabel = Properties.Resources.LOC_CANCEL;
                    break;
                case MessageBoxButton.OK:
                    this.btnOK.Visibility = System.Windows.Visibility.Visible;
                    // With only OK shown, its right margin is removed. Cancel is Hidden rather
                    // than Collapsed, so it still keeps its layout space.
                    this.btnOK.Margin = new Thickness(0, 0, 0, 0);
                    this.ViewModel.OkLabel = Properties.Resources.LOC_OK;
                    this.CancelButton.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case MessageBoxButton.YesNo:
                    this.btnOK.Visibility = System.Windows.Visibility.Visible;
                    // Yes/No reuses the OK and Cancel buttons with different text, so Yes yields
                    // true and No yields false.
                    this.ViewModel.OkLabel = Properties.Resources.LOC_YES;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    this.ViewModel.CancelLabel = Properties.Resources.LOC_NO;
                    break;
            }

            // アイコン設定
            System.Drawing.Icon icon = System.Drawing.SystemIcons.Error;
            // Error was chosen before this switch, so MSG_TYPE values without a case here also
            // show the error icon.
            switch (iconType)
            {
                case MSG_TYPE.ERROR:
                    icon = System.Drawing.SystemIcons.Error;
                    break;
                case MSG_TYPE.INFORMATION:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
                case MSG_TYPE.QUESTION:
                    icon = System.Drawing.SystemIcons.Question;
                    break;
            }
            try
            {
                // Converts the GDI icon to a WPF image by encoding it as PNG into memory and then
                // decoding it.
                using (System.IO.Stream stm = new System.IO.MemoryStream())
                using (System.Drawing.Bitmap bmp = icon.ToBitmap())
                {
                    bmp.Save(stm, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinding is required, because after Save the position sits at the end and the
                    // decoder would find no data.
                    stm.Seek(0, System.IO.SeekOrigin.Begin);
                    // OnLoad decodes the pixels immediately rather than reading them from the stream
                    // later.
                    this.ViewModel.QuestionImage = BitmapFrame.Create(stm, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
            catch (Exception exception)
            {
                // A failed conversion is logged, and the dialog still opens, just without an icon.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "CheckableMessageBox Error!", exception);
            }
            icon.Dispose();

            // The checkbox starts hidden but keeps its row space. SetCheckBoxStatus is what
            // reveals it.
            this.CheckBox.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// チェックボックスの設定
        /// </summary>
        /// <param name="visibleFlag">表示/非表示</param>
		/// <param name="str">ラベル</param>
		public void SetCheckBoxStatus(bool visibleFlag, string str)
        {
            // Call this before ShowDialog. The label is stored even when the checkbox stays
            // hidden.
            if (visibleFlag)
            {
                this.CheckBox.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.CheckBox.Visibility = System.Windows.Visibility.Hidden;
            }
            this.ViewModel.CheckBoxLabel = str;
        }

        /// <summary>
        /// チェックボックス値取得
        /// </summary>
        /// <returns>チェックボックスの値</returns>
		public bool GetCheckboxChecked()
        {
            // The XAML does not make the checkbox three-state, so IsChecked holds true or false
            // here. A hidden checkbox reports false unless it was checked.
            return this.CheckBox.IsChecked.Value;
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender">OKボタン</param>
		/// <param name="e">RoutedEventArgs</param>
		private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog, which
            // then returns true. Doing so also ends the dialog.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンクリック
        /// </summary>
        /// <param name="sender">キャンセルボタン</param>
		/// <param name="e">RoutedEventArgs</param>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false for Cancel or No.
            this.DialogResult = false;
            this.Close();
        }
        #region **　ウインドウ系処理 **

        /// <summary>
        /// ソースが初期化された時の処理
        /// </summary>
        /// <param name="sender">ソース</param>
		/// <param name="e">イベント情報</param>
		private void Window_SourceInitialized(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
