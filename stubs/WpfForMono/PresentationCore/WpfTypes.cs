// Stand-in for WPF's PresentationCore (a renderer Mono doesn't have), copied beside the tests only and never
// referenced by the program: it holds the few plain types the view-model classes (NodeItemData and its
// icons) touch when they load, so that the model can run under Mono. It draws nothing.
namespace System.Windows.Media
{
    public class ImageSource { }
    public class Brush { }
    public struct Color { }
    public static class Colors { public static Color Transparent { get { return new Color(); } } }
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : System.Windows.Media.ImageSource { }
    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(System.Uri uri) { }
    }
}

namespace System.Windows
{
    public enum Visibility { Visible, Hidden, Collapsed }
    public enum TextWrapping { WrapWithOverflow, NoWrap, Wrap }
    public enum TextTrimming { None, CharacterEllipsis, WordEllipsis }
}
