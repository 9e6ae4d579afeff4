/*
 * Serves as the single entry point the UI uses to reach the database, projector communication,
 * firmware scheduling and update-server features. One shared instance owns the managers and keeps
 * the projector tree rooted at NodeRootItem, which polling, CSV export, firmware jobs and
 * slot-source handling all read. Startup calls Initialize to open the database,
 * LoadMonitorSettingData to build the tree and firmware lists, then LoadMonitorNodeData to start
 * communication. UnInitialize reverses these steps. Firmware schedules live both in
 * FWUpdateScheduleNodeItems and the database, and the schedule manager calls back into
 * FWUpdateScRunCommunication to run each job.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Text;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using System.Collections.ObjectModel;

using GaldaLix.Common;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.Model.Data.MonitorVer400;
using GaldaLix.Model.Communication.UpdateWebServer;

using GaldaLix.ViewModel;
using System.Data.SqlTypes;

namespace GaldaLix.Model
{
	/// <summary>
	///		Easy MP Monitorの各機能を呼び出すためのメソッドをまとめたクラスです
	/// </summary>
	class MonitorEngine
	{
		/// <summary>
		/// Built when the type is first used, so every caller shares one engine. The Engine
		/// property returns this same object, and code in this class uses both names for it.
		/// </summary>
		public static MonitorEngine engine = new MonitorEngine();

		#region 定義

		/// <summary>
		/// プラグイン起動コマンド文字数(byte)
		/// </summary>
		public const int PLUGIN_COMMAND_SIZE = 256;

		/// <summary>
		/// DALRETRO_MKSC.exe
		/// </summary>
		public const string MkSCModuleName = "DALRETRO_MKSC.exe";

		/// <summary>
		/// DB使用不可:不明なエラー
		/// </summary>
		public const int FUNC_NG_DB_UNDEFINED = -999;

		/// <summary>
		/// DB使用不可:複数同時起動エラー
		/// </summary>
		public const int FUNC_NG_DB_MULTIDB_CHECK = -10;

		/// <summary>
		/// DB使用不可:DBバージョンアップ異常
		/// </summary>
		public const int FUNC_NG_DB_VERSIONUP = -9;

		/// <summary>
		/// DB使用不可:ファイルが存在しない
		/// </summary>
		public const int FUNC_NG_DB_FILE = -8;

		/// <summary>
		/// DB使用不可:暗号化解除失敗
		/// </summary>
		public const int FUNC_NG_DB_PASSWORD = -7;

		/// <summary>
		/// DB使用不可:ファイル形式が不正
		/// </summary>
		public const int FUNC_NG_DB_FORMAT = -6;

		/// <summary>
		/// DB使用不可:ファイルオープンタイムアウト
		/// </summary>
		public const int FUNC_NG_DB_OPEN_TIMEOUT = -5;

		/// <summary>
		/// DB使用不可:ファイルに格納されているデータが不正
		/// </summary>
		public const int FUNC_NG_DB_PRODUCT = -4;

		/// <summary>
		/// DB使用不可:ファイルの読み込みエラーorライブラリのロードに失敗
		/// </summary>
		public const int FUNC_NG_DB_OPEN = -3;

		/// <summary>
		/// DB使用不可:内部システムエラー
		/// </summary>
		public const int FUNC_NG_DB_INITIALIZATION = -2;

		/// <summary>
		/// 起動不可
		/// </summary>
		public const int FUNC_NG = -1;

		/// <summary>
		/// DB使用可
		/// </summary>
		public const int FUNC_OK = 1;

		/// <summary>
		/// DB使用可:前バージョン(monitor4)インポート実行.インポートされるデータはない旨の表示を行う.
		/// </summary>
		public const int FUNC_OK_IMPORTLOG_NOTHING_OUTPUT = 2;

		/// <summary>
		/// DB使用可:前バージョン(monitor4)インポート実行不要
		/// </summary>
		public const int FUNC_OK_IMPORTLOG_UNNECESSARY = 3;

		/// <summary>
		/// DB使用可:古い開発版DB削除
		/// </summary>
		public const int FUNC_DEVELOPMENT_DB_INITIALIZATION = 4;

		#endregion

		#region メンバー

		/// <summary>
		/// 初期化完了しているかどうか
		/// </summary>
		private bool isInitialize = false;
		/// <summary>
		/// 通信初期化完了しているかどうか
		/// </summary>
		private bool isInitializeCommunication = false;

		/// <summary>
		/// Monitorをアプリケーション終了でメモリからの開放をおこなう必要があるか管理するフラグ。
		/// </summary>
		public bool m_bAppEndFlg = false;

		/// <summary>
		/// データ管理
		/// </summary>
		public MonitorDataMgr DataMgr = new MonitorDataMgr();

		/// <summary>
		/// 通信管理
		/// </summary>
		public MonitorCommunicationMgr Communication = new MonitorCommunicationMgr();

		/// <summary>
		/// ネットワークアダプター管理
		/// </summary>
		public NetworkAdapterMgr NetworkAdapter = new NetworkAdapterMgr();

		/// <summary>
		/// スケジュール管理
		/// </summary>
		public MonitorScheduleMgr ScheduleMgr = new MonitorScheduleMgr();

		/// <summary>
		/// FW更新スケジュール管理
		/// </summary>
		public MonitorFWUpdateScheduleMgr FWUpdateScheduleMgr = new MonitorFWUpdateScheduleMgr();

		/// <summary>
		/// ログコレクション管理
		/// </summary>
		public LogCollectionMgr FWUpdateWebLogCollectionMgr = new LogCollectionMgr();

		/// <summary>
		/// エージェント識別子
		/// </summary>
		public string AgentIdentifier = "";

		/// <summary>
		/// 監視ツリーのノードリスト
		/// </summary>
		public ObservableCollection<NodeItemData> MonitorNodeItems = new ObservableCollection<NodeItemData>();

		/// <summary>
		/// 最後にデータベース最適化を実施した日時
		/// </summary>
		private DateTime LastOptimizationDate = DateTime.Now;

		/// <summary>
		/// 履歴読込のロック用オブジェクト
		/// </summary>
		private object ObjectLockLoadHistory = new object();

		/// <summary>
		/// 履歴読込中かどうか
		/// </summary>
		private static bool IsLockedLoadHistory = false;

		#endregion

		#region MkSCメソッド

		/// <summary>
		///  Create（小文字<c>-c</c>）
		/// </summary>
		private const string CMD_CREATE = "-c";
		/// <summary>
		///  Delete（小文字<c>-d</c>）
		/// </summary>
		private const string CMD_DELETE = "-d";

		/// <summary>
		/// ファイルオフセット
		/// </summary>
		private const int SIZE_OFFSET = 4;

		// シンボリリンクメーカーのMMF管理名
		private const string MMF_ID = "GaldaLix_SCMapFile";

		// MMFサイズ
		private const int SIZE_MMF = 3128;

		// スタートアップのショートカット存在フラグ；ショートカット生成時のみ有効にしている
		private bool bSCExist = false;

		// MMFファイル
		private MemoryMappedFile mmf;
		#endregion

		#region プロジェクター機器情報メソッド
		/// <summary>
		/// ルートノードアイテム
		/// </summary>
		public NodeItemData NodeRootItem;
		/// <summary>
		/// グループに属していない機器ビュー用の仮想グループ
		/// </summary>
		public NodeItemData NodeNonGroup;

		#endregion

		#region 監視タイマー

		/// <summary>
		/// 監視タイマー
		/// </summary>
		private System.Timers.Timer MonitorPollingTimer = null;

		/// <summary>
		/// データベース使用容量を減らすタイマー
		/// </summary>
		private System.Timers.Timer OptimizationDBTimer = null;

		#endregion

		#region FW更新機能

		/// <summary>
		/// スケジュール登録上限件数
		/// </summary>
		public const int FWUpdateScheduleRegistMax = 500;

		/// <summary>
		/// スロットソース機器上限登録件数
		/// </summary>
		private const int SlotSourceProjectorRegistMax = 32;

		#region FW更新スケジュールリスト

		/// <summary>
		/// FW更新スケジュールリスト
		/// </summary>
		public ObservableCollection<FWUpdateScheduleItemData> FWUpdateScheduleNodeItems = new ObservableCollection<FWUpdateScheduleItemData>();

		#endregion

		#region FWUpdateLatest

		/// <summary>
		/// FWUpdateLatestを使用するか、判定ステータスが変更した場合に発生するイベントデリゲート。
		/// </summary>
		/// <param name="isFWLatest"></param>
		public delegate void FWUpdateLatestChangeStatusDelegate(bool isFWLatest);
		/// <summary>
		/// FWUpdateLatestを使用するか、判定ステータスが変更した場合に発生するイベント。
		/// </summary>
		public event FWUpdateLatestChangeStatusDelegate FWUpdateLatestChangeStatusEvent = delegate { };

		/// <summary>
		/// 最新ファームウェア更新情報リスト
		/// </summary>
		private List<GaldaLix.Model.Data.info.FWLatestInfo> FWUpdateLatestFWDataList = new List<GaldaLix.Model.Data.info.FWLatestInfo>();

		/// <summary>
		/// Static, so only one SmfFwFileAnalysis extraction runs at a time across all instances and
		/// threads. Each run creates and deletes its own temporary folder while holding this lock.
		/// </summary>
		private static object lockSmfFwFileAnalysis = new object();
		#endregion
		#endregion

		#region スロットソース制御

		/// <summary>
		/// スロットソースを取り扱うためのクラス
		/// </summary>
		public class SlotSourceItem {
			/// <summary>ユニークID</summary>
			public int ID;
			/// <summary>Paramデータ(HEX文字)</summary>
			public string Param;
			/// <summary>投影機からの取得名(EN)</summary>
			public string OrgName;

			/// <summary>画面表示用名称</summary>
			public string Name {
				// Computed from OrgName on every read, so it follows the current resource language
				// and no translated copy is stored.
				get {
					return ConvertOrgNameToName(OrgName);
				}
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="id"></param>
			/// <param name="param"></param>
			/// <param name="orgName"></param>
			public SlotSourceItem(int id, string param, string orgName) {
				// Used by SlotSourceRegist once the database has assigned the ID. The param is
				// kept as the hex text that was received and orgName is kept unchanged.
				ID = id;
				Param = param;
				OrgName = orgName;
			}
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SlotSourceItem() {

			}

			/// <summary>
			/// OrgNameをName用に変換します。
			/// </summary>
			/// <param name="orgName"></param>
			/// <returns></returns>
			public static string ConvertOrgNameToName(string orgName) {
				// 名称の場合は国際化する(必要に応じて拡張する)
				string name = orgName;
				// The else-if means at most one of Computer or Whiteboard is replaced. For example
				// "Computer^1" becomes "Computer 1" and then the localised computer word followed
				// by " 1". A null orgName throws here.
				name = orgName.Replace("^", " "); // ^は空白に変換
				if (name.Contains("Computer")) {
					name = name.Replace("Computer", Properties.Resources.LOC_INPUTSOURCE_COMPUTER); // 国際化
				} else if (name.Contains("Whiteboard")) {
					name = name.Replace("Whiteboard", Properties.Resources.LOC_INPUTSOURCE_WHITEBOARD); // 国際化
				}
				return name;
			}
		}


		/// <summary>
		/// スロットソースリスト
		/// </summary>
		private List<SlotSourceItem> SlotSourceItems = new List<SlotSourceItem>();

		#endregion



		#region MonitorEngine関数

		/// <summary>
		/// Runs UnInitialize when the finalizer executes. UnInitialize checks its own flags, so if
		/// an explicit call already shut things down, nothing is done twice.
		/// </summary>
		~MonitorEngine()
		{
			this.UnInitialize();
		}

		public static MonitorEngine Engine
		{
			get { return MonitorEngine.engine; }
		}

		
		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <returns></returns>
		#region 初期化
		public int Initialize()
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "Initialize");

			//起動オプション(/DebugLog)のデバッグログ出力設定
			if (Application.Current is App app)
			{
				// The debug-log flag is applied on every call and before DataMgr.Initialize runs,
				// taking its value from the App's startup option.
				this.SetDebugLogOutputFlag(app.DebugLogOutputFlg);
			}

			if (!this.isInitialize)
			{
				// Only FUNC_OK starts the one-minute optimisation timer and sets isInitialize.
				// Every other result returns early, so the End trace is not written on failure and
				// a later call tries to open the database again.
				int ret = this.DataMgr.Initialize();
				if (ret == FUNC_OK)
				{
					//DB使用可能
					this.OptimizationDBTimerStart();
					this.isInitialize = true;
				}
				else
				{
					// Open timeout and open failure are both reported as FUNC_NG_DB_OPEN.
					// FUNC_DEVELOPMENT_DB_INITIALIZATION passes through but leaves isInitialize
					// false. FUNC_NG_DB_PASSWORD, the import codes 2 and 3, and any other value
					// fall to FUNC_NG_DB_UNDEFINED.
					switch (ret)
					{
						case FUNC_NG:
							return MonitorEngine.FUNC_NG;
						case FUNC_NG_DB_MULTIDB_CHECK:
							return MonitorEngine.FUNC_NG_DB_MULTIDB_CHECK;
						case FUNC_NG_DB_FILE:
							return MonitorEngine.FUNC_NG_DB_FILE;
						case FUNC_NG_DB_OPEN_TIMEOUT:
						case FUNC_NG_DB_OPEN:
							return MonitorEngine.FUNC_NG_DB_OPEN;
						case FUNC_NG_DB_FORMAT:
							return MonitorEngine.FUNC_NG_DB_FORMAT;
						case FUNC_NG_DB_PRODUCT:
							return MonitorEngine.FUNC_NG_DB_PRODUCT;
						case FUNC_NG_DB_VERSIONUP:
							return MonitorEngine.FUNC_NG_DB_VERSIONUP;
						case FUNC_NG_DB_INITIALIZATION:
							return MonitorEngine.FUNC_NG_DB_INITIALIZATION;
						case FUNC_DEVELOPMENT_DB_INITIALIZATION:
							return MonitorEngine.FUNC_DEVELOPMENT_DB_INITIALIZATION;
						default:
							return MonitorEngine.FUNC_NG_DB_UNDEFINED;
					}
				}
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "Initialize");

			return MonitorEngine.FUNC_OK;
		}

		/// <summary>
		/// 通信の初期化をしない場合に利用する。
		/// </summary>
		/// <returns></returns>
		public int InitializeCommunication()
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "InitializeCommunication");

			// The flag makes the whole setup run once. Later calls only write the trace lines, and
			// the method returns FUNC_OK in every case.
			if (!this.isInitializeCommunication)
			{
				this.NetworkAdapter.EnumNetworkAdapterInfo();
				this.Communication.Initialize();
				this.ScheduleMgr.Initialize();
				this.FWUpdateScheduleMgr.Initialize();
				// This subscription is how the firmware schedule manager runs its jobs: each due
				// item is handed to FWUpdateScRunCommunication. The guard above keeps the handler
				// from being attached twice.
				this.FWUpdateScheduleMgr.ScheduleRunEvent += FWUpdateScRunCommunication;
				this.FWUpdateWebLogCollectionMgr.Initialize();
				this.isInitializeCommunication = true;
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "InitializeCommunication");

			return MonitorEngine.FUNC_OK;
		}

		public void UnInitialize()
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "UnInitialize");

			//通信の終了処理
			if (this.isInitializeCommunication == true)
			{
				//アプリケーション終了中であることを各スレッドへ通知する
				this.m_bAppEndFlg = true;
				// m_bAppEndFlg is raised before anything is torn down. Every projector the root
				// reports is then removed from watching, and only after that are the polling timer
				// and managers stopped. This loop reads NodeRootItem, which NodeItemInitializeData
				// creates.
				foreach (NodeItemData item in NodeRootItem.NodesProjector.ToList())
				{
					this.Communication.RemoveWatchProjector(item.ID);
				}
				// Polling stops before the managers shut down. Clearing the flag afterwards makes
				// a second UnInitialize skip this block.
				this.MonitorPollingTimerEnd();
				this.FWUpdateScheduleMgr.UnInitialize();
				this.FWUpdateWebLogCollectionMgr.UnInitialize();
				this.Communication.UnInitialize();
				this.ScheduleMgr.UnInitialize();
				this.isInitializeCommunication = false;
			}

			//データベースの終了処理
			if (this.isInitialize == true)
			{
				// The database is closed after communication has shut down, and the optimisation
				// timer is stopped only after the database is closed.
				this.DataMgr.UnInitialize();
				this.OptimizationDBTimerStop();
				this.isInitialize = false;
			}

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "UnInitialize");
		}

		#endregion

		/// <summary>
		/// モニタの設定値を取得して、監視タイマーを開始します。
		/// </summary>
		/// <returns></returns>
		public void LoadMonitorSettingData()
		{
			// The order matters. Settings load first, then the tree is built from
			// DataMgr.ItemInfos. The firmware schedule and latest-firmware steps look projectors
			// up in that tree, so they must come after it. The agent identifier is read last.
			this.DataMgr.LoadMonitorSettingData();
			this.NodeItemInitializeData();
			this.FWUpdateScInitialize();
			this.FWUpdateLatestInitialize();
			ReadRegKeyProjectorApps();
		}

		/// <summary>
		/// モニタツリーの初期処理を実施します。
		/// </summary>
		public void LoadMonitorNodeData()
		{
			// Slot sources load on one pool thread while communication starts on another, and the
			// caller blocks until both finish. Mail settings are pushed only after
			// InitializeCommunication in the same task. An exception in either task surfaces from
			// WaitAll as an AggregateException.
			var taskA = Task.Run(() => { this.SlotSourceInitialize(); });
			var taskB = Task.Run(() => { this.InitializeCommunication(); this.SendMailSettingUpdate(); this.SendMailNotificationSettings(); });
			Task.WaitAll(taskA, taskB);
		} 


		/// <summary>
		///  モニター設定のインポート処理です。
		/// </summary>
		/// <returns>
		/// ImportMonitor400ResultLogFlag = -1：インポートエラー
		/// ImportMonitor400ResultLogFlag =  1：DB操作エラー
		/// ImportMonitor400ResultLogFlag =  2：インポート対象データなし
		/// ImportMonitor400ResultLogFlag =  3：インポート済み
		/// </returns>
		public int ImportMonitorV400SettingData()
		{
			// Starts as FUNC_NG, so an exception or an unexpected path reports failure.
			int retFlag = GaldaLix.Model.MonitorEngine.FUNC_NG;

			try
			{

				// An imported flag ends the method at once, before the shortcut removal below is
				// attempted.
				if (this.DataMgr.GetMonitorV400ImportedFlag())
				{
					//物理的にはインポートされているが、念のための二重インポート防止処理。
					return GaldaLix.Model.MonitorEngine.FUNC_OK_IMPORTLOG_UNNECESSARY;
				}

				// v4.0移行時のショートカットを削除;移行先がない場合は現在のショートカットと同じなので、当該ショートカットを消してはいけない
				string monitorV400DisplayName = Monitor400RegistryAccess.GetMonitorV400DisplayName();
				// A null display name skips the shortcut step. Otherwise ".lnk" is appended and
				// CreateStartUp runs in delete mode. Its failure is only logged, and the data
				// import still goes ahead.
				if (monitorV400DisplayName != null)
				{
					monitorV400DisplayName += ".lnk";
					if (!this.CreateStartUp(monitorV400DisplayName, false))
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_MKSC, LOG_LEVEL.LOG_LEVEL_ERROR, "Shortcut delete failed!!", "ImportMonitorV400SettingData");
					}
				}

				StringBuilder importLog = new StringBuilder();
				// Maps DataMgr's result: -1 and any unknown value to FUNC_NG, 1 to FUNC_OK, 2 to
				// FUNC_OK_IMPORTLOG_NOTHING_OUTPUT and 3 to FUNC_OK_IMPORTLOG_UNNECESSARY.
				switch (this.DataMgr.ImportV400Data(ref importLog))
				{
					case -1: // インポートエラー
						retFlag = GaldaLix.Model.MonitorEngine.FUNC_NG;
						break;
					case 1: // インポート成功
						retFlag = GaldaLix.Model.MonitorEngine.FUNC_OK;
						break;
					case 2: // インポート対象データなし
						retFlag = GaldaLix.Model.MonitorEngine.FUNC_OK_IMPORTLOG_NOTHING_OUTPUT;
						break;
					case 3: // インポート処理実行済み
						retFlag = GaldaLix.Model.MonitorEngine.FUNC_OK_IMPORTLOG_UNNECESSARY;
						break;
					default:
						retFlag = GaldaLix.Model.MonitorEngine.FUNC_NG;
						break;
				}
			}
			catch (Exception ex)
			{
				//インポート異常
				retFlag = GaldaLix.Model.MonitorEngine.FUNC_NG;
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("MonitorEngine MonitorV400SettingDataImport Error. Exception Error[{0}]",
					ex.ToString()), "ImportMonitorV400SettingData");
			}

			return retFlag;
		}

		/// <summary>
		///  モニタ設定のインポート結果を表示する。
		/// </summary>
		/// <returns></returns>
		public void ImportMonitorV400ShowResultLog()
		{
			// The log file is ImportLog.txt in the application data folder and is opened through
			// Tools.ProcessExecute. If it cannot be opened, that is only logged. The cast requires
			// Application.Current to be an App.
			string importlogfilePath = ((App)Application.Current).Monitor5AppDataFolder + @"\ImportLog.txt";
			if (!MonitorEngine.ProcessExecute(importlogfilePath))
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, String.Format("Cannot open {0}", importlogfilePath), "ImportMonitorV400ShowResultLog");
			}
		}

		/// <summary>
		/// モニターアプリバスワードの設定設定処理を実施します。
		/// </summary>
		/// <param name="password">
		///		設定するパスワード。
		///		スペースは除外して利用してください。
		/// </param>
		/// <returns></returns>
		public bool SetApplicationPassword(string password)
		{
			// Any exception from DataMgr is turned into false, so callers only ever see true or
			// false.
			bool ret = false;
			try
			{
				ret = this.DataMgr.SetApplicationPassword(password);
			}
			catch
			{
				ret = false;
			}

			return ret;
		}


		public bool GetItemInfo(int uniqueID, ref ItemInfo itemInfo)
		{
			// Looks the item up by ID in DataMgr's cached dictionary, not in the tree.
			return this.DataMgr.GetItemInfoDictionary(uniqueID, ref itemInfo);
		}

		public bool IsProjector(int uniqueID)
		{
			return this.DataMgr.IsProjector(uniqueID);
		}

		public static bool ProcessExecute(string FileName)
		{
			// Static wrapper around Tools.ProcessExecute. This file uses it to open the import
			// log, start the shortcut helper and show release notes.
			return Tools.ProcessExecute(FileName);
		}

		#region スタートアップ制御メソッド

		/// <summary>
		///     スタートアップに登録して、プログラム起動とともにアプリケーションを実行します。
		/// </summary>
		public bool CreateStartUp(string lnkName, bool create = true)
		{
			// The existence of the shortcut in the all-users Startup folder decides what happens.
			// Create mode builds a -c command only when the shortcut is absent, and delete mode
			// builds a -d command only when it is present. Any other case leaves strCmd null, and
			// false is returned even though the shortcut is already in the wanted state.
			bool retFlag = false;

			string sourceFile = null;
			string linkFile   = null;
			// iconFile stays null, so the create command ends with an empty quoted argument "".
			string iconFile   = null;

			// 実行ファイル名を取得する
			sourceFile = Path.GetFullPath(System.Environment.GetCommandLineArgs()[0]);

			// 全ユーザスタートフォルダ直下のパスを取得
			linkFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartup) + "\\" + lnkName;

			// ショートカットの存在チェック
			bSCExist = System.IO.File.Exists(linkFile);

			// 作成/削除する場合のコマンドラインを組み立てる
			string strCmd = null;
			if (create)
			{
				// 作成時コマンドラインを生成
				if (!bSCExist)
				{
					// Example: lnkName App.lnk with executable C:\x\a.exe produces -c "App.lnk"
					// "C:\x\a.exe" "".
					strCmd = CMD_CREATE + " \"" + lnkName + "\" \"" + sourceFile + "\" \"" + iconFile + "\"";
				}
			}
			else
			{
				// 削除時コマンドラインを生成
				if (bSCExist)
				{
					// Example: lnkName App.lnk produces -d "App.lnk".
					strCmd = CMD_DELETE + " \"" + lnkName + "\"";
				}
			}

			// コマンドラインの作成に成功した場合のみ、SlnkMakerを実行する
			if (strCmd != null && createMMF(strCmd))
			{
				// The helper is started without arguments, so the command reaches it only through
				// the named mapping written by createMMF. That is why the mapping must be written
				// successfully before runMkSC.
				if (runMkSC())
				{
					// 処理ok
					retFlag = true;
				}
			}

			return retFlag;
		}

		/// <summary>
		/// DALRETRO_MKSC.exeを実行する。
		/// </summary>
		/// <returns></returns>
		private bool runMkSC()
		{

			// Looks for MkSCModuleName in the directory of command-line argument 0. Returns false
			// when the file is absent or cannot be started. Only IOException is caught here; any
			// other exception reaches the caller.
			bool bRet = false;

			try
			{

				// 実行ファイルのあるディレクトリを取得する
				string strExeFolder = System.IO.Path.GetDirectoryName(System.Environment.GetCommandLineArgs()[0]);

				// 実行ファイルのパスを作成する
				strExeFolder += "\\" + MkSCModuleName;

				// 該当ファイルの存在チェック
				if (!File.Exists(strExeFolder))
				{
					return bRet;
				}

				// プロセス実行
				if(!MonitorEngine.ProcessExecute(strExeFolder))
				{
					return bRet;
				}
				// プロセス実行正常終了
				bRet = true;
			}
			catch (IOException ex)
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_MKSC, LOG_LEVEL.LOG_LEVEL_ERROR,
					String.Format("Exception Error({0})!!", ex.ToString()), "runMkSC");
			}

			return bRet; 
		}

		/// <summary>
		/// MMF作成
		/// </summary>
		/// <param name="strCmd"></param>
		private bool createMMF(string strCmd)
		{
			// The mapping is kept in the mmf field and not disposed after writing, so it stays
			// open while the helper runs. A leftover mapping is disposed here, before the next
			// command replaces it.
			bool bRet = false;
			try
			{

				// 既に開いていれば閉じておく
				if (mmf != null)
				{
					// 想定外だが
					this.mmf.Dispose();
					this.mmf = null;
				}

				// 新規生成
				this.mmf = MemoryMappedFile.CreateNew(MMF_ID, SIZE_MMF);

				// The layout is a 4-byte Int32 byte count at offset 0, followed by the UTF-8 bytes
				// starting at SIZE_OFFSET. For -d "A.lnk" the count is 10 and the text fills
				// offsets 4 to 13. A command longer than SIZE_MMF minus 4 bytes does not fit, and
				// the write throws. CreateNew throws IOException if a mapping with this name is
				// already open.
				using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor())
				{
					// セットするコマンドライン
					byte[] data = Encoding.UTF8.GetBytes(strCmd);

					// コマンド文字列の長さ
					accessor.Write(0, (Int32)data.Length);
					// コマンド文字列本体
					accessor.WriteArray(SIZE_OFFSET, data, 0, data.Length);
				}

				bRet = true;
			}
			catch (IOException ex)
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_MKSC, LOG_LEVEL.LOG_LEVEL_ERROR,
					String.Format("Exception Error({0})!!", ex.ToString()), "createMMF");
			}

			return bRet;
		}
		#endregion

		/// <summary>
		/// デバッグログの出力設定を行う
		/// </summary>
		/// <param name="flag"></param>
		/// <returns></returns>
		public void SetDebugLogOutputFlag(bool flag)
		{
			this.DataMgr.DebugLogOutputFlag = flag;
		}

		/// <summary>
		/// メインウィンドウの状態を保存する
		/// </summary>
		/// <param name="State"></param>
		/// <param name="PositionX"></param>
		/// <param name="PositionY"></param>
		/// <param name="Width"></param>
		/// <param name="Height"></param>
		/// <returns></returns>
		public void SaveWindowState(MainWindowDefaultShowStatus State, int PositionX, int PositionY, int Width, int Height)
		{
			this.DataMgr.SetWindowState(State, PositionX, PositionY, Width, Height);
		}

		/// <summary>
		/// SaveEnvironmentInfo
		/// </summary>
		/// <param name="methodParam"></param>
		/// <returns></returns>
		public void SaveEnvironmentInfo(GaldaLix.Model.Data.DataBase.DataBaseMgr.DBMgrMethodParam methodParam = GaldaLix.Model.Data.DataBase.DataBaseMgr.DBMgrMethodParam.AllEnvInfo)
		{
			// After writing, mail settings are pushed to the communication manager only if
			// communication is already running. Before that, LoadMonitorNodeData pushes them at
			// startup.
			this.DataMgr.WriteDBEnvironmentInfo(methodParam);

			//変更されたメール設定をメール通知へ反映する
			if (this.isInitializeCommunication)
			{
				this.SendMailSettingUpdate();
				this.SendMailNotificationSettings();
			}
		}

		/// <summary>
		/// モニターアプリバスワードの状態を取得します。
		/// </summary>
		/// <returns></returns>
		public int CheckAppPassword_StartUp()
		{
			int retValue = this.DataMgr.CheckApplicationPassword();
			return retValue;
		}

		#endregion

		#region ProjectorApps: ProjectorオプションプラグインのレジストリKey

		/// <summary>
		/// レジストリ「ProjectorApps」から実行時情報を取得する
		/// </summary>
		private void ReadRegKeyProjectorApps()
		{
			// Gets a persistent agent identifier from the ProjectorApps registry key. The key is
			// created if absent. An absent or empty value is replaced by a new GUID, which is
			// written back. If the write fails, the in-memory value falls back to Guid.Empty's
			// text instead of the unsaved GUID.
			try
			{
				//レジストリ情報を取得
				RegistryMgr registry = new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Default);
				if (!registry.CheckSubKey(RegistryMgr.ProjectorAppsKey))
				{
					//存在しないので、新規生成しておく
					registry.CreateSubKey(RegistryMgr.ProjectorAppsKey);
				}
				string agentIdentifier = registry.GetStringValue(RegistryMgr.ProjectorAppsKey, RegistryMgr.AgentIdentifierKey, null);
				if (string.IsNullOrEmpty(agentIdentifier))
				{
					//存在しないので、新規で作成して格納しておく
					AgentIdentifier = System.Guid.NewGuid().ToString();
					if (!registry.SetStringValue(RegistryMgr.ProjectorAppsKey, RegistryMgr.AgentIdentifierKey, AgentIdentifier))
					{
						//登録失敗した場合は無効値をセット。
						AgentIdentifier = Guid.Empty.ToString();
					}
				}
				else
				{
					AgentIdentifier = agentIdentifier;
				}
			}
			catch (Exception e)
			{
				// After an exception, AgentIdentifier keeps its previous value, which starts as an
				// empty string.
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", e.ToString()), "ReadRegKeyProjectorApps");
			}
		}
		#endregion

		#region プロジェクター機器情報の読込

		public void UpdateMenu(int uniqueID)
		{
		}


		/// <summary>
		/// データベースに登録されているプロジェクター機器の上位と下位の関係性をもとに、監視情報のツリーを構成します。
		/// </summary>
		private void NodeItemInitializeData()
		{
			// 共通ツリー構造のデータを作成

			// 全てのプロジェクターを含んだROOTを生成する
			NodeRootItem = new NodeItemData(MonitorItemKind.Root, Properties.Resources.LOC_NODE_PROJECTOR_ALL, -1);
			// The root starts selected and expanded. The no-group node is added as the root's
			// first child and holds projectors that have no positive ParentID.
			NodeRootItem.IsSelectedTreeView = true;
			NodeRootItem.IsExpanded = true;

			// 非グループ化プロジェクターを含むグループを生成する
			NodeNonGroup = new NodeItemData(MonitorItemKind.RootNonGroup, Properties.Resources.LOC_NODE_GROUP_UNBELONGING, -1);
			NodeNonGroup.IsExpanded = true;
			NodeRootItem.AddChild(NodeNonGroup);					// ROOTに所属させる

			// Only the root goes into MonitorNodeItems. Every other node is reached through the
			// children of the node above it.
			this.MonitorNodeItems.Add(NodeRootItem);

			// A SortedDictionary makes the second pass attach children in ascending ID order,
			// whatever order ItemInfos enumerates in.
			SortedDictionary<int, NodeItemData> nodes = new SortedDictionary<int, NodeItemData>();

			// First pass: one node is built per stored item, and only projectors and groups are
			// kept; items of other kinds never enter the tree.
			foreach (KeyValuePair<int, ItemInfo> item in this.DataMgr.ItemInfos)
			{
				NodeItemData node = new NodeItemData(item.Value);
				if (MonitorItemKind.Projector == node.Kind)
				{
					// 温度警告表示
					node.IsVisibleGroupViewIconTemperature = this.DataMgr.EnvironmentInfo.BasicInfo.MainUIDispTempLvIconDisp;

					// 起動時にすでにONになっている場合は、状態を未取得にするためにネットワークエラーを設定し、未取得状態にする。
					if (node.WatchStatus == FLG_ITEM_WATCH.ON)
					{
						// A projector already being watched at load time gets a TCP network error
						// for its protocol, so it shows as not yet acquired until communication
						// replaces that status. Projectors on other protocols keep the status they
						// were loaded with.
						if(node.Protocol == PjProtocol.EscVp)
						{
							node.SetErrorInformationInternalStatus(ErrorInfoSourceESCVPnet.NetworkErrorTCP());
						}
						else if (node.Protocol == PjProtocol.PJLink)
						{
							node.SetErrorInformationInternalStatus(ErrorInfoSourcePJLink.NetworkErrorTCP());
						}
					}
					nodes.Add(node.ID, node);
				}
				else if (MonitorItemKind.Group == node.Kind)
				{
					nodes.Add(node.ID, node);
				}
			}

			// Second pass: each node is attached to its parent. A ParentID of 0 or below means top
			// level, so projectors go under the no-group node and groups go under the root. A
			// parent ID that is not in nodes leaves the node unattached and absent from the tree.
			foreach (KeyValuePair<int, NodeItemData> item in nodes)
			{
				string itemuniqueIDStr = item.Key.ToString();
				NodeItemData node = item.Value;

				if (MonitorItemKind.Projector == node.Kind || MonitorItemKind.Group == node.Kind)
				{
					if (node.ParentID <= 0)
					{
						// グループに属していないプロジェクターは
						if (MonitorItemKind.Projector == node.Kind)
						{
							NodeNonGroup.AddChild(node);
						}
						// ROOTに属しているグループは
						else if (MonitorItemKind.Group == node.Kind)
						{
							NodeRootItem.AddChild(node);
						}
					}
					else
					{
						// 自分が逆に上位の機器のuniqueIDを持っていれば、上位ノードに自分を登録する
						if (nodes.ContainsKey(node.ParentID))
						{
							nodes[node.ParentID].AddChild(node);
						}
					}
				}
			}
		}


		/// <summary>
		/// The database write comes first, and only a successful write adds the item to DataMgr's
		/// dictionary. On failure outItemInfo is null and memory is unchanged. The tree itself is
		/// not modified here.
		/// </summary>
		public bool NodeItemRegist(BasicItemInfo basic, out ItemInfo outItemInfo)
		{
			// データベースへ書き込み
			if (!this.DataMgr.DatabaseRegistItemInfo(basic, out outItemInfo))
			{
				outItemInfo = null;
				return false;
			}
			//辞書登録
			this.DataMgr.AddItemInfoDictionary(outItemInfo);
			return true;
		}

		public void RemoveItemInfo(int uniqueID)
		{
			// Watching stops first, then the dictionary entry is removed, then the database row.
			// The tree node is left to the caller.
			this.Communication.RemoveWatchProjector(uniqueID);
			this.DataMgr.RemoveItemInfoDictionary(uniqueID);
			this.DataMgr.DatabaseRemoveItemInfo(uniqueID);
		}

		public void NodeItemWriteDatabase(int uniqueID)
		{
			// データベースへ書き込み
			this.DataMgr.DatabaseWriteItemInfo(uniqueID);
		}

		/// <summary>
		/// Walks upward from checkID and returns true when checkID or any of its ancestors equals
		/// belongID. Example: projector 12 in group 5 inside group 2, with belongID 2: 12 has
		/// parent 5, 5 has parent 2, and 2 matches. The walk stops with false at parent -1, at an
		/// ID not found under the root, or on any exception.
		/// </summary>
		public bool IsNodeItemBelongID(int belongID, int checkID)
		{
			try
			{
				NodeItemData checkItem = Engine.NodeRootItem.FindChildItem(checkID);
				if (checkItem == null)
				{
					return false;
				}

				// 比較対象と指定のIDを比較
				if (checkItem.ID == belongID)
				{
					return true;
				}

				// 親を取得
				int parentID = checkItem.ParentID;

				// もっとも上位のアイテムまできたら抜ける
				if (parentID == -1)
				{
					return false;
				}

				// 親を再帰チェック
				return IsNodeItemBelongID(belongID, parentID);
			}
			catch
			{
				return false;
			}
		}

		public NodeItemData GetNodeItemDataCopy(int uniqueID)
		{
			// Returns a separate NodeItemData built with the copy constructor from the live tree
			// node. Returns null when the ID is not a projector in the tree.
			NodeItemData node = GetNodeItemData(uniqueID);
			if (node != null)
			{
				return new NodeItemData(node);
			}
			return null;
		}

		/// <summary>
		/// ルートに格納されているプロジェクタ情報をNodeItemDataの型で取得する関数
		/// </summary>
		/// <param name="uniqueID">
		///  uniqueIDで指定した機器のNodeItemDataを返す
		/// </param>
		/// <returns></returns>
		public NodeItemData GetNodeItemData(int uniqueID)
		{
			try
			{
				// Only NodesProjector of each top-level item is searched, so a group ID returns
				// null. An exception while enumerating also returns null.
				foreach (NodeItemData item in MonitorNodeItems)
				{
					foreach (NodeItemData node in item.NodesProjector)
					{
						if (node.ID == uniqueID)
						{
							return node;
						}
					}
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// ルートに格納されているグループ情報をNodeItemDataの型で取得する関数
		/// </summary>
		/// <param name="uniqueID">
		///  uniqueIDで指定したグループのNodeItemDataを返す
		/// </param>
		/// <returns></returns>
		public NodeItemData GetNodeItemGroupData(int uniqueID)
		{
			try
			{
				// Same search as GetNodeItemData, but over NodesGroup, so only group IDs can
				// match.
				foreach (NodeItemData item in MonitorNodeItems)
				{
					foreach (NodeItemData node in item.NodesGroup)
					{
						if (node.ID == uniqueID)
						{
							return node;
						}
					}
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// Builds a slash-separated group path by recursing through ParentUniqueID. Example: a
		/// projector in group B, whose parent is top-level group A, gives "A/B". A projector adds
		/// no name of its own. An ID not in the dictionary ends the recursion with an empty string,
		/// and so does an exception.
		/// </summary>
		private string GetFullGroupName(int uniqueID)
		{
			string fullGroupName = string.Empty;

			try
			{
				ItemInfo outItemInfo = null;
				if (GetItemInfo(uniqueID, ref outItemInfo))
				{
					MonitorItemKind kind = outItemInfo.GetItemKind();
					switch (kind)
					{
						case MonitorItemKind.Group:
							fullGroupName = GetFullGroupName(outItemInfo.basicInfo.ParentUniqueID);
							if (!string.IsNullOrEmpty(fullGroupName))
							{
								fullGroupName += "/";
							}
							fullGroupName += outItemInfo.basicInfo.DisplayName;

							break;

						case MonitorItemKind.Projector:
							fullGroupName = GetFullGroupName(outItemInfo.basicInfo.ParentUniqueID);
							break;
					}
				}
			}
			catch
			{
				fullGroupName = string.Empty;
			}
			return fullGroupName;
		}

		#endregion

		#region 監視タイマー

		/// <summary>
		/// APIからプロジェクターの情報を更新する処理を実施するタイマーを開始します。
		/// </summary>
		public void MonitorPollingUpdate()
		{
			// The stored UpdateInterval is in minutes. Calling this again after a settings change
			// replaces the running timer with one using the new interval.
			int minute = Engine.DataMgr.EnvironmentInfo.BasicInfo.UpdateInterval;

			this.MonitorPollingTimerStart(minute);
		}

		/// <summary>
		/// 監視ポーリングタイマーの起動
		/// </summary>
		/// <param name="minute">プロジェクタ情報更新タイマの時間（分単位）</param>
		private void MonitorPollingTimerStart(int minute)
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, $"MonitorPollingTimerStart [{minute}]Min", "MonitorPollingTimerStart");

			// The interval is minute × 60 × 1000 computed in int, so 5 minutes gives 300000 ms.
			// The old timer is stopped first. A minute value of 0 or less makes the Interval
			// setter throw, which leaves MonitorPollingTimer null and polling off.
			try
			{
				// 監視間隔(ミリ秒)
				double intervalMSec = minute * 60 * 1000;

				// 監視タイマーは更新し直す
				this.MonitorPollingTimerEnd();

				this.MonitorPollingTimer = new System.Timers.Timer();
				this.MonitorPollingTimer.Elapsed += new ElapsedEventHandler(this.OnElapsedMonitorPollingTimer);
				this.MonitorPollingTimer.Interval = intervalMSec;
				// AutoReset true makes the timer fire every interval on a thread-pool thread until
				// it is stopped.
				this.MonitorPollingTimer.AutoReset = true;
				this.MonitorPollingTimer.Enabled = true;
				this.MonitorPollingTimer.Start();
			}
			catch (Exception e)
			{
				e.ToString();
				this.MonitorPollingTimer = null;
			}
		}

		/// <summary>
		/// 監視ポーリングタイマーの停止
		/// </summary>
		private void MonitorPollingTimerEnd()
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorPollingTimerEnd", "MonitorPollingTimerEnd");

			// The timer is stopped and the reference dropped, so the next start always creates a
			// fresh timer.
			if (this.MonitorPollingTimer != null)
			{
				// 監視タイマーは止める
				this.MonitorPollingTimer.Stop();
				this.MonitorPollingTimer = null;
			}
		}

		/// <summary>
		/// 監視ポーリングタイマーのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnElapsedMonitorPollingTimer(object sender, ElapsedEventArgs args)
		{
			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "OnElapsedMonitorPollingTimer");

			// Takes a snapshot list of the projectors the root reports and hands it to
			// Communication for a detail refresh. This runs on the timer's pool thread.
			List<NodeItemData> items = NodeRootItem.NodesProjector.ToList();
			this.Communication.UpdateProjectorDetailInfo(items);

			Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "OnElapsedMonitorPollingTimer");
		}

		/// <summary>
		/// データベース最適化タイマーの起動
		/// </summary>
		private void OptimizationDBTimerStart()
		{
			// The timer ticks every minute, but the handler only optimises once per calendar day.
			try
			{
				// チェック間隔(1分)
				double intervalMSec = 60 * 1000;

				this.OptimizationDBTimer = new System.Timers.Timer();
				this.OptimizationDBTimer.Elapsed += new ElapsedEventHandler(this.OnElapsedOptimizationDBTimer);
				this.OptimizationDBTimer.Interval = intervalMSec;
				this.OptimizationDBTimer.AutoReset = true;
				this.OptimizationDBTimer.Enabled = true;
				this.OptimizationDBTimer.Start();
			}
			catch (Exception e)
			{
				e.ToString();
				this.OptimizationDBTimer = null;
			}
		}

		/// <summary>
		/// データベース最適化タイマーの停止
		/// </summary>
		private void OptimizationDBTimerStop()
		{
			if (this.OptimizationDBTimer != null)
			{
				// タイマーは止める
				this.OptimizationDBTimer.Stop();
				this.OptimizationDBTimer = null;
			}
		}

		/// <summary>
		/// データベース最適化タイマーのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnElapsedOptimizationDBTimer(object sender, ElapsedEventArgs args)
		{
			// Only the dates are compared. Because LastOptimizationDate is set when the engine is
			// created, the first optimisation runs at the first tick after midnight. If
			// OptimizationDBProjectorLog fails, the date is not advanced and the next tick one
			// minute later tries again.
			if (this.LastOptimizationDate.Date < DateTime.Now.Date)
			{
				//最後の最適化から日付が変わった場合

				if (this.DataMgr.OptimizationDBProjectorLog())
				{
					this.LastOptimizationDate = DateTime.Now;
				}
			}
		}

		#endregion

		#region プロジェクター機器の履歴情報

		/// <summary>
		/// プロジェクターの履歴情報を取得して返す。
		/// </summary>
		/// <param name="uniqueID"></param>
		public ProjectorHistory GetProjectorHistory(int uniqueID, CancellationToken cancelToken, bool isHistoryError, bool isHistoryUsage, bool isHistoryEnvTemp = false)
		{
			#region ローカル関数定義

			// Claims the static IsLockedLoadHistory flag by checking it under
			// ObjectLockLoadHistory every 100 ms, so only one history load runs at a time. Returns
			// 1 once this caller owns the flag, or 0 if cancellation comes first.
			Func<int, CancellationToken, int> AsyncFunc = (id, cancel) =>
			{
				int retValue = 0;
				try
				{
					while (!cancel.IsCancellationRequested)
					{
						lock (this.ObjectLockLoadHistory)
						{
							if (!IsLockedLoadHistory)
							{
								IsLockedLoadHistory = true;
								retValue = 1;
								break;
							}
						}
						Thread.Sleep(100);
					}
				}
				catch (Exception)
				{
					// ignore
				}
				return retValue;
			};
			#endregion

			ProjectorHistory resultHistory = null;

			bool isLockedLoadHistory = false;

			try
			{
				// The polling runs on a pool task while this thread blocks in task.Wait, so the
				// method is still synchronous for its caller.
				Task<int> task = Task.Run(() =>
				{
					return AsyncFunc(uniqueID, cancelToken);
				});
				task.Wait();

				// isLockedLoadHistory records that this call set the flag, so the finally block
				// clears it only in that case.
				if (task.Result == 1)
				{
					isLockedLoadHistory = true;
				}

				// A cancellation that arrived while waiting goes to the OperationCanceledException
				// handler, and the method returns null.
				if (cancelToken.IsCancellationRequested)
				{
					throw new OperationCanceledException();
				}

				// Database background processing is paused before the reads and restarted after
				// them. If the pause request fails, nothing is read and resultHistory stays null.
				if (this.DataMgr.RequestDemandDBBackGroundProcessStop(true))
				{
					resultHistory = new ProjectorHistory();
					resultHistory.UniqueID = uniqueID;

					// Each requested list is created fresh and filled by DataMgr. Cancellation is
					// checked before each list, and -1 is passed as the starting index for error
					// and temperature history.
					if (isHistoryError)
					{
						if (cancelToken.IsCancellationRequested)
						{
							throw new OperationCanceledException();
						}

						resultHistory.EerrorList = new List<ErrorHistory>();
						this.DataMgr.GetErrorHistory(uniqueID, -1, ref resultHistory.EerrorList, cancelToken);
					}

					if (isHistoryUsage)
					{
						if (cancelToken.IsCancellationRequested)
						{
							throw new OperationCanceledException();
						}

						resultHistory.UsageList = new List<UsageHistory>();
						this.DataMgr.GetUsageHistory(uniqueID, ref resultHistory.UsageList, cancelToken);
					}

					if (isHistoryEnvTemp)
					{
						if (cancelToken.IsCancellationRequested)
						{
							throw new OperationCanceledException();
						}

						resultHistory.TempInfoList = new List<TemperatureInfo>();
						this.DataMgr.GetTemperatureHistory(uniqueID, -1, ref resultHistory.TempInfoList, cancelToken);
					}

					this.DataMgr.RequestDemandDBBackGroundProcessStart(true, true);
				}
			}
			catch (OperationCanceledException)
			{
				// キャンセル
				resultHistory = null;
			}
			catch (Exception)
			{
				resultHistory = null;
			}
			finally
			{
				if (isLockedLoadHistory)
				{
					IsLockedLoadHistory = false;
				}
			}

			return resultHistory;
		}


		/// <summary>
		/// プロジェクターの履歴情報を取得して返す。(この関数は、既に何らかの履歴情報が記録済みの場合に、履歴情報の更新時に利用できる関数です。引数ListにNullが指定されている場合は、内部的にそのList(１件)を生成する。)
		/// </summary>
		/// <param name="uniqueID"></param>
		public void GetProjectorHistory2(int uniqueID, CancellationToken cancelToken, bool isHistoryError, long startErrorIndex, bool isHistoryEnvTemp, long startTempIndex, ref ProjectorHistory resultHistory)
		{
			#region ローカル関数定義

			Func<int, CancellationToken, int> AsyncFunc = (id, cancel) =>
			{
				int retValue = 0;
				try
				{
					while (!cancel.IsCancellationRequested)
					{
						lock (this.ObjectLockLoadHistory)
						{
							if (!IsLockedLoadHistory)
							{
								IsLockedLoadHistory = true;
								retValue = 1;
								break;
							}
						}
						Thread.Sleep(100);
					}
				}
				catch (Exception)
				{
					// ignore
				}
				return retValue;
			};
			#endregion

			// Unlike GetProjectorHistory, this appends to the caller's existing lists, starting
			// from startErrorIndex and startTempIndex, and creates a list only when it is null.
			// Usage history is not read. Cancellation and exceptions return quietly, keeping
			// whatever was already appended. resultHistory must not be null.
			bool isLockedLoadHistory = false;

			try
			{
				Task<int> task = Task.Run(() =>
				{
					return AsyncFunc(uniqueID, cancelToken);
				});
				task.Wait();

				if (task.Result == 1)
				{
					isLockedLoadHistory = true;
				}

				if (cancelToken.IsCancellationRequested)
				{
					throw new OperationCanceledException();
				}

				if (this.DataMgr.RequestDemandDBBackGroundProcessStop(true))
				{
					if (isHistoryError)
					{
						if (cancelToken.IsCancellationRequested)
						{
							throw new OperationCanceledException();
						}

						if (resultHistory.EerrorList == null)
						{
							resultHistory.EerrorList = new List<ErrorHistory>();
						}

						this.DataMgr.GetErrorHistory(uniqueID, startErrorIndex, ref resultHistory.EerrorList, cancelToken);
					}

					if (isHistoryEnvTemp)
					{
						if (cancelToken.IsCancellationRequested)
						{
							throw new OperationCanceledException();
						}

						if (resultHistory.TempInfoList == null)
						{
							resultHistory.TempInfoList = new List<TemperatureInfo>();
						}

						this.DataMgr.GetTemperatureHistory(uniqueID, startTempIndex, ref resultHistory.TempInfoList, cancelToken);
					}

					this.DataMgr.RequestDemandDBBackGroundProcessStart(true, true);
				}

				return;
			}
			catch (OperationCanceledException)
			{
				// キャンセル
				return;
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				if (isLockedLoadHistory)
				{
					IsLockedLoadHistory = false;
				}
			}
		}
		#endregion

		#region ログ管理
		/// <summary>
		/// 指定機器のエラー履歴テーブルをCSVファイルへ保存する
		/// </summary>
		/// <param name="items"></param>
		/// <param name="filePath"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public int LogSaveErrorHistory(List<NodeItemData> items, string filePath, CancellationToken cancelToken)
		{
			// Returns 0 on success, 1 on cancellation and -1 on a write failure. An exception
			// while building rows is only logged, and the rows built up to that point are still
			// written.
			int retValue = 0;
			string methodName = "[SaveLog]";

			string Header = "ProjectorName,DisplayName,GroupName,IPaddress,Level,Information,StartDateTime,EndDateTime\r\n";
			StringBuilder csvStr = new StringBuilder();

			try
			{
				csvStr.Append(Header);

				foreach (var item in items)
				{
					if (cancelToken.IsCancellationRequested)
					{
						break;
					}

					// Only projectors on the EscVp protocol have error rows exported. Other
					// projectors, and projectors whose history could not be read, add no rows.
					if (item.Protocol == PjProtocol.EscVp)
					{
						//機器の情報取得
						ProjectorHistory projectorHistory = engine.GetProjectorHistory(item.ID, cancelToken, true, false);

						if (cancelToken.IsCancellationRequested)
						{
							break;
						}

						if (projectorHistory != null)
						{
							if (projectorHistory.EerrorList != null)
							{
								//機器の情報をCSVに保存
								string projectorInfo = string.Format(
									"{0},{1},{2},{3}",
									this.ConvertCSVfieldData(item.ProjectorName),
									this.ConvertCSVfieldData(item.Name),
									this.ConvertCSVfieldData(item.ParentName),
									this.ConvertCSVfieldData(item.IpAddress)
									);

								//エラー履歴をCSVに保存
								foreach (var error in projectorHistory.EerrorList)
								{
									if (cancelToken.IsCancellationRequested)
									{
										break;
									}

									// Times are written to the minute. An End equal to
									// DateTime.MinValue leaves the end column empty.
									string startErrorTime = error.Start.ToString("yyyy/MM/dd HH:mm");
									string endErrorTime = string.Empty;
									if (!error.End.Equals(DateTime.MinValue))
									{
										endErrorTime = error.End.ToString("yyyy/MM/dd HH:mm");
									}
									// The stored Level chooses which status table turns
									// Information into text. Any level other than Abnormal,
									// Warning or Notify keeps "-----".
									ErrorLevel.Level lv = (ErrorLevel.Level)error.Level;
									string level = ErrorLevel.ErrorLevelString(lv);
									string errorContents = "-----";
									switch (lv)
									{
										case ErrorLevel.Level.Abnormal:
											errorContents = ErrorInfoSourceESCVPnet.StatusAbnormalString((ErrorInfoSourceESCVPnet.StatusAbnormal)error.Information);
											break;
										case ErrorLevel.Level.Warning:
											errorContents = ErrorInfoSourceESCVPnet.StatusWarningString((ErrorInfoSourceESCVPnet.StatusWarning)error.Information);
											break;
										case ErrorLevel.Level.Notify:
											errorContents = ErrorInfoSourceESCVPnet.StatusNotifyString((ErrorInfoSourceESCVPnet.StatusNotify)error.Information);
											break;

									}
									// projectorInfo is already escaped and joined, so each row has
									// 4 device columns plus level, information, start and end,
									// giving 8 columns to match the header.
									csvStr.AppendFormat(
										"{0},{1},{2},{3},{4}\r\n",
										projectorInfo,
										this.ConvertCSVfieldData(level),
										this.ConvertCSVfieldData(errorContents),
										this.ConvertCSVfieldData(startErrorTime),
										this.ConvertCSVfieldData(endErrorTime)
										);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
			}

			if (cancelToken.IsCancellationRequested)
			{
				return 1;
			}

			StreamWriter writer = null;
			try
			{
				// UTF8Encoding(true) writes a UTF-8 byte order mark at the start of the file, and
				// false in the StreamWriter constructor overwrites any existing file.
				Encoding enc = new UTF8Encoding(true);
				writer = new StreamWriter(filePath, false, enc);
				// Wait(cancelToken) stops waiting when cancellation is requested and throws
				// OperationCanceledException, which is reported as 1.
				writer.WriteAsync(csvStr.ToString()).Wait(cancelToken);
			}
			catch (OperationCanceledException)
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.", "LogSaveErrorHistory");
				retValue = 1;
			}
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
				retValue = -1;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}

			return retValue;
		}

		/// <summary>
		/// 使用時間履歴テーブルをCSVファイルへ保存する(引数依存)
		/// </summary>
		/// <param name="items"></param>
		/// <param name="filePath"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public int LogSaveUsageHistory(List<NodeItemData> items, string filePath, CancellationToken cancelToken)
		{
			int retValue = 0;
			string methodName = "[SaveLog]";

			string Header = "ProjectorName,DisplayName,GroupName,IPaddress,Day,UsedTime\r\n";

			StringBuilder csvStr = new StringBuilder();
			try
			{
				csvStr.Append(Header);

				foreach (var item in items)
				{
					if (cancelToken.IsCancellationRequested)
					{
						break;
					}

					if (item.Protocol == PjProtocol.EscVp)
					{
						//機器の情報取得
						ProjectorHistory projectorHistory = engine.GetProjectorHistory(item.ID, cancelToken, false, true);
						
						if (cancelToken.IsCancellationRequested)
						{
							break;
						}

						if (projectorHistory != null)
						{
							if (projectorHistory.UsageList != null)
							{
								//CSVに保存する値を作成
								//機器の情報をCSVに保存
								string projectorInfo = string.Format(
									"{0},{1},{2},{3}",
									this.ConvertCSVfieldData(item.ProjectorName),
									this.ConvertCSVfieldData(item.Name),
									this.ConvertCSVfieldData(item.ParentName),
									this.ConvertCSVfieldData(item.IpAddress)
									);

								//使用時間履歴
								foreach (var usageHis in projectorHistory.UsageList)
								{
									if (cancelToken.IsCancellationRequested)
									{
										break;
									}

									string usageDate = usageHis.InfoDate.ToString("yyyy/MM/dd");
									// UsageTime is appended without ConvertCSVfieldData. Each row
									// has 4 device columns plus day and used time, giving 6
									// columns to match the header.
									csvStr.AppendFormat(
										"{0},{1},{2}\r\n",
										projectorInfo,
										this.ConvertCSVfieldData(usageDate),
										usageHis.UsageTime
										);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
			}

			if (cancelToken.IsCancellationRequested)
			{
				return 1;
			}

			StreamWriter writer = null;
			try
			{
				Encoding enc = new UTF8Encoding(true);
				writer = new StreamWriter(filePath, false, enc);
				writer.WriteAsync(csvStr.ToString()).Wait(cancelToken);
			}
			catch (OperationCanceledException)
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.", "LogSaveUsageHistory");
				retValue = 1;
			}
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
				retValue = -1;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}

			return retValue;
		}

		/// <summary>
		/// プロジェクター機器(登録済み)を、指定のCSVファイルに保存
		/// </summary>
		/// <param name="items"></param>
		/// <param name="filePath"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public int LogSaveProjectorInfo(List<NodeItemData> items, string filePath, CancellationTokenSource cancelToken = null)
		{
			// Takes a CancellationTokenSource rather than a token and accepts null. With null, no
			// cancellation checks are made and the file is written synchronously.
			int retValue = 0; 
			string methodName = "[SaveLog]";

			string Header = "ProjectorName,DisplayName,GroupName,IPaddress,MacAddress,SerialNumber,Password,LightSource,LightSourceTime1,LightSourceTime2,Manufacturer,Model,Description\r\n";
			string password = "";

			StringBuilder csvStr = new StringBuilder();

			try
			{
				csvStr.Append(Header);

				foreach (var item in items)
				{
					if (cancelToken != null && cancelToken.IsCancellationRequested)
					{
						break;
					}

					string lightSourceTime1 = string.Empty;
					string lightSourceTime2 = string.Empty;
					// LightSourceTime is read as a two-element array in which -1 means no value
					// and gives an empty column. For example {1200, -1} writes "1200" and "".
					int[] lightSourceTimeArray = item.LightSourceTime;
					int lightTime1 = lightSourceTimeArray[0];
					int lightTime2 = lightSourceTimeArray[1];
					if (lightTime1 != -1)
					{
						lightSourceTime1 = lightTime1.ToString();
					}
					if (lightTime2 != -1)
					{
						lightSourceTime2 = lightTime2.ToString();
					}

					// The password column holds the output of
					// DataMgr.DBEncryptStringForProjectorLog, not item.Password as stored on the
					// node.
					password = this.DataMgr.DBEncryptStringForProjectorLog(item.Password);

					// The group column uses the full slash path from GetFullGroupName, while the
					// history exports use item.ParentName.
					string groupName = this.GetFullGroupName(item.ID);


					csvStr.AppendFormat(
						"{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}\r\n",
						this.ConvertCSVfieldData(item.ProjectorName),
						this.ConvertCSVfieldData(item.Name),
						this.ConvertCSVfieldData(groupName),
						this.ConvertCSVfieldData(item.IpAddress),
						this.ConvertCSVfieldData(item.MacAddress),
						this.ConvertCSVfieldData(item.SerialNumber),
						this.ConvertCSVfieldData(password),
						this.ConvertCSVfieldData(item.LightSource),
						this.ConvertCSVfieldData(lightSourceTime1),
						this.ConvertCSVfieldData(lightSourceTime2),
						this.ConvertCSVfieldData(item.Manufacturer),
						this.ConvertCSVfieldData(item.ModelNumber),
						this.ConvertCSVfieldData(item.Comment)
						);
				}
			}
			catch (Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
			}

			if (cancelToken != null && cancelToken.IsCancellationRequested)
			{
				return 1;
			}

			StreamWriter writer = null;
			try
			{
				Encoding enc = new UTF8Encoding(true);
				writer = new StreamWriter(filePath, false, enc);

				if (cancelToken == null)
				{
					writer.Write(csvStr.ToString());
				}
				else
				{
					writer.WriteAsync(csvStr.ToString()).Wait(cancelToken.Token);
				}
			}
			catch (OperationCanceledException)
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, " - Cancel.", "LogSaveProjectorInfo");
				retValue = 1;
			}
			catch(Exception ex)
			{
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, ex);
				retValue = -1;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}

			return retValue;
		}

		/// <summary>
		/// ログデータCSVフィールド文字列変換
		/// </summary>
		/// <param name="sourceFieldData"></param>
		/// <returns></returns>
		private string ConvertCSVfieldData(string sourceFieldData)
		{
			// Doubles any embedded quotes, then wraps the field in quotes when it contains a
			// comma, quote, CR or LF. Example: a"b,c becomes "a""b,c". A field with none of these
			// is returned unchanged. A null field throws inside the try and comes back as null,
			// which AppendFormat writes as an empty field.
			string retStr = "";

			try
			{
				string specialCharacterConvertedStr = "";

				// CSVセル内特殊文字変換
				specialCharacterConvertedStr = sourceFieldData.Replace("\"", "\"\"");	// 文字列中のDQは"2つにする

				bool isDQ = false;	// 文字列をDQで括る判定
				if (specialCharacterConvertedStr.IndexOf(",") != -1)
				{
					// CSVオブジェクトとして認識するカンマを含む場合
					isDQ = true;
				}
				if (specialCharacterConvertedStr.IndexOf("\"") != -1)
				{
					// ダブルクォートを含む場合
					isDQ = true;
				}
				if (specialCharacterConvertedStr.IndexOf("\r") != -1)
				{
					// CSVオブジェクトとして認識する改行を含む場合
					isDQ = true;
				}
				if (specialCharacterConvertedStr.IndexOf("\n") != -1)
				{
					// CSVオブジェクトとして認識する改行を含む場合
					isDQ = true;
				}

				if (isDQ)
				{
					// DQで括る
					retStr = string.Format("\"{0}\"", specialCharacterConvertedStr);
				}
				else
				{
					// 単にセルの内容を作成する
					retStr = sourceFieldData;
				}
			}
			catch(Exception)
			{
				retStr = sourceFieldData;
			}

			return retStr;
		}
		#endregion

		//投写機構成情報ダンプデータ
		#region 投写機構成情報ダンプデータ
		/// <summary>
		/// 投写機構成情報ダンプデータCSVファイルを保存する。
		/// </summary>
		/// <param name="item"></param>
		/// <param name="filePath"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		public bool LogSaveProjectorConfigDumpData(NodeItemData item, string filePath, CancellationToken cancelToken)
		{
			//ESC/VP.net対応プロジェクタでなければ、処理対象外
			if (item.Protocol != PjProtocol.EscVp)
			{
				// Each early false means no request reaches the projector. In order, the checks
				// are: EscVp protocol, watched, no network error, no auto-correction running, no
				// firmware job running, and support for config dump data.
				return false;
			}

			//機器のステータスが非監視状態なら、処理対象外
			if (item.WatchStatus == FLG_ITEM_WATCH.OFF)
			{
				return false;
			}

			//機器のステータスが何らかの通通信エラー中なら、処理対象外
			if (item.IsErrorInformationNetworkError())
			{
				return false;
			}

			//機器のステータスに何らかのAutoCollect機能が動作中なら、処理対象外
			if (item.IsProcessedItemAutoCorrection())
			{
				return false;
			}
			//機器のステータスに何らかのFirmwareアップデートが設定/取得中なら、処理対象外
			if (item.IsProcessedItemFWUpdate())
			{
				return false;
			}

			//構成情報ダンプデータに対応していない機器なら、処理対象外
			if (!item.IsSupportPjConfigDumpData)
			{
				return false;
			}

			//上記の条件を満たした機器で、プロジェクタコンフィグ情報を取得したファイルを保存できるか
			return this.Communication.GetProjectorConfigDumpData(item, filePath, cancelToken);
		}
		#endregion

		#region 各種通知設定
		/// <summary>
		/// メールサーバーの設定更新
		/// </summary>
		public void SendMailSettingUpdate()
		{
			// Pushes the stored mail server settings to the communication manager. It is called at
			// startup and again after settings are saved.
			this.Communication.SetMailEnvironment(this.DataMgr.EnvironmentInfo.MailSetting);
		}

		/// <summary>
		/// メール通知設定情報の更新
		/// </summary>
		public void SendMailNotificationSettings()
		{
			// Pushes the per-notification mail settings list, together with SendMailSettingUpdate
			// on the same paths.
			this.Communication.SetMailSettingList(this.DataMgr.EnvironmentInfo.MailNotificationSettings);
		}

		#endregion

		#region FW更新機能

		/// <summary>
		/// ファーム更新スケジュールの初期化
		/// </summary>
		private void FWUpdateScInitialize()
		{
			try
			{
				// Lets bound WPF views accept changes to the schedule list made on other threads,
				// using a private lock object that only this call knows.
				BindingOperations.EnableCollectionSynchronization(FWUpdateScheduleNodeItems, new object());

				// 起動時の見直し
				foreach (FWUpdateScheduleInfo info in this.DataMgr.FWScheduleInfos.Values.ToList())
				{
					// A schedule whose projector is no longer in the tree is skipped. It stays in
					// DataMgr but is not shown in the list.
					NodeItemData node = Engine.NodeRootItem.FindChildItem(info.UniqueID);
					if(node != null)
					{
						FWUpdateScheduleItemData item = new FWUpdateScheduleItemData(info, node);

						//スケジュールリストに追加
						FWUpdateScheduleNodeItems.Add(item);

						//完了ステータスの時間見直し
						bool update = false;
						FWUpdateScheduleStatus status = item.FWUpdateScStatus;
						// A job found in a Running state at load time becomes ErrorAppExit with
						// end time now. A Standby job whose start is now or earlier becomes
						// Unexecution. Example: start 09:00 and load at 09:30 gives CompareTo ≤ 0,
						// so Unexecution.
						if (status == FWUpdateScheduleStatus.RunningUpload
							|| status == FWUpdateScheduleStatus.RunningDownload
							|| status == FWUpdateScheduleStatus.RunningUpdate)
						{
							//実行中の場合は、App終了中のエラーに設定する
							item.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorAppExit;
							item.EndDateTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);
							update = true;
						}
						else if (status == FWUpdateScheduleStatus.Standby)
						{
							//現在の時刻が開始時刻を超えている場合は、起動できなかったのでエラーに設定する
							DateTime rt = Tools.DateTimeToMonitorDateTime(DateTime.Now);
							if (0 >= item.StartDateTime.CompareTo(rt))
							{
								item.FWUpdateScStatus = FWUpdateScheduleStatus.Unexecution;
								item.EndDateTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);
								update = true;
							}
						}

						// Only items whose status changed are written back and added to the
						// execution history.
						if (update)
						{
							//スケジュールステータス更新
							FWUpdateScUpdateInfoUpdate(item);

							//スケジュール実行履歴更新
							Engine.FWUpdateScExecutionHistory(item);
						}

					}
				}

				// 完了時間を計算
				FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();
			}
			catch (Exception)
			{

			}
		}


		/// <summary>
		///	制御ファイル名を作成します。
		/// </summary>
		/// <remarks>
		///	作成する制御ファイル名
		/// 機能：Get Config、シリアル番号：123456789012、プロジェクター名：PJ01
		///		日時指定無し：PJCONFDATA_123456789012_PJ01.bin
		///		日時指定有り：PJCONFDATA_123456789012_PJ01_20201224185914.bin
		/// 機能：Get Android Log、シリアル番号：123456789012、プロジェクター名：PJ01
		///		日時指定無し：AndroidBugReport_123456789012_PJ01.zip
		///		日時指定有り：AndroidBugReport_123456789012_PJ01_20240730150935.zip
		/// </remarks>
		/// <returns>制御ファイル名</returns>
		public string FWUpdateScGetMakeFileName(FWUpdateScheduleKind.Kind scKind, string projectorName, string serialNumber, DateTime? timeStamp = null)
		{
			// The parts are joined as header, _serial, _name, _timestamp, extension, and each
			// optional part is dropped when empty. The serial comes before the name, although the
			// parameters are name then serial. Example: GetPJConfigFile with serial 123, name PJ01
			// and no timestamp gives PJCONFDATA_123_PJ01.bin.
			string retStr = String.Empty;
			string headerFile = "PJCONFDATA";
			string extension = ".bin";

			string tmpSerialStr = String.Empty;
			string tmpProjectorNameStr = String.Empty;
			string tmpTimeStampStr = String.Empty;

			try
			{
				if (scKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					headerFile = "AndroidBugReport";
					extension = ".zip";
				}

				if (!String.IsNullOrEmpty(projectorName))
				{
					tmpProjectorNameStr = String.Format("_{0}", projectorName);
				}
				if (!String.IsNullOrEmpty(serialNumber))
				{
					tmpSerialStr = String.Format("_{0}", serialNumber);
				}
				// Equals(null) on a Nullable is true only when it has no value, so any supplied
				// time adds _yyyyMMddHHmmss.
				if (!timeStamp.Equals(null))
				{
					tmpTimeStampStr = String.Format("_{0}", timeStamp.Value.ToString("yyyyMMddHHmmss"));
				}

				retStr = String.Format("{0}{1}{2}{3}{4}", 
					headerFile,
					tmpSerialStr,
					tmpProjectorNameStr,
					tmpTimeStampStr,
					extension);
			}
			catch
			{
				// If formatting throws, only the header and extension remain, for example
				// PJCONFDATA.bin.
				retStr = String.Format("{0}{1}", headerFile, extension);
			}

			return retStr;
		}

		/// <summary>
		/// 選択した制御ファイルを保存するFolderパスが存在するかを確認します。
		/// </summary>
		/// <param name="folderPath">保存先Folderパス</param>
		/// <returns>存在すればtrue</returns>
		public bool FWUpdateScCheckFolderPath(FWUpdateScheduleKind.Kind scKind, string folderPath)
		{
			bool retFlag = false;

			try
			{
				// Builds a long sample name from an 11-digit zero serial, a 16-digit zero name and
				// the current time, then lets Path.GetFullPath check folder plus name. Returns
				// true when GetFullPath accepts the combined path, and false when it throws.
				string tmpSerial = String.Format("{0:D11}", 0);
				string tmpProjectorName = String.Format("{0:D16}", 0);
				string tmpTimestamp = String.Format("{0}",System.DateTime.Now.ToString("yyyyMMddHHmmss"));
				string tmpFileName = FWUpdateScGetMakeFileName(scKind, tmpProjectorName, tmpSerial, System.DateTime.Now);

				string tmpFullPath = System.IO.Path.GetFullPath(String.Format("{0}\\{1}",folderPath,tmpFileName));

				retFlag = true;
			}
			catch
			{
				retFlag = false;
			}

			return retFlag;
		}


		/// <summary>
		/// FWアップデートを指定した機器へ予約（開始時刻を現在時刻接頭としない場合）
		/// </summary>
		/// <param name="items">対象機器</param>
		/// <param name="scKind">実行対象機能</param>
		/// <param name="startDateTime">開始日時</param>
		/// <param name="fwFileInfo">ファイル情報</param>
		/// <returns>0：成功，1：登録上限超過，-1：失敗，-2：WEB更新登録失敗</returns>
		public int FWUpdateScRegist(List<NodeItemData> items, FWUpdateScheduleKind.Kind scKind, DateTime startDateTime, FWInfo fwFileInfo, ref long TopItemScheduleID)
		{
			//カウント上限チェック
			int regNum = items.Count;
			// Capacity is counted per schedule. For FWUpdateWeb, a projector with a newer SMF
			// firmware adds a second schedule. Example: 3 projectors, 2 of them with SMF updates,
			// gives regNum 5.
			foreach (NodeItemData item in items)
			{
				if (scKind == FWUpdateScheduleKind.Kind.FWUpdateWeb)
				{
					if (-1 != item.GetLatestSmfFWInfoUniqueID())
					{
						//登録実施する場合は，SMF FW WEB UPDATE分も登録件数をカウントする.
						regNum++;
					}
				}
			}
			// A single request larger than FWUpdateScheduleRegistMax (500) is rejected with 1
			// before anything is deleted.
			if (FWUpdateScheduleRegistMax < regNum)
			{
				//最大登録数以上
				return 1;
			}

			//上限件数を超えて登録しようとしているかを確認
			if (FWUpdateScheduleRegistMax < FWUpdateScheduleNodeItems.Count + regNum)
			{
				//登録分を削除する必要のある件数：今回登録する件数+新規追加分-追加上限件数
				//削除用のリストを作成
				List<FWUpdateScheduleItemData> clearList = new List<FWUpdateScheduleItemData>();

				//削除対象を抽出する
				//待機中/実行中は削除対象外とする
				foreach (FWUpdateScheduleItemData item in FWUpdateScheduleNodeItems)
				{
					// Only finished items, meaning neither Standby nor running, can be evicted to
					// make room.
					FWUpdateScheduleStatus status = item.FWUpdateScStatus;
					if ((status == FWUpdateScheduleStatus.Standby)
						|| (status == FWUpdateScheduleStatus.RunningUpload)
						|| (status == FWUpdateScheduleStatus.RunningDownload)
						|| (status == FWUpdateScheduleStatus.RunningUpdate))
					{
						//実行中/待機中は除外
					}
					else
					{
						clearList.Add(item);
					}
				}

				//削除対象をすべて削除しても上限を超える場合は登録不可
				if (FWUpdateScheduleRegistMax < FWUpdateScheduleNodeItems.Count - clearList.Count + regNum)
				{
					// Even evicting every finished item would not make room, so nothing is deleted
					// and 1 is returned.
					return 1;
				}

				//ソート(ソートキー:スケジュール開始時間が，スケジュール開始時間が等しい場合は，ID順 古い順)
				clearList = clearList.OrderBy(a => a.StartDateTime).ThenBy(a => a.ScheduleID).ToList();


				//削除対象のアイテムを抽出(古い順に指定数のアイテムを抽出。)
				int chkNum = (FWUpdateScheduleNodeItems.Count + regNum) - FWUpdateScheduleRegistMax;
				// Evicts the oldest finished items first, by start time and then schedule ID,
				// exactly as many as needed. Example: 498 existing and 5 new gives chkNum 3,
				// leaving 500 after registration. A failed database delete is only logged; the
				// item has already left the list.
				for (int i = chkNum; 0 < i; i--)
				{
					FWUpdateScheduleItemData item = clearList[0];
					clearList.Remove(item);
					FWUpdateScheduleNodeItems.Remove(item);
					if (!this.DataMgr.DeleteFWScheduleItem(item.ScheduleID, true))
					{
						Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
							string.Format("MonitorEngine FWUpdateFWUpdateScRemoveScRegist WriteFWScheduleItem Error."), "FWUpdateScRegist");
					}
				}
			}

			//登録実行
			bool error = false;						//失敗フラグ
			bool errorLimit = false;				//登録数制限オーバーエラー
			int regCount = 0;

			foreach (NodeItemData item in items)
			{
				//リストに登録
				FWUpdateScheduleItemData listItem = null;
				bool isRegist = false;

				// Config and log downloads get one schedule per projector, each saving to its own
				// file name in the folder of fwFileInfo.FilePath. A serial of "ERR:" or "-----" is
				// left out of the name.
				if (scKind == FWUpdateScheduleKind.Kind.GetPJConfigFile
					|| scKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					//Get Config, Get Android Log
					//機能を実行する機器の数だけ登録をおこないます。

					string path = fwFileInfo.FilePath;
					string getFileName = String.Empty;
					string getSerialNumber = String.Empty;
					string getProjectorName = string.Empty;

					getProjectorName = String.Format("{0}",item.Name);
					if (!item.SerialNumber.Equals("ERR:") && !item.SerialNumber.Equals("-----"))
					{
						getSerialNumber = item.SerialNumber;
					}
					getFileName = FWUpdateScGetMakeFileName(scKind, getProjectorName, getSerialNumber);
					string filePath = String.Format("{0}\\{1}", path, getFileName);

					try
					{
						// GetFullPath is only a validity check here. An invalid path skips this
						// projector with continue and is not counted as a failure.
						string tmpFullPath = System.IO.Path.GetFullPath(filePath);
					}
					catch (Exception ex)
					{
						//ファイル名指定エラー;登録NG

						Tools.DebugLog("MonitorEngine FWUpdateFWUpdateScRemoveScRegist", LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, " - [GetPJConfig] FilePath Error.");
						Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "MonitorEngine FWUpdateFWUpdateScRemoveScRegist - Exception", ex);
						continue;
					}

					// A fresh FWInfo carries only the file kind and target path. For
					// GetPJConfigFile the private FWUpdateScRegist estimates processing time from
					// it and the projector type.
					FWInfo outFwFileInfo = new FWInfo();
					if(scKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
					{
						outFwFileInfo.FileKind = FWFileKind.AndroidLog;
					}
					else
					{
						outFwFileInfo.FileKind = FWFileKind.PJConfigFile;
					}
					outFwFileInfo.FilePath = filePath;
					isRegist = FWUpdateScRegist(item, scKind, startDateTime, outFwFileInfo, out listItem);
				}
				else if (scKind == FWUpdateScheduleKind.Kind.FWUpdateWeb)
				{
					//最新ファームウェア、SMF最新ファームウェアの自動更新なら登録する
					bool resMain = false;
					// A web update may add a main firmware schedule and an SMF schedule for the
					// same projector. When both are registered, the SMF schedule starts at the
					// main schedule's estimated end.
					if (-1 != item.GetLatestFWInfoUniqueID())
					{
						isRegist = FWUpdateWebScRegist(item, FWUpdateScheduleKind.Kind.FWUpdateWeb, startDateTime, out listItem);
						if (!isRegist)
						{
							// A failed web registration sets errorLimit, which makes the method
							// return -2 rather than -1. When the main schedule fails, the SMF
							// schedule is not attempted.
							errorLimit = true;
						}
						else
						{
							resMain = true;
						}
					}
					if (!errorLimit)
					{
						if (-1 != item.GetLatestSmfFWInfoUniqueID())
						{
							if (resMain)
							{
								startDateTime = listItem.EndEstimateDateTime;
							}
							isRegist = FWUpdateWebScRegist(item, FWUpdateScheduleKind.Kind.SmfFWUpdateWeb, startDateTime, out listItem);
							if (!isRegist)
							{
								errorLimit = true;
							}
							// When both schedules were registered, regCount is incremented here
							// and again below.
							if (resMain)
							{
								regCount++;
							}
						}
					}
				}
				else
				{
					//それ以外の処理は、機器の数だけ処理登録し、後で完了時刻を計算し直す。
					isRegist = FWUpdateScRegist(item, scKind, startDateTime, fwFileInfo, out listItem);
				}
				// The first failure stops the loop. Schedules registered before it stay in the
				// list and the database, and end times are not recalculated.
				if (!isRegist)
				{
					error = true;
					break;
				}
				regCount++;

				// 先頭のID保持
				if (regCount == 1)
				{
					// Receives the schedule ID from the iteration in which regCount reaches 1.
					TopItemScheduleID = listItem.ScheduleID;
				}
			}

			if (error)
			{
				if(errorLimit)
				{
					return -2;
				}
				return -1;
			}

			// 完了時間を計算
			FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();

			// Success path only: the schedule manager's end-time recalculation has already run
			// once all items were registered.
			return 0;
		}

		/// <summary>
		/// FW更新スケジュールの登録
		/// </summary>
		/// <param name="node">対象機器</param>
		/// <param name="scKind">スケジュール種別</param>
		/// <param name="startDateTime">開始日時</param>
		/// <param name="fwFileInfo">FWファイル情報</param>
		/// <param name="newItem">新規スケジュール情報</param>
		/// <returns>true：成功，false：失敗</returns>
		private bool FWUpdateScRegist(NodeItemData node, FWUpdateScheduleKind.Kind scKind, DateTime startDateTime, FWInfo fwFileInfo, out FWUpdateScheduleItemData newItem)
		{
			// Processing time in seconds depends on the kind. Config download uses the projector
			// type, log download uses the file info alone, SMF kinds use the SMF estimate, and all
			// other kinds use the projector type. For example, a start of 09:00 with 600 s gives
			// an end of 09:10.
			bool ret = true;

			try
			{
				//実行時間算出
				int procTime = 0;
				if (scKind == FWUpdateScheduleKind.Kind.GetPJConfigFile)
				{
					procTime = (int)fwFileInfo.CalcProcessingTimeGetConfig(node.ESCVPnetIMType);
				}
				else if (scKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					procTime = (int)fwFileInfo.CalcProcessingTimeGetAndroidLog();
				}
				else if (scKind == FWUpdateScheduleKind.Kind.SmfFWUpdate
							|| scKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					procTime = (int)fwFileInfo.CalcProcessingTimeSmfDevice();
				}
				else
				{
					procTime = (int)fwFileInfo.CalcProcessingTime(node.ESCVPnetIMType);
				}

				TimeSpan procSpan = new TimeSpan(0, 0, 0, procTime);
				DateTime endTime = startDateTime + procSpan;

				string newMainVersion = string.Empty;
				string newSubVersion = string.Empty;
				// Target versions are filled only for firmware and config uploads, through
				// HTTPProjectorInfo, and for SMF uploads, from the file. Downloads and other kinds
				// leave them empty.
				switch(scKind)
				{
					case FWUpdateScheduleKind.Kind.FWUpdate:
					case FWUpdateScheduleKind.Kind.SetPJConfigFile:

						// EasyMP.Monitor向け
						HTTPProjectorInfo.GetFWVersionNew(node.FWVersionInfos, fwFileInfo, ref newMainVersion, ref newSubVersion);
						break;

					case FWUpdateScheduleKind.Kind.SmfFWUpdate:

						// smf向け
						newMainVersion = fwFileInfo.GetSmfFwVersion();
						newSubVersion = string.Empty;
						break;

					case FWUpdateScheduleKind.Kind.GetPJConfigFile:
					case FWUpdateScheduleKind.Kind.GetAndroidLog:
					default:
						
						newMainVersion = string.Empty;
						newSubVersion = string.Empty;
						break;
				}

				//スケジュール情報生成
				FWUpdateScheduleInfo scInfo = new FWUpdateScheduleInfo();

				// New schedules always start as Standby. EndDate is set to SqlDateTime.MinValue,
				// the smallest value that type allows, as the not-ended value.
				scInfo.Kind = scKind;
				scInfo.Status = FWUpdateScheduleStatus.Standby;
				scInfo.StartDate = startDateTime;
				scInfo.ProcessingTime = new TimeSpan(0, 0, 0, procTime);
				scInfo.EndDate = (DateTime)SqlDateTime.MinValue;					//最小日付
				scInfo.UniqueID = node.ID;
				if (scKind == FWUpdateScheduleKind.Kind.SmfFWUpdate)
				{
					scInfo.MainVersion = node.SmfFWVersionString;
					scInfo.SubVersion = String.Empty;
				}
				else
				{
					scInfo.MainVersion = node.FWVersionString;
					scInfo.SubVersion = node.FWSubVersionString;
				}
				scInfo.NewMainVersion = newMainVersion;
				scInfo.NewSubVersion = newSubVersion;
				scInfo.FWFilePath = fwFileInfo.FilePath;

				//スケジュール固有ID取得
				int get_id = this.DataMgr.GetFWScheduleItemUniqueID();
				// -1 means no schedule ID could be issued. Throwing goes to the catch, which
				// returns false with newItem null.
				if (get_id == -1)
				{
					throw new Exception();
				}
				scInfo.FWUpdateScheduleID = get_id;

				//データベース格納処理
				if (!this.DataMgr.UpdateFWScheduleItemList(scInfo, true))
				{
					// A failed database write is only logged. The item is still added to the list
					// and success is returned.
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
						string.Format("MonitorEngine FWUpdateScRegist WriteFWScheduleItem Error."), "FWUpdateScRegist");
				}

				//表示用リストに格納
				newItem = new FWUpdateScheduleItemData(scInfo, node);
				FWUpdateScheduleNodeItems.Add(newItem);
			}
			catch
			{
				ret = false;
				newItem = null;
			}

			return ret;
		}

		/// <summary>
		/// FW更新スケジュールの登録（WEB更新）
		/// </summary>
		/// <param name="node">対象機器</param>
		/// <param name="scKind">スケジュール種別</param>
		/// <param name="startDateTime">開始日時</param>
		/// <param name="newItem">新規スケジュール情報</param>
		/// <returns>true：成功，false：失敗</returns>
		private bool FWUpdateWebScRegist(NodeItemData node, FWUpdateScheduleKind.Kind scKind, DateTime startDateTime, out FWUpdateScheduleItemData newItem)
		{
			bool ret = true;

			try
			{
				// Chooses the node's main or SMF latest-firmware ID, then needs a matching entry
				// in FWUpdateLatestFWDataList. Without one, registration fails.
				long fwLatestUniqueID = -1;

				//FWファイル情報取得
				FWLatestInfo fwFileInfo = null;

				// smf向け
				if(scKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					// smf向け
					fwLatestUniqueID = node.GetLatestSmfFWInfoUniqueID();

				}else
				{
					fwLatestUniqueID = node.GetLatestFWInfoUniqueID();
				}

				fwFileInfo = FWUpdateLatestFindLatestFWInfo(fwLatestUniqueID);
				if(fwFileInfo == null)
				{
					throw new Exception();
				}
				
				//実行時間算出
				int procTime = 0;

				// smf向け
				if(scKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					procTime += fwFileInfo.CalcProcessingTimeForSmfFwWebUpdate();
				}
				else
				{ 
					procTime += fwFileInfo.CalcProcessingTime();
				}


				TimeSpan procSpan = new TimeSpan(0, 0, 0, procTime);

				//バージョン情報情報表示用作成

				string newMainVersion = string.Empty;
				string newSubVersion = string.Empty;

				// smf向け
				if (scKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					try
					{
						// The SMF target version is the package number as text. For main firmware
						// the last digit is dropped and the custom code plus "V" is put in front:
						// custom code AB with package 1234 gives ABV123.
						newMainVersion = fwFileInfo.Response_PackageNumber.ToString();
						newSubVersion = String.Empty;
					}
					catch { }
				}else {
					// EasyMP向け
					string packageNumber = string.Empty;
					try
					{
						packageNumber = fwFileInfo.Response_PackageNumber.ToString();
						packageNumber = packageNumber.Substring(0, packageNumber.Length - 1); //下1桁は捨てる
					}
					catch 
					{
						packageNumber = fwFileInfo.Response_PackageNumber.ToString();
					}
					newMainVersion = String.Format("{0}{1}{2}", fwFileInfo.Response_CustomCode, "V", packageNumber);
				}


				//ダウンロードしたファームウェアファイルのパス。
				string filePath = string.Empty;
				App engine = ((App)Application.Current);
				// The firmware file path is FWFileFolder\HeaderCode\file name from the server.
				// FWUpdateScRunCommunication downloads it there if no file exists at that path
				// when the job runs.
				filePath = String.Format("{0}\\{1}\\{2}", engine.FWFileFolder, fwFileInfo.HeaderCode, fwFileInfo.Response_FileName);

				//スケジュール情報生成
				FWUpdateScheduleInfo scInfo = new FWUpdateScheduleInfo();
				if (scKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					scInfo.Kind = FWUpdateScheduleKind.Kind.SmfFWUpdateWeb;
					scInfo.MainVersion = node.SmfFWVersionString;
					scInfo.SubVersion = String.Empty;
				}else
				{
					scInfo.Kind = FWUpdateScheduleKind.Kind.FWUpdateWeb;
					scInfo.MainVersion = node.FWVersionString;
					scInfo.SubVersion = node.FWSubVersionString;
				}
				scInfo.Status = FWUpdateScheduleStatus.Standby;
				scInfo.StartDate = startDateTime;
				scInfo.ProcessingTime = new TimeSpan(0, 0, 0, procTime);
				scInfo.EndDate = (DateTime)SqlDateTime.MinValue;					//最小日付
				scInfo.UniqueID = node.ID;
				scInfo.NewMainVersion = newMainVersion;
				scInfo.NewSubVersion = newSubVersion;
				scInfo.FWFilePath = filePath;
				// FWLatestUniqueID links the schedule to its latest-firmware entry, which
				// FWUpdateScRunCommunication and FWUpdateScEdit look up again later.
				scInfo.FWLatestUniqueID = fwLatestUniqueID;

				//スケジュール固有ID取得
				int get_id = this.DataMgr.GetFWScheduleItemUniqueID();
				if (get_id == -1)
				{
					throw new Exception();
				}
				scInfo.FWUpdateScheduleID = get_id;

				//データベース格納処理
				if (!this.DataMgr.UpdateFWScheduleItemList(scInfo, true))
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
						string.Format("MonitorEngine FWUpdateScRegist WriteFWScheduleItem Error."), "FWUpdateWebScRegist");
				}

				//表示用リストに格納
				newItem = new FWUpdateScheduleItemData(scInfo, node);
				FWUpdateScheduleNodeItems.Add(newItem);
			}
			catch
			{
				ret = false;
				newItem = null;
			}

			return ret;
		}

		/// <summary>
		/// FW更新スケジュール削除
		/// </summary>
		/// <param name="item">削除するスケジュール情報</param>
		/// <returns>true；成功，false：失敗</returns>
		public bool FWUpdateScRemove(FWUpdateScheduleItemData item)
		{
			bool ret = true;

			try
			{
				//実行中のアイテムは削除しない
				FWUpdateScheduleStatus status = item.FWUpdateScStatus;
				// Running jobs cannot be removed. Standby and finished jobs are cancelled, taken
				// out of the list and deleted from the database, where a failed delete is only
				// logged.
				if ((status == FWUpdateScheduleStatus.RunningUpload)
					|| (status == FWUpdateScheduleStatus.RunningDownload)
					|| (status == FWUpdateScheduleStatus.RunningUpdate))
				{
					//実行中は削除しない
					ret = false;
				}
				if (ret == false)
				{
					return ret;
				}

				//スケジュールの停止
				item.Cancel(false);

				//管理リストから削除
				FWUpdateScheduleNodeItems.Remove(item);

				//データベース更新処理
				if (!this.DataMgr.DeleteFWScheduleItem(item.ScheduleID, true))
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
						string.Format("MonitorEngine FWUpdateFWUpdateScRemoveScRegist WriteFWScheduleItem Error."), "FWUpdateScRemove");
				}
			}
			catch
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// FW更新スケジュールの編集
		/// </summary>
		/// <param name="item">編集情報（元データ）</param>
		/// <param name="newStartDateTime">開始日時</param>
		/// <returns>true：成功，false：失敗</returns>
		public bool FWUpdateScEdit(FWUpdateScheduleItemData item, DateTime newStartDateTime)
		{
			//既存削除/新規追加の処理を実施
			bool ret = true;

			try
			{
				//元のスケジュール情報をコピーしておく
				FWUpdateScheduleInfo copyItem = new FWUpdateScheduleInfo();
				// Editing is done as remove then add. The info is copied first because
				// FWUpdateScRemove drops the original item. If the projector has left the tree,
				// the old schedule is already gone and false is returned.
				FWUpdateScheduleInfo sourceItem = item.FWUpdateScheduleInfo;
				copyItem.Copy(ref sourceItem);

				//削除
				ret = FWUpdateScRemove(item);
				if (!ret)
				{
					return ret;
				}

				//新規登録
				NodeItemData node = Engine.NodeRootItem.FindChildItem(item.UniqueID);
				if (node == null)
				{
					ret = false;
					return ret;
				}

				//スケジュール情報はコピーされているので、登録する。
				if (copyItem.Kind == FWUpdateScheduleKind.Kind.FWUpdateWeb)
				{
					// For FWUpdateWeb the latest-firmware entry must still exist. Otherwise the
					// catch returns false after the original schedule has already been removed.
					long fwLatestUniqueID = copyItem.FWLatestUniqueID;

					//FWファイル情報取得
					FWLatestInfo fwFileInfo = FWUpdateLatestFindLatestFWInfo(fwLatestUniqueID);
					if (fwFileInfo == null)
					{
						throw new Exception();
					}
				}

				//スケジュール情報は固有IDが利用され、ステータスが同じならスケジューラに引っ掛かり続けてしまうので、対応する
				copyItem.Status = FWUpdateScheduleStatus.Standby;
				// Kind, versions, file path and latest-firmware link come unchanged from the copy.
				// Only status, start, end and schedule ID are reset.
				copyItem.StartDate = newStartDateTime;
				copyItem.EndDate = (DateTime)SqlDateTime.MinValue;					//最小日付

				//スケジュール固有ID取得
				int get_id = this.DataMgr.GetFWScheduleItemUniqueID();
				if (get_id == -1)
				{
					throw new Exception();
				}
				copyItem.FWUpdateScheduleID = get_id;


				//データベース格納処理
				if (!this.DataMgr.UpdateFWScheduleItemList(copyItem, true))
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
						string.Format("MonitorEngine FWUpdateScRegist WriteFWScheduleItem Error."), "FWUpdateScEdit");
				}

				//表示用リストに格納
				FWUpdateScheduleItemData listItem = new FWUpdateScheduleItemData(copyItem, node);
				FWUpdateScheduleNodeItems.Add(listItem);
			}
			catch
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// FWアップデートスケジュールのキャンセルをおこないます。
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool FWUpdateScCancel(FWUpdateScheduleItemData item)
		{
			bool ret = true;

			try
			{
				// Running jobs are only told to cancel and keep their status until the run ends. A
				// Standby job is cancelled, marked Canceled with end time now, and saved. Finished
				// jobs are left alone, and the method still returns true.
				FWUpdateScheduleStatus status = item.FWUpdateScStatus;
				if ((status == FWUpdateScheduleStatus.RunningUpload)
					|| (status == FWUpdateScheduleStatus.RunningDownload)
					|| (status == FWUpdateScheduleStatus.RunningUpdate))
				{
					//実行中のアイテムはキャンセル
					item.Cancel(false);
				}
				else if (status == FWUpdateScheduleStatus.Standby)
				{
					//停止動作
					item.Cancel(false);

					//ステータスを変更
					item.FWUpdateScStatus = FWUpdateScheduleStatus.Canceled;
					item.EndDateTime = Tools.DateTimeToMonitorDateTime(DateTime.Now);
					FWUpdateScUpdateInfoUpdate(item);
				}
			}
			catch
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// 全アイテムの削除をおこないます。(実行中・待機中を除く)
		/// </summary>
		/// <returns></returns>
		public bool FWUpdateScRemoveOldItems()
		{
			bool ret = true;
			try
			{
				//削除用のリストを作成
				List<FWUpdateScheduleItemData> clearList = new List<FWUpdateScheduleItemData>();

				//削除対象を抽出する
				foreach (FWUpdateScheduleItemData item in FWUpdateScheduleNodeItems.ToList())
				{
					FWUpdateScheduleStatus status = item.FWUpdateScStatus;
					if ((status == FWUpdateScheduleStatus.RunningUpload)
						|| (status == FWUpdateScheduleStatus.RunningDownload)
						|| (status == FWUpdateScheduleStatus.RunningUpdate)
						|| (status == FWUpdateScheduleStatus.Standby))
					{
						//実行中/待機中は除外
					}
					else
					{
						//その他は削除対象
						clearList.Add(item);
					}
				}

				//削除対象のアイテムを順に削除する
				while (0 < clearList.Count)
				{
					this.FWUpdateScRemove(clearList[0]);
					clearList.RemoveAt(0);
				}
			}
			catch
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// FWアップデートスケジュールに登録されている全てのNodeItemDataをアップデートする。
		/// </summary>
		/// <param name="node"></param>
		public void FWUpdateScUpdateProjectorInformation(NodeItemData node)
		{
			foreach (FWUpdateScheduleItemData item in FWUpdateScheduleNodeItems)
			{
				// Refreshes the projector fields held by every schedule that belongs to this
				// node's ID.
				if (node.ID.Equals(item.UniqueID))
				{
					item.UpdateProjectorInformation(node);
				}
			}
		}

		/// <summary>
		/// FWアップデートスケジュールから指定機器のスケジュールを抽出する。
		/// </summary>
		/// <param name="node"></param>
		public List<FWUpdateScheduleItemData> FWUpdateScRemoveList(NodeItemData node)
		{
			List<FWUpdateScheduleItemData> list = new List<FWUpdateScheduleItemData>();
			try
			{
				// Collects every schedule of the node without removing any. An exception returns
				// an empty list.
				foreach (FWUpdateScheduleItemData item in FWUpdateScheduleNodeItems)
				{
					if (node.ID.Equals(item.UniqueID))
					{
						list.Add(item);
					}
				}
			}
			catch
			{
				list.Clear();
			}

			return list;
		}

		/// <summary>
		/// FWアップデートスケジュールランナーから呼ばれる。中で通信をおこなう処理を記述する
		/// </summary>
		/// <param name="scItem"></param>
		public void FWUpdateScRunCommunication(FWUpdateScheduleItemData scItem)
		{
			// Runs one due job from start to finish on the runner's thread. It checks the
			// projector, marks it busy, stops watching it, downloads and verifies web firmware
			// when needed, then transfers through HttpFWUpdateClient and maps the result to a
			// final status. Once the try is entered, the finally block restores the node and
			// requests a refresh.
			string methodName = "[FWUpdateScRunCommunication]" + string.Format("[{0}][{1}]", scItem.UniqueID, scItem.IpAddress);
			NodeItemData node = Engine.NodeRootItem.FindChildItem(scItem.UniqueID);
			// A projector that is absent or not watched ends as Unexecution before anything on the
			// node is changed or saved.
			if (node == null)
			{
				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Not Found Projector.");
				scItem.FWUpdateScStatus = FWUpdateScheduleStatus.Unexecution;
				return;
			}
			if (node.WatchStatus == FLG_ITEM_WATCH.OFF)
			{
				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Projector Watch OFF.");
				scItem.FWUpdateScStatus = FWUpdateScheduleStatus.Unexecution;
				return;
			}

			ErrorInfoSourceESCVPnet errInfo = new ErrorInfoSourceESCVPnet();

			try
			{

				// The node's error state is copied into errInfo with its Processing entries
				// removed. The finally block writes this copy back, so the processing marker set
				// for the job does not outlive it.
				scItem.IsRunning = true;

				// FWアップデートを行っている間は、通常の取得を止め、アイコン表示もFWアップデートする様に制御を行う
				node.ErrorInformationListESCVPnet.CopyTo(ref errInfo);

				//FWアップデート実行中なので、システム定義を一時的に取り去ったエラー情報を汎用エラー取得で利用する。
				errInfo.Processing.Clear();

				// During the job the node shows only a processing marker for its kind, and
				// ProcessedItem is set. The config dump and log-collection checks in this file
				// skip the node because of that.
				ErrorInfoSourceESCVPnet errInfoNew = new ErrorInfoSourceESCVPnet();

				//エラー情報の自動通知を停止
				if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetPJConfigFile)
				{
					//プロジェクタコンフィグ情報(FW更新ステータス-Config情報取得)
					node.ProcessedItem = NodeItemData.ProcessItem.FWUpdateConfig;
					errInfoNew.Processing.Add(ErrorInfoSourceESCVPnet.StatusProcessing.FWUpdateGetConfig);
				}
				else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					//Android bug report(FW更新ステータス-Android Log取得)
					node.ProcessedItem = NodeItemData.ProcessItem.FWUpdateAndroidLog;
					errInfoNew.Processing.Add(ErrorInfoSourceESCVPnet.StatusProcessing.FWUpdateGetAndroidLog);
				}
				else
				{
					//ファーム更新(FW更新ステータス)
					node.ProcessedItem = NodeItemData.ProcessItem.FWUpdate;
					errInfoNew.Processing.Add(ErrorInfoSourceESCVPnet.StatusProcessing.FWUpdate);
				}
				// Watching is removed right after the marker is set, so regular polling stops for
				// this projector until the refresh in finally.
				node.SetErrorInformation(errInfoNew, true);

				//Watch中のプロジェクターは、停止する
				this.Communication.RemoveWatchProjector(scItem.UniqueID);


				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");

				// ステータス更新
				FWUpdateScheduleStatus newStatus = FWUpdateScheduleStatus.Null;
				// Starting status: uploads (firmware, config set, SMF file) begin as
				// RunningUpload, while web updates and config or log downloads begin as
				// RunningDownload. The status is saved at once.
				if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdate
						|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SetPJConfigFile
						|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdate)
				{
					newStatus = FWUpdateScheduleStatus.RunningUpload;
				}
				else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdateWeb
						|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					newStatus = FWUpdateScheduleStatus.RunningDownload;
				}
				else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetPJConfigFile
						|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					newStatus = FWUpdateScheduleStatus.RunningDownload;
				}
				scItem.FWUpdateScStatus = newStatus;
				Engine.FWUpdateScUpdateInfoUpdate(scItem);

				int ret = 0;
				//WEB最新ファームウェア更新
				if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdateWeb
					|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
				{
					string fullPath = scItem.FWFilePath;
					bool fileDeleteFlag = false;
					long latestUniqueId = scItem.FWLatestUniqueID;
					string fileUrl = string.Empty;
					string fileHashAsgorithm = string.Empty;
					string fileHashValue = string.Empty;
					string headerCode = string.Empty;
					string customCode = string.Empty;
					int fwLatestPackageNumber = 0;

					// The latest-firmware entry is looked up again at run time. If it was deleted
					// since registration, the job ends as ErrorCheckFile.
					FWLatestInfo latestFwInfo = FWUpdateLatestFindLatestFWInfo(latestUniqueId);
					if (latestFwInfo == null)
					{
						Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - FWLatestInfo Not Found.");
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorCheckFile;
						return;
					}

					fileUrl = latestFwInfo.Response_FileURL;
					fileHashAsgorithm = latestFwInfo.Response_HashType;
					fileHashValue = latestFwInfo.Response_HashValue;
					headerCode = latestFwInfo.HeaderCode;
					customCode = latestFwInfo.Response_CustomCode;
					fwLatestPackageNumber = latestFwInfo.Response_PackageNumber;

					//新しいファームウェア情報をダウンロードした物をチェック
					//最新ファームウェア情報のチェック
					FirmwareReleaseInfo fwReleaseInfoData = null;
					FirmwareReleaseInfo.StatusCode fwReleaseInfoStatus;
					// Before downloading, the server's release info must list the exact package
					// number. If it does not, the local entry and any file already downloaded are
					// deleted. Both that case and any other release-info failure end as
					// ErrorDownload, but only the not-found case deletes anything.
					fwReleaseInfoStatus = FWUpdateWebCheckReleaseInfo(headerCode, customCode, out fwReleaseInfoData);
					if (fwReleaseInfoStatus == FirmwareReleaseInfo.StatusCode.Success)
					{
						FirmwareReleaseInfo.History fwReleaseInfoHistory = fwReleaseInfoData.HistoryTable.Find(
							(history) => history.PackageNumber == fwLatestPackageNumber
							);
						if (fwReleaseInfoHistory == null)
						{
							fwReleaseInfoStatus = FirmwareReleaseInfo.StatusCode.NotFound;
						}
					}
					if (fwReleaseInfoStatus != FirmwareReleaseInfo.StatusCode.Success)
					{
						if (fwReleaseInfoStatus == FirmwareReleaseInfo.StatusCode.NotFound)
						{
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - FWReleaseInfo Not Found.");
							//最新情報がないのは、ダウンロードしたファームウェア情報が最新ではなくなったことを意味する
							//FWLatestInfoのファームウェア情報、インストールしたファームウェアなんかを取り去るようにする
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - FWLatestInfo[ID:{0}] Delete.", latestUniqueId);
							FWUpdateLatestDelete(latestUniqueId);

							//ファイルも削除しておく
							try
							{
								System.IO.File.Delete(fullPath);
							}
							catch { }
						}
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorDownload;
						return;
					}

					// An existing file at the path is reused without downloading and only checked
					// by hash below. fileDeleteFlag here means a download is needed.
					if (!System.IO.File.Exists(fullPath))
					{
						//ファームウェアのダウンロード
						//フォルダがなければ作成する
						try
						{
							System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullPath));
						}
						catch
						{
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Create Directory Failed.");
							scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorDownload;
							return;
						}


						fileDeleteFlag = true;
					}

					if (fileDeleteFlag)
					{
						bool downloadFileDeleteFlag = false;
						// Success, Timeout and ProxyAuthRequired keep the latest-firmware entry,
						// and any other result deletes it. A failed download then ends as
						// ErrorCheckFile if the entry was deleted, or ErrorDownload if it was
						// kept.
						FirmwareDownloadMgr.StatusCode downloadSt = this.Communication.DownloadFirmwareFile(fileUrl, fullPath, scItem.CancelToken);
						if (downloadSt == FirmwareDownloadMgr.StatusCode.Success
							|| downloadSt == FirmwareDownloadMgr.StatusCode.Timeout
							|| downloadSt == FirmwareDownloadMgr.StatusCode.ProxyAuthRequired)
						{
							//最新ファームウェア情報はそのまま残す
						}
						else
						{
							//NotFound等の場合は、最新ファームウェア情報をなしにする
							downloadFileDeleteFlag = true;
						}

						// A cancel caused by application exit returns at once, before the entry is
						// touched or the status is changed.
						if(scItem.IsCancelAppExit)
						{
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - DownLoad Cancel[{0}].", downloadSt);
							return;
						}

						if (downloadFileDeleteFlag)
						{
							//ダウンロードに関連して、FWLatestInfoは利用できないので削除
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - FWLatestInfo[ID:{0}] Delete.", latestUniqueId);
							FWUpdateLatestDelete(latestUniqueId);
						}

						//ダウンロードエラーなら、終了
						if (downloadSt != FirmwareDownloadMgr.StatusCode.Success)
						{
							//ダウンロード失敗
							Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Error[{0}].", downloadSt);
							if (downloadFileDeleteFlag)
							{
								scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorCheckFile;
							}
							else
							{
								scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorDownload;
							}
							return;
						}
					}

					//ハッシュ値チェック
					bool checkFlag = false;
					// Only SHA256 is accepted, and hex digests are compared without regard to
					// case. Any other algorithm name or a hashing failure counts as a mismatch,
					// which deletes the file and ends as ErrorDownload.
					if (fileHashAsgorithm.ToUpper().Equals("SHA256"))
					{
						string createHash = string.Empty;
						if (Tools.CreateHashSHA256(fullPath, out createHash))
						{
							//大文字に揃えて比較
							if (createHash.ToUpper().Equals(fileHashValue.ToUpper()))
							{
								//ハッシュ値は同じ
								checkFlag = true;
							}
						}

					}

					if (!checkFlag)
					{
						//ハッシュ値が一致しない
						Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download File Hash Error.");
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorDownload;

						//ファイルも削除しておく
						try
						{
							System.IO.File.Delete(fullPath);
						}
						catch { }
						return;
					}

					// ステータス更新
					scItem.FWUpdateScStatus = FWUpdateScheduleStatus.RunningUpload;
				}


				//ファイルを通信で送信
				//アップロード中は，進捗が変わり次第ステータスを変更

				int commResult = 0;


				// Passed into the client. A reported value of 1 moves the status to RunningUpdate,
				// and other values are ignored.
				HttpFWUpdateClient.FirmwareUpdateStatusCallback callbackFunction = (resultStatus) =>
				{
					if (resultStatus == 1)
					{
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.RunningUpdate;
					}
				};

				HttpFWUpdateClient client = null;
				if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetPJConfigFile
					|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
				{
					// Config and log downloads log in once with the node's own protocol version.
					// Other jobs may try up to three logins, retrying only after -5: V2 with no
					// user-name type, then V1 with the web user name, then V1 with the
					// firmware-update user name.
					commResult = FWUpdateScRunCommunicationMain(scItem, node, callbackFunction, node.ESCVPnetVersion, MonitorCommunicationMgr.Usage_UserNameType.Null, ref client);
				}
				else
				{
					// 接続中の機器のWeb認証プロトコル
					commResult = FWUpdateScRunCommunicationMain(scItem, node, callbackFunction, ESCVPnetVersion.V2, MonitorCommunicationMgr.Usage_UserNameType.Null, ref client);
					if (-5 == commResult)	// 認証エラー
					{
						client = null;
						commResult = FWUpdateScRunCommunicationMain(scItem, node, callbackFunction, ESCVPnetVersion.V1, MonitorCommunicationMgr.Usage_UserNameType.WebUserName, ref client);
						// 接続中以外の機器のWeb認証プロトコル
						if (-5 == commResult)	// 認証エラー
						{
							client = null;
							commResult = FWUpdateScRunCommunicationMain(scItem, node, callbackFunction, ESCVPnetVersion.V1, MonitorCommunicationMgr.Usage_UserNameType.FWUpdateUserName, ref client);
						}
					}
				}
				// Unless the app is exiting, PJNWDownDLModeRecoveryWait is called on the last
				// client created before the final status is set.
				if (!scItem.IsCancelAppExit)
				{
					client.PJNWDownDLModeRecoveryWait();
				}

				// Maps client return codes to schedule statuses. For -5 the password status
				// depends on the node's protocol version: V2 gives ErrorWebPasword and anything
				// else ErrorMonitorPasword. Codes not listed become ErrorOther.
				switch (commResult)
				{
					case 0:		// 正常終了
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.Success;
						break;

					// A user cancel becomes Canceled. An app-exit cancel leaves the current status
					// as it is.
					case -10:	// キャンセル

						//完了時にキャンセルとなっていれば、キャンセル状態にし、プロジェクター側のキャンセルは次回処理おこなう。
						if (!scItem.IsCancelAppExit)
						{
							scItem.FWUpdateScStatus = FWUpdateScheduleStatus.Canceled;
						}
						break;

					case -7:	// 無応答
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorNoResponse;
						break;

					case -5:	// 認証エラー
						if (node.ESCVPnetVersion == ESCVPnetVersion.V2)
						{
							scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorWebPasword;
						}
						else
						{
							scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorMonitorPasword;
						}
						break;

					case -3:	// LANエラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorNetwork;
						break;

					case -11:	// 内部エラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorPJInternal;
						break;

					case -12:	// 書き込みエラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorWriting;
						break;

					case -13:	// 無線LANエラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorWirelessLan;
						break;

					case -4:	// 読み込みエラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorReading;
						break;

					case -14:	// ファイル形式エラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorCheckFile;
						break;

					case -15:	// MACアドレスエラー
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorMacAddress;
						break;

					default:
						scItem.FWUpdateScStatus = FWUpdateScheduleStatus.ErrorOther;
						break;
				}
				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - End.");
			}
			catch(Exception)
			{

			}
			finally
			{
				// Clears the running flag and ProcessedItem, then puts back the error information
				// saved before the job.
				scItem.IsRunning = false;

				//FWアップデート中に一時的にシステム定義を除外したエラーを取り戻す。
				node.ProcessedItem = NodeItemData.ProcessItem.Non;
				node.SetErrorInformation(errInfo, true);

				//終了時情報アップデート
				if (scItem.FWUpdateScStatus == FWUpdateScheduleStatus.Success)
				{
					//FW更新に限り、正しく実行できた場合は、投影機内部からファームウェアバージョン情報を再度取得する
					bool isItemReAcquisition = false;

					// Only a successful firmware update, main or SMF and by file or web, sets
					// IsPJInfoReAcquisition and saves the node. Config and log jobs do not.
					if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdate
							|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdateWeb
							|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdate
							|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
					{
						isItemReAcquisition = true;
					}

					if (isItemReAcquisition)
					{
						// Monitor監視してるすべての情報を再取得する
						node.IsPJInfoReAcquisition = true;
						NodeItemWriteDatabase(node.ID);
					}
				}

				// Every run that entered the try ends by requesting a detail refresh of this one
				// projector.
				List<NodeItemData> items = new List<NodeItemData>();
				items.Add(node);
				this.Communication.UpdateProjectorDetailInfo(items);
			}
		}

		/// <summary>
		/// FW更新コミュニケーション継続部分
		/// </summary>
		/// <param name="scItem"></param>
		/// <param name="nodeTarget"></param>
		/// <param name="callbackUpdateStatus"></param>
		/// <param name="escVPnetVersion"></param>
		/// <param name="userNameType"></param>
		/// <param name="client"></param>
		/// <returns></returns>
		private int FWUpdateScRunCommunicationMain(FWUpdateScheduleItemData scItem, NodeItemData nodeTarget, 
			HttpFWUpdateClient.FirmwareUpdateStatusCallback callbackUpdateStatus, 
			ESCVPnetVersion escVPnetVersion, MonitorCommunicationMgr.Usage_UserNameType userNameType, 
			ref HttpFWUpdateClient client)
		{
			// Creates a new client on each call, using the authentication type and user name that
			// GetHTTPAuthenticateType picks for the version and user-name type. The client is
			// returned through ref so the caller can use it after the retries. Returns the
			// client's code, or 0 when no branch matches the kind.
			int retResult = 0;
			HTTPAuthenticate.Type type = HTTPAuthenticate.Type.Non;
			string userName = string.Empty;
			this.Communication.GetHTTPAuthenticateType(escVPnetVersion, userNameType, ref type, ref userName);
			client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate, nodeTarget.IpAddress, nodeTarget.ESCVPnetIMType, userName, nodeTarget.Password, type);
			
			if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdate
				|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SetPJConfigFile
				|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdateWeb)
			{
				// FWUpdateWeb is sent as FWFile because kind starts as FWFile and only
				// SetPJConfigFile changes it.
				FWFileKind kind = FWFileKind.FWFile;
				if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.FWUpdate)
				{
					kind = FWFileKind.FWFile;
				}
				else if(scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SetPJConfigFile)
				{
					kind = FWFileKind.PJConfigFile;
				}
				retResult = client.FirmwareUpdateExecution(nodeTarget.MacAddress, nodeTarget.SerialNumberRegistered, nodeTarget.PackageNumber, scItem.FWFilePath, kind, scItem.CancelToken, callbackUpdateStatus);
			}
			else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetPJConfigFile)
			{
				//投写機構成情報ダンプデータ取得
				retResult = client.DownloadConfigExecution(nodeTarget.MacAddress, nodeTarget.SerialNumberRegistered, nodeTarget.PackageNumber, scItem.FWFilePath, scItem.CancelToken);
			}
			else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdate 
						|| scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.SmfFWUpdateWeb)
			{
				//SMFFWアップデート
				retResult = client.FirmwareUpdateExecution(nodeTarget.MacAddress, nodeTarget.SerialNumberRegistered, nodeTarget.PackageNumber, scItem.FWFilePath, FWFileKind.SmfFwFile, scItem.CancelToken, callbackUpdateStatus);
			}else if (scItem.FWUpdateScKind == FWUpdateScheduleKind.Kind.GetAndroidLog)
			{
				retResult = client.DownloadAndroidLogExecution(nodeTarget.MacAddress, nodeTarget.SerialNumberRegistered, nodeTarget.PackageNumber, scItem.FWFilePath, scItem.CancelToken);
			}

			return retResult;
		}

		/// <summary>
		/// FW更新スケジュールアイテムの更新
		/// </summary>
		/// <param name="scItem"></param>
		public void FWUpdateScUpdateInfoUpdate(FWUpdateScheduleItemData scItem)
		{
			//データベース格納処理
			if (!this.DataMgr.WriteFWScheduleItem(scItem.FWUpdateScheduleInfo))
			{
				// A failed write is only logged. The in-memory schedule keeps its new status
				// either way.
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
					string.Format("MonitorEngine FWUpdateScUpdateInfoUpdate WriteFWScheduleItem Error."), "FWUpdateScUpdateInfoUpdate");
			}
		}

		/// <summary>
		/// FW更新スケジュールの履歴記録
		/// </summary>
		/// <param name="scItem"></param>
		public void FWUpdateScExecutionHistory(FWUpdateScheduleItemData scItem)
		{
			//履歴格納処理
			if (!this.DataMgr.SetFWScheduleHistory(scItem.FWUpdateScheduleInfo))
			{
				// The history write records the item's current FWUpdateScheduleInfo. A failure is
				// logged and otherwise ignored.
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
					string.Format("MonitorEngine FWUpdateScExecutionHistory SetFWScheduleHistory Error."), "FWUpdateScExecutionHistory");
			}
		}

		/// <summary>
		/// FW更新スケジュール履歴削除
		/// </summary>
		/// <param name="itemID"></param>
		public void RemoveFWUpdateScHistory(int itemID)
		{
			// Passes a FWUpdateScheduleInfo whose only set field is UniqueID = itemID.
			FWUpdateScheduleInfo info = new FWUpdateScheduleInfo();
			info.UniqueID = itemID;
			//履歴削除処理
			if (!this.DataMgr.DeleteFWScheduleHistory(info))
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
					string.Format("MonitorEngine RemoveFWUpdateScHistory DeleteFWScheduleHistory Error."), "RemoveFWUpdateScHistory");
			}
		}

		/// <summary>
		/// 指定したFWファイルの解析
		/// </summary>
		/// <param name="filePath">FWファイルのパス</param>
		/// <param name="outFwFileInfo">解析結果のFW情報</param>
		/// <returns>解析結果。true：成功、false：失敗</returns>
		public bool FWUpdateFileAnalysis(string filePath, out FWInfo outFwFileInfo)
		{
			// Tries the projector firmware format through MonitorLibraryCommon first, and if that
			// fails tries the SMF package format. outFwFileInfo is always a new object and is
			// reset with Init after an exception.
			bool ret = false;
			outFwFileInfo = new FWInfo();
			try
			{

				//ファームウェア解析
				MonitorLibraryCommon.FWFileInfo projectorFwFileInfo = null;
				List<MonitorLibraryCommon.FWDataInfo> projectorFWDataList = null;
				if (!MonitorLibraryCommon.FwFileAnalysis(filePath, out projectorFwFileInfo, out projectorFWDataList))
				{
					//Projector向け 解析失敗

					//smf解析を試みる
					string smfModel;
					string smfVersion;
					if (this.SmfFwFileAnalysis(filePath, out smfModel, out smfVersion))
					{
						//smf向けファイルとして登録する。
						outFwFileInfo.FilePath = filePath;
						outFwFileInfo.FileKind = FWFileKind.SmfFwFile;
						outFwFileInfo.IsOldFile = false;
						outFwFileInfo.IsIML3Subsystem = false;
						outFwFileInfo.IsIML4 = false;
						outFwFileInfo.IsSmfFwFile = true;

						// An SMF file is described by a single FWData with Type 65536, size and
						// time 0, and the model and version read from the package metadata.
						FWData outfwdata = new FWData();
						outfwdata.Type = 65536;
						outfwdata.Size = 0;
						outfwdata.UpdateTime = 0;
						outfwdata.Comment = String.Empty;
						outfwdata.SubSystemFlg = false;
						outfwdata.SMFModel = smfModel;
						outfwdata.SMFVersion = smfVersion;

						outFwFileInfo.FWDataList.Add(outfwdata);

						return true;
					}

					return ret;
				}

				//Projector向け 解析結果
				outFwFileInfo.FilePath = filePath;
				// IsFileTypeConfig decides between config and firmware. The other flags are copied
				// as they are, and each data block is copied with empty SMF fields.
				if (projectorFwFileInfo.IsFileTypeConfig)
				{
					//コンフィグファイル
					outFwFileInfo.FileKind = FWFileKind.PJConfigFile;
				}
				else
				{
					//FWファイル
					outFwFileInfo.FileKind = FWFileKind.FWFile;
				}
				outFwFileInfo.IsOldFile = projectorFwFileInfo.IsFileTypeOld;
				outFwFileInfo.IsIML3Subsystem = projectorFwFileInfo.IsFileTypeSubSystem;
				outFwFileInfo.IsIML4 = projectorFwFileInfo.IsFileTypeIML4;

				foreach (MonitorLibraryCommon.FWDataInfo info in projectorFWDataList)
				{
					FWData fwdata = new FWData();
					fwdata.Type = info.Type;
					fwdata.Size = info.Size;
					fwdata.UpdateTime = info.UpdateTime;
					fwdata.Comment = info.Comment;
					fwdata.SubSystemFlg = info.SubSystemFlg;
					fwdata.SMFModel = String.Empty;
					fwdata.SMFVersion = String.Empty;

					outFwFileInfo.FWDataList.Add(fwdata);
				}

				ret = true;
			}
			catch
			{
				ret = false;
				outFwFileInfo.Init();
			}
			return ret;
		}
		/// <summary>
		/// 指定したSMF FWファイルの解析
		/// </summary>
		/// <param name="filePath">FWファイルのパス</param>
		/// <param name="model">解析結果の機種情報</param>
		/// <param name="version">解析結果のファーム情報</param>
		/// <returns>解析結果。true：成功、false：失敗</returns>
		private bool SmfFwFileAnalysis(string filePath, out string model, out string version)
		{
			string methodName = "[SmfFwFileAnalysis]" + string.Format("[{0}]",filePath);
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - Start.");
			bool retFlag = false;

			lock(lockSmfFwFileAnalysis)
			{
				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - Lock Start.");

				model = string.Empty;
				version = string.Empty;

				//TempFolder
				DirectoryInfo tmpFolder = null;
				string tmpFolderStr = "";

				try
				{
					// 一時フォルダパスを生成(randomなFile名)
					tmpFolderStr = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName();
					Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - TempFolder[{tmpFolderStr}]");
					tmpFolder = new System.IO.DirectoryInfo(tmpFolderStr);

					// フォルダを生成
					tmpFolder.Create();

					//展開する。
					if(!Tools.UnZipforTergetFile(filePath, @"META-INF/com/android/metadata", tmpFolderStr))
					{
						// 解凍失敗
						Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - UnZipforTergetFile Exception.[{tmpFolderStr}]");
						throw new Exception();
					}

					//展開したファイルの解析
					using (StreamReader sr = new StreamReader(tmpFolderStr + @"\metadata"))
					{
						//file末まで実行
						while(!sr.EndOfStream)
						{
							string[] words = sr.ReadLine().Split('=');

							if(words[0].Equals("pre-device", StringComparison.OrdinalIgnoreCase))
							{
								//機種情報
								model = words[1];
							}

							if(words[0].Equals("post-build-incremental", StringComparison.OrdinalIgnoreCase))
							{
								//ファーム情報
								string val = words[1];

								//項目
								char[] sep1 = { '.' };
								string[] post1 = val.Split(sep1);

								//4区切り
								if (4 == post1.Length)
								{
									//末尾にファームバージョンがあるはず。
									version = post1[3];
								}

							}
						}
					}

					if(!string.IsNullOrEmpty(model) && !string.IsNullOrEmpty(version))
					{
						Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - Analysis Success. [{tmpFolderStr}]");
						retFlag = true;
					}

				}
				catch
				{
					// 失敗した場合はなにもしない
					Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - Analysis Fail. [{tmpFolderStr}]");
					retFlag = false;
				}
				finally
				{
					//フォルダが存在すれば削除
					if (tmpFolder != null && tmpFolder.Exists)
					{
						tmpFolder.Delete(true);
					}
				}

				Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - Lock End.");
			}

			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, $" - End [{retFlag}].");

			return retFlag;
		}

		/// <summary>
		/// 最新ファームウェア情報リストの初期化
		/// </summary>
		public void FWUpdateLatestInitialize()
		{
			// Loads the stored latest-firmware entries into memory, then recomputes every
			// projector's latest-firmware flag without sending mail. The tree must already exist,
			// which LoadMonitorSettingData ensures by building it first.
			List<FWLatestInfo> fwLatestDbList;
			//データベースから最新情報を受信
			if (!this.DataMgr.ReadFWLatestInfoList(out fwLatestDbList))
			{
				//失敗の場合
				fwLatestDbList.Clear();
			}

			//リストに格納
			foreach (GaldaLix.Model.Data.info.FWLatestInfo item in fwLatestDbList)
			{
				FWUpdateLatestFWDataList.Add(item);
			}

			//見直しは、ネット通信時に実施する。
			//起動時に見直しのおこなう可能性として、約1ヶ月間通信ができない場合があるためです。
			this.FWUpdateWebUpdateStatusLatestFW();
		}

		/// <summary>
		/// 最新ファームウェア情報を登録
		/// (ファームウェア更新)
		/// </summary>
		/// <param name="requestHeaderCode"></param>
		/// <param name="requestCustomCode"></param>
		/// <param name="response"></param>
		/// <param name="fwLatestUniqueID"></param>
		/// <returns></returns>
		private bool FWUpdateLatestRegist(string requestHeaderCode, string requestCustomCode,
			FirmwareQuery.Response response, out long fwLatestUniqueID)
		{
			// Works under the list lock. An entry already known by header code, custom code and
			// package number returns false with its existing ID. Otherwise a new entry is written
			// to the database, which assigns UniqueID, and added to the list. An empty code
			// returns false with ID -1.
			bool ret = false;

			fwLatestUniqueID = -1;

			lock (FWUpdateLatestFWDataList)
			{
				try
				{
					if (string.IsNullOrEmpty(requestHeaderCode))
					{
						return ret;
					}

					if (string.IsNullOrEmpty(requestCustomCode))
					{
						return ret;
					}

					//同じheaderCode,CustomCode,PacketNumberを持つ最新ファームウェア情報リストが存在するかを判定する

					bool existFwReleaseInfo = false;
					foreach (var item in FWUpdateLatestFWDataList)
					{
						if (requestHeaderCode.Equals(item.HeaderCode) && requestCustomCode.Equals(item.CustomCode))
						{
							if (response.FWPackageNumber.Equals(item.Response_PackageNumber))
							{
								existFwReleaseInfo = true;
								fwLatestUniqueID = item.UniqueID;
								break;
							}
						}
					}
					if (existFwReleaseInfo)
					{
						//登録されている
						return ret;
					}

					//最新ファームウェアが存在しないデータを登録する
					FWLatestInfo item1 = new FWLatestInfo();
					item1.HeaderCode = requestHeaderCode;
					item1.CustomCode = requestCustomCode;
					item1.Response_FileName = response.FileName;
					item1.Response_FileURL = response.FileUrl;
					item1.Response_FileSize = response.FWFileSize;
					item1.Response_HistoryURL = response.HistoryUrl;
					item1.Response_HashType = response.FWHashAlgorithm;
					item1.Response_HashValue = response.FWHashValue;
					item1.Response_PackageNumber = response.FWPackageNumber;
					item1.Response_CustomCode = response.CustomCode;
					item1.Response_UpdateTime = response.FWUpdateTime;		//未使用であり不正の値はセットされていない前提

					//登録後は、Uniqueが更新されるので、引数で渡す。
					if (this.DataMgr.WriteFWLatestInfoItem(ref item1))
					{
						ret = true;
						fwLatestUniqueID = item1.UniqueID;
						FWUpdateLatestFWDataList.Add(item1);
					}
					else
					{
						//データベース操作エラー
						ret = false;
					}
				}
				catch
				{
					ret = false;
				}

			}

			return ret;
		}

		/// <summary>
		/// 指定したUniqueIDに紐づくデータを削除
		/// (ファーム更新)
		/// </summary>
		/// <param name="uniqueID"></param>
		/// <returns></returns>
		private void FWUpdateLatestDelete(long uniqueID)
		{
			// Removes the entry from the list and the database, then recomputes every projector's
			// flag while still holding the lock.
			lock (FWUpdateLatestFWDataList)
			{
				//リストからデータ削除
				FWLatestInfo fworg = FWUpdateLatestFWDataList.Find(
					(obj) => obj.UniqueID == uniqueID
					);
				if (fworg != null)
				{
					FWUpdateLatestFWDataList.Remove(fworg);
				}

				//データベースからデータ削除
				this.DataMgr.DeleteFWLatestInfoItem(uniqueID);

				//最新情報有効ではなくなる
				this.FWUpdateWebUpdateStatusLatestFW();
			}
		}

		/// <summary>
		/// 指定したUniqueIDの最新ファームウェア情報を検索して返す。
		/// (ファーム更新)
		/// </summary>
		/// <param name="uniqueID"></param>
		/// <returns></returns>
		private FWLatestInfo FWUpdateLatestFindLatestFWInfo(long uniqueID)
		{
			FWLatestInfo ret = null;

			// The lock keeps the search from running during a registration or deletion that takes
			// the same lock.
			lock (FWUpdateLatestFWDataList)
			{
				try
				{
					ret = FWUpdateLatestFWDataList.Find(
						(obj) => obj.UniqueID == uniqueID
						);
				}
				catch
				{
					ret = null;
				}
			}

			return ret;
		}

		/// <summary>
		/// 指定した最新ファームウェアファイル情報のリリースノートを表示する
		/// (ファーム更新)
		/// </summary>
		/// <param name="UniqueID"></param>
		/// <returns></returns>
		public bool FWUpdateShowLatestFWInfoReleaseNote(long UniqueID)
		{
			// Returns false only when the entry is unknown. A failure to open the release-notes
			// address is logged and still returns true.
			FWLatestInfo targetItem = FWUpdateLatestFindLatestFWInfo(UniqueID);
			if (targetItem == null)
			{
				return false;
			}
			else
			{
				if (!MonitorEngine.ProcessExecute(targetItem.Response_HistoryURL))
				{
					Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
						"Faild to Show ReleaseNode.", "FWUpdateShowLatestFWInfoReleaseNote");
				}
			}
			return true;
		}

		/// <summary>
		/// ファームウェアのライセンス情報を表示
		/// (ファーム更新)
		/// </summary>
		/// <returns></returns>
		public bool FWUpdateShowFWLicense()
		{
			// Opens a fixed license page through ProcessExecute. A failure is logged, and true is
			// always returned.
			if (!MonitorEngine.ProcessExecute("https://support.vendor.example/terms/"))
			{
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR,
					"Faild to Show FwLicense.", "FWUpdateShowFWLicense");
			}
			return true;
		}


		/// <summary>
		/// ファームウェア更新サーバーへ一番新しいファームウェア情報等をチェック
		/// </summary>
		/// <returns>HTTPResponseStatusCode</returns>
		public HttpStatusCode FWUpdateWebCheckLatestData(bool isUpdateStatusLatestFW = true)
		{
			const string methodName = "[FWUpdateWebCheckLatestData]";
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");

			// One request covers every projector the root reports, de-duplicated by
			// FWUpdateWebCreateFirmwareQuery. The header carries the agent identifier and, as
			// device count, the number of distinct requests.
			List<NodeItemData> nodes = Engine.NodeRootItem.NodesProjector.ToList();

			// EasyMP Monitor
			FirmwareQuery queryToWeb = this.FWUpdateWebCreateFirmwareQuery(nodes);

			//リクエストIDはセンターから発行されるので，FirmwareQueryCreateJSON(uniqueID)は不要

			CommonHeader eqHeader = new CommonHeader();
			eqHeader.SetAgent("EPM", "552");
			eqHeader.SetLanguage(App.LanguageID);
			eqHeader.SetAgentIdentifier(engine.AgentIdentifier);
			eqHeader.SetDeviceCount(queryToWeb.requestsTable.Count);
			//リクエストデータ作成
			string requestData = queryToWeb.FirmwareQueryCreateJSON(eqHeader);
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "REQUEST:{0}", requestData);

			//通信
			HttpUpdateWebClient webClient = new HttpUpdateWebClient();
			webClient.SetCompression(HttpUpdateWebClient.CompressionMethods.GZip);
			webClient.SetProxy(engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerFlag, engine.DataMgr.EnvironmentInfo.ProxySetting.GetWebProxy());
			webClient.ConnectFwUpdateServer = this.FWUpdateWebConnectServer();
			HttpStatusCode resultStatusCode;
			// Synchronous: the calling thread waits for the server's reply or failure.
			string resultStr = webClient.GetLatestFWInfo(requestData, out resultStatusCode);

			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE,
				"RESPONSE[{0}]:{1}", resultStatusCode, resultStr);


			// 解析はOK200のみ
			if (resultStatusCode == HttpStatusCode.OK)
			{

				//取得結果を利用
				queryToWeb.FirmwareQueryParseJSON(resultStr);

				//新しい最新ファームウェアを保存
				foreach (FirmwareQuery.Response response in queryToWeb.responseTable)
				{
					//レスポンスのステータスが200、リクエスト情報に存在している情報のみ
					if (response.StatusCode == 200 && queryToWeb.requestsTable.Exists(
						(obj) => obj.RequestId == response.RequestId))
					{
						//レスポンステーブルに存在しているリクエスト情報の、HeaderCodeとCustomCodeを利用する。
						FirmwareQuery.Request requests = queryToWeb.requestsTable.Find(
							(obj) => obj.RequestId == response.RequestId);

						// Only per-device responses with status 200 whose RequestId matches a sent
						// request are stored. The header and custom codes come from the matching
						// request.
						long fwLatestUniqueID;
						this.FWUpdateLatestRegist(requests.HeaderCode, requests.CustomCode, response, out fwLatestUniqueID);
					}
				}
			}

			// The last-check date advances on any status that FWUpdateWebIsUpdateCheckLatestData
			// treats as a completed check, including many 4xx codes. Projector flags are
			// recomputed, with mail, only on 200 and when isUpdateStatusLatestFW is set.
			if (FWUpdateWebIsUpdateCheckLatestData(resultStatusCode))
			{
				//通信確認結果が有効な場合は最終チェック日時を更新
				DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebLastCheckDate = Tools.DateTimeToMonitorDateTime(DateTime.Now);
			}

			//通信成功時以外は見直ししない
			if (isUpdateStatusLatestFW && resultStatusCode == HttpStatusCode.OK)
			{
				//見直し実施は通信結果OKのみ
				//NGの場合は、内部情報が見直しなく欠けている状態である可能性がある。
				this.FWUpdateWebUpdateStatusLatestFW(true);
			}

			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");

			return resultStatusCode;
		}


		/// <summary>
		/// ファームウェア更新サーバーからファームウェア通信結果ステータスで、最新ファームウェア情報更新有効かを判定
		/// </summary>
		/// <param name="statusCode">HttpStatusCode</param>
		/// <returns>true：更新有効判定</returns>
		private bool FWUpdateWebIsUpdateCheckLatestData(HttpStatusCode statusCode)
		{
			// Request timeout and the listed 5xx codes return false. 200, the listed 4xx codes
			// including 418 to 425, 426 and any status not listed return true.
			bool ret = false;

			switch (statusCode)
			{
				case HttpStatusCode.OK:
				case HttpStatusCode.BadRequest:
				case HttpStatusCode.Unauthorized:
				case HttpStatusCode.PaymentRequired:
				case HttpStatusCode.Forbidden:
				case HttpStatusCode.NotFound:
				case HttpStatusCode.MethodNotAllowed:
				case HttpStatusCode.NotAcceptable:
				case HttpStatusCode.ProxyAuthenticationRequired:
				case HttpStatusCode.Conflict:
				case HttpStatusCode.Gone:
				case HttpStatusCode.LengthRequired:
				case HttpStatusCode.PreconditionFailed:
				case HttpStatusCode.RequestEntityTooLarge:
				case HttpStatusCode.RequestUriTooLong:
				case HttpStatusCode.UnsupportedMediaType:
				case HttpStatusCode.RequestedRangeNotSatisfiable:
				case HttpStatusCode.ExpectationFailed:

				// 418:予約エラー
				case (HttpStatusCode)418:
				case (HttpStatusCode)419:
				case (HttpStatusCode)420:
				case (HttpStatusCode)421:
				case (HttpStatusCode)422:
				case (HttpStatusCode)423:
				case (HttpStatusCode)424:
				case (HttpStatusCode)425:

				case HttpStatusCode.UpgradeRequired:
					// 更新有効
					ret = true;
					break;

				case HttpStatusCode.RequestTimeout:
				case HttpStatusCode.InternalServerError:
				case HttpStatusCode.NotImplemented:
				case HttpStatusCode.BadGateway:
				case HttpStatusCode.ServiceUnavailable:
				case HttpStatusCode.GatewayTimeout:
				case HttpStatusCode.HttpVersionNotSupported:
					// 更新無効
					ret = false;
					break;

				default:
					// 更新有効：上記以外のステータスは更新有効
					ret = true;
					break;
			}

			return ret;
		}


		/// <summary>
		/// 各プロジェクターに紐づいている使用中の最新ファームウェア情報をチェック
		/// </summary>
		public void FWUpdateWebUpdateStatusLatestFW(bool sendMail = false)
		{
			// Recomputes every projector, then raises FWUpdateLatestChangeStatusEvent once to say
			// whether any projector has a newer firmware.
			List<NodeItemData> nodes = Engine.NodeRootItem.NodesProjector.ToList();
			foreach (NodeItemData node in nodes)
			{
				this.FWUpdateWebUpdateStatusLatestFW(node, sendMail);
			}
			this.FWUpdateWebUpdateStatusActiveLatestFW();
		}
		/// <summary>
		/// 単体機器に対して、最新ファームウェア情報をチェックをおこない、機器にアイコン状態を伝達する。
		/// </summary>
		/// <param name="node"></param>
		/// <param name="sendMail"></param>
		public void FWUpdateWebUpdateStatusLatestFW(NodeItemData node, bool sendMail = false)
		{
			try
			{
				//取得対象のプロジェクターならば、ファームウェア情報をアップロードする

				//ESC/VP.net対応プロジェクタ以外は使用しない
				if (node.Protocol != PjProtocol.EscVp)
				{
					return;
				}
				if (!HttpFWUpdateClient.IsFWUpdateNewMethod(node.ESCVPnetIMType))
				{
					//上記を満たさない投影機はサポート対象外
					return;
				}

				string serialNumber = node.SerialNumber;
				string customCode = node.CustomCode;
				string packetNumber = node.PackageNumber;

				// The header code is the first four characters of the serial. A shorter serial
				// throws, and the catch returns without touching the node's flag.
				string headerCode = serialNumber.Substring(0, 4);


				//最新ファームウェア更新有効フラグ(なければ無効。)
				bool notice = false;
				long oldFwLatestInfoUniqueID = -1;

				bool notice3 = false;
				long oldFwLatestInfoUniqueID3 = -1;

				bool notice2 = false;						//変化したか判定用

															//WEB更新対応機器であり、機器の包括コードとQueryListで作成したファームウェア情報のリクエストで指定した包括コードが一致しているか
				if (HttpFWUpdateClient.IsFWUpdateSupportWebUpdate(serialNumber, customCode, packetNumber))
				{
					//投影機情報の使用中ファームウェアパケット番号
					int pjFwPacketNumber;
					// A package number that cannot be parsed counts as 0, so any stored entry with
					// the same codes counts as newer. Nothing is compared unless the
					// FWUpdateWebCheckLatestData setting is on.
					if (!int.TryParse(packetNumber, out pjFwPacketNumber))
					{
						pjFwPacketNumber = 0;
					}

					//ダウンロード済み最新FW情報
					//パッケージナンバーが確認できないとだめです。
					if (DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebCheckLatestData)
					{
						int tmpFwPacketNumber = pjFwPacketNumber;

						// Keeps the entry with the highest package number above the installed one.
						// Example: installed 120 and stored 118, 125 and 123 gives 125, and its
						// UniqueID is kept.
						foreach (FWLatestInfo info in FWUpdateLatestFWDataList)
						{
							if (headerCode.Equals(info.HeaderCode) && customCode.Equals(info.CustomCode))
							{
								//リクエスト+ヘッダー一致

								//絞り込み検索でよりファームウェアが新しいものに更新していく
								if (tmpFwPacketNumber < info.Response_PackageNumber)
								{
									tmpFwPacketNumber = info.Response_PackageNumber;
									//最新のファーム情報IDを保持
									oldFwLatestInfoUniqueID = info.UniqueID;

									//最新ファームウェア情報を有効化する。(投影機内部のファームより登録されている最新ファームウェア情報のパッケージナンバーが新しい)
									notice = true;
								}
							}
						}
					}
				}

				// SMF デバイスなら
				if (node.IsSupportSMFDevice)
				{
					var smfCustomCode = node.SmfCustomCode;
					var smfFWVersionString = node.SmfFWVersionString;

					//SMFデバイスの使用中ファームウェア番号
					int pjFwPacketNumber;
					if (!int.TryParse(smfFWVersionString, out pjFwPacketNumber))
					{
						pjFwPacketNumber = 0;
					}

					//ダウンロード済み最新FW情報
					//パッケージナンバーが確認できないとだめです。
					if (DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebCheckLatestData)
					{
						// Same selection for the SMF device: its version string is the installed
						// number and its SMF custom code is the match key.
						int tmpFwPacketNumber = pjFwPacketNumber;

						foreach (FWLatestInfo info in FWUpdateLatestFWDataList)
						{
							if (headerCode.Equals(info.HeaderCode) && smfCustomCode.Equals(info.CustomCode))
							{
								//リクエスト+ヘッダー一致

								//絞り込み検索でよりファームウェアが新しいものに更新していく
								if (tmpFwPacketNumber < info.Response_PackageNumber)
								{
									tmpFwPacketNumber = info.Response_PackageNumber;
									//最新のファーム情報IDを保持
									oldFwLatestInfoUniqueID3 = info.UniqueID;

									//最新ファームウェア情報を有効化する。
									notice3 = true;
								}
							}
						}
					}
				}

				// The combined flag is true when either the main or the SMF check found a newer
				// firmware. The two IDs are still passed to the node separately.
				if (notice3)
				{
					notice = notice3;
				}
				

				//前回から最新ファームウェア情報更新有効フラグが変化しているか判定
				if (notice != node.GetNotifyLatestFirmware())
				{
					notice2 = true;
				}

				//プロジェクター機器に反映
				node.SetNotifyLatestFirmware(notice, oldFwLatestInfoUniqueID, oldFwLatestInfoUniqueID3);

				//最新ファームウェア情報更新有効状態の変化が発生していて、メール通知を有効に設定している場合は
				//取得後のエラー比較・エラーメール通知で通知する。
				//通常のメール通知だと、「最新ファームウェア有効有無」がErrorInformationListESCVPnetに格納されていないので通知できない
				if (sendMail && notice2)
				{
					//エラー比較実施

					//比較用(直近の情報がないので、なし)
					ErrorInfoSourceESCVPnet old_error_am = new ErrorInfoSourceESCVPnet();
					// When mail is requested and the flag changed, a mail comparison is queued
					// with an empty old state. The new state holds a LATEST_FIRMWARE notice only
					// if the flag is now on.
					ErrorInfoSourceESCVPnet now_error_am = new ErrorInfoSourceESCVPnet();

					if (notice)
					{
						now_error_am.Notifys.Add(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE);
					}

					//エラーメールを送信
					this.Communication.AddNotifyMailData(node, now_error_am, old_error_am);
				}
			}
			catch
			{
				//例外なし
			}
		}

		/// <summary>
		/// プロジェクター機器に紐づいている使用中の最新ファームウェア情報をチェック(プロジェクター機器情報に1件でも情報があるのかを通知する。)
		/// </summary>
		/// <returns></returns>
		public void FWUpdateWebUpdateStatusActiveLatestFW()
		{
			// Sets true at the first projector that has the flag. The event starts with an empty
			// handler, so it can be raised when nothing is subscribed.
			bool notice = false;
			//プロジェクター機器情報に最低一件でも情報があるのかを判定する。
			foreach (NodeItemData item in Engine.NodeRootItem.NodesProjector.ToList())
			{
				if (item.IsNotifyLatestFirmware())
				{
					//最低一件でも情報がある
					notice = true;
					break;
				}
			}

			//最新ファームウェアアップデートするかのイベント呼び出し
			FWUpdateLatestChangeStatusEvent(notice);
		}

		/// <summary>
		/// 機器からファームウェア情報を取得し、ファームウェアアップデートサーバー最新ファームウェア情報取得のリクエスト情報を作成する。
		/// </summary>
		/// <param name="projectors"></param>
		/// <returns></returns>
		private FirmwareQuery FWUpdateWebCreateFirmwareQuery(List<NodeItemData> projectors)
		{
			//新規作成して返却
			FirmwareQuery queryToWeb = new FirmwareQuery();

			//リクエストリストの作成
			Dictionary<string, FirmwareQuery.Request> reqertDictionary = new Dictionary<string, FirmwareQuery.Request>();

			//機器情報から最新状態のファームウェア情報をWEBサーバーから取得する。
			foreach (NodeItemData item in projectors)
			{
				try
				{
					//ESC/VP.net対応プロジェクタ以外は使用しない
					if (item.Protocol != PjProtocol.EscVp)
					{
						continue;
					}
					if (!HttpFWUpdateClient.IsFWUpdateNewMethod(item.ESCVPnetIMType))
					{
						//上記を満たさない投影機はサポート対象外
						continue;
					}

					//ヘッダーコード+カスタムコードで重複を回避する

					string serialNumber = item.SerialNumber;
					string customCode = item.CustomCode;
					string packetNumber = item.PackageNumber;
					// The key is header code plus custom code, so a serial starting ABCD with
					// custom code X1 gives ABCDX1. Projectors sharing both produce one request. An
					// exception, such as a serial shorter than four characters, skips only that
					// projector.
					string headerCode = serialNumber.Substring(0, 4);

					//WEB更新対応機器であり、機器の包括コードとQueryListで作成したファームウェア情報のリクエストで指定した包括コードが一致しているか
					if (HttpFWUpdateClient.IsFWUpdateSupportWebUpdate(serialNumber, customCode, packetNumber))
					{
						//WEBサーバーへリクエストする対象を確定

						//ヘッダー+カスタムコードを含んでいるリクエストがない場合は、リクエストリストに登録する
						//指定ヘッダーコード
						string myKey = headerCode + customCode;
						if (!reqertDictionary.ContainsKey(myKey))
						{
							//リクエスト情報
							FirmwareQuery.Request request = new FirmwareQuery.Request();
							request.CustomCode = customCode;
							request.HeaderCode = headerCode;
							request.MinimumPackageNumber = 0;			//とりあえず下限制限はなし

							//リクエストを登録
							reqertDictionary.Add(myKey, request);
							queryToWeb.requestsTable.Add(request);
						}
					}

					//SMF Device向けカスタムコードを持っている場合
					if (item.IsSupportSMFDevice)
					{
						//WEBサーバーへリクエストする対象を確定

						//ヘッダー+カスタムコードを含んでいるリクエストがない場合は、リクエストリストに登録する
						string smfCustomCode = item.SmfCustomCode;
						// SMF requests use the same header code with the SMF custom code and share
						// the same de-duplication dictionary, so a main and an SMF request never
						// collide unless their custom codes are equal.
						string smfMyKey = headerCode + smfCustomCode;
						if (!reqertDictionary.ContainsKey(smfMyKey))
						{
							//リクエスト情報
							FirmwareQuery.Request request = new FirmwareQuery.Request();
							request.CustomCode = smfCustomCode;
							request.HeaderCode = headerCode;
							request.MinimumPackageNumber = 0;			// とりあえず下限制限はなし

							//リクエストを登録
							reqertDictionary.Add(smfMyKey, request);
							queryToWeb.requestsTable.Add(request);
						}
					}
				}
				catch
				{
					//問題ない。
				}
			}
			return queryToWeb;
		}


		/// <summary>
		/// ファームウェア更新サーバーから更新情報のリリースノートを要求する。
		/// </summary>
		/// <param name="headerCode"></param>
		/// <param name="customCode"></param>
		/// <param name="fwReleaseInfo"></param>
		/// <returns></returns>
		public FirmwareReleaseInfo.StatusCode FWUpdateWebCheckReleaseInfo(string headerCode, string customCode, out FirmwareReleaseInfo fwReleaseInfo)
		{
			const string methodName = "[FWUpdateWebCheckReleaseInfo]";
			string resultStr = string.Empty;
			string contentType = string.Empty;

			HttpUpdateWebClient webClient = new HttpUpdateWebClient();
			webClient.SetProxy(engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerFlag, engine.DataMgr.EnvironmentInfo.ProxySetting.GetWebProxy());
			webClient.ConnectFwUpdateServer = this.FWUpdateWebConnectServer();

			HttpStatusCode resultStatusCode = webClient.GetFWReleaseInfo(headerCode, customCode, out resultStr, out contentType);
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE,
				"RESPONSE[{0}]:{1}", resultStatusCode, resultStr);

			//リリースノート情報格納用
			fwReleaseInfo = new FirmwareReleaseInfo();

			// A non-success HTTP result returns the mapped code at once, with an empty info
			// object.
			FirmwareReleaseInfo.StatusCode ret = FirmwareReleaseInfo.ConvertHttpStatusCode(resultStatusCode);
			if (ret != FirmwareReleaseInfo.StatusCode.Success)
			{
				//通信エラー
				return ret;
			}
			//JavaScript形式の場合は、括弧の外側を取り除いてJSONにする
			if (contentType.ToUpper() == "application/javascript".ToUpper())
			{
				// For an application/javascript reply, everything up to the first '(' and from the
				// last ')' is removed, so cb({...}) becomes {...}. A '(' at index 0 is kept
				// because the check requires an index above 0.
				int startIndex = resultStr.IndexOf('(');
				if (startIndex > 0)
				{
					resultStr = resultStr.Remove(0, startIndex + 1);
				}
				int endIndex = resultStr.LastIndexOf(')');
				if (endIndex > 0)
				{
					resultStr = resultStr.Remove(endIndex, resultStr.Length - endIndex);
				}
			}
			//ファームウェアリリースノートのパース
			if (!fwReleaseInfo.FirmwareReleaseInfoParseJSON(resultStr))
			{
				//通信結果のパースエラー
				ret = FirmwareReleaseInfo.StatusCode.Other;
			}

			return ret;
		}
		#endregion

		/// <summary>
		/// ファームウェア更新サーバーへ日毎のログを送る。
		/// </summary>
		/// <param name="logType"></param>
		/// <param name="logData"></param>
		public void FWUpdateWebLogCollectionNotifyUpdateWebServer(LogCollection.LogType logType, ProjectorLogData logData)
		{
			//データセットのみ
			FWUpdateWebLogCollectionMgr.SetData(logType, logData);
		}
		/// <summary>
		/// ログコレクション情報を送信する
		/// </summary>
		/// <param name="logType"></param>
		/// <param name="projectorLogs"></param>
		/// <returns></returns>
		public HttpStatusCode WebLogCollectionPostLog(LogCollection.LogType logType, List<ProjectorLogData> projectorLogs)
		{
			string methodName = string.Format("[WebLogCollectionPostLog-{0}]",logType.ToString());
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");
			// Same agent header as the firmware query, but the device count is the number of
			// projectors in the tree, not the number of requests.
			CommonHeader eqHeader = new CommonHeader();
			eqHeader.SetAgent("EPM", "552");
			eqHeader.SetLanguage(App.LanguageID);
			eqHeader.SetAgentIdentifier(engine.AgentIdentifier);
			eqHeader.SetDeviceCount(Engine.NodeRootItem.NodesProjector.ToList().Count());

			LogCollection logCollection = new LogCollection();
			string requestData = logCollection.LogCollectionCreateJSON(eqHeader, projectorLogs, logType);
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "REQUEST:{0}.", requestData);

			// Starts as GatewayTimeout and is always replaced by WebLogCollectionHTTPPost's
			// result.
			HttpStatusCode retResultStatusCode = HttpStatusCode.GatewayTimeout;
			string resultStr = string.Empty;
			retResultStatusCode = WebLogCollectionHTTPPost(requestData, logType, out resultStr);
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "RESPONSE[{0}]:{1}.", retResultStatusCode, resultStr);

			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");

			return retResultStatusCode;

		}
		/// <summary>
		/// 監視中の各機器にステータスログの取得を要求する。
		/// </summary>
		public void FWUpdateWebLogCollectionGetProjectorStatusLog()
		{
			// Marks every projector for a status-log notice, then asks only eligible ones for a
			// status log. Eligible means watched, no network error or broadcast, no
			// auto-correction, no firmware job, and supported by the communication settings. The
			// check date is updated after the loop even when none qualified.
			const string methodName = "[FWUpdateWebLogCollectionGetProjectorStatusLog]";

			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");

			try
			{
				//機器情報から最新状態のログを取得する。
				foreach (NodeItemData node in Engine.NodeRootItem.NodesProjector.ToList())
				{
					//最新のステータスログは送る予定なので反映が必要
					node.IsNotifyWebLogCollectionStatusLog = true;

					//WatchされていなければLogは送らない。
					if (node.WatchStatus == FLG_ITEM_WATCH.OFF)
					{
						continue;
					}
					//機器のステータスが何らかの通通信エラー中なら、処理対象外
					//メッセージブロードキャスト中は、通信自体を抑制しているので、除外する
					if (node.IsErrorInformationNetworkError() || node.IsProcessedItemMessageBroadcasting())
					{
						continue;
					}
					//機器のステータスに何らかのAutoCollect機能が動作中なら、処理対象外
					if (node.IsProcessedItemAutoCorrection())
					{
						continue;
					}
					//機器のステータスに何らかのFirmwareアップデートが設定/取得中なら、処理対象外
					if (node.IsProcessedItemFWUpdate())
					{
						continue;
					}

					//使用しているコミュニケーション設定がWEB LOG Collection対応であることが必要
					if (!this.Communication.WebLogCollectionCheckSupport(node))
					{
						//機能対象外であるので何もしない
						continue;
					}

					this.Communication.WebLogCollectionSendCommand(node, LogCollection.LogType.StatusLog);
				}
				DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogCheckDate = Tools.DateTimeToMonitorDateTime(DateTime.Now);
			}catch (Exception e) {
				Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_ERROR, methodName, e);
			}
		
			Tools.DebugLog(methodName, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");
		}
		/// <summary>
		/// WebPOST情報
		/// </summary>
		/// <param name="requestData"></param>
		/// <param name="logType"></param>
		/// <param name="responseData"></param>
		/// <returns></returns>
		private HttpStatusCode WebLogCollectionHTTPPost(String requestData, LogCollection.LogType logType, out string responseData)
		{
			HttpStatusCode ret;

			HttpUpdateWebClient webClient = new HttpUpdateWebClient();
			webClient.SetCompression(HttpUpdateWebClient.CompressionMethods.GZip);
			webClient.SetProxy(engine.DataMgr.EnvironmentInfo.ProxySetting.ProxyServerFlag, engine.DataMgr.EnvironmentInfo.ProxySetting.GetWebProxy());
			webClient.ConnectFwUpdateServer = this.FWUpdateWebConnectServer();
			// The log type picks the endpoint. An unknown type sends nothing and returns Continue
			// with an empty response.
			if (logType == LogCollection.LogType.StatusLog)
			{
				responseData = webClient.PostStatusLog(requestData, out ret);
			}
			else if (logType == LogCollection.LogType.EventLog)
			{
				responseData = webClient.PostEventLog(requestData, out ret);
			}
			else if (logType == LogCollection.LogType.ConfigLog)
			{
				responseData = webClient.PostConfigLog(requestData, out ret);
			}
			else
			{
				responseData = String.Empty;
				ret = HttpStatusCode.Continue;
			}

			return ret;
		}

		/// <summary>
		/// 接続するFWUpdateServerの決定
		/// </summary>
		/// <returns></returns>
		private HttpUpdateWebClient.ConnectServer FWUpdateWebConnectServer()
		{
			HttpUpdateWebClient.ConnectServer serverKind = HttpUpdateWebClient.ConnectServer.Production;
			// A value of 0 selects production and 1 selects staging. Any other value picks staging
			// only when the App type declares a public field named BetaName, found by reflection,
			// and production otherwise.
			switch (App.FWUpdateWebConnectServer)
			{
				case 0:		// 本番サーバー
					serverKind = HttpUpdateWebClient.ConnectServer.Production;
					break;
				case 1:		// 検証サーバー
					serverKind = HttpUpdateWebClient.ConnectServer.Staging;
					break;
				default:
					if(Application.Current.GetType().GetField("BetaName") != null)
					{
						serverKind = HttpUpdateWebClient.ConnectServer.Staging;
					}
					else
					{
						serverKind = HttpUpdateWebClient.ConnectServer.Production;
					}
					break;
			}

			return serverKind;
		}

		#region 入力切換え機能の拡張設定
		/// <summary>
		/// スロットソース登録一覧を初期化する
		/// </summary>
		public void SlotSourceInitialize()
		{
			// DBから取得しリスト登録する

			List<SlotInfo> dbSlotSource = new List<SlotInfo>();
			// Fills the in-memory slot list from the database. Param is stored as lowercase hex
			// text of the integer, so 58 becomes "3a". A row that fails to convert is skipped.
			this.DataMgr.GetSlotList(ref dbSlotSource);

			foreach (SlotInfo dbSlot in dbSlotSource)
			{
				SlotSourceItem item = new SlotSourceItem();
				if (item != null)
				{
					try
					{
						item.ID = dbSlot.SlotSourceID;
						item.OrgName = dbSlot.SlotSourceName;
						item.Param = Convert.ToString(dbSlot.SlotSourceParam, 16);

						// リストに登録
						this.SlotSourceItems.Add(item);
					}
					catch
					{
					}
				}
			}
		}
			
		/// <summary>
		/// スロットソースに記録されているアイテムを、追加、削除する
		/// </summary>
		public void SlotSourceUpdate(int uniqueID, List<ESCVPnetSourceItem> pjResultSource)
		{
			// 指定したUNIQUEIDが機器へ存在するかを確認
			NodeItemData node = Engine.NodeRootItem.FindChildItem(uniqueID);
			if (node == null)
			{
				// 処理対象外
				return;
			}

			// Under the list lock, reconciles one projector's slot sources with what it reported.
			// Up to 32 slot entries are matched to known items by name and param, ignoring case,
			// and unknown ones are registered. The node's ID list is then replaced and saved, and
			// IDs it dropped are passed to SlotSourceRemove.
			lock (this.SlotSourceItems)
			{
				// 機器から取得したスロットソース
				List<SlotSourceItem> pjGetSlot = new List<SlotSourceItem>();

				// 32アイテムまで
				List<ESCVPnetSourceItem> pjGetInputSourceNumErr = new List<ESCVPnetSourceItem>();
				// Only slot sources count toward the 32. Other entries are skipped and use up no
				// places.
				foreach (ESCVPnetSourceItem item in pjResultSource)
				{
					// 上限チェック
					if (SlotSourceProjectorRegistMax <= pjGetInputSourceNumErr.Count)
					{
						break;
					}
					if (item.IsSlotSource)
					{
						pjGetInputSourceNumErr.Add(item);
					}
				}

				// 取得した最大32項目をチェック
				foreach (ESCVPnetSourceItem item in pjGetInputSourceNumErr)
				{
					if (item.IsSlotSource)
					{
						// 大文字に変換して比較をおこなう
						string orgName = item.OrgName.ToUpper();
						string param = item.Param.ToUpper();
						SlotSourceItem findItem = null;
						foreach (SlotSourceItem srcItem in this.SlotSourceItems)
						{
							if (orgName.Equals(srcItem.OrgName.ToUpper()) && param.Equals(srcItem.Param.ToUpper()))
							{
								findItem = srcItem;
								break;
							}
						}

						if (findItem == null)
						{
							SlotSourceItem tempItem;
							// A registration failure skips that source, so it is left out of the
							// node's list until the next update.
							if (!this.SlotSourceRegist(item.Param, item.OrgName, out tempItem))
							{
								continue;
							}
							findItem = tempItem;
						}
						pjGetSlot.Add(findItem);
					}
				}

				// 機器が持っているアイテムで、pjGetSlotにないものは削除対象になる
				List<int> deleteSlot = new List<int>();
				// 機器割り当てのスロットソース
				foreach (int slotID in node.SlotSourceIDs)
				{
					bool findFlag = false;
					// 新規取得したスロットソース
					foreach (SlotSourceItem item in pjGetSlot)
					{
						if (slotID.Equals(item.ID))
						{
							findFlag = true;
							break;
						}
					}
					if (!findFlag)
					{
						// 見つからなかった機器が持っているアイテムを削除リストに登録する
						deleteSlot.Add(slotID);
					}
				}

				// 当該機器への展開分を削除する
				node.SlotSourceIDs.Clear();
				// スロットIDリストを取得したものに更新する
				foreach (SlotSourceItem item in pjGetSlot)
				{
					node.SlotSourceIDs.Add(item.ID);
				}

				// 機器情報を更新
				this.DataMgr.UpdatePJSlotSource(node);

				// 削除済みのスロット機器の動作確認を実施。機器利用なしの場合はスロットソースから削除する
				foreach (int slotID in deleteSlot)
				{
					// Removal runs after the node's list has been replaced, so SlotSourceRemove
					// sees the new IDs when it checks whether any projector still uses a slot.
					this.SlotSourceRemove(slotID);
				}
			}
		}

		/// <summary>
		/// Paramから、スロットソースリスト情報を検索して返す。スロットソースControlListの検索
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public List<SlotSourceItem> SlotSourceFind(string param)
		{
			List<SlotSourceItem> ret = new List<SlotSourceItem>();

			lock(this.SlotSourceItems)
			{
				foreach(var item in this.SlotSourceItems)
				{
					// Param is matched without regard to case. Several items can share one Param
					// with different names, which is why a list is returned.
					if(item.Param.ToUpper().Equals(param.ToUpper()))
					{
						ret.Add(item);
					}
				}
			}

			return ret;
		}
		
		/// <summary>
		/// IDから、スロットソースリスト情報を検索して返す。スロットソースControlListの検索
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public SlotSourceItem SlotSourceFind(int id)
		{
			SlotSourceItem ret = null;

			lock (this.SlotSourceItems)
			{
				foreach (var item in this.SlotSourceItems)
				{
					if (item.ID.Equals(id))
					{
						ret = item;
						break;
					}
				}
			}

			return ret;
		}	
		
		/// <summary>
		/// スロットソースに対象を登録する
		/// </summary>
		/// <param name="slotParam"></param>
		/// <param name="slotOrgName"></param>
		/// <param name="outItem"></param>
		/// <returns></returns>
		private bool SlotSourceRegist(string slotParam, string slotOrgName, out SlotSourceItem outItem)
		{
			bool ret = true;

			lock (this.SlotSourceItems)
			{
				try
				{
					if (string.IsNullOrEmpty(slotParam))
					{
						throw new ArgumentException();
					}
					if (string.IsNullOrEmpty(slotOrgName))
					{
						throw new ArgumentException();
					}
					outItem = null;

					SlotInfo item1 = new SlotInfo();
					item1.SlotSourceName = slotOrgName;			// オリジナルの名称は変換されない
					// The hex text is parsed into an int for the database, while the item keeps
					// the original text and name, so "3A" is stored as 58. An empty param or name
					// fails before any database write. The lock may already be held by
					// SlotSourceUpdate, and Monitor locks can be entered again by the same thread.
					item1.SlotSourceParam = GaldaLix.Common.Tools.StringToInt32(slotParam, 16);

					if (this.DataMgr.WriteSlotSourceControlItem(ref item1))
					{
						//データベースに正しく登録できれば、
						outItem = new SlotSourceItem(item1.SlotSourceID, slotParam, slotOrgName);
						this.SlotSourceItems.Add(outItem);
					}
					else
					{
						//データベースに登録できなければ、
						ret = false;
					}

				}
				catch
				{
					ret = false;
					// On failure outItem is an empty item rather than null, and false is returned.
					outItem = new SlotSourceItem();
				}
			}

			return ret;
		}

		/// <summary>
		/// スロットソースを機器が利用しているかを判定し、機器に利用されていない場合は、スロットソースから削除する
		/// </summary>
		/// <param name="slotID"></param>
		private void SlotSourceRemove(int slotID)
		{
			lock(this.SlotSourceItems)
			{
				// スロットソースを利用しているかを判定
				bool findFlag = false;
				// A slot still listed by any projector is kept. Otherwise it is removed from
				// memory, and the database delete runs even if no item in memory had that ID.
				foreach(NodeItemData node in this.NodeRootItem.NodesProjector.ToList())
				{
					if(node.SlotSourceIDs.Contains(slotID))
					{
						findFlag = true;						
						break;
					}
				}
				if(findFlag)
				{
					// 削除不要。処理を抜ける
					return;
				}

				// 削除
				SlotSourceItem foundItem = null;
				foreach (var item in this.SlotSourceItems)
				{
					if (item.ID.Equals(slotID))
					{
						foundItem = item;
						break;
					}
				}
				if (foundItem != null)
				{
					// 見つかった場合は削除する
					this.SlotSourceItems.Remove(foundItem);
				}

				//データベースから削除
				this.DataMgr.DeleteSlotSourceControlItem(slotID);
			}
		}

		/// <summary>
		/// 指定機器に対して入力切替えに対するスロットの実行
		/// </summary>
		/// <param name="node"></param>
		/// <param name="sourceOrgName"></param>
		/// <returns></returns>
		public void SlotSourceSendCommand(NodeItemData node, string sourceOrgName)
		{
			if(node == null)
			{
				return;
			}

			// 名称に合致するスロットアイテムをリストアップ
			List<MonitorEngine.SlotSourceItem> srcItems = new List<MonitorEngine.SlotSourceItem>();
			// Candidates are items whose name equals sourceOrgName, ignoring case. The first
			// candidate whose ID is also in the node's slot list is sent, with AcquiringFlg set on
			// just before. If none match, nothing is sent.
			foreach(MonitorEngine.SlotSourceItem src in this.SlotSourceItems)
			{
				// 大文字に変換して比較する
				if (src.OrgName.ToUpper().Equals(sourceOrgName.ToUpper()))
				{
					srcItems.Add(src);
				}
			}
			if (srcItems.Count <= 0)
			{
				return;
			}

			// 取得した可能性のあるスロットアイテム
			foreach (MonitorEngine.SlotSourceItem src in srcItems)
			{
				// 機器が利用しているスロットアイテム(入力番号-32アイテム)
				foreach (int slotId in node.SlotSourceIDs)
				{
					// 入力番号を対象機器に送信する
					if (slotId.Equals(src.ID))
					{
						// 通信中。
						node.AcquiringFlg = AcquiringFlg.On;
						this.Communication.SendCommandInputSource(node, src.Param);
						return;
					}
				}
			}
		}

		/// <summary>
		/// スロットソースリストを返す
		/// </summary>
		/// <returns></returns>
		public List<SlotSourceItem> SlotSourceGetList()
		{
			// ToList returns a new list, so a caller that changes it does not change
			// SlotSourceItems.
			return this.SlotSourceItems.ToList();
		}
		#endregion

		#region エクスポート機能
		/// <summary>
		/// 選択したノード以下のプロジェクタ情報のリストを、指定のファイルに保存
		/// </summary>
		/// <param name="exportNode"></param>
		/// <param name="filename"></param>
		public bool ExportMplistFile(NodeItemData exportNode, string filename)
		{
			bool ret = true;

			try
			{
				// Builds the XML through CreateMplist, starting from the chosen node, then saves
				// it. Any exception is logged and reported as false.
				ExportMplist exportMplist = new ExportMplist();

				// 親ノードのルートから順に取得し、Listの作成を行う
				CreateMplist(exportMplist, exportMplist.topFolder, exportNode);

				exportMplist.Save((string)filename);
			}
			catch (Exception e)
			{
				ret = false;
				Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_VIEW, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,
							String.Format("Exception Error!!({0}))", e.ToString()), "ExportMplistFile");
			}

			return ret;
		}
		private void CreateMplist(ExportMplist exportMplist, XmlElement parentXml, NodeItemData item)
		{
			// Groups become folders and are recursed into. The no-group node's children go into
			// the current folder without a folder of their own. Only EscVp projectors are written,
			// and starting at a projector node writes nothing.
			MonitorItemKind parent = item.Kind;
			switch (parent)
			{
				case MonitorItemKind.Root:
				case MonitorItemKind.RootNonGroup:
				case MonitorItemKind.Group:
					{
						// ルート、グループ、グループに紐付かないノードは、再帰処理する
						foreach (NodeItemData subItem in item.Nodes)
						{
							if (subItem.Kind == MonitorItemKind.Group)
							{
								XmlElement elem = exportMplist.CreateFolder(parentXml, subItem.Name);
								//再帰処理
								CreateMplist(exportMplist, elem, subItem);
							}
							else if (subItem.Kind == MonitorItemKind.RootNonGroup)
							{
								//再帰処理
								CreateMplist(exportMplist, parentXml, subItem);
							}
							else if (subItem.Kind == MonitorItemKind.Projector)
							{
								if (subItem.Protocol == PjProtocol.EscVp)
								{
									exportMplist.CreateProjFile(parentXml, subItem.Name, subItem.ProjectorName, subItem.IpAddress, subItem.MacAddress, subItem.Comment);
								}
							}
						}
					}
					break;

			}
		}
		#endregion

		#region 投影機交換機能

		/// <summary>
		/// 交換が通知されている機器に対して交換完了処理を実施する。
		/// </summary>
		/// <param name="items"></param>
		/// <param name="isRemovePjHistory"></param>
		/// <returns></returns>
		public void ProjectorReplaceEquipment(List<NodeItemData> items, bool isRemovePjHistory)
		{
			//監視対象
			foreach (NodeItemData item in items)
			{
				//監視対象で交換通知があるもの
				if (item.Kind == MonitorItemKind.Projector)
				{
					// Applies only to EscVp projectors with a pending replace-equipment notice.
					// The registered serial becomes the current serial, the notice is removed from
					// both notice lists, and the change is compared, queued for mail and logged to
					// the database.
					if (item.Protocol == PjProtocol.EscVp)
					{
						if (item.IsNotifyReplaceEquipment())
						{
							//登録済みのシリアル番号を現在のシリアル番号に更新する
							item.SerialNumberRegistered = item.SerialNumber;


							// errOld keeps the state before the notice was removed, so
							// CompareErrorInfo can report the difference between it and errNew.
							ErrorInfoSourceESCVPnet errOld = new ErrorInfoSourceESCVPnet();
							ErrorInfoSourceESCVPnet errNew = new ErrorInfoSourceESCVPnet();
							item.ErrorInformationListESCVPnet.CopyTo(ref errOld);
							item.ErrorInformationListESCVPnet.CopyTo(ref errNew);

							//交換通知を取り除く
							errNew.Notifys.Remove(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
							errNew.NotifysForNotifyMail.Remove(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT);
							item.SetErrorInformation(errNew, true);

							ErrorInfoSourceESCVPnet old_error_am = new ErrorInfoSourceESCVPnet();
							ErrorInfoSourceESCVPnet now_error_am = new ErrorInfoSourceESCVPnet();
							this.Communication.CompareErrorInfo(errNew, errOld, ref old_error_am, ref now_error_am);

							this.Communication.AddNotifyMailData(item, old_error_am, now_error_am);

							//エラー情報をDBに記録しておく
							DataMgr.SetProjectorErrorLog(item.ID, errNew.Abnormals, errNew.Warnings, errNew.Notifys, false);

							//処理対象
							if (isRemovePjHistory)
							{
								//交換時点の履歴を取得する
								ErrorHistory itemReplaceEquipment = this.DataMgr.ReplaceEquipmentFindHistory(item.ID);
								// With history removal on, this projector's schedules that start
								// at or before the replacement point and are not running are
								// removed, then DataMgr trims the history. Example: replacement at
								// 10:00 with schedules at 09:00, 10:00 and 11:00 removes the 09:00
								// and 10:00 ones.
								if (itemReplaceEquipment != null)
								{
									//交換開始時点以前のファームウェアスケジュールを削除する
									List<FWUpdateScheduleItemData> removeList = this.FWUpdateScheduleNodeItems.ToList().FindAll(
										(fwuScItem) =>
										{
											//機器IDが違うならリムーブリストに入れない
											if (item.ID != fwuScItem.UniqueID)
											{
												return false;
											}
											//交換開始時点より後に開始するスケジュールはリムーブリストに入れない
											if (itemReplaceEquipment.Start < fwuScItem.StartDateTime)
											{
												return false;
											}
											//実行中ステータスはリムーブリストに入れない
											if (fwuScItem.IsFWUpdateScStatusRunning())
											{
												return false;
											}
											//リムーブリストに入れる
											return true;
										}
									);
									// Works through a separate list because FWUpdateScRemove
									// changes FWUpdateScheduleNodeItems. After the loop, end times
									// are recalculated once when history removal was requested.
									while (0 < removeList.Count)
									{
										//削除実施
										FWUpdateScRemove(removeList[0]);

										//削除したアイテムはリストから削除する
										removeList.RemoveAt(0);
									}

									//投影機履歴の交換処理実施
									this.DataMgr.ReplaceEquipmentRemoveProjectorHistory(item.ID, itemReplaceEquipment);
								}
							}
						}
					}
				}
			}

			// ファーム更新画面の更新
			if (isRemovePjHistory)
			{
				//最後に一度だけ実行しておく
				//ファームウェアスケジュールを削除した場合は、完了予定時刻の再計算が必要
				FWUpdateScheduleMgr.FWUpdateScCalculationEndEstimateDateTime();
			}
		}

		#endregion
	}
}
