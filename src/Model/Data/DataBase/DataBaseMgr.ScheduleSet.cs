/*
 * Stores schedule records in the database, either at once or through the ScheduleSetDatas queue
 * that a background task drains. SetDBScheduleItem picks the path: queued mode stores a
 * DataBaseMgrItem holding a copy of the ScheduleInfo under its unique ID. Direct mode stops the
 * background task, drains that queue through WriteQueueScheduleDatas, then calls
 * WriteDBScheduleItem for the new record. WriteDBScheduleItem deletes or rewrites one schedule and
 * calls itself for each exception schedule. PreWriteDBScheduleItem inserts a placeholder row to
 * obtain a new identity, and OptimizationDBScheduleInfo deletes unused, unmatched and old rows.
 * Each database method pairs OpenDB(true) with CloseDB in a finally block, and these pairs nest
 * when one method calls another.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// データベースアクセスオブジェクトクラス
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// スケジュール情報キューデータ取込み
        /// </summary>
        /// <returns></returns>
        private DBMgrRetCode WriteQueueScheduleDatas()
        {
            // The result stays Unknown unless an item write fails, so after the loop Unknown means
            // every drained item was written, and it is then turned into Success.
            DBMgrRetCode lRet = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} Start.",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                //
                // バックグラウンド処理は動いていないか？
                //
                if ((backGroundTaskStauts != BackGroundTaskStatus.Stopped) &&
                    (backGroundTaskStauts != BackGroundTaskStatus.Terminating))
                {
                    // The queue is drained only when the background task is Stopped or
                    // Terminating. Any other status returns Fail without reading the queue, so the
                    // background task and this method never take items at the same time.
                    lRet = DBMgrRetCode.Fail;
                    return lRet;
                }

                Boolean getData = false;
                Int32   key = -1;
                Object  dbData;
                DataBaseMgrItem tableItem;

                // The connection opened here stays open across the loop, while each
                // WriteDBScheduleItem call inside the loop also opens and closes its own pair.
                lRet = OpenDB(true);
                if (lRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} Open Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 lRet),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }

                //
                // キューから溜め込んだ実行ログ取得
                //
                getData = ScheduleSetDatas.GetData(out key, out dbData);
                // GetData hands back one queued entry per call and returns false once the queue is
                // empty, so the loop ends with ScheduleSetDatas drained; an empty queue skips the
                // loop entirely.
                while (getData)
                {
                    // Entries are put in by SetDBScheduleItem, which always stores a
                    // DataBaseMgrItem whose data is a ScheduleInfo, so both casts hold for
                    // anything queued there.
                    tableItem = (DataBaseMgrItem)dbData;

                    DBMgrMethodParam methodParam;
                    // Register entries are written with AllSchedule and every other entry, in
                    // practice Remove, with ScheduleRemove, so the queued intent chooses the
                    // branch WriteDBScheduleItem takes.
                    if (tableItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                    {
                        methodParam = DBMgrMethodParam.AllSchedule;
                    }
                    else
                    {
                        methodParam = DBMgrMethodParam.ScheduleRemove;
                    }
                    // revolveFlg is false, so for a non-removal write WriteDBScheduleItem first
                    // clears the stored rows for this unique ID and then writes the body again.
                    DBMgrRetCode retWriteItem = WriteDBScheduleItem(methodParam, (ScheduleInfo)tableItem.data, false);
                    if (retWriteItem != DBMgrRetCode.Success)
                    {
                        // A failed item marks the whole drain as Fail but the loop keeps going,
                        // and the failed entry is not put back. For example, with three queued
                        // items where the second fails, all three are attempted, two are written,
                        // and the result is Fail.
                        lRet = DBMgrRetCode.Fail;
                    }
                    getData = ScheduleSetDatas.GetData(out key, out dbData);
                } // while (getData)

                // Still Unknown here means no item failed, including the case where the queue was
                // empty, so the drain reports Success.
                if (lRet == DBMgrRetCode.Unknown)
                {
                    lRet = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the drain at once; entries not yet taken from the queue stay
                // there for a later drain.
                lRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                         "DataBaseMgr." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // CloseDB runs on every exit from the try, including the early returns, and its
                // failure is only logged without changing lRet.
                DBMgrRetCode ret = CloseDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} CloseMonitorDB Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 ret),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} End. ret[{1}]",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name,
                                         lRet),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            return lRet;
        }

        /// <summary>
        /// スケジュール情報の不要なデータを削除して最適化
        /// </summary>
        /// <returns></returns>
        private Boolean OptimizationDBScheduleInfo()
        {
            // ret starts false so an exception before the try body sets it still reports failure.
            Boolean ret = false;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} Start.",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                DBMgrRetCode lRet = DBMgrRetCode.Unknown;

                List<Int32> uniqueIndexs = new List<Int32>();
                // From here each of the three cleanup steps runs even when an earlier one fails; a
                // failure only clears ret, so the result is true only if all steps succeed.
                ret = true;

                // When the database cannot be opened, no cleanup step runs and the method returns
                // false.
                lRet = OpenDB(true);
                if (lRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} Open Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 lRet),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // The same list is reused for both ID lookups, so it is cleared before each fill
                // to keep the first pass's indexes out of the second pass.
                uniqueIndexs.Clear();
                // A return of -1 from the lookup skips this step without clearing ret; any other
                // return means the list holds the indexes of unused schedule rows.
                if (GetDBUnusedScheduleItemIndexs(uniqueIndexs) != -1)
                {
                    foreach (var index in uniqueIndexs)
                    {
                        // In this pass the row is picked by the third argument, with -1 in the
                        // fifth; the second pass swaps these positions to delete by ID instead.
                        if (DeleteDBScheduleItem(DBMgrMethodParam.ScheduleRemove, false, index, 0, -1) != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                           string.Format("DataBaseMgr.{0} DeleteDBScheduleItem(1) Error.",
                                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                                           System.Reflection.MethodBase.GetCurrentMethod().Name);
                            ret = false;
                        }
                    }
                }
                uniqueIndexs.Clear();
                // This lookup collects ScheduleInfo IDs that have no matching monitor item, and -1
                // again skips the step.
                if (GetNoMatchMonitorItemIDs(DBTableIndex.ScheduleInfo, uniqueIndexs) != -1)
                {
                    foreach (var index in uniqueIndexs)
                    {
                        // Each unmatched ID is passed in the fifth argument with -1 as the index,
                        // so deletion goes by ID here rather than by row index.
                        if (DeleteDBScheduleItem(DBMgrMethodParam.ScheduleRemove, false, -1, 0, index) != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                           string.Format("DataBaseMgr.{0} DeleteDBScheduleItem(2) Error.",
                                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                                           System.Reflection.MethodBase.GetCurrentMethod().Name);
                            ret = false;
                        }
                    }
                }
                // The last step deletes schedule rows older than the DeleteOldScheduleDays
                // setting, and it runs whatever the two ID passes returned.
                if (DeleteDBOldScheduleItem(DBMgrMethodParam.ScheduleRemove, DeleteOldScheduleDays) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} DeleteDBScheduleItem(2) Error.",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                // An exception in any step ends the remaining steps and reports false.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                         "DataBaseMgr." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // The connection is closed on every path, including the early return after a
                // failed open; a close failure is only logged and does not change ret.
                DBMgrRetCode ret_close = CloseDB();
                if (ret_close != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} CloseMonitorDB Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 ret_close),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} End. ret[{1}]",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name,
                                         ret),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }


        /// <summary>
        /// スケジュールアイテム情報の書き込み前の準備
        /// 現在有効な次のユニークIDを返却する
        /// </summary>
        /// <returns></returns>
        public Int32 PreWriteDBScheduleItem()
        {
            // ret only carries the OpenDB result; the value returned to the caller is retUniqueId.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           "DataBaseMgr.PreWriteDBScheduleItem Start.", "PreWriteDBScheduleItem");
            // -1 is the failure value on every path: open error, failed SQL command, or exception.
            Int32 retUniqueId = -1;

            try
            {
                // The insert below needs an open connection, and CloseDB in the finally block
                // releases it even if the open fails.
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} Open Error. [{1}]",
                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                              ret),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return -1;
                }


                StringBuilder name = new StringBuilder("");
                StringBuilder value = new StringBuilder("");
                StringBuilder sqlCommand = new StringBuilder("");

                DBAccessRetCode retDB = DBAccessRetCode.Unknown;

                // RunSqlCommandExecuteScalar writes the scalar result of the batch into this
                // variable by reference.
                Int32 parameter = 0;


                // DBTableScheduleInfo holds the table name at index 0 and column names after it;
                // only two columns are filled here, and the rest take their table defaults.
                name.Clear();
                name.AppendFormat("{0}, {1}",
                                  DBTableScheduleInfo[5],
                                  DBTableScheduleInfo[25]
                                  );

                value.Clear();
                // The values are placeholders, -1 for the first column and a quoted string passed
                // through ConvertDBApostrophe for the second, so the row exists only to reserve an
                // identity until the real schedule is written.
                value.AppendFormat("{0}, {1}",
                                   -1,
                                   "'" + ConvertDBApostrophe("") + "'"
                    );

                sqlCommand.Clear();
                // The INSERT and SELECT SCOPE_IDENTITY() are sent as one batch, so the scalar
                // returned is the identity SQL Server generated for this insert in the same scope.
                // The command takes the form INSERT INTO "table" (colA, colB) VALUES(-1,
                // '');SELECT SCOPE_IDENTITY(); and if the identity column's next value is 42, the
                // method returns 42.
                sqlCommand.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};",
                                        DBTableScheduleInfo[0],
                                        name,
                                        value,
                                        "SELECT SCOPE_IDENTITY()"
                    );

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                               string.Format("DataBaseMgr.{0} SqlCmd[{1}]",
                                             System.Reflection.MethodBase.GetCurrentMethod().Name,
                                             sqlCommand),
                               System.Reflection.MethodBase.GetCurrentMethod().Name);

                retDB = RunSqlCommandExecuteScalar(sqlCommand.ToString(), ref parameter);
                if (retDB != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                                   string.Format("DataBaseMgr.{0} SqlCmd ret[{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 retDB),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // A failed command is logged only at trace level, and the caller sees just -1.
                    retUniqueId = -1;
                }
                else
                {
                    // On success the new identity becomes the unique ID the caller is expected to
                    // use for the schedule it writes next.
                    retUniqueId = parameter;
                }
            }
            catch (Exception ex)
            {
                retUniqueId = -1;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                         "DataBaseMgr." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Closing here also follows the early return after a failed open; a close error is
                // logged but does not change the returned ID.
                DBMgrRetCode ret_close = CloseDB();
                if (ret_close != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} CloseMonitorDB Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 ret_close),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} End. ret[{1}]",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name,
                                         retUniqueId),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            return retUniqueId;
        }


        /// <summary>
        /// スケジュールアイテム情報の書きを行う
        /// 直接ＤＢ書きにするかキューでやり取りするか選択が可能
        /// </summary>
        /// <param name="methodParam"></param>
        /// <param name="scheduleInfo"></param>
        /// <param name="directDBWrite"></param>
        /// <returns></returns>
        public DBMgrRetCode SetDBScheduleItem(DBMgrMethodParam methodParam, ScheduleInfo scheduleInfo, Boolean directDBWrite = false)
        {
            // ret stays Unknown on the early-return paths, and every one of them returns Fail
            // directly instead.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           "DataBaseMgr.SetDBScheduleItem Start.", "SetDBScheduleItem");

            try
            {
                // Direct mode runs three steps in order: stop the background task, drain
                // everything already queued, then write this record. Draining first means older
                // queued changes are applied before this write and cannot be written over it
                // afterward.
                DBMgrRetCode auto_ret = DBMgrRetCode.Unknown;
                //
                // 直接書き込みとは
                //
                if (directDBWrite == true)
                {
                    //
                    // バックグラウンド処理を止める
                    //
                    if (DemandDBBackGroundProcessStop(false) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} DemandDBBackGroundProcessStop Error.",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                        // If the background task cannot be stopped, nothing is written. The
                        // finally block still asks the background task to start.
                        return DBMgrRetCode.Fail;
                    }

                    // A failed drain stops the direct write before this record is touched; the
                    // failed queue entries are not put back.
                    auto_ret = WriteQueueScheduleDatas();
                    if (auto_ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} ret[{1}]",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                     auto_ret),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                        ret = DBMgrRetCode.Fail;
                        return DBMgrRetCode.Fail;
                    }

                    // The default revolveFlg of false makes this a top-level write, so the stored
                    // rows for this unique ID are cleared before the new data is written.
                    auto_ret = WriteDBScheduleItem(methodParam, scheduleInfo);
                    if (auto_ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} WriteDBScheduleItem ret[{1}]",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                     auto_ret),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return DBMgrRetCode.Fail;
                    }
                }
                //
                //  バックグラウンド処理から書き込ませる
                //
                else
                {
                    //
                    // DBMgrItemに変換してキューに溜め込む
                    //
                    if (scheduleInfo == null)
                    {
                        // This null check covers only the queued path; in direct mode
                        // WriteDBScheduleItem rejects a null record on its own.
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} scheduleInfo Error.",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return DBMgrRetCode.Fail;
                    }

                    //
                    // スケジュールアイテム情報登録登録分
                    //
                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleInfo) == true)
                    {
                        DataBaseMgrItem tableItem = new DataBaseMgrItem();
                        if (tableItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                           string.Format("DataBaseMgr.{0} dataBaseMgrItem(ScheduleInfo) Error.",
                                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                                           System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return DBMgrRetCode.Fail;
                        }

                        // The queue key is the schedule's UniqueID cast to Int32, and
                        // WriteQueueScheduleDatas later reads back the stored item, not the key.
                        tableItem.id = (Int32)scheduleInfo.UniqueID;
                        tableItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;
                        // A new ScheduleInfo filled through Copy is queued instead of the caller's
                        // object, so the background task writes the copy taken at this call.
                        ScheduleInfo mItem = new ScheduleInfo();
                        if (mItem != null)
                        {
                            mItem.Copy(ref scheduleInfo, true);
                            tableItem.data = mItem;

                            // This is the only step of the register branch that can fail; a failed
                            // SetData returns Fail, and any removal for the same call is then not
                            // queued.
                            if (ScheduleSetDatas.SetData((Int32)tableItem.id, tableItem, true) == false)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                            string.Format("DataBaseMgr.{0} ScheduleSetDatas.SetData ret[{1}]",
                                                          System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                          auto_ret),
                                            System.Reflection.MethodBase.GetCurrentMethod().Name);
                                return DBMgrRetCode.Fail;
                            }
                        }
                    }

                    //
                    // スケジュールアイテム情報削除分
                    //
                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleItemRemove) == true)
                    {
                        DataBaseMgrItem tableItem = new DataBaseMgrItem();
                        if (tableItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                           string.Format("DataBaseMgr.{0} dataBaseMgrItem(MonitorItemRemove) Error.",
                                                         System.Reflection.MethodBase.GetCurrentMethod().Name),
                                           System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return DBMgrRetCode.Fail;
                        }

                        // A methodParam with both flags queues two entries under the same
                        // UniqueID, register first and removal second; what the queue keeps for a
                        // repeated key depends on SetData.
                        tableItem.id = (Int32)scheduleInfo.UniqueID;
                        tableItem.itemProcess = DataBaseMgrItem.ItemProcess.Remove;
                        ScheduleInfo mItem = new ScheduleInfo();
                        if (mItem != null)
                        {
                            mItem.Copy(ref scheduleInfo, true);
                            tableItem.data = mItem;

                            if (ScheduleSetDatas.SetData((Int32)tableItem.id, tableItem, true) == false)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                            string.Format("DataBaseMgr.{0} ScheduleSetDatas.SetData(Remove) ret[{1}]",
                                                          System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                          auto_ret),
                                            System.Reflection.MethodBase.GetCurrentMethod().Name);
                                return DBMgrRetCode.Fail;
                            }
                        }
                    }
                }

                // Success is also reported when methodParam carries neither flag, even though
                // nothing is queued in that case.
                ret = DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                // An exception in either path is reported as ExceptionError after it is logged.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                         "DataBaseMgr." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // The background task is asked to start on every exit from the try, including
                // failed stops, early Fail returns and the queued path, where it was never
                // stopped.
                DemandDBBackGroundProcessStart(false);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} End. ret[{1}]",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name,
                                         ret),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;

        }

        /// <summary>
        /// スケジュールアイテム情報の書き込み
        /// </summary>
        /// <param name="methodParam"></param>
        /// <param name="scheduleInfo"></param>
        /// <returns></returns>
        public DBMgrRetCode WriteDBScheduleItem(DBMgrMethodParam methodParam, ScheduleInfo scheduleInfo, Boolean revolveFlg = false)
        {
            // ret holds the final status: Fail for a bad argument or write, DBOpenError, Success,
            // or the first failing exception-schedule result.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           "DataBaseMgr.WriteDBScheduleItem Start.", "WriteDBScheduleItem");

            DBMgrRetCode auto_ret = DBMgrRetCode.Unknown;

            try
            {
                //
                // 書き込みデータチェック
                //
                if (scheduleInfo == null)
                {
                    // A null record is rejected before the database is opened.
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} Param Error.",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return ret;
                }
                if (scheduleInfo.UniqueID == 0)
                {
                    // A UniqueID of 0 is rejected because every delete and write below selects
                    // rows by this ID; this check also runs for each exception schedule on
                    // recursion.
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} UniqueID Error.",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return ret;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} Open Error. [{1}]",
                                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                                              ret),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }


                //
                // 単体削除（APP用）
                //
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.ScheduleItemRemove) == true)
                {
                    // The removal branch deletes by UniqueID, passed as the fourth argument and
                    // again as Int32 in the fifth, and then returns. Neither the body nor the
                    // exception schedules are written.
                    auto_ret = DeleteDBScheduleItem(methodParam, false, -1, scheduleInfo.UniqueID, (Int32)scheduleInfo.UniqueID);
                    if (auto_ret == DBMgrRetCode.Success)
                    {
                        ret = DBMgrRetCode.Success;
                    }
                    else
                    {
                        ret = DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} DeleteDBScheduleItem Error. [{1}]",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                     auto_ret),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }

                    return ret;
                }


                //
                // データベースの書き込む情報クリア(ConfigTool用)
                //
                if (revolveFlg == false)
                {
                    // Only top-level calls clear the stored rows for this UniqueID before writing;
                    // recursive calls for exception schedules pass true and skip this step. A
                    // failed clear is only logged, and the write goes on.
                    auto_ret = DeleteDBScheduleItem(DBMgrMethodParam.ScheduleRemove, true, -1, scheduleInfo.UniqueID, -1);
                    if (auto_ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("DataBaseMgr.{0} DeleteDBScheduleItem(Revolve) Error. [{1}]",
                                                     System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                     auto_ret),
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }

                //
                // スケジュールアイテム（本体）登録
                //

                auto_ret = WriteItemDataScheduleItemScheduleInfoTable(methodParam, scheduleInfo);
                // If the body row cannot be written, the method returns Fail before any exception
                // schedule is written.
                if (auto_ret != DBMgrRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} WriteItemDataScheduleItemScheduleInfoTable Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 auto_ret),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return ret;
                }


                //
                // 複数対応
                //
                ret = DBMgrRetCode.Success;
                // Each exception schedule is written by a recursive call with the same methodParam
                // and revolveFlg true, and each call opens and closes its own connection. The
                // first failure ends the loop and becomes the result; an empty list leaves
                // Success. For example, with three exception schedules where the second fails,
                // only the first is written and the call returns that failure.
                foreach (var excSchedule in scheduleInfo.ExeptionSchedule)
                {
                    ret = WriteDBScheduleItem(methodParam, excSchedule, true);
                    if (ret != DBMgrRetCode.Success)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in this call or escaping a recursive call becomes ExceptionError,
                // and anything written before it stays in the database.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                         "DataBaseMgr." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // The close runs on every exit from the try, including the validation failures
                // that returned before OpenDB was called.
                DBMgrRetCode ret_close = CloseDB();
                if (ret_close != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("DataBaseMgr.{0} CloseMonitorDB Error. [{1}]",
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                 ret_close),
                                   System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                           string.Format("DataBaseMgr.{0} End. ret[{1}]",
                                         System.Reflection.MethodBase.GetCurrentMethod().Name,
                                         ret),
                           System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }
    }
}
