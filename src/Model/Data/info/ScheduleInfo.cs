/*
 * Describes one timer schedule entry and decides whether it fires at a given moment. A main entry
 * carries a date rule and a time of day: a single date, every day in a range, or chosen weekdays
 * in a range. It also holds a list of exception entries that are checked after it.
 * GetScheduleRunStatusForDateTime evaluates the main entry and then each exception through the
 * same private check; an exception entry that matches the day yields Disable instead of Enable.
 * Weekday selection is a bit flag set, unpacked into a Sunday-first bool array for the day test.
 */
using System;
using System.Collections.Generic;

using GaldaLix.Common;


namespace GaldaLix.Model.Data.info
{
    class ScheduleInfo
    {

        public const int NothingUniqueID = 0;

        /// <summary>
        /// Bit n corresponds to System.DayOfWeek value n, with Sunday as bit 0. getDayOfWeekFlgs
        /// and getDayOfWeekScheduled rely on this index order.
        /// </summary>
        [FlagsAttribute]
        public enum DayOfWeekFlag : int
        {
            None = 0,
            Sunday = (1 << 0),
            Monday = (1 << 1),
            Tuesday = (1 << 2),
            Wednesday = (1 << 3),
            Thursday = (1 << 4),
            Friday = (1 << 5),
            Saturday = (1 << 6),
        }

        public const DayOfWeekFlag DayOfWeekFlag_None = DayOfWeekFlag.None;
        public const DayOfWeekFlag DayOfWeekFlag_All = (DayOfWeekFlag.Sunday | DayOfWeekFlag.Monday | DayOfWeekFlag.Tuesday | DayOfWeekFlag.Wednesday | DayOfWeekFlag.Thursday | DayOfWeekFlag.Friday | DayOfWeekFlag.Saturday);

        //データ
        public uint UniqueID;
        public int UniqueItemID;
        public TimerKind Kind;
        public DateTime StartDate;
        public DateTime EndDate;
        public DayOfWeekFlag DayOfWeek;
        public DateTime Time;
        public PjSource ActionSource;
        public bool EnableFlg;
        public bool exceptionFlg;
        public AutoCorrectionType AutoCorrection;
        /// <summary>
        /// Each exception entry is evaluated with its own Kind, dates and exceptionFlg, not with
        /// this entry's values.
        /// </summary>
        public List<ScheduleInfo> ExeptionSchedule = new List<ScheduleInfo>();
        public MBInfo MBInfo = new MBInfo();            //MessageBoardスケジュール情報

        //SlotSource
        public string SlotSourceName = string.Empty;

