using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// グループの小アイコン（ツリー・リスト表示用、GroupIconLarge と同じ番号）
    /// </summary>
    public static class GroupIconSmall
    {
        public enum Type
        {
            Group1 = 0,
            Group2 = 1,
            Group3 = 2,
            Group4 = 3,
            Group5 = 4,
            Group6 = 5,
            Group7 = 6,
            Group8 = 7,
            Group9 = 8,
            Group10 = 9,
            Group11 = 10,
            Group12 = 11,
            Group13 = 12,
            Group14 = 13,
            Group15 = 14,
            Group16 = 15,
            Group17 = 16,
            Group18 = 17,
            Group19 = 18,
            Group20 = 19,
            Group21 = 20,
            Group22 = 21,
            Group23 = 22,
            Group24 = 23
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/GR/gr_01_s.png",
            "Resources/Icon/NodeItem/GR/gr_02_s.png",
            "Resources/Icon/NodeItem/GR/gr_03_s.png",
            "Resources/Icon/NodeItem/GR/gr_04_s.png",
            "Resources/Icon/NodeItem/GR/gr_05_s.png",
            "Resources/Icon/NodeItem/GR/gr_06_s.png",
            "Resources/Icon/NodeItem/GR/gr_07_s.png",
            "Resources/Icon/NodeItem/GR/gr_08_s.png",
            "Resources/Icon/NodeItem/GR/gr_09_s.png",
            "Resources/Icon/NodeItem/GR/gr_10_s.png",
            "Resources/Icon/NodeItem/GR/gr_11_s.png",
            "Resources/Icon/NodeItem/GR/gr_12_s.png",
            "Resources/Icon/NodeItem/GR/gr_13_s.png",
            "Resources/Icon/NodeItem/GR/gr_14_s.png",
            "Resources/Icon/NodeItem/GR/gr_15_s.png",
            "Resources/Icon/NodeItem/GR/gr_16_s.png",
            "Resources/Icon/NodeItem/GR/gr_17_s.png",
            "Resources/Icon/NodeItem/GR/gr_18_s.png",
            "Resources/Icon/NodeItem/GR/gr_19_s.png",
            "Resources/Icon/NodeItem/GR/gr_20_s.png",
            "Resources/Icon/NodeItem/GR/gr_21_s.png",
            "Resources/Icon/NodeItem/GR/gr_22_s.png",
            "Resources/Icon/NodeItem/GR/gr_23_s.png",
            "Resources/Icon/NodeItem/GR/gr_24_s.png"
        };

        public static BitmapImage GetBitmapImage(GroupIconSmall.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
