using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using Xunit;
using ProcessPhase = GaldaLix.Model.MonitorScheduleRunQueueData.ProcessPhase;

namespace GaldaLix.Tests
{
    /// <summary>
    /// The monitoring engine's schedulers: the timed-schedule run queue and runner, and the
    /// firmware-update dispatcher and its end-time estimate.
    /// </summary>
    [Collection("ProjectorStandIn")]
    public class EngineTests
    {
        private static MonitorScheduleRunQueueData Job(uint scheduleID)
        {
            var data = new MonitorScheduleRunQueueData();
            data.stackDatas.Add(new MonitorScheduleRunQueueDataStackData { scheduleID = scheduleID });
            return data;
        }

        [Fact]
        public void RunQueueTakesProjectorsInTurnAndEachOnesSchedulesInOrder()
        {
            var queue = new MonitorScheduleRunQueue();
            queue.SetData(1, Job(10));
            queue.SetData(2, Job(20));
            queue.SetData(1, Job(11));          // stacked behind projector 1's first schedule
            Assert.Equal(2, queue.GetDataCount());

            Assert.True(queue.GetData(out int key, out var first));
            Assert.Equal(1, key);
            Assert.Equal(ProcessPhase.NoScheduleData, first.processPhase);
            queue.NextData();                   // an idle entry loads its oldest schedule and goes to the tail
            Assert.Equal(ProcessPhase.PreProcess, first.processPhase);
            Assert.Equal(10u, first.processScheduleID);

            queue.GetData(out key, out var second);
            Assert.Equal(2, key);
            queue.NextData();
            Assert.Equal(20u, second.processScheduleID);

            queue.GetData(out key, out var again);
            Assert.Same(first, again);
            first.processPhase = ProcessPhase.EndProcess;
            queue.NextData();                   // finished: the next stacked schedule of projector 1
            Assert.Equal(11u, first.processScheduleID);
            Assert.Equal(ProcessPhase.PreProcess, first.processPhase);

            queue.NextData();                   // projector 2 still busy: only turns
            queue.GetData(out key, out again);
            first.processPhase = ProcessPhase.EndProcess;
            queue.NextData();                   // nothing stacked: cleared, kept under its key
            Assert.Equal(ProcessPhase.NoScheduleData, first.processPhase);
            Assert.Equal(2, queue.GetDataCount());
        }

        private static FWUpdateScheduleItemData FWItem(int projectorID, DateTime start, int minutes = 5)
        {
            var node = new NodeItemData(MonitorItemKind.Projector, "PJ" + projectorID, -1);
            var info = new FWUpdateScheduleInfo
            {
                FWUpdateScheduleID = projectorID * 100 + start.Minute,
                Kind = FWUpdateScheduleKind.Kind.FWUpdate,
                Status = FWUpdateScheduleStatus.Standby,
                StartDate = start,
                ProcessingTime = TimeSpan.FromMinutes(minutes),
                UniqueID = projectorID,
            };
            return new FWUpdateScheduleItemData(info, node);
        }

        [Fact]
        public void FWUpdateDispatcherRunsFiveAtOnceOnePerProjectorEarliestFirst()
        {
            var engine = MonitorEngine.engine;
            engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebCheckLatestData = false;
            engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification = false;
            DateTime now = Tools.DateTimeToMonitorDateTime(DateTime.Now);

            // Due schedules, listed latest first: projector 1 has two, the second one due later.
            var items = new[]
            {
                FWItem(6, now.AddMinutes(-3)), FWItem(1, now.AddMinutes(-4)),
                FWItem(5, now.AddMinutes(-6)), FWItem(4, now.AddMinutes(-7)), FWItem(3, now.AddMinutes(-8)),
                FWItem(2, now.AddMinutes(-9)), FWItem(1, now.AddMinutes(-10)),
            };
            FWUpdateScheduleItemData laterOfProjector1 = items[1], lastDue = items[0];
            var started = new ConcurrentQueue<FWUpdateScheduleItemData>();
            var release = new ManualResetEventSlim(false);

            var dispatcher = new MonitorFWUpdateScheduleMgr();
            dispatcher.ScheduleRunEvent += scItem =>
            {
                // As the real run does: running while the update lasts; projector 1's first one lasts.
                scItem.IsRunning = true;
                scItem.FWUpdateScStatus = FWUpdateScheduleStatus.RunningUpload;
                started.Enqueue(scItem);
                if (scItem.UniqueID == 1)
                {
                    release.Wait(30000);
                }
                scItem.FWUpdateScStatus = FWUpdateScheduleStatus.Success;
                scItem.IsRunning = false;
            };
            foreach (var item in items)
            {
                engine.FWUpdateScheduleNodeItems.Add(item);
            }
            try
            {
                dispatcher.Initialize();
                Assert.True(SpinWait.SpinUntil(() => started.Count >= 5, 15000));
                // The first round starts the five earliest and no more, although all seven are due.
                var firstRound = started.ToArray();
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, firstRound.Select(i => i.UniqueID).OrderBy(i => i));
                Assert.Equal(FWUpdateScheduleStatus.Standby, lastDue.FWUpdateScStatus);

                // The next round: projector 1 is still updating, so its later schedule is refused.
                Assert.True(SpinWait.SpinUntil(() => started.Contains(lastDue), 15000));
                Assert.True(SpinWait.SpinUntil(() => laterOfProjector1.FWUpdateScStatus == FWUpdateScheduleStatus.ErrorRunning, 5000));
                Assert.DoesNotContain(laterOfProjector1, started);
            }
            finally
            {
                release.Set();
                dispatcher.UnInitialize();
                foreach (var item in items)
                {
                    engine.FWUpdateScheduleNodeItems.Remove(item);
                }
            }
        }

