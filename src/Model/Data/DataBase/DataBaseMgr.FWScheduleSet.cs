/*
 * Maintains firmware-update schedule rows in the database: it prunes leftover rows, reserves a new
 * row and returns its identity, and applies register or remove changes either by queueing them or
 * by writing them straight away. SetDBFWScheduleItem is the entry point for changes. By default it
 * puts a copy of the schedule, keyed by its schedule id, into FWScheduleSetDatas. With
 * directDBWrite it stops background processing, flushes that queue through
 * WriteQueueFWScheduleDatas, then calls WriteDBFWScheduleItem. Each method that touches the
 * database opens it with OpenDB(true) and calls CloseDB in its finally block, so every exit closes
 * the connection, including early returns after a failed open.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <returns>false : Error</returns>
        private bool OptimizationDBFWScheduleInfo()
        {
            // Starts false, so an exception or a failed open returns false; it becomes true only
            // after both deletion passes finish without a failed delete.
            bool retBool = false;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo Start.");
            try
            {
                DBMgrRetCode retCode = DBMgrRetCode.Unknown;
                List<int> FWUpdateScheduleIDs = new List<int>();
                List<long> indexs = new List<long>();
                bool deleteError = false;
                // One connection is opened here and used by every delete in both passes below; the
                // early return still runs the finally block and its CloseDB.
                retCode = OpenDB(true);
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo Open Error. [{retCode}]");
                    return false;
                }

                indexs.Clear();
                // First pass: GetDBUnusedFWScheduleItemIndexs fills indexs, and each index is
                // deleted through the third argument. A return of -1 skips the pass without
                // setting deleteError, so a failed lookup alone does not make the method return
                // false.
                if (GetDBUnusedFWScheduleItemIndexs(indexs) != -1)
                {
                    foreach (long index in indexs)
                    {
                        // A failed delete is logged and flagged, but the loop goes on, so the
                        // remaining rows are still tried.
                        if (DeleteDBFWScheduleItem(DBMgrMethodParam.FWScheduleRemove, false, index) != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo DeleteDBFWScheduleItem(1) Error.");
                            deleteError = true;
                        }
                    }
                }

                FWUpdateScheduleIDs.Clear();
                // Second pass: each id from GetNoMatchMonitorItemIDs for the FWScheduleInfo table
                // is deleted through the fifth argument, with -1 and 0 in the index and unique-id
                // slots. For example, with ids {5, 9} where deleting 9 fails, row 5 is gone but
                // the method returns false.
                if (GetNoMatchMonitorItemIDs(DBTableIndex.FWScheduleInfo, FWUpdateScheduleIDs) != -1)
                {
                    foreach (int id in FWUpdateScheduleIDs)
                    {
                        if (DeleteDBFWScheduleItem(DBMgrMethodParam.FWScheduleRemove, false, -1, 0, id) != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo DeleteDBFWScheduleItem(2) Error.");
                            deleteError = true;
                        }
                    }
                }

                // Any failed delete in either pass makes the whole optimisation report false, even
                // though the other deletes have already taken effect.
                retBool = !deleteError;
            }
            catch (Exception retEx )
            {
                retBool = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo", retEx);
            }
            finally
            {
                // Runs on every exit path; a close failure is only logged and does not change
                // retBool.
                DBMgrRetCode closeRetCode = CloseDB();
                if (closeRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo CloseMonitorDB Error. [{closeRetCode}]");
                }

            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.OptimizationDBFWScheduleInfo End. ret[{retBool}]");
            return retBool;
        }



        /// <returns>-1 : Error</returns>
        public int PreWriteDBFWScheduleItem()
        {
            // Returns the database identity of a newly inserted row, or -1 for an open failure, a
            // SQL failure or an exception; callers cannot tell these apart.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            int retIndex  = -1;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem Start.");
            try
            {
                retCode = OpenDB(true);
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem Open Error. [{retCode}]");
                    return -1;
                }

                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode sqlRetCode = DBAccessRetCode.Unknown;

                Int32 cnt = 0;

                sqlCmd.Clear();

                // Builds one batch of the form INSERT INTO "table" (column) VALUES(-1);SELECT
                // SCOPE_IDENTITY(); using entries 0 and 3 of DBTableFWScheduleInfo. The SELECT
                // returns the identity generated by this insert in the same scope, so if the new
                // row gets identity 42, cnt becomes 42.
                sqlCmd.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};", DBTableFWScheduleInfo[0], DBTableFWScheduleInfo[3]
                                                                                , -1
                                                                                , "SELECT SCOPE_IDENTITY()");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem SqlCmd[{sqlCmd}]");
                // RunSqlCommandExecuteScalar writes the scalar result into cnt through the ref
                // parameter; cnt is read only when the call reports Success.
                sqlRetCode = RunSqlCommandExecuteScalar(sqlCmd.ToString(), ref cnt);
                if (sqlRetCode != DBAccessRetCode.Success)
                {
                    // This failure is logged at trace level rather than error, and -1 is returned.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem SqlCmd ret[{sqlRetCode}]");
                    retIndex = -1;
                }
                else
                {
                    retIndex = cnt;
                }
            }
            catch (Exception retEx)
            {
                retIndex = -1;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem", retEx);
            }
            finally
            {
                DBMgrRetCode closeRetCode = CloseDB();
                if (closeRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem CloseMonitorDB Error. [{closeRetCode}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.PreWriteDBFWScheduleItem End. ret[{retIndex}]");
            return retIndex;
        }


        /// <summary>
        /// Applies a schedule change. directDBWrite writes it now; otherwise it is queued for later
        /// processing. Returns Fail for any failed step and ExceptionError if an exception is
        /// thrown.
        /// </summary>
        public DBMgrRetCode SetDBFWScheduleItem(DBMgrMethodParam methodParam, FWUpdateScheduleInfo fwScheduleInfo, bool directDBWrite = false)
        {
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem Start.");
            try
            {
                DBMgrRetCode ksRetCode = DBMgrRetCode.Unknown;
                if (directDBWrite == true)
                {
                    // Background processing must stop before the queue flush and the direct write;
                    // the finally block restarts it with DemandDBBackGroundProcessStart(false) on
                    // every exit, including this early return and the queued path.
                    if (DemandDBBackGroundProcessStop(true) != true)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem DemandDBBackGroundProcessStop Error.");
                        return DBMgrRetCode.Fail;
                    }

                    // Queued schedule data is written before the direct write, so this change
                    // lands after earlier pending ones. If the flush fails, the direct write is
                    // not attempted.
                    ksRetCode =  WriteQueueFWScheduleDatas();
                    if (ksRetCode != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem ret[{ksRetCode}]");
                        retCode = DBMgrRetCode.Fail;
                        return DBMgrRetCode.Fail;
                    }

                    // Passing true as revolveFlg makes WriteDBFWScheduleItem skip its delete of
                    // existing rows by UniqueID.
                    ksRetCode = WriteDBFWScheduleItem(methodParam, fwScheduleInfo, true);
                    if (ksRetCode != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem WriteDBScheduleItem ret[{ksRetCode}]");
                        return DBMgrRetCode.Fail;
                    }
                }
                else
                {
                    // This null check covers only the queued path; on the direct path,
                    // WriteDBFWScheduleItem does its own null check.
                    if (fwScheduleInfo == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem scheduleInfo Error.");
                        return DBMgrRetCode.Fail;
                    }

                    // methodParam is tested as DBMgrTableAccess flags. If both the FWScheduleInfo
                    // and FWScheduleItemRemove bits are set, both blocks run and SetData is called
                    // twice with the same key, first for Register and then for Remove.
                    if (((DBMgrTableAccess)methodParam & DBMgrTableAccess.FWScheduleInfo) == DBMgrTableAccess.FWScheduleInfo)
                    {
                        DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                        if (dataBaseMgrItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem dataBaseMgrItem(ScheduleInfo) Error.");
                            return DBMgrRetCode.Fail;
                        }

                        // The schedule id is cast to int and used as the queue key.
                        dataBaseMgrItem.id = (int)fwScheduleInfo.FWUpdateScheduleID;
                        dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;

                        FWUpdateScheduleInfo dataInfo = new FWUpdateScheduleInfo();
                        if (dataInfo != null)
                        {
                            // Queues a new FWUpdateScheduleInfo filled through Copy, not the
                            // caller's instance.
                            dataInfo.Copy(ref fwScheduleInfo);
                            dataBaseMgrItem.data = dataInfo;

                            if (FWScheduleSetDatas.SetData(dataBaseMgrItem.id, dataBaseMgrItem, true) != true)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem FWScheduleSetDatas.SetData ret[{ksRetCode}]");
                                return DBMgrRetCode.Fail;
                            }
                        }
                    }

                    if (((DBMgrTableAccess)methodParam & DBMgrTableAccess.FWScheduleItemRemove) == DBMgrTableAccess.FWScheduleItemRemove)
                    {
                        DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                        if (dataBaseMgrItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem dataBaseMgrItem(MonitorItemRemove) Error.");
                            return DBMgrRetCode.Fail;
                        }

                        // The Remove entry is keyed by the same schedule id as a Register entry
                        // would be.
                        dataBaseMgrItem.id = (int)fwScheduleInfo.FWUpdateScheduleID;
                        dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Remove;

                        FWUpdateScheduleInfo dataInfo = new FWUpdateScheduleInfo();
                        if (dataInfo != null)
                        {
                            dataInfo.Copy(ref fwScheduleInfo);
                            dataBaseMgrItem.data = dataInfo;
                            if (FWScheduleSetDatas.SetData(dataBaseMgrItem.id, dataBaseMgrItem, true) != true)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem ScheduleSetDatas.SetData(Remove) ret[{ksRetCode}]");
                                return DBMgrRetCode.Fail;
                            }
                        }
                    }
                }

                // Also reached when methodParam has neither bit set; then nothing is queued and
                // Success is still returned.
                retCode = DBMgrRetCode.Success;
            }
            catch (Exception retEx)
            {
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem", retEx);
            }
            finally
            {
                // Runs on both paths, so background processing is restarted even when it was never
                // stopped (directDBWrite false).
                DemandDBBackGroundProcessStart(false);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.SetDBFWScheduleItem End. ret[{retCode}]");
            return retCode;
        }


        /// <summary>
        /// Writes one schedule change straight to the database over its own connection. A remove
        /// deletes by schedule id and UniqueID; otherwise existing rows are replaced by a fresh
        /// write.
        /// </summary>
        public DBMgrRetCode WriteDBFWScheduleItem(DBMgrMethodParam methodParam, FWUpdateScheduleInfo fwScheduleInfo, bool revolveFlg = false)
        {
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem Start.");

            DBMgrRetCode ksRetCode = DBMgrRetCode.Unknown;
            try
            {
                if (fwScheduleInfo == null)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem Param Error.");
                    return retCode;
                }

                // A FWUpdateScheduleID of 0 is rejected before the database is opened.
                if (fwScheduleInfo.FWUpdateScheduleID == 0)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDWriteDBFWScheduleItemBScheduleItem UniqueID Error.");
                    return retCode;
                }

                retCode = OpenDB(true);
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem Open Error. [{retCode}]");
                    // An open failure is returned as DBOpenError, unlike the other failures, which
                    // return Fail.
                    return DBMgrRetCode.DBOpenError;
                }

                // A set Remove bit takes precedence. The row matching both FWUpdateScheduleID and
                // UniqueID is deleted and the method returns without writing, even if the register
                // bit is also set.
                if (((DBMgrTableAccess)methodParam & DBMgrTableAccess.FWScheduleItemRemove) == DBMgrTableAccess.FWScheduleItemRemove)
                {
                    ksRetCode = DeleteDBFWScheduleItem(methodParam, false, fwScheduleInfo.FWUpdateScheduleID, fwScheduleInfo.UniqueID);
                    if (ksRetCode == DBMgrRetCode.Success)
                    {
                        retCode = DBMgrRetCode.Success;
                    }
                    else
                    {
                        retCode = DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem DeleteDBFWScheduleItem Error. [{ksRetCode}]");
                    }
                    return retCode;
                }
                else
                {
                    // Without revolveFlg, every row with this UniqueID is deleted first (index
                    // -1), so the write below replaces them. A failed delete is only logged, and
                    // the write still goes ahead.
                    if (!revolveFlg)
                    { 
                        ksRetCode = DeleteDBFWScheduleItem(DBMgrMethodParam.FWScheduleRemove, true, -1, fwScheduleInfo.UniqueID);
                        if (ksRetCode != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem DeleteDBFWScheduleItem(Revolve) Error. [{ksRetCode}]");
                        }
                    }

                    // Writes the schedule into the schedule table; a failure returns Fail, and the
                    // connection is still closed in finally.
                    ksRetCode = WriteItemDataFWScheduleItemScheduleInfoTable(methodParam, fwScheduleInfo);
                    if (ksRetCode != DBMgrRetCode.Success)
                    {
                        retCode = DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem WriteItemDataFWScheduleItemScheduleInfoTable Error. [{ksRetCode}]");
                        return retCode;
                    }

                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception retEx)
            {
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem", retEx);
            }
            finally
            {
                // The connection opened above is closed on every exit, including the early returns
                // after a failed open, a remove, or a failed write.
                DBMgrRetCode closeRetCode = CloseDB();
                if (closeRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem CloseMonitorDB Error. [{closeRetCode}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"{nameof(DataBaseMgr)}.WriteDBFWScheduleItem End. ret[{retCode}]");
            return retCode;
        }
    }
}
