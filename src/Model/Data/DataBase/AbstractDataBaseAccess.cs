/*
 * Wraps one SQL Server LocalDB connection for derived data-access classes. OpenDataBase and
 * CloseDataBase keep a reference count under openExclusion, so nested opens share a single
 * SqlConnection. The RunSqlCommand helpers run statements on that connection under
 * executeExclusion and turn exceptions into DBAccessRetCode values. OpenDB, RetryOpenDB and
 * CloseDB lift those codes into DBMgrRetCode, and the create, attach, detach, backup and memory
 * routines open, run T-SQL and close again, mostly in a finally block. A background loop started
 * through DBBackGroundProcessAsync moves through BackGroundTaskStatus states and calls the
 * overridable DBBackGroundProcessAction, while the Demand methods poll that shared status to pause
 * or resume it.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using GaldaLix.Common;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// Base for database managers. The protected name fields start empty and are read by OpenDB and
    /// by the create, attach, detach and backup routines, so they must hold real paths and names
    /// before those methods run.
    /// </summary>
    internal abstract class AbstractDataBaseAccess
    {
        /// <summary>
        /// SQL サーバーへのアクセスを提供する、SqlConnection オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        private SqlConnection sqlConnect;

        /// <summary>
        /// OpenDataBase オブジェクトの DB を開くオープンリクエスト数
        /// </summary>
        private int DBOpenRequestCount;

        /// <summary>
        /// 排他処理のためのオブジェクト
        /// </summary>
        private Object openExclusion;
        /// <summary>
        /// Serializes command execution in the RunSqlCommand helpers. It is a separate lock from
        /// openExclusion, so a statement running under it does not hold the lock that guards the
        /// open counter.
        /// </summary>
        private Object executeExclusion;

        /// <summary>
        /// 停止状態
        /// </summary>
        protected enum BackGroundTaskStatus
        {
            /// <summary>
            /// Set by DBBackGroundProcess after its loop has ended and the final WriteQueueAllDatas
            /// call has returned.
            /// </summary>
            Terminated,     ///< 処理終了
            /// <summary>
            /// Set after a successful DBBackGroundProcessAction, while the loop idles for up to
            /// BackGroundProcessLoopWait seconds before its next pass.
            /// </summary>
            Wait,           ///< 処理待ち状態
            /// <summary>
            /// Set by DemandDBBackGroundProcessStart when the loop is stopping or stopped; the
            /// start request then waits until the loop moves off this state.
            /// </summary>
            RunDemand,      ///< 処理起動
            /// <summary>
            /// Set when the loop begins and again before each action call, unless a stop request is
            /// pending at that moment.
            /// </summary>
            Running,        ///< 処理実行中
            /// <summary>
            /// Set by DemandDBBackGroundProcessStop unless the loop is already Stopped; the loop
            /// turns it into Stopped at the top of its next pass.
            /// </summary>
            StopDemand,     ///< 処理停止
            /// <summary>
            /// While the loop is in this state it polls every 100 ms and leaves only on RunDemand
            /// or when DataBaseProcessEnd becomes true.
            /// </summary>
            Stopped,        ///< 処理停止(処理終了待ち状態)
            /// <summary>
            /// Held only while the final WriteQueueAllDatas call runs after the loop has exited.
            /// </summary>
            Terminating     ///< 処理終了中
        }

        /// <summary>
        /// DB操作の実行結果
        /// </summary>
        public enum DBMgrRetCode
        {
            Unknown = -999,
            /// <summary>
            /// Fail, CountError and IdCreateFailed share the value -1, so an == comparison cannot
            /// tell the three apart.
            /// </summary>
            Fail = -1,
            CountError = -1,
            IdCreateFailed = -1,
            /// <summary>
            /// Success is 0 in both enums, but the other values differ between DBMgrRetCode and
            /// DBAccessRetCode (ExceptionError is 2 here and 1 there), so the methods in this class
            /// map one to the other branch by branch instead of casting.
            /// </summary>
            Success = 0,
            DBInitializationSuccess = 1,
            ExceptionError = 2,
            ExistFile = 3,
            NotExistFile = 4,
            DBOpenError = 5,
            DBCloseError = 6,
            InitializationError = 7,
            DBVersionError = 8,
            DBInitialReadError = 9,
            ReadEnvInfoInsufficient = 10,
            PasswordError = 11,
            DBVersionUpError = 12,
        }

        /// <summary>
        /// DB操作の実行結果
        /// </summary>
        public enum DBAccessRetCode
        {
            /// <summary>
            /// Unknown is the starting value each method holds until a branch sets a real result.
            /// RunSqlCommandReaderRecordDatas relies on the value still being Unknown after its
            /// loop to tell that no callback failed.
            /// </summary>
            Unknown = -999,
            Fail = -1,
            Success = 0,
            ExceptionError = 1,
            ExistFile = 2,
            NotExistFile = 3,
            ExistTable = 4,
            NotExistTable = 5,
            SqlConnectionError = 6,
            SqlExceptionError = 7,
        }

        /// <summary>
        /// 抽象クラスのコンストラクター
        /// </summary>
        public AbstractDataBaseAccess()
        {
            // Starting at zero means the first OpenDataBase call builds and opens a connection.
            DBOpenRequestCount = 0;

            // Each instance has its own lock objects, so these locks guard only this instance's
            // connection and counter.
            openExclusion = new object();
            executeExclusion = new object();
        }

        /// <summary>
        /// 抽象クラスのディストラクト
        /// </summary>
        ~AbstractDataBaseAccess()
        {
            // Runs on the finalizer thread and lowers the open count once. The connection is
            // closed here only if at most one open was still outstanding; with more, only the
            // count drops.
            CloseDataBase();
        }

        /// <summary>
        /// DB DataFile の名称を項目に再設定する。
        /// </summary>
        protected string DBFileName
        {
            get
            {
                // For DBName "Sample" this yields "Sample.mdf". BackupDB joins it to the output
                // folder to build the copy's data path and the .bak name.
                return DBName + ".mdf";
            }
        }

        /// <summary>
        /// DB Log の名称を項目に再設定する。
        /// </summary>
        protected string DBLogName
        {
            get
            {
                // Logical log name, for example "Sample_log". BackupDB uses it in the RESTORE ...
                // MOVE clause to relocate the log file.
                return DBName + "_log";
            }
        }

        /// <summary>
        /// DB LogFile の名称を項目に再設定する。
        /// </summary>
        protected string DBLogFileName
        {
            get
            {
                // Physical log file name, for example "Sample_log.ldf". BackupDB appends it to the
                // output folder as the target path of the restored log.
                return DBLogName + ".ldf";
            }
        }

        /// <summary>
        /// DBの、DataFile名称
        /// </summary>
        protected string dbFileName = "";

        /// <summary>
        /// DBの、LogFile名称
        /// </summary>
        protected string dbLogFileName = "";

        /// <summary>
        /// DBのインスタンス名称
        /// </summary>
        protected string localDBInstanceName = "";

        /// <summary>
        /// DBのファイル名
        /// </summary>
        protected string DBName = "";

        /// <summary>
        ///　シングルクオートをダブルクオートに変換する。
        /// </summary>
        protected string ConvertDBApostrophe(string str)
        {
            // Doubles each single quote so the value can sit inside a T-SQL N'...' literal:
            // "O'Brien" becomes "O''Brien". A null argument throws NullReferenceException.
            return str.Replace("'", "''");
        }

        #region DataBase機能
        /// <summary>
        /// DBのファイルが存在するか確認する。
        /// </summary>
        /// <param name="dbFileName">DBのファイル名とパス(フルパス)</param>
        protected static DBAccessRetCode IsExistsDBFile(string dbFileName)
        {
            // Starts as Unknown and is replaced on every path through the try block.
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistsDBFile Start. path[{0}]", dbFileName));

            try
            {
                // NotExistFile is set first, so any path that does not find the file reports it as
                // absent.
                retCode = DBAccessRetCode.NotExistFile;
                // File.Exists returns false rather than throwing for a null, empty or inaccessible
                // path, so those cases report NotExistFile instead of ExceptionError.
                if (File.Exists(dbFileName))
                {
                    retCode = DBAccessRetCode.ExistFile;
                }
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.IsExistsDBFile", ex);
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistsDBFile End. path[{0}] ret[{1}]", dbFileName, retCode));

            return retCode;
        }

        /// <summary>
        /// Opens the shared connection on the first request and only counts later requests, so each
        /// Success must be balanced by one CloseDataBase. The dbFileName and localDBInstanceName
        /// parameters hide the fields of the same names inside this method.
        /// </summary>
        protected DBAccessRetCode OpenDataBase(string dbFileName, string localDBInstanceName = null, bool isDataBaseFileAttach = true)
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.OpenDataBase Start. path[{0}]", dbFileName));

            try
            {
                // Holding openExclusion makes the count check, the connection creation and the
                // increment one atomic step, so two threads opening at once cannot both build a
                // connection.
                lock (openExclusion)
                {
                    // A nested open returns Success without looking at the existing connection,
                    // and the arguments of this call are ignored.
                    if (0 < DBOpenRequestCount)
                    {
                        // 2重オープン時は無条件に成功終了とする
                        DBOpenRequestCount++;
                        return DBAccessRetCode.Success;
                    }

                    if (string.IsNullOrEmpty(localDBInstanceName))
                    {
                        localDBInstanceName = "MSSQLLocalDB";
                        // インスタンス名が無い場合はデフォルトのLocalDBインスタンス名("MSSQLLocalDB")を利用する
                    }
                    // For instance "MSSQLLocalDB" and file C:\db\a.mdf with attach on, the string
                    // becomes Data
                    // Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename=C:\db\a.mdf;Integrated
                    // Security=True.
                    string OpenCmd = string.Format("Data Source=(LocalDB)\\{0};", localDBInstanceName);
                    // Callers that pass false connect to the instance only. CreateDBFile,
                    // AttachDBFile, DetachDBFile and the SetSqlServerMaxMemorySize overload with
                    // an argument all do this before running server-level statements.
                    if (isDataBaseFileAttach)
                    {
                        OpenCmd += string.Format("AttachDbFilename={0};", dbFileName);
                    }
                    OpenCmd += string.Format("Integrated Security=True");

                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.OpenDataBase OpenCmd[{0}]", OpenCmd));

                    sqlConnect = new SqlConnection(OpenCmd);

                    if (sqlConnect == null)
                    {
                        retCode = DBAccessRetCode.SqlConnectionError;
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.OpenDataBase Start. path[{0}]", dbFileName));
                        return retCode;
                    }
                    // Open can throw SqlException, for example when the instance cannot start or
                    // the file is in use. The count is then left unchanged, so the next call
                    // builds a fresh connection.
                    sqlConnect.Open();

                    // The increment comes only after Open succeeds, so the count reflects opens
                    // that actually hold the connection.
                    DBOpenRequestCount++;

                    retCode = DBAccessRetCode.Success;
                }
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                // ErrorCode is the HRESULT carried by the exception; it is logged in hexadecimal
                // next to the full exception.
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.OpenDataBase SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.OpenDataBase", ex);
            }

            // Nested opens return earlier and skip this End trace.
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.OpenDataBase End. path[{0}] ret[{1}]", dbFileName, retCode));

            return retCode;
        }

        /// <summary>
        /// Drops one reference and closes the connection when none remain. The count is clamped at
        /// zero, so an extra close leaves it at zero and still returns Success.
        /// </summary>
        protected DBAccessRetCode CloseDataBase()
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.CloseDataBase Start."));

            try
            {
                lock (openExclusion)
                {
                    // Example: after two opens, the first close takes the count from 2 to 1 and
                    // returns early; the second takes it to 0 and closes the connection.
                    DBOpenRequestCount--;
                    if (DBOpenRequestCount < 0)
                        DBOpenRequestCount = 0;
                    if (0 < DBOpenRequestCount)
                    {
                        // 2重オープン中のクローズ時は無条件に成功終了とする
                        return DBAccessRetCode.Success;
                    }

                    // Closing only when the state is Open lets a connection that never opened, or
                    // is already closed, pass without a call. The SqlConnection object stays in
                    // place and is replaced on the next first open.
                    if ((sqlConnect != null) && (sqlConnect.State == ConnectionState.Open))
                    {
                        sqlConnect.Close();
                    }
                }

                retCode = DBAccessRetCode.Success;
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.CloseDataBase SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.CloseDataBase", ex);
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.CloseDataBase End. ret[{0}]", retCode));
            return retCode;
        }

        protected static DBAccessRetCode DBTransactionBegin()
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            return retCode;
        }

        protected static DBAccessRetCode DBTransactionEnd()
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            return retCode;
        }

        /// <summary>
        /// Asks the server whether OBJECT_ID resolves the given name in the connection's current
        /// database; one- or two-part names such as "dbo.Items" are accepted. It needs a connection
        /// opened earlier by the caller.
        /// </summary>
        protected DBAccessRetCode IsExistTable(string tableName)
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistTable Start."));

            try
            {
                // The CASE turns OBJECT_ID's NULL-or-id result into 0 or 1, so ExecuteScalar
                // always gets a non-null value back.
                string sqlCmdSentence = "SELECT CASE WHEN OBJECT_ID(@tableName) IS NULL THEN 0 ELSE 1 END";

                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistTable SqlCmd[{0}] table[{1}]", sqlCmdSentence, tableName));

                using (var cmd = new SqlCommand(sqlCmdSentence, sqlConnect))
                {
                    // The name travels as a parameter instead of being spliced into the text. Null
                    // becomes an empty string, for which OBJECT_ID yields NULL and the method
                    // reports NotExistTable.
                    cmd.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);
                    // The unboxing cast to int works because SQL Server types the CASE literals 0
                    // and 1 as int.
                    var result = (int)cmd.ExecuteScalar();

                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistTable ret[{0}]", result));

                    // Zero means the name did not resolve; any other value means it did.
                    if (result == 0)
                    {
                        retCode = DBAccessRetCode.NotExistTable;
                    }
                    else
                    {
                        retCode = DBAccessRetCode.ExistTable;
                    }
                }
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.IsExistTable SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.IsExistTable", ex);
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.IsExistTable End. ret[{0}]", retCode));

            return retCode;
        }

        /// <summary>
        /// Executes a Transact-SQL statement against the connection and returns the number of rows affected.
        /// </summary>
        protected DBAccessRetCode RunSqlCommandNonQuery(string sqlCmdSentence, ref int sqlResult, params SqlParameter[] sqlParams)
        {
            // Serves every DDL and DML statement in this class; callers read the rows-affected
            // count from sqlResult only when the return code is Success.
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandNonQuery Start. "));

            try
            {
                // sqlResult is reset to -1 before running, so on any exception the caller sees -1.
                sqlResult = -1;

                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandNonQuery Cmd[{0}]. ", sqlCmdSentence));

                // Holding executeExclusion keeps one statement at a time on the shared connection,
                // since a connection string without multiple active result sets cannot run two
                // commands together.
                lock (executeExclusion)
                {
                    using (SqlCommand cmd = new SqlCommand(sqlCmdSentence, sqlConnect))
                    {
                        // An empty params array adds nothing, so plain SQL text works. A
                        // SqlParameter can belong to only one command collection, so passing the
                        // same parameter objects to a second call throws.
                        cmd.Parameters.AddRange(sqlParams);
                        // ExecuteNonQuery returns the rows affected by INSERT, UPDATE and DELETE
                        // and -1 for other statements such as DDL, so -1 here is not a failure
                        // sign.
                        sqlResult = cmd.ExecuteNonQuery();
                    }
                }

                // Reached only when the command ran without throwing; the row count itself is not
                // judged.
                retCode = DBAccessRetCode.Success;
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandNonQuery SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;

                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandNonQuery", ex);
            }
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandNonQuery End. ret[{0}] sqlResult[{1}]", retCode, sqlResult));
            return retCode;
        }

        /// <summary>
        /// 戻り値として返される1つの値を実行する
        /// 実行結果として、returnした値がsqlResultにセットしてreturnされる　
        /// </summary>
        protected DBAccessRetCode RunSqlCommandExecuteScalar(string sqlCmdSentence, ref int sqlResult, params SqlParameter[] sqlParams)
        {
            // Meant for queries that produce one integer, such as COUNT or MAX; the value arrives
            // in sqlResult and the return code says whether it could be read.
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandExecuteScalar Start. "));

            try
            {
                // Preset to -1 so a failed query or a parse failure leaves a recognizable value.
                sqlResult = -1;

                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandExecuteScalar Cmd[{0}]. ", sqlCmdSentence));

                lock (executeExclusion)
                {
                    using (var sqlCmd = new SqlCommand(sqlCmdSentence, sqlConnect))
                    {
                        sqlCmd.Parameters.AddRange(sqlParams);
                        // ExecuteScalar returns the first column of the first row, null when there
                        // are no rows, and DBNull for a SQL NULL.
                        var ret = sqlCmd.ExecuteScalar();
                        // Parsing through ToString accepts any integer type, for example "42". A
                        // null result throws NullReferenceException, and DBNull or text with a
                        // decimal point throws FormatException; both end as ExceptionError with
                        // sqlResult at -1.
                        sqlResult = int.Parse(ret.ToString());
                    }
                }

                retCode = DBAccessRetCode.Success;
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandExecuteScalar SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;

                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandExecuteScalar", ex);
            }
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandExecuteScalar End. ret[{0}] sqlResult[{1}]", retCode, sqlResult));
            return retCode;
        }

        /// <summary>
        /// Runs the SQL without parameters and keeps column 0 of the last row read, as text.
        /// SetSqlServerMaxMemorySize without an argument uses it to read a configuration value.
        /// </summary>
        protected DBAccessRetCode RunSqlCommandReaderOneData(string sqlCmdSentence, ref string sqlResult)
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderOneData Start. "));

            try
            {
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderOneData Cmd[{0}]. ", sqlCmdSentence));

                lock (executeExclusion)
                {
                    using (var sqlCmd = new SqlCommand(sqlCmdSentence, sqlConnect))
                    {
                        var reader = sqlCmd.ExecuteReader();
                        // Each row overwrites sqlResult, so with several rows the last one wins;
                        // with no rows sqlResult keeps whatever the caller passed in.
                        while (reader.Read())
                        {
                            // A SQL NULL arrives as DBNull, whose text form is empty, so a later
                            // int.TryParse on it fails.
                            sqlResult = reader[0].ToString();
                        }

                        reader.Close();
                    }
                }

                retCode = DBAccessRetCode.Success;
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandReaderOneData SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;

                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandReaderOneData", ex);
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderOneData End. ret[{0}] sqlResult[{1}]", retCode, sqlResult));
            return retCode;
        }

        /// <summary>
        /// Streams each row to saveFunc together with the caller's objs object, which the callback
        /// fills. The reader is positioned on the current row when saveFunc runs, so the callback
        /// reads its columns directly.
        /// </summary>
        protected DBAccessRetCode RunSqlCommandReaderRecordDatas(string sqlCmdSentence, object objs, Func<SqlDataReader, object, bool> saveFunc, params SqlParameter[] sqlParams)
        {
            DBAccessRetCode retCode = DBAccessRetCode.Unknown;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderRecordDatas Start. "));

            try
            {
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderRecordDatas Cmd[{0}]. ", sqlCmdSentence));

                lock (executeExclusion)
                {
                    using (var sqlCmd = new SqlCommand(sqlCmdSentence, sqlConnect))
                    {
                        sqlCmd.Parameters.AddRange(sqlParams);
                        using (var reader = sqlCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A false return marks the whole call as Fail, but reading
                                // continues to the last row, so every row still reaches the
                                // callback.
                                if (!saveFunc(reader, objs))
                                {
                                    retCode = DBAccessRetCode.Fail;
                                }
                            }

                            reader.Close();
                        }
                    }
                }

                // Unknown surviving the loop means no callback returned false; an empty result set
                // also counts as Success.
                if (retCode == DBAccessRetCode.Unknown)
                {
                    retCode = DBAccessRetCode.Success;
                }
            }
            catch (SqlException ex)
            {
                retCode = DBAccessRetCode.SqlExceptionError;
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("SqlException ErrorCode = 0x{0:X}", ex.ErrorCode));
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandReaderRecordDatas SQL", ex);
            }
            catch (Exception ex)
            {
                retCode = DBAccessRetCode.ExceptionError;

                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RunSqlCommandReaderRecordDatas", ex);
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.RunSqlCommandReaderRecordDatas End. ret[{0}]", retCode));
            return retCode;
        }

        /// <summary>
        /// Pads the UTF-16 bytes of text with zeros up to a multiple of 16, passes them to
        /// MonitorLibraryCommon.Encrypt and returns the result as uppercase hex without separators,
        /// or null when anything fails.
        /// </summary>
        protected string EncryptString(string text)
        {
            string textEncrypted = null;
            try
            {
                // テキストサイズが、16バイトの倍数の場合、パディングバイトが追加されてしまう
                // そのため、（テキストサイズ-1)を切り上げをしたサイズの配列（初期値０）を用意しておき、その配列内にデータをコピーする
                // 初期値を0を持つか配列とすることで、パディングバイトの追加を抑止する
                byte[] ary = null;
                // Encoding.Unicode is UTF-16 little-endian with two bytes per character, so "abc"
                // counts 6 bytes.
                int srcBuffSize = Encoding.Unicode.GetByteCount(text);
                // An empty string still gets one zeroed 16-byte block, so it goes through Encrypt
                // like any other input.
                if (srcBuffSize == 0)
                {
                    ary = Enumerable.Repeat((byte)0, 16).ToArray();
                }
                else
                {
                    // Rounds up to the next multiple of 16: 6 bytes gives ((6-1)/16+1)*16 = 16, 16
                    // bytes gives 16, and 18 bytes gives ((18-1)/16+1)*16 = 32.
                    int dstBuffSize = ((srcBuffSize - 1) / 16 + 1) * 16;
                    ary = Enumerable.Repeat((byte)0, dstBuffSize).ToArray();
                    // Only srcBuffSize bytes are copied; the tail stays zero, and DecryptString
                    // removes those zeros again as \0 characters after decoding.
                    Buffer.BlockCopy(Encoding.Unicode.GetBytes(text), 0, ary, 0, srcBuffSize);
                }
                // A null return is treated as failure and the method returns null.
                byte[] encrypted = MonitorLibraryCommon.Encrypt(ary);
                if (encrypted == null)
                {
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("AbstractDataBaseAccess.EncryptString EncryptData Error."));
                    return null;
                }

                // Each byte becomes two hex digits, so bytes 0x0A and 0xFF give "0AFF" and a
                // 16-byte block becomes 32 characters; ConvertStringHexDatabytes reverses this.
                textEncrypted = BitConverter.ToString(encrypted).Replace("-", string.Empty);

            }
            catch (Exception ex)
            {
                textEncrypted = null;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "AbstractDataBaseAccess.EncryptString", ex);
            }

            return textEncrypted;
        }

        /// <summary>
        /// Reverses EncryptString: hex text to bytes, MonitorLibraryCommon.Decrypt, UTF-16
        /// decoding, then removal of every \0 character. Any failure returns null.
        /// </summary>
        protected string DecryptString(string ciphertext)
        {
            string textDecrypted = null;
            try
            {
                // Hex text of odd length or with non-hex characters, or a null ciphertext, makes
                // ConvertStringHexDatabytes return null, which is then handed to Decrypt.
                byte[] decryptedBytes = MonitorLibraryCommon.Decrypt(ConvertStringHexDatabytes(ciphertext));
                if (decryptedBytes == null)
                {
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("AbstractDataBaseAccess.DecryptString DecryptData Error."));
                    return null;
                }
                // The decrypted bytes are decoded with the same UTF-16 encoding that EncryptString
                // used to produce them.
                textDecrypted = Encoding.Unicode.GetString(decryptedBytes);
                // 秘密鍵の暗号化時のパディングとして、\0を秘密鍵の暗号化に追加してしまっているので、それが平文側にも含まれてしまっている。
                // 取得したものに対して、\0を削除を行う。
                textDecrypted = textDecrypted.Replace("\0", "");
            }
            catch (Exception ex)
            {
                textDecrypted = null;
                GaldaLix.Common.Tools.DebugLog_Exception(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, "AbstractDataBaseAccess.DecryptString", ex);
            }

            return textDecrypted;
        }

        /// <summary>
        /// DBに保存されている文字列をブール型に変更する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <param name="resultValue">変換したブール値</param>
        /// <returns>変換成功判定</returns>
        protected bool ConvertStringDataBool(string value, out bool resultValue)
        {
            // Only the exact text "0" maps to false; "1", "true", "false" or " 0" all map to true.
            // Null or empty returns false with resultValue false.
            resultValue = false;
            if (string.IsNullOrEmpty(value))
                return false;
            if (value.CompareTo("0") == 0)
            {
                resultValue = false;
            }
            else
            {
                resultValue = true;
            }
            return true;
        }

        /// <summary>
        /// DBに保存されている文字列を整数型に変換する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <param name="resultValue">変換した整数値</param>
        /// <returns>変換成功判定</returns>
        protected bool ConvertStringDataInt(string value, out int resultValue)
        {
            // int.TryParse uses the current culture and accepts surrounding whitespace and a
            // leading sign, so " -12 " gives -12. Overflowing text such as "3000000000" fails and
            // leaves resultValue at 0.
            resultValue = 0;
            if (string.IsNullOrEmpty(value))
                return false;
            if (Int32.TryParse(value, out resultValue))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// DBに保存されている文字列を文字列型に変換する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <param name="resultValue">変換した文字列</param>
        /// <returns>変換成功判定</returns>
        protected bool ConvertStringDataString(string value, out string resultValue)
        {
            // An empty string passes through with true; only null fails, leaving resultValue null.
            resultValue = null;
            if (value == null)
                return false;
            resultValue = value;
            return true;
        }

        /// <summary>
        /// ブール型をDB用文字列に変更する
        /// </summary>
        /// <param name="value">変換するブール値</param>
        /// <returns>変換した文字列</returns>
        protected string ConvertBoolDataString(bool value)
        {
            // Produces "1" or "0", the pair that ConvertStringDataBool reads back.
            string result = "0";
            if (value == true)
                result = "1";
            return result;
        }

        /// <summary>
        /// 整数型をDB用文字列に変更する
        /// </summary>
        /// <param name="value">変換する整数値</param>
        /// <returns>変換した文字列</returns>
        protected string ConvertIntDataString(int value)
        {
            // Formats with the current culture, like ConvertStringDataInt parses with it, so
            // values round-trip when both run under the same culture.
            string result = value.ToString();
            return result;
        }

        /// <summary>
        /// 実数型をDB用文字列に変更する
        /// </summary>
        /// <param name="value">変換する実数値</param>
        /// <returns>変換した文字列</returns>
        protected string ConvertDoubleDataString(double value)
        {
            // Formats with the current culture, so 1.5 becomes "1,5" under a comma-decimal
            // culture. ConvertStringDataDouble also parses with the current culture, so stored
            // text round-trips only when both run under the same culture.
            string result = value.ToString();
            return result;
        }

        /// <summary>
        /// 実数型をDB用文字列に変更する
        /// </summary>
        /// <param name="value">変換する浮動小数点型</param>
        /// <returns>変換した文字列</returns>
        private string ConvertFloatDataString(float value)
        {
            // Same culture dependence as the double variant.
            string result = value.ToString();
            return result;
        }

        /// <summary>
        /// double.TryParse with default styles accepts a thousands separator and an exponent, so
        /// "1.5e3" gives 1500 in a culture using "." as decimal mark. Failure leaves resultValue at
        /// 0.
        /// </summary>
        protected bool ConvertStringDataDouble(string value, out double resultValue)
        {
            resultValue = 0;
            if (string.IsNullOrEmpty(value))
                return false;
            if (double.TryParse(value, out resultValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ブール型配列をint64型に変換する
        /// </summary>
        /// <param name="values">変換するブール値配列</param>
        /// <returns>変換した整数値</returns>
        protected Int64 ConvertBoolsDataInt64(bool[] values)
        {
            // Element i sets bit i, so {true, false, true} gives 1 + 4 = 5. Elements past index 63
            // are ignored, and element 63 sets the sign bit, which makes the result negative.
            Int64 result = 0;
            int size = 0;

            // Count() on a null array throws ArgumentNullException; this method has no catch.
            size = values.Count();

            if (size > 64)
                size = 64;

            result = 0;
            for (int i = 0; i < size; i++)
            {
                if (values[i])
                    result |= (((Int64)1) << i);
            }
            return result;
        }

        protected byte[] ConvertStringHexDatabytes(string value)
        {
            byte[] hexData = null;
            try
            {
                // The array holds Length/2 bytes. For an odd-length string the last Substring(i,
                // 2) runs past the end and throws, and the catch turns that into null.
                hexData = new byte[value.Length / 2];
                if (hexData == null)
                    return null;

                for (int i = 0; i < value.Length; i += 2)
                {
                    string hexData2 = value.Substring(i, 2);
                    // NumberStyles.HexNumber accepts upper or lower case, so "0aFF" gives {0x0A,
                    // 0xFF}. A pair such as "zz" throws, and the whole result becomes null.
                    hexData[i / 2] = (byte)int.Parse(hexData2, System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch
            {
                // Any failure, including a null input, yields null rather than a partly filled
                // array.
                hexData = null;
            }

            return hexData;
        }

        protected string ConvertDateTimeDataStringDate(DateTime value)
        {
            string result = "";
            try
            {
                // Eight digits, year then two-digit month and day, rendered with the invariant
                // culture's Gregorian calendar whatever the thread culture is.
                result = value.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                result = "";
            }

            return result;
        }


        /// <summary>
        /// DateTimeの値を ISO8601形式の、DateTimeに手を加えたものとして変換する
        /// </summary>
        /// <param name="value">日付</param>
        /// <returns>変換した文字列</returns>
        protected string ConvertDateTimeDataIso8601StringDateTime(DateTime value)
        {
            string result = "";
            try
            {
                // "s" is the sortable pattern yyyy-MM-ddTHH:mm:ss, independent of culture, with no
                // fractional seconds and no offset, so the DateTime Kind is not recorded.
                result = value.ToString("s");
            }
            catch
            {
                result = "";
            }

            return result;
        }

        protected string ConvertDateTimeDataStringTime(DateTime value)
        {
            string result = "";
            try
            {
                // Seconds and milliseconds are written as literal zeros: a time of 14:05:37
                // renders as "14:05:00:000". HH gives a 24-hour clock.
                result = value.ToString("HH:mm:00:000", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                result = "";
            }

            return result;
        }


        /// <summary>
        /// DateTimeの値に対して、日時(年月日)を有効とした値を返す
        /// </summary>
        /// <param name="value">日付</param>
        /// <returns>年月日だけが残っているDateTime</returns>
        protected DateTime ConvertDateTimeDataMonitorDate(DateTime value)
        {
            // Drops the time of day; the new value has Kind Unspecified, so a Utc or Local input
            // loses its Kind.
            return new DateTime(value.Year, value.Month, value.Day);
        }

        /// <summary>
        /// DateTimeの値に対して、時刻(時と分)を有効とした値を返す
        /// </summary>
        /// <param name="value">日付</param>
        /// <returns>時刻(時と分)だけが残っているDateTime</returns>
        protected DateTime ConvertDateTimeDataMonitorTime(DateTime value)
        {
            // Zeroes seconds and all smaller ticks; Kind becomes Unspecified, as in the date-only
            // variant.
            return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
        }

        /// <summary>
        /// DateTimeの値に対して、時刻(時と分)を有効とした値を返す
        /// </summary>
        /// <param name="value">日付</param>
        /// <returns>時刻(時と分)だけが残っているTimeSpan</returns>
        protected TimeSpan ConvertDateTimeDataMonitorTimeSpan(DateTime value)
        {
            // Keeps only the hour and minute of the day, so 23:59:59 becomes a span of 23:59:00
            // and the date part is dropped.
            return new TimeSpan(value.Hour, value.Minute, 0);
        }


        /// <summary>
        /// TimeSpanの値に対して、時刻(時と分)を有効とした値を返す
        /// </summary>
        /// <param name="value">日付</param>
        /// <returns>時刻(時と分)だけが残っているTimeSpan</returns>
        protected TimeSpan ConvertDateTimeDataMonitorTimeSpan(TimeSpan value)
        {
            // Keeps whole days, hours and minutes. For a negative span each part is negative, so
            // -1:30:45 becomes -1:30:00.
            return new TimeSpan(value.Days, value.Hours, value.Minutes, 0);
        }
        #endregion

        #region バックグラウンド処理

        /// <summary>
        /// StopDemandを設定、実行中の場合は完了まで待つ
        /// </summary>
        /// <returns>true 設定成功 falseタイムアウト</returns>
        protected bool DemandDBBackGroundProcessStop(bool lockStautsStopped = false)
        {
            // Requests a stop and polls every 100 ms until the loop reports Stopped,
            // DataBaseProcessEnd becomes true, or BackGroundDemandTimeOut seconds (300) pass. Only
            // reaching Stopped returns true.
            bool result = false;
            try
            {
                // lockBackGroundTaskStatus must reference an object before any Demand call;
                // locking on null throws ArgumentNullException, which the catch reports as false.
                lock (lockBackGroundTaskStatus)
                {
                    // Stopped is left as it is, so a second stop request does not push a parked
                    // loop back to StopDemand.
                    if (backGroundTaskStauts != BackGroundTaskStatus.Stopped)
                    {
                        backGroundTaskStauts = BackGroundTaskStatus.StopDemand;
                    }
                    // The lock flag makes later DemandDBBackGroundProcessStart calls refuse to
                    // resume unless they pass unlockStautsStopped, so a stop held by BackupDB is
                    // not undone by another start request.
                    if (lockStautsStopped == true)
                    {
                        IsLockBackGroundTaskStatusStopped = true;
                    }
                }
                // The elapsed time is measured in TickCount milliseconds against the constant
                // times 1000, so the wait gives up after 300000 ms.
                int timeStart = System.Environment.TickCount;
                // If DataBaseProcessEnd is already true the loop body does not run and the result
                // stays false.
                while (DataBaseProcessEnd == false)
                {
                    if (backGroundTaskStauts == BackGroundTaskStatus.Stopped)
                    {
                        result = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);


                    // Checked after each 100 ms sleep, so a timeout is noticed at most one sleep
                    // late.
                    if (BackGroundDemandTimeOut * 1000 < System.Math.Abs(System.Environment.TickCount - timeStart))
                    {
                        break;
                    }
                }
            }
            catch
            {
                result = false;
            }
            finally
            {
                // On timeout or error the stop lock is released so a failed stop does not block
                // future starts; the status itself stays StopDemand.
                if (result == false)
                {
                    IsLockBackGroundTaskStatusStopped = false;
                }
            }
            return result;
        }

        /// <summary>
        /// RunDemandを設定、停止中の場合は始動完了まで待つ
        /// </summary>
        /// <returns>true 設定成功 falseタイムアウト</returns>
        protected bool DemandDBBackGroundProcessStart(bool unlockStautsStopped = false)
        {
            // Returns true once the loop has moved off RunDemand, false on lock, timeout, error or
            // an end request.
            bool result = false;

            try
            {
                lock (lockBackGroundTaskStatus)
                {
                    // Passing true clears a lock set by a stop with lockStautsStopped; BackupDB
                    // does this in its finally.
                    if (unlockStautsStopped == true)
                    {
                        IsLockBackGroundTaskStatusStopped = false;
                    }
                    // While locked the request returns false at once and the status is left
                    // unchanged.
                    if (IsLockBackGroundTaskStatusStopped == true)
                    {
                        return false;
                    }
                    // Only stop states become RunDemand. A loop in Running or Wait is left alone,
                    // and the wait below then succeeds on its first check.
                    if ((backGroundTaskStauts == BackGroundTaskStatus.StopDemand) ||
                        (backGroundTaskStauts == BackGroundTaskStatus.Stopped))
                    {
                        backGroundTaskStauts = BackGroundTaskStatus.RunDemand;
                    }
                }

                int timeStart = System.Environment.TickCount;
                while (DataBaseProcessEnd == false)
                {
                    // Success means the loop has left RunDemand, usually for Running; the wait
                    // ends there, not when the loop's next action finishes.
                    if (backGroundTaskStauts != BackGroundTaskStatus.RunDemand)
                    {
                        result = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);


                    // Same five-minute limit as the stop request, measured from the moment the
                    // status was set.
                    if (BackGroundDemandTimeOut * 1000 < System.Math.Abs(System.Environment.TickCount - timeStart))
                    {
                        break;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// StopDemandを設定、実行中の場合は完了まで待つ
        /// </summary>
        /// <returns>true 設定成功 falseタイムアウト</returns>
        public bool RequestDemandDBBackGroundProcessStop(bool lockStautsStopped)
        {
            // Returns true only when the loop actually reached Stopped within the timeout.
            return DemandDBBackGroundProcessStop(lockStautsStopped);
        }

        /// <summary>
        /// RunDemandを設定、停止中の場合は始動完了まで待つ
        /// </summary>
        public void RequestDemandDBBackGroundProcessStart(bool unlockStautsStopped, bool writeQueueAllDatas = true)
        {
            // The queue is written first, while the loop may still be paused, and then the loop is
            // resumed; the result of the start request is discarded.
            if (writeQueueAllDatas == true)
            {
                WriteQueueAllDatas();
            }
            DemandDBBackGroundProcessStart(unlockStautsStopped);
        }

        /// <summary>
        /// Runs the manager's loop on a thread-pool thread; the returned task completes only after
        /// the loop has ended and the final flush has run.
        /// </summary>
        protected static async Task DBBackGroundProcessAsync(Object obj)
        {
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DBBackGroundProcessAsync Start."));

            // The cast throws InvalidCastException if obj is not an AbstractDataBaseAccess.
            AbstractDataBaseAccess DBMgr = (AbstractDataBaseAccess)obj;
            // ConfigureAwait(false) lets the End trace run on a pool thread instead of returning
            // to the caller's synchronization context.
            await Task.Run(() => DBMgr.DBBackGroundProcess()).ConfigureAwait(continueOnCapturedContext: false);

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DBBackGroundProcessAsync End."));
        }

        /// <summary>
        /// Runs until DataBaseProcessEnd becomes true. Each pass honours a stop, parks while
        /// Stopped, marks itself Running, runs the action and then idles in Wait.
        /// </summary>
        private bool DBBackGroundProcess()
        {
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DBBackGroundProcess Start."));

            // The loop announces itself as Running before its first pass, so an early start
            // request already sees it off RunDemand.
            backGroundTaskStauts = BackGroundTaskStatus.Running;

            while (DataBaseProcessEnd == false)
            {
                try
                {
                    // A pending stop request is acknowledged here, which is what
                    // DemandDBBackGroundProcessStop waits for.
                    if (backGroundTaskStauts == BackGroundTaskStatus.StopDemand)
                    {
                        backGroundTaskStauts = BackGroundTaskStatus.Stopped;
                    }
                    // A parked loop polls every 100 ms and leaves on RunDemand or on
                    // DataBaseProcessEnd.
                    if (backGroundTaskStauts == BackGroundTaskStatus.Stopped)
                    {
                        while (DataBaseProcessEnd == false)
                        {
                            if (backGroundTaskStauts == BackGroundTaskStatus.RunDemand)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    // A StopDemand arriving at this point is not overwritten; the action below
                    // still runs once and the stop takes effect at the top of the next pass.
                    lock (lockBackGroundTaskStatus)
                    {
                        if (backGroundTaskStauts != BackGroundTaskStatus.StopDemand)
                        {
                            backGroundTaskStauts = BackGroundTaskStatus.Running;
                        }
                    }

                    // A false result skips the idle wait, so the next pass starts immediately.
                    if (DBBackGroundProcessAction() == true)
                    {
                        lock (lockBackGroundTaskStatus)
                        {
                            // As above, a stop request that came in during the action is kept so
                            // the next pass sees it.
                            if (backGroundTaskStauts != BackGroundTaskStatus.StopDemand)
                            {
                                backGroundTaskStauts = BackGroundTaskStatus.Wait;
                            }
                        }
                        int timeStart = System.Environment.TickCount;
                        while (DataBaseProcessEnd == false)
                        {
                            // Idles for BackGroundProcessLoopWait seconds (10) before the next
                            // action, cut short by a stop request so DemandDBBackGroundProcessStop
                            // does not wait out the full period.
                            if ((BackGroundProcessLoopWait * 1000 < System.Math.Abs(System.Environment.TickCount - timeStart)) ||
                                (backGroundTaskStauts == BackGroundTaskStatus.StopDemand))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                catch
                {
                }
            }

            // After DataBaseProcessEnd turns true, queued data is flushed once more before the
            // status reports Terminated.
            backGroundTaskStauts = BackGroundTaskStatus.Terminating;
            WriteQueueAllDatas();
            backGroundTaskStauts = BackGroundTaskStatus.Terminated;

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_DB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DBBackGroundProcess End."));

            return true;
        }

        /// <summary>
        /// The base version does nothing and returns true, so the loop idles 10 seconds between
        /// passes. Overrides run once per pass, and returning false makes the next pass start
        /// without the idle wait.
        /// </summary>
        virtual protected bool DBBackGroundProcessAction()
        {
            return true;
        }

        /// <summary>
        /// Used as seconds and multiplied by 1000 for comparison with TickCount milliseconds.
        /// </summary>
        protected const int BackGroundDemandTimeOut = 300;      //< 処理停止、開始要求タイムアウト時間
        /// <summary>
        /// Seconds the loop idles after a successful action, also multiplied by 1000.
        /// </summary>
        protected const int BackGroundProcessLoopWait = 10;     //< 処理ループ空回し待ち時間
        /// <summary>
        /// Shared between the loop and the Demand methods; the Demand methods change it under
        /// lockBackGroundTaskStatus and poll it while waiting.
        /// </summary>
        protected BackGroundTaskStatus backGroundTaskStauts;    //< 処理停止フラグ
        /// <summary>
        /// Not assigned in the constructor here; it must reference an object before the loop or any
        /// Demand method takes the lock.
        /// </summary>
        protected Object lockBackGroundTaskStatus;              //< 処理停止フラグロック用
        /// <summary>
        /// Set by a stop request with lockStautsStopped and cleared by a start request with
        /// unlockStautsStopped or by a failed stop.
        /// </summary>
        protected bool IsLockBackGroundTaskStatusStopped;       //< 停止状態ロック中判定(処理停止状態設定でtrue、状態解除で解除する)
        /// <summary>
        /// Checked by every wait loop in this class; setting it true ends DBBackGroundProcess and
        /// makes pending Demand waits give up with false.
        /// </summary>
        protected bool DataBaseProcessEnd;                      //< DBの動作停止要求フラグ(true:停止要求)

        /// <summary>
        /// データベースにあるキューをすべて書き込む。バックグラウンドで動いていない場合のみ書き込む
        /// </summary>
        /// <returns>成功したらtrue</returns>
        virtual protected bool WriteQueueAllDatas()
        {
            // The base version writes nothing and returns false; all three callers in this class
            // ignore the result.
            return false;
        }
        #endregion

        #region パブリックメソッド(1)


        /// <summary>
        /// DBのメモリ容量の確保
        /// </summary>
        public void SetSqlServerMaxMemorySize(int memSize)
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize Start.");

            // Clears DataBaseProcessEnd before opening, so wait loops and a background loop
            // started afterwards do not see an end request.
            DataBaseProcessEnd = false;
            try
            {
                // DB接続が確立できない場合は無条件で終了
                if (RetryOpenDB(false) != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize DB Open failed.");
                    // Returning here still runs the finally CloseDB; because the open failed the
                    // count was zero, and the clamp in CloseDataBase keeps it there.
                    return;
                }

                int ret = 0;
                StringBuilder sqlCmd = new StringBuilder("");

                sqlCmd.Clear();
                // sp_configure hides max server memory until advanced options are shown, so the
                // three statements show them, set the limit in megabytes and hide them again;
                // RECONFIGURE WITH OVERRIDE applies each change at once.
                sqlCmd.AppendFormat("EXEC sys.sp_configure N'show advanced options', N'1' RECONFIGURE WITH OVERRIDE;");
                // memSize is an int formatted into the text, so the value cannot carry quotes into
                // the statement.
                sqlCmd.AppendFormat("EXEC sys.sp_configure N'max server memory (MB)', N'{0}' RECONFIGURE WITH OVERRIDE;", memSize);
                sqlCmd.AppendFormat("EXEC sys.sp_configure N'show advanced options', N'0' RECONFIGURE WITH OVERRIDE;");
                // The result code is not checked; a failure appears only in the log.
                RunSqlCommandNonQuery(sqlCmd.ToString(), ref ret);
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.SetSqlServerMaxMemorySize", e);
            }
            finally
            {
                CloseDB();
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize End.");
        }


        /// <summary>
        /// DBのメモリ容量の確保
        /// </summary>
        public void SetSqlServerMaxMemorySize()
        {
            // Unlike the overload, it neither opens nor closes the connection, so the caller must
            // already hold an open from OpenDB or RetryOpenDB.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize Start.");

            try
            {
                int ret = 0;
                string sqlResult = string.Empty;
                StringBuilder sqlCmd = new StringBuilder("");

                sqlCmd.Clear();
                // value_in_use is the setting currently in effect; the single row's first column
                // lands in sqlResult as text.
                sqlCmd.AppendFormat("select value_in_use from sys.configurations where name = 'max server memory (MB)';");
                RunSqlCommandReaderOneData(sqlCmd.ToString(), ref sqlResult);
                int memSize = 0;
                // If the query fails, sqlResult stays empty, TryParse fails and nothing is
                // changed.
                if (int.TryParse(sqlResult, out memSize))
                {
                    // int.MaxValue (2147483647 MB) is SQL Server's default for this setting,
                    // meaning no limit was configured; only then is it capped at 1024 MB, so an
                    // explicit earlier limit is kept.
                    if (memSize == int.MaxValue)
                    {
                        sqlCmd.Clear();
                        sqlCmd.AppendFormat("EXEC sys.sp_configure N'show advanced options', N'1' RECONFIGURE WITH OVERRIDE;");
                        sqlCmd.AppendFormat("EXEC sys.sp_configure N'max server memory (MB)', N'1024' RECONFIGURE WITH OVERRIDE;");
                        sqlCmd.AppendFormat("EXEC sys.sp_configure N'show advanced options', N'0' RECONFIGURE WITH OVERRIDE;");
                        RunSqlCommandNonQuery(sqlCmd.ToString(), ref ret);
                    }
                    else
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize MemorySize != int.MaxValue.");
                    }
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.SetSqlServerMaxMemorySize", e);
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.SetSqlServerMaxMemorySize End.");
        }

        /// <summary>
        /// ファイルに対するバックアップ
        /// </summary>
        /// <param name="outputPath">バックアップを出力するパス</param>
        public bool BackupDB(string outputPath)
        {
            // Pauses the background loop, flushes queued data, backs the database up to a .bak in
            // outputPath, restores that backup there as a separate copy with its own data and log
            // files, detaches the copy and deletes the .bak. The loop is resumed in finally
            // whatever happens.
            bool result = false;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB Start. output[{0}]", outputPath));

            // パス生成
            string path = outputPath;
            // For DBName "Sample" and outputPath C:\out this gives C:\out\Sample.mdf.bak,
            // C:\out\Sample.mdf and C:\out\Sample_log.ldf.
            string backupFile = path + "\\" + DBFileName + ".bak";
            string backupDBFile = path + "\\" + DBFileName;
            string backupDBLogFile = path + "\\" + DBLogFileName;
            bool isOpened = false;


            try
            {
                DBMgrRetCode retCode = DBMgrRetCode.Unknown;

                // Stopping with the lock set keeps other start requests from resuming the loop
                // while the backup runs.
                if (DemandDBBackGroundProcessStop(true) == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.BackupDB DemandDBBackGroundProcessStop Error."));
                    // Even on this early return the finally resumes the loop and clears the lock.
                    return false;
                }

                // Flushing after the loop has stopped puts queued rows into the database before it
                // is copied.
                WriteQueueAllDatas();
                int sqlResult = 0;
                StringBuilder sqlCmd = new StringBuilder("");

                //--- DB操作をし始める前に、操作対象のDBファイルを開く ---
                DBAccessRetCode dbRetcode = DBAccessRetCode.Unknown;
                // OpenDB attaches dbFileName; LocalDB names a database attached this way after its
                // file path, which is why the statements below use file paths as database names.
                retCode = OpenDB();
                if (retCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.BackupDB Open Error. [{0}]", retCode));
                    return false;
                }
                // isOpened makes the finally close only an open that this method made.
                isOpened = true;


                // DBファイル退避
                sqlCmd.Clear();
                // WITH INIT overwrites any backup sets already in the .bak file; SKIP and NOFORMAT
                // skip expiration checks and keep the existing media header.
                sqlCmd.AppendFormat("BACKUP DATABASE [{0}] TO DISK = N'{1}' WITH INIT, SKIP, NOFORMAT, NAME = 'full';", dbFileName, ConvertDBApostrophe(backupFile));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(BACKUP)[{0}]", sqlCmd));
                dbRetcode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);
                if (dbRetcode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(BACKUP) ret[{0}]", dbRetcode));
                    return false;
                }

                // 退避したDBファイルをデタッチ(DB操作をこれ以上しないため、DBファイルを予めデタッチしておく)
                sqlCmd.Clear();
                // Drops any database already registered under the copy's path, so the RESTORE can
                // create it anew; 'true' skips UPDATE STATISTICS. A failure, such as no such
                // database, is only logged.
                sqlCmd.AppendFormat("EXEC sp_detach_db '{0}', 'true';", ConvertDBApostrophe(backupDBFile));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(Detach)[{0}]", sqlCmd));
                dbRetcode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);
                if (dbRetcode != DBAccessRetCode.Success)
                {// ここで失敗しても無視する
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(Detach) ret[{0}]", dbRetcode));
                }

                // リストア操作により、DBファイル作成後にデタッチが行われる
                // この状態から、DB操作ができるようにデタッチ・アタッチ情報をリセットする
                sqlCmd.Clear();
                // REPLACE with MOVE writes the logical files DBName and DBLogName to the copy's
                // paths, so the restore does not collide with the live database's files; STATS = 5
                // reports progress every 5 percent.
                sqlCmd.AppendFormat("RESTORE DATABASE [{0}] FROM DISK = N'{1}' ", backupDBFile, ConvertDBApostrophe(backupFile));
                sqlCmd.AppendFormat("WITH FILE = 1, ");
                sqlCmd.AppendFormat("MOVE N'{0}' TO N'{1}', ", ConvertDBApostrophe(DBName), ConvertDBApostrophe(backupDBFile));
                sqlCmd.AppendFormat("MOVE N'{0}' TO N'{1}', ", ConvertDBApostrophe(DBLogName), ConvertDBApostrophe(backupDBLogFile));
                sqlCmd.AppendFormat("NOUNLOAD, REPLACE, STATS = 5;");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(RESTORE)[{0}]", sqlCmd));
                dbRetcode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);
                if (dbRetcode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(RESTORE) ret[{0}]", dbRetcode));
                    return false;
                }

                // 前処理で行った、リストアで発行されるアタッチ・デタッチ情報をリセットする。
                // デタッチ処理がないと、プロセスを閉じられた際にDBファイルが削除されてしまう。
                sqlCmd.Clear();
                sqlCmd.AppendFormat("EXEC sp_detach_db '{0}', 'true';", ConvertDBApostrophe(backupDBFile));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(Detach)[{0}]", sqlCmd));
                dbRetcode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);
                if (dbRetcode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.BackupDB SqlCmd(Detach) ret[{0}]", dbRetcode));
                    return false;
                }

                // The .bak is deleted only after the copy has been detached; on any earlier return
                // it stays in outputPath.
                File.Delete(backupFile);


                // 正常終了
                result = true;
            }
            catch (Exception e)
            {
                result = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.BackupDB", e);
            }
            finally
            {
                if (isOpened)
                {
                    // A close failure is logged but does not change the result of the backup.
                    DBMgrRetCode ret = CloseDB();
                    if (ret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.BackupDB CloseMonitorDB Error. [{0}]", ret));
                    }
                }
                // Passing true clears the lock set at the start, so the loop resumes even after a
                // failed backup.
                DemandDBBackGroundProcessStart(true);
            }

            return result;
        }
        #endregion

        #region パブリックメソッド(DataBase Server Operation)
        /// <summary>
        /// DBファイルを作る
        /// </summary>
        protected DBMgrRetCode CreateDBFile()
        {
            // Connects without attaching and creates a database whose name and primary data file
            // are both dbFileName; the connection is closed in finally on every path.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            try
            {
                // DBオープン
                retCode = RetryOpenDB(false);
                if (retCode != DBMgrRetCode.Success)
                {
                    // The finally still calls CloseDB; since the open failed, the clamp keeps the
                    // count at zero.
                    return DBMgrRetCode.DBOpenError;
                }

                //7.DBの作成
                int sqlResult = 0;
                DBAccessRetCode accessRetCode = DBAccessRetCode.Unknown;
                StringBuilder sqlCmd = new StringBuilder("");

                sqlCmd.Clear();
                // The file path serves both as database name and as physical file, matching the
                // path-based name that OpenDB's attach gives it; the logical data name is DBName.
                sqlCmd.AppendFormat("CREATE DATABASE [{0}] ON (name=N'{1}', filename=N'{2}');", dbFileName, ConvertDBApostrophe(DBName), ConvertDBApostrophe(dbFileName));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.CreateDBFile SqlCmd[{0}]", sqlCmd));
                accessRetCode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);

                if (accessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.CreateDBFile SqlCmd ret[{0}]", accessRetCode));

                    // A failed CREATE is reported as DBOpenError, the same code as a failed open.
                    return DBMgrRetCode.DBOpenError;
                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.CreateDBFile", e);
            }
            finally
            {
                DBMgrRetCode ret = CloseDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.CreateDBFile CloseDB Error. [{0}]", ret));
                }
            }

            return retCode;
        }

        /// <summary>
        /// DBファイルを消す
        /// </summary>
        protected DBMgrRetCode DeleteDBFile()
        {
            // Detaches the database and then deletes its data and log files from disk.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            try
            {
                // File deletion proceeds whatever DetachDBFile returns; if the server still has
                // the files open, File.Delete throws and the method returns ExceptionError.
                retCode = DetachDBFile();

                // File.Delete does not throw when the file is absent, so deleting files that are
                // already gone still succeeds.
                File.Delete(dbFileName);
                File.Delete(dbLogFileName);

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.DeleteDBFile", e);
            }
            return retCode;
        }

        /// <summary>
        /// DBを開く
        /// </summary>
        public DBMgrRetCode OpenDB(bool isDataBaseFileAttach = true)
        {
            // Each Success adds one to the open count and must be paired with CloseDB.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.OpenDB Start.");

            try
            {
                DBAccessRetCode accessRetCode = DBAccessRetCode.Unknown;
                // The field values are passed, so dbFileName and localDBInstanceName must be set
                // before the first open; nested opens ignore them.
                accessRetCode = OpenDataBase(dbFileName, this.localDBInstanceName, isDataBaseFileAttach);

                if (accessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.OpenDB Open Error. [{0}]", accessRetCode));

                    // Any access code other than Success, including SqlExceptionError, becomes
                    // DBOpenError; the detail is only in the log.
                    return DBMgrRetCode.DBOpenError;
                }
                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.OpenDB", e);
            }
            return retCode;
        }

        /// <summary>
        /// DBのオープンをリトライで開く
        /// </summary>
        /// <param name="isDataBaseFileAttach">DBファイルのアタッチを行うかどうか</param>
        public DBMgrRetCode RetryOpenDB(bool isDataBaseFileAttach = true)
        {
            // Tries OpenDB up to five times, one initial try plus four retries, spacing tries 15
            // seconds apart measured from the start of each try, and then returns DBOpenError.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            try
            {
                int retryNum = 4;
                double time = 15;

                while (true)
                {
                    DateTime dtCheck = DateTime.Now;
                    // オープンチャレンジ
                    retCode = OpenDB(isDataBaseFileAttach);

                    if (retCode == DBMgrRetCode.Success)
                    {
                        break;
                    }

                    // The retry counter goes 4, 3, 2, 1, 0; a failure while it is 0 ends the
                    // method after the fifth try.
                    if (retryNum < 1)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.RetryOpenDB Open Error. [{0}]", retCode));

                        return DBMgrRetCode.DBOpenError;
                    }

                    // If a try took 4 s the wait is 11 s; if it took 15 s or more the wait is
                    // skipped.
                    TimeSpan ts = dtCheck.AddSeconds(time) - DateTime.Now;
                    // ts.Seconds is only the seconds part, within 0 to 59, which is enough for
                    // this 15-second window.
                    int waitTimeMS = ts.Seconds * 1000 + ts.Milliseconds;   // WinForm対応でTaskを利用される
                    if (0 < waitTimeMS)
                    {
                        // Waiting through Task.Run and Wait blocks the caller without posting the
                        // continuation back to a UI context.
                        Task.Run(async () =>
                        {
                            await Task.Delay(waitTimeMS);
                        }).Wait();
                    }

                    retryNum--;
                }

                // Reached only by the break after a successful open.
                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.RetryOpenDB", e);
            }
            return retCode;
        }

        /// <summary>
        /// DBを閉じる
        /// </summary>
        public DBMgrRetCode CloseDB()
        {
            // Maps CloseDataBase's codes: Success stays Success and any failure becomes
            // DBCloseError.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            try
            {
                if (CloseDataBase() != DBAccessRetCode.Success)
                {
                    return DBMgrRetCode.DBCloseError;
                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception)
            {
                retCode = DBMgrRetCode.ExceptionError;
            }

            return retCode;
        }

        /// <summary>
        /// DBファイルの付け足し、DataBaseServerのオープン
        /// </summary>
        public DBMgrRetCode AttachDBFile()
        {
            // Connects without attaching, registers the data and log files through sp_attach_db
            // with the data file path as database name, then closes.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            try
            {
                //オープンチャレンジ
                retCode = RetryOpenDB(false);
                if (retCode != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.Fail;
                }

                //6.DBファイルの付け足し
                int sqlResult = 0;
                DBAccessRetCode accessRetCode = DBAccessRetCode.Unknown;
                StringBuilder sqlCmd = new StringBuilder("");

                sqlCmd.Clear();
                // {0} is used twice, as the database name and as the first file, matching the
                // path-based name used by the other routines here.
                sqlCmd.AppendFormat("EXEC sp_attach_db @dbname = N'{0}', @filename1 = N'{0}', @filename2 = N'{1}';", ConvertDBApostrophe(dbFileName), ConvertDBApostrophe(dbLogFileName));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.AttachDBFile SqlCmd[{0}]", sqlCmd));

                accessRetCode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);

                if (accessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.AttachDBFile SqlCmd ret[{0}]", accessRetCode));
                    // Attach failures, such as a file already attached, come back as Fail with the
                    // detail only in the log.
                    return DBMgrRetCode.Fail;
                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.AttachDBFile", e);
            }
            finally
            {
                DBMgrRetCode ret = CloseDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.AttachDBFile CloseDB Error. [{0}]", ret));
                }
            }

            return retCode;
        }

        /// <summary>
        /// DBファイルをデタッチ、DataBaseServerのクローズ
        /// </summary>
        public DBMgrRetCode DetachDBFile()
        {
            // Connects without attaching, detaches the database named by dbFileName, then closes.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            try
            {
                //オープンチャレンジ
                retCode = RetryOpenDB(false);
                if (retCode != DBMgrRetCode.Success)
                {
                    return DBMgrRetCode.Fail;
                }

                //6.DBファイルのデタッチ
                int sqlResult = 0;
                DBAccessRetCode accessRetCode = DBAccessRetCode.Unknown;
                StringBuilder sqlCmd = new StringBuilder("");

                sqlCmd.Clear();
                // 'true' skips UPDATE STATISTICS before detaching; detach fails while other
                // connections use the database, which is reported as Fail.
                sqlCmd.AppendFormat("EXEC sp_detach_db N'{0}', 'true';", ConvertDBApostrophe(dbFileName));
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DetachDBFile SqlCmd[{0}]", sqlCmd));
                accessRetCode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);

                if (accessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.DetachDBFile SqlCmd ret[{0}]", accessRetCode));
                    return DBMgrRetCode.Fail;
                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;

                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.DetachDBFile", e);
            }
            finally
            {
                DBMgrRetCode ret = CloseDB();
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.DetachDBFile CloseDB Error. [{0}]", ret));
                }
            }

            return retCode;
        }
        #endregion

        #region パブリックメソッド(DBのアップデート)
        /// <summary>
        /// テーブルの列の挿入
        /// </summary>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <param name="type"></param>
        protected DBMgrRetCode InsertTableColumn(string table, string column, string type, bool enableNull = true)
        {
            // Adds one column with ALTER TABLE after checking that the table exists. It neither
            // opens nor closes, so the caller must hold an open connection.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseAccess.InsertTableColumn Start.");

            try
            {
                // A null argument fails before any SQL runs; empty strings are not checked here.
                if (table == null || column == null || type == null)
                {
                    retCode = DBMgrRetCode.Fail;

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseAccess.InsertTableColumn Param Error."));
                    return DBMgrRetCode.Fail;
                }
                // Column操作可能なテーブルか確認
                if (IsExistTable(table) != DBAccessRetCode.ExistTable)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.InsertTableColumn ExistTable [{0}]", table));
                    return DBMgrRetCode.Fail;
                }

                DBAccessRetCode accessRetCode = DBAccessRetCode.Unknown;
                int sqlResult = 0;
                string nullBoolString = string.Empty;
                // With enableNull false the clause becomes "not NULL"; SQL Server rejects a NOT
                // NULL column without a default on a table that already has rows.
                if (!enableNull)
                {
                    nullBoolString = "not NULL";
                }
                // For table Items, column Note, type nvarchar(50) and enableNull false, the text
                // becomes ALTER TABLE Items ADD Note nvarchar(50) not NULL;
                StringBuilder sqlCmd = new StringBuilder("");

                //--- Columnの追加 ---
                sqlCmd.Append("ALTER TABLE " + table + " ADD " + column + " " + type + " " + nullBoolString + ";");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.InsertTableColumn SqlCmd[{0}]", sqlCmd));
                accessRetCode = RunSqlCommandNonQuery(sqlCmd.ToString(), ref sqlResult);
                if (accessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.InsertTableColumn SqlCmd ret[{0}]", accessRetCode));
                    retCode = DBMgrRetCode.Fail;
                }

                retCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseAccess.InsertTableColumn", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseAccess.InsertTableColumn End. ret[{0}]", retCode));

            return retCode;
        }
        #endregion

    }
}
