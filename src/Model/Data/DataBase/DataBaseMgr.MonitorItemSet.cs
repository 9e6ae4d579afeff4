/*
 * Maintains monitor item records in the database in three ways: pruning rows that lookups report
 * as unused or unmatched, reserving a new identity by inserting a placeholder row, and recording
 * item changes. OptimizationDBMonitorItem and PreWriteDBMonitorItem each open the database, do
 * their work, and close it in a finally block, so neither needs an open connection from its
 * caller. SetDBMonitorItem queues Register or Remove entries, keyed by the item's UniqueID, into
 * three stores: basic, projector and group view. In direct mode it instead stops the background
 * process, flushes those stores, and writes the item at once. On every exit it asks the background
 * process to start again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using Microsoft.Win32;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /** @brief   Optimization DBMonitorItem
        *   @param   None.
        *   @note    None.
        */
        private bool OptimizationDBMonitorItem()
        {
            // Result of the whole clean-up. It starts true and becomes false after any failed
            // delete or an exception. A failed delete does not stop the remaining deletes, so
            // false can come back even though everything else was pruned.
            bool ret = true;
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.OptimizationDBMonitorItem Start."), MethodBase.GetCurrentMethod().Name);
            try
            {
                List<int> ids = new List<int>();
                // Opens the database with the flag true, the same call PreWriteDBMonitorItem uses.
                // On failure the method returns false at once. Because that return is inside the
                // try, the finally block still calls CloseDB.
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.OptimizationDBMonitorItem Open Error. [{0}]", dbRet),
                            System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // One list serves every lookup and is cleared first, so each delete loop walks
                // only the IDs added by its own lookup.
                ids.Clear();
                // A lookup result of -1 skips its delete loop, and any other value runs the loop
                // over whatever the list holds. Example: if the lookup fills ids with 7 and 12,
                // DeleteDBMonitorItem runs with ItemRemove for 7, then for 12.
                if (-1 != GetDBUnusedMonitorItemIDs(ids))
                {
                    foreach (int id in ids)
                    {
                        // Each ID gets its own delete call. A failure is logged and recorded in
                        // ret, and the loop moves on to the next ID.
                        if (DBMgrRetCode.Success != DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, id))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.OptimizationDBMonitorItem DeleteDBMonitorItem Error."),
                                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                            ret = false;
                        }
                    }
                }

                ids.Clear();
                // Same pattern for IDs that GetNoMatchMonitorItemIDs reports for the projector
                // info table. Each one goes to the same ItemRemove delete used above.
                if (-1 != GetNoMatchMonitorItemIDs(DBTableIndex.MonitorItemProjectorInfo, ids))
                {
                    foreach (int id in ids)
                    {
                        if (DBMgrRetCode.Success != DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, id))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.OptimizationDBMonitorItem DeleteDBMonitorItem Error."),
                                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                            ret = false;
                        }
                    }
                }

                ids.Clear();
                // The group view info table is checked next. The steps run one after another, so
                // deletes from earlier steps are already done when this lookup runs.
                if (-1 != GetNoMatchMonitorItemIDs(DBTableIndex.MonitorItemGroupViewInfo, ids))
                {
                    foreach (int id in ids)
                    {
                        if (DBMgrRetCode.Success != DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, id))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.OptimizationDBMonitorItem DeleteDBMonitorItem Error."),
                                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                            ret = false;
                        }
                    }
                }

                ids.Clear();
                // Then the FW info table, with the same -1 rule and the same continue-on-failure
                // handling.
                if (-1 != GetNoMatchMonitorItemIDs(DBTableIndex.ItemFWInfo, ids))
                {
                    foreach (int id in ids)
                    {
                        if (DBMgrRetCode.Success != DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, id))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.OptimizationDBMonitorItem DeleteDBMonitorItem Error."),
                                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                            ret = false;
                        }
                    }
                }

                ids.Clear();
                // Last comes the projector source slot table. Another table to prune would need
                // its own Clear, lookup and loop inside this try, so that it shares the open
                // connection and the close in finally.
                if (-1 != GetNoMatchMonitorItemIDs(DBTableIndex.ProjectorSourceSlotInfo, ids))
                {
                    foreach (int id in ids)
                    {
                        if (DBMgrRetCode.Success != DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, id))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.OptimizationDBMonitorItem DeleteDBMonitorItem Error."),
                                    System.Reflection.MethodBase.GetCurrentMethod().Name);

                            ret = false;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception skips every remaining step; deletes already done stay done, and
                // false is returned.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.OptimizationDBMonitorItem", ex);
            }
            finally
            {
                // Runs on every exit path, including the early return after a failed open. A close
                // failure is only logged and does not change ret.
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.OptimizationDBMonitorItem CloseMonitorDB Error. [{0}]", dbRetClose),
                            System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            // Not reached after the early return on an open failure, so that path logs no End
            // line.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.OptimizationDBMonitorItem End. ret[{0}]", ret),
                    System.Reflection.MethodBase.GetCurrentMethod().Name);

            // True only when the open succeeded, no delete failed and nothing threw. A lookup
            // returning -1 does not count as a failure.
            return ret;
        }


        /** @brief   Prewriting DBMonitorItem
        *   @param   None.
        *   @note    None.
        */
        public int PreWriteDBMonitorItem()
        {
            DBMgrRetCode dbMgrRet = DBMgrRetCode.Unknown;
            // Holds the identity of the new row, or -1 when the open fails, the command fails or
            // an exception is thrown.
            int ret = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    "DataBaseMgr.PreWriteDBMonitorItem Start.", MethodBase.GetCurrentMethod().Name);
            try
            {
                // Each call opens and closes the database itself. An open failure returns -1, and
                // the finally block still runs CloseDB.
                dbMgrRet = OpenDB(true);
                if (dbMgrRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.PreWriteDBMonitorItem Open Error. [{0}]", dbMgrRet),
                            System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return -1;
                }

                StringBuilder sb = new StringBuilder("");
                StringBuilder queryParams = new StringBuilder("");
                StringBuilder sqlCmd = new StringBuilder("");
                DBAccessRetCode dbAccessRet = DBAccessRetCode.Unknown;
                // Receives the scalar result by ref. ret takes it only when the command reports
                // success.
                int id = 0;

                sb.Clear();
                // The column list is built from entries 3, 5, 7, 9, 11 and 13 of
                // DBTableItemBasicInfo, in that order. The six values below must keep the same
                // count and order.
                sb.AppendFormat("{0}, {1}, {2}, {3}, {4}, {5}",
                    /* [0] */DBTableItemBasicInfo[3],
                    /* [1] */DBTableItemBasicInfo[5],
                    /* [2] */DBTableItemBasicInfo[7],
                    /* [3] */DBTableItemBasicInfo[9],
                    /* [4] */DBTableItemBasicInfo[11],
                    /* [5] */DBTableItemBasicInfo[13]
                    );
                queryParams.Clear();
                // Placeholder values for those six columns: the numbers 0, 0, 1 and 0, plus two
                // N-prefixed Unicode string literals. The content of each string goes through
                // ConvertDBApostrophe before it is placed between the quotes.
                queryParams.AppendFormat("{0}, {1}, N'{2}', N'{3}', {4}, {5}",
                    /* [0] */0,
                    /* [1] */0,
                    /* [2] */ConvertDBApostrophe(""),
                    /* [3] */ConvertDBApostrophe(""),
                    /* [4] */1,
                    /* [5] */0
                    );
                sqlCmd.Clear();

                // The INSERT and SELECT SCOPE_IDENTITY() go out as one batch, and in SQL Server
                // SCOPE_IDENTITY returns the last identity value created in the same scope.
                // Example with table T and columns a to f: INSERT INTO "T" (a, b, c, d, e, f)
                // VALUES(0, 0, N'..', N'..', 1, 0);SELECT SCOPE_IDENTITY(); Because the INSERT
                // yields no rows, the scalar read is the new row's identity.
                sqlCmd.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};",
                    DBTableItemBasicInfo[0],
                    sb,
                    queryParams,
                    "SELECT SCOPE_IDENTITY()"
                    );

                // The full SQL text is written to the trace log before it runs.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr.PreWriteDBMonitorItem SqlCmd[{0}]", sqlCmd),
                        MethodBase.GetCurrentMethod().Name);

                // Runs the batch and stores its single value in id. Only DBAccessRetCode.Success
                // lets that value become the result.
                dbAccessRet = RunSqlCommandExecuteScalar(sqlCmd.ToString(), ref id);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                            string.Format("DataBaseMgr.PreWriteDBMonitorItem SqlCmd ret[{0}]", dbAccessRet),
                            MethodBase.GetCurrentMethod().Name);

                    ret = -1;
                }
                else
                {
                    ret = id;
                }

            }
            catch (Exception ex)
            {
                // An exception anywhere, including while building the command, makes the result
                // -1.
                ret = -1;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.PreWriteDBMonitorItem", ex);
            }
            finally
            {
                // Closes on every path after the open attempt. A close failure is logged without
                // changing ret, so an ID can still be returned when closing failed.
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.PreWriteDBMonitorItem CloseMonitorDB Error. [{0}]", dbRetClose),
                            MethodBase.GetCurrentMethod().Name);
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.PreWriteDBMonitorItem End. ret[{0}]", ret),
                    MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        /** @brief   Writing DataBaseMgr.DBMgrMethodParam to DBMonitorItem
        *   @param   [in] methodParam : DataBaseMgr.DBMgrMethodParam
        *   @param   [in] itemInfo : ItemInfo
        *   @note    None.
        */
        public DBMgrRetCode SetDBMonitorItem(DBMgrMethodParam methodParam, ItemInfo itemInfo, bool directDBWrite = false)
        {
            // Set to Success only when the end of the try is reached, and to ExceptionError when
            // something throws. Every other failure returns Fail directly from inside the try.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    "DataBaseMgr.SetDBMonitorItem Start.", MethodBase.GetCurrentMethod().Name);
            try
            {
                DBMgrRetCode dbMgrRet = DBMgrRetCode.Unknown;
                // Two modes. With directDBWrite the queues are flushed and the item is written
                // now. Otherwise this call only places entries in the per-table stores.
                if (directDBWrite == true)
                {
                    // The background process must stop first. If that request fails, Fail is
                    // returned, and the stores and the item are left as they are.
                    if (DemandDBBackGroundProcessStop(false) != true)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.SetDBMonitorItem DemandDBBackGroundProcessStop Error."),
                            MethodBase.GetCurrentMethod().Name);

                        return DBMgrRetCode.Fail;
                    }

                    {
                        // Queued entries are flushed in a fixed order: basic, projector, then
                        // group view. This happens before the item's own write, so changes queued
                        // earlier are written first. The first failing flush returns Fail, and the
                        // later steps do not run.
                        dbMgrRet = WriteQueueMonitorItemBasicDatas();
                        if (dbMgrRet != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem WriteQueueMonitorItemBasicDatas ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            ret = DBMgrRetCode.Fail;
                            return DBMgrRetCode.Fail;
                        }

                        dbMgrRet = WriteQueueMonitorItemProjectorDatas();
                        if (dbMgrRet != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem WriteQueueMonitorItemProjectorDatas ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            ret = DBMgrRetCode.Fail;
                            return DBMgrRetCode.Fail;
                        }

                        dbMgrRet = WriteQueueMonitorItemGroupViewDatas();
                        if (dbMgrRet != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem WriteQueueMonitorItemGroupViewDatas ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            ret = DBMgrRetCode.Fail;
                            return DBMgrRetCode.Fail;
                        }

                        // The item is written with the methodParam and itemInfo the caller passed.
                        // Unlike on the queued path, itemInfo is not checked for null before this
                        // call.
                        dbMgrRet = WriteDBMonitorItem(methodParam, itemInfo);
                        if (dbMgrRet != DBMgrRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.SetDBMonitorItem WriteDBMonitorItem ret[{0}]", dbMgrRet),
                                    MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }
                    }
                }
                else
                {
                    // The queued path needs itemInfo because every entry is keyed by its UniqueID.
                    // A null itemInfo returns Fail before any store is touched.
                    if (itemInfo == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("DataBaseMgr.SetDBMonitorItem itemInfo Error."),
                            System.Reflection.MethodBase.GetCurrentMethod().Name);

                        return DBMgrRetCode.Fail;
                    }

                    // methodParam is read as a DBMgrTableAccess flag set, so one call can queue
                    // for several tables, handled in the order basic, projector, group view, then
                    // Remove. Example: with MonitorItemBasicInfo and MonitorItemGroupViewInfo set,
                    // Register entries go to the basic and group view stores, and the projector
                    // store is left alone.
                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemBasicInfo))
                    {
                        DataBaseMgrItem BasicSetDataItem = new DataBaseMgrItem();
                        if (BasicSetDataItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem dataBaseMgrItem(MonitorItemBasicInfo) Error."),
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        // Entries are keyed by UniqueID, and that same value is the key passed to
                        // SetData below.
                        BasicSetDataItem.id = itemInfo.UniqueID;
                        BasicSetDataItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;

                        BasicItemInfo _bii = new BasicItemInfo();
                        if (_bii != null)
                        {
                            // A new BasicItemInfo is filled through CopyTo and stored, so the
                            // entry holds a separate instance rather than the caller's basicInfo
                            // object.
                            itemInfo.basicInfo.CopyTo(ref _bii);
                            BasicSetDataItem.data = _bii;
                            // A false result from SetData returns Fail at once. Flags not yet
                            // handled in this call stay unqueued, while stores already set keep
                            // their entries.
                            if (MonitorItemBasicSetDatas.SetData(BasicSetDataItem.id, BasicSetDataItem, true) != true)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemBasicSetDatas.SetData ret[{0}]", dbMgrRet),
                                    MethodBase.GetCurrentMethod().Name);

                                return DBMgrRetCode.Fail;
                            }
                        }
                    }

                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemProjectorInfo))
                    {
                        DataBaseMgrItem ProjectorSetDataItem = new DataBaseMgrItem();
                        if (ProjectorSetDataItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem dataBaseMgrItem(MonitorItemProjectorInfo) Error."),
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        ProjectorSetDataItem.id = itemInfo.UniqueID;
                        ProjectorSetDataItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;

                        // Projector data follows the same steps, copied into a new
                        // ProjectorItemInfo before it is stored.
                        ProjectorItemInfo _pci = new ProjectorItemInfo();
                        if (_pci != null)
                        {
                            itemInfo.projectorInfo.CopyTo(ref _pci);
                            ProjectorSetDataItem.data = _pci;
                            if (MonitorItemProjectorSetDatas.SetData(ProjectorSetDataItem.id, ProjectorSetDataItem, true) != true)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemProjectorSetDatas.SetData ret[{0}]", dbMgrRet),
                                    MethodBase.GetCurrentMethod().Name);

                                return DBMgrRetCode.Fail;
                            }
                        }
                    }

                    // Group view data likewise goes into a fresh GroupViewItemInfo and its own
                    // store.
                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemGroupViewInfo))
                    {
                        DataBaseMgrItem GroupViewSetDataItem = new DataBaseMgrItem();
                        if (GroupViewSetDataItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem dataBaseMgrItem(MonitorItemGroupViewInfo) Error."),
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        GroupViewSetDataItem.id = itemInfo.UniqueID;
                        GroupViewSetDataItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;

                        GroupViewItemInfo _gii = new GroupViewItemInfo();
                        if (_gii != null)
                        {
                            itemInfo.viewInfo.CopyTo(ref _gii);
                            GroupViewSetDataItem.data = _gii;
                            if (MonitorItemGroupViewSetDatas.SetData(GroupViewSetDataItem.id, GroupViewSetDataItem, true) != true)
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemGroupViewSetDatas.SetData ret[{0}]", dbMgrRet),
                                    MethodBase.GetCurrentMethod().Name);

                                return DBMgrRetCode.Fail;
                            }
                        }
                    }

                    // Remove is checked last. When a Register flag is also set, each affected
                    // store receives the Register entry first and then the Remove entry under the
                    // same ID.
                    if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemRemove))
                    {
                        DataBaseMgrItem RemoveSetDataItem = new DataBaseMgrItem();
                        if (RemoveSetDataItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem dataBaseMgrItem(MonitorItemRemove) Error."),
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        RemoveSetDataItem.id = itemInfo.UniqueID;
                        // A Remove entry carries no data, only the ID and the Remove process.
                        RemoveSetDataItem.itemProcess = DataBaseMgrItem.ItemProcess.Remove;
                        RemoveSetDataItem.data = null;
                        // The same Remove entry instance is placed in the basic, projector and
                        // group view stores, in that order. If a later SetData fails, the earlier
                        // stores already hold the Remove.
                        if (MonitorItemBasicSetDatas.SetData(RemoveSetDataItem.id, RemoveSetDataItem, true) != true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemBasicSetDatas.SetData(Remove) ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        if (MonitorItemProjectorSetDatas.SetData(RemoveSetDataItem.id, RemoveSetDataItem, true) != true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemProjectorSetDatas.SetData(Remove) ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }

                        if (MonitorItemGroupViewSetDatas.SetData(RemoveSetDataItem.id, RemoveSetDataItem, true) != true)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                                string.Format("DataBaseMgr.SetDBMonitorItem MonitorItemGroupViewSetDatas.SetData(Remove) ret[{0}]", dbMgrRet),
                                MethodBase.GetCurrentMethod().Name);

                            return DBMgrRetCode.Fail;
                        }
                    }
                }

                // Reached only when every requested step succeeded.
                ret = DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as ExceptionError, which callers can tell
                // apart from Fail.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        "DataBaseMgr.SetDBMonitorItem", ex);
            }
            finally
            {
                // Runs on every exit. The background process is asked to start even when the stop
                // request failed, and on the queued path where no stop was requested.
                DemandDBBackGroundProcessStart(false);
            }

            // Early returns inside the try skip this End log, so it records only Success and
            // ExceptionError outcomes.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE,
                    string.Format("DataBaseMgr.SetDBMonitorItem End. ret[{0}]", ret),
                    MethodBase.GetCurrentMethod().Name);

            return ret;
        }

    }
}
