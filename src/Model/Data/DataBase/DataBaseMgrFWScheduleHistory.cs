/*
 * Reads and writes firmware-update schedule records and their history rows for the partial
 * DataBaseMgr class. The two read methods each open the database, build a SELECT against one table
 * and pass a row-mapping callback to RunSqlCommandReaderRecordDatas, closing the database in
 * finally on every exit path. ReadDBFWScheduleItemSave fills one caller-supplied
 * FWUpdateScheduleInfo, while ReadDBFWScheduleItemHistorySave builds a new object on each call and
 * appends it to a caller-supplied list. SetDBFWScheduleHistoryItem does not query the database
 * itself: it queues register and remove items in FWScheduleHistorySetDatas and then requests
 * background processing, whereas WriteDBFWScheduleHistoryItem opens the database and deletes or
 * writes history at once. The column-name arrays DBTableFWScheduleInfo and
 * DBTableFWScheduleInfoHistory are shared by the query and mapping code; here index 0 is used as
 * the table name and only odd indices as column names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    partial class DataBaseMgr
    {

        #region FW更新予約情報

        /// <summary>
        /// FW更新予約データ取得
        /// </summary>
        /// <param name="itemIndex">FW更新予約シリアル番号</param>
        /// <param name="fwScheduleInfo">FW更新予約情報</param>
        /// <returns>処理結果</returns>
        public AbstractDataBaseAccess.DBMgrRetCode ReadDBFWScheduleItem(long itemIndex, FWUpdateScheduleInfo fwScheduleInfo)
        {
            // Starts as Unknown and is overwritten on every path, so the value logged and returned
            // at the end is always one of Success, DBOpenError, Fail or ExceptionError.
            AbstractDataBaseAccess.DBMgrRetCode retCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBFWScheduleItem Start.");

            // Every exit from this block, including the early returns, passes through finally, so
            // CloseDB is called even when OpenDB has just failed.
            try
            {
                // データベースオープン
                retCode = OpenDB(true);
                // Any non-Success code from OpenDB is logged as-is and then collapsed into
                // DBOpenError, so callers cannot tell which open failure happened.
                if (retCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBFWScheduleItem Open Error. [{0}]", retCode));
                    retCode = AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                    return retCode;
                }

                // itemIndex is formatted straight into the SQL text as a number; for itemIndex 42
                // the command reads SELECT * FROM <table> WHERE <column> = 42; with the names
                // taken from DBTableFWScheduleInfo[0] and [1].
                StringBuilder SqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode accessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                SqlCmd.Clear();
                SqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};", DBTableFWScheduleInfo[0], DBTableFWScheduleInfo[1], itemIndex);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBFWScheduleItem SqlCmd[{0}]", SqlCmd));

                // The reader and fwScheduleInfo are handed to ReadDBFWScheduleItemSave, which
                // writes into that same object, so the caller must pass a non-null instance and
                // reads the result from it rather than from the return value.
                accessRetCode = RunSqlCommandReaderRecordDatas(SqlCmd.ToString(),
                                                               fwScheduleInfo,
                                                               ReadDBFWScheduleItemSave
                                                              );
                // A non-Success access code becomes Fail; the detailed DBAccessRetCode appears
                // only in the trace log, not in the return value.
                if (accessRetCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    retCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBFWScheduleItem SqlCmd ret[{0}]", accessRetCode));
                    return retCode;
                }

                retCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // An exception anywhere after the open, including one thrown by the mapping
                // callback and not caught there, ends up here as ExceptionError.
                retCode = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWScheduleItem", e);
            }
            finally
            {
                // データベースクローズ
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // A close failure is only logged; it never changes retCode, so a successful read
                // still returns Success.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.ReadDBFWScheduleItem CloseMonitorDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBFWScheduleItem End. ret[{0}]", retCode));
            return retCode;
        }

        /// <summary>
        /// FW更新予約セーブ
        /// </summary>
        /// <param name="sdr">SqlDataReader</param>
        /// <param name="obj">obj</param>
        /// <returns>bool</returns>
        protected bool ReadDBFWScheduleItemSave(System.Data.SqlClient.SqlDataReader sdr, object obj)
        {
            // Returns true only after every field has been mapped; each validation failure returns
            // false early and leaves fwScheduleInfo partly filled with the fields set before it.
            bool ret = false;

            try
            {
                // 取得データ定義名取得
                int work = 0;
                DateTime getDateTimeBuf;
                long workInt64 = -1;
                object workObj = null;
                // obj must be an FWUpdateScheduleInfo; any other type makes this cast throw, which
                // the catch below turns into false.
                FWUpdateScheduleInfo ostScheduleInfo = (FWUpdateScheduleInfo)obj;

                // The unboxing casts in this method need the column's runtime type to match
                // exactly: (long) needs a 64-bit integer value and (int) a 32-bit one, otherwise
                // InvalidCastException is thrown and caught.
                ostScheduleInfo.FWUpdateScheduleID = (long)sdr[DBTableFWScheduleInfo[1]];

                work = (int)sdr[DBTableFWScheduleInfo[3]];
                // A UniqueID of zero or below is treated as an invalid row; for example a stored 0
                // makes the method return false before UniqueID is assigned.
                if (work <= 0)
                {
                    return false;
                }
                ostScheduleInfo.UniqueID = work;

                // Convert.ToDateTime converts the column value, and the result is then passed
                // through ConvertDateTimeDataMonitorTime before it is stored as StartDate.
                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfo[5]]);
                ostScheduleInfo.StartDate = ConvertDateTimeDataMonitorTime(getDateTimeBuf);

                // In this table ProcessingTime is read from index 7 and EndDate from index 9; the
                // history mapping below uses the opposite order, with EndDate at 9 and
                // ProcessingTime at 11, so the two arrays must not be swapped.
                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfo[7]]);
                ostScheduleInfo.ProcessingTime = ConvertDateTimeDataMonitorTimeSpan(getDateTimeBuf);

                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfo[9]]);
                ostScheduleInfo.EndDate = ConvertDateTimeDataMonitorTime(getDateTimeBuf);

                work = (int)sdr[DBTableFWScheduleInfo[11]];
                // Enum.IsDefined accepts only values that are named members of
                // FWUpdateScheduleKind.Kind; for example a stored 99 with no member of that value
                // rejects the whole row.
                if (!Enum.IsDefined(typeof(FWUpdateScheduleKind.Kind), work))
                {
                    return false;
                }
                ostScheduleInfo.Kind = (FWUpdateScheduleKind.Kind)work;

                // Status is checked the same way as Kind, so an unnamed status value also makes
                // the row fail.
                work = (int)sdr[DBTableFWScheduleInfo[13]];
                if (!Enum.IsDefined(typeof(FWUpdateScheduleStatus), work))
                {
                    return false;
                }
                ostScheduleInfo.Status = (FWUpdateScheduleStatus)work;

                // These direct string casts have no DBNull check: a NULL in any of the version or
                // path columns throws and the method returns false through the catch.
                ostScheduleInfo.MainVersion = (string)sdr[DBTableFWScheduleInfo[15]];
                ostScheduleInfo.SubVersion = (string)sdr[DBTableFWScheduleInfo[17]];

                ostScheduleInfo.NewMainVersion = (string)sdr[DBTableFWScheduleInfo[19]];
                ostScheduleInfo.NewSubVersion = (string)sdr[DBTableFWScheduleInfo[21]];

                ostScheduleInfo.FWFilePath = (string)sdr[DBTableFWScheduleInfo[23]];

                // Index 25 is the only column here read with a DBNull check, so a NULL in it is
                // allowed.
                workObj = sdr[DBTableFWScheduleInfo[25]];
                if(!DBNull.Value.Equals(workObj))
                {
                    workInt64 = (long)workObj;
                }
                else
                {
                    // A NULL in this column is stored as 0, so callers cannot tell a NULL from a
                    // stored 0.
                    workInt64 = 0;
                }
                ostScheduleInfo.FWLatestUniqueID = workInt64;
                // ret becomes true only after every assignment above has succeeded.
                ret = true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as false rather than passed up, so
                // ReadDBFWScheduleItem sees them only through the return code of
                // RunSqlCommandReaderRecordDatas.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWScheduleItemSave", e);
            }

            return ret;
        }

        /// <summary>
        /// レコード編集
        /// </summary>
        /// <param name="methodParam">メソッドパラメータ</param>
        /// <param name="fwScheduleInfo">FWスケジュール情報</param>
        /// <returns>処理結果</returns>
        public AbstractDataBaseAccess.DBMgrRetCode SetDBFWScheduleHistoryItem(
                                                                                    DBMgrMethodParam methodParam,
                                                                                    FWUpdateScheduleInfo fwScheduleInfo
                                                                                   )
        {
            // Unknown is always replaced, either by Fail, Success or ExceptionError, before the
            // final log line and return.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetDBFWScheduleHistoryItem Start.");
            // Whatever happens in this block, the finally below requests background processing, so
            // the queued items are handled later rather than written here.
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode worRet = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

                // FWスケジュール情報未設定
                if (fwScheduleInfo == null)
                {
                    // With no schedule data nothing is queued and Fail is returned, but background
                    // processing is still requested by the finally.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem scheduleInfo Error."));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }

                // methodParam is cast to the DBMgrTableAccess flags enum, so the register and
                // remove branches are independent and both run when both flags are set.
                if(((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.FWScheduleInfoHistory))
                {
                    DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                    if(dataBaseMgrItem == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem dataBaseMgrItem(ScheduleInfo) Error."));
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        return ret;
                    }
                    // The register item is keyed by FWUpdateScheduleID cast from long to int; in
                    // the default unchecked context a value such as 2147483648 becomes
                    // -2147483648.
                    dataBaseMgrItem.id = (int)fwScheduleInfo.FWUpdateScheduleID;
                    // Register marks this queued item as an insert into the history table.
                    dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;

                    // The queued item holds a new FWUpdateScheduleInfo filled by Copy from the
                    // caller's object, not the caller's instance itself.
                    FWUpdateScheduleInfo setFWScheduleInfo = new FWUpdateScheduleInfo();
                    if (setFWScheduleInfo != null)
                    {
                        setFWScheduleInfo.Copy(ref fwScheduleInfo);
                        dataBaseMgrItem.data = setFWScheduleInfo;
                        // A false result from SetData stops the method with Fail before the remove
                        // branch is looked at.
                        if (FWScheduleHistorySetDatas.SetData(dataBaseMgrItem.id,
                                                      dataBaseMgrItem,
                                                      true
                                                      ) != true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem FWScheduleHistorySetDatas.SetData ret[{0}]", worRet));
                            ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            return ret;
                        }
                    }
                }
                // Runs after the register branch when both flags are set, so a register item and a
                // remove item can be queued in one call.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.FWScheduleInfoHistoryRemove))
                {
                    DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                    if (dataBaseMgrItem == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem dataBaseMgrItem(MonitorItemRemove) Error."));
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        return ret;
                    }
                    // Unlike the register item, the remove item is keyed by UniqueID instead of
                    // FWUpdateScheduleID.
                    dataBaseMgrItem.id = fwScheduleInfo.UniqueID;
                    // Remove marks this queued item for deletion from the history table.
                    dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Remove;

                    FWUpdateScheduleInfo removeFWScheduleInfo = new FWUpdateScheduleInfo();
                    if (removeFWScheduleInfo != null)
                    {
                        removeFWScheduleInfo.Copy(ref fwScheduleInfo);
                        dataBaseMgrItem.data = removeFWScheduleInfo;
                        // As in the register branch, a false result from SetData ends the call
                        // with Fail.
                        if (FWScheduleHistorySetDatas.SetData(dataBaseMgrItem.id,
                                                      dataBaseMgrItem,
                                                      true
                                                      ) != true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem ScheduleHistorySetDatas.SetData(Remove) ret[{0}]", worRet));
                            ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            return ret;
                        }
                    }
                }

                // 正常終了
                ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // An exception replaces any earlier result with ExceptionError; the finally still
                // runs afterwards.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetDBFWScheduleHistoryItem", e);
            }
            finally
            {
                // Called on every exit path, including the null-parameter return and the exception
                // path.
                DemandDBBackGroundProcessStart(false);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetDBFWScheduleHistoryItem End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// 途中経過記録情報取得
        /// </summary>
        /// <param name="itemID">登録ユニークID</param>
        /// <param name="fwScheduleInfos">セットするリスト</param>
        /// <returns>処理結果</returns>
        public AbstractDataBaseAccess.DBMgrRetCode ReadDBFWScheduleHistoryItem(
                                                                                        int itemID,
                                                                                        List<FWUpdateScheduleInfo> fwScheduleInfos
                                                                                   )
        {
            // traceTag is passed to each log call so the method name appears without being
            // repeated in every message.
            string traceTag = "DataBaseMgr.ReadDBFWScheduleHistoryItem";
            AbstractDataBaseAccess.DBMgrRetCode retCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");

            try
            {
                // データベースオープン
                retCode = OpenDB(true);
                // As in ReadDBFWScheduleItem, any failed open becomes DBOpenError, and CloseDB in
                // finally is still called.
                if (retCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "- Open Error. [{0}]", retCode);
                    retCode = AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                    return retCode;
                }

                StringBuilder SqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode accessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                SqlCmd.Clear();
                // The filter column is DBTableFWScheduleInfoHistory[5], the same column the
                // mapping callback reads as UniqueID, so itemID selects history rows by UniqueID;
                // for itemID 7 the WHERE clause is <column> = 7.
                SqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} = {2};", DBTableFWScheduleInfoHistory[0], DBTableFWScheduleInfoHistory[5], itemID);
                Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- SqlCmd[{0}]", SqlCmd);

                // fwScheduleInfos is not cleared here, so mapped rows are appended after any
                // entries the caller's list already holds.
                accessRetCode = RunSqlCommandReaderRecordDatas(SqlCmd.ToString(),
                                                               fwScheduleInfos,
                                                               ReadDBFWScheduleItemHistorySave
                                                              );
                // The detailed access code goes only to the trace log; callers receive Fail.
                if (accessRetCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    retCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- SqlCmd ret[{0}]", accessRetCode);
                    return retCode;
                }

                // Success does not mean rows were found; an empty result leaves the list
                // unchanged.
                retCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, traceTag, e);
            }
            finally
            {
                // データベースクローズ
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // A close failure is logged under the application log type and does not change
                // retCode.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "- CloseDB Error. [{0}]", closeRet);
                }
            }
            Tools.DebugLog(traceTag, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- End. ret[{0}]", retCode);
            return retCode;
        }

        /// <summary>
        /// 途中経過記録情報情報セーブ
        /// </summary>
        /// <param name="sdr">SqlDataReader</param>
        /// <param name="obj">obj</param>
        /// <returns>bool</returns>
        protected bool ReadDBFWScheduleItemHistorySave(System.Data.SqlClient.SqlDataReader sdr, object obj)
        {
            // Returns false without touching the list when a check fails or an exception is
            // thrown, so only fully mapped rows are added.
            bool ret = false;

            try
            {
                // 取得データ定義名取得
                int work = 0;
                DateTime getDateTimeBuf;
                long workInt64 = -1;
                // A new object is created on each call, so every appended list entry is a separate
                // instance.
                FWUpdateScheduleInfo ostScheduleInfo = new FWUpdateScheduleInfo();

                // FWUpdateHistoryItemID and FWUpdateScheduleID are unboxed as long, so both
                // columns must hold 64-bit integer values or the cast throws.
                workInt64 = (long)sdr[DBTableFWScheduleInfoHistory[1]];
                ostScheduleInfo.FWUpdateHistoryItemID = workInt64;

                workInt64 = (long)sdr[DBTableFWScheduleInfoHistory[3]];
                ostScheduleInfo.FWUpdateScheduleID = workInt64;

                // Zero or negative UniqueID rejects the row before any list change.
                work = (int)sdr[DBTableFWScheduleInfoHistory[5]];
                if (work <= 0)
                {
                    return false;
                }
                ostScheduleInfo.UniqueID = work;

                // EndDate is read from index 9 and ProcessingTime from index 11, an order that
                // differs from the schedule-table mapping.
                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfoHistory[7]]);
                ostScheduleInfo.StartDate = ConvertDateTimeDataMonitorTime(getDateTimeBuf);

                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfoHistory[9]]);
                ostScheduleInfo.EndDate = ConvertDateTimeDataMonitorTime(getDateTimeBuf);

                getDateTimeBuf = Convert.ToDateTime(sdr[DBTableFWScheduleInfoHistory[11]]);
                ostScheduleInfo.ProcessingTime = ConvertDateTimeDataMonitorTimeSpan(getDateTimeBuf);

                // Kind and Status must each be a named enum member; any other stored value rejects
                // the row.
                work = (int)sdr[DBTableFWScheduleInfoHistory[13]];
                if (!Enum.IsDefined(typeof(FWUpdateScheduleKind.Kind), work))
                {
                    return false;
                }
                ostScheduleInfo.Kind = (FWUpdateScheduleKind.Kind)work;

                work = (int)sdr[DBTableFWScheduleInfoHistory[15]];
                if (!Enum.IsDefined(typeof(FWUpdateScheduleStatus), work))
                {
                    return false;
                }
                ostScheduleInfo.Status = (FWUpdateScheduleStatus)work;

                // No DBNull checks here, so a NULL version column throws and the row is not added.
                ostScheduleInfo.MainVersion = (string)sdr[DBTableFWScheduleInfoHistory[17]];
                ostScheduleInfo.SubVersion = (string)sdr[DBTableFWScheduleInfoHistory[19]];

                ostScheduleInfo.NewMainVersion = (string)sdr[DBTableFWScheduleInfoHistory[21]];
                ostScheduleInfo.NewSubVersion = (string)sdr[DBTableFWScheduleInfoHistory[23]];
                // ret is set before the Add; if obj is not a List of FWUpdateScheduleInfo the cast
                // throws and the catch resets ret to false.
                ret = true;

                ((List<FWUpdateScheduleInfo>)obj).Add(ostScheduleInfo);
            }
            catch (Exception e)
            {
                // The logged tag here is the one used by the schedule-table callback, so errors
                // from this callback appear under that name.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBFWScheduleItemSave", e);
            }

            return ret;
        }
        /// <summary>
        /// FWスケジュール履歴情報書き込み
        /// </summary>
        /// <param name="methodParam">メソッドパラメータ</param>
        /// <param name="fwScheduleInfo">FWスケジュール情報</param>
        /// <returns>処理結果</returns>
        public AbstractDataBaseAccess.DBMgrRetCode WriteDBFWScheduleHistoryItem(
                                                                                        DBMgrMethodParam methodParam,
                                                                                        FWUpdateScheduleInfo fwScheduleInfo
                                                                                )
        {
            // The result is Success, Fail, DBOpenError or ExceptionError; the remove path can also
            // end with Fail through DeleteDBFWScheduleHistoryItem.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBFWScheduleHistoryItem Start.");

            // Holds the results of the delete and write helpers so that they can be logged before
            // being mapped to Fail.
            AbstractDataBaseAccess.DBMgrRetCode worRet = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            try
            {
                // パラメータチェック
                if (fwScheduleInfo == null)
                {
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem Param Error."));
                    return ret;
                }

                // データベースオープン
                ret = OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem Open Error. [{0}]", ret));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                    return ret;
                }

                // The remove flag takes priority: the delete runs and the method returns at once,
                // so no write happens even when other flags are set.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.FWScheduleInfoHistoryRemove))
                {
                    // -1 is passed as the second argument and UniqueID as the third, so this
                    // delete is driven by UniqueID.
                    worRet = DeleteDBFWScheduleHistoryItem(methodParam, -1, fwScheduleInfo.UniqueID);
                    if (worRet == AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    }
                    else
                    {
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem DeleteDBFWScheduleHistoryItem Error. [{0}]", worRet));
                    }
                    // Returns Success only when the delete reported Success; every other delete
                    // result is logged and returned as Fail.
                    return ret;
                }

                // A FWUpdateScheduleID of 0 is rejected before any change; after this check
                // DeleteDBOldFWScheduleHistory prunes old history, and its result does not affect
                // the outcome.
                if(fwScheduleInfo.FWUpdateScheduleID == 0)
                {
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem UniqueID Error."));
                    return ret;
                }

                // 時間の古い履歴は削除
                DeleteDBOldFWScheduleHistory();

                // The write runs on the database opened above and after the prune, so the new row
                // is not removed by that pruning step.
                worRet = WriteItemDataFWScheduleItemScheduleHistoryTable(methodParam, fwScheduleInfo);
                if (worRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem WriteItemDataFWScheduleItemScheduleHistoryTable Error. [{0}]", worRet));
                    return ret;
                }

                // 正常終了
                ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // An exception from the delete, prune or write helpers turns into ExceptionError
                // here.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBFWScheduleHistoryItem", e);
            }
            finally
            {
                // データベースクローズ
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // As in the read methods, a close failure is only logged and does not change ret.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem CloseMonitorDB Error. [{0}]", closeRet));
                }
            }
            // The end log records the final code after finally has run, including ExceptionError
            // when an exception was caught.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBFWScheduleHistoryItem End. ret[{0}]", ret));
            return ret;
        }

        #endregion
    }
}
