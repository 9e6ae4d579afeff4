/*
 * Runs a background polling loop that, about every five seconds, starts the periodic latest-data
 * web check and the projector-log check when their intervals have passed. It then starts due
 * firmware-update schedule items on worker tasks, at most five at a time and never two at once for
 * the same UniqueID. Each started item is passed to ScheduleRunEvent subscribers. Its real start
 * and end times are then recorded, the engine's info and history updates run, and end-estimate
 * recalculation is triggered again. That recalculation runs on its own cancellable task: running
 * items fill up to five slot times, and each Standby item in start order takes the earliest free
 * slot to get its estimated start and end. Initialize must run before UnInitialize, which cancels
 * running items, sets the exit flag and blocks until the loop drains.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLix.Model
{
    internal class MonitorFWUpdateScheduleMgr
    {
        /// <summary>
        /// Signature of the handlers that receive one due schedule item; they are called on a pool
        /// worker task, and after they return the item's times, info and history are updated.
        /// </summary>
        public delegate void ScheduleRunEventDelegate(FWUpdateScheduleItemData scItem);
        /// <summary>
        /// Starts with an empty delegate, so raising the event with no subscribers runs nothing
        /// instead of throwing.
        /// </summary>
        public event ScheduleRunEventDelegate ScheduleRunEvent = delegate { };

        // ScheduleControl Task
        Task ScheduleControlTask;

        /// <summary>
        /// ScheduleControl Thread Exit Flag
        /// </summary>
        bool IsThreadExit = false;

        /// <summary>
        /// Max Simultaneous Count.
        /// </summary>
        const int SimulataneousCount = 5;

        // FWUpdateScCalculationEndEstimateDateTime Task (Only one type)
        Task TaskFWUpdateScCalcEndEstimateTime = null;
        /// <summary>
        /// Source for the estimate pass that is in flight; each new request cancels it and waits
        /// for its task before replacing both fields.
        /// </summary>
        CancellationTokenSource TokenFWUpdateScCalcEndEstimateTime = null;

        /// <summary>
        /// Initialize Position.
        /// </summary>
        public void Initialize()
        {
            // Runs the polling loop on the thread pool and keeps the task so UnInitialize can wait
            // for the loop to end.
            ScheduleControlTask = Task.Run(() => { ScheduleControlProcess(); });
        }

        /// <summary>
        /// UnInitialize Position.
        /// </summary>
        public void UnInitialize()
        {
            // Iterates a ToArray copy, so items added or removed while cancelling don't disturb
            // this loop.
            foreach (var item in MonitorEngine.Engine.FWUpdateScheduleNodeItems.ToArray())
            {
                if (item.IsRunning == true)
                {
                    item.Cancel(true);
                }
            }

            // The flag is set after the running items are asked to cancel; the loop then stops
            // starting work and polls once per second until all its tasks are finished, while Wait
            // blocks the caller for that whole time.
            IsThreadExit = true;
            ScheduleControlTask.Wait();
        }

        /// <summary>
        /// Schedule処理
        /// </summary>
        public void ScheduleControlProcess()
        {
            string funcName = string.Format("[FWUpdateScheduleMgr.{0}]", nameof(ScheduleControlProcess));
            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");

            // Each use below first reassigns this to the current time, so this first value is only
            // a starting value.
            var nowDatetime = Tools.DateTimeToMonitorDateTime(DateTime.Now);

            // FWUpdate - Check Interval
            var interval = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebCheckInterval;
            // Non-null while a latest-data check task exists; it is cleared at the top of the loop
            // once the task ends, so at most one such check is in flight at a time.
            Task taskFWUpdateChkData = null;

            // FWUpdate - Check LogInterval
            var intervalLog = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogInterval;
            // Same role as the data check handle, for the projector status-log collection task.
            Task taskFWUpdateChkLog = null;

            // Worker tasks started for schedule items; finished ones are pruned at the top of each
            // pass, and the remaining count limits how many new items may start.
            var RunningTasks = new List<System.Threading.Tasks.Task>();
            // Shared by all worker tasks, so every read and write happens under a lock on this
            // dictionary; an entry means that projector is busy.
            var RunningProjectorTaskss = new Dictionary<int, long>();    // Key = UniqueID, Value = ScheduleID.
            // Starts true so the first count is logged; after a zero count has been logged once,
            // logging pauses until tasks exist again.
            bool IsRunningLog = true;

            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Loop Start.");
            // The loop leaves only through the break in the exit check; an exception in a pass is
            // caught at the bottom and the next pass begins.
            while (true)
            {
                try
                {
                    // Running Task Clear.
                    for (int idx = 0; idx < RunningTasks.Count; idx++)
                    {
                        // Indexing by position is required because items are removed from the list
                        // during this same loop.
                        var item = RunningTasks[idx];
                        switch (item.Status)
                        {
                            // Completed, faulted and canceled are the terminal states; a task in
                            // any other state stays in the list and keeps its slot.
                            case TaskStatus.RanToCompletion:
                            case TaskStatus.Faulted:
                            case TaskStatus.Canceled:
                                // Remove Task.
                                RunningTasks.Remove(item);
                                // Remove shifts later elements down one place, so the index steps
                                // back; e.g. with [A done, B done], A is removed at index 0, idx
                                // returns to 0 after the increment and B is checked next instead
                                // of being skipped.
                                idx--;
                                break;
                            default:
                                break;
                        }
                    }

                    if (IsRunningLog == true)
                        Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @"- RunningTasks.Count : [{0}]", RunningTasks.Count);
                    // Printing RunningTasks.Count is somewhat awkward, but the clear time of RunningTasks cannot be grasped.
                    // So, When output of "RunningTasks.Count = 0" is once, it does not output.
                    if (RunningTasks.Count == 0)
                        IsRunningLog = false;
                    else
                        IsRunningLog = true;

                    // WebCheck - Clear Task.
                    if (taskFWUpdateChkData != null)
                    {
                        // Once the check task is in a terminal state the handle is cleared, so a
                        // new check may start when it is next due.
                        switch (taskFWUpdateChkData.Status)
                        {
                            case TaskStatus.RanToCompletion:
                            case TaskStatus.Faulted:
                            case TaskStatus.Canceled:
                                taskFWUpdateChkData = null;
                                break;
                        }
                    }

                    // WebCheck - Clear Task.
                    if (taskFWUpdateChkLog != null)
                    {
                        // Same clearing for the log task handle.
                        switch (taskFWUpdateChkLog.Status)
                        {
                            case TaskStatus.RanToCompletion:
                            case TaskStatus.Faulted:
                            case TaskStatus.Canceled:
                                taskFWUpdateChkLog = null;
                                break;
                        }
                    }

                    // After UnInitialize sets the flag, nothing new starts; the loop only waits
                    // for its own tasks.
                    if (IsThreadExit == true)
                    {
                        // Exits only when all three kinds of tasks have been cleared by the steps
                        // above in this same pass.
                        if (RunningTasks.Count == 0 && taskFWUpdateChkData == null
                            && taskFWUpdateChkLog == null)
                        {
                            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Thread Exit.");
                            break;
                        }
                        else
                        {
                            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Thread Exit [Wait RunningTasks Exit].");
                            // If it is just after finishing, it will be finished at the same time, so adjust the timing.
                            Thread.Sleep(1000);
                            // Goes back to the top to prune again, skipping the web checks and
                            // schedule starts.
                            continue;
                        }
                    }

                    // WebCheck - Data. 
                    if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebCheckLatestData != false)
                    {
                        // Any exception while reading the settings or starting the task is
                        // ignored; the check is tried again on the next pass.
                        try
                        {
                            nowDatetime = Tools.DateTimeToMonitorDateTime(DateTime.Now);

                            // Due only when last check date plus interval is strictly before now:
                            // with 10:00 and one hour, the base is 11:00, which isn't due at
                            // exactly 11:00 (CompareTo gives 0) but is due at 11:00:05.
                            var baseTime = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebLastCheckDate;
                            baseTime += interval;
                            // dataInterval < now
                            if (0 > baseTime.CompareTo(nowDatetime))
                            {
                                // A check still in flight means this due check is skipped for this
                                // pass rather than started twice.
                                if (taskFWUpdateChkData == null)
                                {
                                    // Task
                                    taskFWUpdateChkData = Task.Run(() =>
                                    {
                                        // The task's result value is never read here; only its
                                        // status is watched.
                                        return MonitorEngine.Engine.FWUpdateWebCheckLatestData(true);
                                    });
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    // WebCheck - Log.
                    if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification != false)
                    {
                        // Errors are ignored here too, and the log check is retried on a later
                        // pass.
                        try
                        {
                            nowDatetime = Tools.DateTimeToMonitorDateTime(DateTime.Now);

                            // Unlike the data check this uses <=, so with a base of 11:00 the log
                            // collection is already due at exactly 11:00.
                            var baseTime = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogCheckDate;
                            baseTime += intervalLog;
                            // dataInterval <= now
                            if (0 >= baseTime.CompareTo(nowDatetime))
                            {
                                // Only one log collection task runs at a time; while one exists, a
                                // due collection waits.
                                if (taskFWUpdateChkLog == null)
                                {
                                    // Task
                                    taskFWUpdateChkLog = Task.Run(() =>
                                    {
                                        // The loop only tracks the task's status; it doesn't read
                                        // anything this call returns.
                                        MonitorEngine.Engine.FWUpdateWebLogCollectionGetProjectorStatusLog();
                                    });
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    // Wait 5s
                    Thread.Sleep(5 * 1000);

                    // Check the schedule count.
                    if (MonitorEngine.Engine.FWUpdateScheduleNodeItems.Count() <= 0)
                    {
                        // With no schedules the pass ends here, but pruning and the web checks at
                        // the top still run every five seconds.
                        continue;
                    }

                    // Check the simultaneous operation count.
                    if (RunningTasks.Count > SimulataneousCount)
                    {
                        // Skips the sort when the count is already above the cap; the check with
                        // >= inside the start loop is what holds new starts to five.
                        continue;
                    }

                    // Schedule Sort Info.
                    var scItems = MonitorEngine.Engine.FWUpdateScheduleNodeItems.ToArray();
                    // Sorts by StartDateTime, breaking ties by ascending ScheduleID, so due items
                    // start earliest first and when the cap is reached the later ones wait for a
                    // later pass.
                    Array.Sort(scItems, (a, b) =>
                    {
                        var cmp = a.StartDateTime.CompareTo(b.StartDateTime);
                        if (0 == cmp)
                        {
                            // Only the sign of the difference matters for ordering: IDs 7 and 3
                            // give 4, so the item with ID 3 comes first.
                            return (int)(a.ScheduleID - b.ScheduleID);
                        }
                        return cmp;
                    });

                    // Update Date-time.
                    nowDatetime = Tools.DateTimeToMonitorDateTime(DateTime.Now);

                    // Schedule Run Function.
                    Func<FWUpdateScheduleItemData, int> asyncFunc = scItem =>
                    {
                        // Log tag that carries the item's UniqueID and IpAddress, so lines from
                        // parallel workers can be told apart.
                        var childFuncName = string.Format("[{0}.AsyncFunc]", nameof(ScheduleControlProcess))
                            + string.Format("[{0}][{1}]", scItem.UniqueID, scItem.IpAddress);

                        // Taken before the busy check, so the finally block records this as the
                        // item's actual start even when the item is rejected.
                        var testTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);

                        // Set only once this call has claimed the projector, so the finally
                        // releases only its own claim and never that of another running item for
                        // the same UniqueID.
                        bool IsRunSchedule = false;
                        // Check - The same Projector must not be controlled at the same time.

                        try
                        {
                            lock (RunningProjectorTaskss)
                            {
                                // A second item for a busy projector is marked ErrorRunning and
                                // not queued; its finally block still runs, so its times, info and
                                // history are written.
                                if (RunningProjectorTaskss.ContainsKey(scItem.UniqueID))
                                {
                                    Tools.DebugLog(childFuncName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Projector Running Error.");
                                    scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorRunning;
                                    return 0;
                                }
                                // ContainsKey and Add sit inside the same lock, so checking and
                                // claiming a projector happen as one step.
                                RunningProjectorTaskss.Add(scItem.UniqueID, scItem.ScheduleID);
                                IsRunSchedule = true;
                            }

                            if (this.ScheduleRunEvent == null)
                            {
                                // An item that finds no handler is marked ErrorOther and still
                                // goes through the finally updates.
                                Tools.DebugLog(childFuncName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Internal Error.");
                                scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorOther;
                                return 0;
                            }
                            // Run.
                            this.ScheduleRunEvent(scItem);
                        }
                        catch (Exception)
                        {
                            // Ignore.
                        }
                        finally
                        {
                            // Overwrites the scheduled start with the real start and sets the real
                            // end, so after a run StartDateTime no longer holds the scheduled
                            // time.
                            scItem.StartDateTime = Tools.DateTimeToMonitorDateTime(testTime);
                            scItem.EndDateTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);


                            // Order here is info update, then estimate recalculation, then
                            // history; the recalculation only starts a task and returns, so this
                            // worker does not wait for new estimates.
                            MonitorEngine.Engine.FWUpdateScUpdateInfoUpdate(scItem);

                            // Called through the engine's manager reference; each call cancels and
                            // waits for any earlier estimate pass before starting a new one.
                            MonitorEngine.Engine.FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();

                            MonitorEngine.Engine.FWUpdateScExecutionHistory(scItem);

                            // RunningProjector Clear.
                            if (IsRunSchedule == true)
                            {
                                // Releasing under the lock lets the next due item for the same
                                // projector start on a later pass.
                                lock (RunningProjectorTaskss)
                                {
                                    Tools.DebugLog(childFuncName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Projector Running Release.");
                                    RunningProjectorTaskss.Remove(scItem.UniqueID);
                                }
                            }
                        }
                        // The return value has no meaning; the loop watches only the task's
                        // status.
                        return 0;
                    };

                    // Items are visited in sorted order; items that aren't due or aren't eligible
                    // are skipped, and the loop stops at the first eligible item that finds the
                    // cap full.
                    foreach (var item in scItems)
                    {
                        bool IsStart = false;

                        // Check if there is a time to execute

                        // StartDateTime <= nowDatetime
                        if (0 >= item.StartDateTime.CompareTo(nowDatetime))
                        {
                            // Conditions
                            if (
                                (item.FWUpdateScStatus == FWUpdateScheduleStatus.Standby)
                                && (item.IsRunning == false)
                                )
                            {
                                // An item is eligible only when its start time is at or before
                                // now, its status is Standby and IsRunning is false.
                                IsStart = true;
                            }
                        }

                        if (IsStart == false)
                        {
                            continue;
                        }

                        {
                            // Check the simultaneous operation count.
                            if (RunningTasks.Count >= SimulataneousCount)
                            {
                                // If there is no free thread, it does not start. Break.
                                break;
                            }

                            // Running
                            var task = Task<int>.Run(() =>
                            {
                                // item is the foreach variable, which in C# is a new variable on
                                // each pass, so each task receives its own item.
                                return asyncFunc(item);
                            });

                            // List Add.
                            RunningTasks.Add(task);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is discarded and the loop continues; if it was thrown before
                    // the five-second sleep, the next pass starts at once.
                    e.ToString();
                }
            }
            // Reached only through the exit-path break, after every tracked task has finished.
            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - End.");
        }

        /// <summary>
        /// FWUpdate終了予測日時 演算
        /// </summary>
        public void FWUpdateScCalculationEndEstimateDateTime()
        {
            string funcName = string.Format("{0}", "FWUpdateScCalcTask");

            // If there is a previous Task, cancel it.
            if (TokenFWUpdateScCalcEndEstimateTime != null)
            {
                try
                {
                    // Cancel and then Wait, so the old pass has stopped writing estimates before a
                    // new pass starts; the old pass checks the token only between items, so Wait
                    // can block until it finishes the item in hand.
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Req Cancel Start.");
                    TokenFWUpdateScCalcEndEstimateTime.Cancel();
                    if (TaskFWUpdateScCalcEndEstimateTime != null)
                    {
                        TaskFWUpdateScCalcEndEstimateTime.Wait();
                    }
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Req Cancel End.");
                }
                catch { }
            }

            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Task Run Start.");
            // A new source for every pass; any exception from cancelling or waiting above is
            // swallowed, so a new pass always starts.
            TokenFWUpdateScCalcEndEstimateTime = new CancellationTokenSource();
            TaskFWUpdateScCalcEndEstimateTime = Task.Run(() =>
            {
                FWUpdateScCalculationEndEstimateDateTime(TokenFWUpdateScCalcEndEstimateTime.Token);
            });
            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Task Run End.");
        }

        /// <summary>
        /// FWUpdate終了予測日時 演算
        /// </summary>
        public void FWUpdateScCalculationEndEstimateDateTime(CancellationToken token)
        {
            string funcName = string.Format("{0}", nameof(FWUpdateScCalculationEndEstimateDateTime));

            // With no schedules there is nothing to estimate and nothing is logged.
            if (MonitorEngine.Engine.FWUpdateScheduleNodeItems.Count() <= 0)
            {
                return;
            }
            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");

            // Works on a sorted copy in the same order as the control loop, so estimates follow
            // the order in which items would be started.
            var scItems = MonitorEngine.Engine.FWUpdateScheduleNodeItems.ToArray();

            {
                // Schedule Sort Info.
                Array.Sort(scItems, (a, b) =>
                {
                    var cmp = a.StartDateTime.CompareTo(b.StartDateTime);
                    if (0 == cmp)
                    {
                        return (int)(a.ScheduleID - b.ScheduleID);
                    }
                    return cmp;
                });
            }

            // cancelCheck
            if (token.IsCancellationRequested)
            {
                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.");
                return;
            }

            // One slot per concurrent run, each holding the time at which that slot becomes free.
            DateTime[] mgrTable = new DateTime[SimulataneousCount];
            {
                // Every slot starts free at the current time, so a Standby item whose start has
                // already passed is estimated to start now.
                var baseTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);
                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - MgrTable Initialize.");
                for (var idx = 0; idx < mgrTable.Count(); idx++)
                {
                    mgrTable[idx] = baseTime;
                }
                {
                    // Counts the slots taken by running items.
                    int loopCnt = 0;
                    for (int idx = 0; idx < scItems.Count(); idx++)
                    {
                        try
                        {
                            var scItem = scItems[idx];

                            // Conditions.
                            // 実行中のスケジュールが終了予測日時まで同時実行枠を使用する
                            bool IsCalc = false;
                            // Items in the three running states hold a slot until their own
                            // estimated end; all other states leave the slots alone.
                            switch (scItem.FWUpdateScStatus)
                            {
                                case FWUpdateScheduleStatus.RunningUpdate:
                                case FWUpdateScheduleStatus.RunningUpload:
                                case FWUpdateScheduleStatus.RunningDownload:
                                    IsCalc = true;
                                    break;
                            }

                            if (IsCalc != true)
                            {
                                continue;
                            }

                            // Set Time.
                            if (loopCnt < mgrTable.Count())
                            {
                                // The first five running items in sorted order take slots 0 to 4;
                                // once all five are filled the loop breaks and any further running
                                // items are ignored.
                                mgrTable[loopCnt] = scItem.EndEstimateDateTime;
                                loopCnt++;
                            }

                            // Exit Judgment.
                            if (loopCnt >= mgrTable.Count())
                            {
                                break;
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                for (int idx = 0; idx < mgrTable.Count(); idx++)
                {
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @"     [{0}][{1}]", idx, mgrTable[idx].ToString("yyyy/MM/dd HH:mm"));
                }
            }

            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Before.");
            // Logs the Standby items before estimating, for comparison with the log written after.
            DebugLog_CalculationEndEstimateDateTime(scItems);

            // cancelCheck
            if (token.IsCancellationRequested)
            {
                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.");
                return;
            }

            // The token is checked before each item, so a cancelled pass stops between items and
            // leaves the items it already processed with their new estimates.
            for (int idx = 0; idx < scItems.Count(); idx++)
            {
                try
                {
                    // cancelCheck
                    if (token.IsCancellationRequested)
                    {
                        Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.");
                        return;
                    }

                    var scItem = scItems[idx];

                    // Conditions.
                    bool IsCalc = false;
                    // Only Standby items get new estimates; all others keep their current values.
                    switch (scItem.FWUpdateScStatus)
                    {
                        case FWUpdateScheduleStatus.Standby:
                            IsCalc = true;
                            break;
                    }

                    if (IsCalc != true)
                    {
                        continue;
                    }

                    // Repeat Calc.
                    int result = -1; ;
                    // A placeholder that is always replaced at slot index 0 below.
                    DateTime resultDatetime = new DateTime(0);
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @"");
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @" - Check Schedule [{0}]", idx);

                    //mgrTable
                    {
                        Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @" - MgrTable.");
                        // Finds the earliest free slot; only a strictly earlier time replaces the
                        // choice, so ties go to the lower index: [10:30, 10:00, 10:00, 11:00,
                        // 10:00] picks index 1 at 10:00.
                        for (int mgrIdx = 0; mgrIdx < mgrTable.Count(); mgrIdx++)
                        {
                            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @"     [{0}][{1}]", mgrIdx, mgrTable[mgrIdx].ToString("yyyy/MM/dd HH:mm"));
                            if (mgrIdx == 0)
                            {
                                result = mgrIdx;
                                resultDatetime = mgrTable[mgrIdx];
                            }
                            else
                            {
                                var cmp = resultDatetime.CompareTo(mgrTable[mgrIdx]);
                                if (cmp != 0 && 1 == cmp)
                                {
                                    result = mgrIdx;
                                    resultDatetime = mgrTable[mgrIdx];
                                }
                            }
                        }
                        Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, @" - MgrTable Target = [{0}][{1}].", result, resultDatetime.ToString("yyyy/MM/dd HH:mm"));
                    }

                    // DateTime Comparison
                    var cmpTime = resultDatetime.CompareTo(scItem.StartDateTime);

                    // If the slot frees at or after the scheduled start, the item waits for the
                    // slot; otherwise it starts on schedule. With a 10:00 start and 20 minutes:
                    // slot free at 10:15 gives 10:15–10:35, and slot free at 09:50 gives
                    // 10:00–10:20.
                    if (cmpTime == 0 || 1 == cmpTime)
                    {// Use resultDatetime as Start.
                        scItem.StartEstimateDateTime = resultDatetime;
                        scItem.EndEstimateDateTime = resultDatetime + scItem.ProcessingTime;
                    }
                    else
                    {// Use scItem.StartTime as Start.
                        scItem.StartEstimateDateTime = scItem.StartDateTime;
                        scItem.EndEstimateDateTime = scItem.StartDateTime + scItem.ProcessingTime;
                    }

                    // mgrTable
                    mgrTable[result] = scItem.EndEstimateDateTime;
                }
                catch (Exception e)
                {
                    // A failure on one item is discarded and the next item is still estimated.
                    e.ToString();
                }
            }
            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - After.");
            // Logs the same Standby items again, now with their new estimates.
            DebugLog_CalculationEndEstimateDateTime(scItems);

            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - End.");
        }

        /// <summary>
        /// Writes a comma-separated header and then one row per Standby item, with scheduled start,
        /// ScheduleID, processing minutes, both estimates, status and real end.
        /// </summary>
        private void DebugLog_CalculationEndEstimateDateTime(FWUpdateScheduleItemData[] array)
        {
            // Uses the name of the calculation method as its tag, so these rows sit with the
            // calculation's own log lines.
            string funcName = string.Format("{0}", nameof(FWUpdateScCalculationEndEstimateDateTime));

            Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, "  ,{0},{1},{2},{3},{4},{5},{6},{7}",
                "Index",
                "開始時間",
                "登録順",
                "処理時間(Min)",
                "開始時間(予測)",
                "終了時間(予測)",
                "状態",
                "終了時間(結果)"
            );
            for (int idx = 0; idx < array.Count(); idx++)
            {
                try
                {
                    var item = array[idx];

                    // Conditions.
                    bool IsCalc = false;
                    // The running cases are listed but, like every other non-Standby status, leave
                    // IsCalc false, so only Standby rows are written.
                    switch (item.FWUpdateScStatus)
                    {
                        case FWUpdateScheduleStatus.RunningUpdate:
                        case FWUpdateScheduleStatus.RunningUpload:
                        case FWUpdateScheduleStatus.RunningDownload:
                            break;
                        case FWUpdateScheduleStatus.Standby:
                            IsCalc = true;
                            break;
                    }

                    if (IsCalc != true)
                    {
                        continue;
                    }

                    // An EndDateTime equal to SqlDateTime.MinValue is treated as unset and written
                    // as "null" instead of a date.
                    Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, "  ,{0},{1},{2},{3},{4},{5},{6},{7}",
                        idx,
                        item.StartDateTime.ToString("yyyy/MM/dd HH:mm"),
                        item.ScheduleID,
                        item.ProcessingTime.TotalMinutes,
                        item.StartEstimateDateTime.ToString("yyyy/MM/dd HH:mm"),
                        item.EndEstimateDateTime.ToString("yyyy/MM/dd HH:mm"),
                        item.FWUpdateScStatus.ToString(),
                        ((item.EndDateTime != (DateTime)SqlDateTime.MinValue) ? item.EndDateTime.ToString("yyyy/MM/dd HH:mm") : "null")
                    );
                }
                catch (FormatException e)
                {
                    // Only FormatException is caught per row; any other exception goes to the
                    // caller.
                    e.ToString();
                }
            }
        }
    }
}
