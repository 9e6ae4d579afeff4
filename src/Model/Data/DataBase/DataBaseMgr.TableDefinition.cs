/*
 * Describes the tables the monitor keeps in its database and moves queued schedule changes into
 * them. Each table is a static string array that holds the table name followed by pairs of column
 * name and SQL Server column definition. DBTableIndex numbers the tables, and DBMgrTableAccess
 * gives each table or operation one bit, which DBMgrMethodParam combines into the request values
 * that callers pass. ConvertDBActionSourceToPjSource maps an integer action code read from a
 * schedule row to a PjSource and, for MBStart and MBEnd, to an MBRunStatus.
 * DBBackGroundProcessSchedule takes one entry per call from ScheduleSetDatas and writes it through
 * WriteDBScheduleItem as an add or a remove.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
namespace GaldaLix.Model.Data.DataBase
{
    partial class DataBaseMgr : AbstractDataBaseAccess
    {
        /// <summary>
        /// Pending schedule writes wait here for DBBackGroundProcessSchedule. Each entry's data is
        /// cast to DataBaseMgrItem, whose data member is in turn cast to ScheduleInfo, so anything
        /// queued here must have that shape.
        /// </summary>
        private DataBaseDataQueue ScheduleSetDatas = new DataBaseDataQueue();

        /// <summary>
        /// Each member owns exactly one bit, so members can be OR-ed together and tested
        /// independently. Bits 0 to 25 are in use. A new member can take bits up to 30, because 1
        /// &lt;&lt; 31 on the int underlying type is int.MinValue, which is negative.
        /// </summary>
        [Flags]
        private enum DBMgrTableAccess
        {
            /// <summary>
            /// These three bits name no table; they only modify a request. In the shown
            /// combinations they appear only in the lamp log values of DBMgrMethodParam.
            /// </summary>
            BackGroundProcess = 1 << 0,
            SetItem           = 1 << 1,
            RemoveItem        = 1 << 2,
            MonitorItemBasicInfo      = 1 << 3,
            MonitorItemProjectorInfo  = 1 << 4,
            MonitorItemDetailInfo     = 1 << 5,
            MonitorItemGroupViewInfo  = 1 << 6,
            MonitorItemChildrenItemInfo  = 1 << 7,
            /// <summary>
            /// This removal bit is not part of AllMonitorInfo, so a request for all monitor
            /// information never includes removal.
            /// </summary>
            MonitorItemRemove            = 1 << 8,
            EnvironmentBasicInfo         = 1 << 9,
            EnvironmentListColumnDetailInfo  = 1 << 10,
            EnvironmentListColumnErrorInfo   = 1 << 11,
            EnvironmentMailSettingInfo   = 1 << 12,
            EnvironmentMailEventInfo     = 1 << 13,
            ScheduleInfo = 1 << 14,
            ScheduleItemRemove = 1 << 15,
            SetProjectorErrorLog = 1 << 16,
            RemoveProjectorErrorLog = 1 << 17,
            ProjectorLampLogMain = 1 << 18,
            ProjectorLampLogControl = 1 << 19,
            /// <summary>
            /// This bit sits well after the other environment bits (9 to 13), so environment
            /// combinations must list it explicitly, as AllEnvInfo and RegularWriteDB do.
            /// </summary>
            EnvironmentListColumnFWUpdateScheduleInfo = 1<<20,                // フォームバージョンアップスケジュール画面　手動通信処理時間
            FWScheduleInfo = 1<<21,                                               //ファームウェアアップデートリストのスケジュール内容
            FWScheduleItemRemove = 1<<22,                                     //ファームウェアアップデートリストのスケジュール内容削除
            FWScheduleInfoHistory = 1 << 23,                                    //ファームウェアアップデートリストのスケジュール履歴情報
            FWScheduleInfoHistoryRemove = 1 << 24,                    //ファームウェアアップデートリストのスケジュール履歴情報削除    
            EnvironmentProxySettingInfo = 1 << 25,                      //プロキシーサーバー設定
        }

        /// <summary>
        /// Each value is the int form of one or more DBMgrTableAccess bits, so a value can be
        /// turned back into its table bits with a cast. Several names share one number, for example
        /// ItemAddEdit and ItemInfo are both 24. For aliases, Enum.ToString may return either name,
        /// and a switch cannot have separate case labels for them.
        /// </summary>
        public enum DBMgrMethodParam
        {
            /// <summary>
            /// Bits 9, 10, 11, 12, 13, 20 and 25 OR together: 512 + 1024 + 2048 + 4096 + 8192 +
            /// 1048576 + 33554432 = 34618880, which covers every environment table including the
            /// proxy settings.
            /// </summary>
            AllEnvInfo          = (int)(DBMgrTableAccess.EnvironmentBasicInfo            | DBMgrTableAccess.EnvironmentListColumnDetailInfo | DBMgrTableAccess.EnvironmentListColumnErrorInfo  | DBMgrTableAccess.EnvironmentMailSettingInfo | DBMgrTableAccess.EnvironmentMailEventInfo | DBMgrTableAccess.EnvironmentListColumnFWUpdateScheduleInfo | DBMgrTableAccess.EnvironmentProxySettingInfo),
         
            EnvMailEventInfo = (int)DBMgrTableAccess.EnvironmentMailEventInfo,                                               //IPアドレス通知_IPアドレス通知処理
           
            EnvProxySetInfo = (int)DBMgrTableAccess.EnvironmentProxySettingInfo,                                  //プロキシーサーバー設定_SMF

            /// <summary>
            /// Bits 3 to 7 give 8 + 16 + 32 + 64 + 128 = 248. MonitorItemRemove (bit 8) is left
            /// out.
            /// </summary>
            AllMonitorInfo      = (int)(DBMgrTableAccess.MonitorItemBasicInfo            | DBMgrTableAccess.MonitorItemProjectorInfo         | DBMgrTableAccess.MonitorItemDetailInfo           | DBMgrTableAccess.MonitorItemGroupViewInfo | DBMgrTableAccess.MonitorItemChildrenItemInfo),
            MonitorBasicInfo    = (int)DBMgrTableAccess.MonitorItemBasicInfo,
            MonitorProjectorInfo= (int)DBMgrTableAccess.MonitorItemProjectorInfo,
            MonitorDetailInfo   = (int)DBMgrTableAccess.MonitorItemDetailInfo,
            MonitorGroupViewInfo= (int)DBMgrTableAccess.MonitorItemGroupViewInfo,
            MonitorChildInfo    = (int)DBMgrTableAccess.MonitorItemChildrenItemInfo,

            /// <summary>
            /// 8 + 16 + 64 = 88, so this covers basic, projector and group-view information but not
            /// detail or children information.
            /// </summary>
            RegistImport        = (int)(DBMgrTableAccess.MonitorItemBasicInfo            | DBMgrTableAccess.MonitorItemProjectorInfo | DBMgrTableAccess.MonitorItemGroupViewInfo),
            /// <summary>
            /// This value and ItemInfo are both 8 + 16 = 24, which makes them indistinguishable at
            /// run time.
            /// </summary>
            ItemAddEdit         = (int)(DBMgrTableAccess.MonitorItemBasicInfo            | DBMgrTableAccess.MonitorItemProjectorInfo),
            ItemRemove          = (int)DBMgrTableAccess.MonitorItemRemove,
            ItemInfo            = (int)(DBMgrTableAccess.MonitorItemBasicInfo            | DBMgrTableAccess.MonitorItemProjectorInfo),
            GroupViewInfo       = (int)DBMgrTableAccess.MonitorItemGroupViewInfo,
            /// <summary>
            /// AllSchedule, ScheduleImport, ScheduleAddEdit and ScheduleInfo all equal 1 &lt;&lt;
            /// 14 = 16384, so code that receives one of them cannot tell which name the caller
            /// used.
            /// </summary>
            AllSchedule         = (int)DBMgrTableAccess.ScheduleInfo,
            ScheduleImport      = (int)DBMgrTableAccess.ScheduleInfo,
            ScheduleAddEdit     = (int)DBMgrTableAccess.ScheduleInfo,
            ScheduleInfo        = (int)DBMgrTableAccess.ScheduleInfo,
            /// <summary>
            /// This is a separate bit (1 &lt;&lt; 15 = 32768), which is why the background writer
            /// can choose between it and AllSchedule to pick removal or addition.
            /// </summary>
            ScheduleRemove      = (int)DBMgrTableAccess.ScheduleItemRemove,

            SetProjectorErrorLog = (int)DBMgrTableAccess.SetProjectorErrorLog,
            RemoveProjectorErrorLog = (int)DBMgrTableAccess.RemoveProjectorErrorLog,

            /// <summary>
            /// Bits 18 and 19 give 262144 + 524288 = 786432, which covers the lamp log table and
            /// its per-item control table together.
            /// </summary>
            ProjectorLampLog = (int)(DBMgrTableAccess.ProjectorLampLogMain                       | DBMgrTableAccess.ProjectorLampLogControl),
            /// <summary>
            /// Adding SetItem (2) to the plain lamp log value gives 786434. The Remove variant adds
            /// RemoveItem (4) to give 786436.
            /// </summary>
            SetProjectorLampLog = (int)(DBMgrTableAccess.ProjectorLampLogMain                 | DBMgrTableAccess.ProjectorLampLogControl  | DBMgrTableAccess.SetItem),
            RemoveProjectorLampLog = (int)(DBMgrTableAccess.ProjectorLampLogMain              | DBMgrTableAccess.ProjectorLampLogControl  | DBMgrTableAccess.RemoveItem),
            /// <summary>
            /// This adds BackGroundProcess (1) on top of the set variant, giving 786435. Its remove
            /// counterpart below gives 786437, so bit 0 alone separates the background and
            /// foreground forms.
            /// </summary>
            BackGroundSetProjectorLampLog = (int)(DBMgrTableAccess.ProjectorLampLogMain       | DBMgrTableAccess.ProjectorLampLogControl  | DBMgrTableAccess.SetItem   | DBMgrTableAccess.BackGroundProcess),
            BackGroundRemoveProjectorLampLog = (int)(DBMgrTableAccess.ProjectorLampLogMain    | DBMgrTableAccess.ProjectorLampLogControl  | DBMgrTableAccess.RemoveItem| DBMgrTableAccess.BackGroundProcess), 
      
            /// <summary>
            /// The first four firmware schedule names all equal 1 &lt;&lt; 21 = 2097152. Only
            /// FWScheduleRemove (1 &lt;&lt; 22) and the two history values below carry different
            /// bits.
            /// </summary>
            AllFWSchedule = (int)DBMgrTableAccess.FWScheduleInfo,                            //ファームウェアアップデート                スケジュール情報の全データ取得
            FWScheduleImport = (int)DBMgrTableAccess.FWScheduleInfo,                    //ファームウェアアップデート                    スケジュールインポート
            FWScheduleAddEdit = (int)DBMgrTableAccess.FWScheduleInfo,              //ファームウェアアップデート                    スケジュール情報を追加or更新
            FWScheduleInfo = (int)DBMgrTableAccess.FWScheduleInfo,                    //ファームウェアアップデート                    スケジュール情報を1つ取得
            FWScheduleRemove = (int)DBMgrTableAccess.FWScheduleItemRemove,      //ファームウェアアップデート                    スケジュール情報を1つ削除
            /// <summary>
            /// 1 &lt;&lt; 23 = 8388608, and its Remove partner is 1 &lt;&lt; 24 = 16777216.
            /// </summary>
            FWScheduleInfoHistory =(int)DBMgrTableAccess.FWScheduleInfoHistory,
            FWScheduleInfoHistoryRemove = (int)DBMgrTableAccess.FWScheduleInfoHistoryRemove, //ファームウェアアップデート            スケジュール履歴情報を全て削除(FW再起動スケジュール処理後)

            /// <summary>
            /// Bits 9, 10, 11 and 20 give 512 + 1024 + 2048 + 1048576 = 1052160. Unlike AllEnvInfo,
            /// this value leaves out the mail setting, mail event and proxy tables.
            /// </summary>
            RegularWriteDB = (int)(DBMgrTableAccess.EnvironmentBasicInfo | DBMgrTableAccess.EnvironmentListColumnDetailInfo | DBMgrTableAccess.EnvironmentListColumnErrorInfo | DBMgrTableAccess.EnvironmentListColumnFWUpdateScheduleInfo),
        }

        /// <summary>
        /// All table arrays follow one layout: element 0 is the table name, then each column takes
        /// two elements, the name and its definition text. The length is therefore always odd. Name
        /// is the primary key, so each setting name has at most one row; Value must be non-null
        /// while Value2 may be null.
        /// </summary>
        private static string[] DBTableEnvironmentBasicInfo =
        {
            "EnvironmentBasicInfo",
            "Name", "nvarchar(256) PRIMARY KEY NOT NULL",
            "Value", "nvarchar(256) NOT NULL",
            "Value2", "nvarchar(2048)",
        };

        /// <summary>
        /// This table and the two list-column tables that follow have identical columns keyed by
        /// ListColumnID, one row per column of the list they describe.
        /// </summary>
        private static string[] DBTableEnvironmentListColumnDetailInfo =
        {
            "EnvironmentListColumnDetailInfo",
            "ListColumnID", "int NOT NULL PRIMARY KEY",
            "IsShow", "int",
            "ColumnWidth", "int",
            "SortPriority", "int",
            "SortOrder", "int",
            "ColumnOrder", "int",
        };

        private static string[] DBTableEnvironmentListColumnErrorInfo =
        {
            "EnvironmentListColumnErrorInfo",
            "ListColumnID", "int NOT NULL PRIMARY KEY",
            "IsShow", "int",
            "ColumnWidth", "int",
            "SortPriority", "int",
            "SortOrder", "int",
            "ColumnOrder", "int",
        };

        /// <summary>
        /// This table has the same column set as the other list-column tables. Its DBTableIndex
        /// slot (14) and its access bit (20) are both far from theirs, so each must be looked up
        /// separately.
        /// </summary>
        private static string[] DBTableEnvironmentListColumnFWUpdateScheduleInfo =      //フォームバージョンアップスケジュール画面　
        {
            "EnvironmentListColumnFWUpdateScheduleInfo",
            "ListColumnID", "int NOT NULL PRIMARY KEY",
            "IsShow", "int",
            "ColumnWidth", "int",
            "SortPriority", "int",
            "SortOrder", "int",
            "ColumnOrder", "int",
        };

        /// <summary>
        /// MailSettingNo is a primary key without IDENTITY, so the writer must supply its value.
        /// The port is stored as nvarchar(32) text rather than int, and the NOT NULL text columns
        /// reject null, so unset values need a non-null string.
        /// </summary>
        private static string[] DBTableEnvironmentMailSettingInfo =
        {
            "EnvironmentMailSettingInfo",
            "MailSettingNo", "int NOT NULL PRIMARY KEY",
            "MailNotificationFlag", "int",
            "MailSMTPServerAddress", "nvarchar(2048) NOT NULL",
            "SMTPServerPort", "nvarchar(32) NOT NULL",
            "TLSAuthntication", "int",
            "SMTPAuthntication", "int",
            "SMTPServerUserName", "nvarchar(2048) NOT NULL",
            "SMTPServerPassword", "nvarchar(2048) NOT NULL",
            "FromAddress", "nvarchar(2048) NOT NULL",
        };

        /// <summary>
        /// MailNo is IDENTITY, so the server assigns it on insert. Each event category is a bigint
        /// bit field, which leaves room for 64 flags per category.
        /// </summary>
        private static string[] DBTableEnvironmentMailEventInfo =
        {
            "EnvironmentMailEventInfo",
            "MailNo", "int NOT NULL PRIMARY KEY IDENTITY",
            "MailSendAddress", "nvarchar(2048) NOT NULL",
            "EventAbnormalityBitFlg", "bigint",
            "EventWarningsBitFlg", "bigint",
            "EventNotificationBitFlg", "bigint",
            "EventNetworkBitFlg", "bigint",
        };

        /// <summary>
        /// This table follows the mail settings layout: a caller-supplied number key, an on/off
        /// flag, the address, the port as text, and NOT NULL credential columns.
        /// </summary>
        private static string[] DBTableEnvironmentProxySettingInfo =
        {
            "EnvironmentProxySettingInfo",
            "ProxySettingNo", "int NOT NULL PRIMARY KEY",           //プロキシーサーバー設定番号
            "ProxyServerFlag", "int",                                               //プロキシーサーバーONOFFフラグ
            "ProxyServerAddress", "nvarchar(2048) NOT NULL",            //プロキシーサーバーIP/ドメイン
            "ProxyServerPort", "nvarchar(32) NOT NULL",                   //プロキシーサーバーポート番号
            "ProxyServerUserName", "nvarchar(2048) NOT NULL",         //ユーザー名
            "ProxyServerPassword", "nvarchar(2048) NOT NULL",         //パスワード
        };

        /// <summary>
        /// ItemIndex is a bigint IDENTITY key, so several rows may point at the same ItemID.
        /// TimeRequired is stored as DATETIME rather than as a number of seconds.
        /// </summary>
        private static string[] DBTableFWScheduleInfo =                                            //ファームウェアアップデートスケジュール情報DBの名前の定義
        {
              "FWScheduleInfo",                                                                                  //DB名
              "ItemIndex", "bigint NOT NULL PRIMARY KEY IDENTITY",                 //管理用インデックス番号(インクリメント)
              "ItemID", "int",                                                                                             //プロジェクターDB情報のID
              "StartDateTime", "DATETIME",                                                               //実施開始時刻
              "TimeRequired", "DATETIME",                                                               //所要時間　目安(自動では使用しない、参考値、ユーザー表示)
              "FWFinishedDateTime", "DATETIME",                                                       //終了時の終了予定時刻
              "FirmKind", "int",                                                                                         //ファーム種別(MAIN.1/SUB.2)
              "RunState", "int",                                                                                         //スケジュール実施状態(待機中.0/実施中.1/ファーム更新開始.2/経過報告.3/成功.4/失敗.5/中止指令.8/中止.9/未実施.10/接続待機中.11/プロジェクター接続失敗.12/新しいバージョンに更新されています.20)
              "MainVersion", "nvarchar(128)",                                                                  //MAINファームの現バージョン
              "SubVersion", "nvarchar(2048)",                                                                  //SUBファームの現バージョン
              "NewMainVersion", "nvarchar(128)",                                                           //MAINファームの新バージョン
              "NewSubVersion", "nvarchar(2048)",                                                           //SUBファームの新バージョン
              "FWFilePath", "nvarchar(520)",                                                                    //最新FWファイルのパス
              "LatestFWInformation", "bigint",                                                                  //使用する最新FWの情報ID
        };

        /// <summary>
        /// ScheduleId is bigint, the same type as FWScheduleInfo.ItemIndex. Compared with that
        /// table, this one adds EndDateTime, keeps the version pairs as old and new, and has no
        /// file path or latest information id.
        /// </summary>
        private static string[] DBTableFWScheduleInfoHistory =
        {
            "FWScheduleInfoHistory",
            "ItemIndex", "bigint NOT NULL PRIMARY KEY IDENTITY",                 //管理用インデックス番号(インクリメント)
            "ScheduleId", "bigint",                                                               //スケジュールID
            "ItemID", "int",                                                                             //プロジェクター情報ID
            "StartDateTime", "DATETIME",                                               //実施開始時刻
            "EndDateTime", "DATETIME",                                                   //終了時刻
            "TimeRequired", "DATETIME",                                               //所要時間　目安(自動では使用しない、参考値、ユーザー表示)
            "FirmKind", "int",                                                                          //ファーム種別(MAIN.1/SUB.2)
            "RunState", "int",                                                                          //スケジュール実施状態(待機中.0/実施中.1/ファーム更新開始.2/経過報告.3/成功.4/失敗.5/中止指令.8/中止.9/未実施.10/接続待機中.11/プロジェクター接続失敗.12/新しいバージョンに更新されています.20)
            "OldMainVersion", "nvarchar(128)",                                             //更新前MAINファームバージョン
            "OldSubVersion", "nvarchar(2048)",                                             //更新前SUBファームバージョン
            "NewMainVersion", "nvarchar(128)",                                            //更新後MAINファームバージョン
            "NewSubVersion", "nvarchar(2048)",                                            //更新後SUBファームバージョン
           //項目追加時は読み込み順に注意
        };

        /// <summary>
        /// The key is the IDENTITY ItemIndex, not ItemID, so one item can have more than one
        /// firmware row.
        /// </summary>
        private static string[] DBTableItemFWInfo =                                                     //ファームウェア情報
        {
            "ItemFWInfo",
            "ItemIndex", "int NOT NULL PRIMARY KEY IDENTITY",                 //管理用インデックス番号
            "ItemID", "int",                                                                           //管理番号(プロジェクター情報番号)
            "FirmType", "nvarchar(64)",                                                   //ファームウェアタイプ(ex:A7725N)
            "FirmSeries", "nvarchar(64)",                                               //ファームシリーズ(ex:AX-005)
            "FirmModel", "nvarchar(64)",                                                 //ファームモデル(ex:DU20)
            "FirmDestination", "nvarchar(64)",                                       //ファーム適用表示(ex:JPN)
            "FirmRevision", "nvarchar(64)",                                           //ファームリビジョン(ex:Z)
            "FirmOperationPanel", "nvarchar(64)",                                  //ファーム操作パネル設定(ex:A)
        };

        /// <summary>
        /// Every column except the IDENTITY key is nullable, so a partly filled row is accepted.
        /// FileSize and UpdateTime are int and the other fields are text.
        /// </summary>
        private static string[] DBTableFWLatestInfo =                                                     //最新ファームウェア情報
        {
            "FWLatestInfo",
            "ItemIndex", "int NOT NULL PRIMARY KEY IDENTITY",                  //管理用インデックス番号
            "RequestHeaderCode", "nvarchar(32)",                                         //ファーム種別 (EasyMP Networkの通信規約表 2.3.25.3参照 MAIN/ SUB)
            "RequestCustomCode", "nvarchar(32)",                                        //カスタムコード              (EasyMP Networkの通信規約表 2.3.25.3参照 プロジェクター情報DBのカスタムコード取得)
            "FileName", "nvarchar(520)",                                                           //ファイル名                     (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:02 ファーム名称)
            "FileURL", "nvarchar(2048)",                                                          //ファイルURL                   (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:03 ダウンロードURL)
            "FileSize", "int",                                                                             //ファイルサイズ             (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:04 ファイルサイズ)
            "HistoryURL", "nvarchar(2048)",                                                  //貼り付け要履歴URL         (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:05 リビジョン情報照会URL)
            "CustomCode", "nvarchar(32)",                                                    //カスタムコード               (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:06 カスタムコード)
            "PackageNumber", "nvarchar(32)",                                              //パッケージ番号             (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:07 パッケージ番号)
            "UpdateTime", "int",                                                               //所要時間                   (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:09 更新所要時間)
            "HashType", "nvarchar(32)",                                                      //確認分類項目             (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:10 確認機項目)
            "HashValue", "nvarchar(256)",                                                   //確認値項目                  (EasyMP Networkの通信規約表 2.3.25.3参照 コードID:11 確認データ)
        };

        /// <summary>
        /// ItemID is IDENTITY here, so the server assigns it when a basic row is inserted.
        /// ParentItemID refers to another item's ItemID, which lets items nest. DisplayName and
        /// Comment are NOT NULL, so empty text must be written as a non-null string.
        /// </summary>
        private static string[] DBTableItemBasicInfo =
        {
            "ItemBasicInfo",
            "ItemID", "int NOT NULL PRIMARY KEY IDENTITY",
            "ItemKind", "int",
            "IconIndex", "int",
            "DisplayName", "nvarchar(256) NOT NULL",
            "Comment", "nvarchar(2024) NOT NULL",
            "WatchStatus", "int",
            "ParentItemID", "int",
        };

        /// <summary>
        /// ItemID is a primary key without IDENTITY, so each row reuses the id that ItemBasicInfo
        /// assigned, one projector row per item. The text columns marked NOT NULL must receive
        /// non-null strings even when the value is unknown.
        /// </summary>
        private static string[] DBTableItemProjectorInfo =
        {
            "ItemProjectorInfo",
            "ItemID", "int NOT NULL PRIMARY KEY",
            "ProjectorName", "nvarchar(256) NOT NULL",
            "IpAddress", "nvarchar(64) NOT NULL",
            "MacAddress", "nvarchar(32) NOT NULL",
            "Port", "int",
            "RegistrationMethod", "int",
            "CommunicationProtocol", "int",
            "Password", "nvarchar(256) NOT NULL",
            "SerialNumber", "nvarchar(256) NOT NULL",
            "OpticalSourceType", "int",
            "Manufacturer", "nvarchar(256) NOT NULL",
            "IMType", "int",
            "PJLinkClass", "int",
            "ModelNumber", "nvarchar(256) NOT NULL",
            "WebCameraSupport", "int",
            "AutoCorrection", "int",
            "AdditionalFunctions", "int",
            "SpecEnvTempMax", "float",
            "PJInfoReAcquisitionFlg", "int",
            "PackageNumber", "nvarchar(32)",
            "CustomCode", "nvarchar(32)",
            "ExternalCameraSupport", "int",
            "SerialNumberRegistered", "nvarchar(256)",
            "EscvpVersion", "int",
            "SMFModel", "nvarchar(32)",
            "SMFCustomCode", "nvarchar(32)",
        };

        /// <summary>
        /// This table holds only its key column, one row per ItemID. ItemChildrenItemInfo below has
        /// the same shape, though it spells the column ItemId.
        /// </summary>
        private static string[] DBTableItemDetailInfo =
        {
            "ItemDetailInfo",
            "ItemID", "int NOT NULL PRIMARY KEY",
        };

        /// <summary>
        /// One row per ItemID holds the item's layout position as two floats and an int expanded
        /// state.
        /// </summary>
        private static string[] DBTableItemGroupViewInfo =
        {
            "ItemGroupViewInfo",
            "ItemID", "int NOT NULL PRIMARY KEY",
            "PositionX", "float",
            "PositionY", "float",
            "Expanded", "int",
        };

        private static string[] DBTableItemChildrenItemInfo =
        {
            "ItemChildrenItemInfo",
            "ItemId", "int NOT NULL PRIMARY KEY",
        };

        /// <summary>
        /// Like ItemFWInfo, this table is keyed by an IDENTITY ItemIndex, so ItemID may repeat.
        /// </summary>
        private static string[] DBTableItemSmfFWInfo =
         {
            "ItemSmfFWInfo",
            "ItemIndex", "int NOT NULL PRIMARY KEY IDENTITY",
            "ItemID", "int",
            "SmfModel", "nvarchar(64)",
            "SmfVision", "nvarchar(64)"
        };


        /// <summary>
        /// Each error occurrence becomes its own row under a bigint IDENTITY key. ItemID,
        /// ErrorLevel and ErrorInformation are NOT NULL, while RecoveryDateTime may stay null.
        /// </summary>
        private static string[] DBTableProjectorErrorLog =
        {
            "ProjectorErrorLog",
            "ItemIndex", "bigint NOT NULL PRIMARY KEY IDENTITY",
            "ItemID", "int NOT NULL",
            "GenerationDateTime", "DATETIME",
            "RecoveryDateTime", "DATETIME",
            "ErrorLevel", "int NOT NULL",
            "ErrorInformation", "int NOT NULL",
        };

        /// <summary>
        /// One row per recorded point in time for an item, under a bigint IDENTITY key, so the
        /// table grows with every entry.
        /// </summary>
        private static string[] DBTableProjectorLampLog =
        {
            "ProjectorLampLog",
            "ItemIndex", "bigint NOT NULL PRIMARY KEY IDENTITY",
            "ItemID", "int NOT NULL",
            "DateTime", "DATETIME",
            "TurnOnHourOfDay", "int",
            "UnassignedHourOfDay", "int",
        };
        /// <summary>
        /// Keyed by ItemID without IDENTITY, this table holds one control row per item alongside
        /// the many log rows in ProjectorLampLog.
        /// </summary>
        private static string[] DBTableProjectorLampLogControl =
        {
            "ProjectorLampLogControl",
            "ItemID", "int NOT NULL PRIMARY KEY",
            "UpdateTime", "DATETIME",
            "TurnOnHour", "int",
        };
        /// <summary>
        /// This table links items to slot sources. SlotSourceID here is a plain int that matches
        /// the IDENTITY key of ProjectorSourceSlotInfoControl.
        /// </summary>
        private static string[] DBTableProjectorSourceSlotInfo =
        {
            "ProjectorSourceSlotInfo",
            "ItemIndex", "int NOT NULL PRIMARY KEY IDENTITY",
            "ItemID", "int",
            "SlotSourceID", "int",
        };
        /// <summary>
        /// SlotSourceID is IDENTITY, so the server assigns ids as slot sources are added.
        /// </summary>
        private static string[] DBTableProjectorSourceSlotInfoControl =
        {
            "ProjectorSourceSlotInfoControl",
            "SlotSourceID", "int NOT NULL PRIMARY KEY IDENTITY",
            "SlotSourceName", "nvarchar(256)",
            "SlotSourceParameter", "int",
        };

        /// <summary>
        /// ItemIndex is the IDENTITY key and ScheduleId is not unique, so several rows can share
        /// one ScheduleId. MBString is NOT NULL, so a row without text must store a non-null
        /// string.
        /// </summary>
        private static string[] DBTableScheduleInfo =
        {
            "ScheduleInfo",
            "ItemIndex", "int NOT NULL PRIMARY KEY IDENTITY",
            "ScheduleId", "int",
            "ItemID", "int",
            "TimerKind", "int",
            "StartDate", "DATETIME",
            "EndDate", "DATETIME",
            "DayOfWeek", "int",
            "Time", "DATETIME",
            "ActionSource", "int",
            "EnableFlg", "int",
            "ExceptionFlg", "int",
            "MBKind", "int",
            "MBString", "nvarchar(2024) NOT NULL",
            "FilesInterval", "int",
            "StringColor", "int",
            "BackgroundColor", "int",
            "StringSize", "float",
            "StringAlignment", "int",
            "AutoCorrection", "int",
            "SlotSourceName", "nvarchar(128)",
        };

        /// <summary>
        /// Values come from declaration order. EnvironmentBasicInfo is 0 and ItemSmfFWInfo is 22.
        /// Inserting a member in the middle renumbers every member after it. The order matches
        /// neither the DBMgrTableAccess bit order nor the order of the table arrays above.
        /// </summary>
        private enum DBTableIndex
        {
            /// <summary>
            /// -1 keeps "no table" outside the 0-based range used by the real tables.
            /// </summary>
            Unspecified = -1,
            EnvironmentBasicInfo,
            EnvironmentListColumnDetailInfo,
            EnvironmentListColumnErrorInfo,
            EnvironmentMailSettingInfo,
            EnvironmentMailEventInfo,
            MonitorItemBasicInfo,
            MonitorItemProjectorInfo,
            MonitorItemDetailInfo,
            MonitorItemGroupViewInfo,
            MonitorItemChildrenItemInfo,
            ScheduleInfo,
            ProjectorErrorLog,
            ProjectorLampLogMain,
            ProjectorLampLogControl,
            EnvironmentListColumnFWUpdateScheduleInfo,
            FWScheduleInfo,                                                             //ファームウェアアップデートスケジュール情報の管理番号
            FWScheduleInfoHistory,
            ItemFWInfo,
            ProjectorSourceSlotInfo,
            ProjectorSourceSlotInfoControl,
            EnvironmentProxySettingInfo,
            FWLatestInfo,                                                                 //ファームウェアアップデート最新情報DBテーブルの管理番号
            ItemSmfFWInfo,
        }
        /// <summary>
        /// Values are explicit because they are the codes kept in stored schedule rows. Changing a
        /// number would make existing rows map to a different action. 0 and anything above 31 are
        /// undefined.
        /// </summary>
        private enum DBActionSource
        {
            PowerOn = 1,
            PowerOff = 2,
            PC1 = 3,
            PC2 = 4,
            BNC = 5,
            VideoRCA = 6,
            SVideo = 7,
            HDMI1 = 8,
            DVideo = 9,
            EasyMP = 10,
            VideoBNC = 11,
            USBDisplay = 12,
            USB1 = 13,
            LAN = 14,
            HDMI2 = 15,
            USB2 = 16,
            SDI = 17,
            DisplayPort = 18,
            HDBaseT = 19,
            Whiteboard = 20,
            Mirroring1 = 21,
            /// <summary>
            /// Mirroring2 is declared here but numbered 31, after Slot (30), so numeric order and
            /// declaration order differ. A new code must not reuse 31.
            /// </summary>
            Mirroring2 = 31,
            HDMI3 = 22,
            AVMuteOn = 23,
            AVMuteOff = 24,
            /// <summary>
            /// MBStart and MBEnd are the only codes that map to the same PjSource. The MBRunStatus
            /// output is what tells them apart.
            /// </summary>
            MBStart = 25,
            MBEnd = 26,
            AutoCorrection = 27,
            Spotlight = 28,
            SDPlayer = 29,
            Slot = 30,
        };

        /// <summary>
        /// Returns true and fills resultPjSource when readDataInt is a defined code, and returns
        /// false otherwise. resultMBRunStatus is written only for MBStart and MBEnd, so for every
        /// other code the caller's value passes through unchanged. Example: 26 is defined as MBEnd,
        /// so the result is PjSource.MB, MBRunStatus.End and true. For 0, IsDefined fails, the
        /// method returns false and neither ref argument is touched.
        /// </summary>
        bool ConvertDBActionSourceToPjSource(int readDataInt ,ref PjSource resultPjSource , ref MBRunStatus resultMBRunStatus)
        {
            bool ret = true;

            // Rejecting undefined numbers first keeps casts such as (DBActionSource)0 or
            // (DBActionSource)99 out of the switch.
            if (false == Enum.IsDefined(typeof(DBActionSource), readDataInt))
            {
                ret = false; 
                return ret;
            }
            // Every DBActionSource member has a case. A member added to the enum without a
            // matching case passes the IsDefined check but falls to default and returns false.
            switch((DBActionSource)readDataInt)
            {
                case DBActionSource.PowerOn:
                    resultPjSource = PjSource.PowerOn;
                    break;
                case DBActionSource.PowerOff:
                    resultPjSource = PjSource.PowerOff;
                    break;
                case DBActionSource.PC1:
                    resultPjSource = PjSource.PC1;
                    break;
                case DBActionSource.PC2:
                    resultPjSource = PjSource.PC2;
                    break;
                case DBActionSource.BNC:
                    resultPjSource = PjSource.BNC;
                    break;
                case DBActionSource.VideoRCA:
                    resultPjSource = PjSource.VideoRCA;
                    break;
                case DBActionSource.SVideo:
                    resultPjSource = PjSource.SVideo;
                    break;
                case DBActionSource.HDMI1:
                    resultPjSource = PjSource.HDMI1;
                    break;
                case DBActionSource.DVideo:
                    resultPjSource = PjSource.DVideo;
                    break;
                case DBActionSource.EasyMP:
                    resultPjSource = PjSource.EasyMP;
                    break;
                case DBActionSource.VideoBNC:
                    resultPjSource = PjSource.VideoBNC;
                    break;
                case DBActionSource.USBDisplay:
                    resultPjSource = PjSource.USBDisplay;
                    break;
                case DBActionSource.USB1:
                    resultPjSource = PjSource.USB1;
                    break;
                case DBActionSource.LAN:
                    resultPjSource = PjSource.LAN;
                    break;
                case DBActionSource.HDMI2:
                    resultPjSource = PjSource.HDMI2;
                    break;
                case DBActionSource.USB2:
                    resultPjSource = PjSource.USB2;
                    break;
                case DBActionSource.SDI:
                    resultPjSource = PjSource.SDI;
                    break;
                case DBActionSource.DisplayPort:
                    resultPjSource = PjSource.DisplayPort;
                    break;
                case DBActionSource.HDBaseT:
                    resultPjSource = PjSource.HDBaseT;
                    break;
                case DBActionSource.Whiteboard:
                    resultPjSource = PjSource.Whiteboard;
                    break;
                case DBActionSource.Mirroring1:
                    resultPjSource = PjSource.Mirroring1;
                    break;
                case DBActionSource.Mirroring2:
                    resultPjSource = PjSource.Mirroring2;
                    break;
                case DBActionSource.HDMI3:
                    resultPjSource = PjSource.HDMI3;
                    break;
                case DBActionSource.AVMuteOn:
                    resultPjSource = PjSource.AVMuteOn;
                    break;
                case DBActionSource.AVMuteOff:
                    resultPjSource = PjSource.AVMuteOff;
                    break;
                // resultPjSource is set together with the run status, so a caller checking for
                // PjSource.MB must also read resultMBRunStatus to know whether it starts or ends.
                case DBActionSource.MBStart:
                    resultPjSource = PjSource.MB;
                    resultMBRunStatus = MBRunStatus.Start;
                    break;
                case DBActionSource.MBEnd:
                    resultPjSource = PjSource.MB;
                    resultMBRunStatus = MBRunStatus.End;
                    break;
                case DBActionSource.AutoCorrection:
                    resultPjSource = PjSource.AutoCorrection;
                    break;
                case DBActionSource.Spotlight:
                    resultPjSource = PjSource.Spotlight;
                    break;
                case DBActionSource.SDPlayer:
                    resultPjSource = PjSource.SDPlayer;
                    break;
                case DBActionSource.Slot:
                    resultPjSource = PjSource.Slot;
                    break;
                // Here resultPjSource is left as the caller passed it, so callers must check the
                // return value before using it.
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Handles at most one queued schedule change per call. It returns false when the queue is
        /// empty, when the dequeue reports failure, or when the write does not return Success.
        /// Callers that want to empty the queue need to call it repeatedly.
        /// </summary>
        private bool DBBackGroundProcessSchedule()
        {
            try
            {
                DBMgrRetCode retMethod = DBMgrRetCode.Unknown;
                // An empty queue is reported as false without logging, which is the same value the
                // error paths below return.
                if (ScheduleSetDatas.GetDataCount() <= 0)
                {
                    return false; 
                }

                int type = -1;
                object data = null;
                // The type output is not consulted. The entry is identified only by casting data
                // below.
                bool ret = ScheduleSetDatas.GetData(out type, out data);
                if (false == ret)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DBBackGroundProcessSchedule ScheduleSetDatas Error. ret[" + ret + "]", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // This cast assumes every queued object is a DataBaseMgrItem carrying a
                // ScheduleInfo in its data member.
                DataBaseMgrItem item = (DataBaseMgrItem)data;
                DBMgrMethodParam methodParam = DBMgrMethodParam.AllSchedule;
                // Only Add chooses AllSchedule. Every other itemProcess value, not just a removal,
                // is written with ScheduleRemove.
                if (item.itemProcess == DataBaseMgrItem.ItemProcess.Register)
                {
                    methodParam = DBMgrMethodParam.AllSchedule;
                }
                else
                {
                    methodParam = DBMgrMethodParam.ScheduleRemove;
                }

                // The chosen request value (16384 for add, 32768 for remove) and the single
                // ScheduleInfo are passed on, with false as the third argument. Any result other
                // than Success is logged and makes the method return false.
                retMethod = WriteDBScheduleItem(methodParam, (ScheduleInfo)item.data,false);
                if (retMethod != DBMgrRetCode.Success)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DBBackGroundProcessSchedule WriteDBScheduleItem Error. ret[" + retMethod + "]", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_DB, LOG_LEVEL.LOG_LEVEL_ERROR, "DataBaseMgr.DBBackGroundProcessSchedule Exception. [" + ex.Message + "]", System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return true;
        }
    }
}
