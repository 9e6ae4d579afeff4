// Stand-in for WPF's PresentationFramework (a host Mono doesn't have), copied beside the tests only and never
// referenced by the program: no application runs in a test, so there is no current one. Thickness is the plain
// margin value the check tree items (CheckableTreeViewModel) hold; it lays out nothing.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get { return null; } }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }
}
