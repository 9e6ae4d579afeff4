/*
 * Records projector error-log state for a monitored item, either by queueing a register or remove
 * request or by writing straight to the database. SetDBErrorLogData is the entry point: in queued
 * mode it puts a clone of the incoming data into a DataBaseMgrItem keyed by monitorItemID and
 * hands it to ErrorLogSetDatas. In direct mode it first asks the background DB process to stop,
 * flushes the queue through WriteQueueErrorLogDatas, and then calls WriteDBErrorLogData.
 * WriteDBErrorLogData either deletes rows or calls WriteItemDataProjectorErrorLogTable, which
 * turns the reported statuses into one row per status enum member through
 * WriteItemDataProjectorErrorLogTableEachStatus. Each method returns a DBMgrRetCode and turns
 * exceptions into ExceptionError. Finally blocks pair OpenDB with CloseDB, and the background stop
 * with a restart.
 */
#region Usings
using System;
using System.Reflection;

using GaldaLix;
using GaldaLix.Common;
using GaldaLix.ViewModel;
#endregion
namespace GaldaLix.Model.Data.DataBase
{
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// DBのエラーログテーブルにデータをセットする
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode SetDBErrorLogData(DataBaseMgr.DBMgrMethodParam methodParam, DataBaseMgrErrorLogData dataBaseMgrErrorLogData, bool directDBWrite = false)
        {
            // retVal stays Unknown until the end of the try sets Success or the catch sets
            // ExceptionError. Every early return below hands back Fail directly and skips the End
            // trace log, though the finally block still runs.
            AbstractDataBaseAccess.DBMgrRetCode retVal = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            #region Function Log
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetDBErrorLogData Start.", MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode ret_Sub = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
                // Direct mode writes to the database inside this call, while the else branch only
                // queues a request for later processing.
                if (directDBWrite)
                {
                    // The background process must stop before the queue is flushed and the DB is
                    // written here. If the stop fails, the method returns Fail, and the finally
                    // block still calls DemandDBBackGroundProcessStart.
                    if (!DemandDBBackGroundProcessStop(false))
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData DemandDBBackGroundProcessStop Error."), MethodBase.GetCurrentMethod().Name);
                        return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                    // Queued entries are flushed first, so requests already waiting in
                    // ErrorLogSetDatas reach the database before this new one does. If the flush
                    // fails, the new data is not written at all.
                    ret_Sub = WriteQueueErrorLogDatas();
                    if (ret_Sub != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData WriteQueueErrorLogDatas ret[{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                        retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                    // Null data is not checked on this path; WriteDBErrorLogData rejects it with
                    // Fail, and this method then returns Fail as well.
                    ret_Sub = WriteDBErrorLogData(methodParam , dataBaseMgrErrorLogData);
                    if (ret_Sub != AbstractDataBaseAccess.DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData WriteDBScheduleItem ret[{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                        return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                }
                else
                {
                    // The queued path needs the data object because its monitorItemID keys the
                    // queued item, so a null here is reported as Fail before anything is queued.
                    if (dataBaseMgrErrorLogData == null)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData Param Error."), MethodBase.GetCurrentMethod().Name);
                        return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    }
                    // methodParam is read as a DBMgrTableAccess flag set. If both the Set and
                    // Remove flags are present, a Register item and then a Remove item for the
                    // same id are passed to SetData, in that order.
                    if (((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.SetProjectorErrorLog))
                    {
                        DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                        if (dataBaseMgrItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData dataBaseMgrItem(dataBaseMgrErrorLogData) Error."), MethodBase.GetCurrentMethod().Name);
                            return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        }
                        // The queue key is the item's monitorItemID, so requests for one monitored
                        // item share a key in ErrorLogSetDatas.
                        dataBaseMgrItem.id = dataBaseMgrErrorLogData.monitorItemID;
                        dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Register;
                        // The queued item holds the Clone result, not the caller's object. If
                        // Clone returns null, nothing is queued for the Set flag and the method
                        // still reaches Success.
                        DataBaseMgrErrorLogData dbMgrErrorLogData4Q = (DataBaseMgrErrorLogData)dataBaseMgrErrorLogData.Clone();
                        if (dbMgrErrorLogData4Q != null)
                        {
                            dataBaseMgrItem.data = dbMgrErrorLogData4Q;
                            // A false return from SetData ends the method with Fail. A Remove
                            // request is then not queued even if that flag was also set.
                            if (!ErrorLogSetDatas.SetData(dataBaseMgrItem.id, dataBaseMgrItem, false))
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData ErrorLogSetDatas.SetData ret[{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                                return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            }
                        }
                    }
                    if (((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.RemoveProjectorErrorLog))
                    {
                        DataBaseMgrItem dataBaseMgrItem = new DataBaseMgrItem();
                        if (dataBaseMgrItem == null)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData dataBaseMgrItem Error."), MethodBase.GetCurrentMethod().Name);
                            return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        }
                        dataBaseMgrItem.id = dataBaseMgrErrorLogData.monitorItemID;
                        // A Remove request needs only the id and the process kind, so its data is
                        // left null.
                        dataBaseMgrItem.itemProcess = DataBaseMgrItem.ItemProcess.Remove;
                        dataBaseMgrItem.data = null;
                        if (!ErrorLogSetDatas.SetData(dataBaseMgrItem.id, dataBaseMgrItem, false))
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBErrorLogData ErrorLogSetDatas.SetData(Remove) ret[{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                            return AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        }
                    }
                }
                // Success is reached only when every requested step above passed. In queued mode
                // this means the requests were queued, not that the database changed.
                retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                #region ExceptionLog
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetDBErrorLogData", ex);
                #endregion ExceptionLog
                retVal = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
            }
            finally
            {
                // The background process restart runs on every exit, including the queued path,
                // which never asked for a stop, and the case where the stop request itself failed.
                DemandDBBackGroundProcessStart(false);
            }
            #region Function Log
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetDBErrorLogData End. ret[{0}]", retVal), MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            return retVal;
        }

        /// <summary>
        /// DBのエラーログテーブルに書き込む
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode WriteDBErrorLogData(DataBaseMgr.DBMgrMethodParam methodParam, DataBaseMgrErrorLogData dataBaseMgrErrorLogData)
        {
            AbstractDataBaseAccess.DBMgrRetCode retVal = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            #region Function Log
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBErrorLogData Start.", MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            // ret_Sub is declared outside the try so that the finally block can reuse it for the
            // CloseDB result.
            AbstractDataBaseAccess.DBMgrRetCode ret_Sub = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            try
            {
                // This return happens before OpenDB, but the finally block still calls CloseDB on
                // the way out.
                if (dataBaseMgrErrorLogData == null)
                {
                    retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData dataBaseMgrErrorLogData Param Error."), MethodBase.GetCurrentMethod().Name);
                    return retVal;
                }
                // Any failure code from OpenDB is replaced by DBOpenError for the caller, and
                // CloseDB still runs in the finally block.
                retVal = OpenDB(true);
                if (retVal != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData Open Error. [{0}]", retVal), MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }
                // The Remove flag takes precedence: when it is set, this method deletes and never
                // inserts, even if the Set flag is also present.
                if (((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.RemoveProjectorErrorLog))
                {
                    // The sign of monitorItemID picks the delete. For example, -30 calls
                    // DeleteDBOldProjectorErrorLogItem with 30, 0 calls it with 0, and 12 calls
                    // DeleteDBProjectorErrorLogItem with 12.
                    if (dataBaseMgrErrorLogData.monitorItemID <= 0)
                    {
                        ret_Sub = DeleteDBOldProjectorErrorLogItem(methodParam, -dataBaseMgrErrorLogData.monitorItemID);
                        if (ret_Sub == DBMgrRetCode.Success)
                        {
                            retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
                        }
                        else
                        {
                            retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData DeleteDBProjectorErrorLogItem Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    else
                    {
                        ret_Sub = DeleteDBProjectorErrorLogItem(methodParam, dataBaseMgrErrorLogData.monitorItemID);
                        if (ret_Sub == DBMgrRetCode.Success)
                        {
                            retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
                        }
                        else
                        {
                            retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData DeleteDBProjectorErrorLogItem Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                        }
                    }
                }
                else
                {
                    // Writing requires a positive ID. Zero or negative IDs on the write path
                    // return Fail without touching any table.
                    if (dataBaseMgrErrorLogData.monitorItemID <= 0)
                    {
                        retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData ID Error."), MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        // WriteItemDataProjectorErrorLogTable runs its own OpenDB and CloseDB, so
                        // on this path those calls nest one level inside this method's own pair.
                        ret_Sub = WriteItemDataProjectorErrorLogTable(methodParam, dataBaseMgrErrorLogData);
                        if (ret_Sub != DBMgrRetCode.Success)
                        {
                            retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData WriteItemDataScheduleItemScheduleInfoTable Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                            return retVal;
                        }
                        retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                #region ExceptionLog
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBErrorLogData", ex);
                #endregion ExceptionLog
                retVal = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
            }
            finally
            {
                // CloseDB runs on every exit, including the null-parameter return before OpenDB. A
                // close failure is logged but does not change retVal.
                ret_Sub = CloseDB();
                if (ret_Sub != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    #region ErrorLog
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBErrorLogData CloseMonitorDB Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                    #endregion ErrorLog
                }
            }
            #region Function Log
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBErrorLogData End. ret[{0}]", retVal), MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            return retVal;
        }

        /// <summary>
        /// エラーログテーブルに書き込む
        /// </summary>
        public AbstractDataBaseAccess.DBMgrRetCode WriteItemDataProjectorErrorLogTable(DataBaseMgr.DBMgrMethodParam methodParam, DataBaseMgrErrorLogData dataBaseMgrErrorLogData)
        {
            AbstractDataBaseAccess.DBMgrRetCode retVal = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
            #region Function Log
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteItemDataProjectorErrorLogTable Start.", MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            try
            {
                AbstractDataBaseAccess.DBMgrRetCode ret_Sub = AbstractDataBaseAccess.DBMgrRetCode.Unknown;
                // Without the Set flag this returns Success and writes nothing, logging the
                // parameter only at INFO level. CloseDB still runs in the finally block.
                if (!((DataBaseMgr.DBMgrTableAccess)methodParam).HasFlag(DataBaseMgr.DBMgrTableAccess.SetProjectorErrorLog))
                {
                    #region WarningLog
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable methodParam Chk. [{0}]", methodParam), MethodBase.GetCurrentMethod().Name);
                    #endregion WarningLog
                    retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
                    return retVal;
                }

                if (dataBaseMgrErrorLogData == null)
                {
                    #region ErrorLog
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable dataBaseMgrErrorLogData Error."), MethodBase.GetCurrentMethod().Name);
                    #endregion ErrorLog
                    retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retVal;
                }

                DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData = new DataBaseMgrErrorLogResultData();
                if (dataBaseMgrErrorLogResultData == null)
                {
                    #region ErrorLog
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable dataBaseMgrErrorLogResultData Error."), MethodBase.GetCurrentMethod().Name);
                    #endregion ErrorLog
                    retVal = AbstractDataBaseAccess.DBMgrRetCode.Fail;
                    return retVal;
                }

                // Any OpenDB failure code is reported to the caller as DBOpenError.
                retVal = OpenDB(true);
                if (retVal != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable Open Error. [{0}]", retVal), MethodBase.GetCurrentMethod().Name);
                    return DBMgrRetCode.DBOpenError;
                }
                #region (1/3)通信例外系が含まれるか確認する
                // exceptionChk records whether any reported abnormal status counts as a network
                // error. This decides below whether the non-network abnormal, warning and notify
                // rows are written at all.
                bool exceptionChk = false;
                // A null statusAbnormals list throws here, and the catch turns it into
                // ExceptionError.
                foreach (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusAbnormal statusAbnormal in dataBaseMgrErrorLogData.statusAbnormals)
                {
                    if (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError(statusAbnormal))
                    {
                        exceptionChk = true;
                        break;
                    }
                }
                #endregion (1/3)通信例外系が含まれるか確認する
                #region (2/3)エラー状態テーブルへの格納 異常を格納する --通信例外系は常に格納する
                #region 通信例外系を格納する
                // One result object is reused for every row. monitorItemID is set once here, and
                // every other field is reassigned in each iteration so no value from the previous
                // status carries into the next row.
                dataBaseMgrErrorLogResultData.monitorItemID = dataBaseMgrErrorLogData.monitorItemID;
                bool eventGnerateSts = false;
                // Every row written in this loop, the network-error rows, uses the Abnormal error
                // level.
                dataBaseMgrErrorLogResultData.errorLevel = (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal;
                // The loop walks every member of the StatusAbnormal enum, not just the reported
                // ones, so each network-error status gets a row whether it is active or not.
                // eventGenerateFlg marks whether that status is currently reported.
                foreach (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusAbnormal statusAbnormal in System.Enum.GetValues(typeof(GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusAbnormal)))
                {
                    if (statusAbnormal == ErrorInfoSourceESCVPnet.StatusAbnormal.NONE) continue;
                    if (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError(statusAbnormal)) 
                    {
                        // The row index is the dummy value and both timestamps are MinValue. The
                        // actual observation time travels separately as
                        // dataBaseMgrErrorLogData.datetime in the call below.
                        dataBaseMgrErrorLogResultData.itemIndex = (long)ErrorInfoSourceESCVPnet.ExceptionStatusIdxAtErrorLogTable.ExceptionDataDummy;
                        dataBaseMgrErrorLogResultData.generationDateTime = DateTime.MinValue;
                        dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                        dataBaseMgrErrorLogResultData.errorInformation = (int)statusAbnormal;
                        eventGnerateSts = false;
                        // For example, if statusAbnormals holds network status A but not network
                        // status B, A's row is written with the flag true and B's with the flag
                        // false.
                        if (dataBaseMgrErrorLogData.statusAbnormals.Contains(statusAbnormal)) eventGnerateSts = true;
                        dataBaseMgrErrorLogResultData.eventGenerateFlg = eventGnerateSts;
                        ret_Sub = WriteItemDataProjectorErrorLogTableEachStatus(methodParam, dataBaseMgrErrorLogResultData, dataBaseMgrErrorLogData.datetime);
                        // A failed row write is only logged. The loop goes on to the next status,
                        // and the method can still end in Success.
                        if (ret_Sub != DBMgrRetCode.Success)
                        {
                            #region WarningLog
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable WriteItemDataProjectorErrorLogTableEachStatus(Abnormal) Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                            #endregion WarningLog
                        }
                    }
                }
                #endregion 通信例外系を格納する
                #endregion (2/3)エラー状態テーブルへの格納 異常を格納する
                // When a network error is reported, only the network rows above are written, and
                // every non-network abnormal, warning and notify row is left as it was. For
                // example, statusAbnormals holding a single network error skips this whole block.
                if (exceptionChk == false)
                {
                    #region 異常エリアを抽出する
                    dataBaseMgrErrorLogResultData.errorLevel = (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelAbnormal;
                    // The Abnormal error level is set again here for the non-network abnormal
                    // rows.
                    foreach (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusAbnormal statusAbnormal in System.Enum.GetValues(typeof(GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusAbnormal)))
                    {
                        if (statusAbnormal == ErrorInfoSourceESCVPnet.StatusAbnormal.NONE) continue;
                        // Network-error values were already written in step two, so they are
                        // skipped here. The brace block that follows is a plain block run for
                        // every remaining non-NONE value.
                        if (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.IsStatusAbnormalNetworkError(statusAbnormal)) continue;
                        {
                            dataBaseMgrErrorLogResultData.itemIndex = (long)ErrorInfoSourceESCVPnet.ExceptionStatusIdxAtErrorLogTable.ExceptionDataDummy;
                            dataBaseMgrErrorLogResultData.generationDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.errorInformation = (int)statusAbnormal;
                            eventGnerateSts = false;
                            if (dataBaseMgrErrorLogData.statusAbnormals.Contains(statusAbnormal)) eventGnerateSts = true;
                            dataBaseMgrErrorLogResultData.eventGenerateFlg = eventGnerateSts;
                            ret_Sub = WriteItemDataProjectorErrorLogTableEachStatus(methodParam, dataBaseMgrErrorLogResultData, dataBaseMgrErrorLogData.datetime);
                            if (ret_Sub != DBMgrRetCode.Success)
                            {
                                #region WarningLog
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable WriteItemDataProjectorErrorLogTableEachStatus(Abnormal) Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                                #endregion WarningLog
                            }
                        }
                    }
                    #endregion 異常エリアを抽出する
                    #region (3/3)エラー状態テーブルへの格納 警告＋通知は格納する
                    #region 警告エリアを抽出する
                    // Warning rows use the Warning error level. Every StatusWarning member except
                    // NONE gets a row, flagged by membership in statusWarnings.
                    dataBaseMgrErrorLogResultData.errorLevel = (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelWarning;
                    foreach (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusWarning statusWarning in System.Enum.GetValues(typeof(GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusWarning)))
                    {
                        if (statusWarning == ErrorInfoSourceESCVPnet.StatusWarning.NONE) continue;
                        {
                            dataBaseMgrErrorLogResultData.itemIndex = (long)ErrorInfoSourceESCVPnet.ExceptionStatusIdxAtErrorLogTable.ExceptionDataDummy;
                            dataBaseMgrErrorLogResultData.generationDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.errorInformation = (int)statusWarning;
                            eventGnerateSts = false;
                            // A null statusWarnings list throws here, which ends the method with
                            // ExceptionError after the abnormal rows were already written.
                            if (dataBaseMgrErrorLogData.statusWarnings.Contains(statusWarning)) eventGnerateSts = true;
                            dataBaseMgrErrorLogResultData.eventGenerateFlg = eventGnerateSts;
                            ret_Sub = WriteItemDataProjectorErrorLogTableEachStatus(methodParam, dataBaseMgrErrorLogResultData, dataBaseMgrErrorLogData.datetime);
                            if (ret_Sub != DBMgrRetCode.Success)
                            {
                                #region WarningLog
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable WriteItemDataProjectorErrorLogTableEachStatus(Warning) Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                                #endregion WarningLog
                            }
                        }
                    }
                    #endregion 警告エリアを抽出する
                    #region 通知エリアを抽出する
                    // Notify rows use the Notify error level. Every StatusNotify member except
                    // NONE gets a row, flagged by membership in statusNotifys.
                    dataBaseMgrErrorLogResultData.errorLevel = (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelNotify;
                    foreach (GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusNotify statusNotify in System.Enum.GetValues(typeof(GaldaLix.ViewModel.ErrorInfoSourceESCVPnet.StatusNotify)))
                    {
                        if (statusNotify == ErrorInfoSourceESCVPnet.StatusNotify.NONE) continue;
                        {
                            dataBaseMgrErrorLogResultData.itemIndex = (long)ErrorInfoSourceESCVPnet.ExceptionStatusIdxAtErrorLogTable.ExceptionDataDummy;
                            dataBaseMgrErrorLogResultData.generationDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                            dataBaseMgrErrorLogResultData.errorInformation = (int)statusNotify;
                            eventGnerateSts = false;
                            // A null statusNotifys list throws here, after the abnormal and
                            // warning rows were already written.
                            if (dataBaseMgrErrorLogData.statusNotifys.Contains(statusNotify)) eventGnerateSts = true;
                            dataBaseMgrErrorLogResultData.eventGenerateFlg = eventGnerateSts;
                            ret_Sub = WriteItemDataProjectorErrorLogTableEachStatus(methodParam, dataBaseMgrErrorLogResultData, dataBaseMgrErrorLogData.datetime);
                            if (ret_Sub != DBMgrRetCode.Success)
                            {
                                #region WarningLog
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable WriteItemDataProjectorErrorLogTableEachStatus(Notify) Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                                #endregion WarningLog
                            }
                        }
                    }
                    #endregion 通知エリアを抽出する
                    #endregion (3/3)エラー状態テーブルへの格納 警告＋通知は格納する
                }
                // Success means the loops ran to the end. Individual row writes that failed were
                // only logged and are not reflected in this result.
                retVal = AbstractDataBaseAccess.DBMgrRetCode.Success;
            }
            catch (Exception ex)
            {
                #region ExceptionLog
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataProjectorErrorLogTable", ex);
                #endregion ExceptionLog
                retVal = AbstractDataBaseAccess.DBMgrRetCode.ExceptionError;
            }
            finally
            {
                // A new ret_Sub is declared because the try block's variable is scoped to the try.
                // CloseDB runs on every exit, including the flag and null returns that happen
                // before OpenDB.
                AbstractDataBaseAccess.DBMgrRetCode ret_Sub = CloseDB();
                if (ret_Sub != AbstractDataBaseAccess.DBMgrRetCode.Success)
                {
                    #region ErrorLog
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable CloseMonitorDB Error. [{0}]", ret_Sub), MethodBase.GetCurrentMethod().Name);
                    #endregion ErrorLog
                }
            }
            #region Function Log
            // The End trace is written only when no early return happened inside the try.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteItemDataProjectorErrorLogTable End. ret[{0}]", retVal), MethodBase.GetCurrentMethod().Name);
            #endregion Function Log
            return retVal;
        }
    }
}
