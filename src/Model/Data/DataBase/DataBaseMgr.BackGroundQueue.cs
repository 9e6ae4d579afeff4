/*
 * Runs the database manager's background cycle and its schema upgrade. Writes are buffered in
 * per-category DataBaseDataQueue fields that InitialieQueue creates. WriteQueueAllDatas drains
 * seven of them through per-category writers, and DBBackGroundProcessAction runs eight
 * per-category background steps. UpdateDBVersion compares the stored internal version with the
 * reference value in EnvironmentBasicInfoTableRecordData[22][1]. It then climbs through numbered
 * upgrade steps in order; each step stamps its own version number. If any step ran, monitor item
 * data is reprocessed once at the end.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using System;
using System.Collections.Generic;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// Databaseアクセスのメイン(DBキューと実DBアクセス)
    /// </summary>
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region DB Access
        /// <summary>
        /// DBのバックグラウンド処理を実行
        /// </summary>
        /// <returns></returns>
        override protected bool DBBackGroundProcessAction()
        {
            // ret starts true, and any step that returns true clears it. Every step is still
            // called, so an early step returning true never stops a later category from running.
            bool ret = true;

            // Steps run in a fixed order, from the environment category first to the lamp log
            // last.
            if (DBBackGroundProcessEnvironment() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessMonitorItemBasic() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessMonitorItemProjector() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessMonitorItemGroupView() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessSchedule() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessErrorLog() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessFWScheduleInfoHistory() == true)
            {
                ret = false;
            }
            if (DBBackGroundProcessLampLog() == true)
            {
                ret = false;
            }

            // Returns true only when all eight steps returned false. For example, if only the
            // schedule step returns true, the result is false, though the error log, FW schedule
            // history and lamp log steps still ran.
            return ret;
        }

        /// <summary>
        /// データ書き込みキュー初期化処理
        /// </summary>
        /// <returns></returns>
        DBMgrRetCode InitialieQueue()
        {
            // Each queue is created only while its field is null. Calling this again keeps the
            // existing queue objects and anything already queued in them. Nine queues are covered.
            DBMgrRetCode ret = DBMgrRetCode.Success;

            if (EnvironmentSetDatas == null)
            {
                EnvironmentSetDatas = new DataBaseDataQueue();
            }
            if (EnvironmentSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize EnvironmentSetDatas Error.");
                return DBMgrRetCode.Fail;
            }
            if (MonitorItemBasicSetDatas == null)
            {
                MonitorItemBasicSetDatas = new DataBaseDataQueue();
            }
            if (MonitorItemBasicSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize MonitorItemBasicSetDatas Error.");
                return DBMgrRetCode.Fail;
            }
            if (MonitorItemProjectorSetDatas == null)
            {
                MonitorItemProjectorSetDatas = new DataBaseDataQueue();
            }
            if (MonitorItemProjectorSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize MonitorItemProjectorSetDatas Error.");
                return DBMgrRetCode.Fail;
            }
            if (MonitorItemGroupViewSetDatas == null)
            {
                MonitorItemGroupViewSetDatas = new DataBaseDataQueue();
            }
            if (MonitorItemGroupViewSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize MonitorItemGroupViewSetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            if (ScheduleSetDatas == null)
            {
                ScheduleSetDatas = new DataBaseDataQueue();
            }
            if (ScheduleSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize ScheduleSetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            if (FWScheduleSetDatas == null)
            {
                FWScheduleSetDatas = new DataBaseDataQueue();
            }
            if (FWScheduleSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize FWScheduleSetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            if (FWScheduleHistorySetDatas == null)
            {
                FWScheduleHistorySetDatas = new DataBaseDataQueue();
            }
            if (FWScheduleHistorySetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize FWScheduleHistorySetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            if (ErrorLogSetDatas == null)
            {
                ErrorLogSetDatas = new DataBaseDataQueue();
            }
            if (ErrorLogSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize ErrorLogSetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            if (LampLogSetDatas == null)
            {
                LampLogSetDatas = new DataBaseDataQueue();
            }
            if (LampLogSetDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize LampLogSetDatas Error.");
                return DBMgrRetCode.Fail;
            }

            // Reaching here means all nine queue fields hold an instance, so the result is
            // Success.
            return ret;
        }

        /// <summary>
        /// キューに積まれたデータをDBアクセスし書き込みを行う
        /// </summary>
        /// <returns></returns>
        override protected bool WriteQueueAllDatas()
        {
            // ret stays true only if all seven writers return Success and nothing throws.
            bool ret = true;

            try
            {
                // Each writer's code is checked on its own. A non-Success code is logged with its
                // value and clears ret, and the next category is still written.
                DBMgrRetCode retCode = DBMgrRetCode.Unknown;
                retCode = WriteQueueEnvironmentDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueEnvironmentDatas ret[" + retCode + "]");
                    ret = false;
                }

                retCode = WriteQueueMonitorItemBasicDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueMonitorItemBasicDatas ret[" + retCode + "]");
                    ret = false;
                }

                retCode = WriteQueueMonitorItemProjectorDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueMonitorItemProjectorDatas ret[" + retCode + "]");
                    ret = false;
                }

                retCode = WriteQueueMonitorItemGroupViewDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueMonitorItemGroupViewDatas ret[" + retCode + "]");
                    ret = false;
                }

                retCode = WriteQueueScheduleDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueScheduleDatas ret[" + retCode + "]");
                    ret = false;
                }

                retCode = WriteQueueErrorLogDatas();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueErrorLogDatas ret[" + retCode + "]");
                    ret = false;
                }

                // The lamp log queue is written last, so it is the first to be skipped when an
                // earlier writer throws.
                retCode = WriteQueueLampLogDatas();
                if (retCode != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas WriteQueueLampLogDatas ret[" + retCode + "]");
                    ret = false;
                }
            }
            catch
            {
                // An exception ends the try block where it was thrown, so the writers after it do
                // not run in this call. For example, an exception in WriteQueueScheduleDatas
                // leaves the error log and lamp log queues unwritten this time.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueAllDatas Exception.");
                ret = false;
            }

            // false means at least one writer failed or threw.
            return ret;
        }

        /// <summary>
        /// DBバージョンUP処理(DB定義に新規アイテムが追加、重複アイテム削除、スキーマ変換が発生のケース)
        /// </summary>
        /// <param name="currentDBInternalVersion"></param>
        /// <returns></returns>
        DBMgrRetCode UpdateDBVersion(string currentDBInternalVersion)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion Start.");

            try
            {
                bool monitorItemProcess = false;

                // Compares against the value column of record 22, the same record each step
                // stamps. On a match, nothing is parsed and no step or monitor item processing
                // runs.
                if (currentDBInternalVersion == EnvironmentBasicInfoTableRecordData[22][1])
                {
                    //Ver有り且つ最新バージョンの場合はチェック不要
                    return DBMgrRetCode.Success;
                }

                int nowDBVersion = 0;
                // A null version is handled as 500, so the whole chain from the 510 step onward
                // runs.
                if (currentDBInternalVersion == null)
                {
                    nowDBVersion = 500; // 500未満でバージョン情報を持っていないパターンはあり得ない
                }
                else
                {
                    // int.Parse throws on non-numeric text. The catch below turns that into
                    // ExceptionError before any step has run.
                    nowDBVersion = int.Parse(currentDBInternalVersion);
                }

                // バージョン毎に順次更新。
                if (nowDBVersion == 500)
                {
                    // The 510 step runs only for exactly 500; a value such as 505 or 400 skips it
                    // and enters at the 520 step. Each step sets nowDBVersion to its target before
                    // calling, so the later less-than tests keep the chain climbing.
                    nowDBVersion = 510;
                    ret = UpdateDBVersionTo510();
                    if (ret != DBMgrRetCode.Success)
                    {
                        // A failing step returns its code at once. Later steps and the monitor
                        // item processing are skipped, and the stored version remains the last one
                        // that was stamped.
                        return ret;
                    }
                    monitorItemProcess = true;
                }
                // Trace: a stored "530" skips the 500, 520 and 530 blocks and runs the 540, 550,
                // 551 and 552 steps. It then calls the monitor item update with true and V1.
                if (nowDBVersion < 520)
                {
                    nowDBVersion = 520;
                    ret = UpdateDBVersionTo520();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;
                }

                // V5.3.0 4システム制御対応
                if (nowDBVersion < 530)
                {
                    nowDBVersion = 530;
                    ret = UpdateDBVersionTo530();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;

                    // 追加されたリスト表示項目に既定の設定を登録。
                    EnvironmentInfo environmentInfo = new EnvironmentInfo();
                    // The 530 step also seeds defaults for list columns added in that version. It
                    // reads each list-column table into a fresh EnvironmentInfo and writes only
                    // when the read succeeds.
                    if (ReadDBEnvironmentInfoListColumnDetailInfoTable(environmentInfo) == DBMgrRetCode.Success)
                    {
                        // The list names the IDs to seed; adding an ID here writes its default
                        // record, keyed by the enum's int value. The write results are not
                        // checked, so they do not affect ret.
                        List<ListColumnItemDetailID> vv = new List<ListColumnItemDetailID>();
                        vv.Add(ListColumnItemDetailID.AVMute);

                        foreach (ListColumnItemDetailID listColumnItemDetailID in vv)
                        {
                            EnvironmentListColumnDetailInfo info = new EnvironmentListColumnDetailInfo(listColumnItemDetailID);
                            EnvironmentInfo.SetDefaultSettingListColumnInfoDetail(ref info);
                            WriteDBEnvironmentInfoListColumnDetailInfoRecord(info, (int)listColumnItemDetailID);
                        }
                    }

                    // The error-column defaults follow the same read-then-write pattern, here
                    // seeding AVMute only.
                    if (ReadDBEnvironmentInfoListColumnErrorInfoTable(environmentInfo) == DBMgrRetCode.Success)
                    {
                        List<ListColumnItemErrorID> vv = new List<ListColumnItemErrorID>();
                        vv.Add(ListColumnItemErrorID.AVMute);

                        foreach (ListColumnItemErrorID listColumnItemErrorID in vv)
                        {
                            EnvironmentListColumnErrorInfo info = new EnvironmentListColumnErrorInfo(listColumnItemErrorID);
                            EnvironmentInfo.SetDefaultSettingListColumnInfoError(ref info);
                            WriteDBEnvironmentInfoListColumnErrorInfoRecord(info, (int)listColumnItemErrorID);
                        }
                    }

                    // The FW update schedule columns use the same pattern, with their own list of
                    // IDs.
                    if (ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable(environmentInfo) == DBMgrRetCode.Success)
                    {
                        List<ListColumnItemFWUpdateScheduleID> vv = new List<ListColumnItemFWUpdateScheduleID>();

                        foreach (ListColumnItemFWUpdateScheduleID listColumnItemFWUpdateScheduleID in vv)
                        {
                            EnvironmentListColumnFWUpdateScheduleInfo info = new EnvironmentListColumnFWUpdateScheduleInfo(listColumnItemFWUpdateScheduleID);
                            EnvironmentInfo.SetDefaultSettingListColumnInfoFWUpdateSchedule(ref info);
                            WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord(info, (int)listColumnItemFWUpdateScheduleID);
                        }
                    }
                }

                // These flags stay false and NONE unless the 540 step runs in this call.
                bool escvpnetVersionUpdate = false;
                ESCVPnetVersion escvpnetVersion = ESCVPnetVersion.NONE;

                // V5.4.0 ESC/VP.netの最新ESC/VP.net対応機器統一化対応
                if (nowDBVersion < 540)
                {
                    nowDBVersion = 540;
                    ret = UpdateDBVersionTo540();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;
                    // Only the 540 step asks the monitor item update to apply ESC/VP.net version
                    // V1. A database already at 540 or above never sets it here.
                    escvpnetVersionUpdate = true;
                    escvpnetVersion = ESCVPnetVersion.V1;
                }
                // V5.4.0 の全リリース前にバージョンを変更したDBの救済対応
                if (nowDBVersion < 550)
                {
                    // Like every step, this one runs for any version below its target, whichever
                    // earlier steps ran first.
                    nowDBVersion = 550;
                    ret = UpdateDBVersionTo550();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;
                }

                // V5.5.0 写真一覧対応
                if (nowDBVersion < 551)
                {
                    nowDBVersion = 551;
                    ret = UpdateDBVersionTo551();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;
                }

                // V5.5.2 ランプ使用時間ログ & 通知設定のランプ使用時間ログオーバー対応
                if (nowDBVersion < 552)
                {
                    nowDBVersion = 552;
                    ret = UpdateDBVersionTo552();
                    if (ret != DBMgrRetCode.Success)
                    {
                        return ret;
                    }
                    monitorItemProcess = true;
                }


                // モニター機器情報処理
                if (monitorItemProcess == true)
                {
                    // Runs once, after the last step, and only if at least one step ran. A stored
                    // version above 552 that still differs from the reference value runs no step
                    // and returns Success.
                    UpdateDBVersion_UpdateMonitorItemData(escvpnetVersionUpdate, escvpnetVersion);
                }

                // Success here also covers the path where no step applied.
                ret = DBMgrRetCode.Success;
            }
            catch(Exception e)
            {
                // Any exception, including one from parsing or from a step, becomes
                // ExceptionError. The flags and monitor item update are dropped in that case.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersion", e);
            }

            return ret;
        }

        /// <summary>
        /// DB更新処理(5.0.0～5.0.9用)
        /// </summary>
        /// <returns></returns>
        DBMgrRetCode UpdateDBVersionTo510()
        {
            // ret starts as Success. Every addition below is attempted even after an earlier one
            // failed, and each failure sets ret to Fail.
            DBMgrRetCode ret = DBMgrRetCode.Success;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) Start. Ver[" + "510" + "]");

            // Records 20 and 21 of EnvironmentBasicInfoTableRecordData supply the item key at
            // index 0 and its initial value at index 1.
            try
            {
                // 環境設定情報テーブルに項目追加
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[20][0], EnvironmentBasicInfoTableRecordData[20][1]) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[21][0], EnvironmentBasicInfoTableRecordData[21][1]) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertRecordItem(ProjectorStanbySettingEnable) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }

                // モニター機器情報プロジェクターテーブルに項目追加(Webカメラ対応)
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[29], DBTableItemProjectorInfo[30], true) != DBMgrRetCode.Success)
                {
                    // Projector columns are passed as adjacent entries of the projector definition
                    // array (29/30, 31/32, 33/34), with element 0 as the first argument.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertTableColumn(WebCameraSupport) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }

                // 自動補正
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[31], DBTableItemProjectorInfo[32], true) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertTableColumn(AutoCorrection) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }

                // 追加機能情報
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[33], DBTableItemProjectorInfo[34], true) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertTableColumn(AdditionalFunctions) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }

                // スケジュール情報テーブルに項目追加
                if (InsertTableColumn(DBTableScheduleInfo[0], DBTableScheduleInfo[37], DBTableScheduleInfo[38], true) != DBMgrRetCode.Success)
                {
                    // The schedule table gets one column the same way, from entries 37 and 38 with
                    // element 0 first.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) InsertTableColumn(ScheduleInfo - AutoCorrection) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }

                // バージョン情報の書き換え
                if (ret == DBMgrRetCode.Success)
                {
                    // The version is stamped as "510" under record 22's key only when all five
                    // additions succeeded. Otherwise the stored version stays unchanged, and
                    // UpdateDBVersion stops on the Fail returned here.
                    String db_ver = "510";
                    ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref db_ver);
                    if (ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.UpdateDBVersion(xxx) WriteEnvBasicInfoTableRecordValue(DBVersion) ret[" + ret + "]");
                        ret = DBMgrRetCode.Fail;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception skips any remaining additions and the version stamp.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersion(xxx)", e);
            }

            // Returns Success only when all additions and the version write succeeded.
            return ret;
        }
        #endregion DB Access

    }

}
