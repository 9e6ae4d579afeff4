using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// スケジュールタブ（プロジェクタープロパティ画面／スケジュール設定画面）
    /// The monitoring schedules of the selected projector or group that fall on the day picked in the calendar;
    /// create and edit them (ScheduleCreateEditWindow), enable, disable and delete them. For a schedule that
    /// repeats, ScheduleEditScopeWindow asks whether the change is for the selected day only, that day and
    /// later, or all days (ScheduleScopeRule). Changes go to the monitor data (and database) at once.
    /// </summary>
    public partial class PJPropertyScheduleTab : UserControl
    {
        /// <summary>編集の範囲</summary>
        public enum EditScope
        {
            SelectOnly,     // 選択日のみ
            SelectAfter,    // 選択日以降
            AllDays,        // 全日
        }

        /// <summary>範囲を確認する操作</summary>
        public enum ConfirmType
        {
            Enable,
            Disable,
            Edit,
            Delete,
        }

        private NodeItemData SelectedItem;
        private ObservableCollection<NodeItemData> GroupTreeItems;

        public PJPropertyScheduleTab()
        {
            InitializeComponent();
            calendar.SelectedDate = DateTime.Today;
            calendar.DisplayDate = DateTime.Today;
            UpdateButtons();
        }

        private DateTime SelectedDate
        {
            get { return (calendar.SelectedDate ?? DateTime.Today).Date; }
        }

        /// <summary>スケジュール設定画面のツリー項目</summary>
        public void SetGroupTreeItems(ObservableCollection<NodeItemData> items)
        {
            GroupTreeItems = items;
        }

        /// <summary>対象のプロジェクター／グループが変わった</summary>
        public void GroupTreeSelectChanged(NodeItemData item)
        {
            SelectedItem = item;
            textTargetName.Text = (item != null) ? item.Name : string.Empty;
            UpdateSelectItemSchedule();
        }

        /// <summary>一覧を作り直す</summary>
        public void UpdateSelectItemSchedule()
        {
            List<ScheduleRow> rows = new List<ScheduleRow>();
            if (SelectedItem != null)
            {
                DateTime date = SelectedDate;
                lock (MonitorEngine.Engine.DataMgr.exclusionControlScheduleInfos)
                {
                    foreach (ScheduleInfo schedule in MonitorEngine.Engine.DataMgr.ScheduleInfos.Values)
                    {
                        if (schedule.UniqueItemID == SelectedItem.ID && ScheduleScopeRule.IsScheduledOn(schedule, date))
                        {
                            rows.Add(new ScheduleRow(schedule, ScheduleScopeRule.IsExcludedOn(schedule, date)));
                        }
                    }
                }
            }
            listSchedule.ItemsSource = rows.OrderBy(r => r.Time).ToList();
            UpdateButtons();
        }

        private ScheduleRow SelectedRow
        {
            get { return listSchedule.SelectedItem as ScheduleRow; }
        }

        private void UpdateButtons()
        {
            ScheduleRow row = SelectedRow;
            btnCreate.IsEnabled = (SelectedItem != null);
            btnEdit.IsEnabled = (row != null);
            btnDelete.IsEnabled = (row != null);
            btnEnable.IsEnabled = (row != null && row.IsExcluded);
            btnDisable.IsEnabled = (row != null && !row.IsExcluded);
        }

        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectItemSchedule();
        }

        private void ListSchedule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateButtons();
        }

        private void ListSchedule_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SelectedRow != null)
            {
                EditSchedule(SelectedRow.Schedule);
            }
        }

        #region 操作

        private void ClickCreateButton(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }
            ScheduleCreateEditWindow dlg = new ScheduleCreateEditWindow(true, SelectedItem, null);
            dlg.Owner = Window.GetWindow(this);
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            ScheduleInfo schedule = dlg.GetSchedule();
            schedule.UniqueItemID = SelectedItem.ID;
            if (!WriteSchedule(schedule))
            {
                ShowError(Properties.Resources.LOC_MSG_SCHEDULE_REGIST_FAILED);
            }
            ScheduleChanged();
        }

        private void ClickEditButton(object sender, RoutedEventArgs e)
        {
            if (SelectedRow != null)
            {
                EditSchedule(SelectedRow.Schedule);
            }
        }

        private void EditSchedule(ScheduleInfo stored)
        {
            EditScope scope;
            if (!AskScope(stored, ConfirmType.Edit, out scope))
            {
                return;
            }
            ScheduleInfo original = CopySchedule(stored);
            ScheduleCreateEditWindow dlg = new ScheduleCreateEditWindow(false, SelectedItem, CopySchedule(stored));
            dlg.Owner = Window.GetWindow(this);
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            ScheduleInfo edited = dlg.GetSchedule();
            DateTime date = SelectedDate;
            bool result = true;

            if (scope == EditScope.AllDays)
            {
                edited.ExeptionSchedule.Clear();
                edited.ExeptionSchedule.AddRange(original.ExeptionSchedule);
                result = WriteSchedule(edited);
            }
            else
            {
                // 元のスケジュールから選択日（以降）を外し、その部分を新しいスケジュールにする
                if (scope == EditScope.SelectOnly)
                {
                    ScheduleScopeRule.Exclude(original, date, date);
                    result = WriteSchedule(original);
                    edited.Kind = TimerKind.Date;
                    edited.StartDate = date;
                    edited.EndDate = date;
                }
                else
                {
                    result = ScheduleScopeRule.EndBefore(original, date) ? WriteSchedule(original)
                        : MonitorEngine.Engine.DataMgr.DeleteScheduleItem(original.UniqueID, true);
                    if (edited.StartDate.Date < date)
                    {
                        edited.StartDate = date;
                    }
                    if (edited.EndDate.Date < edited.StartDate.Date)
                    {
                        edited.EndDate = edited.StartDate;
                    }
                }
                edited.ExeptionSchedule.Clear();
                int uniqueID = MonitorEngine.Engine.DataMgr.GetScheduleItemUniqueID();
                if (uniqueID < 0)
                {
                    result = false;
                }
                else
                {
                    edited.UniqueID = (uint)uniqueID;
                    result &= WriteSchedule(edited);
                }
            }
            if (!result)
            {
                ShowError(Properties.Resources.LOC_MSG_SCHEDULE_EDIT_FAILED);
            }
            ScheduleChanged();
        }

        private void ClickEnableButton(object sender, RoutedEventArgs e)
        {
            ChangeEnable(true);
        }

        private void ClickDisableButton(object sender, RoutedEventArgs e)
        {
            ChangeEnable(false);
        }

        private void ChangeEnable(bool enable)
        {
            ScheduleRow row = SelectedRow;
            EditScope scope;
            if (row == null || !AskScope(row.Schedule, enable ? ConfirmType.Enable : ConfirmType.Disable, out scope))
            {
                return;
            }
            ScheduleInfo work = CopySchedule(row.Schedule);
            DateTime from;
            DateTime to;
            GetScopeRange(work, SelectedDate, scope, out from, out to);
            if (enable)
            {
                ScheduleScopeRule.Include(work, from, to);
            }
            else
            {
                ScheduleScopeRule.Exclude(work, from, to);
            }
            if (!WriteSchedule(work))
            {
                ShowError(Properties.Resources.LOC_MSG_SCHEDULE_EDIT_FAILED);
            }
            ScheduleChanged();
        }

        private void ClickDeleteButton(object sender, RoutedEventArgs e)
        {
            ScheduleRow row = SelectedRow;
            EditScope scope;
            if (row == null || !AskScope(row.Schedule, ConfirmType.Delete, out scope))
            {
                return;
            }
            ScheduleInfo work = CopySchedule(row.Schedule);
            bool result;
            if (scope == EditScope.SelectOnly)
            {
                ScheduleScopeRule.Exclude(work, SelectedDate, SelectedDate);
                result = WriteSchedule(work);
            }
            else if (scope == EditScope.SelectAfter && ScheduleScopeRule.EndBefore(work, SelectedDate))
            {
                result = WriteSchedule(work);
            }
            else
            {
                result = MonitorEngine.Engine.DataMgr.DeleteScheduleItem(work.UniqueID, true);
            }
            if (!result)
            {
                ShowError(Properties.Resources.LOC_MSG_SCHEDULE_REMOVE_FAILED);
            }
            ScheduleChanged();
        }

        #endregion

        /// <summary>
        /// 範囲の確認。繰り返しのないスケジュールは全日として扱う（単発のスケジュールの削除は確認だけ）。
        /// </summary>
        private bool AskScope(ScheduleInfo schedule, ConfirmType type, out EditScope scope)
        {
            scope = EditScope.AllDays;
            if (!ScheduleScopeRule.IsRepeated(schedule))
            {
                if (type == ConfirmType.Delete)
                {
                    return MSG_RESULT.YES == CustomMessage.Show(MSG_TYPE.QUESTION, Properties.Resources.LOC_MSG_SCHEDULE_ENQUIRY_REMOVE,
                        MSG_BUTTON.YES_NO, null, Window.GetWindow(this));
                }
                return true;
            }
            ScheduleEditScopeWindow dlg = new ScheduleEditScopeWindow(type);
            dlg.Owner = Window.GetWindow(this);
            if (dlg.ShowDialog() != true)
            {
                return false;
            }
            scope = dlg.EditResult;
            return true;
        }

        private static void GetScopeRange(ScheduleInfo schedule, DateTime date, EditScope scope, out DateTime from, out DateTime to)
        {
            switch (scope)
            {
                case EditScope.SelectOnly:
                    from = date;
                    to = date;
                    break;
                case EditScope.SelectAfter:
                    from = date;
                    to = schedule.EndDate.Date;
                    break;
                default:
                    from = schedule.StartDate.Date;
                    to = schedule.EndDate.Date;
                    break;
            }
        }

        private static ScheduleInfo CopySchedule(ScheduleInfo source)
        {
            ScheduleInfo copy = new ScheduleInfo();
            copy.Copy(ref source, true);
            return copy;
        }

        /// <summary>モニターデータ（と DB）へ登録・更新</summary>
        private static bool WriteSchedule(ScheduleInfo schedule)
        {
            lock (MonitorEngine.Engine.DataMgr.exclusionControlScheduleInfos)
            {
                return MonitorEngine.Engine.DataMgr.UpdateScheduleItemList(schedule, true);
            }
        }

        private void ShowError(string message)
        {
            CustomMessage.Show(MSG_TYPE.ERROR, string.Format("{0}\r\n{1}", message, Properties.Resources.LOC_MSG_PLEASE_EXECUTE_AGAIN),
                MSG_BUTTON.OK, null, Window.GetWindow(this));
        }

        /// <summary>一覧と、開いている他のプロパティ画面のスケジュールを更新する</summary>
        private void ScheduleChanged()
        {
            PJPropertyWindow window = Window.GetWindow(this) as PJPropertyWindow;
            if (window != null)
            {
                window.UpdateSchedule();
            }
            else
            {
                UpdateSelectItemSchedule();
            }
        }

        /// <summary>一覧の1行</summary>
        public class ScheduleRow
        {
            internal ScheduleRow(ScheduleInfo schedule, bool isExcluded)
            {
                Schedule = schedule;
                IsExcluded = isExcluded;
                Time = schedule.Time.ToString("HH:mm");
                Action = (schedule.ActionSource == PjSource.AutoCorrection)
                    ? string.Format("{0} ({1})", schedule.ActionSource, schedule.AutoCorrection)
                    : (schedule.ActionSource == PjSource.MB && schedule.MBInfo != null)
                        ? string.Format("{0} ({1})", schedule.ActionSource, schedule.MBInfo.RunStatus)
                        : schedule.ActionSource.ToString();
                Period = (schedule.Kind == TimerKind.Date)
                    ? schedule.StartDate.ToString("yyyy/MM/dd")
                    : string.Format("{0:yyyy/MM/dd} - {1:yyyy/MM/dd}", schedule.StartDate, schedule.EndDate);
                Status = isExcluded ? Properties.Resources.LOC_SCHEDULE_DISABLE_AC : Properties.Resources.LOC_SCHEDULE_ENABLE_AC;
            }

            internal ScheduleInfo Schedule { get; private set; }
            public bool IsExcluded { get; private set; }
            public string Time { get; private set; }
            public string Action { get; private set; }
            public string Period { get; private set; }
            public string Status { get; private set; }
        }
    }
}
