/*
 * Loads the stored monitor environment settings from the database into an EnvironmentInfo object.
 * ReadDBEnvironmentInfo opens the database and runs the table readers in a fixed order: basic
 * info, the three list-column tables, mail setting, mail event and proxy. It then closes the
 * database in a finally block. Each reader reports Success, ReadEnvInfoInsufficient when values
 * were missing or could not be parsed, or another code. Insufficient data lets the sequence go on,
 * while password errors and other failures stop it. The basic-info reader fetches each setting as
 * a string by its table key and converts it. It clamps or range-checks some values and leaves a
 * field unassigned when its conversion fails.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;


namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// データベースアクセスクラス
    /// </summary>
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        // EnvironmentInfo

        /// <summary>
        /// モニター環境設定情報読込
        /// </summary>
        /// <param name="environmentInfo">環境設定情報</param>
        /// <returns>リターンコード</returns>
        public DBMgrRetCode ReadDBEnvironmentInfo(EnvironmentInfo environmentInfo)
        {
            string memberName = "ReadDBEnvironmentInfo";
            // OpenDB overwrites this value. After a successful open it holds Success, and the
            // table reads below can only change it to ReadEnvInfoInsufficient. Every other outcome
            // leaves the method through an early return.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBEnvironmentInfo Start.", memberName);

            // The try also covers the open. That way the finally block calls CloseDB even when
            // OpenDB failed, and on every early return below.
            try
            {
                // extern
                DBMgrRetCode retBasicInfo = DBMgrRetCode.Unknown;

                // DB-OPEN
                ret = OpenDB( true );
                // A failed open is always reported as DBOpenError, whatever code OpenDB returned.
                // The specific code from OpenDB appears only in the error log.
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo Open Error. [{0}]", ret), memberName);
                    return DBMgrRetCode.DBOpenError;
                }

                // EnvironmentInfo/基本情報
                retBasicInfo = ReadDBEnvironmentInfoBasicInfoTable(environmentInfo);
                // The basic-info read has three outcomes. Insufficient data is remembered and
                // reading continues. PasswordError is passed through unchanged. Anything else,
                // including the ExceptionError that reader produces from its own catch, collapses
                // to Fail.
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if ( retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient )
                    {
                        // This only records the downgrade. Control then falls through to the next
                        // table, so the remaining settings still load into environmentInfo.
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else if ( retBasicInfo == DBMgrRetCode.PasswordError )
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoBasicInfoTable Password Error. ret[{0}]", retBasicInfo), memberName);
                        // Returning here skips every later table read. The finally block still
                        // closes the database, but the End trace log at the bottom is not written.
                        return DBMgrRetCode.PasswordError;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoBasicInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                }

                // EnvironmentInfo/列情報詳細
                retBasicInfo = ReadDBEnvironmentInfoListColumnDetailInfoTable(environmentInfo);
                // Unlike the basic-info step, this step has no PasswordError case. Any code other
                // than Success or ReadEnvInfoInsufficient becomes Fail.
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoListColumnDetailInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                    // This is reached only on ReadEnvInfoInsufficient, because the other failure
                    // path has already returned. If the partial read left the detail column list
                    // empty, InitializeDetailListColumnInfo is called instead of leaving it empty.
                    // A non-empty partial list is kept exactly as read.
                    if (environmentInfo.ListColumnDetailInfo.Count <= 0)
                    {
                        environmentInfo.InitializeDetailListColumnInfo();
                    }
                }

                // EnvironmentInfo/列情報エラー
                retBasicInfo = ReadDBEnvironmentInfoListColumnErrorInfoTable(environmentInfo);
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoListColumnErrorInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                    // Same rule for the error column list. Only an empty list after an
                    // insufficient read triggers InitializeErrorListColumnInfo; a partly filled
                    // list is kept.
                    if (environmentInfo.ListColumnErrorInfo.Count <= 0)
                    {
                        environmentInfo.InitializeErrorListColumnInfo();
                    }
                }

                // EnvironmentInfo/スケジュール機能　FWリスト列情報
                retBasicInfo = ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable(environmentInfo);
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                    // Same rule for the schedule firmware-update column list, which is rebuilt
                    // only when an insufficient read left it with no entries.
                    if (environmentInfo.ListColumnFWUpdateScheduleInfo.Count <= 0)
                    {
                        environmentInfo.InitializeFWUpdateScheduleListColumnInfo();
                    }
                }

                // EnvironmentInfo/メール設定
                retBasicInfo = ReadDBEnvironmentInfoMailSettingInfoTable(environmentInfo);
                // Mail setting, mail event and proxy follow the same success, insufficient or Fail
                // pattern. They have no fallback initialization when their data is insufficient.
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoMailSettingInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                }

                // EnvironmentInfo/メール通知設定
                retBasicInfo = ReadDBEnvironmentInfoMailEventInfoTable(environmentInfo);
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoMailEventInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                }

                // EnvironmentInfo/プロキシ設定
                retBasicInfo = ReadDBEnvironmentInfoProxySettingInfoTable(environmentInfo);
                if (retBasicInfo != DBMgrRetCode.Success)
                {
                    if (retBasicInfo == DBMgrRetCode.ReadEnvInfoInsufficient)
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo ReadDBEnvironmentInfoProxySettingInfoTable Error. ret[{0}]", retBasicInfo), memberName);
                        return DBMgrRetCode.Fail;
                    }
                }
                // At this point ret is Success from the open, or ReadEnvInfoInsufficient if any
                // table read reported missing or unparsable data.
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by the open or a table read is reported as ExceptionError.
                // Values already copied into environmentInfo before the throw stay in place.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBEnvironmentInfo", ex);
            }
            finally
            {
                // A close failure is logged under the application log type and never changes ret.
                // A completed read is therefore still reported with its own code.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.ReadDBEnvironmentInfo CloseMonitorDB Error. [{0}]", retClose), memberName);
                }
            }

            //******************************
            // END
            //******************************
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.ReadDBEnvironmentInfo End. ret[{0}]", ret), memberName);

            // Only paths that reach here write the End trace log. The DBOpenError, PasswordError
            // and Fail returns above leave without it.
            return ret;
        }

        /// <summary>
        /// モニター環境設定情報読込/基本情報読込
        /// </summary>
        /// <param name="environmentInfo">環境設定情報</param>
        /// <returns>リターンコード</returns>
        private DBMgrRetCode ReadDBEnvironmentInfoBasicInfoTable(EnvironmentInfo environmentInfo)
        {
            // Select文
            string memberName = "ReadDBEnvironmentInfoBasicInfoTable";
            // ret stays Unknown while every conversion succeeds. Each failed field overwrites it
            // with ReadEnvInfoInsufficient, or PasswordError for the password. One bad field marks
            // the whole table without stopping the later fields.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBEnvironmentInfoBasicInfo Start.", memberName);

            // Fields assigned before an exception stay in environmentInfo. The catch below reports
            // only ExceptionError, so the caller cannot tell which field was reached.
            try
            {
                // extern
                string selectData = null;
                string stringData = null;
                bool boolData = false;
                int intData = 0;
                double doubleData = 0.0;
                bool isDefine = false;
                DateTime dateTimeData = new DateTime(0);

                // ProductName
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[0][0], out isDefine);
                // Each setting is looked up by the key in column 0 of its row in
                // EnvironmentBasicInfoTableRecordData. When the conversion fails, the BasicInfo
                // property keeps whatever value it already had.
                if (ConvertStringDataString(selectData, out stringData))
                {
                    environmentInfo.BasicInfo.ProductName = stringData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // DBVersion
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[1][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.DBVersion = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // MonitorV4ImportedFlg
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[2][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.MonitorV4ImportedFlg = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // ApplicationPassword
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[3][0], out isDefine);
                // Three cases end in PasswordError: the stored value cannot be converted, the
                // converted string is empty, or DecryptString returns null.
                if (ConvertStringDataString(selectData, out stringData))
                {
                    if (stringData.Length <= 0)
                    {
                        ret = DBMgrRetCode.PasswordError;
                    }
                    else
                    {
                        // The table holds the password in encrypted form. Only the text returned
                        // by DecryptString is placed in BasicInfo.
                        string description = DecryptString(stringData);
                        if (description == null)
                        {
                            // A failed decryption still assigns a non-null string to
                            // ApplicationPassword before the error is reported.
                            description = "";
                            ret = DBMgrRetCode.PasswordError;
                        }
                        environmentInfo.BasicInfo.ApplicationPassword = description;
                    }
                }
                else
                {
                    ret = DBMgrRetCode.PasswordError;
                }

                // PasswordError replaces any earlier ReadEnvInfoInsufficient and stops here.
                // ApplicationLockFlag and every later setting are not read and keep their previous
                // values. ReadDBEnvironmentInfo then returns PasswordError without reading the
                // other tables.
                if (ret == DBMgrRetCode.PasswordError)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.ReadDBEnvironmentInfoBasicInfo PasswordErrorEnd. ret[{0}]", ret), memberName);
                    return ret;
                }

                // ApplicationLockFlag
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[4][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.ApplicationLockFlag = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // MainWindowPosition
                environmentInfo.BasicInfo.IsReadDBResultWindowPosition = true;
                // IsReadDBResultWindowPosition was just set to true, and any of the four window
                // values failing clears it. It stays true only when position X, position Y, size X
                // and size Y all converted. If, say, only Y fails, X is still stored but the flag
                // is false.
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[5][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.ApplicationStartWindowPositionX = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    environmentInfo.BasicInfo.IsReadDBResultWindowPosition = false;
                }
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[6][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.ApplicationStartWindowPositionY = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    environmentInfo.BasicInfo.IsReadDBResultWindowPosition = false;
                }
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[7][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.ApplicationStartWindowSizeX = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    environmentInfo.BasicInfo.IsReadDBResultWindowPosition = false;
                }
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[8][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.ApplicationStartWindowSizeY = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    environmentInfo.BasicInfo.IsReadDBResultWindowPosition = false;
                }

                // MainWindowDefaultShowStatus
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[9][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // An integer that is not a defined MainWindowDefaultShowStatus value is
                    // replaced by 0 without marking the read insufficient. The table result can
                    // stay Success even though the stored value was discarded.
                    if (!Enum.IsDefined(typeof(MainWindowDefaultShowStatus), intData))
                    {
                        intData = 0;
                    }
                    environmentInfo.BasicInfo.MainWindowDefaultShowStatusSetting = (MainWindowDefaultShowStatus)intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // TasktrayStorage
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[10][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.TasktrayStorage = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // MainUIDispMode
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[11][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // Same substitution for MainUIDispModeFlag: an undefined stored integer
                    // becomes (MainUIDispModeFlag)0, and ret is not changed.
                    if (!Enum.IsDefined(typeof(MainUIDispModeFlag), intData))
                    {
                        intData = 0;
                    }
                    environmentInfo.BasicInfo.MainUIDispMode = (MainUIDispModeFlag)intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // OsStartApplicationAutomaticStart
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[12][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.OsStartApplicationAutomaticStart = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // TasktrayDispFlag
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[13][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.TasktrayDispFlag = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // UpdateInterval
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[14][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // An out-of-range interval falls back to 5 without changing ret. A stored 0 or
                    // 100 becomes 5, while 1, 42 or 99 are kept as they are.
                    if ((intData < 1) || (99 < intData))
                    {
                        intData = 5;
                    }
                    environmentInfo.BasicInfo.UpdateInterval = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // MainUIDispTempLvIconDisp
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[15][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.MainUIDispTempLvIconDisp = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // UserTurnOnLampWarningTime
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[16][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // 0 is accepted as its own value; otherwise only 1000 to 50000 inclusive are
                    // kept. For example, 500 and 60000 both become 0, 2000 is kept, and none of
                    // these marks the read insufficient.
                    if (((intData < 1000) || (50000 < intData)) &&
                        (intData != 0))
                    {
                        intData = 0;
                    }
                    environmentInfo.BasicInfo.UserTurnOnLampWarningTime = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // UsageHistory
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[17][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // Same bounds as UpdateInterval, 1 to 99 inclusive, but with 3 as the
                    // fallback. A stored 0 or 150 becomes 3, while 99 stays 99.
                    if ((intData < 1) || (99 < intData))
                    {
                        intData = 3;
                    }
                    environmentInfo.BasicInfo.UsageHistory = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // ErrorHistory
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[18][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    // Same 1 to 99 rule with fallback 3 as UsageHistory, applied to ErrorHistory.
                    if ((intData < 1) || (99 < intData))
                    {
                        intData = 3;
                    }
                    environmentInfo.BasicInfo.ErrorHistory = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // ScheduleFunctionEnable
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[19][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.ScheduleFunctionEnable = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // ConfirmedProjectorStanbySettingEnableMsg
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[20][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.ConfirmedProjectorStanbySettingEnableMsg = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // ProjectorStanbySettingEnable
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[21][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.ProjectorStanbySettingEnable = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // DBInternalVersion
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[22][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.DBInternalVersion = intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // DBIdentityGUID
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[23][0], out isDefine);
                if (ConvertStringDataString(selectData, out stringData))
                {
                    environmentInfo.BasicInfo.DBIdentityGUID = stringData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWListSplitterPositionX
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[24][0], out isDefine);
                if (ConvertStringDataDouble(selectData, out doubleData))
                {
                    environmentInfo.BasicInfo.FWListSplitterPositionX = doubleData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // GetTemperatureInfo
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[25][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.GetTemperatureInfo = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // TemperatureUnit
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[26][0], out isDefine);
                if (ConvertStringDataInt(selectData, out intData))
                {
                    environmentInfo.BasicInfo.TemperatureUnit = (TemperatureGraphViewModel.TemperatureUnit)intData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebCheckLatestData
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[27][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.FWUpdateWebCheckLatestData = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebLastCheckDate
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[28][0], out isDefine);
                // DateTime.TryParse uses the current culture's formats and fails on null or
                // malformed text. A parsed value is passed through ConvertDateTimeDataMonitorTime
                // before it is stored.
                if (DateTime.TryParse(selectData, out dateTimeData))
                {
                    environmentInfo.BasicInfo.FWUpdateWebLastCheckDate = ConvertDateTimeDataMonitorTime(dateTimeData);
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebCheckInterval
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[29][0], out isDefine);
                TimeSpan timeSpanData;
                if (TimeSpan.TryParse(selectData, out timeSpanData))
                {
                    timeSpanData = ConvertDateTimeDataMonitorTimeSpan(timeSpanData);
                    // The range check runs on the converted TimeSpan, with both ends of
                    // FWUpdateWebCheckInterval_Range inclusive. Unlike the clamped integer
                    // settings, an out-of-range interval is not replaced. The property keeps its
                    // old value and the table is marked insufficient.
                    if ((EnvironmentBasicInfo.FWUpdateWebCheckInterval_Range[0].CompareTo(timeSpanData) <= 0) &&
                        (EnvironmentBasicInfo.FWUpdateWebCheckInterval_Range[1].CompareTo(timeSpanData) >= 0))
                    {
                        environmentInfo.BasicInfo.FWUpdateWebCheckInterval = timeSpanData;
                    }
                    else
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebPjLogNotification
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[30][0], out isDefine);
                if (ConvertStringDataBool(selectData, out boolData))
                {
                    environmentInfo.BasicInfo.FWUpdateWebPjLogNotification = boolData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebPjLogInterval
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[31][0], out isDefine);
                if (TimeSpan.TryParse(selectData, out timeSpanData))
                {
                    timeSpanData = ConvertDateTimeDataMonitorTimeSpan(timeSpanData);
                    // Same inclusive check against FWUpdateWebPjLogInterval_Range, applied after
                    // ConvertDateTimeDataMonitorTimeSpan. A value outside the range leaves
                    // FWUpdateWebPjLogInterval unchanged and marks the read insufficient.
                    if ((EnvironmentBasicInfo.FWUpdateWebPjLogInterval_Range[0].CompareTo(timeSpanData) <= 0) &&
                        (EnvironmentBasicInfo.FWUpdateWebPjLogInterval_Range[1].CompareTo(timeSpanData) >= 0))
                    {
                        environmentInfo.BasicInfo.FWUpdateWebPjLogInterval = timeSpanData;
                    }
                    else
                    {
                        ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                    }
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // FWUpdateWebPjLogCheckDate
                selectData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[32][0], out isDefine);
                // Same parse and convert path as FWUpdateWebLastCheckDate. A parse failure leaves
                // FWUpdateWebPjLogCheckDate as it was.
                if (DateTime.TryParse(selectData, out dateTimeData))
                {
                    environmentInfo.BasicInfo.FWUpdateWebPjLogCheckDate = ConvertDateTimeDataMonitorTime(dateTimeData);
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }


                // LastFileDialogPath comes from a second key table,
                // EnvironmentBasicInfoTableRecordData2. It is read through
                // GetEnvironmentBasicInfoRecordData2 rather than the main lookup, and the same
                // insufficient rule applies.
                selectData = GetEnvironmentBasicInfoRecordData2(EnvironmentBasicInfoTableRecordData2[0][0], out isDefine);
                if (ConvertStringDataString(selectData, out stringData))
                {
                    environmentInfo.BasicInfo.LastFileDialogPath = stringData;
                }
                else
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }

                // Unknown here means no field failed. Silently clamped or substituted values do
                // not count as failures, so they still yield Success.
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // The exception code goes back to ReadDBEnvironmentInfo, which logs it and returns
                // Fail.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBEnvironmentInfoBasicInfo", ex);
            }

            //******************************
            // END
            //******************************
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.ReadDBEnvironmentInfoBasicInfo End. ret[{0}]", ret), memberName);

            // From this point the method returns Success, ReadEnvInfoInsufficient or
            // ExceptionError. PasswordError has already left through the earlier return after the
            // password check.
            return ret;
        }
    }
}
