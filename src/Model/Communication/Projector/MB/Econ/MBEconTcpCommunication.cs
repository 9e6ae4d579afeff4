/*
 * Runs one side of an EasyConnect TCP exchange with a projector, with the role chosen by
 * bServerFlg on the shared MBCommunicateEasyConnectTCP object. In the listening role it binds a
 * TcpListener, falling back to a scan of ports 56181–65535 when the configured port is taken. It
 * then accepts connections and, for each peer whose IP has an entry in the EasyConnect info map,
 * stores a new MBCommunicateEasyConnectTCP holding the accepted client and calls Run(false) on it.
 * In the per-connection role it polls the stream in 100 ms reads and collects bytes into a buffer
 * that the shared command analyser parses. It walks a state machine through idle, picture connect,
 * server-control wait, picture send and sending, and disconnect, and each state has its own
 * deadline. When the loop ends it destroys the picture-control object, closes the connection and
 * reports the reply phase to MBControl; Stop sets a volatile exit flag and cancels a token that
 * both the accept wait and the read wait observe.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Pcon;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    using Common = GaldaLix.Common;

    /// <summary>
    /// The constructor only stores the shared connection object, so all socket work happens inside
    /// Start, which runs the chosen loop to completion before returning.
    /// </summary>
    internal class MBEconTcpCommunication : Model.Common.BaseThreadObject
    {
        /// <summary>
        /// Values of nProcessStatus in EasyConnetCommunicateThreadRun; the loop treats any value
        /// outside this set as abnormal and ends.
        /// </summary>
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_IDOL = 0;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_CONNECT = 1;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_SERVERCTRL_WAIT = 2;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SEND = 3;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SENDING = 4;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT_SEND = 10;
        public const int EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT = 11;

        /// <summary>
        /// Read at the head of both loops; volatile so that a write made by Stop on another thread
        /// is seen by the running loop.
        /// </summary>
        private volatile bool IsThreadExit;
        /// <summary>
        /// Its token is passed to the accept wait and to every read wait, so cancelling it wakes a
        /// blocked loop instead of waiting for data or a connection.
        /// </summary>
        private CancellationTokenSource CancelToken;
        /// <summary>
        /// Shared state for both roles: bServerFlg picks the role, and the object also carries the
        /// listener, the accepted client, the projector and local IPs, and the command analyser
        /// used by RecvAnalysis.
        /// </summary>
        private MBCommunicateEasyConnectTCP mbCommuEconTCP;

        public MBEconTcpCommunication(MBCommunicateEasyConnectTCP mbCommuEconTCP)
        {
            // Init creates the token source first, so Stop can be called safely at any time after
            // construction.
            Init();

            this.mbCommuEconTCP = mbCommuEconTCP;
        }

        ~MBEconTcpCommunication()
        {
            // Marks the loops to exit before the token source is disposed, so a loop that is still
            // running stops at its next check.
            IsThreadExit = true;
            lock (CancelToken)
            {
                if (CancelToken != null)
                {
                    CancelToken.Dispose();
                    CancelToken = null;
                }
            }
        }

        private void Init()
        {
            IsThreadExit = false;
            CancelToken = new CancellationTokenSource();
        }

        public override void Start()
        {
            // The return codes of both loops are discarded here; failures show only in the debug
            // log.
            if (mbCommuEconTCP.bServerFlg)
            {
                EasyConnetTCPAcceptThreadRun();
            }
            else
            {
                EasyConnetCommunicateThreadRun();
            }
        }

        public override void Stop()
        {
            // The flag alone would only be seen once a wait returns; Cancel interrupts the pending
            // accept or read wait at once, which surfaces as OperationCanceledException or a -1
            // read result.
            IsThreadExit = true;
            if (CancelToken != null)
            {
                CancelToken.Cancel();
            }
        }

        /// <summary>
        /// Returns 0 when the listener started, 1 when the port is already in use (the caller then
        /// tries other ports), and -1 for other socket errors, which are logged.
        /// </summary>
        private int EasyConnectTCPBind(ref TcpListener tcpListener, int nPort)
        {
            int nRet = 0;

            try
            {
                tcpListener = new TcpListener(new IPEndPoint(IPAddress.Any, nPort));
                // Listens on all local addresses with a backlog of 5 pending connections.
                tcpListener.Start(5);
                nRet = 0;
            }
            catch (SocketException e)
            {
                if (SocketError.AddressAlreadyInUse == e.SocketErrorCode)
                {	//既に使用中のポートが指定された場合．
                    nRet = 1;
                }
                else
                {
                    nRet = -1;
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Error({0}).", e.ToString()), "EasyConnectTCPBind");
                }
            }
            catch (Exception e)
            {
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Error({0}).", e.ToString()), "EasyConnectTCPBind");
            }

            return nRet;
        }

        /// <summary>
        /// Listening loop. It returns 0 after cancellation or the exit flag, -3 when the configured
        /// port fails with a non-port-in-use error, -5 when a scanned port fails the same way or
        /// setup throws, and -4 when an accepted connection throws. In every case the listener is
        /// stopped and cleared before returning.
        /// </summary>
        protected int EasyConnetTCPAcceptThreadRun()
        {
            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "EasyConnetTCPAcceptThreadRun");

            int nRet = 0;
            try
            {
                int nErrCode;
                int nPortCnt;
                uint ulPrjIP;
                MBEasyconnectCommunicateInfo comuInfo = new MBEasyconnectCommunicateInfo();

                // The listener is passed by ref so the shared object keeps it and the cleanup
                // after the loop can stop it.
                nErrCode = EasyConnectTCPBind(ref mbCommuEconTCP.tcpListener, MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nEasyConnectTCPPort);
                if (nErrCode == 1) //Error!!
                {
                    // Example: if the configured port is taken, 56181 is tried, then 56182 and so
                    // on. The first port that returns 0 is written back to m_nEasyConnectTCPPort,
                    // so the log line below and later reads of the setting show the port in use. A
                    // non-port-in-use error ends the method with -5.
                    for (nPortCnt = 56181; nPortCnt <= 65535; nPortCnt++)
                    {
                        nErrCode = EasyConnectTCPBind(ref mbCommuEconTCP.tcpListener, nPortCnt);
                        if (nErrCode != 1) //Success!!
                        {
                            if (nErrCode < 0) //Error!!
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Bind Error!!({0})", nErrCode), "EasyConnetTCPAcceptThreadRun");
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.(-5).", "EasyConnetTCPAcceptThreadRun");
                                return -5;
                            }
                            MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nEasyConnectTCPPort = nPortCnt;
                            break;
                        }
                    }
                }
                else if (nErrCode < 0) //Error!!
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Bind Error!!({0})", nErrCode), "EasyConnetTCPAcceptThreadRun");
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.(-3).", "EasyConnetTCPAcceptThreadRun");
                    return -3;
                }
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Bind UsePort:{0}", MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nEasyConnectTCPPort), "EasyConnetTCPAcceptThreadRun");
                while (!IsThreadExit)
                {
                    TcpClient aceeptTcpClient = null;
                    try
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Client Accept Wait...", "EasyConnetTCPAcceptThreadRun");

                        // The accept is waited with the token, so Stop ends the wait with
                        // OperationCanceledException, which leaves the loop with nRet still 0.
                        Task<TcpClient> taskAccept = mbCommuEconTCP.tcpListener.AcceptTcpClientAsync();
                        taskAccept.Wait(CancelToken.Token);
                        aceeptTcpClient = taskAccept.Result;

                        IPEndPoint remoteEP = (IPEndPoint)aceeptTcpClient.Client.RemoteEndPoint;
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Accept:{0}", remoteEP.Address.ToString()), "EasyConnetTCPAcceptThreadRun");

                        // The peer address becomes the uint key used by
                        // GetMBEasyConnectInfoMapOneData and SetMBEasyConnectInfoMapOneData.
                        ulPrjIP = Tools.IPAddressToUInt32(remoteEP.Address, 0);

                        comuInfo = new MBEasyconnectCommunicateInfo();
                        nErrCode = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.GetMBEasyConnectInfoMapOneData(ulPrjIP, ref comuInfo);
                        // A peer with no map entry is not served: after a 100 ms pause its
                        // connection is closed and the loop goes back to accepting.
                        if (nErrCode < 0)
                        {
                            Thread.Sleep(100);
                            aceeptTcpClient.Close();
                            continue;
                        }
                        if (comuInfo.stInfo.easyConnectTCP != null)
                        {
                            comuInfo.stInfo.easyConnectTCP = null;
                        }
                        // The new object is given exactly the two fields that
                        // EasyConnetCommunicateThreadRun reads from it, the accepted tcpClient and
                        // m_ulPrjIP, and only the EASYCONNECT part of the map entry is updated.
                        comuInfo.stInfo.easyConnectTCP = new MBCommunicateEasyConnectTCP();
                        comuInfo.stInfo.easyConnectTCP.tcpClient = aceeptTcpClient;
                        comuInfo.stInfo.easyConnectTCP.m_ulPrjIP = ulPrjIP;
                        nErrCode = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SetMBEasyConnectInfoMapOneData(ulPrjIP, ref comuInfo, MBCommunicateControl.SETMBEASYCONNECTINFOMAPONEDATA_MASK_EASYCONNECT);
                        if (nErrCode < 0)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                        nErrCode = comuInfo.stInfo.easyConnectTCP.Run(false);
                        if (nErrCode < 0)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Cancel!!", "EasyConnetTCPAcceptThreadRun");
                        break;
                    }
                    catch (Exception e)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Error!!{0}", e.ToString()), "EasyConnetTCPAcceptThreadRun");
                        nRet = -4;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Error!!{0}", e.ToString()), "EasyConnetTCPAcceptThreadRun");
                nRet = -5;
            }

            // Runs for both normal and error exits, so the port is released whichever way the loop
            // ended.
            if (mbCommuEconTCP.tcpListener != null)
            {
                try
                {
                    mbCommuEconTCP.tcpListener.Stop();
                    mbCommuEconTCP.tcpListener = null;
                }
                catch (Exception e)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Listener Close Error!!{0}", e.ToString()), "EasyConnetTCPAcceptThreadRun");
                }
            }

            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("End.({0}).", nRet), "EasyConnetTCPAcceptThreadRun");
            return nRet;
        }

        /// <summary>
        /// Per-connection loop. Each pass checks the current state's deadline, reads for up to 100
        /// ms, runs the action for the current state, then parses any buffered bytes and possibly
        /// changes state. A state set during parsing therefore acts on the next pass. The method
        /// always returns 0; its outcome is reported through MBControl.
        /// </summary>
        protected int EasyConnetCommunicateThreadRun()
        {
            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Start({0}).", mbCommuEconTCP.tcpClient.Client.LocalEndPoint.ToString()), "EasyConnetCommunicateThreadRun");
            try
            {
                int nRet;
                MBDataInfo stMBDataInfo = new MBDataInfo();
                // Each read delivers at most 1025 bytes into this buffer, and the data is copied
                // into szDataBuff before the next read is issued.
                byte[] buff = new byte[1025];
                // szDataBuff holds bytes not yet parsed and ulDataBuffSize their count; szRecvData
                // and ulTotalRecvSize are a short-lived copy used while that buffer is grown or
                // trimmed.
                byte[] szRecvData = null;
                uint ulTotalRecvSize = 0;
                byte[] szDataBuff = null;
                uint ulDataBuffSize = 0;
                ulong nOKDataSize;
                int nNextDataBuffsize = 0;
                int nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_IDOL;
                bool bAbnormal = false;

                MBEasyconnectCommunicateInfo comuInfo = new MBEasyconnectCommunicateInfo();
                int nUniqueID = 0;

                bool bPictureSendEndFlg = false;
                DateTime dtTimeout;
                int nRecvRet;
                uint ulDataParam;
                MBDataInfo retMBReceiceDataInfo = new MBDataInfo();

                NetworkStream ns = mbCommuEconTCP.tcpClient.GetStream();
                Task<int> retTaskReadAsync = null;

                ulTotalRecvSize = 0;
                ulDataBuffSize = 0;
                ulDataParam = 0;

                // Setup failures do not return at once. They set bAbnormal, which makes the first
                // pass of the loop break, so the connection is still closed and the reply phase is
                // still reported below.
                nRet = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.GetMBEasyConnectInfoMapOneData(mbCommuEconTCP.m_ulPrjIP, ref comuInfo);
                if (nRet < 0)
                {
                    bAbnormal = true;
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Abnormal!!(Data Nothing).", "EasyConnetCommunicateThreadRun");
                }
                // Only MBStart and MBEnd are valid; this flag decides both the path through the
                // state machine and which reply phase is reported at the end.
                nUniqueID = comuInfo.stInfo.uniqueID;
                if ((comuInfo.stInfo.nMBStartProcessFlg != MBStartProcessFlg.MBStart) && (comuInfo.stInfo.nMBStartProcessFlg != MBStartProcessFlg.MBEnd))
                {
                    bAbnormal = true;
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Abnormal!!(Flg Error!!).", "EasyConnetCommunicateThreadRun");
                }

                stMBDataInfo.stInfo.uniqueID = nUniqueID;
                if (comuInfo.stInfo.nMBStartProcessFlg == MBStartProcessFlg.MBStart)
                {
                    stMBDataInfo.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartImageWaitReply;
                }
                else
                {
                    stMBDataInfo.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBEndWaitReply;
                }
                // Records that this unique ID is waiting for a reply before any traffic is
                // processed.
                nRet = MonitorEngine.Engine.Communication.MBMgr.MBControl.TimeoutChkSetMBDataInfoMap(ref stMBDataInfo);
                if (nRet < 0)
                {
                    bAbnormal = true;
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("TimeoutChk Error!!({0})", nRet), "EasyConnetCommunicateThreadRun");
                }
                // The idle state's deadline comes from the map entry. Later states replace it with
                // deadlines counted from the pass in which they were entered.
                dtTimeout = comuInfo.stInfo.stTimeOut;

                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Recv Wait...", "EasyConnetCommunicateThreadRun");
                ulDataBuffSize = 0;
                ulTotalRecvSize = 0;
                while (!IsThreadExit)
                {
                    if (bAbnormal)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "AbnormalFlg On!!", "EasyConnetCommunicateThreadRun");
                        break;
                    }

                    // Taken once per pass, before the read, so deadlines set later in the same
                    // pass start from this moment and not from when the state actually changed.
                    DateTime dtNow = DateTime.Now;
                    // Deadline checks per state: idle uses the map timeout, server-control wait
                    // uses the 60 s set when connected, sending and disconnect use their own. The
                    // picture-connect and send states are left after one pass, so they are not
                    // checked. Reaching a deadline ends the loop as a normal exit.
                    if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_IDOL)
                    {
                        if (MonitorEngine.Engine.Communication.MBMgr.MBControl.CmpSystemTime(dtNow, dtTimeout) >= 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Time Out!!(1)", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                    }
                    else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_CONNECT)
                    {
                        //何もしない．
                    }
                    else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_SERVERCTRL_WAIT)
                    {
                        if (MonitorEngine.Engine.Communication.MBMgr.MBControl.CmpSystemTime(dtNow, dtTimeout) >= 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Time Out!!(2)", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                    }
                    else if ((nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SEND) ||
                        (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT_SEND))
                    {
                        //何もしない．
                    }
                    else if ((nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SENDING) ||
                        (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT))
                    {
                        if (MonitorEngine.Engine.Communication.MBMgr.MBControl.CmpSystemTime(dtNow, dtTimeout) >= 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Time Out!!(3)", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                    }
                    else
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Abnormal!!", "EasyConnetCommunicateThreadRun");
                        break;
                    }

                    int nNowRecvSize = 0;
                    // Returns 0 with data, 1 on a 100 ms timeout with the read left pending for
                    // the next pass, and -1 on cancellation or a stream error.
                    nRet = NetworkStreamReadData(ns, ref retTaskReadAsync, 100, CancelToken, ref buff, out nNowRecvSize);
                    if (nRet == 0)
                    {
                        // A completed read of zero bytes means the peer closed its side, so the
                        // loop ends.
                        if (nNowRecvSize <= 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Recv Data Nothing!!", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        // Appending works in two steps. Unparsed bytes move into szRecvData, then
                        // a new szDataBuff of old plus new length is made. Example: with 10 bytes
                        // left over and 5 received, szRecvData takes the 10, szDataBuff is sized
                        // 15, the 10 are copied back, the 5 are appended at offset 10, and
                        // ulDataBuffSize ends at 15.
                        if (szDataBuff != null)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Recv!!(Size={0})", buff.Count()), "EasyConnetCommunicateThreadRun");
                            szRecvData = new byte[ulDataBuffSize];
                            if (szRecvData == null)
                            {
                                break;
                            }
                            Common.Tools.BlockCopy(szDataBuff, 0, szRecvData, 0, (int)ulDataBuffSize);
                            ulTotalRecvSize = ulDataBuffSize;
                            szDataBuff = null;
                            ulDataBuffSize = 0;
                        }
                        if ((ulDataBuffSize + (uint)nNowRecvSize) == 0)
                        {
                            if (szDataBuff != null)
                            {
                                szDataBuff = null;
                                ulDataBuffSize = 0;
                            }
                            if (szRecvData != null)
                            {
                                szRecvData = null;
                                ulTotalRecvSize = 0;
                            }
                            continue;
                        }
                        szDataBuff = new byte[ulDataBuffSize + ulTotalRecvSize + (uint)nNowRecvSize];
                        if (szDataBuff == null)
                        {
                            break;
                        }
                        if (szRecvData != null)
                        {
                            //szRecvDataをセットし，ulDataBuffSizeサイズ分の内容を書き込んだ領域(szDataBuff)を確保する．
                            Common.Tools.BlockCopy(szRecvData, 0, szDataBuff, 0, (int)ulTotalRecvSize);
                            ulDataBuffSize = ulTotalRecvSize;
                        }
                        //szDataBuff末尾にbuff(サイズnRecvSize)を追加した領域を作成し，buffの内容をszDataBuffの後に追記する．
                        Common.Tools.BlockCopy(buff, 0, szDataBuff, (int)ulTotalRecvSize, nNowRecvSize);
                        ulDataBuffSize += (uint)nNowRecvSize;
                        if (szRecvData != null)
                        {
                            szRecvData = null;
                            ulTotalRecvSize = 0;
                        }
                    }
                    else if (nRet < 0)
                    {
                        if (mbCommuEconTCP.tcpClient == null)
                        {
                            break;
                        }
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("recv Err!!({0})", nRet), "EasyConnetCommunicateThreadRun");
                        break;
                    }
                    else
                    {
                        //何もしない．
                    }

                    // Picture-connect action, run on the pass after Connected was parsed. Any
                    // previous picture-control object is cleared from the map first, then the new
                    // one is stored before Run(true, …) so the map-based cleanup after the loop
                    // can reach it even if Run fails.
                    if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_CONNECT)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("ProcessStatus : PICTURE_CONNECT."), "EasyConnetCommunicateThreadRun");
                        if (comuInfo.stInfo.pictureCtrlTCP != null)
                        {
                            comuInfo.stInfo.pictureCtrlTCP = null;
                            nRet = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SetMBEasyConnectInfoMapOneData(mbCommuEconTCP.m_ulPrjIP, ref comuInfo, MBCommunicateControl.SETMBEASYCONNECTINFOMAPONEDATA_MASK_PICTURECTRL);
                        }
                        comuInfo.stInfo.pictureCtrlTCP = new MBCommunicatePictureCtrlTCP();
                        if (comuInfo.stInfo.pictureCtrlTCP == null)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Alloc Error!!", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        nRet = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SetMBEasyConnectInfoMapOneData(mbCommuEconTCP.m_ulPrjIP, ref comuInfo, MBCommunicateControl.SETMBEASYCONNECTINFOMAPONEDATA_MASK_PICTURECTRL);
                        nRet = comuInfo.stInfo.pictureCtrlTCP.Run(true, nUniqueID, mbCommuEconTCP.m_ulPrjIP, mbCommuEconTCP.m_ulMyIP, MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nPictureControlPort);
                        if (nRet < 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("pictureCtrlTCP Run Error!!({0})", nRet), "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        // No deadline is reset here, so the 60 s deadline set on Connected now
                        // covers the wait for the server-control command.
                        nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_SERVERCTRL_WAIT;
                    }
                    else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_SERVERCTRL_WAIT)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : SERVERCTRL_WAIT.", "EasyConnetCommunicateThreadRun");
                        //処理なし．
                    }
                    else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SEND)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : PICTURE_SEND.", "EasyConnetCommunicateThreadRun");
                        if (comuInfo.stInfo.pictureCtrlTCP == null)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "pictureCtrlTCP Nothing.", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        nRet = comuInfo.stInfo.pictureCtrlTCP.Run(false, nUniqueID, mbCommuEconTCP.m_ulPrjIP, mbCommuEconTCP.m_ulMyIP, MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nPictureControlPort);
                        if (nRet < 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("pictureCtrlTCP Run Error!!({0})", nRet), "EasyConnetCommunicateThreadRun");
                            break;
                        }

                        //TimeOutは十分に長くとっておく．実際には過負荷状態により正常応答を中断するため．
                        TimeSpan addTime = new TimeSpan(0, 0, 0, 120);
                        dtTimeout = dtNow;
                        dtTimeout += addTime;
                        // No received command moves the loop out of sending. It ends on that
                        // deadline, a disconclient command, a read failure, a closed stream or
                        // Stop.
                        nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SENDING;
                    }
                    else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT_SEND)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : DISCONNECT_SEND", "EasyConnetCommunicateThreadRun");
                        nRet = SendDisConnectRequest(ns);
                        if (nRet < 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Send DisConnect Request Error!!({0})", nRet), "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        TimeSpan addTime = new TimeSpan(0, 0, 0, 12);
                        dtTimeout = dtNow;
                        dtTimeout += addTime;
                        nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT;
                    }

                    // Parsing runs on every pass while bytes are buffered, including passes where
                    // the read timed out, so a partial command is retried as more data arrives.
                    if (szDataBuff != null)
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Analysis...", "EasyConnetCommunicateThreadRun");
                        nOKDataSize = 0;
                        ulDataParam = 0;
                        // A negative result keeps all buffered bytes and skips the state
                        // transitions for this pass; the next read appends to them.
                        nRecvRet = RecvAnalysis(ref szDataBuff, (int)ulDataBuffSize, ref nOKDataSize, ulDataParam);
                        if (nRecvRet < 0)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Data Shortage.", "EasyConnetCommunicateThreadRun");
                            continue;
                        }
                        szRecvData = new byte[ulDataBuffSize];
                        if (szRecvData == null)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Alloc Error!!", "EasyConnetCommunicateThreadRun");
                            break;
                        }
                        Common.Tools.BlockCopy(szDataBuff, 0, szRecvData, 0, (int)ulDataBuffSize);
                        ulTotalRecvSize = ulDataBuffSize;
                        szDataBuff = null;
                        ulDataBuffSize = 0;
                        // Bytes beyond the parsed command are kept for the next pass. Example: 30
                        // buffered and 20 consumed leaves a new 10-byte szDataBuff holding bytes
                        // 20–29; when all 30 are consumed szDataBuff stays null.
                        nNextDataBuffsize = (int)ulTotalRecvSize - (int)nOKDataSize;
                        if (nNextDataBuffsize > 0)
                        {
                            szDataBuff = new byte[nNextDataBuffsize];
                            if (szDataBuff == null)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Alloc Error!!", "EasyConnetCommunicateThreadRun");
                                break;
                            }
                            Common.Tools.BlockCopy(szRecvData, (int)nOKDataSize, szDataBuff, 0, nNextDataBuffsize);
                            ulDataBuffSize = (uint)nNextDataBuffsize;
                            szRecvData = null;
                            ulTotalRecvSize = 0;
                        }

                        if (szRecvData != null)
                        {
                            szRecvData = null;
                            ulTotalRecvSize = 0;
                        }

                        // A disconclient command ends the loop in every state.
                        if (nRecvRet == (int)EconCommandID.Disconclient)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "RecvCmd Error!!(e_cmd_disconclient)", "EasyConnetCommunicateThreadRun");
                            break;
                        }

                        if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_IDOL)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : STATUS_IDOL", "EasyConnetCommunicateThreadRun");
                            // Connected is the only command that leaves idle. With MBStart it
                            // opens the picture path with a 60 s deadline; with MBEnd it goes
                            // straight to sending the disconnect request.
                            if (nRecvRet == (int)EconCommandID.Connected)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "RecvCmd : e_cmd_connected", "EasyConnetCommunicateThreadRun");
                                if (comuInfo.stInfo.nMBStartProcessFlg == MBStartProcessFlg.MBStart)
                                {
                                    TimeSpan addTime = new TimeSpan(0, 0, 0, 60);
                                    dtTimeout = dtNow;
                                    dtTimeout += addTime;
                                    nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_CONNECT;
                                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "NextProcessStatus : PICTURE_CONNECT", "EasyConnetCommunicateThreadRun");
                                }
                                else
                                {
                                    nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT_SEND;
                                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "NextProcessStatus : DISCONNECT_SEND", "EasyConnetCommunicateThreadRun");
                                }
                            }
                            else if (nRecvRet == (int)EconCommandID.Clienterror)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "RecvCmd Error!!(e_cmd_clienterror)", "EasyConnetCommunicateThreadRun");
                                break;
                            }
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_CONNECT)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : PICTURE_CONNECT", "EasyConnetCommunicateThreadRun");
                            if (nRecvRet == (int)EconCommandID.Clienterror)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "RecvCmd Error!!(e_cmd_clienterror)", "EasyConnetCommunicateThreadRun");
                                break;
                            }
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_SERVERCTRL_WAIT)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : SERVERCTRL_WAIT", "EasyConnetCommunicateThreadRun");
                            if (nRecvRet == (int)EconCommandID.Servercontrol)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "RecvCmd : e_cmd_servercontrol", "EasyConnetCommunicateThreadRun");
                                if (ulDataParam == 0)
                                {
                                    nProcessStatus = EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SEND;
                                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "NextProcessStatus : PICTURE_SEND", "EasyConnetCommunicateThreadRun");
                                }
                            }
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SEND)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : PICTURE_SEND", "EasyConnetCommunicateThreadRun");
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_PICTURE_SENDING)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : PICTURE_SENDING", "EasyConnetCommunicateThreadRun");
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT_SEND)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : DISCONNECT_SEND", "EasyConnetCommunicateThreadRun");
                        }
                        else if (nProcessStatus == EASYCONNECT_COMMUNICATE_PROCESS_STATUS_DISCONNECT)
                        {
                            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "ProcessStatus : DISCONNECT", "EasyConnetCommunicateThreadRun");
                            // Finishrestart, the peer's answer to the restart request, is the
                            // normal end of the MBEnd path.
                            if (nRecvRet == (int)EconCommandID.Finishrestart)
                            {
                                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "RecvCmd : e_cmd_finishrestart", "EasyConnetCommunicateThreadRun");
                                break;
                            }
                        }
                    }
                }
                // While the application is shutting down, the picture-control teardown here and
                // the phase report below are both skipped, but the stream and client are still
                // closed.
                if (MonitorEngine.Engine.m_bAppEndFlg)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "AppEndFlg On!!", "EasyConnetCommunicateThreadRun");
                    //何もしない．
                }
                else
                {
                    //TCPClientが開放されても，pictureCtrlTCPに残った情報にアクセスしないように対応する．
                    MBEasyconnectCommunicateInfo retComuInfo = new MBEasyconnectCommunicateInfo();
                    // The entry is read again because the stored pictureCtrlTCP may differ from
                    // the one in the local copy, which was taken before the loop.
                    nRet = MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.GetMBEasyConnectInfoMapOneData(mbCommuEconTCP.m_ulPrjIP, ref retComuInfo);
                    if ((nRet == 0) && (retComuInfo.stInfo.pictureCtrlTCP != null))
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "PictureCtrlTCPDestroy...", "EasyConnetCommunicateThreadRun");
                        retComuInfo.stInfo.pictureCtrlTCP.PictureCtrlTCPDestroy();
                    }
                }

                if (ns != null)
                {
                    ns.Close();
                    ns = null;
                }
                // Clearing the shared tcpClient is what NetworkStreamReadData checks before it
                // logs an error, so a read that fails after the close is not logged.
                if (mbCommuEconTCP.tcpClient != null)
                {
                    mbCommuEconTCP.tcpClient.Close();
                    mbCommuEconTCP.tcpClient = null;
                }

                if (MonitorEngine.Engine.m_bAppEndFlg)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "AppEndFlg On!!", "EasyConnetCommunicateThreadRun");
                }
                else
                {
                    // The reply phase is reported however the loop ended (timeout, error,
                    // disconclient or finishrestart). The choice between the start-image reply and
                    // the end-command reply follows the flag read at setup.
                    MBDataInfo mbDataInfo = new MBDataInfo();
                    mbDataInfo.stInfo.uniqueID = nUniqueID;
                    if (comuInfo.stInfo.nMBStartProcessFlg == MBStartProcessFlg.MBStart)
                    {
                        mbDataInfo.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartImageReply;
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "NextMBStatus : MBSTART_IMAGE_REPLY", "EasyConnetCommunicateThreadRun");
                    }
                    else
                    {
                        Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "NextMBStatus : MBEND_CMD_REPLY", "EasyConnetCommunicateThreadRun");
                        mbDataInfo.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBEndCmdReply;
                    }
                    MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                }
            }
            catch (Exception e)
            {
                // An exception skips the rest of the cleanup and the phase report; the method
                // still returns 0.
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Exception Error!!({0}).", e.ToString()), "EasyConnetCommunicateThreadRun");
            }

            Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End(0).", "EasyConnetCommunicateThreadRun");
            return 0;
        }


        /// <summary>
        /// At most one ReadAsync is outstanding: a read that times out stays in retTaskReadAsync
        /// and is waited on again by the next call instead of being issued a second time into the
        /// same buffer. It is cleared only when it completes. The CancelToken parameter hides the
        /// field of the same name.
        /// </summary>
        private int NetworkStreamReadData(NetworkStream netStream, ref Task<int> retTaskReadAsync, int nTimeout, CancellationTokenSource CancelToken, ref byte[] buff, out int nRecvSize)
        {
            int nRet = 0;
            nRecvSize = 0;

            try
            {
                if (retTaskReadAsync == null)
                {
                    retTaskReadAsync = netStream.ReadAsync(buff, 0, buff.Length);
                }

                // Wait returns false on timeout, giving 1, and throws OperationCanceledException
                // when the token is cancelled, giving -1.
                if (retTaskReadAsync.Wait(nTimeout, CancelToken.Token) == false)
                {
                    //タイムアウトだったら抜ける．
                    nRet = 1;
                }
                else
                {
                    nRecvSize = retTaskReadAsync.Result;
                    //完了したのでRead待機状態をFalse(待機してない状態)に戻す
                    nRet = 0;
                    retTaskReadAsync = null;
                }
            }
            catch (OperationCanceledException)
            {
                nRet = -1;
            }
            catch (Exception e)
            {
                nRet = -1;
                // Errors after the client has been closed and cleared are expected during
                // teardown, so they are returned without being logged.
                if (mbCommuEconTCP.tcpClient != null)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error({0})!!", e.ToString()), "NetworkStreamReadData");
                }
            }

            return nRet;
        }
 
        /// <summary>
        /// Returns the parsed command ID, with nOKDataSize set to the number of bytes it used, when
        /// the shared analyser reports OK. Every other analyser result or an exception gives -1,
        /// which the caller treats as not enough data yet.
        /// </summary>
        private int RecvAnalysis(ref byte[] buff, int nRecvBuffSize, ref ulong nOKDataSize, uint ulDataParam)
        {
            int nRet = 0;
            nOKDataSize = 0;

            try
            {
                switch (mbCommuEconTCP.m_cMBCommunicateEasyConnectCmd.AnalysisCmd(ref buff, (ulong)nRecvBuffSize, ref nOKDataSize))
                {
                    case EasyConnectCmdAnalysisRetID.EASYCONNECT_CMD_ANALYSIS_RET_OK:				//問題なし
                        if (mbCommuEconTCP.m_cMBCommunicateEasyConnectCmd.m_nCmdID == (int)EconCommandID.Connected)
                        {
                            //処理なし．
                        }
                        else if (mbCommuEconTCP.m_cMBCommunicateEasyConnectCmd.m_nCmdID == (int)EconCommandID.Servercontrol)
                        {
                            ulDataParam = mbCommuEconTCP.m_cMBCommunicateEasyConnectCmd.m_stEconCommandServerControl.parameter;
                        }
                        nRet = mbCommuEconTCP.m_cMBCommunicateEasyConnectCmd.m_nCmdID;
                        break;
                    case EasyConnectCmdAnalysisRetID.EASYCONNECT_CMD_ANALYSIS_RET_UNSUITABLE:		//不適合判定
                    case EasyConnectCmdAnalysisRetID.EASYCONNECT_CMD_ANALYSIS_RET_NOT_APPLICABLE:	//非該当
                    case EasyConnectCmdAnalysisRetID.EASYCONNECT_CMD_ANALYSIS_RET_INVALID:			//データ不正
                        nRet = -1;
                        break;
                    default:																		//その他
                        nRet = -1;
                        break;
                }
            }
            catch (Exception e)
            {
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error({0})!!", e.ToString()), "RecvAnalysis");
                nRet = -1;
            }

            return nRet;
        }

        /// <summary>
        /// Builds a restart request carrying this host's address, mask and gateway and writes it
        /// synchronously to the stream. Returns 0 when written, -1 when the command could not be
        /// built, -2 when it came out empty, and -3 on any exception.
        /// </summary>
        private int SendDisConnectRequest(NetworkStream ns)
        {
            int nRet;
            MBCommunicateEasyConnectCmd cmd = new MBCommunicateEasyConnectCmd();
            EasyConnectMakeCmdInfo makeCmdInfo = new EasyConnectMakeCmdInfo();
            byte[] szMakeCmd = null;
            ulong nMakeCmdSize = 0;
            IPAddress connectIPAdr = null;
            IPAddress connectIPAdrMask = null;
            IPAddress connectIPGateway = null;

            try
            {
                nRet = MonitorEngine.Engine.NetworkAdapter.GetNetworkInfo(ref connectIPAdr, ref connectIPAdrMask, ref connectIPGateway);
                if (nRet >= 0)
                {
                    // A result of 1 from GetNetworkInfo discards all three values, so the request
                    // is built from null addresses, which the log lines show as 0.
                    if (nRet == 1)
                    {
                        connectIPAdr = null;
                        connectIPAdrMask = null;
                        connectIPGateway = null;
                    }
                }

                if (connectIPAdr != null)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:{connectIPAdr.ToString()}", "SendDisConnectRequest");
                }
                else
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:0", "SendDisConnectRequest");
                }
                if (connectIPAdrMask != null)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:{connectIPAdrMask.ToString()}", "SendDisConnectRequest");
                }
                else
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:0", "SendDisConnectRequest");
                }
                if (connectIPGateway != null)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:{connectIPGateway.ToString()}", "SendDisConnectRequest");
                }
                else
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, $"UseIPAddr:0", "SendDisConnectRequest");
                }

                // The analyser object is created locally here, so building this request leaves the
                // shared m_cMBCommunicateEasyConnectCmd used for parsing untouched.
                cmd.Init(Common.Tools.IPAddressToUInt32(connectIPAdr, 0), Common.Tools.IPAddressToUInt32(connectIPAdrMask, 0), Common.Tools.IPAddressToUInt32(connectIPGateway, 0));
                makeCmdInfo.nCmdID = (int)EconCommandID.Reqrestart;
                nRet = cmd.MakeCmd(ref makeCmdInfo);
                if (nRet < 0)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("MakCmd Error!!({0})", nRet), "SendDisConnectRequest");
                    return -1;
                }
                szMakeCmd = cmd.m_szData;
                nMakeCmdSize = cmd.m_nDataSize;
                if (nMakeCmdSize <= 0)
                {
                    Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("MakCmd Error2!!({0})", nRet), "SendDisConnectRequest");
                    return -2;
                }
                // Only the first m_nDataSize bytes of m_szData are written.
                ns.Write(szMakeCmd, 0, (int)nMakeCmdSize);
            }
            catch (Exception e)
            {
                Common.Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error({0})!!", e.ToString()), "SendDisConnectRequest");
                return -3;
            }
            return 0;
        }
    }
}
