/*
 * Drains a shared queue of pending device requests in a loop and turns each queued phase value
 * into a UDP capability or connect request sent to a projector's IPv4 address. The owning control
 * object supplies the queue, the UDP sender, the in-flight counter and the per-address connection
 * map. The engine supplies item lookup and receives each new phase state through
 * SetMBDataInfoValueFromCommunicateCtrl. Start blocks in Run until Stop sets the exit flag or an
 * exception ends the loop, so it is meant to run on its own thread.
 */
using System;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Econ;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB
{
    /// <summary>
    /// Worker object for the owning control; every piece of shared state it uses is reached through
    /// mbCommunicateControlTmp or MonitorEngine.Engine.
    /// </summary>
    internal class MBCommunicateControlObject : BaseThreadObject
    {
        /// <summary>
        /// Volatile so that a Stop call from another thread is seen by the polling loop on its next
        /// pass.
        /// </summary>
        private volatile bool IsThreadExit = false;
        /// <summary>
        /// Only Stop reads this, and nothing in this class creates a source, so the loop ends
        /// through IsThreadExit.
        /// </summary>
        private CancellationTokenSource CancelToken;
        private MBCommunicateControl mbCommunicateControlTmp = null;

        /// <summary>
        /// Init runs first and then the control reference is kept; every queue, sender and counter
        /// access in Run goes through it, so it must not be null.
        /// </summary>
        public MBCommunicateControlObject(MBCommunicateControl mbCommunicateControlTmp)
        {
            Init();
            this.mbCommunicateControlTmp = mbCommunicateControlTmp;
        }
        public void Init()
        {
            this.IsThreadExit = false;
            this.CancelToken = null;
        }
        /// <summary>
        /// Runs the loop on the caller's thread and returns only after Stop or an exception.
        /// </summary>
        public override void Start()
        {
            this.Run();
        }
        public override void Stop()
        {
            this.IsThreadExit = true;
            if (CancelToken != null)
            {
                CancelToken.Cancel();
            }
        }
        /// <summary>
        /// Always returns 0; failures go to the debug log instead of being returned.
        /// </summary>
        public int Run()
        {
            int hRes = 0;
            ItemInfo info = null;
            // Reused as the ref target of every dequeue, so each pass overwrites the previous
            // item's values.
            MBDataInfo tmpMBCommunicateDataInfo = new MBDataInfo();
            MBDataInfo mbDataInfo = new MBDataInfo();
            int uniqueID = 0;
            // Placeholder that GetAddress fills for projector items.
            System.Net.IPAddress addr = new System.Net.IPAddress(0);
            UInt32 uIPAddress = 0;
            int phase = 0;
            int phaseMain = 0;
            int phaseSub = 0;
            int phaseOption = 0;
            DateTime dtStart;
            MBEasyconnectCommunicateInfo mbEasyconnectCommunicateInfo = new MBEasyconnectCommunicateInfo();

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "Run");
            try
            {
                while (true)
                {
                    //停止要求を受けたら抜ける
                    if (IsThreadExit)
                    {
                        break;
                    }
                    //同時実行可能数の上限を超えていたら抜ける
                    if (mbCommunicateControlTmp.IsSameTimeCommunicateNumMax())
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    //キューにデータがなかったら抜ける
                    hRes = mbCommunicateControlTmp.m_tmpMBCommunicateDataInfoQueue.GetData(ref tmpMBCommunicateDataInfo);
                    if (hRes == 1)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    //引数エラー 想定無し
                    if (hRes < 0)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    uniqueID = tmpMBCommunicateDataInfo.stInfo.uniqueID;
                    phase = tmpMBCommunicateDataInfo.stInfo.nPhase;

                    //Phaseを、メイン+サブフェーズ+オプションに分割
                    phaseMain = phase & 0x007;
                    phaseSub = phase & 0x078;
                    phaseOption = phase & 0x780;
                    // Base time for the 12-second timeouts set below.
                    dtStart = System.DateTime.Now;

                    //Unique番号に紐付く情報取得
                    if (!MonitorEngine.Engine.GetItemInfo(uniqueID, ref info))
                    {
                        continue;
                    }

                    mbDataInfo = new MBDataInfo();

                    //プロジェクタの場合はIPアドレスの数値指定
                    uIPAddress = 0;
                    if (info.GetItemKind() == MonitorItemKind.Projector)
                    {
                        info.GetAddress(ref addr);
                        uIPAddress = Tools.IPAddressToUInt32(addr, 0);
                    }

                    //********************************************************************
                    // (処理フェーズ) Capability
                    //********************************************************************
                    if (phaseMain == 1)
                    {
                        mbCommunicateControlTmp.SameTimeCommunicateNumPlus();
                        mbCommunicateControlTmp.AddMBEasyConnectInfoMap(uniqueID, uIPAddress);
                        mbDataInfo = new MBDataInfo();
                        mbDataInfo.stInfo.uniqueID = uniqueID;
                        mbDataInfo.stInfo.stTimeout = dtStart + new TimeSpan(0, 0, 0, 12);
                        mbDataInfo.stInfo.nPhase = 2;

                        MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                        hRes = mbCommunicateControlTmp.m_cMBCommunicateEasyConnectUDP.SendCapability(uniqueID, uIPAddress);
                        // On send failure the stored phase becomes 4 and the in-flight count is
                        // released, so the slot can be reused.
                        if (hRes < 0)
                        {
                            // Error終了
                            mbDataInfo.stInfo.nPhase = 4;

                            MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                            // 失敗した場合は同時通信数のカウントダウン
                            mbCommunicateControlTmp.SameTimeCommunicateNumMinus();
                        }
                    }
                    else if (phaseMain == 0 || phaseMain > 4)
                    {
                        //********************************************************************
                        // (処理フェーズ) 接続要求(開始)
                        //********************************************************************
                        if (phaseSub == 88)
                        {
                            mbCommunicateControlTmp.SameTimeCommunicateNumPlus();

                            mbDataInfo = new MBDataInfo();
                            mbDataInfo.stInfo.uniqueID = uniqueID;
                            mbDataInfo.stInfo.stTimeout = dtStart + new TimeSpan(0, 0, 0, 12);
                            mbDataInfo.stInfo.nPhase = 96;
                            hRes = MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                            if (hRes < 0)
                            {
                                // Error終了
                                mbDataInfo.stInfo.nPhase = 120;

                                MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                            }

                            // The address's connection-map entry is marked as a start, with the
                            // same timeout, before the request goes out.
                            mbEasyconnectCommunicateInfo = new MBEasyconnectCommunicateInfo();
                            mbEasyconnectCommunicateInfo.stInfo.nMBStartProcessFlg = MBStartProcessFlg.MBStart;
                            mbEasyconnectCommunicateInfo.stInfo.stTimeOut = mbDataInfo.stInfo.stTimeout;
                            MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SetMBEasyConnectInfoMapOneData(uIPAddress, ref mbEasyconnectCommunicateInfo, 3);

                            hRes = mbCommunicateControlTmp.m_cMBCommunicateEasyConnectUDP.SendConnectRequest(uniqueID, uIPAddress);
                            if (hRes < 0)
                            {
                                mbDataInfo.stInfo.nPhase = 120;

                                MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                            }
                        }
                        //********************************************************************
                        // (処理フェーズ) 接続要求(終了)
                        //********************************************************************
                        else if (phaseSub == 0 && phaseOption == 640)
                        {
                            mbCommunicateControlTmp.SameTimeCommunicateNumPlus();

                            mbDataInfo = new MBDataInfo();
                            mbDataInfo.stInfo.uniqueID = uniqueID;
                            mbDataInfo.stInfo.stTimeout = dtStart + new TimeSpan(0, 0, 0, 12);
                            mbDataInfo.stInfo.nPhase = 768;
                            MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);

                            mbEasyconnectCommunicateInfo = new MBEasyconnectCommunicateInfo();
                            mbEasyconnectCommunicateInfo.stInfo.nMBStartProcessFlg = MBStartProcessFlg.MBEnd;
                            mbEasyconnectCommunicateInfo.stInfo.stTimeOut = mbDataInfo.stInfo.stTimeout;
                            MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SetMBEasyConnectInfoMapOneData(uIPAddress, ref mbEasyconnectCommunicateInfo, 3);

                            hRes = mbCommunicateControlTmp.m_cMBCommunicateEasyConnectUDP.SendConnectRequest(uniqueID, uIPAddress);
                            if (hRes < 0)
                            {
                                mbDataInfo.stInfo.nPhase = 1024;

                                MonitorEngine.Engine.Communication.MBMgr.MBControl.SetMBDataInfoValueFromCommunicateCtrl(ref mbDataInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, $"Exception Error!!({ex.ToString()})", "Run");
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "Run");
            return 0;
        }
    }
}
