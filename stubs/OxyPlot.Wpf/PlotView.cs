// Stand-in for OxyPlot.Wpf (the WPF renderer of OxyPlot, not served as a package).
// PlotView shows a real OxyPlot.Core PlotModel: it attaches itself to the model as its view,
// lets the model update and lay itself out, and draws what the model renders through a small
// render context over WPF's DrawingContext. No mouse/keyboard interaction, tracker or zoom box.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
[assembly: XmlnsPrefix("http://oxyplot.org/wpf", "oxy")]

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Control that displays a PlotModel.
    /// </summary>
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(PlotModel), typeof(PlotView),
                new PropertyMetadata(null, (d, e) => ((PlotView)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        public static readonly DependencyProperty ControllerProperty =
            DependencyProperty.Register(nameof(Controller), typeof(IPlotController), typeof(PlotView), new PropertyMetadata(null));

        private bool updateDataPending = true;

        public PlotModel Model
        {
            get { return (PlotModel)this.GetValue(ModelProperty); }
            set { this.SetValue(ModelProperty, value); }
        }

        public IPlotController Controller
        {
            get { return (IPlotController)this.GetValue(ControllerProperty); }
            set { this.SetValue(ControllerProperty, value); }
        }

        public PlotModel ActualModel => this.Model;

        Model IView.ActualModel => this.Model;

        public IController ActualController => this.Controller;

        public OxyRect ClientArea => new OxyRect(0, 0, this.ActualWidth, this.ActualHeight);

        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            if (oldModel != null)
            {
                ((IPlotModel)oldModel).AttachPlotView(null);
            }
            if (newModel != null)
            {
                ((IPlotModel)newModel).AttachPlotView(this);
            }
            this.InvalidatePlot(true);
        }

        public void InvalidatePlot(bool updateData = true)
        {
            this.updateDataPending |= updateData;
            if (this.Dispatcher.CheckAccess())
            {
                this.InvalidateVisual();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(this.InvalidateVisual));
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            PlotModel model = this.Model;
            if (model == null || this.ActualWidth <= 0 || this.ActualHeight <= 0)
            {
                return;
            }
            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Update(this.updateDataPending);
                this.updateDataPending = false;
                var rc = new DrawingRenderContext(drawingContext);
                ((IPlotModel)model).Render(rc, new OxyRect(0, 0, this.ActualWidth, this.ActualHeight));
                rc.CleanUp();
            }
        }

        public void HideTracker() { }

        public void HideZoomRectangle() { }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        public void SetCursorType(CursorType cursorType) { }

        public void ShowTracker(TrackerHitResult trackerHitResult) { }

        public void ShowZoomRectangle(OxyRect rectangle) { }
    }

    /// <summary>
    /// Render context drawing OxyPlot primitives onto a WPF DrawingContext.
    /// </summary>
    internal class DrawingRenderContext : RenderContextBase
    {
        private readonly DrawingContext dc;
        private int clips;

        public DrawingRenderContext(DrawingContext dc)
        {
            this.dc = dc;
            this.RendersToScreen = true;
        }

        private static Color ToColor(OxyColor c) => Color.FromArgb(c.A, c.R, c.G, c.B);

        private static Brush ToBrush(OxyColor c) => c.IsVisible() ? new SolidColorBrush(ToColor(c)) : null;

        private static Pen ToPen(OxyColor c, double thickness, double[] dashArray)
        {
            if (!c.IsVisible() || thickness <= 0)
            {
                return null;
            }
            var pen = new Pen(new SolidColorBrush(ToColor(c)), thickness);
            if (dashArray != null && dashArray.Length > 0)
            {
                pen.DashStyle = new DashStyle(dashArray.Select(d => d / thickness), 0);
            }
            return pen;
        }

        private static Geometry ToGeometry(IList<ScreenPoint> points, bool closed)
        {
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(points[0].X, points[0].Y), closed, closed);
                ctx.PolyLineTo(points.Skip(1).Select(p => new Point(p.X, p.Y)).ToList(), true, false);
            }
            geometry.Freeze();
            return geometry;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter)
        {
            Pen pen = ToPen(stroke, thickness, dashArray);
            if (pen == null || points == null || points.Count < 2)
            {
                return;
            }
            this.dc.DrawGeometry(null, pen, ToGeometry(points, false));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter)
        {
            if (points == null || points.Count < 2)
            {
                return;
            }
            this.dc.DrawGeometry(ToBrush(fill), ToPen(stroke, thickness, dashArray), ToGeometry(points, true));
        }

        public override void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            var center = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            this.dc.DrawEllipse(ToBrush(fill), ToPen(stroke, thickness, null), center, rect.Width / 2, rect.Height / 2);
        }

        public override void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            this.dc.DrawRectangle(ToBrush(fill), ToPen(stroke, thickness, null), new Rect(rect.Left, rect.Top, rect.Width, rect.Height));
        }

        private static FormattedText Format(string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight)
        {
            var typeface = new Typeface(new FontFamily(fontFamily ?? "Segoe UI"), FontStyles.Normal,
                FontWeight.FromOpenTypeWeight((int)Math.Max(1, Math.Min(999, fontWeight))), FontStretches.Normal);
            return new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                typeface, fontSize > 0 ? fontSize : 10, ToBrush(fill) ?? Brushes.Black, 1.0);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily = null, double fontSize = 10, double fontWeight = 500, double rotation = 0, HorizontalAlignment halign = HorizontalAlignment.Left, VerticalAlignment valign = VerticalAlignment.Top, OxySize? maxSize = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            FormattedText ft = Format(text, fill, fontFamily, fontSize, fontWeight);
            double dx = halign == HorizontalAlignment.Center ? -ft.Width / 2 : halign == HorizontalAlignment.Right ? -ft.Width : 0;
            double dy = valign == VerticalAlignment.Middle ? -ft.Height / 2 : valign == VerticalAlignment.Bottom ? -ft.Height : 0;
            this.dc.PushTransform(new TranslateTransform(p.X, p.Y));
            if (Math.Abs(rotation) > double.Epsilon)
            {
                this.dc.PushTransform(new RotateTransform(rotation));
            }
            this.dc.DrawText(ft, new Point(dx, dy));
            if (Math.Abs(rotation) > double.Epsilon)
            {
                this.dc.Pop();
            }
            this.dc.Pop();
        }

        public override OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 500)
        {
            if (string.IsNullOrEmpty(text))
            {
                return OxySize.Empty;
            }
            FormattedText ft = Format(text, OxyColors.Black, fontFamily, fontSize, fontWeight);
            return new OxySize(ft.Width, ft.Height);
        }

        public override int ClipCount => this.clips;

        public override void PushClip(OxyRect clippingRect)
        {
            this.dc.PushClip(new RectangleGeometry(new Rect(clippingRect.Left, clippingRect.Top, clippingRect.Width, clippingRect.Height)));
            this.clips++;
        }

        public override void PopClip()
        {
            if (this.clips > 0)
            {
                this.dc.Pop();
                this.clips--;
            }
        }
    }
}
