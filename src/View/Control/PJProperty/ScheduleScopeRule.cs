using System;
using System.Collections.Generic;
using GaldaLix.Model.Data.info;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// Rules of the schedule tab's edit scope (selected day only / selected day and later / all days) on a
    /// monitoring schedule. A schedule is kept off on some days by exception entries (exceptionFlg) in its
    /// ExeptionSchedule list, which the scheduler (ScheduleInfo.GetScheduleRunStatusForDateTime) honours and
    /// the database stores with the schedule. Holds no WPF type.
    /// </summary>
    internal static class ScheduleScopeRule
    {
        /// <summary>The schedule falls on the date (exceptions not counted).</summary>
        public static bool IsScheduledOn(ScheduleInfo schedule, DateTime date)
        {
            date = date.Date;
            switch (schedule.Kind)
            {
                case TimerKind.Date:
                    return schedule.StartDate.Date == date;
                case TimerKind.EveryDay:
                    return schedule.StartDate.Date <= date && date <= schedule.EndDate.Date;
                case TimerKind.EveryWeek:
                    return schedule.StartDate.Date <= date && date <= schedule.EndDate.Date && schedule.getDayOfWeekScheduled(date);
                default:
                    return false;
            }
        }

        /// <summary>An exception keeps the schedule off on the date.</summary>
        public static bool IsExcludedOn(ScheduleInfo schedule, DateTime date)
        {
            date = date.Date;
            foreach (ScheduleInfo exception in schedule.ExeptionSchedule)
            {
                if (exception.exceptionFlg && exception.StartDate.Date <= date && date <= exception.EndDate.Date)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The schedule covers more than one day, so the scope must be asked.</summary>
        public static bool IsRepeated(ScheduleInfo schedule)
        {
            return schedule.Kind != TimerKind.Date && schedule.StartDate.Date < schedule.EndDate.Date;
        }

        /// <summary>Keeps the schedule off from <paramref name="from"/> to <paramref name="to"/> (dates included).</summary>
        public static void Exclude(ScheduleInfo schedule, DateTime from, DateTime to)
        {
            Include(schedule, from, to); // 重なる除外は一つにまとめる
            ScheduleInfo exception = new ScheduleInfo();
            exception.UniqueID = schedule.UniqueID;
            exception.UniqueItemID = schedule.UniqueItemID;
            exception.Kind = (from.Date == to.Date) ? TimerKind.Date : TimerKind.EveryDay;
            exception.StartDate = from.Date;
            exception.EndDate = to.Date;
            exception.DayOfWeek = schedule.DayOfWeek;
            exception.Time = schedule.Time;
            exception.ActionSource = schedule.ActionSource;
            exception.AutoCorrection = schedule.AutoCorrection;
            exception.EnableFlg = false;
            exception.exceptionFlg = true;
            schedule.ExeptionSchedule.Add(exception);
            schedule.EnableFlg = !(from.Date <= schedule.StartDate.Date && schedule.EndDate.Date <= to.Date);
        }

        /// <summary>Lets the schedule run again from <paramref name="from"/> to <paramref name="to"/>: exceptions are cut back to the days outside.</summary>
        public static void Include(ScheduleInfo schedule, DateTime from, DateTime to)
        {
            from = from.Date;
            to = to.Date;
            List<ScheduleInfo> kept = new List<ScheduleInfo>();
            foreach (ScheduleInfo exception in schedule.ExeptionSchedule)
            {
                DateTime start = exception.StartDate.Date;
                DateTime end = exception.EndDate.Date;
                if (!exception.exceptionFlg || end < from || to < start)
                {
                    kept.Add(exception);
                    continue;
                }
                if (start < from)
                {
                    kept.Add(CopyException(exception, start, from.AddDays(-1)));
                }
                if (to < end)
                {
                    kept.Add(CopyException(exception, to.AddDays(1), end));
                }
            }
            schedule.ExeptionSchedule.Clear();
            schedule.ExeptionSchedule.AddRange(kept);
            schedule.EnableFlg = true;
        }

        /// <summary>
        /// Ends the schedule the day before <paramref name="date"/>. False when nothing would be left (the caller
        /// removes the schedule).
        /// </summary>
        public static bool EndBefore(ScheduleInfo schedule, DateTime date)
        {
            DateTime newEnd = date.Date.AddDays(-1);
            if (newEnd < schedule.StartDate.Date)
            {
                return false;
            }
            schedule.EndDate = newEnd;
            schedule.ExeptionSchedule.RemoveAll(e => newEnd < e.StartDate.Date);
            foreach (ScheduleInfo exception in schedule.ExeptionSchedule)
            {
                if (newEnd < exception.EndDate.Date)
                {
                    exception.EndDate = newEnd;
                }
            }
            return true;
        }

        private static ScheduleInfo CopyException(ScheduleInfo source, DateTime from, DateTime to)
        {
            ScheduleInfo copy = new ScheduleInfo();
            copy.Copy(ref source);
            copy.Kind = (from == to) ? TimerKind.Date : TimerKind.EveryDay;
            copy.StartDate = from;
            copy.EndDate = to;
            return copy;
        }
    }
}
