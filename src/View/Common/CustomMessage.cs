/*
 * Shows a standard message box and turns the pressed button into the application's MSG_RESULT.
 * Each option is translated into both a WPF and a Windows Forms parameter set, because WPF's
 * MessageBoxButton has no Retry/Cancel choice. RETRY_CANCEL therefore goes through the Windows
 * Forms box, and every other button set goes through the WPF box. A null title becomes the app
 * version text, and right-to-left languages get right-aligned, RTL-reading boxes.
 */
using System.Windows;

using MSG_TYPE = GaldaLix.View.Common.MSG_TYPE;
using MSG_RESULT = GaldaLix.View.Common.MSG_RESULT;
using WinForm = System.Windows.Forms;


namespace GaldaLix.View.Common
{
    /// <summary>
    /// CustomMessageBoxのWrapper
    /// </summary>
    class CustomMessage
    {
        #region ** member **
        private const string LocalizeResourceHeader = "LOC_";
        private const int LocalizeNumberDigit = 3;
        #endregion

        /// <summary>
        /// メッセージボックスの表示
        /// </summary>
        /// <param name="type">アイコン</param>
		/// <param name="msg">メッセージ</param>
		/// <param name="button">ボタンの表示指示</param>
		/// <param name="title">タイトル</param>
		/// <param name="owner">Window</param>
		/// <returns>押されたボタン</returns>
		public static MSG_RESULT Show(MSG_TYPE type, string msg, GaldaLix.View.Common.MSG_BUTTON button = GaldaLix.View.Common.MSG_BUTTON.OK, string title = null, Window owner = null)
        {
            // Start from CANCEL so that any outcome not matched below reports CANCEL.
            MSG_RESULT retVal = MSG_RESULT.CANCEL;

            // MessageBox.Show Result
            System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.None;

            // MessageBox.Show Parameters
            System.Windows.MessageBoxButton usebutton = System.Windows.MessageBoxButton.OK;
            MessageBoxImage useimage = MessageBoxImage.None;
            // None lets the WPF box pick its own default button, except in the YES_NO_CANCEL case.
            MessageBoxResult defaultResult = MessageBoxResult.None;
            MessageBoxOptions useOption = MessageBoxOptions.None;

            // MessageBox.Show (RetryCancel) Parameters
            WinForm.MessageBoxButtons useButtonRC = WinForm.MessageBoxButtons.OK;
            WinForm.MessageBoxIcon useImageRC = WinForm.MessageBoxIcon.None;
            // Button1 makes Retry the default in the Retry/Cancel box.
            WinForm.MessageBoxDefaultButton defaultResultRC = WinForm.MessageBoxDefaultButton.Button1;
            // The zero value, which means no option flags until the right-to-left branch sets
            // them.
            WinForm.MessageBoxOptions useOptionRC = new WinForm.MessageBoxOptions();


            if (title == null)
            {
                // Only null is replaced. An empty string is passed through as an empty title.
                title = Properties.Resources.LOC_APP_VERSION;
            }

            // Both parameter sets get the same right-aligned, RTL-reading options, so either box
            // mirrors correctly.
            if (GaldaLix.Common.Localize.LanguageFlowDirection(App.LanguageID) == System.Windows.FlowDirection.RightToLeft)
            {
                useOption = System.Windows.MessageBoxOptions.RightAlign | System.Windows.MessageBoxOptions.RtlReading;
                useOptionRC = WinForm.MessageBoxOptions.RightAlign | WinForm.MessageBoxOptions.RtlReading;
            }

            // ボタン設定
            switch (button)
            {
                // A MSG_BUTTON value with no case keeps the OK-only defaults.
                case GaldaLix.View.Common.MSG_BUTTON.OK:
                    usebutton = System.Windows.MessageBoxButton.OK;
                    useButtonRC = WinForm.MessageBoxButtons.OK;
                    break;
                case GaldaLix.View.Common.MSG_BUTTON.OK_CANCEL:
                    usebutton = System.Windows.MessageBoxButton.OKCancel;
                    useButtonRC = WinForm.MessageBoxButtons.OKCancel;
                    break;
                case GaldaLix.View.Common.MSG_BUTTON.YES_NO:
                    usebutton = System.Windows.MessageBoxButton.YesNo;
                    useButtonRC = WinForm.MessageBoxButtons.YesNo;
                    break;
                case GaldaLix.View.Common.MSG_BUTTON.YES_NO_CANCEL:
                    usebutton = System.Windows.MessageBoxButton.YesNoCancel;
                    useButtonRC = WinForm.MessageBoxButtons.YesNoCancel;
                    // In the three-button box, Cancel becomes the default button, so pressing
                    // Enter without choosing counts as Cancel.
                    defaultResult = System.Windows.MessageBoxResult.Cancel;
                    break;
                // Only the Windows Forms button set is changed, because this case never reaches
                // the WPF box.
                case GaldaLix.View.Common.MSG_BUTTON.RETRY_CANCEL:
                    useButtonRC = WinForm.MessageBoxButtons.RetryCancel;
                    break;
            }

            // アイコン設定
            switch (type)
            {
                case MSG_TYPE.ERROR:
                    useimage = MessageBoxImage.Error;
                    useImageRC = WinForm.MessageBoxIcon.Error;
                    break;
                case MSG_TYPE.QUESTION:
                    useimage = MessageBoxImage.Question;
                    useImageRC = WinForm.MessageBoxIcon.Question;
                    break;
                case MSG_TYPE.INFORMATION:
                    useimage = MessageBoxImage.Information;
                    useImageRC = WinForm.MessageBoxIcon.Information;
                    break;
                // NONE and any unlisted type show no icon.
                case MSG_TYPE.NONE:
                default:
                    useimage = MessageBoxImage.None;
                    useImageRC = WinForm.MessageBoxIcon.None;
                    break;
            }

            // リトライ・キャンセルボタン処理
            if (button == GaldaLix.View.Common.MSG_BUTTON.RETRY_CANCEL)
            {
                System.Windows.Forms.DialogResult rslt = System.Windows.Forms.DialogResult.OK;
                // This branch ignores owner, so the Retry/Cancel box is shown without a parent
                // window.
                rslt = System.Windows.Forms.MessageBox.Show(msg, title, useButtonRC, useImageRC, defaultResultRC, useOptionRC);
                // Only Retry gives RETRY. Cancel or dismissing the box gives CANCEL.
                if (rslt == System.Windows.Forms.DialogResult.Retry) //Retry(再試行する)が選択された場合
                {
                    retVal = MSG_RESULT.RETRY;
                }
                else
                {
                    retVal = MSG_RESULT.CANCEL;
                }
            }
            else
            {
                if (owner != null)
                {
                    // Passing owner makes the box owned by that window, which keeps it in front of
                    // that window.
                    result = System.Windows.MessageBox.Show(owner, msg, title, usebutton, useimage, defaultResult, useOption);
                }
                else
                {
                    result = System.Windows.MessageBox.Show(msg, title, usebutton, useimage, defaultResult, useOption);
                }
                // Cancel, None and every other result fall to the default branch and become
                // CANCEL.
                switch (result)
                {
                    case System.Windows.MessageBoxResult.Yes:
                        retVal = MSG_RESULT.YES;
                        break;
                    case System.Windows.MessageBoxResult.No:
                        retVal = MSG_RESULT.NO;
                        break;
                    case System.Windows.MessageBoxResult.OK:
                        retVal = MSG_RESULT.OK;
                        break;
                    default:
                        retVal = MSG_RESULT.CANCEL;
                        break;
                }
            }
            return retVal;
        }
    }
}
