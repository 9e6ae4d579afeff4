/*
 * Does the work of one picture-control run. Depending on the owner's m_bProcessConnectFlg, it
 * either opens a TCP connection from the local IP to the projector's port and leaves it in the
 * owner's tcpClient, or it takes the projector's current MBDataInfo from MBControl and writes each
 * prepared image buffer to that connection with a header before it. After sending, it closes the
 * stream and client and, unless the application is ending, reports a phase value back to MBControl
 * for the projector ID. A negative result marks a failure: -4 for a socket or stream error, and -1
 * when MBControl has no data for the ID.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Drawing.Imaging;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Data;
using GaldaLix.Model.Common;

namespace GaldaLix.Model.Communication.Projector.MB.Pcon
{
    class MBCommunicatePictureCtrlTCPThreadObject : GaldaLix.Model.Common.BaseThreadObject
    {
        /// <summary>
        /// Set by Stop and checked by the send loop; it is volatile so that a Stop made on another
        /// thread is seen by the loop.
        /// </summary>
        private volatile bool IsThreadExit = false;
        private CancellationTokenSource CancelToken = null;

        private MBCommunicatePictureCtrlTCP mbPconTCP;

        /// <summary>
        /// Header constants held as ASCII bytes; they are turned into integers with
        /// Tools.BytesToUInt16 and BytesToUInt32 when each header is built.
        /// </summary>
        byte[] VnesMajorVersion = Encoding.ASCII.GetBytes("06");
        byte[] VnesMinorVersion = Encoding.ASCII.GetBytes("00");
        byte[] VnesMagicNumber = Encoding.ASCII.GetBytes("EPRD");

        public MBCommunicatePictureCtrlTCPThreadObject(MBCommunicatePictureCtrlTCP mbPconTCP)
        {
            Init();
            this.mbPconTCP = mbPconTCP;
        }

        private void Init()
        {
            this.IsThreadExit = false;
            this.CancelToken = null;
        }

        /// <summary>
        /// Runs the whole connect or send sequence on the calling thread and returns only when it
        /// ends.
        /// </summary>
        public override void Start()
        {
            PictureCtrlSendThreadRun();
        }

        public override void Stop()
        {
            this.IsThreadExit = true;
            if (this.CancelToken != null)
            {
                this.CancelToken.Cancel();
            }
        }

        private int PictureCtrlSendThreadRun()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "PictureCtrlSendThreadRun");
            int result = 0;
            try
            {
                // Connect mode returns right after connecting, without sending, closing tcpClient
                // or reporting a phase, so the connection stays open for a later run in send mode.
                if (mbPconTCP.m_bProcessConnectFlg == true)
                {
                    try
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Connect...", "PictureCtrlSendThreadRun");
                        // processSend:Connect
                        IPEndPoint myIPEndPoint = new IPEndPoint( (long)mbPconTCP.m_ulMyIP, 0);
                        IPEndPoint prjIPEndPoint = new IPEndPoint((long)mbPconTCP.m_ulPrjIP, mbPconTCP.m_nPort);
                        // Binding the client to the local IP with port 0 lets the system choose
                        // the local port while fixing the address the connection leaves from.
                        mbPconTCP.tcpClient = new TcpClient(myIPEndPoint);
                        mbPconTCP.tcpClient.Connect(prjIPEndPoint);
                    }
                    catch (Exception ex)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0})", ex.ToString()), "PictureCtrlSendThreadRun");
                        result = -4;
                    }
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("End({0}).", result), "PictureCtrlSendThreadRun");
                    return result;
                }

                NetworkStream myStream = null;

                try
                {
                    // Send mode relies on a tcpClient set by an earlier connect run; if it is null
                    // or closed, the exception lands in the catch below and the result is -4.
                    myStream = mbPconTCP.tcpClient.GetStream();

                    // The loop body ends in break, so at most one round of images is sent per run;
                    // IsThreadExit can only stop the run before that round starts.
                    while (this.IsThreadExit == false)
                    {
                        MBDataInfo dataInfo = new MBDataInfo();

                        // A return value of 1 means the entry for this projector was found and
                        // filled into dataInfo; any other value ends the run with -1.
                        if (MonitorEngine.Engine.Communication.MBMgr.MBControl.GetMBDataInfoMap(mbPconTCP.m_uniqueID, ref dataInfo) != 1)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Data Nothing."), "PictureCtrlSendThreadRun");
                            result = -1;
                            break;
                        }
                        MBImage sendImage = new MBImage();

                        // The image data is taken into a local MBImage, and its send buffers are
                        // released with DeleteAllMBSendImage once every buffer is written.
                        sendImage.Copy(ref dataInfo.stInfo.mbImage);

                        // Vnes
                        VnesHeader vnesHeader = new VnesHeader();

                        // MAGIC NUMBER + VERSION + SERWVER IP ADDRESS + CLIENT COMMAND + DATA SIZE
                        vnesHeader.dwMagicNum = Tools.BytesToUInt32(VnesMagicNumber, 0);
                        // dwServerIP carries the local address as stored, without a byte swap,
                        // while the command and size fields pass through Swap32IfLE.
                        vnesHeader.dwServerIP = mbPconTCP.m_ulMyIP;
                        vnesHeader.dwCommand = EconDefine.Swap32IfLE(0u);
                        vnesHeader.dwDataSize = EconDefine.Swap32IfLE(0);
                        vnesHeader.MajorVersion = Tools.BytesToUInt16(VnesMajorVersion, 0);
                        vnesHeader.MinorVersion = Tools.BytesToUInt16(VnesMinorVersion, 0);
                        
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("SendData Count:{0}", sendImage.m_MBSendImageVector.Count()), "PictureCtrlSendThreadRun");

                        for (Int32 i = 0; i < sendImage.m_MBSendImageVector.Count(); i++)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("Target Index:{0}", i), "PictureCtrlSendThreadRun");
                            // Only the size field changes between images. Each header announces
                            // the byte count of the buffer written right after it; for example, a
                            // 50000-byte buffer follows a header whose size field holds 50000 in
                            // the byte order Swap32IfLE gives.
                            vnesHeader.dwDataSize = EconDefine.Swap32IfLE((uint)sendImage.m_MBSendImageVector[i].buff.Count());

                            // StructToBytes serialises the header into this buffer and sets
                            // readSize to the number of bytes used, so only that many bytes are
                            // written.
                            byte[] buffer = new byte[1024];
                            UInt64 readSize = 0;

                            Tools.StructToBytes(ref buffer, ref readSize, ref vnesHeader);

                            myStream.Write(buffer, 0, (int)readSize);

                            myStream.Write(sendImage.m_MBSendImageVector[i].buff, 0, sendImage.m_MBSendImageVector[i].buff.Count());
                        }

                        sendImage.DeleteAllMBSendImage();

                        break;
                    }
                }
                catch (Exception e)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0})", e.ToString()), "PictureCtrlSendThreadRun");
                    result = -4;
                }

                // Stream and client are closed on every send-mode exit, success or failure, so the
                // next send needs a new connect run.
                if (myStream != null)
                {
                    myStream.Close();
                }
                if (mbPconTCP.tcpClient != null)
                {
                    mbPconTCP.tcpClient.Close();
                }

                // Skipped while the application is ending. Otherwise MBControl receives an
                // MBDataInfo with only the projector ID and phase set: 120 after any failure
                // (result below 0), or 104 after a completed send.
                if (MonitorEngine.Engine.m_bAppEndFlg == false)
                {
                    // 送信エラーフェーズを入れる
                    MBDataInfo setInfo = new MBDataInfo();
                    setInfo.stInfo.uniqueID = mbPconTCP.m_uniqueID;
                    if (result < 0)
                    {
                        setInfo.stInfo.nPhase = 120;
                    }
                    else
                    {
                        setInfo.stInfo.nPhase = 104;
                    }
                    MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref setInfo);
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Exception Error!!({0})", ex.ToString()), "PictureCtrlSendThreadRun");
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("End({0}).", result), "PictureCtrlSendThreadRun");
            return result;
        }
    }
}
