/*
 * Builds a plain-text report of records that could not be carried over during an import, and then
 * saves it to a file. Each public Make method appends one entry (a projector, group or schedule
 * line, then a reason line starting with " - ") to a StringBuilder that the caller passes to every
 * call. Each entry first goes through the header helper, which writes a timestamp and version
 * lines only while the builder is still empty, so the header appears once, at the top. When all
 * entries are collected, OutputImportLog writes the builder's text to the application data folder.
 */
namespace GaldaLix.Model.Data {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using System.Globalization;
    using GaldaLix.Model.Data.info;
    using GaldaLix.Model.Data.MonitorVer400;
    using GaldaLix.Common;
    using GaldaLix.Properties;


    /// <summary>
    /// Stateless helper: every member is static, and the only state is the StringBuilder that
    /// callers thread through the calls. The same builder must go to every Make call and then to
    /// OutputImportLog.
    /// </summary>
    class ImportLogMgr
    {
        /// <summary>
        /// File name joined to the application data folder path in OutputImportLog; the file is
        /// overwritten on each save.
        /// </summary>
        public const string ImportLogFileName = "ImportLog.txt";

        /// <summary>
        /// Writes the report header (short general date and time, application version, source
        /// version, then a blank line) only when the builder is empty. Every later call sees a
        /// non-empty builder and adds nothing.
        /// </summary>
        private static void ImportLogAddHeader(ref StringBuilder importLog) {
            try {
                // The length check is the only thing that keeps the header single, so a caller
                // that pre-fills the builder gets no header at all.
                if (importLog.Length == 0) {
                    // The registry read comes before any Append. If it throws, the builder stays
                    // empty and the next entry tries the header again.
                    string version = Monitor400RegistryAccess.GetMonitorV400Version();

                    // A fixed en-US culture keeps the timestamp layout the same whatever the
                    // user's regional settings are.
                    var ci = new CultureInfo("EN-US");
                    importLog.Append(System.DateTime.Now.ToString("g", ci));
                    importLog.Append("\r\n");

                    importLog.Append(Resources.LOC_APP_VERSION);
                    importLog.Append("\r\n");

                    importLog.Append("From Version ");
                    importLog.Append(version);
                    importLog.Append(" ");
                    importLog.Append("\r\n");
                    importLog.Append("\r\n");
                }

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error({0})!!", ex.ToString());
            }
        }


        /// <summary>
        /// Entry for a projector: display name and IP address on one line, then the internal-error
        /// reason. Any exception is sent to the debug log and the entry may be left half-written.
        /// </summary>
        public static void MakeInternalErrorImportLog(ProjectorItemInfoV410 prjItemInfo, ref StringBuilder log) {
            try {
                ImportLogAddHeader(ref log);

                string stringname = Monitor400ReadData.ConvertChartoString(prjItemInfo.basicInfo.GetDisplayName()); 
                string stringIP = Monitor400ReadData.ConvertChartoString(prjItemInfo.projectorAddInfoV400.GetIPAddress());

                log.Append(stringname);
                log.Append(" ");
                log.Append(stringIP);
                log.Append("\r\n");

                log.Append(" - ");
                log.Append("Internal Error\r\n");

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
            }
        }

        /// <summary>
        /// Group form of the internal-error entry: like the projector form, but the first line
        /// holds only the display name, because no address is taken from a group.
        /// </summary>
        public static void MakeInternalErrorImportLog(GroupItemInfoV410 grpItemInfo, ref StringBuilder log) {
            try {
                ImportLogAddHeader(ref log);

                string stringname = Monitor400ReadData.ConvertChartoString(grpItemInfo.basicInfo.GetDisplayName());

                log.Append(stringname);
                log.Append("\r\n");

                log.Append(" - ");
                log.Append("Internal Error\r\n");

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
            }
        }

