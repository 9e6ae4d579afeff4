/*
 * Shows a projector's service data in a property-window tab. On load it checks the selected node's
 * protocol and monitoring state and adds or removes the optional service-type combo items to match
 * the node. On the second load, or on a reload click, it starts a BackgroundWorker that fetches
 * the support log over ESC/VP.net under a 20-second cancellation timeout. The completion handler
 * turns the result into cached display strings and three lists of log entries held in fields,
 * which the two combo-box handlers later read without fetching again. Closed cancels the token and
 * waits on a reset event that the worker sets, so it must be called before the tab goes away while
 * a fetch may still run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model;
using static GaldaLix.Model.MonitorEngine;
using GaldaLix.ViewModel;
using GaldaLix.Properties;

namespace GaldaLix.View.Control.PJProperty
{
    /// <summary>
    /// PJPropertyServiceTab.xaml の相互作用ロジック
    /// </summary>
    public partial class PJPropertyServiceTab : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Passed as the CancellationTokenSource delay, so the token is cancelled 20000 ms after
        /// each refresh starts; a fetch that ends later is reported as no response.
        /// </summary>
        private const int CommunicationTimeout         = 20000;                                                                   // 通信最大待機時間(ms)

        /// <summary>
        /// These texts are written into the cached texts and shown in the support text block;
        /// TextUnknown also marks an error list that has no entries.
        /// </summary>
        private const string TextDataAcquisitionFailed    = @"Cannot obtain data because the process monitoring the projector is invalid or the projector is in abnormal state.";     // 取得に失敗した場合の表示内容
        private const string TextNonResponseProjector     = @"No response from the projector.";         // 応答なし場合の表示内容
        private const string TextDataAcquiring            = @"Please wait.";                                                  // 更新中の表示内容
        private const string TextUnknown                  = @"-----";                                                   // "情報なし"の表示内容
        /// <summary>
        /// Fixed first entry of the intake-air-temperature error list; selecting it lists every
        /// history Log instead of one entry's Detail, so a real entry whose Log equals this text
        /// would be shown as the history instead.
        /// </summary>
        private const string LastRunningData              = @"Last running data";

        /// <summary>
        /// Read from the window on every load; UpdateCompleted and the save button use this copy,
        /// while the worker rereads NodeItemOriginal itself.
        /// </summary>
        private NodeItemData SelectedNode;                                      // 選択されているTreeNode
        private PJPropertyWindow BaseWindowProperty;                            // プロパティ ウインドウ

        /// <summary>
        /// Replaced on each refresh and set to null by Closed; UpdateCompleted uses null to tell a
        /// close from a timeout, and the cursor handler uses IsBusy to show the wait cursor.
        /// </summary>
        private BackgroundWorker backgroupWorker;                               // 更新実行用ワーカー
        /// <summary>
        /// Recreated on each refresh after the previous source is disposed; it is cancelled either
        /// by its own timeout or by Closed.
        /// </summary>
        private CancellationTokenSource cancelToken;                            // ワーカー停止要求用

        /// <summary>
        /// Set as DataContext in the constructor; every text shown in the support text block goes
        /// through its TextblockSupportText.
        /// </summary>
        PJPropertyServiceTabViewModel ViewModel = new PJPropertyServiceTabViewModel();

        /// <summary>
        /// False until the first Loaded event, which only shows placeholders, so the first real
        /// fetch happens on the second load.
        /// </summary>
        private bool InitializedContorl = false;                                                    // tabコントロール初期化済みフラグ
        /// <summary>
        /// Cached results per service type, filled by UpdateCompleted and copied into the text
        /// block when the matching combo item is selected, so switching items never triggers
        /// communication.
        /// </summary>
        private string ServiceInfoText = string.Empty;
        private string LogInfoText = string.Empty;
        private string ErrorListPowerText = string.Empty;
        private string ErrorListTempText = string.Empty;
        /// <summary>
        /// Entries from the last fetch for the power-supply-voltage log and the two
        /// intake-air-temperature logs; cleared at the start of each refresh and on failure.
        /// </summary>
        private List<ServiceLogErrorListInfo> LogStatusMonitorACList = new List<ServiceLogErrorListInfo>();
        private List<ServiceLogErrorListInfo> LogStatusMonitorTempHistoryList = new List<ServiceLogErrorListInfo>();
        private List<ServiceLogErrorListInfo> LogStatusMonitorTempErrorHistoryList = new List<ServiceLogErrorListInfo>();

        /// <summary>
        /// 終了要求時に完了を待機するためのイベント
        /// </summary>
        private System.Threading.ManualResetEvent workerFinished = new ManualResetEvent(false);

        /// <summary>
        /// Keeps the automatic fetch on load to at most one; later refreshes come only from the
        /// reload button.
        /// </summary>
        private bool IsTabDisplayFirstTime = true;

        /// <summary>
        /// One log entry: Log is the text added to the error list combo box and used as the lookup
        /// key on selection, Detail the text shown for it.
        /// </summary>
        public class ServiceLogErrorListInfo
        {
            /// <summary>
            /// Both start empty and are overwritten from the monitor log entry before the object is
            /// added to a list.
            /// </summary>
            public string Log = string.Empty;
            public string Detail = string.Empty;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PJPropertyServiceTab()
        {
            InitializeComponent();

            // Makes the view model, not the control itself, the binding source for this control's
            // elements.
            this.DataContext = this.ViewModel;
            SupportText.FlowDirection = FlowDirection.LeftToRight;
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load; the tab only works inside a PJPropertyWindow with a selected
            // node, and throws ArgumentException otherwise.
            BaseWindowProperty = (System.Windows.Window.GetWindow(this)) as PJPropertyWindow;
            if (null == BaseWindowProperty)
            {
                throw new ArgumentException();
            }
            SelectedNode = BaseWindowProperty.NodeItemOriginal;
            if (SelectedNode == null)
            {
                throw new ArgumentException();
            }

            // Nodes using another protocol get the placeholder text and disabled controls, and
            // none of the later setup runs for them.
            if (SelectedNode.Protocol != GaldaLix.Model.Data.info.PjProtocol.EscVp)
            {
                // ESC/VP.net 以外は非対応
                this.ViewModel.TextblockSupportText = TextUnknown;
                this.comboBoxServiceType.IsEnabled = false;
                this.btnReload.IsEnabled = false;
                this.btnSave.IsEnabled = false;
                return;
            }

            // ComboBox ItemLogIsSupportPowerSupplyVoltageLog 追加
            if (SelectedNode.IsSupportPowerSupplyVoltageLog == true)
            {
                // false -> true になった場合、comboBoxServiceType にアイテムを追加表示する
                if (!this.comboBoxServiceType.Items.Contains(this.comboItemPowerSourceLog))
                {
                    // Index 2 places the item right after the first two items; Items.Insert needs
                    // at least two items already present.
                    this.comboBoxServiceType.Items.Insert(2, this.comboItemPowerSourceLog);
                }
            }
            else
            {
                // true -> false になった場合、comboBoxServiceType にアイテム非表示にして、アイテム選択状態をデフォルトに戻す
                if (this.comboBoxServiceType.Items.Contains(this.comboItemPowerSourceLog))
                {
                    // Selecting index 0 before removal keeps the removed item from staying the
                    // selection that the selection handlers compare against.
                    this.comboBoxServiceType.SelectedIndex = 0;
                    this.comboBoxServiceType.Items.Remove(this.comboItemPowerSourceLog);
                }
            }

            // Same add-or-remove logic for the intake-air-temperature item, so each load brings
            // the combo box in line with the node's current support flags.
            if (SelectedNode.IsSupportIntakeAirtemperatureLog == true)
            {
                // false -> true になった場合、comboBoxServiceType にアイテムを追加表示する
                if (!this.comboBoxServiceType.Items.Contains(this.comboItemAirTemperatureLog))
                {
                    // Appended at the end, so when both optional items are present the
                    // air-temperature item follows the power-supply item.
                    this.comboBoxServiceType.Items.Add(this.comboItemAirTemperatureLog);
                }
            }
            else
            {
                // true -> false になった場合、comboBoxServiceType にアイテム非表示にして、アイテム選択状態をデフォルトに戻す
                if (this.comboBoxServiceType.Items.Contains(this.comboItemAirTemperatureLog))
                {
                    this.comboBoxServiceType.SelectedIndex = 0;
                    this.comboBoxServiceType.Items.Remove(this.comboItemAirTemperatureLog);
                }
            }

            // When monitoring is off or the node already reports a network error, no fetch is
            // started, the failure text is cached for every service type, and reload and save stay
            // disabled until a later load finds the node usable.
            if ((SelectedNode.WatchStatus == GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF)||(SelectedNode.IsErrorInformationNetworkError() == true))
            {
                // 更新を行う前から投影機の状態がおかしいことがわかっている場合、
                // 画面表示はすぐ更新して、通信処理は行わない
                ServiceInfoText = TextDataAcquisitionFailed;
                LogInfoText = TextDataAcquisitionFailed;
                ErrorListPowerText = TextDataAcquisitionFailed;
                ErrorListTempText = TextDataAcquisitionFailed;
                this.ViewModel.TextblockSupportText = TextDataAcquisitionFailed;

                // 回線切断などで使用できなくなったノードの場合、
                // 状態監視が再開され、IPアドレスなどが取得できるようになったときに再び通信する
                this.btnReload.IsEnabled = false;
                this.btnSave.IsEnabled = false;
                return;
            }

            // 情報の取得
            // Treeの表示が切り替わるたびにUpdateが走るため、初回のみ初期化し
            // TreeView.SelectedItemChangedイベントから更新
            // Status HISTORYタブにて通信中にStatus情報を更新し、ESCVPクラスが更新され
            // スレッドが終了まで取得までブロックされてしまう不具合が発生の為
            // パネル表示切替時[スレッドに変更]
            if (!InitializedContorl)
            {
                // First load only: placeholders are cached and shown, and the method returns
                // without fetching.
                ServiceInfoText = TextUnknown;
                LogInfoText = TextUnknown;
                ErrorListPowerText = TextUnknown;
                ErrorListTempText = TextUnknown;
                this.ViewModel.TextblockSupportText = TextUnknown;
                InitializedContorl = true;
                return;
            }

            // Second load: starts one fetch; on later loads nothing is fetched again and the
            // cached texts remain.
            if (IsTabDisplayFirstTime)
            {
                // TABを初めて表示したら情報取得
                UpdateServiceInfo();
                IsTabDisplayFirstTime = false;
            }
        }

        /// <summary>
        /// 更新クリック.
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント</param>
        private void ClickReloadButton(object sender, RoutedEventArgs e)
        {
            // Each click starts a new fetch; UpdateServiceInfo disables the button while one runs,
            // so clicks do not overlap.
            UpdateServiceInfo();
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        private void UpdateServiceInfo()
        {
            // "更新中"であることを分かり易く見せる
            ServiceInfoText = TextDataAcquiring;
            // The waiting text is cached for all types, and the controls stay locked until
            // UpdateCompleted enables them again.
            LogInfoText = TextDataAcquiring;
            ErrorListPowerText = TextDataAcquiring;
            ErrorListTempText = TextDataAcquiring;
            this.ViewModel.TextblockSupportText = TextDataAcquiring;
            btnReload.IsEnabled = false;
            btnSave.IsEnabled = false;
            comboBoxServiceType.IsEnabled = false;
            // Old entries are dropped so the error list shows nothing stale while the fetch runs.
            LogStatusMonitorACList.Clear();
            LogStatusMonitorTempHistoryList.Clear();
            LogStatusMonitorTempErrorHistoryList.Clear();

            // If a log item is selected, rebuilding now leaves the list with no entries besides
            // the fixed last-running-data item, disabled and showing the waiting text, until the
            // result arrives.
            if (comboBoxServiceType.IsVisible)
            {
                updateErrorListComboBox(comboBoxServiceType);
            }

            // Each refresh gets a fresh token whose timeout counts from this point; the old source
            // is disposed first.
            if (cancelToken != null)
            {
                cancelToken.Dispose();
            }
            cancelToken = new System.Threading.CancellationTokenSource(CommunicationTimeout);

            // 1度もシグナル状態にされてないかもしれないので
            // リセット
            workerFinished.Reset();

            // 更新用バックグラウンドワーカー.
            if (backgroupWorker != null)
            {
                backgroupWorker.Dispose();
            }

            // The previous worker is disposed and a new one is wired up, so each worker has its
            // handlers attached exactly once.
            backgroupWorker = new BackgroundWorker();
            backgroupWorker.DoWork += new DoWorkEventHandler(UpdateWorker);
            backgroupWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateCompleted);
            // DoWork runs UpdateWorker on a thread-pool thread; RunWorkerCompleted then runs
            // UpdateCompleted, on the UI thread when the worker was started from it.
            backgroupWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 更新ワーカー
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント</param>
        private void UpdateWorker(object sender, DoWorkEventArgs e)
        {
            // Every outcome leaves either a result or null in e.Result; no exception escapes the
            // worker.
            try
            {
                if (BaseWindowProperty == null)
                {
                    e.Result = null;
                    return;
                }
                // Locking on the window object serializes this fetch with any other code locking
                // the same window instance, and the node is read from the window here so no
                // control is touched off the UI thread.
                lock (BaseWindowProperty)
                {
                    // ワーカー内で画面に触らないようにデータ取得
                    NodeItemData nodeItem = BaseWindowProperty.NodeItemOriginal;

                    // Service information and service log are always requested; the two optional
                    // logs only when the node reports support, matching the combo items added on
                    // load.
                    bool querySupportInfo = true;
                    bool queryServiceLog = true;
                    bool querySupportPowerSupplyVoltageLog = nodeItem.IsSupportPowerSupplyVoltageLog;
                    bool querySupportIntakeAirtemperatureLog = nodeItem.IsSupportIntakeAirtemperatureLog;
                    // The token is passed down so the request can stop when the 20-second timeout
                    // or Closed cancels it.
                    ESCVPnetProjectorSupportLog result = Engine.Communication.GetProjectorSupportLog(nodeItem, cancelToken.Token, querySupportInfo, queryServiceLog, querySupportPowerSupplyVoltageLog, querySupportIntakeAirtemperatureLog);
                    e.Result = result;
                }
            }
            catch (Exception)
            {
                // A failed fetch yields null, which UpdateCompleted then shows as no response.
                e.Result = null;
            }
            finally
            {
                // Cancellation is checked after the call returns or fails, so a fetch finishing
                // past the timeout is still marked cancelled and its result discarded; setting
                // workerFinished afterwards releases a Closed call waiting on it.
                if (cancelToken.IsCancellationRequested)
                {
                    e.Cancel = true;
                }

                // 終了したことをイベントに通知
                workerFinished.Set();
            }
        }

        /// <summary>
        /// 更新完了
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント</param>
        private void UpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // With e.Cancelled true, e.Result is not read, since BackgroundWorker throws on
                // that access.
                if (e.Cancelled)
                {
                    // When Closed runs on the UI thread, this handler can only run after it, with
                    // the worker field already null, which is how a close is told apart from a
                    // timeout; a timeout goes to the catch below.
                    if (backgroupWorker == null)
                    {
                        // 画面終了でキャンセルされた場合は、UIを操作しない
                        return;
                    }
                    // 通信タイムアウトの場合は応答なしとして表示
                    throw new OperationCanceledException();
                }

                // CALC32 Start
                ESCVPnetProjectorSupportLog supLog = e.Result as ESCVPnetProjectorSupportLog;

                // For a successful fetch an error-list text stays empty when its list has entries,
                // since that text is only shown for a list without entries.
                string service_info = string.Empty;
                string service_log = string.Empty;
                string error_list_power = string.Empty;
                string error_list_temp = string.Empty;

                // A null result throws here and ends in the catch, which shows no response.
                switch (supLog.ResultStatus)
                {
                    case ESCVPnetProjectorSupportLog.Status.Success:
                        // The node's light source type, cast to the ESC/VP.net enum, is passed to
                        // choose the text; a false return shows the placeholder instead.
                        if (supLog.GetLogServiceInfo((ESCVPnetLightSourceType)SelectedNode.LSType, ref service_info) == false)
                        {
                            service_info = TextUnknown;
                        }
                        if (supLog.GetLogServiceLog((ESCVPnetLightSourceType)SelectedNode.LSType, ref service_log) == false)
                        {
                            service_log = TextUnknown;
                        }

                        // Each monitor log entry becomes strings via ToString of its Log and
                        // LogDetail; a power list without entries caches the placeholder as its
                        // text.
                        LogStatusMonitorACList.Clear();
                        foreach (ESCVPnetProjectorStatusMonitorLog s_log in supLog.LogStatusMonitorAC)
                        {
                            ServiceLogErrorListInfo errInfo = new ServiceLogErrorListInfo();
                            errInfo.Log = s_log.Log.ToString();
                            errInfo.Detail = s_log.LogDetail.ToString();
                            LogStatusMonitorACList.Add(errInfo);
                        }
                        if (LogStatusMonitorACList.Count <= 0)
                        {
                            error_list_power = TextUnknown;
                        }
                        /////////////////////////////////
                        LogStatusMonitorTempHistoryList.Clear();
                        foreach (ESCVPnetProjectorStatusMonitorLog s_log in supLog.LogStatusMonitorTempHistory)
                        {
                            ServiceLogErrorListInfo errInfo = new ServiceLogErrorListInfo();
                            errInfo.Log = s_log.Log.ToString();
                            errInfo.Detail = s_log.LogDetail.ToString();
                            LogStatusMonitorTempHistoryList.Add(errInfo);
                        }
                        // Either temperature list being empty sets the temperature placeholder;
                        // for example, history entries with no error entries still give
                        // TextUnknown.
                        if (LogStatusMonitorTempHistoryList.Count <= 0)
                        {
                            error_list_temp = TextUnknown;
                        }
                        ////////////////////////////////
                        LogStatusMonitorTempErrorHistoryList.Clear();
                        foreach (ESCVPnetProjectorStatusMonitorLog s_log in supLog.LogStatusMonitorTempErrorHistory)
                        {
                            ServiceLogErrorListInfo errInfo = new ServiceLogErrorListInfo();
                            errInfo.Log = s_log.Log.ToString();
                            errInfo.Detail = s_log.LogDetail.ToString();
                            LogStatusMonitorTempErrorHistoryList.Add(errInfo);
                        }
                        if (LogStatusMonitorTempErrorHistoryList.Count <= 0)
                        {
                            error_list_temp = TextUnknown;
                        }

                        ///////////////////////////////
                        break;

                    // No answer from the projector and acquisition failure each show their own
                    // text in all four caches; any other status shows the placeholder.
                    case ESCVPnetProjectorSupportLog.Status.NonResponseProjector:
                        service_info = TextNonResponseProjector;
                        service_log = TextNonResponseProjector;
                        error_list_power = TextNonResponseProjector;
                        error_list_temp = TextNonResponseProjector;
                        break;

                    case ESCVPnetProjectorSupportLog.Status.DataAcquisitionFailed:
                        service_info = TextDataAcquisitionFailed;
                        service_log = TextDataAcquisitionFailed;
                        error_list_power = TextDataAcquisitionFailed;
                        error_list_temp = TextDataAcquisitionFailed;
                        break;

                    default:
                        service_info = TextUnknown;
                        service_log = TextUnknown;
                        error_list_power = TextUnknown;
                        error_list_temp = TextUnknown;
                        break;
                }

                // The caches are written together only after the switch finishes, so a throw
                // inside it leaves the catch to set them.
                ServiceInfoText = service_info;
                LogInfoText = service_log;
                ErrorListPowerText = error_list_power;
                ErrorListTempText = error_list_temp;

                // CALC32 End
            }
            catch (Exception)
            {
                // Any exception, including a timeout or a null result, shows no response and
                // discards partial entries.
                ServiceInfoText = TextNonResponseProjector;
                LogInfoText = TextNonResponseProjector;
                ErrorListPowerText = TextNonResponseProjector;
                ErrorListTempText = TextNonResponseProjector;
                LogStatusMonitorACList.Clear();
                LogStatusMonitorTempHistoryList.Clear();
                LogStatusMonitorTempErrorHistoryList.Clear();
            }
            finally
            {
                // 画面表示を更新
                btnSave.IsEnabled = true;
                // Save and the combo box are enabled again on every path; reload only if the
                // current node state passes the same usability check as on load.
                comboBoxServiceType.IsEnabled = true;
                if ((SelectedNode.WatchStatus == GaldaLix.Model.Data.info.FLG_ITEM_WATCH.OFF)||(SelectedNode.IsErrorInformationNetworkError() == true))
                {
                    // 回線切断などで使用できなくなったノードの場合、
                    // 状態監視が再開され、IPアドレスなどが取得できるようになったときに再び通信する
                    btnReload.IsEnabled = false;
                }
                else
                {
                    btnReload.IsEnabled = true;
                }
            }
            // 現在データ取得がコールされているので、それにあわせて表示を更新
            if (comboBoxServiceType.SelectedItem.Equals(comboItemServiceInfo))
            {
                // The selected type decides what is shown now: a cached text for the two fixed
                // items, a rebuilt error list for the two log items; the close branch returns
                // before reaching this.
                this.ViewModel.TextblockSupportText = ServiceInfoText;
            }
            else if (comboBoxServiceType.SelectedItem.Equals(comboItemServiceLog))
            {
                this.ViewModel.TextblockSupportText = LogInfoText;
            }
            else if (comboBoxServiceType.SelectedItem.Equals(comboItemPowerSourceLog))
            {
                // Rebuilding selects the first list entry, or shows the cached error-list text and
                // disables the list when it has no entries.
                updateErrorListComboBox(comboBoxServiceType);
            }
            else if (comboBoxServiceType.SelectedItem.Equals(comboItemAirTemperatureLog))
            {
                updateErrorListComboBox(comboBoxServiceType);
            }
        }

        /// <summary>
        /// Cancels any running fetch, blocks until the worker signals completion, then disposes it;
        /// does nothing if no fetch was ever started. The null field makes a later completion event
        /// skip the UI update.
        /// </summary>
        public void Closed()
        {
            if (backgroupWorker != null)
            {
                cancelToken.Cancel();
                // IsBusy can still be true while only the completion event is pending, but by then
                // the worker has set the event, so WaitOne returns at once.
                if (backgroupWorker.IsBusy == true)
                {
                    workerFinished.WaitOne();
                }
                backgroupWorker.Dispose();
                backgroupWorker = null;
            }
        }

        /// <summary>
        /// 保存ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント</param>
        private void ClickSaveButton(object sender, RoutedEventArgs e)
        {
            // Opens the save-log window modeless for the selected node only; any exception is
            // ignored.
            try
            {
                MainWindow windowMain = BaseWindowProperty.GetMainWindow;

                // モードレスでログ保存ウインドウを表示
                List<NodeItemData> saveLogWindowTarget = new List<NodeItemData>();
                saveLogWindowTarget.Add(SelectedNode);
                windowMain.ShowSaveLogWindow(BaseWindowProperty, SaveLogWindow.WindowMode.LogPartServece, saveLogWindowTarget);
            }
            catch
            { ; }
        }

        // comboBox選択変更したときの処理 CALC32
        // ServiceInfo，ServiceLog，PowerSourceLog，IntakeAirtemperatureLogのどれかを選択したとき
        private void SelectionChangedSupportComboBox(object sender, SelectionChangedEventArgs e)
        {
            // The two fixed items show their cached text and hide the error list; the two log
            // items show the error list and rebuild it from the cached entries.
            ComboBox c = sender as ComboBox;
            if (c == null)
                return;
            if (c.SelectedItem == null)
                return;
            if (c.SelectedItem.Equals(this.comboItemServiceInfo))
            {
                this.ViewModel.TextblockSupportText = ServiceInfoText;
                this.ViewModel.ErrorListVisibility = Visibility.Collapsed;
            }
            else if (c.SelectedItem.Equals(this.comboItemServiceLog))
            {
                this.ViewModel.TextblockSupportText = LogInfoText;
                this.ViewModel.ErrorListVisibility = Visibility.Collapsed;
            }
            else if (c.SelectedItem.Equals(this.comboItemPowerSourceLog))
            {
                this.ViewModel.ErrorListVisibility = Visibility.Visible;
                updateErrorListComboBox(c);
            }
            else if (c.SelectedItem.Equals(this.comboItemAirTemperatureLog))
            {
                this.ViewModel.ErrorListVisibility = Visibility.Visible;
                updateErrorListComboBox(c);
            }
        }

        // errorListComboBox更新
        private void updateErrorListComboBox(ComboBox c)
        {
            try
            {
                // Temperature strings are rewritten in place in the cached entries before they are
                // added as items.
                convertTemperatureUnitChar();

                // Only the two log items rebuild the list; any other selection leaves it
                // unchanged.
                if (c.SelectedItem.Equals(this.comboItemPowerSourceLog)) // PowerSourceLog
                {
                    comboErrorList.Items.Clear();

                    foreach (ServiceLogErrorListInfo errorinfo in LogStatusMonitorACList)
                    {
                        comboErrorList.Items.Add(errorinfo.Log);
                    }

                    // With entries, the first is selected and the list enabled; without, the
                    // cached power text, such as the waiting or failure text, is shown and the
                    // list disabled.
                    if (comboErrorList.Items.Count > 0)
                    {
                        comboErrorList.SelectedIndex = 0;
                        this.ViewModel.ErrorListEnable = true;
                    }
                    else
                    {
                        this.ViewModel.TextblockSupportText = ErrorListPowerText;
                        this.ViewModel.ErrorListEnable = false;
                    }
                }
                else if (c.SelectedItem.Equals(this.comboItemAirTemperatureLog))
                {
                    comboErrorList.Items.Clear();

                    // The fixed last-running-data item always comes first, so the list always has
                    // at least one item; whether it is enabled depends on the history list
                    // instead.
                    comboErrorList.Items.Add(LastRunningData);

                    foreach (ServiceLogErrorListInfo ErrGetinfo in LogStatusMonitorTempErrorHistoryList)
                    {
                        comboErrorList.Items.Add(ErrGetinfo.Log);
                    }

                    // For example, 3 history entries and 1 error entry give two items, enabled; 0
                    // history entries disable the list and show the cached temperature text even
                    // if error entries exist.
                    if ((comboErrorList.Items.Count > 0)&&(LogStatusMonitorTempHistoryList.Count>0))
                    {
                        comboErrorList.SelectedIndex = 0;
                        this.ViewModel.ErrorListEnable = true;
                    }
                    else
                    {
                        comboErrorList.SelectedIndex = 0;
                        this.ViewModel.TextblockSupportText = ErrorListTempText;
                        this.ViewModel.ErrorListEnable = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Property Service_Tab Error : {0}", ex.ToString()), "updateErrorListComboBox");
            }
        }

        // comboBox選択変更したときの処理 CALC32
        // ErrLogもしくはTemp Error monitor 1が選択された場合の処理
        private void comboErrorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows the detail of the chosen error entry; returns early when the list is empty or
            // nothing is selected.
            ComboBox c = sender as ComboBox;
            if (c == null)
                return;
            if (0 >= c.Items.Count)
                return;
            if (0 > c.SelectedIndex)
                return;
            try
            {
                // ErrorListPower選択の場合
                if (comboBoxServiceType.SelectedItem.Equals(this.comboItemPowerSourceLog))
                {
                    // Entries are found by their Log text; with duplicate Log texts the loop keeps
                    // going, so the last match's detail is shown.
                    foreach (ServiceLogErrorListInfo src in LogStatusMonitorACList)
                    {
                        if (c.SelectedItem.Equals(src.Log))
                        {
                            // Power-supply details go through convertACStrings, which turns them
                            // into a numbered voltage list.
                            this.ViewModel.TextblockSupportText = convertACStrings(src.Detail);
                        }
                    }
                }
                // ErrorListTemp選択の場合
                else if (comboBoxServiceType.SelectedItem.Equals(this.comboItemAirTemperatureLog))
                {
                    // The fixed item shows every history entry's Log, one per line, rather than a
                    // single detail.
                    if (c.SelectedItem.Equals(LastRunningData))
                    {
                        this.ViewModel.TextblockSupportText = string.Empty;
                        foreach (ServiceLogErrorListInfo ErrHisinfo in LogStatusMonitorTempHistoryList)
                        {
                            this.ViewModel.TextblockSupportText += ErrHisinfo.Log + Environment.NewLine;
                        }
                    }
                    // Temp Error monitor 1
                    else
                    {
                        // Error entries are matched by Log text in the same way, with the last
                        // duplicate winning.
                        foreach (ServiceLogErrorListInfo ErrGetinfo in LogStatusMonitorTempErrorHistoryList)
                        {
                            if (c.SelectedItem.Equals(ErrGetinfo.Log))
                            {
                                this.ViewModel.TextblockSupportText = ErrGetinfo.Detail;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Property Service_Tab Error : {0}", ex.ToString()), "comboErrorList_SelectionChanged");
            }
        }

        // Status Logの摂氏記号を文字から記号に変換する CALC32
        private void convertTemperatureUnitChar()
        {
            // Exceptions are logged, leaving entries converted so far as they are.
            try
            {
                // Only the two temperature lists are converted; the power-supply entries are left
                // unchanged.
                foreach (ServiceLogErrorListInfo srckey in LogStatusMonitorTempHistoryList)//Status Log
                {
                    srckey.Log = Tools.ConvertTemperatureUnitChar(srckey.Log);
                    srckey.Detail = Tools.ConvertTemperatureUnitChar(srckey.Detail);
                }
                foreach (ServiceLogErrorListInfo srckey in LogStatusMonitorTempErrorHistoryList)//Tenp Error monitor 1
                {
                    srckey.Log = Tools.ConvertTemperatureUnitChar(srckey.Log);
                    srckey.Detail = Tools.ConvertTemperatureUnitChar(srckey.Detail);
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Tenperature Unit Convert Error : {0}", ex.ToString()), "convertTemperatureUnitChar");
            }
        }

        // CALC32 ServiceLogに残ってるconvert済みデータから変換
        // 16進数2文字ずつ十進数に変換して単位V
        private string convertACStrings(string src)
        {
            // Reads the detail as consecutive two-character hex pairs and lists each as a numbered
            // voltage: "0A64" gives "1. 10V" and "2. 100V", each followed by a newline.
            string result = string.Empty;
            int i = 0;
            int j = 1;
            try
            {
                // On an odd length the last Substring throws, and on a non-hex pair Convert
                // throws; both are logged and the lines built so far are returned, so "0A6" yields
                // only "1. 10V". A null src throws at Length and yields an empty string.
                while (i < src.Length)
                {
                    int v = Convert.ToInt32(src.Substring(i, 2), 16);
                    result += j.ToString() + ". " + v.ToString() + "V" + Environment.NewLine;
                    i += 2;
                    j++;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Property Service_Tab Error : {0}", ex.ToString()), "convertACStrings");
            }
            return result;
        }

        /// <summary>
        /// Shows the wait cursor over the tab while a fetch runs; otherwise the cursor query is
        /// left unhandled.
        /// </summary>
        private void UserControl_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            try
            {
                if (this.backgroupWorker != null && this.backgroupWorker.IsBusy == true)
                {
                    e.Cursor = System.Windows.Input.Cursors.Wait;
                    e.Handled = true;
                }
            }
            catch
            { ; }
        }
    }

    /// <summary>
    /// View model for the tab: three settable properties written by the code-behind through the
    /// base class SetProperty, and read-only captions taken from the resource strings.
    /// </summary>
    public class PJPropertyServiceTabViewModel : GaldaLix.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Collapsed until a log item is selected; selecting either fixed service item sets it back
        /// to Collapsed.
        /// </summary>
        private Visibility errorListVisibility = Visibility.Collapsed;
        public Visibility ErrorListVisibility
        {
            get { return errorListVisibility; }
            set { SetProperty(ref errorListVisibility, value); }
        }

        /// <summary>
        /// Set false when the selected log has no entries to pick from, and true again when it has.
        /// </summary>
        private bool errorListEnable = true;
        public bool ErrorListEnable
        {
            get { return errorListEnable; }
            set { SetProperty(ref errorListEnable, value); }
        }

        /// <summary>
        /// Shared text block content for all service types; the code-behind replaces it on each
        /// selection or fetch result.
        /// </summary>
        private string supportText = string.Empty;
        public string TextblockSupportText
        {
            get { return supportText; }
            set { SetProperty(ref supportText, value); }
        }

        /// <summary>
        /// Caption getters read the resource strings on each access rather than storing them.
        /// </summary>
        public string LabelMessageTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_MSG_MENU_ONLY_FOR_SERVICE; }
        }

        public string ComboboxItemServiceInfoTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_SERVICE_INFORMATION; }
        }

        public string ComboboxItemServiceLogTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_SERVICE_LOG; }
        }

        public string ComboboxItemPowerSourceLogTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_POWER_SUPPLY_VOLTAGE_LOG; }
        }

        public string ComboboxItemAirTemperatureLogTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_INTAKE_AIR_TEMP_LOG; }
        }

        public string ButtonReloadTitle
        {
            get { return GaldaLix.Properties.Resources.LOC_SAVE_AC; }
        }

        public string SaveTooltip
        {
            get { return GaldaLix.Properties.Resources.LOC_SAVE; }
        }

        public string ButtonReloadTooltip
        {
            get { return GaldaLix.Properties.Resources.LOC_REFRESH; }
        }
    }
}
