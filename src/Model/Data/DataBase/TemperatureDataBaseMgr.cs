/*
 * Keeps a SQL Server log of projector temperature readings. It creates the database file and its
 * two tables when they are missing, checks the stored version records, and queues incoming
 * readings in memory. Queued readings are written or deleted one per background step, or all at
 * once before a read. Table schemas live in string arrays, and every SQL statement indexes those
 * arrays by position. Initialize must run first, because it creates the queue and starts the
 * background task. Readers stop that task, flush the queue through WriteQueueTemperatureDatas,
 * query, and then restart it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// Derives from AbstractDataBaseAccess and uses its helpers throughout: open and close, the SQL
    /// runners and the background-task requests. This class supplies the schema arrays, the record
    /// queue, and the overrides DBBackGroundProcessAction and WriteQueueAllDatas. Each public
    /// operation opens the database, runs its statement and closes it again in a finally block.
    /// </summary>
    internal class TemperatureDataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Age limit in days that OptimizationDB passes to DeleteDBOldTemperatureItem. Readings
        /// dated before midnight of the day this many days before the server's current date are
        /// deleted.
        /// </summary>
        private const int DeleteOldScheduleDays = 30;

        /// <summary>
        /// Schema for the name/value table that holds the product name, the version records and the
        /// identity GUID. Both schema arrays share one layout: index 0 is the table name, each odd
        /// index is a column name and the next even index is its SQL definition. Here [1] is Name
        /// and [3] is Value, and the query builders use these fixed indexes, so inserting a column
        /// shifts every one of them.
        /// </summary>
        private static string[] DBTableEnvironmentBasicInfo = new string[]{ "EnvironmentBasicInfo",
                                                                        "Name", "nvarchar(256) PRIMARY KEY NOT NULL",
                                                                        "Value", "nvarchar(256) NOT NULL" };

        /// <summary>
        /// Schema for the reading log. By the shared layout, [1] is ItemIndex, [3] ItemID, [5]
        /// DateTime, [7] Temperature and [9] TemperatureLevel; these indexes are hard-coded in
        /// every statement and in ReadDBTemperatureItemSave. ItemIndex is an IDENTITY primary key,
        /// so the server numbers the rows and inserts never supply it; ReadDBTemperatureItem pages
        /// on it.
        /// </summary>
        private static string[] DBTableProjectorTempLog = new string[]{ "ProjectorTempLog",
                                                                        "ItemIndex", "bigint NOT NULL PRIMARY KEY IDENTITY",
                                                                        "ItemID", "int NOT NULL",
                                                                        "DateTime", "datetime NOT NULL",
                                                                        "Temperature", "float NOT NULL",
                                                                        "TemperatureLevel", "int NOT NULL" };

        /// <summary>
        /// Task started by Initialize through DBBackGroundProcessAsync and waited on by
        /// UnInitialize. It is never reset to null in this class, so a later Initialize keeps the
        /// first task instead of starting another.
        /// </summary>
        private Task BackGroundTask = null;
        /// <summary>
        /// In-memory queue of DataBaseMgrItem entries. SetDBTemperatureItem fills it;
        /// DBBackGroundProcessTempLog takes one entry per call and WriteQueueTemperatureDatas takes
        /// all of them. InitialieQueue creates it once, and it is kept across repeated Initialize
        /// calls together with any entries still inside.
        /// </summary>
        DataBaseDataQueue ProjectorTempepratureDatas;
        /// <summary>
        /// Key counter for queued items. SetDBTemperatureItem post-increments it, so keys run 0, 1,
        /// 2 and so on. In C#'s default unchecked arithmetic, the key after int.MaxValue wraps to
        /// int.MinValue.
        /// </summary>
        private int queueKey;

        /// <summary>
        /// Schemas indexed by DBTableIndex: position 0 must stay EnvironmentBasicInfo and position
        /// 1 must stay ProjectorTempLog. CreateTable and DeleteTable cast the enum value straight
        /// to an index into this array.
        /// </summary>
        private string[][] DBTableData = new string[][]{ DBTableEnvironmentBasicInfo,
                                                         DBTableProjectorTempLog,
        };

        /// <summary>
        /// Initial records as [name, value, ...] rows, inserted by InitEnvSettingTable when a new
        /// database is built. CheckDBVersion reads rows 0 to 2 and the GUID methods use row 3, all
        /// by fixed index, so the row order must not change. InitEnvSettingTable skips any row
        /// whose value is empty.
        /// </summary>
        private string[][] EnvironmentBasicInfoTableRecordData = new string[][]{ new string[]{ "ProductName", "Mivolix Projector Management", "" },
                                                                                 new string[]{ "DBVersion", "500", "" },
                                                                                 new string[]{ "DBInternalVersion", "520", "" },
                                                                                 new string[]{ "DBIdentityGUID", "{7268931B-5869-40ee-B4E5-C7795E050BBF}", "" },
        };

        /// <summary>
        /// Picks a table in CreateTable and DeleteTable. Unspecified (-1) means every table; both
        /// loops skip it with the '&gt; -1' test, so it never indexes DBTableData. The other
        /// members run EnvironmentBasicInfo then ProjectorTempLog, which is also the order tables
        /// are created.
        /// </summary>
        private enum DBTableIndex
        {
            Unspecified = -1,
            EnvironmentBasicInfo,
            ProjectorTempLog,
        }

        /// <summary>
        /// Builds the data and log file paths by joining folderPath to the base-class file names
        /// with a backslash. A folderPath that already ends in a separator therefore gets a doubled
        /// one. The instance name comes from the app settings and is null when the key is absent,
        /// because AppSettings returns null for a missing key.
        /// </summary>
        public TemperatureDataBaseMgr(string folderPath)
        {
            DBName = "DALRETRO_TemperatureInfo";
            dbFileName = folderPath + "\\" + DBFileName;
            dbLogFileName = folderPath + "\\" + DBLogFileName;
            localDBInstanceName = System.Configuration.ConfigurationManager.AppSettings["Debug.LocalDBInstanceName.Value"];
        }

        /// <summary>
        /// Temperature DB 基本情報をクリアする。
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode Initialize()
        {
            // Runs start-up in a fixed order. It clears the end flag, makes the lock and the
            // queue, starts the background task, and creates the database file if it is absent. It
            // then opens with retries, creates missing tables and checks the version records. Each
            // failure returns its own code, and the finally block closes the database on every
            // path, early returns included.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.Initialize Start."));

            try
            {
                // Reverses the true value that UnInitialize sets, so an end request from an
                // earlier session does not carry into this one.
                this.DataBaseProcessEnd = false;

                if (this.lockBackGroundTaskStatus == null)
                {
                    this.lockBackGroundTaskStatus = new object();
                }
                if (this.lockBackGroundTaskStatus == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize lockBackGroundTaskStatus Error."));
                    return DBMgrRetCode.Fail;
                }
                this.IsLockBackGroundTaskStatusStopped = false;

                // The queue is created before the background task starts.
                // DBBackGroundProcessTempLog reads ProjectorTempepratureDatas on every step and
                // would fail on a null queue.
                ret = this.InitialieQueue();
                if (ret != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.Fail;
                }

                // A task is started only when none exists, so repeated Initialize calls share one
                // task. The task is already running while the file checks, CreateDB and the
                // version checks below execute.
                if (this.BackGroundTask == null)
                {
                    this.BackGroundTask = DBBackGroundProcessAsync(this);
                }
                if (this.BackGroundTask == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize DBBackGroundProcessAsync Error."));
                    return DBMgrRetCode.Fail;
                }

                DBAccessRetCode isExists = DBAccessRetCode.NotExistFile;
                // A missing file triggers a full rebuild through CreateDB. Any CreateDB failure is
                // reported to the caller as NotExistFile, whatever code CreateDB itself returned.
                isExists = IsExistsDBFile(dbFileName);
                if (isExists != DBAccessRetCode.ExistFile)
                {
                    ret = CreateDB();
                    if (ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize IsExistsDBFile Error. [{0}]", isExists));
                        return DBMgrRetCode.NotExistFile;
                    }
                }

                // CreateDB closes the database it used, so it is opened again here. InitDataBase
                // and CheckDBVersion below both run on this connection.
                ret = RetryOpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.DBOpenError;
                }

                // Without the force flag, this creates only the tables that are missing and
                // inserts no records, so an existing database keeps its data. Right after
                // CreateDB, the only missing table is ProjectorTempLog, because CreateDB made only
                // EnvironmentBasicInfo.
                ret = InitDataBase();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("temperaturedatabasemgr.initialize initialization error. [{0}]", ret));
                    return DBMgrRetCode.InitializationError;
                }

                // DBVersionUpError is passed through unchanged. Every other failure, a wrong
                // product name included, becomes DBVersionError.
                ret = CheckDBVersion();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize CheckProductNameVersion Error. [{0}]", ret));
                    if (ret == DBMgrRetCode.DBVersionUpError)
                    {
                        return DBMgrRetCode.DBVersionUpError;
                    }
                    return DBMgrRetCode.DBVersionError;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.Initialize", e);
            }
            finally
            {
                // Runs on success, failure and early return alike, so Initialize never leaves the
                // database open. The background task started above keeps running even when
                // Initialize fails.
                DBMgrRetCode closeRet = this.CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }

        //正常終了;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.Initialize End. [{0}]", ret));
            return ret;
        }


        /// <summary>
        /// Temperature DB 基本情報を解放する。
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode UnInitialize()
        {
            // Sets DataBaseProcessEnd, then blocks until the background task completes. Task.Wait
            // rethrows a faulted task's exception wrapped in AggregateException, and the catch
            // turns that into ExceptionError. BackGroundTask stays set afterwards, so a later
            // Initialize sees it non-null and does not start a new task.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;

            try
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.UnInitialize Start."));

                this.DataBaseProcessEnd = true;

                if (this.BackGroundTask != null)
                {
                    this.BackGroundTask.Wait();
                }

                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.UnInitialize", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.UnInitialize End. [{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Temperature DB 初期化する。
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode CreateDB()
        {
            // Rebuilds the database from nothing. It removes any old file, creates a new one, then
            // creates the EnvironmentBasicInfo table and its initial records through
            // CreateDBInitSetting. Only EnvironmentBasicInfo is made here; the InitDataBase call
            // that Initialize makes next adds ProjectorTempLog.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            
            try
            {
                // A failed delete is only logged at trace level and creation still goes on, so an
                // absent old file does not stop a rebuild.
                ret = DeleteDBFile();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateDB DeleteDBFile() ret[{0}]", ret));
                }

                // A failed file creation and a failed initial setup both come back as DBOpenError,
                // so the returned code does not tell them apart.
                ret = CreateDBFile();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateDB CreateDBFile() ret[{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }



                ret = CreateDBInitSetting();
                if (ret != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.DBOpenError;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.CreateTemperatureDB", e);
            }
            return ret;
        }

        /// <summary>
        /// DB 初期化 設定情報を行う。
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode CreateDBInitSetting()
        {
            // Opens the new database with retries and forces InitDataBase to create
            // EnvironmentBasicInfo and insert the initial records. The finally block closes the
            // database whatever happened. A failure in either the open or the setup comes back as
            // DBOpenError.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            try
            {
                ret = RetryOpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.DBOpenError;
                }

                ret = this.InitDataBase(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateTemperatureDBInitSetting InitDataBase ret[{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.CreateTemperatureDBInitSetting", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.CreateTemperatureDBInitSetting CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }
            return ret;
        }

        /// <summary>
        /// DB初期化情報の登録を行う。
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode InitDataBase(bool isForciblyInitFlag = false)
        {
            // Works in two modes. With isForciblyInitFlag true, it targets only
            // EnvironmentBasicInfo and then inserts the initial records. With false, it passes
            // Unspecified, so CreateTable creates every missing table and no records are written.
            // The caller must already hold an open database, since this method neither opens nor
            // closes it.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.InitDataBase Start.");

            try
            {
                DBMgrRetCode tableRet = DBMgrRetCode.Unknown;
                DBTableIndex targetIndex = DBTableIndex.Unspecified;
                if (isForciblyInitFlag == true)
                {
                    targetIndex = DBTableIndex.EnvironmentBasicInfo;
                }
                tableRet = this.CreateTable(targetIndex);
                if (tableRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.InitDataBase CreateTable Error. ret[{0}]", tableRet));
                    return DBMgrRetCode.Fail;
                }

                // Records are inserted only in forced mode, right after CreateDB has made the
                // table on a new file, so this path starts from an empty table.
                if (isForciblyInitFlag == true)
                {
                    tableRet = this.InitEnvSettingTable();
                    if (tableRet != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.InitDataBase InitEnvSettingTable Error. ret[{0}]", tableRet));
                        return DBMgrRetCode.Fail;
                    }
                }

                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.InitDataBase", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.InitDataBase End. ret[{0}]", ret));
            return ret;
        }

        private AbstractDataBaseAccess.DBMgrRetCode DeleteTable(DBTableIndex createDBTableIndex = DBTableIndex.Unspecified)
        {
            // Mirrors CreateTable. With Unspecified it drops every table that exists; otherwise it
            // drops only the chosen one, so ProjectorTempLog gives 'DROP TABLE ProjectorTempLog;'.
            // Absent tables are skipped without error. A failed drop sets Fail but the loop still
            // tries the remaining tables, and a result still Unknown at the end becomes Success.
            // It needs an already open database.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.DeleteTable Start.");

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode tableExist = DBAccessRetCode.Unknown;
                int resultCount = 0;
                foreach (DBTableIndex IndexVal in Enum.GetValues(typeof(DBTableIndex)))
                {
                    if ((int)IndexVal > -1)
                    {
                        if ((createDBTableIndex != DBTableIndex.Unspecified)
                            && (createDBTableIndex != IndexVal))
                        {
                            continue;
                        }

                        string DBTableName = DBTableData[(int)IndexVal][0];

                        tableExist = IsExistTable(DBTableName);
                        if (tableExist != DBAccessRetCode.ExistTable)
                        {
                            continue;
                        }
                        cmdStr.Clear();
                        cmdStr.AppendFormat("DROP TABLE {0};", DBTableName);

                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteTable SqlCmd[{0}]", cmdStr));
                        tableExist = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                        if (tableExist != DBAccessRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteTable SqlCmd ret[{0}]", tableExist));
                            ret = DBMgrRetCode.Fail;
                            continue;
                        }
                    }
                }
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.DeleteTable", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteTable End. ret[{0}]", ret));
            return ret;
        }

        private AbstractDataBaseAccess.DBMgrRetCode CreateTable(DBTableIndex createDBTableIndex = DBTableIndex.Unspecified)
        {
            // Builds and runs one CREATE TABLE for each selected table that does not exist yet. An
            // existing table is skipped, so its definition and data are left as they are even if
            // the schema array has changed. A failed statement sets Fail and the loop continues;
            // if nothing failed, the Unknown start value becomes Success. It needs an already open
            // database.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.CreateTable Start.");

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                int cnt = 0;

                DBAccessRetCode tableExist = DBAccessRetCode.Unknown;

                int resultCount = 0;
                foreach (DBTableIndex IndexVal in Enum.GetValues(typeof(DBTableIndex)))
                {
                    if ((int)IndexVal > -1)
                    {
                        if ((createDBTableIndex != DBTableIndex.Unspecified)
                            && (createDBTableIndex != IndexVal))
                        {
                            continue;
                        }

                        cnt = 0;
                        string[] tableData = DBTableData[(int)IndexVal];
                        tableExist = IsExistTable(tableData[0]);
                        if (tableExist == DBAccessRetCode.ExistTable)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateTable ExistTable [{0}]", tableData[0]));
                            continue;
                        }

                        // Walks the schema array by position. Index 0 opens the statement, each
                        // odd index appends a column name, and each even index appends '
                        // definition,'. For EnvironmentBasicInfo this gives 'CREATE TABLE
                        // EnvironmentBasicInfo (Name nvarchar(256) PRIMARY KEY NOT NULL,Value
                        // nvarchar(256) NOT NULL,' before the trim below.
                        foreach (string tableDatum in tableData)
                        {
                            if (cnt == 0)
                            {
                                cmdStr.Clear();
                                cmdStr.AppendFormat("CREATE TABLE {0} (", tableDatum);
                            }
                            else if (cnt % 2 == 1)
                            {
                                cmdStr.AppendFormat("{0}", tableDatum);
                            }
                            else
                            {
                                cmdStr.AppendFormat(" {0},", tableDatum);
                            }
                            cnt++;
                        }
                        // Drops the trailing comma left by the last definition and closes the
                        // column list, which ends the statement as '...NOT NULL);'. The array must
                        // have an odd length and end on a definition; otherwise this trim cuts the
                        // last character off a column name.
                        cmdStr.Remove(cmdStr.Length - 1, 1);
                        cmdStr.Append(");");
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateTable SqlCmd[{0}]", cmdStr));
                        tableExist = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                        if (tableExist != DBAccessRetCode.Success)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateTable SqlCmd ret[{0}]", tableExist));
                            ret = DBMgrRetCode.Fail;
                            continue;
                        }
                    }
                }
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.CreateTable", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CreateTable End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// 最適化処理を行う。
        /// </summary>
        /// <param name="monitorItemIDs">接続されているプロジェクタの ITEM ID リスト</param>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode OptimizationDB(List<int> monitorItemIDs)
        {
            // Prunes the reading log in two passes: first rows of projectors absent from
            // monitorItemIDs, then rows older than DeleteOldScheduleDays. The results of the
            // per-projector deletes are ignored, so the returned code comes from the age-based
            // delete alone. Neither pass stops the background task or flushes the queue.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown; 
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.OptimizationDB Start."));

            try
            {
                ret = DBMgrRetCode.Success;
                //無効なプロジェクタの削除
                if(string.Compare(System.Configuration.ConfigurationManager.AppSettings["Debug.DB.Optimization.Invalid.Enabled"], "true") == 0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.OptimizationDB Skip"));
                    return ret;
                }

                List<int> itemIDs = new List<int>();
                // A -1 result skips the per-projector pass, but the age-based delete still runs.
                // For example, if the log holds ItemIDs 1, 2 and 5 and monitorItemIDs is [1, 5],
                // only the rows of ItemID 2 are deleted. A null monitorItemIDs throws on Contains
                // only when the log holds at least one ItemID, and the catch then returns
                // ExceptionError.
                if (GetDBTemperatureMonitorItemIDs(itemIDs) != -1)
                {
                    foreach (int itemID in itemIDs)
                    {
                        if (monitorItemIDs.Contains(itemID) == false)
                        {
                            DeleteDBTemperatureItem(itemID);
                        }
                    }
                }
                // Delete Old 30days Temperature Data
                ret = DeleteDBOldTemperatureItem(DeleteOldScheduleDays);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.OptimizationDB DeleteDBOldTemperatureItem Error."));
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.OptimizationDB", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.OptimizationDB End. ret[{0}]", ret));
            return ret;
        }



        /// <summary>
        /// DB を書き込む。
        /// </summary>
        /// <returns></returns>
        protected override bool DBBackGroundProcessAction()
        {
            // Handles at most one queued item per call through DBBackGroundProcessTempLog and
            // inverts its result. It returns false after an item was written or deleted, and true
            // when the queue was empty or the step failed.
            bool isExistQueue = true;
            if (this.DBBackGroundProcessTempLog() == true)
            {
                isExistQueue = false;
            }

            return isExistQueue;
        }

        /// <summary>
        /// Temperature データキャッシュクリア
        ///     Queue 初期化処理
        /// </summary>
        /// <returns></returns>
        private DBMgrRetCode InitialieQueue()
        {
            // Creates the queue only on the first call; later calls keep the existing instance and
            // any items still in it.
            DBMgrRetCode ret = DBMgrRetCode.Success;
            if (ProjectorTempepratureDatas == null)
                ProjectorTempepratureDatas = new DataBaseDataQueue();

            if (ProjectorTempepratureDatas == null)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.Initialize ProjectorTempepratureItemDatas Error."));
                return DBMgrRetCode.Fail;
            }
            return ret;
        }

        /// <summary>
        /// Temperature データキャッシュの全データを書き込む。
        ///     Queue に溜めこんだものを書き込む処理
        /// </summary>
        /// <returns></returns>
        protected override bool WriteQueueAllDatas()
        {
            // Drains the whole queue through WriteQueueTemperatureDatas and reduces its code to a
            // bool that is true only on Success. WriteQueueTemperatureDatas refuses to run unless
            // the background status is Stopped or Terminating, so a call in any other state
            // returns false without writing.
            bool ret = true;
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode writeRet = DBMgrRetCode.Unknown;
                writeRet = WriteQueueTemperatureDatas();
                if (writeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteQueueAllDatas WriteQueueTemperatureItemBasicDatas ret[{0}]", writeRet));
                    ret = false;
                }
            }
            catch
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteQueueAllDatas Exception."));
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// DB 固有のGUIDを取得する。
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>成功：true / 失敗：false</returns>
        public bool GetDBIdentityGUID(out string guid)
        {
            // Reads the DBIdentityGUID record, row 3 of EnvironmentBasicInfoTableRecordData, after
            // a plain OpenDB and without stopping the background task. guid starts as an empty
            // string, then takes the value read, and can come back null when the read fails. The
            // result is true only when the read reported no error and the value is not null.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBIdentityGUID Start."));

            bool retGUID = false;
            guid = "";
            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetDBIdentityGUID Open Error. [{0}]", ret));
                    return retGUID;
                }
                bool errFlag;
                guid = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[3][0], out errFlag);
                if (errFlag == false && guid != null)
                {
                    retGUID = true;
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.GetDBIdentityGUID", e);
            }
            finally
            {
                DBMgrRetCode closeRet = this.CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetDBIdentityGUID CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBIdentityGUID End. ]"));
            return retGUID;
        }

        /// <summary>
        /// DB 固有のGUIDを設定する。
        /// </summary>
        /// <param name="newGUID"></param>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode SetDBIdentityGUID(string newGUID)
        {
            // Writes a new DBIdentityGUID value. The background task is asked to stop first and is
            // asked to start again in finally on every path, early returns included, with true on
            // both calls. Queued readings are flushed before the GUID write; a flush failure is
            // recorded as Fail but does not prevent the write. The result is Success only when the
            // open, the flush and the write all succeeded.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.SetDBIdentityGUID Start.");

            try
            {
                DBMgrRetCode resultRet = DBMgrRetCode.Unknown;

                if (DemandDBBackGroundProcessStop(true) != true)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBIdentityGUID Error."));
                    return DBMgrRetCode.Fail;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBIdentityGUID Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                resultRet = WriteQueueTemperatureDatas();
                if (resultRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBIdentityGUID WriteQueueTemperatureDatas ret[{0}]", resultRet));
                    ret = DBMgrRetCode.Fail;
                }

                // Passes the fixed key name by ref; WriteEnvBasicInfoTableRecordValue only reads
                // its ref arguments, so the shared array entry stays unchanged. Because the write
                // is a MERGE, an existing GUID row is updated and a missing one is inserted.
                resultRet = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[3][0], ref newGUID);
                if (resultRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBIdentityGUID WriteEnvBasicInfoTableRecordValue ret[{0}]", resultRet));
                    ret = DBMgrRetCode.Fail;
                }

                if (ret != DBMgrRetCode.Fail)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.SetDBIdentityGUID", e);
            }
            finally
            {
                DBMgrRetCode closeRet = this.CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBIdentityGUID CloseTemperatureDB Error. [{0}]", closeRet));
                }
                DemandDBBackGroundProcessStart(true);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.SetApplicationPassword End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// DBのバージョンをチェックする。
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode CheckDBVersion()
        {
            // Compares stored records with the expected values in
            // EnvironmentBasicInfoTableRecordData. A ProductName mismatch sets Fail but checking
            // continues, and a DBVersion mismatch also sets Fail. When DBVersion matches,
            // DBInternalVersion is only read, never compared, and a read error yields
            // DBVersionUpError, which overrides any earlier product-name Fail. A missing record
            // reads as null and counts as a mismatch. It needs an open database.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.CheckTemperatureDBVersion Start.");

            try
            {
                ret = DBMgrRetCode.Success;
                string data = null;
                bool errFlag = false;
                data = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[0][0], out errFlag);
                if (data != EnvironmentBasicInfoTableRecordData[0][1])
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CheckTemperatureDBVersion ProductName Error. data[{0}]", data));
                    ret = DBMgrRetCode.Fail;
                }
                data = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[1][0], out errFlag);
                if (data == EnvironmentBasicInfoTableRecordData[1][1])
                {
                    data = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[2][0], out errFlag);
                    if (errFlag)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CheckTemperatureDBVersion DBInternalVersion Read Error."));
                        ret = DBMgrRetCode.DBVersionUpError;
                    }
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CheckTemperatureDBVersion DBVersion Error. data[{0}]", data));
                    ret = DBMgrRetCode.Fail;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.CheckTemperatureDBVersion", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CheckTemperatureDBVersion End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// DB 環境固有テーブルに値を設定する
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode WriteEnvBasicInfoTableRecordValue(ref string name, ref string value)
		{
            // Upserts one name/value record with a single MERGE. For name 'DBVersion' and a
            // converted value v, the statement is 'MERGE INTO EnvironmentBasicInfo AS A USING
            // (SELECT N'DBVersion' AS Name, N'v' AS Value) AS B ON (A.Name = B.Name) WHEN MATCHED
            // THEN UPDATE SET Value = B.Value WHEN NOT MATCHED THEN INSERT (Name,Value) VALUES (
            // B.Name, B.Value );'. A null name or value returns Fail before any SQL runs. It needs
            // an open database.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue Start.");

            try
            {
                if (name == null || value == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue Param Error."));
                    return ret;
                }

                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;
                int resultCount = 0;
                StringBuilder cmdStr = new StringBuilder("");
                StringBuilder mergetargettable = new StringBuilder("");
                StringBuilder usingtable = new StringBuilder("");
                StringBuilder onclause = new StringBuilder("");
                StringBuilder matchedcaluse = new StringBuilder("");
                StringBuilder notmatchedcluase = new StringBuilder("");

                //USING SQL 構文
                mergetargettable.AppendFormat("{0} AS A", DBTableEnvironmentBasicInfo[0]);
                // Both strings pass through ConvertDBApostrophe before going into the N'...'
                // literals. The N prefix keeps them as Unicode text, to match the nvarchar
                // columns.
                usingtable.AppendFormat("(SELECT N'{0}' AS {1}, N'{2}' AS {3}) AS B",
                                                                            ConvertDBApostrophe( name),    DBTableEnvironmentBasicInfo[1],
                                                                            ConvertDBApostrophe( value ),    DBTableEnvironmentBasicInfo[3]);
                onclause.AppendFormat("(A.{0} = B.{1})",
                                                            DBTableEnvironmentBasicInfo[1], DBTableEnvironmentBasicInfo[1]);
                matchedcaluse.AppendFormat("UPDATE SET {0} = B.{1}",
                                                            DBTableEnvironmentBasicInfo[3], DBTableEnvironmentBasicInfo[3]);
                notmatchedcluase.AppendFormat("INSERT ({0},{1}) VALUES ( B.{2}, B.{3} )",
                                                            DBTableEnvironmentBasicInfo[1], DBTableEnvironmentBasicInfo[3],
                                                            DBTableEnvironmentBasicInfo[1], DBTableEnvironmentBasicInfo[3] );
                cmdStr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                            mergetargettable, usingtable, onclause, matchedcaluse, notmatchedcluase);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue SqlCmd ret[{0}]", resultRetCode));
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteEnvBasicInfoTableRecordValue End. ret[{0}]", ret));
            return ret;
		}

        /// <summary>
        /// DB 環境固有テーブルに値を取得する
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="errFlag"></param>
        /// <returns></returns>
        private string GetEnvironmentBasicInfoRecordData(string keyName, out bool errFlag)
		{
            // Reads the Value of one EnvironmentBasicInfo record; for example, keyName 'DBVersion'
            // runs 'SELECT Value FROM EnvironmentBasicInfo WHERE Name = 'DBVersion';'. The callers
            // in this class pass the fixed names from EnvironmentBasicInfoTableRecordData. It
            // needs an open database.
            string retData = null;
            errFlag = false;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetEnvironmentBasicInfoRecordData Start. keyName[{0}]", keyName));

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                string readResult = null;

                cmdStr.Clear();
                cmdStr.AppendFormat("SELECT {0} FROM {1} WHERE {2} = '{3}';",
                    DBTableEnvironmentBasicInfo[3], DBTableEnvironmentBasicInfo[0],
                    DBTableEnvironmentBasicInfo[1], keyName);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetEnvironmentBasicInfoRecordData SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandReaderOneData(cmdStr.ToString(), ref readResult);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetEnvironmentBasicInfoRecordData SqlCmd ret[{0}]", resultRetCode));
                    errFlag = true;
                    retData = null;
                }
                // This assignment also runs after a failed query, so the returned string is
                // whatever readResult holds. errFlag, not the string, is the failure signal, which
                // is why callers test both.
                retData = readResult;
            }
            catch (Exception e)
            {
                errFlag = true;
                retData = null;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.CheckTemperatureDBVersion", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.CheckTemperatureDBVersion End. ret[{0}]", retData));

            return retData;
        }
      
        /// <summary>
        /// DB 初期設定テーブルの初期化を行う
        /// </summary>
        private AbstractDataBaseAccess.DBMgrRetCode InitEnvSettingTable()
        {
            // Inserts each initial record with an INSERT that has no column list, so the values
            // must stay in table column order, Name then Value. For example, row 1 gives 'INSERT
            // INTO EnvironmentBasicInfo VALUES(N'DBVersion',N'500');'. A failed insert, such as
            // one whose Name already exists under the PRIMARY KEY, sets Fail, but the remaining
            // rows are still tried.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr..InitEnvSettingTable Start.");

            try
            {
                StringBuilder cmdstr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;
                int resultCount = 0;
                foreach (string[] datas in EnvironmentBasicInfoTableRecordData)
                {
                    if (string.IsNullOrEmpty(datas[1]) == true)
                        continue;

                    cmdstr.Clear();
                    cmdstr.AppendFormat("INSERT INTO {0} VALUES(N'{1}',N'{2}');",
                                                DBTableEnvironmentBasicInfo[0], ConvertDBApostrophe( datas[0]), ConvertDBApostrophe( datas[1]));
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr..InitEnvSettingTable SqlCmd[{0}]", cmdstr));
                    resultRetCode = RunSqlCommandNonQuery(cmdstr.ToString(), ref resultCount);
                    if (resultRetCode != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr..InitEnvSettingTable SqlCmd ret[{0}]", resultRetCode));
                        ret = DBMgrRetCode.Fail;
                        continue;
                    }
                }
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr..InitEnvSettingTable", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr..InitEnvSettingTable End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Temperature 情報を設定する
        /// </summary>
        /// <param name="itemProcess"></param>
        /// <param name="tempInfo"></param>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode SetDBTemperatureItem(DataBaseMgrItem.ItemProcess itemProcess, TemperatureInfo tempInfo)
        {
            // Queues a reading instead of writing it. The TemperatureInfo is copied into a new
            // instance through Copy, wrapped with the next queueKey and the requested ItemProcess,
            // and handed to the queue. The finally block asks the background task to start on
            // every path, even after a null tempInfo or a queue failure. Initialize must have
            // created the queue; otherwise SetData throws and the catch returns ExceptionError.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.SetDBTemperatureItem Start.");

            try
            {
                DBMgrRetCode writeret = DBMgrRetCode.Unknown;
                if (tempInfo == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBTemperatureItem tempInfo Error."));
                    return DBMgrRetCode.Fail;
                }

                DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                if (dataBaseMgrItem == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBTemperatureItem dataBaseMgrItem(tempInfo) Error."));
                    return DBMgrRetCode.Fail;
                }

                //登録情報
                dataBaseMgrItem.id = queueKey++;
                dataBaseMgrItem.itemProcess = itemProcess;

                //Info<==>DataBaseMgrItems 情報変換
                TemperatureInfo dataBaseMgrItemData = new TemperatureInfo();
                if (dataBaseMgrItemData != null)
                {
                    dataBaseMgrItemData.Copy(ref tempInfo);
                    dataBaseMgrItem.data = dataBaseMgrItemData;

                    if (ProjectorTempepratureDatas.SetData(dataBaseMgrItem.id, dataBaseMgrItem, true) != true)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.SetDBTemperatureItem ProjectorTempepratureDatas.SetData ret[{0}]", writeret));
                        return DBMgrRetCode.Fail;
                    }
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.SetDBTemperatureItem", e);
            }
            finally
            {
                DemandDBBackGroundProcessStart();
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.SetDBTemperatureItem End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Temperature 情報を DB に書き込む。
        /// </summary>
        /// <param name="tempInfo"></param>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode WriteDBTemperatureTable(TemperatureInfo tempInfo)
        {
            // Writes one reading with a MERGE keyed on ItemID and DateTime. If a row for that
            // projector and timestamp exists, its columns are updated; otherwise a new row is
            // inserted and the server assigns ItemIndex. Every value is placed as a quoted
            // literal, and SQL Server converts it to the column type. The method opens and closes
            // the database itself.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.WriteDBTemperatureTable Start.");

            try
            {
               if (tempInfo ==null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable Error."));
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder cmdstr = new StringBuilder("");

                StringBuilder mergetargettable = new StringBuilder("");
                StringBuilder usingtable = new StringBuilder("");
                StringBuilder onclause = new StringBuilder("");
                StringBuilder matchedcaluse = new StringBuilder("");
                StringBuilder notmatchedcluase = new StringBuilder("");

                mergetargettable.AppendFormat("{0} AS A",
                                            DBTableProjectorTempLog[0]);

                usingtable.AppendFormat("(SELECT ");
                usingtable.AppendFormat("'{0}' AS {1}, ", tempInfo.ItemID, DBTableProjectorTempLog[3]);
                // DateTime goes through ConvertDateTimeDataIso8601StringDateTime, the same helper
                // ReadDBTemperatureItem uses for its date filter.
                usingtable.AppendFormat("'{0}' AS {1}, ", ConvertDateTimeDataIso8601StringDateTime(tempInfo.DateTime), DBTableProjectorTempLog[5]);
                // AppendFormat formats the double Temperature with the current culture, because no
                // format provider is given.
                usingtable.AppendFormat("'{0}' AS {1}, ", tempInfo.Temperature, DBTableProjectorTempLog[7]);
                usingtable.AppendFormat("'{0}' AS {1} ", tempInfo.TemperatureLevel, DBTableProjectorTempLog[9]);
                usingtable.AppendFormat(") AS B");

                // Match condition: a second reading with the same ItemID and DateTime overwrites
                // Temperature and TemperatureLevel instead of adding another row.
                onclause.AppendFormat("(A.{0} = B.{0} AND ", DBTableProjectorTempLog[3]);
                onclause.AppendFormat("A.{0} = B.{0} )", DBTableProjectorTempLog[5]);

                matchedcaluse.AppendFormat("UPDATE SET ");
                matchedcaluse.AppendFormat("{0} = B.{0}, ", DBTableProjectorTempLog[3]);
                matchedcaluse.AppendFormat("{0} = B.{0}, ", DBTableProjectorTempLog[5]);
                matchedcaluse.AppendFormat("{0} = B.{0}, ", DBTableProjectorTempLog[7]);
                matchedcaluse.AppendFormat("{0} = B.{0} ", DBTableProjectorTempLog[9]);

                notmatchedcluase.AppendFormat("INSERT (");
                notmatchedcluase.AppendFormat("{0},", DBTableProjectorTempLog[3]);
                notmatchedcluase.AppendFormat("{0},", DBTableProjectorTempLog[5]);
                notmatchedcluase.AppendFormat("{0},", DBTableProjectorTempLog[7]);
                notmatchedcluase.AppendFormat("{0} ", DBTableProjectorTempLog[9]);
                notmatchedcluase.AppendFormat(") ");
                notmatchedcluase.AppendFormat("VALUES ( ");
                notmatchedcluase.AppendFormat("B.{0},", DBTableProjectorTempLog[3]);
                notmatchedcluase.AppendFormat("B.{0},", DBTableProjectorTempLog[5]);
                notmatchedcluase.AppendFormat("B.{0},", DBTableProjectorTempLog[7]);
                notmatchedcluase.AppendFormat("B.{0}", DBTableProjectorTempLog[9]);
                notmatchedcluase.AppendFormat(")");

                // For ItemID 5, Temperature 21.5, level 1 and a converted date d, the USING part
                // reads '(SELECT '5' AS ItemID, 'd' AS DateTime, '21.5' AS Temperature, '1' AS
                // TemperatureLevel ) AS B'. It is followed by the ON, UPDATE and INSERT parts
                // built above.
                cmdstr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                            mergetargettable, usingtable, onclause, matchedcaluse, notmatchedcluase);

                int resultCount = 0;
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable SqlCmd[{0}]", cmdstr));
                resultRetCode = RunSqlCommandNonQuery(cmdstr.ToString(), ref resultCount);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable SqlCmd ret[{0}]", resultRetCode));
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.WriteDBTemperatureTable", e);
            }
            finally
            {
                DBMgrRetCode closeRet = this.CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteDBTemperatureTable End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Temperature を書き込む。
        /// </summary>
        /// <returns></returns>
        private AbstractDataBaseAccess.DBMgrRetCode WriteQueueTemperatureDatas()
        {
            // Drains the whole queue synchronously. It runs only when the background status is
            // Stopped or Terminating, so callers call DemandDBBackGroundProcessStop first; in any
            // other state it returns Fail and writes nothing. A failed item sets Fail, but later
            // items are still processed. An exception ends the loop with ExceptionError.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteQueueTemperatureDatas Start."));

            try
            {
                if (
                    (backGroundTaskStauts != BackGroundTaskStatus.Stopped) &&
                    (backGroundTaskStauts != BackGroundTaskStatus.Terminating))
                {
                    //DBアクセスで無い場合  ※初期化の時
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                bool getret = false;
                int uniquecKey = -1;
                object getdata = null;

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteQueueTemperatureDatas Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // The loop repeats until GetData reports false and handles items in the order
                // GetData hands them out.
                getret = ProjectorTempepratureDatas.GetData(out uniquecKey, out getdata);
                while (getret == true)
                {
                    DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)getdata;
                    // Register items are upserted through WriteDBTemperatureTable. Any other
                    // ItemProcess value is a delete request that removes every row of that ItemID,
                    // not only the queued reading.
                    if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                    {
                        DBMgrRetCode tmpret = DBMgrRetCode.Unknown;
                        tmpret = WriteDBTemperatureTable((TemperatureInfo)dataBaseMgrItem.data);
                        if (tmpret != DBMgrRetCode.Success)
                        {
                            ret = DBMgrRetCode.Fail;
                        }
                    }
                    else
                    {
                        // 無効と判定された情報を削除する
                        if (DeleteDBTemperatureItem(((TemperatureInfo)dataBaseMgrItem.data).ItemID) != DBMgrRetCode.Success)
                        {
                            ret = DBMgrRetCode.Fail;
                        }
                    }

                    getret = ProjectorTempepratureDatas.GetData(out uniquecKey, out getdata);
                }
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.WriteQueueTemperatureDatas", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.WriteQueueTemperatureDatas CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.WriteQueueTemperatureDatas End. ret[{0}]", ret));
            return ret;
        }

        /// <summary>
        /// 指定された Temperature 情報を削除する。
        /// </summary>
        /// <param name="itemID">対象 ITEM ID</param>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBTemperatureItem(int itemID)
        {
            // Deletes every logged reading of one projector; for example, itemID 7 runs 'DELETE
            // FROM ProjectorTempLog WHERE ItemID = 7;'. A negative ID returns Fail without running
            // SQL, and 0 is accepted. The database is opened here and closed in finally, which
            // also runs after the negative-ID return. OptimizationDB, WriteQueueTemperatureDatas
            // and DBBackGroundProcessTempLog all call this method.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem Start. itemID[{0}]", itemID));

            try
            {
                if(itemID <0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem Param Error."));
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                int resultCount = 0;

                cmdStr.Clear();
                cmdStr.AppendFormat("DELETE FROM {0} WHERE {1} = {2};",
                    DBTableProjectorTempLog[0], DBTableProjectorTempLog[3], itemID);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem SqlCmd ret[{0}]", resultRetCode));
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.DeleteDBTemperatureItem", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem CloseTemperatureDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBTemperatureItem End. ret[{0}]", ret));
            return ret;
        }
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBTemperatureItem_ItemIndex(long itemIndex)
        {
            // Deletes one row by its ItemIndex primary key; for example, 42 runs 'DELETE FROM
            // ProjectorTempLog WHERE ItemIndex = 42;'. Because the key is unique, at most one row
            // is removed, and an index that matches nothing removes none. The queue and the
            // background task are left alone.
            string sMethod =  "TemperatureDataBaseMgr.DeleteDBTemperatureItem_ItemIndex";
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            
            Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start. ItemIndex[{0}]",   itemIndex);

            try
            {

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "- Open Error. [{0}]",   ret);
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                int resultCount = 0;

                cmdStr.Clear();
                cmdStr.AppendFormat("DELETE FROM {0} WHERE {1} = {2};",
                    DBTableProjectorTempLog[0], DBTableProjectorTempLog[1], itemIndex);

                Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- SqlCmd[{0}]",   cmdStr);
                resultRetCode = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- SqlCmd ret[{0}]",   resultRetCode);
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, sMethod,   ex);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "- CloseDB Error. [{0}]",   closeRet);
                }
            }
            Tools.DebugLog(sMethod, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "- End. ret[{0}]",   ret);
            return ret;
        }



        /// <summary>
        /// 指定日数より古い Temperature 情報を削除する。
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode DeleteDBOldTemperatureItem(int deleteOldDays)
        {
            // Deletes readings older than a cutoff computed on the server. DATEADD shifts
            // GETDATE() back by deleteOldDays, and CONVERT(date, ...) drops the time, so the
            // cutoff is midnight at the start of that day. With 30, a reading taken during the day
            // 30 days before today is kept and anything earlier is removed. A negative value moves
            // the cutoff into the future.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem Start. deleteOldDays[{0}]", deleteOldDays));

            try
            {
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }


                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                int resultCount = 0;


                cmdStr.Clear();
                cmdStr.AppendFormat("DELETE FROM {0} WHERE ", DBTableProjectorTempLog[0]);
                cmdStr.AppendFormat( "{0} < CONVERT(date, DATEADD(day, {1}, GETDATE())) OR {0} IS NULL;",
                        DBTableProjectorTempLog[5], -(deleteOldDays));

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandNonQuery(cmdStr.ToString(), ref resultCount);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem SqlCmd ret[{0}]", resultRetCode));
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.DeleteDBOldTemperatureItem", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem CloseMonitorDB Error. [{0}]", closeRet));
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.DeleteDBOldTemperatureItem End. ret[{0}]", ret));
            return ret;
        }
        /// <summary>
        /// Temperature 情報を読み込む。
        /// </summary>
        /// <returns></returns>
        public AbstractDataBaseAccess.DBMgrRetCode ReadDBTemperatureItem(int itemID, long startItemIndex, bool getOneDayFlg, DateTime dateTime, List<TemperatureInfo> tempInfoList, bool backGroundProcessFlg = false)
        {
            // Appends the matching readings of one projector to tempInfoList, ordered by
            // ItemIndex; the list is not cleared first. dateTime equal to DateTime.MinValue
            // disables the date filter. Otherwise, getOneDayFlg true selects that calendar day and
            // false selects the whole calendar month containing dateTime.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.ReadDBTemperatureItem Start.");

            try
            {
                DBMgrRetCode resultRet = DBMgrRetCode.Unknown;
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                // With backGroundProcessFlg false, the task is stopped and the queue is flushed
                // before the query, so readings still waiting in the queue are in the table when
                // it runs. The finally block restarts the task only in this mode, and does so even
                // when the stop request failed.
                if (backGroundProcessFlg == false)
                {
                    if (DemandDBBackGroundProcessStop(true) != true)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem DemandDBBackGroundProcessStop Error."));
                        return DBMgrRetCode.Fail;
                    }
                    resultRet = WriteQueueTemperatureDatas();
                    if (resultRet != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem WriteQueueTemperatureDatas ret[{0}]", resultRet));
                        ret = DBMgrRetCode.Fail;
                        return DBMgrRetCode.Fail;
                    }
                }
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }


                cmdStr.Clear();

                cmdStr.AppendFormat("SELECT * FROM {0}",
                    DBTableProjectorTempLog[0]);

                // With itemID 5 and startItemIndex 100, this gives ' WHERE ItemID = 5 AND
                // ItemIndex > 100', so row 100 itself is excluded. Passing 0 fetches every row,
                // since IDENTITY numbering starts at 1 by default.
                cmdStr.AppendFormat(" WHERE {0} = {1} AND {2} > {3}",
                    DBTableProjectorTempLog[3], itemID, 
                    DBTableProjectorTempLog[1], startItemIndex
                    );

                if (dateTime != DateTime.MinValue)
                {
                    // Style 112 formats a date as yyyymmdd text. Each filter compares these
                    // fixed-width strings, whose text order matches date order.
                    cmdStr.AppendFormat(" AND CONVERT(VARCHAR, {0},112)",
                        DBTableProjectorTempLog[5]);

                    if(getOneDayFlg == true)
                    {
                        // One-day mode: DATEADD(MONTH, 0, ...) leaves the date unchanged and only
                        // turns the literal into a date value, so the row's yyyymmdd must equal
                        // that of dateTime.
                        cmdStr.AppendFormat(" = CONVERT(VARCHAR, DATEADD(MONTH, 0, '{0}'), 112)",
                        ConvertDateTimeDataIso8601StringDateTime(dateTime));
                    }
                    else
                    {
                        // Month mode: the lower bound keeps the yyyymm prefix and appends '01'.
                        // The upper bound adds one month, takes that month's first day and steps
                        // back one day. A date in a 30-day month gives yyyymm01 to yyyymm30, and
                        // February of a leap year gives yyyy0201 to yyyy0229.
                        cmdStr.AppendFormat(" BETWEEN LEFT(CONVERT(VARCHAR, DATEADD(MONTH, 0, '{0}'), 112), 6)+'01'"
                        , ConvertDateTimeDataIso8601StringDateTime(dateTime));
                        cmdStr.AppendFormat(" AND CONVERT(VARCHAR, DATEADD(DAY, -1,LEFT(CONVERT(VARCHAR, DATEADD(MONTH, 1, '{0}'), 112), 6)+'01'),112)"
                        , ConvertDateTimeDataIso8601StringDateTime(dateTime));
                    }
                }
                // IDENTITY values rise with each insert, so the last element appended is the
                // newest row. Its ItemIndex is the value to pass as startItemIndex on the next
                // call.
                cmdStr.AppendFormat(" ORDER BY {0};" ,
                    DBTableProjectorTempLog[1]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem SqlCmd[{0}]", cmdStr));
                // ReadDBTemperatureItemSave is passed as the per-row callback, with tempInfoList
                // as the object it appends to.
                resultRetCode = RunSqlCommandReaderRecordDatas(cmdStr.ToString(), tempInfoList, ReadDBTemperatureItemSave);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem SqlCmd ret[{0}]", resultRetCode));
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }

            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.ReadDBTemperatureItem", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem CloseTemperatureDB Error. [{0}]", closeRet));
                }
                if (backGroundProcessFlg == false)
                {
                    DemandDBBackGroundProcessStart();
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItem End. ret[{0}]", ret));
            return ret;
        }

        public AbstractDataBaseAccess.DBMgrRetCode GetProjectorTemperatureInfoCount(int itemID, ref int count)
        {
            // Counts all logged readings of one projector into count. It follows the same stop,
            // flush and query order as ReadDBTemperatureItem, so queued readings are counted too,
            // but it has no background-context mode: it always stops and always restarts the task.
            // count is left as passed in when the stop or the flush fails.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount Start.");

            try
            {
                DBMgrRetCode resultRet = DBMgrRetCode.Unknown;
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                if (DemandDBBackGroundProcessStop(true) != true)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount DemandDBBackGroundProcessStop Error."));
                    return DBMgrRetCode.Fail;
                }
                resultRet = WriteQueueTemperatureDatas();
                if (resultRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount WriteQueueTemperatureDatas ret[{0}]", resultRet));
                    ret = DBMgrRetCode.Fail;
                    return DBMgrRetCode.Fail;
                }

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                cmdStr.Clear();
                cmdStr.AppendFormat("SELECT COUNT(*) FROM {0}",
                    DBTableProjectorTempLog[0]);

                cmdStr.AppendFormat(" WHERE {0} = {1}", DBTableProjectorTempLog[3], itemID);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandExecuteScalar(cmdStr.ToString(), ref count);
                if (resultRetCode != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount SqlCmd ret[{0}]", resultRetCode));
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }

            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount CloseTemperatureDB Error. [{0}]", closeRet));
                }
                DemandDBBackGroundProcessStart();
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount End. ret[{0}]", ret));
            return ret;
        }

        protected bool ReadDBTemperatureItemSave(SqlDataReader sdr, object obj)
        {
            // Turns the current reader row into a TemperatureInfo and appends it to the
            // List<TemperatureInfo> passed as obj. Columns are read by name, so the column order
            // of SELECT * does not matter. Each value is unboxed to the exact CLR type of its SQL
            // type: bigint to long, int to int and float to double. Any other type throws
            // InvalidCastException, and the row returns false.
            bool bret = false;
            try
            {
                object nullData = null;
                List<TemperatureInfo> items = (List<TemperatureInfo>)obj;

                TemperatureInfo item = new TemperatureInfo();
                if (item == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.ReadDBTemperatureItemSave new TemperatureInfo error."));
                    return false;
                }

                item.ItemIndex = (long)sdr[DBTableProjectorTempLog[1]];
                item.ItemID = (int)sdr[DBTableProjectorTempLog[3]];
                nullData = sdr[DBTableProjectorTempLog[5]];
                // A DBNull DateTime is not converted, so item.DateTime keeps the value it was
                // constructed with.
                if(System.DBNull.Value.Equals(nullData)!= true)
                {
                    item.DateTime = Convert.ToDateTime(nullData);
                }
                item.Temperature = (double)sdr[DBTableProjectorTempLog[7]];
                item.TemperatureLevel = (int)sdr[DBTableProjectorTempLog[9]];

                items.Add(item);

                bret = true;
            }
            catch (Exception e)
            {
                bret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.ReadDBTemperatureItemSave", e);
            }
            return bret;
        }

        /// <summary>
        /// 
        /// キー データベースにあるモニタアイテム ID を格納する リスト (クエリが成功した場合 'itemIDs.Count' に等しい、それ以外の場合は -1 に等しい)
        /// </summary>
        /// <param name="itemIDs"></param>
        /// <returns></returns>
        private int GetDBTemperatureMonitorItemIDs(List<int> itemIDs)
        {
            // Fills itemIDs with each distinct ItemID in the log, in ascending order, and returns
            // how many there are. It returns -1 on an open failure, a query failure or an
            // exception. The list is cleared only after a successful open, so an open failure
            // leaves its old contents. For example, rows with ItemIDs 3, 1 and 3 give the list [1,
            // 3] and a return of 2.
            AbstractDataBaseAccess.DBMgrRetCode ret = DBMgrRetCode.Unknown;
            int recordCount = -1;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDs Start."));

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode resultRetCode = DBAccessRetCode.Unknown;

                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDs Open Error. [{0}]", ret));
                    return -1;
                }

                itemIDs.Clear();

                cmdStr.Clear();
                cmdStr.AppendFormat("SELECT DISTINCT {0} FROM {1} WHERE {0} IS Not NULL ORDER BY {0};",
                                                    DBTableProjectorTempLog[3],
                                                    DBTableProjectorTempLog[0]);

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDs SqlCmd[{0}]", cmdStr));
                resultRetCode = RunSqlCommandReaderRecordDatas(cmdStr.ToString(), itemIDs, GetDBTemperatureMonitorItemIDsRecordSave);
                if (resultRetCode == DBAccessRetCode.Success)
                {
                    recordCount = itemIDs.Count();
                }
                else
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDs SqlCmd ret[{0}]", resultRetCode));
                }


            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDs", e);
            }
            finally
            {
                DBMgrRetCode closeRet = CloseDB();
                if (closeRet != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.GetDBUnusedMonitorItemIDs CloseMonitorDB Error. [{0}]", closeRet));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("TemperatureDataBaseMgr.GetDBUnusedMonitorItemIDs End. ret[{0}]", recordCount));
            return recordCount;
        }
        protected bool GetDBTemperatureMonitorItemIDsRecordSave(SqlDataReader sdr, object obj)
        {
            // Per-row callback for the DISTINCT query. It reads column 0 and unboxes it to int,
            // matching the int ItemID column, then appends it to the List<int> passed as obj. It
            // returns false when the cast fails.
            bool ret = false;
            try
            {
                List<int> mItemIDs = (List<int>)obj;
                mItemIDs.Add((int)sdr[0]);

                ret = true;
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "TemperatureDataBaseMgr.GetDBTemperatureMonitorItemIDsRecordSave", e);
            }
            return ret;
        }
        /// <summary>
        /// LogDB に書き込まれていないものを確認して書き込む
        /// </summary>
        /// <returns></returns>
        private bool DBBackGroundProcessTempLog()
        {
            // One background step: takes a single item from the queue, then writes it or deletes
            // its ItemID. It returns false when the queue is empty, when GetData fails, when the
            // write or delete fails, or on any exception, and true only after an item was handled.
            // A backlog of n items therefore needs n calls.
            try
            {
                // An empty queue returns false at once, without opening the database.
                if (ProjectorTempepratureDatas.GetDataCount() <= 0)
                {
                    return false;
                }
                int outuqKey = -1;
                Object outdataKey = null;
                bool ret = ProjectorTempepratureDatas.GetData(out outuqKey, out outdataKey);
                if (ret == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("TemperatureDataBaseMgr.DBBackGroundProcessTempLog ProjectorTempepratureDatas Error. ret[{0}]", ret));
                    return false;
                }
                DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)outdataKey;

                if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    DBMgrRetCode tmpret = DBMgrRetCode.Unknown;
                    tmpret = WriteDBTemperatureTable((TemperatureInfo)dataBaseMgrItem.data);
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        return false;
                    }
                }
                else
                {
                    // 無効と判定された情報を削除する
                    if (DeleteDBTemperatureItem(((TemperatureInfo)dataBaseMgrItem.data).ItemID) != DBMgrRetCode.Success)
                    {
                        return false;

                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
