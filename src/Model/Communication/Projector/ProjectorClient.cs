/*
 * Wraps one projector connection that speaks either ESC/VP.net or PJLink, holding the single
 * protocol client passed to its constructor and routing socket, address, receive and send calls to
 * it by Protocol. Receiving and sending share the WorkStatus flag: the receive poll and each send
 * batch claim it through TryBeginWork, and their finally blocks return it to Usually, so a poll
 * for incoming data and an outgoing batch do not use the socket at the same time. ESC/VP.net sends
 * connect only when disconnected and reuse the connection, and a successful send starts a
 * 300-second timer that sends another request later. PJLink batches connect, send and disconnect
 * each time. Results come back through a caller-supplied ProjectorClientEvent whose Status and
 * EventResultList the receive and send calls fill in.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Timers;

namespace GaldaLix.Model.Communication.Projector
{
    /// <summary>
    /// プロジェクタ通信クラス
    /// </summary>
    public class ProjectorClient
    {
        /// <summary>
        /// Marks what the client is doing with its socket: Usually means idle, while Recving and
        /// Sending mean one operation holds the socket and others must back off.
        /// </summary>
        public enum ClientWorkStatus
        {
            Usually,
            Recving,
            Sending,
        }
        /// <summary>
        /// Shared by the receive poll, the send methods and the keep-alive timer callback, which
        /// can run on different threads. It is claimed only through TryBeginWork and set back to
        /// Usually in each operation's finally block.
        /// </summary>
        public ClientWorkStatus WorkStatus = ClientWorkStatus.Usually;
        /// <summary>
        /// Guards the check-and-set in TryBeginWork so that two threads cannot both see Usually and
        /// both claim the socket.
        /// </summary>
        private readonly object WorkStatusLock = new object();
        /// <summary>
        /// Claims the client atomically for the given work. It stores the status and returns true
        /// only when the client is idle; otherwise it leaves WorkStatus unchanged and returns
        /// false, so a Recving claim blocks a Sending one and the other way round.
        /// </summary>
        private bool TryBeginWork(ClientWorkStatus status)
        {
            lock (WorkStatusLock)
            {
                if (ClientWorkStatus.Usually != WorkStatus)
                {
                    return (false);
                }
                WorkStatus = status;
                return (true);
            }
        }
        /// <summary>リクエストコマンド送信間隔のタイマ時間</summary>
        public const int TimerKeepConnectionInterval = 1000 * 300;  // 300sec

        /// <summary>
        /// Only one of these two is set, by whichever constructor ran; the client for the other
        /// protocol stays null.
        /// </summary>
        private ESCVPnetClient ClientESCVPnet = null;
        private PJLinkClient ClientPJLink = null;

        /// <summary>
        /// Keep-alive timer. It is null whenever it is not running and is replaced on every start.
        /// </summary>
        private System.Timers.Timer TimerKeepConnection = null;

        /// <summary>
        /// Caller-supplied identifier fixed at construction; -1 is only the field's value before a
        /// constructor assigns it.
        /// </summary>
        private int UniqueID = -1;
        public int ID
        {
            get { return (UniqueID); }
        }
        public long RecvWatchThreadID { get; set; }

        /// <summary>ソケット取得</summary>
        public Socket Socket
        {
            // Returns the socket of the client that matches Protocol. It yields null when Protocol
            // names a protocol whose client was not supplied, or any other protocol value.
            get
            {
                Socket retSocket = null;
                if (Protocol == ProjectorProtocol.ESCVPnet)
                {
                    if (ClientESCVPnet != null)
                    {
                        retSocket = ClientESCVPnet.Socket;
                    }
                }
                else if (Protocol == ProjectorProtocol.PJLink)
                {
                    if (ClientPJLink != null)
                    {
                        retSocket = ClientPJLink.Socket;
                    }
                }
                return (retSocket);
            }
        }
        /// <summary>プロトコル</summary>
        public ProjectorProtocol Protocol { get; set; }
        /// <summary>IP</summary>
        public IPAddress IpAddress
        {
            // Uses the same protocol dispatch as Socket. Many log lines call ToString on this
            // value, so they depend on it being non-null.
            get
            {
                IPAddress ipAdress = null;
                if (Protocol == ProjectorProtocol.ESCVPnet)
                {
                    if (ClientESCVPnet != null)
                    {
                        ipAdress = ClientESCVPnet.IpAddress;
                    }
                }
                else if (Protocol == ProjectorProtocol.PJLink)
                {
                    if (ClientPJLink != null)
                    {
                        ipAdress = ClientPJLink.IpAddress;
                    }
                }
                return (ipAdress);
            }
        }
        /// <summary>ESCVPnet用クライアント</summary>
        public ESCVPnetClient ESCVPnet
        {
            get
            {
                return (this.ClientESCVPnet);
            }
        }
        /// <summary>PJLink用クライアント</summary>
        public PJLinkClient PJLink
        {
            get
            {
                return (this.ClientPJLink);
            }
        }

        /// <summary>ESCVPnetプロトコルで接続</summary>
        public ProjectorClient(int uniqueID, ESCVPnetClient client)
        {
            // Constructing with an ESC/VP.net client fixes Protocol to ESCVPnet. The connection
            // itself is opened later by ConnectESCVPnet, not here.
            UniqueID = uniqueID;
            this.Protocol = ProjectorProtocol.ESCVPnet;
            this.ClientESCVPnet = client;
        }
        /// <summary>PJLinkプロトコルで接続</summary>
        public ProjectorClient(int uniqueID, PJLinkClient client)
        {
            // PJLink clients are connected per batch inside the PJLink Send overload, so nothing
            // is opened here.
            UniqueID = uniqueID;
            this.Protocol = ProjectorProtocol.PJLink;
            this.ClientPJLink = client;
        }

        #region リクエストコマンド送信間隔
        /// <summary>リクエストコマンド送信間隔のタイマ開始</summary>
        public void TimerKeepConnectionStart()
        {
            // 1000 * 300 = 300 000 ms, which gives 300 seconds between keep-alive requests.
            double time = ProjectorClient.TimerKeepConnectionInterval;

            try
            {
                // Stopping any previous timer first means that repeated starts after each
                // successful send leave one running timer rather than stacking callbacks.
                TimerKeepConnectionEnd();
                TimerKeepConnection = new System.Timers.Timer();

                // イベント
                TimerKeepConnection.Elapsed += this.OnElapsedTimerKeepConnection;
                // 時間間隔
                TimerKeepConnection.Interval = time;
                // 繰り返す
                TimerKeepConnection.AutoReset = true;
                // タイマーを使用可能
                TimerKeepConnection.Enabled = true;
                // 起動
                TimerKeepConnection.Start();
            }
            catch (Exception e)
            {
                // A failure while creating or starting the timer is swallowed. The field is
                // cleared, so the client runs without keep-alive.
                e.ToString();
                TimerKeepConnection = null;
            }
        }
        /// <summary>リクエストコマンド送信間隔のタイマ終了</summary>
        public void TimerKeepConnectionEnd()
        {
            // Does nothing when no timer exists; afterwards the field stays null until the next
            // start.
            if (TimerKeepConnection != null)
            {
                TimerKeepConnection.Stop();
                TimerKeepConnection = null;
            }
        }
        /// <summary>リクエストコマンド送信間隔のタイマ タイムアウト処理</summary>
        /// <param name = "sender" > イベントデータを格納しているobject</param>
        /// <param name = "args" > イベントデータを格納しているElapsedEventArgs</param>
        private void OnElapsedTimerKeepConnection(System.Object sender, ElapsedEventArgs args)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this can overlap with
            // Recv or Send running on other threads. The ESC/VP.net branch goes through Send and
            // WorkStatus, but the PJLink branch calls the protocol client directly without
            // claiming WorkStatus.
            string FUNC_NAME = string.Format("ProjectorClient.OnElapsedTimerKeepConnection[{0}]", IpAddress.ToString());

            if (Protocol == ProjectorProtocol.ESCVPnet)
            {
                // ESC/VP.net はキープコネクションはない
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "");

                // Sends a single Non request through the list-based Send, which claims WorkStatus
                // but does not reconnect. The result object is then discarded, so a failure here
                // shows only in that method's log output.
                ProjectorClientEvent clientData = new ProjectorClientEvent();
                List<ESCVPnetCommandControlEvent.EventKind> events = new List<ESCVPnetCommandControlEvent.EventKind>();
                events.Add(ESCVPnetCommandControlEvent.EventKind.Non);
                Send(events, ref clientData);
            }
            else if (Protocol == ProjectorProtocol.PJLink)
            {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "");

                // PJLinkの電源ステータス問合せ送信
                PJLinkParceRequestCommand result = new PJLinkParceRequestCommand();
                // Sends the class query with the final flag set to true, unlike the false passed
                // by the PJLink batch Send. The reply lands in result and is not used further.
                ClientPJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.PJLINK_CLASS, ref result, true);
            }
        }
        #endregion

        #region 送信待ち受け
        //================================================================================
        /// <summary>送信操作待ち受け・受信する</summary>
        /// <param name="FUNC_NAME">呼出しメソッド名</param>
        /// <param name="resultCommand">プロジェクタの結果事象</param>
        /// <returns>1：未接続
        /// 　　　　 2：送信中で処理ができない
        /// 　　　　 3：送信できるものはなかった
        /// 　</returns>
        public int Recv(string FUNC_NAME, ref ProjectorClientEvent resultCommand)
        {
            // Starts as ErrorNetwork so that a protocol matching neither branch below falls
            // through to the error report.
            ProjectorClientBase.ErrorCode retError = ProjectorClientBase.ErrorCode.ErrorNetwork;
            resultCommand.EventResultList.Clear();
            // The default outcome is ErrorTimeout with an empty list; only an ESC/VP.net reply
            // that ParseCommand accepts upgrades it to Success.
            resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorTimeout;

            // タイムアウト未通知
            if ((Protocol == ProjectorProtocol.ESCVPnet) &&
                (ESCVPnet.Status != ESCVPnetClientStatus.StatusConnect))
            {
                // Return 1 means ESC/VP.net is not connected, and no connection attempt is made
                // here. PJLink clients skip this check.
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - [{0}]  [{1}].", this.IpAddress.ToString(), ESCVPnet.Status.ToString());
                return (1);
            }

            // アプリケーションから情報送信中
            if (ClientWorkStatus.Sending == WorkStatus)
            {
                // Returns 2 without waiting while a send is in progress. This is an early check;
                // the real claim is TryBeginWork below.
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - [{0}]  SendWatchSending.", this.IpAddress.ToString());
                return (2);
            }

            // 受信
            ArrayList checkRead = new ArrayList();
            try
            {
                // 監視リストに追加
                checkRead.Add(Socket);
                // Waits at most 500 * 1000 microseconds (0.5 s) for the socket to become readable.
                // If nothing arrives, Select removes the socket from checkRead, leaving the list
                // empty.
                Socket.Select(checkRead, null, null, 500 * 1000);
            }
            catch (Exception)
            {
                // Any exception from Select is treated like no data and leads to return 3 below.
                checkRead.Clear();
            }

            // 送信なし
            if (checkRead.Count <= 0)
            {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - [{0}]  Read Empty.", this.IpAddress.ToString());
                // Return 3 means nothing became readable within the 0.5 s window.
                return (3);
            }

            // The socket is claimed only after Select reports data, so an idle poll never blocks
            // senders. If a send claimed it in the meantime, the method returns 2.
            if (!TryBeginWork(ClientWorkStatus.Recving))
            {
                return (2);
            }
            try
            {
                WorkStatus = ClientWorkStatus.Recving;

                string result = string.Empty;

                if (Protocol == ProjectorProtocol.ESCVPnet)
                {
                    // ESC/VP.netプロトコルで受信
                    retError = ESCVPnet.Recv(ref result);
                    if (ProjectorClientBase.ErrorCode.Success == retError)
                    {
                        bool loopSw = false;
                        while (loopSw == false)
                        {
                            string command = "";
                            bool found = false;
                            {
                                // Each response ends in a colon. The code first searches for "\r:"
                                // and cuts off everything up to and including the first match. For
                                // "PWR=01\r:ERR\r:", IndexOf gives 6, so the command is the first
                                // 8 characters "PWR=01\r:" and "ERR\r:" is left for the next pass.
                                string sToken = "\r:";
                                int cPos = result.IndexOf(sToken);
                                if (0 <= cPos)
                                {
                                    found = true;
                                    command = result.Substring(0, cPos + sToken.Length);
                                    result = result.Substring(command.Length);
                                }
                            }
                            if (!found)
                            {
                                // Only when no "\r:" remains does it fall back to the first bare
                                // colon, so "ERR:" yields "ERR:" and an empty remainder.
                                string sToken = ":";
                                int cPos = result.IndexOf(sToken);
                                if (0 <= cPos)
                                {
                                    found = true;
                                    command = result.Substring(0, cPos + sToken.Length);
                                    result = result.Substring(command.Length);
                                }
                            }

                            if (found)
                            {
                                // コマンド解析
                                ESCVPnetCommandControlEvent tempCommandControlEvent = new ESCVPnetCommandControlEvent();
                                // Only responses that ParseCommand accepts are reported. Each one
                                // adds an entry with its parsed kind and parameter and sets the
                                // whole result to Success, so one read can produce several
                                // entries.
                                if (ESCVPnetCommandControlEvent.ParseCommand(command, ref tempCommandControlEvent))
                                {
                                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    " - [{0}]  [{1}]  [{2}]",
                                                    IpAddress.ToString(), tempCommandControlEvent.Kind, tempCommandControlEvent.CommandParam);
                                    resultCommand.EventResultList.Add(new ProjectorClientEventData(
                                                                                                tempCommandControlEvent.Kind,
                                                                                                tempCommandControlEvent.CommandParam));
                                    resultCommand.Status = ProjectorClientBase.ErrorCode.Success;
                                }
                            }
                            else
                            {
                                // Trailing text with no colon is dropped and ends the loop; it is
                                // not kept for a later read.
                                command = result;
                                result = "";
                                loopSw = true;
                            }
                            // The loop also ends once the remainder is empty. A read with no colon
                            // at all therefore produces no entries and keeps ErrorTimeout.
                            if (loopSw || (result.Length <= 0))
                            {
                                loopSw = true;
                                break;
                            }
                        }
                        // A successful ESC/VP.net read returns 0 here, and the finally block still
                        // releases WorkStatus.
                        return (0);
                    }
                }
                else if(Protocol == ProjectorProtocol.PJLink)
                {
                    // PJLinkプロトコルで受信
                    retError = PJLink.Recv(ref result);
                }

                // This is reached by a failed ESC/VP.net read and by every PJLink read. PJLink
                // replies are not parsed here, so even a Success from PJLink.Recv goes to the else
                // branch, which stores that code as Status with an empty list.
                if (retError == ProjectorClientBase.ErrorCode.ErrorTimeout)
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - [{0}]  Recv Timeout.", IpAddress.ToString());
                    resultCommand.Status = retError;
                }
                else
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - [{0}]  Recv Error [{1}].", IpAddress.ToString(), retError.ToString());
                    resultCommand.Status = retError;
                    resultCommand.EventResultList.Clear();
                }
            }
            catch (Exception ex)
            {
                // An exception during the read reports ErrorNetwork with an empty list, but the
                // method still returns 0.
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                resultCommand.EventResultList.Clear();
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR,
                                            "ProjectorClient.Recv Exception", ex);
            }
            finally
            {
                // Runs on every exit from the try, including the return 0 above, so the claim
                // taken by TryBeginWork is always released.
                WorkStatus = ClientWorkStatus.Usually;
            }
            // 0 only says that a read was attempted; the outcome is in resultCommand.Status, not
            // in the return value.
            return (0);
        }
        #endregion

        #region 手動送信
        //
        //================================================================================
        /// <summary>電源ONコマンド送信</summary>
        /// <param name="FUNC_NAME">呼出しメソッド名</param>
        /// <param name="eventList">プロジェクタ設定事象リスト</param>
        /// <param name="resultCommand">プロジェクタの結果事象</param>
        public void Send(string FUNC_NAME, List<ESCVPnetCommandControlEvent.EventKind> eventList, ref ProjectorClientEvent resultCommand)
        {
            // Connects first when disconnected. On a connection failure, resultCommand already
            // holds the mapped error and nothing is sent and no timer is started.
            if (!ConnectESCVPnet(FUNC_NAME, ref resultCommand))
            {
                return;
            }
            // The list overload does the actual sending and fills resultCommand.
            Send(eventList, ref resultCommand);

            // 正常に送受信できればTimerを開始して一定間隔で処理を行う
            if (0 == resultCommand.Status)
            {
                // The literal 0 converts to the status enum's zero value. Only that status starts
                // or restarts the keep-alive timer; any other status leaves an existing timer as
                // it was.
                TimerKeepConnectionStart();
            }
            else
            {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- Send Failed[{0}].", resultCommand.Status);
            }
        }
        /// <summary>未接続ならESC/VP.netプロトコルで接続</summary>
        /// <param name="FUNC_NAME">呼出しメソッド名</param>
        /// <param name="resultCommand">プロジェクタの結果事象(接続失敗時はエラーを設定)</param>
        /// <returns>接続済みならtrue</returns>
        private bool ConnectESCVPnet(string FUNC_NAME, ref ProjectorClientEvent resultCommand)
        {
            // Stays Success when the client is already connected, in which case the method returns
            // true without touching resultCommand.
            ESCVPnetClient.ErrorCodeESCVPnet retError = ESCVPnetClient.ErrorCodeESCVPnet.Success;
            // 確認と接続を一体で行い、同時の要求は先の接続を待つ
            lock (ESCVPnet)
            if(ESCVPnet.Status == ESCVPnetClientStatus.StatusDissconnect)
            {
                // ESC/VP.netプロトコルで接続
                CancellationTokenSource cts = new CancellationTokenSource(2000);
                // Only StatusDissconnect triggers a connect; any other status is treated as
                // connected. The token source cancels itself after 2000 ms.
                retError = ESCVPnet.Connect(cts.Token);

                if (retError != ESCVPnetClient.ErrorCodeESCVPnet.Success)
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- Connect Error.");

                    // Maps the client's error code: protocol and auth failures keep their own
                    // codes, and every other failure becomes ErrorNetwork.
                    resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                    if (retError == ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkProtcol)
                    {
                        resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetworkProtcol;
                    }
                    else if (retError == ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth)
                    {
                        resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetworkAuth;
                    }

                    return false;
                }
            }
            return true;
        }
        /// <summary>プロジェクタコマンド送信(ESC/VP.net用)</summary>
        /// <param name="eventList">プロジェクタ設定事象リスト</param>
        /// <param name="resultCommand">プロジェクタの結果事象</param>
        public void Send(List<ESCVPnetCommandControlEvent.EventKind> eventList, ref ProjectorClientEvent resultCommand)
        {
            // This overload never connects. It expects ESCVPnet to be connected already, as
            // ConnectESCVPnet ensures for the FUNC_NAME overload.
            string FUNC_NAME = string.Format("ProjectorClient.Send[{0}]", IpAddress.ToString());

            resultCommand.EventResultList.Clear();

            // An empty list is rejected with ErrorArgument before WorkStatus is touched.
            if (0 >= eventList.Count)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorArgument;
                return;
            }

            bool loopSw = false;
            int count = 0;
            // Retries the claim with 10 ms sleeps. Failed attempts at count 0 through 5 each
            // sleep, so after six sleeps (about 60 ms) the seventh failure, at count 6, sets
            // loopSw and the method gives up with ErrorTimeout.
            while(!TryBeginWork(ClientWorkStatus.Sending))
            {
                if (5 >= count)
                {
                    Thread.Sleep(10);
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - Send Wait({0}).", count);
                }
                else
                {
                    loopSw = true;
                    break;
                }
                count += 1;
            }

            if (loopSw)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorTimeout;
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - Send Wait(out).");
                return;
            }

            try
            {
                WorkStatus = ClientWorkStatus.Sending;

                // 送信に問題があった場合はそれ以上は実施しない
                bool failed = false;

                // Each requested kind produces at least one entry, in request order.
                foreach (ESCVPnetCommandControlEvent.EventKind volume in eventList)
                {
                    // After the first failure, the remaining kinds are not sent but still get an
                    // entry with an empty result.
                    if (failed)
                    {
                        resultCommand.EventResultList.Add(new ProjectorClientEventData(volume, ""));
                        continue;
                    }

                    ESCVPnetCommandControlEvent resultCommandEvent = new ESCVPnetCommandControlEvent();
                    // MakeCommand turns the kind into its ESC/VP.net text; SendESCVPnetCommand
                    // sends it and returns the reply in response.
                    string pCommand = ESCVPnetCommandControlEvent.MakeCommand(volume);
                    string response = string.Empty;

                    // ESCVPnetプロトコルで受信
                    if (ESCVPnetClient.ErrorCodeESCVPnet.Success != ESCVPnet.SendESCVPnetCommand(pCommand, ref response))
                    {
                        // A failed exchange records the requested kind with an empty result and
                        // stops all later sends.
                        resultCommand.EventResultList.Add(new ProjectorClientEventData(volume, ""));
                        failed = true;
                        continue;
                    }

                    // ":"までで分割
                    loopSw = false;
                    // Splits the reply the same way as Recv: cut at the first "\r:", or else at
                    // the first colon, and drop any leftover text without a colon.
                    while (loopSw == false)
                    {
                        string command = "";
                        bool found = false;
                        {
                            string sToken = "\r:";
                            int cPos = response.IndexOf(sToken);
                            if (0 <= cPos)
                            {
                                found = true;
                                command = response.Substring(0, cPos + sToken.Length);
                                response = response.Substring(command.Length);
                            }
                        }
                        if (!found)
                        {
                            string sToken = ":";
                            int cPos = response.IndexOf(sToken);
                            if (0 <= cPos)
                            {
                                found = true;
                                command = response.Substring(0, cPos + sToken.Length);
                                response = response.Substring(command.Length);
                            }
                        }

                        if (found)
                        {
                            // コマンド解析
                            ESCVPnetCommandControlEvent.ParseCommand(command, ref resultCommandEvent);

                            // 結果コマンドのパラメータに不備がある場合は指令の値を入れる
                            if (resultCommandEvent.Kind == ESCVPnetCommandControlEvent.EventKind.Error)
                            {
                                // Error, Unknown and Non are replaced by the requested kind, so an
                                // error reply or a bare acknowledgement is reported as the result
                                // of the command just sent. Its parameter is whatever ParseCommand
                                // left in CommandParam.
                                resultCommandEvent.Kind = volume;
                            }
                            // 結果コマンドのパラメータが未処理のものはアクションコマンドで上書きしておく
                            else if (resultCommandEvent.Kind == ESCVPnetCommandControlEvent.EventKind.Unknown)
                            {
                                resultCommandEvent.Kind = volume;
                            }
                            // 結果コマンドのパラメータが未処理のものはアクションコマンドで上書きしておく
                            else if (resultCommandEvent.Kind == ESCVPnetCommandControlEvent.EventKind.Non)
                            {
                                resultCommandEvent.Kind = volume;
                            }

                            // 【対プロジェクタ】 処理されたものを追加
                            {
                                // アクションコマンドと異なる場合はアクションコマンドを追加し直す
                                if (resultCommandEvent.Kind == volume)
                                {
                                    // A reply for the requested kind is recorded together with its
                                    // parameter.
                                    resultCommand.EventResultList.Add(new ProjectorClientEventData(
                                                                                                resultCommandEvent.Kind,
                                                                                                resultCommandEvent.CommandParam));
                                }
                                else
                                {
                                    // For a reply of a different kind, an empty entry is added for
                                    // the request, and the reply's parameter is written into the
                                    // first existing entry of the reply's kind.
                                    // ProjectorClientEventData is a class, so r.Result changes the
                                    // stored entry in place. If no entry of that kind exists, the
                                    // reply is appended as its own entry. For example, requesting
                                    // A and getting a B reply after B was requested earlier
                                    // updates B's entry.
                                    resultCommand.EventResultList.Add(new ProjectorClientEventData(volume, ""));
                                    bool err = false;
                                    for (int i = 0; i < resultCommand.EventResultList.Count; i++)
                                    {
                                        ProjectorClientEventData r = resultCommand.EventResultList[i];
                                        if (r.EventESCVPnet == resultCommandEvent.Kind)
                                        {
                                            err = true;
                                            r.Result = resultCommandEvent.CommandParam;
                                            break;
                                        }
                                    }
                                    if (err == false)
                                    {
                                        resultCommand.EventResultList.Add(new ProjectorClientEventData(
                                                                                                    resultCommandEvent.Kind,
                                                                                                    resultCommandEvent.CommandParam));
                                    }
                                }
                            }
                        }
                        else
                        {
                            command = response;
                            response = "";
                            loopSw = true;
                        }
                        if (loopSw || (response.Length <= 0))
                        {
                            loopSw = true;
                            break;
                        }
                    }
                    // Pauses 10 ms between commands to the projector.
                    System.Threading.Thread.Sleep(10);
                }

                if (failed)
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - Send Error.");
                    // One failed exchange makes the whole batch ErrorNetwork, while the entries
                    // for earlier commands stay in the list.
                    resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                }
                else
                {
                    resultCommand.Status = ProjectorClientBase.ErrorCode.Success;
                }
                return;
            }
            catch (Exception ex)
            {
                // An exception also yields ErrorNetwork and keeps any entries added before it.
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR,
                                            "ProjectorClient.Send Exception", ex);
                return ;
            }
            finally
            {
                // Releases the claim. The early returns before the try never took the claim, so
                // they do not pass through here.
                WorkStatus = ClientWorkStatus.Usually;
            }
        }
        /// <summary>プロジェクタコマンド送信(ESC/VP.net用)</summary>
        /// <param name="protocol">プロジェクタプロトコル</param>
        /// <param name="eventList">プロジェクタ設定事象リスト</param>
        /// <param name="resultCommand">プロジェクタの結果事象</param>
        public void Send(ProjectorProtocol protocol, List<string> eventList, ref ProjectorClientEvent resultCommand)
        {
            // Sends raw ESC/VP.net command strings as given. The protocol argument is only copied
            // into the result entries; the transport is always ESCVPnet.
            string FUNC_NAME = string.Format("ProjectorClient.Send[{0}]", IpAddress.ToString());

            resultCommand.EventResultList.Clear();

            if (0 >= eventList.Count)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorArgument;
                return;
            }
            // Connects before claiming WorkStatus, so the connect runs without holding the socket
            // claim. A connection failure returns with the mapped error.
            if (!ConnectESCVPnet(FUNC_NAME, ref resultCommand))
            {
                return;
            }

            bool loopSw = false;
            int count = 0;
            // Uses the same bounded wait as the kind-based overload: about 60 ms over six sleeps,
            // then ErrorTimeout.
            while (!TryBeginWork(ClientWorkStatus.Sending))
            {
                if (5 >= count)
                {
                    Thread.Sleep(10);
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - Send Wait({0}).", count);
                }
                else
                {
                    loopSw = true;
                    break;
                }
                count += 1;
            }

            if (loopSw)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorTimeout;
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - Send Wait(out).");
                return;
            }

            try
            {
                WorkStatus = ClientWorkStatus.Sending;

                // 送信に問題があった場合はそれ以上は実施しない
                bool failed = false;

                foreach (string volume in eventList)
                {
                    if (failed)
                    {
                        // Entries here carry the request string in RequestCommand and the reply in
                        // Result. Skipped and failed commands get an empty Result.
                        resultCommand.EventResultList.Add(new ProjectorClientEventData(protocol, volume, ""));
                        continue;
                    }

                    ESCVPnetCommandControlEvent resultCommandEvent = new ESCVPnetCommandControlEvent();
                    string pCommand = volume;
                    string response = string.Empty;

                    // ESCVPnetプロトコルで受信
                    if (ESCVPnetClient.ErrorCodeESCVPnet.Success != ESCVPnet.SendESCVPnetCommand(pCommand, ref response))
                    {
                        resultCommand.EventResultList.Add(new ProjectorClientEventData(protocol, volume, ""));
                        failed = true;
                        continue;
                    }

                    // ":"までで分割
                    loopSw = false;
                    while (loopSw == false)
                    {
                        string command = "";
                        bool found = false;
                        {
                            string sToken = "\r:";
                            int cPos = response.IndexOf(sToken);
                            if (0 <= cPos)
                            {
                                found = true;
                                command = response.Substring(0, cPos + sToken.Length);
                                response = response.Substring(command.Length);
                            }
                        }
                        if (!found)
                        {
                            string sToken = ":";
                            int cPos = response.IndexOf(sToken);
                            if (0 <= cPos)
                            {
                                found = true;
                                command = response.Substring(0, cPos + sToken.Length);
                                response = response.Substring(command.Length);
                            }
                        }

                        if (found)
                        {
                            // コマンド解析
                            ESCVPnetCommandControlEvent.ParseCommand(command, ref resultCommandEvent);
                            // Every colon-terminated piece of the reply adds an entry for the same
                            // request, whether or not ParseCommand accepted it. One command can
                            // therefore yield several entries, or none when the reply has no
                            // colon.
                            resultCommand.EventResultList.Add(new ProjectorClientEventData(protocol, volume, resultCommandEvent.CommandParam));
                        }
                        else
                        {
                            command = response;
                            response = "";
                            loopSw = true;
                        }
                        if (loopSw || (response.Length <= 0))
                        {
                            loopSw = true;
                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }

                // Status is Success only when no exchange failed; otherwise the whole batch
                // reports ErrorNetwork.
                if (failed)
                {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - Send Error.");
                    resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                }
                else
                {
                    resultCommand.Status = ProjectorClientBase.ErrorCode.Success;
                }
                return;
            }
            catch (Exception ex)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR,
                                            "ProjectorClient.Send Exception", ex);
                return;
            }
            finally
            {
                WorkStatus = ClientWorkStatus.Usually;
            }
        }
        /// <summary>プロジェクタコマンド送信(PJLink用)</summary>
        /// <param name="eventList">プロジェクタ設定事象リスト</param>
        /// <param name="resultCommand">プロジェクタの結果事象</param>
        public void Send(List<PJLinkCommandControlEvent> eventList, ref ProjectorClientEvent resultCommand)
        {
            // Runs a whole PJLink batch under one Sending claim: connect, send each event, then
            // disconnect.
            string FUNC_NAME = string.Format("ProjectorClient.Send[{0}]", IpAddress.ToString());

            resultCommand.EventResultList.Clear();

            if (0 >= eventList.Count)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorArgument;
                return;
            }

            bool loopSw = false;
            int count = 0;
            // Uses the same bounded wait of about 60 ms as the ESC/VP.net overloads.
            while (!TryBeginWork(ClientWorkStatus.Sending))
            {
                if (5 >= count)
                {
                    System.Threading.Thread.Sleep(10);
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                    " - Send Wait({0}).", count);
                }
                else
                {
                    loopSw = true;
                    break;
                }
                count += 1;
            }

            if (loopSw)
            {
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorTimeout;
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - Send Wait(out).");
                return;
            }

            try
            {
                WorkStatus = ClientWorkStatus.Sending;

                // 接続してから電源投入要求とか接続する
                CancellationTokenSource cts = new CancellationTokenSource();

                // The token source has no timeout and is not cancelled here, so how long Connect
                // waits is left to the PJLink client.
                var ret = PJLink.Connect(cts.Token);
                // Connection failures map to protocol, auth or generic network errors, and no
                // disconnect follows them; only Success sends anything. The default label placed
                // before the Success case does not change which case matches.
                switch (ret)
                {
                    case PJLinkClient.ErrorCodePJLink.PJLinkError:
                        {
                            resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetworkProtcol;
                        }
                        break;

                    case PJLinkClient.ErrorCodePJLink.PJLinkErrorAuth:
                        {
                            resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetworkAuth;
                        }
                        break;

                    default:
                        resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                        break;

                    case PJLinkClient.ErrorCodePJLink.Success:
                        {
                            foreach (PJLinkCommandControlEvent volume in eventList)
                            {
                                PJLinkParceRequestCommand resultCommand2 = new PJLinkParceRequestCommand();
                                // Each successful send sets Success and appends an entry holding
                                // the request's class, kind and parameter plus the reply's Param.
                                PJLinkCommand.PJLINK_COMMAND_ID kind = volume.Kind;
                                // INPUT requests are turned into a full input-switch command
                                // string built from class and parameter, then sent through the
                                // string overload.
                                if (kind == PJLinkCommand.PJLINK_COMMAND_ID.INPUT)
                                {
                                    // 入力切替要求「SIJ」はパラメータを見て、正規のコマンドに変換する
                                    string str_kind = PJLinkCommand.MakeInputSourceCommand(volume.PJLinkClass, volume.Param);
                                    ret = PJLink.SendPJLinkCommand(str_kind, ref resultCommand2);
                                }
                                else
                                {
                                    // Other kinds are sent by ID with the final flag set to false.
                                    ret = PJLink.SendPJLinkCommand(kind, ref resultCommand2, false);
                                }

                                // The first failure sets ErrorNetwork and leaves the loop. Entries
                                // for earlier commands remain, later commands are neither sent nor
                                // listed, and the disconnect below still runs.
                                if (ret != PJLinkClient.ErrorCodePJLink.Success)
                                {
                                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    " - Send Error.");
                                    resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                                    break;
                                }
                                else
                                {
                                    resultCommand.Status = ProjectorClientBase.ErrorCode.Success;
                                    resultCommand.EventResultList.Add(new ProjectorClientEventData(
                                                                                                volume.PJLinkClass,
                                                                                                volume.Kind,
                                                                                                volume.Param,
                                                                                                resultCommand2.Param));
                                }

                                // Leaves a 10 ms gap between commands.
                                System.Threading.Thread.Sleep(10);
                            }
                            // 切断
                            PJLink.Disconnect();

                        }
                        break;
                }
            }
            catch (Exception)
            {
                // An exception anywhere in the batch sets ErrorNetwork and keeps the entries
                // already added.
                resultCommand.Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
                return;
            }
            finally
            {
                WorkStatus = ClientWorkStatus.Usually;
            }

        }
        #endregion
    }
}
