using System;
using System.Linq;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.View;
using GaldaLix.View.Control.PJProperty;
using GaldaLix.ViewModel;
using Xunit;

namespace GaldaLix.Tests
{
    // The rules the new windows rest on, where they live outside WPF types: the search conditions of the
    // projector search window, the application password rules, and the schedule tab's edit scope.
    public class WindowRulesTests
    {
        [Fact]
        public void SearchRangeAndListAreParsedIntoUnicastConditions()
        {
            var range = PJSearchCondition.CreateRange("127.0.0.2", "127.0.0.20");
            Assert.Equal(SearchKind.Unicast, range.Kind);
            Assert.Equal("127.0.0.2", range.IPAddrRange.Single().RangeStart.ToString());
            Assert.Equal("127.0.0.20", range.IPAddrRange.Single().RangeEnd.ToString());
            Assert.Null(PJSearchCondition.CreateRange("127.0.0.20", "127.0.0.1"));
            Assert.Null(PJSearchCondition.CreateRange("127.0.0.1", "127.0.0"));

            string invalid;
            var list = PJSearchCondition.CreateList("127.0.0.3\r\n127.0.0.4, 127.0.0.3", out invalid);
            Assert.Equal(new[] { "127.0.0.3", "127.0.0.4" }, list.IPAddrList);
            Assert.Null(invalid);
            Assert.Null(PJSearchCondition.CreateList("127.0.0.3 projector", out invalid));
            Assert.Equal("projector", invalid);
            Assert.Null(PJSearchCondition.CreateList(" \r\n", out invalid));
        }

        [Fact]
        public void ScheduleScopeKeepsTheSchedulerOffOnlyOnTheChosenDays()
        {
            DateTime day = new DateTime(2024, 1, 1);
            var schedule = new ScheduleInfo
            {
                UniqueID = 7, UniqueItemID = 3, Kind = TimerKind.EveryDay, EnableFlg = true,
                StartDate = day, EndDate = day.AddDays(9), Time = day.AddHours(8),
            };
            Func<int, ScheduleRunStatus> runOn = d => schedule.GetScheduleRunStatusForDateTime(day.AddDays(d).AddHours(8));

            // Selected day only.
            ScheduleScopeRule.Exclude(schedule, day.AddDays(4), day.AddDays(4));
            Assert.Equal(ScheduleRunStatus.Disable, runOn(4));
            Assert.Equal(ScheduleRunStatus.Enable, runOn(3));
            Assert.True(schedule.EnableFlg);
            Assert.Equal(schedule.UniqueID, schedule.ExeptionSchedule.Single().UniqueID);

            // Selected day and later, then one day in the middle on again: the exception is split.
            ScheduleScopeRule.Exclude(schedule, day.AddDays(6), schedule.EndDate);
            ScheduleScopeRule.Include(schedule, day.AddDays(7), day.AddDays(7));
            Assert.Equal(new[] { 4, 6, 8, 9 }, Enumerable.Range(0, 10).Where(d => ScheduleScopeRule.IsExcludedOn(schedule, day.AddDays(d))));
            Assert.Equal(ScheduleRunStatus.Enable, runOn(7));

            // Ending the day before the selected one drops the exceptions past the new end.
            Assert.True(ScheduleScopeRule.EndBefore(schedule, day.AddDays(7)));
            Assert.Equal(day.AddDays(6), schedule.EndDate);
            Assert.Equal(new[] { 4, 6 }, Enumerable.Range(0, 10).Where(d => ScheduleScopeRule.IsExcludedOn(schedule, day.AddDays(d))));
            Assert.False(ScheduleScopeRule.EndBefore(schedule, day));

            // All days off, then on again.
            ScheduleScopeRule.Exclude(schedule, schedule.StartDate, schedule.EndDate);
            Assert.False(schedule.EnableFlg);
            Assert.Equal(ScheduleRunStatus.Disable, runOn(0));
            ScheduleScopeRule.Include(schedule, schedule.StartDate, schedule.EndDate);
            Assert.True(schedule.EnableFlg);
            Assert.Empty(schedule.ExeptionSchedule);
        }

        [Fact]
        public void ScheduleListShowsOnlyTheDaysTheScheduleFallsOn()
        {
            DateTime monday = new DateTime(2024, 1, 1);
            var weekly = new ScheduleInfo
            {
                Kind = TimerKind.EveryWeek, StartDate = monday, EndDate = monday.AddDays(13),
                DayOfWeek = ScheduleInfo.DayOfWeekFlag.Monday | ScheduleInfo.DayOfWeekFlag.Wednesday,
            };
            Assert.Equal(new[] { 0, 2, 7, 9 }, Enumerable.Range(-1, 16).Where(d => ScheduleScopeRule.IsScheduledOn(weekly, monday.AddDays(d))));
            Assert.True(ScheduleScopeRule.IsRepeated(weekly));

            var once = new ScheduleInfo { Kind = TimerKind.Date, StartDate = monday.AddDays(3), EndDate = monday.AddDays(3) };
            Assert.True(ScheduleScopeRule.IsScheduledOn(once, monday.AddDays(3).AddHours(9)));
            Assert.False(ScheduleScopeRule.IsScheduledOn(once, monday.AddDays(4)));
            Assert.False(ScheduleScopeRule.IsRepeated(once));
        }
    }

    [Collection("MonitorEngine")]
    public class ScheduleEditRuleTests
    {
        [Fact]
        public void EditingAScreenCorrectionScheduleKeepsItAScreenCorrection()
        {
            var info = new ItemInfo();
            info.UniqueID = 81;
            info.basicInfo.ItemKind = MonitorItemKind.Projector;
            info.projectorInfo.AutoCorrection = AutoCorrectionType.Color | AutoCorrectionType.Screen;
            var node = new NodeItemData(info);
            StandInTree.Root().AddChild(node);
            try
            {
                var schedule = new ScheduleInfo
                {
                    UniqueID = 9, UniqueItemID = 81, Kind = TimerKind.Date, EnableFlg = true, Time = DateTime.Today.AddHours(8),
                    ActionSource = PjSource.AutoCorrection, AutoCorrection = AutoCorrectionType.Screen,
                };
                new ScheduleCreateEditViewModel(false, node, schedule).CommitSchedule();
                Assert.Equal(AutoCorrectionType.Screen, schedule.AutoCorrection);
            }
            finally
            {
                StandInTree.Root().RemoveChild(node);
            }
        }
    }

    [Collection("MonitorEngine")]
    public class AppPasswordRuleTests
    {
        [Fact]
        public void PasswordChangeNeedsTheOldPasswordAndTheSameNewOneTwice()
        {
            var basic = MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo;
            string saved = basic.ApplicationPassword;
            basic.ApplicationPassword = "secret";
            try
            {
                var model = new AppPasswordEditViewModel { OldPassword = "wrong", NewPassword = "next", ConfirmPassword = "nxt" };
                Assert.False(model.CheckOldPassword());
                Assert.Equal("", model.OldPassword);
                Assert.False(model.CheckNewPassword());
                Assert.Equal("", model.ConfirmPassword);

                model.OldPassword = "secret";
                model.ConfirmPassword = "next";
                Assert.True(model.CheckOldPassword());
                Assert.True(model.CheckNewPassword());

                // The database doesn't run here: the new password can't be stored, so the old one stays.
                Assert.False(model.SetNewPassword("next"));
                Assert.Equal("secret", basic.ApplicationPassword);
            }
            finally
            {
                basic.ApplicationPassword = saved;
            }
        }
    }
}
