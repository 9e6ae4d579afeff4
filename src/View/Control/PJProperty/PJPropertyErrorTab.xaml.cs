using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// プロジェクタープロパティ 状態履歴タブ
    /// The error/warning/notification history of the projector (read by PJPropertyWindow from the database),
    /// and its CSV export (MonitorEngine.LogSaveErrorHistory).
    /// </summary>
    public partial class PJPropertyErrorTab : UserControl
    {
        private PJPropertyWindow BaseWindowProperty;
        private CancellationTokenSource CancelTokenSave = new CancellationTokenSource();

        public PJPropertyErrorTab()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BaseWindowProperty = Window.GetWindow(this) as PJPropertyWindow;
        }

        /// <summary>状態履歴の表示（履歴読み込みのスレッドから呼ばれる）</summary>
        public void SetErrorHistoryInformation(List<ErrorHistory> errorList)
        {
            List<HistoryRow> rows = new List<HistoryRow>();
            foreach (ErrorHistory error in errorList)
            {
                ErrorLevel.Level level = (ErrorLevel.Level)error.Level;
                string information = "-----";
                switch (level)
                {
                    case ErrorLevel.Level.Abnormal:
                        information = ErrorInfoSourceESCVPnet.StatusAbnormalString((ErrorInfoSourceESCVPnet.StatusAbnormal)error.Information);
                        break;
                    case ErrorLevel.Level.Warning:
                        information = ErrorInfoSourceESCVPnet.StatusWarningString((ErrorInfoSourceESCVPnet.StatusWarning)error.Information);
                        break;
                    case ErrorLevel.Level.Notify:
                        information = ErrorInfoSourceESCVPnet.StatusNotifyString((ErrorInfoSourceESCVPnet.StatusNotify)error.Information);
                        break;
                }
                rows.Add(new HistoryRow()
                {
                    Level = ErrorLevel.ErrorLevelString(level),
                    Information = information,
                    Start = error.Start.ToString("yyyy/MM/dd HH:mm"),
                    End = error.End.Equals(DateTime.MinValue) ? string.Empty : error.End.ToString("yyyy/MM/dd HH:mm"),
                });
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
            if (!DispFileFolderDialog.ShowFileFolderDialog(DispFileFolderDialog.CallerWindow.PJPropertyErrorTab, ref path, "StatusHistory.csv"))
            {
                return;
            }
            List<NodeItemData> items = new List<NodeItemData>() { BaseWindowProperty.NodeItemOriginal };
            btnSave.IsEnabled = false;
            int result = await System.Threading.Tasks.Task.Run(() => MonitorEngine.Engine.LogSaveErrorHistory(items, path, CancelTokenSave.Token));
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
        public class HistoryRow
        {
            public string Level { get; set; }
            public string Information { get; set; }
            public string Start { get; set; }
            public string End { get; set; }
        }
    }
}
