using System;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// スケジュール作成・編集画面（スケジュールタブから）
    /// Date/weekly/daily schedule with its time and action (power, A/V mute, input source, message
    /// broadcasting, auto-correction), through ScheduleCreateEditViewModel; GetSchedule hands back the result.
    /// </summary>
    public partial class ScheduleCreateEditWindow : Window
    {
        /// <summary>選べる入力ソース</summary>
        private static readonly PjSource[] InputSources = new PjSource[]
        {
            PjSource.HDMI1, PjSource.HDMI2, PjSource.HDMI3, PjSource.PC1, PjSource.PC2, PjSource.HDBaseT, PjSource.SDI,
            PjSource.BNC, PjSource.USB1, PjSource.USB2, PjSource.USBDisplay, PjSource.LAN, PjSource.Mirroring1,
            PjSource.Mirroring2, PjSource.Whiteboard, PjSource.DisplayPort, PjSource.VideoBNC, PjSource.VideoRCA,
            PjSource.SVideo, PjSource.SDPlayer, PjSource.Spotlight,
        };

        private readonly ScheduleCreateEditViewModel ViewModel;

        /// <param name="isNew">true:新規 false:編集</param>
        /// <param name="item">対象のプロジェクター／グループ</param>
        /// <param name="schedule">編集するスケジュール（複製を渡す）</param>
        internal ScheduleCreateEditWindow(bool isNew, NodeItemData item, ScheduleInfo schedule)
        {
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            ViewModel = new ScheduleCreateEditViewModel(isNew, item, schedule);
            ViewModel.DisplayName = (item != null) ? item.Name : string.Empty;
            this.DataContext = ViewModel;

            for (int hour = 0; hour < 24; hour++)
            {
                comboHour.Items.Add(hour.ToString("00"));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                comboMinute.Items.Add(minute.ToString("00"));
            }
            comboHour.SelectedIndex = ViewModel.Time.Hour;
            comboMinute.SelectedIndex = ViewModel.Time.Minute;

            foreach (PjSource source in InputSources)
            {
                comboInput.Items.Add(source);
            }
            comboInput.SelectedItem = ViewModel.InputSourcCommand;
            UpdateOperationPanels();
        }

        /// <summary>入力されたスケジュール</summary>
        internal ScheduleInfo GetSchedule()
        {
            return ViewModel.Schedule;
        }

        private void Time_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboHour.SelectedIndex >= 0 && comboMinute.SelectedIndex >= 0)
            {
                ViewModel.Time = DateTime.Today.AddHours(comboHour.SelectedIndex).AddMinutes(comboMinute.SelectedIndex);
            }
        }

        private void ComboOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateOperationPanels();
        }

        private void UpdateOperationPanels()
        {
            if (panelPower == null)
            {
                return; // InitializeComponent 中
            }
            ScheduleCreateEditViewModel.Operation operation = (ScheduleCreateEditViewModel.Operation)Math.Max(0, comboOperation.SelectedIndex);
            panelPower.Visibility = (operation == ScheduleCreateEditViewModel.Operation.Power) ? Visibility.Visible : Visibility.Collapsed;
            panelAVMute.Visibility = (operation == ScheduleCreateEditViewModel.Operation.AVMute) ? Visibility.Visible : Visibility.Collapsed;
            panelInput.Visibility = (operation == ScheduleCreateEditViewModel.Operation.InputSource) ? Visibility.Visible : Visibility.Collapsed;
            panelMB.Visibility = (operation == ScheduleCreateEditViewModel.Operation.MB) ? Visibility.Visible : Visibility.Collapsed;
            panelAutoCorrect.Visibility = (operation == ScheduleCreateEditViewModel.Operation.AutoCorrect) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ComboInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboInput.SelectedItem is PjSource)
            {
                ViewModel.SetOperateCommand((PjSource)comboInput.SelectedItem);
            }
        }

        private void ClickMBSetting(object sender, RoutedEventArgs e)
        {
            MessageBroadcastingWindow dlg = new MessageBroadcastingWindow(ViewModel.MBInfomation);
            dlg.Owner = this;
            if (dlg.ShowDialog() == true)
            {
                MBInfo info = new MBInfo();
                MBInfo result = dlg.GetMBInfo();
                info.Copy(ref result);
                ViewModel.MBInfomation = info;
                ViewModel.SetMBStrings();
            }
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            ViewModel.OperateMode = (ScheduleCreateEditViewModel.Operation)Math.Max(0, comboOperation.SelectedIndex);

            // 入力チェック
            if (!ViewModel.TypeDateChk && ViewModel.EndDate.Date < ViewModel.StartDate.Date)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.InputErrorRangeMsg, MSG_BUTTON.OK, null, this);
                return;
            }
            if (ViewModel.TypeWeekChk && !(ViewModel.SunChk || ViewModel.MonChk || ViewModel.TueChk || ViewModel.WedChk
                                           || ViewModel.ThuChk || ViewModel.FriChk || ViewModel.SatChk))
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.InputErrorWeekMsg, MSG_BUTTON.OK, null, this);
                return;
            }
            if (ViewModel.OperateMode == ScheduleCreateEditViewModel.Operation.MB && ViewModel.MBInfomation == null)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.MBNoSettingLabel, MSG_BUTTON.OK, null, this);
                return;
            }

            bool isOn = true;
            switch (ViewModel.OperateMode)
            {
                case ScheduleCreateEditViewModel.Operation.Power: isOn = ViewModel.PowerOn; break;
                case ScheduleCreateEditViewModel.Operation.AVMute: isOn = ViewModel.AvMuteOn; break;
                case ScheduleCreateEditViewModel.Operation.MB: isOn = ViewModel.MbStart; break;
            }
            ViewModel.CommitSchedule(isOn);
            DialogResult = true;
        }
    }
}
