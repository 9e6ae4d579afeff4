using System.Windows;
using System.Windows.Controls;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;

namespace GaldaLix.View.Control.Option
{
    /// <summary>
    /// Option画面;監視のタブ
    /// Monitoring interval, light-source warning time, how long status and usage history are kept, the
    /// temperature icon and history, the update-server checks, and the proxy settings (ProxySettingWindow).
    /// </summary>
    public partial class OptionMonitoringTab : UserControl
    {
        public OptionMonitoringTab()
        {
            InitializeComponent();

            EnvironmentBasicInfo basic = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo;
            textUpdateInterval.Text = basic.UpdateInterval.ToString();
            textLampWarningTime.Text = basic.UserTurnOnLampWarningTime.ToString();
            textErrorHistory.Text = basic.ErrorHistory.ToString();
            textUsageHistory.Text = basic.UsageHistory.ToString();
            chkTempLevelIcon.IsChecked = basic.MainUIDispTempLvIconDisp;
            chkGetTemperatureInfo.IsChecked = basic.GetTemperatureInfo;
            chkCheckLatestFW.IsChecked = basic.FWUpdateWebCheckLatestData;
            chkPjLogNotification.IsChecked = basic.FWUpdateWebPjLogNotification;
        }

        /// <summary>入力値の範囲確認</summary>
        public bool CheckData()
        {
            int value;
            if (!CheckRange(textUpdateInterval, EnvironmentBasicInfo.UpdateInterval_Min, EnvironmentBasicInfo.UpdateInterval_Max, out value)
                || !CheckRange(textErrorHistory, EnvironmentBasicInfo.ErrorHistory_Min, EnvironmentBasicInfo.ErrorHistory_Max, out value)
                || !CheckRange(textUsageHistory, EnvironmentBasicInfo.UsageHistory_Min, EnvironmentBasicInfo.UsageHistory_Max, out value))
            {
                return false;
            }
            // 0（警告なし）または 1000～50000
            if (!int.TryParse(textLampWarningTime.Text, out value)
                || (value != EnvironmentBasicInfo.UserTurnOnLampWarningTime_Zero
                    && (value < EnvironmentBasicInfo.UserTurnOnLampWarningTime_Min || EnvironmentBasicInfo.UserTurnOnLampWarningTime_Max < value)))
            {
                ShowRangeError(textLampWarningTime, EnvironmentBasicInfo.UserTurnOnLampWarningTime_Min, EnvironmentBasicInfo.UserTurnOnLampWarningTime_Max);
                return false;
            }
            return true;
        }

        private bool CheckRange(TextBox box, int min, int max, out int value)
        {
            if (int.TryParse(box.Text, out value) && min <= value && value <= max)
            {
                return true;
            }
            ShowRangeError(box, min, max);
            return false;
        }

        private void ShowRangeError(TextBox box, int min, int max)
        {
            CustomMessage.Show(MSG_TYPE.ERROR, string.Format("Enter a value from {0} to {1}.", min, max), MSG_BUTTON.OK, null, Window.GetWindow(this));
            box.Focus();
            box.SelectAll();
        }

        /// <summary>設定を内部データに確定（CheckData の後に呼ぶ）</summary>
        public bool CommitData()
        {
            EnvironmentBasicInfo basic = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo;
            basic.UpdateInterval = int.Parse(textUpdateInterval.Text);
            basic.UserTurnOnLampWarningTime = int.Parse(textLampWarningTime.Text);
            basic.ErrorHistory = int.Parse(textErrorHistory.Text);
            basic.UsageHistory = int.Parse(textUsageHistory.Text);
            basic.MainUIDispTempLvIconDisp = chkTempLevelIcon.IsChecked == true;
            basic.GetTemperatureInfo = chkGetTemperatureInfo.IsChecked == true;
            basic.FWUpdateWebCheckLatestData = chkCheckLatestFW.IsChecked == true;
            basic.FWUpdateWebPjLogNotification = chkPjLogNotification.IsChecked == true;
            return true;
        }

        private void ClickProxySetting(object sender, RoutedEventArgs e)
        {
            ProxySettingWindow proxy = new ProxySettingWindow();
            proxy.Owner = Window.GetWindow(this);
            proxy.ShowDialog();
        }
    }
}
