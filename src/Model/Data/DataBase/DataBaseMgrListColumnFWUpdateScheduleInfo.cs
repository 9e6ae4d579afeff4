/*
 * Saves and loads the per-column display settings of the FW update schedule list: whether each
 * column is shown, its width, its sort priority, its sort order and its position. The table write
 * empties the table and then runs one MERGE per column, numbering positions from 1 in list order.
 * The record write runs the same MERGE for one column, with a position the caller supplies. The
 * read selects all rows ordered by position and passes each row through
 * RunSqlCommandReaderRecordDatas to a callback, which checks the row and applies it to the
 * EnvironmentInfo. Table and column names come from
 * DBTableEnvironmentListColumnFWUpdateScheduleInfo, indexed by DBRecord_ListColumnSchedule values.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Data.SqlClient;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Data.DataBase;

using System.Security;
using System.Runtime.InteropServices.ComTypes;

using System.Security.Policy;

using System.Dynamic;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using SortOrder = GaldaLix.Model.Data.info.SortOrder;


namespace GaldaLix.Model.Data.DataBase
{
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /***********************************************/

        private AbstractDataBaseAccess.DBMgrRetCode WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable(EnvironmentInfo environmentInfo)
        {
            // Unknown means no failure has been seen yet. Failed steps set Fail, and the check
            // after the loop turns a value that is still Unknown into Success.
            AbstractDataBaseAccess.DBMgrRetCode mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable Start.", "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
            try
            {
                AbstractDataBaseAccess.DBAccessRetCode retCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;
                int effectedCount = 0;

                // A null argument or a null column list returns Fail before any SQL runs, so the
                // table keeps its current rows.
                if (environmentInfo == null)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable environmentInfo Param Error."), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                    return mgrResult;
                }

                if (environmentInfo.ListColumnFWUpdateScheduleInfo == null)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable ListColumnFWUpdatecheduleInfo Param Error."), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                    return mgrResult;
                }

                // There is one builder per MERGE clause (target, source row, key, update and
                // insert). They are joined into SqlCmd for each column.
                StringBuilder SqlCmd;
                StringBuilder SqlCmdMergeInto;
                StringBuilder SqlCmdMergeUsing;
                StringBuilder SqlCmdMergeOn;
                StringBuilder SqlCmdMergeMatched;
                StringBuilder SqlCmdMergeNotMatched;

                SqlCmd = new StringBuilder("");
                SqlCmdMergeInto = new StringBuilder("");
                SqlCmdMergeUsing = new StringBuilder("");
                SqlCmdMergeOn = new StringBuilder("");
                SqlCmdMergeMatched = new StringBuilder("");
                SqlCmdMergeNotMatched = new StringBuilder("");

                SqlCmd.Clear();
                // The DELETE empties the whole table first. Afterwards the table holds only the
                // columns in the list, and rows whose IDs are not in the list are gone.
                SqlCmd.AppendFormat("DELETE FROM {0};", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Table]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd[{0}]", SqlCmd), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                retCode = RunSqlCommandNonQuery(SqlCmd.ToString(), ref effectedCount);
                // If the DELETE fails, the method returns Fail at once and no MERGE is run.
                if (retCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd ret[{0}]", retCode), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return mgrResult;
                }


                // UnitOrder counts from 1 in the list's iteration order and is written as the
                // Order_Value. For example, three entries get 1, 2 and 3. The read sorts on this
                // column, so list order survives a write and a read.
                int UnitOrder = 0;
                foreach (EnvironmentListColumnFWUpdateScheduleInfo listColumnFWUpdatecheduleInfo in environmentInfo.ListColumnFWUpdateScheduleInfo)
                {
                    // effectedCount is reset for each statement. Nothing in this method reads its
                    // value afterwards.
                    effectedCount = 0;
                    UnitOrder += 1;

                    // The builders are reused on every pass. Without these Clear calls, the
                    // previous column's SQL text would be appended to this column's text.
                    SqlCmd.Clear();
                    SqlCmdMergeInto.Clear();
                    SqlCmdMergeUsing.Clear();
                    SqlCmdMergeOn.Clear();
                    SqlCmdMergeMatched.Clear();
                    SqlCmdMergeNotMatched.Clear();

                    // A is the alias of the target table. The ON and SET clauses below refer to it
                    // and to the source alias B.
                    SqlCmdMergeInto.AppendFormat("{0} AS A",
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Table]
                        );

                    SqlCmdMergeUsing.AppendFormat("(SELECT ", new object[] { });
                    // The source is a one-row derived table built from integer literals. IsShow
                    // goes through Convert.ToInt32, so true becomes 1 and false becomes 0. ID and
                    // SortOrder are cast to int before formatting.
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", (int)(listColumnFWUpdatecheduleInfo.ID), DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID]);
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", Convert.ToInt32(listColumnFWUpdatecheduleInfo.IsShow), DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value]);
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", listColumnFWUpdatecheduleInfo.ColumnWidth, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value]);
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", listColumnFWUpdatecheduleInfo.SortPriority, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value]);
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", (int)listColumnFWUpdatecheduleInfo.SortOrder, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value]);
                    // The last item has no trailing comma because the closing ") AS B" follows it.
                    SqlCmdMergeUsing.AppendFormat("{0} AS {1}", UnitOrder, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]);
                    SqlCmdMergeUsing.AppendFormat(") AS B", new object[] { });

                    // Key = ID
                    SqlCmdMergeOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID]);

                    // The update branch sets every column except the key ID. The table was just
                    // emptied, so a match occurs only when the list holds the same ID twice. The
                    // later entry then overwrites the earlier row, including its Order_Value.
                    SqlCmdMergeMatched.AppendFormat("UPDATE SET ", new object[] { });
                    SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value]);
                    SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value]);
                    SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value]);
                    SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value]);
                    SqlCmdMergeMatched.AppendFormat("{0} = B.{0}", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]);

                    // The insert branch writes all six columns from the source row B. After the
                    // DELETE above, this is the usual path for each column.
                    SqlCmdMergeNotMatched.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5}) ",
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]
                        );
                    SqlCmdMergeNotMatched.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value],
                        DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]
                        );

                    // For an entry with ID 3, shown, width 120, priority 0 and sort order value 1
                    // in third place, B selects 3, 1, 120, 0, 1 and 3 under the configured column
                    // names. The statement then inserts or updates the row with ID 3.
                    SqlCmd.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                        SqlCmdMergeInto,
                        SqlCmdMergeUsing,
                        SqlCmdMergeOn,
                        SqlCmdMergeMatched,
                        SqlCmdMergeNotMatched
                        );

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd[{0}]", SqlCmd), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                    retCode = RunSqlCommandNonQuery(SqlCmd.ToString(), ref effectedCount);
                    // A failed MERGE marks the result Fail but does not stop the loop. Later
                    // columns are still written, rows merged before stay in the table, and the
                    // method returns Fail.
                    if (retCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd ret[{0}]", retCode), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                        mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }

                // Success is set only if neither the DELETE nor any MERGE reported a failure.
                if (mgrResult == AbstractDataBaseAccess.DBMgrRetCode.Unknown)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception gives ExceptionError, including a null element in the list, which
                // throws when its ID is read. Statements that already ran are not undone here.
                mgrResult = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable End. ret[{0}]", mgrResult), "WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
            return mgrResult;
        }


        /// <summary>
        /// Upserts a single column row with the same MERGE as the table write but runs no DELETE.
        /// Rows for other IDs are kept, and an existing row with the same ID is updated in place.
        /// The position is taken from columnOrder rather than counted.
        /// </summary>
        private AbstractDataBaseAccess.DBMgrRetCode WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord(EnvironmentListColumnFWUpdateScheduleInfo EnvironmentListColumnFWUpdateScheduleInfo, int columnOrder)
        {
            AbstractDataBaseAccess.DBMgrRetCode mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            // This DebugLog overload takes the source name first and then a format string with an
            // argument array, unlike the table methods above.
            Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " Start.", new object[] { });
            try
            {
                AbstractDataBaseAccess.DBAccessRetCode retCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;
                int effectedCount = 0;

                StringBuilder SqlCmd;
                StringBuilder SqlCmdMergeInto;
                StringBuilder SqlCmdMergeUsing;
                StringBuilder SqlCmdMergeOn;
                StringBuilder SqlCmdMergeMatched;
                StringBuilder SqlCmdMergeNotMatched;

                effectedCount = 0;
                SqlCmd = new StringBuilder("");
                SqlCmdMergeInto = new StringBuilder("");
                SqlCmdMergeUsing = new StringBuilder("");
                SqlCmdMergeOn = new StringBuilder("");
                SqlCmdMergeMatched = new StringBuilder("");
                SqlCmdMergeNotMatched = new StringBuilder("");

                SqlCmd.Clear();
                SqlCmdMergeInto.Clear();
                SqlCmdMergeUsing.Clear();
                SqlCmdMergeOn.Clear();
                SqlCmdMergeMatched.Clear();
                SqlCmdMergeNotMatched.Clear();

                // The settings object is not checked for null here. A null argument throws at the
                // first property read below and ends as ExceptionError.
                SqlCmdMergeInto.AppendFormat("{0} AS A", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Table]);

                SqlCmdMergeUsing.AppendFormat("(SELECT ");
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", (int)(EnvironmentListColumnFWUpdateScheduleInfo.ID), DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID]);
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", Convert.ToInt32(EnvironmentListColumnFWUpdateScheduleInfo.IsShow), DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value]);
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", EnvironmentListColumnFWUpdateScheduleInfo.ColumnWidth, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value]);
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", EnvironmentListColumnFWUpdateScheduleInfo.SortPriority, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value]);
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}, ", (int)EnvironmentListColumnFWUpdateScheduleInfo.SortOrder, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value]);
                // columnOrder is written as given, without a range check. The read orders rows by
                // this value, so it decides where this column appears relative to the others.
                SqlCmdMergeUsing.AppendFormat("{0} AS {1}", columnOrder, DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]);
                SqlCmdMergeUsing.AppendFormat(") AS B");

                SqlCmdMergeOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID]);

                SqlCmdMergeMatched.AppendFormat("UPDATE SET ");
                SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value]);
                SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value]);
                SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value]);
                SqlCmdMergeMatched.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value]);
                SqlCmdMergeMatched.AppendFormat("{0} = B.{0}", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]);

                SqlCmdMergeNotMatched.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5}) ",
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]
                    );
                SqlCmdMergeNotMatched.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value],
                    DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.Order_Value]
                    );

                SqlCmd.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                    SqlCmdMergeInto,
                    SqlCmdMergeUsing,
                    SqlCmdMergeOn,
                    SqlCmdMergeMatched,
                    SqlCmdMergeNotMatched
                    );

                Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " SqlCmd[{0}]", new object[] { SqlCmd });
                retCode = RunSqlCommandNonQuery(SqlCmd.ToString(), ref effectedCount);
                // Only one statement runs, so its result alone decides between Fail and Success.
                if (retCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " SqlCmd ret[{0}]", new object[] { retCode });
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }

                // If the MERGE succeeded, the result is still Unknown and becomes Success.
                if (mgrResult == AbstractDataBaseAccess.DBMgrRetCode.Unknown)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // A null settings object or any failure while building or running the SQL ends
                // here as ExceptionError.
                mgrResult = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord", ex);
            }

            Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " End. ret[{0}]", new object[] { mgrResult });
            return mgrResult;
        }


        /// <summary>
        /// Fills environmentInfo's column list from the table. The table write and record write are
        /// what put the rows there.
        /// </summary>
        private AbstractDataBaseAccess.DBMgrRetCode ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable(EnvironmentInfo environmentInfo)
        {
            AbstractDataBaseAccess.DBMgrRetCode mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable Start.", "ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
            try
            {
                StringBuilder SqlCmd = new StringBuilder("");
                AbstractDataBaseAccess.DBAccessRetCode retCode = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                // The list is emptied first, so after the read it holds only what the rows supply.
                // A null environmentInfo or a null list throws here and returns ExceptionError.
                environmentInfo.ListColumnFWUpdateScheduleInfo.Clear();

                SqlCmd.Clear();
                // ORDER BY on the position column hands rows to the callback in ascending
                // Order_Value, matching the numbering the table write assigns.
                SqlCmd.AppendFormat("SELECT * FROM {0} ORDER BY {1};", DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)(DBRecord_ListColumnSchedule.Table)],
                                                                       DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)(DBRecord_ListColumnSchedule.Order_Value)]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd[{0}]", SqlCmd), "ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                // The reader helper is given the environmentInfo and the callback below. The
                // callback receives each row together with that object.
                retCode = RunSqlCommandReaderRecordDatas(SqlCmd.ToString(), environmentInfo, RunSqlCommandReaderEnvironmentListColumnFWUpdateScheduleInfoDatasResult);
                if (retCode != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    // The failing access code is logged at trace level with the statement that
                    // produced it.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable SqlCmd ret[{0}]", retCode), "ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
                }

                // The final result depends on how many entries the list holds after the read. Zero
                // entries gives ReadEnvInfoInsufficient and one or more gives Success.
                if (environmentInfo.ListColumnFWUpdateScheduleInfo.Count <= 0)
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.ReadEnvInfoInsufficient;
                }
                else
                {
                    mgrResult = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the read, including inside the reader helper, is logged
                // and returned as ExceptionError.
                mgrResult = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable End. ret[{0}]", mgrResult), "ReadDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable");
            return mgrResult;
        }


        /// <summary>
        /// Turns one result row into a column settings entry and hands it to the EnvironmentInfo
        /// passed as obj. It returns false as soon as a value fails a check, and true only when the
        /// entry was accepted.
        /// </summary>
        protected bool RunSqlCommandReaderEnvironmentListColumnFWUpdateScheduleInfoDatasResult(SqlDataReader sdr, Object obj)
        {
            bool result = false; ;
            try
            {
                bool boolValue = false;
                int intValue = 0;

                // obj must be an EnvironmentInfo. Any other type makes this cast throw, which the
                // catch turns into false.
                EnvironmentInfo wkEnvironmentInfo = (EnvironmentInfo)obj;
                // A new entry is created for every row, so entries are never shared between rows.
                EnvironmentListColumnFWUpdateScheduleInfo wkListColumnFWUpdatecheduleInfo = new EnvironmentListColumnFWUpdateScheduleInfo();

                if (wkListColumnFWUpdatecheduleInfo == null)
                {
                    return false;
                }

                // Unboxing with (int) needs the column to hold an SQL int. A NULL or any other
                // type throws, and the row is rejected through the catch.
                intValue = (int)sdr[DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ID]];
                
                // IDs outside the range accepted for the FWUpdateSchedule display mode are
                // rejected before they are cast to the ID enum.
                if(!EnvironmentInfo.IsListColumnIDInRange(MainUIDispModeFlag.FWUpdateSchedule, intValue))
                {
                    return false;
                }

                wkListColumnFWUpdatecheduleInfo.ID = (ListColumnItemFWUpdateScheduleID)intValue;


                // IsShow is stored as an integer. Any nonzero value, such as 1 or 2, reads back as
                // shown, and only 0 reads back as hidden.
                intValue = (int)sdr[DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.IsShow_Value]];
                boolValue = (intValue == 0) ? false : true;
                wkListColumnFWUpdatecheduleInfo.IsShow = boolValue;

                // Width and sort priority are copied as stored, with no range check. They are read
                // as int like the other columns.
                wkListColumnFWUpdatecheduleInfo.ColumnWidth = (int)sdr[DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.ColumnWidth_Value]];
                wkListColumnFWUpdatecheduleInfo.SortPriority = (int)sdr[DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortPriority_Value]];


                // The stored sort order must be a defined SortOrder value. An integer with no
                // matching member rejects the whole row.
                intValue = (int)sdr[DBTableEnvironmentListColumnFWUpdateScheduleInfo[(int)DBRecord_ListColumnSchedule.SortOrder_Value]];
                if(!Enum.IsDefined(typeof(SortOrder), intValue))
                {
                    return false;
                }

                wkListColumnFWUpdatecheduleInfo.SortOrder = (SortOrder)intValue;

                
                // The finished entry is passed to the EnvironmentInfo's update method. If that
                // method returns false, the row is rejected.
                if(!wkEnvironmentInfo.UpdateListColumnFWUpdateScheduleInfo(wkListColumnFWUpdatecheduleInfo))
                {
                    return false;
                }

                result = true;
            }
            catch (Exception ex)
            {
                // Any exception while reading or converting the row is logged, and the row is
                // reported as rejected.
                result = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.RunSqlCommandReaderEnvironmentListColumnFWUpdateScheduleInfoDatasResult", ex);
            }

            
            return result;
        }

    }
}
