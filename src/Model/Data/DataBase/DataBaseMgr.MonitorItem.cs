/*
 * The read/write path of the monitor item tables (ItemBasicInfo, ItemProjectorInfo,
 * ItemGroupViewInfo, and the item-keyed tables cleared with them). ItemBasicInfo rows are
 * created by PreWriteDBMonitorItem with ItemKind 0 (MonitorItemKind.Null) and filled in later
 * through SetDBMonitorItem, either directly or through the three background queues flushed here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Tables whose rows belong to one monitor item through their ItemID column.
        /// </summary>
        private static readonly DBTableIndex[] MonitorItemTables =
        {
            DBTableIndex.MonitorItemProjectorInfo,
            DBTableIndex.MonitorItemDetailInfo,
            DBTableIndex.MonitorItemGroupViewInfo,
            DBTableIndex.MonitorItemChildrenItemInfo,
            DBTableIndex.ItemFWInfo,
            DBTableIndex.ItemSmfFWInfo,
            DBTableIndex.ProjectorSourceSlotInfo,
            DBTableIndex.MonitorItemBasicInfo,
        };

        /// <summary>
        /// ItemIDs used in the given table that have no ItemBasicInfo row.
        /// </summary>
        /// <returns>number of IDs found, -1 on error</returns>
        private int GetNoMatchMonitorItemIDs(DBTableIndex tableIndex, List<int> itemIDs)
        {
            string sqlCmd = string.Format("SELECT DISTINCT {0} FROM {1} WHERE {0} IS NOT NULL AND {0} NOT IN (SELECT {0} FROM {2}) ORDER BY {0};",
                DBTableItemBasicInfo[1], DBTableData[(int)tableIndex][0], DBTableItemBasicInfo[0]);
            return ReadDBMonitorItemIDList(sqlCmd, itemIDs);
        }

        /// <summary>
        /// ItemIDs of the registered monitor items (ItemKind set).
        /// </summary>
        public int GetDBMonitorItemIDs(List<int> itemIDs)
        {
            string sqlCmd = string.Format("SELECT {0} FROM {1} WHERE {2} <> @unusedKind ORDER BY {0};",
                DBTableItemBasicInfo[1], DBTableItemBasicInfo[0], DBTableItemBasicInfo[3]);
            return ReadDBMonitorItemIDList(sqlCmd, itemIDs, new SqlParameter("@unusedKind", (object)(int)MonitorItemKind.Null));
        }

        /// <summary>
        /// ItemIDs reserved by PreWriteDBMonitorItem and never filled in (ItemKind still 0).
        /// </summary>
        public int GetDBUnusedMonitorItemIDs(List<int> itemIDs)
        {
            string sqlCmd = string.Format("SELECT {0} FROM {1} WHERE {2} = @unusedKind OR {2} IS NULL ORDER BY {0};",
                DBTableItemBasicInfo[1], DBTableItemBasicInfo[0], DBTableItemBasicInfo[3]);
            return ReadDBMonitorItemIDList(sqlCmd, itemIDs, new SqlParameter("@unusedKind", (object)(int)MonitorItemKind.Null));
        }

        private int ReadDBMonitorItemIDList(string sqlCmd, List<int> itemIDs, params SqlParameter[] sqlParams)
        {
            int retCount = -1;
            try
            {
                itemIDs.Clear();
                DBMgrRetCode ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBMonitorItemIDList Open Error. [" + ret + "]");
                    return -1;
                }
                try
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBMonitorItemIDList SqlCmd[" + sqlCmd + "]");
                    if (RunSqlCommandReaderRecordDatas(sqlCmd, itemIDs, GetDBScheduleItemIDsSave, sqlParams) == DBAccessRetCode.Success)
                    {
                        retCount = itemIDs.Count;
                    }
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBMonitorItemIDList", e);
            }
            return retCount;
        }

        /// <summary>
        /// Reads one monitor item (basic, projector and group view rows) into itemInfo.
        /// </summary>
        public DBMgrRetCode ReadDBMonitorItem(int itemID, ItemInfo itemInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBMonitorItem Start. ID[" + itemID + "]");
            try
            {
                if (itemInfo == null)
                {
                    return DBMgrRetCode.Fail;
                }
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBMonitorItem Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    // B.* and C.* come after A.*, so the reader's ItemID is ItemBasicInfo's.
                    string sqlCmd = string.Format("SELECT A.*, B.*, C.* FROM {0} AS A LEFT JOIN {1} AS B ON A.{3} = B.{3} LEFT JOIN {2} AS C ON A.{3} = C.{3} WHERE A.{3} = @itemID;",
                        DBTableItemBasicInfo[0], DBTableItemProjectorInfo[0], DBTableItemGroupViewInfo[0], DBTableItemBasicInfo[1]);
                    itemInfo.UniqueID = ItemInfo.NothingUniqueID;
                    DBAccessRetCode retAccess = RunSqlCommandReaderRecordDatas(sqlCmd, itemInfo, ReadDBMonitorItemRecordSave, new SqlParameter("@itemID", itemID));
                    ret = (retAccess == DBAccessRetCode.Success && itemInfo.UniqueID == itemID) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBMonitorItem", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ReadDBMonitorItem End. ret[" + ret + "]");
            return ret;
        }

        /// <summary>
        /// Writes the tables methodParam names for one item at once (no queue).
        /// </summary>
        private DBMgrRetCode WriteDBMonitorItem(DBMgrMethodParam methodParam, ItemInfo itemInfo)
        {
            if (itemInfo == null)
            {
                return DBMgrRetCode.Fail;
            }
            DBMgrRetCode ret = DBMgrRetCode.Success;
            if (WriteItemDataMonitorItemBasicInfoTable(methodParam, itemInfo.UniqueID, itemInfo.basicInfo) != DBMgrRetCode.Success)
            {
                ret = DBMgrRetCode.Fail;
            }
            if (WriteItemDataMonitorItemProjectorInfoTable(methodParam, itemInfo.UniqueID, itemInfo.projectorInfo) != DBMgrRetCode.Success)
            {
                ret = DBMgrRetCode.Fail;
            }
            if (WriteItemDataMonitorItemGroupViewInfoTable(methodParam, itemInfo.UniqueID, itemInfo.viewInfo) != DBMgrRetCode.Success)
            {
                ret = DBMgrRetCode.Fail;
            }
            if (DeleteDBMonitorItem(methodParam, itemInfo.UniqueID) != DBMgrRetCode.Success)
            {
                ret = DBMgrRetCode.Fail;
            }
            return ret;
        }

        /// <summary>
        /// MERGE of one row keyed by ItemID; values go in as parameters @p0, @p1, ... in column order.
        /// </summary>
        private DBMgrRetCode MergeMonitorItemRow(string[] table, int itemID, bool identityKey, object[] values)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            string method = "DataBaseMgr.MergeMonitorItemRow(" + table[0] + ")";
            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, method + " Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    List<string> columns = new List<string>();
                    for (int i = 3; i < table.Length; i += 2)
                    {
                        columns.Add(table[i]);
                    }
                    List<SqlParameter> sqlParams = new List<SqlParameter>();
                    sqlParams.Add(new SqlParameter("@itemID", itemID));
                    for (int i = 0; i < columns.Count; i++)
                    {
                        sqlParams.Add(new SqlParameter("@p" + i, values[i] ?? (object)DBNull.Value));
                    }
                    string key = table[1];
                    string sqlCmd = string.Format("MERGE INTO {0} AS A USING (SELECT @itemID AS {1}, {2}) AS B ON (A.{1} = B.{1}) WHEN MATCHED THEN UPDATE SET {3} WHEN NOT MATCHED THEN INSERT ({1}, {4}) VALUES (B.{1}, {5});",
                        table[0], key,
                        string.Join(", ", columns.Select((c, i) => "@p" + i + " AS " + c)),
                        string.Join(", ", columns.Select(c => c + " = B." + c)),
                        string.Join(", ", columns),
                        string.Join(", ", columns.Select(c => "B." + c)));
                    if (identityKey)
                    {
                        // ItemBasicInfo.ItemID is IDENTITY: an id not reserved by PreWriteDBMonitorItem is inserted as given.
                        sqlCmd = string.Format("SET IDENTITY_INSERT {0} ON; {1} SET IDENTITY_INSERT {0} OFF;", table[0], sqlCmd);
                    }
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, method + " SqlCmd[" + sqlCmd + "]");
                    int rows = 0;
                    DBAccessRetCode retAccess = RunSqlCommandNonQuery(sqlCmd, ref rows, sqlParams.ToArray());
                    ret = (retAccess == DBAccessRetCode.Success) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, method, e);
            }
            return ret;
        }

        private DBMgrRetCode WriteItemDataMonitorItemBasicInfoTable(DBMgrMethodParam methodParam, int itemID, BasicItemInfo basicInfo)
        {
            if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemBasicInfo))
            {
                return DBMgrRetCode.Success;
            }
            if (basicInfo == null || itemID == ItemInfo.NothingUniqueID)
            {
                return DBMgrRetCode.Fail;
            }
            return MergeMonitorItemRow(DBTableItemBasicInfo, itemID, true, new object[]
            {
                (int)basicInfo.ItemKind,
                basicInfo.IconIndex,
                basicInfo.DisplayName ?? string.Empty,
                basicInfo.Comment ?? string.Empty,
                (int)basicInfo.WatchStatus,
                basicInfo.ParentUniqueID,
            });
        }

        private DBMgrRetCode WriteItemDataMonitorItemProjectorInfoTable(DBMgrMethodParam methodParam, int itemID, ProjectorItemInfo projectorInfo)
        {
            if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemProjectorInfo))
            {
                return DBMgrRetCode.Success;
            }
            if (projectorInfo == null || itemID == ItemInfo.NothingUniqueID)
            {
                return DBMgrRetCode.Fail;
            }
            string password = EncryptString(projectorInfo.Password ?? string.Empty);
            if (password == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataMonitorItemProjectorInfoTable EncryptString(Password) Error.");
                password = string.Empty;
            }
            return MergeMonitorItemRow(DBTableItemProjectorInfo, itemID, false, new object[]
            {
                projectorInfo.ProjectorName ?? string.Empty,
                projectorInfo.IpAddress ?? string.Empty,
                projectorInfo.MacAddress ?? string.Empty,
                projectorInfo.Port,
                (int)projectorInfo.RegMethod,
                (int)projectorInfo.Protocol,
                password,
                projectorInfo.SerialNumber ?? string.Empty,
                (int)projectorInfo.LSType,
                projectorInfo.Manufacturer ?? string.Empty,
                projectorInfo.IMType,
                projectorInfo.PJLinkClass,
                projectorInfo.ModelNumber ?? string.Empty,
                projectorInfo.WebCameraSupport ? 1 : 0,
                (int)projectorInfo.AutoCorrection,
                (int)projectorInfo.AdditionalFunctions,
                projectorInfo.SpecEnvTempMax,
                projectorInfo.IsPJInfoReAcquisition ? 1 : 0,
                projectorInfo.PackageNumber,
                projectorInfo.CustomCode,
                projectorInfo.ExternalCameraSupport ? 1 : 0,
                projectorInfo.SerialNumber_Registered,
                (int)projectorInfo.ESCVPnetVersion,
                projectorInfo.SMFModelName,
                projectorInfo.SMFCustomCode,
            });
        }

        private DBMgrRetCode WriteItemDataMonitorItemGroupViewInfoTable(DBMgrMethodParam methodParam, int itemID, GroupViewItemInfo viewInfo)
        {
            if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemGroupViewInfo))
            {
                return DBMgrRetCode.Success;
            }
            if (viewInfo == null || itemID == ItemInfo.NothingUniqueID)
            {
                return DBMgrRetCode.Fail;
            }
            return MergeMonitorItemRow(DBTableItemGroupViewInfo, itemID, false, new object[]
            {
                viewInfo.PositionX,
                viewInfo.PositionY,
                viewInfo.Expanded ? 1 : 0,
            });
        }

        /// <summary>
        /// Deletes every row of the item from the item-keyed tables.
        /// </summary>
        private DBMgrRetCode DeleteDBMonitorItem(DBMgrMethodParam methodParam, int itemID)
        {
            if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.MonitorItemRemove))
            {
                return DBMgrRetCode.Success;
            }
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBMonitorItem Open Error. [" + ret + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                try
                {
                    string sqlCmd = string.Concat(MonitorItemTables.Select(t => string.Format("DELETE FROM {0} WHERE {1} = @itemID;", DBTableData[(int)t][0], DBTableItemBasicInfo[1])));
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.DeleteDBMonitorItem SqlCmd[" + sqlCmd + "] ID[" + itemID + "]");
                    int rows = 0;
                    ret = (RunSqlCommandNonQuery(sqlCmd, ref rows, new SqlParameter("@itemID", itemID)) == DBAccessRetCode.Success) ? DBMgrRetCode.Success : DBMgrRetCode.Fail;
                }
                finally
                {
                    CloseDB();
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBMonitorItem", e);
            }
            return ret;
        }

        private DBMgrRetCode WriteQueueMonitorItemBasicDatas()
        {
            return WriteQueueMonitorItemDatas(MonitorItemBasicSetDatas, (id, data) => WriteItemDataMonitorItemBasicInfoTable(DBMgrMethodParam.MonitorBasicInfo, id, (BasicItemInfo)data));
        }

        private DBMgrRetCode WriteQueueMonitorItemProjectorDatas()
        {
            return WriteQueueMonitorItemDatas(MonitorItemProjectorSetDatas, (id, data) => WriteItemDataMonitorItemProjectorInfoTable(DBMgrMethodParam.MonitorProjectorInfo, id, (ProjectorItemInfo)data));
        }

        private DBMgrRetCode WriteQueueMonitorItemGroupViewDatas()
        {
            return WriteQueueMonitorItemDatas(MonitorItemGroupViewSetDatas, (id, data) => WriteItemDataMonitorItemGroupViewInfoTable(DBMgrMethodParam.MonitorGroupViewInfo, id, (GroupViewItemInfo)data));
        }

        /// <summary>
        /// Empties one item queue into the database while the background writer is stopped.
        /// </summary>
        private DBMgrRetCode WriteQueueMonitorItemDatas(DataBaseDataQueue queue, Func<int, object, DBMgrRetCode> write)
        {
            DBMgrRetCode lRet = DBMgrRetCode.Unknown;
            try
            {
                if ((backGroundTaskStauts != BackGroundTaskStatus.Stopped) &&
                    (backGroundTaskStauts != BackGroundTaskStatus.Terminating))
                {
                    return DBMgrRetCode.Fail;
                }
                lRet = OpenDB(true);
                if (lRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueMonitorItemDatas Open Error. [" + lRet + "]");
                    return DBMgrRetCode.DBOpenError;
                }
                lRet = DBMgrRetCode.Unknown;
                try
                {
                    int key;
                    object dbData;
                    while (queue.GetData(out key, out dbData))
                    {
                        DataBaseMgrItem tableItem = (DataBaseMgrItem)dbData;
                        DBMgrRetCode retWrite = (tableItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                            ? write(key, tableItem.data)
                            : DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, key);
                        if (retWrite != DBMgrRetCode.Success)
                        {
                            lRet = DBMgrRetCode.Fail;
                        }
                    }
                }
                finally
                {
                    CloseDB();
                }
                if (lRet == DBMgrRetCode.Unknown)
                {
                    lRet = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                lRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueMonitorItemDatas", ex);
            }
            return lRet;
        }
    }
}
