/*
 * Turns replies from a projector's ESCVPnet status queries into display rows: a list of
 * categories, each identified by its own power-of-two value, and a flat list of items tagged with
 * one or more of those bits. CreateBlankTable fills both lists with a fixed layout of "--"
 * placeholders. The dictionary overload of ConvertStatusData rebuilds them from replies keyed by
 * event kind, choosing rows and labels from the light-source type, the lamp count, the input name
 * and the shape of each reply. The JSON overload appends one category and its items per call from
 * pre-parsed data. All three work on the same two ObservableCollection instances, which are
 * changed in place and never replaced.
 */
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    using GaldaLix.Model.Communication.Projector.ESCVPnet;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    ///   Status情報として表示する内容をまとめた独自クラス
    /// </summary>
    internal class ESCVPnetStatusInformation
    {
        /// <summary>
        /// Category headers. Each category value is a distinct power of two (1, 2, 4 … 64), so an
        /// item tag can name several categories at once. This collection object is never
        /// reassigned, only cleared and refilled, so anything holding a reference to it keeps
        /// seeing the current contents.
        /// </summary>
        public ObservableCollection<StatusInfoCategory> Categorys = new ObservableCollection<StatusInfoCategory>();
        /// <summary>
        /// Status rows in the order they were added. The first StatusInfoItem argument is a
        /// category bit set: 3 is 1|2 (Status Information and Source) and 12 is 4|8 (Network Wired
        /// and Network Wireless). The order of the Add calls is the order of the rows in this list.
        /// </summary>
        public ObservableCollection<StatusInfoItem> Collection = new ObservableCollection<StatusInfoItem>();
        /// <summary>
        /// Resets both collections to the full placeholder layout with every value "--". This
        /// includes the bit-64 category and its rows, which ConvertStatusData adds only when an
        /// ANDRDTV reply exists. The row set here is fixed, while ConvertStatusData varies rows and
        /// labels (for example Lamp1/Lamp2 Status or Laser Status instead of Lamp Status), so the
        /// two layouts do not always match row for row.
        /// </summary>
        public void CreateBlankTable()
        {
            // Clearing both lists first means repeated calls leave exactly seven categories and
            // one copy of each row, not duplicates.
            this.Categorys.Clear();
            this.Collection.Clear();

            // Each category value doubles the previous one so that it occupies its own bit; the
            // item tags below reuse these same values.
            this.Categorys.Add(new StatusInfoCategory(1, string.Empty, "Status Information"));
            this.Categorys.Add(new StatusInfoCategory(2, string.Empty, "Source"));
            this.Categorys.Add(new StatusInfoCategory(4, string.Empty, "Network Wired"));
            this.Categorys.Add(new StatusInfoCategory(8, string.Empty, "Network Wireless"));
            this.Categorys.Add(new StatusInfoCategory(16, string.Empty, "Maintenance"));
            this.Categorys.Add(new StatusInfoCategory(32, string.Empty, "Version"));
            this.Categorys.Add(new StatusInfoCategory(64, string.Empty, "Android TV"));

            this.Collection.Add(new StatusInfoItem(1, "System", "--"));
            // Tag 3 sets bits 1 and 2, so this row is tagged for both the Status Information and
            // Source categories.
            this.Collection.Add(new StatusInfoItem(3, "Source", "--"));//3 Source
            this.Collection.Add(new StatusInfoItem(1, "On-ScreenDisplay", "--"));
            this.Collection.Add(new StatusInfoItem(1, "Shutter", "--"));
            this.Collection.Add(new StatusInfoItem(1, "Air Temp.", "--"));
            this.Collection.Add(new StatusInfoItem(1, "Temp level", "--"));
            this.Collection.Add(new StatusInfoItem(1, "AC Voltage", "--"));
            this.Collection.Add(new StatusInfoItem(1, "Lamp Select", "--"));
            this.Collection.Add(new StatusInfoItem(1, "Lamp Status", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Resolution", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Detected Mode", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Color Space", "--"));
            this.Collection.Add(new StatusInfoItem(2, "H-Frequency", "--"));
            this.Collection.Add(new StatusInfoItem(2, "V-Frequency", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Sync Polarity", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Sync Mode", "--"));
            this.Collection.Add(new StatusInfoItem(2, "Video Level", "--"));
            // Tag 12 combines bits 4 and 8, so the projector name belongs to both network
            // categories.
            this.Collection.Add(new StatusInfoItem(12, "Projector Name", "--"));
            this.Collection.Add(new StatusInfoItem(4, "Connection Mode", "--"));
            this.Collection.Add(new StatusInfoItem(4, "DHCP", "--"));
            this.Collection.Add(new StatusInfoItem(4, "IP Display", "--"));
            this.Collection.Add(new StatusInfoItem(4, "IP Address", "--"));
            this.Collection.Add(new StatusInfoItem(4, "MAC Address", "--"));
            // Connection Mode, DHCP, IP Display, IP Address and MAC Address each appear twice,
            // once under bit 4 and once under bit 8, so a row is identified by its tag together
            // with its name, not by its name alone.
            this.Collection.Add(new StatusInfoItem(8, "Connection Mode", "--"));
            this.Collection.Add(new StatusInfoItem(8, "SSID Display", "--"));
            this.Collection.Add(new StatusInfoItem(8, "SSID", "--"));
            this.Collection.Add(new StatusInfoItem(8, "DHCP", "--"));
            this.Collection.Add(new StatusInfoItem(8, "IP Display", "--"));
            this.Collection.Add(new StatusInfoItem(8, "IP Address", "--"));
            this.Collection.Add(new StatusInfoItem(8, "MAC Address", "--"));
            this.Collection.Add(new StatusInfoItem(8, "Security", "--"));
            this.Collection.Add(new StatusInfoItem(16, "Operation Time", "--"));
            this.Collection.Add(new StatusInfoItem(16, "Lamp Op.Time", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Serial No.", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Main (Firmware)", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Main2", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Video", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Video2 (Firmware)", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Sub (Firmware)", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Sub 2(Firmware)", "--"));
            this.Collection.Add(new StatusInfoItem(32, "ImageControl", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Interactive", "--"));
            this.Collection.Add(new StatusInfoItem(32, "HDBaseT(Firmware)", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Screen Mirroring", "--"));
            this.Collection.Add(new StatusInfoItem(32, "StatusMonitor", "--"));
            this.Collection.Add(new StatusInfoItem(32, "Product Code", "--"));

            // Android TV Utility
            this.Collection.Add(new StatusInfoItem(64, "Model", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Android TV OS version", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Android TV OS security patch level", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Kernel version", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Android TV OS build", "--"));
            this.Collection.Add(new StatusInfoItem(64, "IP address", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Device MAC address", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Bluetooth address", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Serial number", "--"));
            this.Collection.Add(new StatusInfoItem(64, "Up time", "--"));
            this.Collection.Add(new StatusInfoItem(64, "smfFwVersion", "--"));
        }

        /// <summary>
        /// Rebuilds both collections from replies keyed by event kind. Each lookup combines
        /// TryGetValue with the RecvError flag, so a missing key and an errored reply are treated
        /// the same and usually shown as "--". LSType selects lamp or laser wording and parsing.
        /// LSCount chooses between one-lamp and two-lamp operation-time layouts and also changes
        /// which version field is shown where. The dictionary is only read here. Rows are appended
        /// in the order of the blocks below, and some blocks add zero, one or two rows depending on
        /// the reply.
        /// </summary>
        public void ConvertStatusData(ref Dictionary<ESCVPnetCommandControlEvent.EventKind, ProjectorRecvData> targetRecvDataDic, ESCVPnetLightSourceType LSType, int LSCount)
        {
            // Shared out-target for every TryGetValue. After a failed lookup it holds null, so
            // each block reads it only inside its own successful branch.
            ProjectorRecvData recvData = null;
            string itemName = string.Empty;
            // setData carries over from block to block, but each block assigns it on every path
            // before adding its row, so no value leaks into the next row.
            string setData = string.Empty;

            // Unlike the JSON overload, this method starts from empty lists, so it replaces
            // whatever CreateBlankTable or an earlier call produced.
            this.Categorys.Clear();
            this.Collection.Clear();

            // Only six categories are added here. The bit-64 category is added at the very end,
            // and only when an ANDRDTV reply is present, so when it exists it is always last.
            this.Categorys.Add(new StatusInfoCategory(1, string.Empty, "Status Information"));
            this.Categorys.Add(new StatusInfoCategory(2, string.Empty, "Source"));
            this.Categorys.Add(new StatusInfoCategory(4, string.Empty, "Network Wired"));
            this.Categorys.Add(new StatusInfoCategory(8, string.Empty, "Network Wireless"));
            this.Categorys.Add(new StatusInfoCategory(16, string.Empty, "Maintenance"));
            this.Categorys.Add(new StatusInfoCategory(32, string.Empty, "Version"));

            //------- Status Information表示 -------
            //# SYSTEM
            itemName = "System"; // System
            setData = string.Empty;
            // System shows the SMSYSTEM reply text exactly as received.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.SMSYSTEM, out recvData) &&
                !recvData.RecvError)
            {
                setData = recvData.RecvData;
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //# INPUT
            itemName = "Source"; // Source
            // ChangeInput keeps the raw input name for later, because it decides which
            // Source-category rows are built further down. It stays empty when ASInfo_01 is
            // missing or errored.
            string ChangeInput = string.Empty;
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ASInfo_01, out recvData) &&
                !recvData.RecvError)
            {
                ChangeInput = recvData.RecvData;

            }

            // An empty reply string and a missing reply both end up as "--" here.
            if (ChangeInput != string.Empty)
            {
                setData = ChangeInput;
            }
            else
            {
                setData = "--";
            }

            // Tag 3 places the input name under both the Status Information and Source categories.
            this.Collection.Add(new StatusInfoItem(3, itemName, setData));


            //# ONSCREEN
            itemName = "On-ScreenDisplay"; // On-ScreenDisplay
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ONSCREEN, out recvData) &&
                !recvData.RecvError)
            {
                // The ONSCREEN reply is compared as exact text. Only "00" and "01" are recognised,
                // so a reply such as "1" or "01 " falls through to "--".
                switch (recvData.RecvData)
                {
                    case "00":
                        setData = "Off";
                        break;

                    case "01":
                        setData = "On";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //# LSHUT / AVMute (PJLinkの結果もStatusEventにてセット)
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.LSHUT, out recvData) && !recvData.RecvError)
            {
                // The label depends on which reply was usable. A valid LSHUT reply gives a
                // "Shutter" row; otherwise the row is labelled "AV Mute" and filled from the
                // AVMute reply. Either way exactly one of the two rows is added.
                itemName = "Shutter"; // Shutter
                switch (recvData.RecvData)
                {
                    case "00":
                        setData = "Off";
                        break;

                    case "01":
                        setData = "On";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                itemName = "AV Mute"; // AVMute
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.AVMute, out recvData) && !recvData.RecvError)
                {
                    // AVMute replies are text (ON/OFF) and are compared after ToUpper, so "on" and
                    // "On" both map to "On"; LSHUT uses two-digit codes instead.
                    switch (recvData.RecvData.ToUpper())
                    {
                        case "OFF":
                            setData = "Off";
                            break;

                        case "ON":
                            setData = "On";
                            break;

                        default:
                            setData = "--";
                            break;
                    }
                }
                else
                {
                    setData = "--";
                }
            }
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //# TEMP(AIR) ※
            int airTmpIndex = -1;   //投影機によって、Displayが異なるため、Indexを検索して取得する。

            // Air temperature needs two replies. TEMP_02 lists sensor labels and TEMP_01 lists
            // readings in the same space-separated order, so the position of the label picked here
            // selects the reading.
            itemName = "Air Temp."; // Air Temp.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.TEMP_02, out recvData) && !recvData.RecvError)
            {
                // Labels are upper-cased before matching, so "Air" or "air" is found. "AIR" is
                // preferred and "AIR1" is the fallback; if neither exists, the index stays -1 and
                // the row becomes "--".
                string[] info = recvData.RecvData.ToUpper().Split(' ');
                airTmpIndex = Array.IndexOf(info, "AIR");

                if (airTmpIndex < 0)
                {
                    airTmpIndex = Array.IndexOf(info, "AIR1");
                }
            }

            // The airTmpIndex >= 0 test also covers a missing TEMP_02 reply, because the index is
            // then still -1.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.TEMP_01, out recvData) &&
                !recvData.RecvError &&
                airTmpIndex >= 0)
            {
                // The reading field is parsed as hexadecimal, and the code halves it to get
                // degrees Celsius. Example: field "3C" is 60, giving 60/2 = 30.0℃ and 30 × 9/5 +
                // 32 = 86.0℉, displayed as "30.0℃/86.0℉".
                int rawData = Convert.ToInt32(recvData.RecvData.Split(' ')[airTmpIndex], 16);
                double tmp = rawData / 2d;
                double fah = rawData / 2d * 9 / 5 + 32;
                setData = $"{tmp:0.0}℃/{fah:0.0}℉";
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //# PWSTATUS/TEMPLEVEL
            itemName = "Temp level"; // Temp level

            // TempLevel.Null means no level is known. It stays Null when PWStatus is missing,
            // errored or fails to parse.
            ESCVPnetTemperatureLevel.TempLevel tempLevel = ESCVPnetTemperatureLevel.TempLevel.Null;
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.PWStatus, out recvData) &&
                !recvData.RecvError)
            {
                // パース
                ESCVPnetCommandPowerEvent parsedPWStatus = new ESCVPnetCommandPowerEvent();
                // ParseCommandPWSTATUS fills the object passed by ref and returns whether parsing
                // succeeded; TempLevel is read only when it succeeds.
                if (ESCVPnetCommandControlEvent.ParseCommandPWSTATUS(recvData.RecvData, ref parsedPWStatus))
                {
                    tempLevel = parsedPWStatus.TempLevel;
                }
            }

            StatusInfoItem item = null;
            if (tempLevel != ESCVPnetTemperatureLevel.TempLevel.Null)
            {
                // A known level uses the enum-taking StatusInfoItem constructor. The level and the
                // TemperatureLevelFmt format string from the resources are passed to
                // StatusInfoItem instead of a ready-made display string.
                item = new StatusInfoItem(1, itemName, tempLevel, Properties.Resources.ResourceManager.GetString("TemperatureLevelFmt"));
            }
            else
            {
                setData = "--";
                item = new StatusInfoItem(1, itemName, setData);
            }
            this.Collection.Add(item);

            //# VSIGNAL（機種により送信できない場合がある）
            itemName = "AC Voltage"; // AC Voltage

            // AC Voltage is always "--"; no reply is consulted for it.
            setData = "--";
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //#
            itemName = "Lamp Select"; // Lamp Select
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.LAMPSEL, out recvData) &&
                !recvData.RecvError)
            {
                // LAMPSEL codes 01 to 04 map to Dual, Single, Lamp 1 and Lamp 2. Any other code,
                // including an empty reply, shows "--".
                switch (recvData.RecvData)
                {
                    case "01":
                        setData = "Dual";
                        break;

                    case "02":
                        setData = "Single";
                        break;

                    case "03":
                        setData = "Lamp 1";
                        break;

                    case "04":
                        setData = "Lamp 2";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(1, itemName, setData));

            //#
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.LAMPLTSA, out recvData) &&
                !recvData.RecvError)
            {
                // ICS-254 Laserモデルに対しては LampStatusではなくLaserStatusを適応する。
                if (LSType != ESCVPnetLightSourceType.Laser)
                {
                    // For non-laser models, splitting the LAMPLTSA reply on spaces decides the
                    // layout. Two or more fields produce two rows from the first two fields; for
                    // example, "01 00" gives Lamp1 Status On and Lamp2 Status Off. Fields after
                    // the second are ignored.
                    string[] lptInfo = recvData.RecvData.Split(' ');
                    if (lptInfo.Length > 1)
                    {
                        itemName = "Lamp1 Status"; // Lamp1 Status
                        switch (lptInfo[0])
                        {
                            case "00":
                                setData = "Off";
                                break;

                            case "01":
                                setData = "On";
                                break;

                            default:
                                setData = "--";
                                break;
                        }
                        this.Collection.Add(new StatusInfoItem(1, itemName, setData));

                        itemName = "Lamp2 Status"; // Lamp2 Status
                        switch (lptInfo[1])
                        {
                            case "00":
                                setData = "Off";
                                break;

                            case "01":
                                setData = "On";
                                break;

                            default:
                                setData = "--";
                                break;
                        }
                        this.Collection.Add(new StatusInfoItem(1, itemName, setData));
                    }
                    else
                    {
                        // A single-field reply gives one combined Lamp Status row, with the same
                        // label CreateBlankTable uses.
                        itemName = "Lamp Status"; // Lamp Status
                        switch (recvData.RecvData)
                        {
                            case "00":
                                setData = "Off";
                                break;

                            case "01":
                                setData = "On";
                                break;

                            default:
                                setData = "--";
                                break;
                        }
                        this.Collection.Add(new StatusInfoItem(1, itemName, setData));
                    }
                }
                else
                {
                    // Laser models always get one row parsed from the whole reply string, so a
                    // multi-field reply here shows "--".
                    itemName = "Laser Status"; // ICS-254 Laser Status
                    switch (recvData.RecvData)
                    {
                        case "00":
                            setData = "Off";
                            break;

                        case "01":
                            setData = "On";
                            break;

                        default:
                            setData = "--";
                            break;
                    }
                    this.Collection.Add(new StatusInfoItem(1, itemName, setData));
                }
            }
            else
            {
                // Without a usable LAMPLTSA reply, one placeholder row is still added and labelled
                // by light-source type. This section adds two rows only when a non-laser reply
                // with two or more fields was parsed.
                if (LSType == ESCVPnetLightSourceType.Laser)
                {
                    itemName = "Laser Status"; // ICS-254 Laser Status
                }
                else
                {
                    itemName = "Lamp Status"; // Lamp Status
                }
                setData = "--";
                this.Collection.Add(new StatusInfoItem(1, itemName, setData));
            }

            //# Source Detect（##）
            string info_17 = ChangeInput.ToUpper();
            // Inputs are classified by substrings of the upper-cased input name, so several flags
            // can be true at once, while "BNC" must match exactly. For example, "HDMI1" sets only
            // HTMI, "S-VIDEO" sets only VIDEO, and an empty name (no ASInfo_01 reply) sets none.
            bool PC = info_17.Contains("COMPUTER") || info_17.Equals("BNC");
            bool VIDEO = info_17.Contains("S-VIDEO") || info_17.Contains("VIDEO");
            bool SDI = info_17.Contains("SDI");
            bool HTMI = info_17.Contains("HDMI") || info_17.Contains("DVI") || info_17.Contains("HDBASET");
            bool LAN = info_17.Contains("LAN");
            // Auto is the catch-all: any name that matches no keyword, including the empty string,
            // gets the widest set of signal rows. A name that matches only LAN gets none of the
            // signal rows below.
            bool Auto = !(PC || VIDEO || SDI || HTMI || LAN);
            // Rows by input type: Resolution and Color Space for PC, SDI, HDMI-like and Auto;
            // Detected Mode and the two sync rows for PC and Auto; both frequencies for every type
            // except LAN-only; Video Level for SDI, HDMI-like and Auto; Video Signal only for
            // VIDEO.
            if (PC || SDI || HTMI || Auto)
            {
                //# HVRESOL
                itemName = "Resolution"; // Resolution
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.HVRESOL, out recvData) &&
                    !recvData.RecvError)
                {
                    // The code treats "- -" as no input signal. Any other reply has its first two
                    // space-separated fields joined with 'x'; for example, "1920 1080" becomes
                    // "1920x1080".
                    if (recvData.RecvData.Equals("- -"))
                    {
                        setData = "No Signal";
                    }
                    else
                    {
                        string[] resolInfo = recvData.RecvData.Split(' ');
                        setData = resolInfo[0] + 'x' + resolInfo[1];
                    }
                }
                else
                {
                    setData = "--";
                }
                this.Collection.Add(new StatusInfoItem(2, itemName, setData));
            }
            if (PC || Auto)
            {
                //# ASInfo_07
                itemName = "Detected Mode";

                // Detected Mode shows the ASInfo_07 reply unchanged.
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ASInfo_07, out recvData) &&
                    !recvData.RecvError)
                {
                    setData = recvData.RecvData;
                }
                else
                {
                    setData = "--";
                }

                this.Collection.Add(new StatusInfoItem(2, itemName, setData));
            }
            if (PC || SDI || HTMI || Auto)
            {
                //# CSPACE
                itemName = "Color Space"; // Color Space
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.CSPACE, out recvData) && !recvData.RecvError)
                {
                    // CSPACE codes 01 to 03 map to RGB, YCbCr and YPbPr; any other code shows
                    // "--".
                    switch (recvData.RecvData)
                    {
                        case "01":
                            setData = "RGB";
                            break;

                        case "02":
                            setData = "YCbCr";
                            break;

                        case "03":
                            setData = "YPbPr";
                            break;

                        default:
                            setData = "--";
                            break;
                    }
                }
                else
                {
                    setData = "--";
                }
                this.Collection.Add(new StatusInfoItem(2, itemName, setData));
            }
            if (PC || VIDEO || SDI || HTMI || Auto)
            {
                //# INFREQ
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.INFREQ, out recvData) && !recvData.RecvError)
                {
                    // INFREQ holds the horizontal and then the vertical frequency, separated by a
                    // space; for example, "31.47 59.94" gives "31.47kHz" and "59.94Hz". The
                    // literal "---.--" marks an unavailable value, and the unit is kept in the
                    // placeholder ("--kHz" or "--Hz").
                    string[] infreqInfo = recvData.RecvData.Split(' ');
                    itemName = "H-Frequency"; // H-Frequency
                    if (infreqInfo[0].Equals("---.--"))
                    {
                        setData = "--kHz";
                    }
                    else
                    {
                        // InvariantCulture makes '.' the decimal separator whatever the machine's
                        // regional settings, so "31.47" is always read as thirty-one point four
                        // seven.
                        double hfreq = Convert.ToDouble(infreqInfo[0], CultureInfo.InvariantCulture);
                        // The 0.00 format forces two decimals, so "31.5" is shown as "31.50kHz".
                        setData = $"{hfreq:0.00}kHz";
                    }
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));

                    itemName = "V-Frequency"; // V-Frequency
                    if (infreqInfo[1].Equals("---.--"))
                    {
                        setData = "--Hz";
                    }
                    else
                    {
                        double vfreq = Convert.ToDouble(infreqInfo[1], CultureInfo.InvariantCulture);
                        setData = $"{vfreq:0.00}Hz";
                    }
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));
                }
                else
                {
                    // Without a usable INFREQ reply, both rows are still added with placeholder
                    // values that keep their units.
                    itemName = "H-Frequency"; // H-Frequency
                    setData = "--kHz";
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));

                    itemName = "V-Frequency"; // V-Frequency
                    setData = "--Hz";
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));
                }
            }
            if (PC || Auto)
            {
                ////#
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.SYNCINFO, out recvData) &&
                    !recvData.RecvError)
                {
                    // The SYNCINFO reply is read by character position: characters 0 and 1 name
                    // the sync mode, and characters 2 and 3 give the horizontal and vertical
                    // polarity. Example: "SSPN" gives "H:Posi/V:Nega" and "Separate Sync".
                    itemName = "Sync Polarity"; // Sync Polarity
                    string hsync = recvData.RecvData.Substring(2, 1);
                    // Only "P", in either case, counts as positive; any other character is shown
                    // as Nega.
                    if (hsync.ToUpper().Equals("P"))
                    {
                        hsync = "Posi";
                    }
                    else
                    {
                        hsync = "Nega";
                    }
                    string vsync = recvData.RecvData.Substring(3, 1);
                    if (vsync.ToUpper().Equals("P"))
                    {
                        vsync = "Posi";
                    }
                    else
                    {
                        vsync = "Nega";
                    }
                    // {"/"} inserts a literal slash as an interpolated constant, so the result
                    // reads like "H:Posi/V:Posi".
                    setData = $"H:{hsync}{"/"}V:{vsync}";
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));

                    itemName = "Sync Mode"; // Sync Mode
                    // The mode letters are compared upper-cased; codes other than SG, SS and CS
                    // show "--".
                    switch (recvData.RecvData.Substring(0, 2).ToUpper())
                    {
                        case "SG":
                            setData = "Sync on Green";
                            break;

                        case "SS":
                            setData = "Separate Sync";
                            break;

                        case "CS":
                            setData = "Composite Sync";
                            break;

                        default:
                            setData = "--";
                            break;
                    }
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));
                }
                else
                {
                    itemName = "Sync Polarity"; // Sync Polarity
                    setData = "--";
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));

                    itemName = "Sync Mode"; // Sync Mode
                    setData = "--";
                    this.Collection.Add(new StatusInfoItem(2, itemName, setData));
                }
            }
            if (SDI || HTMI || Auto)
            {
                //# 未対応
                itemName = "Video Level"; // Video Level
                // Video Level has no reply behind it and is always "--" when shown.
                setData = "--";
                this.Collection.Add(new StatusInfoItem(2, itemName, setData));
            }
            if (VIDEO)
            {
                //# VINPUT
                itemName = "Video Signal"; // Video Signal
                if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.VINPUT, out recvData) &&
                    !recvData.RecvError)
                {
                    // The VINPUT fields are saved before recvData is reused for the VINPUTS
                    // lookup. From the next line on, recvData holds the VINPUTS reply, which
                    // supplies the signal-format code.
                    string[] vinputInfo = recvData.RecvData.Split(' ');
                    if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.VINPUTS, out recvData) &&
                        !recvData.RecvError)
                    {
                        // A first VINPUT field of "00" gets the "Auto (...)" wrapper. Otherwise, a
                        // second field of "01" shows the bare format name, and any other
                        // combination shows "--". Example: VINPUT "00 01" with VINPUTS "03" gives
                        // "Auto (PAL)", while VINPUT "01 01" with "03" gives "PAL".
                        if (vinputInfo[0].Equals("00"))
                        {
                            switch (recvData.RecvData)
                            {
                                // The code uses '-' to mean an unknown format, shown as dashes
                                // inside the Auto wrapper.
                                case "-":
                                    setData = "Auto (----)";
                                    break;

                                case "01":
                                    setData = "Auto (NTSC)";
                                    break;

                                case "02":
                                    setData = "Auto (NTSC4.43)";
                                    break;

                                case "03":
                                    setData = "Auto (PAL)";
                                    break;

                                case "04":
                                    setData = "Auto (N-PAL)";
                                    break;

                                case "05":
                                    setData = "Auto (M-PAL)";
                                    break;

                                case "06":
                                    setData = "Auto (PAL60)";
                                    break;

                                case "07":
                                    setData = "Auto (SECAM)";
                                    break;

                                default:
                                    setData = "--";
                                    break;
                            }
                        }
                        else if (vinputInfo[1].Equals("01"))
                        {
                            switch (recvData.RecvData)
                            {
                                case "-":
                                    setData = "----";
                                    break;

                                case "01":
                                    setData = "NTSC";
                                    break;

                                case "02":
                                    setData = "NTSC4.43";
                                    break;

                                case "03":
                                    setData = "PAL";
                                    break;

                                case "04":
                                    setData = "N-PAL";
                                    break;

                                case "05":
                                    setData = "M-PAL";
                                    break;

                                case "06":
                                    setData = "PAL60";
                                    break;

                                case "07":
                                    setData = "SECAM";
                                    break;

                                default:
                                    setData = "--";
                                    break;
                            }
                        }
                        else
                        {
                            setData = "--";
                        }
                    }
                    else
                    {
                        setData = "--";
                    }
                }
                else
                {
                    setData = "--";
                }
                this.Collection.Add(new StatusInfoItem(2, itemName, setData));
            }

            //# NWPNAME
            itemName = "Projector Name"; // Projector Name
            // Tag 12 (bits 4 and 8) lets one row serve both network categories.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWPNAME, out recvData) &&
                !recvData.RecvError)
            {
                setData = recvData.RecvData;
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(12, itemName, setData));

            //# NWCNF
            string[] nwcnfInfo = null;
            // NWCNF is split once and reused: field 0 holds the wired DHCP setting and field 1 the
            // IP address. nwcnfInfo stays null when the reply is missing or errored.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWCNF, out recvData) &&
                !recvData.RecvError)
            {
                nwcnfInfo = recvData.RecvData.Split(' ');
            }

            itemName = "Connection Mode"; // Connection Mode

            // A usable HDBASET reply decides the wired connection mode directly ("00" is LAN, "01"
            // is HDBASET). Without one, the mere presence of an NWCNF reply means LAN.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.HDBASET, out recvData) && !recvData.RecvError)
            {
                switch (recvData.RecvData)
                {
                    case "00":
                        setData = "LAN";
                        break;

                    case "01":
                        setData = "HDBASET";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                // String.Split always returns at least one element, so Length > 0 holds whenever
                // nwcnfInfo is not null; this test amounts to checking that NWCNF was received.
                if (nwcnfInfo != null && nwcnfInfo.Length > 0)
                {
                    setData = "LAN";
                }
                else
                {
                    setData = "--";
                }
            }
            this.Collection.Add(new StatusInfoItem(4, itemName, setData));

            itemName = "DHCP"; // DHCP
            if (nwcnfInfo != null && nwcnfInfo.Length > 0)
            {
                // The wired DHCP text is compared upper-cased, and only ON and OFF are recognised.
                switch (nwcnfInfo[0].ToUpper())
                {
                    case "ON":
                        setData = "On";
                        break;

                    case "OFF":
                        setData = "Off";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(4, itemName, setData));

            itemName = "IP Display"; // IP Display
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWIPDISP, out recvData) &&
                !recvData.RecvError)
            {
                switch (recvData.RecvData.ToUpper())
                {
                    case "ON":
                        setData = "On";
                        break;

                    case "OFF":
                        setData = "Off";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(4, itemName, setData));

            itemName = "IP Address"; // IP Address
            // The IP address is shown as received, without any format check, whenever a second
            // field exists.
            if (nwcnfInfo != null && nwcnfInfo.Length > 1)
            {
                setData = nwcnfInfo[1];
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(4, itemName, setData));

            //# NWMAC
            itemName = "MAC Address"; // MAC Address
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWMAC, out recvData) &&
                !recvData.RecvError)
            {
                // IsUndefinedMacAddress decides whether the reply counts as an unset address; such
                // replies show "--" instead of the raw text.
                if (ESCVPnetCommand.IsUndefinedMacAddress(recvData.RecvData))
                {
                    setData = "--";
                }
                else
                {
                    setData = recvData.RecvData;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(4, itemName, setData));

            //# NWWLCNFS
            string[] nwwlcnfInfo = null;
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWWLCNFS, out recvData) &&
                !recvData.RecvError)
            {
                // NWWLCNFS fields used below: 0 is DHCP, 1 the IP address, 4 a numeric mode bit
                // field and 5 the SSID.
                nwwlcnfInfo = recvData.RecvData.Split(' ');
            }

            itemName = "Connection Mode"; // Connection Mode
            if (nwwlcnfInfo != null && nwwlcnfInfo.Length > 4)
            {
                int wlModeBitInfo = 0;
                // Field 4 is parsed as a decimal integer, and only its lowest bit is read. For
                // example, "3" (binary 11) gives Quick and "2" (binary 10) gives Advanced;
                // non-numeric text shows "--".
                if (Int32.TryParse(nwwlcnfInfo[4], out wlModeBitInfo))
                {
                    if ((wlModeBitInfo & 1) == 1)
                    {
                        setData = "Quick";
                    }
                    else
                    {
                        setData = "Advanced";
                    }
                }
                else
                {
                    setData = "--";
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            itemName = "SSID Display"; // SSID Display
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWESSDISP, out recvData) &&
                !recvData.RecvError)
            {
                // SSID Display uses two-digit codes, while the wired and wireless IP Display rows
                // use ON/OFF text.
                switch (recvData.RecvData)
                {
                    case "00":
                        setData = "Off";
                        break;

                    case "01":
                        setData = "On";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            itemName = "SSID"; // SSID
            if (nwwlcnfInfo != null && nwwlcnfInfo.Length > 5)
            {
                // An empty field 5, which consecutive spaces in the reply produce, shows "--".
                if (!nwwlcnfInfo[5].Equals(string.Empty))
                {
                    setData = nwwlcnfInfo[5];
                }
                else
                {
                    setData = "--";
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            itemName = "DHCP"; // DHCP
            if (nwwlcnfInfo != null && nwwlcnfInfo.Length > 0)
            {
                // Wireless DHCP differs from the wired row: only ON is recognised, and OFF or
                // anything else shows "--".
                string tmpDhcp = nwwlcnfInfo[0].ToUpper();
                if (tmpDhcp == "ON")
                {
                    setData = "On";
                }
                else
                {
                    setData = "--";
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            itemName = "IP Display"; // IP Display
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWWLIPDISP, out recvData) &&
                !recvData.RecvError)
            {
                switch (recvData.RecvData.ToUpper())
                {
                    case "ON":
                        setData = "On";
                        break;

                    case "OFF":
                        setData = "Off";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            itemName = "IP Address"; // IP Address
            if (nwwlcnfInfo != null && nwwlcnfInfo.Length > 1)
            {
                setData = nwwlcnfInfo[1];
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            //# NWWLMAC
            itemName = "MAC Address"; // MAC Address
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWWLMAC, out recvData) &&
                !recvData.RecvError)
            {
                if (ESCVPnetCommand.IsUndefinedMacAddress(recvData.RecvData))
                {
                    setData = "--";
                }
                else
                {
                    setData = recvData.RecvData;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            //# NWWLSEC
            itemName = "Security"; // Security
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.NWWLSEC, out recvData) &&
                !recvData.RecvError)
            {
                // The security reply is upper-cased first, so codes sent with lower-case letters,
                // such as "120a07", still match the upper-case labels. Codes not in this table,
                // including an empty reply, show "--".
                switch (recvData.RecvData.ToUpper())
                {
                    case "0":
                        setData = "Open";
                        break;

                    case "110000":
                        setData = "WEP (64bit)";
                        break;

                    case "120000":
                        setData = "WEP (128bit)";
                        break;

                    case "200102":
                        setData = "WPA-PSK(TKIP)";
                        break;

                    case "200103":
                        setData = "WPA2-PSK(TKIP)";
                        break;

                    case "400102":
                        setData = "WPA-PSK(AES)";
                        break;

                    case "400103":
                        setData = "WPA2-PSK(AES)";
                        break;

                    case "500102":
                        setData = "WPA-PSK(TKIP/AES)";
                        break;

                    case "500103":
                        setData = "WPA2-PSK(TKIP/AES)";
                        break;

                    case "500104":
                        setData = "WPA/WPA2-PSK";
                        break;

                    case "120307":
                        setData = "EAP-TLS";
                        break;

                    case "120807":
                        setData = "EAP-TTLS/MD5";
                        break;

                    case "120207":
                        setData = "EAP-TTLS/MS-CHAPv2";
                        break;

                    case "120407":
                        setData = "LEAP";
                        break;

                    case "120607":
                        setData = "PEAP/MS-CHAPv2";
                        break;

                    case "120707":
                        setData = "PEAP/GTC";
                        break;

                    case "120907":
                        setData = "EAP-Fast/MS-CHAPv2";
                        break;

                    case "120A07":
                        setData = "EAP-Fast/GT";
                        break;

                    case "120B07":
                        setData = "PEAP";
                        break;

                    case "120C07":
                        setData = "PEAP-TLS";
                        break;

                    case "120D07":
                        setData = "EAP-Fast";
                        break;

                    default:
                        setData = "--";
                        break;
                }
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(8, itemName, setData));

            //# TIME
            itemName = "Operation Time"; // Operation Time
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ASInfo_08, out recvData) && !recvData.RecvError)
            {
                // Operation Time shows the ASInfo_08 reply with leading and trailing spaces
                // removed and is otherwise unchanged.
                setData = recvData.RecvData.Trim(' ');
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(16, itemName, setData));

            //# LAMPS
            string[] lampInfo = null;
            // LAMPS is split into space-separated fields. How those fields are grouped depends on
            // the light-source type, the lamp count and the model string below.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.LAMPS, out recvData) && !recvData.RecvError)
            {
                lampInfo = recvData.RecvData.Split(' ');
            }

            String model_Name;
            // The DIRECTION reply is used only as a model string compared with "F6". It is empty
            // when unavailable, so the F6 branches are then skipped.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.DIRECTION, out recvData) && !recvData.RecvError)
            {
                model_Name = recvData.RecvData;
            }
            else
            {
                model_Name = string.Empty;
            }

            // For laser models, all LAMPS fields are paired, with " / " inside a pair and a line
            // break between pairs. Example: "1200 300 50 10" becomes "1200H / 300H\n50H / 10H";
            // with an odd count, the last value stands alone on its line.
            if (LSType == ESCVPnetLightSourceType.Laser)
            {
                itemName = "Laser Op. Time";    // ICS-254 Laser Op. Time
                if (lampInfo != null && lampInfo.Length > 0)
                {
                    setData = lampInfo[0] + "H";
                    for (int index = 1; index < lampInfo.Length; index++)
                    {
                        // An even index starts a new pair on a new line, and an odd index
                        // completes the current pair after a slash.
                        if (index % 2 == 0)
                        {
                            setData = $"{setData}{"\n"}{lampInfo[index]}{"H"}";

                        }
                        else
                        {
                            setData = $"{setData}{" / "}{lampInfo[index]}{"H"}";
                        }
                    }
                }
                else
                {
                    setData = "--";
                }
                this.Collection.Add(new StatusInfoItem(16, itemName, setData));
            }
            else
            {
                // Multi-lamp models get two rows. For the "F6" model string, both come straight
                // from ASInfo_89 and ASInfo_99 and LAMPS is ignored. Otherwise fields 0–1 feed
                // Lamp1 and fields 2–3 feed Lamp2; for example, "1500 20 900 5" gives "1500H /
                // 20H" and "900H / 5H".
                if (LSCount > 1)
                {
                    if (model_Name.Equals("F6"))
                    {
                        itemName = "Lamp1 Op.Time PR";
                        if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ASInfo_89, out recvData) &&
                            !recvData.RecvError)
                        {
                            // Shown as received, without the "H" suffix that the LAMPS-based
                            // values get.
                            setData = recvData.RecvData;
                        }
                        else
                        {
                            setData = "--";
                        }
                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));

                        itemName = "Lamp2 Op.Time PR";
                        if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ASInfo_99, out recvData) &&
                            !recvData.RecvError)
                        {
                            setData = recvData.RecvData;
                        }
                        else
                        {
                            setData = "--";
                        }
                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));
                    }
                    else
                    {
                        itemName = "Lamp1 Op.Time"; // Lamp1 Op.Time
                        if (lampInfo != null && lampInfo.Length > 0)
                        {
                            setData = lampInfo[0] + "H";
                            if (lampInfo.Length > 1)
                            {
                                setData = $"{setData}{" / "}{lampInfo[1]}{"H"}";
                            }
                        }
                        else
                        {
                            setData = "--";
                        }
                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));

                        itemName = "Lamp2 Op.Time";
                        // Lamp2 needs at least three fields; with only one or two, Lamp2 shows
                        // "--" while Lamp1 still has a value.
                        if (lampInfo != null && lampInfo.Length > 2)
                        {
                            setData = lampInfo[2] + "H";
                            if (lampInfo.Length > 3)
                            {
                                setData = $"{setData}{" / "}{lampInfo[3]}{"H"}";
                            }
                        }
                        else
                        {
                            setData = "--";
                        }
                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));
                    }
                }
                else
                {
                    // Single-lamp "F6" uses fields 2 and 3 of LAMPS, not 0 and 1, and needs at
                    // least three fields to show a value.
                    if (model_Name.Equals("F6"))
                    {
                        itemName = "Lamp Op.Time PR"; // Lamp Op.Time
                        if (lampInfo != null && lampInfo.Length > 2)
                        {
                            setData = lampInfo[2] + "H";
                            if (lampInfo.Length > 3)
                            {
                                setData = $"{setData}{" / "}{lampInfo[3]}{"H"}";
                            }
                        }
                        else
                        {
                            setData = "--";
                        }

                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));
                    }
                    else
                    {
                        itemName = "Lamp Op.Time"; // Lamp Op.Time
                        // Other single-lamp models use the same pairing loop as the laser branch,
                        // so every field is shown.
                        if (lampInfo != null && lampInfo.Length > 0)
                        {
                            setData = lampInfo[0] + "H";
                            for (int index = 1; index < lampInfo.Length; index++)
                            {
                                if (index % 2 == 0)
                                {
                                    setData = $"{setData}{"\n"}{lampInfo[index]}{"H"}";
                                }
                                else
                                {
                                    setData = $"{setData}{" / "}{lampInfo[index]}{"H"}";
                                }
                            }
                        }
                        else
                        {
                            setData = "--";
                        }
                        this.Collection.Add(new StatusInfoItem(16, itemName, setData));
                    }
                }
            }

            //------- Version Information表示 -------
            //# SNO
            itemName = "Serial No."; // Serial No.
            // Serial No. shows the SNO reply as received.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.SNO, out recvData) && !recvData.RecvError)
            {
                setData = recvData.RecvData;
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(32, itemName, setData));

            //# VER
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.Ver, out recvData) && !recvData.RecvError)
            {
                // The Ver reply holds one version per '\r'-separated field. "----" marks a field
                // with no version, and its row is left out instead of being shown as "--". Rows
                // are added in the order of the blocks below (fields 0, 2, 1, 7, 3, 10, then the
                // field-4, 9, 5 and 6 rows), not by field index. Without a usable Ver reply, no
                // firmware rows are added at all.
                string[] verInfo = recvData.RecvData.Split('\r');

                // Length > 0 is always true after Split; each later length check guards the index
                // that block reads.
                if ((verInfo.Length > 0) && !verInfo[0].Equals("----"))
                {
                    itemName = "Main (Firmware)"; // Main (Firmware)
                    setData = verInfo[0];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }
                if ((verInfo.Length > 2) && !verInfo[2].Equals("----"))
                {
                    itemName = "Main2"; // Main2
                    setData = verInfo[2];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }
                if ((verInfo.Length > 1) && !verInfo[1].Equals("----"))
                {
                    itemName = "Video"; // Video
                    setData = verInfo[1];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                if ((verInfo.Length > 7) && !verInfo[7].Equals("----"))
                {
                    itemName = "Video2 (Firmware)"; // Video2 (Firmware)
                    setData = verInfo[7];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                if ((verInfo.Length > 3) && !verInfo[3].Equals("----"))
                {
                    itemName = "Sub (Firmware)"; // Sub (Firmware)
                    setData = verInfo[3];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                if ((verInfo.Length > 10) && !verInfo[10].Equals("----"))
                {
                    itemName = "Sub 2(Firmware)"; // Sub 2(Firmware)
                    setData = verInfo[10];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                // Field 4 has no fixed label; the total field count, field 3 and LSCount choose
                // it. ImageControl: count 6 or 7 with field 3 "----", or count 5 with LSCount 2.
                // Interactive: count 5 with LSCount not 2 and field 3 "----". Screen Mirroring:
                // count 8 or more, or count 5–7 with field 3 not "----" (for count 5, LSCount must
                // not be 2). Every case also needs field 4 itself to be something other than
                // "----".
                if ((verInfo.Length == 6) && verInfo[3].Equals("----") && !verInfo[4].Equals("----"))
                {
                    itemName = "ImageControl"; // ImageControl
                    setData = verInfo[4];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }
                else if ((verInfo.Length == 7) && verInfo[3].Equals("----") && !verInfo[4].Equals("----"))
                {
                    itemName = "ImageControl"; // ImageControl
                    setData = verInfo[4];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }
                else if ((verInfo.Length == 5) && LSCount == 2 && !verInfo[4].Equals("----"))
                {
                    itemName = "ImageControl"; // ImageControl
                    setData = verInfo[4];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                // Field 9 gives its own Interactive row for long replies. With ten or more fields,
                // the field-4 Interactive case below cannot apply, because it needs exactly five.
                if ((verInfo.Length > 9) && !verInfo[9].Equals("----"))
                {
                    itemName = "Interactive"; // Interactive
                    setData = verInfo[9];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                // The empty block makes this case add nothing, because a five-field reply with
                // LSCount 2 has already shown field 4 as ImageControl.
                if ((verInfo.Length == 5) && LSCount == 2) { /* Skip  */ }
                else if ((verInfo.Length == 5) && verInfo[3].Equals("----") && !verInfo[4].Equals("----"))
                {
                    itemName = "Interactive"; // Interactive
                    setData = verInfo[4];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                if ((verInfo.Length > 5) && !verInfo[5].Equals("----"))
                {
                    itemName = "HDBaseT(Firmware)"; // HDBaseT(Firmware)
                    setData = verInfo[5];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                // These empty branches cover every case in which field 4 was already shown as
                // ImageControl or Interactive, plus count 6 or 7 where fields 3 and 4 are both
                // "----". As a result, field 4 never appears under two labels.
                if ((verInfo.Length == 5) && LSCount == 2) { /* Skip  */ }
                else if ((verInfo.Length == 5) && verInfo[3].Equals("----")) { /* Skip  */ }
                else if ((verInfo.Length == 6) && verInfo[3].Equals("----")) { /* Skip  */ }
                else if ((verInfo.Length == 7) && verInfo[3].Equals("----")) { /* Skip  */ }
                else if ((verInfo.Length > 4) && !verInfo[4].Equals("----"))
                {
                    itemName = "Screen Mirroring"; // Screen Mirroring
                    setData = verInfo[4];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }

                if ((verInfo.Length > 6) && !verInfo[6].Equals("----"))
                {
                    itemName = "StatusMonitor"; // Monitor
                    setData = verInfo[6];
                    this.Collection.Add(new StatusInfoItem(32, itemName, setData));
                }
            }

            // PJINFO
            itemName = "Product Code";

            // Product Code comes from PJINFO and is added even when no Ver reply exists.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.PJINFO, out recvData) &&
                !recvData.RecvError)
            {
                setData = recvData.RecvData;
            }
            else
            {
                setData = "--";
            }
            this.Collection.Add(new StatusInfoItem(32, itemName, setData));

            //------- Android TV Utility Information表示 -------

            //#　ANDRDTV
            itemName = "Model";
            // Only the presence of the ANDRDTV key is tested here, not RecvError. When it is
            // present, the bit-64 category is appended after all the others, and the rows take
            // both labels and values from the reply itself instead of fixed labels.
            if (targetRecvDataDic.TryGetValue(ESCVPnetCommandControlEvent.EventKind.ANDRDTV, out recvData))
            {
                //------- Android TV Utility表示表記あり -------
                this.Categorys.Add(new StatusInfoCategory(64, string.Empty, "Android TV"));
                // The reply alternates label and value on '\r'-separated lines, and empty lines
                // are dropped. Example: "Model\rX\rUp time\r5d" gives rows Model=X and Up time=5d.
                // A trailing label without a value is ignored because i + 1 must stay below the
                // count.
                string[] arrData = recvData.RecvData.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i + 1 < arrData.Count(); i += 2)
                {
                    itemName = arrData[i];
                    setData = arrData[i + 1];
                    this.Collection.Add(new StatusInfoItem(64, itemName, setData));
                }

            }

        }


        /// <summary>
        /// Appends one category and its rows from pre-parsed JSON entries. It clears neither
        /// collection, so repeated calls add to what is already there. category.Members must hold
        /// at least a name and a title. Each categoryData entry is used only when it has exactly
        /// three members: keyword, label and value.
        /// </summary>
        public void ConvertStatusData(ESCVPnetCommandJsonData category, List<ESCVPnetCommandJsonData> categoryData)
        {
            // The category value is a single bit taken from the JSON index: Index 0 gives 1 and
            // Index 3 gives 8, so indexes 0 to 6 produce the same values as the fixed categories
            // in the other overload. C# masks the shift count to 0–31, so Index 32 would give 1
            // again.
            int index = 1 << category.Index;

            // The name is upper-cased so the STATUSINFO and MAINTENANCE checks below ignore case
            // in the source data; the title is kept as given.
            string name = category.Members[0].ToString().ToUpper();
            string title = category.Members[1].ToString();

            this.Categorys.Add(new StatusInfoCategory(index, name, title));

            foreach (ESCVPnetCommandJsonData member in categoryData)
            {
                // Entries with any other member count are skipped without adding a row.
                if (member.Members.Count == 3)
                {
                    // Keywords are upper-cased too, so "temp-level" and "TEMP-LEVEL" are handled
                    // alike.
                    string keyword = member.Members[0].ToString().ToUpper();
                    string itemName = member.Members[1].ToString();
                    string setData = member.Members[2].ToString();

                    if (name.Equals("STATUSINFO"))
                    {
                        if (keyword.Equals("TEMP-LEVEL"))
                        {
                            ESCVPnetTemperatureLevel.TempLevel tempLevel = ESCVPnetTemperatureLevel.TempLevel.Null;
                            string tempDesc = string.Empty;

                            // A TEMP-LEVEL value starts with the level number followed by a
                            // description. Example: "3 High" gives tempLevNum "3" and, after
                            // TrimStart, tempDesc "High".
                            string tempLevNum = setData.Split(' ')[0];
                            char[] spChars = (tempLevNum + ' ').ToCharArray();
                            // TrimStart removes every leading character found anywhere in the set
                            // of the number's digits plus a space, not only the exact prefix; for
                            // example, "1 1x" yields "x".
                            tempDesc = setData.TrimStart(spChars);

                            int level = 0;
                            // Levels 1 to 5 map to enum members. Any other number, or non-numeric
                            // text, leaves Null, which falls back to a plain "--" row.
                            if (Int32.TryParse(tempLevNum, out level))
                            {
                                switch (level)
                                {
                                    case 1:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Level1;
                                        break;

                                    case 2:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Level2;
                                        break;

                                    case 3:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Level3;
                                        break;

                                    case 4:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Level4;
                                        break;

                                    case 5:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Level5;
                                        break;

                                    default:
                                        tempLevel = ESCVPnetTemperatureLevel.TempLevel.Null;
                                        break;
                                }
                            }

                            if (tempLevel != ESCVPnetTemperatureLevel.TempLevel.Null)
                            {
                                // tempDesc takes the place that the dictionary overload gives to
                                // the TemperatureLevelFmt resource. continue skips the generic Add
                                // at the end of the loop, so the entry is not added twice.
                                this.Collection.Add(new StatusInfoItem(index, itemName, tempLevel, tempDesc));
                                continue;
                            }
                            else
                            {
                                setData = "--";
                            }
                        }

                        // Every 'C' and 'F' in the value is replaced, not only unit letters; for
                        // example, "30C/86F" becomes "30℃/86℉". The TEMP-LEVEL and TEMP keywords
                        // differ, so at most one of these two branches changes a value.
                        if (keyword.Equals("TEMP"))
                        {
                            setData = setData.Replace('C', '℃');
                            setData = setData.Replace('F', '℉');
                        }
                    }

                    if (name.Equals("MAINTENANCE"))
                    {
                        if (keyword.Equals("LASER-TIME"))
                        {
                            // Replaces the two-character text backslash-n in the value with a real
                            // CRLF, so laser times break onto separate lines, much like the line
                            // break between pairs in the other overload.
                            setData = setData.Replace("\\n", "\r\n");
                        }
                    }

                    // Every entry not handled by continue ends up here, including a TEMP-LEVEL
                    // entry whose parse failed and whose value is now "--".
                    this.Collection.Add(new StatusInfoItem(index, itemName, setData));
                }
            }
        }
    }
}
