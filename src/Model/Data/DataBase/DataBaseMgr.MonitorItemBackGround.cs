/*
 * Loads monitor-item records from a data reader into memory and persists queued monitor-item
 * changes. It also rewrites projector rows during a database version update and manages the SMF
 * firmware-info table. ReadDBMonitorItemRecordSave copies one reader row, which holds basic,
 * projector and group/view columns together, into an ItemInfo. It uses fixed defaults when a
 * column is NULL. The three DBBackGroundProcess methods each take one entry from their own
 * pending-change store and either write the matching table or delete the whole item. SMF rows take
 * two calls: PreWriteDBItemSmfFWInfoItem inserts a placeholder row and returns its identity, and
 * WriteDBItemSmfFWInfoItem rejects an index of -1, which is the value the first call returns on
 * failure.
 */
#region using

using System;
using System.Collections.Generic;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;

#endregion


namespace GaldaLix.Model.Data.DataBase
{
    using System.Data.SqlClient;
    using System.Text;

    /// <summary>
    /// データベース管理クラス
    /// </summary>
    internal partial class DataBaseMgr : AbstractDataBaseAccess
    {
        #region Set処理

        #region DB登録を行う関数

        /// <summary>
        /// DBから監視項目情報を取得(メモリ保存用)
        /// </summary>
        /// <param name="sdr">取得レコード</param>
        /// <param name="obj">格納クラス</param>
        /// <returns>取得結果</returns>
        protected bool ReadDBMonitorItemRecordSave(SqlDataReader sdr, object obj)
        {
            // Stays false unless every field below is copied. An exception partway through returns
            // false, but fields already assigned to the ItemInfo keep their new values.
            bool retValue = false;
            try
            {
                int ChkTmpValue = 0;
                // When obj is not an ItemInfo, the 'as' cast gives null. The first assignment then
                // throws a NullReferenceException, the catch below handles it, and the method
                // returns false.
                ItemInfo PickItem = obj as ItemInfo;

                /// 基本情報取得。
                PickItem.UniqueID                   = (int)sdr[DBTableItemBasicInfo[1]];
                // These basic fields are unboxed directly with no DBNull check. A NULL or
                // differently typed value in any of these columns throws InvalidCastException,
                // which fails the whole record read.
                PickItem.basicInfo.ItemKind         = (MonitorItemKind)sdr[DBTableItemBasicInfo[3]];
                PickItem.basicInfo.IconIndex        = (int)sdr[DBTableItemBasicInfo[5]];
                // Calling ToString on DBNull.Value yields an empty string, so NULL text columns
                // here and among the projector fields become "" instead of failing.
                PickItem.basicInfo.DisplayName      = sdr[DBTableItemBasicInfo[7]].ToString();
                PickItem.basicInfo.Comment          = sdr[DBTableItemBasicInfo[9]].ToString();
                PickItem.basicInfo.WatchStatus      = (FLG_ITEM_WATCH)sdr[DBTableItemBasicInfo[11]];
                PickItem.basicInfo.ParentUniqueID   = (int)sdr[DBTableItemBasicInfo[13]];

                // 空も認める項目
                PickItem.projectorInfo.ProjectorName = sdr[DBTableItemProjectorInfo[3]].ToString();
                PickItem.projectorInfo.IpAddress = sdr[DBTableItemProjectorInfo[5]].ToString();
                PickItem.projectorInfo.MacAddress = sdr[DBTableItemProjectorInfo[7]].ToString();

                // プロジェクター情報取得。

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[9])))
                {
                    // A NULL port is stored as 0.
                    PickItem.projectorInfo.Port = 0;
                }
                else
                {
                    PickItem.projectorInfo.Port = (int)sdr[DBTableItemProjectorInfo[9]];
                }

