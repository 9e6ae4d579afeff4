/*
 * Shows a dialog where the user picks which projector logs to save, asks for a zip path and runs
 * the save in the background through MainWindow.SaveLog. The constructor stores the mode and node
 * list. Window_Loaded hooks the native window procedure and sets the controls for the mode. After
 * that, the radio buttons and check boxes change enable and check flags on SaveLogWindowViewModel.
 * Pressing Save snapshots those flags into SaveLogWindowSetting via Setting, then SaveLog disables
 * the window and sets the static IsSaveLog flag. While that flag is set, both the title-bar close
 * and Window_Closing refuse to close the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using
System.Windows;
using
System.Windows.Input;
using
System.Windows.Interop;
using
System.Windows.Media;
using
GaldaLix.Common;
using
GaldaLix.Model;
using
GaldaLix.ViewModel;
using GaldaLix.Model.Data.info;
using GaldaLix.View.Common;

namespace GaldaLix.View
{
    /// <summary>
    /// SaveLogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SaveLogWindow : Window
    {
		#region メンバ
        /// <summary>
        /// Each read builds a new SaveLogWindowSetting from the current path, the radio buttons and
        /// the view model's check flags, so read it only after SaveLogFilePath has been assigned.
        /// </summary>
        public SaveLogWindowSetting Setting
		{
			get
			{
				SaveLogWindowSetting settingData = new SaveLogWindowSetting();
				settingData.SaveLogFilePath = SaveLogFilePath;
				// In LogPartServece mode the radio buttons are collapsed, so the target is forced
				// to Selected and RadioTargetSelect is not read.
				if ( SaveLogWindowMode == WindowMode.LogPartServece ) {
					settingData.Target = SaveLogWindowSetting.LogTarget.Selected;
				} else {
					if ( RadioTargetSelect.IsChecked.Value ) {
						settingData.Target = SaveLogWindowSetting.LogTarget.Selected;
					} else {
						settingData.Target = SaveLogWindowSetting.LogTarget.All;
					}
				}
				settingData.ErrorHistory = this.ViewModel.IsCheckedErrorHistory;
				settingData.UsageHistory = this.ViewModel.IsCheckedUsageHistory;
				settingData.ProjectorInfo = this.ViewModel.IsCheckedProjectorInfo;
				settingData.ServiceInfo = this.ViewModel.IsCheckedService;
				// ServiceLog, PowerSoureLog, AirTemperatureLog and PjConfigData have no check box
				// of their own; they all copy the single service check, so ticking Service turns
				// on all five service flags at once.
				settingData.ServiceLog = this.ViewModel.IsCheckedService;
				settingData.PowerSoureLog = this.ViewModel.IsCheckedService;
				settingData.AirTemperatureLog = this.ViewModel.IsCheckedService;
				settingData.PjConfigData = this.ViewModel.IsCheckedService;
				return settingData;
			}
		}
		private SaveLogWindowViewModel
			ViewModel = new SaveLogWindowViewModel();
		// 保存パス
		private string
			SaveLogFilePath = string.Empty;
        private MainWindow
			MainWindow = null;
		// ウインドウモード
		private WindowMode
			SaveLogWindowMode = WindowMode.LogAll;
		/// <summary>
		/// Node list passed in by the caller. In LogPartServece mode its first entry is the
		/// projector whose name appears in the title and the zip file name.
		/// </summary>
		private List<NodeItemData>
			SelectNodeItems = null;
		// ウィンドウの×ボタンで閉じるのを制御
		private static bool
			IsSaveLog = false;
		// バックグランド処理のキャンセル用
		private CancellationTokenSource
			SaveLogCancelToken = null;
		#endregion
		#region 列挙型
		/// <summary>
		/// ウインドウモード種類
		/// </summary>
		public enum WindowMode
		{
			LogAll = 0,
			LogPartServece = 1
		}
		#endregion

		#region 定数

		#endregion

		#region パブリック メソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SaveLogWindow( MainWindow main, WindowMode mode, List<NodeItemData> items )
		{
			InitializeComponent();
			this.DataContext = ViewModel;

			// 表示の向き
			this.FlowDirection = Localize.LanguageFlowDirection( App.LanguageID );
			
			if ( null == main ) {
				throw ( new ArgumentNullException() );
			}
			this.MainWindow = main;
			SaveLogWindowMode = mode;
			SelectNodeItems = items;
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// ウインドウロード完了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			string FUNC_NAME = "Window_Loaded";

			try {
				// The window handle exists only once the window is loaded, so the hook that blocks
				// the title-bar close is added here rather than in the constructor.
				var source = HwndSource.FromHwnd( new WindowInteropHelper( this ).Handle );
				if ( null != source ) {
					source.AddHook( new HwndSourceHook( WndProc ) );
				}

				InitializeControl();
			}
			catch ( Exception e1 ) {
				Tools.DebugLog( LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format( "Exception Error!!({0}).", e1.ToString() ), FUNC_NAME );
			}
		}

		#region コントロールイベント

		#endregion

		#endregion

		#region プライベート メソッド
		/// <summary>
		/// コントロールの表示/非表示初期化
		/// </summary>
		private void InitializeControl()
		{
			// Sets visibility before the check flags. The view model's visibility setters do not
			// refresh IsEnableButtonSave, but the check setters that follow do.
			switch ( SaveLogWindowMode ) {
				case WindowMode.LogAll: {
					// With no selected nodes both radio buttons are disabled, leaving the initial
					// All target fixed.
					if ( 0 >= SelectNodeItems.Count ) {
						// 選択プロジェクターの指定を無効化
						RadioTargetAll.IsEnabled = false;
						RadioTargetSelect.IsEnabled = false;
					}
					// ViewModel
					ViewModel.IsCheckedService = true;
					ViewModel.IsCheckedErrorHistory = true;
					ViewModel.IsCheckedUsageHistory = true;
					ViewModel.IsCheckedProjectorInfo = true;
					// プロジェクターの指定
					SelectChangeTargetProjector( SaveLogWindowSetting.LogTarget.All );
				}
				break;
				// Service-only mode: only the service item stays visible and checked, so the Save
				// button depends on that one check box alone.
				case WindowMode.LogPartServece: {
					NodeItemData nodeData = SelectNodeItems[0];
					if ( null != nodeData ) {
						ViewModel.TargetName = nodeData.Name;
					}
					// プロジェクター指定部の非表示
					targetPJGroup.Visibility = Visibility.Collapsed;
					targetPJItem.Visibility = Visibility.Collapsed;
					// ViewModel
					ViewModel.VisibilityProjectorInfo = Visibility.Collapsed;
					ViewModel.VisibilityErrorHistory = Visibility.Collapsed;
					ViewModel.VisibilityUsageHistory = Visibility.Collapsed;
					ViewModel.VisibilityService = Visibility.Visible;
					ViewModel.VisibilityServiceOnlyMivolix = Visibility.Collapsed;
					ViewModel.IsCheckedErrorHistory = false;
					ViewModel.IsCheckedUsageHistory = false;
					ViewModel.IsCheckedProjectorInfo = false;
					ViewModel.IsCheckedService = true;
					// プロジェクターの指定
					SelectChangeTargetProjector( SaveLogWindowSetting.LogTarget.All );
				}
				break;
			}
		}

		/// <summary>
		/// プロジェクター指定切替え時のコントロール指定
		/// </summary>
		/// <param name="target"></param>
		private void SelectChangeTargetProjector( SaveLogWindowSetting.LogTarget target )
		{
			// Selected: projector info stays enabled. If no selected node uses PjProtocol.EscVp,
			// the usage, error and service items are disabled and unchecked. If one or more nodes
			// use it, those enable flags keep their previous values.
			if ( SaveLogWindowSetting.LogTarget.Selected == target ) {
				// EPSON製のみのチェック
				bool isAllMivolixSelected = false;
				// Stops at the first EscVp node, so a single EscVp node among many is enough to
				// keep the items available.
				foreach ( NodeItemData node in SelectNodeItems ) {
					if ( PjProtocol.EscVp == node.Protocol ) {
						isAllMivolixSelected = true;
						break;
					}
				}

				// 個別プロジェクターのみ「PJ情報を出力する」を指定可能。
				ViewModel.IsEnabledProjectorInfo = true;

				// EPSON製以外が選択されている場合
				if ( !isAllMivolixSelected ) {
					ViewModel.IsEnabledUsageHistory = false;
					ViewModel.IsEnabledErrorHistory = false;
					ViewModel.IsEnabledService = false;
					ViewModel.IsCheckedUsageHistory = false;
					ViewModel.IsCheckedErrorHistory = false;
					ViewModel.IsCheckedService = false;
				}
			}
			else {
				// Switching back to All re-enables every item but does not re-check boxes that the
				// Selected branch cleared.
				ViewModel.IsEnabledProjectorInfo = true;
				ViewModel.IsEnabledUsageHistory = true;
				ViewModel.IsEnabledErrorHistory = true;
				ViewModel.IsEnabledService = true;
            }
		}

		/// <summary>
		/// ラジオボタンがクリックされた時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RadioTargetProjector_Click( object sender, RoutedEventArgs e )
		{
			// Ignores clicks when no node list was given, because the Selected branch iterates
			// over it.
			if ( (null == SelectNodeItems) ) {
				return;
			}
			if ( sender.Equals( RadioTargetSelect ) ) {
				SelectChangeTargetProjector( SaveLogWindowSetting.LogTarget.Selected );
			}
			else {
				SelectChangeTargetProjector( SaveLogWindowSetting.LogTarget.All );
			}
		}

		/// <summary>
		/// ウィンドウプロシージャ
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <param name="handled"></param>
		/// <returns></returns>
		private static IntPtr WndProc( IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled )
		{
			// A title-bar close or Alt+F4 arrives as WM_SYSCOMMAND with SC_CLOSE. The low four
			// bits of wParam are masked off before comparing. Marking the message handled swallows
			// it while a save runs; otherwise it passes through unchanged.
			if ( 0x0112/*WM_SYSCOMMAND*/ == msg ) {
				if ( 0xF060/*SC_CLOSE*/ == ( wParam.ToInt32() & 0xfff0) ) {
					if ( IsSaveLog ) {
						// 無視
						handled = true;
					}
				}
			}
			return ( IntPtr.Zero );
		}
		#endregion

		#region 処理
		/// <summary>
		/// ウインドウクローズ前処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Second guard for close requests that do not go through WM_SYSCOMMAND; it also
			// cancels the Close call in SaveLog if that call ran before IsSaveLog was cleared.
			if ( IsSaveLog ) {
				// 無視
				e.Cancel = true;
			}
		}

		/// <summary>
		/// 保存するボタンがクリックされた
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ClickSaveButton( object sender, RoutedEventArgs e )
		{
			string FUNC_NAME = "ClickSaveButton";

			try {
				String tempFilePath = string.Empty;
				string logFile = string.Empty;
				// Suggested file name: in service mode, a node named PJ1 whose parent is a group
				// named Floor2 gives "PJ1(Floor2)_Service.zip". If the list is empty, the name
				// stays empty.
				if ( WindowMode.LogPartServece == SaveLogWindowMode ) {
					if ( ( null != SelectNodeItems ) && ( 0 < SelectNodeItems.Count ) ) {
						var nItem = SelectNodeItems[0];
						string tmpName = nItem.Name;
						if ( ( null != nItem.Parent ) && ( MonitorItemKind.Group == nItem.Parent.Kind ) ) {
							tmpName += string.Format( "({0})", nItem.ParentName );
						}
                        logFile = string.Format( "{0}_Service.zip", tmpName );
					}
				}
				else {
					logFile = "MivolixProjectorManagement_ProjectorLog.zip";
				}
				// The dialog fills tempFilePath by ref. Only a confirmed choice stores the path
				// and starts SaveLog; cancelling leaves the window open with nothing changed.
				if ( DispFileFolderDialog.ShowFileFolderDialog( DispFileFolderDialog.CallerWindow.SaveLogWindow, ref tempFilePath, logFile ) ) {
					SaveLogFilePath = tempFilePath;
					SaveLog();
				}
			}
			catch ( Exception e1 ) {
				Tools.DebugLog( LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format( "Exception Error!!({0}))", e1.ToString() ), FUNC_NAME );
			}
		}

		/// <summary>
		/// キャンセルボタンクリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelButton_Click( object sender, RoutedEventArgs e )
		{
			// Clears the path so a later read of Setting reports no destination.
			SaveLogFilePath = string.Empty;
			this.DialogResult = false;
			Close();
		}

		/// <summary>
		/// 保存進捗確認ダイアログのキャンセル
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveLog_ProgressDlg_Cancel( object sender, EventArgs e )
		{
			string FUNC_NAME = "[SaveLog]";

			// Null once SaveLog's finally block has run, so a cancel that comes after the save
			// finished does nothing.
			if ( null != SaveLogCancelToken ) {
				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "CancelToken Cancel." );
				SaveLogCancelToken.Cancel();
			}
		}

		/// <summary>
		/// 保存処理を実行する
		/// </summary>
		private async void SaveLog()
		{
			string FUNC_NAME = "[SaveLog]";
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start." );

			// ダイアログクローズ制御
			bool dialogClose = false;
			// 保存設定データ取得
			SaveLogWindowSetting settingData = this.Setting;
			// Setting is read once here, on the UI thread, so the background task uses this
			// snapshot even if the controls change later.
			SaveLogWindowSetting.LogTarget target = settingData.Target;
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Path   : [{0}]", settingData.SaveLogFilePath );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Target : [{0}]", settingData.Target.ToString() );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "ServiceInfo  : [{0}]", settingData.ServiceInfo );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "ServiceLog   : [{0}]", settingData.ServiceLog );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "LampTime     : [{0}]", settingData.ProjectorInfo );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "ErrorHistory : [{0}]", settingData.ErrorHistory );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "UsageHistory : [{0}]", settingData.UsageHistory );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "PowerSoureLog : [{0}]", settingData.PowerSoureLog );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "AirTemperatureLog : [{0}]", settingData.AirTemperatureLog );
			Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "PjConfigData : [{0}]", settingData.PjConfigData );

			// 保存対象プロジェクターリスト
			List<NodeItemData> projectors = null;
			// Selected copies the caller's list; All takes every projector node from MonitorEngine
			// at this moment.
			if ( SaveLogWindowSetting.LogTarget.Selected == target ) {
				// プロジェクター指定項目が表示されている
				projectors = new List<NodeItemData>( SelectNodeItems );
			}
			else {
				// プロジェクター指定項目が非表示
				projectors = MonitorEngine.Engine.NodeRootItem.NodesProjector.ToList();
			}

			ProgressBarWindow progressDlg = null;
			try {
				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Window Disable." );
				// Window 無効状態
				this.IsEnabled = false;
				// Set before any await so the close guards take effect before the background work
				// starts.
				IsSaveLog = true;

				#region キャンセルトークン

				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "CancelToken Create." );
				// キャンセルトークン生成
				SaveLogCancelToken = new CancellationTokenSource();
				#endregion

				#region アニメーションウインドウ表示
				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "ProgressBarWindow Show." );
				// Owned by this window so it stays in front of it. Its cancel event cancels
				// SaveLogCancelToken, and the running save receives that same source.
				progressDlg = new ProgressBarWindow();
				progressDlg.Owner = this;
				// キャンセルボタン押下イベント設定（中断処理用）
				progressDlg.EventCancel += SaveLog_ProgressDlg_Cancel;
				// ダイアログを非同期に表示
				progressDlg.Show();
				#endregion

				#region 非同期処理
				Func<CancellationTokenSource, int> asyncFuncSaveLog = cancelToken =>
				{
					return MainWindow.SaveLog( settingData, projectors, cancelToken );
				};
				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Task.Run AsyncFunction - Start." );
				// MainWindow.SaveLog runs on a thread pool thread so the UI and progress dialog
				// stay responsive; its int result is not used. If it throws, the exception is
				// rethrown at this await and caught below.
				await Task.Run( () => { return asyncFuncSaveLog( SaveLogCancelToken ); } );
				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Task.Run AsyncFunction - End." );

				#endregion

				// ダイアログをクローズする
				dialogClose = true;
			}
			catch ( Exception e )
			{
				Tools.DebugLog_Exception( LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, FUNC_NAME, e );
			}
			finally {

				// Runs on both success and failure. Disposing and nulling the token first keeps
				// late cancel clicks from touching a disposed source.
				if ( null != SaveLogCancelToken ) {
					Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "CancelToken Dispose." );
					SaveLogCancelToken.Dispose();
					SaveLogCancelToken = null;
				}
				if ( null != progressDlg ) {
					Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "ProgressBarWindow Close." );
					progressDlg.EventCancel -= SaveLog_ProgressDlg_Cancel;
					// 終了する
					progressDlg.IsEnabledWindowClosing = true;
					// The cancel handler is removed and the closing flag is set before Close so
					// the dialog can close.
					progressDlg.Close();
				}

				Tools.DebugLog( FUNC_NAME, LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_TRACE, "Window Enable." );
				// Window 有効状態の復帰
				this.IsEnabled = true;
				// Re-enables the window and lifts the close guards even after an exception, so the
				// user can retry or cancel.
				IsSaveLog = false;

			}
			// Closes only when the background task finished without an exception, and only after
			// IsSaveLog is false, because otherwise Window_Closing would cancel the close.
			if ( dialogClose ) {
				Close();
			}
		}
        #endregion

		/// <summary>
		/// Source初期化完了後
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_SourceInitialized( object sender, EventArgs e )
		{
		}

	}
}
