/*
 * Gives the single small projector icon as a relative path, as a cached BitmapImage built from the
 * bare path, or as a fresh BitmapImage with a prefix that defaults to "../".
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GaldaLix.ViewModel.ResourceCollection
{
    /// <summary>
    /// グループ配下に登録するプロジェクタアイコンの表現と扱い
    /// </summary>
    public static class ProjectorIconSmall
    {
        // グループに登録するプロジェクタアイコン
        public enum Type
        {
            Projector1 = 0
        }

        /// <summary>
        /// Must stay above bitmapList, whose initializer reads it; static initializers run in
        /// textual order.
        /// </summary>
        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/PJ/pj_01_s.png"
        };
                
        public static List<string> GetPaths()
        {
            return pathList;
        }

        private static List<BitmapImage> bitmapList = new List<BitmapImage>{
            new BitmapImage(new System.Uri(pathList[(int)Type.Projector1], System.UriKind.Relative)),
        };

        public static List<BitmapImage> GetBitmapImages()
        {
            return bitmapList;
        }

        /// <summary>
        /// Only index 0 exists; any other cast value throws ArgumentOutOfRangeException.
        /// </summary>
        public static BitmapImage GetBitmapImage(ProjectorIconSmall.Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
