using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// プロジェクタープロパティ 使用状況タブ
    /// The daily usage history of the projector (read by PJPropertyWindow from the database), and its CSV
    /// export (MonitorEngine.LogSaveUsageHistory).
    /// </summary>
    public partial class PJPropertyUsageTab : UserControl
    {
        private PJPropertyWindow BaseWindowProperty;
        private CancellationTokenSource CancelTokenSave = new CancellationTokenSource();

        public PJPropertyUsageTab()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BaseWindowProperty = Window.GetWindow(this) as PJPropertyWindow;
        }

        /// <summary>使用履歴の表示（履歴読み込みのスレッドから呼ばれる）</summary>
        public void SetUsageHistoryInformation(List<UsageHistory> usageList)
        {
            List<UsageRow> rows = new List<UsageRow>();
            foreach (UsageHistory usage in usageList)
            {
                rows.Add(new UsageRow() { Date = usage.InfoDate.ToString("yyyy/MM/dd"), UsageTime = usage.UsageTime });
            }
            Dispatcher.BeginInvoke(new Action(() => listHistory.ItemsSource = rows));
        }

        private async void ClickSaveButton(object sender, RoutedEventArgs e)
        {
            if (BaseWindowProperty == null)
            {
                return;
            }
            string path = string.Empty;
            if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.PJPropertyUsageTab, ref path, "UsageHistory.csv"))
            {
                return;
            }
            List<NodeItemData> items = new List<NodeItemData>() { BaseWindowProperty.NodeItemOriginal };
            btnSave.IsEnabled = false;
            int result = await System.Threading.Tasks.Task.Run(() => MonitorEngine.Engine.LogSaveUsageHistory(items, path, CancelTokenSave.Token));
            btnSave.IsEnabled = true;
            if (result < 0)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_EXPORT_FAILED, MSG_BUTTON.OK, null, BaseWindowProperty);
            }
        }

        /// <summary>画面を閉じる時の後処理</summary>
        public void Closed()
        {
            CancelTokenSave.Cancel();
        }

        /// <summary>一覧の1行</summary>
        public class UsageRow
        {
            public string Date { get; set; }
            public int UsageTime { get; set; }
        }
    }
}
