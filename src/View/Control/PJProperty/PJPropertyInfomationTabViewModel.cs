/*
 * Holds the values and localized captions of a projector information tab as bindable WPF
 * properties. These cover names, address, comment, group and device details, light-source and
 * temperature indicators, input-source and brightness readings, an icon index, a password kind,
 * and enable and visibility flags for controls. Each stored value sits in a private field and is
 * written through the base class's SetProperty. The icon, the password label and every caption
 * have no field and are computed on each read from other properties or from Properties.Resources.
 * The class loads nothing itself and its constructor only calls the base, so callers must set the
 * properties after construction; until then each field keeps its initializer default.
 */
using System;

namespace GaldaLix.View.Control.PJProperty
{
    using GaldaLix.Model.Data.info;
    using GaldaLix.ViewModel;
    using ResourceCollection = GaldaLix.ViewModel.ResourceCollection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    /// プロジェクター情報 情報タブViewModel
    /// </summary>
    public class PJPropertyInfomationTabViewModel : ViewModelBase
    {
        /// <summary>
        /// プロトコル種別
        /// </summary>
        private GaldaLix.Model.Data.info.PjProtocol PJProtocol;
        /// <summary>
        /// Like every stored value below except PJLinkInputSourceVisible, the setter hands the
        /// backing field by ref to SetProperty instead of assigning it, so all writes pass through
        /// the base class.
        /// </summary>
        public GaldaLix.Model.Data.info.PjProtocol ProtocolKind
        {
            get
            {
                return this.PJProtocol;
            }
            set
            {
                this.SetProperty(ref this.PJProtocol, value);
            }
        }

