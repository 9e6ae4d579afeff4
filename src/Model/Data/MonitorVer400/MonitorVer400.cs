using System;
using System.Text;
using System.Xml.Serialization;

using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using GaldaLix.ViewModel;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication;
using GaldaLix.Common;
using static GaldaLix.Common.Tools;

namespace GaldaLix.Model.Data.MonitorVer400
{
    /// <summary>
    /// File read class of a schedule file
    /// </summary>
    class Monitor400ScheduleFileMgr
    {

        #region Const
        /// <summary>
        /// Successfully completed by function reading
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_OK = 2001;
        /// <summary>
        /// General failure of a function
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_NG = 2002;
        /// <summary>
        /// File open failure
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_OPEN = 2003;
        /// <summary>
        /// Content unusual abnormalities
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_INVALID = 2004;
        /// <summary>
        /// Version mismatch
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_VERSION = 2005;

        /// <summary>
        /// Schedule data file name
        /// </summary>
        public const string PLUGIN_TIMER_DATA_FILE_PATH = "EMP Monitor Timer.ini";

        /// <summary>
        /// Update confirmation flag per day
        /// </summary>
        public const int TIMER_FLG_DAYKIND_ONEDAY = 1;
        /// <summary>
        /// Daily check flag
        /// </summary>
        public const int TIMER_FLG_DAYKIND_WEEK = 2;
        /// <summary>
        /// Every update check flag
        /// </summary>
        public const int TIMER_FLG_DAYKIND_EVERYDAY = 3;

        /// <summary>
        /// Start value of the action action flag
        /// </summary>
        private const int TIMER_FLG_ACTION_MIN = 1;
        /// <summary>
        /// Maximum value of the action flag
        /// </summary>
        private const int TIMER_FLG_ACTION_MAX = 22;
        /// <summary>
        /// Multiple input start flag
        /// </summary>
        private const int TIMER_FLG_ACTION_MB_START = 50;
        /// <summary>
        /// Multiple input end flag
        /// </summary>
        private const int TIMER_FLG_ACTION_MB_END = 51;

        /// <summary>
        /// Monitor input
        /// </summary>
        public const int TIMER_FLG_ACTION_DVIDEO = 9;
        /// <summary>
        /// Power supply ON/The edge of the power supply
        /// </summary>
        public const int TIMER_FLG_ACTION_EASYMP = 10;

        /// <summary>
        /// Sunday
        /// </summary>
        public const int TIMER_FLG_WEEK_SUN = 1;
        /// <summary>
        /// Monday
        /// </summary>
        public const int TIMER_FLG_WEEK_MON = 2;
        /// <summary>
        /// Tuesday
        /// </summary>
        public const int TIMER_FLG_WEEK_TUS = 4;
        /// <summary>
        /// Wednesday
        /// </summary>
        public const int TIMER_FLG_WEEK_WED = 8;
        /// <summary>
        /// Thursday
        /// </summary>
        public const int TIMER_FLG_WEEK_THU = 16;
        /// <summary>
        /// Friday
        /// </summary>
        public const int TIMER_FLG_WEEK_FRI = 32;
        /// <summary>
        /// Saturday
        /// </summary>
        public const int TIMER_FLG_WEEK_SAT = 64;
        /// <summary>
        /// Set all the bits to “1,” all days of the week are an object.
        /// </summary>
        public const int TIMER_FLG_WEEK_ALL = 127;	// b01111111

        /// <summary>
        /// Header character string of a timer plug-in data file(Mounting of multiple cassettes support before)
        /// </summary>
        private const string PLUGIN_TIMER_TIMER_FILE_HEADER_STR402 = "TimerPlugin Infomation Data File for EMP Monitor V4.02 Version1.00";
        /// <summary>
        /// Header character string of a schedule data file
        /// </summary>
        private const string PLUGIN_TIMER_TIMER_FILE_HEADER_STR422 = "TimerPlugin Infomation Data File for EMP Monitor V4.xx Version1.00";
        private const string PLUGIN_TIMER_TIMER_FILE_HEADER_STR = "TimerPlugin Infomation Data File for EMP Monitor V4.xx Version2.00";

