/*
 * Defines the data one monitored item carries. ItemInfo joins a BasicItemInfo, a ProjectorItemInfo
 * for connection and model data, a ProjectorItemDetailInfo for acquired status, and a
 * GroupViewItemInfo for layout, plus a set of child IDs. Each part has Init to reset its defaults,
 * CopyFrom to pull values from a source, and CopyTo to push them into an existing destination.
 * ItemInfo's constructors run Init before copying. Its CopyFrom chains into each part's CopyFrom,
 * and new list and set instances are built so the copy's collections can change without touching
 * the source's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.ViewModel;
using GaldaLix.Model.Communication.Projector.ESCVPnet;

namespace GaldaLix.Model.Data.info
{
    public class ProjectorItemInfo
    {
        // PJ情報が再取得状態かどうか(ダイアログ表示したかのフラグ)
        public bool IsPJInfoReAcquisition = false;

        public string ProjectorName;        // プロジェクター名
        public string IpAddress;            // IPアドレス
        public string MacAddress;           // Macアドレス
        public int Port;                     // ポート番号
        public PjRegMethod RegMethod;        // Deviceの登録方法
        public PjProtocol Protocol;         // 通信プロトコル
        public string Password;             // 接続パスワード
        public string SerialNumber;         // 製造番号
        public string SerialNumber_Registered;         // 再登録前のDBの製造番号 (WebAPI連携時に使用)
        public string ModelNumber;          // モデル型番
        public LightSourceType LSType;          // 光源の種別
        public string Manufacturer;         // 製造メーカー情報
        /// <summary>
        /// Created when the object is built so that Init can clear it; CopyFrom and CopyTo replace
        /// it with a new list instead of sharing one.
        /// </summary>
        public List<int> SlotSourceIDs = new List<int>();// スロットソース種別ID
        public List<PJVersionData> Versions = new List<PJVersionData>(); // プロジェクタのバージョン情報. Model, Name, PackageNumber, Version
        public List<SMFVersionData> SmfVersions = new List<SMFVersionData>(); // Smart インタラクティブバージョン情報. INTERACTIVE_ACROBAT, INTERACTIVE_AIR_H2E, INTERACTIVE_APP
        public string PackageNumber; // パッケージ番号
        public string CustomCode;
        public int IMType;  // IMタイプ
        public ESCVPnetVersion ESCVPnetVersion;
        public bool ExternalCameraSupport;      // 外部カメラ対応プロジェクターフラグ（ESC/VP.net使用時）
        public int PJLinkClass;  // PJLinkのクラス

        public bool WebCameraSupport;           // Webカメラ対応プロジェクターフラグ
        public AutoCorrectionType AutoCorrection;           // 自動補正IPプロジェクターフラグ
        public ProjectorAdditionalFunctionsType AdditionalFunctions;   //追加機能
        public double SpecEnvTempMax;           // 動作環境温度（仕様上の最大温度）

        public string SMFModelName;             // SMF型式名(LightDM/manager_pjinfo_get.F2H.jsonに記載されている値) GET CODEで取得する
        public string SMFCustomCode;            // SMFカスタムコード(LightDM/manager_pjinfo_get.F2H.jsonに記載されている値) GET CODEで取得する

        public ProjectorItemInfo()
        {
            Init();
        }

        /// <summary>
        /// Resets every field to its default: RegMethod becomes Unconnect, SpecEnvTempMax -1, and
        /// the strings empty. The three lists are cleared in place, not replaced, so any other
        /// holder of the same list objects sees them emptied.
        /// </summary>
        public void Init()
        {
            Protocol = PjProtocol.Null;
            ProjectorName = string.Empty;
            IpAddress = string.Empty;
            MacAddress = string.Empty;
            Port = 0;
            RegMethod = PjRegMethod.Unconnect;
            Password = string.Empty;
            SerialNumber = string.Empty; 
            SerialNumber_Registered = string.Empty;
            ModelNumber = string.Empty; 
            LSType = LightSourceType.Null;
            Manufacturer = string.Empty;
            IMType = 0;
            PJLinkClass = 0;
            WebCameraSupport = false;
            AutoCorrection = AutoCorrectionType.NoFunction;
            AdditionalFunctions = ProjectorAdditionalFunctionsType.NoFunction;
            SpecEnvTempMax = -1;
            IsPJInfoReAcquisition = false;
            SlotSourceIDs.Clear();
            Versions.Clear();
            SmfVersions.Clear();
            PackageNumber = string.Empty;
            CustomCode = string.Empty;
            this.ESCVPnetVersion = ESCVPnetVersion.NONE;
            ExternalCameraSupport = false;           // 外部カメラ対応プロジェクターフラグ（ESC/VP.net使用時）

            SMFModelName = string.Empty;
            SMFCustomCode = string.Empty;
        }

        /// <summary>
        /// Assigns scalars and strings directly, and replaces the three lists with new ones built
        /// by ToList, which copies each list but not its elements. Adding or removing entries
        /// afterwards does not affect src.
        /// </summary>
        public void CopyFrom(ProjectorItemInfo src)
        {
            Protocol = src.Protocol;
            ProjectorName = src.ProjectorName;
            IpAddress = src.IpAddress;
            MacAddress = src.MacAddress;
            Port = src.Port;
            RegMethod = src.RegMethod;
            Password = src.Password;
            SerialNumber = src.SerialNumber;
            SerialNumber_Registered = src.SerialNumber_Registered;
            ModelNumber = src.ModelNumber;
            LSType = src.LSType;
            Manufacturer = src.Manufacturer;
            IMType = src.IMType;
            PJLinkClass = src.PJLinkClass;
            WebCameraSupport = src.WebCameraSupport;
            AutoCorrection = src.AutoCorrection;
            AdditionalFunctions = src.AdditionalFunctions;
            SpecEnvTempMax = src.SpecEnvTempMax;
            IsPJInfoReAcquisition = src.IsPJInfoReAcquisition;
            SlotSourceIDs = src.SlotSourceIDs.ToList();
            Versions = src.Versions.ToList();
            SmfVersions = src.SmfVersions.ToList();
            PackageNumber = src.PackageNumber;
            CustomCode = src.CustomCode;
            this.ESCVPnetVersion = src.ESCVPnetVersion;
            ExternalCameraSupport = src.ExternalCameraSupport;

            SMFModelName = src.SMFModelName;
            SMFCustomCode = src.SMFCustomCode;
        }

        /// <summary>
        /// Mirror of CopyFrom in the other direction; dest must be non-null, and its lists are
        /// replaced with fresh copies rather than filled.
        /// </summary>
        public void CopyTo(ref ProjectorItemInfo dest)
        {
            dest.Protocol = Protocol;
            dest.ProjectorName = ProjectorName;
            dest.IpAddress = IpAddress;
            dest.MacAddress = MacAddress;
            dest.Port = Port;
            dest.RegMethod = RegMethod;
            dest.Password = Password;
            dest.SerialNumber = SerialNumber;
            dest.SerialNumber_Registered = SerialNumber_Registered;
            dest.ModelNumber = ModelNumber;
            dest.LSType = LSType;
            dest.Manufacturer = Manufacturer;
            dest.IMType = IMType;
            dest.PJLinkClass = PJLinkClass;
            dest.WebCameraSupport = WebCameraSupport;
            dest.AutoCorrection = AutoCorrection;
            dest.AdditionalFunctions = AdditionalFunctions;
            dest.SpecEnvTempMax = SpecEnvTempMax;
            dest.IsPJInfoReAcquisition = IsPJInfoReAcquisition;
            dest.SlotSourceIDs = SlotSourceIDs.ToList();
            dest.Versions = Versions.ToList();
            dest.SmfVersions = SmfVersions.ToList();
            dest.PackageNumber = PackageNumber;
            dest.CustomCode = CustomCode;
            dest.ESCVPnetVersion = ESCVPnetVersion;
            dest.ExternalCameraSupport = ExternalCameraSupport;

            dest.SMFModelName = SMFModelName;
            dest.SMFCustomCode = SMFCustomCode;
        }
    }

    /// <summary>
    /// Holds the status values acquired from a projector: temperature, power, AV mute, lamp hours,
    /// constant-brightness state, message-broadcast status, warnings, current input and error
    /// details.
    /// </summary>
    public class ProjectorItemDetailInfo
    {
        /// <summary>
        /// Value IntakeAirTemp holds when no reading is known; Init sets it.
        /// </summary>
        public const double IntakeAirTempUnknown = -1;

        public TemperatureLv TempLevel;                         // 温度レベル
        public double IntakeAirTemp;                            // 吸気温度

        public PowerStatus PowerStatus;                             // 電源状態

        public AVMuteStatus AVMuteStatus;                           // AVMUTE状態
        public bool IsSupportMessageBroadcast;                  // プロジェクタ側のMB対応
        public ExternalCameraStatus ExternalCameraStatus;       // カメラ状態（ESC/VP.net使用時）

        // 灯具時間
        public int LightingSourceCount;                         // 灯具時間を保持する数
        public const int MaxLightingSourceCount = 2;
        public const int DefaultLightingTime = -1;
        /// <summary>
        /// Always has MaxLightingSourceCount (2) slots. LightingSourceCount tells how many hold
        /// lamp times, and Init sets every slot to DefaultLightingTime (-1).
        /// </summary>
        public int[] LightingTime = new int[MaxLightingSourceCount];          // 灯具の使用時間(h)

        // ムラありコンスタントモード
        public bool ConstantBrightnessRemainsEnable;            // ムラありコンスタントモードの取得
        public int ConstantBrightnessRemainsTime;               // ムラありコンスタントモードの残り時間
        public const int DefaultConstantBrightnessRemainsTime = -1;

        /// <summary>
        /// The masks split PjMBStatus into three parts: the upper 16 bits hold the GETSTATUS
        /// values, bits 8-15 the 1ST values, and bits 0-7 the 2ND values. Example: 0x00000102 masks
        /// to 0 (OK), 0x100 (acceptable) and 2 (MB display). Second-byte codes repeat (1 and 2
        /// appear in both groups), so 0x00000002 reads as unacceptable with 2 meaning password
        /// authentication instead. A second-byte value only has meaning together with the first
        /// byte.
        /// </summary>
        public const uint PRJ_MBSTATUS_GETSTATUS_MASK = 0xFFFF0000;
        public const uint PRJ_MBSTATUS_1ST_MASK = 0x0000FF00;
        public const uint PRJ_MBSTATUS_2ND_MASK = 0x000000FF;

        //１バイト目情報
        public const int PRJ_MBSTATUS_1ST_UNACCEPTABLE = 0;     //受付不可能
        public const int PRJ_MBSTATUS_1ST_ACCEPTABLE = 0x100;   //受付可能
        //２バイト目情報
        public const int PRJ_MBSTATUS_2ND_NWDISPLAY = 1;        //NW非制御中
        public const int PRJ_MBSTATUS_2ND_PASSWORD = 2;         //パスワード認証プロセス
        public const int PRJ_MBSTATUS_2ND_WARNING = 3;          //警告灯点灯中
        public const int PRJ_MBSTATUS_2ND_USERSAVE = 4;         //ユーザセーブ中
        public const int PRJ_MBSTATUS_2ND_INITIALIZE = 5;       //リセット中
        public const int PRJ_MBSTATUS_2ND_ESC = 6;              //ESC間引き動作中
        public const int PRJ_MBSTATUS_2ND_UNACCEPTE_OTHER = 0xFF;   //その他

        public const int PRJ_MBSTATUS_2ND_STANDBY = 1;          //スタンバイ中
        public const int PRJ_MBSTATUS_2ND_MBDISPLAY = 2;        //MB表示中
        public const int PRJ_MBSTATUS_2ND_ACCEPTE_OTHER = 0xFF; //その他

        //獲得状態
        public const int PRJ_MBSTATUS_GETSTATUS_OK = 0;         //正常
        public const int PRJ_MBSTATUS_GETSTATUS_UNKNOWN = 0x10000; //不明
        public const int PRJ_MBSTATUS_GETSTATUS_ERROR = 0x20000;   //異常

        // 取得した値
        public uint Warning;
        public uint RealWarning;
        public uint Abnormality;
        /// <summary>
        /// Starts with the acquisition part set to ERROR (0x20000) and the other two bytes zero.
        /// </summary>
        public int PjMBStatus = PRJ_MBSTATUS_GETSTATUS_ERROR;

        public CommunicateErrorFlg CommunicateErrorFlg;
        public AbnormalReturnFlg AbnormalReturnFlg;

        // 取得した値
        public InputSourceESCVPnet.Source PjSourceESCVPnet = InputSourceESCVPnet.Source.Unknown;
        public string PjSourceParamESCVPnet = "";
        public InputSourcePJLink.SourceKind PjSourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
        public string PjSourceParamPJLink = "";

        // 自動補正開始日時
        public DateTime AutoCorrectionAngleStartTime = DateTime.MinValue;

        // エラー情報
        public ErrorInfoSourceESCVPnet ErrorInfoESCVPnet = new ErrorInfoSourceESCVPnet();
        /// <summary>
        /// Both error-info objects are created here. Init and CopyFrom work on them in place
        /// through their own Init and CopyFrom, while CopyTo passes dest's fields by ref to their
        /// CopyTo.
        /// </summary>
        public ErrorInfoSourcePJLink ErrorInfoPJLink = new ErrorInfoSourcePJLink();


        public ProjectorItemDetailInfo()
        {
            Init();
        }

        /// <summary>
        /// Resets the temperature, power, mute, lamp, brightness, camera, input-source, error-info
        /// and auto-correction fields. Warning, RealWarning, Abnormality, PjMBStatus,
        /// CommunicateErrorFlg and AbnormalReturnFlg are left alone, so after a reset they keep the
        /// last values assigned or copied.
        /// </summary>
        public void Init()
        {
            TempLevel = TemperatureLv.Unknown;
            IntakeAirTemp = IntakeAirTempUnknown;
            PowerStatus = PowerStatus.Null;
            AVMuteStatus = AVMuteStatus.Null;
            IsSupportMessageBroadcast = false;

            LightingSourceCount = 0;
            // Resets every slot, not just the first LightingSourceCount ones.
            for(int count = 0; count < MaxLightingSourceCount; ++count)
            {
                LightingTime[count] = DefaultLightingTime;
            }

            ConstantBrightnessRemainsEnable = false;
            ConstantBrightnessRemainsTime = DefaultConstantBrightnessRemainsTime;

            ExternalCameraStatus = ExternalCameraStatus.NotSupported;
            PjSourceESCVPnet = InputSourceESCVPnet.Source.Unknown;
            PjSourceParamESCVPnet = "";
            PjSourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
            PjSourceParamPJLink = "";

            ErrorInfoESCVPnet.Init();
            ErrorInfoPJLink.Init();

            AutoCorrectionAngleStartTime = DateTime.MinValue;
        }

        /// <summary>
        /// Copies into this instance's own LightingTime array element by element, so the two
        /// objects never share an array; src.LightingTime must have at least MaxLightingSourceCount
        /// entries or the loop throws.
        /// </summary>
        public void CopyFrom(ProjectorItemDetailInfo src)
        {
            TempLevel = src.TempLevel;
            IntakeAirTemp = src.IntakeAirTemp;
            PowerStatus = src.PowerStatus;
            AVMuteStatus = src.AVMuteStatus;
            IsSupportMessageBroadcast = src.IsSupportMessageBroadcast;

            LightingSourceCount = src.LightingSourceCount;
            for (int count = 0; count < MaxLightingSourceCount; ++count)
            {
                LightingTime[count] = src.LightingTime[count];
            }

            ConstantBrightnessRemainsEnable = src.ConstantBrightnessRemainsEnable;
            ConstantBrightnessRemainsTime = src.ConstantBrightnessRemainsTime;

            ExternalCameraStatus = src.ExternalCameraStatus;
            PjSourceESCVPnet = src.PjSourceESCVPnet;
            PjSourceParamESCVPnet = src.PjSourceParamESCVPnet;
            PjSourceKindPJLink = src.PjSourceKindPJLink;
            PjSourceParamPJLink = src.PjSourceParamPJLink;

            ErrorInfoESCVPnet.CopyFrom(src.ErrorInfoESCVPnet);
            ErrorInfoPJLink.CopyFrom(src.ErrorInfoPJLink);

            AutoCorrectionAngleStartTime = src.AutoCorrectionAngleStartTime;

            Warning = src.Warning;
            RealWarning = src.RealWarning;
            Abnormality = src.Abnormality;
            PjMBStatus = src.PjMBStatus;
            CommunicateErrorFlg = src.CommunicateErrorFlg;
            AbnormalReturnFlg = src.AbnormalReturnFlg;
        }

        /// <summary>
        /// Writes the same fields as CopyFrom into dest, including its LightingTime array element
        /// by element.
        /// </summary>
        public void CopyTo(ref ProjectorItemDetailInfo dest)
        {
            dest.TempLevel = TempLevel;
            dest.IntakeAirTemp = IntakeAirTemp;
            dest.PowerStatus = PowerStatus;
            dest.AVMuteStatus = AVMuteStatus;
            dest.IsSupportMessageBroadcast = IsSupportMessageBroadcast;

            dest.LightingSourceCount = LightingSourceCount;
            for (int count = 0; count < MaxLightingSourceCount; ++count)
            {
                dest.LightingTime[count] = LightingTime[count];
            }

            dest.ConstantBrightnessRemainsEnable = ConstantBrightnessRemainsEnable;
            dest.ConstantBrightnessRemainsTime = ConstantBrightnessRemainsTime;

            dest.ExternalCameraStatus = ExternalCameraStatus;
            dest.PjSourceESCVPnet = PjSourceESCVPnet;
            dest.PjSourceParamESCVPnet = PjSourceParamESCVPnet;
            dest.PjSourceKindPJLink = PjSourceKindPJLink;
            dest.PjSourceParamPJLink = PjSourceParamPJLink;

            ErrorInfoESCVPnet.CopyTo(ref dest.ErrorInfoESCVPnet);
            ErrorInfoPJLink.CopyTo(ref dest.ErrorInfoPJLink);

            dest.AutoCorrectionAngleStartTime = AutoCorrectionAngleStartTime;

            dest.Warning = Warning;
            dest.RealWarning = RealWarning;
            dest.Abnormality = Abnormality;
            dest.PjMBStatus = PjMBStatus;
            dest.CommunicateErrorFlg = CommunicateErrorFlg;
            dest.AbnormalReturnFlg = AbnormalReturnFlg;
        }
    }

    /// <summary>
    /// Holds an item's layout position and whether its group section is expanded; the defaults are
    /// 0, 0 and expanded.
    /// </summary>
    public class GroupViewItemInfo
    {
        public const double DefaultPositionX = 0;
        public const double DefaultPositionY = 0;
        public const bool DefaultExpanded = true;

        public double PositionX;                // 位置情報X
        public double PositionY;                // 位置情報Y
        public bool Expanded = DefaultExpanded; // グループ表示部分をトグルで表示/非表示するときに利用する

        public GroupViewItemInfo()
        {
            Init();
        }

        public void Init()
        {
            PositionX = DefaultPositionX;
            PositionY = DefaultPositionY;
            Expanded = DefaultExpanded;
        }

        public void CopyFrom(GroupViewItemInfo src)
        {
            PositionX = src.PositionX;
            PositionY = src.PositionY;
            Expanded = src.Expanded;
        }

        public void CopyTo(ref GroupViewItemInfo dest)
        {
            dest.PositionX = PositionX;
            dest.PositionY = PositionY;
            dest.Expanded = Expanded;
        }
    }

    /// <summary>
    /// Links parents and children by ID in both directions, through ChildrenUniqueIDs here and
    /// ParentUniqueID in basicInfo. Nothing in this class keeps the two in step.
    /// </summary>
    public class ItemInfo
    {
        public const int NothingUniqueID = -1;
        public int UniqueID = NothingUniqueID;

        public BasicItemInfo basicInfo = new BasicItemInfo();              
        public ProjectorItemInfo projectorInfo = new ProjectorItemInfo();
        public ProjectorItemDetailInfo projectorDetailInfo = new ProjectorItemDetailInfo();
        public GroupViewItemInfo viewInfo = new GroupViewItemInfo();

        /// <summary>
        /// Created when the object is built; Init does not clear it, while CopyFrom replaces it
        /// with a new set copied from src.
        /// </summary>
        public HashSet<int> ChildrenUniqueIDs = new HashSet<int>();

        public ItemInfo()
        {
            Init();
        }

        /// <summary>
        /// Only basicInfo is taken from basic; the other parts keep their Init defaults and
        /// UniqueID stays NothingUniqueID.
        /// </summary>
        public ItemInfo(BasicItemInfo basic)
        {
            Init();

            basicInfo.CopyFrom(basic);
        }

        /// <summary>
        /// The result shares no collections with src, because CopyFrom builds a new child-ID set
        /// and new projector lists.
        /// </summary>
        public ItemInfo(ItemInfo src)
        {
            Init();

            CopyFrom(src);
        }

        /// <summary>
        /// Each part resets itself in place, so the part objects stay the same and only their
        /// contents change.
        /// </summary>
        public void Init()
        {
            UniqueID = NothingUniqueID;

            basicInfo.Init();
            projectorInfo.Init();
            projectorDetailInfo.Init();
            viewInfo.Init();
        }

        /// <summary>
        /// Pulls each part through its own CopyFrom, so this instance keeps its own part objects
        /// and only their contents are overwritten.
        /// </summary>
        public void CopyFrom(ItemInfo src)
        {
            UniqueID = src.UniqueID;

            basicInfo.CopyFrom(src.basicInfo);
            viewInfo.CopyFrom(src.viewInfo);
            projectorInfo.CopyFrom(src.projectorInfo);
            projectorDetailInfo.CopyFrom(src.projectorDetailInfo);

            ChildrenUniqueIDs = new HashSet<int>(src.ChildrenUniqueIDs);
        }

        public MonitorItemKind GetItemKind()
        {
            return basicInfo.ItemKind;
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException when IpAddress does not hold a valid address, for
        /// example when it was never set, so the caller must handle that case.
        /// </summary>
        public void GetAddress(ref System.Net.IPAddress address)
        {
            address = System.Net.IPAddress.Parse(projectorInfo.IpAddress);
        }

        /// <summary>
        /// Adding an ID already in the set leaves the set unchanged.
        /// </summary>
        public void AddChild(int childID)
        {
            if (!ChildrenUniqueIDs.Contains(childID))
            {
                ChildrenUniqueIDs.Add(childID);
            }
        }

        /// <summary>
        /// Removing an ID that is not in the set does nothing.
        /// </summary>
        public void DeleteChild(int childID)
        {
            if (ChildrenUniqueIDs.Contains(childID))
            {
                ChildrenUniqueIDs.Remove(childID);
            }
        }
    }
}
