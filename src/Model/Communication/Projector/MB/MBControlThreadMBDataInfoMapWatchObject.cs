/*
 * Runs a polling state machine over every entry in mbControlTmp.m_MBDataInfoMap. Every 100 ms, Run
 * takes the lock on the MBControl object and splits each entry's nPhase word into three fields
 * with MBDefine masks: the capability (main) field, the start field and the end field. For each
 * entry it first applies a pending nNextPhase when all three fields allow it, then handles the
 * main field, then the start field, then the end field, writing a new combined nPhase at each
 * step. Network work is either requested directly through MonitorEngine.Engine.Communication.MBMgr
 * or handed to m_cMBCommunicateDataInfoQueue, and each wait phase compares a stored deadline with
 * the current time. Start runs Run on the calling thread, and Stop ends it through IsThreadExit.
 */
using System;
using System.Collections.Generic;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;

namespace GaldaLix.Model.Communication.Projector.MB
{
  /// <summary>
  /// MBマップのウォッチスレッドクラス
  /// </summary>
  class MBControlThreadMBDataInfoMapWatchObject : GaldaLix.Model.Common.BaseThreadObject
  {
    /// <summary>
    /// スレッド終了フラグ
    /// </summary>
    private volatile bool IsThreadExit;

    /// <summary>
    /// キャンセルトークン
    /// </summary>
    private System.Threading.CancellationTokenSource CancelToken;

    /// <summary>
    /// MBコントロールオブジェクト
    /// </summary>
    private MBControl mbControlTmp;

