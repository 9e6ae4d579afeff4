/*
 * Saves and loads the column display settings of the error list view (visibility, width, sort
 * priority, sort order and position) in one database table. The table name and column names come
 * from the DBTableEnvironmentListColumnErrorInfo array: index 0 holds the table name, and indices
 * 1, 3, 5, 7, 9 and 11 hold column names. The table writer deletes every row and then sends one
 * MERGE per entry, keyed on the ID column and giving each entry a 1-based position. The record
 * writer sends the same MERGE for one entry with a position chosen by the caller. Reading selects
 * all rows ordered by position and hands them to the reader callback, which checks the ID and sort
 * order before passing each entry to the environment information.
 */
using System;
using System.Linq;
using System.Text;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// 環境情報リスト項目表示情報異常テーブル書込み。
        /// </summary>
        /// <returns>戻り値。</returns>
        private DBMgrRetCode WriteDBEnvironmentInfoListColumnErrorInfoTable(
            EnvironmentInfo environmentInfo
            )
        {
            // Unknown means no step has failed yet; it is turned into Success only at the end, so
            // a Fail set inside the loop is kept.
            var ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable Start.",
                System.Reflection.MethodBase.GetCurrentMethod().Name
                );

            try
            {
                DBAccessRetCode sqlRetVal = DBAccessRetCode.Unknown;
                int numberOfAffectedRecord = 0;

                // A null environment or a null list is rejected before any SQL runs, so the table
                // is left unchanged in both cases.
                if (environmentInfo == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(
                        LOG_TYPE.LOG_TYPE_DB,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable environmentInfo Param Error.",
                        System.Reflection.MethodBase.GetCurrentMethod().Name
                        );
                    return ret;
                }

                if (environmentInfo.ListColumnErrorInfo == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(
                        LOG_TYPE.LOG_TYPE_DB,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable ListColumnErrorInfo Param Error.",
                        System.Reflection.MethodBase.GetCurrentMethod().Name
                        );
                    return ret;
                }

                // Each statement is built from five fragments: the target, the one-row source, the
                // join condition, the update clause and the insert clause. The builders are
                // created once and cleared for every entry.
                System.Text.StringBuilder sb_SqlCmd = new System.Text.StringBuilder("");

                System.Text.StringBuilder sb_MergeInto = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_Using1 = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_On = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_MergeUpdate = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_MergeInsert = new System.Text.StringBuilder("");

                // The whole table is cleared first, so rows for IDs no longer in the list do not
                // survive. With an empty list the loop does nothing, the table ends empty and the
                // method returns Success.
                sb_SqlCmd.Clear();
                //既存データをクリアしておく
                sb_SqlCmd.AppendFormat(
                    "DELETE FROM {0};",
                    DBTableEnvironmentListColumnErrorInfo[0]
                );

                
                Tools.DebugLog(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable SqlCmd[{sb_SqlCmd}]",
                    System.Reflection.MethodBase.GetCurrentMethod().Name
                    );

                // If the delete fails, no MERGE is attempted and the method returns Fail at once.
                sqlRetVal = RunSqlCommandNonQuery(sb_SqlCmd.ToString(), ref numberOfAffectedRecord);

                if (sqlRetVal != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(
                        LOG_TYPE.LOG_TYPE_DB,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable SqlCmd ret[{sqlRetVal}]",
                        System.Reflection.MethodBase.GetCurrentMethod().Name
                    );
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                // This position counter is written to the column at index 11. It is incremented
                // before use, so positions start at 1: three entries get 1, 2 and 3 in list order.
                // Reading sorts by this column, which restores the list order.
                int columnOrder = 0;

                foreach (var listColumnErrorInfo in environmentInfo.ListColumnErrorInfo)
                {

                    // Reset so the row count passed by ref starts at zero for each statement; the
                    // count is not checked afterwards.
                    numberOfAffectedRecord = 0;

                    columnOrder++;

                    // The builders are reused on every pass, so they must be cleared. Otherwise
                    // the fragments of the previous entry would stay in front of the new ones.
                    sb_SqlCmd.Clear();
                    sb_MergeInto.Clear();
                    sb_Using1.Clear();
                    sb_On.Clear();
                    sb_MergeUpdate.Clear();

                    sb_MergeInsert.Clear();

                    sb_MergeInto.AppendFormat(
                        "{0} AS A",
                        DBTableEnvironmentListColumnErrorInfo[0]
                        );

                    // The source is a derived table B with one row of literal values. The ID and
                    // sort order enums are cast to int, and IsShow becomes 1 or 0 through
                    // Convert.ToInt32.
                    sb_Using1.AppendFormat(
                        "(SELECT "
                        );

                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        (int)listColumnErrorInfo.ID,
                        DBTableEnvironmentListColumnErrorInfo[1]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        Convert.ToInt32(listColumnErrorInfo.IsShow),
                        DBTableEnvironmentListColumnErrorInfo[3]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        listColumnErrorInfo.ColumnWidth,
                        DBTableEnvironmentListColumnErrorInfo[5]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        listColumnErrorInfo.SortPriority,
                        DBTableEnvironmentListColumnErrorInfo[7]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        (int)listColumnErrorInfo.SortOrder,
                        DBTableEnvironmentListColumnErrorInfo[9]
                        );
                    // The last select item has no trailing comma, so the list closes cleanly
                    // before ") AS B".
                    sb_Using1.AppendFormat(
                        "{0} AS {1}",
                        columnOrder,
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    sb_Using1.AppendFormat(
                        ") AS B"
                        );

                    // Rows match on the ID column only. Because the table was just emptied, each
                    // entry normally takes the insert branch. If a later entry repeats an ID, it
                    // takes the update branch and overwrites the earlier row, including that row's
                    // position.
                    sb_On.AppendFormat(
                        "(A.{0} = B.{0})",
                        DBTableEnvironmentListColumnErrorInfo[1]
                        );

                    // On a match every stored column except the ID is overwritten; the ID is the
                    // match key and is left as it is.
                    sb_MergeUpdate.AppendFormat(
                        "UPDATE SET "
                        );

                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[3]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[5]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[7]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[9]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}",
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    // The insert column list and the VALUES list below use the same index order,
                    // 1, 3, 5, 7, 9, 11. Both must change together or values land in the wrong
                    // columns.
                    sb_MergeInsert.AppendFormat(
                        "INSERT ({0},{1},{2},{3},{4},{5}) ",
                        DBTableEnvironmentListColumnErrorInfo[1],
                        DBTableEnvironmentListColumnErrorInfo[3],
                        DBTableEnvironmentListColumnErrorInfo[5],
                        DBTableEnvironmentListColumnErrorInfo[7],
                        DBTableEnvironmentListColumnErrorInfo[9],
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );
                    sb_MergeInsert.AppendFormat(
                        "VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                        DBTableEnvironmentListColumnErrorInfo[1],
                        DBTableEnvironmentListColumnErrorInfo[3],
                        DBTableEnvironmentListColumnErrorInfo[5],
                        DBTableEnvironmentListColumnErrorInfo[7],
                        DBTableEnvironmentListColumnErrorInfo[9],
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    // Example for the second entry with ID 3, shown, width 120, priority 0 and
                    // sort order 1, taking T as the table name and c1 to c11 as the column names
                    // at those indices: MERGE INTO T AS A USING (SELECT 3 AS c1, 1 AS c3, 120 AS
                    // c5, 0 AS c7, 1 AS c9, 2 AS c11) AS B ON (A.c1 = B.c1) WHEN MATCHED THEN
                    // UPDATE SET c3 = B.c3, ... WHEN NOT MATCHED THEN INSERT (c1, ...) VALUES
                    // (B.c1, ...);
                    sb_SqlCmd.AppendFormat(
                        "MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                        sb_MergeInto,
                        sb_Using1,
                        sb_On,
                        sb_MergeUpdate,
                        sb_MergeInsert
                        );
                    Tools.DebugLog(
                       LOG_TYPE.LOG_TYPE_DB,
                       LOG_LEVEL.LOG_LEVEL_TRACE,
                       $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable SqlCmd[{sb_SqlCmd}]",
                       System.Reflection.MethodBase.GetCurrentMethod().Name
                       );

                    // A failed MERGE sets Fail, but the loop goes on. Later entries are still
                    // written, and the caller sees a single Fail for the whole run.
                    sqlRetVal = RunSqlCommandNonQuery(sb_SqlCmd.ToString(), ref numberOfAffectedRecord);

                    if (sqlRetVal != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(
                            LOG_TYPE.LOG_TYPE_DB,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable SqlCmd ret[{sqlRetVal}]",
                            System.Reflection.MethodBase.GetCurrentMethod().Name
                        );
                        ret = DBMgrRetCode.Fail;
                    }
                }

                // Reached with Unknown only when neither the delete nor any MERGE failed.
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the body ends the method with ExceptionError after it is
                // logged. Statements that already ran are not undone here.
                ret = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable",
                    ex
                    );
            }

            Tools.DebugLog(
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                $"DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoTable End. ret[{ret}]",
                System.Reflection.MethodBase.GetCurrentMethod().Name
            );

            return ret;
        }

        /// <summary>
        /// 環境情報リスト項目表示情報異常レコード書込み。
        /// </summary>
        /// <returns>戻り値。</returns>
        private DBMgrRetCode WriteDBEnvironmentInfoListColumnErrorInfoRecord(
            EnvironmentListColumnErrorInfo EnvironmentListColumnErrorInfo,
            int columnOrder
            )
        {
            // Writes one entry with a position given by the caller, using the same MERGE as the
            // table writer but without clearing the table first. An existing row with the same ID
            // is updated in place, and the other rows are left alone.
            var ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(
                "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoRecord",
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                " Start."
                );

            try
            {
                DBAccessRetCode sqlRetVal = DBAccessRetCode.Unknown;
                int numberOfAffectedRecord = 0;

                
                // The entry is not checked for null. A null entry makes the property reads below
                // throw, and the catch turns that into ExceptionError.
                System.Text.StringBuilder sb_SqlCmd = new System.Text.StringBuilder("");

                System.Text.StringBuilder sb_MergeInto = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_Using1 = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_On = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_MergeUpdate = new System.Text.StringBuilder("");
                System.Text.StringBuilder sb_MergeInsert = new System.Text.StringBuilder("");

                numberOfAffectedRecord = 0;

                sb_SqlCmd.Clear();
                sb_MergeInto.Clear();
                    sb_Using1.Clear();
                    sb_On.Clear();
                    sb_MergeUpdate.Clear();

                    sb_MergeInsert.Clear();

                    sb_MergeInto.AppendFormat(
                        "{0} AS A",
                        DBTableEnvironmentListColumnErrorInfo[0]
                        );

                    sb_Using1.AppendFormat(
                        "(SELECT "
                        );

                    // columnOrder is written as given, with no range check. Two rows stored with
                    // the same position have no fixed order between them when read back.
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        (int)EnvironmentListColumnErrorInfo.ID,
                        DBTableEnvironmentListColumnErrorInfo[1]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        Convert.ToInt32(EnvironmentListColumnErrorInfo.IsShow),
                        DBTableEnvironmentListColumnErrorInfo[3]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        EnvironmentListColumnErrorInfo.ColumnWidth,
                        DBTableEnvironmentListColumnErrorInfo[5]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        EnvironmentListColumnErrorInfo.SortPriority,
                        DBTableEnvironmentListColumnErrorInfo[7]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}, ",
                        (int)EnvironmentListColumnErrorInfo.SortOrder,
                        DBTableEnvironmentListColumnErrorInfo[9]
                        );
                    sb_Using1.AppendFormat(
                        "{0} AS {1}",
                        columnOrder,
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    sb_Using1.AppendFormat(
                        ") AS B"
                        );

                    sb_On.AppendFormat(
                        "(A.{0} = B.{0})",
                        DBTableEnvironmentListColumnErrorInfo[1]
                        );

                    sb_MergeUpdate.AppendFormat(
                        "UPDATE SET "
                        );

                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[3]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[5]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[7]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}, ",
                        DBTableEnvironmentListColumnErrorInfo[9]
                        );
                    sb_MergeUpdate.AppendFormat(
                        "{0} = B.{0}",
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    sb_MergeInsert.AppendFormat(
                        "INSERT ({0},{1},{2},{3},{4},{5}) ",
                        DBTableEnvironmentListColumnErrorInfo[1],
                        DBTableEnvironmentListColumnErrorInfo[3],
                        DBTableEnvironmentListColumnErrorInfo[5],
                        DBTableEnvironmentListColumnErrorInfo[7],
                        DBTableEnvironmentListColumnErrorInfo[9],
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );
                    sb_MergeInsert.AppendFormat(
                        "VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) ",
                        DBTableEnvironmentListColumnErrorInfo[1],
                        DBTableEnvironmentListColumnErrorInfo[3],
                        DBTableEnvironmentListColumnErrorInfo[5],
                        DBTableEnvironmentListColumnErrorInfo[7],
                        DBTableEnvironmentListColumnErrorInfo[9],
                        DBTableEnvironmentListColumnErrorInfo[11]
                        );

                    sb_SqlCmd.AppendFormat(
                        "MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                        sb_MergeInto,
                        sb_Using1,
                        sb_On,
                        sb_MergeUpdate,
                        sb_MergeInsert
                        );
                Tools.DebugLog(
                    "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoRecord",
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    " SqlCmd[{0}]",
                    sb_SqlCmd
                    );

                sqlRetVal = RunSqlCommandNonQuery(sb_SqlCmd.ToString(), ref numberOfAffectedRecord);

                // There is only one statement here, so the result reflects that single MERGE: Fail
                // if it did not succeed, otherwise Success.
                if (sqlRetVal != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(
                        "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoRecord",
                        LOG_TYPE.LOG_TYPE_DB,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " SqlCmd ret[{0}]",
                        sqlRetVal
                        );
                    ret = DBMgrRetCode.Fail;
                }
                

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }

            }
            catch (Exception ex)
            {
                // Exceptions, including those from a null entry, are logged and reported as
                // ExceptionError instead of being thrown to the caller.
                ret = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoRecord",
                    ex
                    );
            }

            Tools.DebugLog(
                "DataBaseMgr.WriteDBEnvironmentInfoListColumnErrorInfoRecord",
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                " End. ret[{0}]",
                ret
            );

            return ret;
        }

        /// <summary>
        /// 環境情報リスト項目表示情報異常テーブル読み込み。
        /// </summary>
        /// <returns>戻り値。</returns>
        private DBMgrRetCode ReadDBEnvironmentInfoListColumnErrorInfoTable(
            EnvironmentInfo environmentInfo
            )
        {
            var ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                $"DataBaseMgr.ReadDBEnvironmentInfoListColumnErrorInfoTable Start.",
                System.Reflection.MethodBase.GetCurrentMethod().Name
                );

            try
            {
                // The list is emptied before the query runs. After a failure the caller sees only
                // the entries added before reading stopped.
                StringBuilder sb_SqlCmd = new System.Text.StringBuilder("");

                DBAccessRetCode sqlRetVal = DBAccessRetCode.Unknown;

                environmentInfo.ListColumnErrorInfo.Clear();

                sb_SqlCmd.Clear();
                // Ordering by the position column returns rows in the order the table writer
                // stored them.
                sb_SqlCmd.AppendFormat(
                    "SELECT * FROM {0} ORDER BY {1};",
                    DBTableEnvironmentListColumnErrorInfo[0],
                    DBTableEnvironmentListColumnErrorInfo[11]
                );

                
                Tools.DebugLog(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    $"DataBaseMgr.ReadDBEnvironmentInfoListColumnErrorInfoTable SqlCmd[{sb_SqlCmd}]",
                    System.Reflection.MethodBase.GetCurrentMethod().Name
                );

                // The runner gets the environment object and the callback below. The callback
                // takes a reader and that object, and builds one entry from the reader's current
                // row.
                sqlRetVal = RunSqlCommandReaderRecordDatas(
                    sb_SqlCmd.ToString(),
                    environmentInfo,
                    RunSqlCommandReaderEnvironmentListColumnErrorInfoDatasResult
                );

                if (sqlRetVal != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(
                        LOG_TYPE.LOG_TYPE_DB,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        $"DataBaseMgr.ReadDBEnvironmentInfoListColumnErrorInfoTable SqlCmd ret[{sqlRetVal}]",
                        System.Reflection.MethodBase.GetCurrentMethod().Name
                    );
                }

                // An empty list after reading gives ReadEnvInfoInsufficient, for example when the
                // table has no rows; one or more entries give Success.
                if (environmentInfo.ListColumnErrorInfo.Count <= 0)
                {
                    ret = DBMgrRetCode.ReadEnvInfoInsufficient;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // There is no parameter check here, so a null environment or a null list throws.
                // The catch turns that into ExceptionError.
                ret = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.ReadDBEnvironmentInfoListColumnErrorInfoTable",
                    ex
                    );
            }

            Tools.DebugLog(
                LOG_TYPE.LOG_TYPE_DB,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                $"DataBaseMgr.ReadDBEnvironmentInfoListColumnErrorInfoTable End. ret[{ret}]",
                System.Reflection.MethodBase.GetCurrentMethod().Name
            );

            return ret;
        }



        /// <summary>
        /// 環境情報リスト項目表示情報異常テーブル読み出し結果取得処理。
        /// </summary>
        /// <param name="sdr">リーダー。</param>
        /// <param name="obj">読み出した情報を書き込むオブジェクト。</param>
        /// <returns>処理結果。</returns>
        protected bool RunSqlCommandReaderEnvironmentListColumnErrorInfoDatasResult(System.Data.SqlClient.SqlDataReader sdr, object obj)
        {
            // Stays false unless every field is read and accepted. Each early return leaves the
            // row out of the environment.
            bool ret = false;

            try
            {
                // Columns are unboxed with (int) casts, so each must hold a 32-bit integer. A
                // database NULL or another numeric type throws InvalidCastException, which the
                // catch turns into false.
                bool tmpbool = false;
                int tmpint = 0;
                // obj must be an EnvironmentInfo; any other type makes this cast throw and the
                // callback returns false.
                EnvironmentInfo environmentInfo = (EnvironmentInfo)obj;

                EnvironmentListColumnErrorInfo listColumnErrorInfo = new EnvironmentListColumnErrorInfo();
                if (listColumnErrorInfo == null)
                {
                    return false;
                }

                //ここから書込み

                //ID
                tmpint = (int)sdr[DBTableEnvironmentListColumnErrorInfo[1]];
                // An ID that EnvironmentInfo.IsListColumnIDInRange rejects for the error list view
                // ends the callback before any field is set.
                if(EnvironmentInfo.IsListColumnIDInRange(MainUIDispModeFlag.ErrorListView,tmpint) == false)
                {
                    return false;
                }
                listColumnErrorInfo.ID = (ListColumnItemErrorID)tmpint;

                //IsShow
                tmpint = (int)sdr[DBTableEnvironmentListColumnErrorInfo[3]];
                // Any nonzero stored value means shown, so 2 reads as true and only 0 reads as
                // false. The writers store only 1 or 0.
                tmpbool = (tmpint == 0) ? false : true;
                listColumnErrorInfo.IsShow = tmpbool;

                //ColumnWidth
                listColumnErrorInfo.ColumnWidth = (int)sdr[DBTableEnvironmentListColumnErrorInfo[5]];

                //SortPriority
                listColumnErrorInfo.SortPriority = (int)sdr[DBTableEnvironmentListColumnErrorInfo[7]];

                //SortOrder
                tmpint = (int)sdr[DBTableEnvironmentListColumnErrorInfo[9]];
                // A stored sort order that is not a defined SortOrder value rejects the row. Width
                // and priority above are taken as stored, without checks.
                if(Enum.IsDefined(typeof(SortOrder),tmpint) == false)
                {
                    return false;
                }
                listColumnErrorInfo.SortOrder = (SortOrder)tmpint;

                //ここまで書込み

                //環境情報リスト項目表示情報に書込み
                if(environmentInfo.UpdateListColumnErrorInfo(listColumnErrorInfo) == false)
                {
                    // A false result from UpdateListColumnErrorInfo rejects the row. The position
                    // column is never copied into the entry; only the query's ORDER BY carries it.
                    return false;
                }

                // Reached only after the entry was handed to the environment information without a
                // false result.
                ret = true;
            }
            catch (Exception ex)
            {
                //例外発生時

                ret = false;
                // Exceptions, for example from the casts above, are logged, and the callback
                // reports false instead of throwing.
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_DB,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    "DataBaseMgr.RunSqlCommandReaderEnvironmentListColumnErrorInfoDatasResult",
                    ex
                    );
            }

            return ret;
        }
        
    }
}
