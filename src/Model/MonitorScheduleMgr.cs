/*
 * Runs projector schedules on two background loops that share one MonitorScheduleRunQueue.
 * ScheduleControlProcess wakes each second and walks every minute since its last pass. For each of
 * those minutes, ScheduleRun queues a MonitorScheduleRunQueueData for each eligible ESC/VP.net
 * projector with a schedule enabled at that minute. ScheduleRunProcess polls the queue every 100
 * ms and advances items step by step through PreProcess, PowerOnCheck and ActionSourceProcess to
 * EndProcess, powering the projector on first where the action needs it. Initialize must run
 * before UnInitialize, which sets the shared end flag and waits for both loops.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GaldaLix.Common;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System.Threading;
using System.Threading.Tasks;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication;

namespace GaldaLix.Model
{
    /// <summary>
    /// Work item for one projector in the run queue: monitorItemID names the projector,
    /// processScheduleID and processPhase drive the ScheduleRunProcess state machine, and
    /// stackDatas holds the schedule entries queued for it.
    /// </summary>
    public class MonitorScheduleRunQueueData : ICloneable
    {
        /// <summary>
        /// Steps of one schedule run in order; ScheduleRunProcess skips items in NoScheduleData and
        /// leaves items in EndProcess unchanged.
        /// </summary>
        public enum ProcessPhase
        {
            NoScheduleData,
            PreProcess,
            PowerOnCheck,
            ActionSourceProcess,
            EndProcess,
        }

        /// <summary>
        /// How much init resets: AllClear also forgets the projector ID and empties the stack,
        /// AllScheduleClear keeps the ID but empties the stack, and ProcessDataClear keeps both and
        /// resets only the current run.
        /// </summary>
        public enum InitFuncParam
        {
            AllClear,
            AllScheduleClear,
            ProcessDataClear,
        }

        /// <summary>
        /// -1 means no projector is assigned; init(AllClear) sets it back to this.
        /// </summary>
        public int monitorItemID;
        public MonitorScheduleRunKind dataKind;
        /// <summary>
        /// Key into DataMgr.ScheduleInfos that is looked up on each step; init sets it to 0.
        /// </summary>
        public uint processScheduleID;
        public ProcessPhase processPhase;
        /// <summary>
        /// Deadline for PowerOnCheck; DateTime.MaxValue means none, since the check phaseTimeout
        /// &lt; DateTime.Now can never hold for it.
        /// </summary>
        public DateTime phaseTimeout;
        /// <summary>
        /// Schedule entries queued for this projector; ScheduleRun adds one entry to each item it
        /// builds.
        /// </summary>
        public List<MonitorScheduleRunQueueDataStackData> stackDatas;

        public MonitorScheduleRunQueueData()
        {
            init();
        }

        /// <summary>
        /// Every option resets dataKind, processScheduleID, processPhase and phaseTimeout; only the
        /// stack and projector ID depend on param.
        /// </summary>
        public void init(InitFuncParam param = InitFuncParam.AllClear)
        {
            if (param == InitFuncParam.AllClear)
            {
                monitorItemID = -1;
            }
            dataKind = MonitorScheduleRunKind.Schedule;
            processScheduleID = 0;
            processPhase = ProcessPhase.NoScheduleData;
            phaseTimeout = DateTime.MaxValue;
            if (param == InitFuncParam.AllClear || param == InitFuncParam.AllScheduleClear)
            {
                // The first call, from the constructor, builds the list; later clearing calls
                // empty that same instance, so any other holder of the list sees it emptied.
                if (stackDatas == null)
                {
                    stackDatas = new List<MonitorScheduleRunQueueDataStackData>();
                }
                else
                {
                    stackDatas.Clear();
                }
            }
        }

        public virtual object Clone()
        {
            // MemberwiseClone copies the fields, then the list is copied so the clone can add or
            // remove entries without touching this list, though both lists hold the same stack
            // entry objects.
            MonitorScheduleRunQueueData clone = (MonitorScheduleRunQueueData)this.MemberwiseClone();
            clone.stackDatas = new List<MonitorScheduleRunQueueDataStackData>(this.stackDatas);
            return clone;
        }
    }

    /// <summary>
    /// One queued schedule reference: which kind of run it is and which schedule ID in
    /// DataMgr.ScheduleInfos it points to.
    /// </summary>
    public class MonitorScheduleRunQueueDataStackData : ICloneable
    {
        public MonitorScheduleRunKind dataKind;
        public UInt32 scheduleID;

        public MonitorScheduleRunQueueDataStackData()
        {
            init();
        }

        public void init()
        {
            scheduleID = 0;
            dataKind = MonitorScheduleRunKind.Schedule;
        }

        public virtual object Clone()
        {
            return (MonitorScheduleRunQueueDataStackData)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Owns the queue and both loop tasks; MonitorScheduleMgrEndFlg is the only stop signal the two
    /// loops share.
    /// </summary>
    public class MonitorScheduleMgr
    {
        /// <summary>
        /// Minutes, applied with AddMinutes, that PowerOnCheck waits for the projector to report
        /// power on before the item is ended.
        /// </summary>
        private const int ESCVPCommunicationTimeOut = 90;
        private MonitorScheduleRunQueue scheduleRunDatas;
        private Task ScheduleControlTask;
        private Task ScheduleRunTask;
        /// <summary>
        /// Set by UnInitialize; both loops read it on each pass, and the minute loop also reads it
        /// between minutes.
        /// </summary>
        private bool MonitorScheduleMgrEndFlg;

        /// <summary>
        /// The queue is created before either task starts, so both loops see it from their first
        /// pass.
        /// </summary>
        public void Initialize()
        {

            //Initialize / Task Start
            scheduleRunDatas = new MonitorScheduleRunQueue();
            ScheduleControlTask = Task.Run(() => { ScheduleControlProcess(); });
            ScheduleRunTask = Task.Run(() => { ScheduleRunProcess(); });
            //End Initialize
        }

        /// <summary>
        /// Requires Initialize first, since it waits on both tasks. It blocks until each loop sees
        /// the flag: up to about a second of sleep in the control loop, plus any step in progress
        /// such as a command send.
        /// </summary>
        public void UnInitialize()
        {
            this.MonitorScheduleMgrEndFlg = true;
            this.ScheduleControlTask.Wait();
            this.ScheduleRunTask.Wait();
        }

        public void ScheduleControlProcess()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorScheduleMgr - ScheduleControlProcess Start.", MethodBase.GetCurrentMethod().Name);

            // Both times start equal, so schedules fire only for minutes after start and nothing
            // is replayed for time before it.
            DateTime NowDateTime = Tools.DateTimeToMonitorDateTime(System.DateTime.Now);
            DateTime LastRunDateTime = NowDateTime;
            DateTime TestDateTime = NowDateTime;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorScheduleMgr - ScheduleControlProcess Loop Start.", MethodBase.GetCurrentMethod().Name);

            while (!MonitorScheduleMgrEndFlg)
            {

                // An exception skips the rest of this pass; LastRunDateTime then keeps its old
                // value, so the same minutes are tried again on the next second.
                try
                {
                    Thread.Sleep(1000);
                    NowDateTime = Tools.DateTimeToMonitorDateTime(System.DateTime.Now);
                    // The setting is read every second, so switching scheduling off or on takes
                    // effect within a pass; because LastRunDateTime follows the clock while off,
                    // minutes spent disabled are not replayed later.
                    if (!MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.ScheduleFunctionEnable)
                    {
                        //スケジュール機能が無効な間は最終実行時刻だけ更新する
                        LastRunDateTime = NowDateTime;
                        continue;
                    }

                    //Check NowDateTime
                    if (NowDateTime == LastRunDateTime)
                    {
                        //同一時間だったら処理終了
                        //NOP
                        continue;
                    }
                    else if (NowDateTime < LastRunDateTime)
                    {
                        //過去の時間（時刻修正が発生）のためしばらく処理をスキップ
                        //Nop
                        LastRunDateTime = NowDateTime;
                        // Example: with last 10:05 and the clock set back to 09:50,
                        // LastRunDateTime becomes 09:50 and minutes run again from 09:51, so a
                        // schedule minute between 09:51 and 10:05 can fire a second time.
                        continue;
                    }
                    // Called before the minute loop with the old LastRunDateTime so that a day
                    // change is detected; it does not change either argument.
                    DeleteOldScheduleInfo(ref LastRunDateTime, ref NowDateTime);

                    //一分間隔でチェック
                    TestDateTime = LastRunDateTime.AddMinutes(1);
                    // Example: with LastRunDateTime 10:00 and NowDateTime 10:03, ScheduleRun runs
                    // for 10:01, 10:02 and 10:03, then LastRunDateTime becomes 10:03, so each
                    // minute is handled once; after a long pause every missed minute is run in
                    // turn.
                    while (TestDateTime <= NowDateTime)
                    {
                        if(MonitorScheduleMgrEndFlg)
                        {
                            //終了時には終わり
                            break;
                        }
                        ScheduleRun(TestDateTime);
                        TestDateTime = TestDateTime.AddMinutes(1);
                    }
                    // This is set even when the minute loop stopped early for shutdown, and the
                    // outer loop then ends anyway.
                    LastRunDateTime = NowDateTime;
                }
                catch (Exception exp)
                {
                    exp.ToString();
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorScheduleMgr - ScheduleControlProcess End.", MethodBase.GetCurrentMethod().Name);
        }

        //古いスケジュールの掃除
        public void DeleteOldScheduleInfo(ref DateTime lastRunDateTime, ref DateTime nowDateTime)
        {
            try
            {
                // Only the dates are compared, so cleanup runs at most once per forward day
                // change, for example last 23:59 and now 00:00 the next day; within one day, or
                // after the clock goes back, the method returns early.
                DateTime TestLastRunDate = new DateTime(lastRunDateTime.Year, lastRunDateTime.Month, lastRunDateTime.Day);
                DateTime TestNowDate = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day);
                if (TestNowDate <= TestLastRunDate)
                {
                    return;
                }
                // Today's date and the value 3 are passed on as given; any failure is swallowed so
                // that the minute loop continues.
                MonitorEngine.engine.DataMgr.DeleteScheduleItemOldDate(ref TestNowDate, 3);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Called once for each minute value by the control loop. It checks every watched
        /// ESC/VP.net projector and queues a run item for those with a schedule active at
        /// runDateTime.
        /// </summary>
        public void ScheduleRun(DateTime runDateTime)
        {
            try
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("MonitorScheduleMgr ScheduleRun [{0}]", runDateTime.ToString()), "ScheduleRun");
                foreach (NodeItemData Node in MonitorEngine.engine.MonitorNodeItems)
                {
                    foreach (NodeItemData pjItem in Node.NodesProjector)
                    {
                        if ((pjItem.Kind == MonitorItemKind.Projector) && (pjItem.Protocol == PjProtocol.EscVp) && (pjItem.WatchStatus != FLG_ITEM_WATCH.OFF))
                        {
                            // Projectors in an abnormal error state, or busy with auto correction
                            // or firmware update, get no item this minute; they are checked again
                            // on the next minute.
                            if (pjItem.IsErrorInformationAbnormal())
                            {
                                continue;
                            }
                            if (pjItem.IsProcessedItemAutoCorrection())
                            {
                                continue;
                            }
                            if (pjItem.IsProcessedItemFWUpdate())
                            {
                                continue;
                            }
                            //Schedule対象PJの場合
                            PowerStatus pjPowerStatus = pjItem.StatusPower;
                            bool isSupportMessageBroadcast = pjItem.IsSupportMessageBroadcast;
                            int monitorItemID = pjItem.ID;
                            // The lock keeps ScheduleInfos stable while it is scanned and the item
                            // is queued; a continue inside it releases the lock and moves on to
                            // the next projector.
                            lock (MonitorEngine.engine.DataMgr.exclusionControlScheduleInfos)
                            {
                                bool canRunSchedule = false;
                                ScheduleInfo SchdeduleInfo = null;
                                // The first schedule, in dictionary enumeration order, whose
                                // UniqueItemID IsNodeItemBelongID accepts for this projector and
                                // that reports Enable for this minute wins. The break keeps
                                // SchdeduleInfo pointing at it, and any other enabled schedule for
                                // the same projector is not queued in this pass.
                                foreach (KeyValuePair<UInt32, ScheduleInfo> SchedulePair in MonitorEngine.engine.DataMgr.ScheduleInfos)
                                {
                                    SchdeduleInfo = SchedulePair.Value;
                                    if (SchdeduleInfo != null)
                                    {
                                        int scheduleMonitorItemID = SchdeduleInfo.UniqueItemID;
                                        if ((MonitorEngine.engine.IsNodeItemBelongID(scheduleMonitorItemID, monitorItemID)))
                                        {
                                            //スケジュールのIDと一致するPJを発見
                                            if (SchdeduleInfo.GetScheduleRunStatusForDateTime(runDateTime) == ScheduleRunStatus.Enable)
                                            {
                                                //実行時間内にいる SchduleRunDataを発行する
                                                canRunSchedule = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Without a match, SchdeduleInfo may still hold the last schedule
                                // scanned, so the flag, not the variable, decides whether anything
                                // is queued.
                                if (!canRunSchedule)
                                {
                                    continue;
                                }
                                // Message broadcast schedules are dropped for projectors whose
                                // IsSupportMessageBroadcast is false, before anything is queued.
                                if ((SchdeduleInfo.ActionSource == PjSource.MB) && (isSupportMessageBroadcast == false))
                                {
                                    //MBの場合で通信情報がMBが使用できないPJシリーズの場合はスキップ
                                    continue;
                                }
                                // The new item stays in NoScheduleData with processScheduleID 0;
                                // it carries the schedule only as a stack entry and is filed under
                                // the projector's ID in SetData.
                                MonitorScheduleRunQueueData runData = new MonitorScheduleRunQueueData();
                                if (runData != null)
                                {
                                    MonitorScheduleRunQueueDataStackData runDataStack = new MonitorScheduleRunQueueDataStackData();
                                    if (runDataStack != null)
                                    {
                                        runDataStack.dataKind = MonitorScheduleRunKind.Schedule;
                                        runDataStack.scheduleID = SchdeduleInfo.UniqueID;
                                        runData.stackDatas.Add(runDataStack);
                                        // ScheduleRunProcess skips any item still in
                                        // NoScheduleData, so it acts on this entry only once the
                                        // item read from the queue has a phase and a
                                        // processScheduleID.
                                        scheduleRunDatas.SetData(monitorItemID, runData);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Single consumer loop: every 100 ms it takes the queue's current item, advances it by at
        /// most one phase, and then calls NextData, so each pass does at most one projector step.
        /// Each pass also writes a trace log.
        /// </summary>
        public void ScheduleRunProcess()
        {
            int monitorItemID = -1;
            MonitorScheduleRunQueueData dataItem = null;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorScheduleMgr - ScheduleRunProcess Start.", MethodBase.GetCurrentMethod().Name);

            DateTime NowDateTime = DateTime.Now;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorScheduleMgr - ScheduleRunProcess Loop Start.", MethodBase.GetCurrentMethod().Name);
            while (!MonitorScheduleMgrEndFlg)
            {
                Thread.Sleep(100);
                NowDateTime = DateTime.Now;

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("ScheduleManagerThread - Loop NowDateTime[{0}]", NowDateTime.ToString()), "ScheduleRunProcess");

                // An empty queue is only polled; nothing else happens until ScheduleRun adds
                // items.
                if (scheduleRunDatas.GetDataCount() <= 0)
                {
                    //nop                
                }
                else
                {
                    // Whenever the queue is not empty, every path through this branch calls
                    // NextData before the next pass, whether the item was handled, empty or
                    // skipped.
                    if (!scheduleRunDatas.GetData(out monitorItemID, out dataItem))
                    {
                        scheduleRunDatas.NextData();
                        continue;
                    }
                    if (dataItem == null)
                    {
                        //処理する内容が無い
                        scheduleRunDatas.NextData();
                        continue;
                    }
                    if (dataItem.processPhase == MonitorScheduleRunQueueData.ProcessPhase.NoScheduleData)
                    {

                        scheduleRunDatas.NextData();
                        continue;
                    }

                    //Schedule情報を取得し対象PJのPreProcessを実行
                    UInt32 scheduleID = dataItem.processScheduleID;
                    ScheduleInfo scheduleInfo = null;
                    lock (MonitorEngine.engine.DataMgr.exclusionControlScheduleInfos)
                    {
                        MonitorEngine.engine.DataMgr.ScheduleInfos.TryGetValue(scheduleID, out scheduleInfo);
                    }
                    if (scheduleInfo == null)
                    {
                        //存在しないscheduleIDだった場合は終了
                        dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.EndProcess;
                        scheduleRunDatas.NextData();
                        continue;
                    }

                    switch (dataItem.processPhase)
                    {
                        // Example: a power-on send at 09:00 that succeeds sets phaseTimeout to
                        // 10:30 and moves the item to PowerOnCheck; a failed send, or a projector
                        // busy with correction or update, ends the item.
                        case MonitorScheduleRunQueueData.ProcessPhase.PreProcess:
                            if (ScheduleRunProcessProjector(monitorItemID, scheduleInfo, dataItem.processPhase))
                            {
                                dataItem.phaseTimeout = DateTime.Now;
                                dataItem.phaseTimeout = dataItem.phaseTimeout.AddMinutes(ESCVPCommunicationTimeOut);
                                dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.PowerOnCheck;
                            }
                            else
                            {
                                dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.EndProcess;
                            }
                            break;
                        // Checked once per visit until the projector reports power on; once
                        // phaseTimeout has passed without power on, the item ends, and until then
                        // it stays in this phase.
                        case MonitorScheduleRunQueueData.ProcessPhase.PowerOnCheck:
                            if (ScheduleRunProcessProjector(monitorItemID, scheduleInfo, dataItem.processPhase))
                            {
                                dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.ActionSourceProcess;
                            }
                            else
                            {
                                if (dataItem.phaseTimeout < DateTime.Now)
                                {
                                    //90分送信し続けてもPowerOn状態にならない
                                    dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.EndProcess;
                                }
                            }
                            break;
                        // The action is sent once; its result is not checked, and the item ends
                        // either way.
                        case MonitorScheduleRunQueueData.ProcessPhase.ActionSourceProcess:
                            ScheduleRunProcessProjector(monitorItemID, scheduleInfo, dataItem.processPhase);
                            dataItem.processPhase = MonitorScheduleRunQueueData.ProcessPhase.EndProcess;
                            break;
                        // Both phases are left unchanged; NoScheduleData items are already skipped
                        // above, so they do not reach this case.
                        case MonitorScheduleRunQueueData.ProcessPhase.NoScheduleData:
                            break;
                        case MonitorScheduleRunQueueData.ProcessPhase.EndProcess:
                            break;
                    }
                    scheduleRunDatas.NextData();
                }
            }
        }

        //ProcessPhase処理
        private bool ScheduleRunProcessProjector(int monitorID, ScheduleInfo scheduleInfo, MonitorScheduleRunQueueData.ProcessPhase processPhase)
        {
            // Does one phase step for the projector with monitorID and reports whether it
            // succeeded; the caller uses the result to decide the next phase.
            bool runResult = false;

            try
            {
                //ActionSourceに応じてソース以外の設定項目を設定
                PjSource actionKind = scheduleInfo.ActionSource;

                // In PreProcess and PowerOnCheck, only the listed sources and actions need the
                // projector powered; any other action, such as PowerOn, PowerOff or
                // AutoCorrection, returns true at once and so goes straight to
                // ActionSourceProcess.
                if ((processPhase == MonitorScheduleRunQueueData.ProcessPhase.PreProcess) ||
                    (processPhase == MonitorScheduleRunQueueData.ProcessPhase.PowerOnCheck))
                {
                    //PreProcess
                    //デフォルト
                    if ((actionKind != PjSource.PC1) &&
                        (actionKind != PjSource.PC2) &&
                        (actionKind != PjSource.BNC) &&
                        (actionKind != PjSource.VideoRCA) &&
                        (actionKind != PjSource.SVideo) &&
                        (actionKind != PjSource.HDMI1) &&
                        (actionKind != PjSource.DVideo) &&
                        (actionKind != PjSource.EasyMP) &&
                        (actionKind != PjSource.VideoBNC) &&
                        (actionKind != PjSource.USBDisplay) &&
                        (actionKind != PjSource.USB1) &&
                        (actionKind != PjSource.LAN) &&
                        (actionKind != PjSource.HDMI2) &&
                        (actionKind != PjSource.USB2) &&
                        (actionKind != PjSource.SDI) &&
                        (actionKind != PjSource.DisplayPort) &&
                        (actionKind != PjSource.HDBaseT) &&
                        (actionKind != PjSource.Whiteboard) &&
                        (actionKind != PjSource.Mirroring1) &&
                        (actionKind != PjSource.Mirroring2) &&
                        (actionKind != PjSource.HDMI3) &&
                        (actionKind != PjSource.AVMuteOn) &&
                        (actionKind != PjSource.AVMuteOff) &&
                        (actionKind != PjSource.MB) &&
                        (actionKind != PjSource.Spotlight) &&
                        (actionKind != PjSource.SDPlayer) &&
                        (actionKind != PjSource.Slot))
                    {
                        //特段PreProcessの必要無し
                        //Poweron済みとする
                        return true;
                    }
                    // A message broadcast whose MBInfo run status is anything but Start counts as
                    // done without powering on; a Start, or a null MBInfo, falls through to the
                    // power-on steps.
                    if (actionKind == PjSource.MB)
                    {
                        //MBの場合は停止でPreProcess完了となる(画面が消えず、映像がスタックするので)
                        if((scheduleInfo.MBInfo != null) && (scheduleInfo.MBInfo.RunStatus != MBRunStatus.Start))
                        {
                            //MB？で停止ならPreProcess完了
                            return true;
                        }
                        //NOP
                        //以下に進む;
                    }
                }
                else if (processPhase == MonitorScheduleRunQueueData.ProcessPhase.ActionSourceProcess)
                {
                    //NOP
                }
                else
                {
                    // NoScheduleData and EndProcess have no step, so they report failure.
                    return false;
                }
                // The projector is found by ID across all nodes, and the first match decides the
                // result; if none matches, the method returns false.
                foreach (NodeItemData Node in MonitorEngine.engine.MonitorNodeItems)
                {
                    foreach (NodeItemData pjItem in Node.NodesProjector)
                    {
                        if (pjItem.ID == monitorID)
                        {
                            // A projector busy with auto correction or firmware update fails the
                            // step; in PreProcess that ends the item, and in PowerOnCheck it
                            // counts as not yet on.
                            if (pjItem.IsProcessedItemAutoCorrection())
                            {
                                return false;
                            }
                            if (pjItem.IsProcessedItemFWUpdate())
                            {
                                return false; 
                            }
                            if (processPhase == MonitorScheduleRunQueueData.ProcessPhase.PreProcess)
                            {
                                // A projector already on needs no command; otherwise the result is
                                // that of sending PowerOn, not whether the projector has come on
                                // yet.
                                if (pjItem.StatusPower == PowerStatus.On)
                                {
                                    runResult = true;
                                }
                                else
                                {
                                    runResult = ProjectorCommunicationESCVPnet(pjItem, PjSource.PowerOn);
                                }
                            }
                            else if (processPhase == MonitorScheduleRunQueueData.ProcessPhase.PowerOnCheck)
                            {
                                // This only reads the power status held for the projector and
                                // sends nothing, so power on relies on the send made in
                                // PreProcess.
                                if (pjItem.StatusPower == PowerStatus.On)
                                {
                                    runResult = true;
                                }
                                else
                                {
                                    //Check呼び出しの場合は何もしない
                                    runResult = false;
                                }

                            }
                            else if (processPhase == MonitorScheduleRunQueueData.ProcessPhase.ActionSourceProcess)
                            {
                                if (actionKind == PjSource.MB)
                                {
                                    //MB処理
                                    MBImageInfo mbImageInfo = new MBImageInfo();
                                    if (mbImageInfo != null)
                                    {
                                        mbImageInfo.Copy(ref scheduleInfo.MBInfo.ImageInfo);
                                        MonitorEngine.Engine.Communication.MBMgr.SetMBItemData(monitorID, scheduleInfo.MBInfo.RunStatus, mbImageInfo, true);
                                    }
                                    runResult = true;
                                }
                                else
                                {
                                    // Sends the schedule's action together with its auto
                                    // correction type and its slot source name.
                                    runResult = ProjectorCommunicationESCVPnet(pjItem, actionKind, scheduleInfo.AutoCorrection, scheduleInfo.SlotSourceName);
                                }

                            }

                            return runResult;
                        }
                    }
                }
            }
            catch
            {
                // Any exception reports failure, which in PreProcess ends the item and in
                // PowerOnCheck keeps it waiting.
                runResult = false;
            }
            return runResult;
        }

        //通信追加
        private bool ProjectorCommunicationESCVPnet(NodeItemData nodeItemData, PjSource pjSource, AutoCorrectionType type = AutoCorrectionType.NoFunction, string sourceOrgName = "")
        {
            // Maps a PjSource to an ESC/VP.net command event and sends it to the given projector,
            // returning false for anything it cannot map or that throws.
            bool result = false;
            try
            {
                ESCVPnetCommandControlEvent.EventKind eventKind = ESCVPnetCommandControlEvent.EventKind.Null;
                // Any source without a case here, MB among them, leaves eventKind as Null.
                switch (pjSource)
                {
                    case PjSource.PowerOn:  eventKind = ESCVPnetCommandControlEvent.EventKind.PowerOn; break;
                    case PjSource.PowerOff: eventKind = ESCVPnetCommandControlEvent.EventKind.PowerOff; break;
                    case PjSource.PC1: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceComputer1; break;
                    case PjSource.PC2: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceComputer2; break;
                    case PjSource.BNC: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceBNC; break;
                    case PjSource.VideoRCA: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceVideoRCA; break;
                    case PjSource.SVideo: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceSVideo; break;
                    case PjSource.HDMI1: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI1; break;
                    case PjSource.DVideo: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceDVideo; break;
                    case PjSource.EasyMP: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceEasyMP; break;
                    case PjSource.VideoBNC: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceVideoBNC; break;
                    case PjSource.USBDisplay: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceUSBDisplay; break;
                    case PjSource.USB1: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceUSB1; break;
                    case PjSource.LAN: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceLAN; break;
                    case PjSource.HDMI2: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI2; break;
                    case PjSource.USB2: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceUSB2; break;
                    case PjSource.SDI: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceSDI; break;
                    case PjSource.DisplayPort: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceDisplayPort; break;
                    case PjSource.HDBaseT: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceHDBaseT; break;
                    case PjSource.Whiteboard: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceWhiteBoard; break;
                    case PjSource.Mirroring1: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring1; break;
                    case PjSource.Mirroring2: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceScreenMirroring2; break;
                    case PjSource.HDMI3: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI3; break;
                    case PjSource.AVMuteOn: eventKind = ESCVPnetCommandControlEvent.EventKind.AVMuteOn; break;
                    case PjSource.AVMuteOff: eventKind = ESCVPnetCommandControlEvent.EventKind.AVMuteOff; break;
                    // Auto correction needs both conditions: the projector must support the type,
                    // and the schedule must ask for that same type. With the default NoFunction,
                    // or a type the projector lacks, eventKind stays Null and nothing is sent;
                    // only the first matching check applies.
                    case PjSource.AutoCorrection:
                        if(nodeItemData.IsAutoCorrectionType(AutoCorrectionType.Color) && (type == AutoCorrectionType.Color))
                        {
                            eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunColor;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_INFO, "MonitorScheduleMgr - ProjectorCommunicationESCVPnet - Send AutoCorrection Color Calibration", MethodBase.GetCurrentMethod().Name);
                        }
                        else if (nodeItemData.IsAutoCorrectionType(AutoCorrectionType.Screen) && (type == AutoCorrectionType.Screen))
                        {
                            eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunScreen;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_INFO, "MonitorScheduleMgr - ProjectorCommunicationESCVPnet - Send AutoCorrection Screen Matching", MethodBase.GetCurrentMethod().Name);
                        }
                        else if (nodeItemData.IsAutoCorrectionType(AutoCorrectionType.LightSource) && (type == AutoCorrectionType.LightSource))
                        {
                            eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunLightSource;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_INFO, "MonitorScheduleMgr - ProjectorCommunicationESCVPnet - Send AutoCorrection LightSource Calibration", MethodBase.GetCurrentMethod().Name);
                        }
                        else if (nodeItemData.IsAutoCorrectionType(AutoCorrectionType.RefreshMode) && (type == AutoCorrectionType.RefreshMode))
                        {
                            eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunRefreshMode;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_INFO, "MonitorScheduleMgr - ProjectorCommunicationESCVPnet - Send AutoCorrection RefreshMode Calibration", MethodBase.GetCurrentMethod().Name);
                        }
                        break;
                    case PjSource.Spotlight: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceSpotlight; break;
                    case PjSource.SDPlayer: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceSDPlayer; break;
                    case PjSource.Slot: eventKind = ESCVPnetCommandControlEvent.EventKind.SourceSlot; break;
                }

                // Null means there is no command for this source, and that is reported as failure.
                if (eventKind == ESCVPnetCommandControlEvent.EventKind.Null)
                {
                    //該当無し
                    result = false;
                }
                else
                {
                    //送信
                    if (eventKind == ESCVPnetCommandControlEvent.EventKind.SourceSlot)
                    {
                        // Slot sources are sent by slot source name through a separate call whose
                        // outcome is not returned, so this path always reports true.
                        MonitorEngine.Engine.SlotSourceSendCommand(nodeItemData, sourceOrgName);
                        result = true;
                    }
                    else
                    {
                        // The result of SendCommand is returned as it is.
                        result = MonitorEngine.engine.Communication.SendCommand(nodeItemData, eventKind);
                    }
                }
            }
            catch
            {
                // Exceptions are reported as failure instead of reaching the phase loop.
                result = false;
            }
            return result;
        }
    }
}