    /// <summary>
    ///コンストラクタ
    /// </summary>
    protected MBControlThreadMBDataInfoMapWatchObject()
    {
      // Init clears the exit flag and creates the token source. This constructor leaves
      // mbControlTmp unset, and Run locks and walks that object.
      Init();
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="mbControlTmp">MBコントロールオブジェクト</param>
    public MBControlThreadMBDataInfoMapWatchObject(MBControl mbControlTmp)
    {
      // Init runs before the control is stored. Run locks this same MBControl instance for the
      // whole time it walks its map, so any code that updates m_MBDataInfoMap needs to lock the
      // same object for a pass to see a consistent map.
      Init();
      this.mbControlTmp = mbControlTmp;
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~MBControlThreadMBDataInfoMapWatchObject()
    {
      // Setting the exit flag and disposing the token source both happen here. The field is then
      // nulled, so a later Stop skips Cancel through its null check.
      this.IsThreadExit = true;
      lock (this.CancelToken)
      {
        if (this.CancelToken != null)
        {
          this.CancelToken.Dispose();
          this.CancelToken = null;
        }
      }
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
      // Clears the exit flag and makes a new token source. Calling Init after Stop lets Run's loop
      // run again on the same object, because Run only checks IsThreadExit.
      IsThreadExit = false;
      CancelToken = new System.Threading.CancellationTokenSource();
    }

    /// <summary>
    /// 開始(成り行き)
    /// </summary>
    public override void Start()
    {
      // Run executes synchronously on the caller's thread, so Start does not return until the loop
      // ends, either through Stop or through an exception.
      Run();
    }

    /// <summary>
    /// 停止(キャンセルトークン用)
    /// </summary>
    public override void Stop()
    {
      // The flag is what ends Run. It is checked at the top of each 100 ms pass and before each
      // map entry, so the loop stops after the entry currently being handled finishes.
      IsThreadExit = true;
      // The null check covers the case where the finalizer has already disposed and cleared the
      // token source.
      if (this.CancelToken != null)
      {
        this.CancelToken.Cancel();
      }
    }

    ////kind更新関数/////////////////////////////////////////////////////////////
    /// <summary>
    /// kind更新関数
    /// </summary>
    /// <param name="refMBDataInfo">更新対象MBDataInfo</param>
    protected void NextKind(ref MBDataInfo refMBDataInfo)
    {
      // Promotes the queued next content into the current content. Kind and FilesInterval are
      // copied first because imageNextInfo is replaced on the following lines, and its old values
      // would otherwise be lost.
      refMBDataInfo.stInfo.imageInfo.Kind = refMBDataInfo.stInfo.imageNextInfo.Kind;
      refMBDataInfo.stInfo.imageInfo.FilesInterval = refMBDataInfo.stInfo.imageNextInfo.FilesInterval;
      // The new next-info object is filled by Copy from the current imageInfo. Until another
      // request is queued, both slots therefore describe the same content.
      refMBDataInfo.stInfo.imageNextInfo = new MBImageInfo();
      refMBDataInfo.stInfo.imageNextInfo.Copy(ref refMBDataInfo.stInfo.imageInfo);
      // Playback restarts at index 0. ImageNextWait increments this index, and the ESCVP reply
      // phases apply an extra status check only when it is above 0.
      refMBDataInfo.stInfo.nMBDispIndex = 0;
      // When there is no current file list, the next list is not promoted.
      if (refMBDataInfo.stInfo.mbFileListTmp != null)
      {
        refMBDataInfo.stInfo.mbFileListTmp.Copy(ref refMBDataInfo.stInfo.mbNextFileListTmp);//filepath更新
      }
    }

    /// <summary>
    /// ウォッチスレッド内メイン関数
    /// </summary>
    /// <returns></returns>
    public int Run()
    {
      // This is a margin in seconds for every ESCVP reply wait. With nMBTimeWaitSecond = 5 the
      // deadline is 5 * 2 + 180 = 190 s after the pass that sent the request, which is the 3 min
      // 10 s noted at each timeout.
      const int ESCVP_RECVWAIT_MARGIN_TIME = 180;
      int nRes;
      // uniqueId, the three phase fields and the projector power and status values are shared
      // across entries, so each entry sets them again before using them. uniqueId addresses the
      // ESCVPCmdRequest and ESCVPCmdUpdateMBStatus calls.
      int uniqueId = 0;
      DateTime day;
      DateTime day2;
      // This starting value is overwritten before every use.
      int nESCVPRecvTimeTmp = 20;
      int nPhaseMBStart = 0;
      int nPhaseMBMain = 0;
      int nPhaseMBEnd = 0;
      PjPwStatus enPjPower = PjPwStatus.Unknown;
      int nPjStatus = 0x10000;
      DateTime dtFileSaveConditionTime;
      // bFileshore is true when the entry's nNextPhase may be applied in this pass. It is
      // recomputed for each entry.
      Boolean bFileshore = false;
      MBDataInfo mBDataTmp;
      int nMBTimeWaitSecond = 5;

      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.");

      try
      {
        // The loop makes one pass per 100 ms. It leaves only through IsThreadExit or through an
        // exception caught at the end. A break inside the foreach ends only the current pass.
        while (true)
        {
          if (IsThreadExit)
          {
            break;
          }

          // The sleep comes before the lock, so the map is held only while entries are being
          // processed and not while the loop is idle.
          System.Threading.Thread.Sleep(100);

          //排他
          lock (mbControlTmp)
          {
            // Each handler ends in one of three ways. continue goes to the next entry. Falling
            // through reaches the next field's handlers. In the end-reply phase, break leaves the
            // foreach, so the remaining entries wait for the next pass.
            foreach (KeyValuePair<Int32, MBDataInfo> p in mbControlTmp.m_MBDataInfoMap)//map分回
            {
              // Checking the flag per entry lets a Stop take effect partway through a large map.
              // The break leaves only the foreach, and the check at the top of the while then ends
              // the loop.
              if(IsThreadExit)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "m_bMBControlEndFlg");
                break;
              }

              // mBDataTmp is the entry value that the handlers below update. refMBDataInfo2 is a
              // separate MBDataInfo filled by Copy from it. The phase fields are read from it, and
              // it is the object handed to the communication queue.
              MBDataInfo refMBDataInfo2 = new MBDataInfo();
              mBDataTmp = p.Value;
              refMBDataInfo2.Copy(ref mBDataTmp);
              uniqueId = refMBDataInfo2.stInfo.uniqueID;

              //フェーズ切替
              int nPhasetmp = refMBDataInfo2.stInfo.nPhase;
              // nPhase packs three fields that are separated here with masks. The handlers rebuild
              // nPhase by adding the fields back together. Adding gives the same result as
              // combining them bitwise only while each value stays inside its own mask.
              nPhaseMBStart = nPhasetmp & MBDefine.MBDataInfoPhaseMaskMBStart;
              nPhaseMBMain = nPhasetmp & MBDefine.MBDataInfoPhaseMaskCapability;
              nPhaseMBEnd = nPhasetmp & MBDefine.MBDataInfoPhaseMaskMBEnd;

              // bFileshore starts true and each check below can veto it. A pending nNextPhase is
              // applied only when the main field is idle, the start field is idle or in
              // ImageNextWait, and the end field is idle. A vetoed request stays in nNextPhase and
              // is tried again on later passes.
              bFileshore = true;

              //次フェーズが未設定の場合は切り替えしない。
              if (refMBDataInfo2.stInfo.nNextPhase == 0)
              {
                bFileshore = false;
              }
              else
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("ItemID:{0}, Next Pahse:0x{1:x}", refMBDataInfo2.stInfo.uniqueID, refMBDataInfo2.stInfo.nNextPhase));

                // While a capability exchange is in progress, the switch waits.
                if (nPhaseMBMain != MBDefine.MBDataInfoPhaseIdol)
                {
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Now Capability Phase...");
                  bFileshore = false;
                }


                // ImageNextWait is the only non-idle start state that still allows the switch. A
                // new request can therefore replace directory content while the loop waits between
                // images. Any other active start state blocks the switch.
                if (nPhaseMBStart != MBDefine.MBDataInfoPhaseMBStartIdol)
                {
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "nPhaseMBStart != MBDefine.MBDataInfoPhaseMBStartIdol");

                  if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageNextWait)
                  {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageNextWait");
                  }
                  else
                  {
                    bFileshore = false;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "nPhaseMBStart != MBDefine.MBDataInfoPhaseMBStartImageNextWait");
                  }
                }

                // Any activity in the end field blocks the switch.
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  bFileshore = false;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol");
                }
              }