        [Fact]
        public void FWUpdateEstimateWaitsForTheRunningUpdatesToFreeASlot()
        {
            var engine = MonitorEngine.engine;
            DateTime now = Tools.DateTimeToMonitorDateTime(DateTime.Now);
            var running = Enumerable.Range(1, 5).Select(i => FWItem(i, now.AddMinutes(-1))).ToList();
            for (int i = 0; i < running.Count; i++)
            {
                running[i].FWUpdateScStatus = FWUpdateScheduleStatus.RunningUpdate;
                running[i].EndEstimateDateTime = now.AddMinutes(10 * (i + 1));
            }
            var done = FWItem(7, now.AddMinutes(-30));
            done.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorOther;
            var waiting = FWItem(6, now, 5);
            var items = running.Concat(new[] { done, waiting }).ToList();
            foreach (var item in items)
            {
                engine.FWUpdateScheduleNodeItems.Add(item);
            }
            try
            {
                new MonitorFWUpdateScheduleMgr().FWUpdateScCalculationEndEstimateDateTime(CancellationToken.None);
                // All five slots are taken; the first one frees 10 minutes from now.
                Assert.Equal(now.AddMinutes(10), waiting.StartEstimateDateTime);
                Assert.Equal(now.AddMinutes(15), waiting.EndEstimateDateTime);
            }
            finally
            {
                foreach (var item in items)
                {
                    engine.FWUpdateScheduleNodeItems.Remove(item);
                }
            }
        }

        [Fact]
        public void DueScheduleTurnsTheProjectorOnThenSwitchesItsSource()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.41", s => { s.Power = 0x01; s.Source = "30"; });
            var node = StandInTree.AddProjector(41, pj, PjRegMethod.Auto);
            DateTime due = Tools.DateTimeToMonitorDateTime(DateTime.Now).AddMinutes(5);
            var schedule = new ScheduleInfo
            {
                UniqueID = 4101, UniqueItemID = 41, Kind = TimerKind.Date, EnableFlg = true,
                StartDate = due.Date, EndDate = due.Date, Time = due, ActionSource = PjSource.PC1,
            };
            lock (engine.DataMgr.exclusionControlScheduleInfos)
            {
                engine.DataMgr.ScheduleInfos[schedule.UniqueID] = schedule;
            }
            var scheduler = new MonitorScheduleMgr();
            engine.Communication.Initialize();
            try
            {
                scheduler.Initialize();
                scheduler.ScheduleRun(due.AddMinutes(-1));
                Thread.Sleep(1000);
                Assert.Equal(0x01, pj.State.Power);     // not due yet

                scheduler.ScheduleRun(due);
                Assert.True(SpinWait.SpinUntil(() => pj.State.Power == 0x03, 15000));
                // The source follows once the watch reports the projector on.
                engine.Communication.UpdateProjectorDetailInfo(new List<NodeItemData> { node });
                Assert.True(SpinWait.SpinUntil(() => pj.State.Source == "10", 15000));
            }
            finally
            {
                scheduler.UnInitialize();
                engine.Communication.UnInitialize();
                lock (engine.DataMgr.exclusionControlScheduleInfos)
                {
                    engine.DataMgr.ScheduleInfos.Remove(schedule.UniqueID);
                }
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void ScheduledConfigDataAcquisitionRunsAgainstTheProjectorsPages()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.42", s => s.Power = 0x03);
            var node = StandInTree.AddProjector(42, pj, PjRegMethod.Auto);
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            string path = Path.Combine(folder, "PJCONFDATA_engine_test.bin");
            const string saved = "PJCONFDATA_engine_test_*.bin";     // the export adds a time stamp to the name
            var info = new FWUpdateScheduleInfo
            {
                FWUpdateScheduleID = 4201, Kind = FWUpdateScheduleKind.Kind.GetPJConfigFile,
                Status = FWUpdateScheduleStatus.Standby, StartDate = DateTime.Now, UniqueID = 42, FWFilePath = path,
            };
            var scItem = new FWUpdateScheduleItemData(info, node);
            engine.Communication.Initialize();
            try
            {
                engine.FWUpdateScRunCommunication(scItem);

                Assert.Equal(FWUpdateScheduleStatus.Success, scItem.FWUpdateScStatus);
                Assert.Contains("SNO=" + pj.State.Serial, File.ReadAllText(Directory.GetFiles(folder, saved).Single()));
                Assert.False(scItem.IsRunning);
                Assert.Equal(NodeItemData.ProcessItem.Non, node.ProcessedItem);
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
                Directory.Delete(folder, true);
            }
        }
    }
}
