/*
 * Maps six group values to large framed icon images in three variants, Normal, Error and Warning,
 * each held by its own static class with the same shape. In each class the enum value is cast to
 * int and used as an index into a list of resource paths, so enum order and list order must match.
 * A parallel bitmap list is built once, during type initialization, from those paths with a "../"
 * prefix. GetBitmapImage instead builds a fresh image from whatever prefix the caller passes.
 */
namespace GaldaLix.ViewModel.ResourceCollection
{
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The enum values 0 to 5 double as list indexes. Adding a member needs a matching path entry,
    /// or looking it up throws ArgumentOutOfRangeException.
    /// </summary>
    public static class GroupIconLargeFramedNormal
    {
        public enum Type
        {
            Group1 = 0,
            Group2 = 1,
            Group3 = 2,
            Group4 = 3,
            Group5 = 4,
            Group6 = 5
        }

        /// <summary>
        /// Static field initializers run in textual order, so this list must stay above bitmapList,
        /// which reads it. Moved below, pathList would still be null when bitmapList is built.
        /// </summary>
        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/GR/grfr_01_l_nml.png",
            "Resources/Icon/NodeItem/GR/grfr_02_l_nml.png",
            "Resources/Icon/NodeItem/GR/grfr_03_l_nml.png",
            "Resources/Icon/NodeItem/GR/grfr_04_l_nml.png",
            "Resources/Icon/NodeItem/GR/grfr_05_l_nml.png",
            "Resources/Icon/NodeItem/GR/grfr_06_l_nml.png"
        };

        /// <summary>
        /// Entry i is built from pathList[i] with a "../" prefix as a relative Uri. These instances
        /// are shared by every caller of GetBitmapImages.
        /// </summary>
        private static List<BitmapImage> bitmapList = new List<BitmapImage>
        {
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group1] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group2] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group3] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group4] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group5] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group6] ,System.UriKind.Relative))
        };

        /// <summary>
        /// Returns the stored list itself, not a copy. A caller that edits it changes what
        /// GetBitmapImage resolves afterwards, but not the already built bitmapList.
        /// </summary>
        public static List<string> GetPaths()
        {
            return pathList;
        }

        /// <summary>
        /// Returns the same shared instance as the field, built only with the fixed "../" prefix.
        /// </summary>
        public static List<BitmapImage> GetBitmapImages()
        {
            return bitmapList;
        }

        /// <summary>
        /// Makes a new BitmapImage on each call rather than reusing bitmapList, so the prefix can
        /// vary. For example, Group3 with the default prefix casts to index 2 and yields
        /// "../Resources/Icon/NodeItem/GR/grfr_03_l_nml.png".
        /// </summary>
        public static BitmapImage GetBitmapImage(Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }

    /// <summary>
    /// Same layout as GroupIconLargeFramedNormal, with paths ending in _l_err.png. Its Type enum is
    /// a separate type, so values from the other classes do not convert to it implicitly.
    /// </summary>
    public static class GroupIconLargeFramedError
    {
        public enum Type
        {
            Group1 = 0,
            Group2 = 1,
            Group3 = 2,
            Group4 = 3,
            Group5 = 4,
            Group6 = 5
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/GR/grfr_01_l_err.png",
            "Resources/Icon/NodeItem/GR/grfr_02_l_err.png",
            "Resources/Icon/NodeItem/GR/grfr_03_l_err.png",
            "Resources/Icon/NodeItem/GR/grfr_04_l_err.png",
            "Resources/Icon/NodeItem/GR/grfr_05_l_err.png",
            "Resources/Icon/NodeItem/GR/grfr_06_l_err.png"
        };

        private static List<BitmapImage> bitmapList = new List<BitmapImage>
        {
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group1] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group2] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group3] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group4] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group5] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group6] ,System.UriKind.Relative))
        };

        public static List<string> GetPaths()
        {
            return pathList;
        }

        public static List<BitmapImage> GetBitmapImages()
        {
            return bitmapList;
        }

        public static BitmapImage GetBitmapImage(Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }

    /// <summary>
    /// Same layout again, with _l_war.png paths. The index rules and initializer order are those
    /// described for the Normal class.
    /// </summary>
    public static class GroupIconLargeFramedWarning
    {
        public enum Type
        {
            Group1 = 0,
            Group2 = 1,
            Group3 = 2,
            Group4 = 3,
            Group5 = 4,
            Group6 = 5
        }

        private static List<string> pathList = new List<string>
        {
            "Resources/Icon/NodeItem/GR/grfr_01_l_war.png",
            "Resources/Icon/NodeItem/GR/grfr_02_l_war.png",
            "Resources/Icon/NodeItem/GR/grfr_03_l_war.png",
            "Resources/Icon/NodeItem/GR/grfr_04_l_war.png",
            "Resources/Icon/NodeItem/GR/grfr_05_l_war.png",
            "Resources/Icon/NodeItem/GR/grfr_06_l_war.png"
        };

        private static List<BitmapImage> bitmapList = new List<BitmapImage>
        {
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group1] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group2] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group3] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group4] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group5] ,System.UriKind.Relative)),
            new BitmapImage(new System.Uri("../" + pathList[(int)Type.Group6] ,System.UriKind.Relative))
        };

        public static List<string> GetPaths()
        {
            return pathList;
        }

        public static List<BitmapImage> GetBitmapImages()
        {
            return bitmapList;
        }

        public static BitmapImage GetBitmapImage(Type icon, string str = "../")
        {
            return new BitmapImage(new System.Uri(str + pathList[(int)icon], System.UriKind.Relative));
        }
    }
}
