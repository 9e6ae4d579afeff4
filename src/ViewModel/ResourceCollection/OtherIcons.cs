using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// リスト表示で扱う状態アイコン
    /// </summary>
    public static class OtherIcons
    {
        public enum Type
        {
            Error = 0,
            Warning = 1,
            Information = 2,
            Processing = 3,
            Reload = 4,
            PJLink = 5,
            PowerOn = 6,
            PowerOff = 7,
            PowerWarmUp = 8,
            PowerCoolDown = 9,
            PowerStandbyError = 10,
            AVMute = 11
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/Other/listview_err_icon.png",
            "Resources/Icon/NodeItem/Other/listview_war_icon.png",
            "Resources/Icon/NodeItem/Other/listview_inf_icon.png",
            "Resources/Icon/NodeItem/Other/item_processing.png",
            "Resources/Icon/NodeItem/Other/item_reload_icon.png",
            "Resources/Icon/NodeItem/Other/item_pjlink_icon.png",
            "Resources/Icon/NodeItem/Other/listview_pwon_icon.png",
            "Resources/Icon/NodeItem/Other/listview_pwoff_icon.png",
            "Resources/Icon/NodeItem/Other/listview_pwwarmup_icon.png",
            "Resources/Icon/NodeItem/Other/listview_pwcooldown_icon.png",
            "Resources/Icon/NodeItem/Other/listview_pwstandbyerr_icon.png",
            "Resources/Icon/NodeItem/Other/listview_mute_icon.png"
        };

        public static BitmapImage GetBitmapImage(OtherIcons.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