        /// <summary>
        /// Finds the projector whose basic id equals the schedule's ItemID, then writes the
        /// schedule line with that projector's name, followed by the internal-error reason.
        /// </summary>
        public static void MakeInternalErrorImportLog(ScheduleInfoV410 scheduleInfo, ProjectorItemInfoV410[] prjItemInfos, ref StringBuilder log) {
            try {
                int targetItemIndex = -1;
                // Linear search that stops at the first match, so with duplicate ids the earliest
                // array element supplies the name.
                for (int idx = 0; idx < prjItemInfos.Length; idx++) {
                    if (prjItemInfos[idx].basicInfo.id == scheduleInfo.ItemID) {
                        targetItemIndex = idx;
                        break;
                    }
                }

                // With no matching projector the method returns before the header helper runs, so
                // an empty log stays empty and nothing is recorded for this schedule.
                if (targetItemIndex == -1) { return; }

                ImportLogAddHeader(ref log);

                string itemname = Monitor400ReadData.ConvertChartoString(prjItemInfos[targetItemIndex].basicInfo.GetDisplayName());

                MakeScheduleInfoV400ImportLog(scheduleInfo, itemname, ref log);
                log.Append(" - ");
                log.Append("Internal Error\r\n");

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
            }
        }

        /// <summary>
        /// Database-registration failure for a projector. This overload and the group overload
        /// below have no try/catch, so an exception while reading names or appending goes to the
        /// caller.
        /// </summary>
        public static void MakeDBRegisterErrorImportLog(ProjectorItemInfoV410 prjItemInfo, ref StringBuilder log) {
            ImportLogAddHeader(ref log);

            string stringname = Monitor400ReadData.ConvertChartoString(prjItemInfo.basicInfo.GetDisplayName());
            string stringIP = Monitor400ReadData.ConvertChartoString(prjItemInfo.projectorAddInfoV400.GetIPAddress());

            log.Append(stringname);
            log.Append(" ");
            log.Append(stringIP);
            log.Append("\r\n");

            log.Append(" - ");
            log.Append("Registration to Database Failed \r\n");
        }

        /// <summary>
        /// Group form of the registration failure entry: a name-only first line followed by the
        /// reason.
        /// </summary>
        public static void MakeDBRegisterErrorImportLog(GroupItemInfoV410 grpItemInfo, ref StringBuilder log) {
            ImportLogAddHeader(ref log);

            string stringname = Monitor400ReadData.ConvertChartoString(grpItemInfo.basicInfo.GetDisplayName());

            log.Append(stringname);
            log.Append("\r\n");

            log.Append(" - ");
            log.Append("Registration to Database Failed \r\n");

        }

        /// <summary>
        /// Finds the item whose UniqueID matches the schedule's UniqueItemID and writes the
        /// V500-format schedule line plus the registration failure reason.
        /// </summary>
        public static void MakeDBRegisterErrorImportLog(ScheduleInfo scheduleInfo, System.Collections.Generic.SortedDictionary<int, GaldaLix.Model.Data.info.ItemInfo> itemInfos, ref StringBuilder log) {
            try {
                int targetItemIndex = -1;
                // Records the dictionary key of the first matching entry, not a position, and the
                // key is then used to index the dictionary again. Iteration follows ascending key
                // order because the dictionary is sorted.
                foreach (var pair in itemInfos) {
                    if (pair.Value.UniqueID == scheduleInfo.UniqueItemID) {
                        targetItemIndex = pair.Key;
                        break;
                    }
                }
                // -1 marks "no match". When nothing matched, nothing is appended, not even the
                // header.
                if (-1 == targetItemIndex) { return; }

                ImportLogAddHeader(ref log);

                MakeScheduleInfoV500ImportLog(scheduleInfo, itemInfos[targetItemIndex], ref log);
                log.Append(" - ");
                log.Append("Registration to Database Failed \r\n");

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
            }
        }



