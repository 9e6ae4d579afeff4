using GaldaLix.Common;
using GaldaLix.Model.Data.DataBase;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Data.MonitorVer400;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.ViewModel;
using static GaldaLix.ViewModel.ErrorInfoSourceESCVPnet;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using DataBaseMgrRetCode = GaldaLix.Model.Data.DataBase.AbstractDataBaseAccess.DBMgrRetCode;

namespace GaldaLix.Model.Data
{
    /// <summary>
    /// Methods that touch the database use DataBaseMgr or TemperatureDataBaseMgr, and both stay
    /// null until Initialize creates them. Where such a method has a catch-all block, the resulting
    /// NullReferenceException turns into false, -1 or a log line instead of propagating to the
    /// caller.
    /// </summary>
    class MonitorDataMgr
    {
        /// <summary>
        /// Set in Initialize from Application.Current. BackupDataBase builds its temp folder from
        /// this object's data folder, so a backup needs Initialize to have run first.
        /// </summary>
        private App app;
        /// <summary>
        /// The field has the same name as its type. C# therefore resolves
        /// DataBaseMgr.DBMgrMethodParam below to the nested type and DataBaseMgr.SomeMethod(...) to
        /// this instance. Initialize creates it once, and the null check there keeps it when
        /// Initialize is called again.
        /// </summary>
        private DataBaseMgr DataBaseMgr = null;
        /// <summary>
        /// Separate manager for the temperature history. Initialize sets it up only after
        /// DataBaseMgr succeeds, and it must hold the same identity GUID as the main database.
        /// </summary>
        private TemperatureDataBaseMgr TemperatureDataBaseMgr = null;


        /// <summary>
        /// Return codes of Initialize, ImportV400Data and CheckApplicationPassword. Negative values
        /// report failures; positive values report success or, for 4, that DataBaseMgr.Initialize
        /// answered DBInitializationSuccess. Callers can test the sign before the exact code.
        /// </summary>
        public const int FUNC_NG_DB_UNDEFINED = -999;       // DB アクセス エラー (DB open/read/write 以外に分類されないエラー)
        public const int FUNC_NG_DB_MULTIDB_CHECK = -10;    // DB アクセス エラー (別の管理ツールが起動している)
        public const int FUNC_NG_DB_VERSIONUP = -9;         // DB アクセス エラー (DB のバージョンアップに失敗した)
        public const int FUNC_NG_DB_FILE = -8;              // DB アクセス エラー (DB フォルダ内にファイル以外のものがある)
        public const int FUNC_NG_DB_PASSWORD = -7;          // DB アクセス エラー (DB アカウントのパスワードが取得できない)
        public const int FUNC_NG_DB_FORMAT = -6;            // DB アクセス エラー (DB フォーマットエラー / シリアライズ・デシリアライズ エラー)
        public const int FUNC_NG_DB_OPEN_TIMEOUT = -5;      // DB アクセス エラー (DB が他ユーザーによってロック中のためアクセスできなかった)
        public const int FUNC_NG_DB_PRODUCT = -4;           // DB アクセス エラー (DB と互換性がない)
        public const int FUNC_NG_DB_OPEN = -3;              // DB アクセス エラー (DB open 時にエラーが発生)
        public const int FUNC_NG_DB_INITIALIZATION = -2;    // 初期化エラー
        public const int FUNC_NG = -1;                               // 汎用失敗
        public const int FUNC_OK = 1;                               // 汎用成功
        public const int FUNC_OK_IMPORTLOG_NOTHING_OUTPUT = 2;      // 成功 (インポートログ出力なし)
        public const int FUNC_OK_IMPORTLOG_UNNECESSARY = 3;         // 成功 (インポート不要)
        /// <summary>
        /// Returned by Initialize when DataBaseMgr.Initialize answers DBInitializationSuccess. That
        /// path returns before the GUID check and before the registry is read.
        /// </summary>
        public const int FUNC_DEVELOPMENT_DB_INITIALIZATION = 4;    // DB 初期化

        public EnvironmentInfo EnvironmentInfo = new EnvironmentInfo();
        /// <summary>
        /// Monitored items keyed by UniqueID. Because the dictionary is sorted, iteration runs in
        /// ascending ID order, for example in UnInitialize and when CheckScheduleOverlap collects
        /// every item for Root.
        /// </summary>
        public SortedDictionary<int, ItemInfo> ItemInfos = new SortedDictionary<int, ItemInfo>();
        /// <summary>
        /// Holds the ports read by ReadRegistry. WriteRegistry writes only the TCP port back.
        /// </summary>
        public RegistryInfo RegistryInfo = new RegistryInfo();

        /// <summary>
        /// Schedules keyed by ScheduleInfo.UniqueID. Each key holds one base schedule, and its
        /// ExeptionSchedule list collects the entries with exceptionFlg set that share that ID, as
        /// UpdateCommonScheduleItemList arranges.
        /// </summary>
        private SortedDictionary<uint, ScheduleInfo> _scheduleInfos = new SortedDictionary<uint, ScheduleInfo>();
        public SortedDictionary<uint, ScheduleInfo> ScheduleInfos
        {
            get { return _scheduleInfos; }
            set { _scheduleInfos = value; }
        }
        /// <summary>
        /// Lock object for ScheduleInfos. The delete and overlap methods lock the instance reached
        /// through MonitorEngine.engine.DataMgr, not this, so code elsewhere has to lock that same
        /// object before it enumerates or changes schedules.
        /// </summary>
        public object exclusionControlScheduleInfos = new object();

        /// <summary>
        /// Pairs a NodeItemData with a ScheduleInfo. This class creates the holder but neither
        /// fills nor reads it.
        /// </summary>
        public ScheduleNodeItemData copyItemData = new ScheduleNodeItemData();
        public class ScheduleNodeItemData
        {
            public NodeItemData item;
            public ScheduleInfo Schedule;
        }

        /// <summary>
        /// Result of the overlap checks. SelectDateOverlap means a collision on the date being
        /// examined. OtherDateOverlap means a collision only on some other day of the shared range.
        /// When both are found, CheckScheduleOverlap reports SelectDateOverlap.
        /// </summary>
        public enum OverlapKind
        {
            Nothing = 0,
            SelectDateOverlap = 1,
            OtherDateOverlap = 2,
        }

        /// <summary>
        /// Firmware update schedules keyed by FWUpdateScheduleID, a long. LoadMonitorSettingData
        /// and UpdateFWScheduleItemList fill it, and DeleteFWScheduleItem removes entries under its
        /// lock.
        /// </summary>
        private SortedDictionary<long, FWUpdateScheduleInfo> _fwScheduleInfos = new SortedDictionary<long, FWUpdateScheduleInfo>();
        public SortedDictionary<long, FWUpdateScheduleInfo> FWScheduleInfos
        {
            get { return _fwScheduleInfos; }
            set { _fwScheduleInfos = value; }
        }
        /// <summary>
        /// Lock object for FWScheduleInfos. DeleteFWScheduleItem takes it through
        /// MonitorEngine.engine.DataMgr.
        /// </summary>
        public object exclusionControlFWScheduleInfos = new object();

        public bool DebugLogOutputFlag { get; set; } = false;

        /// <summary>
        /// ユニークIDの取得
        /// </summary>
        /// <returns>取得に成功したら、ユニークID。失敗したら(-1)</returns>
        public int GetMonitorItemUniqueID()
        {
            // PreWriteDBMonitorItem reserves the next item ID in the database and returns -1 on
            // failure. Any other value is passed through unchanged as the ID.
            int id = -1;
            int ret = DataBaseMgr.PreWriteDBMonitorItem();
            if (-1 != ret)
            {   // 成功したら
                id = ret;
            }
            return id;
        }

        /// <summary>
        /// Itemの登録.
        /// </summary>
        /// <param name="basic">登録対象の情報.</param>
        /// <param name="outItemInfo">登録済みのItemInfo.返値.</param>
        /// <returns>登録に成功したかどうか.</returns>
        public bool DatabaseRegistItemInfo(BasicItemInfo basic, out ItemInfo outItemInfo)
        {
            // Only reserves an ID and builds the ItemInfo; the item is neither added to ItemInfos
            // nor written. Callers add it with AddItemInfoDictionary and then call
            // DatabaseWriteItemInfo, which looks the item up in ItemInfos and returns false if the
            // add was skipped. ImportV400Data instead collects these items in a local dictionary
            // and writes them with RegistImport.
            int uniqueID = GetMonitorItemUniqueID();
            if (uniqueID == -1)
            {
                outItemInfo = null;
                return false;
            }

            outItemInfo = new ItemInfo(basic);
            outItemInfo.UniqueID = uniqueID;    // 成功したら、ユニークIDを割り振る

            return true;
        }

        /// <summary>
        /// ItemInfo情報の削除.
        /// </summary>
        /// <param name="uniqueID">対象のID</param>
        public void DatabaseRemoveItemInfo(int uniqueID)
        {
            try
            {
                // Removal needs only the ID, so a bare ItemInfo carrying just UniqueID is passed
                // with ItemRemove. This method changes only the database; the in-memory entry is
                // dropped separately with RemoveItemInfoDictionary.
                ItemInfo item = new ItemInfo();
                item.UniqueID = uniqueID;
                // モニタアイテム情報を削除
                this.DataBaseMgr.SetDBMonitorItem(DataBaseMgr.DBMgrMethodParam.ItemRemove, item/*in*/);
                // FW情報を削除
                this.DataBaseMgr.DeleteDBItemFWInfoItem(uniqueID);
                // Both firmware tables, regular and SMF, are cleared for the item. An exception
                // stops the remaining calls and is swallowed, and the method has no return value
                // to report it.
                this.DataBaseMgr.DeleteDBItemSmfFWInfoItem(uniqueID);
            }
            catch
            {
                // Nop.
            }
        }

        // データベースに情報を保存する
        public bool DatabaseWriteItemInfo(int uniqueID)
        {
            // Persists an item that is already in ItemInfos: first the item row, then both
            // firmware tables are rebuilt from projectorInfo.Versions and SmfVersions. It returns
            // false only when the item is missing or the item row write fails. A firmware row
            // whose index reservation returns -1 is skipped, and the method still returns true.
            ItemInfo itemInfo = null;
            bool result = false;

            // モニタアイテム情報の取得
            if (!GetItemInfoDictionary(uniqueID, ref itemInfo))
            {
                return result;
            }

            DataBaseMgrRetCode retInfo = DataBaseMgr.SetDBMonitorItem(DataBaseMgr.DBMgrMethodParam.ItemAddEdit, itemInfo/*in*/);
            if (DataBaseMgrRetCode.Success != retInfo)
            {
                return result;
            }

            // 先にFW情報を全てクリアする
            //   ※Sourceチェックなど、アイテム削除する機能がない
            DataBaseMgr.DeleteDBItemFWInfoItem(uniqueID);

            // FW情報更新
            foreach (PJVersionData ver in itemInfo.projectorInfo.Versions)
            {
                // Each firmware row gets a fresh index from PreWriteDBItemFWInfoItem and is tied
                // to its item through UniqueID. Both values are stored into the version objects
                // held by the ItemInfo itself, so the in-memory item reflects what was written.
                int ret = DataBaseMgr.PreWriteDBItemFWInfoItem();
                if (-1 != ret)
                {
                    ver.ItemIndex = ret;
                    ver.UniqueID = itemInfo.UniqueID;   // 親アイテムのユニークIDを書込む

                    DataBaseMgr.WriteDBItemFWInfoItem(ver/*in*/);
                }
            }

            // 先にFW情報を全てクリアする
            //   ※Sourceチェックなど、アイテム削除する機能がない
            DataBaseMgr.DeleteDBItemSmfFWInfoItem(uniqueID);

            // FW情報更新
            foreach (SMFVersionData smfVer in itemInfo.projectorInfo.SmfVersions)
            {
                // Same pattern for the SMF versions, which have their own index sequence and their
                // own table.
                int ret = DataBaseMgr.PreWriteDBItemSmfFWInfoItem();
                if (-1 != ret)
                {
                    smfVer.ItemIndex = ret;
                    smfVer.UniqueID = itemInfo.UniqueID;   // 親アイテムのユニークIDを書込む

                    DataBaseMgr.WriteDBItemSmfFWInfoItem(smfVer/*in*/);
                }
            }

            return true;
        }

        // データベースにItemInfo情報のグループ表示位置情報を保存する.
        public bool DatabaseWriteItemInfoGroupViewInfo()
        {
            // Writes only the group view part (MonitorGroupViewInfo) of each item in ItemInfos. A
            // failed item is logged with its key and the loop goes on, so the method returns true
            // whenever it finishes.
            DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Fail;
            ItemInfo item = null;

            foreach (var pair in ItemInfos)
            {
                item = pair.Value;
                // モニタアイテムの情報を上書きする
                retInfo = DataBaseMgr.SetDBMonitorItem(DataBaseMgr.DBMgrMethodParam.MonitorGroupViewInfo, item/*in*/);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr DatabaseWriteItemInfoGroupViewPosition SetDBMonitorItem Error. ID[{0}][{1}]",
                            pair.Key, retInfo), new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }

            return true;
        }

        /// <summary>
        /// ItemInfoの登録
        /// </summary>
        /// <param name="item">登録するGaldaLix.Model.Data.info.ItemInfo</param>
        /// ※この処理は、ID取得に成功している前提です
        public void AddItemInfoDictionary(ItemInfo item)
        {
            // SortedDictionary.Add throws ArgumentException when the ID is already present, so an
            // ID cannot be registered twice. The ID must come from DatabaseRegistItemInfo or from
            // the database.
            ItemInfos.Add(item.UniqueID, item);
        }

        /// <summary>
        /// ItemInfoの削除
        /// </summary>
        /// <param name="uniqueID">対象のID</param>
        /// <returns></returns>
        public bool RemoveItemInfoDictionary(int uniqueID)
        {
            // Returns true whether or not the ID was present.
            if (ItemInfos.ContainsKey(uniqueID))
            {
                ItemInfos.Remove(uniqueID);
            }
            return true;
        }

        /// <summary>
        /// ItemInfoの取得
        /// </summary>
        /// <param name="uniqueID">対象のID</param>
        /// <param name="itemInfo">対象のItemInfo(返値)</param>
        /// <returns></returns>
        public bool GetItemInfoDictionary(int uniqueID, ref ItemInfo itemInfo)
        {
            // When the ID is absent, itemInfo keeps whatever the caller passed in and false is
            // returned.
            if (ItemInfos.ContainsKey(uniqueID))
            {
                itemInfo = ItemInfos[uniqueID];
                return true;
            }
            return false;
        }

        /// <summary>
        /// プロジェクタかどうか
        /// </summary>
        /// <param name="uniqueID">対象のID</param>
        /// <returns></returns>
        public bool IsProjector(int uniqueID)
        {
            // False both for unknown IDs and for items whose GetItemKind is not Projector.
            return (ItemInfos.ContainsKey(uniqueID) && MonitorItemKind.Projector == ItemInfos[uniqueID].GetItemKind());
        }

