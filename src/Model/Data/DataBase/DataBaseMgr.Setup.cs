/*
 * Manages the environment basic-info table of the database. It seeds the table with initial
 * key/value rows, checks on startup that the stored product and version rows match expected
 * values, steps the stored version forward, reads and writes a per-database identity GUID, and
 * drains queued environment-setting writes. Rows are addressed through
 * EnvironmentBasicInfoTableRecordData, where [n][0] is a row's key and [n][1] its initial or
 * expected value. Methods that open the database call CloseDB in a finally block, and most report
 * failures as DBMgrRetCode values or a bool instead of letting exceptions escape.
 */
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;

namespace GaldaLix.Model.Data.DataBase
{
    #region DBMgr

    /// <summary>
    /// DB管理クラスの定義。
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region UpdateDBVersionFunc
        /// <summary>
        /// DBバージョン更新処理551
        /// </summary>
        private DBMgrRetCode UpdateDBVersionTo551()
        {
            // Writes the string "551" as the value of the row keyed by
            // EnvironmentBasicInfoTableRecordData[22][0], the same row that CheckDBVersion reads
            // into dbVersion and passes to UpdateDBVersion. No OpenDB or CloseDB call is made
            // here.
            DBMgrRetCode ret = DBMgrRetCode.Success;

            Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo551", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");

