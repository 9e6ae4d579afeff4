using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.View
{
    /// <summary>
    /// プロジェクター検索・登録画面
    /// Searches projectors (broadcast, IP address range, IP address list), lists what answers and registers
    /// the checked ones, or registers one projector by its IP address. Registration goes through the main
    /// window (NodeItemFindRegisteredDatabase / NodeItemCheckCountMaxRegisteredDatabase /
    /// NodeItemRegistDatabase / NodeItemAddProjector).
    /// </summary>
    public partial class PJSearchRegisterWindow : Window
    {
        private readonly MainWindow MainWindow;
        private readonly ObservableCollection<NodeItemData> NodeItems;
        private NodeItemData ParentItem;
        private SearchParam SearchParameter;
        private readonly ObservableCollection<PJSearchResultItem> Results = new ObservableCollection<PJSearchResultItem>();

        public PJSearchRegisterWindow(MainWindow window, ObservableCollection<NodeItemData> nodeItems, NodeItemData parent)
        {
            if (window == null || nodeItems == null)
            {
                throw new ArgumentNullException();
            }
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            MainWindow = window;
            NodeItems = nodeItems;
            SetParent(parent);
            listResult.ItemsSource = Results;
        }

        /// <summary>登録先グループ（グループ以外はグループなし）</summary>
        private void SetParent(NodeItemData parent)
        {
            ParentItem = (parent != null && parent.Kind == MonitorItemKind.Group) ? parent : null;
            textGroupName.Text = (ParentItem != null) ? ParentItem.Name : Properties.Resources.LOC_NODE_GROUP_UNBELONGING;
        }

        private int ParentID
        {
            get { return (ParentItem != null) ? ParentItem.ID : ItemInfo.NothingUniqueID; }
        }

        private void ClickGroupSelect(object sender, RoutedEventArgs e)
        {
            GroupListWindow groupList = new GroupListWindow(GroupListViewType.PJSearchRegister, MainWindow, MonitorEngine.Engine.NodeRootItem, ParentItem);
            groupList.Owner = this;
            if (groupList.ShowDialog() == true)
            {
                SetParent(groupList.GetSelectedGroup());
            }
        }

        #region Search

        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            SearchData data = null;
            if (radioRange.IsChecked == true)
            {
                data = PJSearchCondition.CreateRange(textRangeStart.Text, textRangeEnd.Text);
            }
            else if (radioList.IsChecked == true)
            {
                string invalidEntry;
                data = PJSearchCondition.CreateList(textList.Text, out invalidEntry);
            }
            else
            {
                data = PJSearchCondition.CreateBroadcast();
            }
            if (data == null)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_PLEASE_ENTER_IPADDRESS, MSG_BUTTON.OK, null, this);
                return;
            }

            Results.Clear();
            SearchParameter = new SearchParam();
            SearchParameter.SearchList.Add(data);
            SearchParameter.SearchResultEvent += SearchResultEvent;
            SetSearching(true);
            MonitorEngine.Engine.Communication.SearchProjector(SearchParameter);
        }

        private void ClickSearchCancel(object sender, RoutedEventArgs e)
        {
            CancelSearch();
        }

        private void CancelSearch()
        {
            if (SearchParameter != null)
            {
                MonitorEngine.Engine.Communication.CancelSearchProjector(SearchParameter);
                SearchParameter = null;
            }
            SetSearching(false);
        }

        private void SetSearching(bool searching)
        {
            btnSearch.IsEnabled = !searching;
            btnSearchCancel.IsEnabled = searching;
        }

        /// <summary>検索結果の通知（検索スレッドから呼ばれる）</summary>
        private void SearchResultEvent(SearchResult result)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (result.SearchParam != SearchParameter)
                {
                    return; // 取り消した検索の通知
                }
                if (result.Status == SearchResult.SearchStatus.Found && result.ResultData != null)
                {
                    AddResult(result.ResultData);
                }
                else if (result.Status == SearchResult.SearchStatus.End)
                {
                    SearchParameter = null;
                    SetSearching(false);
                }
            }));
        }

        private void AddResult(SearchResultData data)
        {
            if (Results.Any(r => r.IpAddress == data.IpAddress))
            {
                return;
            }
            PJSearchResultItem item = new PJSearchResultItem();
            item.IpAddress = data.IpAddress;
            item.Port = data.Port;
            item.Protocol = (data.Protocol == ProjectorProtocol.PJLink) ? PjProtocol.PJLink : PjProtocol.EscVp;
            SearchResultDataESCVPnet escvp = data as SearchResultDataESCVPnet;
            item.ProjectorName = (escvp != null) ? escvp.ProjectorName : string.Empty;
            item.SetRegistered(MainWindow.NodeItemFindRegisteredDatabase(item.Protocol, item.IpAddress, string.Empty, item.ProjectorName));
            item.IsChecked = item.CanRegist;
            Results.Add(item);
        }

        #endregion

        #region Register

        private void ClickRegistSelected(object sender, RoutedEventArgs e)
        {
            List<NodeItemData> registered = new List<NodeItemData>();
            foreach (PJSearchResultItem item in Results.Where(r => r.IsChecked && r.CanRegist).ToList())
            {
                string name = string.IsNullOrEmpty(item.ProjectorName) ? item.IpAddress : item.ProjectorName;
                NodeItemData node;
                if (!RegistProjector(item.Protocol, item.IpAddress, item.Port, name, out node))
                {
                    break;
                }
                item.SetRegistered(true);
                registered.Add(node);
            }
            MainWindow.PollingAllProjector(registered);
        }

        private void ClickRegistIP(object sender, RoutedEventArgs e)
        {
            System.Net.IPAddress address;
            if (!Tools.StringToIPAddress(textRegistIP.Text, out address))
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_PLEASE_ENTER_IPADDRESS, MSG_BUTTON.OK, null, this);
                return;
            }
            PjProtocol protocol = (comboProtocol.SelectedIndex == 1) ? PjProtocol.PJLink : PjProtocol.EscVp;
            string ip = address.ToString();
            string name = string.IsNullOrWhiteSpace(textRegistName.Text) ? ip : textRegistName.Text;

            if (MainWindow.NodeItemFindRegisteredDatabase(protocol, ip, string.Empty, name))
            {
                CustomMessage.Show(MSG_TYPE.ERROR, string.Format("{0} is already registered.", ip), MSG_BUTTON.OK, null, this);
                return;
            }

            NodeItemData node;
            if (RegistProjector(protocol, ip, (protocol == PjProtocol.PJLink) ? PJLinkClient.PJLinkPort : ESCVPnetCommunication.ESCVPnetPort, name, out node))
            {
                MainWindow.PollingAllProjector(new List<NodeItemData>() { node });
                textRegistIP.Text = string.Empty;
                textRegistName.Text = string.Empty;
            }
        }

        /// <summary>
        /// プロジェクターを1台登録する（DB登録 → 画面へ追加 → DB書き込み）
        /// </summary>
        private bool RegistProjector(PjProtocol protocol, string ipAddress, int port, string name, out NodeItemData node)
        {
            node = null;
            if (!MainWindow.NodeItemCheckCountMaxRegisteredDatabase())
            {
                CustomMessage.Show(MSG_TYPE.ERROR, "The number of registered items has reached the maximum.", MSG_BUTTON.OK, null, this);
                return false;
            }

            BasicItemInfo basic = new BasicItemInfo(MonitorItemKind.Projector, name, BasicItemInfo.DefaultIconID);
            basic.ParentUniqueID = ParentID;
            ItemInfo newItem;
            if (0 != MainWindow.NodeItemRegistDatabase(basic, out newItem) || newItem == null)
            {
                CustomMessage.Show(MSG_TYPE.ERROR, Properties.Resources.LOC_MSG_APPLICATION_INTERNAL_ERROR, MSG_BUTTON.OK, null, this);
                return false;
            }

            newItem.projectorInfo.Protocol = protocol;
            newItem.projectorInfo.IpAddress = ipAddress;
            newItem.projectorInfo.Port = port;
            newItem.projectorInfo.ProjectorName = name;
            // PJLinkは初回ポーリングで登録情報を取得する(登録情報の更新と同じ)
            newItem.projectorInfo.IsPJInfoReAcquisition = (protocol == PjProtocol.PJLink);

            node = MainWindow.NodeItemAddProjector(newItem, ParentID);
            MainWindow.NodeItemWriteDatabase(node);
            return true;
        }

        #endregion

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CancelSearch();
        }
    }

    /// <summary>検索結果の1行</summary>
    public class PJSearchResultItem : ViewModelBase
    {
        private bool isChecked;
        private bool registered;

        public string ProjectorName { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public PjProtocol Protocol { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { SetProperty(ref isChecked, value); }
        }

        public bool CanRegist
        {
            get { return !registered; }
        }

        public string StatusText
        {
            get { return registered ? "Registered" : string.Empty; }
        }

        public void SetRegistered(bool value)
        {
            registered = value;
            if (value)
            {
                IsChecked = false;
            }
            NotifyPropertyChanged(nameof(CanRegist));
            NotifyPropertyChanged(nameof(StatusText));
        }
    }
}
