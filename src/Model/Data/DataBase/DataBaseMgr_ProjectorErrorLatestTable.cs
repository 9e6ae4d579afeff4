/*
 * Inserts, updates and deletes rows of the projector fault-history table for the partial
 * DataBaseMgr class. It builds SQL text from the DBTableProjectorErrorLog name array and runs it
 * through the base class's RunSqlCommandNonQuery. WriteItemDataProjectorErrorLogTableEachStatus
 * compares an incoming fault or normal status with the newest stored record, decides whether to
 * insert a new fault row, stamp a recovery time on the open row, or do nothing, and passes the
 * prepared row to WriteItemDataProjectorErrorLogTableMain. Three delete methods remove rows by
 * monitor ID, by item index or by age. Every method opens the database with OpenDB(true), calls
 * CloseDB in finally, turns exceptions into ExceptionError, and all but the item-index delete
 * first return Success without any SQL when methodParam lacks the needed DBMgrTableAccess flag.
 */
using System;
using System.Text;
using GaldaLix.Common;

namespace GaldaLix.Model.Data.DataBase
{
    // プロジェクタ故障履歴情報クラスのメソッド定義
    partial class DataBaseMgr
    {
        /** 
        *  プロジェクタ故障履歴情報テーブルに、故障履歴情報を書き込む
        *  @note 検出状態毎に、プロジェクタ故障履歴情報テーブル取得、検知する。
        *  @param  methodParam  : メソッド処理制御フラグ.
        *  @param  dataBaseMgrErrorLogResultData :  故障履歴 お客様通知用情報
        *  @param  setDateTime  : 設定日時
        *  @retval DBMgrRetCode : 成否
        */
        DBMgrRetCode WriteItemDataProjectorErrorLogTableEachStatus(DBMgrMethodParam methodParam, DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData, DateTime setDateTime)
        {   /* Functions return value  */
            DBMgrRetCode dBMgrRetCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         "DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus Start.");

