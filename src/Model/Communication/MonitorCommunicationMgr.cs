/*
 * Monitors projectors over the network and sends them commands. Initialize starts the Ethernet,
 * mail and firmware-update subsystems, then one receive-watch thread and one send-watch thread.
 * ESC/VP.net projectors are registered in a dictionary keyed by item ID and assigned to a receive
 * thread that has spare capacity; commands are wrapped in SendWatchItem objects and queued on the
 * first send thread, and results from both thread kinds come back through
 * SendItem_RequestResultEvent. Detail refresh either updates a projector directly or first
 * re-finds it by search: Auto items by broadcast, matched on name and IM type, and Unconnect items
 * by unicast, matched on IP. CallbackSearchResult matches search results back to pending
 * SearchTaskData entries. WatchProjectors is locked for lookup, registration and removal, and it
 * exists only between InitializeWatchThread and UnInitializeWatchThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

using System.Threading;

using static GaldaLix.Model.Communication.Projector.ProjectorClientBase;
using GaldaLix.Model.Communication.Projector.HTTP;

namespace GaldaLix.Model.Communication
{
    //----------------------------------------------------------------------------
    internal partial class MonitorCommunicationMgr
    {
        //----------------------------------------------------------------------------
        private Dictionary<int, ProjectorClient> WatchProjectors;

        //----------------------------------------------------------------------------
        private long NextRecvWatchThreadUniqueID;

        /// <summary>
        /// Receive-watch threads. Each RecvWatchObject carries a ThreadUniqueID that is copied onto
        /// the ProjectorClient it serves, so RemoveWatchProjector can find the owning thread; new
        /// threads are appended by CreateRecvWatchThread when every existing one holds
        /// RecvWatchThreadClientWatchMax clients.
        /// </summary>
        private List<RecvWatchThread> RecvWatchThreads;

        /// <summary>
        /// Counter for send-thread IDs, handed out with post-increment and reset to 0 on teardown.
        /// </summary>
        private long NextSendWatchThreadUniqueID;

        /// <summary>
        /// Send-watch threads; every SendCommand overload queues on index 0, so this list must hold
        /// at least one started thread before any command is sent.
        /// </summary>
        private List<SendWatchThread> SendWatchThreads;

        private ProjectorSearchThread SearchThread;

        //----------------------------------------------------------------------------
        public void Initialize()
        {
            // TLS1.2有効
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            //MB(Ethernet)
            MBMgr.Initialize();

            //mail
            MailMgr.Initialize();
            //FWUpdate
            FWUpdateInitialize();

            // InitializeWatchThread also creates WatchProjectors. Until it runs,
            // RegisterWatchProjector would lock on a null dictionary and throw, and SendCommand
            // would index an unset list.
            InitializeWatchThread();
            InitializeSearchThread();
        }

        //----------------------------------------------------------------------------
        public void UnInitialize()
        {
            // MB(Ethernet)
            MBMgr.UnInitialize();

            //mail
            MailMgr.UnInitialize();
            // Thread teardown sets WatchProjectors to null, so after this FindProjectorClient
            // returns null for every ID and RemoveWatchProjector returns false.
            UnInitializeWatchThread();
            UnInitializeSearchThread();
        }

        #region Watch
        private void InitializeWatchThread()
        {

            // Tearing down first lets Initialize be called again. Threads from an earlier run are
            // stopped and the lists cleared before fresh ones replace them.
            UnInitializeWatchThread();

            WatchProjectors = new Dictionary<int, ProjectorClient>();

            NextRecvWatchThreadUniqueID = 0;
            RecvWatchThreads = new List<RecvWatchThread>();
            // The list was just created, so this check always passes and exactly one receive
            // thread is started here; RegisterWatchProjector adds more on demand.
            if (0 >= RecvWatchThreads.Count)
            {
                CreateRecvWatchThread();
            }

            NextSendWatchThreadUniqueID = 0;
            SendWatchThreads = new List<SendWatchThread>();
            if (0 >= SendWatchThreads.Count)
            {
                // The counter starts at 0, so this first send thread gets ID 0 and the counter
                // moves to 1.
                SendWatchThread sendThread = new SendWatchThread(NextSendWatchThreadUniqueID++);
                sendThread.Start();
                SendWatchThreads.Add(sendThread);
            }
        }

        //----------------------------------------------------------------------------
        private void UnInitializeWatchThread()
        {
            // Every member is null-checked so teardown also works before the first Initialize,
            // when nothing has been created yet.
            if (WatchProjectors != null)
            {
                WatchProjectors.Clear();
                WatchProjectors = null;
            }
            NextRecvWatchThreadUniqueID = 0;
            // Each receive thread is stopped before the list is cleared, so no running thread is
            // left unreferenced; the list object itself is kept and replaced by
            // InitializeWatchThread.
            if (RecvWatchThreads != null)
            {
                foreach (RecvWatchThread thread in RecvWatchThreads)
                {
                    thread.Stop();
                }
                RecvWatchThreads.Clear();
            }
            if (SendWatchThreads != null)
            {
                foreach (SendWatchThread thread in SendWatchThreads)
                {
                    thread.Stop();
                }
                SendWatchThreads.Clear();
            }
            NextSendWatchThreadUniqueID = 0;
        }

        //----------------------------------------------------------------------------
        private RecvWatchThread CreateRecvWatchThread()
        {
            RecvWatchThread thread = null;
            try
            {
                // Post-increment gives the thread the current counter value: the first thread gets
                // 0 and the second gets 1. IDs are not reused until UnInitializeWatchThread resets
                // the counter.
                thread = new RecvWatchThread(NextRecvWatchThreadUniqueID++);

                // Receive-side notifications go to the same handler that send items use, so polled
                // results and command results are processed on one path.
                thread.RecvWatchObject.RecvWatchEvent += SendItem_RequestResultEvent;


                // The thread is listed only after Start returns. If the constructor throws, thread
                // stays null, which RegisterWatchProjector reports as a thread-creation error.
                thread.Start();
                RecvWatchThreads.Add(thread);
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_ERROR,
                                            "MonitorCommunicationMgr.CreateRecvWatchThread",
                                            e);
            }
            return thread;
        }

        #endregion

        //----------------------------------------------------------------------------
        private ProjectorClient FindProjectorClient(int uniqueID)
        {
            // Null is returned both when the watch system is not initialized and when the ID is
            // not registered; callers cannot tell the two apart.
            ProjectorClient client = null;
            if (this.WatchProjectors == null)
            {
                return client;
            }

            // The lock is the dictionary itself, the same object RegisterWatchProjector and
            // RemoveWatchProjector lock, so a lookup never sees a half-finished add or remove.
            lock (this.WatchProjectors)
            {
                if (this.WatchProjectors.ContainsKey(uniqueID))
                {
                    client = this.WatchProjectors[uniqueID];
                }
            }

            return client;
        }

        //----------------------------------------------------------------------------
        public ProjectorClient RegisterWatchProjector(NodeItemData item)
        {
            // The log header is built before the lock from item.ID and item.IpAddress, so a null
            // item throws here before any state is touched.
            string logHeader = "MonitorCommunicationMgr.RegisterWatchProjector  Client[" + item.ID + "][" + item.IpAddress + "]";


            ProjectorClient pjClient = null;

            lock (WatchProjectors)
            {
                // Only ESC/VP.net items are registered. For any other protocol the lock is
                // released and null is returned, which the SendCommand overloads log and record as
                // a TCP network error.
                if (item.Protocol == PjProtocol.EscVp)
                {
                    if (WatchProjectors.ContainsKey(item.ID))
                    {
                        Tools.DebugLog(logHeader,
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_TRACE,
                                        "- WatchProjectors.ContainsKey");
                        // A second registration for the same ID returns the existing client, so
                        // each item has at most one connection and one receive-thread slot.
                        return WatchProjectors[item.ID];
                    }

                    // IPAddress.Parse throws FormatException on a malformed address string; it is
                    // not caught here, so the exception reaches the caller while the dictionary is
                    // still unchanged.
                    pjClient = new ProjectorClient(item.ID, new ESCVPnetClient(IPAddress.Parse(item.IpAddress), item.Password));

                    RecvWatchThread recvThread = null;
                    // First fit: the client goes to the first thread below the limit. For example,
                    // with a limit of 10, thread 0 holding 10 clients and thread 1 holding 3, the
                    // client joins thread 1.
                    foreach (RecvWatchThread thread in this.RecvWatchThreads)
                    {
                        if (thread.RecvWatchObject.RecvWatchProjectorCount() < RecvWatchThreadClientWatchMax)
                        {
                            recvThread = thread;
                            break;
                        }
                    }
                    if (recvThread == null)
                    {
                        // Every thread is full, so a new one is created; its ID continues from the
                        // counter, so it can be matched later by RemoveWatchProjector.
                        recvThread = CreateRecvWatchThread();
                        if (recvThread == null)
                        {
                            Tools.DebugLog(logHeader,
                                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                        LOG_LEVEL.LOG_LEVEL_ERROR,
                                                        "- CreateThread Error");
                            return null;
                        }
                    }
                    recvThread.RecvWatchObject.RecvWatchProjectorAdd(pjClient);
                    // Recording the owner's ID is what lets RemoveWatchProjector detach the client
                    // from the right thread without searching every thread's client list.
                    pjClient.RecvWatchThreadID = recvThread.RecvWatchObject.ThreadUniqueID;

                    Tools.DebugLog(logHeader,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- RegisteredThread[" + pjClient.RecvWatchThreadID + "]");
                    // The dictionary entry is added last, so the early null return on thread
                    // failure leaves no partial registration behind.
                    WatchProjectors.Add(item.ID, pjClient);
                }
            }

            return pjClient;
        }

        //----------------------------------------------------------------------------
        public bool RemoveWatchProjector(int uniqueID)
        {
            // The lookup takes and releases its own lock; the lock below is taken again before any
            // removal work.
            ProjectorClient pjClient = FindProjectorClient(uniqueID);
            if (pjClient == null)
            {
                return false;
            }

            lock (WatchProjectors)
            {
                string logHeader = "MonitorCommunicationMgr.RemoveWatchProjector  Client[" + pjClient.ID + "][" + pjClient.IpAddress + "]";

                Tools.DebugLog(logHeader,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "");

                // Pending commands for this ID are cancelled on every send thread before the
                // client leaves its receive thread, so no queued item runs against a client that
                // is being torn down.
                foreach (SendWatchThread thread in SendWatchThreads)
                {
                    thread.SendWatchObject.CancelSendWatchItem(uniqueID);
                }
                foreach (RecvWatchThread thread in RecvWatchThreads)
                {
                    // Matching uses the recorded thread ID. A client is added to only one receive
                    // thread, so the loop stops at the first match.
                    if (thread.RecvWatchObject.ThreadUniqueID == pjClient.RecvWatchThreadID)
                    {
                        thread.RecvWatchObject.RecvWatchProjectorRemove(pjClient);
                        break;
                    }
                }
                // The keep-connection timer is stopped first. The loop then polls every 10 ms
                // until the client reports the Usually status, and it holds the dictionary lock
                // the whole time, so lookups, registrations and other removals block until the
                // client is idle.
                pjClient.TimerKeepConnectionEnd();
                while (pjClient.WorkStatus != ProjectorClient.ClientWorkStatus.Usually)
                {
                    Tools.DebugLog(logHeader,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "Waiting[" + pjClient.WorkStatus.ToString() + "]");
                    Thread.Sleep(10);
                }

                // Disconnect runs only after the client is idle, so in-progress work is not cut
                // off mid-exchange.
                pjClient.ESCVPnet.Disconnect();

                // The entry is removed last, inside the same lock, so FindProjectorClient returns
                // the client until teardown is complete.
                WatchProjectors.Remove(uniqueID);
            }
            return true;
        }

        //----------------------------------------------------------------------------
        public bool SendCommand(NodeItemData item,
                                ESCVPnetCommandControlEvent.EventKind kind)
        {
            // An unregistered projector is registered on first use. Callers can therefore send to
            // an item that was never watched, and the item gets a receive-thread slot as a side
            // effect.
            ProjectorClient pjClient = FindProjectorClient(item.ID);
            if (pjClient == null)
            {
                pjClient = this.RegisterWatchProjector(item);
                if (pjClient == null)
                {
                    Tools.DebugLog("[Poling]ResultEvent",
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_INFO,
                                        "[" + item.ID + "] "
                                            + "[" + item.IpAddress + "] "
                                            + "- NetworkError.");
                    // Registration failed, so the item is marked with a TCP network error and
                    // false is returned; nothing is queued.
                    item.SetErrorInformation(ErrorInfoSourceESCVPnet.NetworkErrorTCP(), true);
                    return false;
                }
            }

            // Each call queues one SendWatchItem carrying a single ESC/VP.net event. The result is
            // delivered asynchronously to SendItem_RequestResultEvent, and the true return only
            // means the item was queued.
            SendWatchItem sendItem = new SendWatchItem();
            sendItem.client = pjClient;
            sendItem.EventListESCVPnet.Add(kind);

            sendItem.RequestResultEvent += SendItem_RequestResultEvent;

            // All commands go to the first send thread, so they run in the order they were queued
            // there.
            this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);

            return true;
        }
        //----------------------------------------------------------------------------
        public bool SendCommand(NodeItemData item,
                                PJLinkCommandControlEvent pjLinkEvent)
        {
            // PJLink commands build a fresh client for each call and never store it in
            // WatchProjectors, so nothing here looks up, reuses or removes it.
            ProjectorClient pjClient = new ProjectorClient(item.ID, new PJLinkClient(IPAddress.Parse(item.IpAddress), item.Password));

            SendWatchItem sendItem = new SendWatchItem();
            sendItem.client = pjClient;
            sendItem.EventListPJLink.Add(pjLinkEvent);

            sendItem.RequestResultEvent += SendItem_RequestResultEvent;

            this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);

            return true;
        }

        //----------------------------------------------------------------------------
        public bool SendCommand(NodeItemData item, string command)
        {
            // Same lazy registration as the ESC/VP.net overload; only the payload differs, a raw
            // command string placed in EventListString.
            ProjectorClient pjClient = FindProjectorClient(item.ID);
            if (pjClient == null)
            {
                pjClient = this.RegisterWatchProjector(item);
                if (pjClient == null)
                {
                    Tools.DebugLog("[Poling]ResultEvent",
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_INFO,
                                        "[" + item.ID + "] "
                                            + "[" + item.IpAddress + "] "
                                            + "- NetworkError.");
                    item.SetErrorInformation(ErrorInfoSourceESCVPnet.NetworkErrorTCP(), true);
                    return false;
                }
            }
            SendWatchItem sendItem = new SendWatchItem();
            sendItem.client = pjClient;
            // The string goes into EventListString rather than the enum or PJLink lists, so the
            // send thread can tell a raw command from a typed event.
            sendItem.EventListString.Add(command);

            sendItem.RequestResultEvent += SendItem_RequestResultEvent;

            this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);

            return true;
        }

        #region Search
        //----------------------------------------------------------------------------
        private void CallbackSearchResult(SearchResult result)
        {
            string logHeader = "[ReSearch]";

            SearchTaskData findTask = null;
            // The loop has no break, so if several tasks match the result's parameters, the last
            // one in SearchTasks is used.
            foreach (SearchTaskData task in this.SearchTasks)
            {
                if (result.SearchParam.Equals(task.Param))
                {
                    findTask = task;
                }
            }
            // Results for a task that is no longer pending, for example one already removed when
            // its End arrived, are ignored.
            if (findTask == null)
            {
                return;
            }

            switch (result.Status)
            {
                case SearchResult.SearchStatus.Found:
                    {
                        // Only ESC/VP.net results are handled; a Found result for any other
                        // protocol falls through to break without changing anything.
                        if (result.ResultData.Protocol == ProjectorProtocol.ESCVPnet)
                        {
                            String pjIPAddr = result.ResultData.IpAddress;
                            String pjName = result.ResultDataESCVPnet.ProjectorName;
                            byte pjIMType = result.ResultDataESCVPnet.IMType;

                            // A projector whose IM type indicates firmware download mode is
                            // skipped and left in the pending list, so it will be reported as not
                            // found when the search ends.
                            if (HttpFWUpdateClient.IsFWUpdateProjectorStatusDownloadMode(pjIMType))
                            {
                                Tools.DebugLog(logHeader,
                                                   LOG_TYPE.LOG_TYPE_VIEW,
                                                   LOG_LEVEL.LOG_LEVEL_TRACE,
                                                   " - Search.Found.Exclusion [" + result.ResultData.Protocol
                                                       + "]  [" + result.ResultData.IpAddress
                                                       + "]  [" + pjName
                                                       + "]  [" + pjIMType
                                                       + "]");
                                return;
                            }

                            Tools.DebugLog(logHeader,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            " - Search.Found [" + result.ResultData.Protocol
                                                + "]  [" + pjIPAddr
                                                + "]  [" + pjName
                                                + "]  [" + pjIMType
                                                + "]");

                            NodeItemData foundItem = null;
                            // Auto items are matched by projector name and IM type and take their
                            // IP from the result. Unconnect items are matched by IP and take name
                            // and IM type from the result.
                            foreach (NodeItemData item in findTask.Projectors)
                            {
                                if (item.RegMethod == PjRegMethod.Auto)
                                {
                                    if ((item.ProjectorName == pjName)
                                        && (item.ESCVPnetIMType == pjIMType))
                                    {
                                        item.IpAddress = pjIPAddr;
                                        foundItem = item;
                                        break;
                                    }
                                }
                                else if (item.RegMethod == PjRegMethod.Unconnect)
                                {
                                    if (item.IpAddress == pjIPAddr)
                                    {
                                        // An Unconnect item whose watching is off is dropped from
                                        // the pending list without being updated. The loop breaks
                                        // right after the Remove, so enumeration does not continue
                                        // over the modified list.
                                        if (item.WatchStatus == FLG_ITEM_WATCH.OFF)
                                        {
                                            Tools.DebugLog(logHeader,
                                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                                            "List.Found  ID[" + item.ID + "]  IP[" + item.IpAddress + "]  PJNAME[" + item.ProjectorName + "]  IMType[" + item.ESCVPnetIMType + "] Reg[" + item.RegMethod + "]");
                                            findTask.Projectors.Remove(item);
                                            foundItem = null;
                                            break;
                                        }
                                        item.ProjectorName = pjName;
                                        item.ESCVPnetIMType = pjIMType;
                                        foundItem = item;
                                        break;
                                    }
                                }
                            }

                            if (foundItem != null)
                            {
                                Tools.DebugLog(logHeader,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "List.Found  ID[" + foundItem.ID + "]  IP[" + foundItem.IpAddress + "]  PJNAME[" + foundItem.ProjectorName + "]  IMType[" + foundItem.ESCVPnetIMType + "] Reg[" + foundItem.RegMethod + "]");
                                // A matched item leaves the pending list, so the End case will not
                                // report it as not found.
                                findTask.Projectors.Remove(foundItem);

                                MonitorEngine.Engine.DataMgr.DatabaseWriteItemInfo(foundItem.ID);

                                if (foundItem.RegMethod == PjRegMethod.Auto)
                                {
                                    // Another projector item with the same IP as the newly found
                                    // Auto item is treated as a duplicate: watching is turned off,
                                    // it is removed from the watch dictionary and the change is
                                    // saved. The loop runs over a ToList copy.
                                    foreach (NodeItemData item in MonitorEngine.Engine.NodeRootItem.NodesProjector.ToList())
                                    {
                                        if (item.Kind == MonitorItemKind.Projector)
                                        {
                                            if ((!item.ID.Equals(foundItem.ID))
                                                && (item.IpAddress.Equals(foundItem.IpAddress)))
                                            {
                                                Tools.DebugLog(logHeader,
                                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                                " - Duplication.Item ID[" + item.ID + "]  IP[" + item.IpAddress + "]  PJNAME[" + item.ProjectorName + "]  IMType[" + item.ESCVPnetIMType + "]  Protocol[" + item.Protocol + "]");

                                                item.WatchStatus = FLG_ITEM_WATCH.OFF;

                                                MonitorEngine.Engine.Communication.RemoveWatchProjector(item.ID);
                                                MonitorEngine.Engine.DataMgr.DatabaseWriteItemInfo(item.ID);
                                            }
                                        }
                                    }

                                    // Imported projectors and those flagged for re-acquisition get
                                    // the register-once update; other found Auto items get the
                                    // regular detail update.
                                    if (foundItem.IsImportProjector || foundItem.IsPJInfoReAcquisition)
                                    {
                                        this.UpdateProjectorDetailInfoRegisterOnce(foundItem);
                                    }
                                    else
                                    {
                                        this.UpdateProjectorDetailInfo(foundItem);
                                    }
                                }
                                else
                                {
                                    // A found Unconnect item always gets the register-once update,
                                    // whatever its import or re-acquisition flags.
                                    if (foundItem.RegMethod == PjRegMethod.Unconnect)
                                    {
                                        UpdateProjectorDetailInfoRegisterOnce(foundItem);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case SearchResult.SearchStatus.End:
                    {
                        Tools.DebugLog(logHeader,
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_TRACE,
                                        " - Search End...");
                        // Items still in the task at End were never matched. Only watched ones get
                        // further handling, but each one is logged as a network error.
                        foreach (NodeItemData item in findTask.Projectors)
                        {
                            Tools.DebugLog(logHeader,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            "List.NotFound  ID[{0}]  IP[{1}]  PJNAME[{2}]  IMType[{3}]",
                                                item.ID,
                                                item.IpAddress,
                                                item.ProjectorName,
                                                item.ESCVPnetIMType);
                            if (item.WatchStatus == FLG_ITEM_WATCH.ON)
                            {
                                // A watched Auto item that was not found is still sent to the
                                // detail update (register-once for imported or re-acquisition
                                // items). A watched item of any other method is marked with a TCP
                                // network error.
                                if (item.RegMethod == PjRegMethod.Auto)
                                {
                                    if (item.IsImportProjector || item.IsPJInfoReAcquisition)
                                    {
                                        this.UpdateProjectorDetailInfoRegisterOnce(item);
                                    }
                                    else
                                    {
                                        this.UpdateProjectorDetailInfo(item);
                                    }

                                }
                                else
                                {
                                    item.SetErrorInformation(ErrorInfoSourceESCVPnet.NetworkErrorTCP(), true);
                                }
                            }
                            Tools.DebugLog("[Poling]ResultEvent",
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_INFO,
                                                "[" + item.ID + "] "
                                                    + "[" + item.IpAddress + "] "
                                                    + "- NetworkError.");
                        }
                        // Removing the task means later results carrying its parameters are
                        // ignored by the check at the top.
                        SearchTasks.Remove(findTask);
                    }
                    break;
            }
        }

        //----------------------------------------------------------------------------
        private void SearchRegistedProjector(List<NodeItemData> researchProjectors)
        {
            string logHeader = "[ReSearch]";

            // An empty list returns early, so UpdateProjectorDetailInfo can call this every time
            // without starting an empty search.
            if (researchProjectors.Count <= 0)
            {
                Tools.DebugLog(logHeader,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - Target Empty.");
                return;
            }

            // Auto items are collected into one broadcast task and Unconnect items into one
            // unicast task. Items of any other method are not searched at all.
            bool existBroadcast = false;
            SearchTaskData taskBroadcast
                                  = new SearchTaskData();

            bool existUnicast = false;
            SearchTaskData taskUnicast
                                  = new SearchTaskData();
            SearchData unicastSearch
                                  = new SearchData();
            // All Unconnect IPs go into a single unicast search, so one task covers every such
            // projector.
            unicastSearch.Kind = SearchKind.Unicast;
            unicastSearch.Protocol = ProjectorProtocol.ESCVPnet;

            foreach (NodeItemData item in researchProjectors)
            {
                if (item.RegMethod == PjRegMethod.Auto)
                {
                    existBroadcast = true;
                    taskBroadcast.Projectors.Add(item);
                }
                else if (item.RegMethod == PjRegMethod.Unconnect)
                {
                    existUnicast = true;
                    unicastSearch.IPAddrList.Add(item.IpAddress);
                    taskUnicast.Projectors.Add(item);
                }
            }

            if (existBroadcast)
            {
                // The callback is attached before the search starts, so no result of this search
                // arrives without a handler.
                taskBroadcast.Param.SearchResultEvent += CallbackSearchResult;

                SearchData searchStep1 = new SearchData();
                searchStep1.Kind = SearchKind.Broadcast;
                searchStep1.Protocol = ProjectorProtocol.ESCVPnet;
                taskBroadcast.Param.SearchList.Add(searchStep1);

                // The task is added to SearchTasks before SearchProjector runs, so a result that
                // arrives at once can still be matched to it.
                SearchTasks.Add(taskBroadcast);
                SearchProjector(taskBroadcast.Param);
            }

            if (existUnicast)
            {
                // The unicast task follows the same order: callback attached, task listed, then
                // search started.
                taskUnicast.Param.SearchList.Add(unicastSearch);
                taskUnicast.Param.SearchResultEvent += CallbackSearchResult;
                SearchTasks.Add(taskUnicast);
                SearchProjector(taskUnicast.Param);
            }
        }
        #endregion

        /// <summary>
        /// Maps a network ErrorCode to the protocol's error source. Any other code returns at once
        /// without touching the item.
        /// </summary>
        private void RequestResultEvent_Occured_NetworkError(NodeItemData nodeTarget, ErrorCode status)
        {
            if (nodeTarget.Protocol == PjProtocol.EscVp)
            {
                ErrorInfoSourceESCVPnet newErr = null;
                switch (status)
                {
                    case ErrorCode.ErrorNetwork:
                        newErr = ErrorInfoSourceESCVPnet.NetworkErrorTCP();
                        break;
                    case ErrorCode.ErrorNetworkProtcol:
                        newErr = ErrorInfoSourceESCVPnet.NetworkErrorESCVP();
                        break;
                    case ErrorCode.ErrorNetworkAuth:
                        // An authentication failure is reported as a web-auth error for ESC/VP.net
                        // V2 projectors and as an ESC/VP auth error otherwise.
                        if (nodeTarget.ESCVPnetVersion == ESCVPnetVersion.V2)
                        {
                            newErr = ErrorInfoSourceESCVPnet.NetworkErrorWebAuth();
                        }
                        else
                        {
                            newErr = ErrorInfoSourceESCVPnet.NetworkErrorESCVPAuth();
                        }
                        break;
                    default:
                        return;
                }

                // The current errors are copied before they are overwritten, so the comparison
                // below can tell which errors are new and which have cleared.
                ErrorInfoSourceESCVPnet old
                                = new ErrorInfoSourceESCVPnet();
                nodeTarget.ErrorInformationListESCVPnet.CopyTo(ref old);

                nodeTarget.SetErrorInformation(newErr, true);

                ErrorInfoSourceESCVPnet areMore
                                = new ErrorInfoSourceESCVPnet();
                ErrorInfoSourceESCVPnet areLess
                                = new ErrorInfoSourceESCVPnet();
                // CompareErrorInfo fills areMore and areLess from the new and old error sets;
                // these drive the mail notification, so the snapshot must be taken before
                // SetErrorInformation.
                CompareErrorInfo(
                                    newErr, old,
                                    ref areMore, ref areLess);
                AddNotifyMailData(nodeTarget, areMore, areLess);
                // The new abnormal, warning and notify entries are written to the projector's
                // error log. The PJLink branch below only updates the item and does no mailing or
                // logging.
                MonitorEngine.Engine.DataMgr.SetProjectorErrorLog(
                                                            nodeTarget.ID,
                                                            newErr.Abnormals,
                                                            newErr.Warnings,
                                                            newErr.Notifys,
                                                            false);

                MonitorEngine.Engine.FWUpdateWebUpdateStatusActiveLatestFW();
            }
            else if (nodeTarget.Protocol == PjProtocol.PJLink)
            {
                // This initial instance is replaced in every case that reaches
                // SetErrorInformation; the default case returns before it is used.
                ErrorInfoSourcePJLink newErr = new ErrorInfoSourcePJLink();
                switch (status)
                {
                    case ErrorCode.ErrorNetwork:
                        newErr = ErrorInfoSourcePJLink.NetworkErrorTCP();
                        break;
                    case ErrorCode.ErrorNetworkProtcol:
                        newErr = ErrorInfoSourcePJLink.NetworkErrorPJLink();
                        break;
                    case ErrorCode.ErrorNetworkAuth:
                        newErr = ErrorInfoSourcePJLink.NetworkErrorPJLinkAuth();
                        break;
                    default:
                        return;
                }

                nodeTarget.SetErrorInformation(newErr, true);
            }
        }

        //----------------------------------------------------------------------------
        /// <summary> プロジェクター詳細情報取得処理 </summary>
        public void UpdateProjectorDetailInfo(List<NodeItemData> projectors)
        {
            // Items that need a search first are collected here and handed to
            // SearchRegistedProjector after the loop; all other eligible items are updated one by
            // one.
            List<NodeItemData> researchProjectors = new List<NodeItemData>();
            foreach (NodeItemData item in projectors)
            {
                // Only watched projector items not already in acquisition qualify. Setting
                // AcquiringFlg to On for queued items keeps a later call from queueing them again
                // while their update is still running.
                if ((item.Kind == MonitorItemKind.Projector)
                    && (item.WatchStatus != FLG_ITEM_WATCH.OFF)
                    && (item.AcquiringFlg != AcquiringFlg.On)
                    )
                {
                    // フラグを処理終了でリセット
                    item.SetJudgeAutoCorrectionAngleEndProcess();
                    // 台形補正処理中は行わない
                    // FWUpdate中は行わない
                    if (!item.IsProcessedItemAutoCorrection()
                        && !item.IsProcessedItemFWUpdate())
                    {
                        // ESC/VP.net routing: Auto items with a TCP error and all Unconnect items
                        // are searched; imported or re-acquisition items get the register-once
                        // update; anything else falls through to the regular update.
                        if (item.Protocol == PjProtocol.EscVp)
                        {
                            string logHeader = "[ReSearch]";
                            if ((item.RegMethod == PjRegMethod.Auto)
                                && (item.IsNetowrkErrorTCP()))
                            {
                                Tools.DebugLog(logHeader,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "Add  Auto  ID[" + item.ID + "]  IP[" + item.IpAddress + "]  PJNAME[" + item.ProjectorName + "]  IMType[" + item.ESCVPnetIMType + "]");
                                researchProjectors.Add(item);
                                item.AcquiringFlg = AcquiringFlg.On;
                                continue;
                            }
                            else if (item.RegMethod == PjRegMethod.Unconnect)
                            {
                                Tools.DebugLog(logHeader,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "Add  Unconnect  ID[" + item.ID + "]  IP[" + item.IpAddress + "]");
                                researchProjectors.Add(item);
                                item.AcquiringFlg = AcquiringFlg.On;
                                continue;
                            }
                            else if (item.IsImportProjector
                                      || item.IsPJInfoReAcquisition)
                            {
                                // The flag is set before the register-once call, so a repeated
                                // UpdateProjectorDetailInfo pass meanwhile skips this item.
                                item.AcquiringFlg = AcquiringFlg.On;
                                this.UpdateProjectorDetailInfoRegisterOnce(item);
                                continue;
                            }
                        }
                        else if (item.Protocol == PjProtocol.PJLink)
                        {
                            if (item.IsImportProjector
                                  || item.IsPJInfoReAcquisition)
                            {
                                item.AcquiringFlg = AcquiringFlg.On;
                                this.UpdateProjectorDetailInfoRegisterOnce(item);
                                continue;
                            }
                        }
                        // Reached by ESC/VP.net items not routed above, by PJLink items without
                        // the import or re-acquisition flags, and by any other protocol.
                        // AcquiringFlg is not set here before the call.
                        UpdateProjectorDetailInfo(item);
                    }
                }
            }
            // Called even when nothing was collected; the empty check in SearchRegistedProjector
            // makes this a no-op.
            SearchRegistedProjector(researchProjectors);
        }

    }
}
