/*
 * Copies the settings in an EnvironmentInfo's BasicInfo into the in-memory basic-info record
 * table, one setting per row. The method first checks the argument and its BasicInfo. It then
 * turns each setting into a string: bools, ints, enums cast to int, a double and ISO 8601 dates go
 * through Convert helpers, the password is encrypted, and two intervals use their own ToString.
 * Each string is handed, together with a ref to the VALUE cell of the matching row in
 * EnvironmentBasicInfoTableRecordData, to WriteEnvBasicInfoTableRecordValue. A failing setting
 * does not stop the run, and the method reports Success only if no setting failed.
 */
using System;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// DataBaseクラス
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {

        /// <summary>
        /// 環境情報を更新する。
        /// BasicInfoTableの更新行動
        /// </summary>
        /// <param name="environmentInfo">更新する環境情報ファイルクラス</param>
        /// <returns>DBMgrRetCode</returns>
        private DBMgrRetCode WriteDBEnvironmentInfoBasicInfoTable(EnvironmentInfo environmentInfo) {
            // dbRet is the running result for the whole call and only ever moves to Fail while
            // fields are written. For example, if 28 fields succeed and one fails, it ends as
            // Fail; if none fails it is still Unknown at the end and is turned into Success there.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;

            // Start trace, paired with the End trace that records the final code. The early
            // returns for null input skip that End trace, so a start line with no matching end in
            // the log means the argument check failed.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                "DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable Start.",
                Tools.GetThisMethodName());
            // The try covers the whole write sequence. An exception from any conversion or write
            // abandons the fields after it, but fields already handed to the writer keep their new
            // values.
            try
            {
                // 作業用変数
                string retStr = null;
                // ret holds the result of only the most recent field and is overwritten at every
                // step. Failures are kept by copying them into dbRet, not by reading ret
                // afterwards.
                DBMgrRetCode ret = DBMgrRetCode.Unknown;

                // 引数クラスチェック
                if (environmentInfo == null)
                {
                    // A null argument fails the call before any record cell is touched, so the
                    // table keeps its previous contents.
                    dbRet = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable environmentInfo Param Error."),
                        Tools.GetThisMethodName());
                    // This return bypasses the shared End trace and the Success collapse, so the
                    // caller gets Fail directly.
                    return dbRet;
                }

                // Every field below is read from BasicInfo, so a null BasicInfo is rejected here
                // for the same reason, again with no cell changed.
                if (environmentInfo.BasicInfo == null)
                {
                    // Same outcome as the null environmentInfo case; only the error log text tells
                    // the two apart.
                    dbRet = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable BasicInfo Param Error."),
                        Tools.GetThisMethodName());
                    return dbRet;
                }

                // V4 Monitorから設定をインポート済みフラグ
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.MonitorV4ImportedFlg);
                // Row index comes from EnvBasicInfoRecodeID and column index from
                // DB_COLUMN_ID.VALUE. The cell and retStr are both passed by ref, so the writer
                // can replace either. retStr is reassigned before every later use, so any change
                // the writer makes to it never carries into the next field.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.MONITOR_V4_IMPORTED_FLG][(int)DB_COLUMN_ID.VALUE], ref retStr);
                // A failed field is recorded in dbRet but not returned, so the remaining settings
                // are still written. This one call can therefore leave the table partly updated.
                if (ret != DBMgrRetCode.Success)
                {
                    // Per-field failures are logged at trace level, while the null-argument errors
                    // above use error level.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(MonitorV4ImportedFlg) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // アプリケーションパスワード
                retStr = EncryptString(environmentInfo.BasicInfo.ApplicationPassword);
                // A null from EncryptString marks the whole call as failed. The write for this row
                // below still runs with whatever retStr holds.
                if (retStr == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable EncryptData(ApplicationPassword) Error."),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }
                // The password row receives the encrypted string produced above, not the plain
                // value from BasicInfo.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_PASSWORD][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationPassword) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // アプリケーションロック
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.ApplicationLockFlag);
                // Booleans go through ConvertBoolDataString, so every flag row holds that helper's
                // string form, whatever it is, rather than a raw bool.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_LOCK][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationLockFlag) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // UI起動位置X
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.ApplicationStartWindowPositionX);
                // Window position and size values go through ConvertIntDataString, one row per
                // coordinate.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_POS_X][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationStartWindowPositionX) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // UI起動位置Y
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.ApplicationStartWindowPositionY);
                // The Y position follows the same pattern in its own APP_POS_Y row.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_POS_Y][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationStartWindowPositionY) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // UIサイズX
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.ApplicationStartWindowSizeX);
                // The window width is written through the same int conversion.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_SIZE_X][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationStartWindowSizeX) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // UIサイズY
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.ApplicationStartWindowSizeY);
                // The window height is written through the same int conversion.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_SIZE_Y][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ApplicationStartWindowSizeY) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // デフォルト起動モード
                retStr = ConvertIntDataString((int)environmentInfo.BasicInfo.MainWindowDefaultShowStatusSetting);
                // The enum is cast to int before conversion, so the row stores its numeric value.
                // Renumbering MainWindowDefaultShowStatusSetting members would change what
                // previously stored numbers mean when they are read back.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_START_MODE][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(MainWindowDefaultShowStatusSetting) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // タスクトレイ格納
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.TasktrayStorage);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.TASKTRAY_STRAGE][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(TasktrayStorage) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 表示モード
                retStr = ConvertIntDataString((int)environmentInfo.BasicInfo.MainUIDispMode);
                // MainUIDispMode is stored as its numeric enum value, with the same renumbering
                // concern as the start mode.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.DISP_MODE][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(MainUIDispMode) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // ｵｰﾄｽﾀｰﾄ
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.OsStartApplicationAutomaticStart);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.AUTO_START][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(OsStartApplicationAutomaticStart) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // タスクトレイ表示
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.TasktrayDispFlag);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.DISP_TASKTRAY][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(TasktrayDispFlag) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 更新周期
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.UpdateInterval);
                // The int interval is written through ConvertIntDataString. No range check is made
                // here, so zero or negative values are passed on as they are.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.UPDATE_INTERVAL][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(UpdateInterval) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 温度レベル表示
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.MainUIDispTempLvIconDisp);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.DISP_TEMP_LV][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(MainUIDispTempLvIconDisp) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // ランプ点灯警告状態の継続時間（秒）
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.UserTurnOnLampWarningTime);
                // The warning duration, in seconds per the original comment, is stored as an int
                // string with no range check in this method.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.USER_TURNON_LAMP_WARINIG_TIME][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(UserTurnOnLampWarningTime) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 履歴（使用時間）
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.UsageHistory);
                // The usage-history count is written through ConvertIntDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.HISTORY_USE_TIME][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(UsageHistory) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 履歴（エラー回数）
                retStr = ConvertIntDataString(environmentInfo.BasicInfo.ErrorHistory);
                // The error-history count is written through ConvertIntDataString into its own
                // HISTORY_ERROR row.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.HISTORY_ERROR][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(UsageHistory) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // スケジューラ機能ボタン表示設定
                ret = WriteScheduleFunctionEnableFlag(environmentInfo);
                // This setting uses its own helper, which takes the whole environmentInfo instead
                // of a converted string and a cell ref. Its result is folded into dbRet exactly
                // like the other fields.
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ScheduleFunctionEnable) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 同時起動スタンバイ設定確認済み
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.ConfirmedProjectorStanbySettingEnableMsg);
                // The confirmation flag and the standby setting below occupy separate rows and are
                // written independently, so one can fail while the other succeeds.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.SYNC_POWER_CANCEL_CHECKD_MSG][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ConfirmedProjectorStanbySettingEnableMsg) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 同時起動スタンバイ設定
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.ProjectorStanbySettingEnable);
                // Boolean standby setting written to its own SYNC_POWER_CANCEL row.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.SYNC_POWER_CANCEL][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(ProjectorStanbySettingEnable) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // FW一覧 スプリッター位置X
                retStr = ConvertDoubleDataString(environmentInfo.BasicInfo.FWListSplitterPositionX);
                // This is the only double in the table and uses ConvertDoubleDataString, so its
                // text form is fixed by that helper.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_LIST_SPLITTER_POSITION_X][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWListSplitterPositionX) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 温度情報の取得を有効にする
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.GetTemperatureInfo);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.ACQUISITION_TEMP_FLAGE][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(GetTemperatureInfo) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // 温度単位 摂氏/華氏
                retStr = ConvertIntDataString((int)environmentInfo.BasicInfo.TemperatureUnit);
                // The temperature unit enum is stored as its numeric value, as with the other enum
                // rows.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.TEMPERATURE_UNIT][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(TemperatureUnit) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.FWUpdateWebCheckLatestData);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_CHECK_LATEST_DATA][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebCheckLatestData) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック 最終確認日時
                retStr = ConvertDateTimeDataIso8601StringDateTime(environmentInfo.BasicInfo.FWUpdateWebLastCheckDate);
                // The date is turned into an ISO 8601 string by
                // ConvertDateTimeDataIso8601StringDateTime. Reading the row back needs a parser
                // that accepts that format.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_LAST_CHECK_DATE][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebLastCheckDate) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック 間隔
                retStr = environmentInfo.BasicInfo.FWUpdateWebCheckInterval.ToString();
                // The interval bypasses the Convert helpers and uses its own ToString, so the
                // stored text is whatever that type's ToString yields.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_CHECK_INTERVAL][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebCheckInterval) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック プロジェクタログ通知
                retStr = ConvertBoolDataString(environmentInfo.BasicInfo.FWUpdateWebPjLogNotification);
                // Boolean flag written through ConvertBoolDataString.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_PJLOG_NOTIFICATION][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebPjLogNotification) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック プロジェクタログ通知 通知間隔
                retStr = environmentInfo.BasicInfo.FWUpdateWebPjLogInterval.ToString();
                // This notification interval also uses ToString directly, like the check interval
                // above.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_PJLOG_INTERVAL][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebPjLogInterval) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // WEBファームウェア自動チェック プロジェクタログ通知 最終確認日時
                retStr = ConvertDateTimeDataIso8601StringDateTime(environmentInfo.BasicInfo.FWUpdateWebPjLogCheckDate);
                // The second stored date uses the same ISO 8601 converter as the last-check date.
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.FW_UDPATE_WEB_PJLOG_LASTCHECK][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue(FWUpdateWebPjLogCheckDate) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }


                // 最終ファイル選択ダイアログのパスを保存する
                retStr = environmentInfo.BasicInfo.LastFileDialogPath;
                // The path goes to a second record table with its own id enum,
                // EnvBasicInfoRecodeID2, and its own writer, WriteEnvBasicInfoTableRecordValue2.
                // The path is passed unconverted, so a null or empty path reaches the writer as
                // is.
                ret = WriteEnvBasicInfoTableRecordValue2(ref EnvironmentBasicInfoTableRecordData2[(int)EnvBasicInfoRecodeID2.LAST_FILE_DIALOG_PATH][(int)DB_COLUMN_ID.VALUE], ref retStr);
                if (ret != DBMgrRetCode.Success)
                {
                    // The log text names the second writer, which separates failures in this table
                    // from those in the main one.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable WriteEnvBasicInfoTableRecordValue2(LastFileDialogPath) ret[{0}]", ret),
                        Tools.GetThisMethodName());
                    dbRet = DBMgrRetCode.Fail;
                }

                // Any remaining value other than Fail, which here can only be Unknown, becomes
                // Success. A single failed field earlier keeps the whole call at Fail.
                if (dbRet != DBMgrRetCode.Fail)
                {
                    dbRet = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // ExceptionError replaces any Fail already recorded, so callers see an exception
                // outcome even when earlier fields had also failed.
                dbRet = DBMgrRetCode.ExceptionError;
                // The exception is logged here and not rethrown, so callers learn of it only
                // through the return code.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable",
                    ex);
            }
            // The End trace runs after both normal completion and a caught exception and records
            // the final code.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.WriteDBEnvironmentInfoBasicInfoTable End. ret[{0}]", dbRet),
                Tools.GetThisMethodName());
            // The result is Success, Fail or ExceptionError. Unknown cannot be returned, because
            // the collapse step turns it into Success.
            return dbRet;
        }
    }


}
