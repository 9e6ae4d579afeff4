namespace GaldaLix.ViewModel
{
    /// <summary>
    /// リスト行の色指定（NodeItemData.ListColor/ListColorHover に int で格納）。
    /// 値は MainListItemStyleSelector のトリガー値と対応する。
    /// </summary>
    public enum ListColorParams : int
    {
        PJAndGroupSelect = 0,
        PJAndGroupCommon = 1,
        NormalHover = 3,

        ErrorHover = 10,
        Error = 11,
        ErrorSelect = 12,

        WarningHover = 20,
        Warning = 21,
        WarningSelect = 22,

        NotifyHover = 30,
        Notify = 31,
        NotifySelect = 32,

        NonMonitoringHover = 40,
        NonMonitoring = 41,
        NonMonitoringSelect = 42,

        ProcessingHover = 50,
        Processing = 51,
        ProcessingSelect = 52,
    }
}
