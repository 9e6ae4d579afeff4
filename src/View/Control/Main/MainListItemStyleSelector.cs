/*
 * Builds a per-row WPF Style for a ListView whose rows carry a numeric ListColor and
 * ListColorHover value. SelectStyle runs for each row container: it finds the owning ListView and
 * the row's index, applies a shared template, sizing and click handlers, then adds triggers that
 * map each ListColor code to a background brush. Mouse-over triggers keyed on ListColorHover are
 * added last, so they override the ListColor background while the pointer is on the row. The
 * brushes and handlers are created once in the constructor and shared by every style this selector
 * returns.
 */
using GaldaLix.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace GaldaLix.View.Control.Main
{
    using Control = System.Windows.Controls.Control;

    public class MainListItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Background for ListColor code 1: the Evn brush goes on rows at an even index and the Odd
        /// brush on rows at an odd index, giving white and light grey stripes.
        /// </summary>
        private SolidColorBrush ListColorNonNrmEvn;  // 無指定偶数色
        private SolidColorBrush ListColorNonNrmOdd;  // 無指定奇数色

        /// <summary>
        /// Vertical gradient shown only on mouse-over when ListColorHover is 3; ListColorSelNrmOdd
        /// is the solid background for ListColor code 0.
        /// </summary>
        private Brush ListColorSelNrmEvn;  // 選択偶数色
        private SolidColorBrush ListColorSelNrmOdd;  // 選択奇数色
        /// <summary>
        /// Each category group below holds three brushes: Non for ListColor code tens+1, Sel for
        /// tens+2, and Hov for ListColorHover equal to tens. The tens digit picks the category: 10
        /// Err, 20 War, 30 Inf, 40 Dis and 50 Proc.
        /// </summary>
        private SolidColorBrush ListColorNonErr;  // Err無指定色
        private Brush ListColorHovErr; // Hover Err色
        private SolidColorBrush ListColorSelErr;  // Err選択色

        /// <summary>
        /// War group: ListColor 21 gives Non, 22 gives Sel, and hover value 20 gives Hov.
        /// </summary>
        private SolidColorBrush ListColorNonWar;  // War無指定色
        private Brush ListColorHovWar;  // Hover War色
        private SolidColorBrush ListColorSelWar;  // War選択色

        /// <summary>
        /// Inf group: ListColor 31 gives Non, 32 gives Sel, and hover value 30 gives Hov.
        /// </summary>
        private SolidColorBrush ListColorNonInf;  // Inf無指定色
        private Brush ListColorHovInf;  // Hover Inf色
        private SolidColorBrush ListColorSelInf;  // Inf選択色

        /// <summary>
        /// Dis group: ListColor 41 gives Non, 42 gives Sel, and hover value 40 gives Hov.
        /// </summary>
        private SolidColorBrush ListColorNonDis;  // Dis無指定色
        private Brush ListColorHovDis;  // Hover Dis色
        private SolidColorBrush ListColorSelDis;  // Dis選択色

        /// <summary>
        /// Proc group: ListColor 51 gives Non, 52 gives Sel, and hover value 50 gives Hov.
        /// </summary>
        private SolidColorBrush ListColorNonProc;  // Disc無指定色
        private Brush ListColorHovProc;  // Hover Disc色
        private SolidColorBrush ListColorSelProc;  // Disc選択色

        
        /// <summary>
        /// Read only in SelectStyle when it builds the IsSelected binding.
        /// </summary>
        private MainListViewMode ListViewMode;

        /// <summary>
        /// Handlers stored at construction and attached to every row through EventSetters in
        /// SelectStyle.
        /// </summary>
        private MouseButtonEventHandler previewMouseDownEventHandler;
        private MouseButtonEventHandler mouseDoubleClickEventHandler;

        /// <summary>
        /// Creates every brush once, so all rows styled by this instance share the same brush
        /// objects instead of each allocating its own.
        /// </summary>
        public MainListItemStyleSelector(MainListViewMode listViewMode, MouseButtonEventHandler prevMouseButtonDownHandler, MouseButtonEventHandler mouseDClickHandler)
        {
            // Stored before SelectStyle can run, because each style reads the mode and both
            // handlers.
            ListViewMode = listViewMode;
            previewMouseDownEventHandler += prevMouseButtonDownHandler;
            mouseDoubleClickEventHandler += mouseDClickHandler;

            ListColorNonNrmEvn = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            ListColorNonNrmOdd = new SolidColorBrush(Color.FromRgb(245, 245, 245));

            // Gradient brushes come from setGradationBrush and run from the first colour at the
            // top to the second at the bottom.
            ListColorSelNrmEvn = setGradationBrush(Color.FromRgb(205, 238, 255), Color.FromRgb(141, 203, 255));
            ListColorSelNrmOdd = new SolidColorBrush(Color.FromRgb(160, 210, 255));
            ListColorNonErr = new SolidColorBrush(Color.FromRgb(255, 150, 150));
            ListColorHovErr = setGradationBrush(Color.FromRgb(255, 205, 205), Color.FromRgb(255, 151, 153));
            ListColorSelErr = new SolidColorBrush(Color.FromRgb(255, 190, 190));

            ListColorNonWar = new SolidColorBrush(Color.FromRgb(249, 228, 142));
            ListColorHovWar = setGradationBrush(Color.FromRgb(255, 255, 203), Color.FromRgb(255, 226, 139));
            ListColorSelWar = new SolidColorBrush(Color.FromRgb(255, 240, 178));
            
            ListColorNonInf = new SolidColorBrush(Color.FromRgb(136, 227, 207));
            ListColorHovInf = setGradationBrush(Color.FromRgb(177, 255, 223), Color.FromRgb(115, 230, 192));
            ListColorSelInf = new SolidColorBrush(Color.FromRgb(160, 245, 226));
            
            ListColorNonDis = new SolidColorBrush(Color.FromRgb(200, 200, 200));
            ListColorHovDis = setGradationBrush(Color.FromRgb(230, 230, 230), Color.FromRgb(200, 200, 200));
            ListColorSelDis = new SolidColorBrush(Color.FromRgb(218, 218, 218));
            
            ListColorNonProc = new SolidColorBrush(Color.FromRgb(185, 220, 130));
            ListColorHovProc = setGradationBrush(Color.FromRgb(212, 242, 164), Color.FromRgb(178, 213, 121));
            ListColorSelProc = new SolidColorBrush(Color.FromRgb(204, 240, 145));
        }
        
        /// <summary>
        /// Called once per row container and returns a new Style each time. Row parity is read when
        /// the style is built, so the stripe reflects the row's position at that moment.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // 新規にStyle情報を設定
            Style lvItemStyle = new Style(typeof(ListViewItem));

            // On any exception the error is logged and the style built up to that point is still
            // returned, so the row keeps whatever setters and triggers were already added.
            try
            {
                // 行情報取得
                ListView lv = ItemsControl.ItemsControlFromItemContainer(container)
                                        as ListView;

                // A container that does not belong to a ListView gets the empty style and none of
                // the colouring.
                if (lv == null)
                {
                    return lvItemStyle;
                }

                // IndexFromContainer returns -1 for a container it does not know; -1 % 2 is -1 in
                // C#, so such a row takes the odd stripe colour.
                int index = lv.ItemContainerGenerator.IndexFromContainer(container);
                // 共通情報を設定

                lvItemStyle.Setters.Add(new Setter(Control.TemplateProperty, lv.Resources["ListViewItemWithoutAnyTrigger"]));

                // Both list view modes bind to the same IsSelected path. The binding is TwoWay, so
                // a click that selects the row also updates the item, and an item change also
                // selects the row.
                Binding bindingIsSelected = null;
                if (ListViewMode == MainListViewMode.ListViewFWUpdateSchedule)
                {
                    bindingIsSelected = new Binding("IsSelected");
                }
                else
                {
                    // 選択色を行クリック時に反映させる。
                    bindingIsSelected = new Binding("IsSelected");
                }
                // 互いに値を参照させる（行クリック時の変更などを反映させるため）
                bindingIsSelected.Mode = BindingMode.TwoWay;
                // 選択反映用
                lvItemStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, bindingIsSelected));
                // 行の高さ設定30
                lvItemStyle.Setters.Add(new Setter(Control.HeightProperty, (Double)30));  // 2018.09.17 修正(トレンドグラフ切り替えの時）
                //余白をいらない
                lvItemStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(0, 0, 0, 0)));

                // ItemコントローラーからはPaddingとMarginが設定できない。そのため、コントローラ上でMarginを設定していることとの兼ね合いのため-1を設定
                lvItemStyle.Setters.Add(new Setter(Control.MarginProperty, new Thickness(0, 0, 0, -1)));  // 2018.09.19 (トレンドグラフ切り替えの時）
                // Stretches cell content across the full row width.
                lvItemStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));  // 2018.09.19 (トレンドグラフ切り替えの時）
                                                                                                                               // クリック時の動作
                lvItemStyle.Setters.Add(new EventSetter(System.Windows.UIElement.PreviewMouseDownEvent, previewMouseDownEventHandler));

                // ダブルクリック時の動作
                lvItemStyle.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent, mouseDoubleClickEventHandler));

                // listColor色設定
                Binding bindingListColor = null;
                // Path is resolved against the row's DataContext, which is the list item, so the
                // item's ListColor value drives the triggers below.
                bindingListColor = new Binding("ListColor");
                // 互いに値を参照させる
                bindingListColor.Mode = BindingMode.TwoWay;

                // Copies the item's ListColor into the container's ListColorProperty, which is
                // what every Trigger below tests.
                lvItemStyle.Setters.Add(new Setter(MonitorMainListViewItem.ListColorProperty, bindingListColor));

                // 通常のみ（偶数行）
                Trigger triggerListColor0 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 0 };
                // Code 0 uses the solid selected colour regardless of row parity.
                triggerListColor0.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelNrmOdd));
                lvItemStyle.Triggers.Add(triggerListColor0);

                Trigger triggerListColor1 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 1 };
                // Example: a row at index 4 takes ListColorNonNrmEvn (white), and a row at index 5
                // takes ListColorNonNrmOdd, RGB 245,245,245.
                if (index % 2 == 0)
                {
                    triggerListColor1.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonNrmEvn));
                }
                else
                {
                    triggerListColor1.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonNrmOdd));
                }
                lvItemStyle.Triggers.Add(triggerListColor1);

                // Error色
                Trigger triggerListColor11 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 11 };
                // Code 11 paints the row with the unselected Err colour, RGB 255,150,150.
                triggerListColor11.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonErr));
                lvItemStyle.Triggers.Add(triggerListColor11);

                // War色
                Trigger triggerListColor21 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 21 };
                // Code 21 paints the row with the unselected War colour.
                triggerListColor21.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonWar));
                lvItemStyle.Triggers.Add(triggerListColor21);

                // Info色
                Trigger triggerListColor31 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 31 };
                // Code 31 paints the row with the unselected Inf colour.
                triggerListColor31.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonInf));
                lvItemStyle.Triggers.Add(triggerListColor31);

                // Disc色
                Trigger triggerListColor41 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 41 };
                // Code 41 paints the row with the unselected Dis colour.
                triggerListColor41.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonDis));
                lvItemStyle.Triggers.Add(triggerListColor41);

                // Proc色
                Trigger triggerListColor51 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 51 };
                // Code 51 paints the row with the unselected Proc colour.
                triggerListColor51.Setters.Add(new Setter(Control.BackgroundProperty, ListColorNonProc));
                lvItemStyle.Triggers.Add(triggerListColor51);

                // Error色Sel
                Trigger triggerListColor12 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 12 };
                // Codes ending in 2 choose the Sel brush of their category; for example, ListColor
                // 12 gives ListColorSelErr, RGB 255,190,190.
                triggerListColor12.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelErr));
                lvItemStyle.Triggers.Add(triggerListColor12);

                // War色Sel
                Trigger triggerListColor22 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 22 };
                // Example: ListColor 22 gives ListColorSelWar, RGB 255,240,178.
                triggerListColor22.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelWar));
                lvItemStyle.Triggers.Add(triggerListColor22);

                // Info色Sel
                Trigger triggerListColor32 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 32 };
                triggerListColor32.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelInf));
                lvItemStyle.Triggers.Add(triggerListColor32);

                // Disc色Sel
                Trigger triggerListColor42 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 42 };
                triggerListColor42.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelDis));
                lvItemStyle.Triggers.Add(triggerListColor42);

                // Proc色Sel
                Trigger triggerListColor52 = new Trigger { Property = MonitorMainListViewItem.ListColorProperty, Value = 52 };
                triggerListColor52.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelProc));
                lvItemStyle.Triggers.Add(triggerListColor52);


                // listColorHover色設定
                Binding bindingListColorHover = null;
                // A second value on the item, independent of ListColor, that chooses the
                // mouse-over colour.
                bindingListColorHover = new Binding("ListColorHover");
                // 互いに値を参照させる
                bindingListColorHover.Mode = BindingMode.TwoWay;

                // Copies the item's ListColorHover into the container property that the
                // MultiTriggers test.
                lvItemStyle.Setters.Add(new Setter(MonitorMainListViewItem.ListColorHoverProperty, bindingListColorHover));

                // マウスオーバー
                MultiTrigger multiTriggerOverListColor0 = new MultiTrigger();

                // A MultiTrigger fires only when every condition holds, so the pointer must be
                // over the row and ListColorHover must equal 3.
                multiTriggerOverListColor0.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                multiTriggerOverListColor0.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 3));
                // Shows the blue gradient on mouse-over. Any ListColorHover value not listed here
                // (3, 10, 20, 30, 40 or 50) gives no hover change, and the ListColor background
                // stays.
                multiTriggerOverListColor0.Setters.Add(new Setter(Control.BackgroundProperty, ListColorSelNrmEvn));

                // These MultiTriggers are added after all ListColor triggers. When both set
                // Background, the later trigger in the collection wins, so the hover colour shows
                // while the pointer is over the row.
                lvItemStyle.Triggers.Add(multiTriggerOverListColor0);

                // マウスオーバー_Error
                MultiTrigger multiTriggerOverListColorErr = new MultiTrigger();

                multiTriggerOverListColorErr.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                // Example: ListColorHover 10 with the pointer on the row shows the Err gradient
                // from RGB 255,205,205 at the top to 255,151,153 at the bottom.
                multiTriggerOverListColorErr.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 10));
                multiTriggerOverListColorErr.Setters.Add(new Setter(Control.BackgroundProperty, ListColorHovErr));

                lvItemStyle.Triggers.Add(multiTriggerOverListColorErr);

                // マウスオーバー_War
                MultiTrigger multiTriggerOverListColorWar = new MultiTrigger();

                multiTriggerOverListColorWar.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                // Hover value 20 selects the War gradient.
                multiTriggerOverListColorWar.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 20));
                multiTriggerOverListColorWar.Setters.Add(new Setter(Control.BackgroundProperty, ListColorHovWar));

                lvItemStyle.Triggers.Add(multiTriggerOverListColorWar);

                // マウスオーバー_Info
                MultiTrigger multiTriggerOverListColorInf = new MultiTrigger();

                multiTriggerOverListColorInf.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                // Hover value 30 selects the Inf gradient.
                multiTriggerOverListColorInf.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 30));
                multiTriggerOverListColorInf.Setters.Add(new Setter(Control.BackgroundProperty, ListColorHovInf));

                lvItemStyle.Triggers.Add(multiTriggerOverListColorInf);

                // マウスオーバー_Dis
                MultiTrigger multiTriggerOverListColorDis = new MultiTrigger();

                multiTriggerOverListColorDis.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                // Hover value 40 selects the Dis gradient.
                multiTriggerOverListColorDis.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 40));
                multiTriggerOverListColorDis.Setters.Add(new Setter(Control.BackgroundProperty, ListColorHovDis));

                lvItemStyle.Triggers.Add(multiTriggerOverListColorDis);

                // マウスオーバー_Proc
                MultiTrigger multiTriggerOverListColorProc = new MultiTrigger();

                multiTriggerOverListColorProc.Conditions.Add(new Condition(UIElement.IsMouseOverProperty, true));
                // Hover value 50 selects the Proc gradient.
                multiTriggerOverListColorProc.Conditions.Add(new Condition(MonitorMainListViewItem.ListColorHoverProperty, 50));
                multiTriggerOverListColorProc.Setters.Add(new Setter(Control.BackgroundProperty, ListColorHovProc));

                lvItemStyle.Triggers.Add(multiTriggerOverListColorProc);
            }
            catch (Exception ex)
            {
                // Logged under the view log type at error level; the exception is not rethrown, so
                // the ListView keeps generating rows.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "MainListView Error", ex);
            }
            
            // Reached both after a normal build and after a caught exception.
            return lvItemStyle;
        }

        /// <summary>
        /// Returns a two-stop vertical gradient: both points sit at the horizontal centre (x 0.5),
        /// so colour changes only from top (y 0, colStart) to bottom (y 1, colEnd).
        /// </summary>
        private Brush setGradationBrush(Color colStart, Color colEnd)
        {
            // Points are in the brush's default relative units, so the gradient scales to the full
            // height of each row whatever its pixel size.
            return new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0.0),
                EndPoint = new Point(0.5, 1.0),
                GradientStops =
                                    {
                                        new GradientStop(colStart, 0.0),
                                        new GradientStop(colEnd, 1.0)
                                    }
            };
        }

    }
}
