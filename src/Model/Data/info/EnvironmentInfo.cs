/*
 * Holds the application's environment settings and the defaults used to reset them. The settings
 * are a basic-info object, three lists of per-column settings (the detail list, the error list and
 * the firmware-update schedule list), SMTP mail settings with a list of notification entries, and
 * a proxy setting. The constructor fills everything through LoadDefaultSetting, which runs the
 * basic-info, list-column and mail initializers in turn. Each column entry gets its show flag,
 * sort fields and width from a static SetDefaultSettingListColumnInfo* method chosen by list.
 * Clone builds a copy with freshly cloned nested objects, the Update* methods replace or append a
 * column entry by ID, and IsListColumnIDInRange checks a raw integer column ID against the ID
 * range of a display mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// Settings container whose data members are public mutable fields, so callers read and write
    /// them directly. The Def_ constants are the values every Initialize* method writes back. Two
    /// TimeSpan defaults are readonly instance fields rather than constants, because a TimeSpan
    /// cannot be a C# const. Copies are made through Clone, which also re-clones the nested setting
    /// objects.
    /// </summary>
    class EnvironmentInfo : ICloneable
    {
        /// <summary>
        /// アプリケーションパスワード暗号化用キー
        /// </summary>
        public static readonly ReadOnlyCollection<byte> Def_ApplicatoinPassWord_Secret_Encrypt = new ReadOnlyCollection<byte>(
                                 new byte[]
                                 {
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                      0x00, 0x00, 0x00, 0x00,
                                 });

        /// <summary>
        /// デフォルトのアプリケーションロック状態
        /// </summary>
        public const bool Def_ApplicationLock = false;
        /// <summary>
        /// デフォルトのアプリケーションパスワード文字列
        /// </summary>
        public const string Def_ApplicationPassWord = "";

        /// <summary>
        /// App起動時のデフォルト表示先 X座標初期値
        /// </summary>
        public const int Def_App_StartWindow_Pos_X = 10;
        /// <summary>
        /// App起動時のデフォルト表示先 Y座標初期値
        /// </summary>
        public const int Def_App_StartWindow_Pos_Y = 10;
        /// <summary>
        /// App起動時のデフォルトサイズ X初期値
        /// </summary>
        public const int Def_App_StartWindow_Size_X = 900;
        /// <summary>
        /// App起動時のデフォルトサイズ Y初期値
        /// </summary>
        public const int Def_App_StartWindow_Size_Y = 450;

        /// <summary>
        /// プロダクトネーム
        /// </summary>
        public const string Def_ProductName = "Mivolix Projector Management Ver.5.52";

        /// <summary>
        /// DBバージョン("Def..."はデフォルトの意味)
        /// </summary>
        public const Int32 Def_DB_Version = 1;

        /// <summary>
        /// アプリケーション起動時の初期メインウィンドウ状態(最小化、最大化、その他(前回表示状態))
        /// </summary>
        public const MainWindowDefaultShowStatus Def_MainUI_Display_Status 
            = MainWindowDefaultShowStatus.Show;

        /// <summary>
        /// アプリケーション起動時の初期メインウィンドウモード(リスト表示、アイコン表示)
        /// </summary>
        public const MainUIDispModeFlag Def_MainUI_Display_Mode 
            = MainUIDispModeFlag.DetailListView;

        /// <summary>
        /// DB構成識別GUID
        /// </summary>
        public const string Def_DBIdentityGUID = "";

        /// <summary>
        /// F.W更新画面情報 F.W情報表示分割バーポジション.X座標
        /// </summary>
        public const double Def_FWListSplitterPositionX = -1.0;

        /// <summary>
        /// 温度情報取得設定
        /// </summary>
        public const bool Def_GetTemperatureInfo = true;
        /// <summary>
        /// 温度単位
        /// </summary>
        public const TemperatureGraphViewModel.TemperatureUnit Def_TemperatureUnit = TemperatureGraphViewModel.TemperatureUnit.Celcius;
        /// <summary>
        /// プロジェクター連携ファイル 最終取得ファイルパス
        /// </summary>
        public const string Def_LastFileDialogPath = "";

        /// <summary>
        /// スタートアップ起動時の自動起動設定
        /// </summary>
        public const bool Def_Startup_Application = false;
        /// <summary>
        /// タスクトレイ表示設定
        /// </summary>
        public const bool Def_Tasktray_Display = false;
        /// <summary>
        /// スケジュール機能 プロジェクタースタンバイ設定
        /// </summary>
        public const bool Def_StanbySettingEnable = false;
        /// <summary>
        /// タスクトレイ格納設定
        /// </summary>
        public const bool Def_Tasktray_Storage = false;
        /// <summary>
        /// 更新間隔設定
        /// </summary>
        public const int Def_Update_Interval = 5;
        /// <summary>
        /// メインUI温度レベルアイコン表示設定
        /// </summary>
        public const bool Def_MainUI_TempLevelIcon_Display = false;
        /// <summary>
        /// プロジェクター ユーザー点灯時の点灯時間超過時に警告パネルを呼び出す為の時間
        /// </summary>
        public const Int32 Def_Lamp_Warning_Time = 0;
        /// <summary>
        /// 過去エラーの保持時間(日数)
        /// </summary>
        public const Int32 Def_Error_History = 3;
        /// <summary>
        /// 使用時間(過去)の保持時間(日数)
        /// </summary>
        public const Int32 Def_Usage_History = 3;
        /// <summary>
        /// スケジュール機能使用可フラグ
        /// </summary>
        public const bool Def_Schedule_Function_Enable = true;
        /// <summary>
        /// 温度情報(過去)取得の有無をチェックする為のトリガフラグ
        /// </summary>
        public const bool Def_TempInfo_Obtain = true;
        /// <summary>
        /// F.W最新データ再確認チェックボックスの状態を記録するフラグ
        /// </summary>
        public const bool Def_FWUpdateWeb_CheckLatestData = true;
        /// <summary>
        /// F.Wダウンロード機能 プロジェクター下回り情報ログ機能通知ON/OFFフラグ 
        /// </summary>
        public const bool Def_FWUpdateWeb_PjLogNotification = true;

        /// <summary>
        /// リスト項目 表示フラグ
        /// </summary>
        public const bool Def_DetailList_IsShow = false;
        /// <summary>
        /// ソート優先順位
        /// </summary>
        public const int Def_DetailList_SortPriority = 0;
        /// <summary>
        /// ソート順序
        /// </summary>
        public const SortOrder Def_DetailList_SortOrder = SortOrder.Nothing;
        /// <summary>
        /// 列幅
        /// </summary>
        public const int Def_DetailList_ColumnWidth = 100;

        /// <summary>
        /// 列幅 デフォルト 選択
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Select = 40;
        /// <summary>
        /// 列幅 デフォルト アイコン
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Icon = 50;
        /// <summary>
        /// 列幅 デフォルト グループ
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Group = 120;
        /// <summary>
        /// 列幅 デフォルト 表示名
        /// </summary>
        public const int Def_DetailList_ColumnWidth_ShowName = 125;
        /// <summary>
        /// 列幅 デフォルト 電源
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Power = 60;
        /// <summary>
        /// 列幅 デフォルト 累積点灯時間
        /// </summary>
        public const int Def_DetailList_ColumnWidth_LampTime = 100;
        /// <summary>
        /// 列幅 デフォルト 温度
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Temperature = 80;
        /// <summary>
        /// 列幅 デフォルト コメント
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Comment = 100;
        /// <summary>
        /// 列幅 デフォルト エラー内容
        /// </summary>
        public const int Def_DetailList_ColumnWidth_ErrorInfo = 150;
        /// <summary>
        /// 列幅 デフォルト プロジェクター名
        /// </summary>
        public const int Def_DetailList_ColumnWidth_PJName = 145;
        /// <summary>
        /// 列幅 デフォルト IPアドレス
        /// </summary>
        public const int Def_DetailList_ColumnWidth_IP = 130;
        /// <summary>
        /// 列幅 デフォルト 入力信号
        /// </summary>
        public const int Def_DetailList_ColumnWidth_InputSource = 150;
        /// <summary>
        /// 列幅 デフォルト メーカー
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Manufacturer = 100;
        /// <summary>
        /// 列幅 デフォルト 型番
        /// </summary>
        public const int Def_DetailList_ColumnWidth_ModelNo = 100;
        /// <summary>
        /// 列幅 デフォルト 使用光源状態
        /// </summary>
        public const int Def_DetailList_ColumnWidth_LampSource = 70;
        /// <summary>
        /// 列幅 デフォルト 明るさ
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Brightness = 100;
        /// <summary>
        /// 列幅 デフォルト F.W更新スケジュール状態
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWUpdateScheduleStatus = 100;
        /// <summary>
        /// 列幅 デフォルト 開始日時
        /// </summary>
        public const int Def_DetailList_ColumnWidth_StartTime = 100;
        /// <summary>
        /// 列幅 デフォルト 終了日時
        /// </summary>
        public const int Def_DetailList_ColumnWidth_EndTime = 100;
        /// <summary>
        /// 列幅 デフォルト F.W更新制御種別
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWControlKind = 100;
        /// <summary>
        /// 列幅 デフォルト F.Wバージョン
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWVersion = 100;
        /// <summary>
        /// 列幅 デフォルト F.Wサブバージョン
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWSubVersion = 100;
        /// <summary>
        /// 列幅 デフォルト F.W更新先のF.Wバージョン
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWVersionNew = 100;
        /// <summary>
        /// 列幅 デフォルト F.W更新先のF.Wサブバージョン
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWSubVersionNew = 100;
        /// <summary>
        /// 列幅 デフォルト F.Wファイルパス情報
        /// </summary>
        public const int Def_DetailList_ColumnWidth_FWFilePath = 100;
        /// <summary>
        /// 列幅 デフォルト MAC情報
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Mac = 100;
        /// <summary>
        /// 列幅 デフォルト AV Mute状態
        /// </summary>
        public const int Def_DetailList_ColumnWidth_AVMute = 60;
        /// <summary>
        /// 列幅 デフォルト Serial番号
        /// </summary>
        public const int Def_DetailList_ColumnWidth_Serial = 100;
        /// <summary>
        /// 列幅 デフォルト IntakeTemp
        /// </summary>
        public const int Def_DetailList_ColumnWidth_IntakeTemp = 80;

        /// <summary>
        /// 電子メール通知機能 有効設定
        /// </summary>
        public const bool Def_Mail_Notification = false;
        /// <summary>
        /// 電子メール通知機能 有効設定（SMTPサーバアドレス）
        /// </summary>
        public const string Def_SMTPServer_Address = "";
        /// <summary>
        /// 電子メール通知機能 有効設定（SMTPサーバポート）
        /// </summary>
        public const int Def_SMTPServer_Port = 25;
        /// <summary>
        /// 電子メール通知機能 有効設定（SMTP Authntication機能有効無効)
        /// </summary>
        public const bool Def_SMTP_Authntication = false;
        /// <summary>
        /// 電子メール通知機能 有効設定（TLS Authntication機能有効無効)
        /// </summary>
        public const bool Def_TLS_Authntication = false;
        /// <summary>
        /// 電子メール通知機能 有効設定（ユーザー名)
        /// </summary>
        public const string Def_SMTPServer_UserName = "";
        /// <summary>
        /// 電子メール通知機能 有効設定（パスワード)
        /// </summary>
        public const string Def_SMTPServer_Password = "";
        /// <summary>
        /// 電子メール通知機能 有効設定（Fromアドレス）
        /// </summary>
        public const string Def_FromAddress = "";

        /// <summary>
        /// F.W最新データ確認間隔
        /// </summary>
        public readonly TimeSpan Def_FWUpdateWeb_CheckInterval = new TimeSpan(14, 0, 0, 0);   // 間隔初期値
        /// <summary>
        /// プロジェクター下回り情報 [過去のログ一覧]情報更新間隔
        /// </summary>
        public readonly TimeSpan Def_FWUpdateWeb_PjLogInterval = new TimeSpan(1, 0, 0, 0);    // 間隔初期値

        /// <summary>
        /// C# runs instance field initializers before the constructor body, so BasicInfo,
        /// MailSetting, the column lists and the private default ID arrays already exist when
        /// LoadDefaultSetting runs here. Without that order the initializers would hit null fields.
        /// ProxySetting is only created by its field initializer; LoadDefaultSetting never resets
        /// it.
        /// </summary>
        public EnvironmentInfo()
        {
            //--------------------------------------------
            // データ初期化処理(各dataSourceの指す変数)
            //--------------------------------------------
            LoadDefaultSetting();            
        }

        /// <summary>
        /// Overwrites every basic-info property with its Def_ constant, or with DateTime.MinValue
        /// for the two dates, on the existing BasicInfo object. It does not create a new object. It
        /// can be called again at any time to reset the basic settings without touching the column
        /// lists, mail settings or proxy setting.
        /// </summary>
        public void InitializeBasicInfo()
        {
            //----------------------------
            // 基本情報 ApplicationLock
            //----------------------------
            this.BasicInfo.ApplicationLockFlag
                = Def_ApplicationLock;
            //----------------------------
            // 基本情報 ApplicationPassWord
            //----------------------------
            this.BasicInfo.ApplicationPassword
                = Def_ApplicationPassWord;

            //------------------------------------------
            // 基本情報 ApplicationStartWindowPositionX
            //------------------------------------------
            this.BasicInfo.ApplicationStartWindowPositionX
                = Def_App_StartWindow_Pos_X;
            //------------------------------------------
            // 基本情報 ApplicationStartWindowPositionY
            //------------------------------------------
            this.BasicInfo.ApplicationStartWindowPositionY
                = Def_App_StartWindow_Pos_Y;
            //------------------------------------------
            // 基本情報 ApplicationStartWindowSizeX
            //------------------------------------------
            this.BasicInfo.ApplicationStartWindowSizeX
                = Def_App_StartWindow_Size_X;
            //------------------------------------------
            // 基本情報 ApplicationStartWindowSizeY
            //------------------------------------------
            this.BasicInfo.ApplicationStartWindowSizeY
                = Def_App_StartWindow_Size_Y;

            //----------------------------
            // 基本情報 ProductName
            //----------------------------
            this.BasicInfo.ProductName
                = Def_ProductName;

            //----------------------------
            // 基本情報 DBVersion
            //----------------------------
            this.BasicInfo.DBVersion
                = Def_DB_Version;

            //------------------------------------------
            // 基本情報 MainWindowDefaultShowStatusSetting
            //------------------------------------------
            this.BasicInfo.MainWindowDefaultShowStatusSetting
                = Def_MainUI_Display_Status;
            //------------------------------------------
            // 基本情報 MainUIDispMode
            //------------------------------------------
            this.BasicInfo.MainUIDispMode
                = Def_MainUI_Display_Mode;
            //------------------------------------------
            // 基本情報 OsStartApplicationAutomaticStart
            //------------------------------------------
            this.BasicInfo.OsStartApplicationAutomaticStart
                = Def_Startup_Application;
            //------------------------------------------
            // 基本情報 TasktrayDispFlag
            //------------------------------------------
            this.BasicInfo.TasktrayDispFlag
                = Def_Tasktray_Display;
            //------------------------------------------
            // 基本情報 TasktrayStorage
            //------------------------------------------
            this.BasicInfo.TasktrayStorage
                = Def_Tasktray_Storage;
            //------------------------------------------
            // 基本情報 ProjectorStanbySettingEnable
            //------------------------------------------
            this.BasicInfo.ProjectorStanbySettingEnable
                = Def_StanbySettingEnable;
            //-------------------------------------
            // 基本情報 UpdateInterval
            //-------------------------------------
            this.BasicInfo.UpdateInterval
                = Def_Update_Interval;
            //-------------------------------------
            // 基本情報 MainUIDispTempLvIconDisp
            //-------------------------------------
            this.BasicInfo.MainUIDispTempLvIconDisp
                = Def_MainUI_TempLevelIcon_Display;
            //-------------------------------------
            // 基本情報 UserTurnOnLampWarningTime
            //-------------------------------------
            this.BasicInfo.UserTurnOnLampWarningTime
                = Def_Lamp_Warning_Time;
            //-------------------------------------
            // 基本情報 UsageHistory
            //-------------------------------------
            this.BasicInfo.UsageHistory
                = Def_Usage_History;
            //-------------------------------------
            // 基本情報 ErrorHistory
            //-------------------------------------
            this.BasicInfo.ErrorHistory
                = Def_Error_History;

            //-------------------------------------
            // 基本情報 S.M.F 有効フラグ
            //-------------------------------------
            this.BasicInfo.ScheduleFunctionEnable
                = Def_Schedule_Function_Enable;
            //-------------------------------------
            // 基本情報 DB構成識別GUID
            //-------------------------------------
            this.BasicInfo.DBIdentityGUID
                = Def_DBIdentityGUID;

            //-------------------------------------
            // 基本情報 F.W情報表示分割バーポジション.X座標
            //-------------------------------------
            this.BasicInfo.FWListSplitterPositionX
                = Def_FWListSplitterPositionX;

            //-------------------------------------
            // 基本情報 温度情報取得の有無
            //-------------------------------------
            this.BasicInfo.GetTemperatureInfo
                = Def_GetTemperatureInfo;

            //-------------------------------------
            // 基本情報 温度単位
            //-------------------------------------
            this.BasicInfo.TemperatureUnit
                = Def_TemperatureUnit;

                //-------------------------------------
                // 基本情報 前回ファイルパス参照情報
                //-------------------------------------
                this.BasicInfo.LastFileDialogPath
                    = Def_LastFileDialogPath;

                //-------------------------------------------
                // 基本情報 F.W最新データ再確認チェックボックス状態
                //-------------------------------------------
                this.BasicInfo.FWUpdateWebCheckLatestData
                    = Def_FWUpdateWeb_CheckLatestData;
                // The firmware web check interval comes from the instance field
                // Def_FWUpdateWeb_CheckInterval. new TimeSpan(14, 0, 0, 0) is days, hours,
                // minutes, seconds, so the default interval is 14 days.
                this.BasicInfo.FWUpdateWebCheckInterval
                    = this.Def_FWUpdateWeb_CheckInterval;
                // DateTime.MinValue is the earliest value DateTime can hold, so every real date
                // compares as later than or equal to this reset last-check date.
                this.BasicInfo.FWUpdateWebLastCheckDate = DateTime.MinValue;

                //-------------------------------------------
                // 基本情報 F.Wダウンロード機能 プロジェクター下回り情報ログ機能通知ON/OFFフラグ 
                //-------------------------------------------
                this.BasicInfo.FWUpdateWebPjLogNotification
                    = Def_FWUpdateWeb_PjLogNotification;
                // Log interval default from the instance field; new TimeSpan(1, 0, 0, 0) gives
                // exactly one day.
                this.BasicInfo.FWUpdateWebPjLogInterval
                    = this.Def_FWUpdateWeb_PjLogInterval;   // 間隔初期値
                // The log check date is reset to DateTime.MinValue in the same way as the firmware
                // last-check date above.
                this.BasicInfo.FWUpdateWebPjLogCheckDate = DateTime.MinValue;
        }

        /// <summary>
        /// Rebuilds all three column-setting lists from their private default ID arrays. Each
        /// called method clears its own list first, so the three calls are independent and their
        /// order does not matter.
        /// </summary>
        public void InitializeListColumnInfo()
        {
            //-------------------------------------------
            // 詳細一覧情報
            //-------------------------------------------
            InitializeDetailListColumnInfo();
            //-------------------------------------------
            // エラー一覧情報
            //-------------------------------------------
            InitializeErrorListColumnInfo();
            //-------------------------------------------
            // F.W更新スケジュール情報
            //-------------------------------------------
            InitializeFWUpdateScheduleListColumnInfo();
        }

        /// <summary>
        /// デフォルトで設定されるリスト列ID
        /// </summary>
        private ListColumnItemDetailID[] ListColumnDetailDefault
            = new ListColumnItemDetailID[] {
                                            ListColumnItemDetailID.Select,
                                            ListColumnItemDetailID.Icon,
                                            ListColumnItemDetailID.Group,
                                            ListColumnItemDetailID.ShowName,
                                            ListColumnItemDetailID.Power,
                                            ListColumnItemDetailID.AVMute,
                                            ListColumnItemDetailID.LampTime,
                                            ListColumnItemDetailID.Temperature,
                                            ListColumnItemDetailID.Comment,
                                            ListColumnItemDetailID.ErrorInfo
                                        };
        /// <summary>
        /// デフォルトで設定されるリスト列ID
        /// </summary>
        private ListColumnItemErrorID[] ListColumnErrorDefault
            = new ListColumnItemErrorID[] {
                                            ListColumnItemErrorID.Select,
                                            ListColumnItemErrorID.Icon,
                                            ListColumnItemErrorID.Group,
                                            ListColumnItemErrorID.ShowName,
                                            ListColumnItemErrorID.ErrorInfo,
                                            ListColumnItemErrorID.Power,
                                            ListColumnItemErrorID.AVMute,
                                            ListColumnItemErrorID.LampTime,
                                            ListColumnItemErrorID.Temperature,
                                            ListColumnItemErrorID.Comment
                                        };
        /// <summary>
        /// デフォルトで設定されるリスト列ID
        /// </summary>
        private ListColumnItemFWUpdateScheduleID[] ListColumnFWUpdateScheduleDefault
            = new ListColumnItemFWUpdateScheduleID[] {
                                            ListColumnItemFWUpdateScheduleID.Select,
                                            ListColumnItemFWUpdateScheduleID.Icon,
                                            ListColumnItemFWUpdateScheduleID.ShowName,
                                            ListColumnItemFWUpdateScheduleID.FWUpdateScheduleStatus,
                                            ListColumnItemFWUpdateScheduleID.StartDateTime,
                                            ListColumnItemFWUpdateScheduleID.EndDateTime,
                                            ListColumnItemFWUpdateScheduleID.FWUpdateScheduleKind,
                                            ListColumnItemFWUpdateScheduleID.ModelNo,
                                            ListColumnItemFWUpdateScheduleID.FWVersion,
                                            ListColumnItemFWUpdateScheduleID.FWSubVersion,
                                            ListColumnItemFWUpdateScheduleID.FWVersionNew,
                                            ListColumnItemFWUpdateScheduleID.FWSubVersionNew
                                        };

        /// <summary>
        /// 基本情報
        /// </summary>
        public EnvironmentBasicInfo BasicInfo = new EnvironmentBasicInfo();
        /// <summary>
        /// リストのリスト項目表示ID(余りにも多すぎる為、リストに纏める)
        /// </summary>
        public List<EnvironmentListColumnDetailInfo> ListColumnDetailInfo = new List<EnvironmentListColumnDetailInfo>();
        /// <summary>
        /// エラー一覧 リスト項目表示ID
        /// </summary>
        public List<EnvironmentListColumnErrorInfo> ListColumnErrorInfo = new List<EnvironmentListColumnErrorInfo>();
        /// <summary>
        /// F.W更新スケジュール リスト項目表示ID
        /// </summary>
        public List<EnvironmentListColumnFWUpdateScheduleInfo> ListColumnFWUpdateScheduleInfo = new List<EnvironmentListColumnFWUpdateScheduleInfo>();
        /// <summary>
        /// 電子メール通知設定
        /// </summary>
        public MailSetting MailSetting = new MailSetting();
        /// <summary>
        /// E-Mail通知設定 内容
        /// </summary>
        public List<MailNotificationSetting> MailNotificationSettings = new List<MailNotificationSetting>();
        /// <summary>
        /// プロキシ設定
        /// </summary>
        public ProxySetting ProxySetting = new ProxySetting();

        /// <summary>
        /// リストのリスト項目表示順ID
        /// </summary>
        public readonly ListColumnItemDetailID[] ListColumnDetailOrder
            = new ListColumnItemDetailID[]{       ListColumnItemDetailID.Select,
                                                  ListColumnItemDetailID.Icon,
                                                  ListColumnItemDetailID.Group,
                                                  ListColumnItemDetailID.ShowName,
                                                  ListColumnItemDetailID.Power,
                                                  ListColumnItemDetailID.AVMute,
                                                  ListColumnItemDetailID.LampTime,
                                                  ListColumnItemDetailID.Temperature,
                                                  ListColumnItemDetailID.Comment,
                                                  ListColumnItemDetailID.ErrorInfo,
                                                  ListColumnItemDetailID.PJName,
                                                  ListColumnItemDetailID.IP,
                                                  ListColumnItemDetailID.MAC,
                                                  ListColumnItemDetailID.Serial,
                                                  ListColumnItemDetailID.InputSource,
                                                  ListColumnItemDetailID.Manufacturer,
                                                  ListColumnItemDetailID.ModelNo,
                                                  ListColumnItemDetailID.LampSource,
                                                  ListColumnItemDetailID.Brightness,
                                                  ListColumnItemDetailID.IntakeTemp
                                              };

        /// <summary>
        /// リストのリスト項目表示順ID
        /// </summary>
        public readonly ListColumnItemErrorID[] ListColumnErrorOrder
            = new ListColumnItemErrorID[]{       ListColumnItemErrorID.Select,
                                                  ListColumnItemErrorID.Icon,
                                                  ListColumnItemErrorID.Group,
                                                  ListColumnItemErrorID.ShowName,
                                                  ListColumnItemErrorID.ErrorInfo,
                                                  ListColumnItemErrorID.Power,
                                                  ListColumnItemErrorID.AVMute,
                                                  ListColumnItemErrorID.LampTime,
                                                  ListColumnItemErrorID.Temperature,
                                                  ListColumnItemErrorID.Comment,
                                                  ListColumnItemErrorID.PJName,
                                                  ListColumnItemErrorID.IP,
                                                  ListColumnItemErrorID.MAC,
                                                  ListColumnItemErrorID.Serial,
                                                  ListColumnItemErrorID.InputSource,
                                                  ListColumnItemErrorID.Manufacturer,
                                                  ListColumnItemErrorID.ModelNo,
                                                  ListColumnItemErrorID.LampSource,
                                                  ListColumnItemErrorID.Brightness,
                                                  ListColumnItemErrorID.IntakeTemp
                                              };

        /// <summary>
        /// リストのリスト項目表示順ID
        /// </summary>
        public readonly ListColumnItemFWUpdateScheduleID[] ListColumnFWUpdateScheduleOrder
            = new ListColumnItemFWUpdateScheduleID[]{       ListColumnItemFWUpdateScheduleID.Select,
                                                            ListColumnItemFWUpdateScheduleID.Icon,
                                                            ListColumnItemFWUpdateScheduleID.ShowName,
                                                            ListColumnItemFWUpdateScheduleID.FWUpdateScheduleStatus,
                                                            ListColumnItemFWUpdateScheduleID.StartDateTime,
                                                            ListColumnItemFWUpdateScheduleID.EndDateTime,
                                                            ListColumnItemFWUpdateScheduleID.FWUpdateScheduleKind,
                                                            ListColumnItemFWUpdateScheduleID.ModelNo,
                                                            ListColumnItemFWUpdateScheduleID.FWVersion,
                                                            ListColumnItemFWUpdateScheduleID.FWSubVersion,
                                                            ListColumnItemFWUpdateScheduleID.FWVersionNew,
                                                            ListColumnItemFWUpdateScheduleID.FWSubVersionNew,
                                                            ListColumnItemFWUpdateScheduleID.Group,
                                                            ListColumnItemFWUpdateScheduleID.PJName,
                                                            ListColumnItemFWUpdateScheduleID.IP,
                                                            ListColumnItemFWUpdateScheduleID.MAC,
                                                            ListColumnItemFWUpdateScheduleID.Comment,
                                                            ListColumnItemFWUpdateScheduleID.FWFilePath,
                                                            ListColumnItemFWUpdateScheduleID.Serial
                                                        };

        /// <summary>
        /// Clears ListColumnDetailInfo and refills it with one entry per ID in
        /// ListColumnDetailDefault, in that array's order. That gives 10 entries, Select through
        /// ErrorInfo. Any entries the list held before, such as ones added by
        /// UpdateListColumnDetailInfo, are discarded.
        /// </summary>
        public void InitializeDetailListColumnInfo()
        {
            //-------------------------------------------
            // 詳細一覧 リスト項目設定
            //-------------------------------------------
            this.ListColumnDetailInfo.Clear();

            //-------------------------------------------
            // 詳細一覧 リスト項目設定 設定値
            //-------------------------------------------
            foreach (ListColumnItemDetailID id in ListColumnDetailDefault)
            {
                // A fresh entry is built for each ID so that no two list slots share one object.
                EnvironmentListColumnDetailInfo info = new EnvironmentListColumnDetailInfo();
                // The ID must be set before the default call, because
                // SetDefaultSettingListColumnInfoDetail picks the column width by switching on
                // info.ID.
                info.ID = id;
                // Passed by ref, so whatever the static method assigns is what gets added on the
                // next line. IsShow becomes Def_DetailList_IsShow (false), sort priority 0, sort
                // order SortOrder.Nothing, and the width comes from the ID.
                SetDefaultSettingListColumnInfoDetail(ref info);
                // Entries are appended in default-array order, so the list order matches
                // ListColumnDetailDefault.
                ListColumnDetailInfo.Add(info);
            }
        }
        /// <summary>
        /// Same pattern as the detail list, driven by ListColumnErrorDefault. That gives 10
        /// entries, with ErrorInfo placed fifth, right after ShowName.
        /// </summary>
        public void InitializeErrorListColumnInfo()
        {
            //-------------------------------------------
            // エラー一覧 リスト項目設定
            //-------------------------------------------
            this.ListColumnErrorInfo.Clear();

            //-------------------------------------------
            // エラー一覧 リスト項目設定 設定値
            //-------------------------------------------
            foreach (ListColumnItemErrorID id in ListColumnErrorDefault)
            {
                // A new entry is created per ID so that the list never holds one object twice.
                EnvironmentListColumnErrorInfo info = new EnvironmentListColumnErrorInfo();
                // Set first because SetDefaultSettingListColumnInfoError selects the width from
                // info.ID.
                info.ID = id;
                // Applies the shared Def_DetailList_* show, sort and width defaults to the
                // error-list entry through ref.
                SetDefaultSettingListColumnInfoError(ref info);
                // Appended in ListColumnErrorDefault order.
                ListColumnErrorInfo.Add(info);
            }
        }
        /// <summary>
        /// Same pattern again, driven by ListColumnFWUpdateScheduleDefault. That gives 12 entries,
        /// Select through FWSubVersionNew. Group, PJName, IP, MAC, Comment, FWFilePath and Serial
        /// appear only in the order array, not in these initial entries.
        /// </summary>
        public void InitializeFWUpdateScheduleListColumnInfo()
        {
            //-------------------------------------------
            // F.W更新スケジュール リスト項目設定
            //-------------------------------------------
            this.ListColumnFWUpdateScheduleInfo.Clear();

            //-------------------------------------------
            // F.W更新スケジュール リスト項目設定 設定値
            //-------------------------------------------
            foreach (ListColumnItemFWUpdateScheduleID id in ListColumnFWUpdateScheduleDefault)
            {
                // A new entry is created per ID.
                EnvironmentListColumnFWUpdateScheduleInfo info = new EnvironmentListColumnFWUpdateScheduleInfo();
                // Set before the default call, because the width switch reads it.
                info.ID = id;
                // Fills show flag, sort fields and width from the ID, using the static method for
                // the firmware-update schedule list.
                SetDefaultSettingListColumnInfoFWUpdateSchedule(ref info);
                // Appended in ListColumnFWUpdateScheduleDefault order.
                ListColumnFWUpdateScheduleInfo.Add(info);
            }
        }

        /// <summary>
        /// リストのリスト項目列情報のの詳細情報を、デフォルト値に強制設定します
        /// </summary>
        /// <param name="info">リスト項目列情報</param>
        public static void SetDefaultSettingListColumnInfoDetail(ref EnvironmentListColumnDetailInfo info)
        {
            //-------------------------------------------
            // 詳細一覧 表示フラグリセット
            //-------------------------------------------
            info.IsShow = Def_DetailList_IsShow;
            //-------------------------------------------
            // 詳細一覧 ソート優先順位
            //-------------------------------------------
            info.SortPriority = Def_DetailList_SortPriority;
            //-------------------------------------------
            // 詳細一覧 ソート順序
            //-------------------------------------------
            info.SortOrder = Def_DetailList_SortOrder;

            //-------------------------------------------
            // 詳細一覧 リスト列幅
            //-------------------------------------------
            switch (info.ID)
            {
                // Worked example: an entry with ID Select goes through the three flag assignments
                // above and then gets width Def_DetailList_ColumnWidth_Select, 40. The first
                // matching case wins, and the break ends the switch.
                case ListColumnItemDetailID.Select: info.ColumnWidth = Def_DetailList_ColumnWidth_Select; break;
                // Icon column width 50.
                case ListColumnItemDetailID.Icon: info.ColumnWidth = Def_DetailList_ColumnWidth_Icon; break;
                // Group column width 120.
                case ListColumnItemDetailID.Group: info.ColumnWidth = Def_DetailList_ColumnWidth_Group; break;
                // ShowName column width 125.
                case ListColumnItemDetailID.ShowName: info.ColumnWidth = Def_DetailList_ColumnWidth_ShowName; break;
                // Power column width 60.
                case ListColumnItemDetailID.Power: info.ColumnWidth = Def_DetailList_ColumnWidth_Power; break;
                // AVMute takes the Power width constant, which gives 60.
                case ListColumnItemDetailID.AVMute: info.ColumnWidth = Def_DetailList_ColumnWidth_Power; break;
                // LampTime column width 100.
                case ListColumnItemDetailID.LampTime: info.ColumnWidth = Def_DetailList_ColumnWidth_LampTime; break;
                // Temperature column width 80.
                case ListColumnItemDetailID.Temperature: info.ColumnWidth = Def_DetailList_ColumnWidth_Temperature; break;
                // Comment column width 100.
                case ListColumnItemDetailID.Comment: info.ColumnWidth = Def_DetailList_ColumnWidth_Comment; break;
                // ErrorInfo gets the widest default here, 150, tied with InputSource.
                case ListColumnItemDetailID.ErrorInfo: info.ColumnWidth = Def_DetailList_ColumnWidth_ErrorInfo; break;
                // PJName column width 145.
                case ListColumnItemDetailID.PJName: info.ColumnWidth = Def_DetailList_ColumnWidth_PJName; break;
                // IP column width 130.
                case ListColumnItemDetailID.IP: info.ColumnWidth = Def_DetailList_ColumnWidth_IP; break;
                // MAC column width 100, from the Mac constant.
                case ListColumnItemDetailID.MAC: info.ColumnWidth = Def_DetailList_ColumnWidth_Mac; break;
                // Serial column width 100.
                case ListColumnItemDetailID.Serial: info.ColumnWidth = Def_DetailList_ColumnWidth_Serial; break;
                // InputSource column width 150.
                case ListColumnItemDetailID.InputSource: info.ColumnWidth = Def_DetailList_ColumnWidth_InputSource; break;
                // Manufacturer column width 100.
                case ListColumnItemDetailID.Manufacturer: info.ColumnWidth = Def_DetailList_ColumnWidth_Manufacturer; break;
                // ModelNo column width 100.
                case ListColumnItemDetailID.ModelNo: info.ColumnWidth = Def_DetailList_ColumnWidth_ModelNo; break;
                // LampSource column width 70.
                case ListColumnItemDetailID.LampSource: info.ColumnWidth = Def_DetailList_ColumnWidth_LampSource; break;
                // Brightness column width 100.
                case ListColumnItemDetailID.Brightness: info.ColumnWidth = Def_DetailList_ColumnWidth_Brightness; break;
                // IntakeTemp column width 80.
                case ListColumnItemDetailID.IntakeTemp: info.ColumnWidth = Def_DetailList_ColumnWidth_IntakeTemp; break;
                // Any ID without a case, such as a reserved or Max value, falls back to
                // Def_DetailList_ColumnWidth, 100. The width is therefore always assigned,
                // whatever the ID.
                default: info.ColumnWidth = Def_DetailList_ColumnWidth; break;
            }
        }
        /// <summary>
        /// リストのリスト項目列情報のの詳細情報を、デフォルト値に強制設定します
        /// </summary>
        /// <param name="info">リスト項目列情報</param>
        public static void SetDefaultSettingListColumnInfoError(ref EnvironmentListColumnErrorInfo info)
        {
            //-------------------------------------------
            // エラー一覧 表示フラグリセット
            //-------------------------------------------
            info.IsShow = Def_DetailList_IsShow;
            //-------------------------------------------
            // エラー一覧 ソート優先順位
            //-------------------------------------------
            info.SortPriority = Def_DetailList_SortPriority;
            //-------------------------------------------
            // エラー一覧 ソート順序
            //-------------------------------------------
            info.SortOrder = Def_DetailList_SortOrder;

            //-------------------------------------------
            // エラー一覧 リスト列幅
            //-------------------------------------------
            switch (info.ID)
            {
                // The error list reuses the Def_DetailList_* width constants case for case, so
                // Select here is also 40. Changing one of those constants changes both lists.
                case ListColumnItemErrorID.Select: info.ColumnWidth = Def_DetailList_ColumnWidth_Select; break;
                case ListColumnItemErrorID.Icon: info.ColumnWidth = Def_DetailList_ColumnWidth_Icon; break;
                case ListColumnItemErrorID.Group: info.ColumnWidth = Def_DetailList_ColumnWidth_Group; break;
                case ListColumnItemErrorID.ShowName: info.ColumnWidth = Def_DetailList_ColumnWidth_ShowName; break;
                case ListColumnItemErrorID.Power: info.ColumnWidth = Def_DetailList_ColumnWidth_Power; break;
                // As in the detail switch, AVMute takes the Power width, 60.
                case ListColumnItemErrorID.AVMute: info.ColumnWidth = Def_DetailList_ColumnWidth_Power; break;
                case ListColumnItemErrorID.LampTime: info.ColumnWidth = Def_DetailList_ColumnWidth_LampTime; break;
                case ListColumnItemErrorID.Temperature: info.ColumnWidth = Def_DetailList_ColumnWidth_Temperature; break;
                case ListColumnItemErrorID.Comment: info.ColumnWidth = Def_DetailList_ColumnWidth_Comment; break;
                // ErrorInfo width 150, the same as in the detail list, even though this column
                // sits fifth in the error list.
                case ListColumnItemErrorID.ErrorInfo: info.ColumnWidth = Def_DetailList_ColumnWidth_ErrorInfo; break;
                case ListColumnItemErrorID.PJName: info.ColumnWidth = Def_DetailList_ColumnWidth_PJName; break;
                case ListColumnItemErrorID.IP: info.ColumnWidth = Def_DetailList_ColumnWidth_IP; break;
                case ListColumnItemErrorID.MAC: info.ColumnWidth = Def_DetailList_ColumnWidth_Mac; break;
                case ListColumnItemErrorID.Serial: info.ColumnWidth = Def_DetailList_ColumnWidth_Serial; break;
                case ListColumnItemErrorID.InputSource: info.ColumnWidth = Def_DetailList_ColumnWidth_InputSource; break;
                case ListColumnItemErrorID.Manufacturer: info.ColumnWidth = Def_DetailList_ColumnWidth_Manufacturer; break;
                case ListColumnItemErrorID.ModelNo: info.ColumnWidth = Def_DetailList_ColumnWidth_ModelNo; break;
                case ListColumnItemErrorID.LampSource: info.ColumnWidth = Def_DetailList_ColumnWidth_LampSource; break;
                case ListColumnItemErrorID.Brightness: info.ColumnWidth = Def_DetailList_ColumnWidth_Brightness; break;
                case ListColumnItemErrorID.IntakeTemp: info.ColumnWidth = Def_DetailList_ColumnWidth_IntakeTemp; break;
                // Unlisted error IDs get the general default width, 100.
                default: info.ColumnWidth = Def_DetailList_ColumnWidth; break;
            }
        }
        /// <summary>
        /// リストのリスト項目列情報のの詳細情報を、デフォルト値に強制設定します
        /// </summary>
        /// <param name="info">リスト項目列情報</param>
        public static void SetDefaultSettingListColumnInfoFWUpdateSchedule(ref EnvironmentListColumnFWUpdateScheduleInfo info)
        {
            //-------------------------------------------
            // F.W更新 表示フラグリセット
            //-------------------------------------------
            info.IsShow = Def_DetailList_IsShow;
            //-------------------------------------------
            // F.W更新 ソート優先順位
            //-------------------------------------------
            info.SortPriority = Def_DetailList_SortPriority;
            //-------------------------------------------
            // F.W更新 ソート順序
            //-------------------------------------------
            info.SortOrder = Def_DetailList_SortOrder;

            //-------------------------------------------
            // F.W更新 リスト列幅
            //-------------------------------------------
            switch (info.ID)
            {
                // Select width 40. This switch also reuses the detail-list constants for the
                // columns it shares with that list.
                case ListColumnItemFWUpdateScheduleID.Select: info.ColumnWidth = Def_DetailList_ColumnWidth_Select; break;
                case ListColumnItemFWUpdateScheduleID.Icon: info.ColumnWidth = Def_DetailList_ColumnWidth_Icon; break;
                case ListColumnItemFWUpdateScheduleID.Group: info.ColumnWidth = Def_DetailList_ColumnWidth_Group; break;
                case ListColumnItemFWUpdateScheduleID.ShowName: info.ColumnWidth = Def_DetailList_ColumnWidth_ShowName; break;
                // Comment width 100.
                case ListColumnItemFWUpdateScheduleID.Comment: info.ColumnWidth = Def_DetailList_ColumnWidth_Comment; break;
                case ListColumnItemFWUpdateScheduleID.PJName: info.ColumnWidth = Def_DetailList_ColumnWidth_PJName; break;
                case ListColumnItemFWUpdateScheduleID.IP: info.ColumnWidth = Def_DetailList_ColumnWidth_IP; break;
                // ModelNo width 100.
                case ListColumnItemFWUpdateScheduleID.ModelNo: info.ColumnWidth = Def_DetailList_ColumnWidth_ModelNo; break;
                // The schedule status, start/end time, control kind and version columns below each
                // have their own constant, and all of them are currently 100.
                case ListColumnItemFWUpdateScheduleID.FWUpdateScheduleStatus: info.ColumnWidth = Def_DetailList_ColumnWidth_FWUpdateScheduleStatus; break;
                case ListColumnItemFWUpdateScheduleID.StartDateTime: info.ColumnWidth = Def_DetailList_ColumnWidth_StartTime; break;
                case ListColumnItemFWUpdateScheduleID.EndDateTime: info.ColumnWidth = Def_DetailList_ColumnWidth_EndTime; break;
                // The FWUpdateScheduleKind ID maps to the constant named FWControlKind, width 100.
                case ListColumnItemFWUpdateScheduleID.FWUpdateScheduleKind: info.ColumnWidth = Def_DetailList_ColumnWidth_FWControlKind; break;
                case ListColumnItemFWUpdateScheduleID.FWVersion: info.ColumnWidth = Def_DetailList_ColumnWidth_FWVersion; break;
                case ListColumnItemFWUpdateScheduleID.FWSubVersion: info.ColumnWidth = Def_DetailList_ColumnWidth_FWSubVersion; break;
                case ListColumnItemFWUpdateScheduleID.FWVersionNew: info.ColumnWidth = Def_DetailList_ColumnWidth_FWVersionNew; break;
                case ListColumnItemFWUpdateScheduleID.FWSubVersionNew: info.ColumnWidth = Def_DetailList_ColumnWidth_FWSubVersionNew; break;
                // FWFilePath width 100.
                case ListColumnItemFWUpdateScheduleID.FWFilePath: info.ColumnWidth = Def_DetailList_ColumnWidth_FWFilePath; break;
                case ListColumnItemFWUpdateScheduleID.Serial: info.ColumnWidth = Def_DetailList_ColumnWidth_Serial; break;
                // IDs with no case here, MAC among them, take the default width of 100.
                default: info.ColumnWidth = Def_DetailList_ColumnWidth; break;
            }
        }

        /// <summary>
        /// Resets the mail settings to their Def_ values in place on the existing MailSetting
        /// object and empties MailNotificationSettings. The server address, user name, password and
        /// From address are reset to their Def_ string constants.
        /// </summary>
        public void InitializeMailSettings()
        {
            //-------------------------------------------
            // E-Mail通知設定
            //-------------------------------------------
            this.MailSetting.MailNotificationFlag
                = Def_Mail_Notification;
            // The SMTP server address is reset to the Def_SMTPServer_Address constant.
            this.MailSetting.MailSMTPServerAddress
                = Def_SMTPServer_Address;
            // Port 25 is the standard SMTP port.
            this.MailSetting.SMTPServerPort
                = Def_SMTPServer_Port;
            // SMTP authentication is turned off by default.
            this.MailSetting.SMTPAuthntication
                = Def_SMTP_Authntication;
            // TLS is turned off by default as well.
            this.MailSetting.TLSAuthntication
                = Def_TLS_Authntication;
            // The user name and password defaults are assigned together with the authentication
            // flags above.
            this.MailSetting.SMTPServerUserName
                = Def_SMTPServer_UserName;
            this.MailSetting.SMTPServerPassword
                = Def_SMTPServer_Password;
            // The From address default is assigned last, before the notification list is cleared.
            this.MailSetting.FromAddress
                = Def_FromAddress;
            //-------------------------------------------
            // E-Mail通知設定 内容(リストクリア)
            //-------------------------------------------
            MailNotificationSettings.Clear();
        }

        /// <summary>
        /// Reports whether a shortcut for this application exists in the all-users Startup folder.
        /// The path is built as the CommonStartup folder + a backslash + App.ApplicationProductName
        /// + ".lnk". This is a read-only check; nothing is created or deleted.
        /// </summary>
        public bool IsExistStartupFile()
        {
            // Starts as false, so every failure path ends in "not found".
            bool isExist = false;
            // The try covers resolving the folder path and the product name as well as
            // File.Exists.
            try
            {
                // スタートアップファイルの有無を調べる
                isExist =
                    File.Exists(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup)
                        + @"\" + App.ApplicationProductName + ".lnk");
            }
            catch
            {
                // Any exception is swallowed and reported as no startup file, so callers cannot
                // tell "missing" from "could not check".
                isExist = false;
            }
            // True only when File.Exists found the .lnk at the composed path.
            return isExist;
        }

        /// <summary>
        /// Full reset: basic info first, then the three column lists, then mail settings. These
        /// three steps touch separate fields, so their order carries no dependency. ProxySetting,
        /// the readonly order arrays and the TimeSpan defaults are not changed here.
        /// </summary>
        public void LoadDefaultSetting()
        {
            //-------------------------------------------
            // 基本情報 リスト項目設定 設定値
            //-------------------------------------------
            InitializeBasicInfo();
            //-------------------------------------------
            // リストのリスト項目設定 設定値
            //-------------------------------------------
            InitializeListColumnInfo();
            //-------------------------------------------
            // プロジェクター通知メール情報 リスト項目設定 設定値
            //-------------------------------------------
            InitializeMailSettings();
        }
        #region Implementation of ICloneable interface

        /// <summary>
        /// プロジェクター アイテム情報(EnvironmentInfo)　構造体のクローンを作る
        /// </summary>
        /// <returns>余計なポインタが含まれないクローン</returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field shallowly, so the clone first shares all nested
            // objects and arrays with the original. The statements below replace the nested
            // settings objects and lists with new copies. The private default arrays and the
            // readonly order arrays stay shared, and code should not write into them through
            // either instance.
            EnvironmentInfo info = (EnvironmentInfo)MemberwiseClone();
            // A failure while cloning any nested object lands in the catch below, and the
            // half-built copy is dropped.
            try
            {

                //-------------------------------------------
                // 基本情報 表示フラグの更新
                //-------------------------------------------
                info.BasicInfo = (EnvironmentBasicInfo)this.BasicInfo.Clone();
                //-------------------------------------------
                // 詳細一覧 リスト項目設定 設定値
                //-------------------------------------------
                info.ListColumnDetailInfo = new List<EnvironmentListColumnDetailInfo>();
                info.ListColumnDetailInfo.Clear();
                // Each column entry is cloned on its own, so editing a column in the copy leaves
                // the original list's entries alone. List order is kept.
                foreach (EnvironmentListColumnDetailInfo column in this.ListColumnDetailInfo)
                {
                    // The cast relies on the entry's Clone returning an
                    // EnvironmentListColumnDetailInfo; any other type throws and makes the whole
                    // Clone return null.
                    info.ListColumnDetailInfo.Add((EnvironmentListColumnDetailInfo)column.Clone());
                }
                //-------------------------------------------
                // エラー一覧 リスト項目設定 設定値
                //-------------------------------------------
                info.ListColumnErrorInfo = new List<EnvironmentListColumnErrorInfo>();
                info.ListColumnErrorInfo.Clear();
                // The error-list column entries are copied the same way, one cloned entry per
                // original, in the same order.
                foreach (EnvironmentListColumnErrorInfo column in this.ListColumnErrorInfo)
                {
                    // A Clone result of any other type throws here and makes the whole Clone
                    // return null.
                    info.ListColumnErrorInfo.Add((EnvironmentListColumnErrorInfo)column.Clone());
                }
                //-------------------------------------------
                // F.W更新 リスト項目設定 設定値
                //-------------------------------------------
                info.ListColumnFWUpdateScheduleInfo = new List<EnvironmentListColumnFWUpdateScheduleInfo>();
                info.ListColumnFWUpdateScheduleInfo.Clear();
                // The firmware-update schedule column entries are copied the same way.
                foreach (EnvironmentListColumnFWUpdateScheduleInfo column in this.ListColumnFWUpdateScheduleInfo)
                {
                    // A Clone result of any other type throws here and makes the whole Clone
                    // return null.
                    info.ListColumnFWUpdateScheduleInfo.Add((EnvironmentListColumnFWUpdateScheduleInfo)column.Clone());
                }
                //-------------------------------------------
                // プロジェクター通知メール情報 リスト項目設定 設定値
                //-------------------------------------------
                info.MailSetting = (MailSetting)this.MailSetting.Clone();
                //-------------------------------------------
                // プロキシ設定
                //-------------------------------------------
                info.ProxySetting = (ProxySetting)this.ProxySetting.Clone();
                //-------------------------------------------
                // E-Mail通知設定 内容
                //-------------------------------------------
                info.MailNotificationSettings = new List<MailNotificationSetting>();
                info.MailNotificationSettings.Clear();
                // Notification entries are cloned one by one, so the copy's list can be edited
                // without changing the original.
                foreach (MailNotificationSetting setting in this.MailNotificationSettings)
                {
                    // A Clone result of any other type throws here and makes the whole Clone
                    // return null.
                    info.MailNotificationSettings.Add((MailNotificationSetting)setting.Clone());
                }
            }
            catch
            {
                // On any exception the method returns null instead of a partial copy, so callers
                // must check the result before casting or using it.
                info = null;
            }
            // Returned as object because of ICloneable; callers cast it back to EnvironmentInfo.
            return info;
        }

        #endregion

        /// <summary>
        /// リスト項目詳細列情報更新
        /// </summary>
        /// <param name="infoNewData">リスト項目詳細列情報更新データ</param>
        /// <returns>処理結果
        /// true: 成功
        /// false:失敗
        /// </returns>
        public bool UpdateListColumnDetailInfo(EnvironmentListColumnDetailInfo infoNewData)
        {
            // Starts true; only an exception thrown in the try turns it false. Both the replace
            // path and the append path report true.
            bool isSuccess = true;
            // Upsert by ID: the first entry whose ID equals infoNewData.ID is replaced in place,
            // otherwise the new data is appended at the end.
            try
            {
                // Records whether a matching ID was found, which chooses between replacing and
                // appending.
                bool isFound = false;
                // The loop bound is re-read on each pass through LINQ Count. The list is not
                // resized inside the loop before the break.
                for (int numOfRow = 0; numOfRow < ListColumnDetailInfo.Count<EnvironmentListColumnDetailInfo>(); numOfRow++)
                {
                    // 合致したID内容 存在有り
                    if (ListColumnDetailInfo[numOfRow].ID == infoNewData.ID)
                    {
                        // 新データで差し替え更新
                        ListColumnDetailInfo[numOfRow] = infoNewData;

                        // Only the first matching slot is replaced. If duplicate IDs were ever
                        // present, later ones keep their old values.
                        isFound = true;
                        isSuccess = true;
                        // The break stops the scan at the first match, so the list length is
                        // unchanged on this path.
                        break;
                    }
                }
                // No entry had this ID, for example a column outside ListColumnDetailDefault being
                // shown for the first time.
                if (!isFound)
                {
                    // 無い時は、新規追加
                    ListColumnDetailInfo.Add(infoNewData);
                    // The append goes to the end of the list, so a newly added column lands after
                    // all existing entries.
                    isSuccess = true;
                }
            }
            catch
            {
                // Any exception, for instance from a null infoNewData when its ID is read, is
                // reported as false instead of being thrown.
                isSuccess = false;
            }
            // True after a replace or append; false only on an exception.
            return isSuccess;
        }
        /// <summary>
        /// リスト項目エラー列情報更新
        /// </summary>
        /// <param name="infoNewData">リスト項目エラー列情報更新データ</param>
        /// <returns>処理結果
        /// true: 成功
        /// false:失敗
        /// </returns>
        public bool UpdateListColumnErrorInfo(EnvironmentListColumnErrorInfo infoNewData)
        {
            // Same upsert rules as UpdateListColumnDetailInfo, applied to ListColumnErrorInfo.
            bool isSuccess = true;
            try
            {
                bool isFound = false;
                // Linear scan by ID over the error column list.
                for (int numOfRow = 0; numOfRow < ListColumnErrorInfo.Count<EnvironmentListColumnErrorInfo>(); numOfRow++)
                {
                    // 合致したID内容 存在有り
                    if (ListColumnErrorInfo[numOfRow].ID == infoNewData.ID)
                    {
                        // 新データで差し替え更新
                        ListColumnErrorInfo[numOfRow] = infoNewData;

                        // Only the first entry with a matching ID is replaced.
                        isFound = true;
                        isSuccess = true;
                        break;
                    }
                }
                // If no entry matched, the new data is appended at the end of the list.
                if (!isFound)
                {
                    // 無い時は、新規追加
                    ListColumnErrorInfo.Add(infoNewData);
                    isSuccess = true;
                }
            }
            catch
            {
                // An exception is converted into a false result.
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// リスト項目F.W更新列情報更新
        /// </summary>
        /// <param name="infoNewData">リスト項目F.W更新列情報更新データ</param>
        /// <returns>処理結果
        /// true: 成功
        /// false:失敗
        /// </returns>
        public bool UpdateListColumnFWUpdateScheduleInfo(EnvironmentListColumnFWUpdateScheduleInfo infoNewData)
        {
            // Same upsert rules again, applied to ListColumnFWUpdateScheduleInfo.
            bool isSuccess = true;
            try
            {
                bool isFound = false;
                // Linear scan by ID over the firmware-update schedule column list.
                for (int numOfRow = 0; numOfRow < ListColumnFWUpdateScheduleInfo.Count<EnvironmentListColumnFWUpdateScheduleInfo>(); numOfRow++)
                {
                    // 合致したID内容 存在有り
                    if (ListColumnFWUpdateScheduleInfo[numOfRow].ID == infoNewData.ID)
                    {
                        // 新データで差し替え更新
                        ListColumnFWUpdateScheduleInfo[numOfRow] = infoNewData;

                        // Only the first entry with a matching ID is replaced.
                        isFound = true;
                        isSuccess = true;
                        break;
                    }
                }
                // If no entry matched, the new data is appended at the end of the list.
                if (!isFound)
                {
                    // 無い時は、新規追加
                    ListColumnFWUpdateScheduleInfo.Add(infoNewData);
                    isSuccess = true;
                }
            }
            catch
            {
                // An exception is converted into a false result.
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// リスト列IDが、各モードで扱うリスト列IDの範囲内であるかどうかの判断
        /// </summary>
        /// <param name="modeFlag">モード</param>
        /// <param name="ColumnID">リスト列ID</param>
        /// <returns>リスト列IDの判定結果
        /// true:範囲内
        /// false:範囲外
        /// </returns>
        public static bool IsListColumnIDInRange(MainUIDispModeFlag modeFlag, Int32 ColumnID)
        {
            // Defaults to false, so any display mode not handled below reports every ID as out of
            // range.
            bool isInRange = false;
            // Each supported mode checks the ID against its own enum. A valid detail-list ID is
            // not thereby valid for the firmware-update schedule list.
            switch (modeFlag)
            {
                // Detail list: accepted IDs are 0 up to but not including
                // ListColumnItemDetailID.Max, minus the single value Reserved_522_Max.
                case MainUIDispModeFlag.DetailListView:
                    // Worked example: a negative ColumnID fails the first test. A ColumnID equal
                    // to (Int32)Max fails the second, because the upper bound is exclusive.
                    if ((0 <= ColumnID) && (ColumnID < (Int32)ListColumnItemDetailID.Max))
                    {
                        isInRange = true;
                        // This value lies inside the numeric range yet is rejected, so it is a
                        // hole in the accepted IDs rather than a bound.
                        if (ColumnID == (Int32)ListColumnItemDetailID.Reserved_522_Max)
                        {
                            isInRange = false;
                        }
                    }
                    break;
                // Error list: the same rule applied to ListColumnItemErrorID, with Max as the
                // exclusive upper bound and Reserved_522_Max rejected.
                case MainUIDispModeFlag.ErrorListView:
                    if ((0 <= ColumnID) && (ColumnID < (Int32)ListColumnItemErrorID.Max))
                    {
                        isInRange = true;
                        if (ColumnID == (Int32)ListColumnItemErrorID.Reserved_522_Max)
                        {
                            isInRange = false;
                        }
                    }
                    break;
                // Firmware-update schedule list: the same rule applied to
                // ListColumnItemFWUpdateScheduleID.
                case MainUIDispModeFlag.FWUpdateSchedule:
                    if ((0 <= ColumnID) && (ColumnID < (Int32)ListColumnItemFWUpdateScheduleID.Max))
                    {
                        isInRange = true;
                        if (ColumnID == (Int32)ListColumnItemFWUpdateScheduleID.Reserved_522_Max)
                        {
                            isInRange = false;
                        }
                    }
                    break;
                // Any other MainUIDispModeFlag value leaves isInRange false.
                default:
                    break;
            }
            // True only for a mode handled above and an ID in [0, Max) that is not the reserved
            // value.
            return isInRange;
        }
    }
}
