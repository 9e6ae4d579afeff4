using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    /// <summary>
    /// EasyConnect UDP: 受信スレッド(MBEconUdpCommunicationEconUDP)と、プロジェクタ(UDP 3620)への送信。
    /// 送信は受信スレッドが開いたソケット(EasyConnect UDPポート)から行い、プロジェクタはそのポートへ応答する。
    /// </summary>
    class MBCommunicateEasyConnectUDP : BaseThread
    {
        /// <summary>受信スレッドが開いたソケット</summary>
        public UdpClient udpClient;

        public MBCommunicateEasyConnectUDP() : base(null)
        {
        }

        ~MBCommunicateEasyConnectUDP()
        {
            EasyConnetUDPDestroy();
        }

        public int Run()
        {
            try
            {
                ThreadObject = new MBEconUdpCommunicationEconUDP(this);
                Start(ApartmentState.Unknown);
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
                return -1;
            }
            return 0;
        }

        public void EasyConnetUDPDestroy()
        {
            try
            {
                Stop();
                udpClient = null;
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
            }
        }

        /// <summary>能力取得要求(REQ_CAPABILITY)を送信する</summary>
        /// <returns>0:送信 負:失敗</returns>
        public int SendCapability(int uniqueID, uint ulPrjIP)
        {
            MBCommunicateEasyConnectCmd cmd = new MBCommunicateEasyConnectCmd();
            IPAddress myIP = null;
            IPAddress myMask = null;
            IPAddress myGateway = null;

            if (MonitorEngine.Engine.NetworkAdapter.GetNetworkInfo(ref myIP, ref myMask, ref myGateway) != 0)
            {
                myIP = myMask = myGateway = null;
            }
            cmd.Init(Tools.IPAddressToUInt32(myIP, 0), Tools.IPAddressToUInt32(myMask, 0), Tools.IPAddressToUInt32(myGateway, 0));

            EasyConnectMakeCmdInfo makeCmdInfo = new EasyConnectMakeCmdInfo();
            makeCmdInfo.nCmdID = (int)EconCommandID.Reqcapability;
            makeCmdInfo.ulPrjIP = ulPrjIP;
            return SendCmd(uniqueID, ulPrjIP, cmd, makeCmdInfo);
        }

        /// <summary>接続要求(REQ_CONNECT)を送信する。プロジェクタはEasyConnect TCPポートへ接続してくる。</summary>
        /// <returns>0:送信 負:失敗</returns>
        public int SendConnectRequest(int uniqueID, uint ulPrjIP)
        {
            MBDataInfo dataInfo = new MBDataInfo();
            if (MonitorEngine.Engine.Communication.MBMgr.MBControl.GetMBDataInfoMap(uniqueID, ref dataInfo) != 1)
            {
                return -1;
            }

            MBCommunicateEasyConnectCmd cmd = new MBCommunicateEasyConnectCmd();
            cmd.Init(dataInfo.stInfo.ulMyIP, dataInfo.stInfo.ulMySubnetMask, dataInfo.stInfo.ulMyGateway);

            EasyConnectMakeCmdInfo makeCmdInfo = new EasyConnectMakeCmdInfo();
            makeCmdInfo.nCmdID = (int)EconCommandID.Reqconnect;
            makeCmdInfo.nFrameBufferWidth = dataInfo.stInfo.nPrjPanelX;
            makeCmdInfo.nFrameBufferHeight = dataInfo.stInfo.nPrjPanelY;
            makeCmdInfo.ulPrjIP = ulPrjIP;
            makeCmdInfo.dwEasyConnectTCPPort = (UInt16)MonitorEngine.Engine.DataMgr.RegistryInfo.MBInfo.m_nEasyConnectTCPPort;
            Tools.BlockCopy(dataInfo.stInfo.byUniqueID, 0, makeCmdInfo.byUniqueID, 0, makeCmdInfo.byUniqueID.Length);
            return SendCmd(uniqueID, ulPrjIP, cmd, makeCmdInfo);
        }

        private int SendCmd(int uniqueID, uint ulPrjIP, MBCommunicateEasyConnectCmd cmd, EasyConnectMakeCmdInfo makeCmdInfo)
        {
            try
            {
                UdpClient udpc = udpClient;
                if (udpc == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("No Socket.(ItemID:{0})", uniqueID));
                    return -2;
                }
                if (cmd.MakeCmd(ref makeCmdInfo) < 0 || cmd.m_nDataSize == 0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("MakeCmd Error!!(ItemID:{0} Cmd:{1})", uniqueID, makeCmdInfo.nCmdID));
                    return -3;
                }
                udpc.Send(cmd.m_szData, (int)cmd.m_nDataSize, new IPEndPoint((long)ulPrjIP, EconDefine.EconPortNumber));
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
                return -4;
            }
            return 0;
        }
    }
}
