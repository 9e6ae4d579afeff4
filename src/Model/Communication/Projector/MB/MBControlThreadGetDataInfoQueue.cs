/*
 * Polls a request queue owned by an MBControl and applies each request to that control's data map.
 * The worker object repeatedly fetches a request, builds a fresh MBDataInfo from the request's
 * uniqueID with default values, and passes it to EditMBDataInfoMap as a monitor add, edit or
 * delete. The wrapper class creates that worker for a given MBControl and hands it to the base
 * thread machinery. The loop runs until Stop sets the exit flag.
 */
using GaldaLix.Common;
using GaldaLix.Model.Common;
using System;
using System.Threading;

namespace GaldaLix.Model.Communication.Projector.MB
{
    internal class MBControlThreadGetDataInfoQueueObject:BaseThreadObject
    {
        /// <summary>
        /// Checked at the top of every loop pass, so Stop takes effect only after the current
        /// request finishes or the current 100 ms sleep ends.
        /// </summary>
        private volatile bool IsThreadExit;
        private CancellationTokenSource CancelToken;
        /// <summary>
        /// Source of both the request queue and the map that requests are applied to; Run needs it
        /// to be set, so only the public constructor gives a usable worker.
        /// </summary>
        private MBControl mbControlTmp;

        protected MBControlThreadGetDataInfoQueueObject()
        {
            Init();
        }

        public MBControlThreadGetDataInfoQueueObject(MBControl mbControlTmp)
        {
            Init();
            this.mbControlTmp = mbControlTmp;
        }

