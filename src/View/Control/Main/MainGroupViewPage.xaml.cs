/*
 * Shows projector and group items at absolute Left/Top positions on a canvas inside a scroll
 * viewer, and handles their selection, dragging, rectangle selection, zoom-dependent sizing and
 * context menus. Mouse and touch handlers on the items and on the list all lead into a few shared
 * routines: ChangeSelectItem and ShiftRangeSelect for clicks, ItemDragPre, ItemDrag and
 * ItemDragEnd for moving, and BeforeRangeSelectStart, RangeSelectStart, RangeSelectChange and
 * RangeSelectEnd for the rubber-band rectangle. Touch input is limited to one finger through
 * firstTouchID, which the list's preview touch-down claims and the touch-up handlers release.
 * After any layout change, UpdateSize recomputes the canvas and line-panel size from the visible
 * items, and UpdateLines asks GroupViewItemPanel to redraw its lines. Menu clicks are routed by
 * comparing the clicked header text with the view model's labels, and the work is handed to the
 * hosting MainWindow.
 */
using GaldaLix.Model.Data;
using info = GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using GaldaLix.View.Main;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using GaldaLix.Common;


namespace GaldaLix.View.Control.Main
{
    /// <summary>
    /// MainGroupViewPage.xaml の相互作用ロジック
    /// </summary>
    public partial class MainGroupViewPage : Page
    {
        //ビューモデル
        private MainGroupViewPageViewModel viewmodel;
        /// <summary>
        /// Hosting window, resolved from the visual tree in Page_Loaded and fetched again before
        /// zoom and selection calls; ContextMenu_Click does nothing while this is still null.
        /// </summary>
        private MainWindow main;

        /// <summary>
        /// Canvas size last applied by UpdateSize, in unscaled item units; UpdateSize compares the
        /// new size with it to report whether anything changed.
        /// </summary>
        private Size sizePage;
        /// <summary>
        /// Extent of the visible items, that is, the largest Left+width and Top+height. It is
        /// recomputed only when UpdateSize is passed true, and it is also the default size
        /// UpdateLines hands to the line panel.
        /// </summary>
        private Size sizeItemsSpace;
        /// <summary>
        /// True from the first ItemDrag movement until ItemDragEnd. While it is set, a Ctrl
        /// mouse-up does not toggle selection, so releasing a Ctrl drag leaves the selection
        /// unchanged.
        /// </summary>
        private bool dragFlg = false;
        /// <summary>
        /// Item pressed with Ctrl or touched by the first finger. When a drag begins, ItemDrag
        /// selects it so that it moves together with the rest of the selection; it is cleared on
        /// mouse up and touch up.
        /// </summary>
        private ListBoxItem downEventItem = null;

        /// <summary>
        /// Marks "no finger tracked"; a new touch can claim firstTouchID only while it holds this
        /// value.
        /// </summary>
        private const int DEFAULT_TOUCH_ID = -1;
        /// <summary>
        /// Id of the finger that began the current touch interaction. Every touch handler ignores
        /// all other ids, so a second finger cannot start a drag or a selection.
        /// </summary>
        private int firstTouchID = DEFAULT_TOUCH_ID;
        /// <summary>
        /// Zoom factor. Item coordinates are never scaled, so viewport sizes are divided by it
        /// before they are compared with item positions; for example, 800 pixels at Scale 2 covers
        /// 400 item units.
        /// </summary>
        public double Scale = 1;    //拡大縮小

        /// <summary>
        /// True between RangeSelectStart and RangeSelectEnd. ItemDragPre clears it, so an item drag
        /// and a rectangle selection never run at the same time.
        /// </summary>
        private bool rangeSelectFlg = false;
        /// <summary>
        /// Selection taken at press time when Ctrl or Shift is held, and empty otherwise.
        /// RangeSelectChange uses it to decide which items outside the rectangle keep or regain
        /// their selection.
        /// </summary>
        private List<NodeItemData> BeforeSelectedItems = new List<NodeItemData>();
        /// <summary>
        /// Items whose selection was last changed by a click or a rectangle; ShiftRangeSelect uses
        /// them as the anchor when there is no current selection.
        /// </summary>
        private List<NodeItemData> LastSelectChangedItems = new List<NodeItemData>();
        /// <summary>
        /// Point where the rectangle selection was pressed, in DragList coordinates;
        /// RangeSelectChange measures its threshold and builds the rectangle from it.
        /// </summary>
        private Point pointStartRangeSelect = new Point();

        /// <summary>
        /// Manipulation origin when a touch drag starts; Thumb_ManipulationDelta measures the start
        /// threshold from here.
        /// </summary>
        private Point pointStartDrag = new Point();
        /// <summary>
        /// Set when a touch manipulation starts, so that Thumb_DragDelta ignores deltas until the
        /// touch threshold has been passed; ItemDragEnd clears it.
        /// </summary>
        private bool touchDragMode = false;
        /// <summary>
        /// Becomes true once the touch has moved far enough to count as a drag; until then, neither
        /// drag path moves any item.
        /// </summary>
        private bool touchDragStartFlg = false;

        /// <summary>
        /// Values stored in each context-menu item's Tag. ContextMenu_Click chooses its action by
        /// the Header text, not by this value.
        /// </summary>
        public enum MenuID
        {
            Property,
            Web,
            Update,
            MonitorEnable,
            MonitorDisable,
            Delete,
            Store,
            Restore,
            Restructure,
            WebCamera,
            AutoCorrection,
            ColorCalibration,
            ScreenMatching,
            LightSource,//未使用
            RefreshCancel,
            TempGraph,
            Projector,
            ProjectorAdd,
            GroupAdd,
            ReleaseNote,
            UpdateInfo,
            ReplaceEquipment,
            FWLicense,
        }

        /// <summary>
        /// Creates the view model as DataContext, then sets the page's FlowDirection from the
        /// current language ID.
        /// </summary>
        public MainGroupViewPage()
        {
            InitializeComponent();

            //ビューモデルインスタンスを生成
            viewmodel = new MainGroupViewPageViewModel();
            //ビューモデルをDataContextに指定
            this.DataContext = viewmodel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The window can be found only after the page is in a window's visual tree, which is
            // why it is looked up here and not in the constructor.
            main = this.getMainWindow();

            // Recomputes the item extent (true) before the lines are drawn, because UpdateLines
            // uses that extent as its default size.
            this.UpdateSize(true);
            this.UpdateLines(GroupViewItemPanel.DragStatus.Non);
        }

        /// <summary>
        /// Casts whatever window holds the page to MainWindow, so the page must be hosted in that
        /// window type.
        /// </summary>
        private MainWindow getMainWindow()
        {
            return (MainWindow)Window.GetWindow(this);
        }





