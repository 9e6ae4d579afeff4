/*
 * Supplies the main window's bindable text, enabled and checked states and icons, mostly as
 * localized strings read from Resources. It covers the menus, view tabs, control bar, status bar
 * and firmware-update bar. Settable flags live in private or public backing fields, and their
 * setters raise change notifications through ViewModelBase. Several read-only properties are
 * derived from those flags: the tab icons, the input-button tooltip and the firmware file button's
 * label and tooltip. Their flag setters therefore pass or raise the derived property's name so the
 * bound text or image follows the flag.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GaldaLix.ViewModel;
using GaldaLix.Properties;

namespace GaldaLix.View
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region [MenuItem]

        /// <summary>
        /// Window title built from the localized version string plus an optional suffix from
        /// GetBetaName. With no BetaName field, or a field holding null, only the version text is
        /// returned. A field holding "b2" yields the version text, a space and "b2".
        /// </summary>
        public string TitleLabel
        {
            get
            {
                string msg = GetBetaName();
                if (msg == null)
                    return Resources.LOC_APP_VERSION;
                else
                    return Resources.LOC_APP_VERSION + " " + msg;
            }

        }

        /// <summary>
        /// Looks up, by reflection on the runtime type of the current App, a public field named
        /// "BetaName" and returns its value. This lets the title carry a suffix only in builds
        /// whose App class declares that field. Returns null when the field does not exist. The
        /// value is cast to string, so the field must be a string field or the cast throws.
        /// </summary>
        public string GetBetaName()
        {
            // The direct cast assumes Application.Current is this program's App type.
            App app = (App)App.Current;
            // GetField with only a name searches public fields, instance or static. A private
            // field named BetaName would not be found and would yield null.
            FieldInfo fi = app.GetType().GetField("BetaName");

            if (fi == null)
            {
                return null;
            }

            // For an instance field the value is read from app. For a static field the object
            // argument is ignored.
            return (string)fi.GetValue(app);
        }
        /// <summary>
        /// The menu header strings come straight from Resources. The ones with "..." appended carry
        /// the ellipsis in code, not in the resource text.
        /// </summary>
        public string MenuItemFile { get { return Resources.LOC_FILE_AC; } }
        public string MenuItemProjector { get { return Resources.LOC_PROJECTOR_AC; } }
        public string MenuItemEdit { get { return Resources.LOC_EDIT_AC; } }
        public string MenuItemTool { get { return Resources.LOC_TOOL_AC; } }
        public string MenuItemSaveLog { get { return Resources.LOC_SAVE_LOG_AC + "..."; } }
        public string MenuItemExport { get { return Resources.LOC_EXPORT_AC; } }
        /// <summary>
        /// Like every menu Enabled or Checked property below, the setter stores the value and then
        /// notifies under the property's own name on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool MenuItemSaveLogEnabled
        {
            get { return menuItemSaveLogEnabled; }
            set { menuItemSaveLogEnabled = value; NotifyPropertyChanged("MenuItemSaveLogEnabled"); }
        }
        public bool MenuItemExportEnabled
        {
            get { return menuItemExportEnabled; }
            set { menuItemExportEnabled = value; NotifyPropertyChanged("MenuItemExportEnabled"); }
        }
        /// <summary>
        /// All menu items start enabled, so the menu is fully usable until code clears these flags.
        /// </summary>
        private bool menuItemSaveLogEnabled = true;
        private bool menuItemExportEnabled = true;

        public string MenuItemiProProfile { get { return Resources.LOC_IPRO_PROFILE_AC + "..."; } }
        public bool MenuItemiProProfileEnabled
        {
            get { return menuItemiProProfileEnabled; }
            set { menuItemiProProfileEnabled = value; NotifyPropertyChanged("MenuItemiProProfileEnabled"); }
        }
        private bool menuItemiProProfileEnabled = true;

        public string MenuItemVersionInfo { get { return Resources.LOC_VERSION_INFORMATION_AC + "..."; } }
        public bool MenuItemVersionInfoEnabled
        {
            get { return menuItemVersionInfoEnabled; }
            set { menuItemVersionInfoEnabled = value; NotifyPropertyChanged("MenuItemVersionInfoEnabled"); }
        }
        private bool menuItemVersionInfoEnabled = true;

        public string MenuItemApplicationExit { get { return Resources.LOC_END_AC; } }

        public string MenuItemPJSearchRegister { get { return Resources.LOC_PROJECTOR_REGIST_AC + "..."; } }
        public bool MenuItemPJSearchRegisterEnabled
        {
            get { return menuItemPJSearchRegisterEnabled; }
            set { menuItemPJSearchRegisterEnabled = value; NotifyPropertyChanged("MenuItemPJSearchRegisterEnabled"); }
        }
        /// <summary>
        /// This backing field is public, unlike most of its neighbours. Writing it directly skips
        /// the notification that the MenuItemPJSearchRegisterEnabled setter raises.
        /// </summary>
        public bool menuItemPJSearchRegisterEnabled = true;

        public string MenuItemGroupRegister { get { return Resources.LOC_GROUP_REGIST_AC + "..."; } }
        public bool MenuItemGroupRegisterEnabled
        {
            get { return menuItemGroupRegisterEnabled; }
            set { menuItemGroupRegisterEnabled = value; NotifyPropertyChanged("MenuItemGroupRegisterEnabled"); }
        }
        public bool menuItemGroupRegisterEnabled = true;

        public string MenuItemProperty { get { return Resources.LOC_PROPERTY_AC + "..."; } }
        public bool MenuItemPropertyEnabled
        {
            get { return menuItemPropertyEnabled; }
            set { menuItemPropertyEnabled = value; NotifyPropertyChanged("MenuItemPropertyEnabled"); }
        }
        private bool menuItemPropertyEnabled = true;

        public string MenuItemWatchOn { get { return Resources.LOC_WATCH_ENABLE_AC; } }
        public bool MenuItemWatchOnEnabled
        {
            get { return menuItemWatchOnEnabled; }
            set { menuItemWatchOnEnabled = value; NotifyPropertyChanged("MenuItemWatchOnEnabled"); }
        }
        /// <summary>
        /// Checked state for the watch-enable item. It is stored separately from
        /// MenuItemWatchOffChecked, and this class does not keep the two opposite. Code that ticks
        /// one must clear the other itself.
        /// </summary>
        public bool MenuItemWatchOnChecked
        {
            get { return menuItemWatchOnChecked; }
            set { menuItemWatchOnChecked = value; NotifyPropertyChanged("MenuItemWatchOnChecked"); }
        }
        private bool menuItemWatchOnEnabled = true;
        /// <summary>
        /// Both watch items start unchecked, so neither shows a tick until the current state is
        /// pushed in.
        /// </summary>
        private bool menuItemWatchOnChecked = false;
        public string MenuItemWatchOff { get { return Resources.LOC_WATCH_DISABLE_AC; } }
        public bool MenuItemWatchOffEnabled
        {
            get { return menuItemWatchOffEnabled; }
            set { menuItemWatchOffEnabled = value; NotifyPropertyChanged("MenuItemWatchOffEnabled"); }
        }
        public bool MenuItemWatchOffChecked
        {
            get { return menuItemWatchOffChecked; }
            set { menuItemWatchOffChecked = value; NotifyPropertyChanged("MenuItemWatchOffChecked"); }
        }
        private bool menuItemWatchOffEnabled = true;
        private bool menuItemWatchOffChecked = false;

        public string MenuItemDelete { get { return Resources.LOC_DELETE_AC; } }
        public bool MenuItemDeleteEnabled
        {
            get { return menuItemDeleteEnabled; }
            set { menuItemDeleteEnabled = value; NotifyPropertyChanged("MenuItemDeleteEnabled"); }
        }
        private bool menuItemDeleteEnabled = true;

        public string MenuItemApplicationLock { get { return Resources.LOC_APPLICATION_LOCK_AC; } }
        public bool MenuItemApplicationLockEnabled
        {
            get { return menuItemApplicationLockEnabled; }
            set { menuItemApplicationLockEnabled = value; NotifyPropertyChanged("MenuItemApplicationLockEnabled"); }
        }
        /// <summary>
        /// Lock and unlock each have their own checked flag, exactly like the watch and schedule
        /// pairs. Nothing here makes them mutually exclusive.
        /// </summary>
        public bool MenuItemApplicationLockChecked
        {
            get { return menuItemApplicationLockChecked; }
            set { menuItemApplicationLockChecked = value; NotifyPropertyChanged("MenuItemApplicationLockChecked"); }
        }
        private bool menuItemApplicationLockEnabled = true;
        private bool menuItemApplicationLockChecked = false;
        public string MenuItemApplicationUnLock { get { return Resources.LOC_APPLICATION_UNLOCK_AC; } }
        public bool MenuItemApplicationUnLockEnabled
        {
            get { return menuItemApplicationUnLockEnabled; }
            set { menuItemApplicationUnLockEnabled = value; NotifyPropertyChanged("MenuItemApplicationUnLockEnabled"); }
        }
        public bool MenuItemApplicationUnLockChecked
        {
            get { return menuItemApplicationUnLockChecked; }
            set { menuItemApplicationUnLockChecked = value; NotifyPropertyChanged("MenuItemApplicationUnLockChecked"); }
        }
        private bool menuItemApplicationUnLockEnabled = true;
        private bool menuItemApplicationUnLockChecked = false;

        public string MenuItemOptionSetting { get { return Resources.LOC_OPTION_SETTING_AC + "..."; } }
        public bool MenuItemOptionSettingEnabled
        {
            get { return menuItemOptionSettingEnabled; }
            set { menuItemOptionSettingEnabled = value; NotifyPropertyChanged("MenuItemOptionSettingEnabled"); }
        }
        private bool menuItemOptionSettingEnabled = true;

        public string MenuItemSchedule { get { return Resources.LOC_SCHEDULE_AC; } }
        public bool MenuItemScheduleEnabled
        {
            get { return menuItemScheduleEnabled; }
            set { menuItemScheduleEnabled = value; NotifyPropertyChanged("MenuItemScheduleEnabled"); }
        }
        private bool menuItemScheduleEnabled = true;

        public string MenuItemScheduleSetting { get { return Resources.LOC_SCHEDULE_SETTING_AC + "..."; } }
        public bool MenuItemScheduleSettingEnabled
        {
            get { return menuItemScheduleSettingEnabled; }
            set { menuItemScheduleSettingEnabled = value; NotifyPropertyChanged("MenuItemScheduleSettingEnabled"); }
        }
        /// <summary>
        /// The schedule flags from here down are public fields. Assigning them directly changes the
        /// stored value without notifying bound menu items.
        /// </summary>
        public bool menuItemScheduleSettingEnabled = true;

        public string MenuItemScheduleOn { get { return Resources.LOC_SCHEDULE_ENABLE_AC; } }
        public bool MenuItemScheduleOnEnabled
        {
            get { return menuItemScheduleOnEnabled; }
            set { menuItemScheduleOnEnabled = value; NotifyPropertyChanged("MenuItemScheduleOnEnabled"); }
        }
        /// <summary>
        /// Schedule enable and disable checked states are independent flags that start false,
        /// following the same pattern as the watch pair.
        /// </summary>
        public bool MenuItemScheduleOnChecked
        {
            get { return menuItemScheduleOnChecked; }
            set { menuItemScheduleOnChecked = value; NotifyPropertyChanged("MenuItemScheduleOnChecked"); }
        }
        public bool menuItemScheduleOnEnabled = true;
        private bool menuItemScheduleOnChecked = false;

        public string MenuItemScheduleOff { get { return Resources.LOC_SCHEDULE_DISABLE_AC; } }
        public bool MenuItemScheduleOffEnabled
        {
            get { return menuItemScheduleOffEnabled; }
            set { menuItemScheduleOffEnabled = value; NotifyPropertyChanged("MenuItemScheduleOffEnabled"); }
        }
        public bool MenuItemScheduleOffChecked
        {
            get { return menuItemScheduleOffChecked; }
            set { menuItemScheduleOffChecked = value; NotifyPropertyChanged("MenuItemScheduleOffChecked"); }
        }
        public bool menuItemScheduleOffEnabled = true;
        private bool menuItemScheduleOffChecked = false;

        public string MenuItemMessageBroadcasting { get { return Resources.LOC_MESSAGEBROADCAST_AC + "..."; } }
        public bool MenuItemMessageBroadcastingEnabled
        {
            get { return menuItemMessageBroadcastingEnabled; }
            set { menuItemMessageBroadcastingEnabled = value; NotifyPropertyChanged("MenuItemMessageBroadcastingEnabled"); }
        }
        public bool menuItemMessageBroadcastingEnabled = true;


        #endregion

        #region [TabControl]
        /// <summary>
        /// Each tab tooltip is two lines: the view's name, then a descriptive sentence, joined by
        /// CRLF through string.Format.
        /// </summary>
        public string TabMainViewListDetailToolTip
        {
            get { return string.Format("{0}\r\n{1}", Resources.LOC_LISTVIEW_DETAIL, Resources.LOC_LISTVIEW_DETAIL_TOOLTIP); }
        }
        public string TabMainViewListGroupToolTip
        {
            get { return string.Format("{0}\r\n{1}", Resources.LOC_LISTVIEW_GROUP, Resources.LOC_LISTVIEW_GROUP_TOOLTIP); }
        }
        public string TabMainViewListErrorToolTip
        {
            get { return string.Format("{0}\r\n{1}", Resources.LOC_LISTVIEW_ERROR, Resources.LOC_LISTVIEW_ERROR_TOOLTIP); }
        }
        public string TabMainViewListFwUpdateToolTip
        {
            get { return string.Format("{0}\r\n{1}", Resources.LOC_LISTVIEW_UPDATE, Resources.LOC_LISTVIEW_UPDATE_TOOLTIP); }
        }

        /// <summary>
        /// Besides the field and value, SetProperty receives the name of the image property whose
        /// getter reads this flag. TabMainViewListDetailImage is derived from isCheckedTabDetail,
        /// so a change here is what swaps the tab's icon.
        /// </summary>
        public bool TabMainViewListDetailIsChecked
        {
            get { return isCheckedTabDetail; }
            set { this.SetProperty(ref isCheckedTabDetail, value, "TabMainViewListDetailImage"); }
        }
        /// <summary>
        /// This class does not enforce that only one tab is checked at a time. The caller must
        /// clear the previously selected tab's flag when it sets this one.
        /// </summary>
        public bool TabMainViewListGroupIsChecked
        {
            get { return isCheckedTabGroup; }
            set { this.SetProperty(ref isCheckedTabGroup, value, "TabMainViewListGroupImage"); }
        }
        public bool TabMainViewListErrorIsChecked
        {
            get { return isCheckedTabError; }
            set { this.SetProperty(ref isCheckedTabError, value, "TabMainViewListErrorImage"); }
        }

        public bool TabMainViewListFwUpdateIsChecked
        {
            get { return isCheckedTabFwUpdate; }
            set { this.SetProperty(ref isCheckedTabFwUpdate, value, "TabMainViewListFwUpdateImage"); }
        }

        /// <summary>
        /// Controls the extra overlay drawn on the firmware-update tab. The dependent overlay image
        /// property name is handed to SetProperty in the same way as the tab checked flags.
        /// </summary>
        public bool TabMainViewListFwUpdateIsOverlayed
        {
            get { return isOverlayedTabFwUpdate; }
            set { this.SetProperty(ref isOverlayedTabFwUpdate, value, "TabMainViewListFwUpdateOverlayImage"); }
        }


        /// <summary>
        /// Derived icon: the "select" bitmap while the detail tab is checked, otherwise the
        /// "normal" one. The detail tab starts checked, so it opens showing the select icon.
        /// </summary>
        public BitmapImage TabMainViewListDetailImage
        {
            get
            {
                if (this.TabMainViewListDetailIsChecked)
                {
                    return imageTabDetailSelect;
                }
                return imageTabDetailNormal;
            }
        }
        public BitmapImage TabMainViewListGroupImage
        {
            get
            {
                if (this.TabMainViewListGroupIsChecked)
                {
                    return imageTabGroupSelect;
                }
                return imageTabGroupNormal;
            }
        }
        public BitmapImage TabMainViewListErrorImage
        {
            get
            {
                if (this.TabMainViewListErrorIsChecked)
                {
                    return imageTabErrorSelect;
                }
                return imageTabErrorNormal;
            }
        }
        public BitmapImage TabMainViewListFwUpdateImage
        {
            get
            {
                if (this.TabMainViewListFwUpdateIsChecked)
                {
                    return imageTabFwUpdateSelect;
                }
                return imageTabFwUpdateNormal;
            }
        }

        /// <summary>
        /// Returns null when the overlay flag is off, so an image bound to it shows nothing rather
        /// than a transparent bitmap.
        /// </summary>
        public BitmapImage TabMainViewListFwUpdateOverlayImage
        {
            get
            {
                if (this.TabMainViewListFwUpdateIsOverlayed)
                {
                    return imageTabFwUpdateOverlay;
                }
                else
                {
                    return null;
                }
                
            }
        }

        /// <summary>
        /// The nine tab bitmaps are created once, per view model instance, from relative resource
        /// paths. The getters above return these same instances rather than loading new ones.
        /// </summary>
        private BitmapImage imageTabDetailNormal = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_detail_normal.png", UriKind.Relative));
        private BitmapImage imageTabDetailSelect = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_detail_select.png", UriKind.Relative));
        private BitmapImage imageTabGroupNormal = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_group_normal.png", UriKind.Relative));
        private BitmapImage imageTabGroupSelect = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_group_select.png", UriKind.Relative));
        private BitmapImage imageTabErrorNormal = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_error_normal.png", UriKind.Relative));
        private BitmapImage imageTabErrorSelect = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_error_select.png", UriKind.Relative));
        private BitmapImage imageTabFwUpdateNormal = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_update_normal.png", UriKind.Relative));
        private BitmapImage imageTabFwUpdateSelect = new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_update_select.png", UriKind.Relative));
        private BitmapImage imageTabFwUpdateOverlay= new BitmapImage(new Uri("../Resources/Icon/Control/Main/btn_view_update_overlay.png", UriKind.Relative));

        /// <summary>
        /// Initial tab state: only the detail view is checked, and the firmware-update overlay is
        /// hidden.
        /// </summary>
        private bool isCheckedTabDetail = true;
        private bool isCheckedTabGroup = false;
        private bool isCheckedTabError = false;
        private bool isCheckedTabFwUpdate = false;
        private bool isOverlayedTabFwUpdate = false;
        #endregion

        #region [ControlBar]

        public string ButtonPowerTitle
        {
            get { return Resources.LOC_POWER; }
        }

        public string ButtonAVMuteTitle
        {
            get { return Resources.LOC_MUTE; }
        }

        public string ButtonInput
        {
            get { return Resources.LOC_INPUT_SOURCE; }
        }

        public string ButtonReloadToolTip
        {
            get { return Resources.LOC_REFRESH; }
        }

        /// <summary>
        /// The power and mute tooltips reuse the same resource strings as the button titles above.
        /// </summary>
        public string ButtonPowerToolTip
        {
            get { return Resources.LOC_POWER; }
        }

        public string ButtonAVMuteToolTip
        {
            get { return Resources.LOC_MUTE; }
        }

        /// <summary>
        /// Switches text depending on IsEnableButtonInputTooltipOnDisabled. When that flag is true,
        /// the tooltip explains that the input source cannot be switched. Otherwise it is the plain
        /// "input source" label.
        /// </summary>
        public string ButtonInputToolTip
        {
            get
            {
                if (IsEnableButtonInputTooltipOnDisabled)
                {
                    return Resources.LOC_MSG_NOT_SWITCH_INPUT_SOURCE;
                }
                return Resources.LOC_INPUT_SOURCE;
            }
        }

        /// <summary>
        /// Each control-bar enable flag goes through SetProperty with no extra dependent name. Its
        /// initial value comes from the fields at the end of the class.
        /// </summary>
        public bool IsEnableButtonReload
        {
            get { return isEnableButtonReload; }
            set { this.SetProperty(ref isEnableButtonReload, value); }
        }

        public bool IsEnableButtonPower
        {
            get { return isEnableButtonPower; }
            set { this.SetProperty(ref isEnableButtonPower, value); }
        }

        public bool IsEnableButtonAVMute
        {
            get { return isEnableButtonAVMute; }
            set { this.SetProperty(ref isEnableButtonAVMute, value); }
        }

        public bool IsEnableButtonInput
        {
            get { return isEnableButtonInput; }
            set { this.SetProperty(ref isEnableButtonInput, value); }
        }

        /// <summary>
        /// After storing the flag, ButtonInputToolTip is notified explicitly, because that getter
        /// reads this flag and would otherwise keep showing the old text.
        /// </summary>
        public bool IsEnableButtonInputTooltipOnDisabled
        {
            get { return isEnableButtonInputTooltipOnDisabled; }
            set
            {
                this.SetProperty(ref isEnableButtonInputTooltipOnDisabled, value);
                NotifyPropertyChanged("ButtonInputToolTip");
            }
        }

        public bool IsEnableButtonFWEdit
        {
            get { return isEnableButtonFWEdit; }
            set { this.SetProperty(ref isEnableButtonFWEdit, value); }
        }

        public bool IsEnableButtonSc
        {
            get { return isEnableButtonSc; }
            set { this.SetProperty(ref isEnableButtonSc, value); }
        }

        /// <summary>
        /// Computed on every read by asking the monitor engine for its slot source list. The slot
        /// entry in the input menu is shown only when that list has at least one item and is
        /// collapsed when it is empty. No setter or notification in this class names this property,
        /// so it only reflects the list as of the moments the binding reads it.
        /// </summary>
        public Visibility IsVisibilityInputMenuSlot
        {
            get
            {
                if (Model.MonitorEngine.Engine.SlotSourceGetList().Count > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        #endregion

        #region [MenuItem]

        /// <summary>
        /// The On and Off labels are shared by the power and AV mute submenus, so both read the
        /// same two resources.
        /// </summary>
        public string MenuItemPowerOn { get { return Resources.LOC_ON; } }
        public string MenuItemPowerOff { get { return Resources.LOC_OFF; } }

        public string MenuItemAVMuteOn { get { return Resources.LOC_ON; } }
        public string MenuItemAVMuteOff { get { return Resources.LOC_OFF; } }

        /// <summary>
        /// One label per input source that the input menu can offer, each mapped one-to-one to a
        /// resource string. Numbered variants (HDMI1, USB2 and so on) have their own resources
        /// rather than being composed from a base name and a number.
        /// </summary>
        public string MenuItemInputHDMI { get { return Resources.LOC_INPUTSOURCE_HDMI; } }
        public string MenuItemInputHDMI1 { get { return Resources.LOC_INPUTSOURCE_HDMI1; } }
        public string MenuItemInputHDMI2 { get { return Resources.LOC_INPUTSOURCE_HDMI2; } }
        public string MenuItemInputHDMI3 { get { return Resources.LOC_INPUTSOURCE_HDMI3; } }
        public string MenuItemInputComputer { get { return Resources.LOC_INPUTSOURCE_COMPUTER; } }
        public string MenuItemInputComputer1 { get { return Resources.LOC_INPUTSOURCE_COMPUTER1; } }
        public string MenuItemInputComputer2 { get { return Resources.LOC_INPUTSOURCE_COMPUTER2; } }
        public string MenuItemInputHDBaseT { get { return Resources.LOC_INPUTSOURCE_HDBASET; } }
        public string MenuItemInputSDI { get { return Resources.LOC_INPUTSOURCE_SDI; } }
        public string MenuItemInputBNC { get { return Resources.LOC_INPUTSOURCE_BNC; } }
        public string MenuItemInputUSB { get { return Resources.LOC_INPUTSOURCE_USB; } }
        public string MenuItemInputUSB1 { get { return Resources.LOC_INPUTSOURCE_USB1; } }
        public string MenuItemInputUSB2 { get { return Resources.LOC_INPUTSOURCE_USB2; } }
        public string MenuItemInputUSBDisplay { get { return Resources.LOC_INPUTSOURCE_USBDISPLAY; } }
        public string MenuItemInputLAN { get { return Resources.LOC_INPUTSOURCE_LAN; } }
        public string MenuItemInputScreenMirroring { get { return Resources.LOC_INPUTSOURCE_SCREENMIRRORING; } }
        public string MenuItemInputScreenMirroring1 { get { return Resources.LOC_INPUTSOURCE_SCREENMIRRORING1; } }
        public string MenuItemInputScreenMirroring2 { get { return Resources.LOC_INPUTSOURCE_SCREENMIRRORING2; } }
        public string MenuItemInputWhiteBoard { get { return Resources.LOC_INPUTSOURCE_WHITEBOARD; } }
        public string MenuItemInputOther { get { return Resources.LOC_OTHER; } }
        public string MenuItemInputDisplayPort { get { return Resources.LOC_INPUTSOURCE_DISPLAYPORT; } }
        public string MenuItemInputVideoBNC { get { return Resources.LOC_INPUTSOURCE_VIDEO_BNC; } }
        public string MenuItemInputVideoRCA { get { return Resources.LOC_INPUTSOURCE_VIDEO_RCA; } }
        public string MenuItemInputSVideo { get { return Resources.LOC_INPUTSOURCE_SVIDEO; } }
        public string MenuItemInputSlot { get { return Resources.LOC_INPUTSOURCE_SLOT; } }
        public string MenuItemInputSDPlayer { get { return Resources.LOC_INPUTSOURCE_SDPLAYER; } }
        public string MenuItemInputSpotlight { get { return Resources.LOC_INPUTSOURCE_SPOTLIGHT; } }


        #endregion

        #region [DetailListArea]

        /// <summary>
        /// The hide and show tooltips are separate properties, so a view can bind whichever matches
        /// the group tree's current state.
        /// </summary>
        public string ButtonGroupAreaHideToolTip
        {
            get { return Resources.LOC_MSG_GROUP_TREE_HIDE; }
        }
        public string ButtonGroupAreaShowToolTip
        {
            get { return Resources.LOC_MSG_GROUP_TREE_SHOW; }
        }
        #endregion DetailListArea

        #region [Statusbar]

        public string ButtonStatusbarZoomInTooltip
        {
            get { return Resources.LOC_ZOOM_IN; }
        }
        public string ButtonStatusbarZoomOutTooltip
        {
            get { return Resources.LOC_ZOOM_OUT; }
        }

        /// <summary>
        /// Static label texts for the status bar's selected and total item counts. The numbers
        /// themselves are not provided here.
        /// </summary>
        public string LabelStatusbarSelected
        {
            get { return Resources.LOC_STATUSBAR_SELECTED; }
        }

        public string LabelStatusbarAll
        {
            get { return Resources.LOC_STATUSBAR_ITEMS; }
        }

        #endregion

        #region [FwUpdateBar]
        /// <summary>
        /// Texts for the firmware-update bar's schedule buttons: registering a scheduled update,
        /// and running one right away.
        /// </summary>
        public string ButtonRegFwUpdateScTitle
        {
            get { return Resources.LOC_SCHEDULE_UPDATE_SCHEDULE_REGIST; }
        }
        public string ButtonRegFwUpdateScTooltip
        {
            get { return Resources.LOC_SCHEDULE_UPDATE_TOOLTIP; }
        }
        public string ButtonRegNowFwUpdateScTitle
        {
            get { return Resources.LOC_SCHEDULE_UPDATE_RIGHT_NOW; }
        }
        public string ButtonRegNowFwUpdateScTooltip
        {
            get { return Resources.LOC_SCHEDULE_UPDATE_RIGHT_NOW_TOOLTIP; }
        }

        public string ButtonEditFwUpdateScTitle
        {
            get { return Resources.LOC_EDIT; }
        }

        public string ButtonDelFwUpdateScTitle
        {
            get { return Resources.LOC_DELETE; }
        }
        public string LabelUpdate
        {
            get { return Resources.LOC_UPDATE; }
        }

        public string LabelUpdateList
        {
            get { return Resources.LOC_LISTVIEW_UPDATE; }
        }

        /// <summary>
        /// Records whether a firmware file is currently chosen. The setter also notifies the file
        /// button's title and tooltip, because both getters below depend on this flag.
        /// </summary>
        public bool IsSelectFWFile
        {
            get { return isSelectFWFile; }
            set
            {
                this.SetProperty(ref isSelectFWFile, value);
                NotifyPropertyChanged("ButtonFileFwUpdateScTitle");
                NotifyPropertyChanged("ButtonFileFwUpdateScToolTip");
            }
        }
        /// <summary>
        /// The same button acts as a toggle: while a file is selected it reads "clear", otherwise
        /// "file select". Starting from isSelectFWFile being false, it first shows the select text.
        /// </summary>
        public string ButtonFileFwUpdateScTitle
        {
            get
            {
                if (IsSelectFWFile)
                {
                    return Resources.LOC_CLEAR;
                }
                else
                {
                    return Resources.LOC_FILE_SELECT;
                }
            }
        }
        /// <summary>
        /// The tooltip follows the same flag as the title, so the two always describe the same
        /// action.
        /// </summary>
        public string ButtonFileFwUpdateScToolTip
        {
            get
            {
                if (IsSelectFWFile)
                {
                    return Resources.LOC_CLEAR_TOOLTIP;
                }
                else
                {
                    return Resources.LOC_FILE_SELECT_TOOLTIP;
                }
            }
        }

        private bool isSelectFWFile = false;
        #endregion

        /// <summary>
        /// Initial control-bar state: reload, power and AV mute start enabled, while input,
        /// firmware edit and schedule start disabled. The disabled-input tooltip starts off, so the
        /// input tooltip first shows the plain label.
        /// </summary>
        bool isEnableButtonReload = true;
        bool isEnableButtonPower = true;
        bool isEnableButtonAVMute = true;
        bool isEnableButtonInput = false;
        bool isEnableButtonInputTooltipOnDisabled = false;
        bool isEnableButtonFWEdit = false;
        bool isEnableButtonSc = false;
    }
}
