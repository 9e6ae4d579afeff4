using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Control.Option;
using GaldaLix.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GaldaLix.View.Control.Main
{
    /// <summary>
    /// メイン画面の一覧（詳細一覧・エラー一覧・ファームウェア更新スケジュール一覧）
    /// </summary>
    public partial class MainListViewPage : Page
    {
        //ビューモデル
        private MainListViewPageViewModel viewmodel;

        // 一覧の種別
        private MainListViewMode listViewMode;

        // 表示している項目の取得元（詳細・エラー一覧は選択中のグループ）
        private NodeItemData sourceNode = null;

        // ファームウェア更新ファイル選択時などの追加フィルタ
        private Predicate<object> itemFilter = null;

        public MainListViewPage(MainListViewMode mode)
        {
            InitializeComponent();

            listViewMode = mode;
            viewmodel = new MainListViewPageViewModel();
            viewmodel.ListViewMode = mode;
            this.DataContext = viewmodel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            listView.ItemContainerStyleSelector = new MainListItemStyleSelector(mode, ListViewItem_PreviewMouseDown, ListViewItem_MouseDoubleClick);
            UpdateListColumn(mode);
        }

        private MainWindow GetMainWindow()
        {
            return Application.Current.MainWindow as MainWindow ?? Window.GetWindow(this) as MainWindow;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateItemSelection();
        }

        #region Items

        /// <summary>
        /// 一覧に表示するグループを設定する（詳細・エラー一覧：配下の全プロジェクターを表示）
        /// </summary>
        public void SetSourceNode(NodeItemData node)
        {
            sourceNode = node;
            SetItemsSource(node == null ? new List<NodeItemData>() : node.NodesProjector.ToList());
        }

        /// <summary>
        /// 一覧の項目を設定する（ファームウェア更新スケジュール一覧はエンジンの一覧をそのまま表示）
        /// </summary>
        public void SetItems(IEnumerable items)
        {
            sourceNode = null;
            SetItemsSource(items);
        }

        private void SetItemsSource(IEnumerable items)
        {
            listView.ItemsSource = items;
            ICollectionView view = CollectionViewSource.GetDefaultView(items);
            if (view != null)
            {
                view.Filter = ItemFilter;
            }
        }

        private bool ItemFilter(object item)
        {
            if (listViewMode == MainListViewMode.ListViewError)
            {
                // エラー一覧は正常以外のプロジェクター
                NodeItemData node = item as NodeItemData;
                if (node == null || node.ErrorInfoKind == ErrorLevel.Level.Normal)
                {
                    return false;
                }
            }
            if (itemFilter != null)
            {
                return itemFilter(item);
            }
            return true;
        }

        /// <summary>
        /// 追加フィルタの設定
        /// </summary>
        public void SetItemFilter(bool isEnable, Predicate<object> filter)
        {
            itemFilter = isEnable ? filter : null;
            RefreshItemFilter();
        }

        /// <summary>
        /// フィルタを再評価する
        /// </summary>
        public void RefreshItemFilter()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(listView.ItemsSource);
            if (view != null)
            {
                view.Refresh();
            }
        }

        /// <summary>
        /// 選択しているアイテムを更新する
        /// ・グループ配下の構成変更、エラー状態の変化を一覧に反映し、表示されなくなった項目の選択を外す
        /// </summary>
        public void UpdateItemSelection()
        {
            bool isReset = false;
            if (sourceNode != null)
            {
                List<NodeItemData> current = (listView.ItemsSource as IEnumerable<NodeItemData>)?.ToList() ?? new List<NodeItemData>();
                List<NodeItemData> latest = sourceNode.NodesProjector.ToList();
                if (!current.SequenceEqual(latest))
                {
                    List<object> selected = listView.SelectedItems.Cast<object>().ToList();
                    SetItemsSource(latest);
                    isReset = true;
                    foreach (object item in selected)
                    {
                        if (latest.Contains(item as NodeItemData))
                        {
                            listView.SelectedItems.Add(item);
                        }
                    }
                }
            }
            // 結果が変わりうるフィルタ（エラー一覧・追加フィルタ）だけ再評価する（新しい一覧は設定時に評価済み）
            if (!isReset && (listViewMode == MainListViewMode.ListViewError || itemFilter != null))
            {
                RefreshItemFilter();
            }

            // 表示されていない項目の選択を外す
            foreach (object item in listView.SelectedItems.Cast<object>().ToList())
            {
                if (!listView.Items.Contains(item))
                {
                    listView.SelectedItems.Remove(item);
                }
            }
        }

        public List<NodeItemData> GetSelectedItemList()
        {
            return listView.SelectedItems.OfType<NodeItemData>().ToList();
        }

        public List<NodeItemData> GetAllItemList()
        {
            return listView.Items.OfType<NodeItemData>().ToList();
        }

        /// <summary>
        /// 選択しているアイテムにFW実行中アイテムが含まれているか
        /// </summary>
        public bool isSelectItemFWUpdate()
        {
            return GetSelectedItemList().Any(item => item.IsProcessedItemFWUpdate());
        }

        public List<FWUpdateScheduleItemData> FWUpdateScGetSelectedItemList()
        {
            return listView.SelectedItems.OfType<FWUpdateScheduleItemData>().ToList();
        }

        /// <summary>
        /// 指定のスケジュールを選択し、その位置までスクロールする
        /// </summary>
        public void FWUpdateScheduleItemSelectOffsetScrollPos(long scheduleID)
        {
            FWUpdateScheduleItemData target = listView.Items.OfType<FWUpdateScheduleItemData>().FirstOrDefault(item => item.ScheduleID == scheduleID);
            if (target == null)
            {
                return;
            }
            listView.SelectedItems.Clear();
            listView.SelectedItems.Add(target);
            listView.ScrollIntoView(target);
        }

        /// <summary>
        /// 全アイテムが実行中か
        /// </summary>
        public bool IsFWItemsAllRunning(List<FWUpdateScheduleItemData> items)
        {
            return items.All(item => item.IsRunning);
        }

        #endregion

        #region Columns

        /// <summary>
        /// 列の幅を環境情報へ保存する
        /// </summary>
        public void UpdateListColumnWidth()
        {
            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            foreach (GridViewColumn column in gridView.Columns)
            {
                if (!(column.Header is GridViewColumnHeader header) || !(header.Tag is string id) || double.IsNaN(column.ActualWidth))
                {
                    continue;
                }
                int width = (int)column.ActualWidth;
                switch (listViewMode)
                {
                    case MainListViewMode.ListViewDetail:
                        env.ListColumnDetailInfo.Where(c => c.ID.ToString() == id).ToList().ForEach(c => c.ColumnWidth = width);
                        break;
                    case MainListViewMode.ListViewError:
                        env.ListColumnErrorInfo.Where(c => c.ID.ToString() == id).ToList().ForEach(c => c.ColumnWidth = width);
                        break;
                    case MainListViewMode.ListViewFWUpdateSchedule:
                        env.ListColumnFWUpdateScheduleInfo.Where(c => c.ID.ToString() == id).ToList().ForEach(c => c.ColumnWidth = width);
                        break;
                }
            }
        }

        /// <summary>
        /// 環境情報の列設定（表示・幅）から列を作り直す
        /// </summary>
        public void UpdateListColumn(MainListViewMode mode)
        {
            EnvironmentInfo env = MonitorEngine.Engine.DataMgr.EnvironmentInfo;
            List<Tuple<string, int>> columns = new List<Tuple<string, int>>();
            switch (mode)
            {
                case MainListViewMode.ListViewDetail:
                    columns = env.ListColumnDetailInfo.Where(c => c.IsShow).Select(c => Tuple.Create(c.ID.ToString(), c.ColumnWidth)).ToList();
                    break;
                case MainListViewMode.ListViewError:
                    columns = env.ListColumnErrorInfo.Where(c => c.IsShow).Select(c => Tuple.Create(c.ID.ToString(), c.ColumnWidth)).ToList();
                    break;
                case MainListViewMode.ListViewFWUpdateSchedule:
                    columns = env.ListColumnFWUpdateScheduleInfo.Where(c => c.IsShow).Select(c => Tuple.Create(c.ID.ToString(), c.ColumnWidth)).ToList();
                    break;
            }

            gridView.Columns.Clear();
            foreach (Tuple<string, int> column in columns)
            {
                GridViewColumn gridColumn = CreateColumn(column.Item1);
                if (gridColumn == null)
                {
                    continue;
                }
                gridColumn.Width = column.Item2;
                gridView.Columns.Add(gridColumn);
            }
        }

        /// <summary>
        /// 列IDから列（見出しと表示するプロパティ）を作成する
        /// </summary>
        private GridViewColumn CreateColumn(string id)
        {
            string label = null;
            string path = null;
            switch (id)
            {
                case "Select":
                    {
                        FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
                        check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
                        return new GridViewColumn { Header = new GridViewColumnHeader { Tag = id }, CellTemplate = new DataTemplate { VisualTree = check } };
                    }
                case "Icon":
                    {
                        FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
                        image.SetBinding(Image.SourceProperty, new Binding("IconSmall"));
                        image.SetValue(Image.WidthProperty, 16.0);
                        image.SetValue(Image.HeightProperty, 16.0);
                        return new GridViewColumn { Header = new GridViewColumnHeader { Tag = id, Content = viewmodel.IconLabel }, CellTemplate = new DataTemplate { VisualTree = image } };
                    }
                case "Group": label = viewmodel.GroupNameLabel; path = "ParentName"; break;
                case "ShowName": label = viewmodel.ShowNameLabel; path = "Name"; break;
                case "Power": label = viewmodel.PowerLabel; path = "StringListviewPowerStatus"; break;
                case "LampTime": label = viewmodel.LampTimeLabel; path = "LightSourceTimeBigger"; break;
                case "Temperature": label = viewmodel.TempLevelLabel; path = "StringTemperatureLevel"; break;
                case "Comment": label = viewmodel.CommentLabel; path = "Comment"; break;
                case "ErrorInfo": label = viewmodel.ErrorInfoLabel; path = "ErrorInformationString"; break;
                case "PJName": label = viewmodel.PjNameLabel; path = "ProjectorName"; break;
                case "IP": label = viewmodel.IpAdrressLabel; path = "IpAddress"; break;
                case "InputSource": label = viewmodel.InputSourceLabel; path = "InputSourceString"; break;
                case "Manufacturer": label = viewmodel.ManufacturerLabel; path = "Manufacturer"; break;
                case "ModelNo": label = viewmodel.ModelNumLabel; path = "ModelNumber"; break;
                case "LampSource": label = viewmodel.LampSourceTypeLabel; path = "LightSource"; break;
                case "Brightness": label = viewmodel.BrightnessLabel; path = "ConstantBrightnessRemains"; break;
                case "AVMute": label = viewmodel.AVMuteLabel; path = "StringListviewAVMuteStatus"; break;
                case "MAC": label = viewmodel.MacAddressLabel; path = "MacAddress"; break;
                case "Serial": label = viewmodel.SerialNumLabel; path = "SerialNumber"; break;
                case "IntakeTemp": label = viewmodel.IntakeTempLabel; path = "IntakeAirTemperatureString"; break;
                case "FWUpdateScheduleStatus": label = viewmodel.FWUpdateScheduleStatusLabel; path = "FWUpdateScStatusString"; break;
                case "StartDateTime": label = viewmodel.StartDateTimeLabel; path = "StartDateTimeString"; break;
                case "EndDateTime": label = viewmodel.EndDateTimeLabel; path = "EndDateTimeString"; break;
                case "FWUpdateScheduleKind": label = viewmodel.FWControlKindLabel; path = "FWUpdateScKindString"; break;
                case "FWVersion": label = viewmodel.FWVersionLabel; path = "FWVersion"; break;
                case "FWSubVersion": label = viewmodel.FWSubVersionLabel; path = "FWSubVersion"; break;
                case "FWVersionNew": label = viewmodel.FWVersionNewLabel; path = "FWVersionNew"; break;
                case "FWSubVersionNew": label = viewmodel.FWSubVersionNewLabel; path = "FWSubVersionNew"; break;
                case "FWFilePath": label = viewmodel.FWFilePathLabel; path = "FWFilePath"; break;
                default:
                    return null;
            }
            return new GridViewColumn { Header = new GridViewColumnHeader { Tag = id, Content = label }, DisplayMemberBinding = new Binding(path) };
        }

        #endregion

        #region Events

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MainWindow main = GetMainWindow();
            if (main == null)
            {
                return;
            }
            if (listViewMode == MainListViewMode.ListViewFWUpdateSchedule)
            {
                main.FWNodeItemSelectionChanged();
            }
            else
            {
                main.NodeItemSelectionChanged();
            }
        }

        private void ListViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // 右クリックでは選択を変えない（複数選択のままコンテキストメニューを開く）
            ListViewItem item = sender as ListViewItem;
            if (item != null && e.ChangedButton == MouseButton.Right && item.IsSelected)
            {
                e.Handled = true;
            }
        }

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MainWindow main = GetMainWindow();
            NodeItemData node = (sender as ListViewItem)?.DataContext as NodeItemData;
            if (main == null || node == null || main.IsApplicationLock())
            {
                return;
            }
            main.ShowPJPropertyWindow(node);
        }

        private void listView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            MainWindow main = GetMainWindow();
            if (main == null || main.IsApplicationLock())
            {
                e.Handled = true;
                return;
            }

            Visibility visible = Visibility.Visible;
            Visibility collapsed = Visibility.Collapsed;
            bool isSchedule = (listViewMode == MainListViewMode.ListViewFWUpdateSchedule);
            List<NodeItemData> items = GetSelectedItemList();
            bool isAny = 0 < items.Count;
            bool isSingle = 1 == items.Count;
            NodeItemData first = isAny ? items[0] : null;

            viewmodel.VisibleMenuProperty = (!isSchedule && isAny) ? visible : collapsed;
            viewmodel.VisibleMenuEnvTempGraph = (!isSchedule && isSingle && first.IsSupportEnvTemperatureLog) ? visible : collapsed;
            viewmodel.VisibleMenuReleaseNote = (!isSchedule && isSingle && (-1 != first.GetLatestFWInfoUniqueID() || -1 != first.GetLatestSmfFWInfoUniqueID())) ? visible : collapsed;
            viewmodel.VisibleMenuFWLicense = viewmodel.VisibleMenuReleaseNote;
            viewmodel.VisibleMenuWebControl = (!isSchedule && isSingle) ? visible : collapsed;
            viewmodel.VisibleMenuWebCamera = (!isSchedule && isSingle && first.Protocol == PjProtocol.EscVp) ? visible : collapsed;
            bool isColor = isSingle && first.IsAutoCorrectionType(AutoCorrectionType.Color);
            bool isScreen = isSingle && first.IsAutoCorrectionType(AutoCorrectionType.Screen);
            viewmodel.VisibleMenuColorCalibration = isColor ? visible : collapsed;
            viewmodel.VisibleScreenMatching = isScreen ? visible : collapsed;
            viewmodel.VisibleMenuAutoCorrection = (!isSchedule && (isColor || isScreen)) ? visible : collapsed;
            viewmodel.VisibleMenuRefreshCancel = (!isSchedule && items.Any(item => item.IsAutoCorrectionType(AutoCorrectionType.RefreshMode))) ? visible : collapsed;
            viewmodel.VisibleMenuUpdate = (!isSchedule && isAny) ? visible : collapsed;
            viewmodel.VisibleMenuUpdateRegInfo = viewmodel.VisibleMenuUpdate;
            viewmodel.VisibleMenuBatchSettingData = (!isSchedule && isAny) ? visible : collapsed;
            viewmodel.VisibleMenuBatchAndroidBugReport = (!isSchedule && items.Any(item => item.IsSupportSMFDevice)) ? visible : collapsed;
            viewmodel.VisibleMenuMonitorEnable = (!isSchedule && isAny) ? visible : collapsed;
            viewmodel.VisibleMenuMonitorDisable = viewmodel.VisibleMenuMonitorEnable;
            viewmodel.VisibleMenuDelete = viewmodel.VisibleMenuMonitorEnable;
            bool isFWUpdate = isSelectItemFWUpdate();
            viewmodel.IsEnabledMenuMonitorDisable = !isFWUpdate;
            viewmodel.IsEnabledMenuDelete = !isFWUpdate;
            viewmodel.VisibleMenuReplaceEquipment = (!isSchedule && items.Any(item => item.IsNotifyReplaceEquipment())) ? visible : collapsed;
            viewmodel.VisibleSeparator = viewmodel.VisibleMenuReplaceEquipment;
            viewmodel.VisibleMenuItemProjector = isSchedule ? collapsed : visible;

            bool isScheduleAny = isSchedule && 0 < FWUpdateScGetSelectedItemList().Count;
            viewmodel.VisibleMenuEditFwUpdateSc = isScheduleAny ? visible : collapsed;
            viewmodel.VisibleMenuCancelFwUpdateSc = isScheduleAny ? visible : collapsed;
            viewmodel.VisibleMenuDelFwUpdateSc = isScheduleAny ? visible : collapsed;
            viewmodel.VisibleMenuDelOldFwUpdateSc = isSchedule ? visible : collapsed;
        }

        private void ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = GetMainWindow();
            if (main == null)
            {
                return;
            }
            List<NodeItemData> items = GetSelectedItemList();

            if (sender == menuProperty && 0 < items.Count)
            {
                if (1 == items.Count)
                {
                    main.ShowPJPropertyWindow(items[0]);
                }
                else
                {
                    main.ShowMultiPJPropertyWindow(items);
                }
            }
            else if (sender == menuEnvTempGraph && 0 < items.Count)
            {
                main.ShowEnvTempGraphWindow(items[0]);
            }
            else if (sender == menuReleaseNote && 0 < items.Count)
            {
                long id = items[0].GetLatestFWInfoUniqueID();
                long sid = items[0].GetLatestSmfFWInfoUniqueID();
                if (-1 != id)
                {
                    main.ProjectorReleaseNote(id);
                }
                if (-1 != sid)
                {
                    main.ProjectorReleaseNote(sid);
                }
            }
            else if (sender == menuFWLicense)
            {
                main.FWFWLicense();
            }
            else if (sender == menuWebControl)
            {
                main.ProjectorControlWeb(items);
            }
            else if (sender == menuWebCamera)
            {
                main.ProjectorControlRemoteCameraAccess(items);
            }
            else if (sender == menuColorCalibration)
            {
                main.ProjectorAutoCorrect(items, AutoCorrectionType.Color);
            }
            else if (sender == menuScreenMatching)
            {
                main.ProjectorAutoCorrect(items, AutoCorrectionType.Screen);
            }
            else if (sender == menuRefreshCancel)
            {
                main.ProjectorAutoCorrectRefreshCancel(items);
            }
            else if (sender == menuUpdate)
            {
                main.PollingAllProjector(items);
            }
            else if (sender == menuUpdateRegInfo)
            {
                main.UpdateRegistrationInformation(items);
            }
            else if (sender == menuBatchSettingData)
            {
                main.FWUpdateScRegistGetPJConfigData(items);
            }
            else if (sender == menuBatchAndroidBugReport)
            {
                main.FWUpdateScRegistGetAndroidLog(items);
            }
            else if (sender == menuMonitorEnable)
            {
                main.NodeItemWatchStatus(items, FLG_ITEM_WATCH.ON);
            }
            else if (sender == menuMonitorDisable)
            {
                main.NodeItemWatchStatus(items, FLG_ITEM_WATCH.OFF);
            }
            else if (sender == menuDelete)
            {
                main.NodeItemRemove(items);
            }
            else if (sender == menuReplaceEquipment)
            {
                main.ProjectorReplaceEquipment(items);
            }
            else if (sender == menuEditFwUpdateSc)
            {
                main.FWUpdateScEdit(FWUpdateScGetSelectedItemList());
            }
            else if (sender == menuCancelFwUpdateSc)
            {
                main.FWUpdateScCancel(FWUpdateScGetSelectedItemList());
            }
            else if (sender == menuDelFwUpdateSc)
            {
                main.FWUpdateScRemove(FWUpdateScGetSelectedItemList());
            }
            else if (sender == menuDelOldFwUpdateSc)
            {
                main.FWUpdateScRemoveOldItems();
            }
            else if (sender == menuPJSearchRegister)
            {
                main.ShowPJSearchRegisterWindow(null);
            }
            else if (sender == menuGroupRegister)
            {
                main.ShowGroupRegisterWindow(null);
            }
            else if (sender == menuColumnHeaderSet)
            {
                main.UpdateListColumnWidth();
                main.ShowOptionSettingWindow(true, ListTypeOf(listViewMode));
            }
        }

        private static OptionListItemTab.ListType ListTypeOf(MainListViewMode mode)
        {
            switch (mode)
            {
                case MainListViewMode.ListViewError:
                    return OptionListItemTab.ListType.ERROR;
                case MainListViewMode.ListViewFWUpdateSchedule:
                    return OptionListItemTab.ListType.FWUPDATESCHEDULE;
                default:
                    return OptionListItemTab.ListType.DETAIL;
            }
        }

        #endregion
    }
}
