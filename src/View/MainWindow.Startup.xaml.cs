using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;
using GaldaLix.View.Control.Main;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static GaldaLix.Model.MonitorEngine;

namespace GaldaLix.View
{
    /// <summary>
    /// メイン画面：構築、起動処理（エンジンの開始）、終了処理
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 監視項目（グループ・プロジェクター）の登録上限数
        /// </summary>
        public const int NodeItemRegisterCountMax = 2000;

        /// <summary>
        /// メイン画面のDB書き込み間隔（グループビューの配置）
        /// </summary>
        private static readonly TimeSpan MonitorDBWriteInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// 一覧の表示・選択状態の更新間隔
        /// </summary>
        private static readonly TimeSpan ListViewUpdateInterval = TimeSpan.FromSeconds(2);

        /// <summary>
        /// スプラッシュ画面の表示完了待ちの上限
        /// </summary>
        private const int SplashWaitMaxMSec = 5000;

        /// <summary>
        /// アプリケーション終了中（起動を中止した場合も true）
        /// </summary>
        public bool ApplicationExitFlag = false;

        public MainWindowViewModel ViewModel { get; private set; }

        /// <summary>
        /// タスクトレイアイコン
        /// </summary>
        public NotifyIconWrapper NotifyIcon { get; private set; }

        /// <summary>
        /// 表示中のプロパティ画面
        /// </summary>
        public List<PJPropertyWindow> PJPropertyWindowShowList = new List<PJPropertyWindow>();

        /// <summary>
        /// 表示中の温度グラフ画面
        /// </summary>
        public List<TemperatureGraphWindow> TempGraphWindowShowList = new List<TemperatureGraphWindow>();

        /// <summary>
        /// ファームウェア更新で選択中のファイル（未選択は null）
        /// </summary>
        private FWInfo FWUpdateSelectedFWFile = null;

        // ファームウェア更新スケジュールの日付・時刻の直前の有効値
        private DateTime OriginalTime;
        private DateTime OriginalDate;

        // ツリー非表示前の幅
        private double oldGridCol1Width = 250;

        // グループビューの拡大率
        private double scale = 1.0;

        // グループビューの整列間隔
        private double GroupViewGridIntervalW = NodeItemData.groupViewItemWidth;
        private double GroupViewGridIntervalH = NodeItemData.groupViewItemHeight;

        // 一覧
        private MainGroupViewPage MainViewListGroup;
        private MainListViewPage MainViewListDetail;
        private MainListViewPage MainViewListError;
        private MainListViewPage MainViewListFWUpdateSchedule;

        private DispatcherTimer MonitorDBWriteTimer = null;
        private DispatcherTimer ListViewUpdateTimer = null;

        #region 起動

