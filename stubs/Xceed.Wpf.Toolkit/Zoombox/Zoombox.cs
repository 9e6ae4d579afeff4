// Stand-in for the Extended WPF Toolkit's Zoombox (Xceed.Wpf.Toolkit, not served as a package).
// The program names the namespace and uses the control only as a content host (IsEnabled), so
// this is a plain content control.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    public class Zoombox : ContentControl
    {
    }
}
