/*
 * Maintains the projector lamp log tables of the shared DataBaseMgr. It prunes stale and old
 * entries, accepts new lamp readings either into a queue or straight into the database, and turns
 * each reading into a per-date usage row plus an updated control record. SetDBLampLogData is the
 * entry point. With a direct write it stops the background process, flushes the queue and calls
 * WriteDBLampLogData, which sends removals to the delete helpers and other writes to
 * WriteDBLampLogDataMain. That method compares the incoming lamp-hour total and date with the last
 * values kept in the control table to decide what to record. Each method that calls OpenDB also
 * calls CloseDB in its finally block, so the nested calls open and close the database in pairs.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Collections.Generic;
using System.Linq;
using static GaldaLix.Model.Data.DataBase.DataBaseMgr;

namespace GaldaLix.Model.Data.DataBase
{
	internal partial class DataBaseMgr : AbstractDataBaseAccess
	{
		/// <summary>
		/// Prunes the lamp log in three passes: IDs gathered from the main table, IDs gathered from
		/// the control table, then entries older than deleteOldMonths. A failing pass sets the
		/// result to false, but the later passes still run. An exception is logged and returned as
		/// false rather than rethrown.
		/// </summary>
		public bool OptimizationDBProjectorLampLog(int deleteOldMonths)
		{
			bool ret = false;
			DataBaseMgr.DBMgrRetCode retCode = DataBaseMgr.DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog Start."), "OptimizationDBProjectorLampLog");
			try
			{
				List<int> itemIDList = new List<int>();
				// OpenDB is called inside the try, so the finally below calls CloseDB on every
				// exit, including the early return when opening fails.
				retCode = OpenDB(true);
				if (retCode != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog Open Error. [{0}]", retCode), "OptimizationDBProjectorLampLog");
					return false;
				}
				// ret becomes true only once the database is open. From here each failed step sets
				// it to false without stopping the steps after it.
				ret = true;
				itemIDList.Clear();
				// GetNoMatchMonitorItemIDs fills itemIDList from the table named by the index. A
				// return of -1 skips the loop entirely, so a failed lookup leaves ret unchanged.
				if (GetNoMatchMonitorItemIDs(DataBaseMgr.DBTableIndex.ProjectorLampLogMain, itemIDList) != -1)
				{
					foreach (int itemID in itemIDList)
					{
						if (DataBaseMgr.DBMgrRetCode.Success != DeleteDBProjectorLampLogItem(DataBaseMgr.DBMgrMethodParam.RemoveProjectorLampLog, itemID))
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog DeleteDBProjectorLampLogItem(1) Error."), "OptimizationDBProjectorLampLog");
							ret = false;
						}
					}
				}
				// The list is cleared again so the IDs from the first pass are not deleted a
				// second time. Both passes delete each ID with the same RemoveProjectorLampLog
				// parameter.
				itemIDList.Clear();
				if (GetNoMatchMonitorItemIDs(DataBaseMgr.DBTableIndex.ProjectorLampLogControl, itemIDList) != -1)
				{
					foreach (int itemID in itemIDList)
					{
						if (DataBaseMgr.DBMgrRetCode.Success != DeleteDBProjectorLampLogItem(DataBaseMgr.DBMgrMethodParam.RemoveProjectorLampLog, itemID))
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog DeleteDBProjectorLampLogItem(2) Error."), "OptimizationDBProjectorLampLog");
							ret = false;
						}
					}
				}
				// The age-based pass runs even when the ID passes reported errors. deleteOldMonths
				// is handed on unchanged to DeleteDBOldProjectorLampLogItem.
				if (DataBaseMgr.DBMgrRetCode.Success != DeleteDBOldProjectorLampLogItem(DataBaseMgr.DBMgrMethodParam.RemoveProjectorLampLog, deleteOldMonths))
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.OptimizationDBProjectorErrorLog DeleteDBOldProjectorLampLogItem Error."), "OptimizationDBProjectorLampLog");
					ret = false;
				}
			}
			catch (Exception eMain)
			{
				// An exception skips any passes not yet run; the finally block still closes the
				// database.
				ret = false;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.OptimizationDBProjectorLampLog", eMain);
			}
			finally
			{
				DataBaseMgr.DBMgrRetCode retCodeForClose = CloseDB();
				if (retCodeForClose != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog CloseMonitorDB Error. [{0}]", retCodeForClose), "OptimizationDBProjectorLampLog");
				}
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.OptimizationDBProjectorLampLog End. ret[{0}]", ret), "OptimizationDBProjectorLampLog");
			return ret;
		}

		/// <summary>データベースへの設定処理
		/// </summary>
		/// <param name="methodParam">データベース制御パラメータ</param>
		/// <param name="dataBaseMgrLampLogData">設定内容</param>
		///  <param name="directDBWrite">データベースへの直接書き込み可否</param>
		/// <returns>
		/// 実行結果。<br/>
		///  ・「 DBMgrRetCode.Success 」           … 正常終了。<br/>
		///  ・「 DBMgrRetCode.Fail 」              … 異常終了。<br/>
		///  ・「 DBMgrRetCode.ExceptionError 」    … メソッド内で想定していない例外がスローされた。<br/>
		/// </returns>
		public DataBaseMgr.DBMgrRetCode SetDBLampLogData(
			DataBaseMgr.DBMgrMethodParam methodParam,
			DataBaseMgrLampLogData dataBaseMgrLampLogData,
			bool directDBWrite = false)
		{
			DataBaseMgr.DBMgrRetCode retCode = DataBaseMgr.DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetDBLampLogData Start.", "SetDBLampLogData");

			// The finally of this try restarts the background process on every exit. That includes
			// the queued path, which never stopped it, and the early return when stopping failed.
			try
			{
				DataBaseMgr.DBMgrRetCode wRetCode = DataBaseMgr.DBMgrRetCode.Unknown;
				// With directDBWrite the reading is written at once; otherwise it is only queued
				// in LampLogSetDatas. A null entry on the direct path is rejected by
				// WriteDBLampLogData's own check, while the queued path checks for null here.
				if (directDBWrite)
				{
					//DBバックグランド処理停止
					if (!DemandDBBackGroundProcessStop(false))
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBLampLogData DemandDBBackGroundProcessStop Error."), "SetDBLampLogData");
						return DataBaseMgr.DBMgrRetCode.Fail;
					}
					//キューにデータが残っている場合は先に書込
					wRetCode = WriteQueueLampLogDatas();
					if (wRetCode != DataBaseMgr.DBMgrRetCode.Success)
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.SetDBLampLogData WriteQueueLampLogDatas ret[{0}]", wRetCode), "SetDBLampLogData");
						retCode = DataBaseMgr.DBMgrRetCode.Fail;
						return DataBaseMgr.DBMgrRetCode.Fail;
					}

					//データベースへの書込
					wRetCode = WriteDBLampLogData(methodParam, dataBaseMgrLampLogData);
					if (wRetCode != DataBaseMgr.DBMgrRetCode.Success)
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.SetDBLampLogData WriteDBLampLogData ret[{0}]", wRetCode), "SetDBLampLogData");
						return DataBaseMgr.DBMgrRetCode.Fail;
					}
				}
				else
				{
					//queueに設定
					if (dataBaseMgrLampLogData == null)
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBLampLogData Param Error."), "SetDBLampLogData");
						return DataBaseMgr.DBMgrRetCode.Fail;
					}

					// methodParam is reinterpreted as DBMgrTableAccess flags, and SetItem and
					// RemoveItem are tested separately. A value carrying both queues a Register
					// entry and then a Remove entry under the same monitorItemID key.
					if (((DataBaseMgr.DBMgrTableAccess)methodParam & DataBaseMgr.DBMgrTableAccess.SetItem) == DataBaseMgr.DBMgrTableAccess.SetItem)
					{
						DataBaseMgrItem dataBase = new DataBaseMgrItem();
						if (dataBase == null)
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.SetDBLampLogData dataBaseMgrItem(dataBaseMgrLampLogData) Error."), "SetDBLampLogData");
							return DataBaseMgr.DBMgrRetCode.Fail;
						}
						dataBase.id = dataBaseMgrLampLogData.monitorItemID;
						dataBase.itemProcess = DataBaseMgrItem.ItemProcess.Register;
						// The queued entry holds the object returned by Clone rather than the
						// caller's instance. If Clone returns null, nothing is queued for the set
						// and the method still reports Success.
						DataBaseMgrLampLogData Clone = (DataBaseMgrLampLogData)dataBaseMgrLampLogData.Clone();
						if (Clone != null)
						{
							dataBase.data = Clone;
							//データベースへの書込
							if (!LampLogSetDatas.SetData(dataBase.id, dataBase, false))
							{
								Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
												 string.Format("DataBaseMgr.SetDBLampLogData LampLogSetDatas.SetData ret[{0}]", wRetCode), "SetDBLampLogData");
								return DataBaseMgr.DBMgrRetCode.Fail;
							}
						}
					}
					if (((DataBaseMgr.DBMgrTableAccess)methodParam & DataBaseMgr.DBMgrTableAccess.RemoveItem) == DataBaseMgr.DBMgrTableAccess.RemoveItem)
					{
						DataBaseMgrItem dataBase = new DataBaseMgrItem();
						if (dataBase == null)
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.SetDBLampLogData dataBaseMgrItem Error."), "SetDBLampLogData");
							return DataBaseMgr.DBMgrRetCode.Fail;
						}
						dataBase.id = dataBaseMgrLampLogData.monitorItemID;
						// A Remove entry carries only the ID; its data is null.
						dataBase.itemProcess = DataBaseMgrItem.ItemProcess.Remove;
						dataBase.data = null;
						//データベースへの書込
						if (!LampLogSetDatas.SetData(dataBase.id, dataBase, false))
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.SetDBLampLogData LampLogSetDatas.SetData(Remove) ret[{0}]", wRetCode), "SetDBLampLogData");
							return DataBaseMgr.DBMgrRetCode.Fail;
						}
					}
				}

				// Success is also reached when methodParam carries neither flag, in which case
				// nothing is queued.
				retCode = DataBaseMgr.DBMgrRetCode.Success;
			}
			catch (Exception eMain)
			{
				retCode = DataBaseMgr.DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetDBLampLogData", eMain);
			}
			finally
			{
				//リトライ処理起動
				DemandDBBackGroundProcessStart(false);
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetDBLampLogData End. ret[{0}]", retCode), "SetDBLampLogData");
			return retCode;
		}

		/// <summary>データベースへの書込処理
		/// </summary>
		/// <param name="methodParam">データベース制御パラメータ</param>
		/// <param name="dataBaseMgrLampLogData">書込内容</param>
		/// <returns>
		/// 実行結果。<br/>
		///  ・「 DBMgrRetCode.Success 」           … 正常終了。<br/>
		///  ・「 DBMgrRetCode.Fail 。」            … モニターログ管理テーブルのデータが不整合なため、処理要求をキャンセルした。<br/>
		///  ・「 DBMgrRetCode.ExceptionError 」    … メソッド内で想定していない例外がスローされた。<br/>
		/// </returns>
		public DataBaseMgr.DBMgrRetCode WriteDBLampLogData(
			DataBaseMgr.DBMgrMethodParam methodParam,
			DataBaseMgrLampLogData dataBaseMgrLampLogData)
		{
			DataBaseMgr.DBMgrRetCode retCode = DataBaseMgr.DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBLampLogData Start.", "WriteDBLampLogData");

			// retCode2 holds the helper's own code so it can be logged. The caller only ever sees
			// Success, Fail, DBOpenError or ExceptionError.
			DataBaseMgr.DBMgrRetCode retCode2 = DataBaseMgr.DBMgrRetCode.Unknown;
			try
			{
				//Param Check
				if (dataBaseMgrLampLogData == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData dataBaseMgrLampLogData Param Error."), "WriteDBLampLogData");
					return retCode;
				}

				// The code from OpenDB is replaced by the outcome of the branch below. An open
				// failure is returned as DBOpenError rather than as the code OpenDB gave.
				retCode = OpenDB(true);
				if (retCode != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData Open Error. [{0}]", retCode), "WriteDBLampLogData");
					return DataBaseMgr.DBMgrRetCode.DBOpenError;
				}

				// 削除か否か
				if (((DataBaseMgr.DBMgrTableAccess)methodParam & DataBaseMgr.DBMgrTableAccess.RemoveItem) == DataBaseMgr.DBMgrTableAccess.RemoveItem)
				{
					//ConductorLampLogの削除
					int id = dataBaseMgrLampLogData.monitorItemID;
					// For a remove request the ID doubles as an age. monitorItemID -6 gives
					// deleteOldMonths 6, and an ID of 0 passes 0 months to
					// DeleteDBOldProjectorLampLogItem.
					if (id <= 0)
					{
						//※ID <= 0に想定される場合は、最終使用日が指定日付より前のLampLogを削除したい場合
						int deleteOldMonths = -id;//ここではidは負の値
						retCode2 = DeleteDBOldProjectorLampLogItem(methodParam, deleteOldMonths);
						if (retCode2 == DataBaseMgr.DBMgrRetCode.Success)
						{
							retCode = DataBaseMgr.DBMgrRetCode.Success;
						}
						else
						{
							retCode = DataBaseMgr.DBMgrRetCode.Fail;
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData DeleteDBOldProjectorLampLogItem Error. [{0}]", retCode2), "WriteDBLampLogData");
						}
					}
					else
					{
						// A positive ID is removed through the same DeleteDBProjectorLampLogItem
						// call that OptimizationDBProjectorLampLog uses, but with the caller's
						// methodParam.
						retCode2 = DeleteDBProjectorLampLogItem(methodParam, id);
						if (retCode2 == DataBaseMgr.DBMgrRetCode.Success)
						{
							retCode = DataBaseMgr.DBMgrRetCode.Success;
						}
						else
						{
							retCode = DataBaseMgr.DBMgrRetCode.Fail;
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData DeleteDBProjectorLampLogItem Error. [{0}]", retCode2), "WriteDBLampLogData");
						}
					}
				}
				//ID指定でなかったら処理しない
				else if (dataBaseMgrLampLogData.monitorItemID <= 0)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData ID Error."), "WriteDBLampLogData");
				}
				else
				{
					//書込
					retCode2 = WriteDBLampLogDataMain(methodParam, dataBaseMgrLampLogData);
					if (retCode2 != DataBaseMgr.DBMgrRetCode.Success)
					{
						retCode = DataBaseMgr.DBMgrRetCode.Fail;
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
											 string.Format("DataBaseMgr.WriteDBLampLogData WriteItemDataLampLogTable Error. [{0}]", retCode2), "WriteDBLampLogData");
						return retCode;
					}
					retCode = DataBaseMgr.DBMgrRetCode.Success;
				}
			}
			catch (Exception eMain)
			{
				retCode = DataBaseMgr.DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBLampLogData", eMain);
			}
			finally
			{
				DataBaseMgr.DBMgrRetCode retCodeForClose = CloseDB();
				if (retCodeForClose != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogData CloseMonitorDB Error. [{0}]", retCodeForClose), "WriteDBLampLogData");
				}
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBLampLogData End. ret[{0}]", retCode), "WriteDBLampLogData");
			return retCode;
		}

		/// <summary>データベースへの書込処理
		/// </summary>
		/// <param name="methodParam">データベース制御パラメータ</param>
		/// <param name="dataBaseMgrLampLogData">書込内容</param>
		/// <returns>
		/// 実行結果。<br/>
		///  ・「 DBMgrRetCode.Success 」           … 正常終了。<br/>
		///  ・「 DBMgrRetCode.Fail 。」            … モニターログ管理テーブルのデータが不整合なため、処理要求をキャンセルした。<br/>
		///  ・「 DBMgrRetCode.ExceptionError 」    … メソッド内で想定していない例外がスローされた。<br/>
		/// </returns>
		private DataBaseMgr.DBMgrRetCode WriteDBLampLogDataMain(
			DataBaseMgr.DBMgrMethodParam methodParam,
			DataBaseMgrLampLogData dataBaseMgrLampLogData)
		{
			DataBaseMgr.DBMgrRetCode retCode = DataBaseMgr.DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBLampLogDataMain Start.", "WriteDBLampLogDataMain");

			try
			{
				//Param Check
				if (dataBaseMgrLampLogData == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain dataBaseMgrLampLogData Param Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				if (dataBaseMgrLampLogData.monitorItemID <= 0)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain ID Error."), "WriteDBLampLogDataMain");
					return retCode;
				}

				retCode = OpenDB(true);
				if (retCode != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain Open Error. [{0}]", retCode), "WriteDBLampLogDataMain");
					// As in the caller, an open failure returns DBOpenError. WriteDBLampLogData
					// then reports it to its caller as Fail.
					return DataBaseMgr.DBMgrRetCode.DBOpenError;
				}

				//データ取得
				UsageHistory usageHistory = new UsageHistory();
				if (usageHistory == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain usageHistory Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				List<UsageHistory> usageHistoryList = new List<UsageHistory>();
				if (usageHistoryList == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain usageHistoryList Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				//読込
				if (DataBaseMgr.DBMgrRetCode.Success != ReadDBProjectorLampLogItem(dataBaseMgrLampLogData.monitorItemID, true, dataBaseMgrLampLogData.datetime, usageHistoryList, true))
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain ReadDBProjectorLampLogItem Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				// ReadDBProjectorLampLogItem fills usageHistoryList for this monitorItemID and the
				// input datetime, and only the first row is used. With no row, usageHistory keeps
				// the state of a newly constructed UsageHistory, which the same-date branch then
				// builds on.
				if (0 < usageHistoryList.Count)
				{
					usageHistoryList[0].CopyTo(ref usageHistory);
				}

				//最終更新日取得
				DataBaseMgrLampLogResultData dataBaseMgrLampLogResultData = new DataBaseMgrLampLogResultData();
				if (dataBaseMgrLampLogResultData == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain dataBaseMgrLampLogResultData Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				// GetDBLastUpdateLampLogItem looks up this ID and fills lastUpdateDateTime and
				// lampTurnOnHour, the date and lamp-hour total stored by the previous write.
				dataBaseMgrLampLogResultData.monitorItemID = dataBaseMgrLampLogData.monitorItemID;
				if (!GetDBLastUpdateLampLogItem(ref dataBaseMgrLampLogResultData))
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain GetDBLastUpdateLampLogItem Error."), "WriteDBLampLogDataMain");
					return retCode;
				}

				//追加データ作成
				DataBaseMgrLampLogData writeDataBaseMgrLampLogData = new DataBaseMgrLampLogData();
				if (writeDataBaseMgrLampLogData == null)
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain writeDataBaseMgrLampLogData Error."), "WriteDBLampLogDataMain");
					return retCode;
				}
				//　時間丸めで比較するため、秒、ミリ秒を0にして比較
				DateTime walkInTime = ConvertDateTimeDataMonitorDate(dataBaseMgrLampLogData.datetime);
				DateTime lastUpdateTime = ConvertDateTimeDataMonitorDate(dataBaseMgrLampLogResultData.lastUpdateDateTime);

				// The input's turnOnLightHour is treated as a running lamp-hour total. It is
				// compared with the previous total and, after the write, stored as the new one.
				int curturnOnUsageHour = dataBaseMgrLampLogData.turnOnLightHour;
				int lastTurnOnHour = dataBaseMgrLampLogResultData.lampTurnOnHour;

				//LampLogControlに最終更新日が入っていない場合、日付があり、入力日時の日が最終更新日ではない場合はその数値を設定
				bool is1stTime = false;
				// DateTime.MinValue marks an item with no earlier write; the test uses the raw
				// stored date, not the converted one.
				if (dataBaseMgrLampLogResultData.lastUpdateDateTime == DateTime.MinValue)
				{
					is1stTime = true;
				}
				// There are three outcomes on the converted dates. A first write or a newer date
				// starts a row with 0 usage hours, the same date adds to the existing row, and an
				// older date is rejected below.
				if (is1stTime || lastUpdateTime < walkInTime)
				{
					writeDataBaseMgrLampLogData.turnOnLightHour = 0;
					writeDataBaseMgrLampLogData.nonAllocateTimeHour = 0;
					if (false == is1stTime && lastUpdateTime < walkInTime)
					{
						//前回更新が当日以前と思われる場合、前回時間の続きとして、使用済み時間を未割り当て時間を加算する。
						//前回時間が[0時～現在時刻]の範囲を超えている場合は、[現在時刻]分のみを未割り当て時間に加算する。
						if (curturnOnUsageHour < lastTurnOnHour)
						{
							// A total that drops below the stored one, for example from 1200 to 3,
							// makes all 3 hours count as unallocated. Otherwise only the
							// difference counts, so 1200 to 1205 gives 5.
							writeDataBaseMgrLampLogData.nonAllocateTimeHour = curturnOnUsageHour;
						}
						else
						{
							writeDataBaseMgrLampLogData.nonAllocateTimeHour = (curturnOnUsageHour - lastTurnOnHour);
						}
					}
				}
				//　前回更新日時を今回入力日時で比較
				else if (lastUpdateTime == walkInTime)
				{
					// The same-date branch starts from the stored row's values, so a repeated
					// reading with an unchanged or lower total leaves the row as it was.
					writeDataBaseMgrLampLogData.nonAllocateTimeHour = usageHistory.NonAllocateTime;
					writeDataBaseMgrLampLogData.turnOnLightHour = usageHistory.UsageTime;
					if (lastTurnOnHour < curturnOnUsageHour)
					{
						// Only the increase is added. UsageTime 2 with totals 1200 then 1203 gives
						// 5, while UsageTime 22 with an increase of 5 gives 27, which is clamped
						// to 24.
						writeDataBaseMgrLampLogData.turnOnLightHour = usageHistory.UsageTime + (curturnOnUsageHour - lastTurnOnHour);
						if (24 < writeDataBaseMgrLampLogData.turnOnLightHour)
						{
							writeDataBaseMgrLampLogData.turnOnLightHour = 24;
						}
					}
				}
				else
				{
					// A reading dated before the last update fails here without writing, so both
					// tables are left unchanged.
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain No condition Error."), "WriteDBLampLogDataMain");
					return retCode;
				}

				// Only the ID and the input datetime are copied from the input; the hour fields
				// come from the branch above.
				writeDataBaseMgrLampLogData.monitorItemID = dataBaseMgrLampLogData.monitorItemID;
				writeDataBaseMgrLampLogData.datetime = dataBaseMgrLampLogData.datetime;
				//対象時間帯の項目値を更新
				if (DataBaseMgr.DBMgrRetCode.Success != WriteItemDataLampLogTable(DataBaseMgr.DBMgrMethodParam.SetProjectorLampLog, writeDataBaseMgrLampLogData))
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain WriteItemDataLampLogTable Error."), "WriteDBLampLogDataMain");
					return retCode;
				}

				// The control record is updated only after the usage row was written, so a failed
				// row write leaves the previous date and total in place for the next reading. The
				// raw input datetime and total are stored, not the converted values.
				dataBaseMgrLampLogResultData.lastUpdateDateTime = dataBaseMgrLampLogData.datetime;
				dataBaseMgrLampLogResultData.lampTurnOnHour = dataBaseMgrLampLogData.turnOnLightHour;
				//最終更新日を反映
				if (DataBaseMgr.DBMgrRetCode.Success != WriteItemDataLampLogControlTable(DataBaseMgr.DBMgrMethodParam.SetProjectorLampLog, dataBaseMgrLampLogResultData))
				{
					retCode = DataBaseMgr.DBMgrRetCode.Fail;
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain WriteItemDataLampLogControlTable Error."), "WriteDBLampLogDataMain");
					return retCode;
				}

				retCode = DataBaseMgr.DBMgrRetCode.Success;
			}
			catch (Exception eMain)
			{
				// Exceptions from any step, including the two table writes, end here as
				// ExceptionError. The finally block still closes the database.
				retCode = DataBaseMgr.DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBLampLogDataMain", eMain);
			}
			finally
			{
				DataBaseMgr.DBMgrRetCode retCodeForClose = CloseDB();
				if (retCodeForClose != DataBaseMgr.DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteDBLampLogDataMain CloseMonitorDB Error. [{0}]", retCodeForClose), "WriteDBLampLogDataMain");
				}
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteDBLampLogDataMain End. ret[{0}]", retCode), "WriteDBLampLogDataMain");
			return retCode;
		}

	}
}