        /// <summary>
        /// 起動時初期化処理
        /// </summary>
        public void LoadMonitorSettingData()
        {
            // Startup load, in this order: optional debug writes, default environment settings,
            // optimization of both databases, opening the main database for writing, reading the
            // environment settings, then rebuilding ItemInfos, ScheduleInfos and FWScheduleInfos
            // from their tables. An exception stops the remaining steps and is logged in detail,
            // and the finally block always attempts CloseDB. The dictionaries have to be empty
            // beforehand, since ItemInfos.Add throws on an ID that is already loaded and that
            // would abort the rest of the load.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                string.Format("DataBaseMgr LoadMonitorSettingData Start."), new System.Diagnostics.StackFrame().GetMethod().Name);

            try
            {
                #region debug test data

                // string.Compare returns 0 only for the exact value true. A missing key gives
                // null, which compares unequal, so these debug writes stay off unless configured.
                // When enabled, they log sample entries under the ID 999999.
                if (string.Compare(ConfigurationManager.AppSettings["Debug.DB.ErrorLog.TestData.Write.Enabled"], "true") == 0)
                {
                    int testUniqueId = 999999;
                    List<StatusAbnormal> stateAbnormalList = new List<StatusAbnormal>();
                    stateAbnormalList.Add(StatusAbnormal.LAMP_TURNON);
                    stateAbnormalList.Add(StatusAbnormal.LAMP_CUT);
                    List<StatusWarning> stateWarningList = new List<StatusWarning>();
                    stateWarningList.Add(StatusWarning.HIGHTEMP);
                    stateWarningList.Add(StatusWarning.CINEMAFILTER);
                    List<StatusNotify> stateNotifyList = new List<StatusNotify>();
                    stateNotifyList.Add(StatusNotify.CONSTANT_BRIGHTNESS_REMAINS);
                    SetProjectorErrorLog(testUniqueId, stateAbnormalList, stateWarningList, stateNotifyList, false);
                }

                if (string.Compare(ConfigurationManager.AppSettings["Debug.DB.UsageLog.TestData.Write.Enabled"], "true") == 0)
                {
                    int testUniqueId = 999999;
                    int testHour = 123;
                    SetTurnOnLightHour(testUniqueId, testHour);
                }

                #endregion

                // Defaults are loaded before the database read, so EnvironmentInfo holds defaults
                // even when the debug switch below ends the load or the read fails.
                EnvironmentInfo.LoadDefaultSetting();      // 初期化値をロード

                // With this debug switch set, the method returns here without reading any table.
                // The finally block still runs.
                if (string.Compare(ConfigurationManager.AppSettings["Debug.DBReadDataInvalidity.Enabled"], "true") == 0)
                {
                    return;
                }

                // DB 最適化
                if (DataBaseMgr.OptimizationDB() != DataBaseMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr.InitialReading OptimizationDB Error"), new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // The temperature database is optimized with the list of item IDs currently in the
                // main database. That list is read before the main database is opened for writing.
                List<int> asIndex = new List<int>();
                DataBaseMgr.GetDBMonitorItemIDs(asIndex);
                if (TemperatureDataBaseMgr.OptimizationDB(asIndex) != DataBaseMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR,
                       string.Format("TemperatureDataBaseMgr.InitialReading OptimizationDB Error"), new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // DB書込みオープン
                if (DataBaseMgr.OpenDB(true) != DataBaseMgrRetCode.Success)
                {
                    // A failed open is only logged. The reads below still run, and CloseDB is
                    // still called in finally.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                       "MonitorDataMgr.LoadMonitorSettingData OpenMonitorDB Error.",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // 環境設定情報を取得する
                DataBaseMgrRetCode retInfo = DataBaseMgr.ReadDBEnvironmentInfo(EnvironmentInfo);
                // 読込可能テーブルがなかった場合は全レコードが対象のため、「ダメだった時」で判定する
                if (retInfo == DataBaseMgrRetCode.ReadEnvInfoInsufficient &&
                    DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.AllEnvInfo, EnvironmentInfo, true) != DataBaseMgrRetCode.Success)
                {
                    // Reached only when the read reported ReadEnvInfoInsufficient and the
                    // following full rewrite of EnvironmentInfo with AllEnvInfo also failed. Other
                    // read results neither rewrite nor log anything here.
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("DataBaseMgr LoadMonitorSettingData WriteDBEnvironmentInfo Error."),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                }
                // Booting startup file exists?
                EnvironmentInfo.BasicInfo.OsStartApplicationAutomaticStart = EnvironmentInfo.IsExistStartupFile();

                // Items are rebuilt from the ID list. An item whose main row fails to read is
                // skipped together with its slot and firmware rows. For each item that loads, the
                // slot source IDs and both firmware lists are filled through ref into its
                // projectorInfo before it enters ItemInfos.
                List<int> itemIndexs = new List<int>();
                if (DataBaseMgr.GetDBMonitorItemIDs(itemIndexs) != -1)
                {
                    foreach (int itemIndex in itemIndexs)
                    {
                        ItemInfo item = new ItemInfo();
                        if (DataBaseMgr.ReadDBMonitorItem(itemIndex, item) == DataBaseMgrRetCode.Success)
                        {
                            // PJスロットにおけるソースID取得
                            DataBaseMgr.ReadDBSourceSlotItems(itemIndex, ref item.projectorInfo.SlotSourceIDs);
                            // PJのFW情報を取得
                            DataBaseMgr.ReadDBItemFWInfoItems(itemIndex, ref item.projectorInfo.Versions);
                            DataBaseMgr.ReadDBItemSmfFWInfoItems(itemIndex, ref item.projectorInfo.SmfVersions);
                            ItemInfos.Add(itemIndex, item);
                        }
                    }
                }

                // スケジュール情報を取得
                List<int> scheduleItemIndexs = new List<int>();
                // Schedule rows go through UpdateScheduleItemList without dBRegister, so nothing
                // is written back while loading. Rows that share a UniqueID merge into one base
                // entry with exceptions attached, as UpdateCommonScheduleItemList describes.
                if (DataBaseMgr.GetDBScheduleItemIndexs(scheduleItemIndexs) != -1)
                {
                    foreach (int itemIndex in scheduleItemIndexs)
                    {
                        ScheduleInfo scheduleInfo = new ScheduleInfo();
                        if (DataBaseMgr.ReadDBScheduleItem(itemIndex, scheduleInfo) == DataBaseMgrRetCode.Success)
                        {
                            // スケジュール情報のリストにスケジュール情報を登録
                            if (!UpdateScheduleItemList(scheduleInfo))
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                                   string.Format("DataBaseMgr LoadMonitorSettingData UpdateScheduleItem Error. [{0}]", scheduleInfo.UniqueID),
                                   new System.Diagnostics.StackFrame().GetMethod().Name);
                            }
                        }
                    }
                }

                // FWスケジュール情報を取得
                List<long> fwScheduleItemIndexs = new List<long>();
                // Firmware update schedules load the same way into FWScheduleInfos, keyed by
                // FWUpdateScheduleID. A row that fails to read is skipped, and a failed
                // registration is only traced.
                if (DataBaseMgr.GetDBFWScheduleItemIndexs(fwScheduleItemIndexs) != -1)
                {
                    foreach (long itemIndex in fwScheduleItemIndexs)
                    {
                        FWUpdateScheduleInfo fwScheduleInfo = new FWUpdateScheduleInfo();
                        if (DataBaseMgr.ReadDBFWScheduleItem(itemIndex, fwScheduleInfo) == DataBaseMgrRetCode.Success)
                        {
                            // FWスケジュール情報のリストにFWスケジュール情報を登録
                            if (!UpdateFWScheduleItemList(fwScheduleInfo))
                            {
                                Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                                   string.Format($"DataBaseMgr LoadMonitorSettingData can not find item. [{fwScheduleInfo.UniqueID}]"),
                                   new System.Diagnostics.StackFrame().GetMethod().Name);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {   /* -- catch文 -- */
                // Nothing is rethrown, so the caller cannot tell a partial load from a full one.
                // Items loaded before the exception stay in ItemInfos.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "----- MonitorDataMgr.LoadMonitorSettingData Exception -----",
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception", new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("ToString = {0}", ex.ToString()),
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Message = {0}", ex.Message),
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Source = {0}", ex.Source),
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("GetType = {0}", ex.GetType()),
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("TargetSite = {0}", ex.TargetSite),
                    new System.Diagnostics.StackFrame().GetMethod().Name);
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "---------------------------------------", new System.Diagnostics.StackFrame().GetMethod().Name);
            }   /* -- catch文 -- */
            finally
            {   /* -- finally文 -- */
                // Runs on every way out of the try, including the debug early return.
                if (DataBaseMgr.CloseDB() != DataBaseMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                       "MonitorDataMgr.LoadMonitorSettingData CloseMonitorDB Error.",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                }


            }   /* -- finally文 -- */
        }

        public void WriteDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam methodParam)
        {
            // Writes the part of EnvironmentInfo selected by methodParam. The manager's return
            // code is discarded.
            DataBaseMgr.SetDBEnvironmentInfo(methodParam, EnvironmentInfo);
        }

        /// <summary>
        /// レジストリ情報の読込み
        /// </summary>
        public void ReadRegistry()
        {
            // Each of the three ports is read from the MonitorMBKey values, and the number given
            // as the third argument is the fallback.
            RegistryMgr registryMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
            this.RegistryInfo.MBInfo.m_nEasyConnectUDPPort = registryMgr.GetIntValue(RegistryMgr.MonitorMBKey,
                 RegistryMgr.MB_REG_VALUE_COMM_EUDPPORT, (int)5116);
            this.RegistryInfo.MBInfo.m_nEasyConnectTCPPort = registryMgr.GetIntValue(RegistryMgr.MonitorMBKey,
                 RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT, (int)56181);
            this.RegistryInfo.MBInfo.m_nPictureControlPort = registryMgr.GetIntValue(RegistryMgr.MonitorMBKey,
                 RegistryMgr.MB_REG_VALUE_COMM_PPORT, (int)3621);
        }
        public void WriteRegistry()
        {
            RegistryMgr registryMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
            // Only the TCP port goes back to the registry. The UDP and picture-control ports are
            // read in ReadRegistry but are not written by this method.
            registryMgr.SetIntValue(RegistryMgr.MonitorMBKey, RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT, this.RegistryInfo.MBInfo.m_nEasyConnectTCPPort);
        }
        /// <summary>
        /// DataBaseMgrの初期化と、ディレクトリ/アイテム情報取得
        /// </summary>
        /// <returns></returns>
        public int Initialize()
        {
            // Setup sequence: create both managers once, initialize the main database and then the
            // temperature database, map a failure code to a FUNC_ value, check and rotate the
            // shared identity GUID, and finally read the registry ports. Any exception returns
            // FUNC_NG.
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Fail;

                // Application.Current is cast to App. The data folder used by both managers, and
                // later by BackupDataBase, comes from it.
                app = (App)Application.Current;
                if (null == app)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr Initialize Error. [app null]"),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return (FUNC_NG);
                }

                String targetPath = app.Monitor5AppDataFolder;

                //DataBase Manager Start
                if (null == DataBaseMgr)
                {
                    // The null checks keep existing managers when Initialize runs again. Both
                    // managers are built with the same data folder path.
                    DataBaseMgr = new DataBaseMgr(targetPath);
                }
                //Temperature DataBaseManager Start
                if (null == TemperatureDataBaseMgr)
                {
                    TemperatureDataBaseMgr = new TemperatureDataBaseMgr(targetPath);
                }

                // DB初期化とオープン確認
                retInfo = DataBaseMgr.Initialize(EnvironmentInfo);
                if (DataBaseMgrRetCode.Success == retInfo)
                {
                    // TemperatureDataBaseMgr.Initialize runs only after the main database
                    // succeeded, so retInfo below holds the code of whichever step failed first.
                    retInfo = TemperatureDataBaseMgr.Initialize();
                }

                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("DataBaseMgr Initialize Error. DataBaseMgr.Initialize[{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);

                    // Maps manager codes onto this class's codes. For example, DBOpenError becomes
                    // FUNC_NG_DB_OPEN_TIMEOUT (-5) and DBVersionError becomes FUNC_NG_DB_PRODUCT
                    // (-4). Fail, ExceptionError and DBInitialReadError all become
                    // FUNC_NG_DB_INITIALIZATION (-2), and any code not listed becomes
                    // FUNC_NG_DB_UNDEFINED (-999).
                    switch (retInfo)
                    {
                        case DataBaseMgrRetCode.DBOpenError:
                            return FUNC_NG_DB_OPEN_TIMEOUT;

                        case DataBaseMgrRetCode.InitializationError:
                            return FUNC_NG_DB_FORMAT;

                        case DataBaseMgrRetCode.DBVersionError:
                            return FUNC_NG_DB_PRODUCT;

                        case DataBaseMgrRetCode.DBVersionUpError:
                            return FUNC_NG_DB_VERSIONUP;

                        case DataBaseMgrRetCode.DBInitializationSuccess:
                            return FUNC_DEVELOPMENT_DB_INITIALIZATION;

                        case DataBaseMgrRetCode.NotExistFile:
                            return FUNC_NG_DB_FILE;

                        case DataBaseMgrRetCode.Fail:
                        case DataBaseMgrRetCode.ExceptionError:
                        case DataBaseMgrRetCode.DBInitialReadError:
                            return FUNC_NG_DB_INITIALIZATION;

                        default:
                            return FUNC_NG_DB_UNDEFINED;
                    }
                }

                // GUIDのチェック
                String streamingGuid = "";
                String temperatureGuid = "";
                // Both databases must hold the same identity GUID. Failing to read either one, or
                // finding different values, is reported as FUNC_NG_DB_MULTIDB_CHECK before
                // anything is changed.
                if (!DataBaseMgr.GetDBIdentityGUID(out streamingGuid)
                    || !TemperatureDataBaseMgr.GetDBIdentityGUID(out temperatureGuid))
                {
                    return FUNC_NG_DB_MULTIDB_CHECK;
                }

                if (!streamingGuid.Equals(temperatureGuid))
                {
                    return FUNC_NG_DB_MULTIDB_CHECK;
                }

                // GUIDの更新
                String util = Guid.NewGuid().ToString("B");
                // A new braced GUID string is written to both databases on each start. If the main
                // write succeeds but the temperature write fails, the main database is set back to
                // the old GUID so the pair still matches on the next start. If the main write
                // fails, the temperature write is not attempted.
                if (DataBaseMgr.SetDBIdentityGUID(util) == DataBaseMgrRetCode.Success
                    && TemperatureDataBaseMgr.SetDBIdentityGUID(util) != DataBaseMgrRetCode.Success)
                {
                    DataBaseMgr.SetDBIdentityGUID(streamingGuid);
                }

                // Regedit Read
                ReadRegistry();
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr Initialize ", ex/*in*/);
                return (FUNC_NG);
            }

            return FUNC_OK;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void UnInitialize()
        {
            try
            {
                // Shutdown order: every item in ItemInfos is written with AllMonitorInfo, then the
                // main database is shut down with EnvironmentInfo, then the temperature database,
                // then the registry port. Write failures are logged and the sequence continues,
                // but an exception skips all later steps.
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                ItemInfo item = null;
                foreach (var Item in ItemInfos)
                {
                    item = Item.Value;

                    // ファイルにアイテム情報を書き込む
                    retInfo = DataBaseMgr.SetDBMonitorItem(DataBaseMgr.DBMgrMethodParam.AllMonitorInfo, item/*in*/);
                    if (DataBaseMgrRetCode.Success != retInfo)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("MonitorDataMgr UnInitialize SetDBMonitorItem Error. ID[{0}][{1}]",
                                Item.Key, retInfo), new System.Diagnostics.StackFrame().GetMethod().Name);
                    }
                }

