/*
 * Holds the bindable state of the save-log dialog: four check flags, the visibility and enabled
 * flag of each item, and the localized texts. Every check setter also raises a change for
 * IsEnableButtonSave, which is computed from visibility and check state together. Visibility
 * setters raise no such change, so SaveLogWindow sets visibility first and the check flags after.
 * TargetName feeds TitleLabel. All text properties except LabelService come from the Resources
 * table.
 */
using System.Windows;
using
System.Windows.Data;
using
GaldaLix.Common;
using
GaldaLix.Model.Data.info;
using
GaldaLix.ViewModel;
using GaldaLix.Properties;

namespace GaldaLix.View
{
	class SaveLogWindowViewModel : ViewModelBase
	{
        #region チェックボタン
        /// <summary>
        /// チェックボタン：ステータス履歴
        /// </summary>
        private bool isCheckedErrorHistory = false;
		public bool IsCheckedErrorHistory
		{
			get
			{
				return isCheckedErrorHistory;
			}
			set
			{
				// IsEnableButtonSave is announced after every assignment, so the Save button is
				// re-evaluated whenever a check box changes.
				SetProperty( ref isCheckedErrorHistory, value );
				NotifyPropertyChanged( "IsEnableButtonSave" );
			}
		}

		/// <summary>
		/// チェックボタン：使用状況履歴
		/// </summary>
		private bool isCheckedUsageHistory = false;
		public bool IsCheckedUsageHistory
		{
			get
			{
				return isCheckedUsageHistory;
			}
			set
			{
				SetProperty( ref isCheckedUsageHistory, value );
				NotifyPropertyChanged( "IsEnableButtonSave" );
			}
		}

		/// <summary>
		/// チェックボタン：プロジェクター情報
		/// </summary>
		private bool isCheckedProjectorInfo = false;
		public bool IsCheckedProjectorInfo
		{
			get
			{
				return isCheckedProjectorInfo;
			}
			set
			{
				SetProperty( ref isCheckedProjectorInfo, value );
				NotifyPropertyChanged( "IsEnableButtonSave" );
			}
		}

		/// <summary>
		/// チェックボタン：サービス情報
		/// </summary>
		private bool isCheckedService = false;
		public bool IsCheckedService
		{
			get
			{
				return isCheckedService;
			}
			set
			{
				// In SaveLogWindow.Setting this one flag also drives the service log, power, air
				// temperature and config data flags.
				SetProperty( ref isCheckedService, value );
				NotifyPropertyChanged( "IsEnableButtonSave" );
			}
		}
		#endregion

		#region 表示・非表示情報

		/// <summary>
		/// 可視状態：ステータス履歴
		/// </summary>
		private Visibility visibilityErrorHistory = Visibility.Visible;
		/// <summary>
		/// Used by IsEnableButtonSave: a hidden item never enables Save, even when checked, as with
		/// the collapsed items in service mode.
		/// </summary>
		public Visibility VisibilityErrorHistory
		{
			get
			{
				return visibilityErrorHistory;
			}
			set
			{
				SetProperty( ref visibilityErrorHistory, value );
			}
		}

		/// <summary>
		/// 可視状態：使用状況履歴
		/// </summary>
		private Visibility visibilityUsageHistory = Visibility.Visible;
		public Visibility VisibilityUsageHistory
		{
			get
			{
				return visibilityUsageHistory;
			}
			set
			{
				SetProperty( ref visibilityUsageHistory, value );
			}
		}

		/// <summary>
		/// 可視状態：プロジェクター情報
		/// </summary>
		private Visibility visibilityProjectorInfo = Visibility.Visible;
		public Visibility VisibilityProjectorInfo
		{
			get
			{
				return visibilityProjectorInfo;
			}
			set
			{
				SetProperty( ref visibilityProjectorInfo, value );
			}
		}

		/// <summary>
		/// 可視状態：サービス情報
		/// </summary>
		private Visibility visibilityService = Visibility.Visible;
		public Visibility VisibilityService
		{
			get
			{
				return visibilityService;
			}
			set
			{
				SetProperty( ref visibilityService, value );
			}
		}

		/// <summary>
		/// 可視状態：エプソン製品のみ
		/// </summary>
		private Visibility visibilityServiceOnlyMivolix = Visibility.Visible;
		public Visibility VisibilityServiceOnlyMivolix
		{
			get
			{
				return visibilityServiceOnlyMivolix;
			}
			set
			{
				SetProperty( ref visibilityServiceOnlyMivolix, value );
			}
		}

		/// <summary>
		/// 指定状態：使用状況履歴
		/// </summary>
		private bool isEnabledUsageHistory = false;
		/// <summary>
		/// All four enabled flags start false. SaveLogWindow sets them when it first chooses a
		/// target, which enables them in the All case.
		/// </summary>
		public bool IsEnabledUsageHistory
		{
			get
			{
				return isEnabledUsageHistory;
			}
			set
			{
				SetProperty( ref isEnabledUsageHistory, value );
			}
		}

		/// <summary>
		/// 指定状態：ステータス履歴
		/// </summary>
		private bool isEnabledErrorHistory = false;
		public bool IsEnabledErrorHistory
		{
			get
			{
				return isEnabledErrorHistory;
			}
			set
			{
				SetProperty( ref isEnabledErrorHistory, value );
			}
		}

