/*
 * Holds fourteen medium projector icon paths indexed by ProjectorIconMedium.Type and a BitmapImage
 * for each, built once when the class is first used. GetPaths and GetBitmapImages return those
 * shared lists themselves rather than copies. GetBitmapImage builds a new image per call by
 * joining a prefix, "../" by default, to the chosen path. The cached images use the bare paths
 * with no prefix, so the two can name different relative locations.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// グループ配下に登録するプロジェクタアイコンの表現と扱い
    /// </summary>
    public static class ProjectorIconMedium
    {
        // グループに登録するプロジェクタアイコン
        public enum Type
        {
            /// <summary>
            /// Each value is the list index of its file, so Projector14 = 13 selects pj_14_m.png,
            /// the last of fourteen entries.
            /// </summary>
            Projector1 = 0,
            Projector2 = 1,
            Projector3 = 2,
            Projector4 = 3,
            Projector5 = 4,
            Projector6 = 5,
            Projector7 = 6,
            Projector8 = 7,
            Projector9 = 8,
            Projector10 = 9,
            Projector11 = 10,
            Projector12 = 11,
            Projector13 = 12,
            Projector14 = 13
        }

        /// <summary>
        /// Must stay above bitmapList: static initializers run in textual order and bitmapList
        /// reads this list, which would otherwise still be null.
        /// </summary>
        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/PJ/pj_01_m.png",
            "Resources/Icon/NodeItem/PJ/pj_02_m.png",
            "Resources/Icon/NodeItem/PJ/pj_03_m.png",
            "Resources/Icon/NodeItem/PJ/pj_04_m.png",
            "Resources/Icon/NodeItem/PJ/pj_05_m.png",
            "Resources/Icon/NodeItem/PJ/pj_06_m.png",
            "Resources/Icon/NodeItem/PJ/pj_07_m.png",
            "Resources/Icon/NodeItem/PJ/pj_08_m.png",
            "Resources/Icon/NodeItem/PJ/pj_09_m.png",
            "Resources/Icon/NodeItem/PJ/pj_10_m.png",
            "Resources/Icon/NodeItem/PJ/pj_11_m.png",
            "Resources/Icon/NodeItem/PJ/pj_12_m.png",
            "Resources/Icon/NodeItem/PJ/pj_13_m.png",
            "Resources/Icon/NodeItem/PJ/pj_14_m.png"
        };

        public static List<string> GetPaths()
        {
            return pathList;
        }

        /// <summary>
        /// One entry per enum value in the same order, so GetBitmapImages()[(int)type] gives the
        /// cached image for that type.
        /// </summary>
        private static List<BitmapImage> bitmapList = new List<BitmapImage>{
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector1], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector2], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector3], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector4], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector5], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector6], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector7], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector8], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector9], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector10], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector11], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector12], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector13], System.UriKind.Relative)),
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector14], System.UriKind.Relative))
        };

        public static List<BitmapImage> GetBitmapImages()
        {
            return bitmapList;
        }

        /// <summary>
        /// The enum value indexes pathList directly; a value outside 0 to 13 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static BitmapImage GetBitmapImage(ProjectorIconMedium.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
