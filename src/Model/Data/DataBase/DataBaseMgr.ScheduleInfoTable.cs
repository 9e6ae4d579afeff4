/*
 * Writes one schedule entry to the schedule table and deletes schedule rows by a chosen key, each
 * call opening the database, building one SQL text, running it through RunSqlCommandNonQuery and
 * closing the database again in a finally block. Both methods first test a table-access flag
 * carried in methodParam; when the flag is absent they report Success without doing any work.
 * DBTableScheduleInfo supplies the names: entry 0 is the table, entry 1 is the key used for
 * matching, and the odd entries 3 to 39 are the 19 data columns. The writer inserts exception
 * entries and merges all others, and the deleter can limit itself to rows written with the
 * exception flag set.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Text;

namespace GaldaLix.Model.Data.DataBase {
    internal partial class DataBaseMgr : AbstractDataBaseAccess {
        #region Data Write (Database Operation)
        /// <summary>Database table(ScheduleInfo) setting process.</summary>
        /// <param name="methodParam">Processing content.</param>
        /// <param name="scheduleInfo">Schedule data to register.</param>

        /// <returns>Result code.</returns>
        private DBMgrRetCode WriteItemDataScheduleItemScheduleInfoTable(DBMgrMethodParam methodParam, ScheduleInfo scheduleInfo) {
            // Starts as Unknown, and each path overwrites it: Success on a skipped or completed
            // write, Fail on bad input or a failed command, DBOpenError when the open fails, and
            // ExceptionError from the catch.
            DBMgrRetCode dbRetCode = DBMgrRetCode.Unknown;
            //---------------------------------------
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable Start.", "WriteItemDataScheduleItemScheduleInfoTable");
            //---------------------------------------

            try {
                // If there is no processing method specification, do nothing.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleInfo) == false) {
                    // The methodParam value is read as DBMgrTableAccess flags; when the
                    // ScheduleInfo bit is not set the caller gets Success even though nothing was
                    // written. Because this return is inside the try, the finally block still
                    // calls CloseDB although OpenDB was never reached, and the End trace after the
                    // try is not logged.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable methodParam Chk. [{0}]", methodParam));
                    dbRetCode = DBMgrRetCode.Success;
                    //---------------------------------------
                    return dbRetCode;
                }
                // Check parameters.
                if (scheduleInfo == null) {
                    // The null checks run from the outermost object inward (scheduleInfo, MBInfo,
                    // ImageInfo, textInfo), so every member the SQL building below reads through
                    // that chain has already been tested before it is used.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable scheduleInfo Error.", scheduleInfo));
                    dbRetCode = DBMgrRetCode.Fail;
                    //---------------------------------------
                    return dbRetCode;
                }
                if (scheduleInfo.MBInfo == null) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable MBInfo Error.", scheduleInfo.MBInfo));
                    dbRetCode = DBMgrRetCode.Fail;
                    //---------------------------------------
                    return dbRetCode;
                }
                if (scheduleInfo.MBInfo.ImageInfo == null) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable MBInfo Error.", scheduleInfo.MBInfo.ImageInfo));
                    dbRetCode = DBMgrRetCode.Fail;
                    //---------------------------------------
                    return dbRetCode;
                }
                if (scheduleInfo.MBInfo.ImageInfo.textInfo == null) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable MBInfo Error.", scheduleInfo.MBInfo.ImageInfo.textInfo));
                    dbRetCode = DBMgrRetCode.Fail;
                    //---------------------------------------
                    return dbRetCode;
                }
                // UniqueID becomes the value of column 3 in both branches and the match value for
                // column 1 in the merge, so 0 is rejected before the database is opened.
                uint scheduleIndex = scheduleInfo.UniqueID;
                if (scheduleIndex == 0) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable UniqueID Error."));
                    dbRetCode = DBMgrRetCode.Fail;
                    //---------------------------------------
                    return dbRetCode;
                }

                // Open database
                dbRetCode = OpenDB(true);
                // The open result is logged and replaced by DBOpenError instead of being passed
                // on; the finally block still runs CloseDB, and the End trace is skipped because
                // of the early return.
                if (dbRetCode != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable Open Error. [{0}]", dbRetCode));
                    //---------------------------------------

                    return DBMgrRetCode.DBOpenError;
                }

                // Create SQL command(ScheduleInfo).
                StringBuilder sqlCommand = new StringBuilder("");
                //-----------------
                if (scheduleInfo.exceptionFlg) {
                    // Exception item setting
                    // Create item string.
                    StringBuilder strPortion1 = new StringBuilder("");
                    // Exception entries are always written as a plain INSERT: strPortion1 holds
                    // the column list and strPortion2 the values, in the same order, position by
                    // position.
                    StringBuilder strPortion2 = new StringBuilder("");
                    //-----------------
                    // Common definition part (first part)
                    strPortion1.Clear();
                    // Only the odd entries 3 through 39 are listed, which gives 19 columns; entry
                    // 1, the column the merge matches on, is not in this list, so this INSERT
                    // supplies no value for it.
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[3]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[5]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[7]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[9]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[11]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[13]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[15]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[17]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[19]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[21]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[23]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[25]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[27]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[29]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[31]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[33]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[35]);
                    strPortion1.AppendFormat("{0}, ", DBTableScheduleInfo[37]);
                    strPortion1.AppendFormat("{0}", DBTableScheduleInfo[39]);

                    // Common definition part (second part)
                    strPortion2.Clear();
                    // The 19 values line up with the 19 columns above, so scheduleIndex goes to
                    // column 3, UniqueItemID to column 5, and so on; adding a column means adding
                    // an entry at the same position in both builders.
                    strPortion2.AppendFormat("{0}, ", scheduleIndex);
                    strPortion2.AppendFormat("{0}, ", scheduleInfo.UniqueItemID);
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.Kind);
                    // Dates and the time are turned into text by the Convert helpers and wrapped
                    // in single quotes, while enum and number fields are written unquoted as
                    // integers.
                    strPortion2.AppendFormat("'{0}', ", ConvertDateTimeDataStringDate(scheduleInfo.StartDate));
                    strPortion2.AppendFormat("'{0}', ", ConvertDateTimeDataStringDate(scheduleInfo.EndDate));
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.DayOfWeek);
                    strPortion2.AppendFormat("'{0}', ", ConvertDateTimeDataStringTime(scheduleInfo.Time));
                    //--
                    DBActionSource dBActionSource = DBActionSource.PowerOn;
                    // dBActionSource is passed by ref and starts as PowerOn, so PowerOn is what
                    // gets written if the converter leaves the argument unassigned; its result
                    // depends on both the action source and MBInfo.RunStatus.
                    ConvertPjSourceToDBActionSource(scheduleInfo.ActionSource, scheduleInfo.MBInfo.RunStatus, ref dBActionSource);
                    strPortion2.AppendFormat("{0}, ", (int)dBActionSource);
                    // Both booleans are stored as 1 or 0. The exception flag ends up in column 21,
                    // which is the column DeleteDBScheduleItem tests when exceptionItemOnly is
                    // true.
                    strPortion2.AppendFormat("{0}, ", (scheduleInfo.EnableFlg == true) ? 1 : 0);
                    strPortion2.AppendFormat("{0}, ", (scheduleInfo.exceptionFlg == true) ? 1 : 0);
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.MBInfo.ImageInfo.Kind);
                    // The N prefix marks the literal as a Unicode string in SQL Server syntax; the
                    // text goes through ConvertDBApostrophe before it is placed between the
                    // quotes.
                    strPortion2.AppendFormat("N'{0}', ", ConvertDBApostrophe(scheduleInfo.MBInfo.ImageInfo.String));
                    strPortion2.AppendFormat("{0}, ", scheduleInfo.MBInfo.ImageInfo.FilesInterval);
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.CharColor);
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.BackColor);
                    strPortion2.AppendFormat("{0}, ", scheduleInfo.MBInfo.ImageInfo.textInfo.CharSize);
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.StringAlignment);
                    //-- Additional item
                    strPortion2.AppendFormat("{0}, ", (int)scheduleInfo.AutoCorrection);
                    // A null SlotSourceName is written as an empty string literal, so the column
                    // receives '' and not SQL NULL.
                    strPortion2.AppendFormat("'{0}'", ConvertDBApostrophe(scheduleInfo.SlotSourceName ?? string.Empty));

                    //-- Concatenate SQL command fixed part character strings.
                    sqlCommand.Clear();
                    // Because this is a plain INSERT and not a merge, each call on an exception
                    // entry adds another row, even when one with the same UniqueID already exists.
                    sqlCommand.AppendFormat("INSERT INTO {0} ({1}) VALUES({2});", DBTableScheduleInfo[0], strPortion1, strPortion2);
                }
                else {
                    // Non-exception item setting

                    // Create item string.
                    StringBuilder strPortion1 = new StringBuilder("");
                    // Non-exception entries use one MERGE statement built from five parts: target
                    // table alias A, a one-row source B, the match condition, the UPDATE for
                    // matched rows and the INSERT for rows that are not matched.
                    StringBuilder strPortion2 = new StringBuilder("");
                    StringBuilder strPortion3 = new StringBuilder("");
                    StringBuilder strPortion4 = new StringBuilder("");
                    StringBuilder strPortion5 = new StringBuilder("");
                    //-----------------
                    // Common definition part (first part)
                    strPortion1.AppendFormat("{0} AS A", DBTableScheduleInfo[0]);

                    strPortion2.AppendFormat("(SELECT ");
                    // The source row holds 20 columns. Column 1 (the match key) receives
                    // scheduleIndex cast to int, and column 3 receives the same value unchanged as
                    // a uint; every value is quoted and left for the database to convert to the
                    // column type.
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleIndex, DBTableScheduleInfo[1]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", scheduleIndex, DBTableScheduleInfo[3]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", scheduleInfo.UniqueItemID, DBTableScheduleInfo[5]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.Kind, DBTableScheduleInfo[7]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataStringDate(scheduleInfo.StartDate), DBTableScheduleInfo[9]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataStringDate(scheduleInfo.EndDate), DBTableScheduleInfo[11]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.DayOfWeek, DBTableScheduleInfo[13]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataStringTime(scheduleInfo.Time), DBTableScheduleInfo[15]);
                    //--
                    DBActionSource dBActionSource = DBActionSource.PowerOn;
                    ConvertPjSourceToDBActionSource(scheduleInfo.ActionSource, scheduleInfo.MBInfo.RunStatus, ref dBActionSource);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)dBActionSource, DBTableScheduleInfo[17]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (scheduleInfo.EnableFlg == true) ? 1 : 0, DBTableScheduleInfo[19]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (scheduleInfo.exceptionFlg == true) ? 1 : 0, DBTableScheduleInfo[21]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.MBInfo.ImageInfo.Kind, DBTableScheduleInfo[23]);
                    // Unlike the other source values, this string keeps the N prefix so it is read
                    // as Unicode; it is the only value in B that uses the prefix.
                    strPortion2.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(scheduleInfo.MBInfo.ImageInfo.String), DBTableScheduleInfo[25]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", scheduleInfo.MBInfo.ImageInfo.FilesInterval, DBTableScheduleInfo[27]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.CharColor, DBTableScheduleInfo[29]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.BackColor, DBTableScheduleInfo[31]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", scheduleInfo.MBInfo.ImageInfo.textInfo.CharSize, DBTableScheduleInfo[33]);
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.MBInfo.ImageInfo.textInfo.StringAlignment, DBTableScheduleInfo[35]);
                    //-- Additional item
                    strPortion2.AppendFormat("'{0}' AS {1}, ", (int)scheduleInfo.AutoCorrection, DBTableScheduleInfo[37]);
                    // The final source column has no trailing comma because the closing
                    // parenthesis and the alias B follow immediately.
                    strPortion2.AppendFormat("'{0}' AS {1}", ConvertDBApostrophe(scheduleInfo.SlotSourceName ?? string.Empty), DBTableScheduleInfo[39]);

                    // The parenthesised SELECT without a FROM clause yields exactly one row, so a
                    // single schedule entry is merged on each call.
                    strPortion2.AppendFormat(") AS B");

                    // Rows match when A's column 1 equals B's column 1. For example, UniqueID 5
                    // gives B.column1 = '5', and an existing row whose column 1 is 5 takes the
                    // UPDATE branch.
                    strPortion3.AppendFormat("(A.{0} = B.{0})", DBTableScheduleInfo[1]);

                    // A matched row has all 19 data columns overwritten from B, but column 1 is
                    // left alone because it is the value that was matched on.
                    strPortion4.AppendFormat("UPDATE SET ");
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[3]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[5]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[7]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[9]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[11]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[13]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[15]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[17]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[19]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[21]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[23]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[25]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[27]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[29]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[31]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[33]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[35]);
                    strPortion4.AppendFormat("{0} = B.{0}, ", DBTableScheduleInfo[37]);
                    strPortion4.AppendFormat("{0} = B.{0}", DBTableScheduleInfo[39]);

                    // For an unmatched row the same 19 columns are inserted and column 1 is again
                    // left out, so B's column 1 serves only for matching.
                    strPortion5.AppendFormat("INSERT (");
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[3]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[5]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[7]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[9]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[11]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[13]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[15]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[17]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[19]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[21]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[23]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[25]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[27]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[29]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[31]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[33]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[35]);
                    strPortion5.AppendFormat("{0},", DBTableScheduleInfo[37]);
                    strPortion5.AppendFormat("{0}", DBTableScheduleInfo[39]);
                    strPortion5.AppendFormat(") ");
                    strPortion5.AppendFormat("VALUES ( ");

                    // The VALUES list reads the 19 columns from B in the same order as the column
                    // list above; the two lists must be kept in step.
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[3]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[5]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[7]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[9]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[11]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[13]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[15]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[17]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[19]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[21]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[23]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[25]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[27]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[29]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[31]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[33]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[35]);
                    strPortion5.AppendFormat("B.{0},", DBTableScheduleInfo[37]);
                    strPortion5.AppendFormat("B.{0} ", DBTableScheduleInfo[39]);
                    strPortion5.AppendFormat(")");

                    //-- Concatenate SQL command fixed part character strings.
                    sqlCommand.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                        strPortion1, strPortion2, strPortion3, strPortion4, strPortion5);
                }

                // rowCount is filled by RunSqlCommandNonQuery but is not examined afterwards, so a
                // statement that affects no rows still counts as success.
                int rowCount = 0;
                DBAccessRetCode dbAccessResult = DBAccessRetCode.Unknown;
                //-------------------------------

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable SqlCmd[{0}]", sqlCommand));

                // Run SQL command.
                dbAccessResult = RunSqlCommandNonQuery(sqlCommand.ToString(), ref rowCount);
                // Only the access result decides the outcome: anything other than Success becomes
                // Fail, and the detailed code appears only in the trace log.
                if (dbAccessResult != DBAccessRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable SqlCmd ret[{0}]", dbAccessResult));

                    dbRetCode = DBMgrRetCode.Fail;
                }
                else {
                    dbRetCode = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex) {
                // Any exception thrown while building or running the command, including from the
                // Convert helpers, is reported as ExceptionError and not rethrown.
                dbRetCode = DBMgrRetCode.ExceptionError;
                //-------------------------------
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable", ex);
                //-------------------------------
            }
            finally {
                // Close database
                DBMgrRetCode dbRetCodeWk = CloseDB();
                // A failed close is only logged; it does not change the result already set for the
                // write.
                if (dbRetCodeWk != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable CloseMonitorDB Error. [{0}]", dbRetCodeWk));
                    //---------------------------------------
                }
            }

            //---------------------------------------
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteItemDataScheduleItemScheduleInfoTable End. ret[{0}]", dbRetCode));
            //-------------------------------

            return dbRetCode;
        }
        #endregion Data Write (Database Operation)

        #region Data Delete (Database Operation)

        /// <summary>DB schedule item deletion.</summary>
        /// <param name="methodParam">Processing content.</param>
        /// <param name="scheduleIndex">Schedule ミ REG_DB_SCHEDULE_INDEX(-1 If the condition is not met)</param>
        /// <param name="scheduleID">Schedule ミ REG_DB_SCHEDULE_ID（If 0, the condition is not met.)</param>
        /// <param name="monitorID">Schedule ミ REG_DB_SCHEDULE_MONITORID(-1 If the condition is not met)</param>
        /// <param name="exceptionItemOnly">True: Exception item only</param>

        /// <returns>Result code.</returns>
        public DBMgrRetCode DeleteDBScheduleItem(DBMgrMethodParam methodParam, bool exceptionItemOnly, int scheduleIndex, uint scheduleID, int monitorID) {
            // Deletes schedule rows that match a single key column, optionally limited to
            // exception rows. It uses the same open, run and close pattern and the same result
            // codes as the writer.
            DBMgrRetCode dbRetCode = DBMgrRetCode.Unknown;
            //---------------------------------------
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBScheduleItem Start. scheduleIndex[{0}], scheduleID[{1}], monitorID[{2}]", scheduleIndex, scheduleID, monitorID));
            //---------------------------------------

            try {
                // If there is no processing method specification, do nothing.
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleItemRemove) == false) {
                    // Without the ScheduleItemRemove bit the call reports Success and deletes
                    // nothing; the finally block still calls CloseDB.
                    dbRetCode = DBMgrRetCode.Success;

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, string.Format("DataBaseMgr.DeleteDBScheduleItem methodParam Chk. [{0}]", methodParam));
                    return dbRetCode;
                }
                // Check parameters.
                if ((scheduleIndex == -1) &&
                    (scheduleID == 0) &&
                    (monitorID == -1)) {
                    // Only the case where all three keys hold their "unused" values (-1, 0, -1) is
                    // rejected, since the statement below needs at least one key to build its
                    // WHERE clause.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBScheduleItem Param Error."));

                    dbRetCode = DBMgrRetCode.Fail;
                    return dbRetCode;
                }

                // Open database
                dbRetCode = OpenDB(true);
                // On an open failure the method returns DBOpenError, and CloseDB still runs in the
                // finally block.
                if (dbRetCode != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBScheduleItem Open Error. [{0}]", dbRetCode));

                    return DBMgrRetCode.DBOpenError;
                }

                // Create SQL command.
                StringBuilder sqlCommand = new StringBuilder("");
                DBAccessRetCode dbAccessResult = DBAccessRetCode.Unknown;
                int rowCount = 0;

                // Key item setting
                string keyItemName = DBTableScheduleInfo[1];
                // Only one key is used, chosen by priority: scheduleIndex on column 1 unless it is
                // -1, then scheduleID on column 3 unless it is 0, then monitorID on column 5. For
                // example, (-1, 7, 3) deletes where column 3 = 7, and monitorID is ignored.
                int keyItemValue = scheduleIndex;
                //--
                if (scheduleIndex == -1) {
                    keyItemName = DBTableScheduleInfo[3];
                    // scheduleID is a uint and is cast to int here so that a single int variable
                    // can hold whichever key was chosen.
                    keyItemValue = (int)scheduleID;
                    //--
                    if (scheduleID == 0) {
                        keyItemName = DBTableScheduleInfo[5];
                        keyItemValue = monitorID;
                    }
                }

                // Create SQL command.
                sqlCommand.Clear();
                // The key value is placed into the text unquoted as an integer, which gives a
                // statement such as DELETE FROM table WHERE column = 7.
                sqlCommand.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableScheduleInfo[0], keyItemName, keyItemValue);

                // Additional conditions setting
                if (exceptionItemOnly == true) {
                    // This narrows the delete to rows whose column 21 is 1, which is where the
                    // writer stores an exceptionFlg of true, so non-exception rows with the same
                    // key are kept.
                    sqlCommand.AppendFormat(" AND {0} = {1}", DBTableScheduleInfo[21], 1);
                }

                sqlCommand.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBMonitorItem SqlCmd[{0}]", sqlCommand));

                // Run SQL command.
                dbAccessResult = RunSqlCommandNonQuery(sqlCommand.ToString(), ref rowCount);
                // As in the writer, rowCount is not checked, so a delete that matches no rows
                // still returns Success.
                if (dbAccessResult != DBAccessRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBMonitorItem SqlCmd ret[{0}]", dbAccessResult));

                    dbRetCode = DBMgrRetCode.Fail;
                }
                else {
                    dbRetCode = DBMgrRetCode.Success;
                }
                //---------------------------------------

            }
            catch (Exception ex) {
                // Exceptions are reported as ExceptionError and are not passed on to the caller.
                dbRetCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBScheduleItem", ex);
            }
            finally {
                // Close database.
                DBMgrRetCode dbRetCodeWk = CloseDB();
                // A failed close is only logged and leaves the delete result unchanged.
                if (dbRetCodeWk != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DeleteDBScheduleItem CloseMonitorDB Error. [{0}]", dbRetCodeWk));
                }
            }

            //---------------------------------------
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteDBScheduleItem End. ret[{0}]", dbRetCode));
            //-------------------------------

            return dbRetCode;
        }
        #endregion Data Delete (Database Operation)
    }
}
