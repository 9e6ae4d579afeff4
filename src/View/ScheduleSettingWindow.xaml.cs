/*
 * Hosts schedule settings in a window that pairs a group tree with a schedule editing area. The
 * constructor fills a window-owned collection from the caller's node tree and hands it to the tree
 * control. It then selects and expands the first root and gives the same collection to the
 * schedule area, so both controls work on one list. Tree selection changes reach the schedule area
 * through GroupTreeSelectChanged. On load and on each resize, the window derives its minimum size
 * and the first column's maximum width from the grid columns.
 */
#region Using

using System;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Win32;

using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

using RP = GaldaLix.Properties.Resources;

#endregion

namespace GaldaLix.View
{
    /// <summary>
    /// Interaction logic for ScheduleSettingWindow.xaml
    /// </summary>
    public partial class ScheduleSettingWindow : System.Windows.Window
    {
        /// <summary>
        /// Filled through ref in the constructor and then shared by the tree control and the
        /// schedule area.
        /// </summary>
        ObservableCollection<NodeItemData> TreeViewNodeItems = new ObservableCollection<NodeItemData>();
        ScheduleSettingWindowViewModel viewmodel = new ScheduleSettingWindowViewModel();

        public ScheduleSettingWindow(ObservableCollection<NodeItemData> NodeItems)
        {
            InitializeComponent();
            this.DataContext = viewmodel;

            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            // The two flags are passed as they stand to the copy routine, which fills
            // TreeViewNodeItems from NodeItems.
            NodeItemData.CopyObservableCollectionProjectorTree(NodeItems, false, true, ref TreeViewNodeItems);
            this.groupTreeView.ChangeSelectItemGroup(TreeViewNodeItems);
            // Indexing [0] needs at least one root node after the copy, and that root starts
            // selected and expanded.
            TreeViewNodeItems[0].IsSelectedTreeView = true;
            TreeViewNodeItems[0].IsExpanded = true;
            this.scheduleArea.SetGroupTreeItems(TreeViewNodeItems);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps the third column at least at its minimum width. For example, a 1000 wide
                // window, a 5 wide splitter column, a 400 minimum for the third column and a 4
                // wide frame give 1000 - 5 - 400 - 8 = 587. Any exception from the assignment is
                // logged instead of being thrown.
                GridCol1.MaxWidth = this.ActualWidth - GridCol2.ActualWidth - GridCol3.MinWidth - SystemParameters.ResizeFrameVerticalBorderWidth * 2;
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "ScheduleSettingWindow.Window_SizeChanged", ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.groupTreeView.TreeViewGroupList.Background = null;
                this.groupTreeView.TreeViewGroupList.BorderBrush = null;

                // The window minus BaseGrid width is the non-client frame. Adding it to the column
                // minimums gives the smallest outer width at which all columns still fit.
                this.MinWidth = GridCol1.MinWidth + GridCol2.ActualWidth + GridCol3.MinWidth + (this.ActualWidth - BaseGrid.ActualWidth);
                // The height follows the same pattern: the schedule grid minimum plus the close
                // area plus the frame and title bar.
                this.MinHeight = this.scheduleArea.MainGrid.MinHeight + this.closeArea.ActualHeight + (this.ActualHeight - BaseGrid.ActualHeight);
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", ex.ToString()));
            }
        }

        #region Tree

        /// <summary>
        /// Only forwards the newly selected node to the schedule area, which owns the reaction to
        /// it.
        /// </summary>
        public void GroupTreeSelectChanged(NodeItemData item)
        {
            this.scheduleArea.GroupTreeSelectChanged(item);
        }

        #endregion

        private void ClickCloseButton(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // The window handle exists from SourceInitialized onward, which the minimize-button
            // change depends on.
            WindowBase.HideSystemButtonMinimize(this);
        }
    }

    public class ScheduleSettingWindowViewModel : ViewModelBase
    {
        public string TitleLabel { get { return RP.LOC_SCHEDULE_SETTING; } }
        public string Close
        {
            get { return RP.LOC_CLOSE; }
        }
    }

}
