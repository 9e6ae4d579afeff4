/*
 * Receives Easy Connect UDP datagrams and applies capability replies to the MB data. Connect binds
 * a broadcast-enabled UdpClient to the configured port and hands it to the owning
 * MBCommunicateEasyConnectUDP so outgoing commands use the same port. It then polls ReceiveAsync
 * until Stop sets the exit flag or cancels the token. RecvAnalysis maps each sender address to an
 * item ID and parses the datagram. When data is incomplete, it joins the datagram with bytes
 * stored per sender and parses again. A parsed capability reply is combined with the local
 * adapter's address, mask and gateway and passed to the MB control as an MBDataInfo.
 */
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using static GaldaLix.Model.MonitorEngine;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    class MBEconUdpCommunicationEconUDP : BaseThreadObject
    {

        /// <summary>
        /// Set from Stop and the finalizer and read by the receive loop on every iteration;
        /// volatile so the loop sees the change.
        /// </summary>
        private volatile bool IsThreadExit;
        /// <summary>
        /// Cancelled by Stop so a pending wait throws OperationCanceledException and the loop
        /// breaks without waiting for data.
        /// </summary>
        private CancellationTokenSource CancelToken;
        private MBCommunicateEasyConnectUDP mbCommuEconUDP;

        /// <summary>
        /// Holds the results of the latest parse (command ID, unique ID, keyword, panel size, JPEG
        /// support), which SetCapabilityRecvData reads right after AnalysisCmd succeeds.
        /// </summary>
        private MBCommunicateEasyConnectCmd m_cMBCommunicateEasyConnectCmd = new MBCommunicateEasyConnectCmd();
        
        protected MBEconUdpCommunicationEconUDP()
        {
            Init();
        }

        public MBEconUdpCommunicationEconUDP(MBCommunicateEasyConnectUDP mbCommuEconUDP)
        {
            // The owner must be stored because Connect writes the created socket into it.
            Init();
            this.mbCommuEconUDP = mbCommuEconUDP;
        }

        ~MBEconUdpCommunicationEconUDP()
        {
            IsThreadExit = true;
            lock (this.CancelToken)
            {
                if (CancelToken != null)
                {
                    CancelToken.Dispose();
                    CancelToken = null;
                }
            }
        }

        public void Init()
        {
            // The command object is always initialized with zero addresses; calling Init again
            // also replaces the cancellation source with a new one.
            uint ulMyIP = 0;
            uint ulMySubnetMask = 0;
            uint ulMyGateway = 0;

            m_cMBCommunicateEasyConnectCmd.Init(ulMyIP, ulMySubnetMask, ulMyGateway);

            IsThreadExit = false;
            CancelToken = new CancellationTokenSource();
        }

        public override void Start()
        {
            // Connect is called directly, so Start does not return until the receive loop has
            // ended.
            Connect();
        }

        public override void Stop()
        {
            // Either step ends the loop: the flag is checked before the next wait, and Cancel
            // interrupts a wait already in progress.
            IsThreadExit = true;
            if (CancelToken != null)
            {
                CancelToken.Cancel();
            }
        }

        public int Connect()
        {
            int nRet = 0;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.");

            try
            {
                UdpClient udpc = null;
         
                // Each wait lasts at most 50 ms, so the exit flag is rechecked at least that often
                // while no data arrives.
                int timeout = 50;
                Task<UdpReceiveResult> task = null;
                // Cleared only when the socket cannot be created; the loop is then skipped and -1
                // is returned.
                bool exitflg = true;

                try
                {
                    // Binds to every local address on the port from the registry settings.
                    udpc = new UdpClient(new IPEndPoint(IPAddress.Any, Engine.DataMgr.RegistryInfo.MBInfo.m_nEasyConnectUDPPort));
                    udpc.EnableBroadcast = true;
                    mbCommuEconUDP.udpClient = udpc; // commands to the projector go out from this port
                }
                catch (System.Exception e2)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Create Socket Exception Error!!({0}).", e2.ToString()));
                    exitflg = false;
                    nRet = -1;
                }

                while ((exitflg) && (!IsThreadExit))
                {
                    try
                    {
                        // A new receive starts only after the previous one completed or failed, so
                        // at most one receive is pending. A timed-out task is kept and waited on
                        // again.
                        if (task == null)
                        {//Create Task
                            task = udpc.ReceiveAsync();
                        }

                        // True means a datagram arrived; false is a timeout, and the same task is
                        // waited on next time.
                        if (task.Wait(timeout, this.CancelToken.Token))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Recv!{0}.", task.Result.RemoteEndPoint.Address.ToString()));   //[xxx.xxx.xxx.xxx]
                            RecvAnalysis(task.Result.RemoteEndPoint.Address, task.Result.Buffer);                                   //[Buffer Value]
                            // Cleared so the next iteration issues a fresh receive.
                            task = null;
                        }                         
                    }
                    catch (OperationCanceledException)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Recv Cancel.");
                        break;
                    }
                    catch (System.Exception e)
                    {
                        // A faulted receive surfaces here from Wait. The task is dropped so the
                        // loop starts a new receive instead of rethrowing the same error.
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Recv Exception Error!!({0}).", e.ToString()));
                        e.ToString();
                        task = null;
                    }
                }
                if (udpc != null)
                {
                    // The socket is closed however the loop ended.
                    udpc.Close();
                    udpc = null;
                }


            }
            catch (System.Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
                // Unexpected errors outside the inner handlers mark the thread as exiting; the
                // returned code is left unchanged.
                IsThreadExit = true;
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.");

            return nRet;
        }

        /// <summary>
        /// Returns 1 when the sender is not registered and 0 otherwise, whatever the parse result.
        /// Parsed data takes effect only through SetCapabilityRecvData.
        /// </summary>
        public int RecvAnalysis(IPAddress ipAddress, byte[] buff)
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.");

            int nRet;

            UInt32 ulIP = 0;
            int uniqueID = 0;
            ulong length = 0;
            int BitRecvBuffSize = 0;
            int nSumSize = 0;

            // The sender address as a uint is the key for both the item lookup and the per-sender
            // stored bytes.
            ulIP = Tools.IPAddressToUInt32(ipAddress, 0);
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("ulIP[{0}].", ulIP));
           

            uniqueID = Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.FindItemIDfromMBEasyConnectInfoMap(ulIP);
            // An ID of 0 means no registered item has this address, so the datagram is ignored
            // without parsing.
            if (uniqueID == 0)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "uniqueID Err.");
                return 1;
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("uniqueID[{0}].", uniqueID));

            length = 0;
            // First the datagram is parsed on its own; the result decides whether stored partial
            // data is needed.
            nRet = m_cMBCommunicateEasyConnectCmd.AnalysisCmd(ref buff, (UInt64)buff.Count(), ref length);
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Ret[{0}].", nRet));

            // Analytical results
            switch (nRet)
            {
                // Normal end parsing
                case (int)e_easyconnect_cmd_rc.e_cmd_ok:
                    // A datagram that parses completely by itself makes any bytes stored earlier
                    // for this sender obsolete, so they are deleted.
                    Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.DelMBEasyConnectInfoMapBitRecvBuff(ulIP);
                        // What did you analyze command
                        if (m_cMBCommunicateEasyConnectCmd.m_nCmdID == (int)EconCommandID.Capability)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Ret[{0}]e_cmd_capability.", nRet));
                            // Analytical results reflected in MB data
                            SetCapabilityRecvData(uniqueID);
                        }
                    break;
                // Communication buffer temporary storage command does not exist
                case (int)e_easyconnect_cmd_rc.e_cmd_nodata:
                // These codes are all treated as incomplete data: stored bytes from earlier
                // datagrams are put in front and the parse is repeated.
                case (int)e_easyconnect_cmd_rc.e_cmd_datasize_chk:
                case (int)e_easyconnect_cmd_rc.e_cmd_datasize_small:
                    // Communication buffer size calculation
                    BitRecvBuffSize = 0;
                    // With a null buffer this call only reports how many bytes are stored for the
                    // sender.
                    Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.GetMBEasyConnectInfoMapBitRecvBuff(ulIP, null, ref BitRecvBuffSize);
                    // For example, 10 stored bytes plus a 6-byte datagram give nSumSize 16. A
                    // 17-byte buffer is allocated, the stored bytes fill 0–9 and the datagram
                    // fills 10–15.
                    nSumSize = buff.Count() + BitRecvBuffSize;

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Ret[{0}]Other nRecvBuffSize[{1}]nBitRecvBuffSize[{2}].", nRet, buff.Count(), BitRecvBuffSize));

                    //This time the total transfer
                    byte[] byNewBuff = new byte[nSumSize + 1];
                    if (byNewBuff == null)
                    {
                        break;
                    }
                    // Communication buffer save
                    nRet = Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.GetMBEasyConnectInfoMapBitRecvBuff(ulIP, byNewBuff, ref BitRecvBuffSize);
                    // The new datagram goes after the stored bytes, so the data stays in arrival
                    // order.
                    Array.Copy(buff, 0, byNewBuff, BitRecvBuffSize, buff.Count());

                    length = 0;
                    // Only the nSumSize combined bytes are parsed; the extra allocated byte is not
                    // counted.
                    nRet = m_cMBCommunicateEasyConnectCmd.AnalysisCmd(ref byNewBuff, (UInt64)nSumSize, ref length);
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Re AnalysisCmd Ret[{0}].", nRet));

                    // On success the stored bytes are deleted and a capability reply is applied.
                    // Any other result saves the whole combined buffer for this sender, so the
                    // next datagram is appended to it.
                    if (nRet == (int)e_easyconnect_cmd_rc.e_cmd_ok)
                    {
                        Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.DelMBEasyConnectInfoMapBitRecvBuff(ulIP);

						// Analytical command
                        if (m_cMBCommunicateEasyConnectCmd.m_nCmdID == (int)EconCommandID.Capability)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Re AnalysisCmd Ret[{0}]e_cmd_capability.", nRet));
                            // Analytical results reflected in MB data
                            SetCapabilityRecvData(uniqueID);
                        }
                    }
                    else
                    {
						// Communication command saved
                        Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.UpdateMBEasyConnectInfoMapBitRecvBuff(ulIP, byNewBuff, nSumSize);
                    }
                    byNewBuff = null;
                    nSumSize = 0;
                    break;
                default:
                    // Other results are logged only: the datagram is dropped and the stored bytes
                    // are left as they were.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Ret[{0}]Unknown.", nRet));
                    break;
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.");
            return 0;
        }

        /// <summary>
        /// Always returns 0. When the local network query fails (negative result), no MB data is
        /// set.
        /// </summary>
        private int SetCapabilityRecvData(int uniqueID)
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.");

            int nRet = 0;
            System.Net.IPAddress ipMyIP = null;
            System.Net.IPAddress ipMyMask = null;
            System.Net.IPAddress ipMyGateway = null;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("Start(ItemID:{0}).", uniqueID));
            //My System IPAddress Get
            nRet = Engine.NetworkAdapter.GetNetworkInfo(ref ipMyIP, ref ipMyMask, ref ipMyGateway);
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("GetNetworkInfo.ItemID[{0}] Ret[{1}].", uniqueID, nRet));

            // A result of 1 is treated as no usable local address, so zeros are sent; any other
            // non-negative result converts the adapter's addresses to uints.
            if (nRet >= 0)
            {
                uint ulMyIP, ulMyMask, ulMyGateway;
                // IPAddressそのIPAddressのIntへの変換
                if (nRet == 1)
                {
                    ulMyIP = 0;
                    ulMyMask = 0;
                    ulMyGateway = 0;
                }
                else
                {
                    ulMyIP = Tools.IPAddressToUInt32(ipMyIP, 0);
                    ulMyMask = Tools.IPAddressToUInt32(ipMyMask, 0);
                    ulMyGateway = Tools.IPAddressToUInt32(ipMyGateway, 0);
                }

                //MBDataInfo dataset data creation
                MBDataInfo mbDatatmp = new MBDataInfo();
                // The item ID chooses which MB entry is updated, and the phase marks the data as a
                // capability reply.
                mbDatatmp.stInfo.uniqueID = uniqueID;
                mbDatatmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityReply;
                // Unique ID and keyword are copied at their fixed sizes into new arrays, so later
                // parses cannot change the data handed over.
                mbDatatmp.stInfo.byUniqueID = new byte[(int)e_easyconnect_control.e_uniqueid_size];
                Tools.BlockCopy(m_cMBCommunicateEasyConnectCmd.m_byUniqueID, 0, mbDatatmp.stInfo.byUniqueID, 0, (int)e_easyconnect_control.e_uniqueid_size);
                mbDatatmp.stInfo.byKeyword = new byte[(int)e_easyconnect_control.e_keyword_size];
                Tools.BlockCopy(m_cMBCommunicateEasyConnectCmd.m_byKeyword, 0, mbDatatmp.stInfo.byKeyword, 0, (int)e_easyconnect_control.e_keyword_size);
                mbDatatmp.stInfo.nPrjPanelX = m_cMBCommunicateEasyConnectCmd.m_nPrjPanelX;
                mbDatatmp.stInfo.nPrjPanelY = m_cMBCommunicateEasyConnectCmd.m_nPrjPanelY;
                mbDatatmp.stInfo.stSupportEncodingJpeg = m_cMBCommunicateEasyConnectCmd.m_stSupportEncodingJpeg;

                // The local address, mask and gateway go along with the projector data, so the
                // receiver gets both ends' network settings in one update.
                mbDatatmp.stInfo.ulMyIP = ulMyIP;
                mbDatatmp.stInfo.ulMySubnetMask = ulMyMask;
                mbDatatmp.stInfo.ulMyGateway = ulMyGateway;

                //Set MB data
                Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDatatmp);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.");
            return 0;
        }

    }

}
