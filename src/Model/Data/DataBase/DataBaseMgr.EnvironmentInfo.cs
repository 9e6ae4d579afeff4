/*
 * Saves and loads the mail part of an EnvironmentInfo using two database tables: one holds a
 * single row of SMTP settings, and the other holds one row per notification recipient. The write
 * methods build T-SQL MERGE (and, for recipients, DELETE) statements as plain text, encrypting
 * string fields with EncryptString and placing them inside N'' literals after ConvertDBApostrophe,
 * then run them through RunSqlCommandNonQuery. The read method issues a SELECT through
 * RunSqlCommandReaderRecordDatas and passes environmentInfo as the object argument to the row
 * callback, which decrypts each field into a new MailSetting and copies it across with CopyData.
 * Each entry method catches exceptions and reports the outcome as a DBMgrRetCode instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Data.SqlClient;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.DataBase
{
	internal partial class DataBaseMgr : AbstractDataBaseAccess
	{
        //-----------------------------------------------------------------
        // Internal Mothed:WriteDB
        //-----------------------------------------------------------------
        private DBMgrRetCode WriteDBEnvironmentInfoMailSettingInfoTable(EnvironmentInfo environmentInfo)
        {
            // retCode starts as Unknown, and every path through the method sets it before the
            // final log line, so the value logged at the end is the value returned.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable Start."), "WriteDBEnvironmentInfoMailSettingInfoTable");
            try
            {
                // Missing input ends the method with Fail before any SQL is built, so the table is
                // left untouched.
                if (environmentInfo == null)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable environmentInfo Param Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                    return (retCode);
                }
                if (environmentInfo.MailSetting == null)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable MailSetting Param Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                    return (retCode);
                }

                //-----------------------------------------------------------------
                String encMailSMTPServerAddress = null;
                String EncSMTPServerPort = null;
                String encSMTPServerUserName = null;
                String encSMTPServerPassword = null;
                String encFromAddress = null;
                //-----------------------------------------------------------------
                encMailSMTPServerAddress = EncryptString(environmentInfo.MailSetting.MailSMTPServerAddress);
                if (encMailSMTPServerAddress == null)
                {
                    encMailSMTPServerAddress = "";
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable EncryptData(MailSMTPServerAddress) Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                }
                // SMTPServerPort is numeric in MailSetting but is stored as encrypted text, so it
                // goes through ToString before encryption. The reader reverses this by decrypting
                // and then calling Int32.TryParse.
                EncSMTPServerPort = EncryptString(environmentInfo.MailSetting.SMTPServerPort.ToString());
                if (EncSMTPServerPort == null)
                {
                    EncSMTPServerPort = "";
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable EncryptData(SMTPServerPort) Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                }
                encSMTPServerUserName = EncryptString(environmentInfo.MailSetting.SMTPServerUserName);
                if (encSMTPServerUserName == null)
                {
                    encSMTPServerUserName = "";
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable EncryptData(SMTPServerUserName) Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                }
                // The encrypted password is also the text that gets masked in the log output
                // further down.
                encSMTPServerPassword = EncryptString(environmentInfo.MailSetting.SMTPServerPassword);
                if (encSMTPServerPassword == null)
                {
                    encSMTPServerPassword = "";
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable EncryptData(SMTPServerPassword) Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                }
                encFromAddress = EncryptString(environmentInfo.MailSetting.FromAddress);
                if (encFromAddress == null)
                {
                    encFromAddress = "";
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable EncryptData(FromAddress) Error."), "WriteDBEnvironmentInfoMailSettingInfoTable");
                }
                //-----------------------------------------------------------------
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;
                int recodeCount = 0;
                StringBuilder stringBuilderSqlCmd = new StringBuilder("");
                StringBuilder stringBuilderTable = new StringBuilder("");
                StringBuilder stringBuilderSelect = new StringBuilder("");
                StringBuilder stringBuilderOn = new StringBuilder("");
                StringBuilder stringBuilderUpdate = new StringBuilder("");
                StringBuilder stringBuilderInsert = new StringBuilder("");

                // Index 0 of DBTableEnvironmentMailSettingInfo is used as the table name and the
                // odd indices as column names. The even indices are not read in this method.
                stringBuilderTable.AppendFormat("{0} AS A", DBTableEnvironmentMailSettingInfo[0]);

                stringBuilderSelect.AppendFormat("(SELECT ");
                // The key column is always the literal 1, so the table holds one settings row. The
                // first save inserts it, and later saves match A.key = 1 and update it in place.
                stringBuilderSelect.AppendFormat("{0} AS {1}, ", 1, DBTableEnvironmentMailSettingInfo[1]);
                // Flags become 1 for true and 0 for false through Convert.ToInt32. The reader maps
                // 0 back to false and any other value to true.
                stringBuilderSelect.AppendFormat("{0} AS {1}, ", Convert.ToInt32(environmentInfo.MailSetting.MailNotificationFlag), DBTableEnvironmentMailSettingInfo[3]);
                // Each encrypted string is passed through ConvertDBApostrophe and written as an
                // N'' Unicode literal, because the value is embedded directly in the SQL text
                // rather than sent as a parameter.
                stringBuilderSelect.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(encMailSMTPServerAddress), DBTableEnvironmentMailSettingInfo[5]);
                stringBuilderSelect.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(EncSMTPServerPort), DBTableEnvironmentMailSettingInfo[7]);
                stringBuilderSelect.AppendFormat("{0} AS {1}, ", Convert.ToInt32(environmentInfo.MailSetting.TLSAuthntication), DBTableEnvironmentMailSettingInfo[9]);
                stringBuilderSelect.AppendFormat("{0} AS {1}, ", Convert.ToInt32(environmentInfo.MailSetting.SMTPAuthntication), DBTableEnvironmentMailSettingInfo[11]);
                stringBuilderSelect.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(encSMTPServerUserName), DBTableEnvironmentMailSettingInfo[13]);
                stringBuilderSelect.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(encSMTPServerPassword), DBTableEnvironmentMailSettingInfo[15]);
                stringBuilderSelect.AppendFormat("N'{0}' AS {1}", ConvertDBApostrophe(encFromAddress), DBTableEnvironmentMailSettingInfo[17]);
                stringBuilderSelect.AppendFormat(") AS B");

                // Rows are matched on the key column alone, which the SELECT above has fixed to 1.
                stringBuilderOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentMailSettingInfo[1]);

                // The UPDATE clause leaves out the key column, since it is the match column and
                // already equals B's value.
                stringBuilderUpdate.AppendFormat("UPDATE SET ");
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[3]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[5]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[7]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[9]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[11]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[13]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailSettingInfo[15]);
                stringBuilderUpdate.AppendFormat("{0} = B.{0} ", DBTableEnvironmentMailSettingInfo[17]);

                // Unlike the UPDATE clause, the INSERT includes the key column at index 1, so a
                // newly created row receives key 1 and matches on the next save.
                stringBuilderInsert.AppendFormat("INSERT ({0},{1},{2},{3},{4},{5},{6},{7},{8}) ", DBTableEnvironmentMailSettingInfo[1], DBTableEnvironmentMailSettingInfo[3], DBTableEnvironmentMailSettingInfo[5], DBTableEnvironmentMailSettingInfo[7], DBTableEnvironmentMailSettingInfo[9], DBTableEnvironmentMailSettingInfo[11], DBTableEnvironmentMailSettingInfo[13], DBTableEnvironmentMailSettingInfo[15], DBTableEnvironmentMailSettingInfo[17]);
                stringBuilderInsert.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4},B.{5},B.{6},B.{7},B.{8} ) ", DBTableEnvironmentMailSettingInfo[1], DBTableEnvironmentMailSettingInfo[3], DBTableEnvironmentMailSettingInfo[5], DBTableEnvironmentMailSettingInfo[7], DBTableEnvironmentMailSettingInfo[9], DBTableEnvironmentMailSettingInfo[11], DBTableEnvironmentMailSettingInfo[13], DBTableEnvironmentMailSettingInfo[15], DBTableEnvironmentMailSettingInfo[17]);

                // The result has the shape MERGE INTO T AS A USING (SELECT 1 AS K, ...) AS B ON
                // (A.K = B.K) WHEN MATCHED THEN UPDATE SET ... WHEN NOT MATCHED THEN INSERT (...)
                // VALUES (...); SQL Server requires the trailing semicolon to terminate a MERGE.
                stringBuilderSqlCmd.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};", stringBuilderTable, stringBuilderSelect, stringBuilderOn, stringBuilderUpdate, stringBuilderInsert);
                // Only the logged copy has the password replaced by asterisks. The search uses the
                // ConvertDBApostrophe form because that is the exact text that appears in the SQL.
                // An empty value is skipped because String.Replace throws ArgumentException when
                // oldValue is empty.
                String logSqlCmd = stringBuilderSqlCmd.ToString();
                String logPassword = ConvertDBApostrophe(encSMTPServerPassword);
                if (!String.IsNullOrEmpty(logPassword))
                {
                    logSqlCmd = logSqlCmd.Replace(logPassword, "********");
                }
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable SqlCmd[{0}]", logSqlCmd), "WriteDBEnvironmentInfoMailSettingInfoTable");

                // The unmasked command is what runs. The row count returned by ref is not checked,
                // so success depends only on sqlRet.
                sqlRet = RunSqlCommandNonQuery(stringBuilderSqlCmd.ToString(), ref recodeCount);
                if (sqlRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable SqlCmd ret[{0}]", sqlRet), "WriteDBEnvironmentInfoMailSettingInfoTable");
                    retCode = DBMgrRetCode.Fail;
                }
                else
                {
                    retCode = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception from encryption, string building or execution becomes
                // ExceptionError, and the end-of-method log line still runs.
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailSettingInfoTable End. ret[{0}]", retCode), "WriteDBEnvironmentInfoMailSettingInfoTable");
            return (retCode);
        }
        /// <summary>
        /// Makes the recipient table match environmentInfo.MailNotificationSettings. It first
        /// deletes rows whose account ID is not in the list, then runs one MERGE per recipient. A
        /// failure in any step sets Fail, but the remaining steps still run.
        /// </summary>
        private DBMgrRetCode WriteDBEnvironmentInfoMailEventInfoTable(EnvironmentInfo environmentInfo)
        {
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable Start."), "WriteDBEnvironmentInfoMailEventInfoTable");
            try
            {
                //-----------------------------------------------------------------
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;
                int recodeCount = 0;
                // These null checks are inside the try, so they return directly with Fail. The
                // end-of-method log line is skipped on these paths.
                if (environmentInfo == null)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable environmentInfo Param Error."), "WriteDBEnvironmentInfoMailEventInfoTable");
                    return (retCode);
                }
                if (environmentInfo.MailNotificationSettings == null)
                {
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable MailNotificationSettings Param Error."), "WriteDBEnvironmentInfoMailEventInfoTable");
                    return (retCode);
                }
                // An empty list returns Success without touching the table, so existing recipient
                // rows stay. This also prevents the DELETE below from being built with an empty
                // NOT IN list.
                if (environmentInfo.MailNotificationSettings.Count == 0)
                {
                    retCode = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable MailNotificationSettings.Count 0."), "WriteDBEnvironmentInfoMailEventInfoTable");
                    return (retCode);
                }

                //-----------------------------------------------------------------
                StringBuilder stringBuilderSqlCmd = new StringBuilder("");
                StringBuilder stringBuilderTable = new StringBuilder("");
                StringBuilder stringBuilderSelect = new StringBuilder("");
                StringBuilder stringBuilderOn = new StringBuilder("");
                StringBuilder stringBuilderUpdate = new StringBuilder("");
                StringBuilder stringBuilderInsert = new StringBuilder("");

                //-----------------------------------------------------------------
                //Delete not update
                stringBuilderSqlCmd.Clear();
                // With recipients whose MailAccountID values are 3 and 5, the loop produces
                // "DELETE FROM T WHERE K NOT IN (3,5,". The Remove call drops the trailing comma,
                // and the closing text completes it as "... NOT IN (3,5);".
                stringBuilderSqlCmd.AppendFormat("DELETE FROM {0} WHERE {1} NOT IN (", DBTableEnvironmentMailEventInfo[0], DBTableEnvironmentMailEventInfo[1]);
                foreach (MailNotificationSetting setting in environmentInfo.MailNotificationSettings)
                {
                    stringBuilderSqlCmd.AppendFormat("{0},", setting.MailAccountID);
                }
                stringBuilderSqlCmd.Remove(stringBuilderSqlCmd.Length - 1, 1);
                stringBuilderSqlCmd.AppendFormat(");");
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable SqlCmd[{0}]", stringBuilderSqlCmd), "WriteDBEnvironmentInfoMailEventInfoTable");

                // If the DELETE fails, Fail is recorded but the merges still run. Nothing later
                // resets retCode, so the method still returns Fail.
                sqlRet = RunSqlCommandNonQuery(stringBuilderSqlCmd.ToString(), ref recodeCount);
                if (sqlRet != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable SqlCmd ret[{0}]", sqlRet), "WriteDBEnvironmentInfoMailEventInfoTable");
                    retCode = DBMgrRetCode.Fail;
                }

                //-----------------------------------------------------------------
                foreach (MailNotificationSetting setting in environmentInfo.MailNotificationSettings)
                {
                    String encMailSendAddress = null;
                    Int64 encEventAbnormality = 0;
                    Int64 encEventWarnings = 0;
                    Int64 encEventNotification = 0;
                    Int64 encEventNetwork = 0;
                    //-----------------------------------------------------------------
                    encMailSendAddress = EncryptString(setting.MailSendAddress);
                    if (encMailSendAddress == null)
                    {
                        encMailSendAddress = "";
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable EncryptData(MailSendAddress) Error."), "WriteDBEnvironmentInfoMailEventInfoTable");
                    }
                    encEventAbnormality = ConvertBoolsDataInt64(setting.EventAbnormality);
                    encEventWarnings = ConvertBoolsDataInt64(setting.EventWarnings);
                    encEventNotification = ConvertBoolsDataInt64(setting.EventNotification);
                    encEventNetwork = ConvertBoolsDataInt64(setting.EventNetwork);
                    //-----------------------------------------------------------------
                    stringBuilderSqlCmd.Clear();
                    stringBuilderTable.Clear();
                    stringBuilderSelect.Clear();
                    stringBuilderOn.Clear();
                    stringBuilderUpdate.Clear();
                    stringBuilderInsert.Clear();

                    stringBuilderTable.AppendFormat("{0} AS A", DBTableEnvironmentMailEventInfo[0]);

                    stringBuilderSelect.AppendFormat("(SELECT ");
                    // MailAccountID is written as an unquoted numeric literal and serves as the
                    // match key in the ON clause.
                    stringBuilderSelect.AppendFormat("{0} AS {1}, ", setting.MailAccountID, DBTableEnvironmentMailEventInfo[1]);
                    stringBuilderSelect.AppendFormat("N'{0}' AS {1}, ", ConvertDBApostrophe(encMailSendAddress), DBTableEnvironmentMailEventInfo[3]);
                    stringBuilderSelect.AppendFormat("{0} AS {1}, ", encEventAbnormality, DBTableEnvironmentMailEventInfo[5]);
                    stringBuilderSelect.AppendFormat("{0} AS {1}, ", encEventWarnings, DBTableEnvironmentMailEventInfo[7]);
                    stringBuilderSelect.AppendFormat("{0} AS {1}, ", encEventNotification, DBTableEnvironmentMailEventInfo[9]);
                    stringBuilderSelect.AppendFormat("{0} AS {1}", encEventNetwork, DBTableEnvironmentMailEventInfo[11]);
                    stringBuilderSelect.AppendFormat(") AS B");

                    // A recipient whose ID already has a row is updated. Any other recipient takes
                    // the INSERT branch.
                    stringBuilderOn.AppendFormat("(A.{0} = B.{0})", DBTableEnvironmentMailEventInfo[1]);

                    stringBuilderUpdate.AppendFormat("UPDATE SET ");
                    stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailEventInfo[3]);
                    stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailEventInfo[5]);
                    stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailEventInfo[7]);
                    stringBuilderUpdate.AppendFormat("{0} = B.{0}, ", DBTableEnvironmentMailEventInfo[9]);
                    stringBuilderUpdate.AppendFormat("{0} = B.{0}", DBTableEnvironmentMailEventInfo[11]);

                    stringBuilderInsert.AppendFormat("INSERT ({0},{1},{2},{3},{4}) ", DBTableEnvironmentMailEventInfo[3], DBTableEnvironmentMailEventInfo[5], DBTableEnvironmentMailEventInfo[7], DBTableEnvironmentMailEventInfo[9], DBTableEnvironmentMailEventInfo[11]);
                    stringBuilderInsert.AppendFormat("VALUES ( B.{0},B.{1},B.{2},B.{3},B.{4} ) ", DBTableEnvironmentMailEventInfo[3], DBTableEnvironmentMailEventInfo[5], DBTableEnvironmentMailEventInfo[7], DBTableEnvironmentMailEventInfo[9], DBTableEnvironmentMailEventInfo[11]);

                    stringBuilderSqlCmd.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};", stringBuilderTable, stringBuilderSelect, stringBuilderOn, stringBuilderUpdate, stringBuilderInsert);
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable SqlCmd[{0}]", stringBuilderSqlCmd), "WriteDBEnvironmentInfoMailEventInfoTable");

                    // A failed MERGE for one recipient sets Fail, but the loop continues with the
                    // rest, so one bad row does not stop the others from being saved.
                    sqlRet = RunSqlCommandNonQuery(stringBuilderSqlCmd.ToString(), ref recodeCount);
                    if (sqlRet != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable SqlCmd ret[{0}]", sqlRet), "WriteDBEnvironmentInfoMailEventInfoTable");
                        retCode = DBMgrRetCode.Fail;
                    }
                }

                // Unknown at this point means neither the DELETE nor any MERGE failed, so the
                // result becomes Success. An earlier Fail is kept.
                if (retCode == DBMgrRetCode.Unknown)
                {
                    retCode = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfoMailEventInfoTable End. ret[{0}]", retCode), "WriteDBEnvironmentInfoMailEventInfoTable");
            return (retCode);
        }

        //-----------------------------------------------------------------
        // Internal Mothed:ReadDB
        //-----------------------------------------------------------------
        private DBMgrRetCode ReadDBEnvironmentInfoMailSettingInfoTable(EnvironmentInfo environmentInfo)
        {
            // Loads the SMTP settings into environmentInfo by selecting from the settings table
            // and letting the row callback fill in the values.
            DBMgrRetCode retCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoMailSettingInfoTable Start."), "ReadDBEnvironmentInfoMailSettingInfoTable");
            try
            {
                //-----------------------------------------------------------------
                StringBuilder stringBuilderSqlCmd = new StringBuilder("");
                DBAccessRetCode sqlRet = DBAccessRetCode.Unknown;
                //-----------------------------------------------------------------
                stringBuilderSqlCmd.Clear();
                // SELECT * is used, so the callback looks up columns by name through the odd-index
                // entries of DBTableEnvironmentMailSettingInfo, and column order does not matter.
                stringBuilderSqlCmd.AppendFormat("SELECT * FROM {0};", DBTableEnvironmentMailSettingInfo[0]);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoMailSettingInfoTable SqlCmd[{0}]", stringBuilderSqlCmd), "ReadDBEnvironmentInfoMailSettingInfoTable");

                // environmentInfo is passed as the object argument and cast back inside
                // RunSqlCommandReaderEnvironmentMailSettingInfoDatasResult. The method delegate
                // tells RunSqlCommandReaderRecordDatas how to turn rows into data.
                sqlRet = RunSqlCommandReaderRecordDatas(stringBuilderSqlCmd.ToString(), environmentInfo, RunSqlCommandReaderEnvironmentMailSettingInfoDatasResult);
                if (sqlRet != AbstractDataBaseAccess.DBAccessRetCode.Success)
                {
                    // Fail here covers every non-Success result from
                    // RunSqlCommandReaderRecordDatas, and that result is logged for diagnosis.
                    retCode = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoMailSettingInfoTable SqlCmd ret[{0}]", sqlRet), "ReadDBEnvironmentInfoMailSettingInfoTable");
                }
                else
                {
                    retCode = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                retCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBEnvironmentInfoMailSettingInfoTable", ex);
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.ReadDBEnvironmentInfoMailSettingInfoTable End. ret[{0}]", retCode), "ReadDBEnvironmentInfoMailSettingInfoTable");
            return (retCode);
        }

        //-----------------------------------------------------------------
        // Result Process - Environment Mail Setting Info Table
        //-----------------------------------------------------------------
        protected bool RunSqlCommandReaderEnvironmentMailSettingInfoDatasResult(SqlDataReader sdr, Object obj)
        {
            // Row callback for the settings table. It returns true only when CopyData succeeds,
            // and any exception while reading or converting is logged and turned into false.
            Boolean ret = false;

            try
            {
                //-----------------------------------------------------------------
                Boolean readValueBoolean;
                String readValueDBString;
                String readValueString;
                // obj must be an EnvironmentInfo. Any other type throws InvalidCastException,
                // which the catch below turns into false.
                EnvironmentInfo environmentInfo = (EnvironmentInfo)obj;
                // Values are collected in a new MailSetting. A field whose read, decrypt or parse
                // fails keeps whatever value the new object starts with.
                MailSetting mailSetting = new MailSetting();

                if (mailSetting == null)
                {
                    return (false);
                }

                //-----------------------------------------------------------------
                int mailSettingClassID = (int)sdr[DBTableEnvironmentMailSettingInfo[1]];

                // Unboxing with (int) requires the column to hold an int. A DBNull value makes the
                // cast throw, and the method then returns false. Stored 0 becomes false and any
                // other value, such as 1, becomes true.
                readValueBoolean = ((int)sdr[DBTableEnvironmentMailSettingInfo[3]] == 0) ? false : true;
                mailSetting.MailNotificationFlag = readValueBoolean;

                //-----------------------------------------------------------------
                readValueDBString = (String)sdr[DBTableEnvironmentMailSettingInfo[5]];
                if (ConvertStringDataString(readValueDBString, out readValueString))
                {
                    String decMailMailSMTPServerAddress = DecryptString(readValueString);
                    if (decMailMailSMTPServerAddress != null)
                    {
                        mailSetting.MailSMTPServerAddress = decMailMailSMTPServerAddress;
                    }
                }
                //-----------------------------------------------------------------
                readValueDBString = (String)sdr[DBTableEnvironmentMailSettingInfo[7]];
                // The port is stored as encrypted text. For example, a column that decrypts to
                // "25" sets SMTPServerPort to 25, while decrypted text that is not numeric fails
                // TryParse and leaves the port as it was.
                if (ConvertStringDataString(readValueDBString, out readValueString))
                {
                    String readValueDecString = DecryptString(readValueString);
                    if (readValueDecString != null)
                    {
                        Int32 readValueInt32;
                        if (Int32.TryParse(readValueDecString, out readValueInt32))
                        {
                            mailSetting.SMTPServerPort = readValueInt32;
                        }
                    }
                }
                //-----------------------------------------------------------------
                readValueBoolean = ((int)sdr[DBTableEnvironmentMailSettingInfo[9]] == 0) ? false : true;
                mailSetting.TLSAuthntication = readValueBoolean;

                //-----------------------------------------------------------------
                readValueBoolean = ((int)sdr[DBTableEnvironmentMailSettingInfo[11]] == 0) ? false : true;
                mailSetting.SMTPAuthntication = readValueBoolean;

                //-----------------------------------------------------------------
                readValueDBString = (String)sdr[DBTableEnvironmentMailSettingInfo[13]];
                if (ConvertStringDataString(readValueDBString, out readValueString))
                {
                    String decMailSMTPServerUserName = DecryptString(readValueString);
                    if (decMailSMTPServerUserName != null)
                    {
                        mailSetting.SMTPServerUserName = decMailSMTPServerUserName;
                    }
                }
                //-----------------------------------------------------------------
                readValueDBString = (String)sdr[DBTableEnvironmentMailSettingInfo[15]];
                // The password is decrypted the same way as the other string fields, so the
                // plaintext password only exists in memory on the MailSetting.
                if (ConvertStringDataString(readValueDBString, out readValueString))
                {
                    String decMailSMTPServerPassword = DecryptString(readValueString);
                    if (decMailSMTPServerPassword != null)
                    {
                        mailSetting.SMTPServerPassword = decMailSMTPServerPassword;
                    }
                }
                //-----------------------------------------------------------------
                readValueDBString = (String)sdr[DBTableEnvironmentMailSettingInfo[17]];
                if (ConvertStringDataString(readValueDBString, out readValueString))
                {
                    String decMailFromAddress = DecryptString(readValueString);
                    if (decMailFromAddress != null)
                    {
                        mailSetting.FromAddress = decMailFromAddress;
                    }
                }
                //-----------------------------------------------------------------
                if (environmentInfo.MailSetting.CopyData(mailSetting))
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
                // Exceptions do not propagate to RunSqlCommandReaderRecordDatas. The callback
                // reports them only by returning false.
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.RunSqlCommandReaderEnvironmentListColumnDetailInfoDatasResult", ex);
            }

            return (ret);
        }
    }
}
