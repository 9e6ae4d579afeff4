/*
 * Reads and creates mail notification settings in the mail event table.
 * ReadDBEnvironmentInfoMailEventInfoTable clears the environment's MailNotificationSettings,
 * selects rows filtered on the address column, and passes
 * RunSqlCommandReaderEnvironmentMailEventInfoDatasResult to RunSqlCommandReaderRecordDatas. That
 * callback decrypts the address, unpacks four Int64 bit-mask columns into per-event boolean flags
 * and appends one setting. PreWriteMailEventInfo opens its own connection, inserts a row with only
 * the address column set, and returns the new identity value, or -1 on failure. Table and column
 * names come from DBTableEnvironmentMailEventInfo, with index 0 as the table and odd indices as
 * columns.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr
    {
        /// <summary>
        /// Returns Success only when the reader call reports Success. Any other reader result
        /// becomes Fail, and an exception, such as one from a null environmentInfo, becomes
        /// ExceptionError. This method calls neither OpenDB nor CloseDB.
        /// </summary>
        private DBMgrRetCode ReadDBEnvironmentInfoMailEventInfoTable(EnvironmentInfo environmentInfo)
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , "DataBaseMgr.ReadDBEnvironmentInfoMailEventInfoTable Start.");

            try
            {
                StringBuilder sbSqlCmd = new StringBuilder("");
                DBAccessRetCode ret_DBAccess = DBAccessRetCode.Unknown;

                // [メール送信先情報]クリア
                environmentInfo.MailNotificationSettings.Clear();

                // データー取得
                sbSqlCmd.Clear();
                // The list is cleared before the query runs, so settings from an earlier read
                // never remain. The WHERE clause compares column [3] with the literal formatted
                // between the N'' quotes, so only rows whose value differs from it are read.
                sbSqlCmd.AppendFormat("SELECT * FROM {0} WHERE {1} != N'{2}';"
                        , DBTableEnvironmentMailEventInfo[0]
                        , DBTableEnvironmentMailEventInfo[3]
                        , "");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                    , String.Format("DataBaseMgr.ReadDBEnvironmentInfoMailEventInfoTable SqlCmd[{0}]", sbSqlCmd));

                ret_DBAccess = RunSqlCommandReaderRecordDatas(sbSqlCmd.ToString()
                                , environmentInfo
                                , RunSqlCommandReaderEnvironmentMailEventInfoDatasResult
                                );

                if (ret_DBAccess != DBAccessRetCode.Success)
                {
                    ret = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                        , String.Format("DataBaseMgr.ReadDBEnvironmentInfoMailEventInfoTable SqlCmd ret[{0}]", ret_DBAccess));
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
                , "DataBaseMgr.ReadDBEnvironmentInfoMailEventInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , String.Format("DataBaseMgr.ReadDBEnvironmentInfoMailEventInfoTable End. "
                                + "ret[{0}]", ret));

            return ret;
        }

        /// <summary>
        /// ReadDBEnvironmentInfoMailEventInfoTable - コールバック関数
        /// </summary>
        /// <param name="sdr"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected Boolean RunSqlCommandReaderEnvironmentMailEventInfoDatasResult(SqlDataReader sdr, Object obj)
        {
            // Builds one MailNotificationSetting from the current reader row and appends it to the
            // EnvironmentInfo passed as obj. It returns true only if every cast and step succeeds.
            // Otherwise it logs and returns false, and nothing is appended because the append is
            // the last step.
            Boolean ret = false;
            try
            {
                Int32 intdata = 0;
                Int64 longdata = 0;
                String strCryptedData = "";
                String strDecryptedData = "";
                Int32 maxIndex = 0;
                EnvironmentInfo environmentInfo = (EnvironmentInfo)obj;

                MailNotificationSetting mailNotificationSetting = new MailNotificationSetting();
                if (mailNotificationSetting == null)
                {
                    return false;
                }

                // ID:取得
                intdata = (Int32)sdr[DBTableEnvironmentMailEventInfo[1]];
                // The ID column is unboxed straight to Int32, so a NULL or differently typed value
                // throws and the row is rejected.
                mailNotificationSetting.MailAccountID = intdata;

                // メール送信先アドレス:取得
                strCryptedData = (String)sdr[DBTableEnvironmentMailEventInfo[3]];
                // If either the conversion or DecryptString fails, MailSendAddress keeps the value
                // the new setting was constructed with, and the row is still accepted.
                if (ConvertStringDataString(strCryptedData, out strDecryptedData))
                {
                    String decryptData = DecryptString(strDecryptedData);
                    if (decryptData != null)
                    {
                        mailNotificationSetting.MailSendAddress = decryptData;
                    }
                }

                // [システム異常]通知設定:取得
                longdata = (Int64)sdr[DBTableEnvironmentMailEventInfo[5]];
                // Bit i of the mask sets flag i of EventAbnormality. The count is capped at 64
                // because C# masks a long shift count to its low six bits, so i = 64 would shift
                // by 0 and copy bit 0 again. Example: a mask of 5 (binary 101) sets flags 0 and 2
                // to true and all others to false. A list shorter than 64 simply ignores the
                // higher bits.
                maxIndex = mailNotificationSetting.EventAbnormality.Count();
                if (maxIndex > 64)
                {
                    maxIndex = 64; // 64bitまでの対応とする
                }

                for (int i = 0; i < maxIndex; i++)
                {
                    mailNotificationSetting.EventAbnormality[i] = ((((longdata >> i) & 1) == 1) ? true : false);
                }

                // [警告]通知設定:取得
                longdata = (Int64)sdr[DBTableEnvironmentMailEventInfo[7]];
                // The same unpacking fills EventWarnings from column [7]. The column must hold an
                // Int64, because the unboxing cast fails for any other type.
                maxIndex = mailNotificationSetting.EventWarnings.Count();
                if (maxIndex > 64)
                {
                    maxIndex = 64; // 64bitまでの対応とする
                }

                for (int i = 0; i < maxIndex; i++)
                {
                    mailNotificationSetting.EventWarnings[i] = ((((longdata >> i) & 1) == 1) ? true : false);
                }

                // [通知]通知設定:取得
                longdata = (Int64)sdr[DBTableEnvironmentMailEventInfo[9]];
                // The same unpacking fills EventNotification from column [9]. Bit 63 still works:
                // the arithmetic right shift of a negative mask leaves that bit in position 0 for
                // the & 1 test.
                maxIndex = mailNotificationSetting.EventNotification.Count();
                if (maxIndex > 64)
                {
                    maxIndex = 64; // 64bitまでの対応とする
                }

                for (int i = 0; i < maxIndex; i++)
                {
                    mailNotificationSetting.EventNotification[i] = ((((longdata >> i) & 1) == 1) ? true : false);
                }

                // [Network]通知設定:取得
                longdata = (Int64)sdr[DBTableEnvironmentMailEventInfo[11]];
                // The same unpacking fills EventNetwork from column [11], with the same 64-flag
                // cap.
                maxIndex = mailNotificationSetting.EventNetwork.Count();
                if (maxIndex > 64)
                {
                    maxIndex = 64; // 64bitまで対応
                }

                for (int i = 0; i < maxIndex; i++)
                {
                    mailNotificationSetting.EventNetwork[i] = ((((longdata >> i) & 1) == 1) ? true : false);
                }

                environmentInfo.MailNotificationSettings.Add(mailNotificationSetting);

                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.RunSqlCommandReaderEnvironmentMailEventInfoDatasResult", ex);
            }
            return ret;
        }

        /// <summary>
        /// メールイベント情報の空レコード追加
        /// </summary>
        /// <returns>追加したレコードのID(失敗時:-1)</returns>
        /// <remarks>－</remarks>
        public int PreWriteMailEventInfo()
        {
            // Returns the identity of the inserted row, read by SELECT SCOPE_IDENTITY() in the
            // same batch. It returns -1 when opening the database or running the command fails, or
            // on any exception. CloseDB runs in the finally block on every path, including the
            // failed-open return.
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            int retData = -1;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , "DataBaseMgr.PreWriteMailEventInfo Start.");

            try
            {
                // DB:Open
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                                , String.Format("DataBaseMgr.PreWriteMailEventInfo Open Error. [{0}]", ret));
                    return -1;
                }

                StringBuilder sbSqlCmdParam = new StringBuilder("");
                StringBuilder sbSqlCmdParam2 = new StringBuilder("");
                StringBuilder sbSqlCmd = new StringBuilder("");
                DBAccessRetCode ret_DBAccess = DBAccessRetCode.Unknown;
                Int32 returnnNo = 0;

                // SQLコマンド生成 Paramater Part1
                sbSqlCmdParam.Clear();
                sbSqlCmdParam.AppendFormat("{0}"
                                , DBTableEnvironmentMailEventInfo[3]
                                );


                // SQLコマンド生成 Paramater Part2
                //--- メール送信先アドレス
                sbSqlCmdParam2.Clear();
                // The only value supplied is the literal inside N'...' for column [3]. Every other
                // column of the new row takes whatever the table defines for it.
                sbSqlCmdParam2.AppendFormat("N'{0}'"
                        , "");


                // SQLコマンド生成
                sbSqlCmd.Clear();
                // The INSERT and the SCOPE_IDENTITY query run as one batch, so the identity
                // returned is the one created by this insert. RunSqlCommandExecuteScalar passes
                // that scalar back through returnnNo.
                sbSqlCmd.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};"
                                    , DBTableEnvironmentMailEventInfo[0]
                                    , sbSqlCmdParam
                                    , sbSqlCmdParam2
                                    , "SELECT SCOPE_IDENTITY()");

                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                    , String.Format("DataBaseMgr.PreWriteMailEventInfo SqlCmd[{0}]", sbSqlCmd));

                ret_DBAccess = RunSqlCommandExecuteScalar(sbSqlCmd.ToString(), ref returnnNo);
                if (ret_DBAccess != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                        , String.Format("DataBaseMgr.PreWriteMailEventInfo SqlCmd ret[{0}]", ret_DBAccess));
                    retData = -1;
                }
                else
                {
                    // The identity is used only when the scalar call reports Success; otherwise
                    // the -1 failure value is kept.
                    retData = returnnNo;
                }
            }
            catch (Exception ex)
            {
                retData = -1;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.PreWriteMailEventInfo", ex);
            }
            finally
            {
                // DB:Close
                DBMgrRetCode retDbClose = CloseDB();
                if (retDbClose != DBMgrRetCode.Success)
                {

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR
                        , String.Format("DataBaseMgr.PreWriteMailEventInfo CloseMonitorDB Error. [{0}]", retDbClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                , String.Format("DataBaseMgr.PreWriteMailEventInfo End. ret[{0}]", retData));

            return retData;
        }
    }
}