        /// <summary>
        /// Sets the exit flag and disposes the cancellation source, clearing the field so it is
        /// disposed only once.
        /// </summary>
        ~MBControlThreadGetDataInfoQueueObject()
        {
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

        /// <summary>
        /// スレッド用情報初期化
        /// </summary>
        public void Init()
        {
            IsThreadExit = false;
            CancelToken = new CancellationTokenSource();
        }

        /// <summary>
        /// スレッド用処理開始
        /// </summary>
        public override void Start()
        {
            // Runs the polling loop directly, so Start returns only after the loop has ended.
            Run();
        }

        /// <summary>
        /// スレッド用処理停止
        /// </summary>
        public override void Stop()
        {
            // Cancels the token in addition to setting the flag; the loop itself reads only the
            // flag.
            IsThreadExit = true;
            if (CancelToken != null)
            {
                CancelToken.Cancel();
            }
        }

        /// <summary>
        /// Returns 0 once the exit flag ends the loop.
        /// </summary>
        public int Run()
        {
            int retVal;
            Common.MBDataInfoQueue mbDataInfoQueue = new Common.MBDataInfoQueue();
            Common.MBDataInfo MBDataInfo = new Common.MBDataInfo();
            // The same file-list instance is passed to every EditMBDataInfoMap call in this run.
            Data.MBFileList mbFileListTmp = new Data.MBFileList();
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "Run");

            while (true)
            {
                if (IsThreadExit == true)
                {
                    break;
                }

                //要求ﾃﾞｰﾀ取得
                retVal = mbControlTmp.m_cMBControlDataInfoQueue.GetData(ref mbDataInfoQueue);
                // A GetData result of 1 means the queue is empty and a negative result means an
                // error; both wait 100 ms and poll again, so an error does not stop the loop.
                if (retVal == 1)    //要求ﾃﾞｰﾀなしの場合
                {
                    Thread.Sleep(100);
                }
                else if (retVal < 0)    //異常あり
                {
                    Thread.Sleep(100);
                }
                else
                {
                    // A new object is built for each request, so values from an earlier request
                    // never reach a later one; only uniqueID comes from the request.
                    MBDataInfo = new Common.MBDataInfo();
                    MBDataInfo.stInfo.uniqueID = mbDataInfoQueue.uniqueID;
                    MBDataInfo.stInfo.nPhase = 0;
                    MBDataInfo.stInfo.nCapabilityTryNum = 0;
                    MBDataInfo.stInfo.nESCVPRecvFlg = 0;
                    MBDataInfo.stInfo.nPower = Common.PjPwStatus.Unknown;
                    MBDataInfo.stInfo.nMBStatus = 0x10000;
                    MBDataInfo.stInfo.nPowerOnTryNum = 0;
                    MBDataInfo.stInfo.nPrjPanelX = 0;
                    MBDataInfo.stInfo.nPrjPanelY = 0;
                    MBDataInfo.stInfo.imageInfo.Kind = Model.Data.info.MBKind.File;
                    MBDataInfo.stInfo.imageInfo.FilesInterval = 5;
                    MBDataInfo.stInfo.nMBDispIndex = 0;
                    MBDataInfo.stInfo.mbFileListTmp = null;
                    MBDataInfo.stInfo.mbImage = null;
                    MBDataInfo.stInfo.ulMyIP = 0;
                    MBDataInfo.stInfo.ulMySubnetMask = 0;
                    MBDataInfo.stInfo.ulMyGateway = 0;
                    MBDataInfo.stInfo.nConnectTryCount = 0;
                    MBDataInfo.stInfo.nNextPhase = 0;
                    MBDataInfo.stInfo.imageNextInfo.Kind = Model.Data.info.MBKind.File;
                    MBDataInfo.stInfo.imageNextInfo.FilesInterval = 5;
                    MBDataInfo.stInfo.mbNextFileListTmp = null;

                    //要求ﾃﾞｰﾀ元に後処理実施
                    switch (mbDataInfoQueue.ProcessKind)
                    {
                        // Because the switch is the last statement in the loop, continue and break
                        // both go on to the next poll; the only effect of a non-zero result here
                        // is that UpdateMenu is skipped.
                        case MBDataInfoQueueProcessFlg.Add: //要求追加
                            //MB反映処理
                            retVal = mbControlTmp.EditMBDataInfoMap(Common.EditMBDataInfoMapProcessKind.MonitorAdd, MBDataInfo, mbFileListTmp, true);
                            if (retVal != 0)
                            {
                                continue;
                            }
                            // The menu is refreshed only after an add succeeds, not after an edit
                            // or a delete.
                            MonitorEngine.Engine.UpdateMenu(MBDataInfo.stInfo.uniqueID);
                            break;
                        case MBDataInfoQueueProcessFlg.Edit:    //要求編集
                            //MB反映処理
                            retVal = mbControlTmp.EditMBDataInfoMap(Common.EditMBDataInfoMapProcessKind.MonitorEdit, MBDataInfo, mbFileListTmp, true);
                            if (retVal != 0)
                            {
                                continue;
                            }
                            break;
                        case MBDataInfoQueueProcessFlg.Del: //要求削除
                            //MB反映処理
                            retVal = mbControlTmp.EditMBDataInfoMap(Common.EditMBDataInfoMapProcessKind.MonitorDel, MBDataInfo, mbFileListTmp, true);
                            if (retVal != 0)
                            {
                                continue;
                            }
                            break;
                        // Requests of any other kind are dropped without being applied.
                        default:
                            continue;
                    }
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "Run");
            return 0;
        }
    }

    /// <summary>
    /// MB要求制御ﾃﾞｰﾀ
    /// </summary>
    internal class MBControlThreadGetDataInfoQueue : GaldaLix.Model.Common.BaseThread
    {
        /// <summary>
        /// No thread object is passed to the base class here; Run supplies one later.
        /// </summary>
        public MBControlThreadGetDataInfoQueue() : base(null)
        {
        }
        ~MBControlThreadGetDataInfoQueue()
        {
            Stop();
        }

        /// <summary>
        /// Returns 0 once the worker has been handed to Start, or -1 if creating or starting it
        /// throws, with the exception text logged.
        /// </summary>
        public int Run(MBControl mbControlTmp)
        {
            try
            {
                ThreadObject = new MBControlThreadGetDataInfoQueueObject(mbControlTmp);
                Start(ApartmentState.Unknown);
            }
            catch (Exception exc)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", exc.ToString()), "Run");
                return -1;
            }
            return 0;
        }
    }
}
