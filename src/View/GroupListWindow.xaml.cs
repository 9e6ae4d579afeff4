using System;
using System.Collections.Generic;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// グループ一覧画面
    /// Lets the user pick a group: the parent group of a new/edited group (GroupRegisterEdit, where the top
    /// node means "no parent group"), the group of projectors (PJSearchRegister, PJPropertyInfomation,
    /// MultiPJProperty, where "no group" is offered) or the group exported as an .mplist file (ExportMplist,
    /// where all projectors and "no group" are offered too).
    /// </summary>
    public partial class GroupListWindow : Window
    {
        private readonly GroupListViewType ViewType;
        private readonly MainWindow MainWindow;
        private NodeItemData SelectedGroup;

        /// <summary>一覧から除く項目（編集中のグループとその配下）</summary>
        public NodeItemData ExcludeItem { get; set; }

        /// <param name="type">表示の種類</param>
        /// <param name="window">メイン画面</param>
        /// <param name="rootItem">ツリーの最上位（MonitorEngine.NodeRootItem）</param>
        /// <param name="selectItem">最初に選択しておくグループ（null可）</param>
        public GroupListWindow(GroupListViewType type, MainWindow window, NodeItemData rootItem, NodeItemData selectItem)
        {
            if (rootItem == null)
            {
                throw new ArgumentNullException();
            }
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            ViewType = type;
            MainWindow = window;
            SelectedGroup = selectItem;
            Loaded += (s, e) => treeGroup.ItemsSource = CreateItems(rootItem);
        }

        /// <summary>選択されたグループ（元のツリーのノード）</summary>
        public NodeItemData GetSelectedGroup()
        {
            return SelectedGroup;
        }

        private List<GroupListItem> CreateItems(NodeItemData rootItem)
        {
            List<GroupListItem> items = new List<GroupListItem>();
            switch (ViewType)
            {
                case GroupListViewType.ExportMplist:
                    {
                        GroupListItem root = CreateGroupItem(rootItem);
                        root.Children.Add(CreateItem(MonitorEngine.Engine.NodeNonGroup));
                        items.Add(root);
                    }
                    break;
                case GroupListViewType.GroupRegisterEdit:
                    items.Add(CreateGroupItem(rootItem));
                    break;
                default:
                    items.Add(CreateItem(MonitorEngine.Engine.NodeNonGroup));
                    items.AddRange(CreateGroupItem(rootItem).Children);
                    break;
            }
            return items;
        }

        private GroupListItem CreateItem(NodeItemData node)
        {
            GroupListItem item = new GroupListItem(node);
            if (SelectedGroup != null && SelectedGroup.ID == node.ID && SelectedGroup.Kind == node.Kind)
            {
                item.IsSelected = true;
            }
            return item;
        }

        /// <summary>node とその配下のグループ（除外項目を除く）</summary>
        private GroupListItem CreateGroupItem(NodeItemData node)
        {
            GroupListItem item = CreateItem(node);
            foreach (NodeItemData child in node.Nodes)
            {
                if (child.Kind != MonitorItemKind.Group)
                {
                    continue;
                }
                if (ExcludeItem != null && ExcludeItem.Kind == MonitorItemKind.Group && ExcludeItem.ID == child.ID)
                {
                    continue;
                }
                item.Children.Add(CreateGroupItem(child));
            }
            return item;
        }

        private void TreeGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            GroupListItem item = treeGroup.SelectedItem as GroupListItem;
            btnOK.IsEnabled = (item != null);
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            GroupListItem item = treeGroup.SelectedItem as GroupListItem;
            if (item == null)
            {
                return;
            }
            SelectedGroup = item.Node;
            DialogResult = true;
        }
    }

    /// <summary>グループ一覧の1項目</summary>
    public class GroupListItem : ViewModelBase
    {
        private bool isSelected;

        public GroupListItem(NodeItemData node)
        {
            Node = node;
            Children = new List<GroupListItem>();
        }

        public NodeItemData Node { get; private set; }
        public string Name { get { return Node.Name; } }
        public List<GroupListItem> Children { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
    }
}