                // This column has no else branch. When it is NULL, RegMethod keeps whatever value
                // the ItemInfo already held.
                if (!sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[11])))
                {
                    PickItem.projectorInfo.RegMethod = (PjRegMethod)sdr[DBTableItemProjectorInfo[11]];
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[13])))
                {
                    // A NULL protocol maps to PjProtocol.Null.
                    // UpdateDBVersion_UpdateMonitorItemData then treats such an item as
                    // non-ESC/VP.
                    PickItem.projectorInfo.Protocol = PjProtocol.Null;
                }
                else
                {
                    PickItem.projectorInfo.Protocol = (PjProtocol)sdr[DBTableItemProjectorInfo[13]];
                }

                // The stored password text goes through DecryptString. Password is assigned only
                // when that call returns non-null, so a null result leaves the previous value in
                // place.
                string tmp = sdr[DBTableItemProjectorInfo[15]].ToString();
                string tmp2 = DecryptString(tmp);
                if (null != tmp2)
                {
                    PickItem.projectorInfo.Password = tmp2;
                }

                PickItem.projectorInfo.SerialNumber = sdr[DBTableItemProjectorInfo[17]].ToString();

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[19])))
                {
                    // A NULL light-source column maps to LightSourceType.Null rather than to a
                    // numeric default.
                    PickItem.projectorInfo.LSType = LightSourceType.Null;
                }
                else
                {
                    PickItem.projectorInfo.LSType = (LightSourceType)sdr[DBTableItemProjectorInfo[19]];
                }

                PickItem.projectorInfo.Manufacturer = sdr[DBTableItemProjectorInfo[21]].ToString();

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[23])))
                {
                    // NULL IMType and PJLinkClass columns both default to 0.
                    PickItem.projectorInfo.IMType = 0;
                }
                else
                {
                    PickItem.projectorInfo.IMType = (int)sdr[DBTableItemProjectorInfo[23]];
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[25])))
                {
                    PickItem.projectorInfo.PJLinkClass = 0;
                }
                else
                {
                    PickItem.projectorInfo.PJLinkClass = (int)sdr[DBTableItemProjectorInfo[25]];
                }

                PickItem.projectorInfo.ModelNumber = sdr[DBTableItemProjectorInfo[27]].ToString();

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[29])))
                {
                    PickItem.projectorInfo.WebCameraSupport = false;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[29]];
                    // Integer flag columns are read as "nonzero means true": 1 or 5 give true and
                    // 0 gives false. The same rule applies to the camera, re-acquisition and
                    // expanded flags below.
                    PickItem.projectorInfo.WebCameraSupport = (ChkTmpValue == 0) ? false : true;
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[31])))
                {
                    PickItem.projectorInfo.AutoCorrection = AutoCorrectionType.NoFunction;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[31]];
                    // The accepted range 0 to 0x3F (0 to 63) is only checked for a trace log. A
                    // value such as 64 is logged and still cast and stored.
                    if (ChkTmpValue < 0 || ChkTmpValue > 0x3F)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.ReadDBMonitorItemRecordSave  AutoCorrectionType OutRange[{0}]", ChkTmpValue), "ReadDBMonitorItemRecordSave");
                    }
                    PickItem.projectorInfo.AutoCorrection = (AutoCorrectionType)ChkTmpValue;
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[33])))
                {
                    PickItem.projectorInfo.AdditionalFunctions = ProjectorAdditionalFunctionsType.NoFunction;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[33]];
                    // This check uses the range 0 to 0xF (0 to 15). A value of 16 is logged at
                    // trace level and still cast into the enum.
                    if (ChkTmpValue < 0 || ChkTmpValue > 0xF)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.ReadDBMonitorItemRecordSave  ProjectorAdditionalFunctionsType OutRange[{0}]", ChkTmpValue), "ReadDBMonitorItemRecordSave");
                    }
                    PickItem.projectorInfo.AdditionalFunctions = (ProjectorAdditionalFunctionsType)ChkTmpValue;
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[35])))
                {
                    // A NULL maximum environment temperature is stored as -1.
                    PickItem.projectorInfo.SpecEnvTempMax = -1;
                }
                else
                {
                    // A direct (double) unbox requires the column to come back as System.Double.
                    // Any other numeric type throws and fails the read.
                    PickItem.projectorInfo.SpecEnvTempMax = (double)sdr[DBTableItemProjectorInfo[35]];
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[37])))
                {
                    PickItem.projectorInfo.IsPJInfoReAcquisition = false;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[37]];
                    PickItem.projectorInfo.IsPJInfoReAcquisition = (ChkTmpValue == 0) ? false : true;
                }

                PickItem.projectorInfo.PackageNumber = sdr[DBTableItemProjectorInfo[39]].ToString();
                PickItem.projectorInfo.CustomCode = sdr[DBTableItemProjectorInfo[41]].ToString();

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[43])))
                {
                    PickItem.projectorInfo.ExternalCameraSupport = false;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[43]];
                    PickItem.projectorInfo.ExternalCameraSupport = (ChkTmpValue == 0) ? false : true;
                }

                PickItem.projectorInfo.SerialNumber_Registered = sdr[DBTableItemProjectorInfo[45]].ToString();

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemProjectorInfo[47])))
                {
                    PickItem.projectorInfo.ESCVPnetVersion = ESCVPnetVersion.NONE;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemProjectorInfo[47]];
                    // The stored integer is converted through ESCVPnetCommand.ParseESCVPnetVersion
                    // instead of a plain enum cast.
                    PickItem.projectorInfo.ESCVPnetVersion = ESCVPnetCommand.ParseESCVPnetVersion(ChkTmpValue);
                }

                PickItem.projectorInfo.SMFModelName = sdr[DBTableItemProjectorInfo[49]].ToString();
                PickItem.projectorInfo.SMFCustomCode = sdr[DBTableItemProjectorInfo[51]].ToString();

                // The same row also supplies the group/view columns, so the query must select
                // columns from all three name tables. GetOrdinal throws IndexOutOfRangeException
                // for a name missing from the result set.
                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemGroupViewInfo[3])))
                {
                    PickItem.viewInfo.PositionX = 0;
                }
                else
                {
                    PickItem.viewInfo.PositionX = (double)sdr[DBTableItemGroupViewInfo[3]];
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemGroupViewInfo[5])))
                {
                    PickItem.viewInfo.PositionY = 0;
                }
                else
                {
                    PickItem.viewInfo.PositionY = (double)sdr[DBTableItemGroupViewInfo[5]];
                }

                if (sdr.IsDBNull(sdr.GetOrdinal(DBTableItemGroupViewInfo[7])))
                {
                    // A NULL expanded state defaults to true, unlike the other flags in this
                    // method, which default to false.
                    PickItem.viewInfo.Expanded = true;
                }
                else
                {
                    ChkTmpValue = (int)sdr[DBTableItemGroupViewInfo[7]];
                    PickItem.viewInfo.Expanded = (ChkTmpValue == 0) ? false : true;
                }
                // Reached only after every column above was read without an exception.
                retValue = true;
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.ReadDBMonitorItemRecordSave", e);
            }

            return retValue;
        }

        #endregion

        #region バックグラウンドDB設定処理

        /// <summary>
        /// 監視項目（基本情報）をデータベースに書き込むバックグラウンド処理
        /// </summary>
        /// <returns>処理結果：true=成功、false=失敗</returns>
        private bool DBBackGroundProcessMonitorItemBasic()
        {
            // Each call handles at most one pending entry, so a caller has to call repeatedly to
            // drain the store.
            try
            {
                DBMgrRetCode resultVal = DBMgrRetCode.Unknown;

                // 設定データがないならここで終了
                if (MonitorItemBasicSetDatas.GetDataCount() <= 0)
                {
                    // An empty store returns false, the same result as a failed write.
                    return false;
                }

                Int32 ItemIndex = -1;
                Object o = null;
                // Fetches one entry as an item index plus an untyped payload object.
                bool ret = MonitorItemBasicSetDatas.GetData(out ItemIndex, out o);
                if (ret == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemBasic EnvironmentSetDatas Error. ret[{0}]", ret), "DBBackGroundProcessMonitorItemBasic");
                    return false;
                }

                // The payload is expected to be a DataBaseMgrItem. Anything else makes setItem
                // null, and the next line then throws into the catch, returning false.
                DataBaseMgrItem setItem = o as DataBaseMgrItem;
                // Register writes the basic-info row. Every other itemProcess value deletes the
                // whole monitor item by index.
                if (setItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    // The direct cast to BasicItemInfo throws InvalidCastException if the
                    // payload's data is another type, which also lands in the catch.
                    resultVal = WriteItemDataMonitorItemBasicInfoTable(DBMgrMethodParam.MonitorBasicInfo, ItemIndex, (BasicItemInfo)setItem.data);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemBasic WriteItemDataMonitorItemBasicInfoTable Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemBasic");
                        return false;
                    }
                }
                else
                {
                    // Deletion goes through DeleteDBMonitorItem with ItemRemove. The projector and
                    // group/view handlers below make the same call, so a delete queued in any
                    // store removes the same item.
                    resultVal = DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, ItemIndex);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemBasic DeleteDBMonitorItem Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemBasic");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DBBackGroundProcessMonitorItemBasic", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 監視項目（プロジェクター情報）をデータベースに書き込むバックグラウンド処理
        /// </summary>
        /// <returns>処理結果：true=成功、false=失敗</returns>
        private bool DBBackGroundProcessMonitorItemProjector()
        {
            // Follows the same one-entry, register-or-delete steps as the basic-info handler,
            // applied to the projector store and table.
            try
            {
                DBMgrRetCode resultVal = DBMgrRetCode.Unknown;

                // 設定データがないならここで終了
                if (MonitorItemProjectorSetDatas.GetDataCount() <= 0)
                {
                    return false;
                }

                Int32   ItemIndex = -1;
                Object  o = null;
                bool    ret = MonitorItemProjectorSetDatas.GetData(out ItemIndex, out o);
                if (ret == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemProjector MonitorItemProjectorSetDatas Error. ret[{0}]", ret), "DBBackGroundProcessMonitorItemProjector");
                    return false;
                }

                DataBaseMgrItem setItem = o as DataBaseMgrItem;
                if (setItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    // The payload data must be a ProjectorItemInfo for this cast to succeed.
                    resultVal = WriteItemDataMonitorItemProjectorInfoTable(DBMgrMethodParam.MonitorProjectorInfo, ItemIndex, (ProjectorItemInfo)setItem.data);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemProjector WriteItemDataMonitorItemProjectorInfoTable Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemProjector");
                        return false;
                    }
                }
                else
                {
                    resultVal = DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, ItemIndex);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemProjector DeleteDBMonitorItem Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemProjector");
                        return false;
                    }
                }
            }
            catch
            {
                // This catch returns false without writing an exception log.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 監視項目（グループ/View情報）をデータベースに書き込むバックグラウンド処理
        /// </summary>
        /// <returns>処理結果：true=成功、false=失敗</returns>
        private bool DBBackGroundProcessMonitorItemGroupView()
        {
            // Follows the same one-entry, register-or-delete steps, applied to the group/view
            // store and table.
            try
            {
                DBMgrRetCode resultVal = DBMgrRetCode.Unknown;

                // 設定データがないならここで終了
                if (MonitorItemGroupViewSetDatas.GetDataCount() <= 0)
                {
                    return false;
                }

                Int32 ItemIndex = -1;
                Object o = null;
                bool ret = MonitorItemGroupViewSetDatas.GetData(out ItemIndex, out o);
                if (ret == false)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemGroupView MonitorItemGroupViewSetDatas Error. ret[{0}]", ret), "DBBackGroundProcessMonitorItemGroupView");
                    return false;
                }

                DataBaseMgrItem setItem = o as DataBaseMgrItem;
                if (setItem.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    // The payload data must be a GroupViewItemInfo for this cast to succeed.
                    resultVal = WriteItemDataMonitorItemGroupViewInfoTable(DBMgrMethodParam.MonitorGroupViewInfo, ItemIndex, (GroupViewItemInfo)setItem.data);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemGroupView WriteItemDataMonitorItemGroupViewInfoTable Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemGroupView");
                        return false;
                    }
                }
                else
                {
                    resultVal = DeleteDBMonitorItem(DBMgrMethodParam.ItemRemove, ItemIndex);
                    if (resultVal != DBMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.DBBackGroundProcessMonitorItemGroupView DeleteDBMonitorItem Error. ret[{0}]", resultVal), "DBBackGroundProcessMonitorItemGroupView");
                        return false;
                    }
                }
            }
            catch
            {
                // As in the projector handler, this catch returns false without logging.
                return false;
            }
            return true;
        }

        #endregion

        #region 本体以外の処理

        /// <summary>
        /// 監視項目のプロジェクター情報のESC/VP.netバージョン情報を更新処理
        /// </summary>
        /// <param name="escvpVersion">設定値</param>
        private void UpdateDBVersion_UpdateMonitorItemData(bool copySNO, ESCVPnetVersion escvpVersion)
        {
            // Used as the title of every log entry this method writes.
            string BaseTitle = "UpdateDBVersion_UpdateMonitorItemData";

            try
            {
                // GetDBMonitorItemIDs fills this list with the IDs to revisit.
                List<int> List_ID = new List<int>();

                // A return of -1 skips the whole update, so no item is rewritten.
                if (-1 != GetDBMonitorItemIDs(List_ID))
                {
                    // すべての監視項目分ループして更新する。
                    foreach (int iID in List_ID)
                    {
                        // A new ItemInfo is created per ID. Fields the reader leaves untouched,
                        // such as RegMethod or Password, therefore never carry over from the
                        // previous item.
                        ItemInfo GetItemInfo = new ItemInfo();
                        if (DBMgrRetCode.Success != ReadDBMonitorItem(iID, GetItemInfo))
                        {
                            // A failed read is logged at info level, and the loop moves on to the
                            // next ID.
                            Tools.DebugLog(BaseTitle, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, " - ID[{0}] ReadDBMonitorItem Error.", iID);
                        }
                        else
                        {
                            // Only items whose protocol is ESC/VP get the serial-number copy and
                            // version change. Every successfully read item still gets the
                            // re-acquisition flag and is rewritten.
                            if (GetItemInfo.projectorInfo.Protocol == PjProtocol.EscVp)
                            {
                                // シリアル番号をコピーした場合
                                if (copySNO)
                                {
                                    // copySNO copies the current serial number into
                                    // SerialNumber_Registered.
                                    GetItemInfo.projectorInfo.SerialNumber_Registered = GetItemInfo.projectorInfo.SerialNumber;
                                }

                                // バージョン情報を更新した場合
                                if (escvpVersion != ESCVPnetVersion.NONE)
                                {
                                    GetItemInfo.projectorInfo.ESCVPnetVersion = escvpVersion;
                                }
                            }

                            // 再取得無しでは受信出来なくなった項目が見られるため、全件再取得を行う。
                            GetItemInfo.projectorInfo.IsPJInfoReAcquisition = true;

                            // Only the projector-info table is rewritten. Basic and group/view
                            // rows are left as they are.
                            if (DBMgrRetCode.Success != WriteItemDataMonitorItemProjectorInfoTable(DBMgrMethodParam.MonitorProjectorInfo, iID, GetItemInfo.projectorInfo))
                            {
                                // A failed write is logged, and the loop continues with the
                                // remaining IDs.
                                Tools.DebugLog(BaseTitle, LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_INFO, " - ID[{0}] WriteDBMonitorItem Error.", iID);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception stops the loop. Items written before it keep their updated rows.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, BaseTitle, exc);
            }
        }

        #endregion

        #region SMFアップデータ

        /// <summary>
        /// SMFアップデートの項目データを追加する処理(膨大な処理ではないので、スレッドで処理しない処理にしておく　後ほど、スレッド側に移動を検討する対象)
        /// </summary>
        public Int32 PreWriteDBItemSmfFWInfoItem()
        {
            DBMgrRetCode retValue = DBMgrRetCode.Unknown;
            // Returned as-is, so -1 reports every failure path.
            Int32 RetItemIndex = -1;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.PreWriteDBItemSmfFWInfoItem Start.", "PreWriteDBItemSmfFWInfoItem");
            try
            {
                // If opening fails, the early return still passes through the finally block, so
                // CloseDB is called even though the open did not succeed.
                retValue = OpenDB(true);
                if (retValue != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.PreWriteDBItemSmfFWInfoItem Open Error. [{0}]", retValue), "PreWriteDBItemSmfFWInfoItem");
                    return -1;
                }

                StringBuilder SqlCmd                = new StringBuilder("");
                DBAccessRetCode RetValue            = DBAccessRetCode.Unknown;
                int RetValueInt                     = 0;

                SqlCmd.Clear();
                // Builds one batch of two statements. For example, it produces INSERT INTO
                // "<table>" (<column>) VALUES(-1);SELECT SCOPE_IDENTITY(); where SCOPE_IDENTITY
                // returns the identity value the insert just generated in this scope.
                SqlCmd.AppendFormat("INSERT INTO \"{0}\" ({1}) VALUES({2});{3};",
                                        DBTableItemSmfFWInfo[0],    // Table名
                                        DBTableItemSmfFWInfo[3],    // 通し番号項目名
                                        -1,                         // 設定するデータ
                                        "SELECT SCOPE_IDENTITY()"  // Insertした結果を返す
                                        );
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.PreWriteDBItemSmfFWInfoItem SqlCmd[{0}]", SqlCmd), "PreWriteDBItemSmfFWInfoItem");
                // ExecuteScalar returns the first column of the first row, here the new identity.
                // If the insert produced identity 42, RetValueInt becomes 42 and the method
                // returns 42.
                RetValue = RunSqlCommandExecuteScalar(SqlCmd.ToString(), ref RetValueInt);
                if (RetValue != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.PreWriteDBItemSmfFWInfoItem SqlCmd ret[{0}]", RetValue), "PreWriteDBItemSmfFWInfoItem");
                    // A failed command is reported as -1, which WriteDBItemSmfFWInfoItem refuses
                    // as an index.
                    RetItemIndex = -1;
                }
                else
                {
                    RetItemIndex = RetValueInt;
                }
            }
            catch (Exception e)
            {
                RetItemIndex = -1;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.PreWriteDBItemSmfFWInfoItem", e);
            }
            finally
            {
                // Runs on every path out of the try, including the early return after an open
                // failure.
                DBMgrRetCode retValue2 = CloseDB();
                if (retValue2 != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.PreWriteDBItemSmfFWInfoItem CloseMonitorDB Error. [{0}]", retValue2), "PreWriteDBItemSmfFWInfoItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.PreWriteDBItemSmfFWInfoItem End. ret[{0}]", RetItemIndex), "PreWriteDBItemSmfFWInfoItem");
            return RetItemIndex;
        }

        /// <summary>
        /// SMFアップデートの情報項目に対して書込み(存在するかチェック無しで書込みを行う(項目を更新する必要がある場合STATUS_AUPDATE状態以下にして呼出)
        /// </summary>
        public DBMgrRetCode WriteDBItemSmfFWInfoItem(SMFVersionData ItemSmfFWInfo)
        {
            DBMgrRetCode retValue = DBMgrRetCode.Unknown;
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, "DataBaseMgr.WriteDBItemSmfFWInfoItem Start.", "WriteDBItemSmfFWInfoItem");
            try
            {
                // The null and -1 checks return from inside the try before OpenDB. The finally
                // block therefore calls CloseDB on these paths as well.
                if (ItemSmfFWInfo == null)
                {
                    retValue = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.WriteDBItemSmfFWInfoItem Param Error."), "WriteDBItemSmfFWInfoItem");
                    return retValue;
                }

                // -1 is the failure value of PreWriteDBItemSmfFWInfoItem, so a failed reservation
                // cannot be written.
                if (ItemSmfFWInfo.ItemIndex == -1)
                {
                    retValue = DBMgrRetCode.Fail;
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.WriteDDBItemSmfFWInfoItem UniqueID Error."), "WriteDBItemSmfFWInfoItem");
                    return retValue;
                }

                // On open failure this returns DBOpenError rather than Fail, so callers can tell
                // the two cases apart.
                retValue = OpenDB(true);
                if (retValue != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.WriteDBItemSmfFWInfo Open Error. [{0}]", retValue), "WriteDBItemSmfFWInfoItem");
                    return DBMgrRetCode.DBOpenError;
                }

                StringBuilder SqlCmd                = new StringBuilder("");
                StringBuilder FromTable             = new StringBuilder("");
                StringBuilder SetMerge              = new StringBuilder("");
                StringBuilder OnMerge               = new StringBuilder("");
                StringBuilder WhenMatchedMerge      = new StringBuilder("");
                StringBuilder WhenNotMatchedMerge   = new StringBuilder("");

                /// MergeのFROM用
                FromTable.AppendFormat("{0} AS A", DBTableItemSmfFWInfo[0]);      //fromtable

                /// MERGEのUSING用
                SetMerge.AppendFormat("(SELECT ");
                // The single-row source B carries the item index as a quoted literal under the
                // column name at index 1. That column is the merge key.
                SetMerge.AppendFormat("'{0}' AS {1}, ", ItemSmfFWInfo.ItemIndex, DBTableItemSmfFWInfo[1]);
                // UniqueID is escaped and written as a plain '...' literal. Model and Version use
                // N'...' so they are sent as Unicode literals.
                SetMerge.AppendFormat("'{0}' AS {1}, ", EscapeSqlText(ItemSmfFWInfo.UniqueID), DBTableItemSmfFWInfo[3]);
                SetMerge.AppendFormat("N'{0}' AS {1}, ", EscapeSqlText(ItemSmfFWInfo.Model), DBTableItemSmfFWInfo[5]);
                SetMerge.AppendFormat("N'{0}' AS {1} ", EscapeSqlText(ItemSmfFWInfo.Version), DBTableItemSmfFWInfo[7]);
                SetMerge.AppendFormat(") AS B");
                //using

                /// MERGEのON用
                OnMerge.AppendFormat("(A.{0} = B.{0})", DBTableItemSmfFWInfo[1]);
                //on

                /// MERGEのMATCH用
                WhenMatchedMerge.AppendFormat("UPDATE SET ");
                // On a match, the three value columns are overwritten from B and the key column is
                // left unchanged.
                WhenMatchedMerge.AppendFormat("{0} = B.{0}, ", DBTableItemSmfFWInfo[3]);
                WhenMatchedMerge.AppendFormat("{0} = B.{0}, ", DBTableItemSmfFWInfo[5]);
                WhenMatchedMerge.AppendFormat("{0} = B.{0} ", DBTableItemSmfFWInfo[7]);
                //update

                /// MERGEのNOT MATCH用
                WhenNotMatchedMerge.AppendFormat("INSERT (");
                // The insert branch lists only the three value columns, so the key column of a
                // newly inserted row is not taken from B.
                WhenNotMatchedMerge.AppendFormat("{0},", DBTableItemSmfFWInfo[3]);
                WhenNotMatchedMerge.AppendFormat("{0},", DBTableItemSmfFWInfo[5]);
                WhenNotMatchedMerge.AppendFormat("{0} ", DBTableItemSmfFWInfo[7]);
                WhenNotMatchedMerge.AppendFormat(") ");
                WhenNotMatchedMerge.AppendFormat("VALUES ( ");
                WhenNotMatchedMerge.AppendFormat("B.{0},", DBTableItemSmfFWInfo[3]);
                WhenNotMatchedMerge.AppendFormat("B.{0},", DBTableItemSmfFWInfo[5]);
                WhenNotMatchedMerge.AppendFormat("B.{0} ", DBTableItemSmfFWInfo[7]);
                WhenNotMatchedMerge.AppendFormat(")");
                //insert

                SqlCmd.AppendFormat("MERGE INTO {0} USING {1} ON {2} WHEN MATCHED THEN {3} WHEN NOT MATCHED THEN {4};",
                    FromTable,
                    SetMerge, 
                    OnMerge, 
                    WhenMatchedMerge, 
                    WhenNotMatchedMerge);

                Int32 CorrectionRow = 0;
                DBAccessRetCode RetValue = DBAccessRetCode.Unknown;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr. WriteDBItemSmfFWInfoItem SqlCmd[{0}]", SqlCmd), "WriteDBItemSmfFWInfoItem");
                // Success is judged only by the access return code. The affected-row count written
                // to CorrectionRow does not change the result.
                RetValue = RunSqlCommandNonQuery(SqlCmd.ToString(), ref CorrectionRow);
                if (RetValue != DBAccessRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr. WriteDBItemSmfFWInfoItem SqlCmd ret[{0}]", RetValue), "WriteDBItemSmfFWInfoItem");
                    retValue = DBMgrRetCode.Fail;
                    return retValue;
                }
                    
                retValue = DBMgrRetCode.Success;

            }
            catch (Exception e)
            {
                // An exception yields ExceptionError, which is distinct from the Fail returned for
                // bad input or a failed command.
                retValue = DBMgrRetCode.ExceptionError;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.WriteDBItemSmfFWInfoItem", e);
            }
            finally
            {
                // Closes the connection on every path, including the parameter-error returns that
                // happen before OpenDB.
                DBMgrRetCode retValue2 = CloseDB();
                if (retValue2 != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("DataBaseMgr.WriteDBItemSmfFWInfoItem CloseMonitorDB Error. [{0}]", retValue2), "WriteDBItemSmfFWInfoItem");
                }
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_TRACE, String.Format("DataBaseMgr.WriteDBItemSmfFWInfoItem End. ret[{0}]", retValue), "WriteDBItemSmfFWInfoItem");
            return retValue;
        }

        /// <summary>
        /// SQL文字列リテラルに埋め込む値の単一引用符をエスケープする
        /// </summary>
        /// <param name="value">埋め込む値</param>
        /// <returns>エスケープ済み文字列</returns>
        private static string EscapeSqlText(object value)
        {
            // A null value becomes an empty string, so the SQL literal is '' rather than the text
            // "null".
            string text = (value == null) ? string.Empty : value.ToString();
            // Covers a ToString override that returns null.
            if (text == null)
            {
                return string.Empty;
            }
            // Doubles each single quote so the value cannot end the surrounding literal early. For
            // example, it's becomes it''s.
            return text.Replace("'", "''");
        }

        #endregion
        #endregion
    }
}
