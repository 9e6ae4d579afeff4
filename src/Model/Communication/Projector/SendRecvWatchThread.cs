/*
 * Runs two polling loops for projector traffic: one dispatches queued send requests to thread-pool
 * tasks, and the other waits on connected ESC/VP.net sockets and reads replies. A SendWatchItem
 * pairs one client with its pending commands, a cancel flag and a result event. AddSendWatchItem
 * queues an item; the send loop moves it to an in-flight list, sends it, and raises the item's
 * event unless it was cancelled. The receive loop keeps a locked list of registered clients and
 * uses Socket.Select to find readable or failing sockets. It raises RecvWatchEvent for each
 * successful read and drops failing clients after a network-error event.
 */
using System;
using GaldaLix.Common;
using System.Threading;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Common;

namespace GaldaLix.Model.Communication.Projector
{
    /// <summary>
    /// One send request: the target client, the commands to send and the callback for the result.
    /// </summary>
    public class SendWatchItem
    {
        public ProjectorClient client = null;
        /// <summary>
        /// Null when no client is attached, otherwise the client's own protocol.
        /// </summary>
        public ProjectorProtocol Protocol
        {
            get
            {
                if (client == null)
                { return ProjectorProtocol.Null; }
                else
				{
                    return client.Protocol;
                }
            }
        }

        /// <summary>
        /// Protocol-specific command lists; the send task uses the one matching the client's
        /// protocol, but only while EventListString is empty.
        /// </summary>
        public List<ESCVPnetCommandControlEvent.EventKind> EventListESCVPnet = new List<ESCVPnetCommandControlEvent.EventKind>();
        public List<PJLinkCommandControlEvent> EventListPJLink = new List<PJLinkCommandControlEvent>();
        /// <summary>
        /// When non-empty, this list takes precedence and is sent with the client's protocol.
        /// </summary>
        public List<string> EventListString = new List<string>();
        /// <summary>
        /// Set by CancelSendWatchItem from another thread; the send task checks it both before and
        /// after sending.
        /// </summary>
        public bool Cancel = false;

        public delegate void RequestResultDelegate(ProjectorClientEvent result);
        /// <summary>
        /// Starts with an empty handler, so raising it without subscribers does nothing.
        /// </summary>
        public event RequestResultDelegate RequestResultEvent = delegate (ProjectorClientEvent result) { };
        /// <summary>
        /// Called from the send task's pool thread, so handlers run off the loop thread.
        /// </summary>
        public void SendEventRequestResult(ProjectorClientEvent command)
        {
            if (RequestResultEvent != null)
            { RequestResultEvent(command); }
        }
    }

    // Projector[受信待受けスレッド]
    public class RecvWatchThreadObject : BaseThreadObject
    {
        /// <summary>
        /// Volatile so that Stop on another thread ends the loop at its next check.
        /// </summary>
        private volatile bool IsThreadExit = false;
        private CancellationTokenSource CancelTokenThreadExit = null;
        public long ThreadUniqueID { get; }
        /// <summary>
        /// Select timeout in microseconds: 500000 is half a second.
        /// </summary>
        private int TimeoutSocketSelect = 500000; // マイクロ秒
        /// <summary>
        /// Registered clients; every change and every copy goes through ProjectorsLock.
        /// </summary>
        private List<ProjectorClient> Projectors = null;    
        private readonly object ProjectorsLock = new object();

        public delegate void RecvWatchEventDelegate(ProjectorClientEvent result);
        public event RecvWatchEventDelegate RecvWatchEvent = delegate (ProjectorClientEvent result) { };

        public RecvWatchThreadObject(long uniqueID)
        {
            Init();
            ThreadUniqueID = uniqueID;
        }
        ~RecvWatchThreadObject()
        {
            this.Stop();
        }

        public void Init()
        {
            this.IsThreadExit = false;
            this.CancelTokenThreadExit = null;
            lock (ProjectorsLock)
            {
                Projectors = new List<ProjectorClient>();
            }
        }

