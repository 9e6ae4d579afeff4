/*
 * Shows a tree of NodeItemData groups and forwards selection changes to whichever host window
 * contains it. On load it stores the parent window as either a ScheduleSettingWindow or a
 * MessageBroadcastingWindow. Each later selection calls GroupTreeSelectChanged on that host.
 * Callers fill the tree through ChangeSelectItemGroup and read the current node back through
 * GetSelectedNodeItem.
 */
using GaldaLix.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GaldaLix.View.Control.Schedule
{
    /// <summary>
    /// ProjectorTreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectorTreeControl : UserControl
    {
        private ScheduleSettingWindow setting;
        private MessageBroadcastingWindow mb;

        public ProjectorTreeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// At most one host field is set here; inside any other window type neither is set, and
        /// selection changes are silently dropped.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window parentWin = Window.GetWindow(this);
            if (parentWin is ScheduleSettingWindow)
            {
                setting = (ScheduleSettingWindow)parentWin;
            }
            else if (parentWin is MessageBroadcastingWindow)
            {
                mb = (MessageBroadcastingWindow)parentWin;
            }
        }

        private void TreeViewGroupList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv == null)
            {
                return;
            }
            // A cleared selection (null) or an item that is not a NodeItemData ends the handler
            // without notifying the host.
            NodeItemData nd = tv.SelectedItem as NodeItemData;
            if (nd == null)
            {
                return;
            }
            if (setting != null)
            {
                setting.GroupTreeSelectChanged(nd);
            }else if (mb != null)
            {
                mb.GroupTreeSelectChanged(nd);
            }

        }

        public void ChangeSelectItemGroup(ObservableCollection<NodeItemData> itemGroup)
        {
            // MoveNoGroupItem takes the collection by ref, so whatever it leaves in itemGroup is
            // what gets bound to the tree.
            NodeItemData.MoveNoGroupItem(ref itemGroup);
            TreeViewGroupList.ItemsSource = itemGroup;
        }

        public NodeItemData GetSelectedNodeItem()
        {
            // Returns null when nothing is selected.
            return TreeViewGroupList.SelectedItem as NodeItemData;
        }
    }
}
