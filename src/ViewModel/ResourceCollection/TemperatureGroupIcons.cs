using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// グループビューの内部温度レベルアイコン
    /// </summary>
    public static class TemperatureGroupIcons
    {
        public enum Type
        {
            Level1 = 0,
            Level2 = 1,
            Level3 = 2,
            Level4 = 3,
            Level5 = 4
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/Other/item_temp_lv_01.png",
            "Resources/Icon/NodeItem/Other/item_temp_lv_02.png",
            "Resources/Icon/NodeItem/Other/item_temp_lv_03.png",
            "Resources/Icon/NodeItem/Other/item_temp_lv_04.png",
            "Resources/Icon/NodeItem/Other/item_temp_lv_05.png"
        };

        public static BitmapImage GetBitmapImage(TemperatureGroupIcons.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
