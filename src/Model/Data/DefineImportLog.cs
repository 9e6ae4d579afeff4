using System;

namespace GaldaLix.Model.Data
{
	///------------------------------------------------------------------
	///@brief   共通定義
	///------------------------------------------------------------------
	internal static class DefineImportLog
	{
		/// <summary>
		/// 空白
		/// </summary>
		public const string StringBlank = " ";
		/// <summary>
		/// 改行(ログ用)
		/// </summary>
		public const string StringLineFeed = "\r\n";
		/// <summary>
		/// ドット
		/// </summary>
		public const string StringDot = ".";
		/// <summary>
		/// ハイフン
		/// </summary>
		public const string StringHypen = " - ";

		/// <summary>
		/// インポートログ文言 未サポート機種
		/// </summary>
		public const string ImportErrorUnSupportProjector
			= "UnSupport [Serial<->TCP/IP Conversion Adaptor]" + "\r\n";
		/// <summary>
		/// インポートログ文言 未サポートの入力ソース
		/// </summary>
		public const string ImportErrorUnSupportInputSource = "UnSupport InputSource" + "\r\n";
		/// <summary>
		/// インポートログ文言 存在しない階層
		/// </summary>
		public const string ImportErrorNotFoundProjectorGroup = "NotFound Projector/Group" + "\r\n";
		/// <summary>
		/// インポートログ文言 DB登録失敗
		/// </summary>
		public const string DatabaseRegisterError = "Registration to Database Failed \r\n";
		/// <summary>
		/// 内部エラー
		/// </summary>
		public const string InternalError = "Internal Error" + "\r\n"; 
        /// <summary>
		/// インポートログ文言 未サポートの接続プロジェクターステータス
		/// </summary>
		public const string ImportErrorUnSupportStatus
			= "UnSupport [Projector Status]";

		/// <summary>
		/// 日付表示用 短い日付文字列
		/// </summary>
		public const string DateTimeFormatShortDateString = "d";
		/// <summary>
		/// 日付表示用 短い時刻文字列
		/// </summary>
		public const string DateTimeFormatShortTimeString = "t";
		/// <summary>
		/// 日付表示用 一般的な日時文字列
		/// </summary>
		public const string DateTimeFormatDateString = "g";


		/// <summary>
		/// インポートログ文言 ログ作成時 Versionヘッダ
		/// </summary>
		public const string ImportLogFromVersion = "From Version ";

		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(毎週)
		/// </summary>
		public const string ImportLogDayKindWeek = "EveryWeek";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(毎日)
		/// </summary>
		public const string ImportLogDayKindEveryDay = "EveryDay";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(日付指定)
		/// </summary>
		public const string ImportLogDayKindDate = "Date";

		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(日曜日)
		/// </summary>
		public const string ImportLogWeekSunday = "SUN";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(月曜日)
		/// </summary>
		public const string ImportLogWeekMonday = "MON";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(火曜日)
		/// </summary>
		public const string ImportLogWeekTuesday = "TUS";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(水曜日)
		/// </summary>
		public const string ImportLogWeekWednesday = "WED";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(木曜日)
		/// </summary>
		public const string ImportLogWeekThursday = "THU";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(金曜日)
		/// </summary>
		public const string ImportLogWeekFriday = "FRI";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(土曜日)
		/// </summary>
		public const string ImportLogWeekSaturday = "SAT";

		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(PowerOn)
		/// </summary>
		public const string InputSourcePowerOn = "PowerOn";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(PowerOff)
		/// </summary>
		public const string InputSourcePowerOff = "PowerOff";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(COMPUTER1)
		/// </summary>
		public const string InputSourceComputer1 = "Computer1";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(COMPUTER2 or COMPUTER1/2)
		/// </summary>
		public const string InputSourceComputer2 = "Computer2";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(BNC)
		/// </summary>
		public const string InputSourceBNC = "BNC";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(VIDEORCA)
		/// </summary>
		public const string InputSourceVideoRCA = "VideoRCA";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(SVIDEO)
		/// </summary>
		public const string InputSourceSVideo = "SVideo";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(HDMI1)
		/// </summary>
		public const string InputSourceHDMI1 = "HDMI1";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(DVIDEO)
		/// </summary>
		public const string InputSourceDVideo = "DVideo";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(EASYMP)
		/// </summary>
		public const string InputSourceEasyMP = "EasyMP";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(VIDEOBNC)
		/// </summary>
		public const string InputSourceVideoBNC = "VideoBNC";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(USBDISPLAY)
		/// </summary>
		public const string InputSourceUSBDisplay = "USBDisplay";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(USB1)
		/// </summary>
		public const string InputSourceUSB1 = "USB1";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(LAN)
		/// </summary>
		public const string InputSourceLAN = "LAN";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(HDMI2)
		/// </summary>
		public const string InputSourceHDMI2 = "HDMI2";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(USB2)
		/// </summary>
		public const string InputSourceUSB2 = "USB2";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(SDI)
		/// </summary>
		public const string InputSourceSDI = "SDI";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(DISPLAYPORT)
		/// </summary>
		public const string InputSourceDisplayPort = "DisplayPort";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(HDBASET)
		/// </summary>
		public const string InputSourceHDBaseT = "HDBaseT";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(WHITEBOARD)
		/// </summary>
		public const string InputSourceWhiteboard = "Whiteboard";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(MIRRORING)
		/// </summary>
		public const string InputSourceMirroring = "Mirroring";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(HDMI3)
		/// </summary>
		public const string InputSourceHDMI3 = "HDMI3";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(AVMUTEON)
		/// </summary>
		public const string InputSourceAVMuteOn = "AVMuteOn";
		/// <summary>
		/// インポートログ文言 ログ作成時 表示文字列指定(AVMUTEOFF)
		/// </summary>
		public const string InputSourceAVMuteOff = "AVMuteOff";
		/// <summary>
		/// 配信開始
		/// </summary>
		public const string InputSourceMBStart = "MBStart";
		/// <summary>
		/// 配信終了
		/// </summary>
		public const string InputSourceMBEnd = "MBEnd";
	}
}
