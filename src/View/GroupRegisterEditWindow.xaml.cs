using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using GaldaLix.ViewModel.ResourceCollection;

namespace GaldaLix.View
{
    /// <summary>
    /// グループ登録・編集画面
    /// Register: the name, icon and parent group of a new group. Edit: the same for an existing group. The
    /// main window reads the result through GetParentNodeItem / GetDisplayName / GetIconIndex /
    /// GetSelectedItemEdit and writes it to the model.
    /// </summary>
    public partial class GroupRegisterEditWindow : Window
    {
        private readonly MainWindow MainWindow;
        private readonly GroupRegisterEditWindowMode Mode;
        private readonly ObservableCollection<NodeItemData> NodeItems;
        private readonly NodeItemData SelectedItemEdit;
        private NodeItemData ParentNodeItem;

        /// <param name="window">メイン画面</param>
        /// <param name="mode">登録／編集</param>
        /// <param name="nodeItems">グループとプロジェクターの一覧</param>
        /// <param name="target">登録：親グループ（null可）、編集：編集するグループ</param>
        public GroupRegisterEditWindow(MainWindow window, GroupRegisterEditWindowMode mode, ObservableCollection<NodeItemData> nodeItems, NodeItemData target)
        {
            if (window == null || nodeItems == null)
            {
                throw new ArgumentNullException();
            }
            if (mode == GroupRegisterEditWindowMode.Edit && (target == null || target.Kind != MonitorItemKind.Group))
            {
                throw new ArgumentException();
            }
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            MainWindow = window;
            Mode = mode;
            NodeItems = nodeItems;

            foreach (GroupIconLarge.Type type in Enum.GetValues(typeof(GroupIconLarge.Type)))
            {
                comboIcon.Items.Add(new Image() { Source = GroupIconLarge.GetBitmapImage(type), Width = 40, Height = 40 });
            }

            if (mode == GroupRegisterEditWindowMode.Edit)
            {
                SelectedItemEdit = target;
                textDisplayName.Text = target.Name;
                comboIcon.SelectedIndex = (0 <= target.IconID && target.IconID < comboIcon.Items.Count) ? target.IconID : 0;
                SetParent(target.Parent);
            }
            else
            {
                comboIcon.SelectedIndex = 0;
                SetParent(target);
            }
        }

        /// <summary>親グループ（グループ以外はルート＝親グループなし）</summary>
        private void SetParent(NodeItemData parent)
        {
            ParentNodeItem = (parent != null && parent.Kind == MonitorItemKind.Group) ? parent : MonitorEngine.Engine.NodeRootItem;
            textParentName.Text = ParentNodeItem.Name;
        }

        public NodeItemData GetParentNodeItem()
        {
            return ParentNodeItem;
        }

        public string GetDisplayName()
        {
            return textDisplayName.Text.Trim();
        }

        public int GetIconIndex()
        {
            return Math.Max(0, comboIcon.SelectedIndex);
        }

        public NodeItemData GetSelectedItemEdit()
        {
            return SelectedItemEdit;
        }

        private void TextDisplayName_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnOK.IsEnabled = (0 < textDisplayName.Text.Trim().Length);
        }

        private void ClickParentSelect(object sender, RoutedEventArgs e)
        {
            GroupListWindow groupList = new GroupListWindow(GroupListViewType.GroupRegisterEdit, MainWindow, MonitorEngine.Engine.NodeRootItem, ParentNodeItem);
            groupList.ExcludeItem = SelectedItemEdit;
            groupList.Owner = this;
            if (groupList.ShowDialog() == true)
            {
                SetParent(groupList.GetSelectedGroup());
            }
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            if (GetDisplayName().Length == 0)
            {
                return;
            }
            DialogResult = true;
        }
    }
}
