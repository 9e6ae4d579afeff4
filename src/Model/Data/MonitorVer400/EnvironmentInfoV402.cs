/*
 * Extends the basic environment layout with a fixed block of 32 PluginInfo entries and a reserved
 * char array, all packed with no padding.
 */
using System.Runtime.InteropServices;
using System.Windows;
using GaldaLix.Model.Common;
using GaldaLix.Model.Data.MonitorVer400;


namespace GaldaLix.Model.Data.MonitorVer400
{
	///------------------------------------------------------------------
	/// <summary>
	/// Monitor 環境情報
	/// </summary>
	///------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct EnvironmentInfoV402
	{
		public EnvironmentBasicInfo BasicInfo;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 32)]
		public PluginInfo[] PluginInfo;

		/// <summary>
		/// Under CharSet.Ansi each char of Reserved marshals as one byte, so this block takes 366
		/// bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 366)]
		public char[] Reserved;
	};
}
