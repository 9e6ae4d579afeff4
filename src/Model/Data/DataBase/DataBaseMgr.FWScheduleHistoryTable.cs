/*
 * Writes and trims a firmware-update schedule history table, and reserves rows in an item firmware
 * table. Each method builds one SQL text command and runs it between OpenDB(true) and CloseDB,
 * then turns the outcome into a DBMgrRetCode or a row ID. Table and column names come from the
 * DBTableFWScheduleInfoHistory and DBTableItemFWInfo arrays, where element 0 is the table name. A
 * background step takes one queued DataBaseMgrItem from FWScheduleHistorySetDatas per call and
 * passes it, with a register or remove parameter, to WriteDBFWScheduleHistoryItem.
 * DeleteDBOldFWScheduleHistory removes the oldest history rows once the table reaches
 * FWUpdateScheduleHistoryItemMax rows, leaving one row fewer than that limit.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Timers;
using GaldaLix.Common;
using static GaldaLix.Common.Tools;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Data.DataBase;
using static GaldaLix.Model.Data.DataBase.DataBaseMgr;

namespace GaldaLix.Model.Data.DataBase
{
    /* データベースアクセス
     * データベースアクセス処理
     * */
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region == FWスケジュール処理 ==

        /// <summary>
        /// FWスケジュール処理項目ひとつを書込む.(FWスケジュール更新履歴) ※プリケートしない.
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode WriteItemDataFWScheduleItemScheduleHistoryTable(DataBaseMgr.DBMgrMethodParam methodParam, FWUpdateScheduleInfo fwScheduleInfo)
        {
            // Inserts one history row built from fwScheduleInfo and returns Success, Fail,
            // DBOpenError or ExceptionError. Unknown is only a starting value, because every path
            // that reaches the end assigns one of the others first.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleHistoryTable Start.", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
            // The three input checks run before OpenDB. Each return inside this try still passes
            // through the finally block, so CloseDB runs on every exit, including exits where this
            // method never called OpenDB.
            try
            {
                // Check.
                if (((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.FWScheduleInfoHistory) == false)
                {
                    // The parameter is converted to the DBMgrTableAccess flag set and must contain
                    // the FWScheduleInfoHistory bit. Without it no row is written and the caller
                    // gets Fail.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleHistoryTable methodParam Chk. [{methodParam}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }
                // Check.
                if (fwScheduleInfo == null)
                {
                    // A null schedule is rejected before any of its fields are read, so the value
                    // list below never touches a null object.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleHistoryTable scheduleInfo Error.", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }
                // Check.
                if (fwScheduleInfo.FWUpdateScheduleID == 0)
                {
                    // A schedule ID of 0 is refused as unset. Any other value passes, negative
                    // ones included.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleHistoryTable UniqueID Error.", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }

                // open mdfファイル.
                ret = OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleHistoryTable Open Error. [{ret}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                    // The code returned by OpenDB is logged, but the caller receives DBOpenError
                    // in its place.
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                }

                // The three builders are combined into INSERT INTO table (columns) VALUES(values).
                // The column list and the value list must stay in the same order and have the same
                // count, eleven each.
                StringBuilder strCmd = new StringBuilder("");
                StringBuilder strColumns = new StringBuilder("");
                StringBuilder strValues = new StringBuilder("");
                // カラム名指定
                strColumns.Clear();
                // Only the odd indices 3 through 23 of DBTableFWScheduleInfoHistory are used as
                // column names here. Index 0 is the table name, and index 1, the key column the
                // delete methods compare against, is not written by this insert.
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[3]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[5]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[7]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[9]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[11]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[13]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[15]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[17]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[19]);
                strColumns.AppendFormat("{0},", DBTableFWScheduleInfoHistory[21]);
                // The last column has no trailing comma, so the list closes directly inside the
                // parentheses.
                strColumns.AppendFormat("{0}", DBTableFWScheduleInfoHistory[23]);

                strValues.Clear();
                // Each value sits at the same position as its column: the schedule ID goes with
                // index 3, UniqueID with index 5, StartDate with index 7, and so on up to
                // NewSubVersion with index 23.
                strValues.AppendFormat("{0},", fwScheduleInfo.FWUpdateScheduleID);
                strValues.AppendFormat("{0},", fwScheduleInfo.UniqueID);
                // Dates are turned into ISO 8601 text by ConvertDateTimeDataIso8601StringDateTime
                // and wrapped in single quotes as SQL string literals.
                strValues.AppendFormat("'{0}',", ConvertDateTimeDataIso8601StringDateTime(fwScheduleInfo.StartDate));
                strValues.AppendFormat("'{0}',", ConvertDateTimeDataIso8601StringDateTime(fwScheduleInfo.EndDate));
                // The TimeSpan custom specifier hh writes only the hours component, so whole days
                // are dropped. For example, 1 day 2 hours 3 minutes is stored as '02:03:00'.
                strValues.AppendFormat("'{0}'," , fwScheduleInfo.ProcessingTime.ToString(@"hh\:mm\:ss"));
                // Kind and Status are stored as their integer enum values. Renumbering either enum
                // therefore changes how rows that are already stored read back.
                strValues.AppendFormat("{0},", (int)fwScheduleInfo.Kind);
                strValues.AppendFormat("{0},", (int)fwScheduleInfo.Status);
                // Version values become string literals with every single quote doubled. A version
                // text of 1.0'b is written as '1.0''b', so the literal does not end early.
                strValues.AppendFormat("'{0}',", $"{fwScheduleInfo.MainVersion}".Replace("'", "''"));
                strValues.AppendFormat("'{0}',", $"{fwScheduleInfo.SubVersion}".Replace("'", "''"));
                strValues.AppendFormat("'{0}',", $"{fwScheduleInfo.NewMainVersion}".Replace("'", "''"));
                strValues.AppendFormat("'{0}'", $"{fwScheduleInfo.NewSubVersion}".Replace("'", "''"));

                // コマンド文字列\.
                strCmd.Clear();
                strCmd.AppendFormat("INSERT INTO {0} ({1}) VALUES({2});", DBTableFWScheduleInfoHistory[0], strColumns, strValues);

                // SQLコマンド実行結果格納用
                int iRet = 0;
                // メソッド戻り値
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRet = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable SqlCmd[{strCmd}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));

                // Only the DBAccessRetCode decides success. iRet is filled by the call but never
                // inspected.
                dbAccessRet = RunSqlCommandNonQuery(strCmd.ToString(), ref iRet);
                if (dbAccessRet != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable SqlCmd ret[{dbAccessRet}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }

                ret = AbstractDataBaseAccess.DBMgrRetCode.Success;

            }
            catch (Exception e)
            {
                // Any exception raised while building or running the command becomes
                // ExceptionError, and the finally block still closes the database afterwards.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable", e);

            }
            finally
            {
                // クローズ.
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // A close failure is only logged and does not change ret, so the caller can
                // receive Success even when CloseDB reported an error.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable CloseMonitorDB Error. [{closeRet}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteItemDataFWScheduleItemScheduleInfoTable End. ret[{ret}]", nameof(WriteItemDataFWScheduleItemScheduleHistoryTable));
            return ret;

        }

        /// <summary>
        /// FWスケジュール処理項目ひとつ削除　※プリケートしない.
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBFWScheduleHistoryItem(DataBaseMgr.DBMgrMethodParam methodParam, long itemIndex, int itemID = -1)
        {
            // Deletes one history row. The row is chosen by the index-1 key column using itemIndex
            // or, when itemIndex is -1, by the index-5 column (which the insert fills with
            // UniqueID) using itemID.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem Start. itemIndex[{itemIndex}], itemID[{itemID}]", nameof(DeleteDBFWScheduleHistoryItem));
            try
            {
                // Check.
                if (((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.FWScheduleInfoHistoryRemove) == false)
                {
                    // Unlike the insert method, a missing FWScheduleInfoHistoryRemove flag counts
                    // as nothing to do and is reported as Success, not Fail.
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem methodParam Chk. [{methodParam}]", nameof(DeleteDBFWScheduleHistoryItem));
                    return ret;
                }
                // Check.
                if (itemIndex < 0 && itemID < 0)
                {
                    // At least one selector must be non-negative. With both negative, for example
                    // the defaults itemIndex -1 and itemID -1, the call fails before the database
                    // is opened.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem Param Error.", nameof(DeleteDBFWScheduleHistoryItem));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return ret;
                }

                // open mdfファイル.
                ret = OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem Open Error. [{ret}]", nameof(DeleteDBFWScheduleHistoryItem));
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                }

                // Only strCmd is needed here; the statement is a single DELETE with one equality
                // condition.
                StringBuilder strCmd = new StringBuilder("");
                // メソッド戻り値
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRet = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                int iRet = 0;

                // Only the exact value -1 switches the lookup to itemID; any other itemIndex,
                // including other negative numbers, is used as the index. Example: itemIndex -1
                // with itemID 42 compares the index-5 column with 42, while itemIndex 7 ignores
                // itemID and compares the index-1 column with 7.
                string param_item = DBTableFWScheduleInfoHistory[1];
                long param_val = itemIndex;
                if (itemIndex == -1)
                {
                    param_item = DBTableFWScheduleInfoHistory[5];
                    param_val = itemID;
                }

                strCmd.Clear();
                // The value is written as a bare long with no quotes around it. iRet is not
                // inspected afterwards, so the result depends only on the access code.
                strCmd.AppendFormat("DELETE FROM {0} WHERE {1} = {2};", DBTableFWScheduleInfoHistory[0], param_item, param_val);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem SqlCmd[{strCmd}]", nameof(DeleteDBFWScheduleHistoryItem));

                dbAccessRet = RunSqlCommandNonQuery(strCmd.ToString(), ref iRet);
                if (dbAccessRet != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem SqlCmd ret[{dbAccessRet}]", nameof(DeleteDBFWScheduleHistoryItem));
                    // Fail here and Success in the other branch. In both cases the finally block
                    // closes the database before the result is returned.
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                else
                {
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem", e);

            }
            finally
            {
                // クローズ.
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // A close error is logged under the application log type and leaves ret unchanged.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem CloseMonitorDB Error. [{closeRet}]", nameof(DeleteDBFWScheduleHistoryItem));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem End. ret[{ret}]", nameof(DeleteDBFWScheduleHistoryItem));
            return ret;

        }
        /// <summary>
        /// FWスケジュール処理過去データ削除.
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBOldFWScheduleHistory()
        {
            // Keeps the history table under FWUpdateScheduleHistoryItemMax rows. It counts all
            // rows and, once the count reaches the limit, deletes the oldest ones in a single
            // statement. It takes no parameter and performs no flag check.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBOldFWScheduleHistory Start.", nameof(DeleteDBOldFWScheduleHistory));
            try
            {

                // open mdfファイル.
                ret = OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBOldFWScheduleHistory Open Error. [{ret}]", nameof(DeleteDBOldFWScheduleHistory));
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                }

                // One builder is reused: it first holds the COUNT query, then is cleared and
                // refilled with the DELETE.
                StringBuilder strCmd = new StringBuilder("");
                strCmd.Clear();
                strCmd.AppendFormat("SELECT COUNT(*) FROM {0};"
                                        , DBTableFWScheduleInfoHistory[0]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBOldFWScheduleHistory SqlCmd[{strCmd}]", nameof(DeleteDBOldFWScheduleHistory));
                // SQL文を実行し, 実行結果を取得する.
                int allCount = 0;
                // The row count is read as a scalar into allCount. A failure at this step is
                // reported as DBOpenError, the same code used when opening fails.
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRet = RunSqlCommandExecuteScalar(strCmd.ToString(), ref allCount);
                if (dbAccessRet != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBOldFWScheduleHistory RunSqlCommandExecuteScalar Error. [{dbAccessRet}]", nameof(DeleteDBOldFWScheduleHistory));
                    return AbstractDataBaseAccess.DBMgrRetCode.DBOpenError;
                }

                // Below the limit nothing is deleted. This early return still runs the finally
                // block, so the database is closed.
                if (allCount < FWUpdateScheduleHistoryItemMax)
                {
                    return AbstractDataBaseAccess.DBMgrRetCode.Success;
                }

                // メソッド戻り値
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRet2 = AbstractDataBaseAccess.DBAccessRetCode.Unknown;
                int iRet = 0;

                // 削除.
                strCmd.Clear();
                // The subquery picks the first allCount - FWUpdateScheduleHistoryItemMax + 1 key
                // values, ordered by the index-7 column (filled with StartDate by the insert)
                // ascending, with the index-1 key breaking ties; the outer DELETE then removes
                // those rows. Example: with a limit of 100 and 105 rows, TOP 6 rows are deleted
                // and 99 remain; with exactly 100 rows, TOP 1 is deleted, again leaving 99.
                strCmd.AppendFormat("DELETE FROM {0} WHERE {1} in ( SELECT top {2} {1} from {0} order by {3} ASC, {1} ASC);", DBTableFWScheduleInfoHistory[0]
                                                                                                                                    , DBTableFWScheduleInfoHistory[1]
                                                                                                                                    , allCount - FWUpdateScheduleHistoryItemMax + 1
                                                                                                                                    , DBTableFWScheduleInfoHistory[7]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem SqlCmd[{strCmd}]", nameof(DeleteDBOldFWScheduleHistory));

                // As in the single-row delete, only the access code decides between Fail and
                // Success; iRet is not checked.
                dbAccessRet2 = RunSqlCommandNonQuery(strCmd.ToString(), ref iRet);
                if (dbAccessRet2 != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem SqlCmd ret[{dbAccessRet2}]", nameof(DeleteDBOldFWScheduleHistory));
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                }
                else
                {
                    ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception from either the count or the delete becomes ExceptionError, and the
                // database is still closed in the finally block.
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem", e);

            }
            finally
            {
                // クローズ.
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem CloseMonitorDB Error. [{closeRet}]", nameof(DeleteDBOldFWScheduleHistory));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBFWScheduleHistoryItem End. ret[{ret}]", nameof(DeleteDBOldFWScheduleHistory));
            return ret;

        }

        /// <summary>
        /// FWスケジュール履歴 バックグラウンド処理.
        /// </summary>
        /// <returns></returns>
        private bool DBBackGroundProcessFWScheduleInfoHistory()
        {
            // Handles at most one queued history request per call. It returns true only when a
            // request was taken and written successfully, so true does not mean the queue is now
            // empty.
            try
            {
                DataBaseMgrItem FWScheduleHistorySetData = default;

                AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;

                // データ取り出し.
                if (FWScheduleHistorySetDatas.GetDataCount() <= 0)
                {
                    return false;
                }
                // Reaching this line means the count was positive. GetData hands back a request
                // number, which is not used here, and the queued item as an object.
                int outrequestNumber = -1; object dataRaw = null;
                bool bRetGetData = FWScheduleHistorySetDatas.GetData(out outrequestNumber, out dataRaw);

                if (bRetGetData == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DBBackGroundProcessFWScheduleInfoHistory FWScheduleHistorySetDatas Error. ret[{bRetGetData}]", nameof(DBBackGroundProcessFWScheduleInfoHistory));
                    return false;
                }
                // The object is cast to DataBaseMgrItem without a type test. A value of another
                // type throws, and the catch below turns that into false.
                FWScheduleHistorySetData = (DataBaseMgrItem)dataRaw;

                // Register maps to FWScheduleInfoHistory. Every other itemProcess value, not only
                // a removal, maps to FWScheduleInfoHistoryRemove, and both branches overwrite this
                // initial value.
                DBMgrMethodParam methodParam = DBMgrMethodParam.FWScheduleInfoHistory;
                if (FWScheduleHistorySetData.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    methodParam = DBMgrMethodParam.FWScheduleInfoHistory;
                }
                else
                {
                    methodParam = DBMgrMethodParam.FWScheduleInfoHistoryRemove;
                }
                // The item's data is cast to FWUpdateScheduleInfo and passed with the chosen
                // parameter to WriteDBFWScheduleHistoryItem. Any result other than Success is
                // logged and gives false.
                ret = WriteDBFWScheduleHistoryItem(methodParam, (FWUpdateScheduleInfo)FWScheduleHistorySetData.data);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DBBackGroundProcessFWScheduleInfoHistory WriteDBFWScheduleHistoryItem Error. ret[{ret}]", nameof(DBBackGroundProcessFWScheduleInfoHistory));
                    return false;
                }

            }
            catch
            {
                // Exceptions are swallowed without logging and show up only as false. That false
                // looks the same as an empty queue or a failed write.
                return false;
            }

            return true;
        }
        #endregion

        #region == 品目情報 ==

        /// <summary>
        /// データベース機種情報 - 書込み 事前書込.
        /// </summary>
        /// <returns></returns>
        public int PreWriteDBItemFWInfoItem()
        {
            // Reserves a new row in the item firmware table and returns the identity value
            // generated for it. It returns -1 on any failure, so callers must read -1 as meaning
            // no row was reserved.
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            int returnDBID = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.PreWriteDBItemFWInfoItem Start.", nameof(PreWriteDBItemFWInfoItem));
            try
            {
                // データベースファイルオープン.
                ret = OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.PreWriteDBItemFWInfoItem Open Error. [{ret}]", nameof(PreWriteDBItemFWInfoItem));
                    return -1;
                }

                StringBuilder strCmd = new StringBuilder("");
                StringBuilder strColumns = new StringBuilder("");
                StringBuilder strValues = new StringBuilder("");
                // メソッド戻り値
                AbstractDataBaseAccess.DBAccessRetCode dbAccessRet = AbstractDataBaseAccess.DBAccessRetCode.Unknown;

                int valueRet = 0;

                // コマンド文字列\.
                strCmd.Clear();
                // One batch inserts a row that sets only the index-3 column, to -1, and then runs
                // SELECT SCOPE_IDENTITY(), which returns the identity value produced by that
                // insert in the same scope. The scalar read hands that value back through
                // valueRet. The table name is wrapped in double quotes as a quoted identifier.
                strCmd.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};", DBTableItemFWInfo[0]
                                                                                        , DBTableItemFWInfo[3]
                                                                                        , -1
                                                                                        , @"SELECT SCOPE_IDENTITY()");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.PreWriteDBItemFWInfoItem SqlCmd[{strCmd}]", nameof(PreWriteDBItemFWInfoItem));

                dbAccessRet = RunSqlCommandExecuteScalar(strCmd.ToString(), ref valueRet);
                if (dbAccessRet != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.PreWriteDBItemFWInfoItem SqlCmd ret[{dbAccessRet}]", nameof(PreWriteDBItemFWInfoItem));
                    // A command failure leaves -1, and so do an exception and an open failure. A
                    // returned -1 on its own therefore does not tell which step failed.
                    returnDBID = -1;
                }
                else
                {
                    returnDBID = valueRet;
                }
            }
            catch (Exception e)
            {
                returnDBID = -1;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.PreWriteDBItemFWInfoItem", e);

            }
            finally
            {
                // クローズ.
                AbstractDataBaseAccess.DBMgrRetCode closeRet = CloseDB();
                // A close error is only logged; returnDBID keeps the value it already holds.
                if (closeRet != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.PreWriteDBItemFWInfoItem CloseMonitorDB Error. [{closeRet}]", nameof(PreWriteDBItemFWInfoItem));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.PreWriteDBItemFWInfoItem End. ret[{returnDBID}]", nameof(PreWriteDBItemFWInfoItem));
            return returnDBID;
        }

        #endregion
    }
}
