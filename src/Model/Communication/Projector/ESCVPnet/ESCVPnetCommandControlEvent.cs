/*
 * Converts between the projector's text protocol and typed values. MakeCommand turns an EventKind
 * into a query or control string ending in a carriage return. ParseCommand sorts a raw reply into
 * an EventKind by its leading "TAG=" prefix and keeps the text after the tag as CommandParam. That
 * payload is then passed to one of the ParseCommand* helpers, which split it on spaces or carriage
 * returns, read hexadecimal or decimal fields and fill a ref argument. Most helpers reset their
 * output at the start and again on any exception, so a false result leaves it empty or at a
 * sentinel value. AnalysisStatusCommandData gathers batched replies per kind, and
 * CheckLightSourceType infers the light source from a model string.
 */
using System;
using System.Collections.Generic;
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using Codeplex.Data;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// ESC/VP.net (RS232C, LAN, 無線LAN / Miracast, SlotIn & Applications)
    /// </summary>
    public class ESCVPnetCommandControlEvent
    {
        /// <summary>
        /// Names both what to send (MakeCommand) and how a reply was classified (ParseCommand and
        /// the helpers). Only Null, Non, Error and Unknown have explicit values; every later member
        /// takes the next consecutive number from 4 upward, so inserting a member anywhere after
        /// Unknown renumbers all members below it.
        /// </summary>
        public enum EventKind
        {
            /// <summary>
            /// Reset value set by Init(). ParseCommandInputSource also returns it for error replies
            /// and unrecognised source codes, and MakeCommand returns an empty string for it.
            /// </summary>
            Null = 0,

            /// <summary>
            /// 無変化
            /// </summary>
            Non = 1,

            /// <summary>
            /// Set by ParseCommand only for the exact reply "ERR\r:", with CommandParam set to
            /// ERR_STRING.
            /// </summary>
            Error = 2,

            /// <summary>
            /// Catch-all from ParseCommand for replies that contain a colon but no recognised tag,
            /// and for every IMFUNC= reply. The caller must therefore remember which IMFUNC query
            /// it sent in order to pick the 0C, 0E or 11 helper.
            /// </summary>
            Unknown = 3,

            /// <summary>
            /// AVミュート
            /// </summary>
            AVMute,

            /// <summary>
            /// AVミュートオン
            /// </summary>
            AVMuteOn,

            /// <summary>
            /// AVミュートオフ
            /// </summary>
            AVMuteOff,

            /// <summary>
            /// 電源オン
            /// </summary>
            PowerOn,

            /// <summary>
            /// 電源オフ
            /// </summary>
            PowerOff,

            /// <summary>
            /// 電源オン(IMPWR ON)
            /// </summary>
            IMPowerOn,

            /// <summary>
            /// 電源オフ(IMPWR OFF)
            /// </summary>
            IMPowerOff,

            /// <summary>
            /// コンピューター1
            /// </summary>
            SourceComputer1,

            /// <summary>
            /// コンピューター2
            /// </summary>
            SourceComputer2,

            /// <summary>
            /// HDMI 1
            /// </summary>
            SourceDVIHDMI1,

            /// <summary>
            /// HDMI 2
            /// </summary>
            SourceDVIHDMI2,

            /// <summary>
            /// HDMI 3
            /// </summary>
            SourceDVIHDMI3,

            /// <summary>
            /// USBディスプレイ
            /// </summary>
            SourceUSBDisplay,

            /// <summary>
            /// USB1(設定ファイル)
            /// </summary>
            SourceUSB1,

            /// <summary>
            /// USB2(プレゼンターファイル)
            /// </summary>
            SourceUSB2,

            /// <summary>
            /// LAN(Conference)
            /// </summary>
            SourceLAN,

            /// <summary>
            /// ホワイトボード 
            /// </summary>
            SourceWhiteBoard,

            /// <summary>
            /// 画面ミラーリング 1(無線LAN/Miracast)
            /// </summary>
            SourceScreenMirroring1,

            /// <summary>
            /// 画面ミラーリング 2(無線LAN/Miracast)
            /// </summary>
            SourceScreenMirroring2,

            /// <summary>
            /// BNC
            /// </summary>
            SourceBNC,

            /// <summary>
            /// S-Video
            /// </summary>
            SourceSVideo,

            /// <summary>
            /// ビデオ(RCA)
            /// </summary>
            SourceVideoRCA,

            /// <summary>
            /// ビデオ(BNC)
            /// </summary>
            SourceVideoBNC,

            /// <summary>
            /// SDI
            /// </summary>
            SourceSDI,

            /// <summary>
            /// HDBaseT
            /// </summary>
            SourceHDBaseT,

            /// <summary>
            /// DisplayPort
            /// </summary>
            SourceDisplayPort,

            /// <summary>
            /// DVideo
            /// </summary>
            SourceDVideo,

            /// <summary>
            /// EasyMP
            /// </summary>
            SourceEasyMP,

            /// <summary>
            /// Spotlight
            /// </summary>
            SourceSpotlight,

            /// <summary>
            /// USB DisplayX(SD Player)
            /// </summary>
            SourceSDPlayer,

            /// <summary>
            /// Slot
            /// </summary>
            SourceSlot,

            /// <summary>
            /// Query Power Status
            /// </summary>
            Power,

            /// <summary>
            /// Query Power Status(IMPWR?)
            /// </summary>
            IMPower,

            /// <summary>
            /// Query Current source
            /// </summary>
            Source,

            /// <summary>
            /// Query Version
            /// </summary>
            Ver,

            /// <summary>
            /// Query Lamp usage time
            /// </summary>
            Lamp,

            /// <summary>
            /// Query Lamp usage time(Lumen)
            /// </summary>
            LampStatus,

            /// <summary>
            /// Query Projector status
            /// </summary>
            PWStatus,

            /// <summary>
            /// Query Various projector status
            /// </summary>
            MBStatus,

            /// <summary>
            /// Query Serial number
            /// </summary>
            SNO,

            /// <summary>
            /// Query Network MAC
            /// </summary>
            NWMAC,

            /// <summary>
            /// Data of event (IMEVENT)
            /// </summary>
            IMEvent,

            /// <summary>
            /// Refinements of IMEvent that ParseCommand chooses from the hexadecimal event code in
            /// the first field; each suffix is that code. IMEvent_0012 also needs the second and
            /// third fields to match. MakeCommand has no case for these, so they only describe
            /// received notices.
            /// </summary>
            IMEvent_0006_SourceChange,
            IMEvent_0014,
            IMEvent_0017_MainFuncStatus,
            IMEvent_001C,
            IMEvent_002D_AutoCorrect,
            IMEvent_002E,
            IMEvent_0012,

            /// <summary>
            /// Light source type(LSTYPE?)
            /// </summary>
            LSTYPE,

            /// <summary>
            /// Constant brightness mode(LUMCONST?)
            /// </summary>
            LUMCONST,

            /// <summary>
            /// Menu information(MENUINFO? 0B)
            /// </summary>
            MENUINFO_0B,

            /// <summary>
            /// ASInfo
            /// </summary>
            ASInfo,

            /// <summary>
            /// ASInfo 01(MAC address)
            /// </summary>
            ASInfo_01,

            /// <summary>
            /// ASInfo 07(MRScr)
            /// </summary>
            ASInfo_07,

            /// <summary>
            /// ASInfo 08(Ms)
            /// </summary>
            ASInfo_08,

            /// <summary>
            /// ASInfo 89(Version)
            /// </summary>
            ASInfo_89,

            /// <summary>
            /// ASInfo 99(Chip Info)
            /// </summary>
            ASInfo_99,

            /// <summary>
            /// Temperature
            /// </summary>
            TEMP,

            /// <summary>
            /// CPU Temperature
            /// </summary>
            TEMP_01,

            /// <summary>
            /// INLET Temperature
            /// </summary>
            TEMP_02,

            /// <summary>
            /// Loginfo
            /// </summary>
            Loginfo,

            /// <summary>
            /// Lamp Information
            /// </summary>
            Loginfo_01_00,

            /// <summary>
            /// Filter Information
            /// </summary>
            Loginfo_02_00,

            /// <summary>
            /// Log information(03 00)
            /// </summary>
            Loginfo_03_00,

            /// <summary>
            /// Log information(04)
            /// </summary>
            Loginfo_04,

            /// <summary>
            /// Log information(05 00)
            /// </summary>
            Loginfo_05_00,

            /// <summary>
            /// Log information(06 00)
            /// </summary>
            Loginfo_06_00,

            /// <summary>
            /// Log information(07 00)
            /// </summary>
            Loginfo_07_00,

            /// <summary>
            /// Error Information
            /// </summary>
            Loginfo_08_00,

            /// <summary>
            /// Log information(08 FF)
            /// </summary>
            Loginfo_08_FF,

            /// <summary>
            /// Power supply operation time
            /// </summary>
            Loginfo_B1_00,

            /// <summary>
            /// Cooling Fan Operation Time
            /// </summary>
            Loginfo_B2_00,

            /// <summary>
            /// Lamp Information
            /// </summary>
            Loginfo_C1_00,

            /// <summary>
            /// Filter Information
            /// </summary>
            Loginfo_C2_00,

            /// <summary>
            /// Query Network Alert Mail Settings
            /// </summary>
            SETLOG,

            /// <summary>
            /// Query System Value
            /// </summary>
            SMSYSTEM,

            /// <summary>
            /// Query On-Screen Display Mode Settings
            /// </summary>
            ONSCREEN,

            /// <summary>
            /// Query Lamp Shutter Status
            /// </summary>
            LSHUT,

            /// <summary>
            /// Query Lamp Lighting Method
            /// </summary>
            LAMPSEL,

            /// <summary>
            /// Query Lamp Light Source Control
            /// </summary>
            LAMPLTSA,

            /// <summary>
            /// Query H/V resolution
            /// </summary>
            HVRESOL,

            /// <summary>
            /// Query Color space
            /// </summary>
            CSPACE,

            /// <summary>
            /// Query Frequency
            /// </summary>
            INFREQ,

            /// <summary>
            /// Query Synchronous signal
            /// </summary>
            SYNCINFO,

            /// <summary>
            /// Query Local Input
            /// </summary>
            VINPUT,

            /// <summary>
            /// Query Local Input
            /// </summary>
            VINPUTS,

            /// <summary>
            /// Query HDBaseT Settings
            /// </summary>
            HDBASET,

            /// <summary>
            /// Query Network Connection Settings
            /// </summary>
            NWCNF,

            /// <summary>
            /// Query Network IP Address
            /// </summary>
            NWIPDISP,

            /// <summary>
            /// Query Network Standby Mode Settings
            /// </summary>
            NWPNAME,

            /// <summary>
            /// Query Mirroring View
            /// </summary>
            NWWLCNFS,

            /// <summary>
            /// Query Network Settings
            /// </summary>
            NWESSDISP,

            /// <summary>
            /// Query Mirroring IP Address
            /// </summary>
            NWWLIPDISP,

            /// <summary>
            /// Query Mirroring MAC Address
            /// </summary>
            NWWLMAC,

            /// <summary>
            /// Query Mirroring Encryption Configuration
            /// </summary>
            NWWLSEC,

            /// <summary>
            /// Query Lamp
            /// </summary>
            LAMPS,

            /// <summary>
            /// Query Installation status
            /// </summary>
            DIRECTION,

            /// <summary>
            /// Query Projector information
            /// </summary>
            PJINFO,

            /// <summary>
            /// SPOWER ON
            /// </summary>
            SPOWER_ON,

            /// <summary>
            /// SPOWER 01
            /// </summary>
            SPOWER_01,

            /// <summary>
            /// Query Camera resolution
            /// </summary>
            IMWEBCAPDISP,

            /// <summary>
            /// Query camera setting
            /// </summary>
            IMMSMSECTIONS,

            /// <summary>
            /// Query projector status(Temperature)
            /// </summary>
            SMACLOG,

            /// <summary>
            /// Query projector status(Time)
            /// </summary>
            SMTEMPERRLOG,

            /// <summary>
            /// Query Temperature log
            /// </summary>
            SMTEMPHIST,

            /// <summary>
            /// Query Automatic Correction & Level Setting Function Status (All)
            /// </summary>
            IMFUNC_0C,
            
            /// <summary>
            /// Query Automatic Correction & Level Setting Function Status (Screen Adjustment, Color Adjustment, Light Source Calibration)
            /// </summary>
            IMFUNC_0E,

            /// <summary>
            /// Sent as IMFUNC? 0F and IMFUNC? 10. Like every IMFUNC= reply, the answer parses to
            /// Unknown.
            /// </summary>
            IMFUNC_0F,

            IMFUNC_10,

            /// <summary>
            /// Query Automatic Correction & Level Setting Function Status (Refresh Mode)
            /// </summary>
            IMFUNC_11,

            /// <summary>
            /// These four send IMACSTATUS? with codes 01 to 04 in this order. ParseCommand maps an
            /// IMACSTATUS= reply back to one of them by its first field, using the same codes.
            /// </summary>
            AutoCorrectStatusLightSource,
            AutoCorrectStatusColor,
            AutoCorrectStatusScreen,
            AutoCorrectStatusRefreshMode,

            /// <summary>
            /// These start or cancel automatic corrections. MakeCommand maps each to a fixed
            /// control string, and ParseCommand never produces these kinds.
            /// </summary>
            AutoCorrectRunLightSource,
            AutoCorrectRunColor,
            AutoCorrectRunScreen,
            AutoCorrectRunRefreshMode,
            AutoCorrectRunRefreshModeCancel,

            /// <summary>
            /// ParseCommand tags the replies to these queries with the same kinds. The two
            /// temperature payloads are in the form read by ParseCommandIMAIRTEMP and
            /// ParseCommandIMMAXOPTEMP.
            /// </summary>
            IMAIRTEMP,
            IMMAXOPTEMP,
            IMNWPNAME,

            /// <summary>
            /// Query Signal check
            /// </summary>
            SOURCELIST,

            /// <summary>
            /// Query  External Camera Status
            /// </summary>
            EXTCAMERASTS,

            ANDRDTV,
        };

        /// <summary>
        /// Communication control event type
        /// </summary>
        public EventKind Kind;

        /// <summary>
        /// パラメータ？
        /// </summary>
        public string CommandParam;

        /// <summary>
        /// ParseCommand stores this in CommandParam for an error reply, and most ParseCommand*
        /// helpers compare their input with it exactly. They therefore expect this converted form,
        /// not the raw "ERR\r:".
        /// </summary>
        public const string ERR_STRING = "ERR:";
        public const string SNO_UNDEFINED_STRING = "00000000000";
        /// <summary>
        /// Constructor
        /// </summary>
        public ESCVPnetCommandControlEvent()
        {
            // Starts from the reset state: Kind Null and an empty CommandParam.
            Init();
        }

        public ESCVPnetCommandControlEvent(EventKind kind, string param = "")
        {
            // Init runs first so the assignments below overwrite a known state. param defaults to
            // an empty string, not null.
            Init();
            Kind = kind;
            CommandParam = param;
        }
        /// <summary>
        /// Initialize
        /// </summary>
        public void Init()
        {
            // ParseCommand also calls this at entry and on every failure, so a false return always
            // leaves the instance in this state.
            Kind = EventKind.Null;
            CommandParam = "";
        }

        /// <summary>
        /// Classifies one reply. A reply without any colon returns false. Otherwise true is
        /// returned even when no tag matches, and Kind is then Unknown. resultCommand must be
        /// non-null because it is reset before the try block, whereas a null recvData throws inside
        /// the try and yields false. Example: "SOURCE=30\r:" becomes Kind Source with CommandParam
        /// "30".
        /// </summary>
        public static bool ParseCommand(string recvData, ref ESCVPnetCommandControlEvent resultCommand)
        {
            bool ret = true;
            resultCommand.Init();
            try
            {
                // The colon may appear anywhere, so "LAMP=1200\r:" passes this test while a bare
                // "LAMP=1200" is rejected here.
                if (recvData.IndexOf(":") < 0)
                {
                    ret = false;
                    resultCommand.Init();
                    return ret;
                }
                else if (recvData.Equals(":"))
                {
                    // A lone colon is an acknowledgement with no data and is reported as Non.
                    resultCommand.Kind = EventKind.Non;
                    resultCommand.CommandParam = recvData;
                }
                else if (recvData.Equals("ERR\r:"))
                {
                    // The error reply is normalised to ERR_STRING, so the helpers can detect it
                    // without the carriage return.
                    resultCommand.Kind = EventKind.Error;
                    resultCommand.CommandParam = ERR_STRING;
                }
                else
                {
                    // isParsed makes the tag blocks below act like an if-else chain. Once one
                    // block matches, all later blocks are skipped, so block order decides
                    // priority.
                    bool isParsed = false;
                    string tag = string.Empty;
                    // Removes the "\r:" terminator, e.g. "IMEVENT=2D 02 01\r:" becomes "IMEVENT=2D
                    // 02 01". Replace drops every "\r:" pair but leaves a lone "\r", so multi-line
                    // log replies keep their inner line separators.
                    recvData = recvData.Replace("\r:", "");
                    {
                        tag = "LAMP=";
                        // IndexOf(tag) == 0 is a prefix test. Every tag ends in '=', so
                        // "LAMPSTATUS=..." does not match "LAMP=": its fifth character is 'S', not
                        // '='. The two blocks can therefore run in either order.
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.Lamp;
                            // Replace removes every occurrence of the tag, not only the leading
                            // one. The rest of the payload, spaces included, is left as it is.
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "LAMPSTATUS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.LampStatus;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "PWSTATUS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.PWStatus;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "MUTE=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.AVMute;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SOURCE=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.Source;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "VER=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.Ver;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SNO=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.SNO;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "NWMAC=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.NWMAC;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                  
                    {
                        tag = "NWWLMAC=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.NWWLMAC;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "LSTYPE=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.LSTYPE;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "LUMCONST=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.LUMCONST;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "MENUINFO=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            // The first space-separated field selects the menu item, and only 0B
                            // (decimal 11) is recognised.
                            string params_ = recvData.Replace(tag, "");
                            string[] values = params_.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            uint intField = (uint)Tools.StringToInt32(values[0], 16);
                            // Any other item leaves isParsed false, so the reply falls through to
                            // the final Unknown branch with its whole text.
                            if (intField == 11)
                            {
                                // Strips the item field and its trailing space, e.g. "0B ab cd"
                                // leaves "ab cd" in CommandParam.
                                string field = string.Format("{0} ", values[0]);
                                resultCommand.Kind = EventKind.MENUINFO_0B;
                                resultCommand.CommandParam = params_.Replace(field, "");
                                isParsed = true;
                            }
                        }
                    }

                    {
                        tag = "MBSTATUS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.MBStatus;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMEVENT=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            // CommandParam keeps the full payload, including the event code in its
                            // first field. ParseCommandIMEVENT, ParseCommandAutoCorrectionIMEVENT
                            // and ParseCommandMainFuncStatusIMEVENT count their field positions
                            // from that code.
                            resultCommand.Kind = EventKind.IMEvent;
                            resultCommand.CommandParam = recvData.Replace(tag, "");

                            string[] values = resultCommand.CommandParam.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                            // The case labels are the decimal forms of the hexadecimal codes in
                            // the enum names: 0x14 = 20, 0x17 = 23, 0x1C = 28, 0x2D = 45, 0x2E =
                            // 46 and 0x12 = 18.
                            uint param1 = (uint)Tools.StringToInt32(values[0], 16);

                            switch (param1)
                            {
                                // Code 1 and any code without a case keep Kind IMEvent.
                                case 1: resultCommand.Kind = EventKind.IMEvent; break;
                                case 6: resultCommand.Kind = EventKind.IMEvent_0006_SourceChange; break;
                                case 20: resultCommand.Kind = EventKind.IMEvent_0014; break;
                                case 23: resultCommand.Kind = EventKind.IMEvent_0017_MainFuncStatus; break;
                                case 28: resultCommand.Kind = EventKind.IMEvent_001C; break;
                                case 45: resultCommand.Kind = EventKind.IMEvent_002D_AutoCorrect; break;
                                case 46: resultCommand.Kind = EventKind.IMEvent_002E; break;
                                // Code 0x12 becomes IMEvent_0012 only when the second field is
                                // 0x31 (49) and the third is 1; otherwise it stays IMEvent. With
                                // fewer than three fields the indexing throws, and the outer catch
                                // turns the whole reply into a false return.
                                case 18:
                                    {
                                        uint param2 = (uint)Tools.StringToInt32(values[1], 16);
                                        uint param3 = (uint)Tools.StringToInt32(values[2].Replace(":", ""), 16);
                                        if (param2 == 49 && param3 == 1)
                                        {
                                            resultCommand.Kind = EventKind.IMEvent_0012;
                                        }
                                    }
                                    break;

                            }

                            // Set for every IMEVENT= reply, including codes that were not refined,
                            // so no later block can reclassify it.
                            isParsed = true;
                        }
                    }

                    {
                        tag = "TEMP=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            // TEMP= only strips its tag and never sets isParsed. The later checks
                            // see the bare value, which matches no tag, so the reply ends as
                            // Unknown with only the value. Example: "TEMP=40" gives Unknown with
                            // CommandParam "40".
                            recvData = recvData.Replace(tag, "");
                        }
                    }

                    {
                        tag = "PJINFO=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.PJINFO;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMWEBCAPDISP=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.IMWEBCAPDISP;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMMSMSECTIONS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.IMMSMSECTIONS;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SMACLOG=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.SMACLOG;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SMTEMPERRLOG=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.SMTEMPERRLOG;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SMTEMPHIST=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.SMTEMPHIST;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    // eg.IMACSTATUS=01 01
                    {
                        tag = "IMACSTATUS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            // Splits on single spaces without removing empty entries. "01 01"
                            // gives two fields, but a doubled space gives three, and the reply
                            // then falls through to Unknown.
                            string[] values = recvData.Replace(tag, "").Split(new char[] { ' ' });
                            if (values.Length == 2)
                            {
                                // The first field chooses the kind. A value other than 01 to 04
                                // leaves Kind at Null from Init, while isParsed still becomes
                                // true.
                                if (values[0] == "01")
                                { resultCommand.Kind = EventKind.AutoCorrectStatusLightSource; }
                                else if (values[0] == "02")
                                { resultCommand.Kind = EventKind.AutoCorrectStatusColor; }
                                else if (values[0] == "03")
                                { resultCommand.Kind = EventKind.AutoCorrectStatusScreen; }
                                else if (values[0] == "04")
                                { resultCommand.Kind = EventKind.AutoCorrectStatusRefreshMode; }

                                // CommandParam keeps both fields for
                                // ParseCommandAutoCorrectionStatus, which reads the type and the
                                // status from them.
                                resultCommand.CommandParam = recvData.Replace(tag, "");
                                isParsed = true;
                            }
                        }
                    }

                    {
                        tag = "IMFUNC=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            // An IMFUNC= reply carries no item number, so it is marked Unknown and
                            // only its value is passed on. The 0C, 0E and 11 helpers each parse
                            // such a value.
                            resultCommand.Kind = EventKind.Unknown;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMAIRTEMP=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.IMAIRTEMP;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMMAXOPTEMP=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.IMMAXOPTEMP;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "IMNWPNAME=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.IMNWPNAME;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "SOURCELIST=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.SOURCELIST;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }

                    {
                        tag = "EXTCAMERASTS=";
                        if (isParsed == false && recvData.IndexOf(tag) == 0)
                        {
                            resultCommand.Kind = EventKind.EXTCAMERASTS;
                            resultCommand.CommandParam = recvData.Replace(tag, "");
                            isParsed = true;
                        }
                    }


                    // Any reply with a colon that no block claimed ends here with its stripped
                    // text. This includes TEMP= replies and MENUINFO= replies for items other than
                    // 0B.
                    if (isParsed == false)
                    {
                        resultCommand.Kind = EventKind.Unknown;
                        resultCommand.CommandParam = recvData;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception resets the result and reports failure. Causes include a missing
                // field in MENUINFO= or IMEVENT= parsing and a null recvData.
                ret = false;
                resultCommand.Init();
            }
            return ret;
        }

        /// <summary>
        /// Reads every space-separated field as a decimal int into resultLightSource, which must be
        /// non-null. "1200 35" gives [1200, 35]. An empty string gives an empty list and true. The
        /// error reply or any non-decimal field gives false and an empty list.
        /// </summary>
        public static bool ParseCommandLAMP(string recvData, ref List<int> resultLightSource)
        {
            bool ret = true;
            try
            {
                // The list is cleared before the error check, so an error reply also leaves it
                // empty.
                resultLightSource.Clear();
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;
                string[] dd = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string value in dd)
                {
                    resultLightSource.Add(int.Parse(value));
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultLightSource.Clear();
            }
            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="recvData">Lamp1:　xxxxYYYY‘Lamp2：　ZZZZWWWW</param>
        /// <param name="resultLampStatus1"></param>
        /// <param name="resultLampStatus2"></param>
        /// <returns></returns>
        public static bool ParseCommandLAMPSTATUS(string recvData, ref uint resultLampStatus1, ref uint resultLampStatus2)
        {
            bool ret = true;

            // Both outputs hold 0x80000000 whenever false is returned, including for the error
            // reply and for a wrong field count.
            resultLampStatus1 = 0x80000000u;
            resultLampStatus2 = 0x80000000u;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                // Exactly two fields are required, one per lamp, each read as hexadecimal. "012C
                // 0005" gives 300 and 5.
                string[] values = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length != 2)
                {
                    return false;
                }
                resultLampStatus1 = (uint)Tools.StringToInt32(values[0], 16); //点灯時間[h] = 整数部 + 小数部 / 10
                resultLampStatus2 = (uint)Tools.StringToInt32(values[1], 16); //点灯時間[h] = 整数部 + 小数部 / 10
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultLampStatus1 = 0x80000000u;
                resultLampStatus2 = 0x80000000u;
            }
            return ret;
        }

        /// <summary>
        /// Parse command PWSTATUS
        ///   POWERSTATUS:WARNING_STATUS ABNORMALLY_STATUS TEMPERATURE_LEVEL FILTER_LEVEL
        /// </summary>
        /// <param name="recvData"></param>
        /// <param name="resultCommand"></param>
        /// <returns></returns>
        public static bool ParseCommandPWSTATUS(string recvData, ref ESCVPnetCommandPowerEvent resultCommand)
        {
            bool ret = true;
            // Reset first, so any field missing from a short reply keeps its Init value; only the
            // fields present are filled.
            resultCommand.Init();
            try
            {
                string tag = string.Empty;
                // Fields are positional: power status, warning bits (hex), abnormality bits (hex),
                // temperature level, filter level. A reply with three fields fills only the first
                // three.
                string[] values = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length >= 1)
                {
                    ESCVPnetPowerStatus.ParseCommand(values[0], ref resultCommand.Power);
                }
                if (values.Length >= 2)
                {
                    resultCommand.Warning = (uint)Tools.StringToInt32(values[1], 16);
                }
                if (values.Length >= 3)
                {
                    resultCommand.Abnormality = (uint)Tools.StringToInt32(values[2], 16);
                }
                if (values.Length >= 4)
                {
                    ESCVPnetTemperatureLevel.ParseCommand(values[3], ref resultCommand.TempLevel);
                }
                if (values.Length >= 5)
                {
                    // The filter level is stored as raw text, without conversion.
                    resultCommand.FilterLevel = values[4];
                }
            }
            catch (System.Exception ex)
            {
                // On any exception the whole result is reset, including fields parsed before the
                // failure.
                ret = false;
                resultCommand.Init();
            }
            return ret;
        }

        /// <summary>
        /// Parse command IMEVENT
        ///   IMEVENT=(status changed code) POWERSTATUS:WARNING_STATUS ABNORMALLY_STATUS TEMPERATURE_LEVEL FILTER_LEVEL
        /// </summary>
        /// <param name="recvData"></param>
        /// <param name="resultCommand"></param>
        /// <returns></returns>
        public static bool ParseCommandIMEVENT(string recvData, ref ESCVPnetCommandPowerEvent resultCommand)
        {
            // Uses the layout of ParseCommandPWSTATUS shifted by one field, because the event code
            // comes first and goes to Param1. resultCommand is never reset, neither before parsing
            // nor on failure. Fields absent from recvData, and fields after one that fails, keep
            // their earlier values.
            bool ret = true;
            try
            {
                string tag = string.Empty;

                string[] values = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (values.Length >= 1)
                {
                    // Example: a payload starting "17" stores 0x17 = 23 in Param1.
                    resultCommand.Param1 = (uint)Tools.StringToInt32(values[0], 16);
                }

                if (values.Length >= 2)
                {
                    ESCVPnetPowerStatus.ParseCommand(values[1], ref resultCommand.Power);
                }
                if (values.Length >= 3)
                {
                    resultCommand.Warning = (uint)Tools.StringToInt32(values[2], 16);
                }
                if (values.Length >= 4)
                {
                    resultCommand.Abnormality = (uint)Tools.StringToInt32(values[3], 16);
                }
                if (values.Length >= 5)
                {
                    ESCVPnetTemperatureLevel.ParseCommand(values[4], ref resultCommand.TempLevel);
                }
                if (values.Length >= 6)
                {
                    resultCommand.FilterLevel = values[5];
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// MBSTATUS
        /// </summary>
        /// <param name="recvData"></param>
        /// <param name="resultStatus1"></param>
        /// <param name="resultStatus2"></param>
        /// <returns></returns>
        public static bool ParseCommandMBSTATUS(string recvData, ref uint resultStatus1, ref uint resultStatus2)
        {
            bool ret = true;
            // Both outputs are 0 whenever false is returned.
            resultStatus1 = 0;
            resultStatus2 = 0;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                string[] values = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Exactly two hexadecimal fields are accepted. Any other count fails without
                // throwing.
                if (values.Length != 2)
                {
                    return false;
                }
                resultStatus1 = (uint)Tools.StringToInt32(values[0], 16);
                resultStatus2 = (uint)Tools.StringToInt32(values[1], 16);
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultStatus1 = 0;
                resultStatus2 = 0;
            }
            return ret;
        }



        /// <summary>
        /// Turns the IMFUNC? 0C value into a set of supported corrections. The error reply counts
        /// as success with NoFunction. short.Parse reads the value as decimal, so "06" gives 6 =
        /// 0b110, which sets Screen (bit 0x02) and Color (bit 0x04). A value containing a hex
        /// letter throws and returns false.
        /// </summary>
        public static bool ParseCommandAutoCorrectionType0C(string recvData, ref AutoCorrectionType resultType)
        {
            bool ret = true;
            resultType = AutoCorrectionType.NoFunction;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                short value = short.Parse(recvData);

                // Flags are OR-ed in, so both can be present together. Bit 0x01 and the higher
                // bits are not read.
                resultType = AutoCorrectionType.NoFunction;

                // Screen Adjustment
                if ((value & 0x02) == 0x02)
                {
                    resultType = resultType | AutoCorrectionType.Screen;
                }

                // Color Adjustment
                if ((value & 0x04) == 0x04)
                {
                    resultType = resultType | AutoCorrectionType.Color;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                resultType = AutoCorrectionType.NoFunction;
            }

            return ret;
        }

        // eg.IMFUNC 0E=01
        public static bool ParseCommandAutoCorrectionType0E(string recvData, ref AutoCorrectionType resultType)
        {
            // Only the exact string "01" enables LightSource. Any other value, including the error
            // reply, returns true with NoFunction.
            bool ret = true;
            resultType = AutoCorrectionType.NoFunction;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                if (recvData.Equals("01"))
                {
                    resultType = AutoCorrectionType.LightSource;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                resultType = AutoCorrectionType.NoFunction;
            }

            return ret;
        }

        // eg.IMFUNC 11=01
        public static bool ParseCommandAutoCorrectionType11(string recvData, ref AutoCorrectionType resultType)
        {
            bool ret = true;
            resultType = AutoCorrectionType.NoFunction;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                // As with 0E, only "01" counts; here it means RefreshMode is available.
                if (recvData.Equals("01"))
                {
                    resultType = AutoCorrectionType.RefreshMode;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                resultType = AutoCorrectionType.NoFunction;
            }

            return ret;
        }

        // eg.IMACSTATUS=01 01
        public static bool ParseCommandAutoCorrectionStatus(string recvData, ref AutoCorrectionType resultType, ref AutoCorrectionStatus resultStatus)
        {
            // Reads an IMACSTATUS payload of two fields separated by a single space: type, then
            // status. Example: "02 01" gives Color and Running. An unknown type code or a wrong
            // field count throws and resets both outputs. The error reply returns true with
            // NoFunction and Null.
            bool ret = true;
            resultType = AutoCorrectionType.NoFunction;
            resultStatus = AutoCorrectionStatus.Null;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                string[] values = recvData.Split(new char[] { ' ' });
                if (values.Length != 2)
                    throw new System.Exception();

                // Type
                {
                    string strval = values[0];
                    if (strval.Equals("01"))
                    {
                        resultType = AutoCorrectionType.LightSource;
                    }
                    else if (strval.Equals("02"))
                    {
                        resultType = AutoCorrectionType.Color;
                    }
                    else if (strval.Equals("03"))
                    {
                        resultType = AutoCorrectionType.Screen;
                    }
                    else if (strval.Equals("04"))
                    {
                        resultType = AutoCorrectionType.RefreshMode;
                    }
                    else
                        throw new System.Exception();
                }

                // Status
                {
                    // An unknown status code is not an error: the type is kept, the status stays
                    // Null and true is returned.
                    string strval = values[1];
                    if (strval.Equals("00"))
                    {
                        resultStatus = AutoCorrectionStatus.Standby;
                    }
                    else if (strval.Equals("01"))
                    {
                        resultStatus = AutoCorrectionStatus.Running;
                    }
                    else if (strval.Equals("02"))
                    {
                        resultStatus = AutoCorrectionStatus.UnFeasible;
                    }
                }
            }
            catch
            {
                // The bare catch also receives the explicit throws above, which exist only to
                // reach this reset.
                ret = false;
                resultType = AutoCorrectionType.NoFunction;
                resultStatus = AutoCorrectionStatus.Null;
            }

            return ret;
        }

        // eg.IMEVENT=2D 02 01
        public static bool ParseCommandAutoCorrectionIMEVENT(string recvData, ref AutoCorrectionType resultType, ref AutoCorrectionStatus resultStatus)
        {
            // Reads an IMEVENT=2D payload. Field 0 is the event code and is ignored, field 1 is
            // the type and field 2 is the status. Example: "2D 02 01" gives Color and Running.
            bool ret = true;
            resultType = AutoCorrectionType.NoFunction;
            resultStatus = AutoCorrectionStatus.Null;

            try
            {
                // At least three fields are needed, and extra fields are ignored. There is no
                // ERR_STRING check here, but "ERR:" has only one field and so fails this test.
                string[] values = recvData.Split(new char[] { ' ' });
                if (values.Length < 3)
                    throw new System.Exception();

                // Type
                {
                    // Type codes 01 to 03 match those used by IMACSTATUS.
                    string strval = values[1];
                    if (strval.Equals("01"))
                    {
                        resultType = AutoCorrectionType.LightSource;
                    }
                    else if (strval.Equals("02"))
                    {
                        resultType = AutoCorrectionType.Color;
                    }
                    else if (strval.Equals("03"))
                    {
                        resultType = AutoCorrectionType.Screen;
                    }
                    else if (strval.Equals("05"))
                    {
                        // Refresh mode is code 05 in this event, whereas IMACSTATUS uses 04 for
                        // it, so the two mappings cannot be swapped.
                        resultType = AutoCorrectionType.RefreshMode;
                    }
                    else
                        throw new System.Exception();
                }


                // Status
                {
                    // Only "01" means Running. Every other value, including 02, becomes Standby,
                    // whereas ParseCommandAutoCorrectionStatus maps 02 to UnFeasible.
                    string strval = values[2];
                    if (strval.Equals("01"))
                    {
                        resultStatus = AutoCorrectionStatus.Running;
                    }
                    else
                    {
                        resultStatus = AutoCorrectionStatus.Standby;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultType = AutoCorrectionType.NoFunction;
                resultStatus = AutoCorrectionStatus.Null;
            }

            return ret;
        }

        // eg.IMEVENT=17 00 30
        public static bool ParseCommandMainFuncStatusIMEVENT(string recvData, ref AVMuteStatus mute)
        {
            // Reads the mute state from an IMEVENT=17 payload, using only field 1. "17 00 30"
            // gives field 1 "00", parsed as 0, so mute is Off; "17 01 30" gives On.
            bool ret = true;
            mute = AVMuteStatus.Null;

            // The error reply returns false with mute Null, while a parse failure below returns
            // false with Off.
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return false;

            try
            {
                string[] values = recvData.Split(new char[] { ' ' });
                if (values.Length < 2)
                    throw new System.Exception();

                // Type
                short val = short.Parse(values[1]);
                // Field 1 is read by short.Parse as decimal, and any nonzero value means On.
                mute = AVMuteStatus.Off;
                if (val != 0)
                {
                    mute = AVMuteStatus.On;
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
                mute = AVMuteStatus.Off;
            }

            return ret;
        }


        /// <summary>
        /// Maps the SOURCE= value, read as hexadecimal, to a source kind. Ranges cover whole blocks
        /// of sub-codes: "1F" falls in 0x10 to 0x1F and gives SourceComputer1, and "B3" gives
        /// SourceBNC. The error reply and unrecognised codes both return true with Null, so callers
        /// test kind rather than the return value.
        /// </summary>
        public static bool ParseCommandInputSource(string recvData, ref EventKind kind)
        {
            bool ret = true;
            kind = EventKind.Null;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                int val = Tools.StringToInt32(recvData, 16);

                // The checks run in order but none overlap. 0xC0 maps to SourceDVIHDMI3, and 0xC4
                // or 0xC5 to SourceDVideo.
                if (0x10 <= val && val <= 0x1F) kind = EventKind.SourceComputer1;
                else if (0x20 <= val && val <= 0x2F) kind = EventKind.SourceComputer2;
                else if (0x30 <= val && val <= 0x3F) kind = EventKind.SourceDVIHDMI1;
                else if (val == 0x42) kind = EventKind.SourceSVideo;
                else if (val == 0x41) kind = EventKind.SourceVideoRCA;
                else if (val == 0x45) kind = EventKind.SourceVideoBNC;
                else if (val == 0x50) kind = EventKind.SourceEasyMP;
                else if (val == 0x51) kind = EventKind.SourceUSBDisplay;
                else if (val == 0x52) kind = EventKind.SourceUSB1;
                else if (val == 0x53) kind = EventKind.SourceLAN;
                else if (val == 0x54) kind = EventKind.SourceUSB2;
                else if (val == 0x55) kind = EventKind.SourceWhiteBoard;
                else if (val == 0x56) kind = EventKind.SourceScreenMirroring1;
                else if (val == 0x57) kind = EventKind.SourceSDPlayer;
                else if (val == 0x58) kind = EventKind.SourceSpotlight;
                else if (val == 0x59) kind = EventKind.SourceScreenMirroring2;
                else if (val == 0x60) kind = EventKind.SourceSDI;
                else if (val == 0x70) kind = EventKind.SourceDisplayPort;
                else if (val == 0x80) kind = EventKind.SourceHDBaseT;
                else if (val == 0xA0) kind = EventKind.SourceDVIHDMI2;
                else if (val == 0xC0) kind = EventKind.SourceDVIHDMI3;
                else if (val == 0xC4 || val == 0xC5) kind = EventKind.SourceDVideo;
                else if (0xB0 <= val && val <= 0xB4) kind = EventKind.SourceBNC;
                else kind = EventKind.Null;
            }
            catch (Exception ex)
            {
                ret = false;
                kind = EventKind.Null;
            }
            return ret;
        }

        /// <summary>
        /// Maps "01" to Laser and "00" to Lamp. Any other value, or the error reply, returns true
        /// with Null.
        /// </summary>
        public static bool ParseCommandLSTYPE(string recvData, ref ESCVPnetLightSourceType resultType)
        {
            bool ret = true;
            resultType = ESCVPnetLightSourceType.Null;
            if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                return ret;

            try
            {
                if (recvData.Equals("01"))
                {
                    resultType = ESCVPnetLightSourceType.Laser;
                }
                else if (recvData.Equals("00"))
                {
                    resultType = ESCVPnetLightSourceType.Lamp;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                resultType = ESCVPnetLightSourceType.Null;
            }
            return ret;
        }

        /// <summary>
        /// "01" gives true and "00" gives false. Any other first field, or the error reply, returns
        /// false with resultEnableCBR false.
        /// </summary>
        public static bool ParseCommandLUMCONST(string recvData, ref bool resultEnableCBR)
        {
            bool ret = true;
            resultEnableCBR = false;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                // RemoveEmptyEntries lets extra spaces through. An empty or all-space reply has no
                // fields and returns false.
                string[] values = recvData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length < 1)
                {
                    return false;
                }

                string strval = values[0];
                if (strval.Equals("01"))
                {
                    resultEnableCBR = true;
                }
                else if (strval.Equals("00"))
                {
                    resultEnableCBR = false;
                }
                else
                {
                    ret = false;
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Matches "ON" and "OFF" exactly and case-sensitively. Any other non-error text returns
        /// true with resultMute false, so the return value cannot tell recognised from unrecognised
        /// text.
        /// </summary>
        public static bool ParseCommandMUTE(string recvData, ref bool resultMute)
        {
            bool ret = true;
            resultMute = false;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                if (recvData.Equals("OFF"))
                {
                    resultMute = false;
                }
                else if (recvData.Equals("ON"))
                {
                    resultMute = true;
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        public static bool ParseCommandIMWEBCAPDISP(string recvData, ref bool resultresultRemoteCameraAccess)
        {
            bool ret = true;
            // Any reply other than the error reply sets the flag; the resolution list in recvData
            // is not read.
            resultresultRemoteCameraAccess = false;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;
                //"031:0,1,H1280V720,1,H1280V720,NONE,NONE"  => 遠隔撮影支援可能な解像度 H x V
                resultresultRemoteCameraAccess = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads a JSON object of the form {"items": {"0": {...}, "1": {...}}}. Each member of
        /// items whose name is an integer and whose value is an object becomes one
        /// ESCVPnetCommandJsonData. Index is taken from the name, and Members holds the inner
        /// values in the order DynamicJson lists them; the inner member names are dropped.
        /// </summary>
        public static bool ParseCommandJsonData(string recvData, ref List<ESCVPnetCommandJsonData> resultJsonData)
        {
            // Starts as false, so each early return below reports failure with an empty list:
            // empty input, the error reply or a missing items member.
            bool ret = false;
            string KEY_ITEM = "items";
            try
            {
                resultJsonData.Clear();
                if (string.IsNullOrEmpty(recvData)) return ret;

                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return ret;
                // A string that is not valid JSON throws in Parse and ends in the catch.
                DynamicJson json = DynamicJson.Parse(recvData) as DynamicJson;
                if (!json.IsDefined(KEY_ITEM)) return ret;
                DynamicJson child = DynamicJsonHelper.GetMember(json, KEY_ITEM) as DynamicJson;
                if (child == null) return ret;
                foreach (string name in child.GetDynamicMemberNames())
                {
                    DynamicJson sub = DynamicJsonHelper.GetMember(child, name) as DynamicJson;
                    int val = -1;
                    // Members with non-numeric names or non-object values are skipped without
                    // failing the call. Example: {"items":{"0":{"a":1},"x":{"b":2}}} gives one
                    // entry, with Index 0 and Members [1].
                    if (sub != null && int.TryParse(name, out val))
                    {
                        ESCVPnetCommandJsonData data = new ESCVPnetCommandJsonData();
                        foreach (string name2 in sub.GetDynamicMemberNames())
                        {
                            object value = DynamicJsonHelper.GetMember(sub, name2);
                            data.Members.Add(value);
                        }
                        data.Index = val;
                        resultJsonData.Add(data);
                    }

                }
                // Reached even when no member qualified, so true can come with an empty list.
                ret = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultJsonData.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Returns the payload unchanged. The error reply gives false with an empty string.
        /// </summary>
        public static bool ParseCommandPJINFO(string recvData, ref string resultPJINFO)
        {
            bool ret = true;
            resultPJINFO = string.Empty;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                resultPJINFO = recvData;
            }
            catch (System.Exception ex)
            {
                resultPJINFO = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// The same pass-through as ParseCommandPJINFO, used for the serial number.
        /// </summary>
        public static bool ParseCommandSNO(string recvData, ref string resultSNO)
        {
            bool ret = true;
            resultSNO = string.Empty;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                resultSNO = recvData;
            }
            catch (System.Exception ex)
            {
                resultSNO = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Reads a log whose lines are separated by '\r'. The first line is the entry count and
        /// must equal the number of lines after it, otherwise false is returned. A trailing '\r'
        /// adds an empty final element and so fails this check. "0" alone returns true with an
        /// empty list.
        /// </summary>
        public static bool ParseCommandSMACLOG(string recvData, ref List<ESCVPnetProjectorStatusMonitorLog> resultSMACLOG)
        {
            bool ret = false;
            resultSMACLOG.Clear();
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                int intdata = -1;
                string[] values = recvData.Split(new char[] { '\r' });
                if (values.Length < 1)
                {
                    return false;
                }
                // The count line must be a plain decimal integer; anything else returns false.
                if (!int.TryParse(values[0], out intdata))
                {
                    return false;
                }
                if ((values.Length - 1) != intdata)
                {
                    return false;
                }
                if (intdata == 0)
                {
                    return true;
                }
                for (int index = 1; index < values.Length; index++)
                {
                    try
                    {
                        string line = string.Empty;
                        string[] infos = values[index].Split(new char[] { ' ' });
                        // Each entry must have exactly four space-separated fields. An entry that
                        // does not is skipped by the inner catch, and the other entries are still
                        // added.
                        if ((infos.Length) != 4)
                        {
                            throw new System.Exception();
                        }
                        string val1 = infos[0];
                        // Example: entry "A/B C D W" becomes "A-B C Warning". Slashes in field 1
                        // become dashes, field 3 is dropped, and W or ER in field 4 is spelled out
                        // as Warning or Error.
                        val1 = val1.Replace("/", "-");
                        string val2 = infos[1];
                        string val3 = infos[2];
                        string val4 = infos[3];

                        val4 = val4.Replace("W", "Warning");
                        val4 = val4.Replace("ER", "Error");

                        line = string.Format("{0} {1} {2}", val1, val2, val4);

                        ESCVPnetProjectorStatusMonitorLog data = new ESCVPnetProjectorStatusMonitorLog();
                        // Index is the entry's line position, so a skipped entry leaves a gap in
                        // the numbering.
                        data.Index = index;
                        data.Log = line;
                        resultSMACLOG.Add(data);
                    }
                    catch
                    { }

                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultSMACLOG.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Uses the same count check as ParseCommandSMACLOG, but stores each entry as received,
        /// without splitting or rewriting, so no entry is skipped.
        /// </summary>
        public static bool ParseCommandSMTEMPERRLOG(string recvData, ref List<ESCVPnetProjectorStatusMonitorLog> resultSMTEMPERRLOG)
        {
            bool ret = false;
            resultSMTEMPERRLOG.Clear();
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                int intdata = -1;
                string[] values = recvData.Split(new char[] { '\r' });
                if (values.Length < 1)
                {
                    return false;
                }
                if (!int.TryParse(values[0], out intdata))
                {
                    return false;
                }
                if ((values.Length - 1) != intdata)
                {
                    return false;
                }
                if (intdata == 0)
                {
                    return true;
                }

                for (int index = 1; index < values.Length; index++)
                {
                    ESCVPnetProjectorStatusMonitorLog data = new ESCVPnetProjectorStatusMonitorLog();
                    data.Index = index;
                    data.Log = values[index];
                    resultSMTEMPERRLOG.Add(data);
                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultSMTEMPERRLOG.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Unlike the two log helpers above, the first line is not checked against the entry count.
        /// It is simply skipped, and every later line is stored as received, with its line position
        /// as Index. An empty input gives one element, the skipped header, and returns true with an
        /// empty list.
        /// </summary>
        public static bool ParseCommandSMTEMPHIST(string recvData, ref List<ESCVPnetProjectorStatusMonitorLog> resultSMTEMPHIST)
        {
            bool ret = false;
            resultSMTEMPHIST.Clear();
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                string[] values = recvData.Split(new char[] { '\r' });
                for (int index = 0; index < values.Length; index++)
                {
                    if (index == 0)
                    { }
                    else
                    {
                        ESCVPnetProjectorStatusMonitorLog data = new ESCVPnetProjectorStatusMonitorLog();
                        data.Index = index;
                        data.Log = values[index];
                        resultSMTEMPHIST.Add(data);
                    }

                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultSMTEMPHIST.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Reads space-separated pairs of source code and name, e.g. "30 HDMI 10 PC" gives two
        /// items. A name therefore cannot contain a space. An odd field count fails with an empty
        /// list; this includes an empty string, which splits into a single empty field.
        /// </summary>
        public static bool ParseCommandSOURCELIST(string recvData, ref List<ESCVPnetSourceItem> resultSourceList)
        {
            bool ret = false;
            resultSourceList.Clear();
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                    return false;

                string[] values = recvData.Split(new char[] { ' ' });
                if ((values.Length % 2) != 0)
                {
                    throw new System.Exception();
                }
                int sets = values.Length / 2;
                for (int index = 0; index < sets; index++)
                {
                    int index2 = index * 2;
                    string source = values[index2];
                    string name = values[index2 + 1];
                    int intData = 0;
                    try
                    {
                        // The hexadecimal read only filters pairs. A pair whose code fails to
                        // parse is skipped, and each kept item stores its code as the received
                        // text.
                        intData = Tools.StringToInt32(source, 16);
                    }
                    catch
                    {
                        continue;
                    }
                    resultSourceList.Add(new ESCVPnetSourceItem(source, name));
                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                ret = false;
                resultSourceList.Clear();
            }
            return ret;
        }

        /// <summary>
        /// The value is hexadecimal in half-degree steps: "50" is 0x50 = 80, which gives 40.0. When
        /// reading fails, -1 is returned with false.
        /// </summary>
        public static bool ParseCommandIMAIRTEMP(string recvData, ref double resultTemp)
        {
            bool ret = false;
            resultTemp = -1;
            try
            {
                int val = Tools.StringToInt32(recvData, 16);
                resultTemp = val / 2.0f;
                ret = true;
            }
            catch
            {
                resultTemp = -1;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Same conversion as ParseCommandIMAIRTEMP: the hexadecimal value is halved, and -1 is
        /// returned on failure.
        /// </summary>
        public static bool ParseCommandIMMAXOPTEMP(string recvData, ref double resultTemp)
        {
            bool ret = false;
            resultTemp = -1;
            try
            {
                int val = Tools.StringToInt32(recvData, 16);
                resultTemp = val / 2.0f;
                ret = true;
            }
            catch
            {
                resultTemp = -1;
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// Returns nothing, so status alone carries the outcome. It is NotSupported for the error
        /// reply, unrecognised text or an exception.
        /// </summary>
        public static void ParseCommandEXTCAMERASTS(string recvData, ref ExternalCameraStatus status)
        {
            status = ExternalCameraStatus.NotSupported;
            try
            {
                if (recvData.Equals(ESCVPnetCommandControlEvent.ERR_STRING))
                {
                    status = ExternalCameraStatus.NotSupported;
                    return;
                }

                // The comparisons go through ToUpper, so "Normal" and "normal" both match.
                if (recvData.ToUpper().Equals("NONE")) { status = ExternalCameraStatus.None; return; }
                if (recvData.ToUpper().Equals("NORMAL")) { status = ExternalCameraStatus.Normal; return; }
                if (recvData.ToUpper().StartsWith("ERROR"))
                {
                    // The suffix is everything except the ERROR text: "Error02" gives Error02, and
                    // "ERROR7" gives ErrorOther.
                    string val = recvData.ToUpper().Replace("ERROR", "");
                    if (val.Equals("01")) { status = ExternalCameraStatus.Error01; return; }
                    if (val.Equals("02")) { status = ExternalCameraStatus.Error02; return; }
                    status = ExternalCameraStatus.ErrorOther; return;
                }
            }
            catch (System.Exception ex)
            {
                status = ExternalCameraStatus.NotSupported;
            }
        }


        /// <summary>
        /// Create command string
        /// </summary>
        /// <param name="eventKind"></param>
        /// <returns></returns>
        public static string MakeCommand(EventKind eventKind)
        {
            // Every command ends in a single carriage return. Kinds without a case produce an
            // empty string, which callers can test for. These include Null, Error, Unknown, the
            // IMEvent kinds and SourceSlot.
            string command = "";
            switch (eventKind)
            {
                // Non sends only the carriage return, with no command text.
                case EventKind.Non: command = "\r"; break;
                case EventKind.AVMute: command = "MUTE?\r"; break;
                case EventKind.AVMuteOn: command = "MUTE ON\r"; break;
                case EventKind.AVMuteOff: command = "MUTE OFF\r"; break;
                case EventKind.PowerOn: command = "PWR ON\r"; break;				// Power control (ON)
                case EventKind.PowerOff: command = "PWR OFF\r"; break;				// Power control (OFF)
                case EventKind.IMPowerOn: command = "IMPWR ON\r"; break;
                case EventKind.IMPowerOff: command = "IMPWR OFF\r"; break;
                // These source codes are the hexadecimal values that ParseCommandInputSource reads
                // back. Where that method accepts a range, only the base code of the range is sent
                // here.
                case EventKind.SourceComputer1: command = "SOURCE 10\r"; break;
                case EventKind.SourceComputer2: command = "SOURCE 20\r"; break;
                case EventKind.SourceDVIHDMI1: command = "SOURCE 30\r"; break;
                case EventKind.SourceDVIHDMI2: command = "SOURCE A0\r"; break;
                case EventKind.SourceDVIHDMI3: command = "SOURCE C0\r"; break;
                case EventKind.SourceUSBDisplay: command = "SOURCE 51\r"; break;
                case EventKind.SourceUSB1: command = "SOURCE 52\r"; break;
                case EventKind.SourceUSB2: command = "SOURCE 54\r"; break;
                case EventKind.SourceLAN: command = "SOURCE 53\r"; break;
                case EventKind.SourceWhiteBoard: command = "SOURCE 55\r"; break;
                case EventKind.SourceScreenMirroring1: command = "SOURCE 56\r"; break;
                case EventKind.SourceScreenMirroring2: command = "SOURCE 59\r"; break;
                case EventKind.SourceBNC: command = "SOURCE B0\r"; break;
                case EventKind.SourceSVideo: command = "SOURCE 42\r"; break;
                case EventKind.SourceVideoRCA: command = "SOURCE 41\r"; break;
                case EventKind.SourceVideoBNC: command = "SOURCE 45\r"; break;
                case EventKind.SourceSDI: command = "SOURCE 60\r"; break;
                case EventKind.SourceHDBaseT: command = "SOURCE 80\r"; break;
                case EventKind.SourceDisplayPort: command = "SOURCE 70\r"; break;
                case EventKind.SourceDVideo: command = "SOURCE C4\r"; break;
                case EventKind.SourceEasyMP: command = "SOURCE 50\r"; break;
                case EventKind.SourceSDPlayer: command = "SOURCE 57\r"; break;			// USB DisplayX(SDプレーヤー)切り替え
                case EventKind.SourceSpotlight: command = "SOURCE 58\r"; break;			// Spotlightへの切り替え

                // Queries end in '?' before the carriage return, and a parameter after the '?'
                // selects a sub-item, as in TEMP? 01.
                case EventKind.Power: command = "PWR?\r"; break;					// 電源状態の照会
                case EventKind.IMPower: command = "IMPWR?\r"; break;					// 電源状態の照会(IMPWR)
                case EventKind.Source: command = "SOURCE?\r"; break;					// 入力ソース状態の照会
                case EventKind.Ver: command = "VER?\r"; break;						// プロトコルバージョンの照会
                case EventKind.Lamp: command = "LAMP?\r"; break;						// 点灯時間
                case EventKind.LampStatus: command = "LAMPSTATUS?\r"; break;				// 最新の点灯時間[h]
                case EventKind.PWStatus: command = "PWSTATUS?\r"; break;					// 各ステータスの照会
                case EventKind.MBStatus: command = "MBSTATUS?\r"; break;					// 機種/オプション別ステータスの照会
                case EventKind.SNO: command = "SNO?\r"; break;
                case EventKind.NWMAC: command = "NWMAC?\r"; break;					// Query Network MAC.
                case EventKind.TEMP: command = "TEMP?\r"; break;
                case EventKind.TEMP_01: command = "TEMP? 01\r"; break;
                case EventKind.TEMP_02: command = "TEMP? 02\r"; break;
                case EventKind.ASInfo: command = "ASINFO?\r"; break;
                case EventKind.ASInfo_01: command = "ASINFO? 01\r"; break;
                case EventKind.ASInfo_07: command = "ASINFO? 07\r"; break;
                case EventKind.ASInfo_08: command = "ASINFO? 08\r"; break;
                case EventKind.ASInfo_89: command = "ASINFO? 89\r"; break;
                case EventKind.ASInfo_99: command = "ASINFO? 99\r"; break;
                case EventKind.LSTYPE: command = "LSTYPE?\r"; break;					// Query Light source type.
                case EventKind.LUMCONST: command = "LUMCONST?\r"; break;					// Query Constant brightness mode.
                case EventKind.MENUINFO_0B: command = "MENUINFO? 0B\r"; break;				// Query Network ⇒ Mail Report ⇒ Recipients ⇒ mail address 20
                case EventKind.Loginfo: command = "LOGINFO?\r"; break;
                case EventKind.Loginfo_01_00: command = "LOGINFO? 01 00\r"; break;			// Lamp Information
                case EventKind.Loginfo_02_00: command = "LOGINFO? 02 00\r"; break;			// Filter Information
                case EventKind.Loginfo_03_00: command = "LOGINFO? 03 00\r"; break;
                case EventKind.Loginfo_04: command = "LOGINFO? 04\r"; break;
                case EventKind.Loginfo_05_00: command = "LOGINFO? 05 00\r"; break;
                case EventKind.Loginfo_06_00: command = "LOGINFO? 06 00\r"; break;
                case EventKind.Loginfo_07_00: command = "LOGINFO? 07 00\r"; break;
                case EventKind.Loginfo_08_00: command = "LOGINFO? 08 00\r"; break;			// Error Information
                case EventKind.Loginfo_08_FF: command = "LOGINFO? 08 FF\r"; break;
                case EventKind.Loginfo_B1_00: command = "LOGINFO? B1 00\r"; break;			// Power Supply Operating Time
                case EventKind.Loginfo_B2_00: command = "LOGINFO? B2 00\r"; break;			// Cooling Fan Operation Time
                case EventKind.Loginfo_C1_00: command = "LOGINFO? C1 00\r"; break;			// Lamp Information
                case EventKind.Loginfo_C2_00: command = "LOGINFO? C2 00\r"; break;			// Filter Information
                case EventKind.SETLOG: command = "SETLOG?\r"; break;						// Query Network Alert Mail Settings
                case EventKind.SMSYSTEM: command = "IMSMSYSTEM?\r"; break;				// Query System Value
                case EventKind.ONSCREEN: command = "ONSCREEN?\r"; break;					// Query On-Screen Display Mode Settings
                case EventKind.LSHUT: command = "LSHUT?\r"; break;						// Query Lamp Shutter Status
                case EventKind.LAMPSEL: command = "LAMPSEL?\r"; break;					// Query Lamp Lighting Method
                case EventKind.LAMPLTSA: command = "LAMPLTSA?\r"; break;					// Query Lamp Light Source Control
                case EventKind.HVRESOL: command = "HVRESOL?\r"; break;					// Query H/V resolution
                case EventKind.CSPACE: command = "CSPACE?\r"; break;					// Query Color space
                case EventKind.INFREQ: command = "INFREQ?\r"; break;					// Query Frequency
                case EventKind.SYNCINFO: command = "SYNCINFO?\r"; break;					// Query Synchronous signal
                case EventKind.VINPUT: command = "VINPUT?\r"; break;					// Query Local Input
                case EventKind.VINPUTS: command = "VINPUTS?\r"; break;					// Query Local Input
                case EventKind.HDBASET: command = "HDBASET?\r"; break;					// Query HDBaseT Settings
                case EventKind.NWCNF: command = "NWCNF?\r"; break;					// Query Network Connection Settings
                case EventKind.NWIPDISP: command = "NWIPDISP?\r"; break;					// Query Network IP Address
                case EventKind.NWPNAME: command = "NWPNAME?\r"; break;					// Query Network Standby Mode Settings
                case EventKind.NWWLCNFS: command = "NWWLCNFS?\r"; break;					// Query Mirroring View
                case EventKind.NWESSDISP: command = "NWESSDISP?\r"; break;				// Query Network Settings
                case EventKind.NWWLIPDISP: command = "NWWLIPDISP?\r"; break;				// Query Mirroring IP Address
                case EventKind.NWWLMAC: command = "NWWLMAC?\r"; break;					// Query Mirroring MAC Address
                case EventKind.NWWLSEC: command = "NWWLSEC?\r"; break;					// Query Mirroring Encryption Configuration
                case EventKind.LAMPS: command = "LAMPS?\r"; break;						// Query Lamp
                case EventKind.DIRECTION: command = "DIRECTION?\r"; break;				// Query Installation status
                case EventKind.PJINFO: command = "PJINFO?\r"; break;						// Query Projector information
                case EventKind.SPOWER_ON: command = "SPOWER ON\r"; break;					//スマートパワーモード 
                case EventKind.SPOWER_01: command = "SPOWER 01\r"; break;					//節電ON/OFF自動切り替え
                case EventKind.IMWEBCAPDISP: command = "IMWEBCAPDISP?\r"; break;			//Query Camera resolution. Get the resolution supporting remote photography.
                case EventKind.IMMSMSECTIONS: command = "IMMSMSECTIONS?\r"; break;        //Query camera setting-Get current camera setting in base 64 format.
                case EventKind.SMACLOG: command = "SMACLOG?\r"; break;					//Query projector status. get Temperature.(elapsed time)連続稼働時に発生した温度要因の警告や異常の履歴を100件まで取得し、以下のようなフォーマットで表示する。
                case EventKind.SMTEMPERRLOG: command = "SMTEMPERRLOG?\r"; break;			//Query projector status. get Time only.出荷時点からの累積点灯許容オーバ時間経過ごとに発生する異常の履歴を100件まで取得し、以下のようなフォーマットで表示する。
                case EventKind.SMTEMPHIST: command = "SMTEMPHIST?\r"; break;				//Query projector status. get Temperature log.連続稼働時に発生した出力温度遮断の履歴を100件まで取得し、以下のようなフォーマットで表示する。
                case EventKind.IMFUNC_0C: command = "IMFUNC? 0C\r"; break;				// Query Automatic Correction & Level Setting Function Status
                case EventKind.IMFUNC_0E: command = "IMFUNC? 0E\r"; break;				// Query Automatic Correction & Level Setting Function Status
                case EventKind.IMFUNC_0F: command = "IMFUNC? 0F\r"; break;
                case EventKind.IMFUNC_10: command = "IMFUNC? 10\r"; break;
                case EventKind.IMFUNC_11: command = "IMFUNC? 11\r"; break;				// Query Automatic Correction & Level Setting Function Status
                case EventKind.AutoCorrectStatusLightSource: command = "IMACSTATUS? 01\r"; break;			// Query Automatic Correction Status IMACSTATUS=[Data1][Space][Data2][CR]
                case EventKind.AutoCorrectStatusColor: command = "IMACSTATUS? 02\r"; break;				// Query Automatic Correction Status IMACSTATUS=[Data1][Space][Data2][CR]
                case EventKind.AutoCorrectStatusScreen: command = "IMACSTATUS? 03\r"; break;				// Query Automatic Correction Status IMACSTATUS=[Data1][Space][Data2][CR]
                case EventKind.AutoCorrectStatusRefreshMode: command = "IMACSTATUS? 04\r"; break;			// Query Automatic Correction Status IMACSTATUS=[Data1][Space][Data2][CR]
                // Unlike the IMACSTATUS queries above, these five send control commands, each with
                // its own command name.
                case EventKind.AutoCorrectRunLightSource: command = "IMLIGHTCALIB\r"; break;			// Light source calibration (AUTO CAL.)
                case EventKind.AutoCorrectRunColor: command = "IMCOLORCALIB 00\r"; break;		//Color correction (COLOR CAL.)
                case EventKind.AutoCorrectRunScreen: command = "IMMULTIPJFUNC 02 01\r"; break;		//Automatic screen adjustment (AUTO SCREEN ADJ.)
                case EventKind.AutoCorrectRunRefreshMode: command = "REFRESH\r"; break;		// Refresh Start
                case EventKind.AutoCorrectRunRefreshModeCancel: command = "IMSTOPREFRESH\r"; break;		// Refresh Stop/Cancel
                case EventKind.IMAIRTEMP: command = "IMAIRTEMP?\r"; break;
                case EventKind.IMMAXOPTEMP: command = "IMMAXOPTEMP?\r"; break;
                case EventKind.IMNWPNAME: command = "IMNWPNAME?\r"; break;
                case EventKind.SOURCELIST: command = "SOURCELIST?\r"; break;						// Query Signal check
                case EventKind.EXTCAMERASTS: command = "EXTCAMERASTS?\r"; break;					// Query  External Camera Status
            }
            return command;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result"></param>
        /// <param name="targetRecvDataDic">1つの命令に対し複数の応答が期待される場合に使用（現状該当する命令がないので実質未使用）</param>
        public static void AnalysisStatusCommandData(ProjectorClientEvent result, ref Dictionary<EventKind, ProjectorRecvData> targetRecvDataDic)
        {
            // Merges a batch of replies into one entry per kind. An entry is created the first
            // time a kind is seen, so targetRecvDataDic must be non-null. Entries that already
            // exist, including ones from earlier calls, are appended to rather than replaced.
            foreach (ProjectorClientEventData eventData in result.EventResultList)
            {
                ProjectorRecvData targetData = null;

                if (targetRecvDataDic.TryGetValue(eventData.EventESCVPnet, out targetData) == false)
                {
                    targetData = new ProjectorRecvData();
                    targetData.EventKind = eventData.EventESCVPnet;
                    targetRecvDataDic.Add(eventData.EventESCVPnet, targetData);
                }

                // The error check ignores case, marks the entry as failed and adds no text; later
                // replies of the same kind still append.
                if (eventData.Result.Equals(ESCVPnetCommandControlEvent.ERR_STRING, StringComparison.OrdinalIgnoreCase))
                {
                    targetData.RecvError = true;
                    continue;
                }
                // Only the text after the first '=' is kept, so "LAMP=1200" adds "1200". A reply
                // without '=' is appended whole. Successive replies are joined with no separator.
                int idx = eventData.Result.IndexOf("=");
                if (idx >= 0)
                {
                    targetData.RecvData += eventData.Result.Substring(idx + 1);
                }
                else
                {
                    targetData.RecvData += eventData.Result;
                }

            }
        }

        /// <summary>
        /// ライト種別の判定
        /// レーザー光源の機種の場合にLaserと返却する。
        /// それ以外の場合は従前通りLampを返却する。
        /// </summary>
        /// <param name="pjinfo"></param>
        /// <returns></returns>
        public static ESCVPnetLightSourceType CheckLightSourceType(string pjinfo)
        {
            // Defaults to Lamp. Only an exact, case-sensitive match with one of the listed model
            // strings gives Laser. A null pjinfo throws, because Equals is called on it.
            ESCVPnetLightSourceType result = ESCVPnetLightSourceType.Lamp;
            if (pjinfo.Equals("MIVOLIX 1470Ui/1470UT") || pjinfo.Equals("MIVOLIX 710Ui/710UT") || pjinfo.Equals("MIVOLIX 700U") || pjinfo.Equals("MIVOLIX HCLS100/LS100") || pjinfo.Equals("MIVOLIX L25000U") || pjinfo.Equals("MIVOLIX L23000U") || pjinfo.Equals("MIVOLIX L1405U") || pjinfo.Equals("MIVOLIX L1505U/L1500U") || pjinfo.Equals("MIVOLIX L1300U") || pjinfo.Equals("MIVOLIX L1200U") || pjinfo.Equals("MIVOLIX L1100U") || pjinfo.Equals("MIVOLIX L1000U"))
                result = ESCVPnetLightSourceType.Laser;
            return result;
        }
    }
}
