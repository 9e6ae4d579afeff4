using System;
using System.Runtime.InteropServices;

namespace GaldaLix.Model.Data.MonitorVer400
{
	///------------------------------------------------------------------
	/// <summary>
	/// Records of the V4 .dat file (Monitor400DatFileMgr), read with Marshal.PtrToStructure.
	/// Their sizes are the ones the reader steps by: basic item 57, group 61 (V4.00) / 256,
	/// projector 123 (V4.00) / 256, environment basic info 1402, environment 2024 bytes.
	/// Text fields are NUL-padded ANSI (Monitor400ReadData.ConvertChartoString trims them).
	/// </summary>
	///------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct BasicItemInfoV400
	{
		public Int32 id;
		public Int32 parentID;		// 0: top level

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 37)]
		public char[] displayName;

		public Int32 posX;
		public Int32 posY;
		public Int32 watchFlag;		// 0/1/2  off/on/on-off

		public char[] GetDisplayName() { return displayName ?? new char[0]; }
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct ProjectorAddInfoV400
	{
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 16)]
		public char[] ipAddress;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 22)]
		public char[] name;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.PRJ_PASSWD_SIZE)]
		public char[] password;

		public Int32 addFlg;			// Monitor400ReadData.PJRegMethodV400
		public Int32 projectorIMType;
		public Int32 convAdaptorFlag;	// 1: connected through a converter adaptor

		public char[] GetIPAddress() { return ipAddress ?? new char[0]; }
		public char[] GetName() { return name ?? new char[0]; }
		public char[] GetPassword() { return password ?? new char[0]; }
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct ProjectorAddInfoV402
	{
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 65)]
		public char[] description;
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct GroupItemInfoV400
	{
		public BasicItemInfoV400 stBasicInfo;

		public Int32 fold;	// 0/1  folded/open
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct GroupItemInfoV410
	{
		public BasicItemInfoV400 basicInfo;

		public Int32 fold;	// 0/1  folded/open

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 195)]
		public char[] reserved;
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct ProjectorItemInfoV400
	{
		public BasicItemInfoV400 basicInfo;
		public ProjectorAddInfoV400 projectorAddInfoV400;
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct ProjectorItemInfoV402
	{
		public BasicItemInfoV400 basicInfo;
		public ProjectorAddInfoV400 projectorAddInfoV400;
		public ProjectorAddInfoV402 projectorAddInfoV402;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 68)]
		public char[] reserved;
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct ProjectorItemInfoV410
	{
		public BasicItemInfoV400 basicInfo;
		public ProjectorAddInfoV400 projectorAddInfoV400;
		public ProjectorAddInfoV402 projectorAddInfoV402;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 68)]
		public char[] reserved;

		public char[] GetDescription() { return projectorAddInfoV402.description ?? new char[0]; }
	};

	///------------------------------------------------------------------
	/// <summary>
	/// V4 environment basic info (not the V5 info.EnvironmentBasicInfo). It starts with the
	/// product name and the file version the reader checks at bytes 0-32 and 33-36.
	/// </summary>
	///------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct EnvironmentBasicInfo
	{
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_PRODUCT_SIZE + 1)]
		public char[] productName;
		public Int32 version;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.PRJ_PASSWD_SIZE + 1)]
		public char[] appPassword;
		public Int32 AppLock;
		public Int32 Interval;
		public Int32 StartUpFlag;
		public Int32 TaskTrayFlag;
		public Int32 WinSizeState;
		public Int32 WindowLeft;
		public Int32 WindowTop;
		public Int32 WindowRight;
		public Int32 WindowBottom;

		public Int32 MailFunctionFlag;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_SRV_ADDR_SIZE + 1)]
		public char[] serverAddress;
		public Int32 ServerPort;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_MAIL_FROM_SIZE + 1)]
		public char[] mailFromAddress;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_MAIL_TO_SIZE + 1)]
		public char[] mailToAddress1;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_MAIL_TO_SIZE + 1)]
		public char[] mailToAddress2;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.ENV_MAIL_TO_SIZE + 1)]
		public char[] mailToAddress3;
		public Int32 SendEvent1_1;
		public Int32 SendEvent1_2;
		public Int32 SendEvent1_3;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 12)]
		public char[] reserved;

		public char[] GetProductName() { return productName ?? new char[0]; }
		public char[] GetAppPassword() { return appPassword ?? new char[0]; }
		public char[] GetServerAddress() { return serverAddress ?? new char[0]; }
		public char[] GetMailFromAddress() { return mailFromAddress ?? new char[0]; }
		public char[] GetMailToAddress1() { return mailToAddress1 ?? new char[0]; }
		public char[] GetMailToAddress2() { return mailToAddress2 ?? new char[0]; }
		public char[] GetMailToAddress3() { return mailToAddress3 ?? new char[0]; }
	};

	[StructLayout(LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1)]
	public unsafe struct EnvironmentInfoV410
	{
		public EnvironmentBasicInfo BasicInfo;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = EnvDefines.MAX_PLUGIN_NUM)]
		public PluginInfo[] PluginInfo;

		public Int32 MainViewKind;
		public Int32 MainListViewColumnDispFlg;
		public Int32 MainListViewSortKey1;
		public Int32 MainListViewSortKey2;
		public Int32 TempLevelDispFlg;
		public Int32 LogOutputFlg;
		public Int32 UserLampWarningDispTime;
		public Int32 SendEvent2_1;
		public Int32 SendEvent2_2;
		public Int32 SendEvent2_3;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 326)]
		public char[] Reserved;
	};
}
