using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;

using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Data;
using GaldaLix.Model.Common;
using GaldaLix.Model.Data;

namespace GaldaLix.Model.Communication.Projector.MB.Pcon
{
	#region 構造体
	/// <summary>
	/// VNESヘッダ
	/// </summary>
	[StructLayout(LayoutKind.Sequential ,CharSet = CharSet.Ansi ,Pack = 1)]
	internal struct VnesHeader
	{
		/// <summary>
		/// マジックナンバー
		/// </summary>
		public UInt32 dwMagicNum;

		/// <summary>
		/// メジャーバージョン
		/// </summary>
		public UInt16 MajorVersion;

		/// <summary>
		/// マイナーバージョン
		/// </summary>
		public UInt16 MinorVersion;

		/// <summary>
		/// IPアドレス
		/// </summary>
		public UInt32 dwServerIP;

		/// <summary>
		/// コマンド
		/// </summary>
		public UInt32 dwCommand;

		/// <summary>
		/// サイズ
		/// </summary>
		public UInt32 dwDataSize;
	}
	#endregion
}