        /// <summary>
        /// Number of plug-in scheduled data property
        /// </summary>
        private const int PLUGIN_SCHEDULE_DATA_PROPERTYCOUNT = 13;

        /// <summary>
        /// Plug-in non- compliant schedule data property count
        /// </summary>
        private const int PLUGIN_SCHEDULE_DATA_PROPERTYCOUNT_NONMB = 10;

        #endregion



        #region "Definition of a member variable"
        /// <summary>
        /// Copies of the schedule data in EMPmonitor format
        /// </summary>
        public ScheduleInfoV410[] m_cSheduleInfosV4;
        #endregion


        #region "constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        public Monitor400ScheduleFileMgr()
        {
            m_cSheduleInfosV4 = null;
        }
        #endregion




        /// <summary>
        /// Read data from the file
        /// </summary>
        /// <param name="iniFolderPath"></param>
        /// <param name="uniqueIDDictionary"></param>
        /// <returns></returns>
        public int ReadData(string iniFolderPath, ref Dictionary<int, int> uniqueIDDictionary)
        {
            string FilePath = iniFolderPath + "\\" + PLUGIN_TIMER_DATA_FILE_PATH;
            int ret = DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_OK;

            byte[] Buff;
            string strBuff = "";

            m_cSheduleInfosV4 = new ScheduleInfoV410[0];

            try
            {
                //Read a file
                FileStream fstream;
                try
                {
                    if (File.Exists(FilePath))
                    {
                        fstream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                    }
                    else
                    {// NG
                        DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Invalid File Path :{0}", FilePath), "ReadData");
                        return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_OPEN;
                    }
                }
                catch (Exception ex)
                {// NG
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Excepcion has occured in FileStream New", "ReadData");
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "ReadData");
                    return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_OPEN;
                }


                try
                {
                    //apacity 0Sometime, error is generated if the bite array is expected.。
                    if (fstream.Length == 0)
                    {
                        DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("{0} is Empty", PLUGIN_TIMER_DATA_FILE_PATH), "ReadData");
                        fstream.Close();
                        return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_INVALID;
                    }
                }
                catch (Exception ex)
                {// NG
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Exception has occured in FileStream.Length", "ReadData");
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "ReadData");
                    fstream.Close();
                    return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_INVALID;
                }


