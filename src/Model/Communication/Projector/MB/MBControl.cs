/*
 * Keeps one message-broadcast state record per device in m_MBDataInfoMap, keyed by unique ID, and
 * moves each record through a phase code packed into nPhase. Outside callers create, edit or sweep
 * records through EditMBDataInfoMap and MBRunRequest, and read them through GetMBDataInfoMap,
 * which can merge the records of the projectors under a group node into one answer. Results from
 * the communication side come back through SetMBDataInfoValueFromCommunicateCtrl, and projector
 * status replies come back through AnalysisEscVpRecvCommandData; both rewrite only one bit field
 * of the stored phase. Every method that touches the map does so inside lock(this), so all threads
 * that share an instance are serialized on the instance itself. Run starts the two worker thread
 * objects and the communication control, and Stop, which the finalizer also calls, shuts them
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Queue;
using GaldaLix.Model.Communication.Projector.MB.Data;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Communication.Projector.MB
{
    /// <summary>
    /// Owns the device map, the two queues, the communication control and two thread objects, all
    /// created along with the instance. Run passes this instance to both thread objects. The map is
    /// public, so any outside access to it has to take lock(this) to stay consistent with the
    /// methods below.
    /// </summary>
    class MBControl
    {
        /// <summary>
        /// 他スレッドの処理待ちオブジェクト
        /// </summary>
        public Dictionary<int, MBDataInfo> m_MBDataInfoMap = new Dictionary<int, MBDataInfo>();

        /// <summary>
        /// MBCommonControl向けリングバッファ
        /// </summary>
        public MBControlDataInfoQueue m_cMBControlDataInfoQueue = new MBControlDataInfoQueue();

        /// <summary>
        /// MBCommunicateControl向けリングバッファ
        /// </summary>
        public MBCommunicateDataInfoQueue m_cMBCommunicateDataInfoQueue = new MBCommunicateDataInfoQueue();

        /// <summary>
        /// 通信制御クラス
        /// </summary>
        public MBCommunicateControl m_cMBCommunicateControl = new MBCommunicateControl();

        /// <summary>
        /// MBCommonControl 取得スレッド
        /// </summary>
        private MBControlThreadGetDataInfoQueue mbctGetDataInfoQueue = new MBControlThreadGetDataInfoQueue();

        /// <summary>
        /// MBCommonControl 管理スレッド
        /// </summary>
        private MBControlThreadMBDataInfoMapWatch mbctMBDataInfoMapWatch = new MBControlThreadMBDataInfoMapWatch();


        /// <summary>
        /// ESCVPnetキーワード
        /// </summary>
        public const String RecvScanTempMBStatus = "MBSTATUS=";

        /// <summary>
        /// ESCVPnetキーワード
        /// </summary>
        public const String RecvTempJudgePWStatus = "PWSTATUS=";

        /// <summary>
        /// ESCVPnetキーワード
        /// </summary>
        public const String RecvTempJudgeIMEvent = "IMEVENT=";


        /// <summary>
        /// デストラクタ
        /// </summary>
        ~MBControl()
        {
            // The finalizer calls Stop so the threads and the communication control are shut down
            // even if the owner never stops them. An owner that also calls Stop directly makes it
            // run twice for one instance.
            this.Stop();
        }



        /// <summary>
        /// ChkGetCapability
        /// </summary>
        /// <param name="refMBDataInfo"></param>
        /// <returns></returns>
        public bool ChkGetCapability(ref MBDataInfo refMBDataInfo)
        {
            // Returns true only when the capability data in the record can be used: at least one
            // of the first seven unique-ID bytes is nonzero, and both panel sizes are positive.
            // The record is read but never changed, even though it is passed by ref.
            int nCnt = 0;
            bool bFlg = false;

            bFlg = false;
            // The indices run from 0 to 6 inclusive, which is seven bytes and matches the 7-byte
            // unique ID copied in by SetMBDataInfoValueFromCommunicateCtrl. For example,
            // {0,0,0,0,0,0,5} passes at nCnt 6, while an all-zero ID fails.
            for (nCnt = 0; nCnt <= 6; nCnt++)
            {
                // A null byUniqueID is tested again on each pass and leaves bFlg false, so a
                // record whose ID buffer was never allocated is reported as a UniqueID error
                // instead of being indexed.
                if (refMBDataInfo.stInfo.byUniqueID != null)
                {
                    if (refMBDataInfo.stInfo.byUniqueID[nCnt] != 0)
                    {
                        bFlg = true;
                        break;
                    }
                }
            }
            if (bFlg == false)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> UniqueID Err.", MethodBase.GetCurrentMethod().Name);
                return false;
            }
            // A zero or negative width or height is rejected, because
            // MBDataInfoMapWatchThreadMBImageCreate renders the image at exactly nPrjPanelX ×
            // nPrjPanelY.
            if (refMBDataInfo.stInfo.nPrjPanelX <= 0 || refMBDataInfo.stInfo.nPrjPanelY <= 0)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> PrjPanel Err.", MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return true;
        }



        //////////////////////////////////////////////////////////////////
        //	CmpSystemTime : 時刻大小比較
        //	
        //	コール元:	TimeoutChkSetMBDataInfoMap
        //	
        //	コール先:	なし
        //
        //	引数 :	なし
        //
        //	出力：	int	0:		同じ
        //					1:		dateTime1 の方が新しい
        //					-1:		dateTime2 の方が新しい
        //
        //////////////////////////////////////////////////////////////////
        public int CmpSystemTime(DateTime dateTime1, DateTime dateTime2)
        {
            // Uses the DateTime comparison operators, which compare tick counts and ignore
            // DateTimeKind. For example, 10:00 against 10:05 on the same day gives -1, and equal
            // instants give 0.
            if (dateTime1 < dateTime2)
            {
                return -1;
            }
            else if (dateTime1 > dateTime2)
            {
                return 1;
            }

            return 0;
        }



        //////////////////////////////////////////////////////////////////
        //	MBDataInfoMapWatchThreadMBImageDelete : MBイメージ情報削除
        //	
        //	コール元:	MBDataInfoMapWatchThreadStop
        //	
        //	コール先:	なし
        //
        //	引数 :	refMBDataInfo	MON lockしているやつ
        //
        //	出力：	int	0:		Nomal End
        //					
        //
        //////////////////////////////////////////////////////////////////
        public int MBDataInfoMapWatchThreadMBImageDelete(ref MBDataInfo refMBDataInfo)
        {
            // Dropping the cached image makes the next MBDataInfoMapWatchThreadMBImageCreate
            // render a fresh one. A record that has no image is left as it is, and the method
            // returns 0 in both cases.
            if (refMBDataInfo.stInfo.mbImage != null)
            {
                // MB Image は未要求を認識してないため その都度処理
                refMBDataInfo.stInfo.mbImage = null;
            }

            return 0;
        }



        //////////////////////////////////////////////////////////////////
        //	TimeoutChkSetMBDataInfoMap : Map&リングバッファのタイムアウト時間を延長
        //	
        //	コール元:	PJInfoCommunicateOperationThreadCtrlLoop
        //				MBDataInfoMapWatchThreadTimeoutChk
        //	
        //	コール先:	なし
        //
        //	引数 :	refMBDataInfo	MBDataInfo
        //
        //	出力：	int	0:		Nomal End
        //					
        //
        //////////////////////////////////////////////////////////////////		
        public int TimeoutChkSetMBDataInfoMap(ref MBDataInfo refMBDataInfo)
        {
            // Pushes the stored record's stTimeout one hour later, but only when the stored phase
            // field named by the request is already in that same state. The value of the request's
            // nPhase chooses which field is checked.
            int nRetVal = 0;

            int iKnd = 0;
            int iPhase = 0;

            int nTmpPhase = 0;

            int nReceive = 0;
            int nWork = 0;

            // Uses the same lock as the other map methods. The early return of -2 still releases
            // the lock, because lock releases on every exit path.
            lock (this)
            {
                iKnd = refMBDataInfo.stInfo.uniqueID;
                iPhase = refMBDataInfo.stInfo.nPhase;
                if (m_MBDataInfoMap.ContainsKey(iKnd) == false)
                {
                    return -2;		//	KeyErr
                }

                MBDataInfo MBTmpInfo = m_MBDataInfoMap[iKnd];

                nTmpPhase = MBTmpInfo.stInfo.nPhase;

                // Mask 0x78 selects bits 3 to 6, and mask 0x780 selects bits 7 to 10. For a stored
                // phase of 0x363, nReceive is 0x60 and nWork is 0x300. These local names differ
                // from the names used for the same masks in SetMBDataInfoValueFromCommunicateCtrl.
                nReceive = (int)(nTmpPhase & 0x78);
                nWork = (int)(nTmpPhase & 0x780);

                //	Work用
                if (iPhase == 0x60)
                {
                    // A request of 0x60 is honored only if bits 3 to 6 of the stored phase are
                    // also 0x60. Otherwise nothing changes and the method returns -10.
                    if (nReceive == 0x60)
                    {
                        // TimeSpan(days, hours, minutes, seconds) with (0,1,0,0) is one hour. It
                        // is added to the stored deadline, not to the current time, so two calls
                        // in a row move the deadline two hours past its old value.
                        TimeSpan TimeSpanTmp = new TimeSpan(0, 1, 0, 0);
                        DateTime DateTimeTimeout;

                        DateTimeTimeout = MBTmpInfo.stInfo.stTimeout;
                        DateTimeTimeout += TimeSpanTmp;
                        MBTmpInfo.stInfo.stTimeout = DateTimeTimeout;
                    }
                    else
                    {
                        //	Work用以外の場合は本関数処理失敗ケース
                        nRetVal = -10;	//	限定Err
                    }
                }
                else if (iPhase == 0x300)
                {
                    //	Init用
                    if (nWork == 0x300)
                    {
                        // The same one-hour extension, this time guarded by bits 7 to 10 of the
                        // stored phase being 0x300.
                        TimeSpan TimeSpanTmp = new TimeSpan(0, 1, 0, 0);
                        DateTime DateTimeTimeout;

                        DateTimeTimeout = MBTmpInfo.stInfo.stTimeout;
                        DateTimeTimeout += TimeSpanTmp;
                        MBTmpInfo.stInfo.stTimeout = DateTimeTimeout;
                    }
                    else
                    {
                        //	Init用以外の場合は本関数処理失敗ケース
                        nRetVal = -10;	//	限定Err
                    }
                }
                else
                {
                    //	想定されない、専用プロセスの場合は本関数処理失敗ケース
                    nRetVal = -3;		//	無条件Err
                }
            }

            // Returns 0 after an extension, -2 when the ID is not in the map, -10 when the stored
            // field does not match, and -3 for any request phase other than 0x60 or 0x300.
            return nRetVal;
        }



        //////////////////////////////////////////////////////////////////
        //	SetMBDataInfoValueFromCommunicateCtrl : 制御スレッド向けMBDataInfo値設定
        //
        //	コール元:	MBControlThreadGetDataInfoQueueProc
        //	
        //	コール先:	MBDataInfoMapWatchThreadMBImageCreate
        //
        //	引数 :	refMBDataInfo	MBDataInfo
        //
        //	出力：	int	0:		Nomal End
        //					-1:		MBイメージ生成Err
        //					-2:		KeyErr
        //
        //////////////////////////////////////////////////////////////////
        public int SetMBDataInfoValueFromCommunicateCtrl(ref MBDataInfo refMBDataInfo)
        {
            // Applies one result from the communication side. refMBDataInfo carries the device ID
            // and a new value for exactly one phase field, and the stored record gets that field
            // replaced while its other two fields are kept. Some results also copy data, render an
            // image, disconnect, or release a communication slot.
            int nRetVal = 0;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            "Start.",
                            MethodBase.GetCurrentMethod().Name);

            try
            {
                int iKnd = 0;
                int iPhase = 0;
                int nTmpPhase = 0;
                int nInit = 0;
                int nWork = 0;
                int nNextphase = 0;
                int nRet = 0;

                lock (this)
                {
                    // The caller's nPhase is read as a single field value, for example 0x3 or
                    // 0x68, not as a full packed phase.
                    iKnd = refMBDataInfo.stInfo.uniqueID;
                    iPhase = refMBDataInfo.stInfo.nPhase;
                    if (m_MBDataInfoMap.ContainsKey(iKnd) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                        string.Format(">>>>> ItemID[{0}] m_MBDataInfoMap.find Err.", iKnd),
                                        MethodBase.GetCurrentMethod().Name);

                        return -2;		//	KeyErr
                    }

                    MBDataInfo MBTmpInfo = m_MBDataInfoMap[iKnd];

                    // nInit is bits 0 to 2, nWork is bits 3 to 6, and nNextphase is bits 7 to 10.
                    // The fields never overlap, so adding them rebuilds the packed value. For
                    // example, 0x3 + 0x58 + 0x300 = 0x35B, and masking 0x35B gives the three parts
                    // back.
                    nTmpPhase = MBTmpInfo.stInfo.nPhase;
                    nInit = (int)(nTmpPhase & 0x7);
                    nWork = (int)(nTmpPhase & 0x78);
                    nNextphase = (int)(nTmpPhase & 0x780);

                    // A request value that matches no case, and each case that only breaks, leaves
                    // the record unchanged and returns 0.
                    switch (iPhase)
                    {
                        /************************
                         * capability
                         ************************/
                        case 0x1:
                            break;

                        // A capability request has been sent. Bits 0 to 2 become 0x2, so a stored
                        // 0x1 becomes 0x2 when the other fields are zero.
                        case 0x2:

                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_CAPABILITY_WAITREPLY(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            MBTmpInfo.stInfo.nPhase = iPhase
                                                      + nWork + nNextphase;

                            // The stored deadline flows back into the caller's object here, the
                            // opposite direction from the 0x60 case.
                            refMBDataInfo.stInfo.stTimeout = MBTmpInfo.stInfo.stTimeout;

                            break;



                        //	Capability応答処理完了待ち応答
                        case 0x3:
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_CAPABILITY_REPLY(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            // The reply is taken only while bits 0 to 2 are 0x2, meaning a
                            // capability request is outstanding. A late or repeated reply is
                            // logged as (2) and dropped, so the counter below is not decremented
                            // twice.
                            if (nInit == 0x2)
                            {
                                MBTmpInfo.stInfo.nPhase = iPhase
                                                                + nWork + nNextphase;
                                // Copies 7 ID bytes and 17 keyword bytes into the stored arrays,
                                // which must already be at least that long. EditMBDataInfoMapGroup
                                // allocates exactly 7 and 17 bytes for each child record.
                                Tools.BlockCopy(refMBDataInfo.stInfo.byUniqueID, 0, MBTmpInfo.stInfo.byUniqueID, 0, 7);
                                Tools.BlockCopy(refMBDataInfo.stInfo.byKeyword, 0, MBTmpInfo.stInfo.byKeyword, 0, 17);
                                MBTmpInfo.stInfo.nPrjPanelX = refMBDataInfo.stInfo.nPrjPanelX;
                                MBTmpInfo.stInfo.nPrjPanelY = refMBDataInfo.stInfo.nPrjPanelY;
                                MBTmpInfo.stInfo.stSupportEncodingJpeg = refMBDataInfo.stInfo.stSupportEncodingJpeg;
                                MBTmpInfo.stInfo.ulMyIP = refMBDataInfo.stInfo.ulMyIP;
                                MBTmpInfo.stInfo.ulMySubnetMask = refMBDataInfo.stInfo.ulMySubnetMask;
                                MBTmpInfo.stInfo.ulMyGateway = refMBDataInfo.stInfo.ulMyGateway;

                                // Decrements the simultaneous-communication counter on the
                                // communication control reached through MonitorEngine. Each
                                // completed exchange decrements it once: capability reply 0x3,
                                // image reply 0x68, start failure 0x78, end reply 0x380 and end
                                // failure 0x400. Capability failure 0x4 does not.
                                MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_CAPABILITY_REPLY(1)",
                                                MethodBase.GetCurrentMethod().Name);
                            }
                            else
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_CAPABILITY_REPLY(2)",
                                                MethodBase.GetCurrentMethod().Name);
                            }

                            break;



                        /************************
                         * failure
                         ************************/
                        case 0x4:
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_CAPABILITY_FAIL(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            // A capability failure only records 0x4 in bits 0 to 2. Unlike the
                            // other failure cases, it neither disconnects nor decrements the
                            // counter.
                            MBTmpInfo.stInfo.nPhase = iPhase
                                                            + nWork + nNextphase;

                            break;


                        /************************
                         * start processing
                         ************************/
                        case 0x08:
                        // These work-field values carry no action here, so a posted value in this
                        // range changes nothing.
                        case 0x10:
                        case 0x18:
                        case 0x20:
                        case 0x28:
                        case 0x30:
                        case 0x38:
                        case 0x40:
                        case 0x48:
                        case 0x50:
                        case 0x58:
                            break;

                        case 0x60:
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            // The image is rendered before the new phase is accepted. If rendering
                            // fails, the method returns -1 and the stored phase stays as it was,
                            // so the record is not marked as waiting for a reply to an image that
                            // does not exist.
                            nRet = MBDataInfoMapWatchThreadMBImageCreate(ref MBTmpInfo);
                            if (nRet < 0)
                            {
                                nRetVal = -1;

                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(1)",
                                                MethodBase.GetCurrentMethod().Name);
                                break;
                            }

                            // Only bits 3 to 6 change. For example, a stored 0x5B (0x3 + 0x58)
                            // becomes 0x3 + 0x60 = 0x63.
                            MBTmpInfo.stInfo.nPhase = nInit + iPhase
                                                            + nNextphase;
                            // Here the caller's deadline replaces the stored one, the reverse of
                            // the 0x2 case.
                            MBTmpInfo.stInfo.stTimeout = refMBDataInfo.stInfo.stTimeout;

                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(2)",
                                            MethodBase.GetCurrentMethod().Name);

                            break;


                        case 0x68:
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            // The image reply counts only while bits 3 to 6 are 0x60. The device's
                            // easy connection is closed, the field becomes 0x68, and the counter
                            // is released. A reply in any other state is just logged.
                            if (nWork == 0x60)
                            {
                                MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.DisconnectEasyConnect(iKnd);

                                MBTmpInfo.stInfo.nPhase = nInit + iPhase
                                                                + nNextphase;

                                MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(1)",
                                                MethodBase.GetCurrentMethod().Name);
                            }
                            else
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(2)",
                                                MethodBase.GetCurrentMethod().Name);
                            }

                            break;

                        case 0x70:
                            break;

                        case 0x78:
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                            ">>>>> - Set MB_DATA_INFO_PHASE_MBSTART_FAIL(0)",
                                            MethodBase.GetCurrentMethod().Name);
                            // A start failure is applied with no state check: the device is
                            // disconnected, bits 3 to 6 become 0x78, and the counter is
                            // decremented.
                            MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.DisconnectEasyConnect(iKnd);

                            MBTmpInfo.stInfo.nPhase = nInit + iPhase
                                                            + nNextphase;
                            MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                            break;



                        /************************
                         * end processing
                         ************************/
                        case 0x080:
                        // These end-field values need no action from this path.
                        case 0x100:
                        case 0x180:
                        case 0x200:
                        case 0x280:
                        case 0x300:
                            break;

                        //	終了送信完了→応答無し（PJ情報取得トリガ待ち）
                        case 0x380:
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_MBEND_CMD_REPLY(0)",
                                                MethodBase.GetCurrentMethod().Name);
                                // The end reply is accepted only while bits 7 to 10 are 0x300. The
                                // field then becomes 0x380 and the counter is released. For
                                // example, a stored 0x33B becomes 0x3BB.
                                if (nNextphase == 0x300)
                                {
                                    MBTmpInfo.stInfo.nPhase = nInit + nWork
                                                                    + iPhase;

                                    MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    ">>>>> - Set MB_DATA_INFO_PHASE_MBEND_CMD_REPLY(1)",
                                                    MethodBase.GetCurrentMethod().Name);
                                }
                                else
                                {
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    ">>>>> - Set MB_DATA_INFO_PHASE_MBEND_CMD_REPLY(2)",
                                                    MethodBase.GetCurrentMethod().Name);
                                }

                            }
                            break;

                        case 0x400:
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                                ">>>>> - Set MB_DATA_INFO_PHASE_MBEND_FAIL(0)",
                                                MethodBase.GetCurrentMethod().Name);
                                // An end failure replaces bits 7 to 10 with 0x400 and releases the
                                // counter with no state check.
                                MBTmpInfo.stInfo.nPhase = nInit + nWork
                                                                + iPhase;

                                MonitorEngine.Engine.Communication.MBMgr.MBControl.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();
                            }
                            break;

                        default:

                            //	正常だが処理対象外のケース
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A thrown exception is only logged. The method still returns nRetVal, which is 0
                // unless the 0x60 case had already set it to -1.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR,
                               string.Format("Exception!!({0})", ex.ToString()),
                               MethodBase.GetCurrentMethod().Name);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            "End.",
                            MethodBase.GetCurrentMethod().Name);

            return nRetVal;
        }



        //////////////////////////////////////////////////////////////////
        //	GetMBDataInfoMap : MBDataInfo情報取得
        //
        //	コール元:	外部
        //	
        //	コール先:	GetMBDataInfoMapGroup
        //
        //	引数 :	IN
        //				uniqueID	ユニークID
        //				OUT
        //				refMBDataInfo	MBDataInfo
        //
        //	出力：	機器情報取得可否
        //				-1：ERR
        //				0：機器情報取得不可
        //				1：機器情報取得可(通常時)
        //				2：機器情報取得可(切替時)
        //
        //////////////////////////////////////////////////////////////////
        public int GetMBDataInfoMap(int uniqueID, ref MBDataInfo refMBDataInfo)
        {
            // Returns 1 and the record for a projector found in the map, 0 for a projector that is
            // not in the map, and, for a group node, a merged record whose status is mapped from
            // GetMBDataInfoMapGroup.
            int nRetVal = -1;

            bool bDataCmpFlg;
            bool bDiffFlg;

            lock (this)
            {
                // PJの場合
                if (MonitorEngine.Engine.IsProjector(uniqueID))
                {
                    if (m_MBDataInfoMap.ContainsKey(uniqueID))
                    {
                        // The caller receives the map's record for this ID in refMBDataInfo.
                        refMBDataInfo = this.m_MBDataInfoMap[uniqueID];

                        nRetVal = 1;
                    }
                    else
                    {
                        nRetVal = 0;
                    }
                }
                // PJ以外の場合
                else
                {
                    // Both flags start false on each outer call. Recursive calls share them by
                    // ref, so the first projector found and any mismatch are remembered across the
                    // whole tree.
                    bDataCmpFlg = false;
                    bDiffFlg = false;
                    int iRetVal = GetMBDataInfoMapGroup(uniqueID, ref refMBDataInfo, ref bDataCmpFlg, ref bDiffFlg);

                    // A group result of 0 (uniform, or falling back to the default record) and a
                    // result of 1 (mixed settings) both report 2. Any other result reports 0.
                    if (iRetVal < 0)
                    {
                        nRetVal = 0;
                    }
                    else if (iRetVal == 0)
                    {
                        nRetVal = 2;
                    }
                    else if (iRetVal == 1)
                    {
                        nRetVal = 2;
                    }
                    else
                    {
                        nRetVal = 0;
                    }
                }
            }
            return nRetVal;
        }



        //////////////////////////////////////////////////////////////////
        //	GetMBDataInfoMapGroup : グループ選択
        //
        //	コール元:	GetMBDataInfoMap
        //	
        //	コール先:	GetMBDataInfoMapGroup
        //				CmpMBDataInfo
        //
        //	引数 :	IN
        //				uniqueID	ユニークID
        //				IN OUT
        //				bDataCmpFlg	データ比較フラグ
        //				bDiffFlg	異機種混合フラグ
        //				refMBDataInfo	MBDataInfo
        //
        //	出力：	-1：対象なし
        //				0：処理継続
        //				1：比較対象と異なる情報あり
        //
        //////////////////////////////////////////////////////////////////
        private int GetMBDataInfoMapGroup(int uniqueID, ref MBDataInfo refMBDataInfo, ref bool bDataCmpFlg, ref bool bDiffFlg)
        {
            // Walks the node tree under uniqueID and combines the projector records into
            // refMBDataInfo. The first projector with a record becomes the reference, and any
            // later one whose image settings differ turns the result into a default record with
            // uniqueID -1, kind File and interval 5. It returns 1 on a mismatch, 0 otherwise, and
            // -1 when no branch set a value.
            int nRetVal = -1;
            int nRtnVal = -1;

            MBDataInfo refMBDataInfoTmp = new MBDataInfo();

            // Once a mismatch has been seen, every later visit, sibling or nested, returns 1
            // immediately and writes the default fields again, so the rest of the tree is not
            // examined.
            if (true == bDiffFlg)
            {
                refMBDataInfo.stInfo.uniqueID = -1;
                refMBDataInfo.stInfo.imageInfo.Kind = MBKind.File;
                refMBDataInfo.stInfo.imageInfo.FilesInterval = 5;
                nRtnVal = 1;

                return nRtnVal;
            }

            //PJ Info取得
            GaldaLix.ViewModel.NodeItemData nodeItemDataCopy = MonitorEngine.Engine.GetNodeItemDataCopy(uniqueID);
            // A node that no longer exists is treated like a device without data, so it yields the
            // default record unless a reference was already found.
            if (null == nodeItemDataCopy)
            {
                nRetVal = 1;
            }
            else if (MonitorItemKind.Projector == nodeItemDataCopy.Kind)
            {
                // A projector without message-broadcast support counts as having no record, even
                // if the map still holds one.
                if (false == nodeItemDataCopy.IsSupportMessageBroadcast)
                {//ESC/VPとMB切替えとエラー・NotFindエラー監視とMB切替えの重複を避ける
                    nRetVal = 1;
                }
                else if (m_MBDataInfoMap.ContainsKey(uniqueID))
                {
                    refMBDataInfoTmp = m_MBDataInfoMap[uniqueID];

                    nRetVal = 2;
                }
                else
                {
                    nRetVal = 1;
                }
            }
            else
            {
                //エントラントの配下機器の機器情報取得
                foreach (NodeItemData nidChild in nodeItemDataCopy.NodesProjector.ToList())
                {
                    // Recurses into each projector child, and nested group children are walked the
                    // same way. Only the last child's return value is kept in nRtnVal; the flags
                    // carry the real state.
                    nRtnVal = GetMBDataInfoMapGroup(nidChild.ID, ref refMBDataInfo, ref bDataCmpFlg, ref bDiffFlg);
                }

                // If no child set a reference, the group itself takes the error branch below and
                // returns the default record.
                if (false == bDataCmpFlg)
                {
                    nRetVal = 1;
                }
            }

            //戻り値判定
            if (1 == nRetVal)
            {//ERR
                // The default record is produced only while no reference exists. When a reference
                // was already found, a missing device is skipped and the reference stays in
                // refMBDataInfo.
                if (false == bDataCmpFlg)
                {
                    refMBDataInfo = new MBDataInfo();
                    refMBDataInfo.stInfo.uniqueID = -1;
                    refMBDataInfo.stInfo.imageInfo.Kind = MBKind.File;
                    refMBDataInfo.stInfo.imageInfo.FilesInterval = 5;
                    nRtnVal = 0;
                }
                else
                {
                    nRtnVal = 0;
                }
            }
            else if (2 == nRetVal)
            {//Map内の取得対象情報(PJ)あり
                if (false == bDataCmpFlg)
                {
                    // The first projector record found becomes both the output and the reference
                    // that later siblings are compared against.
                    refMBDataInfo = refMBDataInfoTmp;
                    //取得対象PJ情報を比較対象として処理継続
                    bDataCmpFlg = true;
                    nRtnVal = 0;
                }
                else if (CmpMBDataInfo(refMBDataInfoTmp, refMBDataInfo) != 0)
                {//異なるデータファイルリスト
                    // Example: projector A has File with interval 5 and projector B has interval
                    // 10. B's visit returns 1, the output becomes the default record, and
                    // GetMBDataInfoMap reports 2 with uniqueID -1.
                    refMBDataInfo = new MBDataInfo();
                    refMBDataInfo.stInfo.uniqueID = -1;
                    refMBDataInfo.stInfo.imageInfo.Kind = MBKind.File;
                    refMBDataInfo.stInfo.imageInfo.FilesInterval = 5;
                    bDiffFlg = true;
                    nRtnVal = 1;
                }
                else
                {
                    nRtnVal = 0;
                }
            }

            // -1 comes out only when nRetVal stayed -1, for example for a group whose reference
            // was set by an earlier sibling. In that case the group passes back its last child's
            // value, which GetMBDataInfoMap maps to 2 for 0 or 1.
            return nRtnVal;
        }



        //////////////////////////////////////////////////////////////////
        //	CmpMBDataInfo : PJ情報比較
        //
        //	コール元:	GetMBDataInfoMapGroup
        //	
        //	コール先:	Compare
        //
        //	引数 :	IN
        //				refMBDataInfo1	PJInfoData
        //				refMBDataInfo2	PJInfoData
        //
        //	出力：	判定結果
        //				0:同一
        //				-1：機器不一致
        //				
        //
        //////////////////////////////////////////////////////////////////
        private int CmpMBDataInfo(MBDataInfo refMBDataInfo1, MBDataInfo refMBDataInfo2)
        {
            // The records count as equal only when kind, file interval and imageInfo.Compare all
            // match. Any difference returns -1.
            if (refMBDataInfo1.stInfo.imageInfo.Kind != refMBDataInfo2.stInfo.imageInfo.Kind)
            {
                return -1;
            }

            if (refMBDataInfo1.stInfo.imageInfo.FilesInterval != refMBDataInfo2.stInfo.imageInfo.FilesInterval)
            {
                return -1;
            }

            if (refMBDataInfo1.stInfo.imageInfo == null
                || refMBDataInfo1.stInfo.imageInfo.Compare(ref refMBDataInfo2.stInfo.imageInfo) != 0)
            {
                return -1;
            }

            return 0;
        }



        //////////////////////////////////////////////////////////////////
        //	MBDataInfoMapWatchThreadMBImageCreate : MBイメージ情報生成
        //	
        //	コール元:	SetMBDataInfoValueFromCommunicateCtrl
        //	
        //	コール先:	なし
        //
        //	引数 :	IN
        //				refMBDataInfo	MBDataInfo
        //
        //	出力：	int	0:		Nomal End
        //					-2：	ファイルリストなし
        //					-3：	GetFile処理Err
        //					-4：	MBImageインスタンスErr
        //					-5：	CreateImage処理Err
        //					
        //
        //////////////////////////////////////////////////////////////////
        private int MBDataInfoMapWatchThreadMBImageCreate(ref MBDataInfo refMBDataInfo)
        {
            // Makes sure the record holds an image for the file at nMBDispIndex, rendering one
            // only when none exists or the cached one shows a different file. Returns 0 on
            // success, or a negative code that tells which step failed.
            int nRetVal = 0;

            MBSendDataInfo mbSendDataInfoTmp = new MBSendDataInfo();

            if (refMBDataInfo.stInfo.mbFileListTmp == null)
            {
                // Without a file list there is nothing to display, so the method returns -2 and
                // leaves the cached image untouched.
                return -2;
            }

            int nDispIndexTmp = refMBDataInfo.stInfo.nMBDispIndex;
            // A negative result from GetFile means the index is past the end of the list. The
            // index is reset to 0 and stored back on the record, so the display wraps around: with
            // 3 files, index 3 fails and file 0 is shown instead.
            if (0 > refMBDataInfo.stInfo.mbFileListTmp.GetFile(nDispIndexTmp, ref mbSendDataInfoTmp))
            {
                // 配列最大数エラーが発生したときに0に戻す
                nDispIndexTmp = 0;
                refMBDataInfo.stInfo.nMBDispIndex = nDispIndexTmp;

                if (0 > refMBDataInfo.stInfo.mbFileListTmp.GetFile(nDispIndexTmp, ref mbSendDataInfoTmp))
                {
                    // Even index 0 failed, for example because the list is empty, so the method
                    // returns -3.
                    return -3;
                }
            }

            // A nonzero ChkSameImage means the cached image belongs to another file. That image is
            // dropped so it is rendered again, while a match keeps the cache and skips rendering.
            if (refMBDataInfo.stInfo.mbImage != null
                && refMBDataInfo.stInfo.mbImage.ChkSameImage(mbSendDataInfoTmp) != 0)
            {
                // MB Image は未要求を認識してないため その都度処理
                refMBDataInfo.stInfo.mbImage = null;
            }

            if (refMBDataInfo.stInfo.mbImage == null)
            {
                refMBDataInfo.stInfo.mbImage = new MBImage();
                if (refMBDataInfo.stInfo.mbImage == null)
                {
                    return -4;
                }

                // The image is rendered for this device's panel size and JPEG support from the
                // capability reply. The new MBImage object stays on the record even when
                // CreateImage fails and -5 is returned.
                if (0 > refMBDataInfo.stInfo.mbImage.CreateImage(mbSendDataInfoTmp,
                                                         refMBDataInfo.stInfo.nPrjPanelX, refMBDataInfo.stInfo.nPrjPanelY,
                                                         ref refMBDataInfo.stInfo.stSupportEncodingJpeg))
                {
                    return -5;
                }
            }

            return nRetVal;
        }



        /////////////////////////////////////////////////////////////////
        //	EditMBDataInfoMapCore : MBDataInfo情報編集
        //
        //	コール元:	EditMBDataInfoMap
        //	
        //	コール先:	EditMBDataInfoMapGroup
        //
        //	引数 :	IN
        //				nProcessKind	処理種別
        //				refMBDataInfoTmp	装置初期情報
        //				mbFileList	データファイルリスト
        //				bExclusiveCtrlFlg	排他制御フラグ　true：する、false：しない
        //
        //	出力：	int	0:		Nomal End
        //				
        //				
        //
        /////////////////////////////////////////////////////////////////
        private int EditMBDataInfoMapCore(Common.EditMBDataInfoMapProcessKind nProcessKind, ref MBDataInfo refMBDataInfoTmp,
                                          MBFileList mbFileList, bool bExclusiveCtrlFlg = true)
        {
            // Dispatches on the kind of edit: a sweep of records whose monitor node is gone, an
            // update or creation for a single projector, or a fan-out to every projector under a
            // group node.
            int nRetVal = -1;

            int iKnd = 0;
            bool isEdit = true;


            // Sweeps the whole map and removes each record whose node lookup returns null. This
            // branch never sets nRetVal, so it returns -1.
            if (nProcessKind == Common.EditMBDataInfoMapProcessKind.MonitorDel)
            {
                // ToList takes a snapshot of the pairs, which lets Remove change the dictionary
                // without breaking the enumeration in progress.
                foreach (KeyValuePair<int, MBDataInfo> pairTmp in m_MBDataInfoMap.ToList())
                {
                    MBDataInfo mbDataInfoTmp = pairTmp.Value;
                    iKnd = pairTmp.Key;

                    NodeItemData tmpNodeItemData = MonitorEngine.Engine.GetNodeItemDataCopy(iKnd);
                    if (tmpNodeItemData == null)
                    {
                        //	該当するMonitor情報無し
                        if (mbDataInfoTmp.stInfo.mbFileListTmp != null)
                        {
                            // The file lists and the image are detached before the record is
                            // removed, so the record holds no references to them.
                            mbDataInfoTmp.stInfo.mbFileListTmp = null;
                        }
                        if (mbDataInfoTmp.stInfo.mbNextFileListTmp != null)
                        {
                            mbDataInfoTmp.stInfo.mbNextFileListTmp = null;
                        }
                        if (mbDataInfoTmp.stInfo.mbImage != null)
                        {
                            mbDataInfoTmp.stInfo.mbImage = null;
                        }
                        this.m_MBDataInfoMap.Remove(iKnd);
                    }
                }
            }
            else if (MonitorEngine.Engine.IsProjector(refMBDataInfoTmp.stInfo.uniqueID))
            {
                // A projector that already has a record: only the MbInfoEdit kind changes
                // anything, and every other kind leaves the record as it is and returns 0.
                if (this.m_MBDataInfoMap.ContainsKey(refMBDataInfoTmp.stInfo.uniqueID))
                {
                    MBDataInfo getMBDataInfoTmp = this.m_MBDataInfoMap[refMBDataInfoTmp.stInfo.uniqueID];

                    // Taken together, these three tests are true only for MbInfoEdit.
                    if (nProcessKind != Common.EditMBDataInfoMapProcessKind.MonitorEdit &&
                        nProcessKind != Common.EditMBDataInfoMapProcessKind.MonitorDel &&
                        nProcessKind == Common.EditMBDataInfoMapProcessKind.MbInfoEdit)
                    {
                        // The edit is blocked while watching is off, during an abnormal or network
                        // error, and during auto-correction or firmware update. A null node passes
                        // every check, so the edit goes ahead.
                        isEdit = true;
                        NodeItemData tmpNodeItemData = MonitorEngine.Engine.GetNodeItemDataCopy(refMBDataInfoTmp.stInfo.uniqueID);
                        if (null != tmpNodeItemData && FLG_ITEM_WATCH.OFF == tmpNodeItemData.WatchStatus)
                        {//watch OFF
                            isEdit = false;
                        }
                        if (null != tmpNodeItemData && tmpNodeItemData.IsErrorInformationAbnormal())
                        {
                            isEdit = false;
                        }
                        if (null != tmpNodeItemData && tmpNodeItemData.IsErrorInformationNetworkError())
                        {
                            isEdit = false;
                        }
                        if (null != tmpNodeItemData && tmpNodeItemData.IsProcessedItemAutoCorrection())
                        {//Auto correction中
                            isEdit = false;
                        }
                        if (null != tmpNodeItemData && tmpNodeItemData.IsProcessedItemFWUpdate())
                        {//FW更新中
                            isEdit = false;
                        }

                        if (isEdit)
                        {
                            // Shortcut: when the stored phase is exactly 0x30 and the request is
                            // 0x38 with the same kind, image content and interval, the phase just
                            // becomes 0x38 and the current image and lists are kept. Because the
                            // test uses the whole nPhase, it holds only when the init and end
                            // fields are zero.
                            if (getMBDataInfoTmp.stInfo.nPhase == 0x30 &&
                                refMBDataInfoTmp.stInfo.nPhase == 0x38 &&
                                getMBDataInfoTmp.stInfo.imageInfo.Kind == refMBDataInfoTmp.stInfo.imageInfo.Kind &&
                                getMBDataInfoTmp.stInfo.imageInfo != null &&
                                getMBDataInfoTmp.stInfo.imageInfo.Compare(ref refMBDataInfoTmp.stInfo.imageInfo) == 0 &&
                                getMBDataInfoTmp.stInfo.imageInfo.FilesInterval == refMBDataInfoTmp.stInfo.imageInfo.FilesInterval)
                            {
                                getMBDataInfoTmp.stInfo.nPhase = 0x38;
                            }
                            else
                            {
                                // Otherwise the request is staged: the requested phase goes to
                                // nNextPhase, the kind and interval go to imageNextInfo, and the
                                // file list is copied into the next list. imageInfo itself is
                                // replaced right away with a fresh object filled by Copy.
                                getMBDataInfoTmp.stInfo.nNextPhase = refMBDataInfoTmp.stInfo.nPhase;

                                getMBDataInfoTmp.stInfo.imageNextInfo.Kind = refMBDataInfoTmp.stInfo.imageInfo.Kind;

                                getMBDataInfoTmp.stInfo.imageInfo = new MBImageInfo();
                                getMBDataInfoTmp.stInfo.imageInfo.Copy(ref refMBDataInfoTmp.stInfo.imageInfo);

                                getMBDataInfoTmp.stInfo.imageNextInfo.FilesInterval = refMBDataInfoTmp.stInfo.imageInfo.FilesInterval;

                                // The copy is made only when the record has a next list. Records
                                // created below always get one.
                                if (getMBDataInfoTmp.stInfo.mbNextFileListTmp != null)
                                {
                                    getMBDataInfoTmp.stInfo.mbNextFileListTmp.Copy(ref mbFileList);
                                }
                            }
                        }
                    }
                    nRetVal = 0;
                }
                else
                {
                    // There is no record yet. MbInfoEdit never creates one, so a run request for
                    // an unregistered projector is ignored, and only other kinds create records.
                    if (nProcessKind != Common.EditMBDataInfoMapProcessKind.MbInfoEdit)
                    {
                        NodeItemData nidTmp = MonitorEngine.Engine.GetNodeItemDataCopy(refMBDataInfoTmp.stInfo.uniqueID);
                        if (null != nidTmp)
                        {
                            if (nidTmp.IsSupportMessageBroadcast)
                            {//対応機種
                                //	該当する情報が見つからない時 情報を生成する
                                refMBDataInfoTmp.stInfo.nPhase = 0x1;

                                refMBDataInfoTmp.stInfo.mbFileListTmp = new MBFileList();
                                refMBDataInfoTmp.stInfo.mbNextFileListTmp = new MBFileList();

                                // Dictionary.Add throws when the key already exists, so the Remove
                                // just before it keeps the insert from failing.
                                m_MBDataInfoMap.Remove(refMBDataInfoTmp.stInfo.uniqueID);
                                m_MBDataInfoMap.Add(refMBDataInfoTmp.stInfo.uniqueID, refMBDataInfoTmp);
                            }
                        }
                    }
                    nRetVal = 0;
                }
            }
            else
            {
                // Anything that is not a projector is treated as a group and fanned out to its
                // children.
                nRetVal = EditMBDataInfoMapGroup(refMBDataInfoTmp.stInfo.uniqueID, nProcessKind, ref refMBDataInfoTmp, mbFileList);
            }

            return nRetVal;
        }



        //////////////////////////////////////////////////////////////////
        //	EditMBDataInfoMapGroup : グループ MBDataInfo情報編集
        //
        //	コール元:	EditMBDataInfoMapCore
        //	
        //	コール先:	EditMBDataInfoMap
        //
        //	引数 :	IN
        //				uniqueID	ユニークID
        //				nProcessKind	処理種別
        //				refMBDataInfoTmp	装置初期情報
        //				mbFileList	データファイルリスト
        //
        //	出力：	int	0:		Nomal End
        //				
        //				
        //
        //////////////////////////////////////////////////////////////////
        private int EditMBDataInfoMapGroup(int uniqueID, Common.EditMBDataInfoMapProcessKind nProcessKind,
                                           ref MBDataInfo refMBDataInfoTmp, MBFileList mbFileList)
        {
            MBDataInfo refMBDataInfoInTmp;

            GaldaLix.ViewModel.NodeItemData tmpEntrantInfoNodeData;

            // The group node is looked up under the root by the request record's ID. If it is not
            // found, nothing changes and 0 is returned.
            tmpEntrantInfoNodeData = MonitorEngine.Engine.NodeRootItem.FindChildItem(refMBDataInfoTmp.stInfo.uniqueID);

            if (tmpEntrantInfoNodeData == null)
            {
                return 0;
            }


            //	エントラント配下デバイスの情報取得
            foreach (NodeItemData nidChild in tmpEntrantInfoNodeData.NodesProjector.ToList())
            {

                // Only children that use the ESC/VP protocol and support message broadcast get a
                // record.
                if (nidChild.Protocol == PjProtocol.EscVp && nidChild.IsSupportMessageBroadcast)
                {
                    // Builds a per-child request from the template's info: new 7-byte and 17-byte
                    // buffers for the capability reply to copy into, and the child's own ID.
                    refMBDataInfoInTmp = new MBDataInfo();
                    refMBDataInfoInTmp.stInfo = refMBDataInfoTmp.stInfo;
                    refMBDataInfoInTmp.stInfo.byUniqueID = new byte[7];
                    refMBDataInfoInTmp.stInfo.byKeyword = new byte[17];

                    refMBDataInfoInTmp.stInfo.uniqueID = nidChild.ID;
                    // Passes false for exclusive control so this nested call does not take the
                    // lock; the outer EditMBDataInfoMap already holds it when locking was
                    // requested. Each child then goes through EditMBDataInfoMapCore with its own
                    // ID.
                    EditMBDataInfoMap(nProcessKind, refMBDataInfoInTmp, mbFileList, false);
                }
            }

            return 0;
        }



        /////////////////////////////////////////////////////////////////
        //	EditMBDataInfoMap : MBDataInfo情報編集
        //
        //	コール元:	外部
        //	
        //	コール先:	EditMBDataInfoMapCore
        //
        //	引数 :	IN
        //				nProcessKind	処理種別
        //				refMBDataInfoTmp	装置初期情報
        //				mbFileList	データファイルリスト
        //				bExclusiveCtrlFlg	排他制御フラグ　true：する、false：しない
        //
        //	出力：	int	0:		Nomal End
        //				
        //				
        //
        /////////////////////////////////////////////////////////////////	
        public int EditMBDataInfoMap(Common.EditMBDataInfoMapProcessKind nProcessKind, MBDataInfo refMBDataInfoTmp,
                                     MBFileList mbFileList, bool bExclusiveCtrlFlg = true)
        {
            int nRetVal = -1;

            // Callers already inside lock(this) pass false. The core work is the same either way,
            // and the lock only wraps it.
            if (bExclusiveCtrlFlg == true)
            {
                lock (this)
                {
                    nRetVal = EditMBDataInfoMapCore(nProcessKind, ref refMBDataInfoTmp, mbFileList, bExclusiveCtrlFlg);
                }
            }
            else
            {
                nRetVal = EditMBDataInfoMapCore(nProcessKind, ref refMBDataInfoTmp, mbFileList, bExclusiveCtrlFlg);
            }

            return nRetVal;
        }



        //////////////////////////////////////////
        //	MBRunRequest : 開始／停止要求
        //
        //	コール元:	外部
        //	
        //	コール先:	EditMBDataInfoMap
        //
        //	引数 :	IN
        //				uniqueID	ユニークID
        //				runStatus	開始／停止
        //				mbImageInfo	イメージ情報
        //				bCallTimerPluginFlg	タイマーからのコールか
        //
        //	出力：	int	0:		Nomal End
        //				
        //
        //////////////////////////////////////////
        public int MBRunRequest(int uniqueID,
                                MBRunStatus runStatus,
                                MBImageInfo mbImageInfo,
                                bool bCallTimerPluginFlg)
        {
            // Turns a start or stop request into an MbInfoEdit for uniqueID. The edit only takes
            // effect for devices that already have a record or for groups of them.
            MBDataInfo mbDataInfoTmp = new MBDataInfo();
            MBFileList mbFileListTmp = new MBFileList();

            bool bSetFlag = true;

            mbDataInfoTmp.stInfo.uniqueID = uniqueID;

            // A start from the plugin timer asks for 0x38, and a start from elsewhere asks for
            // 0x08. A stop asks for 0x80 in both cases. A timer start on a record sitting at
            // exactly 0x30 with unchanged image settings takes the direct 0x30 to 0x38 shortcut in
            // EditMBDataInfoMapCore.
            if (bCallTimerPluginFlg == true)
            {
                // 本プラグインタイマーに伴うコール
                if (runStatus == MBRunStatus.Start)
                {
                    mbDataInfoTmp.stInfo.nPhase = 0x38;
                }
                else
                {
                    mbDataInfoTmp.stInfo.nPhase = 0x80;
                }
            }
            else
            {
                // 外部からコール
                if (runStatus == MBRunStatus.Start)
                {
                    mbDataInfoTmp.stInfo.nPhase = 0x08;
                }
                else
                {
                    mbDataInfoTmp.stInfo.nPhase = 0x80;
                }
            }

            // The request gets its own MBImageInfo object, filled from the caller's by Copy.
            mbDataInfoTmp.stInfo.imageInfo = new MBImageInfo();
            mbDataInfoTmp.stInfo.imageInfo.Copy(ref mbImageInfo);
            if (runStatus == MBRunStatus.Start)
            {
                // A start whose image info yields no files is dropped. A stop is always forwarded,
                // even with an empty list.
                mbFileListTmp.SetFile(ref mbImageInfo);
                if (mbFileListTmp.GetFileListSize() <= 0)
                {
                    bSetFlag = false;
                }
            }

            if (bSetFlag == true)
            {
                EditMBDataInfoMap(Common.EditMBDataInfoMapProcessKind.MbInfoEdit,
                                  mbDataInfoTmp,
                                  mbFileListTmp);
            }

            // Always returns 0, including when the request was dropped or the edit was ignored.
            return 0;
        }



        /////////////////////////////////////////////////////////////////
        //	Run : Run
        //
        //	コール元:	外部
        //	
        //	コール先:	その他
        //
        //	引数 :	なし
        //	出力：	0
        //
        /////////////////////////////////////////////////////////////////	
        public int Run()
        {
            // Both thread objects receive this instance to work on. The communication queue is
            // assigned to the communication control before its Run, so the control starts with the
            // queue it shares with this class.
            mbctGetDataInfoQueue.Run(this);

            mbctMBDataInfoMapWatch.Run(this);

            this.m_cMBCommunicateControl.m_tmpMBCommunicateDataInfoQueue = m_cMBCommunicateDataInfoQueue;
            this.m_cMBCommunicateControl.Run();

            return 0;
        }

        public void Stop()
        {
            // Stops the two threads first, then destroys the communication control.
            mbctGetDataInfoQueue.Stop();

            mbctMBDataInfoMapWatch.Stop();

            this.m_cMBCommunicateControl.MBComCtrlDestroy();
        }



        /////////////////////////////////////////////////////////////////
        //	AnalysisEscVpRecvCommandData : ESC/VP.net受信データ解析
        //
        //	コール元:	外部
        //	
        //	コール先:	なし
        //
        //	引数 :	nUniqueID	ユニークID
        //			escvpCmdKind	コマンド種別
        //			csRecv	受信データ
        //
        //	出力：	0
        //
        /////////////////////////////////////////////////////////////////	
        public int AnalysisEscVpRecvCommandData(int nUniqueID, ESCVPnetCommandControlEvent.EventKind escvpCmdKind, string csRecv)
        {
            // Parses one ESC/VP.net reply for a device and records power or broadcast status on
            // its record. Once both power and broadcast status have been seen, it advances phases
            // that were waiting for them. Always returns 0.
            int iPhase = 0;
            int iKind = 0;
            int iNext = 0;
            int iNextphase = 0;
            PjPwStatus pjState = PjPwStatus.Unknown;

            int iMBStatus = -1;

            int iLowStatus = -1;


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                   "MB Plugin++++++++++++++++++++++++++++++++++++++++++++++",
                   MethodBase.GetCurrentMethod().Name);


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                   string.Format("ItemID = [{0}]", nUniqueID),
                   MethodBase.GetCurrentMethod().Name);


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                   string.Format("Send = [{0}]", escvpCmdKind),
                   MethodBase.GetCurrentMethod().Name);


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                   string.Format("Recv = [{0}]", csRecv),
                   MethodBase.GetCurrentMethod().Name);


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                   "++++++++++++++++++++++++++++++++++++++++++++++++++++",
                   MethodBase.GetCurrentMethod().Name);


            //	マップ上のKeyを検索
            lock (this)
            {
            // The whole parse and update runs under lock(this). A reply for an ID with no record
            // is only logged.
            if (m_MBDataInfoMap.ContainsKey(nUniqueID))
            {
                //	受信データを解析し、リターン値を判定　＆　マップ上のデータ情報を変更
                MBDataInfo MBTmpInfo = m_MBDataInfoMap[nUniqueID];

                if (escvpCmdKind == ESCVPnetCommandControlEvent.EventKind.PWStatus)
                {
                    //	電源状態であった際の処理
                    string[] data = csRecv.Split(' ');

                    // The reply is split on spaces, and a power reply needs at least three tokens.
                    // The first token is read as a hex power code, and the other two are parsed
                    // but not kept. Fewer tokens give Unknown.
                    if (3 <= data.Count())
                    {
                        pjState = (PjPwStatus)Tools.StringToInt32(data[0], 16);
                        // A LAN standby report is stored as Standby, so the rest of the code sees
                        // a single standby state.
                        if (pjState == PjPwStatus.Network)
                        {
                            // LAN待機状態はStandbyとして扱う。
                            pjState = PjPwStatus.Standby;
                        }

                        Tools.StringToInt32(data[1], 16);	// 未使用
                        Tools.StringToInt32(data[2], 16);	// 未使用
                    }
                    else
                    {
                        pjState = PjPwStatus.Unknown;
                    }

                    //	ステータス取得フラグ
                    iNext = MBTmpInfo.stInfo.nESCVPRecvFlg;
                    // Bit 0x1 marks that a power status has arrived. Bit 0x2, set for broadcast
                    // status below, completes the pair that the check at the end waits for.
                    MBTmpInfo.stInfo.nESCVPRecvFlg = iNext | 0x1;

                    MBTmpInfo.stInfo.nPower = pjState;
                }
                else if (escvpCmdKind == ESCVPnetCommandControlEvent.EventKind.IMEvent)
                {
                    string[] data = csRecv.Split(' ');

                    // In an event reply the power code is the second of at least four tokens.
                    if (4 <= data.Count())
                    {
                        pjState = (PjPwStatus)Tools.StringToInt32(data[1], 16);
                        if (pjState == PjPwStatus.Network)
                        {
                            // LAN待機状態はStandbyとして扱う。
                            pjState = PjPwStatus.Standby;
                        }

                        Tools.StringToInt32(data[2], 16);	// 未使用
                        Tools.StringToInt32(data[3], 16);	// 未使用
                    }
                    else
                    {
                        pjState = PjPwStatus.Unknown;
                    }

                    MBTmpInfo.stInfo.nPower = pjState;

                    int nTmpPhase = MBTmpInfo.stInfo.nPhase;
                    iPhase = (int)(nTmpPhase & 0x7);
                    iKind = (int)(nTmpPhase & 0x78);
                    iNextphase = (int)(nTmpPhase & 0x780);

                    // Only a record whose bits 3 to 6 are 0x30 and whose power is Normal moves on
                    // to 0x38, with the other fields kept. For example, 0x3B3 (0x3 + 0x30 + 0x380)
                    // becomes 0x3BB.
                    if (iKind == 0x30)
                    {
                        if (pjState == PjPwStatus.Normal)
                        {
                            nTmpPhase = MBTmpInfo.stInfo.nPhase;
                            iPhase = (int)(nTmpPhase & 0x7);
                            iKind = (int)(nTmpPhase & 0x78);
                            iNextphase = (int)(nTmpPhase & 0x780);

                            MBTmpInfo.stInfo.nPhase = iPhase
                                                    + 0x38
                                                    + iNextphase;
                        }
                    }
                }
                else if (escvpCmdKind == ESCVPnetCommandControlEvent.EventKind.MBStatus)
                {
                    string[] data = csRecv.Split(' ');

                    if (2 <= data.Count())
                    {
                        // The two hex tokens are combined as high × 256 + low, so "01 02" gives
                        // 258, which is 0x102.
                        int higherStatus = Tools.StringToInt32(data[0], 16);
                        iLowStatus = Tools.StringToInt32(data[1], 16);
                        iMBStatus = higherStatus * 256 + iLowStatus;
                    }
                    else
                    {
                        // A malformed reply stores 0x20000, which is outside the 0 to 0xFFFF range
                        // that two byte-sized tokens can produce.
                        iMBStatus = 0x20000;
                    }

                    //	ステータス取得フラグ
                    iNext = MBTmpInfo.stInfo.nESCVPRecvFlg;
                    MBTmpInfo.stInfo.nESCVPRecvFlg = iNext | 0x2;

                    MBTmpInfo.stInfo.nMBStatus = iMBStatus;
                }

                // Acts only while both status bits are set. Bits 3 to 6 go from 0x18 to 0x20 or
                // from 0x48 to 0x50, and bits 7 to 10 go from 0x180 to 0x200.
                if (MBTmpInfo.stInfo.nESCVPRecvFlg == 0x3)
                {
                    //	MB状態、電源状態
                    int nTmpPhase = MBTmpInfo.stInfo.nPhase;
                    iPhase = (int)(nTmpPhase & 0x7);
                    iKind = (int)(nTmpPhase & 0x78);
                    iNextphase = (int)(nTmpPhase & 0x780);

                    if (iKind == 0x18)
                    {
                        nTmpPhase = MBTmpInfo.stInfo.nPhase;
                        iPhase = (int)(nTmpPhase & 0x7);
                        iKind = (int)(nTmpPhase & 0x78);
                        iNextphase = (int)(nTmpPhase & 0x780);

                        MBTmpInfo.stInfo.nPhase = iPhase
                                                + 0x20
                                                + iNextphase;

                    }

                    // iKind still holds the value read before the 0x18 step, so a single reply
                    // moves bits 3 to 6 by at most one step.
                    if (iKind == 0x48)
                    {
                        nTmpPhase = MBTmpInfo.stInfo.nPhase;
                        iPhase = (int)(nTmpPhase & 0x7);
                        iKind = (int)(nTmpPhase & 0x78);
                        iNextphase = (int)(nTmpPhase & 0x780);

                        MBTmpInfo.stInfo.nPhase = iPhase
                                                + 0x50
                                                + iNextphase;

                    }

                    if (iNextphase == 0x180)
                    {
                        nTmpPhase = MBTmpInfo.stInfo.nPhase;
                        iPhase = (int)(nTmpPhase & 0x7);
                        iKind = (int)(nTmpPhase & 0x78);
                        iNextphase = (int)(nTmpPhase & 0x780);

                        // For example, a stored 0x1A3 (0x3 + 0x20 + 0x180) becomes 0x3 + 0x20 +
                        // 0x200 = 0x223.
                        MBTmpInfo.stInfo.nPhase = iPhase
                                                + iKind
                                                + 0x200;
                    }
                }
            }
            else
            {
                //	ERR時の戻り値設定対象無し
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE,
                               string.Format(" - Not Find.(ItemID[{0}])", nUniqueID),
                               MethodBase.GetCurrentMethod().Name);

            }
            }

            // Returns 0 whether or not the device had a record, so callers cannot tell from the
            // result whether anything was updated.
            return 0;
        }

    }
}
