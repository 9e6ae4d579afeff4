/*
 * Stores and reads source-slot records in two SQL Server tables: a control table holding one row
 * per source (ID, name, parameter) and a link table pairing an item ID with slot IDs. Every public
 * method runs the same cycle: OpenDB(true), build one SQL statement, hand it to a shared run
 * helper, then CloseDB in a finally block. Results come back as DBMgrRetCode: DBOpenError when
 * opening fails, Fail when the run helper reports a non-Success code, ExceptionError when anything
 * throws, otherwise Success. The two read methods pass a per-row callback to
 * RunSqlCommandReaderRecordDatas, and that callback appends each row to the caller's list.
 */
using GaldaLix;
using GaldaLix.Model.Data.info;
using System;
using System.Data.SqlClient;
using System.Text;
using GaldaLix.Common;
using static GaldaLix.Model.Data.DataBase.AbstractDataBaseAccess;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// This is the exclusive class for accessing the database.
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// WriteDBSourceSlotControlItem
        /// </summary>
        /// <param name="SourceSlot"></param>
        /// <returns></returns>
        public DBMgrRetCode WriteDBSourceSlotControlItem(ref SlotInfo SourceSlot)
        {
            // Starts as Unknown, and every path below overwrites it before the method returns.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr. WriteDBSourceSlotControlItem Start.");
            try
            {
                // This return is inside the try, so the finally block still calls CloseDB here
                // even though OpenDB has not run yet.
                if (SourceSlot == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr. WriteDBSourceSlotControlItem Error.");
                    dbRet = DBMgrRetCode.Fail;
                    return dbRet;
                }

                // The open result is kept in dbRet, but on failure the method returns DBOpenError,
                // which replaces whatever specific code OpenDB gave; that code appears only in the
                // log line.
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr. WriteDBSourceSlotControlItem Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                // INSERT
                StringBuilder sqlSave = new StringBuilder("");
                // Two statements in one batch: the INSERT, then SELECT SCOPE_IDENTITY(), which
                // yields the identity value created by that insert in the same scope. Column
                // indices 3 and 5 of the control table array hold the name and parameter columns,
                // and index 0 holds the table name. The name is quoted and has its single quotes
                // doubled, so Cam's becomes 'Cam''s'. A null name makes the ?. expression null,
                // and AppendFormat writes null as an empty string, so '' is stored. The parameter
                // is written as a bare number.
                sqlSave.AppendFormat("INSERT INTO {0} ({1},{2}) VALUES('{3}',{4});" +
                                            "SELECT SCOPE_IDENTITY();",
                                        DBTableProjectorSourceSlotInfoControl[0],
                                        DBTableProjectorSourceSlotInfoControl[3],
                                        DBTableProjectorSourceSlotInfoControl[5],
                                        SourceSlot.SlotSourceName?.Replace("'", "''"),
                                        SourceSlot.SlotSourceParam);

                int newKey = 0;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotControlItem SqlCmd[{sqlSave}]");

                // The scalar result of the batch, which is the new identity, is expected back in
                // newKey through the ref argument.
                DBAccessRetCode dbAccessRet = RunSqlCommandExecuteScalar(sqlSave.ToString(), ref newKey);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotControlItem SqlCmd ret[{dbAccessRet}]");
                    dbRet = DBMgrRetCode.Fail;
                    return dbRet;
                }

                // Copies the generated key onto the caller's object. If the insert created
                // identity 7, SlotSourceID becomes 7, and that value can later be passed to
                // DeleteDBSourceSlotControlItem. This assignment happens only after a Success run.
                SourceSlot.SlotSourceID = newKey;
                dbRet = DBMgrRetCode.Success;
            }
            catch (Exception exception)
            {
                // Exceptions are caught and never rethrown. Callers learn about them only through
                // ExceptionError and the exception log.
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBSourceSlotControlItem", exception);
            }
            finally
            {
                // Runs on every exit from the try, including the early returns. A close failure is
                // only logged and does not change the value that is returned.
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteDBSourceSlotControlItem CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotControlItem End. ret[{dbRet}]");
            return dbRet;
        }

        /// <summary>DeleteDBSourceSlotControlItem</summary>
        /// <param name="slotSourceID"></param>
        public DBMgrRetCode DeleteDBSourceSlotControlItem(int slotSourceID)
        {
            // Some of this method's log lines carry the DeleteDBProjectorErrorLogItem label, so
            // search the log for both names when tracing it.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorErrorLogItem Start. slotSourceID[{slotSourceID}]");

            try
            {
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBSourceSlotControlItem Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlDelete = new StringBuilder("");

                DBAccessRetCode dbAccessRet = DBAccessRetCode.Unknown;
                int rcvCount = 0;

                // delete
                sqlDelete.Clear();
                // Matches on column index 1 of the control table, which is the same column
                // ReadDBSourceSlotControlItemSave reads back as SlotSourceID. The ID is an int, so
                // it is formatted unquoted.
                sqlDelete.AppendFormat("DELETE FROM {0} WHERE {1} = {2};",
                    DBTableProjectorSourceSlotInfoControl[0],
                    DBTableProjectorSourceSlotInfoControl[1],
                    slotSourceID);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotControlItem SqlCmd[{sqlDelete}]");
                // rcvCount receives the count reported by the helper but is never checked.
                // Deleting an ID that matches no row still ends in Success.
                dbAccessRet = RunSqlCommandNonQuery(sqlDelete.ToString(), ref rcvCount);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotControlItem SqlCmd ret[{dbAccessRet}]");
                    dbRet = DBMgrRetCode.Fail;
                }
                else
                {
                    dbRet = DBMgrRetCode.Success;
                }
            }
            catch (Exception exception)
            {
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBSourceSlotControlItem", exception);
            }
            finally
            {
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorErrorLogItem CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBProjectorErrorLogItem End. ret[{dbRet}]");
            return dbRet;
        }

        /// <summary>
        /// WriteDBSourceSlotItem
        /// </summary>
        /// <param name="itemID">ID</param>
        /// <param name="slotID">Slot</param>
        /// <returns></returns>
        public DBMgrRetCode WriteDBSourceSlotItem(int itemID, int slotID)
        {
            // Inserts one pairing of an item and a slot into the link table. This insert reads no
            // key back.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotItem Start.");
            try
            {
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr. WriteDBSourceSlotItem Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                // Insert SourceSlot
                StringBuilder sqlSave = new StringBuilder("");
                // Column index 3 of the link table takes the item ID and index 5 takes the slot
                // ID. These are the same two columns that DeleteDBSourceSlotItem and
                // ReadDBSourceSlotItems filter on and read. The item ID is placed inside quotes
                // while the slot ID is not.
                sqlSave.AppendFormat("INSERT INTO {0} ({1},{2}) VALUES('{3}',{4});",
                                        DBTableProjectorSourceSlotInfo[0],
                                        DBTableProjectorSourceSlotInfo[3],
                                        DBTableProjectorSourceSlotInfo[5],
                                        itemID,
                                        slotID);

                int newKey = 0;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotItem SqlCmd[{sqlSave}]");

                // newKey only receives whatever count the non-query helper reports, and nothing
                // reads it afterwards.
                DBAccessRetCode dbAccessRet = RunSqlCommandNonQuery(sqlSave.ToString(), ref newKey);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotItem SqlCmd ret[{dbAccessRet}]");
                    dbRet = DBMgrRetCode.Fail;
                    return dbRet;
                }
                dbRet = DBMgrRetCode.Success;
            }
            catch (Exception exception)
            {
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBSourceSlotItem", exception);
            }
            finally
            {
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteDBSourceSlotItem CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.WriteDBSourceSlotItem End. ret[{dbRet}]");

            return dbRet;
        }

        /// <summary>DeleteDBSourceSlotItem</summary>
        /// <param name="itemID"></param>
        public DBMgrRetCode DeleteDBSourceSlotItem(int itemID)
        {
            // Removes link rows by item ID, which is a different key from the control-table ID
            // used by DeleteDBSourceSlotControlItem.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotItem Start. itemID[{itemID}]");

            try
            {
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBSourceSlotItem Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlDelete = new StringBuilder("");

                DBAccessRetCode dbAccessRet = DBAccessRetCode.Unknown;
                int rcvCount = 0;

                // delete
                sqlDelete.Clear();
                // Filters on the item column, index 3, so every slot linked to that item is
                // removed in one statement. For example, an item linked to slots 2 and 5 loses
                // both rows.
                sqlDelete.AppendFormat("DELETE FROM {0} WHERE {1} = {2};",
                    DBTableProjectorSourceSlotInfo[0],
                    DBTableProjectorSourceSlotInfo[3],
                    itemID);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotItem SqlCmd[{sqlDelete}]");
                // As with the control delete, the affected row count is not checked, so a call
                // that matches nothing still returns Success.
                dbAccessRet = RunSqlCommandNonQuery(sqlDelete.ToString(), ref rcvCount);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotItem SqlCmd ret[{dbAccessRet}]");
                    dbRet = DBMgrRetCode.Fail;
                }
                else
                {
                    dbRet = DBMgrRetCode.Success;
                }
            }
            catch (Exception exception)
            {
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBSourceSlotItem", exception);
            }
            finally
            {
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBSourceSlotItem CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.DeleteDBSourceSlotItem End. ret[{dbRet}]");
            return dbRet;
        }

        /// <summary>
        /// ReadDBSourceSlotControlItems
        /// </summary>
        /// <returns></returns>
        public DBMgrRetCode ReadDBSourceSlotControlItems(ref System.Collections.Generic.List<SlotInfo> slotInfos)
        {
            // Rows are appended to slotInfos and the list is never cleared here. Passing a list
            // that already holds entries leaves those entries in place, followed by the newly read
            // ones.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotControlItems Start.");
            try
            {
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.ReadDBSourceSlotControlItems Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                // Read SourceSlot
                StringBuilder sqlSelect = new StringBuilder("");
                DBAccessRetCode dbAccessRet = DBAccessRetCode.Unknown;

                sqlSelect.Clear();
                // Reads the whole control table with no WHERE or ORDER BY clause, so the row order
                // is whatever the server returns.
                sqlSelect.AppendFormat("SELECT * FROM {0};",
                    DBTableProjectorSourceSlotInfoControl[0]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotControlItems SqlCmd[{sqlSelect}]");

                // ReadDBSourceSlotControlItemSave is called once per row with slotInfos as its obj
                // argument. That is why the callback casts obj back to List<SlotInfo>.
                dbAccessRet = RunSqlCommandReaderRecordDatas(sqlSelect.ToString(), slotInfos, ReadDBSourceSlotControlItemSave);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    dbRet = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotControlItems SqlCmd ret[{dbAccessRet}]");
                    return dbRet;
                }
                dbRet = DBMgrRetCode.Success;
            }
            catch (Exception exception)
            {
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBSourceSlotControlItems", exception);
            }
            finally
            {
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.ReadDBSourceSlotControlItems CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotControlItems End. ret[{dbRet}]");
            return dbRet;
        }

        /// <summary>
        /// ReadDBSourceSlotControlItemSave
        /// </summary>
        /// <param name="sdr"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected bool ReadDBSourceSlotControlItemSave(SqlDataReader sdr, Object obj)
        {
            // Turns the current reader row into a SlotInfo and appends it to the list passed in as
            // obj. It returns false on any exception, including a failed cast of obj or of a
            // column value.
            bool retRead = false;
            try
            {
                Object objTmp = null;

                System.Collections.Generic.List<SlotInfo> saveItems = (System.Collections.Generic.List<SlotInfo>)obj;

                SlotInfo item = new SlotInfo();
                if (item == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.ReadDBSourceSlotControlItemSave new error.");
                    return false;
                }

                // The ID column is cast directly with no DBNull check. A NULL in this column
                // throws InvalidCastException, which the catch turns into a false return.
                item.SlotSourceID = (int)sdr[DBTableProjectorSourceSlotInfoControl[1]];

                // When the name is NULL, SlotSourceName keeps the value SlotInfo starts with,
                // because the field is assigned only when the column holds data.
                objTmp = sdr[DBTableProjectorSourceSlotInfoControl[3]];
                if (!DBNull.Value.Equals(objTmp)) { item.SlotSourceName = ((string)objTmp); }

                objTmp = sdr[DBTableProjectorSourceSlotInfoControl[5]];
                // When the parameter is NULL, SlotSourceParam is likewise left at its initial
                // value. The cast to int requires the column to hold an int.
                if (!DBNull.Value.Equals(objTmp)) { item.SlotSourceParam = ((int)objTmp); }

                // The item is added only after all three columns have been read, so a row that
                // throws partway is not added to the list.
                saveItems.Add(item);

                retRead = true;
            }
            catch (Exception exception)
            {
                retRead = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBSourceSlotControlItemSave", exception);
            }
            return retRead;
        }

        /// <summary>
        /// ReadDBSourceSlotItems
        /// </summary>
        /// <returns></returns>
        public DBMgrRetCode ReadDBSourceSlotItems(int itemID, ref System.Collections.Generic.List<int> slotIDs)
        {
            // Collects the slot IDs linked to one item. Like the control read, it appends to
            // slotIDs without clearing it first.
            DBMgrRetCode dbRet = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotItems Start.");
            try
            {
                dbRet = OpenDB(true);
                if (dbRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.ReadDBSourceSlotItems Open Error. [{dbRet}]");
                    return DBMgrRetCode.DBOpenError;
                }

                // Read SourceSlot
                StringBuilder sqlSelect = new StringBuilder("");
                DBAccessRetCode dbAccessRet = DBAccessRetCode.Unknown;

                sqlSelect.Clear();
                // Selects the link rows whose item column, index 3, equals itemID. Here the ID is
                // formatted unquoted, unlike the quoted value used by WriteDBSourceSlotItem.
                sqlSelect.AppendFormat("SELECT * FROM {0} WHERE {1}={2};",
                    DBTableProjectorSourceSlotInfo[0],
                    DBTableProjectorSourceSlotInfo[3], itemID);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotItems SqlCmd[{sqlSelect}]");

                // ReadDBSourceSlotItemSave receives slotIDs as obj and adds one entry per row that
                // has a non-NULL slot ID.
                dbAccessRet = RunSqlCommandReaderRecordDatas(sqlSelect.ToString(), slotIDs, ReadDBSourceSlotItemSave);
                if (dbAccessRet != DBAccessRetCode.Success)
                {
                    dbRet = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotItems SqlCmd ret[{dbAccessRet}]");
                    return dbRet;
                }
                dbRet = DBMgrRetCode.Success;
            }
            catch (Exception exception)
            {
                dbRet = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBSourceSlotItems", exception);
            }
            finally
            {
                DBMgrRetCode dbRetClose = CloseDB();
                if (dbRetClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.ReadDBSourceSlotItems CloseMonitorDB Error. [{dbRetClose}]");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, $"DataBaseMgr.ReadDBSourceSlotItems End. ret[{dbRet}]");
            return dbRet;
        }
        /// <summary>
        /// ReadDBSourceSlotItemSave
        /// </summary>
        /// <param name="sdr"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected bool ReadDBSourceSlotItemSave(SqlDataReader sdr, Object obj)
        {
            // Reads only the slot column, index 5, from the current row and appends it to the
            // List<int> passed as obj.
            bool retRead = false;
            try
            {
                Object objTmp = null;

                System.Collections.Generic.List<int> saveItems = (System.Collections.Generic.List<int>)obj;

                objTmp = sdr[DBTableProjectorSourceSlotInfo[5]];
                // A NULL slot ID is skipped rather than added, yet the row still counts as read
                // because retRead is set to true below. For example, rows holding slot IDs 4, NULL
                // and 9 produce the list [4, 9].
                if (DBNull.Value.Equals(objTmp) == false)
                {
                    saveItems.Add((int)(objTmp));
                }

                // Success here means that this row was handled, whether or not a value was added
                // to the list.
                retRead = true;
            }
            catch (Exception exception)
            {
                retRead = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBSourceSlotItemSave", exception);
            }
            return retRead;
        }
    }
}
