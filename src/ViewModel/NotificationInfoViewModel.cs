/*
 * Lets a user edit one mail notification setting, made of a send address plus four groups of
 * per-event check flags, as a bindable view model. The constructor builds four fixed trees of
 * CheckableTreeViewModel nodes (error, warning, notification, network). When a
 * MailNotificationSetting is given, it overwrites the leaf checks from it and then runs
 * UpdateParentChecks on each root. Leaves carry IDs from the DEFINE enums, and loading and saving
 * both match flags to leaves through GetItemAtID, so the order nodes appear on screen is
 * independent of array positions. GetMailNotificationNewData reads the same trees back into a new
 * MailNotificationSetting, and the label properties supply localized text for node names and the
 * view.
 */
using GaldaLix.ViewModel.Control;
using System.Collections.Generic;
using System.Windows;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// The tree list, the address and the carried account ID are the whole editable state. Nothing
    /// here writes edits back into the object passed to the constructor; results come out only
    /// through GetMailNotificationNewData.
    /// </summary>
    public class NotificationInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the four root nodes in the order Error, Warning, Notify, Network, matching the
        /// numeric values of Type. Every NotifyItemData[(int)Type.X] lookup depends on that order.
        /// The setter is public, and assigning a list in another order or with fewer than four
        /// roots would break those lookups.
        /// </summary>
        public List<CheckableTreeViewModel> NotifyItemData
        {
            get;
            set;
        }
        /// <summary>
        /// Derived from the address length only: "" gives false, and "a@b" (length 3) gives true.
        /// No format check is made, so any non-empty text enables OK. It has no backing field, so
        /// bindings learn of changes only through the notification raised in the MailAddress
        /// setter.
        /// </summary>
        public bool EnableOK
        {
            get
            {
                bool retval = false;
                if (this.mailAddress.Length > 0)
                {
                    retval = true;
                }
                return retval;
            }
        }

        /// <summary>
        /// Starts as an empty string, so EnableOK is false for a setting created without loaded
        /// data. GetMailNotificationNewData reads this field directly rather than the property.
        /// </summary>
        private string mailAddress = "";
        public string MailAddress
        {
            get
            {
                return this.mailAddress;
            }
            set
            {
                this.SetProperty(ref mailAddress, value);
                // EnableOK is computed from mailAddress and has no setter of its own. This
                // explicit notification is what makes an OK control bound to it re-evaluate after
                // each address edit.
                this.NotifyPropertyChanged("EnableOK");
            }
        }

        /// <summary>
        /// Keeps the account ID from loaded settings so GetMailNotificationNewData can hand it back
        /// unchanged; nothing in this class edits it. It stays -1 when the constructor receives no
        /// settings.
        /// </summary>
        private int MailAccountID = -1;

        /// <summary>
        /// The four roots are kept in fields as well as in NotifyItemData, but every later lookup
        /// in this class goes through NotifyItemData indexed by Type.
        /// </summary>
        private CheckableTreeViewModel error;
        private CheckableTreeViewModel warning;
        private CheckableTreeViewModel notification;
        private CheckableTreeViewModel network;

        /// <summary>
        /// Values 0 to 3 are positions in NotifyItemData, not event IDs, and they must keep
        /// matching the Add order at the end of InitializeTreeViewItems.
        /// </summary>
        public enum Type
        {
            Error = 0,
            Warning,
            Notify,
            Network
        }

        /// <summary>
        /// Passing null, the default, leaves every node at the defaults from
        /// InitializeTreeViewItems, with an empty address and account ID -1. The order of steps is
        /// fixed. The trees must exist before UpdateUI writes leaf checks into them, and
        /// UpdateParentChecks runs last so each root works from the leaf values just loaded rather
        /// than from the built-in defaults.
        /// </summary>
        public NotificationInfoViewModel(Model.Data.info.MailNotificationSetting itemMailNotify = null)
        {
            this.InitializeTreeViewItems();
            this.UpdateUI(itemMailNotify);
            // Runs on all four roots whether or not settings were loaded, so the final pass over
            // each tree happens in both cases.
            this.NotifyItemData[(int)Type.Error].UpdateParentChecks();
            this.NotifyItemData[(int)Type.Warning].UpdateParentChecks();
            this.NotifyItemData[(int)Type.Notify].UpdateParentChecks();
            this.NotifyItemData[(int)Type.Network].UpdateParentChecks();
        }

        private void InitializeTreeViewItems()
        {
            // Creates a fresh list each time it runs; the constructor is its only caller here, so
            // the list ends up holding exactly four roots.
            this.NotifyItemData = new List<CheckableTreeViewModel>();

            // Group nodes such as Lamp, Air filter, Temperature and Lens set no ID; only their
            // leaves carry DEFINE.ERROR IDs. Leaves are laid out in display order, not ID order;
            // for example, EXTERNAL_CAMERA appears before OTHER. Every error leaf starts checked,
            // and the root starts expanded while its subgroups start collapsed. Names are copied
            // from the label properties at this moment, so node text does not follow a later
            // resource culture change.
            this.error = new CheckableTreeViewModel() { Name = ProjectorErrorLabel, IsExpand = true, Margin = new Thickness(0, 10, 0, 0),
                Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                {
                    new CheckableTreeViewModel(){Name = LampLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.POWER_ON, Name = LampPowerONLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LAMP_COVER, Name = LampCoverOpenLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LAMP_CUT, Name = LampErrorLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LASER_ERROR, Name = LaserLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){Name = AirFilterLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.AIR_FILTER_SENSOR, Name = AirFlowSensorLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.AIR_FILTER_SENSOR2, Name = AirFilterAirFlowSensorLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.AIR_FILTER_DOWN, Name = LowAirFlowLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = TemperatureLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.TEMP_HIGHT, Name = HightTemperatureLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.TEMP_SENSER, Name = SensorLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.FAN_LOCK, Name = FunLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){Name = PowerLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.BALLASE_POWER_ELECTRIC, Name = RelatedPowerLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.POWER_ELECTRIC, Name = PowerElectoricLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = CoolingSystemLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.PELTIEIR, Name = PeltierDeviceLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.REFROGERATOR_DEVICE, Name = PumpLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = LensLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LENS_WITHOUT, Name = WithoutLensLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LENS_SHIFT, Name = LensShiftLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = OtherLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.INTERACT, Name = EasyIntractiveFunctionLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.OBSTACLE, Name = DetectBarricadeLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.CINEMA_FILTER, Name = CinemaFilterLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.SHUTTER, Name = ShutterLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.AUTO_IRIS, Name = AutoIrisLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.INSIDE_ERR, Name = InsideLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.EXHAUST_SHUTTER, Name = ExhaustAirShutterLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.LENS_FREEZ, Name = RetardationFilmLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.EXTERNAL_CAMERA, Name = ExternalCameraLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.ERROR.OTHER, Name = OtherErrorLabel, IsCheck = true, Child = null},
                    }},
                }
            };
            // Called only after the whole nested Child collection has been assigned, so it sees
            // every node of the tree. Each of the four roots gets the same call before it is added
            // to NotifyItemData.
            this.error.SetChildParent();

            // Leaves here use DEFINE.WARRNING IDs. Group headings mirror the error tree: the last
            // group reuses OtherLabel, and Lamp, Air filter and Temperature headings read the same
            // resources as their error counterparts. The temperature group has a single leaf, and
            // every warning leaf starts checked.
            this.warning = new CheckableTreeViewModel()
            {
                Name = WarningLabel,
                IsExpand = true,
                Margin = new Thickness(0, 10, 0, 0),
                Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                {
                    new CheckableTreeViewModel(){Name = LampWarningLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LAMP_REPLACE, Name = LampReplaceWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LAMP_MISSMATCH, Name = LampMissmatchWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LAMP_POWER_ON, Name = LampPowerONWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LAMP_ERROR, Name = LampErrorWarningLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LASER, Name = LaserWarningLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){Name = AirFilterWarningLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.AIR_FILTER_PROTECT, Name = NoAirFilterWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.AIR_FILTER_DOWN, Name = LowAirFlowWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.LAMP_FILTER, Name = AirFilterReplaceWarningLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = TemperatureWarningLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.TEMPERATURE, Name = HightTemperatureWarningLabel, IsCheck = true, Child = null},
                    }},
                    new CheckableTreeViewModel(){Name = OtherLabel, IsExpand = false, Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                    {
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.POWER, Name = RelatedtoPowerWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.CINEMA_FILTER, Name = CinemaFilterWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.SHUTTER, Name = ShutterWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.OBSTACLE, Name = DetectBarricadeWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.UPDOWN, Name = ProjectorDirectionWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.UPDOWN_ANGLE, Name = ProjectorDirectionAngleWarningLabel, IsCheck = true, Child = null},
                        new CheckableTreeViewModel(){ID = (int)DEFINE.WARRNING.POWER_OTHER, Name = OtherWarningWarningLabel, IsCheck = true, Child = null},
                    }},
                }
            };
            // Same parent linking as the error tree, done after the full warning subtree exists.
            this.warning.SetChildParent();

            // A flat tree with no subgroups, with six leaves directly under the root. All of them
            // start checked except NO_SIGNAL, which starts unchecked.
            this.notification = new CheckableTreeViewModel()
            {
                Name = NotificationLabel,
                IsExpand = true,
                Margin = new Thickness(0, 10, 0, 0),
                Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                {
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.AIRFILTER_CLEAN, Name = AirFilterClianNotifyLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.Constant_Brightness, Name = ConstantBrightnessModeNotifyLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.LOW_BRIGHTNESS, Name = LowBrightnessLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.LATEST_FIRMWARE, Name = LatestFirmwareLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.REPLACE_EQUIPMENT, Name = ReplaceEquipmentLabel, IsCheck = true, Child = null},
                    new CheckableTreeViewModel(){ID = (int)DEFINE.NOTIFY.NO_SIGNAL, Name = NoSignalNotifyLabel, IsCheck = false, Child = null},
                }
            };
            // Even a flat tree gets SetChildParent, so all four roots are prepared the same way
            // before UpdateParentChecks runs in the constructor.
            this.notification.SetChildParent();

            // The only root that starts collapsed. All four leaves start unchecked, so a setting
            // created without loaded data saves these four network flags as false.
            this.network = new CheckableTreeViewModel()
            {
                Name = NetworkErrorLabel,
                IsExpand = false,
                Margin = new Thickness(0, 10, 0, 0),
                Child = new System.Collections.ObjectModel.ObservableCollection<CheckableTreeViewModel>()
                {
                    new CheckableTreeViewModel() { ID = (int)DEFINE.NETWORK.TCP_CONNECT, Name = TCPConnectionLabel, IsCheck = false, Child = null },
                    new CheckableTreeViewModel() { ID = (int)DEFINE.NETWORK.WEB_PASSWORD, Name = WebPasswardAuthenticationLabel, IsCheck = false, Child = null },
                    new CheckableTreeViewModel() { ID = (int)DEFINE.NETWORK.ESCVPNET_PASSWORD, Name = MonitorPasswardAuthenticationLabel, IsCheck = false, Child = null },
                    new CheckableTreeViewModel() { ID = (int)DEFINE.NETWORK.ESCVPNET, Name = ESCVPnetLabel, IsCheck = false, Child = null },
                }
            };
            // Completes the last tree before the roots are collected into NotifyItemData below.
            this.network.SetChildParent();

            // This Add order defines the Type indexes. Swapping these lines would make, for
            // example, NotifyItemData[(int)Type.Error] return the warning tree, and the load and
            // save loops would then look up IDs in the wrong tree.
            NotifyItemData.Add(this.error);
            NotifyItemData.Add(this.warning);
            NotifyItemData.Add(this.notification);
            NotifyItemData.Add(this.network);
        }

        /// <summary>
        /// Copies a stored setting into the view. The account ID and address go first, then each
        /// event flag array goes into its matching tree by ID.
        /// </summary>
        private void UpdateUI(Model.Data.info.MailNotificationSetting itemMailNotify)
        {
            // A null setting means there is nothing to load, so the defaults built in
            // InitializeTreeViewItems stay in place.
            if (itemMailNotify == null)
            {
                return;
            }

            this.MailAccountID = itemMailNotify.MailAccountID;
            // Assigned through the property rather than the field, so EnableOK is re-raised for
            // the loaded address.
            this.MailAddress = itemMailNotify.MailSendAddress;

            // For i from 0 to MAX-1, the leaf whose ID is i takes the flag at index i. For
            // example, EventAbnormality[(int)DEFINE.ERROR.LASER_ERROR] sets the Laser leaf. The
            // loop expects a node for every ID in that range, so a new DEFINE.ERROR value below
            // MAX needs a matching leaf in InitializeTreeViewItems.
            for (int i = 0; i < (int)DEFINE.ERROR.MAX; i++)
            {
                this.NotifyItemData[(int)Type.Error].GetItemAtID(i).IsCheck = itemMailNotify.EventAbnormality[i];
            }
            // Same ID-to-index copy for the warning flags, bounded by DEFINE.WARRNING.MAX and
            // looked up in the Warning tree.
            for (int i = 0; i < (int)DEFINE.WARRNING.MAX; i++)
            {
                this.NotifyItemData[(int)Type.Warning].GetItemAtID(i).IsCheck = itemMailNotify.EventWarnings[i];
            }
            // Same copy for the notification flags, bounded by DEFINE.NOTIFY.MAX; a loaded value
            // replaces the default, including the unchecked NO_SIGNAL default.
            for (int i = 0; i < (int)DEFINE.NOTIFY.MAX; i++)
            {
                this.NotifyItemData[(int)Type.Notify].GetItemAtID(i).IsCheck = itemMailNotify.EventNotification[i];
            }
            // Same copy for the network flags, bounded by DEFINE.NETWORK.MAX. Loaded values
            // replace the all-unchecked defaults of this tree.
            for (int i = 0; i < (int)DEFINE.NETWORK.MAX; i++)
            {
                this.NotifyItemData[(int)Type.Network].GetItemAtID(i).IsCheck = itemMailNotify.EventNetwork[i];
            }
        }

        /// <summary>
        /// Builds a new setting object from the current view state and leaves the constructor's
        /// input untouched. It mirrors UpdateUI with the same four loops and the same ID-to-index
        /// mapping. A load followed by this call therefore returns the same flags for every ID
        /// below each MAX, plus any edits the user made.
        /// </summary>
        public Model.Data.info.MailNotificationSetting GetMailNotificationNewData()
        {
            // The loops below write by index into the event collections of this fresh object, so
            // they rely on MailNotificationSetting's constructor providing them with at least MAX
            // entries each.
            Model.Data.info.MailNotificationSetting newMail = new Model.Data.info.MailNotificationSetting();

            //MailNotificationSetting
            {
                // Hands back the loaded account ID unchanged, or -1 when nothing was loaded.
                newMail.MailAccountID = this.MailAccountID;
                // Reads the backing field, which holds the same value the MailAddress property
                // returns.
                newMail.MailSendAddress = this.mailAddress;

                // Reverse of the UpdateUI copy: the leaf with ID i fills index i, so the array
                // order follows DEFINE.ERROR values, not the tree's display order.
                for (int i = 0; i < (int)DEFINE.ERROR.MAX; i++)
                {
                    // The explicit cast needs each leaf's IsCheck to hold a bool value here. Only
                    // leaves reached by ID are read; group nodes are never read.
                    newMail.EventAbnormality[i] = (bool)this.NotifyItemData[(int)Type.Error].GetItemAtID(i).IsCheck;
                }
                // Warning flags are gathered from the Warning tree by ID, bounded by
                // DEFINE.WARRNING.MAX.
                for (int i = 0; i < (int)DEFINE.WARRNING.MAX; i++)
                {
                    newMail.EventWarnings[i] = (bool)this.NotifyItemData[(int)Type.Warning].GetItemAtID(i).IsCheck;
                }
                // Notification flags are gathered from the flat Notify tree by ID, bounded by
                // DEFINE.NOTIFY.MAX.
                for (int i = 0; i < (int)DEFINE.NOTIFY.MAX; i++)
                {
                    newMail.EventNotification[i] = (bool)this.NotifyItemData[(int)Type.Notify].GetItemAtID(i).IsCheck;
                }
                // Network flags are gathered from the Network tree by ID, bounded by
                // DEFINE.NETWORK.MAX.
                for (int i = 0; i < (int)DEFINE.NETWORK.MAX; i++)
                {
                    newMail.EventNetwork[i] = (bool)this.NotifyItemData[(int)Type.Network].GetItemAtID(i).IsCheck;
                }
            }

            // Each call builds and returns a separate object, so calling it twice gives two
            // independent snapshots.
            return newMail;
        }

        /// <summary>
        /// Each label getter reads Properties.Resources on every access, so view text bound to
        /// these properties follows the current resource culture whenever a binding reads it. Tree
        /// node names, by contrast, were copied once during construction.
        /// </summary>
        public string TitleLabel { get { return Properties.Resources.LOC_MAIL_NOTIFY_SETTING; } }
        public string AddressLabel { get { return Properties.Resources.LOC_MAIL_ADDRESS_TO_AC; } }
        public string SelectNotification { get { return Properties.Resources.LOC_MAIL_NOTIFY_CONTENTS; } }
        public string OKLabel { get { return Properties.Resources.LOC_OK; } }
        public string CancelLabel { get { return Properties.Resources.LOC_CANCEL; } }

        /// <summary>
        /// Error-tree headings and leaf labels. Several of these are reused elsewhere; OtherLabel,
        /// for instance, also heads the last group of the warning tree.
        /// </summary>
        public string ProjectorErrorLabel { get { return Properties.Resources.LOC_ABNORMAL; } }
        public string LampLabel { get { return Properties.Resources.LOC_LAMP; } }
        public string LampPowerONLabel { get { return Properties.Resources.LOC_ABNORMAL_LAMP; } }
        public string LampCoverOpenLabel { get { return Properties.Resources.LOC_ABNORMAL_LAMP_CAP; } }
        public string LampErrorLabel { get { return Properties.Resources.LOC_ABNORMAL_LAMP_CUT; } }
        public string LaserLabel { get { return Properties.Resources.LOC_LASER; } }
        public string AirFilterLabel { get { return Properties.Resources.LOC_AIRFILTER; } }
        public string AirFlowSensorLabel { get { return Properties.Resources.LOC_WARNING_AIRFILTER_TROUBLE; } }
        public string AirFilterAirFlowSensorLabel { get { return Properties.Resources.LOC_ABNORMAL_AIRFILTER_TROUBLE; } }
        public string LowAirFlowLabel { get { return Properties.Resources.LOC_ABNORMAL_AIRFILTER_AIRDOWN; } }
        public string TemperatureLabel { get { return Properties.Resources.LOC_TEMP; } }
        public string HightTemperatureLabel { get { return Properties.Resources.LOC_ABNORMAL_TEMP; } }
        public string SensorLabel { get { return Properties.Resources.LOC_ABNORMAL_SENSOR; } }
        public string FunLabel { get { return Properties.Resources.LOC_FUN; } }
        public string PowerLabel { get { return Properties.Resources.LOC_POWER; } }
        public string RelatedPowerLabel { get { return Properties.Resources.LOC_ABNORMAL_BALLAST; } }
        public string PowerElectoricLabel { get { return Properties.Resources.LOC_ABNORMAL_SUPPLYVOLTAGE; } }
        public string CoolingSystemLabel { get { return Properties.Resources.LOC_ABNORMAL_COOLER; } }
        public string PeltierDeviceLabel { get { return Properties.Resources.LOC_ABNORMAL_COOLER_PELTIER; } }
        public string PumpLabel { get { return Properties.Resources.LOC_ABNORMAL_COOLER_PUMP; } }
        public string LensLabel { get { return Properties.Resources.LOC_LENS; } }
        public string WithoutLensLabel { get { return Properties.Resources.LOC_ABNORMAL_LENS_MOUNT; } }
        public string LensShiftLabel { get { return Properties.Resources.LOC_ABNORMAL_LENS_SHIFT; } }
        public string OtherLabel { get { return Properties.Resources.LOC_OTHER; } }
        public string EasyIntractiveFunctionLabel { get { return Properties.Resources.LOC_ABNORMAL_INTERACTIVE; } }
        public string DetectBarricadeLabel { get { return Properties.Resources.LOC_ABNORMAL_OBSTACLE; } }
        public string CinemaFilterLabel { get { return Properties.Resources.LOC_ABNORMAL_CINEMAFILTER; } }
        public string ShutterLabel { get { return Properties.Resources.LOC_ABNORMAL_SHUTTER; } }
        public string AutoIrisLabel { get { return Properties.Resources.LOC_ABNORMAL_AUTOIRIS; } }
        public string InsideLabel { get { return Properties.Resources.LOC_ABNORMAL_SYSTEM; } }
        public string ExhaustAirShutterLabel { get { return Properties.Resources.LOC_ABNORMAL_EXHAUST_SHUTTER; } }
        public string RetardationFilmLabel { get { return Properties.Resources.LOC_ABNORMAL_RETARDATIONPLATE; } }
        public string OtherErrorLabel { get { return Properties.Resources.LOC_ABNORMAL_OTHER; } }
        public string ExternalCameraLabel { get { return Properties.Resources.LOC_ABNORMAL_EXTERNAL_CAMERA; } }
        /// <summary>
        /// Warning-tree labels. LampWarningLabel, LaserWarningLabel, AirFilterWarningLabel and
        /// TemperatureWarningLabel return the same resources as LampLabel, LaserLabel,
        /// AirFilterLabel and TemperatureLabel.
        /// </summary>
        public string WarningLabel { get { return Properties.Resources.LOC_WARNING; } }
        public string LampWarningLabel { get { return Properties.Resources.LOC_LAMP; } }
        public string LampReplaceWarningLabel { get { return Properties.Resources.LOC_WARNING_LAMP; } }
        public string ProjectorDirectionWarningLabel { get { return Properties.Resources.LOC_WARNING_PJ_POSITION; } }
        public string ProjectorDirectionAngleWarningLabel { get { return Properties.Resources.LOC_WARNING_PJ_ANGLE; } }
        public string LampMissmatchWarningLabel { get { return Properties.Resources.LOC_WARNING_LAMP_KIND; } }
        public string LaserWarningLabel { get { return Properties.Resources.LOC_LASER; } }
        public string AirFilterWarningLabel { get { return Properties.Resources.LOC_AIRFILTER; } }
        public string NoAirFilterWarningLabel { get { return Properties.Resources.LOC_WARNING_AIRFILTER_NOEQUIP; } }
        public string LowAirFlowWarningLabel { get { return Properties.Resources.LOC_WARNING_AIRFILTER_AIRDOWN; } }
        public string AirFilterReplaceWarningLabel { get { return Properties.Resources.LOC_WARNING_AIRFILTER; } }
        public string TemperatureWarningLabel { get { return Properties.Resources.LOC_TEMP; } }
        public string HightTemperatureWarningLabel { get { return Properties.Resources.LOC_WARNING_HIGHTEMP; } }
        public string RelatedtoPowerWarningLabel { get { return Properties.Resources.LOC_WARNING_BALLAST; } }
        public string CinemaFilterWarningLabel { get { return Properties.Resources.LOC_WARNING_CINEMAFILTER; } }
        public string ShutterWarningLabel { get { return Properties.Resources.LOC_WARNING_SHUTTER; } }
        public string DetectBarricadeWarningLabel { get { return Properties.Resources.LOC_WARNING_OBSTACLE; } }
        public string OtherWarningWarningLabel { get { return Properties.Resources.LOC_WARNING_OTHER; } }
        public string LampPowerONWarningLabel { get { return Properties.Resources.LOC_WARNING_LAMP_PUTOUT; } }
        public string LampErrorWarningLabel { get { return Properties.Resources.LOC_WARNING_LAMP_CUT; } }
        /// <summary>
        /// Notification-tree labels. NoSignalNotifyLabel reads a resource from the warning family,
        /// although its node sits in the notification tree.
        /// </summary>
        public string NotificationLabel { get { return Properties.Resources.LOC_NOTIFY; } }
        public string AirFilterClianNotifyLabel { get { return Properties.Resources.LOC_NOTIFY_AIRFILTER_CLEAN; } }
        public string ConstantBrightnessModeNotifyLabel { get { return Properties.Resources.LOC_CONSTANT_BRIGHTNESS_LUMINANCE; } }
        public string NoSignalNotifyLabel { get { return Properties.Resources.LOC_WARNING_NOSIGNAL; } }
        public string LowBrightnessLabel { get { return Properties.Resources.LOC_NOTIFY_LOW_BRIGHTNESS; } }
        public string LatestFirmwareLabel { get { return Properties.Resources.LOC_NOTIFY_LATEST_FIRMWARE; } }
        public string ReplaceEquipmentLabel { get { return Properties.Resources.LOC_NOTIFY_REPLACE_EQUIPMENT; } }
        /// <summary>
        /// Network-tree labels: one root heading and the four leaves built in
        /// InitializeTreeViewItems.
        /// </summary>
        public string NetworkErrorLabel { get { return Properties.Resources.LOC_NETWORK_ERROR; } }
        public string TCPConnectionLabel { get { return Properties.Resources.LOC_ABNORMAL_NETWORK_TCP; } }
        public string ESCVPnetLabel { get { return Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP; } }
        public string MonitorPasswardAuthenticationLabel { get { return Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP_AUTH; } }
        public string WebPasswardAuthenticationLabel { get { return Properties.Resources.LOC_ABNORMAL_NETWORK_WEB_AUTH; } }
    }
}
