using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// グループビューのアイコンに重ねる状態アイコン
    /// </summary>
    public static class GroupIconOthers
    {
        public enum Type
        {
            Error = 0,
            Warning = 1,
            Information = 2,
            Reload = 3,
            PJLink = 4
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/Other/item_err_icon.png",
            "Resources/Icon/NodeItem/Other/item_war_icon.png",
            "Resources/Icon/NodeItem/Other/item_inf_icon.png",
            "Resources/Icon/NodeItem/Other/item_reload_icon.png",
            "Resources/Icon/NodeItem/Other/item_pjlink_icon.png"
        };

        public static BitmapImage GetBitmapImage(GroupIconOthers.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
