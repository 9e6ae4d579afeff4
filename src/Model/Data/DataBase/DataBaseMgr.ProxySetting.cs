/*
 * Saves and loads the proxy setting row of the environment proxy table. The write path encrypts
 * the address, port, user name and password with EncryptString, escapes them with
 * ConvertDBApostrophe, and builds a MERGE that updates or inserts the row whose ID is 1. The read
 * path selects the table, and RunSqlCommandReaderEnvironmentProxySettingInfoDatasResult decrypts
 * each field into a temporary ProxySetting, then copies it into the EnvironmentInfo with CopyData.
 * Neither method opens or closes the database itself. Table and column names come from
 * DBTableEnvironmentProxySettingInfo, with index 0 as the table and odd indices as columns.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Data.SqlClient;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr
    {
        #region 同期処理-環境情報:プロキシ設定情報テーブル

        /// <summary>
        /// Writes environmentInfo.ProxySetting to the table. A null environmentInfo or a null
        /// ProxySetting returns Fail before any SQL is built, a failed command returns Fail, and an
        /// exception returns ExceptionError.
        /// </summary>
        private DBMgrRetCode WriteDBEnvironmentInfoProxySettingInfoTable(EnvironmentInfo environmentInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(
                            "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                            , LOG_TYPE.LOG_TYPE_DB
                            , LOG_LEVEL.LOG_LEVEL_TRACE
                            , " Start."
                            );

            ProxySetting proxySetting = null;

            try
            {
                if (environmentInfo == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_ERROR
                                    , String.Format(" environmentInfo Param Error.")
                                    );
                    return ret;
                }

                proxySetting = environmentInfo.ProxySetting;
                // Both null checks come before any encryption, so an incomplete EnvironmentInfo
                // writes nothing at all.
                if (proxySetting == null)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_ERROR
                                    , String.Format(" ProxySetting Param Error.")
                                    );
                    return ret;
                }

                String ProxyServerAddress = null;
                String ProxyServerPort = null;
                String ProxyServerUserName = null;
                String ProxyServerPassword = null;

                // A field whose encryption returns null is stored as an empty string instead, and
                // the write still goes ahead. The failure is only logged at trace level.
                ProxyServerAddress = EncryptString(proxySetting.ProxyServerAddress);
                if (ProxyServerAddress == null)
                {
                    ProxyServerAddress = "";
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_TRACE
                                    , String.Format(" EncryptData(ProxyServerAddress) Error.")
                                    );
                }
                // The port is an int, so it is turned into its decimal text before encryption; the
                // read path parses it back with int.TryParse.
                ProxyServerPort = EncryptString(proxySetting.ProxyServerPort.ToString());
                if (ProxyServerPort == null)
                {
                    ProxyServerPort = "";
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_TRACE
                                    , String.Format(" EncryptData(ProxyServerPort) Error.")
                                    );
                }
                ProxyServerUserName = EncryptString(proxySetting.ProxyServerUserName);
                if (ProxyServerUserName == null)
                {
                    ProxyServerUserName = "";
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_TRACE
                                    , String.Format(" EncryptData(ProxyServerUserName) Error.")
                                    );
                }
                // The password follows the same path, so an encryption failure here still
                // overwrites the stored password with an empty value when the MERGE updates the
                // row.
                ProxyServerPassword = EncryptString(proxySetting.ProxyServerPassword);
                if (ProxyServerPassword == null)
                {
                    ProxyServerPassword = "";
                    Tools.DebugLog(
                                    "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                                    , LOG_TYPE.LOG_TYPE_DB
                                    , LOG_LEVEL.LOG_LEVEL_TRACE
                                    , String.Format(" EncryptData(ProxyServerPassword) Error.")
                                    );
                }


                DBAccessRetCode ret_DBAccess = DBAccessRetCode.Unknown;
                Int32 executedCount = 0;
                StringBuilder sbSqlCmd = new StringBuilder("");

                StringBuilder sbSqlCmdInsert2 = new StringBuilder("");
                StringBuilder sbSqlCmdInsert2Param = new StringBuilder("");
                StringBuilder sbSqlCmdInsert2Where = new StringBuilder("");
                StringBuilder sbSqlCmdInsert2Update = new StringBuilder("");
                StringBuilder sbSqlCmdInsert2Insert = new StringBuilder("");

                // SQLコマンド生成 - MERGE INTO 対象テーブル
                sbSqlCmdInsert2Param.AppendFormat(
                    "{0} AS A"
                    , DBTableEnvironmentProxySettingInfo[0]
                );

                // The USING source is a one-row derived table B holding the new values with ID
                // fixed at 1, so the MERGE always targets the same single row.
                sbSqlCmdInsert2.AppendFormat("(SELECT ");
                sbSqlCmdInsert2.AppendFormat("{0} AS {1}, "
                                    , 1
                                    , DBTableEnvironmentProxySettingInfo[1]
                                    );
                // Convert.ToInt32 turns the flag into 1 or 0; the read path treats any nonzero
                // value as true.
                sbSqlCmdInsert2.AppendFormat("{0} AS {1}, "
                                    , System.Convert.ToInt32(proxySetting.ProxyServerFlag)
                                    , DBTableEnvironmentProxySettingInfo[3]
                                    );
                // Each encrypted value goes through ConvertDBApostrophe because it is placed
                // inside an N'...' literal in the command text rather than passed as a parameter.
                sbSqlCmdInsert2.AppendFormat("N'{0}' AS {1}, "
                                    , ConvertDBApostrophe(ProxyServerAddress)
                                    , DBTableEnvironmentProxySettingInfo[5]
                                    );
                sbSqlCmdInsert2.AppendFormat("N'{0}' AS {1}, "
                                    , ConvertDBApostrophe(ProxyServerPort)
                                    , DBTableEnvironmentProxySettingInfo[7]
                                    );
                sbSqlCmdInsert2.AppendFormat("N'{0}' AS {1}, "
                                    , ConvertDBApostrophe(ProxyServerUserName)
                                    , DBTableEnvironmentProxySettingInfo[9]
                                    );
                // The last column has no trailing comma, so the SELECT list closes right before ')
                // AS B'.
                sbSqlCmdInsert2.AppendFormat("N'{0}' AS {1} "
                                    , ConvertDBApostrophe(ProxyServerPassword)
                                    , DBTableEnvironmentProxySettingInfo[11]
                                    );
                sbSqlCmdInsert2.AppendFormat(") AS B");

                // SQLコマンド生成 - MERGE INTO ON
                sbSqlCmdInsert2Where.AppendFormat("(A.{0} = B.{0})"
                                , DBTableEnvironmentProxySettingInfo[1]
                                );


                // SQLコマンド生成 - MERGE INTO SET句
                sbSqlCmdInsert2Update.AppendFormat("UPDATE SET ");
                // The UPDATE branch leaves the ID column alone, since it is the match key, and
                // overwrites the other five columns from B.
                sbSqlCmdInsert2Update.AppendFormat("{0} = B.{0}, "
                                , DBTableEnvironmentProxySettingInfo[3]
                                );
                sbSqlCmdInsert2Update.AppendFormat("{0} = B.{0}, "
                                , DBTableEnvironmentProxySettingInfo[5]
                                );
                sbSqlCmdInsert2Update.AppendFormat("{0} = B.{0}, "
                                , DBTableEnvironmentProxySettingInfo[7]
                                );
                sbSqlCmdInsert2Update.AppendFormat("{0} = B.{0}, "
                                , DBTableEnvironmentProxySettingInfo[9]
                                );
                sbSqlCmdInsert2Update.AppendFormat("{0} = B.{0} "
                                , DBTableEnvironmentProxySettingInfo[11]
                                );


                // SQLコマンド生成 - MERGE INTO SET句(INSERT句)
                sbSqlCmdInsert2Insert.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5}) "
                                 , DBTableEnvironmentProxySettingInfo[1]
                                 , DBTableEnvironmentProxySettingInfo[3]
                                 , DBTableEnvironmentProxySettingInfo[5]
                                 , DBTableEnvironmentProxySettingInfo[7]
                                 , DBTableEnvironmentProxySettingInfo[9]
                                 , DBTableEnvironmentProxySettingInfo[11]
                                );

                // When no row with ID 1 exists, the INSERT branch creates it from all six columns
                // of B, so the first save and later saves share one command.
                sbSqlCmdInsert2Insert.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5} ) "
                                 , DBTableEnvironmentProxySettingInfo[1]
                                 , DBTableEnvironmentProxySettingInfo[3]
                                 , DBTableEnvironmentProxySettingInfo[5]
                                 , DBTableEnvironmentProxySettingInfo[7]
                                 , DBTableEnvironmentProxySettingInfo[9]
                                 , DBTableEnvironmentProxySettingInfo[11]
                                );


                // SQLコマンド生成
                sbSqlCmd.AppendFormat(
                    "MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};"
                    , sbSqlCmdInsert2Param
                    , sbSqlCmdInsert2
                    , sbSqlCmdInsert2Where
                    , sbSqlCmdInsert2Update
                    , sbSqlCmdInsert2Insert
                );

                // Only the MERGE target is traced, not the full command text that carries the
                // encrypted credentials.
                Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                    , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                    , String.Format(" SqlCmd[MERGE INTO {0}]", sbSqlCmdInsert2Param));

                // executedCount receives the affected row count, but only ret_DBAccess decides the
                // result, so an update and an insert both count as Success.
                ret_DBAccess = RunSqlCommandNonQuery(sbSqlCmd.ToString(), ref executedCount);
                if (ret_DBAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                        , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                        , String.Format(" SqlCmd ret[{0}]", ret_DBAccess));
                    ret = DBMgrRetCode.Fail;
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, such as EncryptString or the command itself, yields
                // ExceptionError and skips the remaining steps.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable", ex);
            }

            Tools.DebugLog("DataBaseMgr.WriteDBEnvironmentInfoProxySettingInfoTable"
                , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , String.Format(" End. ret[{0}]", ret));

            return ret;
        }

        #endregion 同期処理-環境情報:プロキシ設定情報テーブル

        /// <summary>
        /// Loads the proxy row into environmentInfo.ProxySetting through the reader callback.
        /// Returns Fail when RunSqlCommandReaderRecordDatas does not report Success, and
        /// ExceptionError on an exception.
        /// </summary>
        private DBMgrRetCode ReadDBEnvironmentInfoProxySettingInfoTable(EnvironmentInfo environmentInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(
                "DataBaseMgr.ReadDBEnvironmentInfoProxySettingInfoTable"
                , LOG_TYPE.LOG_TYPE_DB
                , LOG_LEVEL.LOG_LEVEL_TRACE
                , " Start."
                );

            try
            {
                StringBuilder sbSqlCmd = new StringBuilder("");
                DBAccessRetCode ret_DBAccess = DBAccessRetCode.Unknown;

                // データー取得
                sbSqlCmd.Clear();
                // The SELECT has no WHERE clause. Each callback call writes into the same
                // environmentInfo.ProxySetting through CopyData, so a row handled later replaces
                // one handled earlier.
                sbSqlCmd.AppendFormat("SELECT * FROM {0};"
                        , DBTableEnvironmentProxySettingInfo[0]);

                Tools.DebugLog("DataBaseMgr.ReadDBEnvironmentInfoProxySettingInfoTable"
                    , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                    , String.Format(" SqlCmd[{0}]", sbSqlCmd));

                // The EnvironmentInfo travels as the callback's obj argument, and the callback
                // casts it back.
                ret_DBAccess = RunSqlCommandReaderRecordDatas(sbSqlCmd.ToString()
                                , environmentInfo
                                , RunSqlCommandReaderEnvironmentProxySettingInfoDatasResult
                                );

                if (ret_DBAccess != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog("DataBaseMgr.ReadDBEnvironmentInfoProxySettingInfoTable"
                        , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                        , String.Format(" SqlCmd ret[{0}]", ret_DBAccess));
                }
                else
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.ReadDBEnvironmentInfoProxySettingInfoTable", ex);
            }

            Tools.DebugLog("DataBaseMgr.ReadDBEnvironmentInfoProxySettingInfoTable"
                , LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , String.Format(" End. ret[{0}]", ret));

            return ret;
        }

        /// <summary>
        /// ReadDBEnvironmentInfoProxySettingInfoTable - コールバック関数
        /// </summary>
        /// <param name="sdr"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected Boolean RunSqlCommandReaderEnvironmentProxySettingInfoDatasResult(SqlDataReader sdr, Object obj)
        {
            // Fills a fresh ProxySetting from the current row and copies it into the existing
            // environmentInfo.ProxySetting. Returns CopyData's result, or false after logging if a
            // cast throws or environmentInfo.ProxySetting is null.
            Boolean ret = false;
            try
            {
                bool boolRetData = false;
                String strCryptedData = "";
                String strDecryptedData = "";
                EnvironmentInfo environmentInfo = (EnvironmentInfo)obj;

                ProxySetting proxySetting = new ProxySetting();
                if (proxySetting == null)
                {
                    return false;
                }

                // ID:取得
                Int32 id = (Int32)sdr[DBTableEnvironmentProxySettingInfo[1]];

                // プロキシサーバ設定フラグ:取得
                boolRetData = ((Int32)sdr[DBTableEnvironmentProxySettingInfo[3]] == 0 ? false : true);
                // The flag column is unboxed as Int32: 0 gives false and any other value gives
                // true.
                proxySetting.ProxyServerFlag = boolRetData;

                // プロキシサーバアドレス:取得
                strCryptedData = (String)sdr[DBTableEnvironmentProxySettingInfo[5]];
                // Each encrypted column goes through ConvertStringDataString and then
                // DecryptString. If either step fails, the field keeps the default the new
                // ProxySetting was built with, and the row is still accepted.
                if (ConvertStringDataString(strCryptedData, out strDecryptedData))
                {
                    String decryptData = DecryptString(strDecryptedData);
                    if (decryptData != null)
                    {
                        proxySetting.ProxyServerAddress = decryptData;
                    }
                }

                // プロキシサーバポート番号:取得
                strCryptedData = (String)sdr[DBTableEnvironmentProxySettingInfo[7]];
                if (ConvertStringDataString(strCryptedData, out strDecryptedData))
                {
                    String decryptData = DecryptString(strDecryptedData);
                    if (decryptData != null)
                    {
                        int retInt = 0;
                        // A decrypted port that is not a valid int leaves ProxyServerPort at its
                        // default instead of rejecting the row; for example, text such as
                        // 99999999999 overflows Int32.
                        if (int.TryParse(decryptData, out retInt))
                        {
                            proxySetting.ProxyServerPort = retInt;
                        }
                    }
                }

                // ユーザ名:取得
                strCryptedData = (String)sdr[DBTableEnvironmentProxySettingInfo[9]];
                // The user name follows the same decrypt-or-keep-default path as the address.
                if (ConvertStringDataString(strCryptedData, out strDecryptedData))
                {
                    String decryptData = DecryptString(strDecryptedData);
                    if (decryptData != null)
                    {
                        proxySetting.ProxyServerUserName = decryptData;
                    }
                }

                // パスワード:取得
                strCryptedData = (String)sdr[DBTableEnvironmentProxySettingInfo[11]];
                // The password follows the same path; a column that holds NULL fails the string
                // cast and throws, which rejects the whole row.
                if (ConvertStringDataString(strCryptedData, out strDecryptedData))
                {
                    String decryptData = DecryptString(strDecryptedData);
                    if (decryptData != null)
                    {
                        proxySetting.ProxyServerPassword = decryptData;
                    }
                }


                // The temporary object is copied into environmentInfo.ProxySetting rather than
                // assigned to it, and CopyData's boolean result becomes the callback's result.
                if (environmentInfo.ProxySetting.CopyData(proxySetting))
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown before CopyData rejects the row and leaves
                // environmentInfo.ProxySetting unchanged, because the copy is the last step.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.RunSqlCommandReaderEnvironmentProxySettingInfoDatasResult", ex);
            }
            return ret;
        }
    }
}
