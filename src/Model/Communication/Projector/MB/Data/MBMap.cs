using System;
using System.Runtime.InteropServices;


namespace GaldaLix.Model.Communication.Projector.MB.Data
{
    #region 構造体
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	internal struct FramebufferUpdateMsg
	{
		/// <summary>
		/// メッセージタイプ
		/// </summary>
		public byte type;


		/// <summary>
		/// パディング
		/// </summary>
		public byte pad;

		/// <summary>
		/// 矩形領域数
		/// </summary>
		public ushort nRects;
	}

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	internal struct JpegHeader
	{
		//XPosition
		public ushort x;
		//YPosition
		public ushort y;
		//In width
		public ushort w;
		//In height
		public ushort h;
		//Encode Format
		public uint encoding;
		//Encode Type
		public byte encodetype;
		//Data Size[Size1:4]
		public byte size1;
		//Data Size[Size2:4]
		public byte size2;
		//Data Size[Size3:4]
		public byte size3;
	}
	#endregion

	#region クラス
	/// <summary>
	/// 送信画像部
	/// </summary>
	internal struct MBSendImageData
	{
		public byte[] buff;
	}
	#endregion

}
