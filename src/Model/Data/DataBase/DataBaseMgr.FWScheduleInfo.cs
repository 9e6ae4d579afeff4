/*
 * Keeps the firmware schedule table in step with the program by building SQL text at runtime.
 * DBTableFWScheduleInfo gives the table name at index 0 and column names at odd indices. The four
 * statement-running methods follow one pattern: run any flag or argument checks, call
 * OpenDB(true), build one statement, run it with RunSqlCommandNonQuery or
 * RunSqlCommandReaderRecordDatas, and call CloseDB in a finally block. That finally runs on every
 * exit from the try, including early returns made before OpenDB. Writes and deletes report a
 * DBMgrRetCode, while the two index queries return a row count, or -1 on failure, and fill a
 * caller-owned list through the GetDBFWScheduleItemIDsSave row callback.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

using GaldaLix.Common;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {


        #region 関数
        #region FWScheduleInfoテーブルの関数
        /// <summary>
        /// WriteItemDataFWScheduleItemScheduleInfoTable
        /// </summary>
        /// <param name="methodParam"></param>
        /// <param name="fwScheduleInfo"></param>
        /// <returns>AbstractDataBaseAccess.DBMgrRetCode</returns>
        private AbstractDataBaseAccess.DBMgrRetCode WriteItemDataFWScheduleItemScheduleInfoTable(DataBaseMgr.DBMgrMethodParam methodParam, Data.info.FWUpdateScheduleInfo fwScheduleInfo)
        {
            // Unknown is only a starting value. Fail, DBOpenError and the flag-skip Success all
            // leave through early returns inside the try, so the final return only ever sees
            // Success or ExceptionError.
            AbstractDataBaseAccess.DBMgrRetCode retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable Start."),
                "WriteItemDataFWScheduleItemScheduleInfoTable");
            try
            {
                // methodParam is read as DBMgrTableAccess flags. A caller that did not set the
                // FWScheduleInfo bit gets Success, and nothing is written.
                if (((DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.FWScheduleInfo) == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable methodParam Chk. [{0}]", methodParam),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    return retDBMgrRetCode;
                }
                // A missing schedule object is rejected with Fail before any connection is opened.
                if (fwScheduleInfo == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable scheduleInfo Error."),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retDBMgrRetCode;
                }
                // FWUpdateScheduleID is the value the MERGE matches on, so 0 is rejected with Fail
                // here before the database is touched.
                if (fwScheduleInfo.FWUpdateScheduleID == 0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable UniqueID Error."),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retDBMgrRetCode;
                }

                // Whatever OpenDB returns on failure, the caller gets DBOpenError. The detailed
                // code appears only in the log.
                retDBMgrRetCode = OpenDB(true);
                if (retDBMgrRetCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable Open Error. [{0}]", retDBMgrRetCode),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError; // 異常現場
                }

                // Each builder holds one clause, and the clauses are joined in a fixed order into
                // a single MERGE statement further down.
                StringBuilder sbSql = new StringBuilder("");
                StringBuilder sbSqlTable = new StringBuilder("");
                StringBuilder sbSqlSelect = new StringBuilder("");
                StringBuilder sbSqlMerge = new StringBuilder("");
                StringBuilder sbSqlUpdate = new StringBuilder("");
                StringBuilder sbSqlInsert = new StringBuilder("");

                // The target table is aliased A. Every clause below refers to it by that alias.
                sbSqlTable.AppendFormat($"{DBTableFWScheduleInfo[0]} AS A");
                // Builds a one-row derived table B out of literals. Every value, numeric ones
                // included, is written as a quoted string, and the server converts it to the
                // column's type.
                sbSqlSelect.AppendFormat($"(SELECT ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.FWUpdateScheduleID}' AS {DBTableFWScheduleInfo[1]}, ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.UniqueID}' AS {DBTableFWScheduleInfo[3]}, ");
                // Start and end dates are turned into text by
                // ConvertDateTimeDataIso8601StringDateTime before being quoted.
                sbSqlSelect.AppendFormat($"'{ConvertDateTimeDataIso8601StringDateTime(fwScheduleInfo.StartDate)}' AS {DBTableFWScheduleInfo[5]}, ");
                // The hh, mm and ss specifiers give hours 00 to 23, minutes and seconds, with the
                // colons escaped. Any whole days are not written, so 1 day 2:03:04 is stored as
                // 02:03:04.
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.ProcessingTime.ToString(@"hh\:mm\:ss")}' AS {DBTableFWScheduleInfo[7]}, ");
                sbSqlSelect.AppendFormat($"'{ConvertDateTimeDataIso8601StringDateTime(fwScheduleInfo.EndDate)}' AS {DBTableFWScheduleInfo[9]}, ");
                // Kind and Status are cast to int, so the column receives the enum's underlying
                // number rather than its name.
                sbSqlSelect.AppendFormat($"'{(int)fwScheduleInfo.Kind}' AS {DBTableFWScheduleInfo[11]}, ");
                sbSqlSelect.AppendFormat($"'{(int)fwScheduleInfo.Status}' AS {DBTableFWScheduleInfo[13]}, ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.MainVersion}' AS {DBTableFWScheduleInfo[15]}, ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.SubVersion}' AS {DBTableFWScheduleInfo[17]}, ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.NewMainVersion}' AS {DBTableFWScheduleInfo[19]}, ");
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.NewSubVersion}' AS {DBTableFWScheduleInfo[21]}, ");
                // The path has each single quote doubled, so a'b becomes 'a''b' inside the
                // literal. A null path renders as ''. Passing the path as a format argument, not
                // interpolating it, keeps any { or } in it from being read as a format item by
                // AppendFormat.
                sbSqlSelect.AppendFormat("'{0}' AS {1}, ", fwScheduleInfo.FWFilePath?.Replace("'", "''"), DBTableFWScheduleInfo[23]);
                sbSqlSelect.AppendFormat($"'{fwScheduleInfo.FWLatestUniqueID}' AS {DBTableFWScheduleInfo[25]}");
                // Closes the derived table and gives it the alias B used by the ON, UPDATE and
                // INSERT clauses.
                sbSqlSelect.AppendFormat($") AS B");
                // The match is on column [1]. A row in A with the same value is updated; otherwise
                // a new row is inserted.
                sbSqlMerge.AppendFormat($"(A.{DBTableFWScheduleInfo[1]} = B.{DBTableFWScheduleInfo[1]})");
                // UPDATE sets the twelve columns [3] through [25] from B and leaves column [1]
                // alone, so the match key of an existing row never changes.
                sbSqlUpdate.AppendFormat($"UPDATE SET ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[3]} = B.{DBTableFWScheduleInfo[3]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[5]} = B.{DBTableFWScheduleInfo[5]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[7]} = B.{DBTableFWScheduleInfo[7]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[9]} = B.{DBTableFWScheduleInfo[9]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[11]} = B.{DBTableFWScheduleInfo[11]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[13]} = B.{DBTableFWScheduleInfo[13]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[15]} = B.{DBTableFWScheduleInfo[15]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[17]} = B.{DBTableFWScheduleInfo[17]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[19]} = B.{DBTableFWScheduleInfo[19]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[21]} = B.{DBTableFWScheduleInfo[21]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[23]} = B.{DBTableFWScheduleInfo[23]}, ");
                sbSqlUpdate.AppendFormat($"{DBTableFWScheduleInfo[25]} = B.{DBTableFWScheduleInfo[25]} ");
                // INSERT names the same twelve columns [3] through [25] that VALUES reads from B,
                // and the two lists must stay in the same order. Column [1] is given no value by
                // this statement.
                sbSqlInsert.AppendFormat($"INSERT (");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[3]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[5]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[7]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[9]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[11]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[13]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[15]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[17]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[19]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[21]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[23]},");
                sbSqlInsert.AppendFormat($"{DBTableFWScheduleInfo[25]} ");
                sbSqlInsert.AppendFormat($") ");
                sbSqlInsert.AppendFormat($"VALUES ( ");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[3]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[5]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[7]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[9]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[11]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[13]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[15]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[17]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[19]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[21]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[23]},");
                sbSqlInsert.AppendFormat($"B.{DBTableFWScheduleInfo[25]}");
                sbSqlInsert.AppendFormat($")");
                // Yields MERGE INTO <table> AS A USING (SELECT '7' AS <c1>, ...) AS B ON (A.<c1> =
                // B.<c1>) WHEN MATCHED THEN UPDATE SET ... WHEN NOT MATCHED THEN INSERT (...)
                // VALUES (...); SQL Server requires the closing semicolon on a MERGE.
                sbSql.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};", sbSqlTable, sbSqlSelect, sbSqlMerge, sbSqlUpdate, sbSqlInsert);

                // outRows is filled by reference but never inspected. Success does not depend on
                // how many rows the MERGE touched.
                int outRows = 0;
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable SqlCmd[{0}]", sbSql),
                    "WriteItemDataFWScheduleItemScheduleInfoTable");
                // Runs the MERGE on the connection that OpenDB opened just above.
                dbAccessRetCode = RunSqlCommandNonQuery(sbSql.ToString(), ref outRows);
                // 排他制御、DBアクセス エラー
                if (dbAccessRetCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable SqlCmd ret[{0}]", dbAccessRetCode),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                    // Any non-success DBAccessRetCode collapses to Fail. The specific code is only
                    // written to the trace log above.
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retDBMgrRetCode;  // 異常終了
                }

                retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                // Any exception thrown while validating, building or running maps to
                // ExceptionError. The finally below still closes the connection.
                retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable", ex);
            }
            finally
            {
                // Runs after every exit from the try, including the flag, null and ID checks that
                // return before OpenDB is called. A close failure is only logged and never changes
                // the code returned.
                DBMgrRetCode crd = CloseDB();
                if (crd != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable CloseMonitorDB Error. [{0}]", crd),
                        "WriteItemDataFWScheduleItemScheduleInfoTable");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable End. ret[{0}]", retDBMgrRetCode),
                "WriteItemDataFWScheduleItemScheduleInfoTable");
            return retDBMgrRetCode;
        }

        /// <summary>
        /// DeleteDBFWScheduleItem
        /// </summary>
        /// <param name="methodParam"></param>
        /// <param name="exceptionItemOnly"></param>
        /// <param name="fwScheduleIndex"></param>
        /// <param name="fwScheduleID"></param>
        /// <param name="monitorID"></param>
        /// <returns>AbstractDataBaseAccess.DBMgrRetCode</returns>
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBFWScheduleItem(DataBaseMgr.DBMgrMethodParam methodParam, Boolean exceptionItemOnly, Int64 fwScheduleIndex, Int32 fwScheduleID = 0, Int32 monitorID = -1)
        {
            // Deletes rows chosen by one of three selectors, taken in priority order:
            // fwScheduleIndex against column [1], then fwScheduleID against column [3], then
            // monitorID against column [3]. The first one not at its sentinel (-1, 0, -1) wins.
            // The result follows the same DBMgrRetCode pattern as the write above.
            AbstractDataBaseAccess.DBMgrRetCode retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.DeleteDBFWScheduleItem Start. fwScheduleIndex[{0}], fwScheduleID[{1}], monitorID[{2}]", fwScheduleIndex, fwScheduleID, monitorID),
                "DeleteDBFWScheduleItem");
            try
            {
                // Without the FWScheduleItemRemove bit in methodParam, the method reports Success
                // and deletes nothing.
                if (((DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.FWScheduleItemRemove) == false)
                {
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO,
                        String.Format("DataBaseMgr.DeleteDBFWScheduleItem methodParam Chk. [{0}]", methodParam),
                        "DeleteDBFWScheduleItem");
                    return retDBMgrRetCode;
                }
                // All three selectors at their sentinels would leave no condition, so the call
                // fails before opening the database. fwScheduleIndex has no default, so callers
                // pass -1 to select by ID or monitor.
                if ((fwScheduleIndex == -1) && (fwScheduleID == 0) && (monitorID == -1))
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.DeleteDBFWScheduleItem Param Error."),
                        "DeleteDBFWScheduleItem");
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retDBMgrRetCode;
                }

                // As in the write, any open failure is reported as DBOpenError.
                retDBMgrRetCode = OpenDB(true);
                if (retDBMgrRetCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.DeleteDBFWScheduleItem Open Error. [{0}]", retDBMgrRetCode),
                        "DeleteDBFWScheduleItem");
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError; // 異常現場
                }

                StringBuilder sbSqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;
                int outRows = 0;
                // The default selector is column [1] with the index value. It is replaced below
                // only when fwScheduleIndex is -1.
                String selectItem  = DBTableFWScheduleInfo[1];
                Int64  selectValue = fwScheduleIndex;
                //  宛先特定：（fwScheduleIndex != -1）→ 一意な値をキーに、（その他）→ キーではない属性値
                if (fwScheduleIndex == -1)
                {
                    // Traces: (40, 12, 5) keeps column [1] = 40 and ignores the rest; (-1, 12, -1)
                    // switches to column [3] = 12.
                    selectItem = DBTableFWScheduleInfo[3];
                    selectValue = fwScheduleID;
                    // With no schedule ID, monitorID becomes the value, widened to Int64. (-1, 0,
                    // 5) gives column [3] = 5, while (-1, 0, -1) never gets here because of the
                    // check above.
                    if (fwScheduleID == 0)
                    {
                        selectItem = DBTableFWScheduleInfo[3];
                        selectValue = monitorID;
                    }
                }

                sbSqlCmd.Clear();
                sbSqlCmd.AppendFormat($"DELETE FROM {DBTableFWScheduleInfo[0]}");
                // The value is numeric and goes in unquoted, e.g. DELETE FROM <table> WHERE
                // <column> = 5;. A condition on column [3] is not limited to one row, so every
                // matching row is removed.
                sbSqlCmd.AppendFormat($" WHERE {selectItem} = {selectValue}");
                sbSqlCmd.AppendFormat($";");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    String.Format("DataBaseMgr.DeleteDBFWScheduleItem SqlCmd[{0}]", sbSqlCmd),
                    "DeleteDBFWScheduleItem");
                // outRows is not checked, so a delete that matches no rows still ends in Success.
                dbAccessRetCode = RunSqlCommandNonQuery(sbSqlCmd.ToString(), ref outRows);
                if (dbAccessRetCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        String.Format("DataBaseMgr.DeleteDBFWScheduleItem SqlCmd ret[{0}]", dbAccessRetCode),
                        "DeleteDBFWScheduleItem");
                    // Any non-success DBAccessRetCode becomes Fail, with the detail left in the
                    // trace log.
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                else
                {
                    retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // An exception maps to ExceptionError, and the finally still closes the
                // connection.
                retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBFWScheduleItem", ex);
            }
            finally
            {
                // Closes on every exit from the try, including the flag and parameter returns made
                // before OpenDB. A close failure is only logged.
                DBMgrRetCode crd = CloseDB();
                if (crd != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.DeleteDBFWScheduleItem CloseMonitorDB Error. [{0}]", crd),
                        "DeleteDBFWScheduleItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.DeleteDBFWScheduleItem End. ret[{0}]", retDBMgrRetCode),
                "DeleteDBFWScheduleItem");
            return retDBMgrRetCode;
        }

        /// <summary>
        /// GetDBFWScheduleItemIndexs
        /// </summary>
        /// <param name="itemIndexs"></param>
        /// <returns>int</returns>
        public int GetDBFWScheduleItemIndexs(List<Int64> itemIndexs)
        {
            // retDBMgrRetCode only holds the OpenDB result. The caller sees ret: -1 on open
            // failure, SQL failure or exception, otherwise the number of indexes collected.
            AbstractDataBaseAccess.DBMgrRetCode retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            int ret = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs Start."),
                "GetDBFWScheduleItemIndexs");
            try
            {
                StringBuilder sbSqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                // The list is cleared before opening, so an open failure leaves it empty rather
                // than holding entries from an earlier call. A null list throws here; the
                // exception is caught and -1 is returned.
                itemIndexs.Clear();

                retDBMgrRetCode = OpenDB(true);
                if (retDBMgrRetCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs Open Error. [{0}]", retDBMgrRetCode),
                        "GetDBFWScheduleItemIndexs");
                    // This return passes through the finally block, so CloseDB is called even
                    // though the open failed.
                    return -1; // 異常現場
                }

                sbSqlCmd.Clear();
                // Selects the column [1] values of rows whose column [3] is not NULL, in ascending
                // order. The unused variant below takes the rows where it is NULL, so the two
                // queries split the table between them.
                sbSqlCmd.AppendFormat($"SELECT {DBTableFWScheduleInfo[1]} FROM {DBTableFWScheduleInfo[0]} WHERE {DBTableFWScheduleInfo[3]} IS NOT NULL ORDER BY {DBTableFWScheduleInfo[1]};");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs SqlCmd[{0}]", sbSqlCmd),
                    "GetDBFWScheduleItemIndexs");
                // RunSqlCommandReaderRecordDatas hands each row, together with itemIndexs, to
                // GetDBFWScheduleItemIDsSave, which appends the row's first column.
                dbAccessRetCode = RunSqlCommandReaderRecordDatas(sbSqlCmd.ToString(), itemIndexs, GetDBFWScheduleItemIDsSave);
                if (dbAccessRetCode == AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    // 0 means the query ran and matched no rows, which callers can tell apart from
                    // the -1 failure value.
                    ret = itemIndexs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs SqlCmd ret[{0}]", dbAccessRetCode),
                        "GetDBFWScheduleItemIndexs");
                }
            }
            catch (Exception ex)
            {
                // ret is still -1 here, so an exception is reported the same way as an open or SQL
                // failure.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBFWScheduleItemIndexs", ex);
            }
            finally
            {
                // Runs on every exit, including the early -1 return. A close failure is only
                // logged and does not change ret.
                DBMgrRetCode crd = CloseDB();
                if (crd != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs CloseMonitorDB Error. [{0}]", crd),
                        "GetDBFWScheduleItemIndexs");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.GetDBFWScheduleItemIndexs End. ret[{0}]", ret),
                "GetDBFWScheduleItemIndexs");
            return ret;
        }

        /// <summary>
        /// GetDBUnusedFWScheduleItemIndexs
        /// </summary>
        /// <param name="itemIndexs"></param>
        /// <returns>int</returns>
        public int GetDBUnusedFWScheduleItemIndexs(List<Int64> itemIndexs)
        {
            // Mirrors GetDBFWScheduleItemIndexs, returning the count or -1, but collects the rows
            // whose column [3] is NULL.
            AbstractDataBaseAccess.DBMgrRetCode retDBMgrRetCode = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            int ret = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.GetDBUnusedFWScheduleItemIndexs Start."),
                "GetDBUnusedFWScheduleItemIndexs");
            try
            {
                StringBuilder sbSqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRetCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                // Cleared before opening, so a failed call never leaves entries from an earlier
                // call. A null list throws here and ends in -1.
                itemIndexs.Clear();

                retDBMgrRetCode = OpenDB(true);
                if (retDBMgrRetCode != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.GetDBUnusedFWScheduleItemIndexs Open Error. [{0}]", retDBMgrRetCode),
                        "GetDBUnusedFWScheduleItemIndexs");
                    // This return also passes through the finally, so CloseDB runs after a failed
                    // open.
                    return -1; // 異常現場
                }

                sbSqlCmd.Clear();
                // IS NULL is the only difference from the query in GetDBFWScheduleItemIndexs.
                // Results are again ordered ascending by column [1].
                sbSqlCmd.AppendFormat($"SELECT {DBTableFWScheduleInfo[1]} FROM {DBTableFWScheduleInfo[0]} WHERE {DBTableFWScheduleInfo[3]} IS NULL ORDER BY {DBTableFWScheduleInfo[1]};");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    String.Format("DataBaseMgr.GetDBUnusedFWScheduleItemIndexs SqlCmd[{0}]", sbSqlCmd),
                    "GetDBUnusedFWScheduleItemIndexs");
                // Uses the same row callback, so each selected column [1] value is appended as an
                // Int64.
                dbAccessRetCode = RunSqlCommandReaderRecordDatas(sbSqlCmd.ToString(), itemIndexs, GetDBFWScheduleItemIDsSave);
                if (dbAccessRetCode == AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    // The count of rows appended, which is 0 when no row has a NULL in column [3].
                    ret = itemIndexs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        String.Format("DataBaseMgr.GetDBUnusedFWScheduleItemIndexs SqlCmd ret[{0}]", dbAccessRetCode),
                        "GetDBUnusedFWScheduleItemIndexs");
                }
            }
            catch (Exception ex)
            {
                // An exception leaves ret at -1.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBUnusedFWScheduleItemIndexs", ex);
            }
            finally
            {
                // Closes the connection on every exit from the try and only logs a close failure.
                DBMgrRetCode crd = CloseDB();
                if (crd != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        String.Format("DataBaseMgr.GetDBUnusedFWScheduleItemIndexs CloseMonitorDB Error. [{0}]", crd),
                        "GetDBUnusedFWScheduleItemIndexs");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                String.Format("DataBaseMgr.GetDBUnusedScheduleItemIDs End. ret[{0}]", ret),
                "GetDBUnusedFWScheduleItemIndexs");
            return ret;
        }

        /// <summary>
        /// GetDBFWScheduleItemIDsSave
        /// </summary>
        /// <param name="sdr"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected bool GetDBFWScheduleItemIDsSave(SqlDataReader sdr, object obj)
        {
            // Row callback for both index queries. obj is the List<Int64> passed to
            // RunSqlCommandReaderRecordDatas, and the call is made once per result row.
            bool retResult = false;

            // (Int64)sdr[0] is an unboxing cast, so the first column must arrive as a 64-bit
            // integer. An int value or DBNull throws InvalidCastException, which is caught below.
            // A wrong obj type fails the same way.
            try
            {
                ((List<Int64>)obj).Add((Int64)sdr[0]);
                // true reports that the row's value was appended to the list.
                retResult = true;
            }
            catch (Exception ex)
            {
                // On failure the row is skipped, the exception is logged, and false is returned.
                // Values appended for earlier rows stay in the list.
                retResult = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBFWScheduleItemIDsSave", ex);
            }

            return retResult;
        }
        #endregion
        #endregion
    }
}
