using System.Runtime.InteropServices;

namespace GaldaLix.Model.Communication.Projector.MB.Common
{
	#region 構造体
	/// <summary>
	/// MBData情報キューデータ
	/// </summary>
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	internal struct MBDataInfoQueue
	{
		/// <summary>
		/// 更新処理種別
		/// </summary>
		/// <remarks>
		/// 0       :不明(なし)
		/// 1       :データを新規追加する場合
		/// 2       :データを更新する場合
		/// 3       :データを削除する場合
		/// </remarks>
		public MBDataInfoQueueProcessFlg ProcessKind;

		/// <summary>
		/// プロジェクタ固有ID
		/// </summary>
		public int uniqueID;
	}

	#endregion
}
