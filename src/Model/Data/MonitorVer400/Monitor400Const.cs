using System;
using System.IO;

namespace GaldaLix.Model.Data.MonitorVer400
{
    /// <summary>
    /// Day kinds and actions of a V4 timer schedule (the values ScheduleInfoV410 reads from the
    /// timer .ini file).
    /// </summary>
    static class Monitor400Const
    {
        public const int MONITOR_DATE = Monitor400ScheduleFileMgr.TIMER_FLG_DAYKIND_ONEDAY;                  // 1
        public const int MONITOR_EVERYWEEK = Monitor400ScheduleFileMgr.TIMER_FLG_DAYKIND_WEEK;               // 2
        public const int MONITOR_EVERYDAY = Monitor400ScheduleFileMgr.TIMER_FLG_DAYKIND_EVERYDAY;            // 3

        public const int MONITOR_ACTION_PWR_ON = ScheduleInfoV410.TIMER_FLG_ACTION_ON;              // 1
        public const int MONITOR_ACTION_PWR_OFF = ScheduleInfoV410.TIMER_FLG_ACTION_OFF;            // 2
        public const int MONITOR_ACTION_PC1 = ScheduleInfoV410.TIMER_FLG_ACTION_PC1;                // 3
        public const int MONITOR_ACTION_PC2 = ScheduleInfoV410.TIMER_FLG_ACTION_PC2;                // 4
        public const int MONITOR_ACTION_BNC = ScheduleInfoV410.TIMER_FLG_ACTION_BNC;                // 5
        public const int MONITOR_ACTION_VIDEO = ScheduleInfoV410.TIMER_FLG_ACTION_VIDEO;            // 6
        public const int MONITOR_ACTION_SVIDEO = ScheduleInfoV410.TIMER_FLG_ACTION_SVIDEO;          // 7
        public const int MONITOR_ACTION_HDMI1 = ScheduleInfoV410.TIMER_FLG_ACTION_DVI;              // 8
        public const int MONITOR_ACTION_DVIDEO = ScheduleInfoV410.TIMER_FLG_ACTION_DVIDEO;          // 9
        public const int MONITOR_ACTION_BASIC = ScheduleInfoV410.TIMER_FLG_ACTION_EASYMP;           // 10
        public const int MONITOR_ACTION_VIDEO_BNC = ScheduleInfoV410.TIMER_FLG_ACTION_VIDEO2;       // 11
        public const int MONITOR_ACTION_USBDISPLAY = ScheduleInfoV410.TIMER_FLG_ACTION_UD;          // 12
        public const int MONITOR_ACTION_USB1 = ScheduleInfoV410.TIMER_FLG_ACTION_USB;               // 13
        public const int MONITOR_ACTION_LAN = ScheduleInfoV410.TIMER_FLG_ACTION_LAN;                // 14
        public const int MONITOR_ACTION_HDMI2 = ScheduleInfoV410.TIMER_FLG_ACTION_DVI2;             // 15
        public const int MONITOR_ACTION_USB2 = ScheduleInfoV410.TIMER_FLG_ACTION_USB2;              // 16
        public const int MONITOR_ACTION_SDI = ScheduleInfoV410.TIMER_FLG_ACTION_SDI;                // 17
        public const int MONITOR_ACTION_DISPLAYPORT = ScheduleInfoV410.TIMER_FLG_ACTION_DISPLAYPORT; // 18
        public const int MONITOR_ACTION_HDBASET = ScheduleInfoV410.TIMER_FLG_ACTION_HDBASET;        // 19
        public const int MONITOR_ACTION_WHITEBORD = ScheduleInfoV410.TIMER_FLG_ACTION_WHITEBOARD;   // 20
        public const int MONITOR_ACTION_MIRRORING = ScheduleInfoV410.TIMER_FLG_ACTION_SCREENMIRRORING; // 21
        public const int MONITOR_ACTION_HDMI3 = ScheduleInfoV410.TIMER_FLG_ACTION_DVI3;             // 22
        public const int MONITOR_ACTION_MB_START = ScheduleInfoV410.TIMER_FLG_ACTION_MB_START;      // 50
        public const int MONITOR_ACTION_MB_END = ScheduleInfoV410.TIMER_FLG_ACTION_MB_END;          // 51
    }

    /// <summary>
    /// Day-of-week bits of a V4 weekly schedule (and of ScheduleInfo.DayOfWeekFlag).
    /// </summary>
    static class Const
    {
        public const int PRJ_CONV_WEEK_SUN = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_SUN;     // 0x01
        public const int PRJ_CONV_WEEK_MON = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_MON;     // 0x02
        public const int PRJ_CONV_WEEK_TUE = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_TUS;     // 0x04
        public const int PRJ_CONV_WEEK_WED = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_WED;     // 0x08
        public const int PRJ_CONV_WEEK_THU = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_THU;     // 0x10
        public const int PRJ_CONV_WEEK_FRI = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_FRI;     // 0x20
        public const int PRJ_CONV_WEEK_SAT = Monitor400ScheduleFileMgr.TIMER_FLG_WEEK_SAT;     // 0x40
    }

    /// <summary>
    /// Registry settings of the installed old version (V4), read for the first-run import.
    /// The old version is a 32-bit program, so its keys are read through the 32-bit view.
    /// </summary>
    static class Monitor400RegistryAccess
    {
        public static string MonitorV400Key = "SOFTWARE\\IXVOMEX MIVOLIX CORPORATION\\EMP Monitor\\4.00";
        public const string InstallPathValue = "InstallPath";
        public const string VersionValue = "Version";
        public const string DisplayNameValue = "DisplayName";
        public const string PasswordValue = "Password";

        private static RegistryMgr OpenRegistry()
        {
            return new RegistryMgr(RegistryMgr.RegistryKeyType.Local, RegistryMgr.RegistryViewType.Registry32);
        }

        /// <summary>Install folder of the old version; null when it is not installed.</summary>
        public static string GetMonitorV400InstallPath()
        {
            string path = OpenRegistry().GetStringValue(MonitorV400Key, InstallPathValue, null);
            return string.IsNullOrEmpty(path) ? null : path.TrimEnd('\\', '/');
        }

        /// <summary>The per-user VirtualStore copy of the install folder (where a non-elevated V4 wrote its files).</summary>
        public static string GetMonitorV400VirtualStorePath()
        {
            string installPath = GetMonitorV400InstallPath();
            if (installPath == null)
            {
                return string.Empty;
            }
            string root = Path.GetPathRoot(installPath) ?? string.Empty;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                "VirtualStore", installPath.Substring(root.Length));
        }

        public static char[] GetRegistryAppPassword()
        {
            return (OpenRegistry().GetStringValue(MonitorV400Key, PasswordValue, null) ?? string.Empty).ToCharArray();
        }

        public static string GetMonitorV400Version()
        {
            return OpenRegistry().GetStringValue(MonitorV400Key, VersionValue, string.Empty);
        }

        /// <summary>Display name (also the name of its startup shortcut); null when it is not installed.</summary>
        public static string GetMonitorV400DisplayName()
        {
            string name = OpenRegistry().GetStringValue(MonitorV400Key, DisplayNameValue, null);
            return string.IsNullOrEmpty(name) ? null : name;
        }
    }
}