                // DBClose処理
                retInfo = DataBaseMgr.UnInitialize(EnvironmentInfo);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("MonitorDataMgr UnInitialize Error. [{0}]", retInfo),
                                   new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // DBClose処理
                DataBaseMgrRetCode retInfo2 = TemperatureDataBaseMgr.UnInitialize();
                if (DataBaseMgrRetCode.Success != retInfo2)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                   string.Format("MonitorDataMgr UnInitialize Error. [{0}]", retInfo2),
                                   new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // Regedit Write
                WriteRegistry();
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr UnInitialize ", ex);
            }
        }

        /// <summary>
        /// MonitorV400からのデータインポート済み確認
        /// </summary>
        /// <returns></returns>
        public bool GetMonitorV400ImportedFlag()
        {
            // Reads the in-memory EnvironmentInfo, which LoadMonitorSettingData fills from the
            // database.
            return EnvironmentInfo.BasicInfo.MonitorV4ImportedFlg;
        }

        /// <summary>
        /// MonitorV400からのデータインポート済みフラグのセット
        /// </summary>
        public void SetMonitorV400ImportedFlag()
        {
            // The flag is set in memory first and then persisted through DataBaseMgr.
            // ImportV400Data calls this in its finally block.
            EnvironmentInfo.BasicInfo.MonitorV4ImportedFlg = true;
            DataBaseMgr.SetMonitorV400ImportedFlag(EnvironmentInfo);
        }

        /// <summary>
        /// MonitorV400からのデータインポート
        /// </summary>
        /// <param name="log">ログ文字列</param>
        /// <returns></returns>
        /// <memo>ここではファイルを読み込んで格納するのみする。読み込んだデータの有効性チェックはしない。</memo>
        public int ImportV400Data(ref StringBuilder log)
        {
            // Reads data of the earlier version through Monitor400ReadData and converts it in this
            // order: environment settings and application password, groups, projectors, parent
            // links, writing of items, then schedules. An item that fails a check is logged into
            // log and skipped, and the import goes on. Whatever the outcome, the finally block
            // marks the import done and closes the database.
            int ret = FUNC_OK;
            try
            {
                Monitor400ReadData monitor400ReadData = new Monitor400ReadData();

                // V400のデータフォルダパスを取得
                string v400DataFolder = monitor400ReadData.GetV400SettingFileFolderPath();
                // A null folder means no earlier data was found. This returns
                // FUNC_OK_IMPORTLOG_UNNECESSARY, and the finally block still sets the imported
                // flag.
                if (v400DataFolder == null)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_INFO,
                       "Oldversion Application isn't installed;",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                    return (FUNC_OK_IMPORTLOG_UNNECESSARY);
                }

                // データ読み込み
                int result = monitor400ReadData.ImportData(v400DataFolder);
                // ImportData results 0, 1002 and 2002 end the import with FUNC_NG. Result 1
                // continues, and any other value ends it as FUNC_OK_IMPORTLOG_UNNECESSARY. The
                // finally block runs in every case.
                switch (result)
                {
                    case 0:
                    case 1002:
                    case 2002:
                        ret = FUNC_NG;
                        return ret;

                    default:
                        break;
                }

                if (result != 1)
                {
                    ret = FUNC_OK_IMPORTLOG_UNNECESSARY;
                    return ret;
                }

                // DB書込みオープン
                if (DataBaseMgr.OpenDB(true) != DataBaseMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                       "MonitorDataMgr.ImportV400Data OpenMonitorDB Error.",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                }

                // データ書き込み
                SortedDictionary<int, ItemInfo> importItemInfo = new SortedDictionary<int, ItemInfo>();
                // Imported items and schedules collect in local dictionaries, not in ItemInfos and
                // ScheduleInfos, so the running model is unchanged. The converted data is only
                // written to the database.
                SortedDictionary<uint, ScheduleInfo> importScheduleInfo = new SortedDictionary<uint, ScheduleInfo>();
                EnvironmentInfo importEnvironmentInfo = new EnvironmentInfo();
                if (importItemInfo == null || importScheduleInfo == null)
                {
                    return FUNC_NG;
                }

                // 環境設定書き込み
                if (monitor400ReadData.UpdateEnvDataV410toV500(monitor400ReadData.DatFileDataMgr.m_sEnvDataV410/*in*/, ref importEnvironmentInfo))
                {
                    // Each imported mail setting gets a freshly reserved account ID. If the
                    // reservation returns -1, the setting keeps the ID it came with.
                    foreach (MailNotificationSetting item in importEnvironmentInfo.MailNotificationSettings)
                    {
                        int accountID = GetMailNotificationAccountID();
                        if (-1 != accountID)
                        {   // 成功したら
                            item.MailAccountID = accountID;
                        }
                    }

                    // The converted environment settings replace the stored ones. A failed
                    // database write is only logged, but a failed password write to the registry
                    // ends the import with FUNC_NG. Both steps are skipped when the environment
                    // conversion returns false.
                    if (this.DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.AllEnvInfo, importEnvironmentInfo/*in*/, true) != DataBaseMgrRetCode.Success)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                           "MonitorDataMgr.ImportV400Data DataBaseMgr.SetDBEnvironmentInfo Error.",
                           new System.Diagnostics.StackFrame().GetMethod().Name);
                    }
                    if (!SetRegKeyAppPassword(importEnvironmentInfo.BasicInfo.ApplicationPassword))
                    {
                        return FUNC_NG;
                    }
                }

                // グループ書き込み
                foreach (GroupItemInfoV410 groupInfoV400 in monitor400ReadData.DatFileDataMgr.m_sGrpDataV410)
                {
                    // Group import runs the name checks first, then ID reservation, then
                    // conversion; a group that fails any step is logged and skipped. Each accepted
                    // group records its old-to-new ID pair in UniqueIDDictionary, which the parent
                    // conversion below relies on.
                    BasicItemInfoV400 basicInfoV400 = groupInfoV400.basicInfo;

                    // スペース、スペース2個以上、空行は、正常データとして扱わないため、ImportV400ItemName01に当て込む。
                    string tmpItemName01 = Monitor400ReadData.ConvertChartoString(basicInfoV400.GetDisplayName());
                    // Matches names that begin with one or more whitespace characters. Such names
                    // are rejected.
                    string pattern1 = "^[\\s\\t]+";
                    if (Regex.IsMatch(tmpItemName01, pattern1))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(groupInfoV400, ref log/*io*/);
                        continue;
                    }

                    // データ名がインポート対象外の文字列かどうかのチェック
                    string pattern2 = "[\\\\/:*?\\u0022<>|]";
                    if (Regex.IsMatch(tmpItemName01, pattern2))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(groupInfoV400, ref log/*io*/);
                        continue;
                    }

                    // Groups have no description, so kind 0 and an empty second name are passed.
                    int tmpItemKind = 0;
                    string tmpItemName02 = string.Empty;
                    BasicItemInfo basicInfo = new BasicItemInfo(MonitorItemKind.Group, tmpItemName01, tmpItemKind, tmpItemName02);
                    ItemInfo item = null;
                    // The reserved ID is used up here even if the conversion below fails and the
                    // group is skipped.
                    if (!DatabaseRegistItemInfo(basicInfo, out item))
                    {
                        ImportLogMgr.MakeDBRegisterErrorImportLog(groupInfoV400, ref log/*io*/);
                        continue;
                    }

                    if (!monitor400ReadData.UpdateGrpDataV410toV500(groupInfoV400/*in*/, ref item))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(groupInfoV400, ref log/*io*/);
                        continue;
                    }
                    monitor400ReadData.UniqueIDDictionary.Add(basicInfoV400.id, item.UniqueID);
                    importItemInfo.Add(item.UniqueID, item);
                }

                // プロジェクタ書き込み
                foreach (ProjectorItemInfoV410 prjInfoV400 in monitor400ReadData.DatFileDataMgr.m_sPrjDataV410)
                {
                    // スペース、スペース2個以上、空行は、正常データとして扱わないため、ImportV400ItemName01に当て込む。
                    string tmpItemName01 = Monitor400ReadData.ConvertChartoString(prjInfoV400.basicInfo.GetDisplayName());
                    // Projectors pass the same two name checks as groups, plus the
                    // forbidden-character check on the description from GetDescription.
                    string pattern0 = "^[\\s\\t]+";
                    if (Regex.IsMatch(tmpItemName01, pattern0))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(prjInfoV400, ref log/*io*/);
                        continue;
                    }

                    string pattern1 = "[\\\\/:*?\\u0022<>|]";
                    if (Regex.IsMatch(tmpItemName01, pattern1))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(prjInfoV400, ref log/*io*/);
                        continue;
                    }

                    int tmpItemKind = 0;
                    string tmpItemName02 = Monitor400ReadData.ConvertChartoString(prjInfoV400.GetDescription());
                    string pattern2 = "[\\\\/:*?\\u0022<>|]";
                    if (Regex.IsMatch(tmpItemName02, pattern2))
                    {
                        ImportLogMgr.MakeInternalErrorImportLog(prjInfoV400, ref log/*io*/);
                        continue;
                    }

                    // チェック！
                    if (HttpFWUpdateClient.IsFWUpdateProjectorStatusDownloadMode(prjInfoV400.projectorAddInfoV400.projectorIMType))
                    {
                        // A projector found in firmware download mode only gets a status entry in
                        // the log. Unlike the other checks there is no continue here, so the
                        // projector is still imported.
                        ImportLogMgr.MakeStatusErrorImportLog(prjInfoV400, ref log);
                    }

                    BasicItemInfo basicInfo = new BasicItemInfo(MonitorItemKind.Projector, tmpItemName01, tmpItemKind, tmpItemName02);
                    ItemInfo item = null;
                    if (!DatabaseRegistItemInfo(basicInfo, out item))
                    {
                        ImportLogMgr.MakeDBRegisterErrorImportLog(prjInfoV400, ref log/*io*/);
                        continue;
                    }

                    // When conversion fails, the projector is skipped. The internal error entry is
                    // written only when convAdaptorFlag is not 1, and UpdatePrjDataV410toV500 also
                    // receives log by ref.
                    if (!monitor400ReadData.UpdatePrjDataV410toV500(prjInfoV400/*in*/, ref item, ref log/*io*/))
                    {
                        if (prjInfoV400.projectorAddInfoV400.convAdaptorFlag != 1)
                        {
                            ImportLogMgr.MakeInternalErrorImportLog(prjInfoV400, ref log/*io*/);
                        }
                        continue;
                    }
                    // Duplicate check for unicast or unset (0) registration. A projector is
                    // skipped when an item imported earlier in this run, with unicast or unset
                    // registration, has an equal IpAddress. ItemInfos is not consulted. For
                    // example, of two old projectors with the same address, both unicast, the
                    // first is kept and the second is logged and skipped.
                    List<ItemInfo> storedItemInfos = new List<ItemInfo>(importItemInfo.Values);
                    if (item.projectorInfo.RegMethod == PjRegMethod.Unicast ||
                       (int)item.projectorInfo.RegMethod == 0)
                    {
                        bool isDup = false;
                        foreach (ItemInfo item2 in storedItemInfos)
                        {
                            if (item.projectorInfo.IpAddress == item2.projectorInfo.IpAddress)
                            {
                                if (item2.projectorInfo.RegMethod == PjRegMethod.Unicast ||
                                    (int)item2.projectorInfo.RegMethod == 0)
                                {
                                    isDup = true;
                                    break;
                                }
                            }
                        }
                        if (isDup)
                        {
                            ImportLogMgr.MakeInternalErrorImportLog(prjInfoV400, ref log);
                            continue;
                        }
                    }

                    monitor400ReadData.UniqueIDDictionary.Add(prjInfoV400.basicInfo.id, item.UniqueID);
                    importItemInfo.Add(item.UniqueID, item);
                }

                // ParentIDのコンバート (MonitorV400（プロジェクタ・グループ） -> MonitorV500)
                foreach (Int32 v400ID in new List<Int32>(monitor400ReadData.UniqueIDDictionary.Keys))
                {
                    // Keys are copied into a list before the loop. An item's old parent ID is
                    // converted with ConvertOldUniqueIDtoNewUniqueID when that parent was
                    // imported; otherwise the item becomes top level with -1. For example, if old
                    // group 5 maps to 12 and old projector 9 to 13, item 13 gets ParentUniqueID
                    // 12; had group 5 been skipped, 13 would get -1.
                    int v400ParentID = monitor400ReadData.GetParentUniqueID(v400ID);
                    int parentID = -1;
                    if (monitor400ReadData.UniqueIDDictionary.ContainsKey(v400ParentID))
                    {
                        parentID = monitor400ReadData.ConvertOldUniqueIDtoNewUniqueID(v400ParentID);
                    }
                    int itemId = monitor400ReadData.ConvertOldUniqueIDtoNewUniqueID(v400ID);
                    importItemInfo[itemId].basicInfo.ParentUniqueID = parentID;
                }

                // プロジェクタ及びグループ情報の書き込み
                foreach (var item in importItemInfo)
                {
                    // Items are written with RegistImport in ascending new-ID order. A failed item
                    // is logged and the loop moves on, so its children still carry its ID as
                    // ParentUniqueID.
                    ItemInfo convItemInfo = item.Value;

                    if (this.DataBaseMgr.SetDBMonitorItem(DataBaseMgr.DBMgrMethodParam.RegistImport, convItemInfo/*in*/, true) != DataBaseMgrRetCode.Success)
                    {
                        ImportLogMgr.MakeDBRegisterErrorImportLog(convItemInfo, ref log/*io*/);
                        continue;
                    }
                }


                // Old schedules that share a ScheduleID receive one new ID through IDconvertDic.
                // After the first base entry, the later ones merge into it in
                // UpdateCommonScheduleItemList, as exceptions when their exceptionFlg is set. A
                // null from UpdateInitScheduleInfoV410toV500 skips the entry without a log line
                // here.
                int scheduleIP = -1;
                Dictionary<uint, int> IDconvertDic = new Dictionary<uint, int>();
                // スケジュール情報の書き込み
                foreach (ScheduleInfoV410 scheduleInfoV400 in monitor400ReadData.ScheduleDataMgr.m_cSheduleInfosV4)
                {
                    ScheduleInfo updateScheduleInfo = new ScheduleInfo();
                    updateScheduleInfo = monitor400ReadData.UpdateInitScheduleInfoV410toV500(scheduleInfoV400/*in*/, ref log/*io*/);
                    if (updateScheduleInfo != null)
                    {
                        if (IDconvertDic.ContainsKey(scheduleInfoV400.ScheduleID))
                        {
                            scheduleIP = IDconvertDic[scheduleInfoV400.ScheduleID];
                            if (-1 == scheduleIP)
                            {   // 失敗
                                ImportLogMgr.MakeInternalErrorImportLog(scheduleInfoV400/*in*/, monitor400ReadData.DatFileDataMgr.m_sPrjDataV410/*in*/, ref log/*io*/);
                                continue;
                            }
                        }
                        else
                        {
                            scheduleIP = GetScheduleItemUniqueID();
                            if (-1 == scheduleIP)
                            {   // 失敗
                                ImportLogMgr.MakeInternalErrorImportLog(scheduleInfoV400/*in*/, monitor400ReadData.DatFileDataMgr.m_sPrjDataV410/*in*/, ref log/*io*/);
                                continue;
                            }
                            IDconvertDic.Add(scheduleInfoV400.ScheduleID, scheduleIP);
                        }
                        // ユニークIDを付与
                        updateScheduleInfo.UniqueID = (uint)scheduleIP;
                        // dBRegister is left false, so nothing is written at this point. The
                        // merged schedules are written in the loop below.
                        if (!UpdateCommonScheduleItemList(importScheduleInfo, updateScheduleInfo))
                        {
                            // 失敗
                            ImportLogMgr.MakeInternalErrorImportLog(scheduleInfoV400/*in*/, monitor400ReadData.DatFileDataMgr.m_sPrjDataV410/*in*/, ref log/*io*/);
                        }
                    }
                }

                // Each merged schedule is written once with AllSchedule. A failure is logged
                // against the imported items and does not change ret.
                foreach (var item in importScheduleInfo)
                {
                    ScheduleInfo convItemInfo = item.Value;
                    if (DataBaseMgr.SetDBScheduleItem(DataBaseMgr.DBMgrMethodParam.AllSchedule, convItemInfo/*in*/, true) != DataBaseMgrRetCode.Success)
                    {
                        ImportLogMgr.MakeDBRegisterErrorImportLog(convItemInfo, importItemInfo, ref log/*io*/);
                    }
                }
                // An OutputImportLog result of 2 gives FUNC_OK_IMPORTLOG_NOTHING_OUTPUT and 0
                // gives FUNC_NG. Any other value leaves ret at FUNC_OK.
                int nRetLogOut = ImportLogMgr.OutputImportLog(log);
                if (2 == nRetLogOut)
                {   // インポートログがでない
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_INFO,
                       "ImportLog isn't Output",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                    ret = FUNC_OK_IMPORTLOG_NOTHING_OUTPUT;
                }
                else if (0 == nRetLogOut)
                {   // インポートログ出力失敗
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                       "ImportLog output error!!",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                    ret = FUNC_NG;
                }
            }
            catch (Exception ex)
            {   /* -- catch文 -- */
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error({0})!!", ex.ToString());
                ret = FUNC_NG;
            }   /* -- catch文 -- */
            finally
            {   /* -- finally文 -- */
                // インポートの実行結果とは関係なく、古いデータのインポートは最初の1回のみ行う。
                SetMonitorV400ImportedFlag();
                // DBクローズ
                if (DataBaseMgr.CloseDB() != DataBaseMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                       "MonitorDataMgr.ImportV400Data CloseMonitorDB Error.",
                       new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }   /* -- finally文 -- */
            return ret;
        }

        /// <summary>
        /// ウィンドウの状態と位置を保存する
        /// </summary>
        /// <returns></returns>
        public void SetWindowState(MainWindowDefaultShowStatus State, int PositionX, int PositionY, int Width, int Height)
        {
            // Only updates EnvironmentInfo in memory and writes nothing to the database. A later
            // write of EnvironmentInfo carries these values.
            EnvironmentInfo.BasicInfo.MainWindowDefaultShowStatusSetting = State;
            EnvironmentInfo.BasicInfo.ApplicationStartWindowPositionX = PositionX;
            EnvironmentInfo.BasicInfo.ApplicationStartWindowPositionY = PositionY;
            EnvironmentInfo.BasicInfo.ApplicationStartWindowSizeX = Width;
            EnvironmentInfo.BasicInfo.ApplicationStartWindowSizeY = Height;
        }

        /// <summary>
        /// プロジェクタのエラー情報をログに保存
        /// </summary>
        /// <param name="uniqueID"></param>
        public bool SetProjectorErrorLog(int uniqueID, List<StatusAbnormal> statusAbnormals, List<StatusWarning> statusWarnings, List<StatusNotify> statusNotifys, bool directDBWrite = false)
        {
            try
            {
                // NOSIGNAL is removed from the caller's own list, not from a copy, so the caller
                // sees it gone after the call. List.Remove removes only the first occurrence and
                // does nothing when the value is absent.
                statusWarnings.Remove(StatusWarning.NOSIGNAL);

                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                DataBaseMgrErrorLogData errorLogData = new DataBaseMgrErrorLogData();
                if (null == errorLogData)
                {
                    return false;
                }
                errorLogData.monitorItemID = uniqueID;
                // The timestamp is the local DateTime.Now at the time of the call. directDBWrite
                // is passed on unchanged to SetDBErrorLogData.
                errorLogData.datetime = DateTime.Now;
                errorLogData.statusAbnormals = statusAbnormals;
                errorLogData.statusWarnings = statusWarnings;
                errorLogData.statusNotifys = statusNotifys;

                retInfo = DataBaseMgr.SetDBErrorLogData(DataBaseMgr.DBMgrMethodParam.SetProjectorErrorLog, errorLogData/*in*/, directDBWrite);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("MonitorDataMgr.SetProjectorErrorLog Error. [{0}][{1}][{2}][{3}][{4}]",
                                    retInfo, uniqueID, statusAbnormals, statusWarnings, statusNotifys),
                                    new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }
            finally
            {   /* -- finally文 -- */
            }

            return true;
        }

        // プロジェクタのエラー履歴情報を取得する
        public void GetErrorHistory(int uniqueID, long startItemIndex, ref List<ErrorHistory> errorHistoryList, CancellationToken cancelToken)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // The manager fills errorHistoryList starting from startItemIndex. A failure is
                // only traced, and an exception is swallowed, so the caller sees no error signal
                // beyond what the list holds.
                retInfo = DataBaseMgr.ReadDBProjectorErrorLogItem(uniqueID, startItemIndex, errorHistoryList);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr GetErrorHistory ReadDBProjectorErrorLogItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }
            catch
            {   /* -- catch文 -- */
            }
            finally
            {   /* -- finally文 -- */
            }
        }

        /// <summary>
        /// セットアップ点灯時間記録
        /// </summary>
        /// <param name="uniqueID">ユニークID</param>
        /// <param name="turnOnLightHour">点灯時間情報</param>
        /// <returns></returns>
        public bool SetTurnOnLightHour(int uniqueID, int turnOnLightHour)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                DataBaseMgrLampLogData lampLogData = new DataBaseMgrLampLogData();
                if (null == lampLogData)
                {
                    return false;
                }
                // Records one usage entry with the given hours and the current local time. Returns
                // false on a failed write or an exception.
                lampLogData.monitorItemID = uniqueID;
                lampLogData.datetime = DateTime.Now;
                lampLogData.turnOnLightHour = turnOnLightHour;
                retInfo = DataBaseMgr.SetDBLampLogData(DataBaseMgr.DBMgrMethodParam.SetProjectorLampLog, lampLogData/*in*/);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("MonitorDataMgr.SetProjectorErrorLog Error. [{0}][{1}][{2}]",
                                    retInfo, uniqueID, turnOnLightHour),
                                    new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }
            finally
            {   /* -- finally文 -- */
            }

            return true;
        }

        // プロジェクタの使用時間履歴情報を取得する
        public void GetUsageHistory(int uniqueID, ref List<UsageHistory> usageHistoryList, CancellationToken cancelToken)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                DateTime maxInfoDate = DateTime.MinValue;

                // Passing false with DateTime.MinValue asks for no start-date limit. A failure
                // leaves the list as the manager left it and is only traced.
                retInfo = DataBaseMgr.ReadDBProjectorLampLogItem(uniqueID, false/*開始日時指定無し*/, maxInfoDate, usageHistoryList);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr GetErrorHistory ReadDBProjectorLampLogItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }
            catch
            {   /* -- catch文 -- */
            }
            finally
            {   /* -- finally文 -- */
            }
        }

        /// <summary>
        /// プロジェクタの環境温度情報を格納
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <param name="tempLv"></param>
        /// <param name="envTemp"></param>
        /// <returns></returns>
        public bool SetEnvTemperatureHistory(int uniqueID, TemperatureLv tempLv, double envTemp)
        {
            try
            {
                // The TemperatureLv value is stored as its int together with the reading, and the
                // row goes to the separate temperature database.
                TemperatureInfo temperatureInfo = new TemperatureInfo();
                temperatureInfo.ItemID = uniqueID;
                temperatureInfo.TemperatureLevel = (int)tempLv;
                temperatureInfo.Temperature = envTemp;
                temperatureInfo.DateTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);   // 時分秒を00にして記録する
                if (DataBaseMgrRetCode.Success != TemperatureDataBaseMgr.SetDBTemperatureItem(GaldaLix.Model.Data.DataBase.DataBaseMgrItem.ItemProcess.Register, temperatureInfo))
                {
                    return false;
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }
            finally
            {   /* -- finally文 -- */
            }

            return true;
        }

        /// <summary>
        /// プロジェクタの環境温度履歴の取得(最新n件)
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <param name="startItemIndex">-1で全件取得</param>
        /// <param name="usageHistoryList"></param>
        /// <param name="cancelToken"></param>
        public bool GetTemperatureHistory(int uniqueID, long startItemIndex, ref List<TemperatureInfo> usageHistoryList, CancellationToken cancelToken)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                DateTime maxInfoDate = DateTime.MinValue;
                // Returns true even when the read reports a failure; only an exception gives
                // false. Callers that need the outcome should look at the list contents.
                retInfo = TemperatureDataBaseMgr.ReadDBTemperatureItem(uniqueID, startItemIndex, false/*開始日時指定無し*/, maxInfoDate, usageHistoryList);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr GetEnvTemperatureHistory ReadDBTemperatureItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロジェクタの環境温度履歴の件数を取得
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <param name="resultHistoryCount"></param>
        /// <returns></returns>
        public bool GetTemperatureHistoryCount(int uniqueID, ref int resultHistoryCount)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // On failure or exception resultHistoryCount is reset to 0, so callers get a
                // usable count whatever the result.
                retInfo = TemperatureDataBaseMgr.GetProjectorTemperatureInfoCount(uniqueID, ref resultHistoryCount);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("DataBaseMgr GetEnvTemperatureHistory GetProjectorTemperatureInfoCount Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    resultHistoryCount = 0;
                    return false;
                }
                return true;
            }
            catch
            {   /* -- catch文 -- */
                resultHistoryCount = 0;
                return false;
            }
        }

        // 機器交換箇所の特定
        public ErrorHistory ReplaceEquipmentFindHistory(int uniqueID)
        {
            // Finds the newest equipment-replacement notice for the item. It loads the error
            // history, keeps entries at notify level whose Information is REPLACE_EQUIPMENT, sorts
            // them oldest first and returns the last one. Returns null when there is none.
            ErrorHistory itemReplaceEquipment = null;
            CancellationTokenSource tokenSrc = new CancellationTokenSource();

            List<ErrorHistory> errorHistoryList = new List<ErrorHistory>();
            GetErrorHistory(uniqueID, -1/*minimum load*/, ref errorHistoryList, tokenSrc.Token);

            ErrorHistory[] targets = errorHistoryList.FindAll(item => {
                if (item.Level != (int)ErrorInfoSourceESCVPnet.ErrorLevel.LevelNotify)
                    { return false; }
                if (item.Information != (int)StatusNotify.REPLACE_EQUIPMENT)
                    { return false; }
                return true;
            }).ToArray();

            // 対象アイテムがなければ終了
            if (0 >= targets.Count())
                { return itemReplaceEquipment; }

            // 時刻でソート（先頭が最も古いアイテム）
            Array.Sort(targets, (ErrorHistory a, ErrorHistory b) => {
                // Ties on Start are broken by ItemIndex, so the order is fixed. For example, two
                // notices with the same Start and ItemIndex 40 and 41 sort as 40, 41, and 41 is
                // returned.
                int diff = a.Start.CompareTo(b.Start);
                if (diff != 0)
                    { return diff; }
                return (int)(a.ItemIndex - b.ItemIndex);
            });
            itemReplaceEquipment = targets.Last();

            return itemReplaceEquipment;
        }

        /// <summary>
        /// 過去データの削除
        /// 機器交換時専用
        /// </summary>
        public void ReplaceEquipmentRemoveProjectorHistory(int uniqueID, ErrorHistory itemReplaceEquipment)
        {
            // Deletes the item's history up to the replacement notice: error entries at or before
            // its Start except the notice itself, usage entries and firmware history dated on or
            // before its day, temperature readings at or before its Start, and the lamp-log
            // counter. itemReplaceEquipment is read inside every filter, so pass a non-null result
            // of ReplaceEquipmentFindHistory whenever any history exists.
            CancellationTokenSource tokenSrc = new CancellationTokenSource();
            // 対象データ取得
            List<ErrorHistory> errorHistoryList = new List<ErrorHistory>();
            GetErrorHistory(uniqueID, -1/*minimum load*/, ref errorHistoryList, tokenSrc.Token);
            List<UsageHistory> usageHistoryList = new List<UsageHistory>();
            GetUsageHistory(uniqueID, ref usageHistoryList, tokenSrc.Token);
            List<TemperatureInfo> EnvTemperatureHistoryList = new List<TemperatureInfo>();
            GetTemperatureHistory(uniqueID, -1/*minimum load*/, ref EnvTemperatureHistoryList, tokenSrc.Token);
            // FWスケジュール履歴
            List<FWUpdateScheduleInfo> fwuHistoryList = new List<FWUpdateScheduleInfo>();
            GetFWScheduleHistory(uniqueID, ref fwuHistoryList);

            // 対象履歴取得
            List<ErrorHistory> errorHistoryTargets = errorHistoryList.FindAll(item => {
                // The notice itself is excluded, so it stays in the database and
                // ReplaceEquipmentFindHistory still returns it afterwards. Entries newer than the
                // notice are kept.
                if (itemReplaceEquipment.ItemIndex == item.ItemIndex)
                    { return false; }
                if (itemReplaceEquipment.Start < item.Start)
                    { return false; }
                return true;
            });
            List<UsageHistory> usageHistoryTargets = usageHistoryList.FindAll(item => {
                // Usage entries compare the notice's Start.Date with InfoDate. An entry on the
                // same day is deleted only when its InfoDate carries no time later than midnight.
                if (itemReplaceEquipment.Start.Date < item.InfoDate)
                    { return false; }
                return true;
            });
            List<TemperatureInfo> EnvTemperatureHistoryTargets = EnvTemperatureHistoryList.FindAll(item => {
                if (itemReplaceEquipment.Start < item.DateTime)
                    { return false; }
                return true;
            });
            List<FWUpdateScheduleInfo> fwuHistoryTargets = fwuHistoryList.FindAll(item => {
                if (itemReplaceEquipment.Start.Date < item.StartDate)
                    { return false; }
                return true;
            });

            // エラー情報削除
            while (0 < errorHistoryTargets.Count())
            {
                // Each target is deleted by its ItemIndex and then removed from the front of the
                // list, until the list is empty.
                DataBaseMgr.DeleteDBProjectorErrorLogItem_ItemIndex(errorHistoryTargets.First().ItemIndex);
                errorHistoryTargets.RemoveAt(0);    // 先頭はindex=0の状態なので、対象取得後に対象削除を行う
            }
            // 使用時間履歴削除
            while (0 < usageHistoryTargets.Count())
            {
                DataBaseMgr.DeleteDBProjectorLampLogItemMain_ItemIndex(usageHistoryTargets.First().ItemIndex);
                usageHistoryTargets.RemoveAt(0);    // 先頭はindex=0の状態なので、対象取得後に対象削除を行う
            }
            // カウンタ削除
            DataBaseMgr.DeleteDBProjectorLampLogItemControl(
                DataBaseMgr.DBMgrMethodParam.RemoveProjectorLampLog,
                uniqueID
            );
            // 環境温度履歴削除（温度）
            while (0 < EnvTemperatureHistoryTargets.Count())
            {
                // Temperature rows live in the separate temperature database, so they are deleted
                // through TemperatureDataBaseMgr. The lamp-log counter above is removed for the
                // item regardless of how many usage entries matched.
                TemperatureDataBaseMgr.DeleteDBTemperatureItem_ItemIndex(EnvTemperatureHistoryTargets.First().ItemIndex);
                EnvTemperatureHistoryTargets.RemoveAt(0);   // 先頭はindex=0の状態なので、対象取得後に対象削除を行う
            }
            // FWスケジュール情報削除
            while (0 < fwuHistoryTargets.Count())
            {
                // Firmware history rows are removed by FWUpdateHistoryItemID, not by schedule ID.
                DataBaseMgr.DeleteDBFWScheduleHistoryItem(
                    DataBaseMgr.DBMgrMethodParam.FWScheduleInfoHistoryRemove,
                    fwuHistoryTargets.First().FWUpdateHistoryItemID);
                fwuHistoryTargets.RemoveAt(0);      // 先頭はindex=0の状態なので、対象取得後に対象削除を行う
            }
        }

        public void SetEnableMonitorSchedule(bool isEnable)
        {
            // Persists the whole EnvironmentInfo with AllEnvInfo, not just the schedule flag.
            EnvironmentInfo.BasicInfo.ScheduleFunctionEnable = isEnable;
            DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.AllEnvInfo, EnvironmentInfo/*in*/);
        }

        public bool IsEnableMonitorSchedule()
        {
            return EnvironmentInfo.BasicInfo.ScheduleFunctionEnable;
        }

        /// <summary>
        /// ユニークIDの取得
        /// </summary>
        /// <returns>取得に成功したら、ユニークID。失敗したら(-1)</returns>
        public int GetScheduleItemUniqueID()
        {
            int id = -1;
            // Reserves the next schedule ID, or returns -1. ImportV400Data uses it to give each
            // group of old schedules one new ID.
            int ret = DataBaseMgr.PreWriteDBScheduleItem();
            if (-1 != ret)
            {   // 成功したら
                id = ret;
            }
            return id;
        }

        /// <summary>
        /// スケジュール情報内に登録
        /// </summary>
        /// <param name="scheduleInfo">登録対象の情報.</param>
        /// <returns>成功したらtrue.失敗したらfalse</returns>
        public bool UpdateScheduleItemList(ScheduleInfo scheduleInfo, bool dBRegister = false)
        {
            // Works on ScheduleInfos and takes no lock itself.
            return UpdateCommonScheduleItemList(ScheduleInfos, scheduleInfo, dBRegister);
        }

        /// <summary>
        /// Merge rule per UniqueID: a new ID is added as it is. For a known ID, an entry with
        /// exceptionFlg is appended to the stored entry's ExeptionSchedule, and any other entry is
        /// copied into the stored entry. Only the add and copy cases are written, and only when
        /// dBRegister is true. For example, rows A (base) then B (exception) with ID 7 give one
        /// stored entry 7 with B in its exceptions.
        /// </summary>
        private bool UpdateCommonScheduleItemList(SortedDictionary<uint, ScheduleInfo> scheduleInfos, ScheduleInfo scheduleInfo, bool dBRegister = false)
        {
            bool ret = false;
            try
            {
                bool isDBRegister = false;
                if (scheduleInfos == null || scheduleInfo == null)
                {
                    return false;
                }
                uint scheduleID = scheduleInfo.UniqueID;

                ScheduleInfo stored_scheduleInfo;
                if (scheduleInfos.TryGetValue(scheduleID, out stored_scheduleInfo))
                {
                    //1件目が上書きになるのでExceptionの値は入っているので再度読み込む
                    if (scheduleInfo.exceptionFlg)
                    {
                        // An appended exception leaves isDBRegister false, so it triggers no write
                        // here.
                        stored_scheduleInfo.ExeptionSchedule.Add(scheduleInfo);
                    }
                    else
                    {
                        // The stored entry takes the incoming values through Copy with true, the
                        // same call CheckScheduleOverlap uses to fill its working copy. The stored
                        // object stays in the dictionary, so references held elsewhere see the
                        // update.
                        stored_scheduleInfo.Copy(ref scheduleInfo, true);
                        isDBRegister = true;
                    }
                }
                else
                {
                    scheduleInfos.Add(scheduleID, scheduleInfo);
                    isDBRegister = true;
                }

                if ((dBRegister) && (isDBRegister))
                {
                    // The incoming object is what gets written, not the stored entry. A failed
                    // write is only logged, and the method still returns true.
                    if (false == WriteScheduleItem(scheduleInfo))
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("MonitorDataMgr UpdateCommonScheduleItemList WriteScheduleItem Error."),
                            new System.Diagnostics.StackFrame().GetMethod().Name);
                    }
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// ファイルにスケジュール情報を書く
        /// </summary>
        /// <param name="scheduleInfo">対象のスケジュール情報</param>
        /// <returns></returns>
        public bool WriteScheduleItem(ScheduleInfo scheduleInfo)
        {
            bool ret = false;
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // Writes the whole schedule with AllSchedule. Returns false on a failed write or
                // an exception.
                retInfo = DataBaseMgr.SetDBScheduleItem(DataBaseMgr.DBMgrMethodParam.AllSchedule, scheduleInfo);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr WriteScheduleItem SetDBScheduleItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// スケジュール情報の削除
        /// </summary>
        /// <param name="deleteScheduleItemID">対象のスケジュールID</param>
        /// <param name="dBRegister">falseはスケジュール一覧データ読み込み時指定</param>
        /// <returns></returns>
        public bool DeleteScheduleItem(uint deleteScheduleItemID, bool dBRegister = false)
        {
            bool ret = false;
            try
            {
                // ID 0 is rejected before any lookup. The database row is removed only when the ID
                // was in ScheduleInfos and dBRegister is true. The result is true whenever the
                // in-memory entry was removed, even if the database delete then failed.
                if (0 == deleteScheduleItemID)
                {
                    return false;
                }
                // 暗黙的に認識が切り替わる可能性もあるため排他設定
                lock (MonitorEngine.engine.DataMgr.exclusionControlScheduleInfos)
                {
                    if (ScheduleInfos.Remove(deleteScheduleItemID))
                    {
                        if (dBRegister)
                        {
                            DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                            // Removal needs only the ID, so a blank ScheduleInfo with UniqueID set
                            // and UniqueItemID -1 is passed with ScheduleRemove.
                            ScheduleInfo item = new ScheduleInfo();
                            if (null != item)
                            {
                                item.UniqueID = deleteScheduleItemID;
                                item.UniqueItemID = -1;
                                retInfo = DataBaseMgr.SetDBScheduleItem(DataBaseMgr.DBMgrMethodParam.ScheduleRemove, item);
                                if (DataBaseMgrRetCode.Success != retInfo)
                                {
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("MonitorDataMgr DeleteScheduleItem SetDBScheduleItem Error. [{0}]", retInfo),
                                       new System.Diagnostics.StackFrame().GetMethod().Name);
                                }
                            }
                        }
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.DeleteScheduleItem", ex);
            }
            finally
            {
            }

            return ret;
        }

        /// <summary>
        /// スケジュール情報の削除(終了日を可変とした過去日付以前のデータの削除)
        /// </summary>
        /// <param name="nowDate">本日の日付</param>
        /// <param name="deleteOldMonth">削除対象とする月数</param>        
        /// <returns></returns>
        public bool DeleteScheduleItemOldDate(ref DateTime nowDate, int deleteOldMonth)
        {
            // The cutoff is nowDate moved back by deleteOldMonth months with AddMonths, which
            // clamps to the last day of a shorter month. A schedule is removed when its EndDate is
            // earlier than that moment. For example, with 3 months a schedule that ended four
            // months ago goes, while one that ended two months ago stays.
            DateTime deleteDate = nowDate.AddMonths(-deleteOldMonth);
            // 暗黙的に認識が切り替わる可能性もあるため排他設定
            lock (MonitorEngine.engine.DataMgr.exclusionControlScheduleInfos)
            {
                // Keys are gathered first and removed in a second loop, because a SortedDictionary
                // cannot be changed while it is being enumerated.
                List<uint> deleteKeyList = new List<uint>();
                ScheduleInfo keyItem = null;
                foreach (var itemPair in ScheduleInfos)
                {
                    keyItem = itemPair.Value;
                    if (null != keyItem && keyItem.EndDate < deleteDate)
                    {
                        deleteKeyList.Add(itemPair.Key);
                    }
                }

                foreach (uint deleteScheduleItemKey in deleteKeyList)
                {
                    // Each old schedule is removed from memory and then from the database. A
                    // failed database delete is logged, and the method returns true whenever it
                    // completes.
                    ScheduleInfos.Remove(deleteScheduleItemKey);
                    DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                    ScheduleInfo item = new ScheduleInfo();
                    if (null != item)
                    {
                        item.UniqueID = deleteScheduleItemKey;
                        item.UniqueItemID = -1;
                        retInfo = DataBaseMgr.SetDBScheduleItem(DataBaseMgr.DBMgrMethodParam.ScheduleRemove, item);
                        if (DataBaseMgrRetCode.Success != retInfo)
                        {
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                               string.Format("MonitorDataMgr DeleteScheduleItemOldDate SetDBScheduleItem Error. [{0}]", retInfo),
                               new System.Diagnostics.StackFrame().GetMethod().Name);
                        }
                    }

                }
            }

            return true;
        }
        /// <summary>
        /// FW情報のユニークIDの取得
        /// </summary>
        /// <returns>取得に成功したら、ユニークID。失敗したら(-1)</returns>
        public int GetFWScheduleItemUniqueID()
        {
            int id = -1;
            // Reserves the next firmware schedule ID through PreWriteDBFWScheduleItem, or returns
            // -1 on failure.
            int ret = DataBaseMgr.PreWriteDBFWScheduleItem();
            if (-1 != ret)
            {   // 成功したら
                id = ret;
            }
            return id;
        }

        /// <summary>
        /// FW情報内に登録
        /// </summary>
        /// <param name="fwScheduleInfo">登録対象の情報.</param>
        /// <returns>成功したらtrue.失敗したらfalse</returns>
        public bool UpdateFWScheduleItemList(FWUpdateScheduleInfo fwScheduleInfo, bool dBRegister = false)
        {
            // Works on FWScheduleInfos and takes no lock itself.
            return UpdateCommonFWScheduleItemList(FWScheduleInfos, fwScheduleInfo, dBRegister);
        }

        /// <summary>
        /// Unlike the schedule version, there is no exception merging. An existing
        /// FWUpdateScheduleID has the incoming values copied in and a new one is added, and both
        /// cases are written when dBRegister is true.
        /// </summary>
        private bool UpdateCommonFWScheduleItemList(SortedDictionary<long, FWUpdateScheduleInfo> fwScheduleInfos, FWUpdateScheduleInfo fwScheduleInfo, bool dBRegister = false)
        {
            bool ret = false;
            try
            {
                bool isDBRegister = false;
                if (fwScheduleInfos == null || fwScheduleInfo == null)
                {
                    return false;
                }
                long scheduleID = fwScheduleInfo.FWUpdateScheduleID;

                FWUpdateScheduleInfo stored_fwScheduleInfo;
                if (fwScheduleInfos.TryGetValue(scheduleID, out stored_fwScheduleInfo))
                {
                    stored_fwScheduleInfo.Copy(ref fwScheduleInfo);
                    isDBRegister = true;
                }
                else
                {
                    fwScheduleInfos.Add(scheduleID, fwScheduleInfo);
                    isDBRegister = true;
                }

                if ((dBRegister) && (isDBRegister))
                {
                    if (false == WriteFWScheduleItem(fwScheduleInfo))
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("MonitorDataMgr UpdateCommonFWScheduleItemList WriteFWScheduleItem Error."),
                            new System.Diagnostics.StackFrame().GetMethod().Name);
                    }
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// ファイルにFWスケジュール情報を書く
        /// </summary>
        /// <param name="fwScheduleInfo">対象のFWスケジュール情報</param>
        /// <returns></returns>
        public bool WriteFWScheduleItem(FWUpdateScheduleInfo fwScheduleInfo)
        {
            bool ret = false;
            try
            {

                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // Writes the whole firmware schedule with AllFWSchedule. Returns false on a failed
                // write or an exception.
                retInfo = DataBaseMgr.SetDBFWScheduleItem(DataBaseMgr.DBMgrMethodParam.AllFWSchedule, fwScheduleInfo, true);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr WriteFWScheduleItem SetDBFWScheduleItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// FWスケジュール情報の削除
        /// </summary>
        /// <param name="deleteFWScheduleItemID">対象のスケジュールID</param>
        /// <param name="dBRegister">falseはスケジュール一覧データ読み込み時指定</param>
        /// <returns></returns>
        public bool DeleteFWScheduleItem(long deleteFWScheduleItemID, bool dBRegister = false)
        {
            bool ret = false;
            try
            {
                // Same rules as DeleteScheduleItem: ID 0 is rejected, the database delete happens
                // only after a successful in-memory removal with dBRegister set, and the result
                // reflects the in-memory removal.
                if (0 == deleteFWScheduleItemID)
                {
                    return false;
                }

                // 暗黙的に認識が切り替わる可能性もあるため排他設定
                lock (MonitorEngine.engine.DataMgr.exclusionControlFWScheduleInfos)
                {
                    if (FWScheduleInfos.Remove(deleteFWScheduleItemID))
                    {
                        if (dBRegister)
                        {
                            DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                            FWUpdateScheduleInfo item = new FWUpdateScheduleInfo();
                            if (null != item)
                            {
                                item.FWUpdateScheduleID = deleteFWScheduleItemID;
                                retInfo = DataBaseMgr.SetDBFWScheduleItem(DataBaseMgr.DBMgrMethodParam.FWScheduleRemove, item, true);
                                if (DataBaseMgrRetCode.Success != retInfo)
                                {
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                       string.Format("MonitorDataMgr DeleteFWScheduleItem SetDBFWScheduleItem Error. [{0}]", retInfo),
                                       new System.Diagnostics.StackFrame().GetMethod().Name);
                                }
                            }
                        }
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.DeleteScheduleItem", ex);
            }
            finally
            {
            }

            return ret;
        }

        /// <summary>
        /// FWスケジュール履歴の書込み
        /// </summary>
        /// <param name="fwScheduleInfo">対象のFWスケジュール情報</param>
        /// <returns></returns>
        public bool SetFWScheduleHistory(FWUpdateScheduleInfo fwScheduleInfo)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // Adds a history row for the firmware update schedule through
                // FWScheduleInfoHistory. Returns false on a failed write or an exception.
                retInfo = DataBaseMgr.SetDBFWScheduleHistoryItem(DataBaseMgr.DBMgrMethodParam.FWScheduleInfoHistory, fwScheduleInfo);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("MonitorDataMgr.SetDBFWScheduleHistoryItem Error. [{0}][{1}]",
                                    retInfo, fwScheduleInfo.FWUpdateScheduleID),
                                    new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }
            finally
            {   /* -- finally文 -- */
            }

            return true;
        }

        /// <summary>
        /// FWスケジュール履歴の削除
        /// </summary>
        /// <param name="fwScheduleInfo">対象のFWスケジュール情報</param>
        /// <returns></returns>
        public bool DeleteFWScheduleHistory(FWUpdateScheduleInfo fwScheduleInfo)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // Deletes a history row through the same setter with FWScheduleInfoHistoryRemove.
                // ReplaceEquipmentRemoveProjectorHistory uses a separate delete by history ID
                // instead.
                retInfo = DataBaseMgr.SetDBFWScheduleHistoryItem(DataBaseMgr.DBMgrMethodParam.FWScheduleInfoHistoryRemove, fwScheduleInfo);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                                    string.Format("MonitorDataMgr.DeleteFWScheduleHistory Error. [{0}][{1}]",
                                    retInfo, fwScheduleInfo.UniqueID),
                                    new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
            }
            catch
            {   /* -- catch文 -- */
                return false;
            }
            finally
            {   /* -- finally文 -- */
            }

            return true;
        }

        /// <summary>
        /// プロジェクタのFW情報履歴情報を取得する
        /// </summary>
        /// <param name="uniqueID">対象のモニタアイテムのID</param>
        /// <param name="fwuHistoryList">取得したFW情報履歴情報格納</param>
        public void GetFWScheduleHistory(int uniqueID, ref List<FWUpdateScheduleInfo> fwuHistoryList)
        {
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // Fills fwuHistoryList for one item. Failures are only traced and exceptions are
                // swallowed.
                retInfo = DataBaseMgr.ReadDBFWScheduleHistoryItem(uniqueID, fwuHistoryList);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_TRACE,
                        string.Format("MonitorDataMgr.GetFWScheduleHistory ReadDBFWScheduleHistoryItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }
            catch
            {   /* -- catch文 -- */
            }
            finally
            {   /* -- finally文 -- */
            }
        }

        #region メール通知設定の操作

        /// <summary>
        /// メール通知設定のユニークIDの取得
        /// </summary>
        /// <returns>取得に成功したら、ユニークID。失敗したら(-1)</returns>
        private int GetMailNotificationAccountID()
        {
            int id = -1;
            // Reserves a mail account ID in the database. ImportV400Data and
            // MailNotificationAccountRegist use it.
            int ret = DataBaseMgr.PreWriteMailEventInfo();
            if (-1 != ret)
            {   // 成功したら
                id = ret;
            }
            return id;
        }

        /// <summary>
        /// メール通知設定の新規登録処理
        /// </summary>
        /// <param name="item">登録対象の情報.</param>
        /// <returns>登録に成功したかどうか.</returns>
        public bool MailNotificationAccountRegist(ref MailNotificationSetting item)
        {
            // Reserves an ID, writes it into the caller's setting, appends the setting to
            // EnvironmentInfo and persists the mail settings with EnvMailEventInfo. Returns false
            // only when no ID could be reserved; in that case the setting is not added.
            int accountID = GetMailNotificationAccountID();
            if (accountID == -1)
            {
                return false;
            }

            item.MailAccountID = accountID;
            EnvironmentInfo.MailNotificationSettings.Add(item);

            DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.EnvMailEventInfo, EnvironmentInfo);

            return true;
        }

        /// <summary>
        /// メール通知設定の削除
        /// </summary>
        /// <param name="accountID">対象のID</param>
        public void MailNotificationAccountRemove(int accountID)
        {
            // Does nothing when no setting has the ID. Otherwise it removes that setting from the
            // list and rewrites the mail settings.
            MailNotificationSetting target = MailNotificationGetItem(accountID);
            if (target == null)
            {
                return;
            }

            EnvironmentInfo.MailNotificationSettings.Remove(target);
            DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.EnvMailEventInfo, EnvironmentInfo);
        }

        /// <summary>
        /// メール通知設定の更新
        /// </summary>
        /// <param name="param">更新内容(対象のアカウントID、送信先アドレス、通知イベント)</param>
        public void MailNotificationAccountUpdate(MailNotificationSetting param)
        {
            // Only the address and the four event selections are copied onto the stored setting
            // found by MailAccountID. The ID itself is not changed here, and nothing happens when
            // no setting matches.
            MailNotificationSetting item = MailNotificationGetItem(param.MailAccountID);
            if (item == null)
            {
                return;
            }

            item.MailSendAddress = param.MailSendAddress;
            item.EventWarnings = param.EventWarnings;
            item.EventNotification = param.EventNotification;
            item.EventNetwork = param.EventNetwork;
            item.EventAbnormality = param.EventAbnormality;

            DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.EnvMailEventInfo, EnvironmentInfo);
        }

        /// <summary>
        /// メール通知設定の取得
        /// <param name="accountID">対象のアカウント</param>
        /// <returns>メール通知設定(なければNULL返却)</returns>
        /// </summary>
        public MailNotificationSetting MailNotificationGetItem(int accountID)
        {
            // 1件分だけで良い
            MailNotificationSetting ret = null;
            // Returns the first setting with a matching MailAccountID, or null.
            foreach (MailNotificationSetting item in EnvironmentInfo.MailNotificationSettings)
            {
                if (item.MailAccountID.Equals(accountID))
                {
                    ret = item;
                    break;
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// アプリケーションパスワード設定
        /// <returns>設定結果(true:成功,false:失敗)</returns>
        /// </summary>
        public bool SetRegKeyAppPassword(string appPassword)
        {
            bool ret = false;

            try
            {
                // The password is UTF-16 encoded and zero-padded up to a multiple of 16 bytes
                // before encryption. For example, 3 characters are 6 bytes, giving ((6 - 1) / 16 +
                // 1) * 16 = 16; 20 characters are 40 bytes, giving ((40 - 1) / 16 + 1) * 16 = 48.
                // CheckApplicationPassword trims these zero characters after decrypting.
                byte[] bytes = Encoding.Unicode.GetBytes(appPassword);

                int byteCount = Encoding.Unicode.GetByteCount(appPassword);

                if (byteCount == 0)
                {
                    // With no bytes to encode, one 16-byte zero block is encrypted, so a value is
                    // still produced and stored.
                    bytes = Enumerable.Repeat((byte)0x0, 16).ToArray();
                }
                else
                {
                    int length = ((byteCount - 1) / 16 + 1) * 16;
                    bytes = Enumerable.Repeat((byte)0x0, length).ToArray();                             //配列の初期化
                    Buffer.BlockCopy(Encoding.Unicode.GetBytes(appPassword), 0, bytes, 0, byteCount);   //配列にパスワードをコピー
                }
                // If Encrypt returns null, the method returns false without touching the registry.
                // Otherwise the result is written as a byte value under MonitorKey.
                byte[] src = MonitorLibraryCommon.Encrypt(bytes);                                       //暗号化
                if (src != null)
                {
                    // 値をレジストリに書き込む
                    RegistryMgr registryMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
                    registryMgr.SetByteValue(RegistryMgr.MonitorKey, RegistryMgr.EnvironmentSettingKey, src);
                }

                ret = (src != null);
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error({0})!!", ex.ToString());
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// アプリケーションパスワードリセット
        /// <returns>設定結果(true:成功,false:失敗)</returns>
        /// </summary>
        public bool ResetApplicationPassword()
        {
            bool ret = false;

            // The registry is handled first. If writing the emptied password fails,
            // EnvironmentInfo and the database are left untouched. After that the in-memory
            // password is cleared, and the database reset decides the result.
            if (false == SetRegKeyAppPassword(""))
            {
                return ret;
            }

            EnvironmentInfo.BasicInfo.ApplicationPassword = "";

            if (DataBaseMgrRetCode.Success == DataBaseMgr.ResetApplicationPassword())
            {
                ret = true;
            }

            return ret;
        }
        /// <summary>
        /// アプリケーションパスワード設定
        /// <param name="password">パスワード</param>
        /// <returns>設定結果(true:成功,false:失敗)</returns>
        /// </summary>
        public bool SetApplicationPassword(string password)
        {
            bool ret = false;

            try
            {
                // Only the database is updated here. Neither the registry value nor
                // EnvironmentInfo.BasicInfo.ApplicationPassword is changed by this method, and
                // those two are what CheckApplicationPassword compares.
                if (DataBaseMgrRetCode.Success == DataBaseMgr.SetApplicationPassword(password))
                {
                    ret = true;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// アプリケーションパスワード判定
        /// <returns>判定結果(FUNC_OK:一致/FUNC_NG:不一致・未設定)</returns>
        /// </summary>
        public int CheckApplicationPassword()
        {
            int ret = FUNC_NG;

            try
            {
                // 値をレジストリから取得
                RegistryMgr registryMgr = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
                // A missing registry value gives FUNC_NG. Otherwise the value is decrypted,
                // decoded as UTF-16, stripped of the zero padding from SetRegKeyAppPassword and
                // compared case-sensitively with the in-memory password. For example, a stored abc
                // padded to 16 bytes decodes to abc plus five zero characters, which Trim removes.
                byte[] originalByte = registryMgr.GetByteValue(RegistryMgr.MonitorKey, RegistryMgr.EnvironmentSettingKey, null);
                if (null == originalByte)
                {
                    //取得できなかったらNotSetなのでデフォルト値のまま
                    return FUNC_NG;
                }

                if (string.Equals(Encoding.Unicode.GetString(MonitorLibraryCommon.Decrypt(originalByte)).Trim('\0'), EnvironmentInfo.BasicInfo.ApplicationPassword))
                {
                    ret = FUNC_OK;
                }
                else
                {
                    ret = FUNC_NG;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error({0})!!", ex.ToString());
                ret = FUNC_NG;
            }

            return ret;
        }

        /// <summary>
        /// 管理ファイルのバックアップ作成
        /// <param name="outputPath">管理ファイルバックアップファイルのパス</param>
        /// <returns>バックアップ作成結果(成功/失敗)</returns>
        /// </summary>
        public bool BackupDataBase(string outputPath)
        {
            bool ret = false;
            string lockPath = "";

            try
            {
                // Both databases are backed up into a temp folder under the app data folder, which
                // is then zipped to outputPath. Each step runs only if the previous one returned
                // true. The temp folder and everything in it is deleted in finally.
                lockPath = app.Monitor5AppDataFolder + "\\temp";
                Directory.CreateDirectory(lockPath);

                ret = DataBaseMgr.BackupDB(lockPath);
                if (ret)
                {
                    ret = TemperatureDataBaseMgr.BackupDB(lockPath);
                }
                if (ret)
                {
                    ret = Tools.DoZip(lockPath, outputPath, CompressionLevel.Optimal, false, -1);
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.BackupDataBase", ex);
                ret = false;
            }
            finally
            {
                if (!String.IsNullOrEmpty(lockPath))
                {
                    Directory.Delete(lockPath, true);
                }
            }

            return ret;
        }

        /// <summary>
        /// スタンバイ設定有効メッセージ表示確認完了
        /// </summary>
        /// <returns></returns>
        public bool SetConfirmedProjectorStanbySettingEnableMsg()
        {
            EnvironmentInfo.BasicInfo.ConfirmedProjectorStanbySettingEnableMsg = true;
            DataBaseMgr.SetDBEnvironmentInfo(DataBaseMgr.DBMgrMethodParam.AllEnvInfo, EnvironmentInfo);

            return true;
        }


        /// <summary>
        /// DB内プロジェクタログの最適化（件数制限）
        /// </summary>
        /// <returns></returns>
        public bool OptimizationDBProjectorLog()
        {
            // Trims the error log and the lamp log to the limits held in EnvironmentInfo. The lamp
            // log is not trimmed when the error log trim fails.
            if (!DataBaseMgr.OptimizationDBProjectorErrorLog(EnvironmentInfo.BasicInfo.ErrorHistory))
            {
                return false;
            }

            if (!DataBaseMgr.OptimizationDBProjectorLampLog(EnvironmentInfo.BasicInfo.UsageHistory))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// スロット位置の情報取得
        /// </summary>
        /// <param name="slotInfos">結果格納領域</param>
        /// <returns>成功:要素数、失敗:-1</returns>
        public int GetSlotList(ref List<SlotInfo> slotInfos)
        {
            try
            {
                // A null list is replaced, and any list is cleared first, so on return it holds
                // only the rows that were read. The count is returned, or -1 on failure or
                // exception.
                if (null == slotInfos)
                {
                    slotInfos = new List<SlotInfo>();
                }
                slotInfos.Clear();

                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                retInfo = DataBaseMgr.ReadDBSourceSlotControlItems(ref slotInfos);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr WriteSlotSourceControlItem SetDBSourceSlotControlItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return -1;
                }

                return slotInfos.Count;
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// スロット位置情報の登録/更新
        /// </summary>
        /// <returns>成功: true</returns>
        public bool WriteSlotSourceControlItem(ref SlotInfo slotInfo)
        {
            bool ret = false;
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // slotInfo is passed by ref to WriteDBSourceSlotControlItem. Returns false on a
                // failed write or an exception.
                retInfo = DataBaseMgr.WriteDBSourceSlotControlItem(ref slotInfo);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr WriteSlotSourceControlItem SetDBSourceSlotControlItem Error. [{0}]", retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }

        /// <summary>
        /// スロット位置情報の削除
        /// </summary>
        /// <returns>成功: true</returns>
        public bool DeleteSlotSourceControlItem(int slotSourceID)
        {
            bool ret = false;
            try
            {
                // -1 is rejected as an ID before the database is called.
                if (-1 == slotSourceID)
                {
                    return false;
                }

                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                retInfo = DataBaseMgr.DeleteDBSourceSlotControlItem(slotSourceID);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr DeleteSlotSourceControlItem DeleteDBSourceSlotControlItem Error. [{0}]",
                        retInfo),
                        new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }
                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.DeleteSlotSourceControlItem", ex);
            }
            finally
            {
            }

            return ret;
        }
        /// <summary>
        /// PJのスロットにおけるソースの情報更新
        /// </summary>
        /// <param name="node">対象のノード情報</param>
        /// <returns></returns>
        public bool UpdatePJSlotSource(NodeItemData node)
        {
            bool ret = false;
            try
            {
                DataBaseMgrRetCode retInfo = DataBaseMgrRetCode.Unknown;
                // 先に対象のアイテムを全て削除する
                retInfo = DataBaseMgr.DeleteDBSourceSlotItem(node.ID);
                if (DataBaseMgrRetCode.Success != retInfo)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("MonitorDataMgr UpdatePJSlotSource DeleteDBSourceSlotItem Error. [{0}]",
                        retInfo), new System.Diagnostics.StackFrame().GetMethod().Name);
                    return false;
                }

                // アイテムを対象に登録
                foreach (int SourceID in node.SlotSourceIDs)
                {
                    retInfo = DataBaseMgr.WriteDBSourceSlotItem(node.ID, SourceID);
                    if (DataBaseMgrRetCode.Success != retInfo)
                    {
                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
                            string.Format("MonitorDataMgr UpdatePJSlotSource WriteDBSourceSlotItem Error. [{0}]",
                            retInfo/*in*/), new System.Diagnostics.StackFrame().GetMethod().Name);
                        return false;
                    }
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
            }
            return ret;
        }
        /// <summary>
        /// FW最新バージョン情報の登録/更新.
        /// </summary>
        /// <param name="fwLatestInfo">登録する情報.</param>
        /// <returns>登録に成功したかどうか.</returns>
        public bool WriteFWLatestInfoItem(ref FWLatestInfo fwLatestInfo)
        {
            bool ret = false;
            try
            {
                // Returns false on a failed write. Exceptions are logged and also give false.
                if (DataBaseMgrRetCode.Success != DataBaseMgr.WriteDBFWLatestInfoItem(ref fwLatestInfo))
                {
                    return false;
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.WriteFWLatestInfoItem", ex);
            }

            return ret;
        }

        /// <summary>
        /// FW最新バージョン情報の削除
        /// </summary>
        /// <param name="uniqueID">登録対象プロジェクタのユニークID</param>
        /// <returns>削除に成功したかどうか</returns>
        public bool DeleteFWLatestInfoItem(long uniqueID)
        {
            bool ret = false;

            try
            {
                // -1 is rejected before the database is called.
                if (-1 == uniqueID)
                {
                    return false;
                }

                if (DataBaseMgrRetCode.Success != DataBaseMgr.DeleteDBFWLatestInfoItem(uniqueID))
                {
                    return false;
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.DeleteFWLatestInfoItem", ex);
            }

            return ret;
        }

        /// <summary>
        /// FW最新バージョン情報の取得
        /// </summary>
        /// <param name="listFWLatestInfo">取得したFW最新バージョン情報</param>
        /// <returns>取得に成功したかどうか</returns>
        public bool ReadFWLatestInfoList(out List<FWLatestInfo> listFWLatestInfo)
        {
            bool ret = true;
            // The list is created before the try, so callers always get a non-null list. It is
            // emptied on any failure.
            listFWLatestInfo = new List<FWLatestInfo>();

            try
            {
                if (DataBaseMgrRetCode.Success != DataBaseMgr.ReadDBFWLatestInfoList(ref listFWLatestInfo))
                {
                    ret = false;
                    listFWLatestInfo.Clear();
                }
            }
            catch (Exception ex)
            {
                ret = false;
                listFWLatestInfo.Clear();
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorDataMgr.ReadFWLatestInfoList", ex);
            }

            return ret;
        }

        public OverlapKind CheckScheduleOverlap(ScheduleInfo schedule, DateTime? date = null, int itemID = -1, int operation = 0)
        {
            // Fills in defaults before the full check. The date is the schedule's start day when
            // none is given, the item is the schedule's UniqueItemID when itemID is -1, and the
            // kind is Projector unless the item is found in ItemInfos. The lowest overlapping ID
            // computed by the full check is discarded here.
            uint minOverlapID = uint.MaxValue;
            MonitorItemKind kind = MonitorItemKind.Projector;
            DateTime select = new DateTime();
            if (date == null)
            {
                select = schedule.StartDate.Date;
            }
            else
            {
                select = (DateTime)date;
            }
            if (itemID == -1)
            {
                itemID = schedule.UniqueItemID;
            }
            if (ItemInfos.ContainsKey(itemID))
            {
                kind = ItemInfos[itemID].basicInfo.ItemKind;
            }

            return CheckScheduleOverlap(schedule, ref minOverlapID, select, itemID, kind, operation);
        }

        public OverlapKind CheckScheduleOverlap(ScheduleInfo s, ref uint minOverlapID, DateTime date, int itemID, MonitorItemKind itemKind, int operation = 0, bool isEdit = true)
        {
            OverlapKind ret = OverlapKind.Nothing;
            OverlapKind overlap = OverlapKind.Nothing;
            bool selectDateOverlap = false;
            bool otherDateOverlap = false;

            try
            {
                // Works on a copy src of s. minOverlapID is reset to uint.MaxValue and ends as the
                // lowest UniqueID among the schedule itself, if present in the targets, and the
                // colliding schedules not excepted on date.
                ScheduleInfo src = new ScheduleInfo();
                src.Copy(ref s, true);
                minOverlapID = uint.MaxValue;

                // item check
                if ((itemKind == MonitorItemKind.Projector||
                    itemKind == MonitorItemKind.Group))
                {
                    // For a projector or group that is not in ItemInfos, nothing is checked and
                    // Nothing is returned.
                    if (false == ItemInfos.ContainsKey(itemID))
                    {
                        return ret; //item nothing
                    }
                }

                // Related items whose schedules also count. A projector with a parent adds its
                // ancestors; a group adds its ancestors and all its descendants; Root adds every
                // item; RootNonGroup adds top-level items that are not groups; any other kind
                // returns Nothing.
                List<int> idList = new List<int>();
                // parent/child items check
                if (itemKind == MonitorItemKind.Projector)
                {
                    if (ItemInfos[itemID].basicInfo.ParentUniqueID >= 0)
                    {
                        getParentItemsID(itemID, ref idList);
                    }
                }
                else if (itemKind == MonitorItemKind.Group)
                {
                    getParentItemsID(itemID, ref idList);
                    getChildItemsID(itemID, ref idList);
                }
                else if (itemKind == MonitorItemKind.Root)
                {
                    foreach (int key in ItemInfos.Keys)
                    {
                        idList.Add(key);
                    }
                }
                else if (itemKind == MonitorItemKind.RootNonGroup)
                {
                    foreach (int key in ItemInfos.Keys)
                    {
                        if ((ItemInfos[key].basicInfo.ParentUniqueID == -1) &&
                            (ItemInfos[key].basicInfo.ItemKind != MonitorItemKind.Group))
                        {
                            idList.Add(key);
                        }
                    }
                }
                else
                {
                    return ret; //items nothing
                }

                List<ScheduleInfo> target = new List<ScheduleInfo>();
                // 暗黙的に認識が切り替わる可能性もあるため排他設定
                lock (MonitorEngine.engine.DataMgr.exclusionControlScheduleInfos)
                {
                    //ExecAuto時はスケジュールチェックを行わない
                    if (s.ActionSource == PjSource.AutoCorrection && s.AutoCorrection == AutoCorrectionType.Screen)
                    {
                        // For an auto-correction schedule of screen type, every schedule becomes a
                        // target regardless of item. Otherwise only schedules of the item and of
                        // the items in idList become targets.
                        foreach (uint item in MonitorEngine.engine.DataMgr.ScheduleInfos.Keys)
                        {
                            target.Add(MonitorEngine.engine.DataMgr.ScheduleInfos[item]);
                        }
                    }
                    else
                    {
                        // Targets are gathered under the lock into a local list, and the
                        // comparison below runs after the lock has been released.
                        foreach (uint item in MonitorEngine.engine.DataMgr.ScheduleInfos.Keys)
                        {
                            // 対象のプロジェクタ
                            if (MonitorEngine.engine.DataMgr.ScheduleInfos[item].UniqueItemID == itemID)
                            {
                                target.Add(MonitorEngine.engine.DataMgr.ScheduleInfos[item]);
                            }
                            // 親、祖先、子孫
                            for (int i = 0; i < idList.Count; i++)
                            {
                                if (MonitorEngine.engine.DataMgr.ScheduleInfos[item].UniqueItemID == idList[i])
                                {
                                    target.Add(MonitorEngine.engine.DataMgr.ScheduleInfos[item]);
                                }
                            }
                        }
                    }
                }

                // check dead heat
                for (int i = 0; i < target.Count; i++)
                {
                    // 自分自身は走査しない
                    if (src.UniqueID == target[i].UniqueID)
                    {
                        //１件でもスケジュールがある場合、スケジュール参照OK
                        minOverlapID = getOverlapMinID(minOverlapID, target[i], date);
                    }
                    else
                    {   // 登録かつ日付が範囲外の場合は対象外
                        // When registering (isEdit false), a schedule whose date range does not
                        // contain date is skipped.
                        if (false == isEdit)
                        {
                            if ((date.Date < target[i].StartDate.Date) ||
                                (target[i].EndDate.Date < date.Date))
                            {
                                continue;
                            }
                        }
                        // check dead heat
                        if ((src.Time.Hour == target[i].Time.Hour && src.Time.Minute == target[i].Time.Minute))
                        {
                            // Only schedules at the same hour and minute reach the detailed check,
                            // and seconds are ignored. For example, 09:30 and 09:30:45 are
                            // compared, while 09:30 and 09:31 are not.
                            overlap = checkOverlapCore(src, target[i], date, isEdit, operation);
                            if (overlap != OverlapKind.Nothing)
                            {
                                if (overlap == OverlapKind.OtherDateOverlap)
                                {
                                    otherDateOverlap = true;
                                }
                                if (overlap == OverlapKind.SelectDateOverlap)
                                {
                                    selectDateOverlap = true;
                                }
                                minOverlapID = getOverlapMinID(minOverlapID, target[i], date);
                            }
                        }
                    }
                }

                // SelectDateOverlap is assigned last, so it wins when both kinds were found.
                if (otherDateOverlap)
                {
                    ret = OverlapKind.OtherDateOverlap;
                }
                if (selectDateOverlap)
                {
                    ret = OverlapKind.SelectDateOverlap;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("exception error" + ex.ToString()), new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            return ret;
        }

        private void getParentItemsID(int id, ref List<int> idList)
        {
            // Walks up the ParentUniqueID chain, adding each parent that exists in ItemInfos, and
            // stops at the first ID not present, such as -1. For example, projector 13 with parent
            // 12, whose parent is 4 with parent -1, gives [12, 4].
            int currentId = ItemInfos[id].basicInfo.ParentUniqueID;
            while (currentId >= -1)
            {
                if ((ItemInfos.ContainsKey(currentId)) &&
                    (ItemInfos[id].basicInfo.ItemKind != MonitorItemKind.Root) &&
                    (ItemInfos[id].basicInfo.ItemKind != MonitorItemKind.RootNonGroup) &&
                    (ItemInfos[id].basicInfo.ItemKind != MonitorItemKind.Null))
                {
                    idList.Add(currentId);
                    currentId = ItemInfos[currentId].basicInfo.ParentUniqueID;
                }
                else
                {
                    break;
                }
            }
        }

        private void getChildItemsID(int id, ref List<int> idList)
        {
            // Depth-first: each child is added, and if it has children its subtree is added right
            // after it. A child ID missing from ItemInfos stops the scan of its remaining
            // siblings. For example, group 4 with children 12 and 20, where 12 has child 13, gives
            // [12, 13, 20].
            int currentId = 0;
            for (int i = 0; i < ItemInfos[id].ChildrenUniqueIDs.Count; i++)
            {
                currentId = ItemInfos[id].ChildrenUniqueIDs.ElementAt(i);
                if (ItemInfos.ContainsKey(currentId))
                {
                    if (ItemInfos[id].basicInfo.ItemKind == MonitorItemKind.Null)
                    {
                        return; // nothing
                    }
                    idList.Add(currentId);

                    if (ItemInfos[currentId].ChildrenUniqueIDs.Count > 0)
                    {
                        getChildItemsID(currentId, ref idList);
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the smaller of id and s.UniqueID, unless one of s's exceptions covers date, in
        /// which case id is returned unchanged. For example, starting from uint.MaxValue, schedules
        /// 7 and then 3 give 3; a later 10 leaves 3; a 1 excepted on date also leaves 3.
        /// </summary>
        private uint getOverlapMinID(uint id, ScheduleInfo s, DateTime date)
        {
            // 除外の場合はstatusに含めない
            if (id > s.UniqueID)
            {
                bool exception = false;
                for (int i = 0; i < s.ExeptionSchedule.Count; i++)
                {
                    if (s.ExeptionSchedule[i].StartDate <= date && date <= s.ExeptionSchedule[i].EndDate)
                    {
                        exception = true;
                    }
                }

                if (false == exception)
                {
                    id = s.UniqueID;
                }
            }
            return id;
        }

        /// <summary>
        /// 複数日スケジュールの取得
        /// </summary>
        /// <param name="schedule">取得対象のスケジュール情報</param>
        /// <returns></returns>
        public List<ScheduleInfo> GetMultiDateScheduleItems(ScheduleInfo schedule)
        {
            // Expands a schedule into one entry per day it runs, from StartDate to EndDate; weekly
            // schedules contribute only the days that getDayOfWeekScheduled accepts. Each entry
            // carries only EnableFlg and StartDate. Exceptions with exceptionFlg then set
            // EnableFlg to false on the days they cover. For example, a daily schedule over five
            // days with an excepted middle day yields five entries, with the middle one disabled.
            List<ScheduleInfo> scheduleInfos = new List<ScheduleInfo>();

            for (DateTime selectDate = schedule.StartDate.Date; selectDate <= schedule.EndDate.Date; selectDate = selectDate.AddDays(1))
            {
                if (schedule.Kind == TimerKind.EveryWeek)
                {
                    if (schedule.getDayOfWeekScheduled(selectDate) == true)
                    {
                        scheduleInfos.Add(new ScheduleInfo
                        {
                            EnableFlg = schedule.EnableFlg,
                            StartDate = selectDate
                        });
                    }
                }
                else
                {
                    scheduleInfos.Add(new ScheduleInfo
                    {
                        EnableFlg = schedule.EnableFlg,
                        StartDate = selectDate
                    });
                }
            }

            // 除外スケジュールの値があったら上書き
            if (schedule.ExeptionSchedule.Count > 0)
            {
                for (int i = 0; i < schedule.ExeptionSchedule.Count; i++)
                {
                    for (DateTime selectDate = schedule.ExeptionSchedule[i].StartDate.Date; selectDate <= schedule.ExeptionSchedule[i].EndDate.Date; selectDate = selectDate.AddDays(1))
                    {
                        // 除外フラグが立っているデータのみスケジュールを上書きする。
                        if (schedule.ExeptionSchedule[i].exceptionFlg)
                        {
                            // A weekly exception disables only the days of its own weekday pattern
                            // within its range. A date-range exception disables every day it
                            // covers.
                            if (schedule.ExeptionSchedule[i].Kind == TimerKind.EveryWeek)
                            {
                                if (schedule.ExeptionSchedule[i].getDayOfWeekScheduled(selectDate) == true)
                                {
                                    for (int j = 0; j < scheduleInfos.Count; j++)
                                    {
                                        if (scheduleInfos[j].StartDate.Date == selectDate.Date)
                                        {
                                            scheduleInfos[j].EnableFlg = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < scheduleInfos.Count; j++)
                                {
                                    if (scheduleInfos[j].StartDate.Date == selectDate.Date)
                                    {
                                        scheduleInfos[j].EnableFlg = false;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return scheduleInfos;
        }
        /// <summary>
        /// 本体処理
        /// </summary>
        /// <param name="Src"></param>
        /// <param name="Obj"></param>
        /// <returns></returns>
        private OverlapKind checkOverlapCore(ScheduleInfo Src, ScheduleInfo Obj, DateTime select, bool isEdit, int operation)
        {
            // Decides whether Src and Obj, already known to share hour and minute, collide. It
            // checks date ranges first, then kind and weekday pattern, then the select date and
            // operation. Finally, when exception schedules exist, it cuts both schedules into the
            // date runs outside their exceptions and checks each pair recursively. An exception is
            // logged, and the result reached so far is returned.
            OverlapKind ret = OverlapKind.Nothing;

            try
            {
                // 日付チェック
                if (Src.EndDate.Date < Obj.StartDate.Date || Obj.EndDate.Date < Src.StartDate.Date)
                {
                    // Ranges are compared by date only. For example, Src on days 1 to 5 and Obj on
                    // days 6 to 10 do not touch, so the result is Nothing.
                    ret = OverlapKind.Nothing;
                    return ret;
                }

                //登録時は日時チェック
                if (isEdit == false)
                {
                    // When registering, Obj must also be running on the selected date.
                    if (select.Date < Obj.StartDate.Date || Obj.EndDate.Date < select.Date)
                    {
                        ret = OverlapKind.Nothing;
                        return ret;
                    }
                }
                //ここまできたらDateは重なっている
                ret = OverlapKind.OtherDateOverlap;

                // From here on the ranges share at least one day, so the starting result is
                // OtherDateOverlap. The blocks below may lower it to Nothing or raise it to
                // SelectDateOverlap.
                bool selectDateOverlap = false;

                // Weekday flags of both schedules, indexed 0 to 6, used by the
                // weekly-against-weekly test.
                bool[] range1 = Src.getDayOfWeekFlgs();
                bool[] range2 = Obj.getDayOfWeekFlgs();

                if (Src.Kind == TimerKind.Date && Obj.Kind == TimerKind.EveryWeek)
                {
                    // A one-date schedule collides with a weekly one only if its date falls on one
                    // of the weekly days. The reverse case below works the same way.
                    if (!Obj.getDayOfWeekScheduled(Src.StartDate.Date))
                    {   // 重なっていない
                        ret = OverlapKind.Nothing;
                        return ret;
                    }
                }

                if (Src.Kind == TimerKind.EveryWeek && Obj.Kind == TimerKind.Date)
                {
                    if (!Src.getDayOfWeekScheduled(Obj.StartDate.Date))
                    {   // 重なっていない
                        ret = OverlapKind.Nothing;
                        return ret;
                    }
                }


                #region  曜日チェック
                // A daily schedule whose end is less than seven days after its start may miss the
                // weekly days. Each of its days is tested, and the result is Nothing when none
                // matches. Longer spans contain every weekday and stay OtherDateOverlap. For
                // example, a daily schedule over three days from a Monday against a weekly
                // Saturday gives Nothing.
                if ((Src.Kind == TimerKind.EveryDay) && (Obj.Kind == TimerKind.EveryWeek))
                {
                    // 開始日時から1週間（7日後）を取得
                    DateTime checkDate1 = Src.StartDate.Date;

                    // 開始日から1週間後までの範囲の場合
                    if (checkDate1.AddDays(7) > Src.EndDate.Date)
                    {
                        for (DateTime selectDate = Src.StartDate.Date; selectDate <= Src.EndDate.Date; selectDate = selectDate.AddDays(1))
                        {
                            if (Obj.getDayOfWeekScheduled(selectDate.Date))
                            {
                                selectDateOverlap = true;
                            }
                        }

                        if (true == selectDateOverlap)
                        {
                            ret = OverlapKind.OtherDateOverlap;
                        }
                        else
                        {
                            ret = OverlapKind.Nothing;
                        }
                    }
                }
                // Same test with the roles swapped: the daily Obj's days are scanned against Src's
                // weekdays.
                if ((Src.Kind == TimerKind.EveryWeek) && (Obj.Kind == TimerKind.EveryDay))
                {
                    // 開始日時から1週間（7日後）を取得
                    DateTime checkDate1 = Obj.StartDate.Date;

                    // 開始日から1週間後までの範囲の場合
                    if (checkDate1.AddDays(7) > Obj.EndDate.Date)
                    {
                        for (DateTime selectDate = Obj.StartDate.Date; selectDate <= Obj.EndDate.Date; selectDate = selectDate.AddDays(1))
                        {
                            if (Src.getDayOfWeekScheduled(selectDate.Date))
                            {
                                selectDateOverlap = true;
                            }
                        }

                        if (true == selectDateOverlap)
                        {
                            ret = OverlapKind.OtherDateOverlap;
                        }
                        else
                        {
                            ret = OverlapKind.Nothing;
                        }
                    }
                }

                // Two weekly schedules collide when any weekday flag is set in both.
                if (Src.Kind == TimerKind.EveryWeek && Obj.Kind == TimerKind.EveryWeek)
                {
                    // パターン情報を使って，合致する曜日があるか調べる
                    for (int i = 0; i < 7; i++)
                    {
                        if (range1[i] == true && range2[i] == true)
                        {
                            selectDateOverlap = true;
                            break;
                        }
                    }

                    if (true == selectDateOverlap)
                    {
                        ret = OverlapKind.OtherDateOverlap;
                    }
                    else
                    {
                        ret = OverlapKind.Nothing;
                    }
                }

                // Refinement for the selected date. When registering and select lies outside
                // either range, the result stays OtherDateOverlap. A one-date Src then always
                // gives SelectDateOverlap.
                if ((int)ret != (int)OverlapKind.Nothing)
                {
                    //登録時は日時チェック
                    if (isEdit == false)
                    {
                        if (select.Date < Src.StartDate.Date || Src.EndDate.Date < select.Date)
                        {
                            return ret;
                        }
                        if (select.Date < Obj.StartDate.Date || Obj.EndDate.Date < select.Date)
                        {
                            return ret;
                        }
                    }

                    //日付のおためし
                    if (Src.Kind == TimerKind.Date)
                    {
                        ret = OverlapKind.SelectDateOverlap;
                    }
                    else
                    {
                        // Daily Src: against a one-date Obj the result is SelectDateOverlap.
                        // Against a daily or weekly Obj it is SelectDateOverlap when Obj runs on
                        // select, otherwise OtherDateOverlap adjusted by operation.
                        if (Src.Kind == TimerKind.EveryDay)
                        {
                            if (Obj.Kind == TimerKind.Date)
                            {
                                ret = OverlapKind.SelectDateOverlap;
                            }
                            else if (Obj.Kind == TimerKind.EveryDay)
                            {
                                if (Obj.StartDate.Date <= select.Date && select.Date <= Obj.EndDate.Date)
                                {
                                    ret = OverlapKind.SelectDateOverlap;
                                }
                                else
                                {
                                    ret = OverlapKind.OtherDateOverlap;
                                    // Operation 0 reduces the result to Nothing when select is
                                    // outside Obj's range, which always holds in this branch.
                                    // Operation 1 reduces it only when Obj ended before select, so
                                    // a collision still ahead stays OtherDateOverlap. Other values
                                    // keep OtherDateOverlap.
                                    if (0 == operation)
                                    {
                                        if (select.Date < Obj.StartDate || Obj.EndDate.Date < select.Date)
                                        {
                                            ret = OverlapKind.Nothing;
                                        }
                                    }
                                    else if (1 == operation)
                                    {
                                        if (Obj.EndDate < select.Date)
                                        {
                                            ret = OverlapKind.Nothing;
                                        }
                                    }
                                }
                            }
                            else if (Obj.Kind == TimerKind.EveryWeek)
                            {
                                if (Obj.getDayOfWeekScheduled(select.Date))
                                {
                                    if (Obj.StartDate.Date <= select.Date && select.Date <= Obj.EndDate.Date)
                                    {
                                        ret = OverlapKind.SelectDateOverlap;
                                    }
                                    else
                                    {
                                        ret = OverlapKind.OtherDateOverlap;
                                        if (0 == operation)
                                        {
                                            if (select.Date < Obj.StartDate || Obj.EndDate.Date < select.Date)
                                            {
                                                ret = OverlapKind.Nothing;
                                            }
                                        }
                                        else if (1 == operation)
                                        {
                                            if (Obj.EndDate < select.Date)
                                            {
                                                ret = OverlapKind.Nothing;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Obj does not run on select's weekday. Operation 0 gives
                                    // Nothing outright, and operation 1 gives Nothing only when
                                    // Obj has ended before select.
                                    ret = OverlapKind.OtherDateOverlap;
                                    if (0 == operation)
                                    {
                                        ret = OverlapKind.Nothing;
                                    }
                                    else if (1 == operation)
                                    {
                                        if (Obj.EndDate < select.Date)
                                        {
                                            ret = OverlapKind.Nothing;
                                        }
                                    }
                                }
                            }
                        }
                        else if (Src.Kind == TimerKind.EveryWeek)
                        {
                            // Weekly Src running on select is handled like the daily case, except
                            // that a weekly Obj not running on select triggers a forward scan for
                            // Obj's next running day.
                            if (Src.getDayOfWeekScheduled(select.Date))
                            {
                                if (Obj.Kind == TimerKind.Date)
                                {
                                    ret = OverlapKind.SelectDateOverlap;
                                }
                                else if (Obj.Kind == TimerKind.EveryDay)
                                {
                                    if (Obj.StartDate.Date <= select.Date && select.Date <= Obj.EndDate.Date)
                                    {
                                        ret = OverlapKind.SelectDateOverlap;
                                    }
                                    else
                                    {
                                        ret = OverlapKind.OtherDateOverlap;
                                        if (0 == operation)
                                        {
                                            if (select.Date < Obj.StartDate || Obj.EndDate.Date < select.Date)
                                            {
                                                ret = OverlapKind.Nothing;
                                            }
                                        }
                                        else if (1 == operation)
                                        {
                                            if (Obj.EndDate < select.Date)
                                            {
                                                ret = OverlapKind.Nothing;
                                            }
                                        }
                                    }
                                }
                                else if (Obj.Kind == TimerKind.EveryWeek)
                                {
                                    if (Obj.getDayOfWeekScheduled(select.Date))
                                    {
                                        if (Obj.StartDate.Date <= select.Date && select.Date <= Obj.EndDate.Date)
                                        {
                                            ret = OverlapKind.SelectDateOverlap;
                                        }
                                        else
                                        {
                                            ret = OverlapKind.OtherDateOverlap;
                                            if (0 == operation)
                                            {
                                                if (select.Date < Obj.StartDate || Obj.EndDate.Date < select.Date)
                                                {
                                                    ret = OverlapKind.Nothing;
                                                }
                                            }
                                            else if (1 == operation)
                                            {
                                                if (Obj.EndDate < select.Date)
                                                {
                                                    ret = OverlapKind.Nothing;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Scans forward from select, up to Obj.EndDate, for a day
                                        // Obj runs. With operation 0 only select itself is tested;
                                        // otherwise at most seven days are tested (count 0 to 6).
                                        // For example, with select on a Monday, Obj weekly on
                                        // Wednesday and operation 1, Monday and Tuesday fail and
                                        // Wednesday matches, giving OtherDateOverlap; with
                                        // operation 0, Monday fails and the result is Nothing.
                                        double count = 0d;
                                        bool check = false;
                                        for (; select.Date.AddDays(count) <= Obj.EndDate; count++)
                                        {
                                            if (Obj.getDayOfWeekScheduled(select.Date.AddDays(count)))
                                            {
                                                check = true;
                                                break;
                                            }

                                            if (0 == operation)
                                            {
                                                break;
                                            }
                                            if (7 <= count + 1)
                                            {
                                                break;
                                            }
                                        }

                                        if (true == check)
                                        {
                                            ret = OverlapKind.OtherDateOverlap;
                                        }
                                        else
                                        {
                                            ret = OverlapKind.Nothing;
                                        }
                                    }
                                }
                            }
                            else
                            {   // 開始日時の曜日が実行曜日ではない
                                // Src does not run on select's weekday. The same forward scan
                                // looks for Src's next running day instead of Obj's, still bounded
                                // by Obj.EndDate.
                                double count = 0d;
                                bool check = false;
                                for (; select.Date.AddDays(count) <= Obj.EndDate; count++)
                                {
                                    if (Src.getDayOfWeekScheduled(select.Date.AddDays(count)))
                                    {
                                        check = true;
                                        break;
                                    }

                                    if (0 == operation)
                                    {
                                        break;
                                    }
                                    if (7 <= count + 1)
                                    {
                                        break;
                                    }
                                }

                                if (check)
                                {
                                    ret = OverlapKind.OtherDateOverlap;
                                }
                                else
                                {
                                    ret = OverlapKind.Nothing;
                                }
                            }
                        }
                    }
                }

                #endregion

                // Without exception schedules on either side, the result is final.
                if( (Src.ExeptionSchedule.Count == 0) && (Obj.ExeptionSchedule.Count == 0) )
                {
                    return ret;
                }

                // もし片方が除外スケジュールの場合は 範囲外を調べて除外かどうか判定する（憶測）
                if (Obj.ExeptionSchedule.Count == 1 &&
                    Obj.ExeptionSchedule[0].StartDate.Date == Obj.StartDate.Date && Obj.ExeptionSchedule[0].EndDate.Date == Obj.EndDate.Date)
                {
                    // 日付指定の場合は被らないことにしてしまう
                    ret = OverlapKind.Nothing;
                    // Obj has a single exception covering its whole date range, so it never runs
                    // and the result is Nothing.
                    return ret;
                }
                else if (Src.ExeptionSchedule.Count == 1 &&
                    Src.ExeptionSchedule[0].StartDate.Date == Src.StartDate.Date && Src.ExeptionSchedule[0].EndDate.Date == Src.EndDate.Date)
                {
                    // Src is fully excepted the same way. If Obj has no exceptions, the result
                    // becomes OtherDateOverlap, or SelectDateOverlap returned at once when select
                    // lies inside Src's range.
                    if (Obj.ExeptionSchedule.Count == 0)   // どちらか一方
                    {
                        // 片方端っこを見て除外扱いとなってしまう場合,被っていると誤判定してしまうため念入り
                        ret = OverlapKind.OtherDateOverlap;       // ここでOverlapKind.SelectDateOverlapにしてしまうと, 被るスケジュールがあるにも関わず登録することが出来るため
                        if (Src.StartDate.Date <= select.Date && select.Date <= Src.EndDate.Date)
                        {
                            ret = OverlapKind.SelectDateOverlap;
                            return ret;
                        }
                    }

                    // With operation 2 and a Src that is not a one-date schedule, the result
                    // reached so far is returned here. Otherwise the run checks below go ahead.
                    if (Src.Kind != TimerKind.Date && operation == 2)
                    {
                        return ret; // どちらか一方ではない場合は、日付指定以外のスケジュール実施は例外的に4.0を踏襲して無条件OKとする
                    }
                }


                //除外日付が設定されている場合のチェック処理
                //時間は判定済みだからここは日付かな
                ScheduleInfo spiltSrc = new ScheduleInfo
                {
                    StartDate = Src.StartDate,
                    Kind = Src.Kind,
                    DayOfWeek = Src.DayOfWeek,
                    UniqueID = Src.UniqueID
                };

                // The working copies used for the run checks carry start date, kind, weekday
                // pattern and ID. No Time is set on them, and no ExeptionSchedule entries are
                // copied into them.
                ScheduleInfo spiltObj = new ScheduleInfo
                {
                    StartDate = Obj.StartDate,
                    Kind = Obj.Kind,
                    DayOfWeek = Obj.DayOfWeek,
                    UniqueID = Obj.UniqueID
                };

                // 片方が除外スケジュールの場合
                if (Src.ExeptionSchedule.Count == 0)
                {
                    // Only Obj has exceptions. Obj is cut into the runs between its exceptions,
                    // taken in list order, and each run is checked against the whole Src; the
                    // first SelectDateOverlap is returned. An exception starting on Obj's start
                    // day moves the run start past its end, and any other exception ends the
                    // current run the day before it starts. For example, Obj on days 1 to 10 with
                    // an exception on days 4 to 5 gives runs 1 to 3 and 6 to 10.
                    spiltSrc.EndDate = Src.EndDate;
                    for (int i = 0; i <= Obj.ExeptionSchedule.Count; i++)
                    {
                        if (i < Obj.ExeptionSchedule.Count)
                        {
                            if (Obj.ExeptionSchedule[i].StartDate.Date == Obj.StartDate.Date)
                            {
                                spiltObj.StartDate = Obj.ExeptionSchedule[i].EndDate.Date;
                                if (!(spiltObj.StartDate.Date < Obj.EndDate.Date))
                                {
                                    continue;  // 除外日が終了日と合致した場合には無視する
                                }
                                spiltObj.StartDate = spiltObj.StartDate.AddDays(1);    // スケジュールが重なっている場合もあるかもしれないのでその日の翌日から
                                continue;
                            }
                            else
                            {
                                spiltObj.EndDate = Obj.ExeptionSchedule[i].StartDate.Date;
                                if (spiltObj.EndDate.Date > Obj.StartDate.Date)
                                {
                                    spiltObj.EndDate = spiltObj.EndDate.AddDays(-1);
                                }
                            }
                        }
                        else
                        {
                            spiltObj.EndDate = Obj.EndDate;
                        }
                        ret = checkOverlapCore(spiltSrc, spiltObj, select, isEdit, operation);
                        if (ret == OverlapKind.SelectDateOverlap)
                        {
                            return ret;
                        }

                        // The next run begins the day after this exception ends. An exception
                        // ending exactly on Obj's end day stops the loop, so no tail run is
                        // checked.
                        if (i < Obj.ExeptionSchedule.Count)
                        {
                            spiltObj.StartDate = Obj.ExeptionSchedule[i].EndDate.Date;
                            if (spiltObj.StartDate.Date < Obj.EndDate.Date)
                            {
                                spiltObj.StartDate = spiltObj.StartDate.AddDays(1);    // スケジュールが重なっている場合もあるかもしれないのでその日の翌日から
                            }
                            else if (spiltObj.StartDate.Date == Obj.EndDate.Date)
                            {
                                break;      // break out of for.
                            }
                        }
                    }
                }
                else if (Obj.ExeptionSchedule.Count == 0)
                {
                    // Only Src has exceptions. The same cutting is applied to Src, and each run is
                    // checked against the whole Obj.
                    spiltObj.EndDate = Obj.EndDate;
                    // 片方が除外スケジュールの場合
                    for (int i = 0; i <= Src.ExeptionSchedule.Count; i++)
                    {
                        if (i < Src.ExeptionSchedule.Count)
                        {
                            if (Src.ExeptionSchedule[i].StartDate.Date == Src.StartDate.Date)
                            {
                                spiltSrc.StartDate = Src.ExeptionSchedule[i].EndDate.Date;
                                if (!(spiltSrc.StartDate.Date < Src.EndDate.Date))
                                {
                                    continue;  // 除外日が終了日と合致した場合には無視する
                                }
                                spiltSrc.StartDate = spiltSrc.StartDate.AddDays(1);
                                continue;
                            }
                            else
                            {
                                spiltSrc.EndDate = Src.ExeptionSchedule[i].StartDate.Date;
                                if (spiltSrc.EndDate.Date > Src.StartDate.Date)
                                {
                                    spiltSrc.EndDate = spiltSrc.EndDate.AddDays(-1);
                                }
                            }
                        }
                        else
                        {
                            spiltSrc.EndDate = Src.EndDate;
                        }
                        ret = checkOverlapCore(spiltSrc, spiltObj, select, isEdit, operation);
                        if (ret == OverlapKind.SelectDateOverlap)
                        {
                            return ret;
                        }

                        if (i < Src.ExeptionSchedule.Count)
                        {
                            spiltSrc.StartDate = Src.ExeptionSchedule[i].EndDate.Date;
                            if (spiltSrc.StartDate.Date < Src.EndDate.Date)
                            {
                                spiltSrc.StartDate = spiltSrc.StartDate.AddDays(1);
                            }
                            else if (spiltSrc.StartDate.Date == Src.EndDate.Date)
                            {
                                break;      // break out of for.
                            }
                        }
                    }
                }
                else
                {
                    // Both have exceptions. For each run of Src, every run of Obj is checked. The
                    // first SelectDateOverlap ends the whole check; otherwise the result of the
                    // last pair checked is returned.
                    for (int j = 0; j <= Src.ExeptionSchedule.Count; j++)
                    {
                        if (j < Src.ExeptionSchedule.Count)
                        {
                            if (Src.ExeptionSchedule[j].StartDate.Date == Src.StartDate.Date)
                            {
                                spiltSrc.StartDate = Src.ExeptionSchedule[j].EndDate.Date;
                                if (!(spiltSrc.StartDate.Date < Src.EndDate.Date))
                                {
                                    continue;  // 除外日が終了日と合致した場合には無視する
                                }
                                spiltSrc.StartDate = spiltSrc.StartDate.AddDays(1);
                                continue;
                            }
                            else
                            {
                                spiltSrc.EndDate = Src.ExeptionSchedule[j].StartDate.Date;
                                if (spiltSrc.EndDate.Date > Src.StartDate.Date)
                                {
                                    spiltSrc.EndDate = spiltSrc.EndDate.AddDays(-1);
                                }
                            }
                        }
                        else
                        {
                            spiltSrc.EndDate = Src.EndDate;
                        }
                        // 通常スケジュールが完成したら、重なりスケジュールと判定する
                        for (int i = 0; i <= Obj.ExeptionSchedule.Count; i++)
                        {
                            if (i < Obj.ExeptionSchedule.Count)
                            {
                                if (Obj.ExeptionSchedule[i].StartDate.Date == Obj.StartDate.Date)
                                {
                                    spiltObj.StartDate = Obj.ExeptionSchedule[i].EndDate.Date;
                                    if (!(spiltObj.StartDate.Date < Obj.EndDate.Date))
                                    {
                                        continue;  // 除外日が終了日と合致した場合には無視する
                                    }
                                    spiltObj.StartDate = spiltObj.StartDate.AddDays(1);
                                    continue;
                                }
                                else
                                {
                                    spiltObj.EndDate = Obj.ExeptionSchedule[i].StartDate.Date;
                                    if (spiltObj.EndDate.Date > Obj.StartDate.Date)
                                    {
                                        spiltObj.EndDate = spiltObj.EndDate.AddDays(-1);
                                    }
                                }
                            }
                            else
                            {
                                spiltObj.EndDate = Obj.EndDate;
                            }
                            
                            ret = checkOverlapCore(spiltSrc, spiltObj, select, isEdit, operation);
                            if (ret == OverlapKind.SelectDateOverlap)
                            {
                                return ret;
                            }

                            if (i < Obj.ExeptionSchedule.Count)
                            {
                                spiltObj.StartDate = Obj.ExeptionSchedule[i].EndDate.Date;
                                if (spiltObj.StartDate.Date < Obj.EndDate.Date)
                                {
                                    spiltObj.StartDate = spiltObj.StartDate.AddDays(1);
                                }
                                else if (spiltObj.StartDate.Date == Obj.EndDate.Date)
                                {
                                    break;      // break out of for.
                                }
                            }
                        }
                        // Reset so the next Src run walks Obj's runs from the beginning again.
                        // EndDate needs no reset, because each inner iteration sets it.
                        spiltObj.StartDate = Obj.StartDate;

                        if (j < Src.ExeptionSchedule.Count)
                        {
                            spiltSrc.StartDate = Src.ExeptionSchedule[j].EndDate.Date;
                            if (spiltSrc.StartDate.Date < Src.EndDate.Date)
                            {
                                spiltSrc.StartDate = spiltSrc.StartDate.AddDays(1);
                            }
                            else if (spiltSrc.StartDate.Date == Src.EndDate.Date)
                            {
                                break;      // break out of for.
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The result reached before the exception is returned. The log goes to the
                // schedule category.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_SCHEDULE, LOG_LEVEL.LOG_LEVEL_ERROR, "Schedule Overlap Check Error", ex);
            }

            return ret;
        }
        #region 機能によるDB排他処理

        /// <summary>
        /// 機能によるDB操作開始処理
        /// </summary>
        public bool RequestDemandDBBackGroundProcessStop(bool lockStautsStopped)
        {
            // Forwards the request and its flag unchanged to DataBaseMgr and returns its result.
            // It is paired with RequestDemandDBBackGroundProcessStart below.
            return DataBaseMgr.RequestDemandDBBackGroundProcessStop(lockStautsStopped);
        }

        /// <summary>
        /// 機能によるDB操作終了処理
        /// </summary>
        public void RequestDemandDBBackGroundProcessStart(bool unlockStautsStopped, bool writeQueueAllDatas = true)
        {
            // Forwards both flags unchanged. writeQueueAllDatas defaults to true.
            DataBaseMgr.RequestDemandDBBackGroundProcessStart(unlockStautsStopped, writeQueueAllDatas);
        }

        #endregion

        #region プロジェクタLog(ErrorLog,UsageLog)の文字列変換(暗号化/復号)
        public string DBEncryptStringForProjectorLog(string text)
        {
            // Forwards the text unchanged to DataBaseMgr.DBEncryptStringForProjectorLog and
            // returns its result.
            return DataBaseMgr.DBEncryptStringForProjectorLog(text);
        }
        #endregion
    }
}
