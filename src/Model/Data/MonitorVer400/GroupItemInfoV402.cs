/*
 * Fixed-layout group record: a BasicItemInfoV400, a 4-byte fold state, then reserved space, packed
 * without gaps.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using GaldaLix.Model.Data.MonitorVer400;

namespace GaldaLix.Model.Data.MonitorVer400
{
	///------------------------------------------------------------------
	///@brief  グループ情報を格納する構造体
	///@date   2015-10-14 
	///------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct GroupItemInfoV402
	{
		public BasicItemInfoV400 basicInfo;

		public Int32 fold;	// 0/1  folded/open

		/// <summary>
		/// With CharSet.Ansi the 195 chars marshal as 195 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 195)]
		public char[] reserved;
	};
}