              if( bFileshore == true )
              {
                // For a start request, NextKind promotes the queued content and both retry
                // counters are cleared. nPhase is then overwritten as a whole, so a start field
                // that was in ImageNextWait is dropped.
                if (refMBDataInfo2.stInfo.nNextPhase == MBDefine.MBDataInfoPhaseMBStartRequest)
                {

                  this.NextKind(ref mBDataTmp);
                  //現在のMB動画の情報をコピーする。
                  mBDataTmp.stInfo.nPowerOnTryNum = 0;
                  mBDataTmp.stInfo.nConnectTryCount = 0;
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartRequest; //フェーズ変更;

                }
                else if (refMBDataInfo2.stInfo.nNextPhase == MBDefine.MBDataInfoPhaseMBStartPoweronReply)
                {

                  // For a power-on reply, the content is promoted in the same way. nPowerOnTryNum
                  // is incremented rather than cleared, which records that power-on was already
                  // tried, and the PoweronRequest handler gives up when that count is above 0.
                  NextKind(ref mBDataTmp);
                  //現在のMB動画の情報をコピーする。
                  mBDataTmp.stInfo.nPowerOnTryNum++;
                  mBDataTmp.stInfo.nMBDispIndex = 0;
                  mBDataTmp.stInfo.nConnectTryCount = 0;
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartPoweronReply; //フェーズ変更                       

                }
                else if (refMBDataInfo2.stInfo.nNextPhase == MBDefine.MBDataInfoPhaseMBEndStartRequest)
                {
                  // For an end request, only the phase and the retry count change, and the current
                  // content is kept.
                  mBDataTmp.stInfo.nConnectTryCount = 0;
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBEndStartRequest;
                }

                // nNextPhase is cleared whatever its value was. A value other than the three
                // handled above is dropped without changing nPhase.
                mBDataTmp.stInfo.nNextPhase = 0; //次フェーズクリア

                //ファイルリストクリア
                mBDataTmp.stInfo.imageNextInfo.FilesInterval = 5;
                mBDataTmp.stInfo.imageNextInfo.String = "";
                mBDataTmp.stInfo.mbNextFileListTmp.DeleteFileList();

                //現在のMB動画の情報をコピーする。
                refMBDataInfo2.Copy(ref mBDataTmp);
                uniqueId = refMBDataInfo2.stInfo.uniqueID;

                //フェーズを現在のものから取得
                int nPhasetmp1 = refMBDataInfo2.stInfo.nPhase;
                nPhaseMBStart = nPhasetmp1 & MBDefine.MBDataInfoPhaseMaskMBStart;
                nPhaseMBMain = nPhasetmp1 & MBDefine.MBDataInfoPhaseMaskCapability;
                nPhaseMBEnd = nPhasetmp1 & MBDefine.MBDataInfoPhaseMaskMBEnd;

              }

              // One timestamp is taken per entry, and every deadline set or compared for this
              // entry uses it.
              day = DateTime.Now;


