namespace GaldaLix.Model.Data.info
{
	/// <summary>
	/// AVMuteステータス
	/// </summary>
	public enum AVMuteStatus
	{
		/// <summary>
		/// AVMute 未設定
		/// </summary>
		Null = 0,

		/// <summary>
		/// AVMute Off
		/// </summary>
		Off,

		/// <summary>
		/// AVMute On
		/// </summary>
		On,
	}
}