                Buff = new byte[fstream.Length];
                try
                {
                    fstream.Read(Buff, 0, Buff.Length);
                }
                catch (Exception ex)
                {// NG
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Excepcion has occured in FileStream Read", "ReadData");
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "ReadData");
                    fstream.Close();
                    return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_OPEN;
                }

                fstream.Close();
                strBuff = Encoding.Default.GetString(Buff);

                ret = AssignScheduleDataToProperty(strBuff);
            }

            catch (Exception ex)
            {// NG
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Unexpected xcepcion has occured in FileStream Read", "ReadData");
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "ReadData");
                return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_NG;
            }

            return ret;
        }


        /// <summary>
        /// Set the acquired value to your own property
        /// </summary>
        /// <param name="strData">Read data string</param>
        /// <returns>result</returns>
        private int AssignScheduleDataToProperty(string strData)
        {
            string[] strArrayScheduleData = null;

            try
            {
                strArrayScheduleData = strData.Replace("\r\n", "\n").Split('\n');
            }
            catch (Exception ex)
            {// NG
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Excepcion has occured in strData.Replace", "AssignScheduleDataToProperty");
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "AssignScheduleDataToProperty");
                return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_NG;
            }

            if (strArrayScheduleData == null)
            {
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "ScheduleFileVer4.cs AssignScheduleDataToProperty : No number is assigned in strArrayScheduleData ", "AssignScheduleDataToProperty");
                return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_NG;
            }

            string headerString = strArrayScheduleData[0];
            if (headerString != PLUGIN_TIMER_TIMER_FILE_HEADER_STR && headerString != PLUGIN_TIMER_TIMER_FILE_HEADER_STR402 && headerString != PLUGIN_TIMER_TIMER_FILE_HEADER_STR422)
            {
                return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FILE_VERSION;
            }

            //Only the header line exists
            if (strArrayScheduleData.Length == 1)
            {
                return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_OK;
            }

            //Schedule data is copied to a modulus class property
            ScheduleInfoV410 scheduleV4 = null;
            uint registNum = 1;
            for (int iCnt = 1; iCnt < strArrayScheduleData.Length; iCnt++)
            {
                scheduleV4 = StringToScheduleData(strArrayScheduleData[iCnt]);
                if (scheduleV4 != null)
                {
                    //Add one in the entity form of the modulus schedule.
                    Array.Resize(ref m_cSheduleInfosV4, (int)registNum);
                    m_cSheduleInfosV4[registNum - 1] = scheduleV4;
                    m_cSheduleInfosV4[registNum - 1].RegistNum = registNum;
                    registNum++;
                }
            }
            return DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_OK;
        }


        /// <summary>
        /// Divide it into respective data with an original schedule file character string
        /// </summary>
        /// <param name="originalData">Schedule file data</param>
        /// <returns></returns>
        private string[] SplitScheduleStringData(string originalData)
        {
            List<string> arrayList = new List<string>();
            string[] resultData = null;
            char splitLetter = ',';

            try
            {
                //splitLetter ","acquired by nibble
                string str = originalData;
                while (0 < str.Length)
                {
                    //****When you circumscribe it by the dual quote, there is "," by the array.

                    string strCutData = string.Empty;
                    int iSeekStatus = str.IndexOf(splitLetter);
                    //", seek
                    if (0 <= iSeekStatus)
                    {
                        //substring until”,”
                        strCutData = str.Substring(0, iSeekStatus);

                        //Confirm if a starting portion is" .
                        if (0 == strCutData.IndexOf("\""))
                        {
                            //After passing "substring, of the following “, “It seeks.
                            int iSeekStatus2 = str.IndexOf("\"", 1);

                            if (-1 != iSeekStatus2)
                            {
                                iSeekStatus = str.IndexOf(splitLetter, iSeekStatus2);

                                if (0 <= iSeekStatus)
                                {
                                    //substring until「,」（Include）
                                    strCutData = str.Substring(0, iSeekStatus);
                                }
                                else
                                {
                                    arrayList.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                arrayList.Clear();
                                break;
                            }
                        }

                        //Delete up to and including ","
                        str = str.Substring(iSeekStatus + 1);
                    }
                    else
                    {
                        strCutData = str;
                        str = string.Empty;
                    }

                    //Add an array
                    arrayList.Add(strCutData);
                }
            }
            catch (Exception)
            {
                arrayList.Clear();
            }
            finally
            {
                resultData = arrayList.ToArray();
            }
            return resultData;
        }



        /// <summary>
        /// Conversion from the character string of EMPmonitor file to the schedule data class
        /// 
        /// Other accounts consultation
        /// * The beginning character It classifies it in delimiting character by the letter.
        /// </summary>
        /// <param name="strData">Schedule data considered EMPmonitor file</param>
        private ScheduleInfoV410 StringToScheduleData(string strData)
        {
            ScheduleInfoV410 data = new ScheduleInfoV410();
            string[] strSplitData = SplitScheduleStringData(strData);

            try
            {
                if (strSplitData.Length != PLUGIN_SCHEDULE_DATA_PROPERTYCOUNT
                 && strSplitData.Length != PLUGIN_SCHEDULE_DATA_PROPERTYCOUNT_NONMB)
                    return null;
            }
            catch (Exception ex)
            {// NG
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Excepcion has occured in strSplitData.Length", "StringToScheduleData");
                DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "StringToScheduleData");
                return null;
            }

            for (int idx = 0; idx < strSplitData.Length; idx++)
            {
                try
                {
                    if (strSplitData[idx] == string.Empty)
                        return null;

                    switch (idx)
                    {
                        case 0:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.ScheduleID = uint.Parse(strSplitData[idx]);
                            break;
                        case 1:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.ItemID = uint.Parse(strSplitData[idx]);
                            break;
                        case 2:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.DayKind = int.Parse(strSplitData[idx]);
                            break;
                        case 3:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.StartDate = DateTime.Parse(strSplitData[idx]);
                            break;
                        case 4:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.EndDate = DateTime.Parse(strSplitData[idx]);
                            break;
                        case 5:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.Week = int.Parse(strSplitData[idx]);
                            break;
                        case 6:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            DateTime dtTemp = data.StartDate.Date;
                            TimeSpan tsParse = DateTime.Parse(strSplitData[idx]).TimeOfDay;
                            dtTemp = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, tsParse.Hours, tsParse.Minutes, tsParse.Seconds);
                            data.Time = dtTemp;
                            break;
                        case 7:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.Action = int.Parse(strSplitData[idx]);
                            break;
                        case 8:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            if (strSplitData[idx] == "1")
                                data.EnableFlg = true;
                            else if (strSplitData[idx] == "0")
                                data.EnableFlg = false;
                            else
                                return null;
                            break;
                        case 9:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            if (strSplitData[idx] == "1")
                                data.ExceptionFlg = true;
                            else if (strSplitData[idx] == "0")
                                data.ExceptionFlg = false;
                            else
                                return null;
                            break;
                        case 10:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            if (strSplitData[10] == "1")
                                data.PlayFileType = true;
                            else if (strSplitData[10] == "0")
                                data.PlayFileType = false;
                            else
                                return null;
                            break;
                        case 11:
                            data.PlayFilePath = strSplitData[11].Trim('"');
                            break;
                        case 12:
                            if (strSplitData[idx].IndexOf(' ') >= 0)
                                return null;
                            data.RenewTime = int.Parse(strSplitData[12]);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {// NG
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, "Excepcion has occured in Parse Method", "StringToScheduleData");
                    DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", ex.ToString()), "StringToScheduleData");
                    return null;
                }
            }

            return data;
        }

    }
    #region
    /// <summary>
    /// Schedule function structure in file plug-in
    /// </summary>
    class ScheduleInfoV410
    {

        /// <summary>
        /// It is the timer ID がInvalid value
        /// </summary>
        public const int TIMER_FLG_ID_INVALID = 0;
        /// <summary>
        /// It is the date type がInvalid value
        /// </summary>
        public const int TIMER_FLG_DAYKIND_INVALID = 0;
        /// <summary>
        /// It is the start date がInvalid value
        /// </summary>
        public const int TIMER_FLG_DATE_INVALID = 0;
        /// <summary>
        /// It is the Action がInvalid value
        /// </summary>
        public const int TIMER_FLG_ACTION_INVALID = 0;
        /// <summary>
        /// It is days of the week がInvalid value
        /// </summary>
        public const int TIMER_FLG_WEEK_INVALID = 0;
        /// <summary>
        /// It is able 効Time flag
        /// </summary>
        public const bool TIMER_FLG_ENABLEFLG_ENABLE = true;
        /// <summary>
        /// It is ignored duty 効Time flag
        /// </summary>
        public const bool TIMER_FLG_EXCEPTIONFLG_DISABLE = false;
        /// <summary>
        /// It is a file 場合Flag
        /// </summary>
        public const bool TIMER_FLG_FILETYPE_FILE = false;
        /// <summary>
        /// It is a file path がInvalid value
        /// </summary>
        public const string TIMER_FLG_FILEPATH_INVALID = "";
        /// <summary>
        /// Update time value がMinimum value
        /// </summary>
        public const int TIMER_FLG_RENEWTIME_MIN = 1;
        /// <summary>
        /// Power ON action 位置 flag
        /// </summary>
        public const int TIMER_FLG_ACTION_ON = 1;
        /// <summary>
        /// The power supply OFF action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_OFF = 2;
        /// <summary>
        /// Computer input (RGB1) action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_PC1 = 3;
        /// <summary>
        /// Computer input (RGB2) action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_PC2 = 4;
        /// <summary>
        /// Component input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_BNC = 5;
        /// <summary>
        /// Composite input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_VIDEO = 6;
        /// <summary>
        /// S-input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_SVIDEO = 7;
        /// <summary>
        /// DVI input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_DVI = 8;
        /// <summary>
        /// Monitor input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_DVIDEO = 9;
        /// <summary>
        /// Power supply ON /The power supply edge action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_EASYMP = 10;
        /// <summary>
        /// Video (2) submission place flag
        /// </summary>
        public const int TIMER_FLG_ACTION_VIDEO2 = 11;
        /// <summary>
        /// UD action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_UD = 12;
        /// <summary>
        /// USB(TypeA) action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_USB = 13;
        /// <summary>
        /// LAN action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_LAN = 14;
        /// <summary>
        /// DVI(2) video action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_DVI2 = 15;
        /// <summary>
        /// USB(Type 2) action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_USB2 = 16;
        /// <summary>
        /// SDI input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_SDI = 17;
        /// <summary>
        /// DisplayPort input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_DISPLAYPORT = 18;
        /// <summary>
        /// HDBase-T input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_HDBASET = 19;
        /// <summary>
        /// White board input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_WHITEBOARD = 20;
        /// <summary>
        /// Screen mirroring input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_SCREENMIRRORING = 21;
        /// <summary>
        /// DVI( 3) image input action flag
        /// </summary>
        public const int TIMER_FLG_ACTION_DVI3 = 22;
        /// <summary>
        /// Action action flag of multiple input start
        /// </summary>
        public const int TIMER_FLG_ACTION_MB_START = 50;
        /// <summary>
        /// Action action flag of multiple input end
        /// </summary>
        public const int TIMER_FLG_ACTION_MB_END = 51;


        /// <summary>
        /// Schedule the ID
        /// </summary>
        public uint ScheduleID { get; set; }
        /// <summary>
        /// It is the item ID to execute processing
        /// </summary>
        public uint ItemID { get; set; }
        public int DayKind { get; set; }
        /// <summary>
        /// It is the start date and time
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// It is the end date and time
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// It is the time
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// It is days of the week
        /// </summary>
        public int Week { get; set; }
        /// <summary>
        /// It is the Action
        /// </summary>
        public int Action { get; set; }
        /// <summary>
        /// It is able 効
        /// </summary>
        public bool EnableFlg { get; set; }
        /// <summary>
        /// It is ignored duty 効
        /// </summary>
        public bool ExceptionFlg { get; set; }
        /// <summary>
        /// It is the recording number
        /// </summary>
        public uint RegistNum { get; set; }
        /// <summary>
        /// Update item file kind only 時
        /// </summary>
        public bool PlayFileType { get; set; }
        /// <summary>
        /// Updated item file path
        /// </summary>
        public string PlayFilePath { get; set; }
        /// <summary>
        /// Update time
        /// </summary>
        public int RenewTime { get; set; }



        public ScheduleInfoV410()
        {
            ScheduleID = 0;
            ItemID = 0;
            DayKind = TIMER_FLG_DAYKIND_INVALID;
            StartDate = new DateTime((long)TIMER_FLG_DATE_INVALID);
            EndDate = new DateTime((long)TIMER_FLG_DATE_INVALID);
            Time = new DateTime((long)TIMER_FLG_DATE_INVALID);
            Action = TIMER_FLG_ACTION_INVALID;
            Week = TIMER_FLG_WEEK_INVALID;
            EnableFlg = TIMER_FLG_ENABLEFLG_ENABLE;
            ExceptionFlg = TIMER_FLG_EXCEPTIONFLG_DISABLE;
            RegistNum = 0;
            PlayFileType = TIMER_FLG_FILETYPE_FILE;
            PlayFilePath = TIMER_FLG_FILEPATH_INVALID;
            RenewTime = TIMER_FLG_RENEWTIME_MIN;
        }

    }
    #endregion
}
