using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using GaldaLix.ViewModel;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.Common;

namespace GaldaLix.View
{
    /// <summary>
    /// PJPropertyWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PJPropertyWindow : Window
    {
        public enum PJPropertyWindowResult
        {
            Null,       // 未確定
            Ok,         // OKボタン
            Cancel,     // キャンセルボタン
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        private PJPropertyWindowViewModel ViewModel = new PJPropertyWindowViewModel();

        public MainWindow GetMainWindow
        {
            get { return MainWindow; }
        }

        /// <summary>
        /// MainWindow参照
        /// </summary>
        private MainWindow MainWindow;
        
        /// <summary>
        /// ターゲットプロジェクター情報(変更前)
        /// </summary>
        private NodeItemData NodeItemTargetProjector;

        /// <summary>
        /// Group一覧
        /// </summary>
        public ObservableCollection<NodeItemData> TreeViewNodeItemGroups
        {
            get { return TreeViewNodeItems; }
            set { TreeViewNodeItems = value; }
        }

        /// <summary>
        /// ツリーグループItem
        /// </summary>
        private ObservableCollection<NodeItemData> TreeViewNodeItems = new ObservableCollection<NodeItemData>();

        /// <summary>
        /// グループとプロジェクター情報（変更前）
        /// </summary>
        private ObservableCollection<NodeItemData> NodeItemsOriginal;

        public NodeItemData SelectNodeItem
        {
            get { return NodeItemTargetProjector; }
        }

        /// <summary>
        /// プロジェクター情報
        /// </summary>
        public NodeItemData NodeItemOriginal;
        private CancellationTokenSource CancelTokenLoadProjectorHistory = new CancellationTokenSource();
        private Task TaskLoadProjectorHistory = null;

        public PJPropertyWindowResult PJPropertyResult;

        public PJPropertyWindow(MainWindow window, ObservableCollection<NodeItemData> NodeItems, NodeItemData targetItem)
        {
            InitializeComponent();

            DataContext = ViewModel;

            FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            if (NodeItems == null)
            {
                throw new ArgumentNullException();
            }

            if (targetItem == null)
            {
                throw new ArgumentNullException();
            }

            // プロジェクター情報かをチェック
            if (targetItem.Kind != MonitorItemKind.Projector)
            {
                throw new ArgumentException();
            }

            if (window == null)
            {
                throw new ArgumentNullException();
            }
            
            MainWindow = window;

            NodeItemsOriginal = NodeItems;
            NodeItemOriginal = targetItem;

            NodeItemOriginal.NodeItemUpdateParentEvent += NodeItemOriginal_NodeItemUpdateParentEvent;

            NodeItemDataUpdate();
            
            TaskLoadProjectorHistory = Task.Run(() =>
            {
                GetProjectorHistoryInformation(SelectNodeItem, CancelTokenLoadProjectorHistory.Token);
            });

        }

        /// <summary>
        /// ノードアイテム情報を更新する
        /// </summary>
        public void NodeItemDataUpdate()
        {
            NodeItemData nodeItemParentTarget = null;
            NodeItemData.CopyObservableCollectionGroupTree(NodeItemsOriginal, NodeItemOriginal.Parent, ref TreeViewNodeItems, ref nodeItemParentTarget);
            
            NodeItemTargetProjector = new NodeItemData(NodeItemOriginal);
            NodeItemTargetProjector.Parent = nodeItemParentTarget;

            ViewModel.TargetDisplayName = NodeItemTargetProjector.Name;

            tabSchedule.GroupTreeSelectChanged(NodeItemTargetProjector);
        }

        /// <summary>
        /// 親NodeItem更新時処理
        /// </summary>
        private void NodeItemOriginal_NodeItemUpdateParentEvent()
        {
            NodeItemDataUpdate();
            tabInformation.NodeItemUpdateParentEvent();
        }

        private void GetProjectorHistoryInformation(NodeItemData node, CancellationToken cancelToken)
        {
            try
            {
                ProjectorHistory projectorHistory = MonitorEngine.Engine.GetProjectorHistory(node.ID, cancelToken, true, true, false);
                if(cancelToken.IsCancellationRequested == true)
                {
                    throw new OperationCanceledException();
                }

                if (projectorHistory != null)
                {
                    if (projectorHistory.EerrorList != null)
                    {
                        this.tabErrorHistory.SetErrorHistoryInformation(projectorHistory.EerrorList);
                    }
                    if (projectorHistory.UsageList != null)
                    {
                        this.tabUseHistory.SetUsageHistoryInformation(projectorHistory.UsageList);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "GetProjectorHistoryInformation", e);
            }
        }

        private void UnInitializeProjectorHistoryInformation()
        {
            if (TaskLoadProjectorHistory != null)
            {
                CancelTokenLoadProjectorHistory.Cancel();
                TaskLoadProjectorHistory.Wait();
                TaskLoadProjectorHistory.Dispose();
                TaskLoadProjectorHistory = null;
            }
        }

        private void ClickOKButton(object sender, RoutedEventArgs e)
        {
            if (tabInformation.CommitData() == false)
            {
                return;
            }

            NodeItemOriginal.Name = NodeItemTargetProjector.Name;
            NodeItemOriginal.Comment = NodeItemTargetProjector.Comment;
            NodeItemOriginal.IpAddress = NodeItemTargetProjector.IpAddress;
            NodeItemOriginal.IconID = NodeItemTargetProjector.IconID;
            NodeItemOriginal.Password = NodeItemTargetProjector.Password;

            NodeItemData NewGroupParentItem = tabInformation.GetParentNodeItem();

            if (NodeItemOriginal.ParentID != NewGroupParentItem.ID)
            {
                NodeItemData NewGrouppRootItem = null;
                if (NewGroupParentItem.Kind == MonitorItemKind.Group)
                {
                    NewGrouppRootItem = MonitorEngine.Engine.NodeRootItem.FindChildItem(NewGroupParentItem.ID);
                }
                else
                {
                    NewGrouppRootItem = MonitorEngine.Engine.NodeNonGroup;
                }

                NodeItemOriginal.Parent.RemoveChild(NodeItemOriginal);
                NewGrouppRootItem.AddChild(NodeItemOriginal);

                //アイテム追加
                MainWindow.GroupProfileChangeSelectItem(NewGrouppRootItem.ID);
            }

            // プロジェクターをオフライン状態にする
            MonitorEngine.engine.FWUpdateScUpdateProjectorInformation(NodeItemOriginal);

            // プロジェクター情報の更新
            MonitorEngine.engine.NodeItemWriteDatabase(NodeItemOriginal.ID);

            PJPropertyResult = PJPropertyWindowResult.Ok;
            Close();
        }

        public void UpdatePJInfo()
        {
            if (NodeItemOriginal.Protocol == PjProtocol.EscVp)
            {
                NodeItemOriginal.ModelNumber = NodeItemTargetProjector.ModelNumber;
                NodeItemOriginal.SerialNumber = NodeItemTargetProjector.SerialNumber;

                //PJ情報更新で保存する情報
                NodeItemOriginal.LSType = NodeItemTargetProjector.LSType;
                NodeItemOriginal.IsSupportRemoteCameraAccess = NodeItemTargetProjector.IsSupportRemoteCameraAccess;
                NodeItemOriginal.SupportAutoCorrection = NodeItemTargetProjector.SupportAutoCorrection;
                NodeItemOriginal.IsSupportPowerSupplyVoltageLog = NodeItemTargetProjector.IsSupportPowerSupplyVoltageLog;
                NodeItemOriginal.IsSupportIntakeAirtemperatureLog = NodeItemTargetProjector.IsSupportIntakeAirtemperatureLog;
                NodeItemOriginal.IsSupportEnvTemperatureLog = NodeItemTargetProjector.IsSupportEnvTemperatureLog;
                NodeItemOriginal.SpecEnvTempMax = NodeItemTargetProjector.SpecEnvTempMax;
                NodeItemOriginal.ProjectorName = NodeItemTargetProjector.ProjectorName;
                NodeItemOriginal.Manufacturer = "MIVOLIX"; //FW更新できる機種切り替えのタイミングでメーカーも変わるため、この頭で書く。

                // プロジェクターをオフライン状態にする
                MonitorEngine.engine.FWUpdateScUpdateProjectorInformation(NodeItemOriginal);

            }
            else if (NodeItemOriginal.Protocol == PjProtocol.PJLink)
            {
                // プロジェクター情報を更新
                NodeItemOriginal.ModelNumber = NodeItemTargetProjector.ModelNumber;
                NodeItemOriginal.SerialNumber = NodeItemTargetProjector.SerialNumber;
                NodeItemOriginal.ProjectorName = NodeItemTargetProjector.ProjectorName;
                NodeItemOriginal.Manufacturer = NodeItemTargetProjector.Manufacturer;

            }

            // プロジェクター情報の更新
            MonitorEngine.engine.NodeItemWriteDatabase(NodeItemOriginal.ID);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            PJPropertyResult = PJPropertyWindowResult.Cancel;
            Close();
        }

        /// <summary>
        /// ウィンドウ表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (NodeItemTargetProjector.Protocol == PjProtocol.EscVp)
            {
                tabItemInformation.Visibility = Visibility.Visible;
                tabItemErrorHistory.Visibility = Visibility.Visible;
                tabItemUseHistory.Visibility = Visibility.Visible;
                tabItemSchedule.Visibility = Visibility.Visible;
                tabItemStatus.Visibility = Visibility.Visible;
                tabItemService.Visibility = Visibility.Visible;
            }
            else
            {
                // 見えないようにする
                tabItemInformation.Visibility = Visibility.Visible;
                tabItemErrorHistory.Visibility = Visibility.Collapsed;
                tabItemUseHistory.Visibility = Visibility.Collapsed;
                tabItemSchedule.Visibility = Visibility.Collapsed;
                tabItemStatus.Visibility = Visibility.Collapsed ;
                tabItemService.Visibility = Visibility.Collapsed;
            }
        }

        private async void Window_Closed(object sender, EventArgs e)
        {
            NodeItemOriginal.NodeItemUpdateParentEvent -= NodeItemOriginal_NodeItemUpdateParentEvent;

            await Task.Run(() =>
            {
                UnInitializeProjectorHistoryInformation();
            });
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
        }


        public void UpdateSchedule()
        {
            GetMainWindow.UpdateSchedule();
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindow.Focus();

            //ロード中はカーソル変更
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                tabErrorHistory.Closed();
                tabUseHistory.Closed();
                tabStatusInformation.Closed();
                tabService.Closed();
            }
            catch
            {
                //ここに到達することは通常ありえない
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
