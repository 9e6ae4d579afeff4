using System.Windows;
using GaldaLix.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// 動作設定画面
    /// Tabs: common (OptionCommonTab), monitoring (OptionMonitoringTab), list columns (OptionListItemTab) and
    /// mail (OptionMailTab). OK checks and commits every tab into the environment settings; the main window
    /// (ShowOptionSettingWindow) then saves them through the engine and applies them.
    /// </summary>
    public partial class OptionSettingWindow : Window
    {
        private readonly OptionSettingViewModel ViewModel = new OptionSettingViewModel();

        public OptionSettingWindow()
        {
            InitializeComponent();
            this.DataContext = ViewModel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            // 入力値の確認（誤りのあるタブを表示する）
            if (!MonitorItem.CheckData())
            {
                MonitorTab.IsSelected = true;
                return;
            }
            if (!MailItem.CheckData())
            {
                MailTab.IsSelected = true;
                return;
            }

            CommonItem.CommitData();
            MonitorItem.CommitData();
            ListeItem.CommitData();
            MailItem.CommitData();
            DialogResult = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // バックアップ作成中は閉じない
            if (CommonItem.DBBackupRunning)
            {
                e.Cancel = true;
            }
        }
    }
}