              /////////////////////////////////////////////////////////////////////
              //MBマップフェーズ(メインフェーズ)　処理
              //======================================================================
              if (nPhaseMBMain == MBDefine.MBDataInfoPhaseCapabilityRequest)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REQUEST(0)");
                // At the retry limit the whole nPhase becomes 0, clearing the start and end fields
                // too, and the count is reset. Trace: MBStartRequest without capability sets the
                // count to 1. A failed check here raises it to 2 and queues a request. Back in
                // MBStartRequest, count 2 drops the start field. The next CapabilityRequest pass
                // then lands here.
                if (mBDataTmp.stInfo.nCapabilityTryNum >= 2)
                {
                  //規定回数失敗
                  mBDataTmp.stInfo.nCapabilityTryNum = 0;
                  mBDataTmp.stInfo.nPhase = 0;    //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REQUEST(1)");
                  continue;

                }
                else if (mbControlTmp.ChkGetCapability(ref mBDataTmp))
                {
                  //管理オブジェクトからCapability取得OK
                  mBDataTmp.stInfo.nCapabilityTryNum = 0;
                  nPhaseMBMain = 0;
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REQUEST(2)");
                  continue;

                }
                else
                {
                  // When capability is not yet available, the try is counted, a one-hour deadline
                  // is set and the entry moves to WaitReply. The queued copy carries
                  // CapabilityRequest as its phase, not the wait phase written to the entry.
                  mBDataTmp.stInfo.nCapabilityTryNum++;

                  TimeSpan span = new TimeSpan(0, 1, 0, 0);//1時間後
                  day2 = day;
                  day2 += span;
                  mBDataTmp.stInfo.stTimeout = day2;
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityWaitreply + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                  refMBDataInfo2.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityRequest; //制御変数
                  mbControlTmp.m_cMBCommunicateDataInfoQueue.SetData(refMBDataInfo2);
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REQUEST(3)");
                  continue;
                }

              }  //MB_DATA_INFO_PHASE_CAPABILITY_REQUEST
              else if (nPhaseMBMain == MBDefine.MBDataInfoPhaseCapabilityWaitreply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_WAITREPLY(0)");
                // CmpSystemTime >= 0 is treated as now being at or after the stored deadline. On
                // timeout the main field is cleared and SameTimeCommunicateNumMinus is called for
                // the abandoned request. Until then the entry falls through to the start and end
                // handlers.
                if (mbControlTmp.CmpSystemTime(day, refMBDataInfo2.stInfo.stTimeout) >= 0)
                {
                  //Reply待ちTimeout
                  nPhaseMBMain = 0;
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                  mbControlTmp.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_WAITREPLY(1)");
                  continue;

                }

              }//MB_DATA_INFO_PHASE_CAPABILITY_WAITREPLY
              else if (nPhaseMBMain == MBDefine.MBDataInfoPhaseCapabilityReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REPLY(0)");
                // After a reply, ChkGetCapability is asked again. Either way the main field
                // returns to 0, and the retry count is reset only on success.
                if (mbControlTmp.ChkGetCapability(ref mBDataTmp) == true)
                {
                  //再度Capability取得完了チェック
                  mBDataTmp.stInfo.nCapabilityTryNum = 0;
                  nPhaseMBMain = 0;
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REPLY(1)");
                  continue;

                }
                else
                {
                  nPhaseMBMain = 0;
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_REPLY(2)");
                  continue;
                }
              }//MB_DATA_INFO_PHASE_CAPABILITY_REPLY 

              else if (nPhaseMBMain == MBDefine.MBDataInfoPhaseCapabilityFail)
              {
                // A failure only clears the main field, and nCapabilityTryNum keeps its value.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_CAPABILITY_FAIL(0)");
                nPhaseMBMain = 0;
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                continue;

              }//MB_DATA_INFO_PHASE_CAPABILITY_FAIL

              //////////////////////////////////////////////////////////////////////////
              //MBマップフェーズ(スタートフェーズ)　処理
              //======================================================================
              if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartIdol)
              {
                mbControlTmp.MBDataInfoMapWatchThreadMBImageDelete(ref mBDataTmp);
              }
              //-------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartRequest)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(0)");
                // The start request waits for the main field. While a capability exchange is busy
                // the entry is skipped, and the start request stays as it is.
                if (nPhaseMBMain != MBDefine.MBDataInfoPhaseIdol)
                {
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(1)");
                  continue;
                }
                else if (mbControlTmp.ChkGetCapability(ref mBDataTmp) == false)
                {
                  // When capability is missing and the count is 0 or 1, the count is set to 1 and
                  // a capability request runs with the start field kept, so the start resumes once
                  // the main field is idle. When the count is already 2, the start field is left
                  // out of the new phase, which ends this start attempt.
                  if (mBDataTmp.stInfo.nCapabilityTryNum <= 1)
                  {
                    mBDataTmp.stInfo.nCapabilityTryNum = 1;
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityRequest + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(3)");
                    continue;
                  }
                  else
                  {
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityRequest + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(2)");
                    continue;
                  }

                }
                else
                {
                  // With capability ready, an active end field cancels the start by dropping the
                  // start field. Otherwise the first status query, EscvpRequest1, begins; the main
                  // field is known to be idle here because of the check above.
                  if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                  {
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(4)");
                  }
                  else
                  {
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartEscvpRequest1 + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_START_REQUEST(5)");
                  }
                }
              }
              //----------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpRequest1)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST1(0)");

                // Every later start phase repeats this pattern: a non-idle end field aborts the
                // start by writing nPhase without the start field.
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST1(1)");
                }
                else
                {
                  // The wait phase is written before the request is sent. A non-zero result from
                  // ESCVPCmdRequest then replaces it with CapabilityIdol plus the end field, which
                  // drops the start field.
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartEscvpWaitReply1 + nPhaseMBEnd; //フェーズ変更;
                  mBDataTmp.stInfo.nESCVPRecvFlg = 0;

                  //プロジェクター状態取得要求
                  nRes = MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdRequest(uniqueId, FuncParamMBESCVPnetCmd.GetStatus);
                  if (nRes != 0)
                  {
                    //プロジェクター状態取得失敗
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityIdol + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST1(3)");
                  }
                  // The deadline is set even when the send has failed, at 190 s from this pass.
                  nESCVPRecvTimeTmp = nMBTimeWaitSecond * 2 + ESCVP_RECVWAIT_MARGIN_TIME;
                  TimeSpan span = new TimeSpan(0, 0, 0, nESCVPRecvTimeTmp);  //3分10秒後
                  day2 = day;
                  day2 += span;
                  mBDataTmp.stInfo.stTimeout = day2;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST1(4)");
                }
              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpWaitReply1)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_WAITREPLY1(0)");

                // If no reply arrives by the deadline, the start attempt ends. Run itself never
                // sets EscvpReply1; it only waits here and applies the timeout.
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeout) >= 0)
                {
                  // Timeoutしたとき
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_WAITREPLY1(1)");
                }
              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpReply1)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(0)");
                //プロジェクター状態取得完了
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(1)");
                }
                else
                {
                  //プロジェクタ情報取得
                  enPjPower = mBDataTmp.stInfo.nPower;  //電源
                  nPjStatus = mBDataTmp.stInfo.nMBStatus; //ステータス

                  // Reply1 reads the power state and status word stored on the entry. Abnormal
                  // power or the 0x20000 bit ends the start. The start continues only when status
                  // & 0xFF00 equals 0x100.
                  if (enPjPower == PjPwStatus.Abnormal || (nPjStatus & 0x20000) != 0)
                  {
                    //エラー状態の場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(2)");
                    continue;
                  }

                  if ((nPjStatus & 0xFF00) != 0x100)
                  {
                    //リソースを専有していない場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(3)");
                    continue;
                  }
                  else
                  {
                    // While a directory playlist is continuing (nMBDispIndex above 0), the low
                    // byte must also be 0x02. Example: status 0x0102 passes both checks. Status
                    // 0x0101 passes the 0xFF00 check but fails this one, which ends the start.
                    if (mBDataTmp.stInfo.nMBDispIndex > 0)
                    {//次を再生する時は
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(4)");

                      if ((nPjStatus & 0xFF) != 0x02)
                      {
                        //モードが変化したときは状態取得をし直す
                        mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(5)");
                        continue;
                      }
                    }

                    // Normal power goes straight to the image request. Standby or WarmUp go
                    // through power-on first. Any other power value ends the start.
                    if (enPjPower == PjPwStatus.Normal)
                    {
                      //通常の場合
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartImageRequest + nPhaseMBEnd; //フェーズ変更;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(6)");
                    }
                    else if (enPjPower == PjPwStatus.Standby || enPjPower == PjPwStatus.WarmUp)
                    {
                      //起動直前の場合
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartPoweronRequest + nPhaseMBEnd; //フェーズ変更;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(8)");
                    }
                    else
                    {
                      //異常状態の場合
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY1(9)");
                      continue;
                    }

                  }
                }


              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartPoweronRequest)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REQUEST(0)");

                // Power-on is sent at most once per start request. The count is raised before
                // sending, and arriving here again with a count above 0 ends the start instead.
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REQUEST(1)");

                }
                else if (mBDataTmp.stInfo.nPowerOnTryNum > 0)
                {
                  //規定回数試行
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REQUEST(2)");
                }
                else
                {
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartPoweronWaitReply + nPhaseMBEnd; //フェーズ変更;
                  mBDataTmp.stInfo.nPowerOnTryNum++;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REQUEST(3)");
                  //プロジェクター起動要求送出
                  MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdRequest(uniqueId, FuncParamMBESCVPnetCmd.PowerOn);
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REQUEST(4)");
                }

              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartPoweronWaitReply)
              {
                // Run makes no change to the entry while it is in this state.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_WAITREPLY(0)");
                //起動指示完了待ち

              }
              //----------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartPoweronReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REPLY(0)");
                //プロジェクター起動要求送出、指示送出済み
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REPLY(1)");
                }
                else
                {
                  if (nPhaseMBMain != MBDefine.MBDataInfoPhaseIdol)
                  {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REPLY(2)");
                    continue;
                  }
                  else if (mbControlTmp.ChkGetCapability(ref mBDataTmp) == false)
                  {
                    // With capability missing, a capability request runs with the start field kept
                    // and the count fixed at 1, so this state is entered again once the main field
                    // is idle.
                    mBDataTmp.stInfo.nCapabilityTryNum = 1;
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityRequest + nPhaseMBStart + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REPLY(3)");
                    continue;
                  }
                }

                // This starts the second status check, the one made after power-on.
                mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartEscvpRequest2 + nPhaseMBEnd; //フェーズ変更;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_POWERON_REPLY(4)");

              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpRequest2)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST2(0)");
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST2(1)");
                }
                else
                {
                  // This is the same request sequence as EscvpRequest1. The wait phase is written
                  // first. A failed send gives CapabilityIdol plus the end field, and the 190 s
                  // deadline is set either way.
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartEscvpWaitReply2 + nPhaseMBEnd; //フェーズ変更;
                  mBDataTmp.stInfo.nESCVPRecvFlg = 0;
                  //プロジェクター状態取得要求
                  nRes = MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdRequest(uniqueId, FuncParamMBESCVPnetCmd.GetStatus);
                  if (nRes != 0)
                  {
                    //プロジェクター状態取得失敗
                    mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseCapabilityIdol + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST2(2)");
                  }
                  nESCVPRecvTimeTmp = nMBTimeWaitSecond * 2 + ESCVP_RECVWAIT_MARGIN_TIME;
                  TimeSpan span = new TimeSpan(0, 0, 0, nESCVPRecvTimeTmp);  //3分10秒後
                  day2 = day;
                  day2 += span;
                  mBDataTmp.stInfo.stTimeout = day2;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST2(3)");
                }

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REQUEST2(4)");

              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpWaitReply2)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MBDataInfoPhaseMBStartEscvpWaitReply2(0)");
                // Timeout handling is the same as for WaitReply1: only the start field is dropped.
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeout) >= 0)
                {
                  // Timeoutしたとき
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MBDataInfoPhaseMBStartEscvpWaitReply2(1)");
                }
              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartEscvpReply2)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(0)");
                //プロジェクター状態取得完了
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(1)");
                }
                else
                {
                  //プロジェクタ情報取得
                  enPjPower = mBDataTmp.stInfo.nPower;  //電源
                  nPjStatus = mBDataTmp.stInfo.nMBStatus; //ステータス

                  // These are the same error, resource and display-index checks as in Reply1. Here
                  // only Normal power continues, so a projector still in Standby or WarmUp after
                  // power-on ends this start.
                  if (enPjPower == PjPwStatus.Abnormal || (nPjStatus & 0x20000) != 0)
                  {
                    //エラー状態の場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(2)");
                    continue;
                  }

                  if ((nPjStatus & 0xFF00) != 0x100)
                  {
                    //リソースを専有していない場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(3)");
                    continue;
                  }
                  else
                  {
                    if (mBDataTmp.stInfo.nMBDispIndex > 0)
                    {//次を再生する時は
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(4)");
                      if ((nPjStatus & 0xFF) != 0x02)
                      {
                        //モードが変化したときは状態取得をし直す
                        mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(5)");
                        continue;
                      }
                    }

                    if (enPjPower == PjPwStatus.Normal)
                    {
                      //通常の場合
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartImageRequest + nPhaseMBEnd; //フェーズ変更;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(6)");
                    }
                    else
                    {
                      //異常状態の場合
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_ESCVP_REPLY2(7)");
                      continue;
                    }
                  }
                }
              }
              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageRequest)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REQUEST(0)");
                // The image request goes to the communication queue with a one-hour deadline.
                // nConnectTryCount counts the sends, and the queued copy carries ImageRequest as
                // its phase.
                if (nPhaseMBEnd != MBDefine.MBDataInfoPhaseMBEndIdol)
                {
                  //MB終了始動中 -> 始動中止
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REQUEST(1)");
                }
                else
                {
                  TimeSpan span = new TimeSpan(0, 1, 0, 0);//1時間後
                  day2 = day;
                  day2 += span;
                  mBDataTmp.stInfo.stTimeout = day2;
                  mBDataTmp.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartImageWaitReply + nPhaseMBEnd; //フェーズ変更;
                  mBDataTmp.stInfo.nConnectTryCount++;
                  refMBDataInfo2.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBStartImageRequest; //制御変数
                  mbControlTmp.m_cMBCommunicateDataInfoQueue.SetData(refMBDataInfo2);
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REQUEST(2)");
                }
              }
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageWaitReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(0)");
                // On timeout, SameTimeCommunicateNumMinus is called and the request is resent
                // until nConnectTryCount reaches 5. Trace: timeouts after sends 1 to 4 return to
                // ImageRequest, which raises the count again, and the timeout after the fifth send
                // ends the start. The end command request uses the same counter.
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeout) >= 0)
                {
                  // Timeoutしたとき
                  mbControlTmp.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                  if (mBDataTmp.stInfo.nConnectTryCount >= 5)
                  {//接続リトライが規定回数に達して場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(1) TryCount("+ mBDataTmp.stInfo.nConnectTryCount + ")");
                  }
                  else
                  {
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartImageRequest + nPhaseMBEnd; //フェーズ変更;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_WAITREPLY(2)  TryCount(" + mBDataTmp.stInfo.nConnectTryCount + ")");
                  }
                }
              }
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(0)");
                // After a reply, MBDataInfoMapWatchThreadMBImageDelete runs, the projector is told
                // the run has started, and the content kind decides what follows.
                mbControlTmp.MBDataInfoMapWatchThreadMBImageDelete(ref mBDataTmp);

                //プロジェクターに始動中を通知
                MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdUpdateMBStatus(uniqueId, MBRunStatus.Start);

                // File and Text finish the start cycle by dropping the start field.
                if (mBDataTmp.stInfo.imageInfo.Kind == MBKind.File) // one picture (this version has no MBKind.None): shown once, like Text
                {
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(1)");
                }
                else if (mBDataTmp.stInfo.imageInfo.Kind == MBKind.Dir)
                {

                  // Dir schedules the next image at now + FilesInterval minutes; the TimeSpan
                  // arguments are days, hours, minutes, seconds. A pass at time T with
                  // FilesInterval 5 gives T + 5 min.
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartImageNextWait + nPhaseMBEnd; //フェーズ変更;
                  TimeSpan span = new TimeSpan(0, 0, mBDataTmp.stInfo.imageInfo.FilesInterval, 0);
                  dtFileSaveConditionTime = day;
                  dtFileSaveConditionTime += span;
                  mBDataTmp.stInfo.stTimeNextDisp = dtFileSaveConditionTime;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(2)");
                }
                else if (mBDataTmp.stInfo.imageInfo.Kind == MBKind.Text)
                {
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_REPLY(1)");
                }
              }
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartImageNextWait)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_NEXT_WAIT(0)");

                // When the interval has elapsed, the display index advances and the whole start
                // cycle runs again from MBStartRequest, including the status check. Because
                // nMBDispIndex is now above 0, the reply phases also require the status low byte
                // to be 0x02.
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeNextDisp) >= 0)
                {

                  // 指定時間経過し再生完了としたとき
                  mBDataTmp.stInfo.nMBDispIndex++;
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + MBDefine.MBDataInfoPhaseMBStartRequest + nPhaseMBEnd; //フェーズ変更;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_IMAGE_NEXT_WAIT(1)");
                }
              }

              //------------------------------------------------------------------------------------------
              else if (nPhaseMBStart == MBDefine.MBDataInfoPhaseMBStartFail)
              {
                // A failure only drops the start field.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBSTART_FAIL(0)");
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBEnd;
              }  //MB_DATA_INFO_PHASE_MBSTART_FAIL

              //////////////////////////////////////////////////////////////////////////
              //MBマップフェーズ(エンドフェーズ)　処理
              //======================================================================
              if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndStartRequest)
              {
                // End-field handlers run after the start handlers in the same pass unless an
                // earlier continue skipped them. They build nPhase from the local nPhaseMBMain and
                // nPhaseMBStart values taken earlier for this entry.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_START_REQUEST(0)");
                //MB終了要求
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + MBDefine.MBDataInfoPhaseMBEndEscvpRequest;
              }  //MB_DATA_INFO_PHASE_MBEND_START_REQUEST
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndEscvpRequest)
              {
                // This follows the same GetStatus pattern as the start side. The wait phase is
                // written first, the end field is dropped when the send fails, and the 190 s
                // deadline is set either way.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REQUEST(0)");
                //プロジェクター状態取得
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + MBDefine.MBDataInfoPhaseMBEndEscvpWaitReply;
                mBDataTmp.stInfo.nESCVPRecvFlg = 0;
                //プロジェクター状態取得要求
                nRes = MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdRequest(uniqueId, FuncParamMBESCVPnetCmd.GetStatus);
                if (nRes != 0)
                {
                  //プロジェクター状態取得失敗
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REQUEST(1)");
                }

                nESCVPRecvTimeTmp = nMBTimeWaitSecond * 2 + ESCVP_RECVWAIT_MARGIN_TIME;
                TimeSpan span = new TimeSpan(0, 0, 0, nESCVPRecvTimeTmp);  //3分10秒後
                day2 = day;
                day2 += span;
                mBDataTmp.stInfo.stTimeout = day2;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REQUEST(2)");

              }  //MB_DATA_INFO_PHASE_MBEND_ESCVP_REQUEST
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndEscvpWaitReply)
              {
                //（プロジェクター状態取得要求）送出済み
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_WAITREPLY(0)");

                // On timeout the end field is dropped, and the main and start fields are kept.
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeout) >= 0)
                {
                  //Reply待ちTimeout
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_WAITREPLY(1)");
                }
              }  //MB_DATA_INFO_PHASE_MBEND_ESCVP_WAITREPLY
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndEscvpReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(0)");
                //プロジェクター状態取得完了
                //プロジェクタ情報取得
                enPjPower = mBDataTmp.stInfo.nPower;  //電源
                nPjStatus = mBDataTmp.stInfo.nMBStatus; //ステータス
                // The end command is sent only when all of these hold: power is Normal, the
                // 0x20000 bit is clear, status & 0xFF00 is 0x100 and the low byte is 0x02. Each
                // failed check drops the end field. The error case uses continue; the others use
                // break, which also skips the remaining map entries until the next pass.
                if (enPjPower == PjPwStatus.Abnormal || (nPjStatus & 0x20000) != 0)
                {
                  //エラー状態の場合
                  mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                  Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(1)");
                  continue;
                }
                else
                {
                  if ((nPjStatus & 0xFF00) != 0x100)
                  {
                    //リソースを専有していない場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(2)");
                    break;
                  }
                  else
                  {
                    if ((nPjStatus & 0xFF) != 0x02)
                    {
                      //モードが変化したときは状態取得をし直す
                      mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(3)");
                      break;
                    }
                    else
                    {
                      if (enPjPower != PjPwStatus.Normal)
                      {
                        //通常以外の場合
                        mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(4)");
                        break;
                      }
                      else
                      {
                        mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + MBDefine.MBDataInfoPhaseMBEndCmdRequest;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY(5)");
                      }                     
                    }
                  }
                }
              }  //MB_DATA_INFO_PHASE_MBEND_ESCVP_REPLY
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndCmdRequest)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_CMD_REQUEST(0)");

                // The end command goes through the communication queue with a one-hour deadline.
                // nConnectTryCount, shared with the image request, is raised here, and the queued
                // copy carries EndCmdRequest as its phase.
                TimeSpan span = new TimeSpan(0, 1, 0, 0);//1時間後
                day2 = day;
                day2 += span;
                mBDataTmp.stInfo.stTimeout = day2;
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + MBDefine.MBDataInfoPhaseMBEndWaitReply;
                mBDataTmp.stInfo.nConnectTryCount++;
                refMBDataInfo2.stInfo.nPhase = MBDefine.MBDataInfoPhaseMBEndCmdRequest;//制御変数
                mbControlTmp.m_cMBCommunicateDataInfoQueue.SetData(refMBDataInfo2);
              }  //MB_DATA_INFO_PHASE_MBEND_CMD_REQUEST
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndWaitReply)
              {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_CMD_WAITREPLY(0)");
                //要求結果をProjectorから受けたかどうかの確認
                if (mbControlTmp.CmpSystemTime(day, mBDataTmp.stInfo.stTimeout) >= 0)
                {
                  // Timeoutしたとき
                  mbControlTmp.m_cMBCommunicateControl.SameTimeCommunicateNumMinus();

                  // This is the same five-send retry as ImageWaitReply. Counting starts from 0
                  // when the end was entered through nNextPhase, which cleared the counter.
                  if (mBDataTmp.stInfo.nConnectTryCount >= 5)
                  {//接続リトライが規定回数に達して場合
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_CMD_WAITREPLY(1)");
                  }
                  else
                  {
                    mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart + MBDefine.MBDataInfoPhaseMBEndCmdRequest;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_CMD_WAITREPLY(2)");
                  }
                }
              }  //MB_DATA_INFO_PHASE_MBEND_CMD_WAITREPLY
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndCmdReply)
              {
                // After a reply, the projector is told the run has ended and the end field is
                // dropped, leaving the main and start fields as they were.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_CMD_REPLY(0)");
                //要求結果をProjectorから受けた

                //プロジェクターに始動終了を通知
                MonitorEngine.Engine.Communication.MBMgr.ESCVPCmdUpdateMBStatus(uniqueId, MBRunStatus.End);

                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart; //メインフェーズへ戻る
              }  //MB_DATA_INFO_PHASE_MBEND_CMD_REPLY  
              else if (nPhaseMBEnd == MBDefine.MBDataInfoPhaseMBEndFail)
              {
                // A failure only drops the end field.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, ">>>>> - " + "MB_DATA_INFO_PHASE_MBEND_FAIL(0)");
                mBDataTmp.stInfo.nPhase = nPhaseMBMain + nPhaseMBStart;
              }  //MB_DATA_INFO_PHASE_MBEND_FAIL

            }//コレクション繰り返し

          }

        }

      }
      catch (Exception e)
      {
        // Any exception from a handler or a call ends the whole watch loop, not just the current
        // entry. It is logged, Run logs End and returns 0, and Start then returns.
        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!(" + e.ToString() + ").");
      }

      Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.");

      return 0;

    }


  }
}