        /// <summary>
        /// アイテムのマウスダウンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // The test is for Ctrl alone; Ctrl+Shift or Shift still goes through
                // ChangeSelectItem here. A Ctrl-only press defers its toggle to mouse up, so a
                // Ctrl drag can move the selection without flipping the pressed item.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    // A ClickCount above 1 is treated as a double click, which opens properties or
                    // expands/collapses a group inside ChangeSelectItem.
                    ChangeSelectItem(sender, e.ClickCount > 1);
                }
                else
                {
                    ListBoxItem item = sender as ListBoxItem;
                    if (item != null)
                    {
                        downEventItem = item;
                    }
                }
            }
            else if(e.ChangedButton == MouseButton.Right)
            {
                //右クリックの場合は選択解除しない
                ListBoxItem item = sender as ListBoxItem;
                // A right-click on an unselected item clears the other items so the menu applies
                // to that item alone; a right-click on an item that is already selected keeps the
                // whole selection for the menu. GroupViewPage_ContextMenuOpening then selects the
                // item itself.
                if (item != null)
                {
                    if (item.IsSelected == false)
                    {
                        DragList.SelectedItems.Clear();
                    }
                }
            }
        }


        /// <summary>
        /// アイテムのタッチダウンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Only the tracked finger counts. Selection is not changed on touch down; the item is
            // only remembered for ItemDrag.
            if (this.firstTouchID != e.TouchDevice.Id) { return; }
            
            ListBoxItem item = sender as ListBoxItem;
            if (item != null)
            {
                downEventItem = item;
            }
        }

        /// <summary>
        /// Touches from any other finger are marked handled, so they stop here and go no further
        /// along the route.
        /// </summary>
        private void Thumb_TouchDown(object sender, TouchEventArgs e)
        {
            //1番目に触れた指以外は扱わない
            if (this.firstTouchID != e.TouchDevice.Id)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// アイテムのマウスアップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Completes the Ctrl toggle deferred at mouse down, and only when no drag took place.
            if (dragFlg == false && Keyboard.Modifiers == ModifierKeys.Control)
            {
                this.ChangeSelectItem(sender);
            }
            downEventItem = null;
        }


        /// <summary>
        /// アイテムのタッチアップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Releases the finger claim so that the next touch can become the tracked one.
            if (this.firstTouchID != e.TouchDevice.Id) { return; }

            downEventItem = null;
            this.firstTouchID = DEFAULT_TOUCH_ID;
        }


        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.ItemDragPre();
        }

        private void Thumb_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // Mouse drags and touch manipulations share ItemDragPre, which cancels a pending
            // rectangle selection before any item moves.
            this.ItemDragPre();

            //タッチ操作の場合
            this.touchDragMode = true;
            // Resets the threshold state for each new manipulation; the drag really starts only in
            // Thumb_ManipulationDelta.
            this.touchDragStartFlg = false;
            pointStartDrag = e.ManipulationOrigin;
        }



        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //タッチ操作のドラッグ開始移動前チェック
            if (this.touchDragMode == true && this.touchDragStartFlg == false)
            {
                return;
            }

            this.ItemDrag(sender as Thumb, e.HorizontalChange, e.VerticalChange);
        }

        private void Thumb_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (this.touchDragStartFlg == false)
            {
                // Uses the sum of the absolute X and Y offsets from the start. For example, a move
                // of 3 by 3 gives 6, which is not under 5, so the drag starts; a move of 2 by 2
                // gives 4 and is swallowed.
                double distanceX = Math.Abs(e.ManipulationOrigin.X - pointStartDrag.X);
                double distanceY = Math.Abs(e.ManipulationOrigin.Y - pointStartDrag.Y);
                double distance2 = distanceX + distanceY;

                //移動量が5未満の場合は何もしない
                if (distance2 < 5)
                {
                    e.Handled = true;
                    return;
                }
                this.touchDragStartFlg = true;
            }
            
            // After the threshold, every later delta moves the selection by this step's
            // translation only, not by the total since the start.
            this.ItemDrag(sender as Thumb, e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
        }

        /// <summary>
        /// アイテムのドラッグ終了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Mouse and touch drags both end in ItemDragEnd, which normalizes positions and
            // refreshes size and lines.
            this.ItemDragEnd();
        }

        private void Thumb_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            this.ItemDragEnd();
        }






        #region ドラッグ開始

        /// <summary>
        /// 範囲選択のマウスダウンイベント　マウスカーソルは選択中のウィンドウ内に限る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListPreviewDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing both buttons at once is ignored. Preview events tunnel from the list down
            // to its items, so this snapshot is taken before the item handlers change the
            // selection.
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                return;
            }
            else if (e.MouseDevice.LeftButton == MouseButtonState.Pressed || e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                this.BeforeRangeSelectStart();
            }
        }


        /// <summary>
        /// 範囲選択のマウスダウンイベント　マウスカーソルは選択中のウィンドウ内に限る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListPreviewDown(object sender, TouchEventArgs e)
        {
            // Claims the finger only when none is tracked; every later touch is ignored until the
            // touch-up handler resets firstTouchID.
            if (this.firstTouchID != DEFAULT_TOUCH_ID)
            {
                return;
            }

            this.firstTouchID = e.TouchDevice.Id;
            this.BeforeRangeSelectStart();
        }




        /// <summary>
        /// 範囲選択のマウスダウンイベント　マウスカーソルは選択中のウィンドウ内に限る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListDown(object sender, MouseButtonEventArgs e)
        {
            // Same two-button rule as the preview handler. Here the start point is recorded and
            // the mouse is captured on the sender.
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                return;
            }
            else if (e.MouseDevice.LeftButton == MouseButtonState.Pressed || e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {

                this.RangeSelectStart(sender as UIElement, e.GetPosition(DragList));
            }
        }


        /// <summary>
        /// 範囲選択のマウスダウンイベント　マウスカーソルは選択中のウィンドウ内に限る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListDown(object sender, TouchEventArgs e)
        {
            //1番目に触れた指以外は扱わない
            if (this.firstTouchID != e.TouchDevice.Id) { return; }

            // The touch position is taken in DragList coordinates, as on the mouse path, so both
            // paths feed the same start point.
            this.RangeSelectStart(sender as UIElement, e.GetTouchPoint(DragList).Position);
        }




        /// <summary>
        /// 範囲選択のマウス移動イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListMove(object sender, MouseEventArgs e)
        {
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed && e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                return;
            }
            else if (e.MouseDevice.LeftButton == MouseButtonState.Pressed || e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                // Moves matter only while exactly one button is held; RangeSelectChange ignores
                // them unless a selection has started.
                this.RangeSelectChange(sender as UIElement, e.GetPosition(DragList));
            }
        }


        /// <summary>
        /// 範囲選択のマウス移動イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListMove(object sender, TouchEventArgs e)
        {
            //1番目に触れた指以外は扱わない
            if (this.firstTouchID != e.TouchDevice.Id) { return; }

            this.RangeSelectChange(sender as UIElement, e.GetTouchPoint(DragList).Position);
        }



        /// <summary>
        /// 範囲選択のマウスアップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListUp(object sender, MouseEventArgs e)
        {
            // Any mouse-up ends the rectangle selection, whatever button was released.
            this.RangeSelectEnd(sender as UIElement);
        }


        /// <summary>
        /// 範囲選択のマウスアップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragListUp(object sender, TouchEventArgs e)
        {
            //1番目に触れた指以外は扱わない
            if (this.firstTouchID != e.TouchDevice.Id) { return; }

            // The selection is ended before the finger claim is released, so no other finger can
            // act in between.
            this.RangeSelectEnd(sender as UIElement);
            this.firstTouchID = DEFAULT_TOUCH_ID;
        }



        #endregion ドラッグ開始


        /// <summary>
        /// スクロールビュア―のサイズ変更時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scrollViwer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize does not recompute the item extent; it reuses sizeItemsSpace and only
            // re-fits the canvas and scroll bars to the new viewport.
            this.UpdateSize();
        }

        /// <summary>
        /// マウスホイール動作イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasMain_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Ctrl alone (exact match) zooms. A positive Delta steps the main window's slider
            // up, and zero or a negative Delta steps it down.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                this.main = this.getMainWindow();
                if (e.Delta > 0)
                {
                    this.main.GroupViewSliderValueChange(true);
                }
                else
                {
                    this.main.GroupViewSliderValueChange(false);
                }
                e.Handled = true;
                return;
            }

            // MouseWheelをスルー
            e.Handled = true;
            // Without Ctrl, the original wheel event is marked handled and a fresh MouseWheel
            // event with the same delta is raised on the canvas's parent, so scrolling is done
            // there and not inside the list.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;

            //親に移譲
            ((UIElement)this.canvasMain.Parent).RaiseEvent(e2);
        }




        /// <summary>
        /// キャンバスマウスリーブイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasMain_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the canvas with the right button down and the left button up ends any
            // rectangle selection; null is passed because RangeSelectEnd does not use the element.
            if (e.MouseDevice.LeftButton != MouseButtonState.Pressed && e.MouseDevice.RightButton == MouseButtonState.Pressed)
            {
                this.RangeSelectEnd(null);
            }
        }




        /// <summary>
        /// グループビューの倍率を拡大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IncreaseButton(object sender, RoutedEventArgs e)
        {
            // Each button click moves the zoom slider by one step; MainWindow handles the step
            // size and any change to Scale.
            this.main = this.getMainWindow();
            this.main.GroupViewSliderValueChange(true);
        }


        /// <summary>
        /// グループビューの倍率を縮小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DecreaseButton(object sender, RoutedEventArgs e)
        {
            this.main = this.getMainWindow();
            this.main.GroupViewSliderValueChange(false);
        }






        /// <summary>
        /// 表示アイテムを設定
        /// </summary>
        /// <param name="items"></param>
        public void SetItems(ObservableCollection<NodeItemData> items)
        {
            // The items must be NodeItemData in an ObservableCollection: the loops here cast every
            // element to NodeItemData, and UpdateLines casts ItemsSource to that collection type.
            DragList.ItemsSource = items;
        }




        /// <summary>
        /// コントロールの取得
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        private DependencyObject FindControl(DependencyObject parentObject, Type targetType)
        {
            // Depth-first search of the visual tree that returns the first element whose runtime
            // type equals targetType exactly, so subclasses do not match. It returns null for a
            // null root or when nothing matches.
            int childrenCount = 0;

            //ヌルチェック
            if (parentObject == null)
            {
                return null;
            }

            //指定タイプチェック
            if (parentObject.GetType() == targetType)
            {
                return parentObject;
            }


            childrenCount = VisualTreeHelper.GetChildrenCount(parentObject);

            //全ての子オブジェクトをチェック
            for (int childCounter = 0; childCounter < childrenCount; childCounter++)
            {
                //子オブジェクトの再帰的実行
                DependencyObject resultObject = this.FindControl(VisualTreeHelper.GetChild(parentObject, childCounter), targetType);

                //オブジェクトがヌルなら次の子オブジェクトをチェック
                if (resultObject == null)
                {
                    continue;
                }
                else
                {
                    //オブジェクトがヌルでないなら結果を返す
                    return resultObject;
                }
            }
            //検索成立せず
            return null;
        }




        //アイテムDragListListBoxの作業エリアサイズ
        public bool UpdateSize(bool bUpdateItemsSpace = false)
        {
            // Returns true only when the canvas width or height changed. It does nothing and
            // returns false before the template parts exist or before items are set.
            bool result = false;
            Size sizeScroll = new Size();

            if (scrollViwer == null || DragList == null)
            {
                return result;
            }
            if (DragList.ItemsSource == null)
            {
                return result;
            }

            //アイテムの配置最大サイズを計算
            if (bUpdateItemsSpace == true)
            {
                // Only items that GetVisibility(true) reports as Visible count, and with none the
                // extent is 0 by 0. For example, items at (0,0) and (300,200), each 100 by 50,
                // give an extent of 400 by 250.
                this.sizeItemsSpace.Width = 0;
                this.sizeItemsSpace.Height = 0;

                foreach (NodeItemData nodeItem in DragList.ItemsSource)
                {
                    if (nodeItem.GetVisibility(true) == Visibility.Visible)
                    {
                        if (this.sizeItemsSpace.Width < nodeItem.Left + nodeItem.GroupViewItemWidth)
                        {
                            this.sizeItemsSpace.Width = nodeItem.Left + nodeItem.GroupViewItemWidth;
                        }
                        if (this.sizeItemsSpace.Height < nodeItem.Top + nodeItem.GroupViewItemHeight)
                        {
                            this.sizeItemsSpace.Height = nodeItem.Top + nodeItem.GroupViewItemHeight;
                        }
                    }
                }
            }

            //スクロールバー表示検証
            bool horScrollVisibility = false;
            // A bar is needed when the viewport, converted to item units, is smaller than the
            // extent; for example, an actual width of 600 at Scale 2 gives 300 units, which is
            // under 400, so the horizontal bar is needed.
            bool verScrollVisibility = false;
            double width = scrollViwer.ActualWidth;
            double height = scrollViwer.ActualHeight;

            //配置最大サイズとスクロールビューサイズを比較
            if (((width) / this.Scale) < this.sizeItemsSpace.Width)
            {
                horScrollVisibility = true;
            }
            else
            {
                horScrollVisibility = false;
            }
            if (((height) / this.Scale) < this.sizeItemsSpace.Height)
            {
                verScrollVisibility = true;
            }
            else
            {
                verScrollVisibility = false;
            }

            //スクロールバーの幅を取得
            ScrollBar verScrollbar = scrollViwer.Template.FindName("PART_VerticalScrollBar", scrollViwer) as ScrollBar;

            //計算用にスクロールバーのサイズをxxxActualSizeから抜く　他のスクロールバーの存在でサイズが変わるため
            if (verScrollbar != null)
            {
                //縦だけ表示
                if (horScrollVisibility == false && verScrollVisibility == true)
                {
                    // The template's vertical bar Width is used as the thickness of both bars. One
                    // bar takes space from the other direction and can make the second bar needed
                    // too. For example, a width of 610 with a 17-pixel bar and items 600 wide
                    // leaves 593, so the horizontal bar is added and the height is reduced. The
                    // first block then leaves both flags true, so the second block does not run
                    // and does not subtract again.
                    width -= verScrollbar.Width;

                    //縦だけ表示の場合の検証(僅かにスクロールできる時だけ再計算する必要がある)
                    if ((width) / this.Scale < this.sizeItemsSpace.Width)
                    {
                        horScrollVisibility = true;

                        //縦横両方表示
                        height -= verScrollbar.Width;
                    }
                }
                //横だけ表示
                if (horScrollVisibility == true && verScrollVisibility == false)
                {
                    height -= verScrollbar.Width;

                    //横だけ表示の場合の検証
                    if ((height) / this.Scale < this.sizeItemsSpace.Height)
                    {
                        verScrollVisibility = true;

                        width -= verScrollbar.Width;
                    }
                }
            }

            //スクロールバー表示状態を設定
            if (horScrollVisibility)
            {
                // Hidden removes the bar but does not block scrolling, so programmatic scrolling
                // from ScrollGroupView still works.
                scrollViwer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                scrollViwer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            if (verScrollVisibility)
            {
                scrollViwer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                scrollViwer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

            // The canvas is at least as large as the viewport and at least as large as the items.
            // This makes it fill the view while still covering every item; for example, a 300-unit
            // viewport with a 400-unit extent gives 400.
            sizeScroll.Width = width / this.Scale;
            sizeScroll.Height = height / this.Scale;

            if (sizeScroll.Width < this.sizeItemsSpace.Width)
            {
                sizeScroll.Width = this.sizeItemsSpace.Width;
            }
            if (sizeScroll.Height < this.sizeItemsSpace.Height)
            {
                sizeScroll.Height = this.sizeItemsSpace.Height;
            }

            // The result and the stored page size reflect both dimensions, so a change in either
            // one makes callers redraw the lines.
            if (this.sizePage.Width != sizeScroll.Width)
            {
                this.sizePage.Width = sizeScroll.Width;
                result = true;
            }

            if (this.sizePage.Height != sizeScroll.Height)
            {
                this.sizePage.Height = sizeScroll.Height;
                result = true;
            }
            this.canvasMain.Width = (double)this.sizePage.Width;
            this.canvasMain.Height = (double)this.sizePage.Height;


            //線パネルのサイズも同じにしておく
            GroupViewItemPanel itemPanel = (GroupViewItemPanel)this.FindControl(DragList, typeof(GroupViewItemPanel));
            // The line panel lives inside DragList's template; before that template is applied the
            // search returns null and its size is simply left unset.
            if (itemPanel != null)
            {
                itemPanel.Width = (double)this.sizePage.Width;
                itemPanel.Height = (double)this.sizePage.Height;
            }

            return result;
        }


        /// <summary>
        /// 線を再描画
        /// </summary>
        /// <param name="fixedSize">trueなら引数のサイズで固定して線描画</param>
        private void UpdateLines(GroupViewItemPanel.DragStatus status = GroupViewItemPanel.DragStatus.Non, bool fixedSize = false, Size size = new Size())
        {
            // Uses the item extent unless fixedSize is set. During a drag, ItemDrag passes the
            // size grown by the moved items so the lines can follow beyond the cached extent.
            GroupViewItemPanel itemPanel = (GroupViewItemPanel)this.FindControl(DragList, typeof(GroupViewItemPanel));
            
            if (!fixedSize)
            {
                size = sizeItemsSpace;
            }
            if (itemPanel != null)
            {
                // The status tells the panel whether a drag is starting, running or ending, or
                // whether there is no drag, for this redraw.
                itemPanel.Update((ObservableCollection<NodeItemData>)DragList.ItemsSource, new System.Windows.Size(size.Width, size.Height), status);
            }
        }

        /// <summary>
        /// 現在のアイテム配置をもとに線パネルを再描画する
        /// </summary>
        public void GroupViewUpdateLines()
        {
            // Public entry point that recomputes the extent and then redraws the lines from the
            // current item positions.
            this.AfterChangeProjectorInfo();
        }







        /// <summary>
        /// Ctrlキーが押されているか
        /// </summary>
        /// <returns></returns>
        private bool IsCtrlKeyPressed()
        {
            // Reads the physical state of both Ctrl keys. The other checks use Keyboard.Modifiers,
            // and some of those require Ctrl alone, so Ctrl+Shift counts as Ctrl here but not in
            // Thumb_PreviewMouseDown.
            return (Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down ||
                   (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down;
        }




        /// <summary>
        /// プロジェクター設定や構成を変更したした場合に適用するための更新処理
        /// </summary>
        /// <param name="updateLines">ライン描画変更</param>
        public void AfterChangeProjectorInfo(bool updateLines = true)
        {
            // The extent must be recomputed first, because UpdateLines draws with sizeItemsSpace
            // by default.
            this.UpdateSize(true);

            if (updateLines)
            {
                this.UpdateLines();
            }
        }



        /// <summary>
        /// Set in RangeSelectStart when Ctrl or Shift is held at the press; it stops RangeSelectEnd
        /// from clearing the selection on a modifier click. Both flags are reset in RangeSelectEnd.
        /// </summary>
        private bool MouseDownIsCtrlShift = false;
        /// <summary>
        /// Set when the rectangle first appears with Ctrl or Shift held. It keeps items from the
        /// snapshot selected outside the rectangle even if the keys are released during the drag.
        /// </summary>
        private bool SelectStartIsCtrlShift = false;

        /// <summary>
        /// Earliest time ScrollGroupView may scroll again; with WAIT_TIME in milliseconds it allows
        /// at most one scroll step per interval.
        /// </summary>
        private DateTime NextScrollTime;
        private const double WAIT_TIME = 50;


        /// <summary>
        /// アイテムを単独または複数選択する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bDoubleClick"></param>
        private void ChangeSelectItem(object sender, bool bDoubleClick = false)
        {
            //nullチェック
            ListBoxItem selItem = sender as ListBoxItem;
            // Selection is changed through NodeItemData.IsSelected on the item content, not
            // through the container's own flag.
            if (selItem == null)
            {
                return;
            }

            // A plain click on an item that is already selected leaves the whole selection as it
            // is, so a drag that follows moves all selected items; only Ctrl deselects it.
            if (selItem.IsSelected)
            {
                //選択済みの場合
                if (this.IsCtrlKeyPressed())
                {
                    //選択解除にする
                    ((NodeItemData)selItem.Content).IsSelected = false;
                    this.LastSelectChangedItems.Clear();
                    this.LastSelectChangedItems.Add((NodeItemData)selItem.Content);
                }
            }

            //Shiftキーで範囲選択
            else if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // Shift on an unselected item selects a run of items by grid order, not a
                // rectangle.
                this.ShiftRangeSelect(selItem);
            }

            //単一選択
            else
            {
                // A plain click replaces the selection, and Ctrl adds to it. Either way the
                // clicked item becomes the only Shift anchor.
                if (!this.IsCtrlKeyPressed())
                {
                    //他のアイテムを選択解除
                    DragList.SelectedItems.Clear();
                }

                //アイテムを選択する
                ((NodeItemData)selItem.Content).IsSelected = true;
                this.LastSelectChangedItems.Clear();
                this.LastSelectChangedItems.Add((NodeItemData)selItem.Content);
            }

            //ダブルクリックの場合はデフォルトの操作を行う
            if (!this.IsCtrlKeyPressed() && bDoubleClick)
            {
                // A double click without Ctrl opens a projector's property window, or toggles a
                // group's expansion. Expansion changes which items are visible, so the size and
                // lines are rebuilt.
                NodeItemData nodeItem = (NodeItemData)selItem.Content;
                if (info.MonitorItemKind.Projector == nodeItem.Kind)
                {
                    main.ShowPJPropertyWindow(nodeItem);
                }
                else
                {
                    nodeItem.IsExpanded = !nodeItem.IsExpanded;

                    //ここはグループ展開時だけなのでここでUpdateする
                    this.AfterChangeProjectorInfo();
                }
            }

            // Forces a layout pass so that the containers reflect the new selection before any
            // further input is handled.
            DragList.UpdateLayout();
        }





        #region ドラッグ移動

        private void ItemDragPre()
        {
            // Starting an item drag cancels a pending rectangle selection and hides its rectangle,
            // so the two modes stay exclusive.
            if (this.rangeSelectFlg == true)
            {
                //排他動作のため範囲選択を解除
                this.rangeSelectFlg = false;
                rectRangeSelect.Visibility = Visibility.Collapsed;
            }
        }

        private void ItemDrag(Thumb thumb, double horizontalChange, double verticalChange)
        {
            bool dragStart = false;
            // Runs once per drag. It selects the pressed item if needed, so that an item pressed
            // and then dragged moves along with the selection.
            if (this.dragFlg == false)
            {
                if (this.downEventItem != null)
                {
                    //アイテムの上で押されていたなら
                    if (this.downEventItem.IsSelected == false)
                    {
                        //アイテムを選択状態にする
                        this.downEventItem.IsSelected = true;
                    }
                }
                dragStart = true;
                this.dragFlg = true;
            }

            //プロジェクター移動
            Size maxSize = sizeItemsSpace;

            // Every selected item moves by the same delta. maxSize starts as the cached extent and
            // is passed by ref through each ChangePosition call; its final value becomes the fixed
            // size for the line redraw.
            foreach (var item in DragList.SelectedItems)
            {
                ((NodeItemData)item).ChangePosition(horizontalChange, verticalChange, ref maxSize, false);
            }

            // The first step sends Start and each later step sends Run, so the line panel can tell
            // a new drag from one in progress.
            if (dragStart)
            {
                this.UpdateLines(GroupViewItemPanel.DragStatus.Start, true, maxSize);
            }
            else
            {
                this.UpdateLines(GroupViewItemPanel.DragStatus.Run, true, maxSize);
            }
        }

        private void ItemDragEnd()
        {
            if (this.dragFlg == true)
            {
                // Runs only after a drag that leaves something selected. It moves items so that no
                // coordinate is negative, then calls UpdateSize(true) first in the || test so the
                // extent is always refreshed. The lines are fully redrawn when the canvas size
                // changed or items were shifted; otherwise only the End status is sent.
                if (DragList.SelectedItems.Count != 0)
                {
                    //アイテムの座標を全て正にする
                    bool movePos = false;
                    // The minimums start at 0, so only negative coordinates are found; items that
                    // all stay at 0 or more are left untouched.
                    double left = 0;
                    double top = 0;

                    foreach (NodeItemData nodeItem in DragList.ItemsSource)
                    {
                        if (nodeItem.Left < left)
                        {
                            left = nodeItem.Left;
                        }
                        if (nodeItem.Top < top)
                        {
                            top = nodeItem.Top;
                        }
                    }

                    //負の値なら調整
                    if (left < 0 || top < 0)
                    {
                        // Every item, including hidden ones, is shifted by the same amount, so the
                        // most negative item lands on 0. For example, a minimum Left of -30 and a
                        // minimum Top of 10 add 30 to every Left and leave Top unchanged.
                        movePos = true;

                        foreach (NodeItemData nodeItem in DragList.ItemsSource)
                        {
                            nodeItem.Left -= left;
                            nodeItem.Top -= top;
                        }
                    }



                    //キャンバスサイズの更新
                    if (this.UpdateSize(true) || movePos)
                    {
                        //線描き
                        this.UpdateLines();
                    }
                    else
                    {
                        //線画画完了
                        this.UpdateLines(GroupViewItemPanel.DragStatus.End);
                    }

                }
            }
            // Reset even when no drag took place, so a stray completion event leaves the flags
            // clean.
            this.dragFlg = false;

            this.touchDragMode = false;
        }

        #endregion ドラッグ移動



        #region 範囲選択

        /// <summary>
        /// 範囲選択開始前処理　アイテムを押したときにもここを通る
        /// </summary>
        private void BeforeRangeSelectStart()
        {
            // The snapshot is cleared on every press. It is taken only when Ctrl or Shift is among
            // the modifiers, and it holds the directly selected items without expanding groups.
            this.BeforeSelectedItems.Clear();

            //デフォルト動作のためコントロールキーが押されていなければ何もしない
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
                (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                this.BeforeSelectedItems = this.GetSelectedItemList(false, false);
            }
        }


        /// <summary>
        /// 範囲選択開始
        /// </summary>
        /// <param name="el"></param>
        /// <param name="p"></param>
        private void RangeSelectStart(UIElement el, Point p)
        {
            //開始地点を記録
            this.pointStartRangeSelect = p;

            //マウス入力をキャプチャする
            el.CaptureMouse();

            // Recorded at press time; if the modifier is released before the mouse-up,
            // RangeSelectEnd still treats this press as a modifier click.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
                (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                this.MouseDownIsCtrlShift = true;
            }

            // Arms RangeSelectChange. The rectangle stays hidden until the pointer moves far
            // enough.
            this.rangeSelectFlg = true;

        }

        /// <summary>
        /// 範囲選択変更
        /// </summary>
        /// <param name="el"></param>
        /// <param name="point"></param>
        private void RangeSelectChange(UIElement el, Point point)
        {
            if (this.rangeSelectFlg == true)
            {
                // The keys are read on every move, so pressing or releasing Ctrl or Shift during
                // the drag changes how items outside the rectangle are treated.
                bool isCtrlKeyPressed = (Keyboard.Modifiers & ModifierKeys.Control)  == ModifierKeys.Control;
                bool isShiftKeyPressed = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;


                //範囲選択サイズ描画　ドラッグしなければ描画されない
                if (this.rectRangeSelect.Visibility != Visibility.Visible)
                {
                    // Compares the squared distance with 25, so the movement must be more than 5
                    // units. A move of (3,4) gives exactly 25 and the rectangle stays hidden; a
                    // move of (4,4) gives 32 and it appears.
                    double distanceX = point.X - this.pointStartRangeSelect.X;
                    double distanceY = point.Y - this.pointStartRangeSelect.Y;
                    double distance2 = (distanceX * distanceX) + (distanceY * distanceY);

                    //移動5以上　移動なしのクリックの場合には描画しない
                    if (distance2 > 25)
                    {
                        if (isCtrlKeyPressed || isShiftKeyPressed)
                        {
                            //ドラッグアンドドロップのチェック中に無駄にDeSelectされてしまうのを防止
                            this.SelectStartIsCtrlShift = true;
                        }

                        // An empty snapshot means no modifier was held at the press, so the old
                        // selection is cleared once when the rectangle appears.
                        if (this.BeforeSelectedItems.Count <= 0)
                        {
                            //キーを守ってない場合は最初だけ選択を空にする
                            DragList.SelectedItems.Clear();
                        }
                        // The rectangle starts at 1 by 1 at the start point; the block below sizes
                        // it to the pointer during this same call.
                        this.rectRangeSelect.Visibility = Visibility.Visible;
                        this.rectRangeSelect.Margin = new Thickness(this.pointStartRangeSelect.X, this.pointStartRangeSelect.Y, 0, 0);
                        this.rectRangeSelect.Width = 1;
                        this.rectRangeSelect.Height = 1;
                    }
                }
                if (this.rectRangeSelect.Visibility == Visibility.Visible)
                {
                    // Edge scrolling uses the mouse position relative to the scroll viewer, even
                    // on the touch path.
                    this.ScrollGroupView(Mouse.GetPosition(this.scrollViwer));

                    var BottomRight = new Point();
                    var TopLeft = new Point();

                    // Puts the corners in order so the width and height never go negative. For
                    // example, a start of (100,100) and a pointer at (60,150) give a top-left of
                    // (60,100) and a size of 40 by 50.
                    if (point.X < this.pointStartRangeSelect.X)
                    {
                        TopLeft.X = point.X;
                        BottomRight.X = this.pointStartRangeSelect.X;
                    }
                    else
                    {
                        TopLeft.X = this.pointStartRangeSelect.X;
                        BottomRight.X = point.X;
                    }

                    if (point.Y < this.pointStartRangeSelect.Y)
                    {
                        TopLeft.Y = point.Y;
                        BottomRight.Y = this.pointStartRangeSelect.Y;
                    }
                    else
                    {
                        TopLeft.Y = this.pointStartRangeSelect.Y;
                        BottomRight.Y = point.Y;
                    }

                    this.rectRangeSelect.Margin = new Thickness(TopLeft.X, TopLeft.Y, 0, 0);
                    this.rectRangeSelect.Width = BottomRight.X - TopLeft.X;
                    this.rectRangeSelect.Height = BottomRight.Y - TopLeft.Y;

                    // Hit testing uses integer System.Drawing rectangles with truncated
                    // coordinates. Items are tested by their icon size, not by the full item size
                    // that UpdateSize uses.
                    var drawingRange = new System.Drawing.Rectangle((int)this.rectRangeSelect.Margin.Left, (int)this.rectRangeSelect.Margin.Top, (int)this.rectRangeSelect.Width, (int)this.rectRangeSelect.Height);
                    foreach (NodeItemData nodeitem in DragList.ItemsSource)
                    {
                        System.Drawing.Rectangle currentRange = new System.Drawing.Rectangle((int)nodeitem.Left, (int)nodeitem.Top, (int)nodeitem.GroupViewIconWidth, (int)nodeitem.GroupViewIconHeight);
                        if (drawingRange.IntersectsWith(currentRange))
                        {
                            // Hidden items inside the rectangle are neither selected nor changed.
                            if (nodeitem.VisibilityGroupView == Visibility.Visible)
                            {
                                if (nodeitem.IsSelected == false)
                                {
                                    nodeitem.IsSelected = true;
                                }

                                //Shiftキーのみは選択中なら「除外」する　範囲選択で選択されている場合もShiftキーで除外は動作させる
                                if ((isShiftKeyPressed || this.SelectStartIsCtrlShift) && this.BeforeSelectedItems.Contains(nodeitem))
                                {
                                    // With Shift, or with a modifier held when the rectangle
                                    // appeared, an item the rectangle touches is dropped from the
                                    // snapshot. If the rectangle later moves off it, the outside
                                    // rules below therefore deselect it.
                                    this.BeforeSelectedItems.Remove(nodeitem);
                                }
                            }
                        }
                        else
                        {
                            if (isCtrlKeyPressed)
                            {
                                //Ctrlキー押下なら　範囲外は開始前の状態に戻す
                                bool selected = this.BeforeSelectedItems.Contains(nodeitem);
                                // With Ctrl, items outside the rectangle return to the state they
                                // had at the press, so shrinking the rectangle undoes its
                                // additions.
                                if (nodeitem.IsSelected != selected)
                                {
                                    nodeitem.IsSelected = selected;
                                }
                            }
                            else if (isShiftKeyPressed)
                            {
                                //Shiftキー押下なら　かつ開始前に選択されていなければ範囲外を選択解除
                                if (!this.BeforeSelectedItems.Contains(nodeitem) && nodeitem.IsSelected)
                                {
                                    // With Shift, items outside are only deselected, and only when
                                    // they are not in the snapshot; nothing outside is ever
                                    // reselected.
                                    nodeitem.IsSelected = false;
                                }
                            }
                            else
                            {
                                //Ctrlキー押下なしは範囲選択にして対象外は解除する
                                if (!this.SelectStartIsCtrlShift || !this.BeforeSelectedItems.Contains(nodeitem))
                                {
                                    // With no modifier, everything outside is deselected. The only
                                    // exception is when the rectangle appeared with a modifier
                                    // held and the item is still in the snapshot.
                                    if (nodeitem.IsSelected)
                                    {
                                        nodeitem.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 範囲選択終了
        /// </summary>
        /// <param name="el"></param>
        private void RangeSelectEnd(UIElement el)
        {
            // A plain click on empty space, meaning no modifier at the press and no rectangle
            // shown, clears the selection.
            if (this.MouseDownIsCtrlShift == false)
            {
                //未選択から選択状態にする場合
                if (this.rangeSelectFlg == true && this.rectRangeSelect.Visibility != Visibility.Visible)
                {
                    //現在の選択をリセット
                    DragList.SelectedItems.Clear();
                }
            }

            //最後に選択変更した対象を取得
            var lastSelected = new List<NodeItemData>();
            // The Shift anchor is rebuilt from the items that overlap the rectangle's current
            // margin and size; when none overlap, the previous anchor is kept.
            var drawingRange = new System.Drawing.Rectangle((int)this.rectRangeSelect.Margin.Left, (int)this.rectRangeSelect.Margin.Top, (int)this.rectRangeSelect.Width, (int)this.rectRangeSelect.Height);
            foreach (NodeItemData nodeitem in DragList.ItemsSource)
            {
                System.Drawing.Rectangle currentRange = new System.Drawing.Rectangle((int)nodeitem.Left, (int)nodeitem.Top, (int)nodeitem.GroupViewIconWidth, (int)nodeitem.GroupViewIconHeight);
                if (drawingRange.IntersectsWith(currentRange))
                {
                    lastSelected.Add(nodeitem);
                }
            }
            if (lastSelected.Count > 0)
            {
                this.LastSelectChangedItems = lastSelected;
            }

            //範囲選択ウィンドウを非描画状態へ
            this.rectRangeSelect.Visibility = Visibility.Collapsed;

            //マウスキャプチャを解除
            DragList.ReleaseMouseCapture();

            // The rectangle is hidden and the mouse capture released before these flags are reset.
            // This method is also called with null from mouse-leave and menu opening, and the
            // element is not used.
            this.MouseDownIsCtrlShift = false;
            this.SelectStartIsCtrlShift = false;

            this.rangeSelectFlg = false;
        }

        /// <summary>
        /// 末尾のアイテムからShift左クリックで状況に応じた範囲選択を行う
        /// </summary>
        /// <param name="selItem"></param>
        private void ShiftRangeSelect(ListBoxItem selItem)
        {
            //選択状態変更履歴がなければ選択状態に設定してリターン
            if (this.LastSelectChangedItems.Count == 0)
            {
                // With no anchor, Shift-click simply selects the clicked item.
                selItem.IsSelected = true;
                return;
            }


            //マージンを含めたアイテムのサイズ
            double itemWidth = NodeItemData.groupViewItemWidth + 8;
            // Positions are mapped to grid cells by rounding to the nearest cell; if a cell were
            // 108 units wide, a Left of 170 would give (170+54)/108 = 2 after integer division.
            double itemHeight = NodeItemData.groupViewItemHeight + 8;

            //末尾の位置
            int firstPosX = (int)(this.scrollViwer.ExtentWidth + (itemWidth / 2)) / (int)itemWidth;
            // The starting anchor cell lies at the end of the scroll extent, below and to the
            // right of every item, so any selected item found below replaces it.
            int firstPosY = (int)(this.scrollViwer.ExtentHeight + (itemHeight / 2)) / (int)itemHeight;
            int beginPosX = firstPosX;
            int beginPosY = firstPosY;


            //前回選択変更の左上始点
            var lastSelItems = this.GetSelectedItemList(false, false);
            // The anchor set is the current direct selection, or the last changed items when
            // nothing is selected.
            if (lastSelItems.Count == 0)
            {
                lastSelItems = this.LastSelectChangedItems;
            }
            // Picks the anchor cell that comes first in row-major order: the lowest row, then the
            // lowest column in that row.
            foreach (NodeItemData node in lastSelItems)
            {
                int selPosX = (int)(node.Left + (itemWidth / 2)) / (int)itemWidth;
                int selPosY = (int)(node.Top + (itemHeight / 2)) / (int)itemHeight;
                if(selPosY < beginPosY)
                {
                    beginPosX = selPosX;
                    beginPosY = selPosY;
                }
                else if(selPosY == beginPosY && selPosX < beginPosX)
                {
                    beginPosX = selPosX;
                }
            }

            //現在選択したタブの左上始点
            NodeItemData curSelNode = (NodeItemData)selItem.Content;
            // The clicked item's cell becomes the other end of the run.
            int curSelX = (int)(curSelNode.Left + (itemWidth / 2)) / (int)itemWidth;
            int curSelY =  (int)(curSelNode.Top + (itemHeight / 2)) / (int)itemHeight;


            int fromPosX = curSelX;
            int fromPosY = curSelY;
            int toPosX = beginPosX;
            int toPosY = beginPosY;

            //方向(末尾または前回選択前のデータよりも前に戻るのか)
            if (curSelY > beginPosY || (curSelY == beginPosY && curSelX > beginPosX))
            {
                // Swaps the ends when needed so that from comes before to in row-major order,
                // whichever way the user clicked.
                fromPosX = beginPosX;
                fromPosY = beginPosY;
                toPosX = curSelX;
                toPosY = curSelY;
            }

            // Every item, visible or not, is selected or deselected by its cell, so the result is
            // exactly the run between the two ends.
            foreach (NodeItemData node in DragList.ItemsSource)
            {
                int posX = (int)(node.Left + (itemWidth / 2)) / (int)itemWidth;
                int posY = (int)(node.Top + (itemHeight / 2)) / (int)itemHeight;

                //fromで横始点終点が一緒の場合
                if (fromPosY == toPosY)
                {
                    // When both ends are on one row, only the columns between them are selected.
                    if (fromPosY == posY && fromPosX <= posX && posX <= toPosX)
                    {
                        if (node.IsSelected == false)
                        {
                            node.IsSelected = true;
                        }
                    }
                    else
                    {
                        if (node.IsSelected == true)
                        {
                            node.IsSelected = false;
                        }
                    }
                }
                else if (fromPosY == posY && fromPosX <= posX)
                {
                    // Over several rows, the start row is selected from the start column
                    // rightward, the end row up to the end column, and every row in between in
                    // full. For example, from (3,1) to (1,3) selects row 1 at columns 3 and up,
                    // all of row 2, and row 3 at columns 1 and below.
                    if (node.IsSelected == false)
                    {
                        node.IsSelected = true;
                    }
                }
                else if (toPosY == posY && posX <= toPosX)
                {
                    if (node.IsSelected == false)
                    {
                        node.IsSelected = true;
                    }
                }
                else if (fromPosY < posY && posY < toPosY)
                {
                    if (node.IsSelected == false)
                    {
                        node.IsSelected = true;
                    }
                }
                else
                {
                    // Anything outside the run is deselected, so Shift-click replaces the
                    // selection and does not add to it.
                    if (node.IsSelected == true)
                    {
                        node.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 範囲選択移動時にスクロールするかどうか
        /// </summary>
        /// <param name="point"></param>
        private void ScrollGroupView(Point point)
        {
            // Throttled by NextScrollTime, which is set after every check that gets past this
            // point, even one where the pointer was not at an edge.
            if (DateTime.Now < this.NextScrollTime)
            {
                return;
            }

            // Each step moves the offset by 32 units, clamped to the scrollable range.
            double scrollWidth = 32;

            if (point.X <= 0)
            {
                // At or beyond the left edge, the view scrolls back, stopping at 0; for example,
                // an offset of 20 becomes 0.
                double offset = scrollViwer.HorizontalOffset;

                if (offset > 0)
                {
                    if (offset >= scrollWidth)
                    {
                        offset -= (scrollWidth);
                    }
                    else
                    {
                        offset = 0;
                    }
                }
                scrollViwer.ScrollToHorizontalOffset(offset);
                // Layout is updated at once so the next rectangle update sees the new offset.
                scrollViwer.UpdateLayout();
            }
            else if (point.X >= GroupViewGrid.RenderSize.Width)
            {
                double offset = scrollViwer.HorizontalOffset;
                // At or beyond the right edge of GroupViewGrid, the view scrolls forward up to
                // extent minus viewport; for example, an offset of 100 with a maximum of 120
                // becomes 120.
                double maxOffset = scrollViwer.ExtentWidth - scrollViwer.ViewportWidth;

                if (offset < maxOffset)
                {
                    if (offset <= (maxOffset - scrollWidth))
                    {
                        offset += (scrollWidth);
                    }
                    else
                    {
                        offset = maxOffset;
                    }
                }
                scrollViwer.ScrollToHorizontalOffset(offset);
                scrollViwer.UpdateLayout();
            }

            // Vertical scrolling follows the same rules, using the top edge and GroupViewGrid's
            // height.
            if (point.Y <= 0)
            {
                double offset = scrollViwer.VerticalOffset;

                if (offset > 0)
                {
                    if (offset >= scrollWidth)
                    {
                        offset -= (scrollWidth);
                    }
                    else
                    {
                        offset = 0;
                    }
                }
                scrollViwer.ScrollToVerticalOffset(offset);
                scrollViwer.UpdateLayout();
            }
            else if (point.Y >= GroupViewGrid.RenderSize.Height)
            {
                double offset = scrollViwer.VerticalOffset;
                double maxOffset = scrollViwer.ExtentHeight - scrollViwer.ViewportHeight;

                if (offset < maxOffset)
                {
                    if (offset <= (maxOffset - scrollWidth))
                    {
                        offset += (scrollWidth);
                    }
                    else
                    {
                        offset = maxOffset;
                    }
                }
                scrollViwer.ScrollToVerticalOffset(offset);
                scrollViwer.UpdateLayout();
            }

            this.NextScrollTime = DateTime.Now.AddMilliseconds(WAIT_TIME);
        }
        #endregion 範囲選択


        #region コンテキストメニュー

        /// <summary>
        /// メニューアイテム作成
        /// </summary>
        /// <param name="name"></param>
        /// <param name="menuID"></param>
        /// <returns></returns>
        private MenuItem CreateMenuItem(string name, MenuID menuID)
        {
            // Tag holds the MenuID, but ContextMenu_Click identifies the item only by comparing
            // its Header with the view model's labels.
            var item = new MenuItem() { Header = name, Tag = menuID };
            item.Click += ContextMenu_Click;
            return item;
        }

        //グループ移動ではなく長押しからのコンテキストメニューを開く
        private void ThumbEx_OnLongTouch(object sender, LongTouchEventArgs e)
        {
            // A long touch opens the same menu as a right-click. If the sender is not a
            // ListBoxItem, null is passed and the menu is built from the current selection.
            ListBoxItem listBoxItem = sender as ListBoxItem;
            GroupViewPage_ContextMenuOpening(listBoxItem);
            e.Handled = true;
        }
        private void Thumb_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //右クリック
            ListBoxItem item = sender as ListBoxItem;
            // Disabled items get no menu, but the event is still handled.
            if (item.IsEnabled)
            {
                GroupViewPage_ContextMenuOpening(item);
            }

            // Marking the event handled stops the element's assigned ContextMenu from opening by
            // itself; the menu built here is shown by setting IsOpen instead.
            e.Handled = true;
        }




        /// <summary>
        /// コンテキストメニュー(未選択時に開く)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A press on the list outside any item builds the menu from whatever is already
            // selected.
            GroupViewPage_ContextMenuOpening(null);

            e.Handled = true;
        }


        /// <summary>
        /// コンテキストメニュー(ウィンドウ未選択時に開く)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasMain_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A disabled canvas opens no menu at all.
            if (canvasMain.IsEnabled)
            {
                GroupViewPage_ContextMenuOpening(null);
            }
            e.Handled = true;
        }





        /// <summary>
        /// コンテキストメニュー作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupViewPage_ContextMenuOpening(ListBoxItem listBoxItem)
        {
            // Adds the target item to the selection without clearing the others; a right-click on
            // an unselected item has already cleared them in Thumb_PreviewMouseDown.
            if (listBoxItem != null)
            {
                listBoxItem.IsSelected = true;
            }

            //矩形ウィンドウが表示されてれば消しておく
            this.RangeSelectEnd(null);

            // With nothing selected, the menu holds Update, a Projector submenu with the
            // search-register and group-register entries, and Restructure.
            if (0 >= DragList.SelectedItems.Count)
            {
                var menu = new ContextMenu();
                menu.Items.Add(CreateMenuItem(viewmodel.MenuUpdateLabel, MenuID.Update));
                menu.Items.Add(new Separator());
                var itemprojector = CreateMenuItem(viewmodel.MenuItemProjector, MenuID.Projector);
                itemprojector.Items.Add(CreateMenuItem(viewmodel.MenuItemPJSearchRegister, MenuID.ProjectorAdd));
                itemprojector.Items.Add(CreateMenuItem(viewmodel.MenuItemGroupRegister, MenuID.GroupAdd));
                menu.Items.Add(itemprojector);
                menu.Items.Add(CreateMenuItem(viewmodel.MenuRestructureLabel, MenuID.Restructure));
                menu.IsOpen = true;
                // The menu is opened first and then stored as DragList's ContextMenu, replacing
                // the previous one.
                DragList.ContextMenu = menu;
                return;
            }

            // The item the menu was opened on takes priority; otherwise the first selected item is
            // used.
            NodeItemData selectedItem = null;
            if (listBoxItem != null)
            {
                selectedItem = listBoxItem.Content as NodeItemData;
            }
            else
            {
                selectedItem = DragList.SelectedItems[0] as NodeItemData;
            }

            //複数選択中か
            bool isSingle = DragList.SelectedItems.Count == 1;

            // Monitoring flags come from the expanded projector list, so a selected group is
            // judged by its projectors. The loop stops once both states have been found.
            bool containsMonitorOn = false;
            bool containsMonitorOff = false;
            bool containsNotifyReplaceEquipment = false;
            foreach (NodeItemData nodeItem in this.GetSelectedItemList())
            {
                if (nodeItem.WatchStatus == info.FLG_ITEM_WATCH.ON)
                {
                    containsMonitorOn = true;
                }
                else if (nodeItem.WatchStatus == info.FLG_ITEM_WATCH.OFF)
                {
                    containsMonitorOff = true;
                }

                if (containsMonitorOn && containsMonitorOff)
                {
                    break;
                }
            }



            bool containsExpanded = false;
            bool containsNotExpanded = false;
            // Uses the direct selection. Any non-group item clears both flags and stops the loop,
            // so Store or Restore is offered only when every selected item is a group and all
            // share one expansion state; an expanded group next to a collapsed one sets both flags
            // and offers neither.
            foreach (NodeItemData nodeItem in this.GetSelectedItemList(false, false))
            {
                if (nodeItem.Kind != info.MonitorItemKind.Group)
                {
                    containsExpanded = false;
                    containsNotExpanded = false;
                    break;
                }
                else
                {
                    if (nodeItem.IsExpanded)
                    {
                        containsExpanded = true;
                    }
                    else
                    {
                        containsNotExpanded = true;
                    }
                }

                if (containsExpanded && containsNotExpanded)
                {
                    break;
                }
            }




            var topMenu = new ContextMenu();
            // The extra entries for a single item depend on it being a projector that uses the
            // EscVp protocol, and on its reported capabilities.
            if (isSingle)
            {
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuPropertyLabel, MenuID.Property));

                bool escvpProjector = (selectedItem.Protocol == info.PjProtocol.EscVp);
                bool isProjectorItem = (selectedItem.Kind == info.MonitorItemKind.Projector);

                //遠隔カメラアクセス(未対応機種はロックしない)
                bool isSupportRemoteCameraAccess = selectedItem.IsSupportRemoteCameraAccess;
                //色合わせ
                bool isAutoCorrectionColor = selectedItem.IsAutoCorrectionType(info.AutoCorrectionType.Color);
                //画面あわせ
                bool isAutoCorrectionScreen = selectedItem.IsAutoCorrectionType(info.AutoCorrectionType.Screen);
                //自動補正解除　
                bool isProcessedItemAutoCorrectionRefreshMode = (selectedItem.ProcessedItem == NodeItemData.ProcessItem.AutoCorrectionRefreshMode);
                // The auto-correction submenu appears if any one of color, screen or
                // refresh-cancel applies, and it lists only those that apply.
                bool isAutoCorrection = isAutoCorrectionColor || isAutoCorrectionScreen || isProcessedItemAutoCorrectionRefreshMode;

                if (isProjectorItem && escvpProjector && selectedItem.IsSupportEnvTemperatureLog)
                {
                    topMenu.Items.Add(CreateMenuItem(viewmodel.MenuEnvTempGraphLabel, MenuID.TempGraph));
                }
                if (isProjectorItem && escvpProjector && selectedItem.IsNotifyLatestFirmware())
                {
                    topMenu.Items.Add(CreateMenuItem(viewmodel.MenuReleaseNoteLabel, MenuID.ReleaseNote));
                    topMenu.Items.Add(CreateMenuItem(viewmodel.MenuFWLicenseLabel, MenuID.FWLicense));
                }
                topMenu.Items.Add(new Separator());


                // For a single item, the replace-equipment entry is considered only for an EscVp
                // projector.
                if (isProjectorItem && escvpProjector)
                {
                    topMenu.Items.Add(CreateMenuItem(viewmodel.MenuWebControlLabel, MenuID.Web));

                    if (isSupportRemoteCameraAccess)
                    {
                        topMenu.Items.Add(CreateMenuItem(viewmodel.MenuWebCameraLabel, MenuID.WebCamera));
                    }

                    if (isAutoCorrection)
                    {
                        //自動補正設定
                        var autocorrectionitem = CreateMenuItem(viewmodel.MenuAutoCorrectionLabel, MenuID.AutoCorrection);
                        if (isAutoCorrectionColor)
                        {
                            autocorrectionitem.Items.Add(CreateMenuItem(viewmodel.MenuColorCalibrationLabel, MenuID.ColorCalibration));
                        }
                        if (isAutoCorrectionScreen)
                        {
                            autocorrectionitem.Items.Add(CreateMenuItem(viewmodel.MenuScreenMatchingLabel, MenuID.ScreenMatching));
                        }
                        if (isProcessedItemAutoCorrectionRefreshMode)
                        {
                            autocorrectionitem.Items.Add(CreateMenuItem(viewmodel.MenuRefreshCancelLabel, MenuID.RefreshCancel));
                        }

                        topMenu.Items.Add(autocorrectionitem);

                    }

                    //機種変通知 未処理・未完了
                    if (selectedItem.IsNotifyReplaceEquipment())
                    {
                        containsNotifyReplaceEquipment = true;
                    }
                }
            }
            else if(this.isSelectedItemAllProjecors())
            {
                // For several items that are all projectors, only EscVp ones count toward
                // refresh-cancel and replace-equipment, and the loop stops once both are found. A
                // selection that includes a group skips both blocks and gets only the common
                // entries below.
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuPropertyLabel, MenuID.Property));
                topMenu.Items.Add(new Separator());

                bool containRefreshMode = false;
                foreach (NodeItemData nodeItem in DragList.SelectedItems)
                {
                    if (nodeItem.Protocol == info.PjProtocol.EscVp)
                    {
                        if (nodeItem.ProcessedItem == NodeItemData.ProcessItem.AutoCorrectionRefreshMode)
                        {
                            containRefreshMode = true;
                        }
                        if (nodeItem.IsNotifyReplaceEquipment())
                        {
                            containsNotifyReplaceEquipment = true;
                        }

                        if (containRefreshMode && containsNotifyReplaceEquipment)
                        {
                            break;
                        }
                    }
                }
                if (containRefreshMode)
                {
                    var autocorrectionitem = CreateMenuItem(viewmodel.MenuAutoCorrectionLabel, MenuID.AutoCorrection);
                    if (containRefreshMode)
                    {
                        autocorrectionitem.Items.Add(CreateMenuItem(viewmodel.MenuRefreshCancelLabel, MenuID.RefreshCancel));
                    }

                    topMenu.Items.Add(autocorrectionitem);
                }

            }
            // Every menu for a non-empty selection ends with Update, registration update,
            // monitoring, Delete and Restructure.
            topMenu.Items.Add(CreateMenuItem(viewmodel.MenuUpdateLabel, MenuID.Update));
            topMenu.Items.Add(CreateMenuItem(viewmodel.MenuUpdateRegInfoLabel, MenuID.UpdateInfo));
            if (containsNotifyReplaceEquipment)
            {
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuReplaceEquipmentLabel, MenuID.ReplaceEquipment));
            }
            topMenu.Items.Add(new Separator());


            // Both monitoring entries can appear when the selection mixes watched and unwatched
            // projectors.
            if (containsMonitorOff)
            {
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuMonitorEnableLabel, MenuID.MonitorEnable));
            }
            // True when any selected projector, directly or inside a selected group at any depth,
            // is running a firmware update.
            bool fwupdate = this.isSelectItemFWUpdate();
            if (containsMonitorOn)
            {
                // Items.Add returns the new index, which is used to fetch the item back and grey
                // it out.
                int userctrlEnable = topMenu.Items.Add(CreateMenuItem(viewmodel.MenuMonitorDisableLabel, MenuID.MonitorDisable));
                if (fwupdate)
                {
                    //FWアップデート中は監視解除不可
                    ((MenuItem)topMenu.Items.GetItemAt(userctrlEnable)).IsEnabled = false;
                }
            }
            int itemdelete = topMenu.Items.Add(CreateMenuItem(viewmodel.MenuDeleteLabel, MenuID.Delete));
            if (fwupdate)
            {
                //FWアップデート中は削除不可
                ((MenuItem)topMenu.Items.GetItemAt(itemdelete)).IsEnabled = false;
            }

            // Store collapses the selected groups and Restore expands them; the separator is added
            // only when one of them appears.
            if (containsExpanded && !containsNotExpanded)
            {
                topMenu.Items.Add(new Separator());
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuStoreLabel, MenuID.Store));
            }
            else if (!containsExpanded && containsNotExpanded)
            {
                topMenu.Items.Add(new Separator());
                topMenu.Items.Add(CreateMenuItem(viewmodel.MenuRestoreLabel, MenuID.Restore));
            }

            //グループツリーの再表示
            topMenu.Items.Add(new Separator());
            topMenu.Items.Add(CreateMenuItem(viewmodel.MenuRestructureLabel, MenuID.Restructure));


            topMenu.IsOpen = true;
            DragList.ContextMenu = topMenu;
        }

        /// <summary>
        /// コンテキストメニューの項目が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored until the main window has been resolved.
            if (this.main == null)
            {
                return;
            }

            var item = sender as MenuItem;
            if (item == null)
            {
                return;
            }


            // Each branch matches the header text against a label, so every label must differ from
            // the others for the right action to run. Property returns right away; the first chain
            // covers property, graph, web, update and registration info; search-register is tested
            // on its own; and a further chain starts at group-register and runs through the rest.
            if ((string)item.Header == this.viewmodel.MenuPropertyLabel)
            {
                var nodeList = this.GetSelectedItemList();
                // Several projectors open the multi-item window. Otherwise the list's SelectedItem
                // opens a projector's properties or a group's edit window, and any other kind does
                // nothing.
                if(nodeList.Count > 1 && this.isSelectedItemAllProjecors())
                {
                    this.main.ShowMultiPJPropertyWindow(nodeList);
                }
                else
                { 
                    var nodeItem = DragList.SelectedItem as NodeItemData;
                    if (nodeItem == null)
                    {
                        return;
                    }
                    else if (nodeItem.Kind == info.MonitorItemKind.Projector)
                    {
                        this.main.ShowPJPropertyWindow(nodeItem);
                    }
                    else if (nodeItem.Kind == info.MonitorItemKind.Group)
                    {
                        this.main.ShowGroupEditWindow(nodeItem);
                    }
                }
                return;
            }
            else if ((string)item.Header == this.viewmodel.MenuEnvTempGraphLabel)
            {
                // Uses the first entry of the expanded projector list.
                var nodeItem = this.GetSelectedItemList().First();
                if (nodeItem == null)
                {
                    return;
                }

                this.main.ShowEnvTempGraphWindow(nodeItem);
            }
            else if ((string)item.Header == this.viewmodel.MenuWebControlLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorControlWeb(nodeItemList);
            }
            else if ((string)item.Header == this.viewmodel.MenuUpdateLabel)
            {
                var nodeItemList = this.GetSelectedItemList();

                // With nothing selected, Update polls every projector in the list's items; a
                // selected group contributes its projectors.
                if (nodeItemList.Count <= 0)
                {
                    //選択がなければ全てのプロジェクターを更新
                    foreach (NodeItemData node in DragList.Items)
                    {
                        if (node.Kind == info.MonitorItemKind.Projector)
                        {
                            nodeItemList.Add(node);
                        }
                    }
                }

                this.main.PollingAllProjector(nodeItemList);
            }
            else if ((string)item.Header == this.viewmodel.MenuUpdateRegInfoLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.UpdateRegistrationInformation(nodeItemList);
            }


            if ((string)item.Header == this.viewmodel.MenuItemPJSearchRegister)
            {
                this.main.ShowPJSearchRegisterWindow(null);
            }
            if ((string)item.Header == this.viewmodel.MenuItemGroupRegister)
            {
                this.main.ShowGroupRegisterWindow(null);
            }

            else if ((string)item.Header == this.viewmodel.MenuMonitorEnableLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.NodeItemWatchStatus(nodeItemList, info.FLG_ITEM_WATCH.ON);
            }
            else if ((string)item.Header == this.viewmodel.MenuMonitorDisableLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.NodeItemWatchStatus(nodeItemList, info.FLG_ITEM_WATCH.OFF);
            }
            else if ((string)item.Header == this.viewmodel.MenuDeleteLabel)
            {
                // Deletion passes the directly selected items, groups included and de-duplicated
                // by ID, and then rebuilds the size and lines.
                var nodeItemList = this.GetSelectedItemList(true, false);
                this.main.NodeItemRemove(nodeItemList);
                this.AfterChangeProjectorInfo();
            }
            else if ((string)item.Header == this.viewmodel.MenuStoreLabel)
            {
                // Store and Restore change IsExpanded only on the directly selected items, then
                // rebuild the layout.
                var nodeItemList = this.GetSelectedItemList(false, false);
                foreach (NodeItemData nodeItem in nodeItemList)
                {
                    nodeItem.IsExpanded = false;
                }
                this.AfterChangeProjectorInfo();
            }
            else if ((string)item.Header == this.viewmodel.MenuRestoreLabel)
            {
                var nodeItemList = this.GetSelectedItemList(false, false);
                foreach (NodeItemData nodeItem in nodeItemList)
                {
                    nodeItem.IsExpanded = true;
                }
                this.AfterChangeProjectorInfo();
            }
            else if ((string)item.Header == this.viewmodel.MenuRestructureLabel)
            {
                this.main.NodeItemRestructure();
            }
            else if ((string)item.Header == this.viewmodel.MenuWebCameraLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorControlRemoteCameraAccess(nodeItemList);
            }
            else if ((string)item.Header == this.viewmodel.MenuColorCalibrationLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorAutoCorrect(nodeItemList, info.AutoCorrectionType.Color);
            }
            else if ((string)item.Header == this.viewmodel.MenuScreenMatchingLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorAutoCorrect(nodeItemList, info.AutoCorrectionType.Screen);
            }
            else if ((string)item.Header == this.viewmodel.MenuReleaseNoteLabel)
            {
                var nodeItem = this.GetSelectedItemList().First();
                if (nodeItem == null)
                {
                    return;
                }
                // Release notes open for each ID that is not -1, so one click may open two.
                long id = nodeItem.GetLatestFWInfoUniqueID();
                long sid = nodeItem.GetLatestSmfFWInfoUniqueID();
                if(-1 != id)
                {
                    this.main.ProjectorReleaseNote(id);
                }
                if (-1 != sid)
                {
                    this.main.ProjectorReleaseNote(sid);
                }
            }
            else if ((string)item.Header == this.viewmodel.MenuFWLicenseLabel)
            {
                this.main.FWFWLicense();
            }
            else if ((string)item.Header == this.viewmodel.MenuRefreshCancelLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorAutoCorrectRefreshCancel(nodeItemList);
            }
            else if ((string)item.Header == this.viewmodel.MenuReplaceEquipmentLabel)
            {
                var nodeItemList = this.GetSelectedItemList();
                this.main.ProjectorReplaceEquipment(nodeItemList);
            }
        }

        #endregion コンテキストメニュー




        /// <summary>
        /// 選択されたアイテムのリストを返す
        /// </summary>
        /// <param name="isAddChild">子要素を含めるか</param>
        /// <returns></returns>
        public List<NodeItemData> GetSelectedItemList(bool isAddChild = true, bool isPjOnly = true)
        {
            var list = new List<NodeItemData>();
            // Copies the direct selection in selection order. With isAddChild false, isPjOnly is
            // ignored and the copy is returned as it is.
            foreach (NodeItemData nodeItem in DragList.SelectedItems)
            {
                list.Add(nodeItem);
            }

            if (isAddChild)
            {
                // Keyed by ID, so an item reached twice appears once; for example, selecting group
                // G with projectors A and B together with A gives {A, B}.
                var childList = new Dictionary<int, NodeItemData>();

                foreach (NodeItemData nodeItem in list)
                {
                    // With isPjOnly, projectors are kept as they are and any other kind is
                    // replaced by its NodesProjector.
                    if (isPjOnly)
                    {
                        if (nodeItem.Kind == info.MonitorItemKind.Projector)
                        {
                            if (!childList.Keys.Contains(nodeItem.ID))
                            {
                                childList.Add(nodeItem.ID, nodeItem);
                            }
                        }
                        else
                        {
                            foreach (NodeItemData childnode in nodeItem.NodesProjector)
                            {
                                if (!childList.Keys.Contains(childnode.ID))
                                {
                                    childList.Add(childnode.ID, childnode);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without isPjOnly, every selected item is kept, groups included, with
                        // duplicates by ID removed.
                        if (!childList.Keys.Contains(nodeItem.ID))
                        {
                            childList.Add(nodeItem.ID, nodeItem);
                        }
                    }
                }
                list = childList.Values.ToList();
            }

            return list;
        }

        /// <summary>
        /// 全てのアイテムのリストを返す
        /// </summary>
        /// <returns></returns>
        public List<NodeItemData> GetAllItemList()
        {
            // Reads DragList.Items, the list's item view, not the ItemsSource collection.
            var list = new List<NodeItemData>();
            foreach (NodeItemData nodeItem in DragList.Items)
            {
                list.Add(nodeItem);
            }
            return list;
        }

        /// <summary>
        /// 選択中のアイテムが全てプロジェクターか
        /// </summary>
        /// <returns></returns>
        public bool isSelectedItemAllProjecors()
        {
            // An empty selection passes this check and returns true.
            foreach (var item in DragList.SelectedItems)
            {
                if (((NodeItemData)item).Kind != info.MonitorItemKind.Projector)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// FWアップデート中のアイテムが含まれているか
        /// </summary>
        /// <param name="items"></param>
        public bool isSelectItemFWUpdate(ObservableCollection<NodeItemData> items = null)
        {
            bool rc = false;
            // With no argument, the current selection is checked; otherwise the given collection
            // is. Groups are searched recursively through their Nodes, and the search stops at the
            // first projector in a firmware update.
            if (items == null)
            {
                foreach (NodeItemData nodeItem in DragList.SelectedItems)
                {
                    if (nodeItem.Kind == info.MonitorItemKind.Projector)
                    {
                        if (nodeItem.IsProcessedItemFWUpdate())
                        {
                            rc = true;
                            break;
                        }
                    }
                    else if (nodeItem.Kind == info.MonitorItemKind.Group)
                    {
                        rc = this.isSelectItemFWUpdate(nodeItem.Nodes);
                        if (rc)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (NodeItemData nodeItem in items)
                {
                    if (nodeItem.Kind == info.MonitorItemKind.Projector)
                    {
                        if (nodeItem.IsProcessedItemFWUpdate())
                        {
                            rc = true;
                            break;
                        }
                    }
                    else if (nodeItem.Kind == info.MonitorItemKind.Group)
                    {
                        rc = this.isSelectItemFWUpdate(nodeItem.Nodes);
                        if (rc)
                        {
                            break;
                        }
                    }
                }
            }
            return rc;
        }




        /// <summary>
        /// グループビューの表示アイテムに選択変化があった場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.main == null)
            {
                // Resolves the window on first use, because selection can change before this
                // handler's other callers have set it.
                this.main = this.getMainWindow();
            }

            // Selection changes are passed on only while the main window is showing the group
            // view.
            if (main.GetPresentMonitorItemView() != MainWindow.MonitorItemViewKind.GroupView)
            {
                return;
            }

            if (this.main != null)
            {
                this.main.NodeItemSelectionChanged();
            }
        }

        /// <summary>
        /// アイテム選択時にアイテムが見える位置までスクロールさせる
        /// </summary>
        /// <param name="item"></param>
        public void NodeItemSelectOffsetScrollPos(NodeItemData item)
        {
            if (item == null)
            {
                return;
            }

            // Null items and root kinds are ignored because they have no position in this view.
            if (item.Kind == info.MonitorItemKind.Root || item.Kind == info.MonitorItemKind.RootNonGroup)
            {
                return;
            }


            //アイテムの矩形
            var itemRect = new System.Drawing.Rectangle((int)item.Left, (int)item.Top, (int)item.GroupViewItemWidth, (int)item.GroupViewItemHeight);

            //スクロール位置取得
            System.Drawing.Rectangle surface = this.GetCanvasScrollRect();
            // Nothing scrolls when the item's full rectangle already lies inside the visible area.
            if (surface.Contains(itemRect))
            {
                //アイテムの矩形がスクロールの位置内にあるなら移動しない
                return;
            }


            // Scrolls the least needed to bring the item into view: its left edge to the left
            // side, or its right edge to the right side. For example, a view spanning 0 to 400 and
            // an item spanning 380 to 480 give an offset of 80. The vertical direction works the
            // same way.
            if (surface.Left > itemRect.Left)
            {
                scrollViwer.ScrollToHorizontalOffset(itemRect.Left);
            }
            else if (surface.Right < itemRect.Right)
            {
                scrollViwer.ScrollToHorizontalOffset(itemRect.Right - surface.Width);
            }
            if (surface.Top > itemRect.Top)
            {
                scrollViwer.ScrollToVerticalOffset(itemRect.Top);
            }
            else if (surface.Bottom < itemRect.Bottom)
            {
                scrollViwer.ScrollToVerticalOffset(itemRect.Bottom - surface.Height);
            }


        }

        /// <summary>
        /// キャンバスの矩形(座標0)を返す
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Rectangle GetCanvasRect()
        {
            // The rectangle always starts at 0,0 and takes the canvas size that UpdateSize set,
            // truncated to integers.
            double left = 0;
            double top = 0;
            double width = canvasMain.Width;
            double height = canvasMain.Height;

            var rect = new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height);
            return rect;
        }

        /// <summary>
        /// 現在のスクロールしている領域の矩形を返す
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Rectangle GetCanvasScrollRect()
        {
            // The current scroll offsets are used as they are; only the width and height are
            // reduced and divided below.
            double left = scrollViwer.ContentHorizontalOffset;
            double top = scrollViwer.ContentVerticalOffset;
            double width = scrollViwer.ActualWidth;
            double height = scrollViwer.ActualHeight;


            //スクロールバーを除く

            ScrollBar verScrollbar = scrollViwer.Template.FindName("PART_VerticalScrollBar", scrollViwer) as ScrollBar;
            // Takes off the thickness of each bar that is currently set to Visible, using the
            // vertical bar's Width for both.
            if (verScrollbar != null)
            {
                bool verScrollVisibility = (scrollViwer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible);
                bool horScrollVisibility = (scrollViwer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible );

                if (verScrollVisibility)
                {
                    width -= verScrollbar.Width;
                }

                if (horScrollVisibility)
                {
                    height -= verScrollbar.Width;
                }
            }


            //アイテムの座標は拡大縮小しないので
            width /= this.Scale;
            // Converts the size to item units; for example, 817 by 617 with both 17-pixel bars
            // shown gives 800 by 600, which is 400 by 300 at Scale 2.
            height /= this.Scale;

            var surface = new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height);
            return surface;
        }


    }
}
