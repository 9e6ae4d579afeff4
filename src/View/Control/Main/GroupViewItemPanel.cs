using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GaldaLix.View.Main
{
    /// <summary>
    /// グループビューのアイテムパネル
    /// ・各アイテムをノードの座標（Left / Top）に配置する
    /// ・グループと配下のアイテムを線で結ぶ
    /// </summary>
    public class GroupViewItemPanel : Panel
    {
        /// <summary>
        /// ドラッグ状態
        /// </summary>
        public enum DragStatus
        {
            Non,
            Start,
            Run,
            End,
        }

        // 線の描画対象
        private List<NodeItemData> items = new List<NodeItemData>();

        // 線を描く領域
        private Size lineArea = new Size();

        // ドラッグ状態（ドラッグ中の線は薄く描く）
        private DragStatus dragStatus = DragStatus.Non;

        private static readonly Pen LinePen = CreatePen(Color.FromRgb(128, 128, 128));
        private static readonly Pen LinePenDrag = CreatePen(Color.FromRgb(200, 200, 200));

        private static Pen CreatePen(Color color)
        {
            Pen pen = new Pen(new SolidColorBrush(color), 1.0);
            pen.Freeze();
            return pen;
        }

        /// <summary>
        /// 線を更新する
        /// </summary>
        /// <param name="nodes">グループビューに表示しているノード</param>
        /// <param name="size">線を描く領域</param>
        /// <param name="status">ドラッグ状態</param>
        public void Update(ObservableCollection<NodeItemData> nodes, Size size, DragStatus status)
        {
            items = (nodes == null) ? new List<NodeItemData>() : nodes.ToList();
            lineArea = size;
            dragStatus = status;
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size result = new Size(lineArea.Width, lineArea.Height);
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                NodeItemData node = (child as FrameworkElement)?.DataContext as NodeItemData;
                if (node == null)
                {
                    continue;
                }
                result.Width = System.Math.Max(result.Width, node.Left + child.DesiredSize.Width);
                result.Height = System.Math.Max(result.Height, node.Top + child.DesiredSize.Height);
            }
            return result;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                NodeItemData node = (child as FrameworkElement)?.DataContext as NodeItemData;
                Point pos = (node == null) ? new Point() : new Point(node.Left, node.Top);
                child.Arrange(new Rect(pos, child.DesiredSize));
                if (node != null)
                {
                    Panel.SetZIndex(child, node.ZIndex);
                }
            }
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            Pen pen = (dragStatus == DragStatus.Start || dragStatus == DragStatus.Run) ? LinePenDrag : LinePen;
            foreach (NodeItemData node in items)
            {
                // グループ内に表示されている子から親（グループ）へ線を引く
                NodeItemData parent = node.Parent;
                if (parent == null || parent.Kind != MonitorItemKind.Group)
                {
                    continue;
                }
                if (node.VisibilityGroupView != Visibility.Visible || parent.VisibilityGroupView != Visibility.Visible)
                {
                    continue;
                }
                dc.DrawLine(pen,
                    new Point(parent.GroupViewIconCenterX, parent.GroupViewIconCenterY),
                    new Point(node.GroupViewIconCenterX, node.GroupViewIconCenterY));
            }
        }
    }
}