        public MainWindow()
        {
            SplashWindowThread splash = new SplashWindowThread();
            splash.Start(ApartmentState.STA);

            try
            {
                // データベースの初期化（デバッグログの出力設定は App から読まれる）
                int ret = Engine.Initialize();
                if (FUNC_OK != ret)
                {
                    WaitSplashWindow(splash);
                    splash.ShowMessage(MSG_TYPE.ERROR, GetInitializeErrorMessage(ret), MSG_BUTTON.OK);
                    StartupAbort(splash);
                    return;
                }

                // 旧バージョンの設定のインポート（初回のみ。実行したら結果ログを表示する）
                int importRet = Engine.ImportMonitorV400SettingData();
                if (FUNC_OK == importRet || FUNC_NG == importRet)
                {
                    Engine.ImportMonitorV400ShowResultLog();
                }

                // アプリケーションパスワードのチェック
                string appPassword = Engine.DataMgr.EnvironmentInfo.BasicInfo.ApplicationPassword;
                if (!string.IsNullOrEmpty(appPassword) && FUNC_OK != Engine.CheckAppPassword_StartUp())
                {
                    WaitSplashWindow(splash);
                    if (!splash.ShowAppPasswordUnlockWindow())
                    {
                        StartupAbort(splash);
                        return;
                    }
                }

                // 最新ファームウェアの状態は設定の読み込み中に通知されるため、先に受け取りを開始する
                ViewModel = new MainWindowViewModel();
                Engine.FWUpdateLatestChangeStatusEvent += FWUpdateLatestChangeStatusEventHandler;

                // 設定と監視項目の読み込み、通信の開始
                Engine.LoadMonitorSettingData();
                Engine.LoadMonitorNodeData();

                InitializeComponent();
                InitializeView();

                // タスクトレイ
                NotifyIcon = new NotifyIconWrapper(this);
                NotifyIcon.SetVisible(Engine.DataMgr.EnvironmentInfo.BasicInfo.TasktrayDispFlag);

                // 監視項目全体のエラーレベルの変化の通知（現在の状態も反映する）
                Engine.NodeRootItem.NodeItemDataErrorEvent += NodeItemDataErrorEventHandler;
                NodeItemDataErrorEventHandler(Engine.NodeRootItem.ErrorInfoKind);

                // 監視タイマーの開始と起動時のポーリング
                Engine.MonitorPollingUpdate();
                PollingAllProjector_AppRun();

                MonitorDBWriteTimerStart();
                ListViewUpdateTimerStart();
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", ex.ToString()), "MainWindow");
                StartupAbort(splash);
                return;
            }

            splash.Stop();
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void InitializeView()
        {
            EnvironmentBasicInfo basicInfo = Engine.DataMgr.EnvironmentInfo.BasicInfo;

            this.DataContext = ViewModel;
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            // ドロップダウンのメニューは画面のツリーの外にあるため個別に設定する
            btnPower.DropDownContextMenu.DataContext = ViewModel;
            btnAVMute.DropDownContextMenu.DataContext = ViewModel;
            btnInput.DropDownContextMenu.DataContext = ViewModel;

            // 一覧
            MainViewListGroup = new MainGroupViewPage();
            MainViewListGroup.SetItems(Engine.NodeRootItem.NodesItemGroupView);
            MainViewListDetail = new MainListViewPage(MainListViewMode.ListViewDetail);
            MainViewListError = new MainListViewPage(MainListViewMode.ListViewError);
            MainViewListFWUpdateSchedule = new MainListViewPage(MainListViewMode.ListViewFWUpdateSchedule);
            MainViewListFWUpdateSchedule.SetItems(Engine.FWUpdateScheduleNodeItems);
            frameFWUpdateSchedule.Navigate(MainViewListFWUpdateSchedule);

            // グループツリー
            treeViewGroup.ItemsSource = Engine.MonitorNodeItems;
            MainViewListSetSourceNode(Engine.NodeRootItem);

            // ファームウェア更新スケジュールの日時
            OriginalDate = DateTime.Today;
            OriginalTime = DateTime.Now;
            datePickerFwUpdateSc.SelectedDate = OriginalDate;
            timePickerFwUpdateSc.Value = OriginalTime;

            // 画面の位置・大きさ・状態
            if (0 < basicInfo.ApplicationStartWindowSizeX && 0 < basicInfo.ApplicationStartWindowSizeY)
            {
                this.WindowStartupLocation = WindowStartupLocation.Manual;
                this.Left = basicInfo.ApplicationStartWindowPositionX;
                this.Top = basicInfo.ApplicationStartWindowPositionY;
                this.Width = basicInfo.ApplicationStartWindowSizeX;
                this.Height = basicInfo.ApplicationStartWindowSizeY;
            }
            switch (basicInfo.MainWindowDefaultShowStatusSetting)
            {
                case MainWindowDefaultShowStatus.Maximization:
                    this.WindowState = WindowState.Maximized;
                    break;
                case MainWindowDefaultShowStatus.Minimization:
                    this.WindowState = WindowState.Minimized;
                    break;
                default:
                    this.WindowState = WindowState.Normal;
                    break;
            }

            // 前回表示していた一覧
            switch (basicInfo.MainUIDispMode)
            {
                case MainUIDispModeFlag.GroupListView:
                    ChangeMonitorItemView(MonitorItemViewKind.GroupView);
                    break;
                case MainUIDispModeFlag.ErrorListView:
                    ChangeMonitorItemView(MonitorItemViewKind.ErrorListView);
                    break;
                case MainUIDispModeFlag.FWUpdateSchedule:
                    ChangeMonitorItemView(MonitorItemViewKind.FwUpdateListView);
                    break;
                default:
                    ChangeMonitorItemView(MonitorItemViewKind.DetailListView);
                    break;
            }
        }

        /// <summary>
        /// データベース初期化の失敗時のメッセージ
        /// </summary>
        private static string GetInitializeErrorMessage(int ret)
        {
            switch (ret)
            {
                case FUNC_NG_DB_MULTIDB_CHECK:
                    return Properties.Resources.LOC_MSG_DB_MULTIDB_CHECK_FAILED;
                case FUNC_NG_DB_FILE:
                    return Properties.Resources.LOC_MSG_DB_FILE_NOT_FOUND;
                case FUNC_NG_DB_OPEN:
                    return Properties.Resources.LOC_MSG_DB_OPEN_FAILED;
                case FUNC_NG_DB_FORMAT:
                    return Properties.Resources.LOC_MSG_DB_FORMAT_ERROR;
                case FUNC_NG_DB_PRODUCT:
                    return Properties.Resources.LOC_MSG_DB_PRODUCT_MISMATCH;
                case FUNC_NG_DB_VERSIONUP:
                    return Properties.Resources.LOC_MSG_DB_VERSIONUP_FAILED;
                case FUNC_NG_DB_INITIALIZATION:
                    return Properties.Resources.LOC_MSG_DB_INITIALIZATION_FAILED;
                case FUNC_DEVELOPMENT_DB_INITIALIZATION:
                    return Properties.Resources.LOC_MSG_DB_INITIALIZED_RESTART;
                default:
                    return Properties.Resources.LOC_MSG_APPLICATION_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// スプラッシュ画面の表示完了を待つ（メッセージ・パスワード画面はスプラッシュ画面のスレッドで表示する）
        /// </summary>
        private static void WaitSplashWindow(SplashWindowThread splash)
        {
            for (int waited = 0; !splash.IsWindowInitialized() && waited < SplashWaitMaxMSec; waited += 50)
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// 起動の中止
        /// </summary>
        private void StartupAbort(SplashWindowThread splash)
        {
            ApplicationExitFlag = true;
            splash.Stop();
            Engine.FWUpdateLatestChangeStatusEvent -= FWUpdateLatestChangeStatusEventHandler;
            Engine.UnInitialize();
            Application.Current.Shutdown();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // アプリケーションロック中なら操作を制限する
            ControlLock(IsApplicationLock());
        }

        #endregion

        #region 終了

        /// <summary>
        /// アプリケーションの終了
        /// </summary>
        public void ApplicationExit()
        {
            if (ApplicationExitFlag)
            {
                return;
            }
            ApplicationExitFlag = true;

            try
            {
                foreach (PJPropertyWindow window in PJPropertyWindowShowList.ToList())
                {
                    window.Close();
                }
                foreach (TemperatureGraphWindow window in TempGraphWindowShowList.ToList())
                {
                    window.Close();
                }

                ListViewUpdateTimerEnd();
                MonitorDBWriteTimerEnd();
                MonitorDBWriteFunc();

                // 画面の状態を保存
                MainWindowDefaultShowStatus state = MainWindowDefaultShowStatus.Show;
                if (WindowState.Maximized == this.WindowState)
                {
                    state = MainWindowDefaultShowStatus.Maximization;
                }
                else if (WindowState.Minimized == this.WindowState)
                {
                    state = MainWindowDefaultShowStatus.Minimization;
                }
                Rect bounds = (WindowState.Normal == this.WindowState) ? new Rect(Left, Top, Width, Height) : this.RestoreBounds;
                Engine.SaveWindowState(state, (int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);
                UpdateListColumnWidth();
                Engine.SaveEnvironmentInfo();

                Engine.NodeRootItem.NodeItemDataErrorEvent -= NodeItemDataErrorEventHandler;
                Engine.FWUpdateLatestChangeStatusEvent -= FWUpdateLatestChangeStatusEventHandler;
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", ex.ToString()), "ApplicationExit");
            }

            // エンジンの終了
            Engine.UnInitialize();

            if (NotifyIcon != null)
            {
                NotifyIcon.SetVisible(false);
                NotifyIcon.Dispose();
            }

            // 画面の Closing 中から呼ばれても閉じ終わってから終了するよう、後で実行する
            Dispatcher.BeginInvoke(new Action(() => Application.Current.Shutdown()));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!ApplicationExitFlag)
            {
                ApplicationExit();
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // タスクトレイに格納する設定なら、最小化でタスクトレイへ
            EnvironmentBasicInfo basicInfo = Engine.DataMgr.EnvironmentInfo.BasicInfo;
            if (WindowState.Minimized == this.WindowState && basicInfo.TasktrayDispFlag && basicInfo.TasktrayStorage)
            {
                this.Hide();
            }
        }

        #endregion

        #region 状態変化の通知

        /// <summary>
        /// 監視項目全体のエラーレベルの変化：タスクトレイアイコンに反映
        /// </summary>
        private void NodeItemDataErrorEventHandler(ErrorLevel.Level level)
        {
            NotifyIconWrapper.NotifyIconStatus status =
                (ErrorLevel.Level.Abnormal == level || ErrorLevel.Level.Warning == level)
                ? NotifyIconWrapper.NotifyIconStatus.Error : NotifyIconWrapper.NotifyIconStatus.Normal;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (NotifyIcon != null && !ApplicationExitFlag)
                {
                    NotifyIcon.SetNotifyStatus(status);
                }
            }));
        }

        /// <summary>
        /// 最新ファームウェアの有無の変化：ファームウェア更新タブに反映
        /// </summary>
        private void FWUpdateLatestChangeStatusEventHandler(bool isFWLatest)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ViewModel.TabMainViewListFwUpdateIsOverlayed = isFWLatest;
            }));
        }

        #endregion

        #region 一覧の切り替え

        /// <summary>
        /// 表示している一覧
        /// </summary>
        public MonitorItemViewKind GetPresentMonitorItemView()
        {
            if (ViewModel == null)
            {
                return MonitorItemViewKind.Null;
            }
            if (ViewModel.TabMainViewListDetailIsChecked)
            {
                return MonitorItemViewKind.DetailListView;
            }
            if (ViewModel.TabMainViewListGroupIsChecked)
            {
                return MonitorItemViewKind.GroupView;
            }
            if (ViewModel.TabMainViewListErrorIsChecked)
            {
                return MonitorItemViewKind.ErrorListView;
            }
            if (ViewModel.TabMainViewListFwUpdateIsChecked)
            {
                return MonitorItemViewKind.FwUpdateListView;
            }
            return MonitorItemViewKind.Null;
        }

        private void TabMainViewList_Click(object sender, RoutedEventArgs e)
        {
            if (sender.Equals(group_btn))
            {
                ChangeMonitorItemView(MonitorItemViewKind.GroupView);
            }
            else if (sender.Equals(error_btn))
            {
                ChangeMonitorItemView(MonitorItemViewKind.ErrorListView);
            }
            else if (sender.Equals(fwUpdate_btn))
            {
                ChangeMonitorItemView(MonitorItemViewKind.FwUpdateListView);
            }
            else
            {
                ChangeMonitorItemView(MonitorItemViewKind.DetailListView);
            }
        }

        /// <summary>
        /// 一覧を切り替える
        /// </summary>
        private void ChangeMonitorItemView(MonitorItemViewKind kind)
        {
            ViewModel.TabMainViewListDetailIsChecked = (MonitorItemViewKind.DetailListView == kind);
            ViewModel.TabMainViewListGroupIsChecked = (MonitorItemViewKind.GroupView == kind);
            ViewModel.TabMainViewListErrorIsChecked = (MonitorItemViewKind.ErrorListView == kind);
            ViewModel.TabMainViewListFwUpdateIsChecked = (MonitorItemViewKind.FwUpdateListView == kind);

            MainUIDispModeFlag dispMode = MainUIDispModeFlag.DetailListView;
            switch (kind)
            {
                case MonitorItemViewKind.GroupView:
                    Navigation.Navigate(MainViewListGroup);
                    dispMode = MainUIDispModeFlag.GroupListView;
                    break;
                case MonitorItemViewKind.ErrorListView:
                    Navigation.Navigate(MainViewListError);
                    dispMode = MainUIDispModeFlag.ErrorListView;
                    break;
                case MonitorItemViewKind.FwUpdateListView:
                    Navigation.Navigate(MainViewListDetail);
                    dispMode = MainUIDispModeFlag.FWUpdateSchedule;
                    break;
                default:
                    Navigation.Navigate(MainViewListDetail);
                    break;
            }
            Engine.DataMgr.EnvironmentInfo.BasicInfo.MainUIDispMode = dispMode;

            // ファームウェア更新一覧のみファイルによる絞り込みとスケジュール一覧を表示
            bool isFWUpdate = (MonitorItemViewKind.FwUpdateListView == kind);
            MainViewListDetail.SetItemFilter(isFWUpdate && FWUpdateSelectedFWFile != null, MainViewListDetailItemFilter);
            fwUpdateScListGrid.Visibility = isFWUpdate ? Visibility.Visible : Visibility.Collapsed;
            splitterListGrid.Visibility = fwUpdateScListGrid.Visibility;
            rowFWUpdateScList.Height = isFWUpdate ? new GridLength(1, GridUnitType.Star) : new GridLength(0);

            // 拡大率はグループビューのみ
            zooming.Visibility = (MonitorItemViewKind.GroupView == kind) ? Visibility.Visible : Visibility.Hidden;

            NodeItemSelectionChanged();
        }

        #endregion

        #region グループツリー

        private void treeViewGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            NodeItemData node = e.NewValue as NodeItemData;
            if (node != null)
            {
                MainViewListSetSourceNode(node);
            }
        }

        /// <summary>
        /// 詳細・エラー一覧に表示するグループを設定
        /// </summary>
        private void MainViewListSetSourceNode(NodeItemData node)
        {
            MainViewListDetail.SetSourceNode(node);
            MainViewListError.SetSourceNode(node);
            NodeItemSelectionChanged();
        }

        /// <summary>
        /// 指定のグループをツリーで選択し、一覧を更新する
        /// </summary>
        /// <param name="id">グループのID</param>
        public void GroupProfileChangeSelectItem(int id)
        {
            NodeItemData node = (Engine.NodeNonGroup.ID == id) ? Engine.NodeNonGroup : Engine.NodeRootItem.FindChildItem(id);
            if (node == null)
            {
                node = Engine.NodeRootItem;
            }
            for (NodeItemData parent = node.Parent; parent != null; parent = parent.Parent)
            {
                parent.IsExpanded = true;
            }
            node.IsSelectedTreeView = true;
            MainViewListSetSourceNode(node);

            MainViewListGroup.SetItems(Engine.NodeRootItem.NodesItemGroupView);
            MainViewListGroup.GroupViewUpdateLines();
        }

        #endregion

        #region 監視状態・削除

        /// <summary>
        /// 監視する／しないを設定する（グループは配下のプロジェクター）
        /// </summary>
        public void NodeItemWatchStatus(List<NodeItemData> items, FLG_ITEM_WATCH watch)
        {
            List<NodeItemData> projectors = ProjectorsOf(items);
            List<NodeItemData> changed = new List<NodeItemData>();
            foreach (NodeItemData projector in projectors)
            {
                if (projector.WatchStatus == watch)
                {
                    continue;
                }
                // ファームウェア更新中は監視をやめない
                if (FLG_ITEM_WATCH.OFF == watch && projector.IsProcessedItemFWUpdate())
                {
                    continue;
                }
                projector.WatchStatus = watch;
                if (FLG_ITEM_WATCH.OFF == watch)
                {
                    Engine.Communication.RemoveWatchProjector(projector.ID);
                }
                NodeItemWriteDatabase(projector);
                changed.Add(projector);
            }

            // 監視を始めたプロジェクターは情報を取得する
            if (FLG_ITEM_WATCH.ON == watch && 0 < changed.Count)
            {
                UpdateProjectorDetailInfo(changed);
            }

            MainViewListGroup.GroupViewUpdateLines();
            NodeItemSelectionChanged();
        }

        /// <summary>
        /// 項目からプロジェクターを重複なく取り出す（グループは配下のすべて）
        /// </summary>
        internal static List<NodeItemData> ProjectorsOf(IEnumerable<NodeItemData> items)
        {
            List<NodeItemData> result = new List<NodeItemData>();
            foreach (NodeItemData item in items)
            {
                IEnumerable<NodeItemData> projectors = (MonitorItemKind.Projector == item.Kind)
                    ? new NodeItemData[] { item } : item.NodesProjector.AsEnumerable();
                foreach (NodeItemData projector in projectors)
                {
                    if (!result.Contains(projector))
                    {
                        result.Add(projector);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// アイテムを削除する（確認あり）
        /// </summary>
        /// <returns>成功 = 0, キャンセル = 1, 失敗 = -1</returns>
        public int NodeItemRemove(List<NodeItemData> items)
        {
            bool isShowMessage = true;
            bool isVisibleCheckItemAll = (1 < items.Count);
            bool isShowErrorMessage = true;
            int result = NodeItemRemove(new List<NodeItemData>(items), ref isShowMessage, ref isVisibleCheckItemAll, ref isShowErrorMessage);

            ListViewUpdateItemSelection();
            NodeItemSelectionChanged();
            return result;
        }

        /// <summary>
        /// ノードと配下のノードを削除する
        /// </summary>
        /// <returns>すべて削除できた = true, 実行中で削除できない項目があった = false</returns>
        private bool NodeItemRemoveNodeAndChilds(NodeItemData item)
        {
            bool isAllRemoved = true;

            // 配下を先に削除する
            foreach (NodeItemData child in item.Nodes.ToList())
            {
                if (!NodeItemRemoveNodeAndChilds(child))
                {
                    isAllRemoved = false;
                }
            }

            if (MonitorItemKind.Projector == item.Kind)
            {
                // ファームウェア更新・自動補正の実行中は削除しない
                if (item.IsProcessedItemFWUpdate() || item.IsProcessedItemAutoCorrection())
                {
                    return false;
                }
                PJPropertyWindow_Close(item.ID);
                TemperatureGraphWindow_Close(item.ID);
                FWUpdateScListRemove(item);
            }
            else if (MonitorItemKind.Group != item.Kind || !isAllRemoved)
            {
                // ルートは削除しない。配下が残ったグループも残す
                return isAllRemoved;
            }

            Engine.RemoveItemInfo(item.ID);
            if (item.Parent != null)
            {
                item.Parent.RemoveChild(item);
            }
            return true;
        }

        #endregion

        #region タイマー

        /// <summary>
        /// メイン画面のDB書き込みタイマーの開始
        /// </summary>
        private void MonitorDBWriteTimerStart()
        {
            MonitorDBWriteTimerEnd();
            MonitorDBWriteTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher);
            MonitorDBWriteTimer.Interval = MonitorDBWriteInterval;
            MonitorDBWriteTimer.Tick += (sender, e) => MonitorDBWriteFunc();
            MonitorDBWriteTimer.Start();
        }

        /// <summary>
        /// メイン画面のDB書き込みタイマーの停止
        /// </summary>
        private void MonitorDBWriteTimerEnd()
        {
            if (MonitorDBWriteTimer != null)
            {
                MonitorDBWriteTimer.Stop();
                MonitorDBWriteTimer = null;
            }
        }

        /// <summary>
        /// メイン画面のDB書き込み（グループビューの配置）
        /// </summary>
        private void MonitorDBWriteFunc()
        {
            try
            {
                Engine.DataMgr.DatabaseWriteItemInfoGroupViewInfo();
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}))", ex.ToString()), "MonitorDBWriteFunc");
            }
        }

        /// <summary>
        /// 一覧の更新タイマーの開始（ポーリングによる状態変化を一定時間ごとに一覧に反映する）
        /// </summary>
        private void ListViewUpdateTimerStart()
        {
            ListViewUpdateTimerEnd();
            ListViewUpdateTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher);
            ListViewUpdateTimer.Interval = ListViewUpdateInterval;
            ListViewUpdateTimer.Tick += (sender, e) =>
            {
                ListViewUpdateItemSelection();
                NodeItemSelectionChanged();
            };
            ListViewUpdateTimer.Start();
        }

        private void ListViewUpdateTimerEnd()
        {
            if (ListViewUpdateTimer != null)
            {
                ListViewUpdateTimer.Stop();
                ListViewUpdateTimer = null;
            }
        }

        #endregion
    }
}
