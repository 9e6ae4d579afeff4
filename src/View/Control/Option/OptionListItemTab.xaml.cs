using System.Collections.Generic;
using System.Windows.Controls;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;

namespace GaldaLix.View.Control.Option
{
    /// <summary>
    /// Option画面;リスト項目のタブ
    /// Which columns the detail, error and firmware-update schedule lists show. CommitData writes the choice
    /// into the environment settings; the main window then saves them and rebuilds the list columns.
    /// </summary>
    public partial class OptionListItemTab : UserControl
    {
        /// <summary>リストの種類</summary>
        public enum ListType
        {
            DETAIL = 0,
            ERROR = 1,
            FWUPDATESCHEDULE = 2,
        }

        /// <summary>列の表示名（リストのヘッダーと同じ文字列）</summary>
        private static readonly Dictionary<string, string> ColumnNameKeys = new Dictionary<string, string>()
        {
            { "Icon", "LOC_ICON" }, { "Group", "LOC_GROUP_NAME" }, { "ShowName", "LOC_DISPLAY_NAME" },
            { "Power", "LOC_POWER" }, { "LampTime", "LOC_OPTICALSOURCE_HOUR" }, { "Temperature", "LOC_TEMPLEVEL" },
            { "Comment", "LOC_COMMENT" }, { "ErrorInfo", "LOC_STATUS" }, { "PJName", "LOC_PROJECTOR_NAME" },
            { "IP", "LOC_IPADDRESS" }, { "InputSource", "LOC_INPUT_SOURCE" }, { "Manufacturer", "LOC_MANUFACTURER" },
            { "ModelNo", "LOC_MODEL_NUMBER" }, { "LampSource", "LOC_OPTICALSOURCE" },
            { "Brightness", "LOC_CONSTANT_BRIGHTNESS_LUMINANCE" }, { "AVMute", "LOC_MUTE" }, { "MAC", "LOC_MAC_ADDRESS" },
            { "Serial", "LOC_SERIAL_NUMBER" }, { "IntakeTemp", "LOC_AIR_TEMP" },
            { "FWUpdateScheduleStatus", "LOC_STATUS" }, { "StartDateTime", "LOC_START_TIME" },
            { "EndDateTime", "LOC_END_ESTIMATE_TIME" }, { "FWUpdateScheduleKind", "LOC_OPERATION_KIND" },
            { "FWVersion", "LOC_VERSION" }, { "FWSubVersion", "LOC_SUB_VERSION" }, { "FWVersionNew", "LOC_VERSION_NEW" },
            { "FWSubVersionNew", "LOC_SUB_VERSION_NEW" }, { "FWFilePath", "LOC_FILE_NAME" },
        };

        private readonly List<ColumnItem> DetailColumns = new List<ColumnItem>();
        private readonly List<ColumnItem> ErrorColumns = new List<ColumnItem>();
        private readonly List<ColumnItem> FWUpdateScheduleColumns = new List<ColumnItem>();

        public OptionListItemTab()
        {
            InitializeComponent();

            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            foreach (EnvironmentListColumnDetailInfo info in env.ListColumnDetailInfo)
            {
                AddColumn(DetailColumns, MainUIDispModeFlag.DetailListView, (int)info.ID, info.ID.ToString(), info.IsShow);
            }
            foreach (EnvironmentListColumnErrorInfo info in env.ListColumnErrorInfo)
            {
                AddColumn(ErrorColumns, MainUIDispModeFlag.ErrorListView, (int)info.ID, info.ID.ToString(), info.IsShow);
            }
            foreach (EnvironmentListColumnFWUpdateScheduleInfo info in env.ListColumnFWUpdateScheduleInfo)
            {
                AddColumn(FWUpdateScheduleColumns, MainUIDispModeFlag.FWUpdateSchedule, (int)info.ID, info.ID.ToString(), info.IsShow);
            }
            comboListType.SelectedIndex = (int)ListType.DETAIL;
        }

        private static void AddColumn(List<ColumnItem> list, MainUIDispModeFlag mode, int id, string idName, bool isShow)
        {
            string key;
            if (!EnvironmentInfo.IsListColumnIDInRange(mode, id) || !ColumnNameKeys.TryGetValue(idName, out key))
            {
                return; // 選択列・予約など、表示を切り替えない列
            }
            list.Add(new ColumnItem() { ID = id, Name = Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture), IsShow = isShow });
        }

        /// <summary>指定のリストの列を表示する（リスト画面の「列の設定」から）</summary>
        public void setDefaultList(ListType type)
        {
            comboListType.SelectedIndex = (int)type;
        }

        private void ComboListType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((ListType)comboListType.SelectedIndex)
            {
                case ListType.ERROR: listColumns.ItemsSource = ErrorColumns; break;
                case ListType.FWUPDATESCHEDULE: listColumns.ItemsSource = FWUpdateScheduleColumns; break;
                default: listColumns.ItemsSource = DetailColumns; break;
            }
        }

        /// <summary>列の表示設定を内部データに確定</summary>
        public bool CommitData()
        {
            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            foreach (EnvironmentListColumnDetailInfo info in env.ListColumnDetailInfo)
            {
                ColumnItem item = DetailColumns.Find(c => c.ID == (int)info.ID);
                if (item != null) { info.IsShow = item.IsShow; }
            }
            foreach (EnvironmentListColumnErrorInfo info in env.ListColumnErrorInfo)
            {
                ColumnItem item = ErrorColumns.Find(c => c.ID == (int)info.ID);
                if (item != null) { info.IsShow = item.IsShow; }
            }
            foreach (EnvironmentListColumnFWUpdateScheduleInfo info in env.ListColumnFWUpdateScheduleInfo)
            {
                ColumnItem item = FWUpdateScheduleColumns.Find(c => c.ID == (int)info.ID);
                if (item != null) { info.IsShow = item.IsShow; }
            }
            return true;
        }

        /// <summary>列の1項目</summary>
        public class ColumnItem
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public bool IsShow { get; set; }
        }
    }
}
