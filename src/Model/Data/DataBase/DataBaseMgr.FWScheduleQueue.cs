/*
 * Drains the queued firmware schedule items into the database within one open and close of the
 * connection. Nothing is read from the queue unless the background task is Stopped or Terminating.
 * Each queued item is cast to DataBaseMgrItem and handed to WriteDBFWScheduleItem, either as a
 * full register or as a removal depending on its itemProcess. A failed item write marks the
 * overall result Fail but does not stop the loop, so later items are still written. CloseDB runs
 * in the finally block on every exit from the try.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Data.SqlClient;

namespace GaldaLix.Model.Data.DataBase
{
    internal partial class DataBaseMgr
    {
        /// <summary>
        /// DB更新処理
        /// </summary>
        /// <returns>結果</returns>
        /// <remarks>－</remarks>
        private DBMgrRetCode WriteQueueFWScheduleDatas()
        {
            DBMgrRetCode ret = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                    , String.Format("DataBaseMgr.WriteQueueFWScheduleDatas Start."));

            try
            {
                // In any other background task state the method returns Fail without touching the
                // queue, so its items are left for a later call.
                if ((backGroundTaskStauts != BackGroundTaskStatus.Stopped)
                    && (backGroundTaskStauts != BackGroundTaskStatus.Terminating))
                {
                    ret = DBMgrRetCode.Fail;
                    return ret;
                }

                // レコードデータ　
                Boolean retData = false;
                int cnt = -1;
                object data = null;

                // DB:Open
                ret = OpenDB(true);
                if (ret != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                                , String.Format("DataBaseMgr.WriteQueueFWScheduleDatas Open Error. [{0}]", ret));
                    return DBMgrRetCode.DBOpenError;
                }

                // GetData returns false once the queue is empty. When the queue is empty on the
                // first call, the loop is skipped and the Success set by OpenDB is returned.
                retData = FWScheduleSetDatas.GetData(out cnt, out data);
                while (retData)
                {
                    DataBaseMgrItem dataBaseMgrItem = (DataBaseMgrItem)data;
                    DBMgrMethodParam paramDBHandle = DBMgrMethodParam.AllFWSchedule;

                    // Register maps to AllFWSchedule; every other itemProcess value is treated as
                    // a removal.
                    if (dataBaseMgrItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                    {
                        paramDBHandle = DBMgrMethodParam.AllFWSchedule;
                    }
                    else
                    {
                        paramDBHandle = DBMgrMethodParam.FWScheduleRemove;
                    }
                    if (WriteDBFWScheduleItem(paramDBHandle
                                            , ((FWUpdateScheduleInfo)dataBaseMgrItem.data)
                                            , false) != DBMgrRetCode.Success)
                    {
                        // Fail stays set for the rest of the loop; a later successful item does
                        // not reset it.
                        ret = DBMgrRetCode.Fail;
                    }

                    retData = FWScheduleSetDatas.GetData(out cnt, out data);
                }

                if (ret == DBMgrRetCode.Unknown)
                {
                    ret = DBMgrRetCode.Success;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the draining and replaces any earlier result with
                // ExceptionError. One example is an item whose data is not a DataBaseMgrItem
                // carrying an FWUpdateScheduleInfo.
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR
                , "DataBaseMgr.WriteQueueFWScheduleDatas", ex);
            }
            finally
            {
                // DB:Close
                DBMgrRetCode retDbClose = CloseDB();
                if (retDbClose != DBMgrRetCode.Success)
                {

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR
                        , String.Format("DataBaseMgr.WriteQueueFWScheduleDatas CloseMonitorDB Error. [{0}]", retDbClose));
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE
                                    , String.Format("DataBaseMgr.WriteQueueFWScheduleDatas End. " + "ret[{0}]", ret));
            return ret;
        }
    }
}
