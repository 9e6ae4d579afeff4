using System;
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;
using GaldaLix.ViewModel.ResourceCollection;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// プロジェクタープロパティ 情報タブ
    /// Shows the projector's registration and identity (PJPropertyInfomationTabViewModel) and edits its
    /// display name, icon, group, IP address, password and comment. CommitData writes the edits into the
    /// window's working copy (PJPropertyWindow.SelectNodeItem), which the window's OK applies.
    /// </summary>
    public partial class PJPropertyInfomationTab : UserControl
    {
        private readonly PJPropertyInfomationTabViewModel ViewModel = new PJPropertyInfomationTabViewModel();
        private PJPropertyWindow BaseWindowProperty;
        private NodeItemData ParentItem;

        public PJPropertyInfomationTab()
        {
            InitializeComponent();
            this.DataContext = ViewModel;
            foreach (ProjectorIconLarge.Type type in Enum.GetValues(typeof(ProjectorIconLarge.Type)))
            {
                comboIcon.Items.Add(new Image() { Source = ProjectorIconLarge.GetBitmapImage(type, "../../../"), Width = 40, Height = 40 });
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (BaseWindowProperty != null)
            {
                return;
            }
            BaseWindowProperty = Window.GetWindow(this) as PJPropertyWindow;
            if (BaseWindowProperty == null)
            {
                throw new ArgumentException();
            }
            LoadNodeItem();
        }

        /// <summary>作業用のプロジェクター情報から表示を作る</summary>
        private void LoadNodeItem()
        {
            NodeItemData node = BaseWindowProperty.SelectNodeItem;
            ParentItem = node.Parent;

            ViewModel.ProtocolKind = node.Protocol;
            ViewModel.TextboxDisplayName = node.Name;
            ViewModel.TextblockIPAddress = node.IpAddress;
            ViewModel.TextboxComment = node.Comment;
            ViewModel.TextboxParentName = (ParentItem != null) ? ParentItem.Name : MonitorEngine.Engine.NodeNonGroup.Name;
            ViewModel.TextblockProjectorName = node.ProjectorName;
            ViewModel.TextblockManufacturer = node.Manufacturer;
            ViewModel.TextblockModelNumber = node.ModelNumber;
            ViewModel.TextblockLightSource = node.LightSource;
            ViewModel.TextblockLampHour = node.LightingTimeString;
            ViewModel.MonitorItemInputSource = node.InputSourceString;
            ViewModel.ItemIconIndex = (0 <= node.IconID && node.IconID < comboIcon.Items.Count) ? node.IconID : 0;
            ViewModel.PasswordKind = (node.Protocol == PjProtocol.PJLink) ? PjPasswordKind.PJLink : PjPasswordKind.Monitor;
            passwordBox.Password = node.Password ?? string.Empty;
        }

        /// <summary>親の更新（PJPropertyWindow から。作業用コピーが作り直されている）</summary>
        public void NodeItemUpdateParentEvent()
        {
            if (BaseWindowProperty != null)
            {
                LoadNodeItem();
            }
        }

        /// <summary>選択された所属グループ（グループ以外はグループなし）</summary>
        public NodeItemData GetParentNodeItem()
        {
            if (ParentItem != null && ParentItem.Kind == MonitorItemKind.Group)
            {
                return ParentItem;
            }
            return MonitorEngine.Engine.NodeNonGroup;
        }

        private void ClickGroupReference(object sender, RoutedEventArgs e)
        {
            GroupListWindow groupList = new GroupListWindow(GroupListViewType.PJPropertyInfomation, BaseWindowProperty.GetMainWindow,
                MonitorEngine.Engine.NodeRootItem, GetParentNodeItem());
            groupList.Owner = BaseWindowProperty;
            if (groupList.ShowDialog() == true && groupList.GetSelectedGroup() != null)
            {
                ParentItem = groupList.GetSelectedGroup();
                ViewModel.TextboxParentName = ParentItem.Name;
            }
        }

        /// <summary>入力を確認し、作業用のプロジェクター情報へ書き込む</summary>
        public bool CommitData()
        {
            if (BaseWindowProperty == null)
            {
                return true; // 表示されていない（変更なし）
            }
            string name = (ViewModel.TextboxDisplayName ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.LabelDisplayName, MSG_BUTTON.OK, null, BaseWindowProperty);
                return false;
            }
            System.Net.IPAddress address;
            if (!Tools.StringToIPAddress(ViewModel.TextblockIPAddress, out address))
            {
                CustomMessage.Show(MSG_TYPE.ERROR, ViewModel.IPAddress, MSG_BUTTON.OK, null, BaseWindowProperty);
                return false;
            }

            NodeItemData node = BaseWindowProperty.SelectNodeItem;
            node.Name = name;
            node.Comment = ViewModel.TextboxComment ?? string.Empty;
            node.IpAddress = address.ToString();
            node.IconID = ViewModel.ItemIconIndex;
            node.Password = passwordBox.Password;
            return true;
        }
    }
}
