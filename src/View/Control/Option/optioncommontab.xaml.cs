/*
 * Backs the common options tab by creating OptionCommonViewModel as its DataContext, opening the
 * password editing dialog, creating a database backup and committing the edited settings. The
 * backup handler asks for a destination folder, disables the containing window and shows a wait
 * cursor. It then runs BackupDataBase on a thread-pool task and reports failure with a message
 * box. Its finally block re-enables the window and restores the cursor on every exit path.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static GaldaLix.Common.Tools;
using GaldaLix.ViewModel;
using GaldaLix.Model;

namespace GaldaLix.View.Control.Option
{
    /// <summary>
    /// <Remarks>
    /// OptionCommonTab.xaml の相互作用ロジック
    /// 
    /// Option画面;共通のタブ画面のViewを管理するコントロール
    /// </Remarks>
    /// </summary>
    public partial class OptionCommonTab : UserControl
    {
        private OptionCommonViewModel viewmodel;

        /// <summary>
        /// This public flag is true from just after the backup folder is chosen until the backup
        /// handler finishes.
        /// </summary>
        public bool DBBackupRunning;

        /// <summary>
        /// ViewModelのインスタンスを生成
        /// </summary>
        public OptionCommonTab()
        {
            InitializeComponent();
            viewmodel = new OptionCommonViewModel();
            this.DataContext = viewmodel;
            DBBackupRunning = false;
        }

        /// <summary>
        /// パスワード設定編集画面の表示（ボタンが押されたときのイベントハンドラ）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickPasswardSetting(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new AppPasswordEditWindow();
                // Making the containing window the owner keeps the dialog on top of it, and
                // ShowDialog blocks until the dialog closes.
                dlg.Owner = Window.GetWindow(this);
                dlg.ShowDialog();
            }
            catch (Exception e1)
            {
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            "exception error!" + e1.ToString(),
                            MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Declared async void because it is an event handler; the await keeps the UI responsive
        /// while the backup runs.
        /// </summary>
        private async void ClickCreateBackupFile(object sender, RoutedEventArgs e)
        {
            //バックアップファイル作成.
            Cursor beforeCursor = null;

            try
            {
                string folder = String.Empty;

                // A cancelled dialog returns here, but the finally block still runs, re-enabling
                // the window and setting OverrideCursor to the still-null beforeCursor.
                if (false == View.Common.DispFileFolderDialog.ShowFileFolderDialog(
                            View.Common.DispFileFolderDialog.CallerWindow.OptionCommonTab, ref folder, "MivolixProjectorManagement_Environment.zip"))
                {
                    return;
                }

                //============================
                // 保護フラグを設定
                //============================
                DBBackupRunning = true;

                //自分の親を操作出来ない様にする.
                Window.GetWindow(this).IsEnabled = false;

                // Saved so the finally block can put back whatever override cursor was active
                // before.
                beforeCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;

                // Runs on the UI thread before the task starts, so what it writes is in place when
                // BackupDataBase runs.
                Model.MonitorEngine.Engine.DataMgr.DatabaseWriteItemInfoGroupViewInfo();

                //============================
                // task 処理
                //============================
                bool result = await System.Threading.Tasks.Task.Run(() =>
                {
                    //============================
                    // ファイル生成
                    //============================
                    return Model.MonitorEngine.Engine.DataMgr.BackupDataBase(folder);
                });

                // Restored before the message box so the error is shown with the normal cursor.
                Mouse.OverrideCursor = beforeCursor;
                if (result == false)
                {
                    View.Common.CustomMessage.Show(View.Common.MSG_TYPE.ERROR, GaldaLix.Properties.Resources.LOC_BACKUP_FILE_CREATE_FAILED, View.Common.MSG_BUTTON.OK);
                }
            }
            catch (Exception e1)
            {
                // Also catches exceptions from BackupDataBase, since await rethrows them here.
                DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW,
                            GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                            "exception error!" + e1.ToString(),
                            MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                //============================
                // 保護フラグ解除
                //============================
                DBBackupRunning = false;

                Window.GetWindow(this).IsEnabled = true;
                Mouse.OverrideCursor = beforeCursor;
            }
        }

        /// <summary>
        /// 設定ファイルを確定
        /// </summary>
        /// <returns></returns>
        public bool CommitData()
        {
            viewmodel.CommitCommonSetting();
            // Always reports success; the view model skips the write when BasicInfo is null.
            return true;
        }
    }
}
