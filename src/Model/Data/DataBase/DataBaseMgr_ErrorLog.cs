/*
 * Reads and writes the projector error-log table and drains queued lamp-log writes; the query and
 * drain methods each open the database with OpenDB and close it with CloseDB in a finally block.
 * Reading the history for a monitor item first asks the background writer to stop. It then flushes
 * queued error-log entries with WriteQueueErrorLogDatas, runs a SELECT whose rows a per-row
 * callback turns into ErrorHistory objects, and restarts the writer. GetDBLastErrorLogItem finds
 * the newest matching entry, and GetDBNetworkErrorLogItemIsExist counts recent network errors for
 * one monitor item. DBBackGroundProcessErrorLog writes one queued error-log item;
 * WriteQueueLampLogDatas empties the lamp-log queue. Table and column names come from
 * DBTableProjectorErrorLog: index 0 is used as the table name and the odd indexes used here as
 * column names.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using static GaldaLix.ViewModel.ErrorLevel;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region エラー履歴取得
        //
        //■プロジェクターエラー履歴取得
        // ・指定したモニタアイテムIDでテーブルから全件データ（設定順）のデータを取得する
        // ・バックグラウンドタスクが起動中の場合は、最新データに更新する
        // ・バックグラウンドタスクが停止中の場合は、テーブルのみの読込とする
        //
        public DBMgrRetCode ReadDBProjectorErrorLogItem(int monitorItemID, long startItemIndex, List<ErrorHistory> errorHistoryList)
        {
            // ret carries the result out past the finally block. It becomes Success only after the
            // SELECT succeeds, Fail on a failed step, DBOpenError when the database won't open,
            // and ExceptionError on any exception.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBProjectorErrorLogItem Start.", MethodBase.GetCurrentMethod().Name);

            try
            {
                DBMgrRetCode readRet = DBMgrRetCode.Unknown;

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;

                //■テーブル書込み中止
                if (!DemandDBBackGroundProcessStop(false))
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem DemandDBBackGroundProcessStop Error."), MethodBase.GetCurrentMethod().Name);
                    // Like every return inside the try, this one passes through finally, which
                    // closes the database and restarts background writing.
                    return DBMgrRetCode.Fail;
                }

                //■DataBaseオープン
                ret = OpenDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem Open Error. [{0}]", ret), MethodBase.GetCurrentMethod().Name);
                    // A failed open is reported as DBOpenError rather than the code OpenDB
                    // returned.
                    return DBMgrRetCode.DBOpenError;
                }

                //■メソッド実行（エラー履歴の未書込データ反映）
                readRet = WriteQueueErrorLogDatas();
                // Entries still waiting in the error-log queue are written before the SELECT, so
                // the read also covers errors that were reported but not yet stored. If that flush
                // fails, nothing is read and Fail is returned.
                if (readRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem WriteQueueErrorLogDatas ret[{0}]", readRet), MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.Fail;
                }

                //■テーブルから読込み
                sqlCmd.Clear();
                // Returns rows for this monitor item whose item index is strictly greater than
                // startItemIndex, in ascending index order. For example, monitorItemID 5 and
                // startItemIndex 100 give WHERE <monitor column> = 5 AND <index column> > 100
                // ORDER BY <index column>, so passing the last ItemIndex already held fetches only
                // newer rows.
                sqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} = {2} AND {3} > {4} ORDER BY {3};", DBTableProjectorErrorLog[0], DBTableProjectorErrorLog[3], monitorItemID, DBTableProjectorErrorLog[1], startItemIndex);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem SqlCmd[{0}]", sqlCmd), MethodBase.GetCurrentMethod().Name);
                // Each returned row is handed to ReadDBProjectorErrorLogItemSave together with
                // errorHistoryList, which receives the converted entries; this method appends to
                // the list and never clears it.
                sqlRet = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), errorHistoryList, ReadDBProjectorErrorLogItemSave);
                if (sqlRet != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem SqlCmd ret[{0}]", sqlRet), MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown; the caller only sees ExceptionError and the log
                // entry.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBProjectorErrorLogItem", e);
            }
            finally
            {
                DBMgrRetCode retClose;

                //■DataBaseクロース
                retClose = CloseDB();
                // A close failure is only logged and does not change ret, so a successful read
                // still returns Success.
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem CloseMonitorDB Error. [{0}]", retClose), MethodBase.GetCurrentMethod().Name);
                }

                //■テーブル書込み再開
                DemandDBBackGroundProcessStart(false);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItem End. ret[{0}]", ret), MethodBase.GetCurrentMethod().Name);

            return ret;
        }


        //
        //■モニタアイテム設定を取得（プロジェクターエラー履歴）
        // ・取得したデータを構造体に格納する
        //
        protected bool ReadDBProjectorErrorLogItemSave(SqlDataReader sdr, object obj)
        {
            // Row callback for ReadDBProjectorErrorLogItem: converts the current reader row into
            // one ErrorHistory and adds it to the list passed in as obj, returning true only when
            // the row was added. A row with an undefined level, or with an information code that
            // does not belong to its level, returns false and adds nothing.
            bool ret = false;

            try
            {
                int intData = 0;
                object dbData = null;

                // obj must be a List<ErrorHistory>; any other type throws InvalidCastException,
                // which the catch turns into false.
                List<ErrorHistory> errorHistoryList = (List<ErrorHistory>)obj;

                ErrorHistory errorHistory = new ErrorHistory();
                if (errorHistory == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorErrorLogItemSave new errorHistory error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                //項目：項目インデックスを取得
                errorHistory.ItemIndex = (long)sdr[DBTableProjectorErrorLog[1]];

                //項目：監視開始日時を取得
                dbData = sdr[DBTableProjectorErrorLog[5]];
                // The item index above is unboxed with (long), and the level and information below
                // with (int), so those columns must come back as exactly those CLR types; any
                // other type throws and the row is rejected. A NULL start time leaves Start at its
                // default value.
                if (!System.DBNull.Value.Equals(dbData))
                {
                    errorHistory.Start = System.Convert.ToDateTime(dbData);
                }

                //項目：監視終了日時を取得
                dbData = sdr[DBTableProjectorErrorLog[7]];
                // A NULL end time leaves End at its default;
                // ReadDBDBLastIncompleteErrorLogItemSave treats the same NULL as an error that has
                // not recovered.
                if (!System.DBNull.Value.Equals(dbData))
                {
                    errorHistory.End = System.Convert.ToDateTime(dbData);
                }

                //項目：エラーレベル（エラー・警告）を取得
                intData = (int)sdr[DBTableProjectorErrorLog[9]];
                // The level must be a defined Level value before it is stored; otherwise the row
                // is rejected.
                if (!Enum.IsDefined(typeof(Level), intData)) { return false; }
                errorHistory.Level = intData;

                //項目：エラー情報を取得
                intData = (int)sdr[DBTableProjectorErrorLog[11]];
                // The information code is checked against the enum that belongs to the level:
                // StatusAbnormal for Abnormal, and StatusWarning for both Warning and Notify. For
                // example, NETWORK_TCP passes under Abnormal, but the same number passes under
                // Warning only if StatusWarning also defines it.
                if (errorHistory.Level == (int)Level.Abnormal)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusAbnormal), intData)) { return false; }
                }
                else if (errorHistory.Level == (int)Level.Warning)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusWarning), intData)) { return false; }
                }
                else if (errorHistory.Level == (int)Level.Notify)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusWarning), intData)) { return false; }

                }
                else
                {
                    // A level that IsDefined accepted but that is none of Abnormal, Warning or
                    // Notify is still rejected here.
                    return false;
                }
                errorHistory.Information = intData;

                errorHistoryList.Add(errorHistory);

                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBProjectorErrorLogItemSave", e);
            }

            return ret;
        }
        #endregion

        #region エラー発生

        //
        //■プロジェクターエラー履歴最新データ取得
        // ・指定したモニタアイテムID、エラーレベル、エラー情報でテーブルから最新の項目インデックスのデータを取得する
        //
        private bool GetDBLastErrorLogItem(ref DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData)
        {
            // Looks up the newest error-log row whose monitor item ID, level and information match
            // the passed object, and on a hit replaces the caller's reference with a Clone() of
            // that row's data. true means the query ran: either a row was found, or none matched
            // and the reference was left as it was. The two cases differ only in whether the
            // object was replaced. false covers a null argument, an open failure, a failed query
            // and any exception.
            bool ret = false;
            DBMgrRetCode retDBMgr = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBLastErrorLogItem Start.", MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;

                if (dataBaseMgrErrorLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem Param Error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                //■DataBaseオープン
                retDBMgr = OpenDB();
                if (retDBMgr != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBLastErrorLogItem Open Error. [{0}]", retDBMgr), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                //
                //■テーブルから読込み
                //
                sqlCmd.Clear();
                // The subquery takes MAX of the item index over rows matching monitor item ID,
                // level and information, and the outer query selects the rows with that index.
                // With matching indexes 3, 8 and 12, only index 12 comes back. With no match, MAX
                // is NULL, the equality is never true and no rows are returned.
                sqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} = (SELECT MAX({1}) FROM {0} WHERE {2} = {3} AND {4} = {5} AND {6} = {7}) ORDER BY {1};", DBTableProjectorErrorLog[0], DBTableProjectorErrorLog[1], DBTableProjectorErrorLog[3], dataBaseMgrErrorLogResultData.monitorItemID, DBTableProjectorErrorLog[9], dataBaseMgrErrorLogResultData.errorLevel, DBTableProjectorErrorLog[11], dataBaseMgrErrorLogResultData.errorInformation);

                List<DataBaseMgrErrorLogResultData> dataBaseMgrErrorLogResultDatas = new List<DataBaseMgrErrorLogResultData>();
                if (dataBaseMgrErrorLogResultDatas == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem　dataBaseMgrErrorLogResultDatas Error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem SqlCmd[{0}]", sqlCmd), MethodBase.GetCurrentMethod().Name);
                // Rows are converted by ReadDBDBLastIncompleteErrorLogItemSave into the local
                // list, not into the caller's object.
                sqlRet = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), dataBaseMgrErrorLogResultDatas, ReadDBDBLastIncompleteErrorLogItemSave);
                if (sqlRet != DBAccessRetCode.Success)
                {
                    ret = false;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem SqlCmd ret[{0}]", sqlRet), MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    if (dataBaseMgrErrorLogResultDatas.Count > 0)
                    {
                        // Only the first row is used. The caller's original object is not
                        // modified; its reference is replaced by the clone.
                        dataBaseMgrErrorLogResultData = (DataBaseMgrErrorLogResultData)dataBaseMgrErrorLogResultDatas[0].Clone();
                        if (dataBaseMgrErrorLogResultData != null)
                        {
                            ret = true;
                        }
                    }
                    else if (dataBaseMgrErrorLogResultDatas.Count == 0)
                    {
                        // No matching row still counts as a successful lookup, and the caller's
                        // object is left untouched.
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBLastErrorLogItem", e);
            }
            finally
            {
                DBMgrRetCode retClose;

                //■DataBaseクロース
                retClose = CloseDB();
                // Close failures are only logged and do not affect the returned value.
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBLastErrorLogItem CloseMonitorDB Error. [{0}]", retClose), MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem End. ret[{0}]", ret), MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        //
        //■プロジェクターエラー履歴テーブルから最新の項目インデックスの未復旧&&エラーの発生が有効なデータ取得
        // ・取得したデータを構造体に格納する
        //
        protected bool ReadDBDBLastIncompleteErrorLogItemSave(SqlDataReader sdr, object obj)
        {
            // Row callback for GetDBLastErrorLogItem: builds one DataBaseMgrErrorLogResultData
            // from the current row and adds it to the List<DataBaseMgrErrorLogResultData> passed
            // as obj. Unlike ReadDBProjectorErrorLogItemSave, it also requires a positive item
            // index and monitor item ID, and it derives eventGenerateFlg from the end time. Level
            // and information are validated the same way.
            bool ret = false;

            try
            {
                int intData = 0;
                long longData = 0L;

                object dbData = null;

                List<DataBaseMgrErrorLogResultData> dataBaseMgrErrorLogResultDatas = (List<DataBaseMgrErrorLogResultData>)obj;

                DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData = new DataBaseMgrErrorLogResultData();
                if (dataBaseMgrErrorLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBDBLastIncompleteErrorLogItemSave new dataBaseMgrErrorLogResultData error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                //項目：項目インデックスを取得
                longData = (long)sdr[DBTableProjectorErrorLog[1]];
                // An item index of 0 or below rejects the row with false before anything is
                // stored.
                if (longData <= 0L)
                {
                    return false;
                }
                dataBaseMgrErrorLogResultData.itemIndex = longData;

                //項目：モニタアイテムＩＤを取得
                intData = (int)sdr[DBTableProjectorErrorLog[3]];
                // The monitor item ID must also be positive, or the row is rejected.
                if (intData <= 0)
                {
                    return false;
                }
                dataBaseMgrErrorLogResultData.monitorItemID = intData;

                //項目：監視開始日時を取得
                dbData = sdr[DBTableProjectorErrorLog[5]];
                if (!System.DBNull.Value.Equals(dbData))
                {
                    dataBaseMgrErrorLogResultData.generationDateTime = System.Convert.ToDateTime(dbData);
                }

                //項目：監視終了日時を取得
                dbData = sdr[DBTableProjectorErrorLog[7]];
                // eventGenerateFlg is true exactly when the end time is NULL. A row with a
                // recovery time sets recoveryDateTime and false; a row without one leaves
                // recoveryDateTime at its default and sets true.
                if (!System.DBNull.Value.Equals(dbData))
                {
                    dataBaseMgrErrorLogResultData.recoveryDateTime = System.Convert.ToDateTime(dbData);
                    dataBaseMgrErrorLogResultData.eventGenerateFlg = false;
                }
                else
                {
                    dataBaseMgrErrorLogResultData.eventGenerateFlg = true;
                }

                //項目：エラーレベル（エラー・警告）を取得
                intData = (int)sdr[DBTableProjectorErrorLog[9]];
                if (!Enum.IsDefined(typeof(Level), intData)) { return false; }
                dataBaseMgrErrorLogResultData.errorLevel = intData;

                //項目：エラー情報を取得
                intData = (int)sdr[DBTableProjectorErrorLog[11]];
                // Uses the same pairing as ReadDBProjectorErrorLogItemSave: StatusAbnormal codes
                // for Abnormal, StatusWarning codes for Warning and Notify, and any other level is
                // rejected.
                if (dataBaseMgrErrorLogResultData.errorLevel == (int)Level.Abnormal)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusAbnormal), intData)) { return false; }
                }
                else if (dataBaseMgrErrorLogResultData.errorLevel == (int)Level.Warning)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusWarning), intData)) { return false; }
                }
                else if (dataBaseMgrErrorLogResultData.errorLevel == (int)Level.Notify)
                {
                    if (!Enum.IsDefined(typeof(ErrorInfoSourceESCVPnet.StatusWarning), intData)) { return false; }
                }
                else
                {
                    return false;
                }
                dataBaseMgrErrorLogResultData.errorInformation = intData;

                dataBaseMgrErrorLogResultDatas.Add(dataBaseMgrErrorLogResultData);

                ret = true;
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBDBLastIncompleteErrorLogItemSave", e);
            }

            return ret;
        }
        #endregion

        #region 直近エラー確認(ネットワークエラーカウンター未達成確認用)
        //
        //■ネットワークエラー履歴有無確認
        // ・指定したモニタアイテムIDで、指定した発生日時より後のネットワークエラーの件数をテーブルから取得する
        // ・１件以上ある場合は true を返す
        //
        private bool GetDBNetworkErrorLogItemIsExist(DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData)
        {
            // Counts error-log rows for the given monitor item whose start time is strictly later
            // than generationDateTime and whose information code is one of four network codes,
            // returning true when the count is at least 1. false is returned when the count is 0,
            // and also when the argument is null, the database cannot be opened, the query fails
            // or an exception occurs. false alone therefore does not mean the table was checked.
            bool ret = false;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBNetworkErrorLogItem Start.", MethodBase.GetCurrentMethod().Name);

            try
            {
                DBMgrRetCode retDBMgr = DBMgrRetCode.Unknown;

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;

                if (dataBaseMgrErrorLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem Param Error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                //■DataBaseオープン
                retDBMgr = OpenDB();
                if (retDBMgr != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem Open Error. [{0}]", retDBMgr), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                int resultCount = 0;
                // Builds the comma-separated text for the IN clause from the integer values of
                // NETWORK_TCP, NETWORK_ESCVP, NETWORK_ESCVP_AUTH and NETWORK_WEB_AUTH, in that
                // order, with no spaces.
                StringBuilder sqlNETWORK_NOT_RECOVERY = new StringBuilder("");
                sqlNETWORK_NOT_RECOVERY.Clear();
                sqlNETWORK_NOT_RECOVERY.Append((int)ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_TCP);
                sqlNETWORK_NOT_RECOVERY.Append(",");
                sqlNETWORK_NOT_RECOVERY.Append((int)ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP);
                sqlNETWORK_NOT_RECOVERY.Append(",");
                sqlNETWORK_NOT_RECOVERY.Append((int)ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP_AUTH);
                sqlNETWORK_NOT_RECOVERY.Append(",");
                sqlNETWORK_NOT_RECOVERY.Append((int)ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_WEB_AUTH);

                sqlCmd.Clear();
                // The start-time column is compared with generationDateTime as rendered by
                // ConvertDateTimeDataIso8601StringDateTime, wrapped in single quotes as a text
                // literal. A row starting at exactly generationDateTime is not counted because the
                // test is >.
                sqlCmd.AppendFormat("SELECT COUNT(*) FROM {0} WHERE {1} = {2} AND {3} > '{4}' AND {5} IN ({6});", DBTableProjectorErrorLog[0], DBTableProjectorErrorLog[3], dataBaseMgrErrorLogResultData.monitorItemID, DBTableProjectorErrorLog[5], ConvertDateTimeDataIso8601StringDateTime(dataBaseMgrErrorLogResultData.generationDateTime), DBTableProjectorErrorLog[11], sqlNETWORK_NOT_RECOVERY.ToString());

                List<DataBaseMgrErrorLogResultData> dataBaseMgrErrorLogResultDatas = new List<DataBaseMgrErrorLogResultData>();
                if (dataBaseMgrErrorLogResultDatas == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem　dataBaseMgrErrorLogResultDatas Error."), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem SqlCmd[{0}]", sqlCmd), MethodBase.GetCurrentMethod().Name);
                // resultCount receives the single COUNT(*) value through ref.
                sqlRet = RunSqlCommandExecuteScalar(sqlCmd.ToString(), ref resultCount);
                if (sqlRet != DBAccessRetCode.Success)
                {
                    ret = false;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem SqlCmd ret[{0}]", sqlRet), MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    // Any positive count, such as 1 or 7, gives true; 0 gives false.
                    if (resultCount > 0)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
            catch (Exception e)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBNetworkErrorLogItem", e);
            }
            finally
            {
                DBMgrRetCode retClose;

                //■DataBaseクロース
                retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem CloseMonitorDB Error. [{0}]", retClose), MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBNetworkErrorLogItem End. ret[{0}]", ret), MethodBase.GetCurrentMethod().Name);

            return ret;
        }
        #endregion

        #region 書込処理
        //
        //■バックグラウンドタスクによるＤＢ書込み処理(プロジェクターエラー履歴)
        //
        private bool DBBackGroundProcessErrorLog()
        {
            // Writes at most one queued error-log item per call: it takes the next entry from
            // ErrorLogSetDatas and passes it to WriteDBErrorLogData. true means one item was
            // dequeued and written. false means the queue was empty, dequeuing failed, the write
            // failed or an exception was thrown, so an empty queue and a failure look the same.
            try
            {
                DBMgrRetCode ret = DBMgrRetCode.Unknown;

                // An empty queue returns false at once, without a log entry.
                if (ErrorLogSetDatas.GetDataCount() <= 0)
                {
                    return false;
                }

                int priority = -1;
                object dequeueData = null;

                bool dequeueRet = ErrorLogSetDatas.GetData(out priority, out dequeueData);
                if (!dequeueRet)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessErrorLog ErrorLogSetDatas Error. ret[{0}]", dequeueRet), MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // The dequeued object must be a DataBaseMgrItem whose data is a
                // DataBaseMgrErrorLogData; any other type throws and ends in the catch with false.
                DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)dequeueData;

                DBMgrMethodParam method = DBMgrMethodParam.SetProjectorErrorLog;
                // Register maps to SetProjectorErrorLog; every other ItemProcess value maps to
                // RemoveProjectorErrorLog.
                if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    method = DBMgrMethodParam.SetProjectorErrorLog;
                }
                else
                {
                    method = DBMgrMethodParam.RemoveProjectorErrorLog;
                }
                ret = WriteDBErrorLogData(method, (DataBaseMgrErrorLogData)dataBaseMgrItem.data);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessErrorLog WriteDBErrorLogData Error. ret[{0}]", ret), MethodBase.GetCurrentMethod().Name);
                    // The item has already left the queue when the write fails, and this method
                    // does not put it back.
                    return false;
                }
            }
            catch
            {
                // Exceptions end here without a log entry and are reported only as false.
                return false;
            }

            return true;
        }


        //
        //■DB送信キュー
        //
        private DBMgrRetCode WriteQueueLampLogDatas()
        {
            // Empties LampLogSetDatas by writing each queued item with WriteDBLampLogData, all
            // within one OpenDB/CloseDB pair.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteQueueLampLogDatas Start."), MethodBase.GetCurrentMethod().Name);

            try
            {
                DBMgrRetCode dbMgrRet = DBMgrRetCode.Unknown;

                // Any status other than Stopped or Terminating makes this method return Fail
                // without opening the database or dequeuing anything.
                if (this.backGroundTaskStauts != BackGroundTaskStatus.Stopped && this.backGroundTaskStauts != BackGroundTaskStatus.Terminating)
                {
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                bool retFlg = false;
                int priority = -1;
                object dequeueData = null;

                ret = OpenDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteQueueLampLogDatas Open Error. [{0}]", ret), MethodBase.GetCurrentMethod().Name);
                    // A failed open is reported as DBOpenError.
                    return DBMgrRetCode.DBOpenError;
                }

                //■Queueにデータが無くなるまでループ
                retFlg = LampLogSetDatas.GetData(out priority, out dequeueData);
                // The loop runs until GetData returns false, so each item present in the queue is
                // dequeued during this call, including items whose write fails.
                while (retFlg != false)
                {
                    DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)dequeueData;

                    DBMgrMethodParam method = DBMgrMethodParam.SetProjectorLampLog;
                    // Register maps to SetProjectorLampLog; every other ItemProcess value maps to
                    // RemoveProjectorLampLog.
                    if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                    {
                        method = DBMgrMethodParam.SetProjectorLampLog;
                    }
                    else
                    {
                        method = DBMgrMethodParam.RemoveProjectorLampLog;
                    }
                    dbMgrRet = WriteDBLampLogData(method, (DataBaseMgrLampLogData)dataBaseMgrItem.data);
                    if (dbMgrRet != DBMgrRetCode.Success)
                    {
                        // A failed write sets the result to Fail for the whole call but does not
                        // stop the loop, so later items are still written. The failed item is not
                        // re-queued here.
                        ret = DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteQueueProjectorLampLogDatas WriteDBLampLogData Error. ret[{0}]", dbMgrRet), MethodBase.GetCurrentMethod().Name);
                    }

                    retFlg = LampLogSetDatas.GetData(out priority, out dequeueData);
                }

                if(ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception, such as a queued object of the wrong type, ends the loop at that
                // item and returns ExceptionError.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueLampLogDatas", e);
            }
            finally
            {
                DBMgrRetCode retClose;

                //■DataBaseクロース
                retClose = CloseDB();
                // Close failures are only logged; ret keeps the result of the flush.
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteQueueLampLogDatas CloseMonitorDB Error. [{0}]", retClose), MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteQueueLampLogDatas End. ret[{0}]", ret), MethodBase.GetCurrentMethod().Name);

            return ret;
        }
        #endregion
    }
}
