using System.Windows;
using System.Windows.Controls;

namespace GaldaLix.View.Control.Main
{
    /// <summary>
    /// メインリストの行。行の色指定（ListColorParams の値）を添付プロパティで持ち、
    /// MainListItemStyleSelector のトリガーが背景色を切り替える。
    /// </summary>
    public class MonitorMainListViewItem : ListViewItem
    {
        public static readonly DependencyProperty ListColorProperty =
            DependencyProperty.RegisterAttached("ListColor", typeof(int), typeof(MonitorMainListViewItem), new FrameworkPropertyMetadata(-1));

        public static readonly DependencyProperty ListColorHoverProperty =
            DependencyProperty.RegisterAttached("ListColorHover", typeof(int), typeof(MonitorMainListViewItem), new FrameworkPropertyMetadata(-1));

        public static int GetListColor(DependencyObject obj)
        {
            return (int)obj.GetValue(ListColorProperty);
        }

        public static void SetListColor(DependencyObject obj, int value)
        {
            obj.SetValue(ListColorProperty, value);
        }

        public static int GetListColorHover(DependencyObject obj)
        {
            return (int)obj.GetValue(ListColorHoverProperty);
        }

        public static void SetListColorHover(DependencyObject obj, int value)
        {
            obj.SetValue(ListColorHoverProperty, value);
        }
    }
}
