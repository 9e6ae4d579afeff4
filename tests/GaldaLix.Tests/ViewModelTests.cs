using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using Xunit;
using static GaldaLix.ViewModel.ErrorInfoSourceESCVPnet;

namespace GaldaLix.Tests
{
    // NodeItemData and the other WPF-typed view models can't be loaded under Mono (no
    // PresentationCore), so these tests reach the rules that run without it.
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
    }
}
