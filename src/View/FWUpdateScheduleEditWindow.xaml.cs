using System;
using System.Collections.Generic;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// ファームウェア更新スケジュール 開始日時の指定画面
    /// The start date and time of a new firmware-update/collection schedule, or of the schedules being edited
    /// (starting from the first one's start). The start may not lie in the past.
    /// </summary>
    public partial class FWUpdateScheduleEditWindow : Window
    {
        private DateTime StartDateTime;

        /// <summary>新規登録</summary>
        public FWUpdateScheduleEditWindow()
            : this(null)
        {
        }

        /// <summary>編集</summary>
        public FWUpdateScheduleEditWindow(List<FWUpdateScheduleItemData> items)
        {
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            DateTime start = DateTime.Now.AddMinutes(1);
            if (items != null && 0 < items.Count && items[0].StartDateTime > DateTime.Now)
            {
                start = items[0].StartDateTime;
            }

            for (int hour = 0; hour < 24; hour++)
            {
                comboHour.Items.Add(hour.ToString("00"));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                comboMinute.Items.Add(minute.ToString("00"));
            }
            datePicker.SelectedDate = start.Date;
            comboHour.SelectedIndex = start.Hour;
            comboMinute.SelectedIndex = start.Minute;
            StartDateTime = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
        }

        /// <summary>指定された開始日時</summary>
        public DateTime GetStartDateTime()
        {
            return StartDateTime;
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            if (!datePicker.SelectedDate.HasValue)
            {
                datePicker.Focus();
                return;
            }
            DateTime date = datePicker.SelectedDate.Value;
            DateTime start = new DateTime(date.Year, date.Month, date.Day, comboHour.SelectedIndex, comboMinute.SelectedIndex, 0);
            if (start < DateTime.Now)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_SCHEDULE_INPUT_ERROR_START_DATETIME, MSG_BUTTON.OK, null, this);
                return;
            }
            StartDateTime = start;
            DialogResult = true;
        }
    }
}