		/// <summary>
		/// 指定状態：プロジェクター情報
		/// </summary>
		private bool isEnabledProjectorInfo = false;
		public bool IsEnabledProjectorInfo
		{
			get
			{
				return isEnabledProjectorInfo;
			}
			set
			{
				SetProperty( ref isEnabledProjectorInfo, value );
			}
		}

		/// <summary>
		/// 指定状態：サービス情報
		/// </summary>
		private bool isEnabledService = false;
		public bool IsEnabledService
		{
			get
			{
				return isEnabledService;
			}
			set
			{
				SetProperty( ref isEnabledService, value );
			}
		}

		#endregion

		#region ボタンステータス
		/// <summary>
		/// ボタンステータス：保存
		/// </summary>
		/// <returns></returns>
		public bool IsEnableButtonSave
		{
			// True if any visible item is checked. For example, in service mode with only the
			// service item visible and checked this gives true; unchecking it gives false,
			// whatever the hidden flags hold.
			get {
				bool ret = false;
				if ( ( Visibility.Visible == VisibilityProjectorInfo ) && ( IsCheckedProjectorInfo ) ) {
					ret = true;
				}
				if ( ( Visibility.Visible == VisibilityErrorHistory ) && ( IsCheckedErrorHistory ) ) {
					ret = true;
				}
				if ( ( Visibility.Visible == VisibilityUsageHistory ) && ( IsCheckedUsageHistory ) ) {
					ret = true;
				}
				if ( ( Visibility.Visible == VisibilityService ) && ( IsCheckedService ) ) {
					ret = true;
				}
				return ( ret );
			}
		}
		#endregion

		#region 表示テキスト
		/// <summary>
		/// PJ名
		/// </summary>
		private string _TargetName = null;
		public string TargetName
		{
			get
			{
				return ( _TargetName );
			}
			set
			{
				// Also announces TitleLabel, which is computed from this value and has no setter
				// of its own.
				SetProperty( ref _TargetName, value );
				NotifyPropertyChanged( "TitleLabel" );
			}
		}
		/// <summary>
		/// タイトル
		/// </summary>
		public string TitleLabel
		{
			get
			{
				// For example, a target named PJ1 gives the localized save-log title followed by
				// "(PJ1)"; a null or empty name gives the bare title.
				string title = Resources.LOC_SAVE_LOG;
				if ( !string.IsNullOrEmpty( TargetName ) ) {
					title += string.Format("({0})", TargetName);
				}
				return ( title );
			}
		}
		/// <summary>
		/// メッセージ
		/// </summary>
		public string MessageLabel
		{
			get
			{
				return ( Resources.LOC_MSG_SELECT_SAVE_ITEM );
			}
		}
		/// <summary>
		/// 対象プロジェクターのグループラベル
		/// </summary>
		public string TargetPJGroup
		{
			get
			{
				return ( Resources.LOC_TARGET_PROJECTOR );
			}
		}
		/// <summary>
		/// ラジオボタン:全プロジェクター指定項目
		/// </summary>
		public string AllPJ
		{
			get
			{
				return ( Resources.LOC_PROJECTOR_ALL_AC );
			}
		}
		/// <summary>
		/// ラジオボタン:選択プロジェクター指定項目
		/// </summary>
		public string SelectPJ
		{
			get
			{
				return ( Resources.LOC_SELECTED_PROJECTOR_AC );
			}
		}
		/// <summary>
		/// 保存ログのグループラベル
		/// </summary>
		public string SaveLogGroup
		{
			get
			{
				return ( Resources.LOC_SAVE_LOG_TARGET );
			}
		}
		/// <summary>
		/// エラー履歴データ保存指定
		/// </summary>
		public string LabelErrorHistory
		{
			get
			{
				return ( Resources.LOC_STATUS_HISTORY_AC );
			}
		}
		/// <summary>
		/// 使用状況履歴データ保存指定
		/// </summary>
		public string LabelUsageHistory
		{
			get
			{
				return ( Resources.LOC_USAGEHISTORY_PROJECTOR_AC );
			}
		}
		/// <summary>
		/// プロジェクター情報データ保存指定
		/// </summary>
		public string LabelProjectorInfo
		{
			get
			{
				return ( Resources.LOC_PROJECTOR_INFORMATION_AC );
			}
		}
		/// <summary>
		/// エプソン製品のみ選択可能
		/// </summary>
		public string LabelOnlyMivolixProjector
		{
			get
			{
				return ( Resources.LOC_MIVOLIX_PROJECTOR_ONLY );
			}
		}
		/// <summary>
		/// サービス情報
		/// </summary>
		public string LabelService
		{
			get
			{
				// Returns a fixed literal instead of a Resources entry, so this label is the same
				// in every language.
				return ("Service");
			}
		}
		/// <summary>
		/// ボタン：保存
		/// </summary>
		public string Save
		{
			get
			{
				return ( Resources.LOC_SAVE_AC );
			}
		}
		/// <summary>
		/// ボタン：キャンセル
		/// </summary>
		public string Cancel
		{
			get
			{
				return ( Resources.LOC_CANCEL );
			}
		}
		#endregion
	}
}
