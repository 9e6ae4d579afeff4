namespace GaldaLix.Model.Data.info
{
	/// <summary>
	/// 光源種別
	/// </summary>
	public enum LightSourceType
	{
		/// <summary>
		/// 光源種別 未設定
		/// </summary>
		Null = 0,

		/// <summary>
		/// 光源種別 ランプ
		/// </summary>
		Lamp,

		/// <summary>
		/// 光源種別 レーザー
		/// </summary>
		Laser,
	}
}
