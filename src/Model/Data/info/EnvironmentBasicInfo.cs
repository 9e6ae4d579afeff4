using System;
using System.Collections.Generic;

using GaldaLix.Common;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// Environment basic information
    /// </summary>
    class EnvironmentBasicInfo : ICloneable
    {
        #region const value
        /// <summary>
        /// Update interval (min)
        /// </summary>
        public const int UpdateInterval_Min = 1;
        public const int UpdateInterval_Max = 99;
        /// <summary>
        /// User turn-on warning time.ms。
        /// </summary>
        public const int UserTurnOnLampWarningTime_Zero = 0;
        public const int UserTurnOnLampWarningTime_Min = 1000;
        public const int UserTurnOnLampWarningTime_Max = 50000;
        /// <summary>
        ///Usage history generation period (days)
        /// </summary>
        public const int UsageHistory_Min = 1;
        public const int UsageHistory_Max = 99;
        /// <summary>
        ///Error history generation period (days)
        /// </summary>
        public const int ErrorHistory_Min = 1;
        public const int ErrorHistory_Max = 99;
        /// <summary>
        /// Update interval default (min)
        /// </summary>
        public const int Def_UpdateInterval = 5;
        #endregion
        /// <summary>
        /// Put in the product name of EMPMonitor on the character string.
        /// </summary>
        public string ProductName;

        /// <summary>
        /// DB version
        /// </summary>
        public int DBVersion;

        /// <summary>
        /// Whether to lock the passcode
        /// </summary>
	    public bool ApplicationLockFlag;

        /// <summary>
        /// Applications passcode
        /// </summary>
        public string ApplicationPassword;

        /// <summary>
        /// Application activation window position (horizontal)
        /// </summary>
	    public int ApplicationStartWindowPositionX;

        /// <summary>
        /// Applications on-screen window position (vertical)
        /// </summary>
	    public int ApplicationStartWindowPositionY;

        /// <summary>
        /// Applications on-boot window size (horizontal)
        /// </summary>
	    public int ApplicationStartWindowSizeX;

        /// <summary>
        /// Applications on-boot window size (vertical)
        /// </summary>
	    public int ApplicationStartWindowSizeY;

        /// <summary>
        /// Applications on-boot display
        /// </summary>
	    public MainWindowDefaultShowStatus MainWindowDefaultShowStatusSetting;

        /// <summary>
        /// Whether to store the application in the task tray
        /// </summary>
        public bool TasktrayStorage;

        /// <summary>
        /// Main UI display mode
        /// </summary>
        public MainUIDispModeFlag MainUIDispMode;

        /// <summary>
        /// Whether to start the application automatically when the OS starts
        /// </summary>
	    public bool OsStartApplicationAutomaticStart;

        /// <summary>
        /// Whether to display the application in the task tray
        /// </summary>
        public bool TasktrayDispFlag;

        /// <summary>
        /// Main UI Temperature level display
        /// </summary>
        public bool MainUIDispTempLvIconDisp;

        /// <summary>
        /// Update interval (min)
        /// </summary>
	    public int UpdateInterval = Def_UpdateInterval;

        /// <summary>
        /// User turn-on warning time.
        /// </summary>
        public int UserTurnOnLampWarningTime;

        /// <summary>
        /// Usage history generation period
        /// </summary>
	    public int UsageHistory = 3;

        /// <summary>
        ///Error history generation period
        /// </summary>
	    public int ErrorHistory = 3;

        /// <summary>
        /// Scheduled execution function valid/font (TRUE: effective/FALSE: invalid)
        /// </summary>
        public bool ScheduleFunctionEnable;

        /// <summary>
        ///Whether imported from EMP Monitor Ver.4.00 or Ver.4.02
        /// </summary>
        public bool MonitorV4ImportedFlg;

        /// <summary>
        /// Whether the display of the standby functional enabled message confirmation message completion
        /// </summary>
        public bool ConfirmedProjectorStanbySettingEnableMsg;

        /// <summary>
        ///Standby function setting valid/invalid (TRUE: valid/FALSE: invalid)
        /// </summary>
        public bool ProjectorStanbySettingEnable;

        /// <summary>
        /// DB internal version number
        /// </summary>
        public int DBInternalVersion;

        /// <summary>
        /// DB GUID (Unique value)
        /// </summary>
        public string DBIdentityGUID;

        /// <summary>
        ///FW List Splitter Configuration savings (horizontal)
        /// </summary>
        public double FWListSplitterPositionX;

        /// <summary>
        /// It is determined whether information on temperature is to get
        /// </summary>
        public bool GetTemperatureInfo;

        /// <summary>
        /// Temperature unit , save
        /// </summary>
        public TemperatureGraphViewModel.TemperatureUnit TemperatureUnit;

        /// <summary>
        ///File dialog initial directory
        /// </summary>
	    public string LastFileDialogPath;

        /// <summary>
        /// FW Web Update: latest information acquisition necessity
        /// </summary>
        public bool FWUpdateWebCheckLatestData;

        /// <summary>
        /// FW Web Update: confirmation period save
        /// </summary>
        public TimeSpan FWUpdateWebCheckInterval;

        /// <summary>
        /// FW Web Update: Last confirmation date and time are saved
        /// </summary>
        public DateTime FWUpdateWebLastCheckDate;

        /// <summary>
        /// FW Web Update: Log confirmation notification
        /// </summary>
        public bool FWUpdateWebPjLogNotification;

        /// <summary>
        /// FW Web Update: log confirmation period saving
        /// </summary>
        public TimeSpan FWUpdateWebPjLogInterval;

        /// <summary>
        /// FW Web Update: log confirmation previous time maintenance
        /// </summary>
        public DateTime FWUpdateWebPjLogCheckDate;

        /// <summary>
        /// Read DB Result Window Reference position
        /// </summary>
        public bool IsReadDBResultWindowPosition = true;

        /// <summary>
        /// FW Web Update Confirmed Cycle Child Range
        /// </summary>
        public static readonly TimeSpan[] FWUpdateWebCheckInterval_Range = new TimeSpan[] { new TimeSpan(1, 0, 0, 0), new TimeSpan(30, 0, 0, 0) };

        /// <summary>
        /// FW Web Update Log Confirmed Period Child Rang
        /// </summary>
        public static readonly TimeSpan[] FWUpdateWebPjLogInterval_Range = new TimeSpan[] { new TimeSpan(0, 1, 0, 0), new TimeSpan(30, 0, 0, 0) };

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