        /// <summary>
        /// 表示名
        /// </summary>
        private string DisplayName = string.Empty;
        /// <summary>
        /// This string field, like the other string fields in the class, starts as an empty string
        /// rather than null, so a binding reads empty text before any caller sets a value.
        /// </summary>
        public string TextboxDisplayName
        {
            get
            {
                return this.DisplayName;
            }
            set
            {
                this.SetProperty(ref this.DisplayName, value);
            }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        private string IpAddress = string.Empty;
        /// <summary>
        /// Holds the address itself; the separate IPAddress property further down returns only the
        /// prompt message from LOC_MSG_PLEASE_ENTER_IPADDRESS, not this value.
        /// </summary>
        public string TextblockIPAddress
        {
            get
            {
                return this.IpAddress;
            }
            set
            {
                this.SetProperty(ref this.IpAddress, value);
            }
        }

        /// <summary>
        /// IPアドレス入力可否
        /// </summary>
        private bool IsEnableIPAddressTextblock = true;
        /// <summary>
        /// Defaults to true, so the address control starts enabled until a caller turns it off.
        /// </summary>
        public bool IsEnableTextblockIPAddress
        {
            get
            {
                return this.IsEnableIPAddressTextblock;
            }
            set
            {
                this.SetProperty(ref this.IsEnableIPAddressTextblock, value);
            }
        }


        /// <summary>
        /// IPアドレス入力を促す文言
        /// </summary>
        public string IPAddress => Properties.Resources.LOC_MSG_PLEASE_ENTER_IPADDRESS;

        /// <summary>
        /// コメント
        /// </summary>
        private string Comment = string.Empty;
        public string TextboxComment
        {
            get
            {
                return this.Comment;
            }
            set
            {
                this.SetProperty(ref this.Comment, value);
            }
        }

        /// <summary>
        /// グループ名
        /// </summary>
        private string ParentName = string.Empty;
        public string TextboxParentName
        {
            get
            {
                return this.ParentName;
            }
            set
            {
                this.SetProperty(ref this.ParentName, value);
            }
        }

        /// <summary>
        /// プロジェクター名
        /// </summary>
        private string textblockProjectorName = string.Empty;
        public string TextblockProjectorName
        {
            get
            {
                return this.textblockProjectorName;
            }
            set
            {
                this.SetProperty(ref this.textblockProjectorName, value);
            }
        }

        /// <summary>
        /// 製造元
        /// </summary>
        private string textblockManufacturer = string.Empty;
        public string TextblockManufacturer
        {
            get
            {
                return this.textblockManufacturer;
            }
            set
            {
                this.SetProperty(ref this.textblockManufacturer, value);
            }
        }

        /// <summary>
        /// ランプ時間
        /// </summary>
        private string textblockLampHour = string.Empty;
        /// <summary>
        /// Kept as a string, like the other device readings here, so any number has to be formatted
        /// by the caller before it is set.
        /// </summary>
        public string TextblockLampHour
        {
            get
            {
                return this.textblockLampHour;
            }
            set
            {
                this.SetProperty(ref this.textblockLampHour, value);
            }
        }

        /// <summary>
        /// 型番
        /// </summary>
        private string textblockModelNumber = string.Empty;
        public string TextblockModelNumber
        {
            get
            {
                return this.textblockModelNumber;
            }
            set
            {
                this.SetProperty(ref this.textblockModelNumber, value);
            }
        }

        /// <summary>
        /// 光源
        /// </summary>
        private string textblocLiteSource = string.Empty;
        public string TextblockLightSource
        {
            get
            {
                return this.textblocLiteSource;
            }
            set
            {
                this.SetProperty(ref this.textblocLiteSource, value);
            }
        }

        /// <summary>
        /// 光源温度アイコン
        /// </summary>
        private BitmapImage iconTemperatureLevel;
        /// <summary>
        /// Has no initializer and so starts null; a binding shows no image until a caller assigns
        /// one.
        /// </summary>
        public BitmapImage IconTemperatureLevel
        {
            get
            {
                return this.iconTemperatureLevel;
            }
            set
            {
                this.SetProperty(ref this.iconTemperatureLevel, value);
            }
        }

        /// <summary>
        /// 光源温度注意喚起文字列
        /// </summary>
        private string stringTemperatureLevel = string.Empty;
        public string StringTemperatureLevel
        {
            get
            {
                return this.stringTemperatureLevel;
            }
            set
            {
                this.SetProperty(ref this.stringTemperatureLevel, value);
            }
        }

        /// <summary>
        /// 光源温度アイコンの表示/非表示
        /// </summary>
        private Visibility visibleIconTemp;
        /// <summary>
        /// Neither temperature visibility field has an initializer, so both start at
        /// Visibility.Visible, the enum's zero value, and are shown even before any icon or text is
        /// set; a caller must set Collapsed or Hidden to hide them.
        /// </summary>
        public Visibility VisibleIconTemp
        {
            get
            {
                return this.visibleIconTemp;
            }
            set
            {
                this.SetProperty(ref this.visibleIconTemp, value);
            }
        }

        /// <summary>
        /// 光源温度注意喚起文字列の表示/非表示
        /// </summary>
        private Visibility visibleTextTemp;
        public Visibility VisibleTextTemp
        {
            get
            {
                return this.visibleTextTemp;
            }
            set
            {
                this.SetProperty(ref this.visibleTextTemp, value);
            }
        }

        /// <summary>
        /// 入力ソース
        /// </summary>
        private string monitorItemInputSource = string.Empty;
        /// <summary>
        /// The PJLinkInputSourceVisible property after this one is a plain auto-property whose
        /// setter does not go through SetProperty, unlike its neighbours, and it also starts as
        /// Visibility.Visible.
        /// </summary>
        public string MonitorItemInputSource
        {
            get
            {
                return this.monitorItemInputSource;
            }
            set
            {
                this.SetProperty(ref this.monitorItemInputSource, value);
            }
        }

        /// <summary>
        /// 入力信号の表示/非表示
        /// </summary>
        public Visibility PJLinkInputSourceVisible { get; set; }

        /// <summary>
        /// 定輝度
        /// </summary>
        private string monitorItemConstantBrightness = string.Empty;
        public string MonitorItemConstantBrightness
        {
            get
            {
                return this.monitorItemConstantBrightness;
            }
            set
            {
                this.SetProperty(ref this.monitorItemConstantBrightness, value);
            }
        }

        /// <summary>
        /// アイコンのインデックス
        /// </summary>
        private int NodeItemIconIndex;
        /// <summary>
        /// ItemIcon is built from this index on each read: the int is cast to
        /// ProjectorIconLarge.Type and passed to GetBitmapImage with a relative path, and the cast
        /// accepts any int, including values that match no named member of that enum.
        /// </summary>
        public int ItemIconIndex
        {
            get
            {
                return this.NodeItemIconIndex;
            }
            set
            {
                // ItemIcon has no field or setter of its own, so nothing else in this class
                // announces a change to it; this call runs after SetProperty on every set, whether
                // or not the index actually changed.
                this.SetProperty(ref this.NodeItemIconIndex, value);

                // 編集コントロールとツリーの画像とを同期させる
                this.NotifyPropertyChanged(nameof(ItemIcon));
            }
        }

        /// <summary>
        /// アイコン
        /// </summary>
        public BitmapImage ItemIcon => ResourceCollection.ProjectorIconLarge.GetBitmapImage((ResourceCollection.ProjectorIconLarge.Type)this.ItemIconIndex, "../../../");


        /// <summary>
        /// パスワードの種別
        /// </summary>
        private PjPasswordKind _PasswordKind;
        public PjPasswordKind PasswordKind
        {
            get { return this._PasswordKind; }
            // LabelPassword is computed from this kind and has no setter, so naming it in the
            // SetProperty call is the only place in this class that ties the password caption to a
            // change of kind.
            set { this.SetProperty(ref this._PasswordKind, value, nameof(LabelPassword)); }
        }

        /// <summary>
        /// パスワードボックスの有効/無効
        /// </summary>
        private bool _IsEnablePasswordBox = true;
        /// <summary>
        /// Defaults to true, so the password box starts enabled.
        /// </summary>
        public bool IsEnablePasswordBox
        {
            get { return this._IsEnablePasswordBox; }
            set { this.SetProperty(ref this._IsEnablePasswordBox, value); }
        }

        /// <summary>
        /// 入力切替の有効/無効
        /// </summary>
        private bool _IsEnablePJLinkInputChange = false;
        /// <summary>
        /// Defaults to false, so input switching stays disabled until a caller enables it.
        /// </summary>
        public bool IsEnablePJLinkInputChange
        {
            get { return this._IsEnablePJLinkInputChange; }
            set { this.SetProperty(ref this._IsEnablePJLinkInputChange, value); }
        }

        /// <summary>
        /// ボタンリロードの表示有無
        /// </summary>
        private Visibility reloadButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// The reload button starts collapsed, and ReloadButtonEnabled below starts false; the two
        /// are separate, so a caller must set both to get a visible button that can be pressed.
        /// </summary>
        public Visibility ReloadButtonVisibility
        {
            get
            {
                return this.reloadButtonVisibility;
            }
            set
            {
                this.SetProperty(ref this.reloadButtonVisibility, value);
            }
        }

        /// <summary>
        /// 更新ボタンの有効/無効
        /// </summary>
        private bool reloadButtonEnabled = false;
        public bool ReloadButtonEnabled
        {
            get
            {
                return this.reloadButtonEnabled;
            }
            set
            {
                this.SetProperty(ref this.reloadButtonEnabled, value);
            }
        }

        #region 文字列リソース

        /// <summary>
        /// 表示名
        /// </summary>
        public string LabelDisplayName => Properties.Resources.LOC_DISPLAY_NAME_AC;

        /// <summary>
        /// 名前
        /// </summary>
        public string LabelProjectorName => Properties.Resources.LOC_PROJECTOR_NAME;

        /// <summary>
        /// 更新ボタンのツールチップ
        /// </summary>
        public string ButtonReloadTooltip => Properties.Resources.LOC_REFRESH;

        /// <summary>
        /// アイコン
        /// </summary>
        public string LabelIcon => Properties.Resources.LOC_ICON;

        /// <summary>
        /// アイコンボタン
        /// </summary>
        public string ButtonIcon => Properties.Resources.LOC_ICON_SELECT_AC + "...";

        /// <summary>
        /// アイコンボタンのツールチップ
        /// </summary>
        public string ButtonIconTooltip => Properties.Resources.LOC_SELECT;

        /// <summary>
        /// グループ
        /// </summary>
        public string LabelGroupName => Properties.Resources.LOC_GROUP_NAME;

        /// <summary>
        /// グループボタン
        /// </summary>
        public string ButtonGroupReference => Properties.Resources.LOC_GROUP_SELECT_AC + "...";

        /// <summary>
        /// グループボタンのツールチップ
        /// </summary>
        public string ButtonGroupReferenceTooltip => Properties.Resources.LOC_SELECT;

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string LabelIpAddress => Properties.Resources.LOC_IPADDRESS_AC;

        /// <summary>
        /// ランプ時間
        /// </summary>
        public string LabelLamphour => Properties.Resources.LOC_OPTICALSOURCE_HOUR;

        /// <summary>
        /// 入力ソース
        /// </summary>
        public string LabelInputSource => Properties.Resources.LOC_INPUT_SOURCE;

        /// <summary>
        /// 入力切替
        /// </summary>
        public string LabelInputSourceChange => Properties.Resources.LOC_SWITCH_AC;

        /// <summary>
        /// 入力切替 ツールチップ
        /// </summary>
        public string TooltipInputSourceChange => Properties.Resources.LOC_INPUT_SOURCE_TOOLTIP;

        /// <summary>
        /// 光源種別
        /// </summary>
        public string LabelLampType => Properties.Resources.LOC_OPTICALSOURCE;

        /// <summary>
        /// 定輝度/照度
        /// </summary>
        public string LabelConstantBrightness => Properties.Resources.LOC_CONSTANT_BRIGHTNESS_LUMINANCE;

        /// <summary>
        /// 温度レベル
        /// </summary>
        public string LabelTemperatureLevel => Properties.Resources.LOC_TEMPLEVEL;

        /// <summary>
        /// 製造元
        /// </summary>
        public string LabelManufacturer => Properties.Resources.LOC_MANUFACTURER;

        /// <summary>
        /// 型番
        /// </summary>
        public string LabelModelNumber => Properties.Resources.LOC_MODEL_NUMBER;

        /// <summary>
        /// コメント
        /// </summary>
        public string LabelComment => Properties.Resources.LOC_COMMENT_AC;

        /// <summary>
        /// エラー情報
        /// </summary>
        public string LabelErrorInformation => Properties.Resources.LOC_STATUS;

        /// <summary>
        /// パスワード
        /// </summary>
        public string LabelPassword
        {
            // Like every caption in this region, it is read from Properties.Resources at each get
            // rather than stored, so it reflects the resource culture in effect when the binding
            // reads it; for comparison, ButtonIcon and ButtonGroupReference append "..." to their
            // resource text, and both select buttons share LOC_SELECT as their tooltip.
            get
            {
                // The empty starting value is never returned, because the default branch catches
                // every kind not listed.
                string Text = string.Empty;

                // Recomputed from PasswordKind on each read; for example, PasswordKind set to
                // PJLink returns LOC_PASSWORD_PJLINK_AC, and Web returns LOC_PASSWORD_WEB_AC.
                switch (PasswordKind)               // パスワードの種別
                {
                    case PjPasswordKind.Monitor: Text = Properties.Resources.LOC_PASSWORD_MONITOR_AC; break;
                    case PjPasswordKind.PJLink: Text = Properties.Resources.LOC_PASSWORD_PJLINK_AC; break;
                    case PjPasswordKind.Web: Text = Properties.Resources.LOC_PASSWORD_WEB_AC; break;
                    // Normal shares the default branch, so Normal and any value outside the named
                    // members, such as one cast from an unmatched int, all get the generic
                    // LOC_PASSWORD_AC caption.
                    case PjPasswordKind.Normal:
                    default: Text = Properties.Resources.LOC_PASSWORD_AC; break;
                }

                return Text;
            }
        }

        #endregion 文字列リソース

        /// <summary>
        /// Does nothing beyond calling the base constructor; every field relies on its initializer,
        /// and all tab data must be filled in through the setters after the object is created.
        /// </summary>
        public PJPropertyInfomationTabViewModel() : base()
        {
        }
    }
}