        /// <summary>
        /// Registration failure for an item already in the newer ItemInfo model: the name and IP
        /// are read as plain strings, so no character conversion is needed. Returns true once the
        /// entry is written, and false if an exception was caught.
        /// </summary>
        public static bool MakeDBRegisterErrorImportLog(ItemInfo itemInfo, ref StringBuilder log) {
            bool bRet = false; // False : error

            try {
                ImportLogAddHeader(ref log);

                string stringname = itemInfo.basicInfo.DisplayName;
                string stringIP = itemInfo.projectorInfo.IpAddress;

                log.Append(stringname);
                log.Append(" ");
                log.Append(stringIP);
                log.Append("\r\n");

                log.Append(" - ");
                log.Append("Registration to Database Failed \r\n");

                bRet = true;

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Writes an entry only for projectors that are flagged as using the serial-to-network
        /// conversion adaptor. The result is false both when the flag is not set and when an
        /// exception occurs, so false does not by itself mean an error.
        /// </summary>
        public static bool MakeLantronixImportLog(ProjectorItemInfoV410 prjItemInfo, ref StringBuilder log) {
            bool bRet = false; // False : error

            try {
                // Only the exact value 1 counts as set; any other flag value skips the entry and
                // leaves the builder untouched, header included.
                if (1 == prjItemInfo.projectorAddInfoV400.convAdaptorFlag) {
                    ImportLogAddHeader(ref log);

                    string stringname = Monitor400ReadData.ConvertChartoString(prjItemInfo.basicInfo.GetDisplayName());
                    string stringIP = Monitor400ReadData.ConvertChartoString(prjItemInfo.projectorAddInfoV400.GetIPAddress());

                    log.Append(stringname);
                    log.Append(" ");
                    log.Append(stringIP);
                    log.Append("\r\n");

                    log.Append(" - ");
                    log.Append("UnSupport [Serial<->TCP/IP Conversion Adaptor]\r\n");

                    bRet = true;
                }


            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Always writes an "unsupported projector status" entry for the given projector, with no
        /// condition checked, and returns true when the append completes.
        /// </summary>
        public static bool MakeStatusErrorImportLog(ProjectorItemInfoV410 prjItemInfo, ref StringBuilder log) {
            bool bRet = false; // False : error

            try {
                ImportLogAddHeader(ref log);
                string stringname = Monitor400ReadData.ConvertChartoString(prjItemInfo.basicInfo.GetDisplayName());
                string stringIP = Monitor400ReadData.ConvertChartoString(prjItemInfo.projectorAddInfoV400.GetIPAddress());

                log.Append(stringname);
                log.Append(" ");
                log.Append(stringIP);
                log.Append("\r\n");

                log.Append(" - ");
                log.Append("UnSupport [Projector Status]\r\n");
                bRet = true;

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Schedule whose target projector or group could not be found. The caller supplies the
        /// display name, because no item lookup happens here.
        /// </summary>
        public static bool MakeImportLogNotFoundItem(ScheduleInfoV410 scheduleInfo, string strDispName, ref StringBuilder log) {
            bool bRet = false; // False : error

            try {
                ImportLogAddHeader(ref log);

                MakeScheduleInfoV400ImportLog(scheduleInfo, strDispName, ref log);
                log.Append(" - ");
                log.Append("NotFound Projector/Group");
                log.Append("\r\n");

                bRet = true;

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Internal-error counterpart of the method above that takes a caller-supplied name; it
        /// returns nothing, and failures only reach the debug log.
        /// </summary>
        public static void MakeImportLogInternalError(ScheduleInfoV410 scheduleInfo, string strDispName, ref StringBuilder log) {
            try {
                ImportLogAddHeader(ref log);

                MakeScheduleInfoV400ImportLog(scheduleInfo, strDispName, ref log);
                log.Append(" - ");
                log.Append("Internal Error");
                log.Append("\r\n");

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
            }
        }

        /// <summary>
        /// Schedule whose input source is not supported. Returns true after the entry is appended;
        /// false, after an exception is logged, if appending failed.
        /// </summary>
        public static bool MakeImportLogUnSupportInputSource(ScheduleInfoV410 scheduleInfo, string strDispName, ref StringBuilder log) {
            bool bRet = false; // False : error

            try {
                ImportLogAddHeader(ref log);

                MakeScheduleInfoV400ImportLog(scheduleInfo, strDispName, ref log);
                log.Append(" - ");
                log.Append("UnSupport InputSource");
                log.Append("\r\n");

                bRet = true;

            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error!!({0})", ex.ToString());
                return bRet;
            }

            return bRet;
        }



        /// <summary>
        /// Formats one V400 schedule as a single line: name, kind, date or date range, time,
        /// weekdays for weekly schedules, then the action. With weekly Sunday and Monday bits and
        /// power-on, this gives "Name EveryWeek start - end time  SUN MON PowerOn" (a double space,
        /// because the weekday text starts with its own space).
        /// </summary>
        private static void MakeScheduleInfoV400ImportLog(ScheduleInfoV410 scheduleInfo, string strDispName, ref StringBuilder log) {
            string stKind = "";
            string stWeek = "";

            // Any DayKind other than the three handled leaves the kind text empty and falls into
            // the date-range branch below.
            if (Monitor400Const.MONITOR_EVERYDAY == scheduleInfo.DayKind) {     // 3=毎日
                stKind = "EveryDay";
            } else if (Monitor400Const.MONITOR_DATE == scheduleInfo.DayKind) {   // 1=一日
                stKind = "Date";
            } else if (Monitor400Const.MONITOR_EVERYWEEK == scheduleInfo.DayKind) {  // 2=毎週
                stKind = "EveryWeek";
                stWeek = ConvertV400WeektoLogInfo(scheduleInfo.Week);
            }

            // en-US short date and short time patterns give month/day/year dates and 12-hour times
            // with AM/PM, whatever the machine's locale.
            var ci = new CultureInfo("EN-US");

            string stStartDate = scheduleInfo.StartDate.ToString("d", ci);
            string stEndDate = scheduleInfo.EndDate.ToString("d", ci);
            string stTime = scheduleInfo.Time.ToString("t", ci);

            string stAction = "";
            // Maps the V400 action code to a log word; a code with no case leaves the action text
            // empty instead of failing.
            switch (scheduleInfo.Action) {
                case Monitor400Const.MONITOR_ACTION_PWR_ON:        // 1＝電源ＯＮ
                    stAction = "PowerOn";
                    break;
                case Monitor400Const.MONITOR_ACTION_PWR_OFF:         // 2＝電源ＯＦＦ
                    stAction = "PowerOff";
                    break;
                case Monitor400Const.MONITOR_ACTION_PC1:             // 3＝Ｃ０１
                    stAction = "Computer1";
                    break;
                case Monitor400Const.MONITOR_ACTION_PC2:             // 4＝Ｃ０２
                    stAction = "Computer2";
                    break;
                case Monitor400Const.MONITOR_ACTION_BNC:             // 5＝ＢＮＣ
                    stAction = "BNC";
                    break;
                case Monitor400Const.MONITOR_ACTION_VIDEO:           // 6＝ビデオ
                    stAction = "VideoRCA";
                    break;
                case Monitor400Const.MONITOR_ACTION_SVIDEO:          // 7＝Ｓ－ビデオ
                    stAction = "SVideo";
                    break;
                case Monitor400Const.MONITOR_ACTION_HDMI1:           // 8＝ＨＤＭＩ１
                    stAction = "HDMI1";
                    break;
                case Monitor400Const.MONITOR_ACTION_DVIDEO:          // 9＝ＤＶＩ_Ｄ
                    stAction = "DVideo";
                    break;
                case Monitor400Const.MONITOR_ACTION_BASIC:           // 10＝ベーシック
                    stAction = "EasyMP";
                    break;
                case Monitor400Const.MONITOR_ACTION_VIDEO_BNC:       // 11=ＶＩＤ／ＢＮＣ
                    stAction = "VideoBNC";
                    break;
                case Monitor400Const.MONITOR_ACTION_USBDISPLAY:           // 12=ＵＳＢディスプレイ
                    stAction = "USBDisplay";
                    break;
                case Monitor400Const.MONITOR_ACTION_USB1:           // 13＝ＵＳＢ１
                    stAction = "USB1";
                    break;
                case Monitor400Const.MONITOR_ACTION_LAN:           // 14=ＬＡＮ
                    stAction = "LAN";
                    break;
                case Monitor400Const.MONITOR_ACTION_HDMI2:           // 15＝ＨＤＭＩ２
                    stAction = "HDMI2";
                    break;
                case Monitor400Const.MONITOR_ACTION_USB2:           // 16＝ＵＳＢ２
                    stAction = "USB2";
                    break;
                case Monitor400Const.MONITOR_ACTION_SDI:            // 17＝ＳＤＩ
                    stAction = "SDI";
                    break;
                case Monitor400Const.MONITOR_ACTION_DISPLAYPORT:    // 18＝ＤｉｓｐｌａｙＰｏｒｔ
                    stAction = "DisplayPort";
                    break;
                case Monitor400Const.MONITOR_ACTION_HDBASET:        // 19＝ＨＤＢａｓｅＴ
                    stAction = "HDBaseT";
                    break;
                case Monitor400Const.MONITOR_ACTION_WHITEBORD:      // 20＝ＷＨＩＴＥＢＯＡＲＤ
                    stAction = "Whiteboard";
                    break;
                case Monitor400Const.MONITOR_ACTION_MIRRORING:      // 21＝Mirroring
                    stAction = "Mirroring";
                    break;
                case Monitor400Const.MONITOR_ACTION_HDMI3:          // 22＝ＨＤＭＩ３
                    stAction = "HDMI3";
                    break;
                case Monitor400Const.MONITOR_ACTION_MB_START:        // 50＝ＭＢ起動
                    stAction = "MBStart";
                    break;
                case Monitor400Const.MONITOR_ACTION_MB_END:          // 51＝ＭＢ終了
                    stAction = "MBEnd";
                    break;
            }

            log.Append(strDispName);
            log.Append(" ");
            log.Append(stKind);
            log.Append(" ");
            // A one-day schedule shows only its start date; every other kind, including unknown
            // ones, shows "start - end".
            if (Monitor400Const.MONITOR_DATE == scheduleInfo.DayKind) {   // 1=一日
                log.Append(stStartDate);
                log.Append(" ");
            } else {
                log.Append(stStartDate);
                log.Append(" - ");
                log.Append(stEndDate);
                log.Append(" ");
            }
            log.Append(stTime);
            log.Append(" ");

            // Weekdays are printed only for weekly schedules, even though the weekday text was
            // left empty for the other kinds anyway.
            if (Monitor400Const.MONITOR_EVERYWEEK == scheduleInfo.DayKind) {  // 2=毎週
                log.Append(stWeek);
                log.Append(" ");
            }

            log.Append(stAction);
            log.Append("\r\n");
        }

        /// <summary>
        /// Writes the collected report to disk. Returns 2 when the builder is empty (no file is
        /// created or touched) and 1 in every other case, including when the write throws and the
        /// exception is only sent to the debug log.
        /// </summary>
        public static int OutputImportLog(StringBuilder log) {
            const int RETCODE_OK = 1;
            const int RETCODE_NOLOG = 2;

            int retCode = RETCODE_OK;
            string strFilePath = string.Empty;

            try {
                // An empty builder means no Make method added anything, because the header is
                // written only together with an entry.
                if (0 == log.Length) {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_INFO, "ImportLog is Empty!", "OutputImportLog");
                    return RETCODE_NOLOG;
                }

                string strAppFolderPath = ((App)App.Current).Monitor5AppDataFolder; 
                // The folder comes from the running App instance, so this works only inside the
                // WPF application, with App.Current set.
                strFilePath = strAppFolderPath + @"\" + ImportLogFileName;

                // The false append flag replaces any earlier report, and UTF8Encoding(true) writes
                // a byte order mark at the start of the file.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(
                                                    strFilePath, // Path
                                                    false, // false:上書き true:追記
                                                    new UTF8Encoding(true) // BOM付き
                                                    );

                sw.Write(log.ToString());
                sw.Close();


            } catch (System.Exception ex) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception Error({0})!!", ex.ToString());
                retCode = RETCODE_OK;
            }

            return retCode;
        }


        /// <summary>
        /// Turns a weekday bitmask into a list of day words, each with a leading space, in fixed
        /// Sunday-to-Saturday order. Zero or unknown bits give an empty string; for example, a mask
        /// with only the Monday and Friday bits gives " MON FRI".
        /// </summary>
        private static string ConvertV400WeektoLogInfo(int Week) {
            string stResult = "";

            // Each test checks one bit on its own, so any combination of days is listed, whatever
            // order the bits were set in.
            if (Const.PRJ_CONV_WEEK_SUN == (Week & Const.PRJ_CONV_WEEK_SUN)) {       // 0x0001
                // Sun
                stResult += " SUN";
            }
            if (Const.PRJ_CONV_WEEK_MON == (Week & Const.PRJ_CONV_WEEK_MON)) {       // 0x0002
                // Mon
                stResult += " MON";
            }
            if (Const.PRJ_CONV_WEEK_TUE == (Week & Const.PRJ_CONV_WEEK_TUE)) {       // 0x0004
                // Tus
                stResult += " TUS";
            }
            if (Const.PRJ_CONV_WEEK_WED == (Week & Const.PRJ_CONV_WEEK_WED)) {       // 0x0008
                // Wed
                stResult += " WED";
            }
            if (Const.PRJ_CONV_WEEK_THU == (Week & Const.PRJ_CONV_WEEK_THU)) {       // 0x0010
                // Thu
                stResult += " THU";
            }
            if (Const.PRJ_CONV_WEEK_FRI == (Week & Const.PRJ_CONV_WEEK_FRI)) {       // 0x0020
                // Fri
                stResult += " FRI";
            }
            if (Const.PRJ_CONV_WEEK_SAT == (Week & Const.PRJ_CONV_WEEK_SAT)) {       // 0x0040
                // Sat
                stResult += " SAT";
            }

            return stResult;
        }


        private static void MakeScheduleInfoV500ImportLog(ScheduleInfo scheduleInfo, ItemInfo itemInfo, ref StringBuilder log) {
            string strItemName = itemInfo.basicInfo.DisplayName;
            string stKind = "";
            string stWeek = "";

            if (TimerKind.EveryDay == scheduleInfo.Kind) {
                stKind = "EveryDay";
            } else if (TimerKind.Date == scheduleInfo.Kind) {
                stKind = "Date";
            } else if (TimerKind.EveryWeek == scheduleInfo.Kind) {
                stKind = "EveryWeek";
                // The flags enum is converted to int inside the helper, so it is tested against
                // the same day constants the V400 formatter uses.
                stWeek = ConvertV500WeektoLogInfo(scheduleInfo.DayOfWeek);
            }

            var ci = new CultureInfo("EN-US");

            string stStartDate = scheduleInfo.StartDate.ToString("d", ci);
            string stEndDate = scheduleInfo.EndDate.ToString("d", ci);
            string stTime = scheduleInfo.Time.ToString("t", ci);

            string stAction = "";

            // Besides the V400 actions, this also maps AV mute on and off. An unlisted source
            // gives an empty action word, as the explicit default shows.
            switch (scheduleInfo.ActionSource) {
                case PjSource.PowerOn:
                    stAction = "PowerOn";
                    break;
                case PjSource.PowerOff:
                    stAction = "PowerOff";
                    break;
                case PjSource.PC1:
                    stAction = "Computer1";
                    break;
                case PjSource.PC2:
                    stAction = "Computer2";
                    break;
                case PjSource.BNC:
                    stAction = "BNC";
                    break;
                case PjSource.VideoRCA:
                    stAction = "VideoRCA";
                    break;
                case PjSource.SVideo:
                    stAction = "SVideo";
                    break;
                case PjSource.HDMI1:
                    stAction = "HDMI1";
                    break;
                case PjSource.DVideo:
                    stAction = "DVideo";
                    break;
                case PjSource.EasyMP:
                    stAction = "EasyMP";
                    break;
                case PjSource.VideoBNC:
                    stAction = "VideoBNC";
                    break;
                case PjSource.USBDisplay:
                    stAction = "USBDisplay";
                    break;
                case PjSource.USB1:
                    stAction = "USB1";
                    break;
                case PjSource.LAN:
                    stAction = "LAN";
                    break;
                case PjSource.HDMI2:
                    stAction = "HDMI2";
                    break;
                case PjSource.USB2:
                    stAction = "USB2";
                    break;
                case PjSource.SDI:
                    stAction = "SDI";
                    break;
                case PjSource.DisplayPort:
                    stAction = "DisplayPort";
                    break;
                case PjSource.HDBaseT:
                    stAction = "HDBaseT";
                    break;
                case PjSource.Whiteboard:
                    stAction = "Whiteboard";
                    break;
                case PjSource.Mirroring1:
                    stAction = "Mirroring";
                    break;
                case PjSource.HDMI3:
                    stAction = "HDMI3";
                    break;
                case PjSource.AVMuteOn:
                    stAction = "AVMuteOn";
                    break;
                case PjSource.AVMuteOff:
                    stAction = "AVMuteOff";
                    break;
                case PjSource.MB:
                    // One PjSource value covers both MB actions, so the schedule's run status
                    // chooses the word. A status other than Start or End leaves the action empty.
                    if (MBRunStatus.Start == scheduleInfo.MBInfo.RunStatus) {
                        stAction = "MBStart";
                    } else if (MBRunStatus.End == scheduleInfo.MBInfo.RunStatus) {
                        stAction = "MBEnd";
                    }
                    break;
                default:
                    stAction = "";
                    break;
            }

            log.Append(strItemName);
            log.Append(" ");
            log.Append(stKind);
            log.Append(" ");
            // Unlike the V400 line, every kind, including Date, gets the "start - end" range here.
            log.Append(stStartDate);
            log.Append(" - ");
            log.Append(stEndDate);
            log.Append(" ");
            log.Append(stTime);
            log.Append(" ");

            if (TimerKind.EveryWeek == scheduleInfo.Kind) {
                log.Append(stWeek);
                log.Append(" ");
            }

            log.Append(stAction);
            log.Append("\r\n");
        }

        /// <summary>
        /// Same bit-by-bit day listing as the V400 helper, but takes the schedule's own day-of-week
        /// flags type.
        /// </summary>
        private static string ConvertV500WeektoLogInfo(ScheduleInfo.DayOfWeekFlag dayofweek) {
            string stResult = "";
            // The cast lets the int day constants be tested against the enum's underlying value;
            // this works only if the enum's bits line up with those constants.
            int Week = (int)dayofweek;

            if (Const.PRJ_CONV_WEEK_SUN == (Week & Const.PRJ_CONV_WEEK_SUN)) {       // 0x0001
                // Sun
                stResult += " SUN";
            }
            if (Const.PRJ_CONV_WEEK_MON == (Week & Const.PRJ_CONV_WEEK_MON)) {       // 0x0002
                // Mon
                stResult += " MON";
            }
            if (Const.PRJ_CONV_WEEK_TUE == (Week & Const.PRJ_CONV_WEEK_TUE)) {       // 0x0004
                // Tus
                stResult += " TUS";
            }
            if (Const.PRJ_CONV_WEEK_WED == (Week & Const.PRJ_CONV_WEEK_WED)) {       // 0x0008
                // Wed
                stResult += " WED";
            }
            if (Const.PRJ_CONV_WEEK_THU == (Week & Const.PRJ_CONV_WEEK_THU)) {       // 0x0010
                // Thu
                stResult += " THU";
            }
            if (Const.PRJ_CONV_WEEK_FRI == (Week & Const.PRJ_CONV_WEEK_FRI)) {       // 0x0020
                // Fri
                stResult += " FRI";
            }
            if (Const.PRJ_CONV_WEEK_SAT == (Week & Const.PRJ_CONV_WEEK_SAT)) {       // 0x0040
                // Sat
                stResult += " SAT";
            }

            return stResult;
        }

    }  // Class
}
