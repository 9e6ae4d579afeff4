/*
 * Supplies the localized text for the option settings dialog: its title, four tab captions and the
 * OK and Cancel button captions. Each property reads its string from the resources on every get,
 * so the class keeps no fields and the empty constructor leaves nothing to set up.
 */
namespace GaldaLix.ViewModel
{
    internal class OptionSettingViewModel : ViewModelBase
    {
        //コンストラクタ
        public OptionSettingViewModel()
        {
        }

        /// <summary>
        /// Read-only and computed per read, so bindings may query these labels in any order or
        /// repeatedly.
        /// </summary>
        public string TitleLabel
        {
            get
            {
                return Properties.Resources.LOC_OPTION_SETTING;
            }
        }
        public string CommonTabLabel
        {
            get
            {
                return Properties.Resources.LOC_GENERAL;
            }
        }
        public string MonitorTabLabel
        {
            get
            {
                return Properties.Resources.LOC_MONITORING;
            }
        }
        public string ListItemTabLabel
        {
            get
            {
                return Properties.Resources.LOC_LISTVIEW_ITEMS;
            }
        }
        public string MailTabLabel
        {
            get
            {
                return Properties.Resources.LOC_MAIL;
            }
        }
        public string OKBtnLabel
        {
            get
            {
                return Properties.Resources.LOC_OK;
            }
        }
        public string CancelBtnLabel
        {
            get
            {
                return Properties.Resources.LOC_CANCEL;
            }
        }
    }
}
