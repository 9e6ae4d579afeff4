/*
 * Reads and writes single named records of the environment basic info table and stores the
 * application password there in encrypted form. Every write is one MERGE upsert keyed on the
 * record column: a row whose key matches has a data column overwritten, and otherwise a new row is
 * inserted. The "2" variants target the second data column and insert an empty first data column.
 * The Insert methods bind record and data as SQL parameters, while the Write and Get methods put
 * values inside quoted literals in the command text. SetApplicationPassword runs one Write call
 * inside a stop, open, flush, write, close, restart sequence.
 */
using GaldaLix.Common;
using Microsoft.Win32;
using System;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Management;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// DBデータアクセスクラス
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region 非公開(privete)メソッド

        /// <summary>
        /// レコードデータ書き込み
        /// </summary>
        /// <param name="table"></param>
        /// <param name="record"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private DBMgrRetCode InsertRecordItem(string table, string record, string data)
        {
            // ret stays Unknown unless a failure branch sets it, and the check near the end turns
            // an untouched Unknown into Success. A new failure check only needs to assign Fail to
            // change the outcome.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InsertRecordItem Start.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                StringBuilder cmdImportTable = new StringBuilder("");
                StringBuilder sqlCmdTmpLeft = new StringBuilder("");
                StringBuilder sqlCmdJudgment = new StringBuilder("");
                StringBuilder sqlUpdateSet = new StringBuilder("");
                StringBuilder sqlInsert = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int retRows = 0;

                cmdStr.Clear();
                cmdImportTable.Clear();
                sqlCmdTmpLeft.Clear();
                sqlCmdJudgment.Clear();
                sqlUpdateSet.Clear();
                sqlInsert.Clear();

                // The table name is placed into the text because a table name cannot be a SQL
                // parameter. The column names still come from DBTableEnvironmentBasicInfo whatever
                // table is passed, so the target table must have those record and data columns.
                cmdImportTable.AppendFormat("{0} AS A", table);

                // Source B is a one-row derived table built from the @record and @data parameters,
                // so the key and value never become part of the command text.
                sqlCmdTmpLeft.AppendFormat("(SELECT ");
                sqlCmdTmpLeft.AppendFormat("@record AS {0}, ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);
                sqlCmdTmpLeft.AppendFormat("@data AS {0}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);
                sqlCmdTmpLeft.AppendFormat(") AS B");

                // Rows are matched on the record column alone, so the record name is the upsert
                // key. If several target rows share the key, each of them is updated.
                sqlCmdJudgment.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);

                sqlUpdateSet.AppendFormat("UPDATE SET ");
                sqlUpdateSet.AppendFormat("{0} = B.{0}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);

                // A new row gets only the record and data columns. No other column is listed in
                // the INSERT.
                sqlInsert.AppendFormat("INSERT ({0},{1}) ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);
                sqlInsert.AppendFormat("VALUES ( B.{0},B.{1} ) ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);

                // With table T, record column R and data column D, the command reads MERGE INTO T
                // AS A USING (SELECT @record AS R, @data AS D) AS B ON (A.R = B.R) WHEN MATCHED
                // THEN UPDATE SET D = B.D WHEN NOT MATCHED THEN INSERT (R,D) VALUES ( B.R,B.D );
                // and a second call with the same record overwrites D instead of adding a row.
                cmdStr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                    cmdImportTable, sqlCmdTmpLeft, sqlCmdJudgment, sqlUpdateSet, sqlInsert);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItem SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The parameter names given here must match the @record and @data names used in
                // the source SELECT above.
                retAccess = RunSqlCommandNonQuery(cmdStr.ToString(), ref retRows, new SqlParameter("@record", record), new SqlParameter("@data", data));
                // Any access code other than Success counts as a failure; the specific code is
                // logged but not returned.
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItem SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception gives ExceptionError, which callers can tell apart from the Fail of
                // a non-Success access code.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.InsertRecordItem", e);
            }


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItem End. ret[{0}]", ret), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        /// <summary>
        /// 指定レコードのデータ取得
        /// </summary>
        /// <param name="keyName">取得レコード名</param>
        /// <param name="errFlag">エラーフラグ</param>
        /// <returns></returns>
        private string GetEnvironmentBasicInfoRecordData(string keyName, out bool errFlag)
        {
            // The defaults of null and false are what the caller sees unless the query or an
            // exception changes them.
            string data = null;
            errFlag = false;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData Start. keyName[{0}]", keyName), System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                string readData = null;

                // データ取得
                cmdStr.Clear();
                // Unlike the writers, the key goes into a quoted literal with each apostrophe
                // doubled: keyName O'Neil becomes WHERE R = 'O''Neil'. A null keyName is not
                // rejected; the ?. leaves the placeholder blank, so the query compares against an
                // empty literal.
                cmdStr.AppendFormat("SELECT {0} FROM {1} WHERE {2} = '{3}';", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.Table], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], keyName?.Replace("'", "''"));

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // RunSqlCommandReaderOneData fills readData through ref with the single value it
                // reads.
                retAccess = RunSqlCommandReaderOneData(cmdStr.ToString(), ref readData);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // errFlag is the failure signal. The returned string is taken from readData on
                    // both branches, so callers must test errFlag to tell a failure apart from a
                    // read.
                    errFlag = true;
                    data = null;
                }

                data = readData;
            }
            catch (Exception e)
            {
                // On an exception both outputs are forced: errFlag is true and the return value is
                // null.
                errFlag = true;
                data = null;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CheckMonitorDBVersion", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion End. ret[{0}]", data), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return data;
        }

        /// <summary>
        /// 環境基本情報テーブルの指定レコード値設定
        /// </summary>
        /// <param name="name">書き込みレコード指定</param>
        /// <param name="value">書き込みデータ</param>
        /// <returns></returns>
        private DBMgrRetCode WriteEnvBasicInfoTableRecordValue(ref string name, ref string value)
        {
            // The same Unknown-to-Success pattern as InsertRecordItem decides the result.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteEnvBasicInfoTableRecordValue Start.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // A null name or value returns Fail before any SQL is built. This return leaves
                // the method early, so the End trace at the bottom is not written for it.
                if ((name == null) || (value == null))
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue Param Error."), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return ret;
                }

                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int retRows = 0;
                StringBuilder cmdStr = new StringBuilder("");
                StringBuilder cmdImportTable = new StringBuilder("");
                StringBuilder sqlCmdTmpLeft = new StringBuilder("");
                StringBuilder sqlCmdJudgment = new StringBuilder("");
                StringBuilder sqlUpdateSet = new StringBuilder("");
                StringBuilder sqlInsert = new StringBuilder("");

                // The target is always the environment basic info table here, unlike
                // InsertRecordItem, which takes the table from its caller.
                cmdImportTable.AppendFormat("{0} AS A", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.Table]);

                // Name and value pass through ConvertDBApostrophe and are placed inside N'...'
                // Unicode literals. The whole upsert therefore lives in the command text, and no
                // parameters are passed.
                sqlCmdTmpLeft.AppendFormat("(SELECT N'{0}' AS {1}, N'{2}' AS {3}) AS B", ConvertDBApostrophe(name), DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], ConvertDBApostrophe(value), DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);

                // The key match is on the record column, the same rule as in InsertRecordItem.
                sqlCmdJudgment.AppendFormat("(A.{0} = B.{1})", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);

                // Only the data column is overwritten on a match; the record column keeps its
                // value.
                sqlUpdateSet.AppendFormat("UPDATE SET {0} = B.{1}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);

                // A new row gets the literal name and value copied from source B.
                sqlInsert.AppendFormat("INSERT ({0},{1}) VALUES ( B.{2}, B.{3} )", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol]);

                cmdStr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                    cmdImportTable, sqlCmdTmpLeft, sqlCmdJudgment, sqlUpdateSet, sqlInsert);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // No SqlParameter is supplied because every value is already inside the text.
                retAccess = RunSqlCommandNonQuery(cmdStr.ToString(), ref retRows);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteEnvBasicInfoTableRecordValue", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue End. ret[{0}]", ret), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        /// <summary>
        /// 指定テーブルにレコードデータ書き込み（2）
        /// </summary>
        /// <param name="table"></param>
        /// <param name="record"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private DBMgrRetCode InsertRecordItemValue2(string table, string record, string data)
        {
            // Same structure as InsertRecordItem, except that the value goes to the second data
            // column.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InsertRecordItemValue2 Start.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                StringBuilder cmdImportTable = new StringBuilder("");
                StringBuilder sqlCmdTmpLeft = new StringBuilder("");
                StringBuilder sqlCmdJudgment = new StringBuilder("");
                StringBuilder sqlUpdateSet = new StringBuilder("");
                StringBuilder sqlInsert = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int retRows = 0;

                cmdStr.Clear();
                cmdImportTable.Clear();
                sqlCmdTmpLeft.Clear();
                sqlCmdJudgment.Clear();
                sqlUpdateSet.Clear();
                sqlInsert.Clear();

                cmdImportTable.AppendFormat("{0} AS A", table);

                sqlCmdTmpLeft.AppendFormat("(SELECT ");
                sqlCmdTmpLeft.AppendFormat("@record AS {0}, ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);
                // @data is aliased as the second data column, so B carries the key and the
                // DataCol2 value.
                sqlCmdTmpLeft.AppendFormat("@data AS {0}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);
                sqlCmdTmpLeft.AppendFormat(") AS B");

                sqlCmdJudgment.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);

                sqlUpdateSet.AppendFormat("UPDATE SET ");
                // On a match only DataCol2 changes, and the existing DataCol value is left as it
                // was.
                sqlUpdateSet.AppendFormat("{0} = B.{0}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);

                // A new row lists all three columns: the key, an empty N'' for DataCol and the
                // value for DataCol2. For record K and data V it inserts (K, '', V).
                sqlInsert.AppendFormat("INSERT ({0},{1},{2}) ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);
                sqlInsert.AppendFormat("VALUES ( B.{0},N'',B.{1} ) ", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);

                cmdStr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                    cmdImportTable, sqlCmdTmpLeft, sqlCmdJudgment, sqlUpdateSet, sqlInsert);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItemValue2 SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The record and data values are bound as parameters here as well, so only the
                // table name is part of the text.
                retAccess = RunSqlCommandNonQuery(cmdStr.ToString(), ref retRows, new SqlParameter("@record", record), new SqlParameter("@data", data));
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItemValue2 SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.InsertRecordItemValue2", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InsertRecordItemValue2 End. ret[{0}]", ret), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }

        /// <summary>
        /// 指定レコードのデータ取得（2）
        /// </summary>
        /// <param name="keyName">取得レコード名</param>
        /// <param name="errFlag">エラーフラグ</param>
        /// <returns></returns>
        private string GetEnvironmentBasicInfoRecordData2(string keyName, out bool errFlag)
        {
            // Same contract as GetEnvironmentBasicInfoRecordData: null and false are the defaults,
            // and errFlag is the failure signal.
            string data = null;
            errFlag = false;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData2 Start. keyName[{0}]", keyName), System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                StringBuilder cmdStr = new StringBuilder("");
                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                string readData = null;

                // データ取得
                cmdStr.Clear();
                // The only difference from GetEnvironmentBasicInfoRecordData is the selected
                // column, DataCol2. The key is quoted the same way, with each apostrophe doubled.
                cmdStr.AppendFormat("SELECT {0} FROM {1} WHERE {2} = '{3}';", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.Table], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], keyName?.Replace("'", "''"));

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData2 SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                retAccess = RunSqlCommandReaderOneData(cmdStr.ToString(), ref readData);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetEnvironmentBasicInfoRecordData2 SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // As in the first reader, the returned string comes from readData after this
                    // branch, so errFlag is what tells a failure apart.
                    errFlag = true;
                    data = null;
                }

                data = readData;
            }
            catch (Exception e)
            {
                errFlag = true;
                data = null;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CheckMonitorDBVersion", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion End. ret[{0}]", data), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return data;
        }

        /// <summary>
        ///環境基本情報テーブルの指定レコード値設定（2）
        /// </summary>
        /// <param name="name">書き込みレコード指定</param>
        /// <param name="value">書き込みデータ</param>
        /// <returns></returns>
        private DBMgrRetCode WriteEnvBasicInfoTableRecordValue2(ref string name, ref string value)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteEnvBasicInfoTableRecordValue2 Start.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // A null name or value returns Fail before any SQL is built.
                if ((name == null) || (value == null))
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue2 Param Error."), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return ret;
                }

                DBAccessRetCode retAccess = DBAccessRetCode.Unknown;
                int retRows = 0;
                StringBuilder cmdStr = new StringBuilder("");
                StringBuilder cmdImportTable = new StringBuilder("");
                StringBuilder sqlCmdTmpLeft = new StringBuilder("");
                StringBuilder sqlCmdJudgment = new StringBuilder("");
                StringBuilder sqlUpdateSet = new StringBuilder("");
                StringBuilder sqlInsert = new StringBuilder("");

                cmdImportTable.AppendFormat("{0} AS A", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.Table]);

                // This is the same literal-based source as WriteEnvBasicInfoTableRecordValue, but
                // the value is aliased as DataCol2.
                sqlCmdTmpLeft.AppendFormat("(SELECT N'{0}' AS {1}, N'{2}' AS {3}) AS B", ConvertDBApostrophe(name), DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol],
                                                    ConvertDBApostrophe(value), DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);

                sqlCmdJudgment.AppendFormat("(A.{0} = B.{1})", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol]);

                // On a match only DataCol2 is overwritten, so DataCol on an existing row is
                // untouched.
                sqlUpdateSet.AppendFormat("UPDATE SET {0} = B.{1}", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);

                // Format index {0} is reused inside VALUES, so B.{0} and B.{2} resolve to the
                // record and DataCol2 names. A new row gets the key, an empty DataCol and the
                // value.
                sqlInsert.AppendFormat("INSERT ({0},{1},{2}) VALUES ( B.{0}, N'', B.{2} )", DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.RecordCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol], DBTableEnvironmentBasicInfo[(int)DBTableEnvBasicInfo.DataCol2]);

                cmdStr.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                                    cmdImportTable, sqlCmdTmpLeft, sqlCmdJudgment, sqlUpdateSet, sqlInsert);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue2 SqlCmd[{0}]", cmdStr), System.Reflection.MethodBase.GetCurrentMethod().Name);

                // As in the first writer, no parameters are passed because the values are already
                // in the text.
                retAccess = RunSqlCommandNonQuery(cmdStr.ToString(), ref retRows);
                if (retAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue2 SqlCmd ret[{0}]", retAccess), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteEnvBasicInfoTableRecordValue2", e);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteEnvBasicInfoTableRecordValue2 End. ret[{0}]", ret), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }
        #endregion

        #region 公開(Public)メソッド

        /// <summary>
        /// アプリケーションの認証パスワード削除
        /// </summary>
        /// <returns>処理結果</returns>
        public DBMgrRetCode ResetApplicationPassword()
        {
            // Resetting reuses the full SetApplicationPassword path, so it gets the same
            // encryption, locking and result codes.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.ResetApplicationPassword.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            string password = "";

            // The empty string is encrypted and stored like any other password.
            return SetApplicationPassword(password);
        }

        /// <summary>
        /// アプリケーションの認証パスワード設定
        /// </summary>
        /// <returns>処理結果</returns>
        public DBMgrRetCode SetApplicationPassword(string password)
        {
            // ret changes only on a failure branch or an exception, and an untouched Unknown
            // becomes Success at the end.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetApplicationPassword Start.", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                DBMgrRetCode retDB = DBMgrRetCode.Unknown;
                string stEncString = null;

                //==============================
                // パスワードを暗号化してDB書き込み
                //==============================
                stEncString = EncryptString(password);
                // A null result from EncryptString stops the method before anything is stopped or
                // opened. The finally block still runs CloseDB and the start request on this path.
                if (stEncString == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword EncryptString Error."), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                // The sequence is: request the background stop, open the database, flush the
                // queued environment data, write the password, then close and request a restart in
                // finally.
                if (!DemandDBBackGroundProcessStop(true)) // バックグラウンドプロセスの停止要求
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword SetMonitorV400ImportedFlag Error."), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.Fail;
                }

                // DB接続オープン
                retDB = OpenDB(true);
                // An open failure returns DBOpenError, a code distinct from Fail. The finally
                // block still calls CloseDB and the start request.
                if (retDB != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword Open Error. [{0}]", retDB), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }

                // The queued environment data is written before the password. A failure here marks
                // the result Fail but does not prevent the password write below.
                retDB = WriteQueueEnvironmentDatas();
                if (retDB != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword WriteQueueEnvironmentDatas ret[{0}]", retDB), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                // 環境情報
                retDB = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[(int)EnvBasicInfoRecodeID.APP_PASSWORD][(int)DB_COLUMN_ID.VALUE], ref stEncString);
                // The record key is taken from the VALUE entry of the APP_PASSWORD row in
                // EnvironmentBasicInfoTableRecordData, and the encrypted text is upserted into the
                // first data column.
                if (retDB != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword WriteEnvBasicInfoTableRecordValue ret[{0}]", retDB), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    ret = DBMgrRetCode.Fail;
                }

                // Success is reported only when neither the queue flush nor the password write set
                // Fail.
                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception anywhere in the sequence gives ExceptionError; the finally block
                // still closes and restarts.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetApplicationPassword", e);
            }
            finally
            {
                // finally runs on every exit from the try, including the early returns above. The
                // database is therefore closed after each attempt, and a close failure is logged
                // without changing ret.
                DBMgrRetCode ret_db = CloseDB();
                if (ret_db != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetApplicationPassword CloseMonitorDB Error. [{0}]", ret_db), System.Reflection.MethodBase.GetCurrentMethod().Name);
                }

                // The start request is paired with the stop request above and is issued on every
                // path, whether or not the stop succeeded.
                DemandDBBackGroundProcessStart(true);               // バックグラウンドプロセスの開始要求
            }

            // ret here is the value from the try or catch; the close result never overrides it.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetApplicationPassword End. ret[{0}]", ret), System.Reflection.MethodBase.GetCurrentMethod().Name);

            return ret;
        }
        #endregion
    }
}
