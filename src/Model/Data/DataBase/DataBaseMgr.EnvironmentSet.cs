/*
 * Saves environment settings either by handing a cloned copy to a queue for later saving or by
 * writing them straight to the database. SetDBEnvironmentInfo picks the path: on a direct write it
 * stops the background DB process, writes the queued environment data, then calls
 * WriteDBEnvironmentInfo; otherwise it hands the clone to EnvironmentSetDatas, keyed by the method
 * parameter. WriteDBEnvironmentInfo opens the database, writes each table whose flag is set in the
 * method parameter, and closes the database again. SetDBEnvironmentInfo asks the background
 * process to start whenever it exits, whichever path ran.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Data.SqlClient;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using Microsoft.Win32;

namespace GaldaLix.Model.Data.DataBase
{
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Returns Success, Fail or ExceptionError. With directDBWrite left false the call only
        /// queues a copy, so Success here does not mean the data has reached the database. A null
        /// environmentInfo makes Clone throw, and the catch turns that into ExceptionError.
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode SetDBEnvironmentInfo(DBMgrMethodParam methodParam, EnvironmentInfo environmentInfo, Boolean directDBWrite = false)
        {
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetDBEnvironmentInfo Start.", "SetDBEnvironmentInfo");
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode tmpret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
                // DB書き込み直接の場合はバックグラウンド処理を停止しイベント処理を止める
                if (directDBWrite == true)
                {
                    // If the stop request fails, nothing is written and Fail is returned, but the
                    // finally block still sends the start request.
                    if (this.DemandDBBackGroundProcessStop(false) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBEnvironmentInfo DemandDBBackGroundProcessStop Error."), "SetDBEnvironmentInfo");
                        return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                    // Queued environment data is written before this call's own data. A failure
                    // here returns Fail before environmentInfo is written.
                    tmpret = this.WriteQueueEnvironmentDatas();
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBEnvironmentInfo WriteQueueEnvironmentDatas ret[{0}]", tmpret), "SetDBEnvironmentInfo");
                        ret = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                    // methodParam decides which tables this direct write touches; see
                    // WriteDBEnvironmentInfo.
                    tmpret = WriteDBEnvironmentInfo(methodParam, environmentInfo);
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBEnvironmentInfo WriteDBEnvironmentInfo ret[{0}]", tmpret), "SetDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                else
                {
                    // Setしたい内容をQueueに保存して非同期でDBに保存
                    EnvironmentInfo AvailableEnvironmentInfo = (EnvironmentInfo)environmentInfo.Clone();
                    // A null clone returns Fail. A clone of any other type makes the cast above
                    // throw, which the catch turns into ExceptionError.
                    if (AvailableEnvironmentInfo == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBEnvironmentInfo environmentInfo.Clone ret[{0}]", tmpret), "SetDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                    // The method parameter, converted to Int32, is the key for the queued entry. A
                    // false result from SetData returns Fail.
                    if (EnvironmentSetDatas.SetData((Int32)methodParam, AvailableEnvironmentInfo, true) == false)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBEnvironmentInfo EnvironmentSetDatas.SetData ret[{0}]", tmpret), "SetDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetDBEnvironmentInfo", ex);
            }
            finally
            {
                // Runs on every exit: the early Fail returns, the exception path, and the queued
                // path, where no stop request was made.
                this.DemandDBBackGroundProcessStart(false);
            }
            // Reached only when the try block runs to its end or throws. The early returns inside
            // the try skip this trace line.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetDBEnvironmentInfo End. ret[{0}]", ret), "SetDBEnvironmentInfo");

            return (ret);
        }

        /// <summary>
        /// Returns DBOpenError if the database cannot be opened, Fail on the first table that
        /// fails, and ExceptionError on an exception. Otherwise it returns Success, including when
        /// methodParam sets none of the table flags, in which case the database is only opened and
        /// closed.
        /// </summary>
        private AbstractDataBaseAccess.DBMgrRetCode WriteDBEnvironmentInfo(DBMgrMethodParam methodParam, EnvironmentInfo environmentInfo)
        {
            AbstractDataBaseAccess.DBMgrRetCode ret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBEnvironmentInfo Start.", "WriteDBEnvironmentInfo");
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode tmpret = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
                
                // An open failure is reported as DBOpenError rather than as the code that OpenDB
                // itself returned.
                ret = this.OpenDB(true);
                if (ret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo Open Error. [{0}]", ret), "WriteDBEnvironmentInfo");
                    return (AbstractDataBaseAccess.DBMgrRetCode.DBOpenError);
                }
                
                // methodParam's value is read as DBMgrTableAccess flags. Tables are written in a
                // fixed order: basic, list column detail, list column error, FW update schedule,
                // mail setting, mail event, proxy. For example, EnvironmentBasicInfo together with
                // EnvironmentMailSettingInfo writes the basic table, then the mail setting table,
                // and skips the rest.
                if(((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentBasicInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoBasicInfoTable(environmentInfo);
                    // A failure returns at once. Later tables are left unwritten, and tables
                    // already written are not undone here.
                    if (tmpret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoBasicInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentListColumnDetailInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoListColumnDetailInfoTable(environmentInfo);
                    if (tmpret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoListColumnDetailInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentListColumnErrorInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoListColumnErrorInfoTable(environmentInfo);
                    if (tmpret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoListColumnErrorInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                if (((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentListColumnFWUpdateScheduleInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable(environmentInfo);
                    if (tmpret != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoListColumnFWUpdateScheduleInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                if(((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentMailSettingInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoMailSettingInfoTable(environmentInfo);
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoMailSettingInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                if(((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentMailEventInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoMailEventInfoTable(environmentInfo);
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoMailEventInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                // The proxy table is written last, so a failure here comes after every other
                // selected table has been written.
                if(((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.EnvironmentProxySettingInfo) == true)
                {
                    tmpret = WriteDBEnvironmentInfoProxySettingInfoTable(environmentInfo);
                    if (tmpret != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo WriteDBEnvironmentInfoProxySettingInfoTable Error. ret[{0}]", tmpret), "WriteDBEnvironmentInfo");
                        return (AbstractDataBaseAccess.DBMgrRetCode.Fail);
                    }
                }
                ret = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                ret = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBEnvironmentInfo", ex);
            }
            finally
            {
                // CloseDB runs even when OpenDB failed or a table write returned early. A close
                // error is only logged and does not change ret.
                AbstractDataBaseAccess.DBMgrRetCode ret2 = this.CloseDB();
                if (ret2 != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBEnvironmentInfo CloseMonitorDB Error. [{0}]", ret2), "WriteDBEnvironmentInfo");
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBEnvironmentInfo End. ret[{0}]", ret), "WriteDBEnvironmentInfo");

            return (ret);
        }
    }
}
