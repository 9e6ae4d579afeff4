using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using GaldaLix.ViewModel.Control;
using Xunit;
using static GaldaLix.ViewModel.ErrorInfoSourceESCVPnet;

namespace GaldaLix.Tests
{
    // The WPF-typed view models load under Mono beside the plain stand-ins of stubs/WpfForMono.
    public class ViewModelTests
    {
        private static ErrorHistory Entry(ErrorInfoSourceESCVPnet.ErrorLevel level, int status, DateTime start, DateTime end)
        {
            return new ErrorHistory { Level = (int)level, Information = status, Start = start, End = end };
        }

        [Fact]
        public void TemperatureGraphBlocksComeFromTheErrorHistory()
        {
            DateTime t = new DateTime(2024, 1, 10);
            var lampCut = Entry(ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal, (int)StatusAbnormal.LAMP_CUT, t.AddHours(10), t.AddHours(10.5));
            var lamp = Entry(ErrorInfoSourceESCVPnet.ErrorLevel.LevelWarning, (int)StatusWarning.LAMP, t.AddHours(10.25), t.AddHours(11));
            var fanOpen = Entry(ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal, (int)StatusAbnormal.FAN, t.AddHours(11.5), DateTime.MinValue);
            var network = Entry(ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal, (int)StatusAbnormal.NETWORK_TCP, t.AddHours(12), t.AddHours(12.25));
            var history = new ProjectorHistory { EerrorList = new List<ErrorHistory> { lampCut, lamp, fanOpen, network } };

            // The view model's constructor starts a database fetch; the block building alone is run.
            var model = (TemperatureGraphViewModel)FormatterServices.GetUninitializedObject(typeof(TemperatureGraphViewModel));
            var blocks = new List<TimeBlock>();
            Type type = typeof(TemperatureGraphViewModel);
            type.GetField("history", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, history);
            type.GetField("timeBlocks", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, blocks);
            type.GetMethod("MakeTimeBlock", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, null);

            // The network error is not drawn, and it closes the still open fan error.
            Assert.DoesNotContain(network, history.EerrorList);
            Assert.Equal(t.AddHours(12), fanOpen.End);

            Assert.Equal(5, blocks.Count);
            Assert.Equal(t.AddHours(10), blocks[0].Start);
            Assert.Equal(new[] { StatusAbnormal.LAMP_CUT }, blocks[0].errorStatus.Values);
            Assert.Empty(blocks[0].warningStatus);
            // Overlap: both the error and the warning.
            Assert.Equal(t.AddHours(10.25), blocks[1].Start);
            Assert.Equal(new[] { StatusAbnormal.LAMP_CUT }, blocks[1].errorStatus.Values);
            Assert.Equal(new[] { StatusWarning.LAMP }, blocks[1].warningStatus.Values);
            // After the error ends only the warning is left, then a gap with nothing.
            Assert.Empty(blocks[2].errorStatus);
            Assert.Equal(new[] { StatusWarning.LAMP }, blocks[2].warningStatus.Values);
            Assert.Empty(blocks[3].errorStatus);
            Assert.Empty(blocks[3].warningStatus);
            Assert.Equal(new[] { StatusAbnormal.FAN }, blocks[4].errorStatus.Values);
            Assert.Equal(t.AddHours(12), blocks[4].End);
        }

        [Fact]
        public void WorstLevelAndOtherCountArePickedFromTheProjectorErrors()
        {
            var status = new ErrorInfoSourceESCVPnet();
            status.Warnings.Add(StatusWarning.LAMP);
            status.Abnormals.Add(StatusAbnormal.FAN);
            status.Abnormals.Add(StatusAbnormal.TEMP);
            GaldaLix.ViewModel.ErrorLevel.Level kind = GaldaLix.ViewModel.ErrorLevel.Level.Normal;
            string text = null, tooltip = null;
            int count = 0, priority = 0;

            AnalysisFirstPriorityErrorInformation(status, ref kind, ref text, ref tooltip, ref count, ref priority);

            // An error outranks a warning; TEMP sorts before FAN; the other error is counted.
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, kind);
            Assert.Equal(2, count);
            Assert.StartsWith(StatusAbnormalString(StatusAbnormal.TEMP), text);
            Assert.EndsWith(string.Format(GaldaLix.Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_ABNORMAL, 1), text);

