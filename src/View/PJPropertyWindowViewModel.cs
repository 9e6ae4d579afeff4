using GaldaLix.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    public class PJPropertyWindowViewModel : ViewModelBase
    {
        private string targetDisplayName = string.Empty;
        public string TargetDisplayName
        {
            get { return targetDisplayName; }
            set { SetProperty(ref targetDisplayName, value);
                NotifyPropertyChanged(nameof(WindowTitle)); }
        }

        public string WindowTitle
        {
            get { return string.Format(Properties.Resources.LOC_PROJECTOR_PROPERTY, TargetDisplayName); }
        }


        //TAB名称
        public string TabHeaderInformation { get { return Properties.Resources.LOC_INFORMATION; } }
        public string TabHeaderErrorHistory { get { return Properties.Resources.LOC_STATUS_HISTORY; } }
        public string TabHeaderUseHistory { get { return Properties.Resources.LOC_USAGE_STATUS; } }
        public string TabHeaderSchedule { get { return Properties.Resources.LOC_SCHEDULE; } }
        public string TabHeaderStatus { get { return Properties.Resources.LOC_STATUSINFORMATION; } }
        public string TabHeaderService { get { return Properties.Resources.LOC_SERVICE; } }

        //ボタン名称
        public string ButtonOK { get { return Properties.Resources.LOC_OK; } }
        public string ButtonCancel { get { return Properties.Resources.LOC_CANCEL; } }
    }
}