            try
            {
                // methodParam is cast to DBMgrTableAccess and tested with HasFlag. Without
                // SetProjectorErrorLog the call is a deliberate no-op that still reports Success,
                // so callers can pass one parameter to many writers and only the enabled ones act.
                // The finally block below still calls CloseDB on this path, even though nothing
                // was opened.
                if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.SetProjectorErrorLog))
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_INFO,
                                 $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus methodParam Chk. [{methodParam}]");
                    dBMgrRetCode = DBMgrRetCode.Success;
                    return dBMgrRetCode;

                }
                // The null check comes before OpenDB, so a missing input returns Fail without
                // touching the database.
                if (dataBaseMgrErrorLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus dataBaseMgrErrorLogResultData Error.");
                    dBMgrRetCode = DBMgrRetCode.Fail;
                    return dBMgrRetCode;
                }
                /* WelviTix.DALRETRO_monitor Database Open */
                dBMgrRetCode = base.OpenDB(true);
                // The specific OpenDB code is only logged; callers always receive DBOpenError.
                // Returning from inside try still runs the finally block, so CloseDB is called
                // after a failed open too.
                if (dBMgrRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus Open Error. [{dBMgrRetCode}]");
                    return DBMgrRetCode.DBOpenError;
                }

                /* プロジェクタ故障履歴テーブル情報を取得 */
                DataBaseMgrErrorLogResultData chkdataBaseMgrErrorLogResultData = new DataBaseMgrErrorLogResultData();
                // The lookup works on a clone, so the values GetDBLastErrorLogItem puts into
                // chkdataBaseMgrErrorLogResultData are kept apart from the caller's object, which
                // carries the values to be written.
                chkdataBaseMgrErrorLogResultData = (DataBaseMgrErrorLogResultData)dataBaseMgrErrorLogResultData.Clone();
                // GetDBLastErrorLogItem fills the clone with the newest stored record. A false
                // return aborts with Fail before any decision is made.
                if(!GetDBLastErrorLogItem(ref chkdataBaseMgrErrorLogResultData))
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTable GetDBLastIncompleteErrorLogItemIndex Error.");
                    dBMgrRetCode = DBMgrRetCode.Fail;
                    return dBMgrRetCode;
                }

                bool networkErrorLogItemIsExist = false;
                // The network-table lookup runs only for a real stored index (zero or more). When
                // no record was found, itemIndex stays -1 and networkErrorLogItemIsExist stays
                // false.
                if (chkdataBaseMgrErrorLogResultData.itemIndex >= 0)
                {
                    /* ネットワーク故障テーブルから取得したItemIndex存在チェック */
                    networkErrorLogItemIsExist = GetDBNetworkErrorLogItemIsExist(chkdataBaseMgrErrorLogResultData);
                }

                // Only the branches that prepare a row set completeflg. If it stays false, the
                // method writes nothing and still ends with Success.
                bool completeflg = false;

                /* 検出状態チェック */
                /* 故障状態の場合 */
                if (dataBaseMgrErrorLogResultData.eventGenerateFlg == true)
                {
                    // Fault state. A new row is prepared when there is no stored record, when the
                    // stored open row's index is reported by GetDBNetworkErrorLogItemIsExist, or
                    // when the latest row is already recovered. For example, if the latest row has
                    // index 12, no recovery time, and is not in the network table, a repeated
                    // fault writes nothing, so the same open fault is not recorded twice.
                    if (chkdataBaseMgrErrorLogResultData.recoveryDateTime == DateTime.MinValue)
                    {
                        /* 復旧日時がない場合 */
                        /* itemIndexが-1の場合 */
                        if (chkdataBaseMgrErrorLogResultData.itemIndex == -1)
                        {
                            // Setting itemIndex to -1 makes
                            // WriteItemDataProjectorErrorLogTableMain take its INSERT path.
                            // setDateTime becomes the generation time, and the recovery time is
                            // cleared to DateTime.MinValue.
                            dataBaseMgrErrorLogResultData.itemIndex = -1;
                            dataBaseMgrErrorLogResultData.generationDateTime = setDateTime;
                            dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                            completeflg = true;
                        }
                        else if(networkErrorLogItemIsExist)
                        {
                            // The stored row is open, but because its index is reported by the
                            // network lookup it is not treated as this fault's open row, so a
                            // fresh INSERT is prepared instead.
                            dataBaseMgrErrorLogResultData.itemIndex = -1;
                            dataBaseMgrErrorLogResultData.generationDateTime = setDateTime;
                            dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                            completeflg = true;
                        }
                    }
                    else
                    {
                        /* 復旧日時がある場合 */
                        dataBaseMgrErrorLogResultData.itemIndex = -1;
                        // The latest row already has a recovery time, so the new fault starts a
                        // new row through the -1 INSERT path, stamped with setDateTime.
                        dataBaseMgrErrorLogResultData.generationDateTime = setDateTime;
                        dataBaseMgrErrorLogResultData.recoveryDateTime = DateTime.MinValue;
                        completeflg = true;
                    }
                }
                else
                {
                    /* 正常状態の場合 */
                    /* 取得したデータが未復旧の場合 */
                    /* DBにデータが存在していて、かつ、未復旧のデータの場合 */
                    if ((chkdataBaseMgrErrorLogResultData.eventGenerateFlg == true)
                        && (chkdataBaseMgrErrorLogResultData.recoveryDateTime == DateTime.MinValue)
                        && (chkdataBaseMgrErrorLogResultData.itemIndex != -1)
                        && networkErrorLogItemIsExist == false)
                    {
                        /* DBのItemIndexを使用して、故障状態で復旧日時を更新する */
                        dataBaseMgrErrorLogResultData.itemIndex = chkdataBaseMgrErrorLogResultData.itemIndex;
                        // Normal state closes an open fault. Copying the stored index (for example
                        // 12) makes WriteItemDataProjectorErrorLogTableMain issue an UPDATE that
                        // sets row 12's recovery column to setDateTime. If any of the four
                        // conditions fails, for example there is no stored row or it is already
                        // recovered, nothing is written.
                        dataBaseMgrErrorLogResultData.recoveryDateTime = setDateTime;
                        completeflg = true;
                    }
                }

                // The caller's object was changed in place above (itemIndex, dates), so after this
                // call the caller can see what was written.
                if (completeflg)
                {
                    /* プロジェクタ故障履歴テーブルに情報を保存 */
                    DBMgrRetCode retLog = DBMgrRetCode.Unknown;
                    // WriteItemDataProjectorErrorLogTableMain checks the flag and null again and
                    // runs its own OpenDB and CloseDB. So on this path CloseDB runs inside that
                    // call first and then again in this method's finally.
                    retLog = WriteItemDataProjectorErrorLogTableMain(methodParam, dataBaseMgrErrorLogResultData);
                    if (retLog != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                     LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus WriteItemDataProjectorErrorLogTableMain Error. [{retLog}]");
                        dBMgrRetCode = DBMgrRetCode.Fail;
                        return dBMgrRetCode;
                    }
                }
                dBMgrRetCode = DBMgrRetCode.Success;
            }
            catch (Exception e)
            {
                // An exception anywhere after entry, including in the lookups, ends as
                // ExceptionError instead of propagating.
                dBMgrRetCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus", e);
            }
            finally
            {
                // finally runs on every exit path, including the early returns inside try.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus CloseMonitorDB Error. [{retClose}]");
                }
            }

            // Early returns from inside try leave before this line, so only runs that reach the
            // end of try or the catch log this End trace.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.WriteItemDataProjectorErrorLogTableEachStatus End. ret[{dBMgrRetCode}]");
            return dBMgrRetCode;
        }


        /** 
        *  プロジェクタ故障履歴情報テーブルに、故障履歴情報を書き込む
        *  @param  methodParam  : メソッド処理制御フラグ.
        *  @param  dataBaseMgrErrorLogResultData :  故障履歴 お客様通知用情報
        *  @retval DBMgrRetCode : 成否
        */
        public DBMgrRetCode WriteItemDataProjectorErrorLogTableMain(DBMgrMethodParam methodParam, DataBaseMgrErrorLogResultData dataBaseMgrErrorLogResultData)
        {   /* Functions return value  */
            // Turns one prepared record into a single INSERT or UPDATE. itemIndex -1 means insert
            // a new fault row; any other value is treated as an existing row's index whose
            // recovery time is updated.
            DBMgrRetCode dBMgrRetCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         "DataBaseMgr.WriteItemDataProjectorErrorLogTableMain Start.");


            try
            {
                // This uses the same SetProjectorErrorLog flag rule as the caller: if the flag is
                // missing, the method returns Success without SQL.
                if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.SetProjectorErrorLog))
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_INFO,
                                 $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain methodParam Chk. [{methodParam}]");
                    dBMgrRetCode = DBMgrRetCode.Success;
                    return dBMgrRetCode;

                }
                if (dataBaseMgrErrorLogResultData == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain dataBaseMgrErrorLogResultData Error.");
                    dBMgrRetCode = DBMgrRetCode.Fail;
                    return dBMgrRetCode;
                }
                /* WelviTix.DALRETRO_monitor Database Open */
                dBMgrRetCode = base.OpenDB(true);
                // As in the other methods, the OpenDB failure code is logged and reported to
                // callers as DBOpenError.
                if (dBMgrRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain Open Error. [{dBMgrRetCode}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");

                // Only exactly -1 selects INSERT. Any other value, including other negatives,
                // produces an UPDATE keyed on that value.
                if (dataBaseMgrErrorLogResultData.itemIndex == -1)
                {   /* 新規挿入 */

                    StringBuilder insertParams = new StringBuilder("");
                    StringBuilder insertParamValues = new StringBuilder("");

                    // 書込むパラメータを作成
                    insertParams.Clear();
                    // Columns 3, 5, 9 and 11 of DBTableProjectorErrorLog are the ones the code
                    // pairs with monitorItemID, generationDateTime, errorLevel and
                    // errorInformation. Entry 0 is used as the table name. The recovery column is
                    // not part of the INSERT.
                    insertParams.AppendFormat("{0}, ", DBTableProjectorErrorLog[3]);
                    insertParams.AppendFormat("{0}, ", DBTableProjectorErrorLog[5]);
                    insertParams.AppendFormat("{0}, ", DBTableProjectorErrorLog[9]);
                    insertParams.AppendFormat("{0}", DBTableProjectorErrorLog[11]);

                    insertParamValues.Clear();
                    // The values must stay in the same order as the column list above. Only the
                    // date is wrapped in quotes, as an ISO 8601 string. monitorItemID, errorLevel
                    // and errorInformation are inserted exactly as written, so each must already
                    // form a valid SQL value.
                    insertParamValues.AppendFormat("{0}, ", dataBaseMgrErrorLogResultData.monitorItemID);
                    insertParamValues.AppendFormat("'{0}', ", ConvertDateTimeDataIso8601StringDateTime(dataBaseMgrErrorLogResultData.generationDateTime));
                    insertParamValues.AppendFormat("{0}, ", dataBaseMgrErrorLogResultData.errorLevel);
                    insertParamValues.AppendFormat("{0}", dataBaseMgrErrorLogResultData.errorInformation);



                    /* SQL文作成 */
                    sqlCmd.Clear();
                    // For example, monitorItemID 7 and errorLevel 2 give INSERT INTO <table>
                    // (<col3>, <col5>, <col9>, <col11>) VALUES(7, '<generation ISO time>', 2,
                    // <errorInformation>);
                    sqlCmd.AppendFormat("INSERT INTO {0} ({1}) VALUES({2});", DBTableProjectorErrorLog[0], insertParams, insertParamValues);

                }
                else
                {
                    /* itemIndexで指定データの復旧日時を更新 */
                    sqlCmd.Clear();
                    // For example, itemIndex 12 gives UPDATE <table> SET <col7> = '<recovery ISO
                    // time>' WHERE <col1> = 12; only the recovery time is changed.
                    sqlCmd.AppendFormat("UPDATE {0} SET {1} = '{2}' WHERE {3} = {4};",
                                        DBTableProjectorErrorLog[0],
                                        DBTableProjectorErrorLog[7],
                                        ConvertDateTimeDataIso8601StringDateTime(dataBaseMgrErrorLogResultData.recoveryDateTime),
                                        DBTableProjectorErrorLog[1],
                                        dataBaseMgrErrorLogResultData.itemIndex);
                }

                /* DBにレコードを挿入 */
                int affectedNum = 0;
                DBAccessRetCode dBAccessRetCode = DBAccessRetCode.Unknown;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                             LOG_LEVEL.LOG_LEVEL_TRACE,
                             $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain SqlCmd[{sqlCmd}]");
                // affectedNum is not checked. An UPDATE whose index matches no row still returns
                // Success as long as the command itself succeeds.
                dBAccessRetCode = base.RunSqlCommandNonQuery(sqlCmd.ToString(), ref affectedNum);
                if (dBAccessRetCode != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_TRACE,
                                 $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain SqlCmd ret[{dBAccessRetCode}]");
                    // Any non-success DBAccessRetCode is reduced to Fail; the specific code
                    // appears only in the trace log.
                    dBMgrRetCode = DBMgrRetCode.Fail;
                }
                else
                {
                    dBMgrRetCode = DBMgrRetCode.Success;
                }
            }
            catch (Exception e)
            {
                // Exceptions from SQL building or execution become ExceptionError, and the finally
                // block still closes the database.
                dBMgrRetCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteItemDataProjectorErrorLogTableMain", e);
            }
            finally
            {
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain CloseMonitorDB Error. [{retClose}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.WriteItemDataProjectorErrorLogTableMain End. ret[{dBMgrRetCode}]");

            return dBMgrRetCode;
        }

        // DBから指定したIDを削除する
        public DBMgrRetCode DeleteDBProjectorErrorLogItem(DBMgrMethodParam methodParam, int monitorID)
        {
            /* Functions return value  */
            DBMgrRetCode dBMgrRetCode = DBMgrRetCode.Unknown;

            // Deletes every fault-history row for one monitor, matched on column 3, which is the
            // column the insert fills from monitorItemID.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.DeleteDBProjectorErrorLogItem Start. monitorID[{monitorID}]");
            try
            {
                // Deleting is controlled by the separate RemoveProjectorErrorLog flag, not
                // SetProjectorErrorLog. If it is missing, the method returns Success and deletes
                // nothing.
                if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.RemoveProjectorErrorLog))
                {
                    dBMgrRetCode = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_INFO,
                                 $"DataBaseMgr.DeleteDBProjectorErrorLogItem methodParam Chk. [{methodParam}]");
                    return dBMgrRetCode;
                }

                // Zero and negative IDs are rejected with Fail before the database is opened.
                if (monitorID <= 0)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorErrorLogItem Param Error.");
                    dBMgrRetCode = DBMgrRetCode.Fail;
                    return dBMgrRetCode;
                }

                /* WelviTix.DALRETRO_monitor Database Open */
                dBMgrRetCode = base.OpenDB(true);
                if (dBMgrRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorErrorLogItem Open Error. [{dBMgrRetCode}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");


                DBAccessRetCode dBAccessRetCode = DBAccessRetCode.Unknown;
                {
                    int affectedNum = 0;
                    sqlCmd.Clear();

                    /* Delete プロジェクタ故障情報 */
                    sqlCmd.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableProjectorErrorLog[0], DBTableProjectorErrorLog[3], monitorID);

                    sqlCmd.Append(";");

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_TRACE,
                                 $"DataBaseMgr.DeleteDBProjectorErrorLogItem SqlCmd[{sqlCmd}]");

                    // The number of deleted rows is not checked, so a monitor with no rows still
                    // returns Success.
                    dBAccessRetCode = base.RunSqlCommandNonQuery(sqlCmd.ToString(), ref affectedNum);
                    if (dBAccessRetCode != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                     LOG_LEVEL.LOG_LEVEL_TRACE,
                                     $"DataBaseMgr.DeleteDBProjectorErrorLogItem SqlCmd ret[{dBAccessRetCode}]");
                        dBMgrRetCode = DBMgrRetCode.Fail;
                    }
                    else
                    {
                        dBMgrRetCode = DBMgrRetCode.Success;
                    }
                }
            }
            catch (Exception e)
            {
                dBMgrRetCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBProjectorErrorLogItem", e);
            }
            finally
            {
                // CloseDB runs here for every exit path, including the flag and parameter early
                // returns.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBProjectorErrorLogItem CloseMonitorDB Error. [{retClose}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.DeleteDBProjectorErrorLogItem End. ret[{dBMgrRetCode}]");
            return dBMgrRetCode;
        }


        // ItemIndexで指定された故障履歴データをDBから削除する
        public DBMgrRetCode DeleteDBProjectorErrorLogItem_ItemIndex(long itemIndex)
        {
            // Unlike the other methods, there is no methodParam flag check and no range check on
            // itemIndex. The method always opens the database and runs the DELETE. This method
            // uses the DebugLog overload that takes the method name and format arguments.
            string CurrentMethodName = "DataBaseMgr.DeleteDBProjectorErrorLogItem_ItemIndex";
            /* Functions return value  */
            DBMgrRetCode dBMgrRetCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         "- Start. ItemIndex[{0}]", itemIndex);
            try
            {
                /* WelviTix.DALRETRO_monitor Database Open */
                dBMgrRetCode = base.OpenDB(true);
                if (dBMgrRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, "- Open Error. [{0}]", dBMgrRetCode);
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");


                DBAccessRetCode dBAccessRetCode = DBAccessRetCode.Unknown;
                {
                    int affectedNum = 0;
                    sqlCmd.Clear();

                    /* Delete プロジェクタ故障情報 */
                    sqlCmd.AppendFormat("DELETE FROM {0} WHERE {1} = {2}", DBTableProjectorErrorLog[0], DBTableProjectorErrorLog[1], itemIndex);
                    // The row is matched on column 1, the same key the UPDATE uses. For example,
                    // itemIndex 12 gives DELETE FROM <table> WHERE <col1> = 12; which removes at
                    // most the rows that have that index.
                    sqlCmd.Append(";");

                    Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_TRACE,
                                 "- SqlCmd[{0}]", sqlCmd);

                    // As in the other deletes, affectedNum is ignored, so an index that matches
                    // nothing still returns Success.
                    dBAccessRetCode = base.RunSqlCommandNonQuery(sqlCmd.ToString(), ref affectedNum);
                    if (dBAccessRetCode != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_DB,
                                     LOG_LEVEL.LOG_LEVEL_TRACE,
                                     "- SqlCmd ret[{0}]", dBAccessRetCode);
                        dBMgrRetCode = DBMgrRetCode.Fail;
                    }
                    else
                    {
                        dBMgrRetCode = DBMgrRetCode.Success;
                    }
                }
            }
            catch (Exception e)
            {
                dBMgrRetCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, CurrentMethodName, e);
            }
            finally
            {
                // CloseDB is called in finally even when OpenDB failed and the method returned
                // DBOpenError.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_APPLICATION,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, "- CloseDB Error. [{0}]", retClose);
                }
            }

            Tools.DebugLog(CurrentMethodName, LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         "- End. ret[{0}]", dBMgrRetCode);
            return dBMgrRetCode;
        }

        // 古い故障履歴データを指定月より古いものをDBから削除する
        public DBMgrRetCode DeleteDBOldProjectorErrorLogItem(DBMgrMethodParam methodParam, int deleteOldMonths)
        {
            /* Functions return value  */
            DBMgrRetCode dBMgrRetCode = DBMgrRetCode.Unknown;

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem Start. deleteOldmonths[{deleteOldMonths}]");
            try
            {
                // Age-based purging uses the same RemoveProjectorErrorLog flag as the delete by
                // monitor ID.
                if (!((DBMgrTableAccess)methodParam).HasFlag(DBMgrTableAccess.RemoveProjectorErrorLog))
                {
                    dBMgrRetCode = DBMgrRetCode.Success;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_INFO,
                                 $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem methodParam Chk. [{methodParam}]");
                    return dBMgrRetCode;
                }

                /* WelviTix.DALRETRO_monitor Database Open */
                dBMgrRetCode = base.OpenDB(true);
                if (dBMgrRetCode != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem Open Error. [{dBMgrRetCode}]");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder sqlCmd = new StringBuilder("");


                DBAccessRetCode dBAccessRetCode = DBAccessRetCode.Unknown;
                {
                    int affectedNum = 0;
                    sqlCmd.Clear();

                    /* Delete プロジェクタ故障情報 */
                    sqlCmd.AppendFormat("DELETE FROM {0} WHERE ", DBTableProjectorErrorLog[0]);
                    // The cutoff is computed on the database server with SQL Server functions:
                    // GETDATE moved back deleteOldMonths months, then cut to a date, which is
                    // midnight at the start of that day. This first clause removes open faults (no
                    // recovery time) whose generation time is before the cutoff. With
                    // deleteOldMonths 3, an open fault generated four months ago is removed.
                    sqlCmd.AppendFormat("({0} < CONVERT(date, DATEADD(month, {1}, GETDATE())) AND {2} IS NULL) ", DBTableProjectorErrorLog[5], -deleteOldMonths, DBTableProjectorErrorLog[7]);
                    // Recovered rows are judged only by their recovery time. With deleteOldMonths
                    // 3, a row generated four months ago but recovered one month ago does not
                    // match any clause and is kept.
                    sqlCmd.AppendFormat("OR ({0} < CONVERT(date, DATEADD(month, {1}, GETDATE()))) ", DBTableProjectorErrorLog[7], -deleteOldMonths);
                    // Rows with neither a generation nor a recovery time are removed regardless of
                    // age.
                    sqlCmd.AppendFormat("OR ({0} IS NULL AND {1} IS NULL)", DBTableProjectorErrorLog[5], DBTableProjectorErrorLog[7]);
                    // A deleteOldMonths of 0 puts the cutoff at the start of the current day. A
                    // negative value is negated into a positive month offset, which moves the
                    // cutoff into the future and widens the purge.
                    sqlCmd.Append(";");

                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                 LOG_LEVEL.LOG_LEVEL_TRACE,
                                 $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem SqlCmd[{sqlCmd}]");

                    // Success means only that the command ran; the number of purged rows in
                    // affectedNum is not reported to the caller.
                    dBAccessRetCode = base.RunSqlCommandNonQuery(sqlCmd.ToString(), ref affectedNum);
                    if (dBAccessRetCode != DBAccessRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                                     LOG_LEVEL.LOG_LEVEL_TRACE,
                                     $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem SqlCmd ret[{dBAccessRetCode}]");
                        dBMgrRetCode = DBMgrRetCode.Fail;
                    }
                    else
                    {
                        dBMgrRetCode = DBMgrRetCode.Success;
                    }
                }
            }
            catch (Exception e)
            {
                dBMgrRetCode = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DeleteDBOldProjectorErrorLogItem", e);
            }
            finally
            {
                // As in the other methods, the database is closed in finally, and a close failure
                // is only logged. It does not change the returned code.
                DBMgrRetCode retClose = CloseDB();
                if (retClose != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem CloseMonitorDB Error. [{retClose}]");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB,
                         LOG_LEVEL.LOG_LEVEL_TRACE,
                         $"DataBaseMgr.DeleteDBOldProjectorErrorLogItem End. ret[{dBMgrRetCode}]");
            return dBMgrRetCode;
        }

    }
}
