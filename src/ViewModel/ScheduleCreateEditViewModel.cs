/*
 * Backs a dialog that creates a new timed schedule entry or edits an existing one, holding each
 * choice (repetition kind, dates, time, weekdays and the action to run) in bindable properties.
 * The constructor builds the source-to-label map first. InitializeProperties then loads defaults
 * and works out which automatic corrections the target device supports, and in edit mode
 * setProperties overwrites those defaults from the given ScheduleInfo. Both loaders mostly write
 * backing fields directly, while the public setters go through SetProperty and most action setters
 * also raise IsShowConfirm on a changed value. CommitSchedule copies the choices back into
 * Schedule, packing the weekdays into a seven-bit mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// Built once per dialog: the constructor fills the label map with Dictionary.Add, which would
    /// throw if the same keys were added again.
    /// </summary>
    class ScheduleCreateEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Member order matters: setProperties stores (int)OperateMode into the OperationIndex
        /// field, so Power is 0, AVMute 1, InputSource 2, MB 3 and AutoCorrect 4, and reordering
        /// members changes what an index means.
        /// </summary>
        public enum Operation
        {
            Power,
            AVMute,
            InputSource,
            MB,
            AutoCorrect,
        }
        /// <summary>
        /// Repetition kind that CommitSchedule writes to Schedule.Kind; the three type check
        /// setters only ever set it, never clear it, so it follows the last box checked.
        /// </summary>
        public Model.Data.info.TimerKind type;
        /// <summary>
        /// Kind of action CommitSchedule writes; InitializeProperties resets it to Power and
        /// setProperties derives it from the stored action source.
        /// </summary>
        public Operation OperateMode;
        #region "Variab"
        /// <summary>
        /// Node the dialog was opened on; in create mode its kind and children decide which
        /// automatic corrections are enabled, so it must not be null then.
        /// </summary>
        private NodeItemData selectItem;
        private bool isShowConfirm;
        /// <summary>
        /// Set to true by the time and action setters whenever they receive a different value;
        /// nothing here sets it back to false.
        /// </summary>
        public bool IsShowConfirm
        {
            get { return isShowConfirm; }
            set
            {
                this.SetProperty(ref this.isShowConfirm, value);
            }
        }

        // true:New false:Edit
        private bool isNew = true;

        /// <summary>
        /// Target of CommitSchedule. In create mode it is the fresh instance made here; in edit
        /// mode the constructor swaps in the caller's ScheduleInfo, so committing changes that
        /// object in place.
        /// </summary>
        public Model.Data.info.ScheduleInfo Schedule = new GaldaLix.Model.Data.info.ScheduleInfo();

        /// <summary>
        /// Holds the stored action source after setProperties, but CommitSchedule does not read it;
        /// it picks the action from OperateMode and its chk argument instead.
        /// </summary>
        public Model.Data.info.PjSource OperateCommand = Model.Data.info.PjSource.PowerOn;

        /// <summary>
        /// Maps each action or input source to its display label; filled by setPJSourceString and
        /// read by SetOperateCommand, whose indexer throws KeyNotFoundException for a source
        /// missing here.
        /// </summary>
        private Dictionary<Model.Data.info.PjSource, string> pjSourcString = new Dictionary<Model.Data.info.PjSource, string>();

        /// <summary>
        /// Input source that CommitSchedule stores when OperateMode is InputSource;
        /// SetOperateCommand is the only method here that changes it.
        /// </summary>
        public Model.Data.info.PjSource InputSourcCommand = Model.Data.info.PjSource.HDMI1;

        /// <summary>
        /// Raw slot source name, kept apart from the converted text in InputSourceText and saved
        /// only when the input source is Slot.
        /// </summary>
        public string InputSourcSlotSourceName = string.Empty;
        #endregion

        #region "Properties"
        // Display name
        private string name = "";
        public string DisplayName
        {
            get { return this.name; }
            set
            {
                this.SetProperty(ref this.name, value);
            }
        }

        // Type-date or week
        private bool date;
        /// <summary>
        /// The three type check properties work as a radio group: checking one switches type, while
        /// unchecking leaves type alone.
        /// </summary>
        public bool TypeDateChk
        {
            get { return this.date; }
            set
            {
                if (value) type = Model.Data.info.TimerKind.Date;
                this.SetProperty(ref this.date, value);
            }
        }
        private bool week;
        public bool TypeWeekChk
        {
            get { return this.week; }
            set
            {
                if (value) type = Model.Data.info.TimerKind.EveryWeek;
                this.SetProperty(ref this.week, value);
            }
        }
        private bool dayofweek;
        public bool TypeDayOfWeekChk
        {
            get { return this.dayofweek; }
            set
            {
                if (value) type = Model.Data.info.TimerKind.EveryDay;
                this.SetProperty(ref this.dayofweek, value);
            }
        }

        // Start
        private DateTime startdate;
        public DateTime StartDate
        {
            get { return this.startdate; }
            set
            {
                // Any date past the day before DateTime.MaxValue's date falls back to today, so
                // the AddDays(1) below can never run past DateTime.MaxValue.
                if (value > DateTime.MaxValue.AddDays(-1).Date) value = DateTime.Today.Date;  // Prevent overflow
                this.SetProperty(ref this.startdate, value);
                // Keeps the end after the start by moving it to one day after the start through
                // EndDate, which also notifies the view; a start two days after the end moves the
                // end to the day after the start.
                if (startdate > enddate)
                {
                    EndDate = startdate.AddDays(1);
                }
            }
        }
        private DateTime enddate;
        public DateTime EndDate
        {
            get { return this.enddate; }
            set
            {
                // DateTime.MaxValue.Date is midnight of the last representable day, so any value
                // later than that midnight falls back to today.
                if (value > DateTime.MaxValue.Date) value = DateTime.Today.Date;  // Prevent overflow
                this.SetProperty(ref this.enddate, value);
            }
        }

        // Time
        private DateTime time;
        public DateTime Time
        {
            get { return this.time; }
            set
            {
                // The comparison runs before SetProperty so only a real change raises the flag;
                // assigning the same time again leaves it as it was.
                if (value != time) IsShowConfirm = true;
                this.SetProperty(ref this.time, value);
            }
        }

        // Week
        private bool sun;
        /// <summary>
        /// Each weekday check is one bit of the DayOfWeek mask built in CommitSchedule: Sun 1, Mon
        /// 2, Tue 4, Wed 8, Thu 16, Fri 32, Sat 64.
        /// </summary>
        public bool SunChk
        {
            get { return this.sun; }
            set
            {
                this.SetProperty(ref this.sun, value);
            }
        }
        private bool mon;
        public bool MonChk
        {
            get { return this.mon; }
            set
            {
                this.SetProperty(ref this.mon, value);
            }
        }
        private bool tue;
        public bool TueChk
        {
            get { return this.tue; }
            set
            {
                this.SetProperty(ref this.tue, value);
            }
        }
        private bool wed;
        public bool WedChk
        {
            get { return this.wed; }
            set
            {
                this.SetProperty(ref this.wed, value);
            }
        }
        private bool thu;
        public bool ThuChk
        {
            get { return this.thu; }
            set
            {
                this.SetProperty(ref this.thu, value);
            }
        }
        private bool fri;
        public bool FriChk
        {
            get { return this.fri; }
            set
            {
                this.SetProperty(ref this.fri, value);
            }
        }
        private bool sat;
        public bool SatChk
        {
            get { return this.sat; }
            set
            {
                this.SetProperty(ref this.sat, value);
            }
        }

        // Operation
        private int opindex;
        /// <summary>
        /// Position of the chosen operation in the Operation member order; setProperties writes the
        /// backing field directly, so loading does not go through this setter or raise
        /// IsShowConfirm.
        /// </summary>
        public int OperationIndex
        {
            get { return this.opindex; }
            set
            {
                if (value != opindex) IsShowConfirm = true;
                this.SetProperty(ref this.opindex, value);
            }
        }
        private bool pwon;
        /// <summary>
        /// PowerOn and PowerOff are separate flags that CommitSchedule does not read; it takes On
        /// or Off from its chk argument.
        /// </summary>
        public bool PowerOn
        {
            get { return this.pwon; }
            set
            {
                if (value != pwon) IsShowConfirm = true;
                this.SetProperty(ref this.pwon, value);
            }
        }
        private bool pwoff;
        public bool PowerOff
        {
            get { return this.pwoff; }
            set
            {
                if (value != pwoff) IsShowConfirm = true;
                this.SetProperty(ref this.pwoff, value);
            }
        }
        private bool avon;
        /// <summary>
        /// As with power, CommitSchedule ignores these two flags and chooses AVMuteOn or AVMuteOff
        /// from chk.
        /// </summary>
        public bool AvMuteOn
        {
            get { return this.avon; }
            set
            {
                if (value != avon) IsShowConfirm = true;
                this.SetProperty(ref this.avon, value);
            }
        }
        private bool avoff;
        public bool AvMuteOff
        {
            get { return this.avoff; }
            set
            {
                if (value != avoff) IsShowConfirm = true;
                this.SetProperty(ref this.avoff, value);
            }
        }
        private string inputText = "";
        /// <summary>
        /// SetOperateCommand writes through this setter, so loading a stored source whose label
        /// differs from the HDMI1 default raises IsShowConfirm.
        /// </summary>
        public string InputSourceText
        {
            get { return this.inputText; }
            set
            {
                if (value != inputText) IsShowConfirm = true;
                this.SetProperty(ref this.inputText, value);
            }
        }

        private bool mbstart;
        /// <summary>
        /// CommitSchedule ignores MbStart and MbEnd and sets the MB run status from chk;
        /// setProperties fills them from the stored RunStatus.
        /// </summary>
        public bool MbStart
        {
            get { return this.mbstart; }
            set
            {
                if (value != mbstart) IsShowConfirm = true;
                this.SetProperty(ref this.mbstart, value);
            }
        }
        private bool mbend;
        public bool MbEnd
        {
            get { return this.mbend; }
            set
            {
                if (value != mbend) IsShowConfirm = true;
                this.SetProperty(ref this.mbend, value);
            }
        }
        private string mbtype = "";
        /// <summary>
        /// Type label for the MB content, filled by SetMBStrings from the content's kind.
        /// </summary>
        public string MBType { 
            get { return this.mbtype; }
            set
            {
                if (value != mbtype) IsShowConfirm = true;
                this.SetProperty(ref this.mbtype, value);
            }
        }
        private string mbstring = "";
        /// <summary>
        /// Text of the MB content, or the no-setting label when there is none; SetMBStrings fills
        /// it together with MBType.
        /// </summary>
        public string MBString
        {
            get { return this.mbstring; }
            set
            {
                if (value != mbstring) IsShowConfirm = true;
                this.SetProperty(ref this.mbstring, value);
            }
        }
        private Model.Data.info.MBInfo mbinfo;
        /// <summary>
        /// Same MBInfo object that CommitSchedule stores in Schedule.MBInfo; setting it does not
        /// refresh MBType or MBString until SetMBStrings runs.
        /// </summary>
        public Model.Data.info.MBInfo MBInfomation
        {
            get { return this.mbinfo; }
            set
            {
                this.SetProperty(ref this.mbinfo, value);
            }
        }
        private Boolean mbtooltipVisible;
        /// <summary>
        /// Every branch of SetMBStrings sets this to true.
        /// </summary>
        public Boolean MBToolTipVisible
        {
            get { return this.mbtooltipVisible; }
            set
            {
                this.SetProperty(ref this.mbtooltipVisible, value);
            }
        }

        private bool autoCorrectColor;
        /// <summary>
        /// InitializeProperties and setProperties each leave at most one of the four correction
        /// choices true, and CommitSchedule takes the first true one in the order Color, Screen,
        /// LightSource, RefreshMode.
        /// </summary>
        public bool AutoCorrectColor
        {
            get { return autoCorrectColor; }
            set
            {
                if (value != autoCorrectColor) IsShowConfirm = true;
                this.SetProperty(ref autoCorrectColor, value);
            }
        }
        private bool autoCorrectScreen;
        public bool AutoCorrectScreen
        {
            get { return autoCorrectScreen; }
            set
            {
                if (value != autoCorrectScreen) IsShowConfirm = true;
                this.SetProperty(ref autoCorrectScreen, value);
            }
        }
        private bool autoCorrectLightSource;
        public bool AutoCorrectLightSource
        {
            get { return autoCorrectLightSource; }
            set
            {
                if (value != autoCorrectLightSource) IsShowConfirm = true;
                this.SetProperty(ref autoCorrectLightSource, value);
            }
        }
        private bool autoCorrectRefreshMode;
        public bool AutoCorrectRefreshMode
        {
            get { return autoCorrectRefreshMode; }
            set
            {
                if (value != autoCorrectRefreshMode) IsShowConfirm = true;
                this.SetProperty(ref autoCorrectRefreshMode, value);
            }
        }


        private bool autoCorrectColorEnable;
        /// <summary>
        /// The four Enable flags say whether the target supports each correction; only
        /// InitializeProperties, through SetAutoCorrectionSupport, sets them.
        /// </summary>
        public bool AutoCorrectColorEnable
        {
            get { return autoCorrectColorEnable; }
            set
            {
                this.SetProperty(ref autoCorrectColorEnable, value);
            }
        }
        private bool autoCorrectScreenEnable;
        public bool AutoCorrectScreenEnable
        {
            get { return autoCorrectScreenEnable; }
            set
            {
                this.SetProperty(ref autoCorrectScreenEnable, value);
            }
        }
        private bool autoCorrectLightSourceEnable;
        public bool AutoCorrectLightSourceEnable
        {
            get { return autoCorrectLightSourceEnable; }
            set
            {
                this.SetProperty(ref autoCorrectLightSourceEnable, value);
            }
        }
        private bool autoCorrectRefreshModeEnable;
        public bool AutoCorrectRefreshModeEnable
        {
            get { return autoCorrectRefreshModeEnable; }
            set
            {
                this.SetProperty(ref autoCorrectRefreshModeEnable, value);
            }
        }
        private bool autoCorrectSupport;
        /// <summary>
        /// True once any projector reached by SetAutoCorrectionSupport reports a correction
        /// function; nothing here resets it to false.
        /// </summary>
        public bool AutoCorrectSupport
        {
            get { return autoCorrectSupport; }
            set
            {
                this.SetProperty(ref autoCorrectSupport, value);
            }
        }

        private bool enableOKButton = true;
        public bool EnableOKButton
        {
            get { return enableOKButton; }
            set
            {
                this.SetProperty(ref enableOKButton, value);
            }
        }

        #region IsVisibilityInputMenuSlot

        /// <summary>
        /// Evaluated on each read and never announced through SetProperty, so the view sees the
        /// slot list as it was when it read the property; an empty list hides the slot entry.
        /// </summary>
        public Visibility IsVisibilityInputMenuSlot
        {
            get
            {
                if (Model.MonitorEngine.Engine.SlotSourceGetList().Count <= 0)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;

            }
        }

        #endregion
        #endregion

        /// <summary>
        /// n selects create (true) or edit (false); s is used only in edit mode, and a null s there
        /// leaves editing on the blank Schedule from the field initializer. setPJSourceString must
        /// run before InitializeProperties, which ends in SetOperateCommand and reads the label
        /// map.
        /// </summary>
        public ScheduleCreateEditViewModel(bool n, NodeItemData item, Model.Data.info.ScheduleInfo s = null)
        {
            selectItem = item;
            setPJSourceString();
            isNew = n; // NEW
            if (!isNew && s != null)
            {
                Schedule = s; // EDIT
            }
            InitializeProperties();
            if (!isNew)
            {
                setProperties();
            }
        }
        /// <summary>
        /// Puts every field into its create-mode default: a one-off Date schedule from today to
        /// tomorrow, the current time, no weekdays, Power On, HDMI1 as input text and no MB
        /// content. Fields are assigned directly, so these defaults raise neither change
        /// notifications nor IsShowConfirm.
        /// </summary>
        private void InitializeProperties()
        {
            type = Model.Data.info.TimerKind.Date;
            date = true;
            week = dayofweek = false;
            startdate = DateTime.Today.Date;
            enddate = DateTime.Today.AddDays(1).Date;
            time = DateTime.Now;
            sun = mon = tue = wed = thu = fri = sat = false;
            OperateCommand = Model.Data.info.PjSource.PowerOn;
            OperateMode = Operation.Power;
            pwon = avon = mbstart = true;
            pwoff = avoff = mbend = false;
            opindex = 0;
            inputText = HDMI1Label;
            mbtype = mbstring = MBNoSettingLabel; mbtooltipVisible = true;
            mbinfo = null;
            mbtype = MBNoSettingLabel;

            this.autoCorrectColorEnable = false;
            this.autoCorrectScreenEnable = false;
            this.autoCorrectLightSourceEnable = false;
            this.autoCorrectRefreshModeEnable = false;
            // In create mode support comes from the opened node. In edit mode the schedule's
            // UniqueItemID is looked up first as a single node, then as a group, and if neither is
            // found all corrections stay disabled.
            if (isNew)
            {
                SetAutoCorrectionSupport(selectItem, selectItem.Kind);
            }
            else
            {
                if (Schedule != null)
                {
                    NodeItemData item = null;

                    if (item == null)
                        item = Model.MonitorEngine.engine.GetNodeItemData(Schedule.UniqueItemID);
                    if (item == null)
                        item = Model.MonitorEngine.engine.GetNodeItemGroupData(Schedule.UniqueItemID);

                    if (item != null)
                    {
                        SetAutoCorrectionSupport(item, item.Kind);
                    }
                }
            }
            // Pre-selects the first supported correction in the order Color, Screen, LightSource,
            // RefreshMode, leaving at most one true; with only Screen and LightSource supported,
            // Screen is selected and the other three stay false.
            this.autoCorrectColor = (this.autoCorrectColorEnable) ? true : false;
            this.autoCorrectScreen = (!this.autoCorrectColor && this.autoCorrectScreenEnable) ? true : false;
            this.autoCorrectLightSource = (!this.autoCorrectColor && !this.autoCorrectScreen && this.autoCorrectLightSourceEnable) ? true : false;
            this.autoCorrectRefreshMode = (!this.autoCorrectColor && !this.autoCorrectScreen && !this.autoCorrectLightSource && this.autoCorrectRefreshModeEnable) ? true : false;

            // InputSourcCommand is still HDMI1 at this point, so this writes the same HDMI1 text
            // already in the field and changes nothing visible.
            SetOperateCommand(InputSourcCommand, "");
        }

        /// <summary>
        /// Walks a node and, for groups, every descendant, turning on the enable flag for each
        /// correction type that any projector in the tree reports. Flags are only set, never
        /// cleared, except Screen, which stays off unless the starting node is itself a projector,
        /// so a group never offers Screen. Nodes of other kinds are ignored.
        /// </summary>
        private void SetAutoCorrectionSupport(NodeItemData item, GaldaLix.Model.Data.info.MonitorItemKind selectKind)
        {
            if (item.Kind == GaldaLix.Model.Data.info.MonitorItemKind.Projector)
            {
                if (item.SupportAutoCorrection != GaldaLix.Model.Data.info.AutoCorrectionType.NoFunction)
                {
                    this.autoCorrectSupport = true;

                    if (item.IsAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType.Color))
                    {
                        this.autoCorrectColorEnable = true;
                    }
                    if (item.IsAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType.Screen))
                    {
                        if (selectKind == GaldaLix.Model.Data.info.MonitorItemKind.Projector)
                        {
                            this.autoCorrectScreenEnable = true;
                        }
                        else
                        {
                            this.autoCorrectScreenEnable = false;
                        }
                    }
                    if (item.IsAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType.LightSource))
                    {
                        this.autoCorrectLightSourceEnable = true;
                    }
                    if (item.IsAutoCorrectionType(GaldaLix.Model.Data.info.AutoCorrectionType.RefreshMode))
                    {
                        this.autoCorrectRefreshModeEnable = true;
                    }
                }
            }
            else if (item.Kind == GaldaLix.Model.Data.info.MonitorItemKind.Group)
            {
                // Recursion passes the original selectKind down, so depth in the tree does not
                // change how Screen is treated.
                for (int i = 0; i < item.Nodes.Count; i++)
                {
                    SetAutoCorrectionSupport(item.Nodes[i], selectKind);
                }
            }
        }

        /// <summary>
        /// Copies the stored schedule into the backing fields after InitializeProperties set
        /// defaults, so anything the schedule does not cover, such as the correction choice for a
        /// non-correction action, keeps its default.
        /// </summary>
        private void setProperties()
        {
            // Type
            switch (Schedule.Kind)
            {
                case Model.Data.info.TimerKind.Date:
                    type = Model.Data.info.TimerKind.Date;
                    break;
                case Model.Data.info.TimerKind.EveryWeek:
                    type = Model.Data.info.TimerKind.EveryWeek;
                    break;
                case Model.Data.info.TimerKind.EveryDay:
                    type = Model.Data.info.TimerKind.EveryDay;
                    break;
                default:
                    break;
            }
            // One type flag becomes true when Kind is one of the three known kinds; for any other
            // kind all three are false while type stays Date from InitializeProperties.
            this.date = (Schedule.Kind == Model.Data.info.TimerKind.Date) ? true : false;
            this.week = (Schedule.Kind == Model.Data.info.TimerKind.EveryWeek) ? true : false;
            this.dayofweek = (Schedule.Kind == Model.Data.info.TimerKind.EveryDay) ? true : false;
            // Date
            startdate = Schedule.StartDate;
            enddate = Schedule.EndDate;
            // Repairs a stored range whose end precedes its start by moving the end one day past
            // the start.
            if (startdate > enddate)
            {
                enddate = startdate.AddDays(1);
            }
            // Time
            time = Schedule.Time;
            // Week
            int j = (int)Schedule.DayOfWeek;
            // Decodes the weekday mask by testing and subtracting bits from Saturday (64) down to
            // Sunday (1); 42 sets Friday (leaving 10), Wednesday (leaving 2) and Monday (leaving
            // 0). Only the seven low bits are expected here.
            if (j >= 64) { sat = true; j -= 64; }
            if (j >= 32) { fri = true; j -= 32; }
            if (j >= 16) { thu = true; j -= 16; }
            if (j >= 8) { wed = true; j -= 8; }
            if (j >= 4) { tue = true; j -= 4; }
            if (j >= 2) { mon = true; j -= 2; }
            if (j >= 1) { sun = true; j--; }
            // Action
            switch (Schedule.ActionSource)
            {
                case Model.Data.info.PjSource.PowerOn:
                    OperateCommand = Schedule.ActionSource;
                    OperateMode = Operation.Power;
                    pwon = true; pwoff = false;
                    break;
                case Model.Data.info.PjSource.PowerOff:
                    OperateCommand = Schedule.ActionSource;
                    OperateMode = Operation.Power;
                    pwon = false; pwoff = true;
                    break;
                case Model.Data.info.PjSource.AVMuteOn:
                    OperateCommand = Schedule.ActionSource;
                    OperateMode = Operation.AVMute;
                    avon = true; avoff = false;
                    break;
                case Model.Data.info.PjSource.AVMuteOff:
                    OperateCommand = Schedule.ActionSource;
                    OperateMode = Operation.AVMute;
                    avon = false; avoff = true;
                    break;
                // Both run flags are cleared here and set again below from the stored MBInfo's
                // RunStatus when there is one.
                case Model.Data.info.PjSource.MB:
                    OperateMode = Operation.MB;
                    OperateCommand = Schedule.ActionSource;
                    mbstart = false; mbend = false;
                    break;
                // Exactly one correction flag is restored to match the stored AutoCorrection; any
                // other stored value leaves all four false.
                case Model.Data.info.PjSource.AutoCorrection:
                    OperateMode = Operation.AutoCorrect;
                    OperateCommand = Schedule.ActionSource;
                    this.autoCorrectColor = this.autoCorrectScreen = this.autoCorrectLightSource = this.autoCorrectRefreshMode = false;
                    if (Schedule.AutoCorrection == Model.Data.info.AutoCorrectionType.Color)
                    {
                        this.autoCorrectColor = true;
                    }
                    else if (Schedule.AutoCorrection == Model.Data.info.AutoCorrectionType.Screen)
                    {
                        this.autoCorrectScreen = true;
                    }
                    else if (Schedule.AutoCorrection == Model.Data.info.AutoCorrectionType.LightSource)
                    {
                        this.autoCorrectLightSource = true;
                    }
                    else if (Schedule.AutoCorrection == Model.Data.info.AutoCorrectionType.RefreshMode)
                    {
                        this.autoCorrectRefreshMode = true;
                    }
                    break;
                // Every other action source is treated as an input source.
                default:
                    OperateCommand = Schedule.ActionSource;
                    OperateMode = Operation.InputSource;
                    break;
            }
            // Mirrors OperateMode into the index through the enum's member order.
            opindex = (int)OperateMode;
            // Input-source actions display the stored source, with the slot name for Slot; other
            // actions reset the text to the HDMI1 default. Both go through the InputSourceText
            // setter, so a text different from the default raises IsShowConfirm.
            if (OperateMode == Operation.InputSource)
            {
                if (OperateCommand == Model.Data.info.PjSource.Slot)
                    SetOperateCommand(OperateCommand, Schedule.SlotSourceName);
                else
                    SetOperateCommand(OperateCommand, "");
            }
            else
            {
                SetOperateCommand(InputSourcCommand, "");
            }
            // The MB content is loaded whatever the action is, so a schedule keeps its MBInfo even
            // when its action is not MB.
            mbinfo = Schedule.MBInfo;
            if (mbinfo != null)
            {
                mbstart = (mbinfo.RunStatus == Model.Data.info.MBRunStatus.Start) ? true : false;
                mbend = (mbinfo.RunStatus == Model.Data.info.MBRunStatus.End) ? true : false;
            }
            // SetMBStrings assigns through the MBType and MBString setters, so stored content
            // whose labels differ from the defaults raises IsShowConfirm while loading.
            SetMBStrings();
        }

        /// <summary>
        /// Rebuilds the MB labels from mbinfo. Content with an empty string shows the no-setting
        /// label for both type and text. Otherwise the type label follows the image kind and the
        /// text is the content string. When mbinfo is null only MBString is reset, so MBType keeps
        /// what it showed before.
        /// </summary>
        public void SetMBStrings()
        {
            if (mbinfo == null)
            {
                MBString = MBNoSettingLabel;
                MBToolTipVisible = true;
            }
            else
            {
                switch (mbinfo.ImageInfo.Kind)
                {
                    case Model.Data.info.MBKind.File:
                        MBType = MBFileLabel;
                        break;
                    case Model.Data.info.MBKind.Dir:
                        MBType = MBFolderLabel;
                        break;
                    case Model.Data.info.MBKind.Text:
                        MBType = MBTextLabel;
                        break;
                    default:
                        MBType = MBNoSettingLabel;
                        break;
                }
                MBString = mbinfo.ImageInfo.String;
                if (MBString != string.Empty)
                {
                    MBToolTipVisible = true;
                }
                else
                {
                    MBType = MBNoSettingLabel;
                    MBString = MBNoSettingLabel;
                    MBToolTipVisible = true;
                }
            }
        }

        /// <summary>
        /// Writes the choices into Schedule. When chk is true, Power and AVMute become On and MB
        /// becomes Start; when false, Off or End. In MB mode with chk true and no content it
        /// returns before changing anything; with chk false it creates an empty MBInfo so there is
        /// an object to mark as ended.
        /// </summary>
        public void CommitSchedule(bool chk=true)
        {
            if (OperateMode == Operation.MB)
            {
                if (chk)
                {
                    if (mbinfo == null) return;
                }
                else
                {
                    if (mbinfo == null) mbinfo = new Model.Data.info.MBInfo();
                }
            }
            // Days of week
            int d = 0;
            // Unique id
            if (isNew)
            {
                int uniqueId = Model.MonitorEngine.engine.DataMgr.GetScheduleItemUniqueID();
                Schedule.UniqueID = (uint)uniqueId;
                Schedule.UniqueItemID = 0;
            }
            // Type
            switch (type)
            {
                case Model.Data.info.TimerKind.Date:
                    Schedule.Kind = Model.Data.info.TimerKind.Date;
                    break;
                case Model.Data.info.TimerKind.EveryWeek:
                    Schedule.Kind = Model.Data.info.TimerKind.EveryWeek;
                    break;
                case Model.Data.info.TimerKind.EveryDay:
                    Schedule.Kind = Model.Data.info.TimerKind.EveryDay;
                    break;
                default:
                    break;
            }
            // Date
            Schedule.StartDate = startdate;
            Schedule.EndDate = enddate;
            // A one-off Date schedule stores its start as its end, so the end date chosen for that
            // kind is dropped.
            if (type == Model.Data.info.TimerKind.Date)
            {
                Schedule.EndDate = startdate;
            }
            // DayOfWeek
            if (sun)
            {
                d += 1;
            }
            if (mon)
            {
                d += 2;
            }
            if (tue)
            {
                d += 4;
            }
            if (wed)
            {
                d += 8;
            }
            if (thu)
            {
                d += 16;
            }
            if (fri)
            {
                d += 32;
            }
            if (sat)
            {
                d += 64;
            }
            // A mask of 0 is stored when no weekday is checked.
            Schedule.DayOfWeek = (Model.Data.info.ScheduleInfo.DayOfWeekFlag)d;
            // Time
            Schedule.Time = time;
            // Operate mode
            if (OperateMode == Operation.Power)
            {
                Schedule.ActionSource = (chk) ? Model.Data.info.PjSource.PowerOn : Model.Data.info.PjSource.PowerOff;
            }
            else if (OperateMode == Operation.AVMute)
            {
                Schedule.ActionSource = (chk) ? Model.Data.info.PjSource.AVMuteOn : Model.Data.info.PjSource.AVMuteOff;
            }
            else if (OperateMode == Operation.InputSource)
            {
                Schedule.ActionSource = InputSourcCommand;
                // Slot stores its raw name; for other sources SlotSourceName keeps whatever
                // Schedule already held.
                if (InputSourcCommand == Model.Data.info.PjSource.Slot)
                {
                    Schedule.SlotSourceName = InputSourcSlotSourceName;
                }
            }
            else if (OperateMode == Operation.MB)
            {
                Schedule.ActionSource = Model.Data.info.PjSource.MB;
                // RunStatus is written onto the MBInfo object that the last step stores as
                // Schedule.MBInfo.
                mbinfo.RunStatus = (chk) ? Model.Data.info.MBRunStatus.Start : Model.Data.info.MBRunStatus.End;
            }
            else if (OperateMode == Operation.AutoCorrect)
            {
                // Takes the first selected correction in the order Color, Screen, LightSource,
                // RefreshMode. With none selected only AutoCorrection becomes NoFunction and
                // ActionSource keeps the value Schedule already had.
                if (autoCorrectColor)
                {
                    Schedule.ActionSource = Model.Data.info.PjSource.AutoCorrection;
                    Schedule.AutoCorrection = Model.Data.info.AutoCorrectionType.Color;
                }
                else if (autoCorrectScreen)
                {
                    Schedule.ActionSource = Model.Data.info.PjSource.AutoCorrection;
                    Schedule.AutoCorrection = Model.Data.info.AutoCorrectionType.Screen;
                }
                else if (autoCorrectLightSource)
                {
                    Schedule.ActionSource = Model.Data.info.PjSource.AutoCorrection;
                    Schedule.AutoCorrection = Model.Data.info.AutoCorrectionType.LightSource;
                }
                else if (autoCorrectRefreshMode)
                {
                    Schedule.ActionSource = Model.Data.info.PjSource.AutoCorrection;
                    Schedule.AutoCorrection = Model.Data.info.AutoCorrectionType.RefreshMode;
                }
                else
                    Schedule.AutoCorrection = Model.Data.info.AutoCorrectionType.NoFunction;
            }
            // Initialize
            Schedule.EnableFlg = true;
            // Each commit leaves EnableFlg true and exceptionFlg false, whatever they were on the
            // edited schedule.
            Schedule.exceptionFlg = false;
            // MB
            Schedule.MBInfo = mbinfo;
        }

        /// <summary>
        /// Fills the map with Dictionary.Add, so a second call would throw on duplicate keys; the
        /// constructor is its only caller. Each text is read from the resource-backed label
        /// properties at that moment.
        /// </summary>
        private void setPJSourceString()
        {
            pjSourcString.Add(Model.Data.info.PjSource.PowerOn, PowerONLabel);
            pjSourcString.Add(Model.Data.info.PjSource.PowerOff, PowerOFFLabel);
            pjSourcString.Add(Model.Data.info.PjSource.AVMuteOn, AVMuteONLabel);
            pjSourcString.Add(Model.Data.info.PjSource.AVMuteOff, AVMuteOFFLabel);
            pjSourcString.Add(Model.Data.info.PjSource.HDMI1, HDMI1Label);
            pjSourcString.Add(Model.Data.info.PjSource.HDMI2, HDMI2Label);
            pjSourcString.Add(Model.Data.info.PjSource.HDMI3, HDMI3Label);
            pjSourcString.Add(Model.Data.info.PjSource.PC1, PC1Label);
            pjSourcString.Add(Model.Data.info.PjSource.PC2, PC2Label);
            pjSourcString.Add(Model.Data.info.PjSource.HDBaseT, HDBaseTLabel);
            pjSourcString.Add(Model.Data.info.PjSource.SDI, SDILabel);
            pjSourcString.Add(Model.Data.info.PjSource.BNC, BNCLabel);
            pjSourcString.Add(Model.Data.info.PjSource.USB1, USB1Label);
            pjSourcString.Add(Model.Data.info.PjSource.USB2, USB2Label);
            pjSourcString.Add(Model.Data.info.PjSource.USBDisplay, USBDisplayLabel);
            pjSourcString.Add(Model.Data.info.PjSource.LAN, LANLabel);
            pjSourcString.Add(Model.Data.info.PjSource.Mirroring1, MirroringLabel1);
            pjSourcString.Add(Model.Data.info.PjSource.Mirroring2, MirroringLabel2);
            pjSourcString.Add(Model.Data.info.PjSource.Whiteboard, WhiteboardLabel);
            pjSourcString.Add(Model.Data.info.PjSource.DisplayPort, DisplayPortLabel);
            pjSourcString.Add(Model.Data.info.PjSource.VideoBNC, VideoBNCLabel);
            pjSourcString.Add(Model.Data.info.PjSource.VideoRCA, VideoRCALabel);
            pjSourcString.Add(Model.Data.info.PjSource.SVideo, SVideoLabel);
            pjSourcString.Add(Model.Data.info.PjSource.MB, MBLabel);
            pjSourcString.Add(Model.Data.info.PjSource.AutoCorrection, AutoCorrectLabel);
            pjSourcString.Add(Model.Data.info.PjSource.Slot, SlotLabel);
            pjSourcString.Add(Model.Data.info.PjSource.SDPlayer, SDPlayerLabel);
            pjSourcString.Add(Model.Data.info.PjSource.Spotlight, SpotlightLabel);

        }
        /// <summary>
        /// Records the chosen source and refreshes InputSourceText. Slot is handled before the map
        /// lookup: its raw name goes to InputSourcSlotSourceName and the text shows the name
        /// converted by SlotSourceItem.ConvertOrgNameToName. Any other source must be in the map,
        /// or the indexer throws; InputSourcSlotSourceName is left unchanged for it.
        /// </summary>
        public void SetOperateCommand(Model.Data.info.PjSource operate, string param="")
        {
            InputSourcCommand = operate;
            if (operate == Model.Data.info.PjSource.Slot)
            {
                InputSourcSlotSourceName = param;
                InputSourceText = Model.MonitorEngine.SlotSourceItem.ConvertOrgNameToName(param);
                return;
            }
            InputSourceText = this.pjSourcString[operate];
            return;
        }

        /// <summary>
        /// isNew is fixed by the constructor, so the caption stays the same for the dialog's
        /// lifetime.
        /// </summary>
        public string TitleLabel
        {
            get
            {
                return (isNew) ? Properties.Resources.LOC_SCHEDULE_CREATE : Properties.Resources.LOC_SCHEDULE_EDIT;
            }
        }
        public string DisplayNameLabel
        {
            get
            {
                return Properties.Resources.LOC_DISPLAY_NAME;
            }
        }

        public string ScheduleType
        {
            get
            {
                return Properties.Resources.LOC_REPETITION;
            }
        }
        public string RadioTypeDate
        {
            get
            {
                return Properties.Resources.LOC_DATE_TYPE_AC;
            }
        }
        public string RadioTypeWeek
        {
            get
            {
                return Properties.Resources.LOC_EVERYWEEK_TYPE_AC;
            }
        }
        public string RadioTypeEvryDay
        {
            get
            {
                return Properties.Resources.LOC_EVERYDAY_TYPE_AC;
            }
        }
        public string TypeDate
        {
            get
            {
                return Properties.Resources.LOC_DATE_AC;
            }
        }

        public string ScheduleLabel
        {
            get
            {
                return Properties.Resources.LOC_SCHEDULE;
            }
        }
        public string StartDay
        {
            get
            {
                return Properties.Resources.LOC_DATE_START_AC;
            }
        }
        public string EndDay
        {
            get
            {
                return Properties.Resources.LOC_DATE_END_AC;
            }
        }
        public string DayofWeek
        {
            get
            {
                return Properties.Resources.LOC_DAY_OF_WEEK_AC;
            }
        }
        public string TimeLabel
        {
            get
            {
                return Properties.Resources.LOC_UNIT_TIME_NON_AXEL_AC;
            }
        }
        public string Sun
        {
            get
            {
                return Properties.Resources.LOC_WEEK_SUNDAY;
            }
        }
        public string Mon
        {
            get
            {
                return Properties.Resources.LOC_WEEK_MONDAY;
            }
        }
        public string Tue
        {
            get
            {
                return Properties.Resources.LOC_WEEK_TUESDAY;
            }
        }
        public string Wed
        {
            get
            {
                return Properties.Resources.LOC_WEEK_WEDNESDAY;
            }
        }
        public string Thu
        {
            get
            {
                return Properties.Resources.LOC_WEEK_THURSDAY;
            }
        }
        public string Fri
        {
            get
            {
                return Properties.Resources.LOC_WEEK_FRIDAY;
            }
        }
        public string Sat
        {
            get
            {
                return Properties.Resources.LOC_WEEK_SATURDAY;
            }
        }

        public string OperationLabel
        {
            get
            {
                return Properties.Resources.LOC_OPERATION;
            }
        }
        public string PowerLabel
        {
            get
            {
                return Properties.Resources.LOC_POWER;
            }
        }
        public string AVMuteLabel
        {
            get
            {
                return Properties.Resources.LOC_MUTE;
            }
        }
        public string InputLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUT_SOURCE;
            }
        }
        /// <summary>
        /// Also the map entry for PjSource.MB.
        /// </summary>
        public string MBLabel
        {
            get
            {
                return Properties.Resources.LOC_MESSAGEBROADCAST;
            }
        }

        /// <summary>
        /// PowerONLabel and AVMuteONLabel read the same resource text, as do the two Off labels, so
        /// the map gives power and AV mute identical On and Off texts.
        /// </summary>
        public string PowerONLabel
        {
            get
            {
                return Properties.Resources.LOC_ON_AC;
            }
        }
        public string PowerOFFLabel
        {
            get
            {
                return Properties.Resources.LOC_OFF_AC;
            }
        }
        public string AVMuteONLabel
        {
            get
            {
                return Properties.Resources.LOC_ON_AC;
            }
        }
        public string AVMuteOFFLabel
        {
            get
            {
                return Properties.Resources.LOC_OFF_AC;
            }
        }
        /// <summary>
        /// Unlike HDMI1Label to HDMI3Label, this label has no entry in the source map, so no stored
        /// source resolves to it.
        /// </summary>
        public string HDMILabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_HDMI;
            }
        }
        /// <summary>
        /// Default input text: InitializeProperties writes it straight into the field, and the
        /// map's HDMI1 entry returns the same text.
        /// </summary>
        public string HDMI1Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_HDMI1;
            }
        }
        public string HDMI2Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_HDMI2;
            }
        }
        public string HDMI3Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_HDMI3;
            }
        }
        public string PCLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_COMPUTER;
            }
        }
        public string PC1Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_COMPUTER1;
            }
        }
        public string PC2Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_COMPUTER2;
            }
        }
        public string HDBaseTLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_HDBASET;
            }
        }
        public string SDILabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SDI;
            }
        }
        public string BNCLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_BNC;
            }
        }
        public string USBLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_USB;
            }
        }
        public string USB1Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_USB1;
            }
        }
        public string USB2Label
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_USB2;
            }
        }
        public string USBDisplayLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_USBDISPLAY;
            }
        }
        public string LANLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_LAN;
            }
        }
        public string MirroringLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SCREENMIRRORING;
            }
        }
        public string MirroringLabel1
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SCREENMIRRORING1;
            }
        }
        public string MirroringLabel2
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SCREENMIRRORING2;
            }
        }
        public string WhiteboardLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_WHITEBOARD;
            }
        }
        public string ETCLabel
        {
            get
            {
                return Properties.Resources.LOC_OTHER;
            }
        }
        public string DisplayPortLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_DISPLAYPORT;
            }
        }
        public string VideoBNCLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_VIDEO_BNC;
            }
        }
        public string VideoRCALabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_VIDEO_RCA;
            }
        }
        public string SVideoLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SVIDEO;
            }
        }
        /// <summary>
        /// Captions for the two MB run states that CommitSchedule chooses between with chk.
        /// </summary>
        public string MBStartLabel
        {
            get
            {
                return Properties.Resources.LOC_START_AC;
            }
        }
        public string MBEndLabel
        {
            get
            {
                return Properties.Resources.LOC_END_AC;
            }
        }
        public string MBSetting
        {
            get
            {
                return Properties.Resources.LOC_SETTING_AC;
            }
        }

        public string OK
        {
            get
            {
                return Properties.Resources.LOC_OK;
            }
        }
        public string Cancel
        {
            get
            {
                return Properties.Resources.LOC_CANCEL;
            }
        }
        public string MBFileLabel
        {
            get
            {
                return Properties.Resources.LOC_FILE;
            }
        }
        public string MBFolderLabel
        {
            get
            {
                return Properties.Resources.LOC_FOLDER;
            }
        }
        public string MBTextLabel
        {
            get
            {
                return Properties.Resources.LOC_TEXT;
            }
        }

        /// <summary>
        /// Placeholder for both the MB type and text in InitializeProperties and SetMBStrings;
        /// MBString holding this text marks content that is absent or has an empty string.
        /// </summary>
        public string MBNoSettingLabel
        {
            get
            {
                return Properties.Resources.LOC_UNSETTING;
            }
        }

        public string InputErrorRangeMsg
        {
            get
            {
                return Properties.Resources.LOC_MSG_SCHEDULE_INPUT_ERROR_DATE_RANGE;
            }
        }
        public string InputErrorWeekMsg
        {
            get
            {
                return Properties.Resources.LOC_MSG_SCHEDULE_INPUT_ERROR_DAY_OF_WEEK;
            }
        }

        /// <summary>
        /// Also the map entry for PjSource.AutoCorrection, so that source passed to
        /// SetOperateCommand shows this text.
        /// </summary>
        public string AutoCorrectLabel
        {
            get
            {
                return Properties.Resources.LOC_AUTOMATIC_CORRECTION;
            }
        }
        public string AutoCorrectLightSourceLabel
        {
            get
            {
                return Properties.Resources.LOC_LIGHT_SOURCE_CALIBRATION_AC;
            }
        }
        public string AutoCorrectColorLabel
        {
            get
            {
                return Properties.Resources.LOC_COLOR_CALIBRATION_AC;
            }
        }
        public string AutoCorrectScreenLabel
        {
            get
            {
                return Properties.Resources.LOC_SCREEN_MATCH_AC;
            }
        }
        public string AutoCorrectRefreshModeLabel
        {
            get
            {
                return Properties.Resources.LOC_REFRESH_MODE_CALIBRATION_AC;
            }
        }

        /// <summary>
        /// Mapped to PjSource.Slot in the source map, though SetOperateCommand returns before that
        /// lookup for Slot and shows the converted slot name instead.
        /// </summary>
        public string SlotLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SLOT;
            }
        }

        public string SDPlayerLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SDPLAYER;
            }
        }

        public string SpotlightLabel
        {
            get
            {
                return Properties.Resources.LOC_INPUTSOURCE_SPOTLIGHT;
            }
        }

    }
}
