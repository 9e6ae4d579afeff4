/*
 * Reads and deletes rows of the SMF firmware info table, writes queued error-log items into the
 * database, and prunes projector error logs. Each database method follows one pattern: it opens
 * through OpenDB(true), builds one SQL statement from the DBTableItemSmfFWInfo name array (entry 0
 * is the table, 1 the item index column, 3 the monitor ID column), runs it, and closes through
 * CloseDB in a finally block, so the close is attempted on every exit, early returns included. Row
 * reads go through RunSqlCommandReaderRecordDatas with a callback that receives the reader and the
 * caller's target object and returns false to stop. Failures come back as return values rather
 * than exceptions, since each method catches and logs any exception itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// Class DataBaseMgr
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Delete SMF FW Info Item(MonitorID指定)
        /// </summary>
        /// <param name="monitorID">Monitor ID</param>
        public DataBaseMgr.DBMgrRetCode DeleteDBItemSmfFWInfoItem(int monitorID)
        {
            // Starts as Unknown and is overwritten on every path, so the caller sees Success,
            // Fail, DBOpenError or ExceptionError.
            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem Start. monitorID[{0}]", monitorID),
                "DeleteDBItemSmfFWInfoItem");

            try
            {
                // Negative IDs are rejected before the database is opened, so -1 returns Fail
                // while 0 is accepted and sent to the DELETE. This return still passes through the
                // finally block, so CloseDB runs here as well.
                if (monitorID <= -1) {
                    // 引数エラー
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem Param Error."),
                        "DeleteDBItemSmfFWInfoItem");

                    retData = DataBaseMgr.DBMgrRetCode.Fail;
                    return retData;
                }

                // Monitor.dbファイルを開く
                retData = OpenDB(true);

                // Any open result other than Success reaches the caller as DBOpenError; the actual
                // code from OpenDB only goes to the log.
                if (retData != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem Open Error. [{0}]", retData),
                        "DeleteDBItemSmfFWInfoItem");

                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retCode = DBAccessRetCode.Unknown;
                int effectRow = 0;

                sqlCmd.Clear();
                // Removes every row whose monitor ID column equals the argument; for monitorID 5
                // the text is DELETE FROM, the table name, WHERE, the monitor ID column and = 5.
                sqlCmd.AppendFormat("DELETE FROM {0} "
                    + "WHERE {1} = {2}",
                        DBTableItemSmfFWInfo[0],
                            DBTableItemSmfFWInfo[3],
                                monitorID);

                sqlCmd.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem SqlCmd[{0}]", sqlCmd),
                    "DeleteDBItemSmfFWInfoItem");

                // effectRow receives the affected row count but is not consulted, so deleting zero
                // rows still counts as Success and the return code does not say whether anything
                // was removed.
                retCode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref effectRow);
                if (retCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem SqlCmd ret[{0}]", retCode),
                        "DeleteDBItemSmfFWInfoItem");

                    retData = DataBaseMgr.DBMgrRetCode.Fail;
                }
                else
                {
                    retData = DataBaseMgr.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                retData = DataBaseMgr.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.DeleteDBItemSmfFWInfoItem", ex);
            }
            finally
            {
                // Runs after every exit from the try, including the parameter and open-error
                // returns; a close failure is only logged and never changes retData.
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem CloseMonitorDB SmfFWInfo. [{0}]", closeRet),
                        "DeleteDBItemSmfFWInfoItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.DeleteDBItemSmfFWInfoItem End. ret[{0}]", retData),
                "DeleteDBItemSmfFWInfoItem");

            return retData;
        }

        /// <summary>
        /// Get SMF FW Info Item Indexs
        /// </summary>
        /// <returns>Item count, or -1 on error</returns>
        public int GetDBItemSmfFWInfoItemIndexs(List<int> itemIndexs)
        {
            // retData only holds the open result; the method reports through retCount, which stays
            // -1 on every failure path including exceptions, so a return of 0 means the query
            // succeeded and found no rows.
            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;
            int retCount = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs Start."),
                "GetDBItemSmfFWInfoItemIndexs");

            try
            {
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retCode = DBAccessRetCode.Unknown;

                // The caller's list is emptied before the open, so an open failure hands it back
                // empty.
                itemIndexs.Clear();

                // Monitor.dbファイルを開く
                retData = OpenDB(true);

                if (retData != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs Open Error. [{0}]", retData),
                        "GetDBItemSmfFWInfoItemIndexs");

                    // Open errors and query errors both give -1, so the value alone does not tell
                    // them apart; only the log does.
                    return -1;
                }

                sqlCmd.Clear();
                // Lists the item index column of rows whose monitor ID column is not NULL, in
                // ascending index order; for stored indexes 7, 2 and 4 the list ends up as 2, 4,
                // 7.
                sqlCmd.AppendFormat("SELECT {0} FROM {1} "
                    + "WHERE {2} IS NOT NULL "
                    + "ORDER BY {0}",
                        DBTableItemSmfFWInfo[1],
                            DBTableItemSmfFWInfo[0],
                                DBTableItemSmfFWInfo[3]);

                sqlCmd.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs SqlCmd[{0}]", sqlCmd),
                    "GetDBItemSmfFWInfoItemIndexs");

                // The list itself is the callback's user parameter, so each row is appended to it
                // directly and retCount is simply the list size afterwards.
                retCode = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), itemIndexs, GetDBItemSmfFWInfoItemIDsSave);
                if (retCode == DBAccessRetCode.Success)
                {
                    retCount = itemIndexs.Count();
                }
                else
                {
                    // SQLコマンドエラー
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs SqlCmd ret[{0}]", retCode),
                        "GetDBItemSmfFWInfoItemIndexs");
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.GetDBItemSmfFWInfoItemIndexs", ex);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs CloseMonitorDB Error. [{0}]", closeRet),
                        "GetDBItemSmfFWInfoItemIndexs");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.GetDBItemSmfFWInfoItemIndexs End. ret[{0}]", retCount),
                "GetDBItemSmfFWInfoItemIndexs");

            return retCount;
        }

        /// <summary>
        /// DataReader processing for Item IDs Save
        /// </summary>
        /// <param name="sdr">SqlDataReader</param>
        /// <param name="obj">User Parameter</param>
        /// <returns>Continue Running(True) or Cancel(False)</returns>
        protected bool GetDBItemSmfFWInfoItemIDsSave(SqlDataReader sdr, object obj)
        {
            // Reads the first column of the current row, which is the single item index column the
            // SELECT asks for, and appends it to the list passed as obj. A value that is not a
            // boxed int, such as DBNull, throws InvalidCastException, which is logged and turns
            // into false so the reader loop is asked to stop.
            bool retRun = false;

            try
            {
                ((List<int>)obj).Add((int)sdr[0]);

                retRun = true;
            }
            catch (Exception ex)
            {
                retRun = false;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.GetDBItemSmfFWInfoItemIDsSave", ex);
            }

            return retRun;
        }

        /// <summary>
        /// Read SMF FW Info Item
        /// </summary>
        /// <param name="itemIndex">Item Index</param>
        /// <param name="ItemSmfFWInfo">SMF FW Info Item</param>
        /// <returns>Return code DBMgrRetCode</returns>
        public DataBaseMgr.DBMgrRetCode ReadDBItemSmfFWInfoItem(int itemIndex, SMFVersionData ItemSmfFWInfo)
        {
            // Fills the caller's SMFVersionData in place; the object is not reset first, so its
            // fields keep their earlier values when no row matches.
            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                "DataBaseMgr.ReadDBItemSmfFWInfoItem Start.", "ReadDBItemSmfFWInfoItem");

            try
            {
                retData = OpenDB(true);

                if (retData != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItem Open Error. [{0}]", retData),
                        "ReadDBItemSmfFWInfoItem");

                    // As elsewhere, the specific open result is replaced by DBOpenError for the
                    // caller and kept only in the log.
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retCode = DBAccessRetCode.Unknown;

                sqlCmd.Clear();
                // Selects all columns for one item index; the callback looks columns up by name,
                // so their order in the table does not matter.
                sqlCmd.AppendFormat("SELECT * FROM {0} "
                    + "WHERE {1} = {2};",
                        DBTableItemSmfFWInfo[0],
                            DBTableItemSmfFWInfo[1],
                                itemIndex);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItem SqlCmd[{0}]", sqlCmd),
                    "ReadDBItemSmfFWInfoItem");

                // Success here reflects only the command's return code: the method does not check
                // that a row was read, and if several rows shared the index each would be written
                // into the same object, the last one processed winning.
                retCode = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), ItemSmfFWInfo, ReadDBItemSmfFWInfoItemSave);
                if (retCode != DBAccessRetCode.Success)
                {
                    retData = DBMgrRetCode.Fail;

                    // SQLコマンドエラー
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItem SqlCmd ret[{0}]", retCode),
                        "ReadDBItemSmfFWInfoItem");

                    return retData;
                }

                retData = DataBaseMgr.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                retData = DataBaseMgr.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.ReadDBItemSmfFWInfoItem", ex);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItem CloseMonitorDB Error. [{0}]", closeRet),
                        "ReadDBItemSmfFWInfoItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItem End. ret[{0}]", retData),
                "ReadDBItemSmfFWInfoItem");

            return retData;
        }

        /// <summary>
        /// DataReader processing for Save SMF FW Info Item
        /// </summary>
        /// <param name="sdr">SqlDataReader</param>
        /// <param name="obj">User Parameter</param>
        /// <returns>Continue Running(True) or Cancel(False)</returns>
        protected bool ReadDBItemSmfFWInfoItemSave(SqlDataReader sdr, object obj)
        {
            // Copies one row into the SMFVersionData passed as obj, looking each column up by its
            // name from DBTableItemSmfFWInfo (1 item index, 3 monitor ID, 5 model, 7 version).
            bool retRun = false;

            try
            {
                int itemMonitorID = 0;
                SMFVersionData itemSmfFWInfo = (SMFVersionData)obj;

                // ItemIndex is written before the monitor ID is checked, so a rejected row still
                // leaves its index in the target object.
                itemSmfFWInfo.ItemIndex = (int)sdr[DBTableItemSmfFWInfo[1]];

                // MonitorID
                itemMonitorID = (int)sdr[DBTableItemSmfFWInfo[3]];
                // A negative monitor ID rejects the row: false is returned without logging, and
                // UniqueID, Model and Version stay untouched. A monitor ID of 0 passes.
                if (itemMonitorID <= -1)
                {
                    return false;
                }
                // The row's monitor ID is what ends up in UniqueID.
                itemSmfFWInfo.UniqueID = itemMonitorID;

                // Model
                itemSmfFWInfo.Model = (string)sdr[DBTableItemSmfFWInfo[5]];

                // Version
                itemSmfFWInfo.Version = (string)sdr[DBTableItemSmfFWInfo[7]];

                // Reached only if every cast succeeded; a NULL Model or Version cell arrives as
                // DBNull, which makes the string cast throw and sends control to the catch
                // instead.
                retRun = true;
            }
            catch (Exception ex)
            {
                retRun = false;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.ReadDBItemSmfFWInfoItemSave", ex);
            }

            return retRun;
        }

        /// <summary>
        /// Read SMF FW Info Items(MonitorID指定)
        /// </summary>
        /// <param name="itemID">監視ID</param>
        /// <param name="ItemSmfFWInfos">SMF FW Info Item List</param>
        /// <returns>Return code DBMgrRetCode</returns>
        public DataBaseMgr.DBMgrRetCode ReadDBItemSmfFWInfoItems(int itemID, ref List<SMFVersionData> ItemSmfFWInfos)
        {
            // Collects every row for one monitor ID; the list is passed by ref but only its
            // contents change, and the reference itself is never replaced.
            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                "DataBaseMgr.ReadDBItemSmfFWInfoItems Start.", "ReadDBItemSmfFWInfoItems");

            try
            {
                // Cleared before the open so that an open failure hands back an empty list.
                ItemSmfFWInfos.Clear();

                retData = OpenDB(true);

                if (retData != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItems Open Error. [{0}]", retData),
                        "ReadDBItemSmfFWInfoItems");

                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode retCode = DBAccessRetCode.Unknown;

                sqlCmd.Clear();
                // Filters on the monitor ID column rather than the item index, so any number of
                // rows, including none, can match and Success is returned either way.
                sqlCmd.AppendFormat("SELECT * FROM {0} "
                    + "WHERE {1} = {2};",
                        DBTableItemSmfFWInfo[0],
                            DBTableItemSmfFWInfo[3],
                                itemID);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItems SqlCmd[{0}]", sqlCmd),
                    "ReadDBItemSmfFWInfoItems");

                // Each row gets its own SMFVersionData from ReadDBItemSmfFWInfoItemsSave, which
                // appends it only when the single-row copier accepted the row.
                retCode = RunSqlCommandReaderRecordDatas(sqlCmd.ToString(), ItemSmfFWInfos, ReadDBItemSmfFWInfoItemsSave);
                if (retCode != DBAccessRetCode.Success)
                {
                    // This return does not clear the list, so it keeps whatever rows were appended
                    // before the command reported failure.
                    retData = DBMgrRetCode.Fail;

                    // SQLコマンドエラー
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItems SqlCmd ret[{0}]", retCode),
                        "ReadDBItemSmfFWInfoItems");

                    return retData;
                }

                retData = DataBaseMgr.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                // Clearing here means an ExceptionError result always comes with an empty list
                // rather than a partly filled one.
                ItemSmfFWInfos.Clear();
                retData = DataBaseMgr.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.ReadDBItemSmfFWInfoItems", ex);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItems CloseMonitorDB Error. [{0}]", closeRet),
                        "ReadDBItemSmfFWInfoItems");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.ReadDBItemSmfFWInfoItems End. ret[{0}]", retData),
                "ReadDBItemSmfFWInfoItems");

            return retData;
        }

        /// <summary>
        /// DataReader processing for Save SMF FW Info Items
        /// </summary>
        /// <param name="sdr">SqlDataReader</param>
        /// <param name="obj">User Parameter</param>
        /// <returns>Continue Running(True) or Cancel(False)</returns>
        protected bool ReadDBItemSmfFWInfoItemsSave(SqlDataReader sdr, object obj)
        {
            bool retRun = false;

            try
            {
                List<SMFVersionData> ItemSmfFWInfos = (List<SMFVersionData>)obj;
                // A new object per row keeps list entries from sharing state; the single-row
                // copier is reused, and a row it rejects, such as one with a negative monitor ID,
                // is not added while its false return asks the reader to stop.
                SMFVersionData smfItemSmfFWInfo = new SMFVersionData();

                if (smfItemSmfFWInfo != null)
                {
                    retRun = ReadDBItemSmfFWInfoItemSave(sdr, smfItemSmfFWInfo);
                }

                if (retRun)
                {
                    ItemSmfFWInfos.Add(smfItemSmfFWInfo);
                }
            }
            catch (Exception ex)
            {
                retRun = false;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.ReadDBItemSmfFWInfoItemSave", ex);
            }

            return retRun;
        }

        /////////////////////////////////////////////////////
        // Write Error Log 

        /// <summary>
        /// Write Error Log Datas from Queue
        /// </summary>
        /// <returns>Return code DBMgrRetCode</returns>
        private DataBaseMgr.DBMgrRetCode WriteQueueErrorLogDatas()
        {
            // Drains the ErrorLogSetDatas queue into the database within one open and close,
            // turning each queued item into a register or remove operation.
            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.WriteQueueErrorLogDatas Start."),
                "WriteQueueErrorLogDatas");

            try
            {
                DataBaseMgr.DBMgrRetCode retTemp = DataBaseMgr.DBMgrRetCode.Unknown;

                // Proceeds only while the background task status is Stopped or Terminating; any
                // other status returns Fail before the database is opened and leaves the queue
                // untouched, though the finally block still calls CloseDB.
                if (this.backGroundTaskStauts != BackGroundTaskStatus.Stopped 
                    && this.backGroundTaskStauts != BackGroundTaskStatus.Terminating)
                {
                    retData = DataBaseMgr.DBMgrRetCode.Fail;
                    return retData;
                }

                bool getRet = false;
                int itemIndex = -1;
                object itemDatas = null;

                // Table(*.db) OpenDB
                retData = OpenDB(true);

                if (retData != DataBaseMgr.DBMgrRetCode.Success)
                {
                    // DBオープンエラー
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteQueueErrorLogDatas Open Error. [{0}]", retData),
                        "WriteQueueErrorLogDatas");

                    return DataBaseMgr.DBMgrRetCode.DBOpenError;
                }

                // set Error Log data
                getRet = this.ErrorLogSetDatas.GetData(out itemIndex, out itemDatas);
                // GetData yields one item at a time through its out parameters and returns false
                // when none is left, which ends the loop; itemIndex is received but not used.
                while (getRet)
                {
                    // The casts expect each queued object to be a DataBaseMgrItem carrying
                    // DataBaseMgrErrorLogData; anything else throws, the catch returns
                    // ExceptionError, and the loop stops with the remaining items not taken.
                    DataBaseMgrItem dbErrLogData = (DataBaseMgrItem)itemDatas;
                    DBMgrMethodParam methodParam = DBMgrMethodParam.SetProjectorErrorLog;

                    // Register items become SetProjectorErrorLog; every other ItemProcess value is
                    // treated as a removal.
                    if (dbErrLogData.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                    {
                        methodParam = DBMgrMethodParam.SetProjectorErrorLog;
                    }
                    else
                    {
                        methodParam = DBMgrMethodParam.RemoveProjectorErrorLog;
                    }

                    retTemp = WriteDBErrorLogData(methodParam, (DataBaseMgrErrorLogData)dbErrLogData.data);

                    // A failed write sets Fail but the loop keeps going, so one bad item does not
                    // hold up the items behind it; Fail sticks even if later writes succeed.
                    if (retTemp != DataBaseMgr.DBMgrRetCode.Success)
                    {
                        // 書き込みエラー
                        retData = DataBaseMgr.DBMgrRetCode.Fail;

                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.WriteQueueErrorLogDatas WriteDBErrorLogData Error. ret[{0}]", retTemp),
                            "WriteQueueErrorLogDatas");
                    }

                    getRet = this.ErrorLogSetDatas.GetData(out itemIndex, out itemDatas);
                }

                // After a successful open retData already holds Success, so the result is Success
                // unless some write set Fail.
                if (retData == DataBaseMgr.DBMgrRetCode.Unknown)
                {
                    retData = DataBaseMgr.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                retData = DataBaseMgr.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.WriteQueueErrorLogDatas", ex);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteQueueErrorLogDatas CloseMonitorDB Error. [{0}]", closeRet),
                        "WriteQueueErrorLogDatas");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.WriteQueueErrorLogDatas End. ret[{0}]", retData),
                "WriteQueueErrorLogDatas");

            return retData;
        }

        //////////////////////////////////////////////////
        // DBメンテナンス
        public bool OptimizationDBProjectorErrorLog(int deleteOldMonths)
        {
            // Starts true and is cleared by any failed step; the later steps still run, so false
            // means at least one step failed, not that nothing was removed.
            bool retVal = true;

            DataBaseMgr.DBMgrRetCode retData = DataBaseMgr.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog Start."),
                "OptimizationDBProjectorErrorLog");

            try
            {
                List<int> noMonitorIDs = new List<int>();

                // DBファイル Open(Monitor.db)
                retData = OpenDB(true);
                if (retData != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog Open Error. [{0}]", retData),
                        "OptimizationDBProjectorErrorLog");

                    return false;
                }

                //////////////////////////////////////////////////
                // 監視IDが有効でないプロジェクタ・エラーログを削除する

                noMonitorIDs.Clear();
                // GetNoMatchMonitorItemIDs fills noMonitorIDs with IDs for the ProjectorErrorLog
                // table or returns -1 on error; on -1 the per-ID deletions are skipped, but the
                // age-based deletion below still runs.
                if (GetNoMatchMonitorItemIDs(DBTableIndex.ProjectorErrorLog, noMonitorIDs) != -1)
                {
                    foreach (var monitorID in noMonitorIDs)
                    {
                        // Each ID is deleted with its own call; a failure is logged and recorded
                        // in retVal, and the loop moves on to the next ID.
                        if (DeleteDBProjectorErrorLogItem(
                                DBMgrMethodParam.RemoveProjectorErrorLog, monitorID) != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog DeleteDBProjectorErrorLogItem Error."),
                                "OptimizationDBProjectorErrorLog");

                            retVal = false;
                        }
                    }
                }


                //////////////////////////////////////////////////
                // 古いログを削除する
                if (DeleteDBOldProjectorErrorLogItem(
                        DBMgrMethodParam.RemoveProjectorErrorLog, deleteOldMonths) != DBMgrRetCode.Success)
                {
                    // Reached when the age-based deletion, which receives deleteOldMonths
                    // unchanged, does not return Success; that deletion runs regardless of how the
                    // per-ID deletions went.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog DeleteDBOldProjectorErrorLogItem Error."),
                        "OptimizationDBProjectorErrorLog");

                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                retVal = false;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.OptimizationDBProjectorErrorLog", ex);
            }
            finally
            {
                // Closes on every exit, including the early return of false after a failed open.
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog CloseMonitorDB Error. [{0}]", closeRet),
                        "OptimizationDBProjectorErrorLog");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog End. ret[{0}]", retVal),
                "OptimizationDBProjectorErrorLog");

            return retVal;
        }
    }
}
