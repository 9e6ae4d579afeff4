using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// 複数プロジェクターのプロパティ画面
    /// Sets the group and/or the password of all the selected projectors at once; OK moves them and writes
    /// each one to the database (as PJPropertyWindow does for one projector).
    /// </summary>
    public partial class MultiPJPropertyWindow : Window
    {
        private readonly MainWindow MainWindow;
        private readonly List<NodeItemData> Projectors;
        private NodeItemData NewParentItem;

        public MultiPJPropertyWindow(MainWindow window, List<NodeItemData> items)
        {
            if (window == null || items == null)
            {
                throw new ArgumentNullException();
            }
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            MainWindow = window;
            Projectors = items.Where(i => i.Kind == MonitorItemKind.Projector).ToList();
            listProjector.ItemsSource = Projectors;

            NewParentItem = MonitorEngine.Engine.NodeNonGroup;
            textGroupName.Text = NewParentItem.Name;
        }

        private void ClickGroupSelect(object sender, RoutedEventArgs e)
        {
            GroupListWindow groupList = new GroupListWindow(GroupListViewType.MultiPJProperty, MainWindow, MonitorEngine.Engine.NodeRootItem, NewParentItem);
            groupList.Owner = this;
            if (groupList.ShowDialog() == true && groupList.GetSelectedGroup() != null)
            {
                NewParentItem = groupList.GetSelectedGroup();
                textGroupName.Text = NewParentItem.Name;
            }
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            NodeItemData newParent = null;
            if (chkGroup.IsChecked == true)
            {
                newParent = (NewParentItem.Kind == MonitorItemKind.Group)
                    ? MonitorEngine.Engine.NodeRootItem.FindChildItem(NewParentItem.ID)
                    : MonitorEngine.Engine.NodeNonGroup;
            }

            foreach (NodeItemData projector in Projectors)
            {
                if (newParent != null && projector.Parent != newParent)
                {
                    projector.Parent.RemoveChild(projector);
                    newParent.AddChild(projector);
                }
                if (chkPassword.IsChecked == true)
                {
                    projector.Password = passwordBox.Password;
                }
                MonitorEngine.engine.FWUpdateScUpdateProjectorInformation(projector);
                MonitorEngine.engine.NodeItemWriteDatabase(projector.ID);
            }
            if (newParent != null)
            {
                MainWindow.GroupProfileChangeSelectItem(newParent.ID);
            }
            DialogResult = true;
        }
    }
}
