/*
 * Sets up, shuts down and trims the application's local SQL database. The constructor fixes the
 * database and log file paths under a given folder. Initialize starts one background task, builds
 * a new database file when none is found, then reopens it, adds any missing tables, checks the
 * stored version and reads the environment settings, closing the connection on every path. Tables
 * are built from the DBTableData string arrays, indexed by the integer value of DBTableIndex:
 * element 0 is the table name and later elements alternate between column name and column type.
 * UnInitialize raises DataBaseProcessEnd, waits for the background task and then writes the
 * environment settings a last time, so it belongs after Initialize. OptimizationDB reads two
 * history settings and runs five cleanup steps. Methods report through DBMgrRetCode values and
 * turn any caught exception into a logged ExceptionError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;

using GaldaLix.Common;

using ItemDic = System.Collections.Generic.Dictionary<string, string>;
using ItemKVP = System.Collections.Generic.KeyValuePair<string, string>;
using ItemList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>;

using DBInfoData = System.Data.DataSet;
using systemData = Microsoft.Win32;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// データベースクラス。
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Fixed span of 90 days, kept as a private constant of the class.
        /// </summary>
        private const int DeleteOldScheduleDays = 90;

        /// <summary>
        /// Set to short.MaxValue, 32767, so any count bounded by this constant also fits in an
        /// Int16.
        /// </summary>
        public const int FWUpdateScheduleHistoryItemMax = short.MaxValue;

        /// <summary>
        /// スレッドハンドラ
        /// </summary>
        private Task BackGroundTask;

        #region スレッド排他用変数
        /// <summary>
        /// 環境情報データベース登録データ管理。
        /// </summary>
        private DataBaseDataQueue EnvironmentSetDatas;

        /// <summary>
        /// プロジェクタ基本情報リスト情報データベース登録データ管理
        /// </summary>
        private DataBaseDataQueue MonitorItemBasicSetDatas;
        /// <summary>
        /// プロジェクタ情報リスト情報データベース登録データ管理
        /// </summary>
        private DataBaseDataQueue MonitorItemProjectorSetDatas;
        /// <summary>
        /// プロジェクタグループ情報リスト情報データベース登録データ管理
        /// </summary>
        private DataBaseDataQueue MonitorItemGroupViewSetDatas;


        /// <summary>
        /// ErrorLogデータベース登録データ管理。
        /// </summary>
        private DataBaseDataQueue ErrorLogSetDatas;

        /// <summary>
        /// Lampデータベース登録データ管理。
        /// </summary>
        private DataBaseDataQueue LampLogSetDatas;

        /// <summary>
        /// FWUpdateScheduleInfo情報データベース登録データ管理。
        /// </summary>
        private DataBaseDataQueue FWScheduleSetDatas;

        /// <summary>
        /// FWScheduleInfo情報データベース登録データ管理。
        /// </summary>
        private DataBaseDataQueue FWScheduleHistorySetDatas;
        #endregion スレッド排他用変数

        /// <summary>
        /// データベーステーブル情報。
        /// データベースの初期化する場合には必須。
        /// 新しいテーブルを追加する場合は、テーブル情報配列を作って以下に追加。
        /// </summary>
        private int[][] monitorDBTableInfo = {  new int[]{ -1 },
                new int[]{ -1 },
                new int[]{ -1 },
                new int[]{ -1 },
                new int[]{ -1 },

                new int[]{ 1 },
                new int[]{ 1 },
                new int[]{ 1 },
                new int[]{ 1 },
                new int[]{ 1 },

                new int[]{ 5 },
                new int[]{ 3 },
                new int[]{ 3 },
                new int[]{ 1 },
                new int[]{ -1 },

                new int[]{ 3 },
                new int[]{ 5 },
                new int[]{ 3 },
                new int[]{ 3 },
                new int[]{ -1 },
                new int[]{ -1 },
                new int[]{ -1 },
                new int[]{ 5 },
            };

        /// <summary>
        /// データベーステーブル情報格納。
        /// </summary>
        private string[][] DBTableData = {
                DBTableEnvironmentBasicInfo,
                DBTableEnvironmentListColumnDetailInfo,
                DBTableEnvironmentListColumnErrorInfo,
                DBTableEnvironmentMailSettingInfo,
                DBTableEnvironmentMailEventInfo,

                DBTableItemBasicInfo,
                DBTableItemProjectorInfo,
                DBTableItemDetailInfo,
                DBTableItemGroupViewInfo,
                DBTableItemChildrenItemInfo,

                DBTableScheduleInfo,
                DBTableProjectorErrorLog,
                DBTableProjectorLampLog,
                DBTableProjectorLampLogControl,
                DBTableEnvironmentListColumnFWUpdateScheduleInfo,

                DBTableFWScheduleInfo,
                DBTableFWScheduleInfoHistory,
                DBTableItemFWInfo,
                DBTableProjectorSourceSlotInfo,
                DBTableProjectorSourceSlotInfoControl,

                DBTableEnvironmentProxySettingInfo,
                DBTableFWLatestInfo,
                DBTableItemSmfFWInfo,
            };

        /// <summary>
        /// 環境情報テーブル初期書き込みデータ格納
        /// </summary>
        private string[][] EnvironmentBasicInfoTableRecordData = {
                //[0] = Name,
                //[1] = Value,
                //[2] = Description
                new string[] { "ProductName", "Mivolix Projector Management", "" },
                new string[] { "DBVersion", "500", "" },
                new string[] { "MonitorV4ImportedFlg", "0", "" },
                new string[] { "ApplicationPassword", "", "" },
                new string[] { "ApplicationLockFlag", "", "" },
                new string[] { "WindowPositionX", "", "" },
                new string[] { "WindowPositionY", "", "" },
                new string[] { "WindowSizeX", "", "" },
                new string[] { "WindowSizeY", "", "" },
                new string[] { "WindowShowStatus", "", "" },
                new string[] { "TasktrayStorage", "", "" },
                new string[] { "MainUIDispMode", "", "" },
                new string[] { "OSStartUpAutoRun", "", "" },
                new string[] { "TasktrayDisp", "", "" },
                new string[] { "UpdateInterval", "", "" },
                new string[] { "MainUITempLvDisp", "", "" },
                new string[] { "UserTurnOnLampWarningTime", "", "" },
                new string[] { "UsageHistory", "", "" },
                new string[] { "ErrorHistory", "", "" },
                new string[] { "ScheduleFunctionEnable", "", "" },

                new string[] { "ConfirmedProjectorStanbySettingEnableMsg", "", "" },
                new string[] { "ProjectorStanbySettingEnable", "", "" },
                new string[] { "DBInternalVersion", "552", "" },
                new string[] { "DBIdentityGUID", "{7268931B-5869-40ee-B4E5-C7795E050BBF}", "" },
                new string[] { "FWListSplitterPositionX", "-1.0", "" },

                new string[] { "GetTemperatureInfo", "1", "" },
                new string[] { "TemperatureUnit", "0", "" },
                new string[] { "LatestFWInquiryFlag", "1", "" },
                new string[] { "LatestFWInquiryLastTime", "", "" },
                new string[] { "LatestFWInquiryInterval", "14.00:00:00", "" },
                new string[] { "WebLinkLogNotificationFlag", "1", "" },
                new string[] { "WebLinkLogNotificationInterval", "1.00:00:00", "" },
                new string[] { "WebLinkLogNotificationLastTime", "", "" }
            };
        /// <summary>
        /// Holds one more Name/Value/Description row in the same layout as
        /// EnvironmentBasicInfoTableRecordData above. All values in both arrays are strings, and
        /// many are empty. Interval values use the TimeSpan text form: "14.00:00:00" is 14 days and
        /// "1.00:00:00" is one day.
        /// </summary>
        private string[][] EnvironmentBasicInfoTableRecordData2 = {
                //[0] = Name,
                //[1] = Value,
                //[2] = Description
                new string[] { "LastFileDialogPath", "", "" }
        };

        #region コンストラクタ・デストラクタ
        /// <summary>
        ///  Constructor
        /// </summary>
        public DataBaseMgr(string folderPath)
        {
            // The database name is fixed. The file names come from DBFileName and DBLogFileName,
            // which are not declared in this class body.
            DBName = "EPRJ_Management";
            // The parts are joined with a literal backslash. For folderPath "D:\\Db" the result is
            // "D:\\Db\\" followed by DBFileName, and a folderPath that already ends in a backslash
            // gives a doubled separator.
            dbFileName = folderPath + "\\" + DBFileName;
            dbLogFileName = folderPath + "\\" + DBLogFileName;
            // AppSettings returns null for a key that isn't in the configuration file, so
            // localDBInstanceName stays null unless that key is set.
            localDBInstanceName = System.Configuration.ConfigurationManager.AppSettings["Debug.LocalDBInstanceName.Value"];
        }
        #endregion コンストラクタ・デストラクタ
        #region Publicメソッド
        /// <summary>
        /// Initialize to DataBase Manager.
        ///  ・Create DataBase file.
        ///  ・Create Table.
        ///  ・Initialize Data
        /// </summary>
        /// <param></param>
        public DBMgrRetCode Initialize(EnvironmentInfo environmentInfo)
        {
            // Stays Unknown until a step sets it. Each early return below skips the final Success
            // assignment but still runs the finally block, which closes the database.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.Initialize Start."), "Initialize");

            try {
                // An earlier UnInitialize sets this flag to true before waiting on the background
                // task, so it is cleared here before a task may be started again.
                DataBaseProcessEnd = false;

                // The lock object is created only on the first call, so later Initialize calls
                // reuse the same instance.
                if (null == lockBackGroundTaskStatus) {
                    lockBackGroundTaskStatus = new object();
                }

                if (null == lockBackGroundTaskStatus) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize lockBackGroundTaskStatus Error."), "Initialize");

                    return DBMgrRetCode.Fail;
                }

                // Reset along with DataBaseProcessEnd, so a repeated start begins from the same
                // flag values as the first.
                IsLockBackGroundTaskStatusStopped = false;

                // The queues are set up before the background task is created. If this fails,
                // Initialize returns Fail without starting the task and without touching the
                // database file.
                if (DBMgrRetCode.Success != InitialieQueue()) {
                    return DBMgrRetCode.Fail;
                }

                // A task is started only when none exists, so calling Initialize again does not
                // start a second one. DBBackGroundProcessAsync receives this instance.
                if (null == BackGroundTask) {
                    BackGroundTask = DBBackGroundProcessAsync(this);
                }

                if (null == BackGroundTask) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize DBBackGroundProcessAsync Error."), "Initialize");

                    return DBMgrRetCode.Fail;
                }

                // Any result other than ExistFile, including an error from the check itself, leads
                // to CreateDB. CreateDB deletes leftover files and builds a fresh database, and
                // its failure is reported to the caller as NotExistFile.
                DBAccessRetCode rtffe = IsExistsDBFile(dbFileName);
                if (rtffe != DBAccessRetCode.ExistFile) {
                    ret = CreateDB();
                    if (DBMgrRetCode.Success != ret) {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize IsExistsDBFile Error. [{0}]", rtffe), "Initialize");
                        return DBMgrRetCode.NotExistFile;
                    }
                }

                // CreateDB closes its own connection, so the database is opened again here for the
                // remaining steps, whether the file is new or already existed.
                ret = RetryOpenDB(true);
                if (DBMgrRetCode.Success != ret) {
                    return DBMgrRetCode.DBOpenError;
                }

                // Runs once the connection is open. Its result is not checked, so initialization
                // continues either way.
                SetSqlServerMaxMemorySize();

                // This call is not forced, so CreateTable goes over every table and creates only
                // the ones that are missing. A file fresh from CreateDB, which holds only
                // EnvironmentBasicInfo, gets the rest of its tables here, and the tables of an
                // existing file are left as they are.
                ret = InitDataBase();
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize Initialization Error. [{0}]", ret), "Initialize");
                    return DBMgrRetCode.InitializationError;
                }

                // The version check runs only after the tables exist. DBVersionUpError is passed
                // through unchanged, and every other failure here becomes DBVersionError.
                ret = CheckDBVersion();
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize CheckProductNameVersion Error. [{0}]", ret), "Initialize");
                    if (DBMgrRetCode.DBVersionUpError == ret) {
                        return DBMgrRetCode.DBVersionUpError;
                    }
                    else {
                        return DBMgrRetCode.DBVersionError;
                    }
                }

                // Reading the stored data into environmentInfo is the last step, so the caller's
                // object is filled only after the tables and the version check have passed.
                ret = InitialReadingData(environmentInfo);
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize InitialReadingData Error. [{0}]", ret), "Initialize");
                    return DBMgrRetCode.DBInitialReadError;
                }

                ret = DBMgrRetCode.Success;
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.Initialize", ex);
            }
            finally {
                // Runs on every path, including early returns and exceptions, so Initialize always
                // ends with the database closed. A close failure is only logged and leaves ret
                // unchanged.
                DBMgrRetCode tmpret = CloseDB();
                if (DBMgrRetCode.Success != tmpret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.Initialize CloseMonitorDB Error. [{0}]", tmpret), "Initialize");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.Initialize End. [{0}]", ret), "Initialize");

            return ret;
        }

        /// <summary>
        /// データベース終了時の環境情報書き込み
        /// </summary>
        /// <returns></returns>
        public DBMgrRetCode UnInitialize(EnvironmentInfo environmentInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            try {
                DBMgrRetCode tmpret = DBMgrRetCode.Unknown;

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.UnInitialize Start."), "UnInitialize");

                // The flag is raised first, and then Wait blocks the caller until the background
                // task returns. The final write below therefore does not overlap the task. If no
                // task was ever started, the wait is skipped.
                DataBaseProcessEnd = true;
                if (null != BackGroundTask) {
                    BackGroundTask.Wait();
                }

                // AllEnvInfo asks for the whole environmentInfo to be written. A failure code from
                // this write becomes the result of UnInitialize, and Success is returned only when
                // it succeeds.
                tmpret = WriteDBEnvironmentInfo(DBMgrMethodParam.AllEnvInfo, environmentInfo);
                if (DBMgrRetCode.Success != tmpret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.UnInitialize WriteDBEnvironmentInfo Error. [{0}]", tmpret), "UnInitialize");
                    ret = tmpret;
                }
                else {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UnInitialize", ex);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.UnInitialize End. [{0}]", ret), "UnInitialize");

            return ret;
        }
        #endregion Publicメソッド
        #region Privateメソッド　パッケージインストール関連
        /// <summary>
        ///  ・Create Table
        ///  ・Create Data
        /// </summary>
        private DBMgrRetCode CreateDB()
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            try {
                // A failed delete is only logged at trace level, and creation still goes ahead;
                // only the steps below can make CreateDB fail.
                ret = DeleteDBFile();
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateDB DeleteDBFile() ret[{0}]", ret), "CreateDB");
                }

                // A failure to create the file is reported as DBOpenError, the same code used when
                // the initial setting step fails.
                ret = CreateDBFile();
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateDB CreateDBFile() ret[{0}]", ret), "CreateDB");
                    return DBMgrRetCode.DBOpenError;
                }

                // Create Data
                ret = CreateDBInitSetting();
                // Reported as DBOpenError as well, so the caller can't tell from this code which
                // of the two steps failed.
                if (DBMgrRetCode.Success != ret) {
                    return DBMgrRetCode.DBOpenError;
                }

                ret = DBMgrRetCode.Success;
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CreateMonitorDB", ex);
            }

            return ret;
        }

        /// <summary>
        /// ・Create Data
        /// </summary>
        /// <returns></returns>
        private DBMgrRetCode CreateDBInitSetting()
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            try {
                // Opens the new file itself and closes it in the finally block, so CreateDB hands
                // back no open connection and Initialize opens it afresh.
                ret = RetryOpenDB(true);
                if (DBMgrRetCode.Success != ret) {
                    return DBMgrRetCode.DBOpenError;
                }

                // Forced mode makes InitDataBase create only the EnvironmentBasicInfo table, fill
                // it and reset the application password. The other tables are added later by the
                // non-forced call in Initialize.
                ret = InitDataBase(true);
                if (DBMgrRetCode.Success != ret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateMonitorDBInitSetting InitDataBase ret[{0}]", ret), "CreateDBInitSetting");
                    return DBMgrRetCode.DBOpenError;
                }

                ret = DBMgrRetCode.Success;
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CreateMonitorDBInitSetting", ex);
            }
            finally {
                DBMgrRetCode tmpret = CloseDB();
                if (DBMgrRetCode.Success != tmpret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.CreateMonitorDBInitSetting CloseMonitorDB Error. [{0}]", tmpret), "CreateDBInitSetting");
                }
            }

            return ret;
        }

        /// <summary>
        ///  ・Initialize Data
        /// </summary>
        /// <param> 
        ///  isForciblyInitFlag - If true, forcibly initialize the table.
        /// </param>
        private DBMgrRetCode InitDataBase(bool isForciblyInitFlag = false)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InitDataBase Start.", "InitDataBase");

            try {
                DBMgrRetCode tmpret = DBMgrRetCode.Unknown;
                bool isforceInit = isForciblyInitFlag;
                // Unspecified tells CreateTable to handle every table. Forced mode narrows it to
                // EnvironmentBasicInfo alone.
                DBTableIndex initCreateTableIndex = DBTableIndex.Unspecified;

                if (isforceInit) {
                    initCreateTableIndex = DBTableIndex.EnvironmentBasicInfo;
                }

                // CreateTable passes over tables that already exist, so running this again leaves
                // existing tables and their rows as they are.
                tmpret = CreateTable(initCreateTableIndex);
                if (DBMgrRetCode.Success != tmpret) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.InitDataBase CreateTable Error. ret[{0}]", tmpret), "InitDataBase");
                    return DBMgrRetCode.Fail;
                }

                // Rows are written and the password reset only in forced mode, so a normal start
                // never overwrites stored settings here.
                if (isforceInit) {
                    tmpret = InitEnvSettingTable();
                    if (DBMgrRetCode.Success != tmpret) {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.InitDataBase InitEnvSettingTable Error. ret[{0}]", tmpret), "InitDataBase");
                        return DBMgrRetCode.Fail;
                    }

                    // Runs only after InitEnvSettingTable has succeeded. A failure in either step
                    // returns Fail at once, with no attempt at the other.
                    tmpret = ResetApplicationPassword();
                    if (DBMgrRetCode.Success != tmpret) {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.InitDataBase ResetApplicationPassword Error. ret[{0}]", tmpret), "InitDataBase");
                        return DBMgrRetCode.Fail;
                    }
                }
                ret = DBMgrRetCode.Success;
            }
            catch (Exception exception) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.InitDataBase", exception);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InitDataBase End. ret[" + ret + "]", "InitDataBase");

            return ret;
        }

        /// <summary>
        /// DB削除
        /// </summary>
        /// <param name="createDBTableIndex"></param>
        /// <returns></returns>
        private DBMgrRetCode DeleteTable(DBTableIndex createDBTableIndex = DBTableIndex.Unspecified)
        {
            // Uses the same selection as CreateTable: Unspecified drops every existing table, and
            // any other value drops only that one.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteTable Start."), "DeleteTable");

            try {
                StringBuilder sbSqlCmd = new StringBuilder("");
                DBAccessRetCode getret = DBAccessRetCode.Unknown;
                int resultRowCount = 0;

                // Enum members with a negative value are skipped, so only non-negative members are
                // used as indexes into DBTableData.
                foreach (DBTableIndex tableLoop in Enum.GetValues(typeof(DBTableIndex))) {
                    if ((int)tableLoop <= -1) {
                        continue;
                    }

                    if (DBTableIndex.Unspecified == createDBTableIndex || createDBTableIndex == tableLoop) {
                        // Element 0 of each DBTableData entry is the table name. Each member's
                        // integer value must match the position of its entry, or the wrong table
                        // is dropped.
                        string tableName = DBTableData[(int)tableLoop][0];
                        getret = IsExistTable(tableName);
                        // A table that does not exist is passed over without counting as an error.
                        if (DBAccessRetCode.ExistTable == getret) {
                            // テーブルが存在する場合は削除する

                            sbSqlCmd.Clear();
                            sbSqlCmd.AppendFormat("DROP TABLE {0};", tableName);
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteTable SqlCmd[{0}]", sbSqlCmd), "DeleteTable");
                            // A failed DROP sets Fail, but the loop goes on and still tries the
                            // remaining tables.
                            getret = RunSqlCommandNonQuery(sbSqlCmd.ToString(), ref resultRowCount);
                            if (DBAccessRetCode.Success != getret) {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteTable SqlCmd ret[{0}]", getret), "DeleteTable");
                                ret = DBMgrRetCode.Fail;
                            }
                        }
                    }
                }

                // Unknown here means no DROP failed, which includes the case where no table
                // matched, so the result becomes Success. A Fail set earlier stays.
                if (DBMgrRetCode.Unknown == ret) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.DeleteTable End. ret[{0}]", ret), "DeleteTable");
            return ret;
        }

        /// <summary>
        /// DB生成
        /// </summary>
        /// <returns></returns>
        private DBMgrRetCode CreateTable(DBTableIndex createDBTableIndex = DBTableIndex.Unspecified)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateTable Start."), "CreateTable");

            try {
                StringBuilder sbSqlCmd = new StringBuilder("");
                int colCount = 0;
                DBAccessRetCode getret = DBAccessRetCode.Unknown;
                int resultRowCount = 0;

                // Negative members are skipped here as in DeleteTable, and the element at each
                // member's integer position describes that table.
                foreach (DBTableIndex tableLoop in Enum.GetValues(typeof(DBTableIndex))) {
                    if ((int)tableLoop <= -1) {
                        continue;
                    }

                    if (DBTableIndex.Unspecified == createDBTableIndex || createDBTableIndex == tableLoop) {
                        // The counter restarts for each table, and element 0 clears the builder,
                        // so each statement holds only its own table's columns.
                        colCount = 0; // initialize

                        // Worked case: the entry {"T","Id","INT","Name","NVARCHAR(50)"} builds
                        // "CREATE TABLE T (Id INT,Name NVARCHAR(50)," and the trim below turns it
                        // into "CREATE TABLE T (Id INT,Name NVARCHAR(50));".
                        string[] ColDataArray = DBTableData[(int)tableLoop];

                        // Check table.
                        getret = IsExistTable(ColDataArray[0]);
                        // An existing table is only logged. No ALTER is issued, so it keeps its
                        // current columns even if its DBTableData entry differs.
                        if (DBAccessRetCode.ExistTable == getret) {
                            // テーブルが存在する場合は作らない
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateTable ExistTable [{0}]", ColDataArray[0]), "CreateTable");
                        }
                        else {
                            // テーブルが存在しない場合は作る
                            foreach (String ColData in ColDataArray) {
                                // テーブル項目作成
                                // ColData = 0 は、テーブル名
                                if (0 == colCount) {
                                    // Clearing at element 0 drops the statement left over from the
                                    // previous table.
                                    sbSqlCmd.Clear();

                                    // テーブル名生成
                                    sbSqlCmd.AppendFormat("CREATE TABLE {0} (", ColData);
                                }
                                else {
                                    // Odd positions (1, 3, ...) are added as they are, and even
                                    // positions get a leading space and a trailing comma. Each
                                    // pair of elements therefore becomes "name type,".
                                    if (1 == colCount % 2) {
                                        // 列名 or 属性名
                                        sbSqlCmd.AppendFormat("{0}", ColData);
                                    }
                                    else {
                                        // 属性名 or（次の）列名
                                        sbSqlCmd.AppendFormat(" {0},", ColData);
                                    }
                                }

                                // Counts every element, the table name included, so the column
                                // pairs start at position 1.
                                colCount++;
                            }

                            // 最後のカンマを削除
                            sbSqlCmd.Remove(sbSqlCmd.Length - 1, 1);
                            // Dropping the last character removes the trailing comma only when the
                            // entry ends on an even position. With an odd number of elements, the
                            // final column name is cut by one character instead.
                            sbSqlCmd.Append(");");

                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateTable SqlCmd[{0}]", sbSqlCmd), "CreateTable");
                            // A failed CREATE sets Fail, but the loop still goes on to build the
                            // remaining tables.
                            getret = RunSqlCommandNonQuery(sbSqlCmd.ToString(), ref resultRowCount);
                            if (DBAccessRetCode.Success != getret) {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateTable SqlCmd ret[{0}]", getret), "CreateTable");
                                ret = DBMgrRetCode.Fail;
                            }
                        }
                    }
                }

                // Unknown here means every CREATE succeeded or every table already existed, so the
                // result becomes Success. A Fail set earlier stays.
                if (DBMgrRetCode.Unknown == ret) {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex) {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CreateTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CreateTable End. ret[{0}]", ret), "CreateTable");

            return ret;
        }
        #endregion Privateメソッド　パッケージインストール関連

        #region Public / リソース最適化
        /// <summary>
        /// DB最適化、世代管理削除
        /// </summary>
        /// <returns></returns>
        public DBMgrRetCode OptimizationDB()
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.OptimizationDB Start."), "OptimizationDB");

            try {
                // Starts as Success, and each failing cleanup below turns it to Fail without
                // stopping the steps after it.
                ret = DBMgrRetCode.Success;

                // string.Compare gives nonzero when the setting is null, so a missing key means
                // the optimization runs. Only the exact lowercase text "true" skips it, because
                // the comparison is case-sensitive.
                if (0 == string.Compare(System.Configuration.ConfigurationManager.AppSettings["Debug.DB.Optimization.Invalid.Enabled"], "true")) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.OptimizationDB Skip"), "OptimizationDB");
                    return DBMgrRetCode.Success;
                }

                int usageHistory = 0;
                int errorHistory = 0;

                try {
                    // Defaults come from a fresh EnvironmentInfo and are kept if the database read
                    // fails or throws.
                    EnvironmentInfo tempEnvironmentInfo = new EnvironmentInfo();
                    usageHistory = tempEnvironmentInfo.BasicInfo.UsageHistory;
                    errorHistory = tempEnvironmentInfo.BasicInfo.ErrorHistory;

                    // The result of OpenDB is not checked. If the open fails, the read fails too
                    // and the defaults stay.
                    OpenDB(true);
                    if (DBMgrRetCode.Success == ReadDBEnvironmentInfoBasicInfoTable(tempEnvironmentInfo)) {
                        usageHistory = tempEnvironmentInfo.BasicInfo.UsageHistory;
                        errorHistory = tempEnvironmentInfo.BasicInfo.ErrorHistory;
                    }
                }
                catch {
                    // 処理を継続するため例外は無視する
                }
                finally {
                    // The connection is closed before the cleanup steps start, whatever happened
                    // in the read.
                    CloseDB();
                }

                // 無効データ削除
                if (!OptimizationDBMonitorItem()) {
                    ret = DBMgrRetCode.Fail;
                }

                if (!OptimizationDBScheduleInfo()) {
                    // 無効なスケジュールイベントデータ削除
                    ret = DBMgrRetCode.Fail;
                }

                if (!OptimizationDBFWScheduleInfo()) {
                    ret = DBMgrRetCode.Fail;
                }

                // Receives the history setting read above, or the EnvironmentInfo default when the
                // read failed.
                if (!OptimizationDBProjectorErrorLog(errorHistory)) {
                    ret = DBMgrRetCode.Fail;
                }

                // Same as the error-log step, but it receives usageHistory.
                if (!OptimizationDBProjectorLampLog(usageHistory)) {
                    ret = DBMgrRetCode.Fail;
                }
            }
            catch (Exception ex) {
                // An exception thrown here outside the guarded read replaces any earlier Fail with
                // ExceptionError. Steps after the one that threw are not run.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.OptimizationDB", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.OptimizationDB End. ret[{0}]", ret), "OptimizationDB");

            return ret;
        }
        #endregion Public / リソース最適化
    }
}
