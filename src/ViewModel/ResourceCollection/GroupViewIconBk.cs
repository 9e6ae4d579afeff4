/*
 * Maps GroupViewIconBk.Type values to two parallel lists of relative icon paths and builds a new
 * BitmapImage from one of them on each call. Each path is prefixed by a caller-given string that
 * defaults to "../". The enum value is used directly as the list index, so list order must follow
 * the enum.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// 他ビュー（フロア、階の追加などのビュー）にて扱うアイコンとIconのPathコレクション
    /// </summary>
    public static class GroupViewIconBk
    {
        // GroupViewIconで扱うアイコンを定義する
        public enum Type
        {
            Normal = 0,
            Notify = 1,
            Warning = 2,
            Abnormal = 3,
            WatchOff = 4,
            Process = 5,
            /// <summary>
            /// Max is one past the last entry; both lists hold six paths, so passing Max throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            Max = 6,  // Max値として扱う

            // NodeItemData が使う呼び名（選択中／未選択時の状態別背景、監視対象外）
            NormalSelect = Normal,
            ErrorUnselect = Abnormal,
            WarningUnselect = Warning,
            ProcessUnselect = Process,
            NotMonitoring = WatchOff
        }

        private static List<string> pathListBase = new List<string>
        {
            "Resources/Icon/NodeItem/Other/item_select_nml.png",
            "Resources/Icon/NodeItem/Other/item_select_inf.png",
            "Resources/Icon/NodeItem/Other/item_select_war.png",
            "Resources/Icon/NodeItem/Other/item_select_err.png",
            "Resources/Icon/NodeItem/Other/item_monitor_non.png",
            "Resources/Icon/NodeItem/Other/item_processing.png"
        };
        /// <summary>
        /// Same order as pathListBase; the WatchOff entry is the same file in both lists.
        /// </summary>
        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/Other/item_select_bk_nml.png",
            "Resources/Icon/NodeItem/Other/item_select_bk_inf.png",
            "Resources/Icon/NodeItem/Other/item_select_bk_war.png",
            "Resources/Icon/NodeItem/Other/item_select_bk_err.png",
            "Resources/Icon/NodeItem/Other/item_monitor_non.png",
            "Resources/Icon/NodeItem/Other/item_processing_bk.png"
        };

        public static BitmapImage GetBitmapImageBase(GroupViewIconBk.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathListBase[(int)icon], System.UriKind.Relative));
        }

        public static BitmapImage GetBitmapImage(GroupViewIconBk.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
