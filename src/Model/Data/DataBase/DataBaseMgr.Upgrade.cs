/*
 * Upgrades an existing database one step at a time: each method adds records to the basic-info
 * table, adds columns, creates tables and edits stored mail notification flags, then writes a new
 * version string. Each method keeps a single result value that starts at Success and can only drop
 * to Fail or ExceptionError. A failed step does not stop the later ones, but the version string is
 * written only when every tracked step reported Success, so after any failure the stored version
 * keeps its earlier value. An exception skips all remaining steps and the version write. The
 * methods take their table and record definitions from shared arrays by position, and the
 * positions continue from one method to the next: projector columns 35–38, 39–42, 43–48, 49–52,
 * and basic-info rows 23–26, then 27–32.
 */
using System;

namespace GaldaLix.Model.Data.DataBase
{
    using Common = GaldaLix.Common;
    /// <summary>
    /// データベース管理クラス
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        // GaldaLix1.2.0 -> DB v2.0 update

        /// <summary>
        /// v2.0(v1.1->v2.0) INSERTレコード(v1.1ではなかったカラム分)
        /// </summary>
        /// <returns>結果</returns>
        private AbstractDataBaseAccess.DBMgrRetCode UpdateDBVersionTo520()
        {
            // ret starts as Success and is only ever lowered to Fail or ExceptionError below. No
            // later step sets it back, so one failure anywhere decides the final result even
            // though the remaining steps still run.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            Common.Tools.DebugLog(   Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  "DataBaseMgr.UpdateDBVersionTo520 Start.", "UpdateDBVersionTo520");
            // Every schema step sits in one try block. An exception from any call skips all the
            // steps after it, including the version write, and the catch turns it into
            // ExceptionError.
            try
            {
                // Adds a column to the table named by DBTableEnvironmentBasicInfo[0], passing
                // entries 5 and 6 of the same array as the next two arguments. A non-Success
                // result marks the run as failed but does not stop the steps that follow.
                if (InsertTableColumn(DBTableEnvironmentBasicInfo[0], DBTableEnvironmentBasicInfo[5], DBTableEnvironmentBasicInfo[6], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 InsertTableColumn(WebCameraSupport) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // The row at EnvironmentBasicInfoTableRecordData[23] is inserted only when
                // GetDBIdentityGUID returns false. When it returns true the insert is skipped, and
                // this branch cannot change ret.
                if (GetDBIdentityGUID(out string dbidentityguid) == false)
                {
                    // Each row of EnvironmentBasicInfoTableRecordData supplies its element 0 and
                    // element 1 as the two values after the table argument. Rows 23 to 26 are the
                    // ones this method adds, and the next upgrade continues at row 27.
                    if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[23][0], EnvironmentBasicInfoTableRecordData[23][1]) != DBMgrRetCode.Success)
                    {
                        Common.Tools.DebugLog(Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.UpdateDBVersionTo520 InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[{ret}]", "UpdateDBVersionTo520");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }
                // Rows 24, 25 and 26 are inserted unconditionally, one after another, whether or
                // not row 23 was inserted. Each failure sets ret to Fail on its own.
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[24][0], EnvironmentBasicInfoTableRecordData[24][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[25][0], EnvironmentBasicInfoTableRecordData[25][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[26][0], EnvironmentBasicInfoTableRecordData[26][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // This row does not come from the same array as the rows above. It comes from
                // EnvironmentBasicInfoTableRecordData2 and is inserted through
                // InsertRecordItemValue2 instead of InsertRecordItem, into the same table.
                if (InsertRecordItemValue2(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData2[0][0], EnvironmentBasicInfoTableRecordData2[0][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 InsertRecordItem(ConfirmedProjectorStanbySettingEnableMsg) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // A fresh EnvironmentInfo serves only as a buffer. The mail event table is read
                // into it, every MailNotificationSetting is edited in memory, and the same object
                // is written back.
                Data.info.EnvironmentInfo envInfo = new Data.info.EnvironmentInfo();
                // If the read does not return Success, the edit and the write are both skipped.
                // This read-modify-write never assigns ret, so its outcome does not decide whether
                // the version is written.
                if (ReadDBEnvironmentInfoMailEventInfoTable(envInfo) == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    foreach(Data.info.MailNotificationSetting mailNotificationSetting in envInfo.MailNotificationSettings)
                    {
                        // Turns on flag 3 of EventNotification for every stored setting. With no
                        // settings the loop does nothing, and the unchanged data is still written
                        // back.
                        mailNotificationSetting.EventNotification[3] = true;
                    }
                    WriteDBEnvironmentInfoMailEventInfoTable(envInfo);
                }
                // Two columns are added to the table named by DBTableItemProjectorInfo[0], from
                // entry pairs 35–36 and 37–38. The next upgrade continues the same array at entry
                // 39.
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[35], DBTableItemProjectorInfo[36], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTableColumn(SpecEnvTempMax) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[37], DBTableItemProjectorInfo[38], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTableColumn(PJInfoReAcquisitionFlg) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // Same column-adding pattern for the table named by DBTableScheduleInfo[0], using
                // entries 39 and 40 of that array.
                if (InsertTableColumn(DBTableScheduleInfo[0], DBTableScheduleInfo[39], DBTableScheduleInfo[40], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTableColumn(SlotSourceName) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // From here on, whole tables are created by DBTableIndex value instead of adding
                // columns. Each of the six CreateTable calls is attempted in turn, and a failure
                // of one does not prevent the others.
                if (CreateTable(DBTableIndex.EnvironmentListColumnFWUpdateScheduleInfo) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520(xxx) InsertTableColumn(MonitorDBTableIndex.EnvironmentListColumnFWUpdateScheduleInfo) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.FWScheduleInfo) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTableColumn(MonitorDBTableIndex.FWScheduleInfo) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.FWScheduleInfoHistory) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersioTo520() InsertTable(MonitorDBTableIndex.FWScheduleInfoHistory) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.ItemFWInfo) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTable(MonitorDBTableIndex.MonitorItemFWInfo) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.ProjectorSourceSlotInfo) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTable(MonitorDBTableIndex.ProjectorSourceSlotInfo) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.ProjectorSourceSlotInfoControl) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520() InsertTable((MonitorDBTableIndex.ProjectorSourceSlotInfoControl) ret[{ret}]", "UpdateDBVersionTo520");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // The version value is written only when every tracked step above reported
                // Success. Otherwise the stored value is left as it was and the method returns
                // Fail.
                if (ret == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    string valStr = "520";
                    // Both arguments are passed by ref. The first is element 0 of row 22 of the
                    // shared record array, which the callee may reassign; valStr is a local, so
                    // any change the callee makes to it stays here. ret is overwritten with the
                    // write's own result, so a failing write turns an otherwise successful run
                    // into Fail.
                    ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref valStr);
                    if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Common.Tools.DebugLog( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE,  $"DataBaseMgr.UpdateDBVersionTo520 WriteEnvBasicInfoTableRecordValue(DBVersion) ret[{ret}]", "UpdateDBVersionTo520");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception replaces whatever ret held, even Fail, with ExceptionError.
                // Callers can therefore tell a run cut off by an exception from a completed run in
                // which some steps failed.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Common.Tools.DebugLog_Exception( Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_ERROR,  "DataBaseMgr.UpdateDBVersionTo520",e);
            }

            // Returns Success only when all tracked steps and the final write succeeded. Returns
            // Fail when at least one step failed without throwing, and ExceptionError when
            // something threw.
            return ret;
        }

        //EasyMP Monitor 1.31 -> DB v3.0 update

        /// <summary>
        /// v3.0(v2.0->v3.0) INSERTレコード(EasyMP Monitor Ver1.3initのカラム分)
        /// </summary>
        /// <returns>結果</returns>
        private AbstractDataBaseAccess.DBMgrRetCode UpdateDBVersionTo530()
        {
            // Same contract as the previous upgrade: ret starts at Success and can only move to
            // Fail or ExceptionError.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            // The method name is passed first here, which selects a different DebugLog overload
            // from the one used in the first upgrade; the first parameter's type differs between
            // the two calls.
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");
            // Rows 27 to 32 of EnvironmentBasicInfoTableRecordData are inserted unconditionally
            // into the table named by DBTableEnvironmentBasicInfo[0]. They follow on from rows 23
            // to 26 of the previous upgrade, and each failed insert only sets ret to Fail.
            try
            {
                //INSERTレコード(EasyMP Monitor Ver1.3initのカラム分)
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[27][0], EnvironmentBasicInfoTableRecordData[27][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(LatestFWInquiryFlag) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[28][0], EnvironmentBasicInfoTableRecordData[28][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(LatestFWInquiryLastTime) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[29][0], EnvironmentBasicInfoTableRecordData[29][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(LatestFWInquiryInterval) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[30][0], EnvironmentBasicInfoTableRecordData[30][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(WebLinkLogNotificationFlag) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[31][0], EnvironmentBasicInfoTableRecordData[31][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(WebLinkLogNotificationInterval) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertRecordItem(DBTableEnvironmentBasicInfo[0], EnvironmentBasicInfoTableRecordData[32][0], EnvironmentBasicInfoTableRecordData[32][1]) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertRecordItem(WebLinkLogNotificationLastTime) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                //以下、不足しているテーブル情報を修正
                Data.info.EnvironmentInfo envInfo = new Data.info.EnvironmentInfo();
                // Same read-modify-write of the mail event table as in the previous upgrade, now
                // setting EventNotification[4] for every setting. A failed read skips the edit and
                // leaves ret unchanged.
                if (ReadDBEnvironmentInfoMailEventInfoTable(envInfo) == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    foreach (Data.info.MailNotificationSetting mailNotificationSetting in envInfo.MailNotificationSettings)
                    {
                        mailNotificationSetting.EventNotification[4] = true;
                    }
                    WriteDBEnvironmentInfoMailEventInfoTable(envInfo);
                }
                //新規に追加するカラムの非エントリー
                //■テーブル：ios_environmentProxySetting_info
                if (CreateTable(DBTableIndex.EnvironmentProxySettingInfo) != DBMgrRetCode.Success)
                {
                    // This upgrade creates one new table by DBTableIndex before adding columns. A
                    // failure here is recorded, and the column additions below still run.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(MonitorDBTableIndex.EnvironmentProxySettingInfo) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                //■テーブル：ios_monitor_item_projector_info
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[39], DBTableItemProjectorInfo[40], true) != DBMgrRetCode.Success)
                {
                    // Projector-info columns continue from entry pairs 39–40 and 41–42 of
                    // DBTableItemProjectorInfo, right after the 37–38 pair used by the previous
                    // upgrade.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(PackageNumber) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[41], DBTableItemProjectorInfo[42], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(CustomCode) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                //■テーブル：ios_fw_schedule_info
                if (InsertTableColumn(DBTableFWScheduleInfo[0], DBTableFWScheduleInfo[25], DBTableFWScheduleInfo[26], true) != DBMgrRetCode.Success)
                {
                    // Adds a column to the table named by DBTableFWScheduleInfo[0] from entries 25
                    // and 26. It runs before the FWLatestInfo table is created, but neither step
                    // checks the other's result.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(LatestFWInformation) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (CreateTable(DBTableIndex.FWLatestInfo) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(MonitorDBTableIndex.FWLatestInfo) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // As before, the version string is stored only when every step in this method
                // succeeded. A failed step leaves the value written by the previous upgrade in
                // place.
                if (ret == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    string valStr = "530";
                    // Writes through the same shared row-22 element that every upgrade in this
                    // file uses. Each successful upgrade therefore overwrites the value stored by
                    // the one before it, here with 530.
                    ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref valStr);
                    if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" WriteEnvBasicInfoTableRecordValue(DBVersion) ret[{ret}]");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception overrides any earlier Fail and skips the remaining steps, so the
                // version is not written on this path.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Common.Tools.DebugLog_Exception(Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersionTo530", e);
            }
            // The End trace is logged after the catch, so it appears whether the run succeeded,
            // failed or threw.
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo530", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " End.");

            // The result is Success, Fail or ExceptionError with the same meaning as in the
            // previous upgrade.
            return ret;
        }

        // EasyMP Monitor 1.4init -> DB v4.0 update

        /// <summary>
        /// v4.0(v3.0->v4.0) INSERTレコード(EasyMP Monitor Ver1.4initのカラム分)
        /// </summary>
        /// <returns>結果</returns>
        private AbstractDataBaseAccess.DBMgrRetCode UpdateDBVersionTo540()
        {
            // ret starts at Success and can only be lowered by the steps below; the version write
            // at the end depends on it staying Success.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");
            // This upgrade inserts no basic-info rows and creates no tables. It edits mail flags
            // and adds three columns.
            try
            {
                //以下、不足しているテーブル情報を修正
                //■メールイベント情報テーブル(多重格納)
                Data.info.EnvironmentInfo envInfo = new Data.info.EnvironmentInfo();
                // Edits three flags on each setting in one pass: EventNetwork[3] is cleared while
                // EventNotification[5] and EventAbnormality[25] are set. All settings are then
                // saved together with a single write.
                if (ReadDBEnvironmentInfoMailEventInfoTable(envInfo) == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    foreach (Data.info.MailNotificationSetting mailNotificationSetting in envInfo.MailNotificationSettings)
                    {
                        // This is the only flag edit in this file that switches a flag off. A
                        // setting that already had it off ends up the same.
                        mailNotificationSetting.EventNetwork[3] = false;
                        mailNotificationSetting.EventNotification[5] = true;
                        mailNotificationSetting.EventAbnormality[25] = true;     //Fw整合エラー
                    }
                    // The write's outcome is not assigned to ret, so, as in the earlier upgrades,
                    // the mail flag edit does not affect whether the version is written.
                    WriteDBEnvironmentInfoMailEventInfoTable(envInfo);
                }
                //■アイテム情報テーブル：ios_monitor_item_projector_info
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[43], DBTableItemProjectorInfo[44], true) != DBMgrRetCode.Success)
                {
                    // Three projector-info columns are added from entry pairs 43–44, 45–46 and
                    // 47–48, continuing the numbering used by the previous upgrade. Each failure
                    // sets ret to Fail without stopping the next addition.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(ExternalCameraSupport) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[45], DBTableItemProjectorInfo[46], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(SerialNumberRegistered) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[47], DBTableItemProjectorInfo[48], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(ESC/VP.net Version) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // Stores 540 only when the flag edit was skipped or done and all three columns
                // were added successfully.
                if (ret == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    string valStr = "540";
                    ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref valStr);
                    if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" WriteEnvBasicInfoTableRecordValue(DBVersion) ret[{ret}]");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception replaces ret with ExceptionError and skips the version write.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Common.Tools.DebugLog_Exception(Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersionTo540", e);
            }
            // Logged on every path, including after an exception.
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo540", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " End.");

            return ret;
        }

        // EasyMP Monitor Ver1.7init DB v5.0

        /// <summary>
        /// v5.0(v4.0->v5.02) INSERTレコード(EasyMP Monitor Ver1.7initのカラム分)
        /// </summary>
        /// <returns>結果</returns>
        private AbstractDataBaseAccess.DBMgrRetCode UpdateDBVersionTo550()
        {
            // This upgrade has no record inserts and no mail flag edit. It only adds two columns
            // and creates one table.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");
            try
            {
                //以下、不足しているテーブル情報を修正
                //■アイテム情報テーブル：ios_monitor_item_projector_info
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[49], DBTableItemProjectorInfo[50], true) != DBMgrRetCode.Success)
                {
                    // Projector-info columns from pairs 49–50 and 51–52, following the 47–48 pair
                    // added by the previous upgrade.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(SMFModel) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                if (InsertTableColumn(DBTableItemProjectorInfo[0], DBTableItemProjectorInfo[51], DBTableItemProjectorInfo[52], true) != DBMgrRetCode.Success)
                {
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(SMFCustomCode) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                //■SMF Fw情報テーブル : ios_monitor_item_smffw_info
                if (CreateTable(DBTableIndex.ItemSmfFWInfo) != DBMgrRetCode.Success)
                {
                    // The new table is created after the column additions. Like theirs, its
                    // failure only sets ret to Fail and does not stop the method.
                    Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" InsertTableColumn(MonitorDBTableIndex.ItemSmfFWInfo) ret[{ret}]");
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                // Only when all three steps succeeded is 550 stored in the shared row-22 value.
                // Otherwise the value written by the previous upgrade remains.
                if (ret == AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    string valStr = "550";
                    ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref valStr);
                    if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, $" WriteEnvBasicInfoTableRecordValue(DBVersion) ret[{ret}]");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception anywhere in the try block returns ExceptionError, and the stored
                // version is left unchanged.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Common.Tools.DebugLog_Exception(Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersionTo550", e);
            }
            Common.Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo550", Common.LOG_TYPE.LOG_TYPE_DB, Common.LOG_LEVEL.LOG_LEVEL_TRACE, " End.");

            // The result is Success, Fail or ExceptionError, following the same rules as the three
            // upgrades above.
            return ret;
        }
    }
}
