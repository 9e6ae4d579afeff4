/*
 * Holds the basic descriptive fields of a monitored item (kind, icon, display name, comment, watch
 * flag and parent link) and resets or copies them field by field. Both constructors run Init
 * first. The four-argument constructor then overrides only kind, name, icon and comment, so watch
 * status and parent keep their Init defaults.
 */
namespace GaldaLix.Model.Data.info
{
    public class BasicItemInfo
    {
        /// <summary>
        /// NothingUniqueID here means the item has no parent; Init sets the same value again.
        /// </summary>
        public int ParentUniqueID = ItemInfo.NothingUniqueID;
        public const int DefaultIconID = 0;

        public MonitorItemKind ItemKind;
        public int IconIndex;
        public string DisplayName;
        public string Comment;
        public FLG_ITEM_WATCH WatchStatus;

        public BasicItemInfo()
        {
            Init();
        }

        public BasicItemInfo(MonitorItemKind kind, string name, int iconID, string comment = "")
        {
            Init();

            ItemKind = kind;
            DisplayName = name;
            IconIndex = iconID;
            Comment = comment;
        }

        public void Init()
        {
            ItemKind = MonitorItemKind.Null;
            IconIndex = DefaultIconID;
            DisplayName = string.Empty;
            Comment = string.Empty;
            WatchStatus = FLG_ITEM_WATCH.ON;            // 変更毎にDB更新による負荷が高いのでデフォルト値をONにしとく
            ParentUniqueID = ItemInfo.NothingUniqueID;
        }

        /// <summary>
        /// Pulls all six fields from src into this instance; src must not be null.
        /// </summary>
        public void CopyFrom(BasicItemInfo src)
        {
            ItemKind = src.ItemKind;
            IconIndex = src.IconIndex;
            DisplayName = src.DisplayName;
            Comment = src.Comment;
            WatchStatus = src.WatchStatus;
            ParentUniqueID = src.ParentUniqueID;
        }

        /// <summary>
        /// Writes into the existing dest object and never reassigns the reference, so the ref only
        /// passes the same object along.
        /// </summary>
        public void CopyTo(ref BasicItemInfo dest)
        {
            dest.ItemKind = ItemKind;
            dest.IconIndex = IconIndex;
            dest.DisplayName = DisplayName;
            dest.Comment = Comment;
            dest.WatchStatus = WatchStatus;
            dest.ParentUniqueID = ParentUniqueID;
        }
    }
}
