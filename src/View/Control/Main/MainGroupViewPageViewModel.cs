/*
 * Supplies the localized labels for the group view's menus, with each read-only property returning
 * a resource string at the moment it is read. Labels for the property, temperature history,
 * projector registration and group registration items get "..." appended to the resource text.
 * Every other label returns its resource text unchanged. Nothing is cached or stored here, so a
 * binding gets whatever text the resources hold when it evaluates.
 */
namespace GaldaLix.View.Control.Main
{
    public class MainGroupViewPageViewModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Resource text plus a literal "..." suffix. For example, a property resource of
        /// "Property" yields "Property...".
        /// </summary>
        public string MenuPropertyLabel { get { return Properties.Resources.LOC_PROPERTY_AC + "..."; } }
        public string MenuEnvTempGraphLabel { get { return Properties.Resources.LOC_TEMPERATURE_HISTORY_AC + "..."; } }
        public string MenuReleaseNoteLabel { get { return Properties.Resources.LOC_RELEASE_NOTE_AC; } }
        public string MenuFWLicenseLabel { get { return Properties.Resources.LOC_FW_LICENSE_AC; } }
        public string MenuWebControlLabel { get { return Properties.Resources.LOC_WEB_CONTROL_AC; } }
        /// <summary>
        /// The refresh label comes from the refresh resource even though the property is named for
        /// updating.
        /// </summary>
        public string MenuUpdateLabel { get { return Properties.Resources.LOC_REFRESH_AC; } }
        public string MenuUpdateRegInfoLabel { get { return Properties.Resources.LOC_UPDATE_REGISTRATION_INFO_AC; } }
        public string MenuMonitorEnableLabel { get { return Properties.Resources.LOC_WATCH_ENABLE_AC; } }
        public string MenuMonitorDisableLabel { get { return Properties.Resources.LOC_WATCH_DISABLE_AC; } }
        public string MenuDeleteLabel { get { return Properties.Resources.LOC_DELETE_AC; } }
        public string MenuStoreLabel { get { return Properties.Resources.LOC_STORE_AC; } }
        public string MenuRestoreLabel { get { return Properties.Resources.LOC_RESTORE_AC; } }
        /// <summary>
        /// The restructure label reads the alignment resource, so the property name and resource
        /// name differ here.
        /// </summary>
        public string MenuRestructureLabel { get { return Properties.Resources.LOC_ALIGNMENT_AC; } }
        public string MenuWebCameraLabel { get { return Properties.Resources.LOC_WEB_REMOTE_CAMERA_ACCESS_AC; } }
        public string MenuAutoCorrectionLabel { get { return Properties.Resources.LOC_AUTOMATIC_CORRECTION_AC; } }
        public string MenuColorCalibrationLabel { get { return Properties.Resources.LOC_COLOR_CALIBRATION_AC; } }
        public string MenuRefreshCancelLabel { get { return Properties.Resources.LOC_REFRESH_MODE_CANCEL_AC; } }
        public string MenuScreenMatchingLabel { get { return Properties.Resources.LOC_SCREEN_MATCH_AC; } }
        /// <summary>
        /// Label for the top-level projector entry of the group view menu. It adds no suffix.
        /// </summary>
        public string MenuItemProjector
        {
            get
            {
                return Properties.Resources.LOC_PROJECTOR_GROUPVIEW_MENU_AC;
            }
        }

        public string MenuItemPJSearchRegister
        {
            get
            {
                // Adds the same "..." suffix as the other labels for items that lead to a further
                // step.
                return Properties.Resources.LOC_PROJECTOR_REGIST_AC + "...";
            }
        }

        public string MenuItemGroupRegister
        {
            get
            {
                return Properties.Resources.LOC_GROUP_REGIST_AC + "...";
            }
        }
        public string MenuReplaceEquipmentLabel { get { return Properties.Resources.LOC_REPLACE_EQUIPMENT_AC; } }
    }
}
