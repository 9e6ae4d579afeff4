/*
 * Deletes, reads and queues lamp-usage records in a SQL Server database. Each public method opens
 * the connection with OpenDB, builds one SQL string, runs it through RunSqlCommandNonQuery or
 * RunSqlCommandReaderRecordDatas, and calls CloseDB in a finally block, so the close runs on every
 * exit path, early returns included. The readers hand each result row, together with a
 * caller-supplied list, to a matching Save callback, which turns the row into a model object and
 * appends it to that list. ReadDBProjectorLampLogItem can pause the background writer and flush
 * queued lamp-log data before it queries, and it resumes the writer in its finally block.
 * DBBackGroundProcessLampLog obtains one queued item per call and passes it to WriteDBLampLogData
 * as either a set or a remove.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;

using GaldaLix.Common;
using model = GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        //-------------------------------------------------------------------------
        //データベースアクセス Delete
        //-------------------------------------------------------------------------
        // ProjectorLampLogControl 削除
        public DBMgrRetCode DeleteDBProjectorLampLogItemControl(DBMgrMethodParam methodParam, int monitorID)
        {
            DBMgrRetCode result = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl Start. monitorID[{0}]", monitorID), "DeleteDBProjectorLampLogItemControl");

            try
            {
                // Enum.HasFlag with an OR'ed mask is true only when both the RemoveItem and the
                // ProjectorLampLogControl bits are set in methodParam. If either bit is missing,
                // nothing is deleted and the method still returns Success, so callers cannot tell
                // a skipped delete from a done one by the return code. The finally block, and so
                // CloseDB, still runs on this return.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.RemoveItem | DBMgrTableAccess.ProjectorLampLogControl) == false)
                {
                    result = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl methodParam Chk. [{0}]", methodParam), "DeleteDBProjectorLampLogItemControl");
                    return result;
                }

                // Zero and negative IDs are rejected before any connection is opened; for example,
                // monitorID 0 returns Fail and sends no SQL.
                if(monitorID <= 0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl Param Error."), "DeleteDBProjectorLampLogItemControl");
                    result = DBMgrRetCode.Fail;
                    return result;
                }

                // The code OpenDB returns is only logged; the caller always gets DBOpenError for a
                // failed open.
                result = OpenDB(true);
                if (result != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl Open Error. [{0}]", result), "DeleteDBProjectorLampLogItemControl");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode dbRet = DBAccessRetCode.Unknown;
                int recordCnt = 0;
                //レコード削除処理
                cmdStr.Clear();
                // Index 0 of DBTableProjectorLampLogControl supplies the table name and index 1
                // the column that is matched. The int is formatted straight into the text, so
                // monitorID 17 gives "DELETE FROM <table> WHERE <column> = 17;", which removes
                // every row for that monitor.
                cmdStr.AppendFormat("DELETE FROM {0} WHERE {1} = {2}",
                    DBTableProjectorLampLogControl[0],
                    DBTableProjectorLampLogControl[1],
                    monitorID
                    );
                cmdStr.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl SqlCmd[{0}]", cmdStr), "DeleteDBProjectorLampLogItemControl");
                // The result depends only on dbRet, so a delete that matches no rows still returns
                // Success.
                dbRet = RunSqlCommandNonQuery(cmdStr.ToString(), ref recordCnt);
                if (dbRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl SqlCmd ret[{0}]", dbRet), "DeleteDBProjectorLampLogItemControl");
                    result = DBMgrRetCode.Fail;
                }
                else
                {
                    result = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // Any exception from building or running the command becomes ExceptionError; no
                // exception leaves the method.
                result = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBProjectorLampLogItemControl", e);
            }
            finally
            {
                // A close failure is only logged and does not replace result, so a successful
                // delete followed by a failed close still returns Success.
                DBMgrRetCode retCode = CloseDB();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl CloseMonitorDB Error. [{0}]", retCode), "DeleteDBProjectorLampLogItemControl");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBProjectorLampLogItemControl End. ret[{0}]", result), "DeleteDBProjectorLampLogItemControl");
            return result;
        }
        // ProjectorLampLog 削除
        public DBMgrRetCode DeleteDBOldProjectorLampLogItem(DBMgrMethodParam methodParam, int deleteOldMonths)
        {
            DBMgrRetCode result = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem Start. deleteOldDays[{0}]", deleteOldMonths), "DeleteDBOldProjectorLampLogItem");

            try
            {
                // This is the same two-bit check as in the control-table delete, but it uses
                // ProjectorLampLogMain; without both bits the method returns Success and deletes
                // nothing.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.RemoveItem | DBMgrTableAccess.ProjectorLampLogMain) == false)
                {
                    result = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem methodParam Chk. [{0}]", methodParam), "DeleteDBOldProjectorLampLogItem");
                    return result;
                }
                // Unlike the control-table delete, deleteOldMonths is not range-checked before the
                // connection opens.
                result = OpenDB(true);
                if (result != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem Open Error. [{0}]", result), "DeleteDBOldProjectorLampLogItem");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode dbRet = DBAccessRetCode.Unknown;
                int recordCnt = 0;
                //レコード削除処理
                cmdStr.Clear();
                // Rows are removed when the date column at index 5 is earlier than the current
                // date minus deleteOldMonths months, or when it is NULL. CONVERT(date, …) drops
                // the time, so the cut-off is midnight. For example, deleteOldMonths 3 gives
                // DATEADD(month, -3, GETDATE()). A value of 0 puts the cut-off at today, so every
                // row dated before today goes, and a negative value moves the cut-off into the
                // future.
                cmdStr.AppendFormat("DELETE FROM {0} WHERE ",DBTableProjectorLampLog[0]);
                //MonthsInterval → 過去1ヶ月なら、-1、過去12ヶ月なら、-12となる。
                cmdStr.AppendFormat("{0} < CONVERT(date, DATEADD(month, {1}, GETDATE())) OR {0} IS NULL;",
                                    DBTableProjectorLampLog[5],
                                    -deleteOldMonths
                                    );
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem SqlCmd[{0}]", cmdStr), "DeleteDBOldProjectorLampLogItem");
                // As in the control-table delete, a statement that runs but matches no rows still
                // counts as Success.
                dbRet = RunSqlCommandNonQuery(cmdStr.ToString(), ref recordCnt);
                if (dbRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem SqlCmd ret[{0}]", dbRet), "DeleteDBOldProjectorLampLogItem");
                    result = DBMgrRetCode.Fail;
                }
                else
                {
                    result = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                result = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBOldProjectorLampLogItem", e);
            }
            finally
            {
                // This runs after every return in the try block, including the skipped-delete and
                // open-failure paths.
                DBMgrRetCode retCode = CloseDB();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem CloseMonitorDB Error. [{0}]", retCode), "DeleteDBOldProjectorLampLogItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBOldProjectorLampLogItem End. ret[{0}]", result), "DeleteDBOldProjectorLampLogItem");
            return result;
        }
        //-------------------------------------------------------------------------
        //データベースアクセス Read
        //-------------------------------------------------------------------------
        //装置稼働履歴情報読み込みメソッド
        public DBMgrRetCode ReadDBProjectorLampLogItem( int monitorItemID, bool getOneDayFlg, DateTime date, List<model.UsageHistory> usageHistoryList, bool backGroundProcessFlg=false )
        {
            DBMgrRetCode result = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBProjectorLampLogItem Start.", "ReadDBProjectorLampLogItem");

            try
            {
                DBMgrRetCode intRetCode = DBMgrRetCode.Unknown;
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode dbRet = DBAccessRetCode.Unknown;

                //----------------------------------------------
                // バックグラウンド書込み一時停止
                // バックグラウンド書込み再開は、最後にする。
                //----------------------------------------------
                if (backGroundProcessFlg == false)
                {
                    // This block runs only when backGroundProcessFlg is false, the default. It
                    // first asks the background writer to stop. It then writes queued lamp-log
                    // data with WriteQueueLampLogDatas, so the flush happens while the writer is
                    // halted and before the SELECT runs. If either step fails, the method returns
                    // Fail without querying. Passing true skips both steps and also the restart in
                    // the finally block.
                    if (DemandDBBackGroundProcessStop(false) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem DemandDBBackGroundProcessStop Error."), "ReadDBProjectorLampLogItem");
                        return DBMgrRetCode.Fail;
                    }

                    // This flush depends on the stop request above having succeeded; the order of
                    // these two calls must not be swapped.
                    intRetCode = WriteQueueLampLogDatas();
                    if (intRetCode != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem WriteQueueLampLogDatas ret[{0}]", intRetCode), "ReadDBProjectorLampLogItem");

                        result = DBMgrRetCode.Fail;
                        return DBMgrRetCode.Fail;
                    }
                }


                //テーブルオープン
                result = OpenDB(true);
                // A failed open returns DBOpenError, and the finally block still restarts the
                // background writer.
                if (result != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem Open Error. [{0}]", result), "ReadDBProjectorLampLogItem");
                    return DBMgrRetCode.DBOpenError;
                }

                //データ読込
                cmdStr.Clear();

                // The item filter compares the column at index 3 with monitorItemID as an unquoted
                // integer, and every column is selected because the Save callback reads several of
                // them by name.
                cmdStr.AppendFormat("SELECT * FROM {0}", DBTableProjectorLampLog[0]);
                cmdStr.AppendFormat(" WHERE {0} = {1}", DBTableProjectorLampLog[3], monitorItemID);
                // DateTime.MinValue means no date filter, so every row for the item is returned.
                if (date != DateTime.MinValue)
                {
                    //SQLServer 日付 （YYYYMMDD）の文字列に変換する。
                    cmdStr.AppendFormat(" AND CONVERT(VARCHAR, {0},112)", DBTableProjectorLampLog[5]);
                    // Style 112 turns both sides into yyyymmdd strings, which also drops the time
                    // of day. In one-day mode the row's string must equal the given date's string,
                    // and DATEADD(MONTH, 0, …) leaves that date unchanged.
                    if (getOneDayFlg == true)
                    {
                        cmdStr.AppendFormat(" = CONVERT(VARCHAR, DATEADD(MONTH, 0, '{0}'), 112)", ConvertDateTimeDataIso8601StringDateTime(date)); //日付をフォーマットして取得
                    }
                    else
                    {
                        // This is the whole-month mode. The lower bound keeps the first six
                        // characters (yyyymm) of the given date and appends '01'. The upper bound
                        // adds one month, takes that month's first day and subtracts a day. For
                        // any day in a leap-year February, the bounds become yyyy0201 and
                        // yyyy0229. BETWEEN works on these strings because fixed-width yyyymmdd
                        // text sorts in the same order as the dates.
                        cmdStr.AppendFormat(" BETWEEN LEFT(CONVERT(VARCHAR, DATEADD(MONTH, 0, '{0}'), 112), 6)+'01'", ConvertDateTimeDataIso8601StringDateTime(date)); //該当月初日
                        cmdStr.AppendFormat(" AND CONVERT(VARCHAR, DATEADD(DAY, -1,LEFT(CONVERT(VARCHAR, DATEADD(MONTH, 1, '{0}'), 112), 6)+'01'),112)", ConvertDateTimeDataIso8601StringDateTime(date)); //該当月末日
                     }
                }
                // Rows come back in ascending order of the column at index 1, the same column that
                // ReadDBProjectorLampLogItemSave reads as ItemIndex.
                cmdStr.AppendFormat(" ORDER BY {0};", DBTableProjectorLampLog[1]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem SqlCmd[{0}]", cmdStr), "ReadDBProjectorLampLogItem");
                // Each row is passed with usageHistoryList to ReadDBProjectorLampLogItemSave,
                // which appends one UsageHistory per accepted row. Items already in the caller's
                // list are not removed by that callback.
                dbRet = RunSqlCommandReaderRecordDatas(cmdStr.ToString(), usageHistoryList, ReadDBProjectorLampLogItemSave);
                if (dbRet != DBAccessRetCode.Success)
                {
                    result = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem SqlCmd ret[{0}]", dbRet), "ReadDBProjectorLampLogItem");
                }
                else
                {
                    result = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                result = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBProjectorLampLogItem", e);
            }
            finally
            {
                // The connection is closed before the background writer is restarted.
                DBMgrRetCode retCode = CloseDB();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem CloseMonitorDB Error. [{0}]", retCode), "ReadDBProjectorLampLogItem");
                }

                // バックグラウンド書込みを再開する。
                if (backGroundProcessFlg == false)
                {
                    // The restart request is made whenever the flag is false, even when the stop
                    // request or the flush above failed. Its return value is ignored, so it never
                    // changes result.
                    DemandDBBackGroundProcessStart(false);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBProjectorLampLogItem End. ret[{0}]", result), "ReadDBProjectorLampLogItem");
            return result;
        }
        protected bool ReadDBProjectorLampLogItemSave(SqlDataReader sdr, object obj)
        {
            bool result = false;
            try
            {
                Object data = null;
                // obj must be a List<model.UsageHistory>; any other type throws
                // InvalidCastException, which the catch below turns into false.
                List<model.UsageHistory> datas = (List<model.UsageHistory>)obj;

                //情報の作成
                model.UsageHistory UsageHistory = new model.UsageHistory();
                if (UsageHistory == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBProjectorLampLogItemSave new UsageHistory error.", "ReadDBProjectorLampLogItemSave");
                    return false;
                }
                //装置稼働履歴IDの取得
                Int64 ID = (Int64)sdr[DBTableProjectorLampLog[1]];
                // The unboxing cast to Int64 needs the ID column to hold a bigint value; an int or
                // a NULL throws and is caught below. A row with an ID of zero or less is rejected
                // with false, without a log entry and without being added.
                if (ID <= 0) { return false; }
                UsageHistory.ItemIndex = ID;
                //情報登録日時の取得
                data = sdr[DBTableProjectorLampLog[5]];
                // A NULL date leaves InfoDate at whatever value the UsageHistory constructor gives
                // it.
                if (DBNull.Value.Equals(data) == false)
                {
                    UsageHistory.InfoDate = Convert.ToDateTime(data);
                }
                //使用時間の取得
                data = sdr[DBTableProjectorLampLog[7]];
                if (DBNull.Value.Equals(data) == false)
                {
                    // A NULL usage time is stored as 0. A value outside the Int32 range makes
                    // Convert.ToInt32 throw, and the row is then rejected through the catch.
                    UsageHistory.UsageTime = Convert.ToInt32(data);
                }
                else
                {
                    UsageHistory.UsageTime = 0;
                }
                //未配時間の取得
                data = sdr[DBTableProjectorLampLog[9]];
                // The time at index 9 follows the same rule, so NULL becomes 0.
                if (DBNull.Value.Equals(data) == false)
                {
                    UsageHistory.NonAllocateTime = Convert.ToInt32(data);
                }
                else
                {
                    UsageHistory.NonAllocateTime = 0;
                }
                // The object is added only after every column has been read, so a row that throws
                // part-way adds nothing to the list.
                datas.Add(UsageHistory);
                result = true;
            }
            catch (Exception e)
            {
                result = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBScheduleItemSave", e);
            }
            return result;
        }

        //最終ランプログ取得
        private bool GetDBLastUpdateLampLogItem(ref DataBaseMgrLampLogResultData dataBaseMgrLampLogResultData)
        {
            // The ref argument is both input and output: its monitorItemID selects the row, and
            // the object may be replaced by a copy of the row that is found.
            bool result = false;
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.GetDBLastUpdateLampLogItem Start.", "GetDBLastUpdateLampLogItem");

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode dbRet = DBAccessRetCode.Unknown;
                List<DataBaseMgrLampLogResultData> dataBaseMgrLampLogResultDatas = new List<DataBaseMgrLampLogResultData>();

                // A null argument returns false before any connection is opened, but the finally
                // block still calls CloseDB.
                if (dataBaseMgrLampLogResultData == null) 
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastUpdateLampLogItem Param Error."), "GetDBLastUpdateLampLogItem");
                    return false;
                }


                retCode = OpenDB(true);
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBLastUpdateLampLogItem Open Error. [{0}]", retCode), "GetDBLastUpdateLampLogItem");
                    return false;
                }

                //該当データ取得
                cmdStr.Clear();
                // Column index 1 of the control table is matched against monitorItemID. Unlike the
                // delete, a zero or negative ID is not rejected here; it is simply queried.
                cmdStr.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};",
                    DBTableProjectorLampLogControl[0],
                    DBTableProjectorLampLogControl[1],
                    dataBaseMgrLampLogResultData.monitorItemID
                    );

                // 結果格納データを確保
                dataBaseMgrLampLogResultDatas = new List<DataBaseMgrLampLogResultData>();

                if(dataBaseMgrLampLogResultDatas == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastUpdateLampLogItem　dataBaseMgrLampLogResultDatas Error."), "GetDBLastUpdateLampLogItem");
                    return false;
                }

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastUpdateLampLogItem SqlCmd[{0}]", cmdStr), "GetDBLastUpdateLampLogItem");
                // Each row is turned into a DataBaseMgrLampLogResultData by
                // GetDBLastUpdateLampLogItemSave and collected in the local list.
                dbRet = RunSqlCommandReaderRecordDatas(cmdStr.ToString(), dataBaseMgrLampLogResultDatas, GetDBLastUpdateLampLogItemSave);
                if (dbRet != DBAccessRetCode.Success)
                {
                    result = false;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastUpdateLampLogItem SqlCmd ret[{0}]", dbRet), "GetDBLastUpdateLampLogItem");
                }
                else if (0 < dataBaseMgrLampLogResultDatas.Count)
                {
                    // Only the first row is used. The caller's reference is replaced with a Clone
                    // of it, so the caller ends up holding a new object rather than the one it
                    // passed in.
                    dataBaseMgrLampLogResultData = (DataBaseMgrLampLogResultData)dataBaseMgrLampLogResultDatas[0].Clone();
                    if (dataBaseMgrLampLogResultData != null)
                    {
                        result = true;
                    }
                }
                else if (dataBaseMgrLampLogResultDatas.Count == 0)
                {
                    // When no row matches, the method returns true and the caller's object stays
                    // as it was, so the caller cannot tell found from not-found by the return
                    // value.
                    result = true;  //データ無指定はOKとしておく。
                }
            }
            catch (Exception e)
            {
                result = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBLastErrorLogItem", e);
            }
            finally
            {
                // As in the other methods, the close runs even after the null-argument and
                // open-failure returns, and its failure does not change result.
                DBMgrRetCode intRetCode = CloseDB();
                if (intRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBLastErrorLogItem CloseMonitorDB Error. [{0}]", intRetCode), "GetDBLastUpdateLampLogItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBLastErrorLogItem End. ret[{0}]", result), "GetDBLastUpdateLampLogItem");
            return result;
        }
        protected bool GetDBLastUpdateLampLogItemSave(SqlDataReader sdr, object obj)
        {
            bool result = false;
            try
            {
                int monitorItemID = 0;
                Object data = null;
                // obj must be a List<DataBaseMgrLampLogResultData>; any other type throws and the
                // catch turns it into false.
                List<DataBaseMgrLampLogResultData> dataBaseMgrLampLogResultDatas = (List<DataBaseMgrLampLogResultData>)obj;

                //情報の作成
                DataBaseMgrLampLogResultData dataBaseMgrLampLogResultData = new DataBaseMgrLampLogResultData();
                if (dataBaseMgrLampLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBLastUpdateLampLogItemSave new DataBaseMgrLampLogResultData error.", "GetDBLastUpdateLampLogItemSave");
                    return false;
                }
                //モニター管理IDの取得
                monitorItemID = (int)sdr[DBTableProjectorLampLogControl[1]];
                // The unboxing cast to int needs the ID column to be a SQL int. A bigint or a NULL
                // throws, and the row is rejected through the catch.
                dataBaseMgrLampLogResultData.monitorItemID = monitorItemID;

                //最終取得日時の取得
                data = sdr[DBTableProjectorLampLogControl[3]];
                if (DBNull.Value.Equals(data) == false)
                {
                    // A NULL last-update time leaves lastUpdateDateTime at the default set by the
                    // constructor.
                    dataBaseMgrLampLogResultData.lastUpdateDateTime = Convert.ToDateTime(data);
                }

                //累積点灯時間の取得
                data = sdr[DBTableProjectorLampLogControl[5]];
                if (DBNull.Value.Equals(data) == false)
                {
                    // A NULL value at index 5 becomes 0. A value beyond the Int32 range throws and
                    // rejects the row.
                    dataBaseMgrLampLogResultData.lampTurnOnHour = Convert.ToInt32(data);
                }
                else
                {
                    dataBaseMgrLampLogResultData.lampTurnOnHour = 0;
                }

                // The object is appended only after all three columns have been read; the caller
                // uses only the first element of the list.
                dataBaseMgrLampLogResultDatas.Add(dataBaseMgrLampLogResultData);

                result = true;
            }
            catch (Exception e)
            {
                result = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBLastUpdateLampLogItemSave", e);
            }
            return result;
        }



        /// <summary>
        /// Handles at most one queued lamp-log item per call. It returns false when the queue is
        /// empty, when GetData fails, when the write fails or when anything throws, and true only
        /// after one successful write.
        /// </summary>
        private bool DBBackGroundProcessLampLog()
        {
            try
            {
                DBMgrRetCode intRetCode = DBMgrRetCode.Unknown;

                //----------------------------------------------
                // データの確認とデータ取得
                //----------------------------------------------
                if (LampLogSetDatas.GetDataCount() <= 0)
                {
                    return false;
                }

                int itemProcess = -1;
                object data = null;
                bool bRet = LampLogSetDatas.GetData(out itemProcess, out data);
                if (bRet == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessLampLog LampLogSetDatas Error. ret[{0}]", bRet), "DBBackGroundProcessLampLog");
                    return false;
                }

                // data must be a DataBaseMgrItem whose own data field is a DataBaseMgrLampLogData;
                // any other type throws InvalidCastException and the method returns false.
                DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)data;
                DBMgrMethodParam dBMgrMethodParamAdd = DBMgrMethodParam.BackGroundSetProjectorLampLog;
                // Only ItemProcess.Register becomes a set; every other process kind becomes
                // BackGroundRemoveProjectorLampLog. The kind is read from the item's own
                // itemProcess field, not from the value GetData returns in itemProcess.
                if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    dBMgrMethodParamAdd = DBMgrMethodParam.BackGroundSetProjectorLampLog;
                }
                else
                {
                    dBMgrMethodParamAdd = DBMgrMethodParam.BackGroundRemoveProjectorLampLog;
                }

                //----------------------------------------------
                // データの書き込み
                //----------------------------------------------

                intRetCode = WriteDBLampLogData(dBMgrMethodParamAdd, (DataBaseMgrLampLogData)dataBaseMgrItem.data);
                // When the write fails, this method does not put the item back into
                // LampLogSetDatas; it only logs the code and returns false.
                if (intRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessLampLog WriteDBLampLogData Error. ret[{0}]", intRetCode), "DBBackGroundProcessLampLog");
                    return false;
                }

            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DBBackGroundProcessLampLog", e);
                return false;
            }

            return true;
        }

    }
}
