/*
 * Runs a thread-backed worker for the Easy Connect TCP side. Run zeroes the local network settings
 * and initializes the command object with them. It then creates an MBEconTcpCommunication worker
 * that holds a reference back to this instance and starts it through the base thread class.
 * EasyConnetTCPDestroy stops the thread, and the finalizer calls it. Exceptions in both paths are
 * logged, not thrown.
 */
using System.Net.Sockets;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Econ;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    /// <summary>
    /// TCP ClassA
    /// </summary>
    class MBCommunicateEasyConnectTCP : BaseThread
    {
        public TcpListener tcpListener;
        public TcpClient tcpClient;
        /// <summary>
        /// Copied from Run's argument before the worker object is created and started.
        /// </summary>
        public bool bServerFlg;

        /// <summary>
        /// Re-initialized on every Run with the zeroed local address, mask and gateway.
        /// </summary>
        public MBCommunicateEasyConnectCmd m_cMBCommunicateEasyConnectCmd = new MBCommunicateEasyConnectCmd();

        /// <summary> My Setting IP Address </summary>
        public uint m_ulMyIP; 
        /// <summary> My Setting SubnetMask </summary>
        public uint m_ulMySubnetMask;
        /// <summary> My Setting Gateway </summary>
        public uint m_ulMyGateway;
        /// <summary> Projector Setting IP Address </summary>
        public uint m_ulPrjIP;


        //===================================================================================================
        //====================================== ThreadClass ==============================================
        //===================================================================================================
        public MBCommunicateEasyConnectTCP() : base(null)
        {
        }
        /// <summary>
        /// Destroy ThreadClass
        /// </summary>
        ~MBCommunicateEasyConnectTCP()
        {
            // Stops the thread when the object is finalized even if no caller destroyed it; Stop
            // failures are only logged, so nothing is thrown from the finalizer.
            EasyConnetTCPDestroy();
        }

        /// <summary>
        /// Start Thread
        /// </summary>
        public int Run(bool bServerFlg)
        {
            // These are reset to zero on each Run, so the command object is always initialized
            // with zeros here and never with m_ulPrjIP or values from an earlier run.
            m_ulMyIP = 0;
            m_ulMySubnetMask = 0;
            m_ulMyGateway = 0;

            this.bServerFlg = bServerFlg;
            try
            {
                m_cMBCommunicateEasyConnectCmd.Init(m_ulMyIP, m_ulMySubnetMask, m_ulMyGateway);     //Parameter Cmd Class Init

                // The worker is created with a back-reference to this instance and must be
                // assigned to ThreadObject before Start is called.
                ThreadObject = new MBEconTcpCommunication(this);

                Start(ApartmentState.Unknown);    // Start Thread
            }
            catch (System.Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
                // Any failure in init, worker creation or thread start returns -1; success returns
                // 0.
                return -1;
            }
            return 0;
        }

        public void EasyConnetTCPDestroy()
        {
            try
            {
                Stop();                  // Stop Thread
            }
            catch (System.Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
            }
        }

    }
}