            try
            {
                string version = "551";
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref version);
                if (DBMgrRetCode.Success != ret)
                {
                    Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo551", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " WriteEnvBasicInfoTableRecordValue(DBVersion) ret[" + ret + "]");
                    // Every non-Success code from the write collapses to Fail, so callers cannot
                    // tell which write error occurred; an exception instead yields ExceptionError.
                    ret = DBMgrRetCode.Fail;
                }
            }
            catch (Exception ex)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersionTo551", ex);
            }

            Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo551", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " End.");

            return ret;
        }

        /// <summary>
        /// DBバージョン更新処理552
        /// </summary>
        private DBMgrRetCode UpdateDBVersionTo552()
        {
            // Follows the same sequence as UpdateDBVersionTo551 but writes "552", with the same
            // result mapping: Success, Fail for any write error, or ExceptionError on an
            // exception.
            DBMgrRetCode ret = DBMgrRetCode.Success;

            Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo552", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " Start.");

            try
            {
                string version = "552";
                ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[22][0], ref version);
                if (DBMgrRetCode.Success != ret)
                {
                    Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo552", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " WriteEnvBasicInfoTableRecordValue(DBVersion) ret[" + ret + "]");
                    ret = DBMgrRetCode.Fail;
                }
            }
            catch (Exception ex)
            {
                ret = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.UpdateDBVersionTo552", ex);
            }

            Tools.DebugLog("DataBaseMgr.UpdateDBVersionTo552", LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, " End.");

            return ret;
        }

        #endregion

        #region DBIdentityGUID

        /// <summary>
		/// DBIdentityGUID取得処理。
		/// </summary>
		/// <param name="guid">
        /// [OUT]ユニークキーGUID
		/// </param>
		/// <returns>
        /// bool (API正常終了=true | API異常終了=false)
		/// </returns>
		public bool GetDBIdentityGUID(out string guid)
		{
			DBMgrRetCode errRetCode = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBIdentityGUID Start."));
			bool ret = false;
            // guid is set before anything can fail, so the out parameter is always assigned; on an
            // open failure or an exception the caller gets an empty string and false.
            guid = "";
			try {
				// DB接続
				errRetCode = OpenDB(true);
				if (errRetCode != DBMgrRetCode.Success) {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBIdentityGUID Open Error. [{0}]", errRetCode));
					// Returning here still runs the finally block, so CloseDB is called even
					// though OpenDB did not succeed.
					return ret;
				}

                bool retReadData;
                // The out flag is an error flag: true means the read failed, as CheckDBVersion
                // also treats it. Success therefore needs the flag false and a non-null value; an
                // empty string still counts as a successful read.
                guid = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[23][0], out retReadData);
                if ((false == retReadData) && (null != guid))
                {
                    ret = true;
                }
            }
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.GetDBIdentityGUID", ex);
			}
			finally
			{
				DBMgrRetCode retClose = CloseDB();
				if (DBMgrRetCode.Success != retClose) {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.GetDBIdentityGUID CloseMonitorDB Error. [{0}]", retClose));
				}
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.GetDBIdentityGUID End. ]"));

			return ret;
		}

		/// <summary>
		/// DBIdentityGUID設定処理。
		/// </summary>
		/// <param name="newGUID">
		/// ユニークキーGUID
		/// </param>
		/// <returns>
		/// DBMgrRetCode (Success | Fail | DBOpenError | ExceptionError)
		/// </returns>
		public DBMgrRetCode SetDBIdentityGUID(string newGUID)
		{
			DBMgrRetCode errRetCode = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.SetDBIdentityGUID Start.");
			try {
				DBMgrRetCode ret = DBMgrRetCode.Unknown;

				// Background processing is stopped before the database is opened. If stopping
				// fails the method returns Fail, but because that return is inside the try, the
				// finally block still calls CloseDB and DemandDBBackGroundProcessStart.
				if (true != DemandDBBackGroundProcessStop(true)) {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBIdentityGUID Error."));
					return DBMgrRetCode.Fail;
				}

				// DB接続
				errRetCode = OpenDB(true);
				if (errRetCode != DBMgrRetCode.Success) {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBIdentityGUID Open Error. [{0}]", errRetCode));
					return DBMgrRetCode.DBOpenError;
				}

				//---溜まっている環境設定情報を書き込む(20150115 追加)
				ret = WriteQueueEnvironmentDatas();
				if (ret != DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBIdentityGUID WriteQueueTemperatureDatas ret[{0}]", ret));
					// A failed flush is recorded but does not prevent the GUID write below; both
					// failures fold into the same Fail.
					errRetCode = DBMgrRetCode.Fail;
				}

				ret = WriteEnvBasicInfoTableRecordValue(ref EnvironmentBasicInfoTableRecordData[23][0], ref newGUID);
				if (ret != DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBIdentityGUID WriteEnvBasicInfoTableRecordValue ret[{0}]", ret));
					errRetCode = DBMgrRetCode.Fail;
				}

				// errRetCode still holds Success from OpenDB unless a step set Fail, so this line
				// only confirms Success. For example, a failed flush followed by a successful GUID
				// write still returns Fail.
				if (errRetCode != DBMgrRetCode.Fail) errRetCode = DBMgrRetCode.Success;
			}
			catch (Exception ex)
			{
				errRetCode = DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.SetDBIdentityGUID", ex);
			}
			finally
			{
				DBMgrRetCode retClose = CloseDB();
				if (DBMgrRetCode.Success != retClose) {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.SetDBIdentityGUID CloseTemperatureDB Error. [{0}]", retClose));
				}
				// Background processing is restarted on every exit path, including the early
				// returns and exceptions above.
				DemandDBBackGroundProcessStart(true);
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.SetApplicationPassword End. ret[{0}]", errRetCode));
			return errRetCode;
		}
		#endregion

		/// <summary>
		/// DB整合処理。 Start
		/// </summary>
		private DBMgrRetCode CheckDBVersion()
		{
			DBMgrRetCode ret = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.CheckMonitorDBVersion Start.");

			try
			{
				ret = DBMgrRetCode.Success;
				string retReadData = null;  // 取得データ
				bool retConversion;

				// This is the product check: the stored value of row 0 must equal its initial
				// value. A mismatch marks Fail, but the version checks below still run, and only a
				// DBVersionUpError from them replaces that Fail.
				retReadData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[0][0], out retConversion);
				if (retReadData != EnvironmentBasicInfoTableRecordData[0][1])   // 初期データと比較
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion ProductName Error. data[{0}]", retReadData));
					ret = DBMgrRetCode.Fail;
				}

				retReadData = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[1][0], out retConversion);
				// Row 1 must match its expected value by string content. Only then is the stored
				// DB version read and passed to UpdateDBVersion; any other row-1 value gives Fail.
				if (retReadData == EnvironmentBasicInfoTableRecordData[1][1])   //アプリケーションの内部バージョンと同じ
				{
					//EnvironmentBasicInfoTableのバージョン読込
					string dbVersion = GetEnvironmentBasicInfoRecordData(EnvironmentBasicInfoTableRecordData[22][0], out retConversion);
					// retConversion true here means the version row could not be read. That is
					// reported as DBVersionUpError, and UpdateDBVersion is not called.
					if (retConversion)
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion DBInternalVersion Read Error."));
						ret = DBMgrRetCode.DBVersionUpError;
					}
					else if (DBMgrRetCode.Success != UpdateDBVersion(dbVersion))
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion UpdateDBVersion Error. data[{0}]", retReadData));
						ret = DBMgrRetCode.DBVersionUpError;
					}
				} else {
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion DBVersion Error. data[{0}]", retReadData));
					ret = DBMgrRetCode.Fail;
				}

			}
			catch (Exception ex)
			{
				ret = DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.CheckMonitorDBVersion", ex);
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.CheckMonitorDBVersion End. ret[{0}]", ret));

			return ret;
		}

        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="text">
        /// 対象メッセージ
        /// </param>
        /// <returns>
        /// 暗号化後メッセージ
        /// </returns>
        public string DBEncryptStringForProjectorLog(string text)
        {
            // Delegates to EncryptString with the text unchanged, and adds no exception handling
            // of its own.
            return EncryptString(text);
        }

        /// <summary>
		/// DBバックグラウンド処理(環設)。
		/// </summary>
		/// <returns>
		/// bool(true=エラー無し,false=エラー)
		/// </returns>
		private bool DBBackGroundProcessEnvironment()
		{
			try
			{
				DBMgrRetCode ret = DBMgrRetCode.Unknown;
				// Handles at most one queued item per call. An empty queue returns false just like
				// an error, so a false result does not by itself mean something failed.
				if (EnvironmentSetDatas.GetDataCount() <= 0)
				{
					return false;
				}
				int methodParam = -1;
				object data = null;
				bool getDataRet = EnvironmentSetDatas.GetData(out methodParam, out data);
				if (getDataRet==false)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessEnvironment EnvironmentSetDatas Error. ret[{0}]", getDataRet));
					return false;
				}

				// The queued int and object are cast to DBMgrMethodParam and EnvironmentInfo. A
				// queued object of another type throws InvalidCastException, which the catch below
				// turns into false without logging.
				ret = WriteDBEnvironmentInfo((DBMgrMethodParam)methodParam, (EnvironmentInfo)data);
				if (ret != DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.DBBackGroundProcessEnvironment WriteDBEnvironmentInfo Error. ret[{0}]", ret));
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 溜まっている環境設定情報をDBに書き込む処理
		/// </summary>
		/// <returns>
		/// DBMgrRetCode(Success:正常終了 | Fail:異常終了 | DBOpenError:DBアクセスエラー | ExceptionError:例外エラー)
		/// </returns>
		private DBMgrRetCode WriteQueueEnvironmentDatas()
		{
			DBMgrRetCode ret = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteQueueEnvironmentDatas Start."));
			try
			{
				// Draining is refused with Fail in any background task state other than Stopped or
				// Terminating; DBBackGroundProcessEnvironment takes items from the same
				// EnvironmentSetDatas queue. This early return still runs the finally block, so
				// CloseDB is called without a prior OpenDB.
				if ((backGroundTaskStauts != BackGroundTaskStatus.Stopped) && (backGroundTaskStauts != BackGroundTaskStatus.Terminating))
				{
					ret = DBMgrRetCode.Fail;
					return ret;
				}

				bool getDataRet = false;
				int methodParam = -1;
				object data = null;

				// DB接続
				ret = OpenDB(true);
				if (ret != DBMgrRetCode.Success)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteQueueEnvironmentDatas Open Error. [{0}]", ret));
					// Returning DBOpenError here also passes through the finally block and its
					// CloseDB call.
					return DBMgrRetCode.DBOpenError;
				}

				// Each item is written with DBMgrMethodParam.AllEnvInfo, whatever methodParam was
				// queued with it. A failed write sets Fail but the loop still moves on to the next
				// item; the loop ends when GetData returns false.
				getDataRet = EnvironmentSetDatas.GetData(out methodParam, out data);
				while (getDataRet)
				{
					if (WriteDBEnvironmentInfo(DBMgrMethodParam.AllEnvInfo, (EnvironmentInfo)data) != DBMgrRetCode.Success)
					{
						ret = DBMgrRetCode.Fail;
					}
					getDataRet = EnvironmentSetDatas.GetData(out methodParam, out data);
				}

				if (ret == DBMgrRetCode.Unknown)
				{
					ret = DBMgrRetCode.Success;
				}
			}
			catch (Exception ex)
			{
				ret = DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteQueueEnvironmentDatas", ex);
			}
			finally
			{
				DBMgrRetCode retClose = CloseDB();
				if (DBMgrRetCode.Success != retClose)
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr.WriteQueueEnvironmentDatas CloseMonitorDB Error. [{0}]", retClose));
				}
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.WriteQueueEnvironmentDatas End. ret[{0}]", ret));

			return ret;
		}

		/// <summary>
		/// DB環設登録処理。
		/// </summary>
		/// <returns>
		/// DBMgrRetCode(Success:正常終了 | Fail:異常終了 | ExceptionError:例外エラー)
		/// </returns>
		private DBMgrRetCode InitEnvSettingTable()
		{
			DBMgrRetCode ret = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InitEnvSettingTable Start.");
			try
			{
				// SQLコマンド生成
				StringBuilder sqlCmd = new StringBuilder("");
				DBAccessRetCode ret2 = DBAccessRetCode.Unknown;
				int outputData = 0;

				// Issues one INSERT per record whose value is neither null nor empty; records with
				// no value are skipped. Key and value pass through ConvertDBApostrophe and go
				// inside N'...' literals, with the table name from DBTableEnvironmentBasicInfo[0]
				// and columns from elements [1] and [3]. For a record {"K","V"}, the command is
				// INSERT INTO <table> (<col1>,<col3>) VALUES(N'K',N'V');.
				foreach (var tableData in EnvironmentBasicInfoTableRecordData)
				{
					if (!String.IsNullOrEmpty(tableData[1]))
					{
						sqlCmd.Clear();
						sqlCmd.AppendFormat(@"INSERT INTO {0} ({3},{4}) VALUES(N'{1}',N'{2}');"
							, DBTableEnvironmentBasicInfo[0]
							, ConvertDBApostrophe(tableData[0])
							, ConvertDBApostrophe(tableData[1])
							, DBTableEnvironmentBasicInfo[1]
							, DBTableEnvironmentBasicInfo[3]
						);
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitEnvSettingTable SqlCmd[{0}]", sqlCmd));
						ret2 = RunSqlCommandNonQuery(sqlCmd.ToString(), ref outputData);
						if (ret2 != DBAccessRetCode.Success)
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitEnvSettingTable SqlCmd ret[{0}]", ret2));
							// A failed insert marks Fail, but the loop continues with the
							// remaining records, so one bad row does not stop the seeding.
							ret = DBMgrRetCode.Fail;
						}
					}
				}
				// 保護領域
				foreach (var tableData in EnvironmentBasicInfoTableRecordData2)
				{
					if (!String.IsNullOrEmpty(tableData[1]))
					{
						sqlCmd.Clear();
						sqlCmd.AppendFormat(@"INSERT INTO {0} ({3},{4},{5}) VALUES(N'{1}',N'',N'{2}');"
							, DBTableEnvironmentBasicInfo[0]
							, ConvertDBApostrophe(tableData[0])
							, ConvertDBApostrophe(tableData[1])
							, DBTableEnvironmentBasicInfo[1]
							, DBTableEnvironmentBasicInfo[3]
							, DBTableEnvironmentBasicInfo[5]
						);
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitEnvSettingTable SqlCmd[{0}]", sqlCmd));
						ret2 = RunSqlCommandNonQuery(sqlCmd.ToString(), ref outputData);
						if (ret2 != DBAccessRetCode.Success)
						{
							Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitEnvSettingTable SqlCmd ret[{0}]", ret2));
							ret = DBMgrRetCode.Fail;
						}
					}
				}
				// Unknown survives only when every executed insert succeeded, including the case
				// where no record had a value, and then becomes Success.
				if (ret == DBMgrRetCode.Unknown)
				{
					ret = DBMgrRetCode.Success;
				}

			}
			catch (Exception ex)
			{
				ret = DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.InitEnvSettingTable", ex);
			}
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitEnvSettingTable End. ret[{0}]", ret));
			return ret;
		}

		/// <summary>
		/// 規定値読み込み処理。
		/// </summary>
		/// <param name="environmentInfo">
		/// 環境設定情報
		/// </param>
		/// <returns>
		/// DBMgrRetCode(Success:成功 | Fail:失敗 | DBOpenError:DBオープンエラー | ExceptionError:例外エラー)
		/// </returns>
		public DBMgrRetCode InitialReadingData(EnvironmentInfo environmentInfo)
		{
			DBMgrRetCode ret = DBMgrRetCode.Unknown;
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.InitialReading Start.");

			try
			{
				ret = ReadDBEnvironmentInfo(environmentInfo);
				// ReadEnvInfoInsufficient and PasswordError both count as Success here; any other
				// code from ReadDBEnvironmentInfo is returned unchanged.
				if (ret == DBMgrRetCode.Success || ret == DBMgrRetCode.ReadEnvInfoInsufficient)
				{
					ret = DBMgrRetCode.Success;
				}
				else if (ret == DBMgrRetCode.PasswordError)
				{
					ret = DBMgrRetCode.Success;
				}

                // 2015.12.24 デバッグ用設定
                string DebugMobV4ImportCompulsionExecution = ConfigurationManager.AppSettings["Debug.MonitorV4DataImportCompulsionExecution.Value"];
                // The app setting overrides MonitorV4ImportedFlg after the read: "0" sets it true,
                // "1" sets it false, and any other value, or a missing key giving null, leaves the
                // flag as read. The override runs even when the read returned an error code.
                if (0 == String.Compare(DebugMobV4ImportCompulsionExecution, "0"))
                {
                    environmentInfo.BasicInfo.MonitorV4ImportedFlg = true;
                }
                else if (0 == String.Compare(DebugMobV4ImportCompulsionExecution, "1"))
                {
                    environmentInfo.BasicInfo.MonitorV4ImportedFlg = false;
                }
                // END

            }
			catch (Exception ex)
			{
				ret = DBMgrRetCode.ExceptionError;
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.InitialReading", ex);
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("DataBaseMgr.InitialReading End. ret[{0}]", ret));

			return ret;
		}
    }
    #endregion
}
