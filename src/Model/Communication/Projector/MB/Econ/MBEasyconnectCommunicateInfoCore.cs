using System;

using System.Runtime.Serialization.Formatters.Binary;

using GaldaLix.Model.Communication.Projector.MB.Data;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Pcon;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
	#region 構造体
	/// <summary>
	/// 映像配信Info情報構造体
	/// </summary>
	internal struct MBEasyconnectCommunicateInfoCore
	{
		public int uniqueID;

		/// <summary>
		/// プロジェクター IPアドレス
		/// </summary>
		public UInt64 ulFromAddr;

		/// <summary>
		/// TCP受信バッファサイズ
		/// </summary>
		public Int32 nBitRecvBuffSize;

		/// <summary>
		/// TCP受信データ
		/// </summary>
		public byte[] szBitRecvBuff;

		public MBCommunicateEasyConnectTCP easyConnectTCP;

		/// <summary>
		/// 配信開始処理フラグ
		/// </summary>
		/// <remarks>0:不明(なし)/1:開始/2:終了</remarks>
		public MBStartProcessFlg  nMBStartProcessFlg;

		/// <summary>
		/// 離席処理のためのタイムアウト時間を保持
		/// </summary>
		public DateTime stTimeOut;

		/// <summary>
		/// 画像送信TCPクラス
		/// </summary>
		public MBCommunicatePictureCtrlTCP pictureCtrlTCP;

	}
	#endregion

}
