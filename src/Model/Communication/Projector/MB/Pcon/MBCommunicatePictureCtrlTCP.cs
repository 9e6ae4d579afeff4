/*
 * Holds the connection settings for one projector's picture-control TCP link and runs an
 * MBCommunicatePictureCtrlTCPThreadObject through the BaseThread machinery. Run records the
 * projector ID, the projector and local IPv4 addresses and the port, and stops any running thread.
 * It then installs a new thread object, which reads these public fields and the shared tcpClient
 * back from this instance.
 */
using GaldaLix.Common;
using GaldaLix.Model.Common;
using System;
using System.Net.Sockets;

namespace GaldaLix.Model.Communication.Projector.MB.Pcon
{
    class MBCommunicatePictureCtrlTCP : GaldaLix.Model.Common.BaseThread
    {
        public int m_uniqueID;
        public uint m_ulPrjIP;
        public uint m_ulMyIP;
        public int m_nPort;
        /// <summary>
        /// Chooses what the thread object does: true opens the TCP connection into tcpClient, and
        /// false sends the current image over a tcpClient that is already open.
        /// </summary>
        public bool m_bProcessConnectFlg = true;
        public TcpClient tcpClient;

        public MBCommunicatePictureCtrlTCP()
            : base(null)
        {

        }
        ~MBCommunicatePictureCtrlTCP()
        {
            PictureCtrlTCPDestroy();
        }
        public int Run(bool bConnectFlg, int uniqueID, uint ulPrjIP, uint ulMyIP, int nPort)
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start", "Run");
            try
            {
                m_uniqueID = uniqueID;
                m_ulPrjIP = ulPrjIP;
                m_ulMyIP = ulMyIP;
                m_nPort = nPort;

                // Stop comes before the flag and ThreadObject are replaced, so the old thread
                // object is told to stop before this instance is reused.
                this.Stop();

                m_bProcessConnectFlg = bConnectFlg;
                ThreadObject = new MBCommunicatePictureCtrlTCPThreadObject(this);
                this.Start();
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0})", e.ToString()), "Run");
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "Run");
            // Always returns 0; failures are only logged here, and the connect or send outcome is
            // handled by the thread object itself.
            return 0;
        }
        public void PictureCtrlTCPDestroy()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start", "PictureCtrlTCPDestroy");
            try
            {
                Stop();
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0})", e.ToString()), "PictureCtrlTCPDestroy");
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "PictureCtrlTCPDestroy");
        }
    }
}