        /// <summary>
        /// Returns a copy so loops can iterate while other threads add or remove clients.
        /// </summary>
        private List<ProjectorClient> ProjectorsSnapshot()
        {
            lock (ProjectorsLock)
            {
                return Projectors.ToList();
            }
        }

        /// <summary>
        /// Builds a fresh list of sockets from ESC/VP.net clients that have a socket and are in
        /// connected status; other clients are not watched. On an exception, the partly built list
        /// is returned.
        /// </summary>
        private ArrayList SocketSelectWatch()
        {
            ArrayList socketList = new ArrayList();
            try
            {
                foreach (ProjectorClient item in ProjectorsSnapshot())
                {
                    if (item.ESCVPnet != null)
                    {
                        ESCVPnetClient ecsvpnetClient = item.ESCVPnet;
                        if (ecsvpnetClient.Socket != null && ecsvpnetClient.Status == ESCVPnetClientStatus.StatusConnect)
                        {
                            socketList.Add(ecsvpnetClient.Socket);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return socketList;
        }

        /// <summary>
        /// Blocks the calling thread in the receive loop until Stop; each pass sleeps 500 ms, then
        /// Select waits up to another 500 ms.
        /// </summary>
        public override void Start()
        {
            string FUNC_NAME = string.Format("RecvWatchThread[{0}]", ThreadUniqueID);
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");
            this.CancelTokenThreadExit = new CancellationTokenSource();
            if (CancelTokenThreadExit == null)
            { return; }

            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Loop Start.");
            while (IsThreadExit == false)
            {
                System.Threading.Thread.Sleep(500);
                
                // With no registered clients, nothing is polled.
                if (Projectors.Count > 0)
                {
                    ArrayList recvCheckList = null;
                    ArrayList recvErrorList = null;
                    try
                    {
                        // Two separate lists are built because Socket.Select trims each list in
                        // place to the sockets that are ready; one list serves the read check and
                        // the other the error check.
                        recvCheckList = SocketSelectWatch();
                        recvErrorList = SocketSelectWatch();
                        if (recvCheckList.Count <= 0 && recvCheckList.Count <= 0)
                        { continue; }
                        // After this call, recvCheckList holds only sockets with data to read and
                        // recvErrorList only sockets with an error. For example, with three
                        // connected clients of which one has data, recvCheckList is left with that
                        // one socket.
                        Socket.Select(recvCheckList, null, recvErrorList, TimeoutSocketSelect);

                        if (recvCheckList.Count <= 0 && recvErrorList.Count <= 0)
                        { continue; }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        continue;
                    }
                    {
                        try
                        {
                            // Reads one client's data; only a Recv result of 0 raises
                            // RecvWatchEvent, and the event runs on the task's pool thread.
                            Func<ProjectorClient, int> AsyncFuncParam = delegate (ProjectorClient client)
                            {
                                ProjectorClientEvent evt = new ProjectorClientEvent();
                                evt.client = client;
                                int result = client.Recv(FUNC_NAME, ref evt);
                                if (result == 0)
                                {
                                    RecvWatchEvent(evt);
                                }
                                return result;
                            };
                            List<Task> tasks = new List<Task>();
                            // Each ready socket is matched to its client and read in its own task;
                            // the break stops at the first match, so a client registered twice is
                            // read only once.
                            foreach (Socket sock in recvCheckList)
                            {
                                foreach (ProjectorClient client in ProjectorsSnapshot())
                                {
                                    if (sock.Equals(client.Socket))
                                    {
                                        Task<int> result = Task.Run(() =>
                                        {
                                            return AsyncFuncParam(client);
                                        });
                                        tasks.Add(result);
                                        break;
                                    }
                                }
                            }
                            // Waits for every read before the next round; otherwise the next
                            // Select could report the same socket again while its read is still
                            // running. If a read throws, WaitAll throws and the catch below skips
                            // this round's error handling.
                            Task.WaitAll(tasks.ToArray());

                            // A failing socket's client is disconnected if it uses ESC/VP.net,
                            // removed from the watch list, and reported with ErrorNetwork and an
                            // empty result list; it is not watched again until it is re-added.
                            foreach (Socket sock in recvErrorList)
                            {
                                foreach (ProjectorClient client in ProjectorsSnapshot())
                                {
                                    if (sock.Equals(client.Socket))
                                    {
                                        Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Error [{0}]", client.IpAddress);
                                        if (client.Protocol == ProjectorProtocol.ESCVPnet)
                                        { client.ESCVPnet.Disconnect(); }
                                        RecvWatchProjectorRemove(client);
                                        ProjectorClientEvent evt = new ProjectorClientEvent();
                                        evt.client = client;
                                        evt.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                                        evt.EventResultList.Clear();
                                        RecvWatchEvent(evt);
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                            continue;
                        }
                    }
                }
            }
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "RecvWatchThread[{0}] - Loop End.", ThreadUniqueID);

            // After the loop the token is released and Init replaces the client list, so a later
            // Start begins with no clients.
            if (CancelTokenThreadExit != null)
            {
                CancelTokenThreadExit.Dispose();
                CancelTokenThreadExit = null;
            }
            Init();      
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("RecvWatchThread[{0}] - End.", ThreadUniqueID));
        }
        /// <summary>
        /// Only sets the flag; the loop sees it after its current sleep and Select, so Start can
        /// take about a second to return.
        /// </summary>
        public override void Stop()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("RecvWatchThread[{0}] - Exit Start.", ThreadUniqueID), "Stop");
            this.IsThreadExit = true;
            CancelThreadExit(CancelTokenThreadExit);
        }


        /// <summary>
        /// No duplicate check is made: the same client can be added twice, and Remove then drops
        /// only one entry.
        /// </summary>
        public bool RecvWatchProjectorAdd(ProjectorClient client)
        {
            lock (ProjectorsLock)
            {
                Projectors.Add(client);
            }
            return true;
        }
        public bool RecvWatchProjectorRemove(ProjectorClient client)
        {
            lock (ProjectorsLock)
            {
                Projectors.Remove(client);
            }
            return true;
        }
        public int RecvWatchProjectorCount()
        {
            lock (ProjectorsLock)
            {
                return Projectors.Count;
            }
        }
    }

    /// <summary>
    /// Creates the receive loop object with the given ID and exposes it with its own type.
    /// </summary>
    internal class RecvWatchThread : BaseThread
    {
        public RecvWatchThreadObject RecvWatchObject { get { return (RecvWatchThreadObject)(this.ThreadObject); } }
        public RecvWatchThread(long uniqueID) : base(new RecvWatchThreadObject(uniqueID)) { }
        ~RecvWatchThread() { }
    }

    public class SendWatchThreadObject : BaseThreadObject
    {
        private volatile bool IsThreadExit = false;
        private CancellationTokenSource CancelTokenThreadExit = null;
        public long ThreadUniqueID { get; }
        /// <summary>
        /// Waiting requests, guarded by locking the list itself.
        /// </summary>
        private List<SendWatchItem> SendWatchTasks = new List<SendWatchItem>();
        /// <summary>
        /// Requests currently being sent, kept so that CancelSendWatchItem can flag them too.
        /// </summary>
        private List<SendWatchItem> SendingWatchTasks = new List<SendWatchItem>();

        /// <summary>
        /// Upper bound on send tasks running at once.
        /// </summary>
        private const int SimulataneousCount = 50;

        public SendWatchThreadObject(long uniqueID)
        {
            Init();
            ThreadUniqueID = uniqueID;
        }
        ~SendWatchThreadObject()
        {
            this.Stop();
        }

        public void Init()
        {
            this.IsThreadExit = false;
            this.CancelTokenThreadExit = null;
        }

        /// <summary>
        /// Blocks the calling thread in the send loop until Stop: each pass reaps finished tasks,
        /// logs, sleeps 500 ms, then starts tasks for waiting items up to the limit.
        /// </summary>
        public override void Start()
        {
            string FUNC_NAME = string.Format("SendWatchThread[{0}]", ThreadUniqueID);
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");
            this.CancelTokenThreadExit = new CancellationTokenSource();
            if (CancelTokenThreadExit == null)
            { return; }
            List<Task<SendWatchItem>> SendingTasks = new List<Task<SendWatchItem>>();
            bool isLogView = true;
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Loop Start.");
            while (IsThreadExit == false)
            {
                // The index advances only past unfinished tasks; removing a finished one shifts
                // the next task into the same index. A task's result is its SendWatchItem, which
                // is how the matching in-flight entry is found and removed.
                for (int index = 0; index < SendingTasks.Count;)
                {
                    Task<SendWatchItem> task = SendingTasks[index];
                    switch (task.Status)
                    {
                        case TaskStatus.Created:
                        case TaskStatus.WaitingForActivation:
                        case TaskStatus.WaitingToRun:
                        case TaskStatus.Running:
                        case TaskStatus.WaitingForChildrenToComplete:
                            index++;
                            break;
                        case TaskStatus.RanToCompletion:
                        case TaskStatus.Canceled:
                        case TaskStatus.Faulted:
                            SendingTasks.Remove(task);
                            lock (SendingWatchTasks)
                            {
                                SendingWatchTasks.Remove(task.Result);
                            }
                            break;
                    }
                }
                // The count line is written while there is work and once more on the pass where
                // both lists become empty, then suppressed until work returns.
                if(isLogView)
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- SendingTasks.Count : [{0}]  SendWatchTasks : [{1}]", SendingTasks.Count, SendWatchTasks.Count);
                }
                if (SendWatchTasks.Count == 0 && (SendingTasks.Count == 0))
                {
                    isLogView = false;
                }
                else
                {
                    isLogView = true;
                }
                
                System.Threading.Thread.Sleep(500);
                if (SendWatchTasks.Count > 0 && SendingTasks.Count < SimulataneousCount)
                {
                    try
                    {
                        // Runs on a pool thread and always returns the item so the reap step can
                        // find it. A cancel seen before sending skips both the send and the result
                        // event; a cancel seen after sending only suppresses the event, because
                        // the commands have already gone out.
                        Func<SendWatchItem, CancellationTokenSource, SendWatchItem> AsyncFuncParam = delegate (SendWatchItem item, CancellationTokenSource cancelTokenThreadExit)
                        {
                            string funcName = string.Format("SendAsyncFunc[{0}]", "null");
                            if(item.client == null)
                            {
                                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Error.");
                                return item;
                            }

                            funcName = string.Format("SendAsyncFunc[{0}]", item.client.IpAddress);
                            if (item.client.Protocol == ProjectorProtocol.ESCVPnet)
                            { funcName += "[ESCVP]"; }
                            else if (item.client.Protocol == ProjectorProtocol.PJLink)
                            { funcName += "[PJLINK]"; }
                            if (item.Cancel)
                            {
                                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Request Cancel(1).");
                                return item;
                            }
                            ProjectorClientEvent evt = new ProjectorClientEvent(); 
                            evt.client = item.client;
                            
                            // With no string commands, the list matching the client's protocol is
                            // sent; a client of any other protocol sends nothing but still gets a
                            // result event.
                            if (item.EventListString.Count <= 0)
                            {

                                if (item.client.Protocol == ProjectorProtocol.ESCVPnet)
                                { item.client.Send(funcName, item.EventListESCVPnet, ref evt); }
                                else if (item.client.Protocol == ProjectorProtocol.PJLink)
                                { item.client.Send(item.EventListPJLink, ref evt); }
                            }
                            else
                            {
                                item.client.Send(item.client.Protocol, item.EventListString, ref evt);
                            }
                            if (item.Cancel)
                            {
                                Tools.DebugLog(funcName, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Request Cancel(3).");
                                return item;
                            }
                            item.SendEventRequestResult(evt);
                            return item;
                        };
                        lock (SendWatchTasks)
                        {
                            List<SendWatchItem> sendTasks = null;
                            // Takes waiting items in queue order, up to the free slots. For
                            // example, with 120 waiting and 30 running, available is 20, so the
                            // first 20 start now and the other 100 wait for later passes.
                            int available = SimulataneousCount - SendingTasks.Count;
                            if (SendWatchTasks.Count > available)
                            { sendTasks = SendWatchTasks.GetRange(0, available); }
                            else
                            { sendTasks = SendWatchTasks.ToList(); }
                            lock (SendingWatchTasks)
                            {
                                // 送信リスト中数がSimulataneousCountを超えているなら同時送信数をSimulataneousCount個に制限する
                                foreach (SendWatchItem item in sendTasks)
                                {
                                    // The catch returns the item even when the send throws, so the
                                    // task still completes and is reaped.
                                    Task<SendWatchItem> task = Task.Run(() =>
                                    {
                                        try
                                        {
                                            return AsyncFuncParam(item, this.CancelTokenThreadExit);
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.ToString();
                                            return item;
                                        }
                                    });
                                    // The item moves from waiting to in-flight while both locks
                                    // are held, so CancelSendWatchItem finds it in one list or the
                                    // other.
                                    SendingTasks.Add(task);
                                    SendingWatchTasks.Add(item);
                                    SendWatchTasks.Remove(item);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
            }
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Loop End.");
            
            if (CancelTokenThreadExit != null)
            {
                CancelTokenThreadExit.Dispose();
                CancelTokenThreadExit = null;
            }
            // Init resets only the flag and the token; the waiting and in-flight lists keep their
            // contents, and tasks still running are not waited for.
            Init();
            
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");
        }

        /// <summary>
        /// Only sets the flag; the loop exits after its current pass, which can include up to 500
        /// ms of sleep.
        /// </summary>
        public override void Stop()
        {
            Tools.DebugLog(string.Format("SendWatchThread[{0}]", ThreadUniqueID), LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Exit Start.");
            this.IsThreadExit = true;
            CancelThreadExit(CancelTokenThreadExit);
        }

        /// <summary>
        /// A queued item is picked up on a later loop pass, after about 500 ms of sleep, or later
        /// if all 50 slots are busy.
        /// </summary>
        public bool AddSendWatchItem(SendWatchItem item)
        {
            lock (SendWatchTasks)
            {
                SendWatchTasks.Add(item);
            }
            return true;
        }
        /// <summary>
        /// Flags every waiting or in-flight item whose client ID matches; flagged waiting items are
        /// still dispatched later, but their task returns without sending.
        /// </summary>
        public void CancelSendWatchItem(int uniqueID)
        {
            string FUNC_NAME = string.Format("SendWatchThread[{0}]", ThreadUniqueID);
            lock (SendWatchTasks)
            {
                foreach(SendWatchItem item in SendWatchTasks.ToList())
                {
                    if (item.client.ID == uniqueID)
                    {
                        Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- [Waiting]CancelSendWatchItem[{0}] Set.", item.client.IpAddress.ToString());
                        item.Cancel = true;
                    }
                }
            }
            lock (SendingWatchTasks)
            {
                foreach (SendWatchItem item in SendingWatchTasks.ToList())
                {
                    if (item.client.ID == uniqueID)
                    {
                        Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- [Sending]CancelSendWatchItem[{0}] Set.", item.client.IpAddress.ToString());
                        item.Cancel = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the send loop object with the given ID and exposes it with its own type.
    /// </summary>
    internal class SendWatchThread : BaseThread
    {
        public SendWatchThreadObject SendWatchObject { get { return (SendWatchThreadObject)(this.ThreadObject); } }
        public SendWatchThread(long uniqueID) : base(new SendWatchThreadObject(uniqueID)) { }
        ~SendWatchThread() { }
    }
}
