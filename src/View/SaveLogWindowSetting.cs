namespace GaldaLix.View
{
	/// <summary>
	/// 保存ウインドウの設定データ
	/// </summary>
	public class SaveLogWindowSetting
	{
		#region 列挙型
		/// <summary>
		/// ログ取得対象プロジェクター
		/// </summary>
		public enum LogTarget
		{
			All = 0,
			Selected
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// サービス情報を出力する
		/// </summary>
		public bool ServiceInfo = false;
		/// <summary>
		/// デバッグログを出力する
		/// </summary>
		public bool ServiceLog = false;
		/// <summary>
		/// ログ取得対象プロジェクター
		/// </summary>
		public SaveLogWindowSetting.LogTarget Target = LogTarget.All;
		/// <summary>
		/// 保存ファイルパス
		/// </summary>
		public string SaveLogFilePath = string.Empty;
		/// <summary>
		/// エラー履歴を出力する
		/// </summary>
		public bool ErrorHistory = true;
		/// <summary>
		/// 使用状況履歴を出力する
		/// </summary>
		public bool UsageHistory = true;
		/// <summary>
		/// プロジェクター情報を出力する
		/// </summary>
		public bool ProjectorInfo = true;
		/// <summary>
		/// 25年度モデルのプロジェクター情報を出力する
		/// </summary>
		public bool PowerSoureLog = false;
		public bool AirTemperatureLog = false;
		public bool PjConfigData = false;
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SaveLogWindowSetting()
		{
			Init();
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			SaveLogFilePath = string.Empty;
			ServiceInfo = false;
			ServiceLog = false;
			ErrorHistory = true;
			UsageHistory = true;
			ProjectorInfo = true;
			Target = LogTarget.All;
			PowerSoureLog = false;
			AirTemperatureLog = false;
			PjConfigData = false;
		}
		#endregion
	}
}
