/*
 * Removes and upserts rows in the projector lamp-log table and its per-monitor control table by
 * building SQL text and running it through RunSqlCommandNonQuery on the DataBaseMgr connection.
 * Each method follows the same shape: check the DBMgrMethodParam flag mask and the inputs, call
 * OpenDB(true), build and run one statement, and call CloseDB in a finally block so the close runs
 * on every exit path, including exceptions and early returns. Results come back as DBMgrRetCode
 * values instead of thrown exceptions: ExceptionError for anything thrown, DBOpenError when the
 * open fails, and Fail for rejected data or a failed command. DeleteDBProjectorLampLogItem wraps
 * the two per-monitor deletions in one outer open/close pair. The two write methods each issue a
 * single MERGE, so one call either inserts a new row or overwrites the matching one.
 */
using System;
using GaldaLix.Common;
using static GaldaLix.Common.Tools;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /* EMP Monitor. (PC) Table data */
        /// <summary>
        /// 指定モニタIDのランプログ削除処理
        /// </summary>
        /// <param name="methodParam">メソッドパラメータ</param>
        /// <param name="monitorID">MonitorItem.</param>
        /// <returns>リターンコード</returns>
        public DBMgrRetCode DeleteDBProjectorLampLogItem(DBMgrMethodParam methodParam, int monitorID)
        {
            // Starts as Unknown; after a successful open it holds the open's Success, and either
            // failed deletion step below overwrites it with Fail.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItem Start. monitorID[{monitorID}]");

            try
            {
                DBMgrRetCode ret1 = DBMgrRetCode.Unknown;

                /* DBを開く */
                ret = OpenDB(true);
                // An open failure returns before either deletion runs; the finally still calls
                // CloseDB, but the End trace at the bottom is not written because the return
                // leaves from inside the try.
                if (ret != DBMgrRetCode.Success)
                {
                    /* DB Open失敗 */
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItem Open Error. [{ret}]");
                    return DBMgrRetCode.DBOpenError;
                }

                /* 指定モニタIDのランプログアイテム削除処理 */
                ret1 = DeleteDBProjectorLampLogItemMain(methodParam, monitorID);
                // A failure here is recorded but does not stop the control-table deletion that
                // follows, so both deletions are attempted once the open succeeds; the caller only
                // sees Fail, and the underlying code goes to the log.
                if (ret1 != DBMgrRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItem DeleteDBProjectorLampLogItemMain Error. [{ret1}]");
                }

                /* 指定モニタIDのランプログ制御アイテム削除処理 */
                ret1 = DeleteDBProjectorLampLogItemControl(methodParam, monitorID);
                // Either step failing makes the overall result Fail; when both succeed, ret keeps
                // the Success from the open.
                if (ret1 != DBMgrRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItem DeleteDBProjectorLampLogItemControl Error. [{ret1}]");
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                /* 例外が発生したら失敗 */
                ret = DBMgrRetCode.ExceptionError;
                // DeleteDBProjectorLampLogItemMain catches its own exceptions and returns
                // ExceptionError, which the check above turns into Fail, so this block only sees
                // exceptions that escape into this method's own code.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBProjectorLampLogItem", ex);
            }
            finally
            {
                /* DBを閉じる */
                DBMgrRetCode closeDBret = CloseDB();
                // A close failure is only logged and never changes ret, so a successful deletion
                // still returns Success even if closing fails.
                if (closeDBret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItem CloseMonitorDB Error. [{closeDBret}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItem End. ret[{ret}]");

            // Reached only when the try block ran to its end or an exception was caught; the early
            // return after a failed open skips the End trace.
            return ret;
        }

        /* EMP Monitor.ProjectorLampLog Table Data */
        /// <summary>
        /// ランプログアイテム削除処理
        /// </summary>
        /// <param name="monitorID">MonitorItem.</param>
        /// <returns>処理結果</returns>
        public DBMgrRetCode DeleteDBProjectorLampLogItemMain(DBMgrMethodParam methodParam, int monitorID)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain Start. monitorID[{monitorID}]");

            try
            {
                /* メソッドパラメータチェック */
                if ((((DBMgrTableAccess)methodParam & DBMgrTableAccess.RemoveItem) == DBMgrTableAccess.RemoveItem) &&
                    (((DBMgrTableAccess)methodParam & DBMgrTableAccess.ProjectorLampLogMain) == DBMgrTableAccess.ProjectorLampLogMain))
                {
                    /* パラメータOK */
                }
                else
                {
                    /* パラメータ異常 */
                    ret = DBMgrRetCode.Success;
                    // Both RemoveItem and ProjectorLampLogMain must be set in the mask; when
                    // either is missing the method does nothing and reports Success. For example,
                    // a mask with RemoveItem but not ProjectorLampLogMain returns Success here
                    // without touching the database. A combined mask passed to several table
                    // methods therefore only acts in the methods whose flags it carries.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain methodParam Chk. [{methodParam}]");
                    return ret;
                }

                /* パラメータチェック */
                if (monitorID <= 0)
                {
                    // Zero and negative monitor IDs are rejected with Fail before the database is
                    // opened.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain Param Error.");
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                /* DBを開く */
                ret = OpenDB(true);
                // This method opens and closes on its own, so it also works when called directly;
                // when called from DeleteDBProjectorLampLogItem it runs inside that method's
                // open/close pair.
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain Open Error. [{ret}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sb = new StringBuilder("");
                DBAccessRetCode retSqlCmd = DBAccessRetCode.Unknown;
                // Passed by reference to RunSqlCommandNonQuery, which fills it; it is not read
                // afterwards, so the result here depends only on the returned code and not on how
                // many rows went.
                int affectedRow = 0;    //影響を受けた行数

                /* Update/Delete/Insert = ! int.MinValue */
                /* Select = int.MinValue */
                /* 更新、削除、挿入ステートメントに対してTransact-SQL ステートメントが実行されるたびに、影響を受けた行数が返される */
                sb.Clear();
                // Element 0 of DBTableProjectorLampLog supplies the table name and element 3 the
                // monitor column, and monitorID is written into the text as a number. For
                // monitorID 12 the text reads DELETE FROM <table> WHERE <column> = 12, and the
                // next line adds the closing semicolon.
                sb.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableProjectorLampLog[0],        /* Table Name */
                                                                    DBTableProjectorLampLog[3],       /* Monitor Item */
                                                                    monitorID);
                sb.AppendFormat(";");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain SqlCmd[{sb}]");

                // Runs the statement on the connection opened above; a non-Success code becomes
                // Fail, and that code is logged at trace level only.
                retSqlCmd = RunSqlCommandNonQuery(sb.ToString(), ref affectedRow);
                if (retSqlCmd != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain SqlCmd ret[{retSqlCmd}]");
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                /* 例外が発生したら失敗 */
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBProjectorLampLogItemMain", ex);
            }
            finally
            {
                /* DBを閉じる */
                DBMgrRetCode closeDBret = CloseDB();
                if (closeDBret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain CloseMonitorDB Error. [{closeDBret}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorLampLogItemMain End. ret[{ret}]");

            return ret;
        }

        /* EMP Monitor.ProjectorLampLog Table Data */
        /// <summary>
        /// ランプログアイテム削除処理
        /// </summary>
        /// <param name="itemIndex">Item index.</param>
        /// <returns>処理結果</returns>
        public DBMgrRetCode DeleteDBProjectorLampLogItemMain_ItemIndex(long itemIndex)
        {
            // Passed to each log call, so the messages below only need to carry the suffix text.
            const string METHOD_NAME = "DataBaseMgr.DeleteDBProjectorLampLogItemMain_ItemIndex";
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"- Start. ItemIndex[{itemIndex}]");

            try
            {
                /* DBを開く */
                ret = OpenDB(true);
                // Unlike DeleteDBProjectorLampLogItemMain there is no method-param mask and no
                // range check on itemIndex, so the open and the delete run for any value,
                // including zero or a negative one.
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"- Open Error. [{ret}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sb = new StringBuilder("");
                DBAccessRetCode retSqlCmd = DBAccessRetCode.Unknown;
                int affectedRow = 0;    //影響を受けた行数

                /* Update/Delete/Insert = ! int.MinValue */
                /* Select = int.MinValue */
                /* 更新、削除、挿入ステートメントに対してTransact-SQL ステートメントが実行されるたびに、影響を受けた行数が返される */
                sb.Clear();
                // Targets rows by element 1 of DBTableProjectorLampLog, the item index column,
                // instead of the monitor column; a long such as 4502 is written straight into the
                // WHERE clause as WHERE <column> = 4502.
                sb.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableProjectorLampLog[0],        /* Table Name */
                                                                    DBTableProjectorLampLog[1],       /* Item Index */
                                                                    itemIndex);
                sb.AppendFormat(";");

                Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"- SqlCmd[{sb}]");

                // As in the monitor-based delete, affectedRow is filled but never read, so the
                // result reflects only the command's return code.
                retSqlCmd = RunSqlCommandNonQuery(sb.ToString(), ref affectedRow);
                if (retSqlCmd != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"- SqlCmd ret[{retSqlCmd}]");
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                /* 例外が発生したら失敗 */
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, METHOD_NAME, ex);
            }
            finally
            {
                /* DBを閉じる */
                DBMgrRetCode closeDBret = CloseDB();

                if (closeDBret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"- CloseDB Error. [{closeDBret}]");
                }
            }

            Tools.DebugLog(METHOD_NAME, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"- End. ret[{ret}]");

            return ret;
        }

        /* EMP Monitor.ProjectorLampLog Table Data */
        /// <summary>
        /// ランプログアイテムデータ挿入
        /// </summary>
        /// <param name="dataBaseMgrLampLogData">Lamp log data.</param>
        /// <returns>処理結果</returns>
        public DBMgrRetCode WriteItemDataLampLogTable(DBMgrMethodParam methodParam, DataBaseMgrLampLogData dataBaseMgrLampLogData)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteItemDataLampLogTable Start.");

            try
            {
                /* メソッドパラメータチェック */
                if ((((DBMgrTableAccess)methodParam & DBMgrTableAccess.SetItem) == DBMgrTableAccess.SetItem) &&
                    (((DBMgrTableAccess)methodParam & DBMgrTableAccess.ProjectorLampLogMain) == DBMgrTableAccess.ProjectorLampLogMain))
                {
                    /* パラメータOK */
                }
                else
                {
                    /* パラメータ異常 */
                    ret = DBMgrRetCode.Success;
                    // Requires both SetItem and ProjectorLampLogMain in the mask; without both,
                    // nothing is written and Success is returned, the same way the delete methods
                    // treat a mask that does not match.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, $"DataBaseMgr.WriteItemDataLampLogTable methodParam Chk. [{methodParam}]");
                    return ret;
                }

                /* データ格納用クラスチェック */
                if (dataBaseMgrLampLogData == null)
                {
                    // A null data object returns Fail before the database is opened.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogTable dataBaseMgrLampLogData Error.");
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                /* パラメータチェック */
                if (dataBaseMgrLampLogData.monitorItemID <= 0)
                {
                    // The monitor item ID is the only field checked; the date and the two hour
                    // values are written as given.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogTable monitorItemID Error.");
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                /* DBを開く */
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogTable Open Error. [{ret}]");
                    return DBMgrRetCode.DBOpenError;
                }

                /* DBに登録するデータを用意する */
                StringBuilder sb = new StringBuilder("");
                // Each clause of the MERGE is built in its own builder and the five are joined by
                // a single format call below; alias A names the target table and B the one-row
                // source.
                StringBuilder sbTable = new StringBuilder("");
                StringBuilder sbUsing = new StringBuilder("");
                StringBuilder sbOn = new StringBuilder("");
                StringBuilder sbUpdate = new StringBuilder("");
                StringBuilder sbInsert = new StringBuilder("");
                DBAccessRetCode retSqlCmd = DBAccessRetCode.Unknown;
                int affectedRow = 0;

                /* Table */
                sbTable.AppendFormat("{0} AS A", DBTableProjectorLampLog[0]);               /* Table Name */

                /* Using */
                sbUsing.AppendFormat("(SELECT ");
                /* {0} */
                sbUsing.AppendFormat("{0} AS {1}, ", dataBaseMgrLampLogData.monitorItemID,  /* Monitor Item */
                                                     DBTableProjectorLampLog[3]);           /* Monitor Item */
                /* {1} */
                sbUsing.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataStringDate(dataBaseMgrLampLogData.datetime),        /* Lamp on log date. */
                                                       DBTableProjectorLampLog[5]);                                           /* Lamp on log date. */
                /* {2} */
                sbUsing.AppendFormat("{0} AS {1}, ", dataBaseMgrLampLogData.turnOnLightHour,/* Lamp On hour */
                                                     DBTableProjectorLampLog[7]);           /* Lamp On hour */
                /* {3} */
                sbUsing.AppendFormat("{0} AS {1}",   dataBaseMgrLampLogData.nonAllocateTimeHour,           /* Lamp On, but not in the operating hours hour */
                                                     DBTableProjectorLampLog[9]);                          /* Lamp On, but not in the operating hours hour */
                // The USING source is a single SELECT of literals with no FROM, aliased B, holding
                // the monitor ID, the quoted date text from ConvertDateTimeDataStringDate and the
                // two hour values, named after elements 3, 5, 7 and 9. For monitor 7 with 5 lamp
                // hours and 1 hour outside operating hours, B is one row carrying 7, the date, 5
                // and 1.
                sbUsing.AppendFormat(") AS B");

                /* On */
                sbOn.AppendFormat("(A.{0} = B.{0} AND A.{1} = B.{1})",  DBTableProjectorLampLog[3],     /* Monitor Item */
                                                                        DBTableProjectorLampLog[5]);    /* Lamp on log date */

                /* Update */
                sbUpdate.AppendFormat("UPDATE SET ");
                /* {0} */
                sbUpdate.AppendFormat("{0} = B.{0}, ", DBTableProjectorLampLog[3]);     /* Monitor Item */
                // Rows match on monitor ID and date together, so the table keeps one row per
                // monitor per date: writing the same monitor and date again overwrites the hours,
                // and a new date adds a row. The SET list also reassigns the two key columns,
                // which leaves them unchanged because they equal the values that matched.
                sbUpdate.AppendFormat("{0} = B.{0}, ", DBTableProjectorLampLog[5]);     /* Lamp on log date. */
                sbUpdate.AppendFormat("{0} = B.{0}, ", DBTableProjectorLampLog[7]);     /* Lamp On hour */
                sbUpdate.AppendFormat("{0} = B.{0}", DBTableProjectorLampLog[9]);       /* Lamp On, but not in the operating hours hour */

                /* Insert */
                sbInsert.AppendFormat("INSERT (");
                /* {0} */
                sbInsert.AppendFormat("{0},", DBTableProjectorLampLog[3]);      /* Monitor Item */
                // The INSERT column list has the same four columns in the same order as the VALUES
                // list built below, so the two lists must change together if a column is added or
                // moved.
                sbInsert.AppendFormat("{0},", DBTableProjectorLampLog[5]);      /* Lamp on log date. */
                sbInsert.AppendFormat("{0},", DBTableProjectorLampLog[7]);      /* Lamp On hour */
                sbInsert.AppendFormat("{0}", DBTableProjectorLampLog[9]);       /* Lamp On, but not in the operating hours hour */
                sbInsert.AppendFormat(") ");
                sbInsert.AppendFormat("VALUES ( ");
                /* {0} */
                sbInsert.AppendFormat("B.{0},", DBTableProjectorLampLog[3]);    /* Monitor Item */
                // Values are taken from the B row instead of being written again as literals, so
                // each literal appears only once, inside the USING clause.
                sbInsert.AppendFormat("B.{0},", DBTableProjectorLampLog[5]);    /* Lamp on log date */
                sbInsert.AppendFormat("B.{0},", DBTableProjectorLampLog[7]);    /* Lamp On hour */
                sbInsert.AppendFormat("B.{0} ", DBTableProjectorLampLog[9]);    /* Lamp On, but not in the operating hours hour */
                sbInsert.AppendFormat(")");

                /* Sqlを作る */
                sb.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                sbTable, sbUsing, sbOn, sbUpdate, sbInsert);

                /* Update/Delete/Insert = ! int.MinValue */
                /* Select = int.MinValue */
                /* 更新、削除、挿入ステートメントに対してTransact-SQL ステートメントが実行されるたびに、影響を受けた行数が返される */
                affectedRow = 0;
                retSqlCmd = DBAccessRetCode.Unknown;

                // With both WHEN MATCHED and WHEN NOT MATCHED branches, this single statement acts
                // as an upsert, and the MERGE ends with the semicolon that T-SQL requires for it.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogTable SqlCmd[{sb}]");

                // A Fail from here covers both the update and the insert case, since one command
                // does either; the row count in affectedRow is not inspected.
                retSqlCmd = RunSqlCommandNonQuery(sb.ToString(), ref affectedRow);
                if (retSqlCmd != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogTable SqlCmd ret[{retSqlCmd}]");
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                /* 例外が発生したら失敗 */
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataLampLogTable", ex);
            }
            finally
            {
                /* DBを閉じる */
                DBMgrRetCode closeDBret = CloseDB();
                if (closeDBret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogTable CloseMonitorDB Error. [{closeDBret}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogTable End. ret[{ret}]");

            return ret;
        }

        /* EMP Monitor.ProjectorLampLogControl Table Data */
        /// <summary>
        /// ランプログ制御アイテムデータ挿入
        /// </summary>
        /// <param name="dataBaseMgrLampLogResultData">Lamp log result data.</param>
        /// <returns>処理結果</returns>
        public DBMgrRetCode WriteItemDataLampLogControlTable(DBMgrMethodParam methodParam, DataBaseMgrLampLogResultData dataBaseMgrLampLogResultData)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteItemDataLampLogControlTable Start.");

            try
            {
                /* メソッドパラメータチェック */
                if ((((DBMgrTableAccess)methodParam & DBMgrTableAccess.SetItem) == DBMgrTableAccess.SetItem) &&
                    (((DBMgrTableAccess)methodParam & DBMgrTableAccess.ProjectorLampLogMain) == DBMgrTableAccess.ProjectorLampLogMain))
                {
                    /* パラメータOK */
                }
                else
                {
                    /* パラメータ異常 */
                    ret = DBMgrRetCode.Success;
                    // Checks the same SetItem and ProjectorLampLogMain flags as
                    // WriteItemDataLampLogTable, so a mask that enables the lamp-log write also
                    // enables this one.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, $"DataBaseMgr.WriteItemDataLampLogControlTable methodParam Chk. [{methodParam}]");
                    return ret;
                }

                /* データ格納用クラスチェック */
                if (dataBaseMgrLampLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogControlTable dataBaseMgrLampLogResultData Error.");
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                /* パラメータチェック */
                if (dataBaseMgrLampLogResultData.monitorItemID <= 0)
                {
                    // As in the lamp-log writer, only the monitor item ID is checked before the
                    // database is opened.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogControlTable monitorItemID Error.");
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                /* DBを開く */
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogControlTable Open Error. [{ret}]");
                    return DBMgrRetCode.DBOpenError;
                }

                /* DBに登録するデータを用意する */
                StringBuilder sb = new StringBuilder("");
                // Builds the same five-part MERGE as WriteItemDataLampLogTable, but against
                // DBTableProjectorLampLogControl, whose monitor column sits at element 1 instead
                // of 3.
                StringBuilder sbTable = new StringBuilder("");
                StringBuilder sbUsing = new StringBuilder("");
                StringBuilder sbOn = new StringBuilder("");
                StringBuilder sbUpdate = new StringBuilder("");
                StringBuilder sbInsert = new StringBuilder("");
                DBAccessRetCode retSqlCmd = DBAccessRetCode.Unknown;
                int affectedRow = 0;

                /* Table */
                sbTable.AppendFormat("{0} AS A", DBTableProjectorLampLogControl[0]);              /* Table Name */

                /* Using */
                sbUsing.AppendFormat("(SELECT ");
                /* {0} */
                sbUsing.AppendFormat("{0} AS {1}, ", dataBaseMgrLampLogResultData.monitorItemID,  /* Monitor Item */
                                                     DBTableProjectorLampLogControl[1]);          /* Monitor Item */
                /* {1} */
                sbUsing.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataIso8601StringDateTime
                                                                                                    (dataBaseMgrLampLogResultData.lastUpdateDateTime), /* Last update date time. */
                                                       DBTableProjectorLampLogControl[3]);                                                             /* Last update date time. */
                /* {2} */
                sbUsing.AppendFormat("{0} AS {1}",   dataBaseMgrLampLogResultData.lampTurnOnHour,
                                                     DBTableProjectorLampLogControl[5]);
                // The source row B carries the monitor ID, the last update time formatted by
                // ConvertDateTimeDataIso8601StringDateTime and wrapped in quotes, and
                // lampTurnOnHour, named after elements 1, 3 and 5.
                sbUsing.AppendFormat(") AS B");

                /* On */
                sbOn.AppendFormat("(A.{0} = B.{0})",    DBTableProjectorLampLogControl[1]);     /* Monitor Item */

                /* Update */
                sbUpdate.AppendFormat("UPDATE SET ");
                /* {0} */
                sbUpdate.AppendFormat("{0} = B.{0}, ", DBTableProjectorLampLogControl[1]);     /* Monitor Item */
                // Matching on the monitor ID alone keeps one control row per monitor current: the
                // first write for a monitor inserts it and each later write replaces its update
                // time and lamp hours.
                sbUpdate.AppendFormat("{0} = B.{0}, ", DBTableProjectorLampLogControl[3]);     /* Last update date time. */
                sbUpdate.AppendFormat("{0} = B.{0}", DBTableProjectorLampLogControl[5]);       /* Lamp On hour */

                /* Insert */
                sbInsert.AppendFormat("INSERT (");
                /* {0} */
                sbInsert.AppendFormat("{0},", DBTableProjectorLampLogControl[1]);      /* Monitor Item */
                // The column order here must line up with the B values listed after VALUES, which
                // follow the same 1, 3, 5 element order.
                sbInsert.AppendFormat("{0},", DBTableProjectorLampLogControl[3]);      /* Last update date time. */
                sbInsert.AppendFormat("{0}", DBTableProjectorLampLogControl[5]);       /* Lamp On hour */

                sbInsert.AppendFormat(") ");
                sbInsert.AppendFormat("VALUES ( ");
                /* {0} */
                sbInsert.AppendFormat("B.{0},", DBTableProjectorLampLogControl[1]);    /* Monitor Item */
                sbInsert.AppendFormat("B.{0},", DBTableProjectorLampLogControl[3]);    /* Last update date time */
                sbInsert.AppendFormat("B.{0} ", DBTableProjectorLampLogControl[5]);    /* Lamp On hour */
                sbInsert.AppendFormat(")");

                /* Sqlを作る */
                sb.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                sbTable, sbUsing, sbOn, sbUpdate, sbInsert);

                /* Update/Delete/Insert = ! int.MinValue */
                /* Select = int.MinValue */
                /* 更新、削除、挿入ステートメントに対してTransact-SQL ステートメントが実行されるたびに、影響を受けた行数が返される */
                affectedRow = 0;
                retSqlCmd = DBAccessRetCode.Unknown;

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogControlTable SqlCmd[{sb}]");

                // The result follows the same rule as the other writers: Success only when
                // RunSqlCommandNonQuery reports Success, Fail otherwise, and ExceptionError if
                // anything throws.
                retSqlCmd = RunSqlCommandNonQuery(sb.ToString(), ref affectedRow);
                if (retSqlCmd != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogControlTable SqlCmd ret[{retSqlCmd}]");
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                /* 例外が発生したら失敗 */
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataLampLogControlTable", ex);
            }
            finally
            {
                /* DBを閉じる */
                DBMgrRetCode closeDBret = CloseDB();
                // A close failure is logged but leaves ret as set above.
                if (closeDBret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataLampLogControlTable CloseMonitorDB Error. [{closeDBret}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataLampLogControlTable End. ret[{ret}]");

            // The mask, null, ID and open checks all return from inside the try, so the End trace
            // is written only after the full path or after a caught exception.
            return ret;
        }
    }
}