        /// <summary>
        /// Overwrites every field from the source, and MBInfo is copied into this entry's existing
        /// MBInfo object. With childInclud false, the exception list is left as it was. With true,
        /// it is replaced by the source's entries themselves, so both lists then share the same
        /// ScheduleInfo objects. Any exception is swallowed, which can leave a partial copy.
        /// </summary>
        public void Copy(ref ScheduleInfo newScheduleInfo, bool childInclud = false)
        {
            try
            {
                this.UniqueID = newScheduleInfo.UniqueID;
                this.UniqueItemID = newScheduleInfo.UniqueItemID;
                this.Kind = newScheduleInfo.Kind;
                this.StartDate = newScheduleInfo.StartDate;
                this.EndDate = newScheduleInfo.EndDate;
                this.DayOfWeek = newScheduleInfo.DayOfWeek;
                this.Time = newScheduleInfo.Time;
                this.ActionSource = newScheduleInfo.ActionSource;
                this.EnableFlg = newScheduleInfo.EnableFlg;
                this.exceptionFlg = newScheduleInfo.exceptionFlg;
                this.MBInfo.Copy(ref newScheduleInfo.MBInfo);
                this.AutoCorrection = newScheduleInfo.AutoCorrection;
                this.SlotSourceName = newScheduleInfo.SlotSourceName;

                if (childInclud)
                {
                    ExeptionSchedule.Clear();
                    foreach (ScheduleInfo info in newScheduleInfo.ExeptionSchedule)
                    {
                        ExeptionSchedule.Add(info);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps the date's weekday to the Sunday-first index of getDayOfWeekFlgs; for example,
        /// Wednesday reads index 3, which is the bit worth 8 in DayOfWeek.
        /// </summary>
        public bool getDayOfWeekScheduled(DateTime date)
        {
            bool ret = false;
            bool[] DayOfWeekFlgs = getDayOfWeekFlgs();
            switch (date.DayOfWeek)
            {
                case System.DayOfWeek.Sunday:
                    if (DayOfWeekFlgs[0])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Monday:
                    if (DayOfWeekFlgs[1])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Tuesday:
                    if (DayOfWeekFlgs[2])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Wednesday:
                    if (DayOfWeekFlgs[3])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Thursday:
                    if (DayOfWeekFlgs[4])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Friday:
                    if (DayOfWeekFlgs[5])
                    {
                        ret = true;
                    }
                    break;
                case System.DayOfWeek.Saturday:
                    if (DayOfWeekFlgs[6])
                    {
                        ret = true;
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Unpacks DayOfWeek by testing bits from Saturday (64) downward and subtracting each one
        /// found. For Monday|Friday = 34: since 34 &gt;= 32, index 5 is set and 2 remains, which
        /// sets index 1; all other entries stay false. The result holds for values within
        /// DayOfWeekFlag_All.
        /// </summary>
        public bool[] getDayOfWeekFlgs()
        {
            int dayOfWeek = (int)DayOfWeek;
            bool[] retFlgs = new bool[7];
            if (dayOfWeek >= 64)
            {
                retFlgs[6] = true;
                dayOfWeek -= 64;
            }
            if (dayOfWeek >= 32)
            {
                retFlgs[5] = true;
                dayOfWeek -= 32;
            }
            if (dayOfWeek >= 16)
            {
                retFlgs[4] = true;
                dayOfWeek -= 16;
            }
            if (dayOfWeek >= 8)
            {
                retFlgs[3] = true;
                dayOfWeek -= 8;
            }
            if (dayOfWeek >= 4)
            {
                retFlgs[2] = true;
                dayOfWeek -= 4;
            }
            if (dayOfWeek >= 2)
            {
                retFlgs[1] = true;
                dayOfWeek -= 2;
            }
            if (dayOfWeek >= 1)
            {
                retFlgs[0] = true;
            }
            return retFlgs;
        }

        /// <summary>
        /// Starts from this entry's own result, then checks each exception in list order. A None
        /// result keeps the current value, while Enable or Disable replaces it, so the last
        /// matching exception decides. Anything thrown along the way gives None.
        /// </summary>
        public ScheduleRunStatus GetScheduleRunStatusForDateTime(DateTime datetime)
        {
            ScheduleRunStatus ret = ScheduleRunStatus.None;
            try
            {
                //自身のスケジュール確認
                ret = GetScheduleRunStatusForDateTimeCheck(this, datetime);

                ScheduleRunStatus exceptionret = ScheduleRunStatus.None;
                //例外処理
                foreach (ScheduleInfo info in ExeptionSchedule)
                {
                    exceptionret = GetScheduleRunStatusForDateTimeCheck(info, datetime);

                    switch (exceptionret)
                    {
                        case ScheduleRunStatus.None:
                            break;
                        case ScheduleRunStatus.Enable:
                        case ScheduleRunStatus.Disable:
                            ret = exceptionret;
                            break;
                        default:
                            ret = ScheduleRunStatus.None;
                            break;
                    }
                }
            }
            catch
            {
                ret = ScheduleRunStatus.None;
            }
            return ret;
        }

        /// <summary>
        /// Dates are reduced to calendar days and times to time of day after conversion through
        /// Tools.DateTimeToMonitorDateTime, so the date and the time are tested separately.
        /// </summary>
        private ScheduleRunStatus GetScheduleRunStatusForDateTimeCheck(ScheduleInfo scheduleInfo, DateTime checkDatetime)
        {
            ScheduleRunStatus ret = ScheduleRunStatus.None;
            try
            {
                //自身のスケジュール確認
                bool exceptionFlg = scheduleInfo.exceptionFlg;
                DateTime scheduleStartDate = Tools.DateTimeToMonitorDateTime(scheduleInfo.StartDate).Date;
                DateTime scheduleEndDate = Tools.DateTimeToMonitorDateTime(scheduleInfo.EndDate).Date;
                DateTime checkDate = Tools.DateTimeToMonitorDateTime(checkDatetime).Date;

                //設定時間はTimerKind.EveryDayでも参照する
                TimeSpan scheduleTime = Tools.DateTimeToMonitorDateTime(scheduleInfo.Time).TimeOfDay;

                TimeSpan checkTime = Tools.DateTimeToMonitorDateTime(checkDatetime).TimeOfDay;

                //モード判別
                switch (scheduleInfo.Kind)
                {
                    case TimerKind.Date:
                        if (scheduleStartDate != checkDate)
                        {
                            return ScheduleRunStatus.None;
                        }
                        break;
                    case TimerKind.EveryWeek:
                        if (checkDate < scheduleStartDate || scheduleEndDate < checkDate)
                        {
                            return ScheduleRunStatus.None;
                        }

                        //DayOfWeek判定
                        if (scheduleInfo.getDayOfWeekScheduled(checkDatetime) == false)
                        {
                            return ScheduleRunStatus.None;
                        }
                        break;
                    case TimerKind.EveryDay:
                        //日付判定
                        if (checkDate < scheduleStartDate || scheduleEndDate < checkDate)
                        {
                            return ScheduleRunStatus.None;
                        }
                        break;
                    default:
                        ret = ScheduleRunStatus.None;
                        break;
                }

                //時間判定
                if (exceptionFlg == false)
                {
                    if (scheduleTime != checkTime)
                    {
                        return ScheduleRunStatus.None;
                    }
                }

                ret = ScheduleRunStatus.Enable;

                // A matching exception entry reports Disable, which the caller's loop uses to
                // override the main entry's result.
                if (exceptionFlg)
                {
                    ret = ScheduleRunStatus.Disable;
                }
            }
            catch
            {
                ret = ScheduleRunStatus.None;
            }
            return ret;
        }

    }
}