            // With nothing reported the projector is normal.
            kind = GaldaLix.ViewModel.ErrorLevel.Level.Abnormal;
            AnalysisFirstPriorityErrorInformation(new ErrorInfoSourceESCVPnet(), ref kind, ref text, ref tooltip, ref count, ref priority);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Normal, kind);
        }
    
        private static NodeItemData Projector(string name)
        {
            var info = new ItemInfo();
            info.basicInfo.ItemKind = MonitorItemKind.Projector;
            info.basicInfo.DisplayName = name;
            info.basicInfo.IconIndex = -1;
            info.basicInfo.WatchStatus = FLG_ITEM_WATCH.ON;
            info.projectorInfo.Protocol = PjProtocol.EscVp;
            return new NodeItemData(info);
        }

        private static ErrorInfoSourceESCVPnet Status(StatusWarning? warning = null, StatusAbnormal? abnormal = null)
        {
            var status = new ErrorInfoSourceESCVPnet();
            if (warning.HasValue) status.Warnings.Add(warning.Value);
            if (abnormal.HasValue) status.Abnormals.Add(abnormal.Value);
            return status;
        }

        [Fact]
        public void WorstErrorRollsUpThroughTheGroupsToTheRoot()
        {
            var root = new NodeItemData(MonitorItemKind.Root, "root", -1);
            var group = new NodeItemData(MonitorItemKind.Group, "group", -1);
            var nonGroup = new NodeItemData(MonitorItemKind.RootNonGroup, "none", -1);
            NodeItemData pjA = Projector("A"), pjB = Projector("B"), pjC = Projector("C");
            root.AddChild(group);
            root.AddChild(nonGroup);
            group.AddChild(pjA);
            group.AddChild(pjB);
            nonGroup.AddChild(pjC);
            var raised = new List<GaldaLix.ViewModel.ErrorLevel.Level>();
            root.NodeItemDataErrorEvent += level => raised.Add(level);

            pjA.SetErrorInformation(Status(warning: StatusWarning.LAMP));
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Warning, group.ErrorInfoKind);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Warning, raised[raised.Count - 1]);

            // An error under the ungrouped holder outranks the group's warning at the root.
            pjC.SetErrorInformation(Status(abnormal: StatusAbnormal.FAN));
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, raised[raised.Count - 1]);

            // A cleared projector gives the level back: the group keeps its other child's error.
            pjB.SetErrorInformation(Status(abnormal: StatusAbnormal.TEMP));
            pjC.SetErrorInformation(new ErrorInfoSourceESCVPnet());
            pjA.SetErrorInformation(new ErrorInfoSourceESCVPnet());
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, group.ErrorInfoKind);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, raised[raised.Count - 1]);

            // Removing the projector in error from its group clears the group and the root.
            group.RemoveChild(pjB);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Normal, group.ErrorInfoKind);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Normal, raised[raised.Count - 1]);

            // A projector already in error carries its level into the group it is added to.
            group.AddChild(pjB);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, group.ErrorInfoKind);
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Abnormal, raised[raised.Count - 1]);
        }

        [Fact]
        public void ListRowColourFollowsTheLevelTheSelectionAndTheWatch()
        {
            var group = new NodeItemData(MonitorItemKind.Group, "group", -1);
            NodeItemData pj = Projector("A");
            group.AddChild(pj);
            Assert.Equal((int)ListColorParams.PJAndGroupCommon, pj.ListColor);
            Assert.Equal((int)ListColorParams.NormalHover, pj.ListColorHover);

            pj.SetErrorInformation(Status(warning: StatusWarning.LAMP));
            Assert.Equal((int)ListColorParams.Warning, pj.ListColor);
            Assert.Equal((int)ListColorParams.WarningHover, pj.ListColorHover);
            pj.IsSelected = true;
            Assert.Equal((int)ListColorParams.WarningSelect, pj.ListColor);

            // An error outranks the warning; the group's own row takes the worst colour too.
            pj.SetErrorInformation(Status(StatusWarning.LAMP, StatusAbnormal.FAN));
            Assert.Equal((int)ListColorParams.ErrorSelect, pj.ListColor);
            Assert.Equal((int)ListColorParams.ErrorHover, pj.ListColorHover);
            Assert.Equal((int)ListColorParams.Error, group.ListColor);

            // Watch off clears the error and shows the row as not monitored.
            pj.WatchStatus = FLG_ITEM_WATCH.OFF;
            Assert.Equal(GaldaLix.ViewModel.ErrorLevel.Level.Normal, pj.ErrorInfoKind);
            Assert.Equal((int)ListColorParams.NonMonitoringSelect, pj.ListColor);
            Assert.Equal((int)ListColorParams.NonMonitoringHover, pj.ListColorHover);
        }

        [Fact]
        public void MailNotificationTreeChecksFollowTheirChildrenAndParents()
        {
            var setting = new MailNotificationSetting();
            for (int i = 0; i < setting.EventAbnormality.Length; i++)
            {
                setting.EventAbnormality[i] = true;
            }
            setting.EventAbnormality[(int)DEFINE.ERROR.LAMP_CUT] = false;

            var model = new NotificationInfoViewModel(setting);
            CheckableTreeViewModel errors = model.NotifyItemData[(int)NotificationInfoViewModel.Type.Error];
            CheckableTreeViewModel lamp = errors.GetItemAtID((int)DEFINE.ERROR.LAMP_CUT).Parent;
            CheckableTreeViewModel warnings = model.NotifyItemData[(int)NotificationInfoViewModel.Type.Warning];

            // One unchecked lamp item leaves the lamp entry and the whole error tree mixed.
            Assert.Null(lamp.IsCheck);
            Assert.Null(errors.IsCheck);
            Assert.False(warnings.IsCheck);

            // Checking the lamp entry checks its items, so the error tree becomes all checked.
            lamp.IsCheck = true;
            Assert.True(errors.IsCheck);

            // Checking a top entry checks every item below it, down to what is saved.
            warnings.IsCheck = true;
            MailNotificationSetting saved = model.GetMailNotificationNewData();
            Assert.True(saved.EventAbnormality[(int)DEFINE.ERROR.LAMP_CUT]);
            for (int i = 0; i < (int)DEFINE.WARRNING.MAX; i++)
            {
                Assert.True(saved.EventWarnings[i]);
            }
        }
    }
}
