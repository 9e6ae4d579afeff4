/*
 * Moves environment settings between an in-memory EnvironmentInfo and database tables. Two public
 * methods each write one boolean setting: they open the database, convert the flag to its stored
 * string form, write it into a basic-info record, and close the database in a finally block. The
 * first of them also pauses background database work and flushes queued environment data before it
 * opens the database, then restarts background work at the end. The list-column detail table is
 * written either as a whole (delete every row, then one MERGE per list entry with ColumnOrder
 * taken from list position) or one record at a time. It is read back with a SELECT ordered by
 * ColumnOrder, and a per-row reader callback turns each row into a list entry. The table writer,
 * the record writer and the reader call neither OpenDB nor CloseDB themselves.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Reflection;
using GaldaLix.Common;
using EnvironmentInfo = GaldaLix.Model.Data.info.EnvironmentInfo;
using EnvironmentListColumnDetailInfo = GaldaLix.Model.Data.info.EnvironmentListColumnDetailInfo;
using SortOrder = GaldaLix.Model.Data.info.SortOrder;
using MainUIDispModeFlag = GaldaLix.Model.Data.info.MainUIDispModeFlag;
using ListColumnItemDetailID = GaldaLix.Model.Data.info.ListColumnItemDetailID;
using static GaldaLix.Model.Data.info.EnvironmentInfo;

namespace GaldaLix.Model.Data.DataBase
{
    //============================================================================
    // データベース操作クラス
    //============================================================================
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /********************************************************************/
        /*  Environment情報テーブル操作                                        */
        /********************************************************************/
        /********************************************************************/
        /*  Preferences (Environment Info) Read / Write                      */
        /********************************************************************/
        /// <summary>
        /// DBの”EnvironmentのV4ImportFlag”をEasyMP Monitorに保持されているEnvironment情報から更新する
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode SetMonitorV400ImportedFlag(EnvironmentInfo environmentInfo) {
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetMonitorV400ImportedFlag Start.", MethodBase.GetCurrentMethod().Name);

            try {
                string Val = null;
                AbstractDataBaseAccess.DBMgrRetCode stat = DBMgrRetCode.Unknown;

                // Keeps a failed queue flush on record. ret is reassigned by OpenDB below and
                // would otherwise lose that failure, so this flag is combined into the final
                // result at the end.
                bool queueWriteFailed = false;

                //バックグラウンド処理の順次完了待ちを行い、他のSQLで処理中のデータが上書きされるのを回避する
                if (!DemandDBBackGroundProcessStop(false)) {
                    // Returning here still runs the finally block, so CloseDB and
                    // DemandDBBackGroundProcessStart(false) are both called even though this
                    // method never opened the database.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.SetMonitorV400ImportedFlag SetMonitorV400ImportedFlag Error."),
                        MethodBase.GetCurrentMethod().Name);

                    return DBMgrRetCode.Fail;
                }

                //Queueに残ってるデータをDBに反映してからISetModel情報上の値を更新する
                stat = WriteQueueEnvironmentDatas();
                // A failed flush does not stop the method: the flag is still written, but the
                // method can then only report Fail.
                if (stat != AbstractDataBaseAccess.DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.SetMonitorV400ImportedFlag WriteQueueEnvironmentDatas ret[{0}]", stat),
                        MethodBase.GetCurrentMethod().Name);

                    //処理は継続する
                    ret = DBMgrRetCode.Fail;
                    queueWriteFailed = true;
                }

                //全般的なステータスから DB Open
                ret = OpenDB(true); // CloseMonitorDBする。
                // An open failure returns DBOpenError, and the finally block still closes the
                // database and restarts background work.
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.SetMonitorV400ImportedFlag Open Error. [{0}]", ret),
                        MethodBase.GetCurrentMethod().Name);

                    return DBMgrRetCode.DBOpenError;
                }

                // ConvertBoolDataString turns the boolean into its stored string. That string is
                // passed by reference, together with the record entry at
                // EnvironmentBasicInfoTableRecordData[2][0], to the basic-info record writer.
                Val = ConvertBoolDataString(environmentInfo.BasicInfo.MonitorV4ImportedFlg);
                stat = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[2][0], ref Val);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.SetMonitorV400ImportedFlag ret[{0}]", stat),
                        MethodBase.GetCurrentMethod().Name);

                // Success requires both the flag write and the earlier queue flush to succeed. For
                // example, a successful write after a failed flush still yields Fail.
                ret = DBMgrRetCode.Fail; //とりあえず失敗にしとく

                if (stat == DBMgrRetCode.Success && !queueWriteFailed) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception exp) {
                // Any exception from the steps above is reported as ExceptionError and is not
                // rethrown to the caller.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.SetMonitorV400ImportedFlag",
                        exp);
            }
            finally {

                // Runs on every exit path, including the early returns. A close failure is only
                // logged and does not change ret.
                DBMgrRetCode closeDBret = CloseDB();
                if (closeDBret != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.SetMonitorV400ImportedFlag CloseMonitorDB Error. [{0}]", closeDBret),
                        MethodBase.GetCurrentMethod().Name);
                }
                // Resumes the background processing that was paused at the start. It is called
                // even when the pause itself failed.
                DemandDBBackGroundProcessStart(false);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetMonitorV400ImportedFlag End. ret[{0}]", ret),
                MethodBase.GetCurrentMethod().Name);
            return ret;
        }

        /// <summary>
        /// DBの”EnvironmentのScheduleFunctionEnableFlag”をEasyMP Monitorに保持されているEnvironment情報から更新する
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode WriteScheduleFunctionEnableFlag(EnvironmentInfo environmentInfo) {
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteScheduleFunctionEnableFlag Start.", MethodBase.GetCurrentMethod().Name);

            // Unlike SetMonitorV400ImportedFlag, this write neither pauses background database
            // processing nor flushes queued environment data first. It only opens the database,
            // writes one record and closes it.
            try {
                string Val = null;
                AbstractDataBaseAccess.DBMgrRetCode stat = DBMgrRetCode.Unknown;

                //全般的なステータスから DB Open
                ret = OpenDB(true); // CloseMonitorDBする。
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteScheduleFunctionEnableFlag Open Error. [{0}]", ret),
                        MethodBase.GetCurrentMethod().Name);

                    return DBMgrRetCode.DBOpenError;
                }

                Val = ConvertBoolDataString(environmentInfo.BasicInfo.ScheduleFunctionEnable);
                // Stores ScheduleFunctionEnable, converted to its string form, into the record
                // entry at EnvironmentBasicInfoTableRecordData[19][0].
                stat = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[19][0], ref Val);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.WriteScheduleFunctionEnableFlag ret[{0}]", stat),
                        MethodBase.GetCurrentMethod().Name);

                // Only a successful record write turns this into Success. Any other status from
                // the writer is reported as Fail.
                ret = DBMgrRetCode.Fail; //とりあえず失敗にしとく

                if (stat == DBMgrRetCode.Success) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception exp) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.WriteScheduleFunctionEnableFlag",
                        exp);
            }
            finally {

                // Closes the database on every path, including the return after an open failure. A
                // close failure is only logged.
                DBMgrRetCode closeDBret = CloseDB();
                if (closeDBret != DBMgrRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteScheduleFunctionEnableFlag CloseMonitorDB Error. [{0}]", closeDBret),
                        MethodBase.GetCurrentMethod().Name);
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteScheduleFunctionEnableFlag End. ret[{0}]", ret),
                MethodBase.GetCurrentMethod().Name);
            return ret;
        }

        /*******************************************/
        /* [Platform対応]                           */
        /*******************************************/
        private AbstractDataBaseAccess.DBMgrRetCode
            WriteDBEnvironmentInfoListColumnDetailInfoTable(EnvironmentInfo environmentInfo) {
            // Rewrites the whole list-column detail table from
            // environmentInfo.ListColumnDetailInfo. Every row is deleted, then each entry is
            // merged in list order with ColumnOrder set to its 1-based position. The database is
            // not opened or closed here.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable Start.", MethodBase.GetCurrentMethod().Name);
            try {
                AbstractDataBaseAccess.DBAccessRetCode stat = DBAccessRetCode.Unknown;

                Int32 lineRet = 0;

                // A null environmentInfo or a null list returns Fail before the DELETE runs, so no
                // rows are removed in that case.
                if (environmentInfo == null) {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable environmentInfo Param Error."),
                        MethodBase.GetCurrentMethod().Name);
                    return ret;
                }
                if (environmentInfo.ListColumnDetailInfo == null) {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable ListColumnDetailInfo Param Error."),
                        MethodBase.GetCurrentMethod().Name);
                    return ret;
                }

                // There is one builder per MERGE clause. They are created once and cleared for
                // each entry, so every statement starts from empty buffers.
                StringBuilder cmdSql = new StringBuilder("");

                StringBuilder sqlTarget = new StringBuilder("");
                StringBuilder sqlSource = new StringBuilder("");

                StringBuilder sqlOn = new StringBuilder("");

                StringBuilder sqlMergeMatchedUpdateSet = new StringBuilder("");

                StringBuilder sqlMergeNotMatchedInsertValues = new StringBuilder("");

                cmdSql.Clear();
                // Index 0 of DBTableEnvironmentListColumnDetailInfo is used as the table name, and
                // the odd indexes 1 to 11 are the column names. Emptying the table first removes
                // rows for columns no longer in the list. With an empty list the table ends up
                // empty and the method returns Success.
                cmdSql.AppendFormat("DELETE FROM {0};", DBTableEnvironmentListColumnDetailInfo[0]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable SqlCmd[{0}]", cmdSql),
                    MethodBase.GetCurrentMethod().Name);
                stat = RunSqlCommandNonQuery(cmdSql.ToString(), ref lineRet);
                // If the delete fails, no entries are written and Fail is returned.
                if (stat != DBAccessRetCode.Success) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable SqlCmd ret[{0}]", stat),
                        MethodBase.GetCurrentMethod().Name);

                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                // recordNo becomes the stored ColumnOrder, so list position defines column order:
                // the first entry gets 1, the second 2, and so on. The read method later sorts
                // rows by this value.
                int recordNo = 0;
                foreach
                    (EnvironmentListColumnDetailInfo info in environmentInfo.ListColumnDetailInfo) {
                    lineRet = 0;

                    recordNo = recordNo + 1;
                    cmdSql.Clear();
                    sqlTarget.Clear();
                    sqlSource.Clear();
                    sqlOn.Clear();
                    sqlMergeMatchedUpdateSet.Clear();
                    sqlMergeNotMatchedInsertValues.Clear();

                    sqlTarget.AppendFormat("{0} AS A", DBTableEnvironmentListColumnDetailInfo[0]);

                    // The source is a one-row SELECT of literal values. Enum values are cast to
                    // Int32, and Convert.ToInt32 turns IsShow into 1 for true and 0 for false. For
                    // example, a shown entry with width 120 yields "1 AS <IsShow column>, 120 AS
                    // <width column>".
                    sqlSource.AppendFormat("(SELECT ");

                    //EnvListColCol_ID
                    sqlSource.AppendFormat("{0} AS {1}, ", (Int32)info.ID, DBTableEnvironmentListColumnDetailInfo[1]);

                    //EnvListColCol_IsShow
                    sqlSource.AppendFormat("{0} AS {1}, ", Convert.ToInt32(info.IsShow), DBTableEnvironmentListColumnDetailInfo[3]);

                    //EnvListColCol_ColumnWidth
                    sqlSource.AppendFormat("{0} AS {1}, ", info.ColumnWidth, DBTableEnvironmentListColumnDetailInfo[5]);

                    //EnvListColCol_SortPriority
                    sqlSource.AppendFormat("{0} AS {1}, ", info.SortPriority, DBTableEnvironmentListColumnDetailInfo[7]);

                    //EnvListColCol_SortOrder
                    sqlSource.AppendFormat("{0} AS {1}, ", (Int32)info.SortOrder, DBTableEnvironmentListColumnDetailInfo[9]);

                    //EnvListColCol_ColumnOrder
                    sqlSource.AppendFormat("{0} AS {1}", recordNo, DBTableEnvironmentListColumnDetailInfo[11]);

                    sqlSource.AppendFormat(") AS B");

                    // Rows are matched by the ID column only. Since the table was just emptied, a
                    // match happens only when the list holds the same ID more than once. In that
                    // case the later entry's values, including its ColumnOrder, overwrite the
                    // earlier one.
                    sqlOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentListColumnDetailInfo[1]);

                    // The update sets every column except ID, because ID is the match key.
                    sqlMergeMatchedUpdateSet.AppendFormat("UPDATE SET ");
                    sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[3]);
                    sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[5]);
                    sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[7]);
                    sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[9]);
                    sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}", DBTableEnvironmentListColumnDetailInfo[11]);

                    // The insert fills all six columns, ID included, taking each value from the
                    // source row B.
                    sqlMergeNotMatchedInsertValues.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5}) ",
                        DBTableEnvironmentListColumnDetailInfo[1],
                        DBTableEnvironmentListColumnDetailInfo[3],
                        DBTableEnvironmentListColumnDetailInfo[5],
                        DBTableEnvironmentListColumnDetailInfo[7],
                        DBTableEnvironmentListColumnDetailInfo[9],
                        DBTableEnvironmentListColumnDetailInfo[11]);
                    sqlMergeNotMatchedInsertValues.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                        DBTableEnvironmentListColumnDetailInfo[1],
                        DBTableEnvironmentListColumnDetailInfo[3],
                        DBTableEnvironmentListColumnDetailInfo[5],
                        DBTableEnvironmentListColumnDetailInfo[7],
                        DBTableEnvironmentListColumnDetailInfo[9],
                        DBTableEnvironmentListColumnDetailInfo[11]);

                    // The statement has the shape: MERGE INTO table AS A USING (SELECT ...) AS B
                    // ON (A.ID = B.ID) WHEN MATCHED THEN UPDATE SET ... WHEN NOT MATCHED THEN
                    // INSERT (...) VALUES (...). SQL Server requires a MERGE statement to end with
                    // the semicolon.
                    cmdSql.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};", sqlTarget, sqlSource, sqlOn, sqlMergeMatchedUpdateSet, sqlMergeNotMatchedInsertValues);

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable SqlCmd[{0}]", cmdSql),
                        MethodBase.GetCurrentMethod().Name);

                    stat = RunSqlCommandNonQuery(cmdSql.ToString(), ref lineRet);
                    // A failed entry is logged and sets the result to Fail, but the loop carries
                    // on and the remaining entries are still written.
                    if (stat != DBAccessRetCode.Success) {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable SqlCmd ret[{0}]", stat),
                            MethodBase.GetCurrentMethod().Name);

                        ret = DBMgrRetCode.Fail;
                    }
                }
                // Unknown at this point means no step failed. That also covers the empty-list
                // case.
                if (ret == DBMgrRetCode.Unknown) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception exp) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable",
                        exp);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoTable End. ret[{0}]", ret),
                MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        private AbstractDataBaseAccess.DBMgrRetCode
            WriteDBEnvironmentInfoListColumnDetailInfoRecord(EnvironmentListColumnDetailInfo EnvironmentListColumnDetailInfo, int columnOrder) {
            // Writes one entry with a ColumnOrder chosen by the caller, without deleting anything.
            // The MERGE updates the row whose ID matches or inserts a new row, so other rows keep
            // their ColumnOrder values. The database is not opened or closed here.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            // This method uses the DebugLog overload that takes the method name first and format
            // arguments last.
            Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");
            try {
                AbstractDataBaseAccess.DBAccessRetCode stat = DBAccessRetCode.Unknown;

                Int32 lineRet = 0;

                lineRet = 0;

                StringBuilder cmdSql = new StringBuilder("");

                StringBuilder sqlTarget = new StringBuilder("");
                StringBuilder sqlSource = new StringBuilder("");

                StringBuilder sqlOn = new StringBuilder("");

                StringBuilder sqlMergeMatchedUpdateSet = new StringBuilder("");

                StringBuilder sqlMergeNotMatchedInsertValues = new StringBuilder("");

                cmdSql.Clear();
                sqlTarget.Clear();
                sqlSource.Clear();
                sqlOn.Clear();
                sqlMergeMatchedUpdateSet.Clear();
                sqlMergeNotMatchedInsertValues.Clear();

                sqlTarget.AppendFormat("{0} AS A", DBTableEnvironmentListColumnDetailInfo[0]);

                sqlSource.AppendFormat("(SELECT ");

                //EnvListColCol_ID
                sqlSource.AppendFormat("{0} AS {1}, ", (Int32)EnvironmentListColumnDetailInfo.ID, DBTableEnvironmentListColumnDetailInfo[1]);

                //EnvListColCol_IsShow
                sqlSource.AppendFormat("{0} AS {1}, ", Convert.ToInt32(EnvironmentListColumnDetailInfo.IsShow), DBTableEnvironmentListColumnDetailInfo[3]);

                //EnvListColCol_ColumnWidth
                sqlSource.AppendFormat("{0} AS {1}, ", EnvironmentListColumnDetailInfo.ColumnWidth, DBTableEnvironmentListColumnDetailInfo[5]);

                //EnvListColCol_SortPriority
                sqlSource.AppendFormat("{0} AS {1}, ", EnvironmentListColumnDetailInfo.SortPriority, DBTableEnvironmentListColumnDetailInfo[7]);

                //EnvListColCol_SortOrder
                sqlSource.AppendFormat("{0} AS {1}, ", (Int32)EnvironmentListColumnDetailInfo.SortOrder, DBTableEnvironmentListColumnDetailInfo[9]);

                //EnvListColCol_ColumnOrder
                sqlSource.AppendFormat("{0} AS {1}", columnOrder, DBTableEnvironmentListColumnDetailInfo[11]);

                sqlSource.AppendFormat(") AS B");

                // This uses the same ID match as the table writer. Here a match is the normal case
                // when the row already exists, and its IsShow, width, sort and ColumnOrder values
                // are replaced.
                sqlOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentListColumnDetailInfo[1]);

                sqlMergeMatchedUpdateSet.AppendFormat("UPDATE SET ");
                sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[3]);
                sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[5]);
                sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[7]);
                sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentListColumnDetailInfo[9]);
                sqlMergeMatchedUpdateSet.AppendFormat("{0} = B.{0}", DBTableEnvironmentListColumnDetailInfo[11]);

                sqlMergeNotMatchedInsertValues.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5}) ",
                    DBTableEnvironmentListColumnDetailInfo[1],
                    DBTableEnvironmentListColumnDetailInfo[3],
                    DBTableEnvironmentListColumnDetailInfo[5],
                    DBTableEnvironmentListColumnDetailInfo[7],
                    DBTableEnvironmentListColumnDetailInfo[9],
                    DBTableEnvironmentListColumnDetailInfo[11]);
                sqlMergeNotMatchedInsertValues.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                    DBTableEnvironmentListColumnDetailInfo[1],
                    DBTableEnvironmentListColumnDetailInfo[3],
                    DBTableEnvironmentListColumnDetailInfo[5],
                    DBTableEnvironmentListColumnDetailInfo[7],
                    DBTableEnvironmentListColumnDetailInfo[9],
                    DBTableEnvironmentListColumnDetailInfo[11]);

                cmdSql.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};", sqlTarget, sqlSource, sqlOn, sqlMergeMatchedUpdateSet, sqlMergeNotMatchedInsertValues);

                Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " SqlCmd[{0}]", cmdSql);

                // The affected-row count returned in lineRet is not checked; only the status
                // decides the result.
                stat = RunSqlCommandNonQuery(cmdSql.ToString(), ref lineRet);
                if (stat != DBAccessRetCode.Success) {
                    Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " SqlCmd ret[{0}]", stat);

                    ret = DBMgrRetCode.Fail;
                }
                // Unknown at this point means the statement ran successfully.
                if (ret == DBMgrRetCode.Unknown) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception exp) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoRecord",
                        exp);
            }

            Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoListColumnDetailInfoRecord", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " End. ret[{0}]", ret);

            return ret;
        }


        AbstractDataBaseAccess.DBMgrRetCode
          ReadDBEnvironmentInfoListColumnDetailInfoTable(EnvironmentInfo environmentInfo) {
            // Fills environmentInfo.ListColumnDetailInfo from the table, with one callback call
            // per row in ascending ColumnOrder. The database is not opened or closed here.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBEnvironmentInfoListColumnDetailInfoTable Start.", MethodBase.GetCurrentMethod().Name);

            try {
                StringBuilder cmdSql = new StringBuilder("");

                AbstractDataBaseAccess.DBAccessRetCode stat = DBAccessRetCode.Unknown;

                // The list is emptied first, so after a failed query it holds only the rows
                // converted before the failure, or nothing. A null environmentInfo or a null list
                // throws here and ends as ExceptionError through the catch below.
                environmentInfo.ListColumnDetailInfo.Clear();

                cmdSql.Clear();
                cmdSql.AppendFormat("SELECT * FROM {0} ORDER BY {1};", DBTableEnvironmentListColumnDetailInfo[0], DBTableEnvironmentListColumnDetailInfo[11]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnDetailInfoTable SqlCmd[{0}]", cmdSql),
                    MethodBase.GetCurrentMethod().Name);
                // RunSqlCommandReaderEnvironmentListColumnDetailInfoDatasResult is passed as the
                // per-row handler, with environmentInfo as its state object.
                stat = RunSqlCommandReaderRecordDatas(cmdSql.ToString(), environmentInfo, RunSqlCommandReaderEnvironmentListColumnDetailInfoDatasResult);
                if (stat != DBAccessRetCode.Success) {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnDetailInfoTable SqlCmd ret[{0}]", stat),
                        MethodBase.GetCurrentMethod().Name);
                }

                // The final result follows from how many entries the list now holds: zero gives
                // ReadEnvInfoInsufficient, and one or more gives Success.
                if (environmentInfo.ListColumnDetailInfo.Count <= 0) {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }
                else {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception exp) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.ReadDBEnvironmentInfoListColumnDetailInfoTable",
                        exp);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoListColumnDetailInfoTable End. ret[{0}]", ret),
                MethodBase.GetCurrentMethod().Name);
            return ret;
        }

        /// <summary>
        /// Converts one reader row into an EnvironmentListColumnDetailInfo and hands it to
        /// environmentInfo.UpdateListColumnDetailInfo. It returns true when the row is accepted. It
        /// returns false for a rejected value, a refused update or an exception.
        /// </summary>
        protected bool RunSqlCommandReaderEnvironmentListColumnDetailInfoDatasResult(SqlDataReader sdr, object obj) {
            bool ret = false;

            try {
                Boolean convRet = false;
                Int32 dbWork = 0;

                // obj is the EnvironmentInfo that the read method passes to
                // RunSqlCommandReaderRecordDatas. An object of another type makes this cast throw,
                // and the catch below turns that into false.
                EnvironmentInfo environmentInfo = (EnvironmentInfo)obj;

                EnvironmentListColumnDetailInfo info = new EnvironmentListColumnDetailInfo();

                if (info == null)
                    return false;

                // cfg_envlistcoldetail:ENVIRONMENT DETAIL LIST COLUMN DETAIL INFO TABLE 
                //EnvListColCol_ID
                dbWork = (Int32)sdr[DBTableEnvironmentListColumnDetailInfo[1]];
                // The raw ID must be in the valid range for the detail-list view before it is cast
                // to ListColumnItemDetailID. Otherwise the row is rejected and no entry is passed
                // on.
                if (!IsListColumnIDInRange(MainUIDispModeFlag.DetailListView, dbWork))
                    return false;

                info.ID = (ListColumnItemDetailID)dbWork;
                //EnvListColCol_IsShow
                dbWork = (Int32)sdr[DBTableEnvironmentListColumnDetailInfo[3]];
                // Any nonzero stored value reads back as true; for example, 2 gives IsShow true,
                // which matches the 1 or 0 the writers store. Each (Int32) cast unboxes the column
                // value, so DBNull or a non-int column throws and the catch returns false.
                convRet = (dbWork == 0) ? false : true;
                info.IsShow = convRet;
                //EnvListColCol_ColumnWidth
                info.ColumnWidth = (Int32)sdr[DBTableEnvironmentListColumnDetailInfo[5]];
                //EnvListColCol_SortPriority
                info.SortPriority = (Int32)sdr[DBTableEnvironmentListColumnDetailInfo[7]];
                //EnvListColCol_SortOrder
                dbWork = (Int32)sdr[DBTableEnvironmentListColumnDetailInfo[9]];
                // SortOrder is accepted only when the number is a defined member of the enum. An
                // undefined number rejects the whole row instead of producing an unnamed enum
                // value.
                if (!Enum.IsDefined(typeof(SortOrder), dbWork)) {
                    return false;
                }
                info.SortOrder = (SortOrder)dbWork;

                //EnvListColCol_ColumnOrder
                //環境情報のUpdateは行列の入替え中に行われる。
                //入替えが完了するまで、UpdateListColumnDetailInfo内で気しているCol名を使用しているViewのUpdateは待たされるので、この部分は一旦スルーしとく

                if (!environmentInfo.UpdateListColumnDetailInfo(info)) {
                    return false;
                }

                // Reaching this line means every value passed its checks and the environment
                // accepted the entry.
                ret = true;
            }
            catch (Exception exp) {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.RunSqlCommandReaderEnvironmentListColumnDetailInfoDatasResult",
                    exp);
            }

            return ret;
        }
    }
}
