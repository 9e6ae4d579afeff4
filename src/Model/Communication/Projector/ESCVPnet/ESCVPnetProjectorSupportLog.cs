/*
 * Turns the replies a projector sent to ESCVPnet service requests into plain support-log text.
 * Callers first pass in the service-info and service-log event sets, and optionally the GETLOG
 * dictionaries, through the Set methods. They then call GetLogServiceInfo or GetLogServiceLog,
 * which look up each expected reply by event kind, check its header in the static parser, and
 * convert it to display text in a fixed section order. A missing reply makes the whole call return
 * false with an empty string, while an ERR: reply or one without its expected header becomes a
 * dashed placeholder. The ASInfo reply is split into numbered XX=value items, stored in a 156-slot
 * table and printed as labelled rows, and the light source type switches between lamp and laser
 * wording.
 */
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using System;
using System.Collections.Generic;
using System.Linq;
using Appinfo = System.Globalization.CultureInfo;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// Holds the reply sets and GETLOG dictionaries for one projector and renders them into text.
    /// The Set methods fill the state and the two GetLog methods only read it, so the setters must
    /// run before either GetLog call can succeed.
    /// </summary>
    public class ESCVPnetProjectorSupportLog
    {
        /// <summary>
        /// Getting log status
        /// </summary>
        public enum Status
        {
            Success = 0,                      // Success
            Unknown = 1,                     // Unknown
            DataAcquisitionFailed = 2,        // Data acquisition failed
            NonResponseProjector = 3,
        }

        // 取得ログの種別と、格納しているエリアのNo
        public const string GETLOG_TYPE_ABNORMAL = "00";           // Abnormal
        /// <summary>
        /// These two-character codes are the keys looked up in SETLOGs. GETLOG_TYPE_ABNORMAL is
        /// also used directly as a GETLOGs key in GetLogServiceLog, and FindGETLOG rejects it when
        /// it comes back as an area number.
        /// </summary>
        public const string GETLOG_TYPE_WARNING = "01";            // Warning
        public const string GETLOG_TYPE_TEMP = "02";               // Temp
        public const string GETLOG_TYPE_SIGNAL = "03";             // Signal

        /// <summary>
        /// Reply set for the service-info request; GetLogServiceInfo reads its SNO and ASInfo
        /// entries and fails when this is null.
        /// </summary>
        private ProjectorClientEvent ServiceInfo;
        /// <summary>
        /// Reply set for the service-log request; GetLogServiceLog searches it once for each log
        /// section, by event kind.
        /// </summary>
        private ProjectorClientEvent ServiceLog;
        /// <summary>
        /// Caller-supplied GETLOG capability flag. GetLogServiceLog copies it into a local, so a
        /// missing dictionary can switch GETLOG output off for one call without changing this
        /// field.
        /// </summary>
        private bool IsSupportGETLOG = false;
        /// <summary>
        /// Maps a log type code, such as GETLOG_TYPE_WARNING, to the area number where that log is
        /// stored; FindGETLOG goes through this map to reach GETLOGs.
        /// </summary>
        private Dictionary<string, string> SETLOGs = null;
        /// <summary>
        /// Maps an area number to raw log text whose line ends are bare carriage returns; they are
        /// widened to CRLF when printed.
        /// </summary>
        private Dictionary<string, string> GETLOGs = null;
        /// <summary>
        /// Init resets this to Unknown, and the constructor that takes a Status overwrites it
        /// afterwards.
        /// </summary>
        public Status ResultStatus = Status.Unknown;

        public List<ESCVPnetProjectorStatusMonitorLog> LogStatusMonitorAC = new List<ESCVPnetProjectorStatusMonitorLog> { };
        public List<ESCVPnetProjectorStatusMonitorLog> LogStatusMonitorTempHistory = new List<ESCVPnetProjectorStatusMonitorLog> { };
        public List<ESCVPnetProjectorStatusMonitorLog> LogStatusMonitorTempErrorHistory = new List<ESCVPnetProjectorStatusMonitorLog> { };

        /// <summary>
        /// Placeholder body for a section whose reply was ERR: or lacked its expected header; it
        /// carries its own CRLF, so callers append it as a whole line.
        /// </summary>
        private const string DATA_STRING_ERROR = "-----\r\n";
        /// <summary>
        /// Body printed under a GETLOG section header when FindGETLOG finds nothing.
        /// </summary>
        private const string DATA_STRING_NONE = "NONE\r\n";
        /// <summary>
        /// Used by ConvertASInfo in four ways: as the row cap, as the size of the projector flag
        /// arrays, as the default row count when the flag item is empty, and as the parseLine index
        /// of the Destination row (index 15, which is item 0x10).
        /// </summary>
        private const int ASINFO_VER_MAX = 15;

        // Constructor
        public ESCVPnetProjectorSupportLog()
        {
            // Init leaves every reference null, so a fresh instance returns false from both GetLog
            // methods until the Set methods are called.
            Init();
        }
        public ESCVPnetProjectorSupportLog(Status resultStatus)
        {
            Init();
            // Assigned after Init because Init would otherwise reset it to Unknown.
            ResultStatus = resultStatus;
        }
        /// <summary>
        /// Clears all configuration. The GetLog methods treat a null ServiceInfo or ServiceLog as
        /// failure, and null dictionaries as meaning no GETLOG output.
        /// </summary>
        private void Init()
        {
            ResultStatus = Status.Unknown;
            ServiceInfo = null;
            ServiceLog = null;
            IsSupportGETLOG = false;
            SETLOGs = null;
            GETLOGs = null;
        }
        // Method for checking whether the PJ where WarningLogModel is set to variable is compatible with GETLOG
        public static bool IsProjectorSupportGETLOG(int ESCVPnetIMType)
        {
            // In case of MultiPJ, false should be returned
            // PJ out of support -> false
            bool ret = false;

            // All type codes from 0x37 upward qualify, so 0x36 returns false and 0x37 returns
            // true; below that range, only 0x1D is accepted.
            if (ESCVPnetIMType >= 0x37)
            {
                ret = true;     // JJ2, JG2 or later
            }
            else if (ESCVPnetIMType == 0x1D)
            {
                ret = true;     // HD520
            }
            // Any other value, negative codes included, returns false.
            return ret;
        }
        // Setting for SETLOG and GETLOG processing
        public void SetServiceInfo(ProjectorClientEvent data)
        {
            // The event set is kept by reference and is not parsed until GetLogServiceInfo runs.
            ServiceInfo = data;
        }
        public void SetServiceLog(ProjectorClientEvent data)
        {
            ServiceLog = data;
        }
        public void SetServiceLogGETLOG(bool isSupportGETLOG, Dictionary<string, string> setLOGs, Dictionary<string, string> getLOGs)
        {
            // Both dictionaries are kept by reference, so later changes made by the caller show up
            // in the next GetLogServiceLog call. Passing true with a null dictionary is tolerated,
            // because GetLogServiceLog then falls back to the non-GETLOG output.
            IsSupportGETLOG = isSupportGETLOG;
            SETLOGs = setLOGs;
            GETLOGs = getLOGs;
        }
        /// <summary>
        /// Acquired Service Info Analysis
        /// </summary>
        /// <param name="resultServiceInfo">Output data</param>
        /// <returns>Processing result (true: success, false: failure)</returns>
        public bool GetLogServiceInfo(ESCVPnetLightSourceType LSType, ref string resultServiceInfo)
        {
            // Failures are raised as exceptions inside the try and all end in false with an empty
            // output, so a partial result is never returned.
            bool ret = false;
            ProjectorClientEventData clientEventData = null;
            string serialNo = string.Empty;
            // Cleared up front so the ref argument never keeps the caller's earlier text.
            resultServiceInfo = string.Empty;
            try
            {
                // Without a service-info reply set there is nothing to parse, so the method fails
                // at once.
                if (ServiceInfo == null)
                {
                    throw new Exception();
                }

                // The serial number comes from the SNO reply. A missing SNO entry aborts the call,
                // while an ERR: reply only leaves serialNo empty, so the Serial Number row prints
                // blank.
                clientEventData = FindProjectorClientEventData(ServiceInfo, ESCVPnetCommandControlEvent.EventKind.SNO);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                // This is an exact, case-sensitive match; any other text, even an empty string, is
                // taken as the serial number.
                if (!clientEventData.Result.Equals("ERR:"))
                {
                    serialNo = clientEventData.Result;
                }

                    // The ASInfo reply carries the numbered items that ConvertASInfo lays out; the
                    // serial number found above is passed along to fill the Serial Number row.
                    clientEventData = FindProjectorClientEventData(ServiceInfo, ESCVPnetCommandControlEvent.EventKind.ASInfo);
                if (clientEventData == null)
                {
                    throw new Exception();
                }

                // Appends the formatted item block, or a dash placeholder when the reply was ERR:
                // or did not begin with 01=.
                resultServiceInfo += AnalysisServiceCommandData(clientEventData, LSType, serialNo);
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
                resultServiceInfo = string.Empty;
            }
            return ret;
        }

        // Collect analysis results
        public bool GetLogServiceLog(ESCVPnetLightSourceType LSType, ref string resultServiceLog)
        {
            // Sections are appended in a fixed order, and every lookup that returns null throws.
            // One missing reply therefore discards everything built so far, and the method returns
            // false with an empty string.
            bool ret = false;
            ProjectorClientEventData clientEventData = null;
            string serialNo = string.Empty;
            // Local copy of the GETLOG flag; it may be switched off below while the field keeps
            // the caller's setting.
            bool isServiceLogGETLOG = IsSupportGETLOG;
            resultServiceLog = string.Empty;
            try
            {
                if (ServiceLog == null)
                {
                    throw new Exception();
                }
                //If GETLOG is executed, the results will be displayed starting at Abnormal log.
                if (isServiceLogGETLOG)
                {
                    // GETLOG output needs both dictionaries; if either is null, the method
                    // produces the plain ServiceLog sections instead.
                    if ((SETLOGs == null) || (GETLOGs == null))
                    {
                        isServiceLogGETLOG = false;
                    }
                }
                if (isServiceLogGETLOG)
                {
                    string getlogData = "";
                    // The abnormal log is read from GETLOGs under key 00 directly, not through
                    // SETLOGs. Its bare CRs are widened to CRLF, and a dashed separator line is
                    // added after it. When key 00 is absent, nothing is printed here and no error
                    // is raised.
                    if (GETLOGs.ContainsKey(ESCVPnetProjectorSupportLog.GETLOG_TYPE_ABNORMAL))
                    {
                        if (GETLOGs.TryGetValue(ESCVPnetProjectorSupportLog.GETLOG_TYPE_ABNORMAL, out getlogData))
                        {
                            getlogData = getlogData.Replace("\r", "\r\n");
                            resultServiceLog += string.Format("{0}\r\n", getlogData);
                            resultServiceLog += string.Format("--------------------\r\n");
                        }
                    }
                    // Clearing the flag here makes every later isServiceLogGETLOG test false, so
                    // each following section is built from the ServiceLog replies, including
                    // Loginfo_01_00, Loginfo_03_00, Loginfo_04 and Loginfo_06_00.
                    isServiceLogGETLOG = false;
                }

                //If GETLOG is executed, Abnormal log
                if (isServiceLogGETLOG)
                {
                    string getGetlogArea = string.Empty;
                    string getGetlogData = string.Empty;
                    string printHeader = "**  Error Info\r\n";
                    string printData = "";
                    if (FindGETLOG(GETLOG_TYPE_ABNORMAL, out getGetlogArea, out getGetlogData))
                    {
                        printData = getGetlogData + "\r\n";
                    }
                    else
                    {
                        printData = DATA_STRING_NONE;
                    }
                    resultServiceLog += string.Format("{0}{1}", printHeader, printData);
                }
                else
                {
                    // Error log section. If this reply kind is missing from ServiceLog, the method
                    // throws and the catch below empties the result.
                    clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_01_00);
                    if (clientEventData == null)
                    {
                        throw new Exception();
                    }
                    resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);
                }

                // Error counter section, always read from ServiceLog.
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_02_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                //If GETLOG is executed, Temp log
                if (isServiceLogGETLOG)
                {
                    string getGetlogArea = string.Empty;
                    string getGetlogData = string.Empty;
                    string printHeader = "**  Temp Info\r\n";
                    string printData = "";
                    if (FindGETLOG(GETLOG_TYPE_TEMP, out getGetlogArea, out getGetlogData))
                    {
                        printData = getGetlogData + "\r\n";
                    }
                    else
                    {
                        printData = DATA_STRING_NONE;
                    }
                    resultServiceLog += string.Format("{0}{1}", printHeader, printData);
                }
                else
                {
                    // Temp log section, read from ServiceLog.
                    clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_03_00);
                    if (clientEventData == null)
                    {
                        throw new Exception();
                    }
                    resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);
                }

                // “** Control”
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.TEMP);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                // The parser puts ** Control in front of the TEMP reply before checking its
                // header, and ConvertTempInfo prints the reply without widening its CRs.
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                // The PB1 and PB2 log sections follow, in that order.
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_B1_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_B2_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                //If GETLOG is executed, there is no 04 command
                if (!isServiceLogGETLOG)
                {
                    // Error detail log, requested only while GETLOG output is off.
                    clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_04);
                    if (clientEventData == null)
                    {
                        throw new Exception();
                    }
                    resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);
                }

                // “** IM App Error Log”
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_05_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                //If GETLOG is executed, Warning log
                if (isServiceLogGETLOG)
                {
                    string getGetlogArea = string.Empty;
                    string getGetlogData = string.Empty;
                    string printHeader = "**  Warning Log\r\n";
                    string printData = "";
                    if (FindGETLOG(GETLOG_TYPE_WARNING, out getGetlogArea, out getGetlogData))
                    {
                        string getGetlogAreaAbnormal = string.Empty;
                        string getGetlogDataAbnormal = string.Empty;
                        FindGETLOG(GETLOG_TYPE_ABNORMAL, out getGetlogAreaAbnormal, out getGetlogDataAbnormal);

                        if (!getGetlogArea.Equals(getGetlogAreaAbnormal))
                        {
                            printData = getGetlogData + "\r\n";
                            resultServiceLog += string.Format("{0}{1}", printHeader, printData);
                        }
                    }
                    else
                    {
                        printData = DATA_STRING_NONE;
                        resultServiceLog += string.Format("{0}{1}", printHeader, printData);
                    }
                }
                else
                {
                    // Warning log section, read from ServiceLog.
                    clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_06_00);
                    if (clientEventData == null)
                    {
                        throw new Exception();
                    }
                    resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);
                }

                // “** Warning Counter”
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_07_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                // The parser renames any ** Time Log header in the 08_FF and 08_00 replies to **
                // Initial Power On Date and ** Lamp Replace respectively, which are the headers
                // their checks expect.
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                // The LD1 error log and LD1 warning log close the section list.
                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_C1_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                clientEventData = FindProjectorClientEventData(ServiceLog, ESCVPnetCommandControlEvent.EventKind.Loginfo_C2_00);
                if (clientEventData == null)
                {
                    throw new Exception();
                }
                resultServiceLog += AnalysisServiceCommandData(clientEventData, LSType, serialNo);

                // Reached only when every required reply was found.
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
                resultServiceLog = string.Empty;
            }
            return ret;
        }
        /// <summary>
        /// Get response data
        /// </summary>
        /// <param name="clientEvent">ProjectorClientEvent</param>
        /// <param name="find">Response event of the desired operation</param>
        /// <returns></returns>
        private ProjectorClientEventData FindProjectorClientEventData(ProjectorClientEvent clientEvent, ESCVPnetCommandControlEvent.EventKind find)
        {
            // A linear scan that returns the first entry whose EventESCVPnet matches, so a
            // duplicate of the same kind later in the list is ignored. Null means either there is
            // no event set or there is no match, and callers treat both as failure.
            var ret = (ProjectorClientEventData)null;
            if (clientEvent == null)
            {
                return ret;
            }
            foreach (var data in clientEvent.EventResultList)
            {
                if (data.EventESCVPnet == find)
                {
                    ret = data;
                    break;
                }
            }
            return ret;
        }

        // Analysis of GETLOG acquisition
        private bool FindGETLOG(string GETLOG_TYPE, out string resultGETLOGAREA, out string resultGETLOG)
        {
            // A two-step lookup: SETLOGs turns the log type into an area number, then GETLOGs
            // turns that area number into log text. For example, with SETLOGs["01"] = "03" and
            // GETLOGs["03"] = A, CR, B, type 01 yields area 03 and the text A, CRLF, B.
            string getlog = string.Empty;
            resultGETLOGAREA = string.Empty;
            resultGETLOG = string.Empty;

            // Both out values are already empty here, so an early false return leaves empty
            // strings.
            if (!this.IsSupportGETLOG) { return false; }
            if ((this.SETLOGs == null) || (this.GETLOGs == null)) { return false; }

            string getlogArea;
            // ContainsKey is checked before TryGetValue; if either step finds no key, the lookup
            // ends with false.
            if (!this.SETLOGs.ContainsKey(GETLOG_TYPE) || !this.SETLOGs.TryGetValue(GETLOG_TYPE, out getlogArea)) { return false; }
            // Set before the remaining checks, so a caller can receive the area number even when
            // the method then returns false.
            resultGETLOGAREA = getlogArea;  // GETLOGの対象Noを格納

            // AbnormalログはSETLOGしないのでGETLOGの対象外
            if (getlogArea.Equals(GETLOG_TYPE_ABNORMAL)) { return false; }
            // GETLOGs is keyed by the area number, not by the log type.
            if (!this.GETLOGs.ContainsKey(getlogArea) || !this.GETLOGs.TryGetValue(getlogArea, out getlog)) { return false; }

            // Bare CRs become CRLF for display.
            resultGETLOG = getlog.Replace("\r", "\r\n");
            return true;
        }

        // Data parsing
        private string AnalysisServiceCommandData(ProjectorClientEventData data, ESCVPnetLightSourceType LSType, string serialNo)
        {
            // Wraps one reply. A fresh ProjectorRecvData tagged with the reply's kind is filled by
            // the static parser, and the method then returns either an error block with the
            // section header or the converted text.
            string ret = string.Empty;
            var projectorRecvData = new ProjectorRecvData();
            projectorRecvData.EventKind = data.EventESCVPnet;

            // The whole Result string is handed to the parser in a single call.
            AnalysisServiceCommandData(data.Result, ref projectorRecvData);

            // RecvError is set only for an ERR: reply. A reply with the wrong header is not an
            // error here; it reaches the converters with empty RecvData, and they print the dash
            // placeholder without a section header.
            if (projectorRecvData.RecvError)
            {
                ret += CreateErrorData(data.EventESCVPnet, DATA_STRING_ERROR);
            }
            else
            {
                ret += ConvertServiceData(projectorRecvData, LSType, serialNo);
            }

            return ret;
        }
        /// <summary>
        /// Adds one packet of a reply to targetRecvData. While RecvData is empty, the packet counts
        /// as the first one: it is first adjusted for the TEMP and 08 kinds, then kept only if it
        /// starts with the header expected for its kind. Later packets are appended as they come,
        /// and an ERR: packet marks the data as failed and finished.
        /// </summary>
        private static void AnalysisServiceCommandData(string inRecv, ref ProjectorRecvData targetRecvData)
        {
            ESCVPnetCommandControlEvent.EventKind eventKind = targetRecvData.EventKind;

            // Header adjustments happen only on the first packet, before the ERR: test and the
            // header check below, because those checks look for the rewritten headers.
            if (targetRecvData.RecvData.Equals(string.Empty))
            {
                switch (eventKind)
                {
                    case ESCVPnetCommandControlEvent.EventKind.TEMP:
                        // An ERR: reply is left unchanged so that the ERR: test below still
                        // matches it.
                        if (!inRecv.Equals("ERR:", StringComparison.OrdinalIgnoreCase))
                        {
                            inRecv = "** Control\r\n" + inRecv;
                        }
                        break;

                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF:
                        // Without this rename, the 08_FF reply would fail its ** Initial Power On
                        // Date check and print as dashes.
                        inRecv = inRecv.Replace("** Time Log", "** Initial Power On Date");
                        break;

                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00:
                        inRecv = inRecv.Replace("** Time Log", "** Lamp Replace");
                        break;
                    default:
                        break;
                }
            }

            // The comparison ignores case, and the whole packet must equal ERR:, so ERR: inside
            // longer text does not count.
            if (inRecv.Equals("ERR:", StringComparison.OrdinalIgnoreCase))
            {
                targetRecvData.RecvError = true;
                targetRecvData.RecvEnd = true;

                return;
            }

            // Check END (remove ':')
            int endPos = inRecv.LastIndexOf(':');
            // endPos > 0 means a colon exists past the first character, which marks the reply as
            // complete. A colon at index 0, or no colon at all, leaves RecvEnd unchanged.
            if (endPos > 0)
            {
                inRecv.Remove(endPos, 1);
                targetRecvData.RecvEnd = true;
            }

            // A first packet is stored only when its header matches; otherwise RecvData stays
            // empty.
            if (targetRecvData.RecvData.Equals(string.Empty))
            {
                // When it is the first packet
                string checkHeader = string.Empty;
                // Kinds not listed here leave checkHeader empty, so their first packet is never
                // stored.
                switch (eventKind)
                {
                    case ESCVPnetCommandControlEvent.EventKind.ASInfo:
                        checkHeader = "01=";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_01_00:
                        checkHeader = "** Error Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_02_00:
                        checkHeader = "** Error Counter";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_03_00:
                        checkHeader = "** Temp Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.TEMP:
                        checkHeader = "** Control";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_B1_00:
                        checkHeader = "** PB1 Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_B2_00:
                        checkHeader = "** PB2 Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_04:
                        checkHeader = "** Error Detail Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_05_00:
                        checkHeader = "** IM App Error Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_06_00:
                        checkHeader = "** Warning Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_07_00:
                        checkHeader = "** Warning Counter";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF:
                        checkHeader = "** Initial Power On Date";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00:
                        checkHeader = "** Lamp Replace";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_C1_00:
                        checkHeader = "** LD1 Error Log";
                        break;
                    case ESCVPnetCommandControlEvent.EventKind.Loginfo_C2_00:
                        checkHeader = "** LD1 Warning Log";
                        break;
                }

                // The match ignores case and only checks the start of the text. For example, a
                // Loginfo_02_00 reply beginning ** Error Counter is kept, while one starting with
                // other text, such as a power-state message, is dropped.
                if ((!checkHeader.Equals(string.Empty)) && (inRecv.StartsWith(checkHeader, StringComparison.OrdinalIgnoreCase)))
                {
                    // Descriptive data
                    targetRecvData.RecvData = inRecv;
                }
                else
                {
                    //Descriptive data cannot be acquired (IllegalPowStat etc.)
                }
            }
            else
            {
                // Later packets are concatenated without any separator or header check.
                targetRecvData.RecvData += inRecv;
            }
        }

        // Creating error data for screen display
        private static string CreateErrorData(ESCVPnetCommandControlEvent.EventKind eventKind, string LogData)
        {
            // For an ERR: reply, returns the section header plus LogData so the section still
            // appears with its title. ASInfo has no header and gets LogData alone, and an unlisted
            // kind returns an empty string.
            switch (eventKind)
            {
                case ESCVPnetCommandControlEvent.EventKind.ASInfo:
                    return LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_01_00:
                    return "** Error Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_02_00:
                    return "** Error Count\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_03_00:
                    return "** Temp Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.TEMP:
                    return "** Control\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_B1_00:
                    return "** PB1 Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_B2_00:
                    return "** PB2 Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_04:
                    return "** Error Detail Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_05_00:
                    return "** IM App Error Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_06_00:
                    return "** Warning Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_07_00:
                    return "** Warning Counter\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF:
                    return "** Initial Power On Date\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00:
                    return "** Lamp Replace\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_C1_00:
                    return "** LD1 Error Log\r\n" + LogData;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_C2_00:
                    return "** LD1 Warning Log\r\n" + LogData;
                default:
                    return string.Empty;
            }
        }

        // Data conversion
        private static string ConvertServiceData(ProjectorRecvData projectorRecvData, ESCVPnetLightSourceType LSType, string serialNo)
        {
            var ret = string.Empty;

            // Routes by kind. ASInfo gets the full item layout, TEMP is copied unchanged, and
            // every Loginfo kind is copied with its CRs widened; unlisted kinds add nothing.
            switch (projectorRecvData.EventKind)
            {
                case ESCVPnetCommandControlEvent.EventKind.ASInfo:
                    ret += ConvertASInfo(projectorRecvData, LSType, serialNo);
                    break;
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_01_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_02_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_03_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_04:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_05_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_06_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_07_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_B1_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_B2_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_C1_00:
                case ESCVPnetCommandControlEvent.EventKind.Loginfo_C2_00:
                    ret += ConvertLogInfo(projectorRecvData);
                    break;
                case ESCVPnetCommandControlEvent.EventKind.TEMP:
                    ret += ConvertTempInfo(projectorRecvData);
                    break;
                default:
                    break;
            }

            return ret;
        }

        //“** 01,00”
        private static string ConvertASInfo(ProjectorRecvData projectorRecvData, ESCVPnetLightSourceType LSType, string serialNo)
        {
            // Builds the service-info report in two phases. Phase one splits RecvData into lines
            // of the form XX=body, where XX is a two-digit hex item number. Each known item goes
            // into parseLine[item - 1], repeats are joined with CRLF, and unplaced bodies are
            // collected. Phase two prints fixed labelled rows from chosen slots, then a projector
            // flag block, then every unplaced body.
            string recv = projectorRecvData.RecvData;
            int pos = 0;

            // Empty RecvData means the header check dropped the reply.
            if (recv.Equals(string.Empty))
            {
                return DATA_STRING_ERROR;
            }

            // Initialize
            var ret = string.Empty;
            // 156 slots cover items 0x01 to 0x9C, since item 0x9C lands at index 155.
            var parseLine = new string[156];
            for (int i = 0; i < 156; i++)
            {
                parseLine[i] = string.Empty;
            }

            // Analysis of "01,00"
            var notFindMenuItemList = new List<string>();
            // Becomes false when item 01 mentions VIDEO, which replaces the signal rows with the
            // single Video Signal row.
            var isInputVideo = true;

            // '\r'Convert to "\r\n" respectively
            var getData = recv.Replace("\r", "\r\n");

            var flagLoop = true;
            while (flagLoop)
            {
                if (getData.Equals(string.Empty))
                {
                    // When it doesn't exist
                    flagLoop = false;
                    break;
                }

                // Takes one line. The last line may have no terminator; in that case the remainder
                // is consumed and the loop ends on the next pass.
                pos = getData.IndexOf("\r\n");

                // If there is no ‘r’, exit from where it was in the first place.
                string getStr = string.Empty;
                if (pos < 0)
                {
                    getStr = getData;
                    getData = string.Empty;
                }
                else
                {
                    getStr = getData.Substring(0, pos);
                    getData = getData.Substring(pos + 2);
                }

                // A line longer than three characters with = at index 2 carries a header and a
                // body. For example, 1F=123 gives header 1F, item 0x1F = 31, which is stored at
                // parseLine[30] and printed as Lamp1 ON. Shorter lines, and lines without = at
                // index 2, are skipped.
                if (getStr.Length > 3)
                {
                    if (getStr.Substring(2, 1) == "=")
                    {
                        string getHeader = getStr.Substring(0, 2);//XX Get header

                        string getBody = getStr.Substring(3);//XXXXXXXXXXXXXXXXXXX Body fetch

                        long bodyNo = 0;
                        // HexNumber parsing accepts only hex digits, so a header such as ZZ fails
                        // and its body goes to the Unknown list.
                        if (long.TryParse(getHeader, System.Globalization.NumberStyles.HexNumber, Appinfo.InvariantCulture, out bodyNo))
                        {
                            if (bodyNo == 1)//Input signal
                            {
                                string tempCheck = getBody.ToUpper();
                                // The text is upper-cased before testing, so the match ignores
                                // case; S-VIDEO also contains VIDEO.
                                if (tempCheck.Contains("S-VIDEO") || tempCheck.Contains("VIDEO"))
                                {
                                    isInputVideo = false;
                                }
                            }

                            // Items 0x01 - 0x34, and the lamp items 0x80 - 0x9C in blocks of five
                            bool isKnownItem = false;
                            // Every low-range item is placed except 0x19, 0x1A, 0x1D, 0x1E, 0x21,
                            // 0x22, 0x25 and 0x26, which would be slots 24, 25, 28, 29, 32, 33, 36
                            // and 37; those items show up as Unknown rows instead.
                            if ((bodyNo >= 0x01) && (bodyNo <= 0x34))
                            {
                                switch (bodyNo)
                                {
                                    case 0x19:
                                    case 0x1A:
                                    case 0x1D:
                                    case 0x1E:
                                    case 0x21:
                                    case 0x22:
                                    case 0x25:
                                    case 0x26:
                                        isKnownItem = false;
                                        break;
                                    default:
                                        isKnownItem = true;
                                        break;
                                }
                            }
                            else if ((bodyNo >= 0x80) && (bodyNo <= 0x9C))
                            {
                                // Offsets 0 to 4 of each eight-item group are kept: 0x80-0x84,
                                // 0x88-0x8C, 0x90-0x94 and 0x98-0x9C, which are slots 127-131,
                                // 135-139, 143-147 and 151-155, matching the Lamp1 and Lamp2 rows
                                // printed later. Items 0x85-0x87, 0x8D-0x8F and 0x95-0x97 go to
                                // Unknown, as do items 0x35 to 0x7F and items above 0x9C.
                                isKnownItem = (((bodyNo - 0x80) % 8) <= 4);
                            }

                            // Placed items go into slot item - 1. A repeated item is joined with
                            // CRLF, which GetASInfo2FSplitElement later splits back apart; for
                            // example, item 0x2F sent four times fills parseLine[46] with four
                            // lines.
                            if (isKnownItem)
                            {
                                // Write to analysis line
                                if (!parseLine[bodyNo - 1].Equals(string.Empty)) parseLine[bodyNo - 1] += "\r\n";
                                parseLine[bodyNo - 1] += getBody;
                            }
                            else
                            {
                                // Save data if not found
                                notFindMenuItemList.Add(getBody);
                            }
                        }
                        else
                        {
                            // Save data if not found
                            notFindMenuItemList.Add(getBody);
                        }
                    }
                }
                else if ((getStr.Length == 3) && (getStr.Substring(2, 1) == "="))
                {
                    // A line of exactly three characters, such as 12=, has an empty body. It is
                    // kept only for item 0x12, which adds an empty value to parseLine[17], after a
                    // CRLF if that slot already holds text. Other valid hex headers of this length
                    // are dropped without an Unknown row, and an invalid header adds an empty
                    // Unknown row.
                    string getHeader = getStr.Substring(0, 2);
                    string getBody = getStr.Substring(3);
                    long bodyNo = 0;
                    if (long.TryParse(getHeader, System.Globalization.NumberStyles.HexNumber, Appinfo.InvariantCulture, out bodyNo))
                    {
                        if (bodyNo == 0x12) // 0x12 Destination, when empty data is sent
                        {
                            if (!parseLine[bodyNo - 1].Equals(string.Empty)) parseLine[bodyNo - 1] += "\r\n";
                            parseLine[bodyNo - 1] += getBody;
                        }
                    }
                    else
                    {
                        // Save data if not found
                        notFindMenuItemList.Add(getBody);
                    }
                }
                else
                {
                    // do nothing
                }
            }

            // In order. 
            var spaceTAB = "\t\t\t\t\t\t";// For adjustment of output content
                                          //1 Resolution Information
            ret += spaceTAB;
            // Slot 0 (item 01) opens the report after six tabs and is followed by a blank line.
            ret += parseLine[0];
            ret += "\r\n";
            ret += "\r\n";
            //2 Input Signal
            if (isInputVideo)
            {
                // For non-video input, slots 1 and 3 to 6 are printed (items 02 and 04 to 07); for
                // video input, only slot 2 (item 03) is printed.
                ret += "Input Signal                \t: ";
                ret += parseLine[1];
                ret += "\r\n";

                ret += "Frequency                   \t: ";
                ret += parseLine[3];
                ret += "\r\n";

                ret += "Sync Polarity               \t: ";
                ret += parseLine[4];
                ret += "\r\n";

                ret += "Sync Mode                   \t: ";
                ret += parseLine[5];
                ret += "\r\n";

                ret += "Detected Comp Mode          \t: ";
                ret += parseLine[6];
                ret += "\r\n";
            }
            else
            {
                ret += "Video Signal                \t: ";
                ret += parseLine[2];
                ret += "\r\n";
            }
            //3 Total Operation Time
            ret += "Total Operation Time         \t: ";
            // Total Operation Time is slot 7 (item 08). The next row is slot 8 (item 09), labelled
            // Laser Op. Time when LSType is Laser.
            ret += parseLine[7];
            ret += "\r\n";

            //4 Lamp Operation Time(C)

            if (LSType == ESCVPnetLightSourceType.Laser)
            {
                ret += "Laser Op. Time                     \t: ";
            }
            else
            {
                ret += "Lamp Op. Time (C)                  \t: ";
            }

            // The sub-rows below come from the first non-empty slot among slot 46 (item 0x2F),
            // slot 51 (item 0x34) and slot 47 (item 0x30); if all three are empty, they fall back
            // to slot 9 (item 0x0A).
            ret += parseLine[8];
            ret += "\r\n";

            // Two divisions when "Laser light source operating hour (normal mode)" is present (e-1[Lamp1])/ Laser light source operating hour (low noise mode)" is present e-2[Lamp1]) acquisition possible, so lighting time of Lamp 1 is generated by dividing into each mode
            if (!parseLine[46].Equals(string.Empty))
            {
                var modeNormal = string.Empty;
                var modeEco = string.Empty;

                if (LSType == ESCVPnetLightSourceType.Laser)
                {
                    // work gives up one CRLF-separated value per call. With 100, 20, 0 and 5
                    // joined by CRLF, the rows read 100, 20, 0 and 5, and the 100-120V row is
                    // skipped because work is then empty.
                    var work = parseLine[46];
                    ret += "    (Normal)                  \t: ";
                    ret += GetASInfo2FSplitElement(ref work);
                    ret += "\r\n";
                    ret += "    (Quiet)                   \t: ";
                    ret += GetASInfo2FSplitElement(ref work);
                    ret += "\r\n";
                    ret += "    (Extended)                \t: ";
                    ret += GetASInfo2FSplitElement(ref work);
                    ret += "\r\n";
                    ret += "    (Custom)                  \t: ";
                    ret += GetASInfo2FSplitElement(ref work);
                    if (!work.Equals(string.Empty))
                    {
                        ret += "\r\n";
                        ret += "    (100-120V)                \t: ";
                        ret += GetASInfo2FSplitElement(ref work);
                    }
                }
                else
                {
                    ret += "\t(Normal)                  \t: ";
                    // Normal is the text before the first CRLF. With no CRLF, pos becomes the full
                    // length, so Normal is the whole value and Eco is empty.
                    var modeNormalDataLong = parseLine[46];
                    pos = modeNormalDataLong.IndexOf("\r\n", 0);
                    if (pos < 0) pos = modeNormalDataLong.Length;
                    modeNormal = modeNormalDataLong.Substring(0, pos);
                    ret += modeNormal;
                    ret += "\r\n";
                    ret += "\t(Eco)                  \t: ";
                    modeEco = modeNormalDataLong.Substring(pos);
                    ret += modeEco;
                }
            }
            // Create slashes and lamp operation times, two times when " Lamp 1 Operation Time (N/U/V)" is present (45[Lamp1])/Lamp 2 Operation Time (N/U/V)" is present (46[Lamp2]) acquisition, so Lamp 1
            else if (!parseLine[51].Equals(string.Empty))
            {
                // Values are consumed the same way as in the laser branch, with added 100-120V and
                // Medium rows that appear only while values remain; for example, five values print
                // through 100-120V and omit Medium.
                var getTmp = parseLine[51];
                ret += "    (Normal)                  \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Quiet)                   \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Extended)                \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Custom)                  \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                if (!getTmp.Equals(string.Empty))
                {
                    ret += "\r\n";
                    ret += "    (100-120V)                \t: ";
                    ret += GetASInfo2FSplitElement(ref getTmp);
                }

                if (!getTmp.Equals(string.Empty))
                {
                    ret += "\r\n";
                    ret += "    (Medium)                \t: ";
                    ret += GetASInfo2FSplitElement(ref getTmp);
                }
            }
            else if (!parseLine[47].Equals(string.Empty))
            {
                // Slot 47 is printed whole, so several joined values stay on separate lines under
                // one label.
                ret += "\t(3D/H/M/L/UL)\t: ";
                ret += parseLine[47];
            }
            else
            {
                ret += "\t(H/M/L)                  \t: ";
                ret += parseLine[9];
            }
            // Ends whichever sub-row was written last; the Custom row in the branches above has no
            // newline of its own.
            ret += "\r\n";
            //5 Lamp Replacement

            if (LSType == ESCVPnetLightSourceType.Laser)
            {
                // The replacement, ON and OFF rows use slots 10, 11 and 12 (items 0x0B to 0x0D),
                // with laser wording when LSType is Laser.
                ret += "Laser Replacement            \t: ";
            }
            else
            {
                ret += "Lamp Replacement             \t: ";
            }

            ret += parseLine[10];
            ret += "\r\n";

            //6 Lamp ON
            if (LSType == ESCVPnetLightSourceType.Laser)
            {
                ret += "Laser ON                     \t: ";
            }
            else
            {
                ret += "Lamp ON                      \t: ";
            }

            ret += parseLine[11];
            ret += "\r\n";

            //7 Lamp OFF
            if (LSType == ESCVPnetLightSourceType.Laser)
            {
                ret += "Laser OFF                    \t: ";
            }
            else
            {
                ret += "Lamp OFF                     \t: ";
            }

            ret += parseLine[12];
            ret += "\r\n";

            //8 Shutter Open
            ret += "Shutter Open           \t: ";
            // The shutter rows are slots 20 and 21 (items 0x15 and 0x16). They are printed before
            // the cool-down and fatal error rows, which come from slots 13 and 14.
            ret += parseLine[20];
            ret += "\r\n";

            //9 Shutter Close
            ret += "Shutter Close           \t: ";
            ret += parseLine[21];
            ret += "\r\n";
            //10 Cool Down Completed
            ret += "Cool Down Completed          \t: ";
            ret += parseLine[13];
            ret += "\r\n";
            //11 Fatal Error
            ret += "Fatal Error                  \t: ";
            ret += parseLine[14];
            ret += "\r\n";

            //14 Destination (region)
            ret += "Destination                  \t: ";
            // ASINFO_VER_MAX also serves as the index here, so Destination is slot 15, item 0x10.
            ret += parseLine[ASINFO_VER_MAX];
            ret += "\r\n";

            //15 Engine Type
            ret += "Engine Type                  \t: ";
            // Engine Type is slot 16 (item 0x11). The serial number row takes the SNO text passed
            // in, not an ASInfo item.
            ret += parseLine[16];
            ret += "\r\n";

            //16 Serial Number
            ret += "Serial Number                \t: ";
            ret += serialNo;
            ret += "\r\n";

            ret += "\r\n";

            // Error Info Analysis
            var strFlgConvert = parseLine[17];
            int len = 0;
            var cnt = 0;
            var offset = 0;
            var strFlg = strFlgConvert;

            // An empty slot sets len to ASINFO_VER_MAX, but the block is then skipped because flg
            // is empty; only the blank line after it is written.
            if (strFlgConvert.Equals(string.Empty))
            {
                len = ASINFO_VER_MAX;
            }
            else
            {
                // Counts CRLF separators; moving offset one past each match lets IndexOf find the
                // next one. The line count is separators plus 1, so A CRLF B CRLF C gives len 3.
                while (true)
                {
                    offset = strFlg.IndexOf("\r\n", offset);
                    if (offset < 0)
                    { //Last line or only one line
                        break;
                    }
                    else
                    {
                        // Write analysis line to return value
                        len += 1;
                        offset += 1;
                    }
                }
                len += 1;
            }

            // The row prefixes spell P R O J for four rows, P O J for three rows, and PROJECT
            // followed by dashes for the longer layout.
            var PROJLines = new string[4];
            PROJLines[0] = "             P ";
            PROJLines[1] = "             R ";
            PROJLines[2] = "             O ";
            PROJLines[3] = "             J ";

            var PROJCALines = new string[3];
            PROJCALines[0] = "             P ";
            PROJCALines[1] = "             O ";
            PROJCALines[2] = "             J ";

            var PROJLinesFor = new string[ASINFO_VER_MAX];
            PROJLinesFor[0] = "             P ";
            PROJLinesFor[1] = "             R ";
            PROJLinesFor[2] = "             O ";
            PROJLinesFor[3] = "             J ";
            PROJLinesFor[4] = "             E ";
            PROJLinesFor[5] = "             C ";
            PROJLinesFor[6] = "             T ";
            PROJLinesFor[7] = "             - ";
            PROJLinesFor[8] = "             - ";
            PROJLinesFor[9] = "             - ";
            PROJLinesFor[10] = "             - ";
            PROJLinesFor[11] = "             - ";
            PROJLinesFor[12] = "             - ";
            PROJLinesFor[13] = "             - ";
            PROJLinesFor[14] = "             - ";

            string flg = strFlgConvert;
            var PROJConts = new string[ASINFO_VER_MAX];
            for (int i = 0; i < ASINFO_VER_MAX; i++)
            {
                PROJConts[i] = string.Empty;
            }
            // len is clamped before use: above 15 becomes 15, below 3 becomes 3, and 5 or 6
            // becomes 7, while 4 and 7 to 15 stay as they are. For example, two flag lines print
            // as three rows, with the last row empty.
            var countStr = 0;

            //Maximum number of operating projectors
            if (len > ASINFO_VER_MAX)
            {
                len = ASINFO_VER_MAX;
            }
            else if (len < 3)//STACK Correspondence
            {
                len = 3;
            }
            else if (len == 5 || len == 6)//STACK Correspondence
            {
                len = 7;
            }

            if (!flg.Equals(string.Empty))
            {
                //Analyze and write to parse array
                for (int i = 0; i < len; i++)
                {
                    // Each pass moves the text before the next CRLF into PROJConts; the final
                    // piece without a CRLF is stored and ends the loop. Lines beyond len are
                    // dropped, so 17 lines keep only the first 15.
                    PROJConts[i] = string.Empty;

                    cnt = flg.IndexOf("\r\n");
                    if (cnt < 0)
                    {
                        if (flg.Equals(string.Empty))
                        {
                            break;
                        }
                        else
                        {
                            PROJConts[countStr] = flg;
                            countStr += 1;
                            break;
                        }
                    }

                    PROJConts[countStr] = flg.Substring(0, cnt);
                    flg = flg.Substring(cnt + 2);
                    countStr += 1;
                }
                
                //Output
                for (int i = 0; i < len; i++)
                {
                    if (len == 4)
                    {
                        ret += PROJLines[i];
                        ret += PROJConts[i];
                        ret += "\r\n";
                    }
                    else if (len <= 3)//STACK Correspondence
                    {
                        ret += PROJCALines[i];
                        ret += PROJConts[i];
                        ret += "\r\n";
                    }
                    else if (i >= 5)//OVER Correspondence
                    {
                        //If not applicable, it will be blank.
                        if (PROJConts[i].Equals(string.Empty))
                        {
                            ret += PROJLinesFor[i];
                            ret += "----";
                        }
                        else
                        {
                            ret += PROJLinesFor[i];
                            ret += PROJConts[i];
                        }

                        ret += "\r\n";
                    }
                    else
                    {
                        ret += PROJLinesFor[i];
                        ret += PROJConts[i];
                        ret += "\r\n";
                    }
                }
            }
            // Blank line after the flag block, written even when the block was skipped.
            ret += "\r\n";

            //18 Lamp 1 Operation Time(C)
            ret += "Lamp1 Op. Time (C)           \t: ";
            // From here on, each row is a fixed slot printed even when empty. The lamp 1 and lamp
            // 2 pairs use slots 18/19, 22/23, 26/27, 30/31 and 34/35, which are items 0x13/0x14,
            // 0x17/0x18, 0x1B/0x1C, 0x1F/0x20 and 0x23/0x24.
            ret += parseLine[18];
            ret += "\r\n";
            //19 Lamp 2 Operation Time(C)
            ret += "Lamp2 Op. Time (C)           \t: ";
            ret += parseLine[19];
            ret += "\r\n";

            //22 Lamp 1 Operation Time(H/M/L) 
            ret += "Lamp1 Op. Time (H/M/L)       \t: ";
            ret += parseLine[22];
            ret += "\r\n";
            //23 Lamp 2 Operation Time(H/M/L)
            ret += "Lamp2 Op. Time (H/M/L)       \t: ";
            ret += parseLine[23];
            ret += "\r\n";

            //26 Lamp 1 Replacement
            ret += "Lamp1 Replacement           \t: ";
            ret += parseLine[26];
            ret += "\r\n";
            //27 Lamp 2 Replacement
            ret += "Lamp2 Replacement           \t: ";
            ret += parseLine[27];
            ret += "\r\n";

            //30 Lamp 1 ON
            ret += "Lamp1 ON                    \t: ";
            ret += parseLine[30];
            ret += "\r\n";
            //31 Lamp 2 ON
            ret += "Lamp2 ON                    \t: ";
            ret += parseLine[31];
            ret += "\r\n";

            //34 Lamp 1 OFF
            ret += "Lamp1 OFF                   \t: ";
            ret += parseLine[34];
            ret += "\r\n";
            //35 Lamp 2 OFF
            ret += "Lamp2 OFF                   \t: ";
            ret += parseLine[35];
            ret += "\r\n";

            //Accum. Total Operation Time (STACK)
            ret += "Accum. Total Op Time        \t: ";
            // Slot 38 is item 0x27; slots 39 and 40 (items 0x28 and 0x29) follow as the N/U/D
            // times.
            ret += parseLine[38];
            ret += "\r\n";

            // Lamp 1 Operation Time (N/U/D)
            ret += "Lamp1 Op. Time (N/U/D)      \t: ";
            ret += parseLine[39];
            ret += "\r\n";

            // Lamp 2 Operation Time (N/U/D)
            ret += "Lamp2 Op. Time (N/U/D)      \t: ";
            ret += parseLine[40];
            ret += "\r\n";

            // Slots 41 and 42 print under a blank label only when filled, but each is followed by
            // a CRLF either way, so an empty slot leaves an empty line.
            if (!parseLine[41].Equals(string.Empty))
            {
                ret += "                            \t: ";
                ret += parseLine[41];
            }

            ret += "\r\n";


            if (!parseLine[42].Equals(string.Empty))
            {
                ret += "                            \t: ";
                ret += parseLine[42];
            }

            ret += "\r\n";


            // i Operation Time
            ret += "i Operation Time            \t: ";
            // Slots 43, 44 and 45 are items 0x2C, 0x2D and 0x2E.
            ret += parseLine[43];
            ret += "\r\n";


            //50 WiHD Destination
            ret += "WiHD Destination            \t: ";
            ret += parseLine[44];
            ret += "\r\n";

            //51 Direction
            ret += "Direction                   \t: ";
            ret += parseLine[45];
            ret += "\r\n";

            // Panel Op.Time
            if (!parseLine[48].Equals(string.Empty))
            {
                // The Panel Op.Time row appears only when slot 48 (item 0x31) is filled.
                ret += "Panel Op.Time                 \t: ";
                ret += parseLine[48];
                ret += "\r\n";
            }

            //Information displayed only for projectors with the Lamp 1 Operation Time (N/U/V) normal/quiet mode version
            // Lamp 1 Operation Time (N/U/V) / Laser light source operating hour (normal mode) That has
            if (!parseLine[49].Equals(string.Empty))
            {
                // Once slot 49 (item 0x32) is non-empty, all six mode rows are printed. Rows
                // beyond the supplied values read empty, because GetASInfo2FSplitElement returns
                // an empty string for empty input.
                var getTmp = parseLine[49];
                ret += "    (Normal)                  \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Quiet)                   \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Extended)                \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Custom)                  \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (100-120V)                \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
                ret += "    (Medium)                  \t: ";
                ret += GetASInfo2FSplitElement(ref getTmp);
                ret += "\r\n";
            }

            //54 POP
            ret += "POP replacement               \t: ";
            // Slot 50 is item 0x33.
            ret += parseLine[50];
            ret += "\r\n";

            // Lamp 1 Normal
            ret += "Lamp1 Normal                  \t: ";
            // The lamp rows use the high-range slots accepted above: 127-131 and 135-139 for lamp
            // 1, and 143-147 and 151-155 for lamp 2, which are items 0x80-0x84, 0x88-0x8C,
            // 0x90-0x94 and 0x98-0x9C.
            ret += parseLine[127];
            ret += "\r\n";

            // Lamp 1 Up
            ret += "Lamp1 Up                  \t: ";
            ret += parseLine[128];
            ret += "\r\n";

            // Lamp 1 Down
            ret += "Lamp1 Down                  \t: ";
            ret += parseLine[129];
            ret += "\r\n";

            // Lamp 1 Angled Up  
            ret += "Lamp1 Angled Up                  \t: ";
            ret += parseLine[130];
            ret += "\r\n";

            // Lamp 1 Angled Down  
            ret += "Lamp1 Angled Down            \t: ";
            ret += parseLine[131];
            ret += "\r\n";

            // Lamp 1 Op. Time(C)
            ret += "Lamp1 Op. Time(C)            \t: ";
            ret += parseLine[135];
            ret += "\r\n";

            // Normal /Eco
            ret += "Normal/Eco                  \t: ";
            ret += parseLine[136];
            ret += "\r\n";

            // Lamp 1 Replacement
            ret += "Lamp1 Replacement           \t: ";
            ret += parseLine[137];
            ret += "\r\n";

            // Lamp 1 ON
            ret += "Lamp1 ON                  \t: ";
            ret += parseLine[138];
            ret += "\r\n";

            // Lamp 1 OFF
            ret += "Lamp1 OFF                  \t: ";
            ret += parseLine[139];
            ret += "\r\n";

            // Lamp 2 Normal
            ret += "Lamp2 Normal                  \t: ";
            ret += parseLine[143];
            ret += "\r\n";

            // Lamp 2 Up
            ret += "Lamp2 Up                  \t: ";
            ret += parseLine[144];
            ret += "\r\n";

            // Lamp 2 Down
            ret += "Lamp2 Down                  \t: ";
            ret += parseLine[145];
            ret += "\r\n";

            // Lamp 2 Angled Up  
            ret += "Lamp2 Angled Up                  \t: ";
            ret += parseLine[146];
            ret += "\r\n";

            // Lamp 2 Angled Down            
            ret += "Lamp2 Angled Down           \t: ";
            ret += parseLine[147];
            ret += "\r\n";

            // Lamp 2 Op. Time(C)
            ret += "Lamp2 Op. Time(C)           \t: ";
            ret += parseLine[151];
            ret += "\r\n";

            // Normal /Eco
            ret += "Normal/Eco                  \t: ";
            ret += parseLine[152];
            ret += "\r\n";

            // Lamp 2 Replacement
            ret += "Lamp2 Replacement           \t: ";
            ret += parseLine[153];
            ret += "\r\n";

            // Lamp 2 ON
            ret += "Lamp2 ON                  \t: ";
            ret += parseLine[154];
            ret += "\r\n";

            // Lamp 2 OFF
            ret += "Lamp2 OFF                  \t: ";
            ret += parseLine[155];
            ret += "\r\n";


            // Every unplaced body is listed last, in the order received, each as an Unknown row.
            foreach (var getNoattribute in notFindMenuItemList)
            {
                ret += "Unknown                      \t: ";
                ret += getNoattribute;
                ret += "\r\n";
            }

            return ret;
        }
        /// <summary>
        /// Additional notes and splitting for "01=XXXXXXX \ r\n01= XXXXXXX"
        /// </summary>
        /// <param name="data">Data to be parsed (after parsing is completed, it will be parsed and deleted from the string.)Used to determine whether it can be broken down.</param>
        /// <returns>Parage result</returns>
        private static string GetASInfo2FSplitElement(ref string data)
        {
            // Removes the first CRLF-separated value from data and returns it. For example, 10
            // CRLF 20 returns 10 and leaves 20; the next call returns 20 and leaves data empty,
            // and later calls return empty strings. An empty value between two CRLFs comes back as
            // empty text.
            var ret = "";

            // Find "\r\n"
            int pos = data.IndexOf("\r\n", 0);
            if (pos >= 0)
            {
                //If it's there. Break down to that border
                ret = data.Substring(0, pos);
                data = data.Substring(pos + "\r\n".Length);
            }
            else if (!data.Equals(string.Empty))
            {
                // Think of the final element as being here if it doesn't.
                ret = data;
                data = string.Empty;
            }

            return ret;
        }
        /// <summary>
        /// "**01,00"”
        /// </summary>
        /// <returns>Result</returns>
        private static string ConvertLogInfo(ProjectorRecvData projectorRecvData)
        {
            // Returns the stored reply with bare CRs widened and a closing CRLF added. Empty
            // RecvData, caused by a header mismatch, yields the dash placeholder with no section
            // header.
            string recv = projectorRecvData.RecvData;

            if (recv.Equals(string.Empty))
            {
                return DATA_STRING_ERROR;
            }

            // '\r' “\r\n”Convert to
            recv = recv.Replace("\r", "\r\n");

            return recv + "\r\n";
        }

        // "**02,00”
        private static string ConvertTempInfo(ProjectorRecvData projectorRecvData)
        {
            // TEMP text is returned without CR widening; only a trailing CRLF is added.
            string recv = projectorRecvData.RecvData;

            if (recv.Equals(string.Empty))
            {
                return DATA_STRING_ERROR;
            }

            return recv + "\r\n";
        }
    }
}
