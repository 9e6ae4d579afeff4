namespace GaldaLix.View
{
    /// <summary>
    /// FWFileInformationWindow の表示文字列
    /// </summary>
    public class FWFileInformationWindowViewMode : GaldaLix.ViewModel.ViewModelBase
    {
        public string TitleLabel => Properties.Resources.LOC_INFORMATION;
        public string FileKindLabel => Properties.Resources.LOC_FILE;
        public string ModelLabel => Properties.Resources.LOC_MODEL_NUMBER;
        public string VersionLabel => Properties.Resources.LOC_VERSION;
        public string SubVersionLabel => Properties.Resources.LOC_SUB_VERSION;
        public string CloseLabel => Properties.Resources.LOC_CLOSE;
    }
}
