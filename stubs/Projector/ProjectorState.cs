/*
 * Projector stand-in: the state one stand-in projector keeps. Every protocol server reads and
 * changes this object; tests and the command line set it directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    public class ProjectorState
    {
        /// <summary>ESC/VP.net power code: 01 standby, 02 warm-up, 03 on, 04 cool-down, 05 abnormal, 06 network standby.</summary>
        public int Power = 0x01;
        public bool AVMute = false;
        /// <summary>ESC/VP.net source code (hex), e.g. "10" computer 1, "30" HDMI 1, "A0" HDMI 2.</summary>
        public string Source = "30";
        public int LampHours = 1200;
        /// <summary>PWSTATUS warning and abnormality bits.</summary>
        public uint Warning = 0;
        public uint Abnormal = 0;
        /// <summary>"T1".."T5".</summary>
        public string TempLevel = "T1";
        public string FilterLevel = "00";
        public string Name = "STANDIN01";
        public string Model = "Projector Stand-in";
        public string Manufacturer = "Stand-in";
        public string Serial = "SI0000000001";
        /// <summary>MAC as NWMAC? gives it (12 hex digits), the form the program stores and compares with.</summary>
        public string Mac = "020000000001";
        public int IMType = 54;
        /// <summary>LSTYPE: "00" lamp, "01" laser.</summary>
        public string LightSource = "00";
        /// <summary>SOURCELIST: the inputs this projector has, by ESC/VP.net source code, with their names (no spaces).</summary>
        public Dictionary<string, string> Sources = new Dictionary<string, string> { { "10", "Computer1" }, { "30", "HDMI1" }, { "A0", "HDMI2" } };
        /// <summary>Intake air temperature and the highest operating temperature of the model (°C, half-degree steps).</summary>
        public double AirTemp = 25.0;
        public double MaxOperatingTemp = 40.0;
        public int OperationHours = 1500;
        /// <summary>Standby setting: SPOWER ON|OFF and SPOWER 00|01 (automatic power-saving switch).</summary>
        public bool SmartPower = false;
        public string SmartPowerMode = "00";
        /// <summary>The automatic corrections this projector has, by IMACSTATUS type ("01" light source, "02" colour,
        /// "03" screen, "04" refresh mode), and whether each runs now; a run lasts CorrectionMilliseconds.</summary>
        public Dictionary<string, bool> Corrections = new Dictionary<string, bool> { { "02", false }, { "03", false } };
        public int CorrectionMilliseconds = 3000;
        /// <summary>Installed firmware: the version (revision), package number and custom code getProjectorInfo reports.</summary>
        public string Revision = "1.00";
        public string Package = "100";
        public string Custom = "01";
        /// <summary>The projector's own logs (LOGINFO, GETLOG, SMACLOG, SMTEMPHIST, the Android log).</summary>
        public readonly ProjectorLogs Logs = new ProjectorLogs();
        /// <summary>Password of ESC/VP.net, PJLink and the web pages; empty = none.</summary>
        public string Password = string.Empty;
        /// <summary>Only ESC/VP.net version 1 (plain password, HTTP Basic).</summary>
        public bool V1Only = false;
        /// <summary>If set, "WARNING ABNORMAL" (hex) is read from this file before each status reply.</summary>
        public string ErrorFile = null;
        /// <summary>What MBSTATUS? answers; null = the command is unknown (ERR).</summary>
        public Func<string> MBStatus = null;

        /// <summary>State of the network update pages: STANDBY, REBOOT, IDLING, FINISHED.</summary>
        public string UpdateState = "STANDBY";
        /// <summary>While IDLING: the job the page reports ("firmware", or "export" once the settings
        /// were exported) and whether its file is there.</summary>
        public string IdlingJob = "firmware";
        public bool IdlingAvailable = false;
        /// <summary>True while the projector runs its download mode (from changeState REBOOT until EXIT);
        /// Hello then answers DownloadModeIMType.</summary>
        public bool DownloadMode = false;
        public int DownloadModeIMType = 70;
        /// <summary>How long a restart into or out of the download mode takes.</summary>
        public int RestartMilliseconds = 2000;
        /// <summary>State the SMF box reports (0 finished, 1 updating, -1 failed).</summary>
        public int SmfUpdateState = 0;
        /// <summary>Last firmware file received over HTTP (projector or SMF upload).</summary>
        public byte[] ReceivedFirmware = null;
        /// <summary>The SMF box's Android log: null while none was asked for, empty while it is made, then the zip.</summary>
        public byte[] AndroidLog = null;

        public int HelloIMType
        {
            get { return DownloadMode ? DownloadModeIMType : IMType; }
        }

        /// <summary>Restarts into the download mode (IDLING, no firmware yet) or back to normal (STANDBY).</summary>
        public void Restart(bool downloadMode)
        {
            UpdateState = "REBOOT";
            new Thread(() =>
            {
                Thread.Sleep(RestartMilliseconds);
                IdlingJob = "firmware";
                IdlingAvailable = false;
                UpdateState = downloadMode ? "IDLING" : "STANDBY";
                DownloadMode = downloadMode;
            }) { IsBackground = true }.Start();
        }

        /// <summary>Writes the last received firmware file. Without the maker's library the program analyses a firmware
        /// file as a zip whose META-INF/com/android/metadata entry has a "post-build-incremental" line, dot-separated
        /// with the build number last (MonitorEngine.SmfFwFileAnalysis); the projector then reports that version, and
        /// the build number as its package. Other files (e.g. a configuration file) change neither.</summary>
        public void InstallFirmware()
        {
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(ReceivedFirmware)))
                using (StreamReader reader = new StreamReader(zip.GetEntry("META-INF/com/android/metadata").Open()))
                {
                    string version = reader.ReadToEnd().Split('\n').Select(l => l.Trim().Split(new[] { '=' }, 2))
                        .Where(kv => kv.Length == 2 && kv[0] == "post-build-incremental").Select(kv => kv[1]).First();
                    Revision = version;
                    Package = version.Split('.').Last();
                }
            }
            catch (Exception)
            {
            }
        }

        public void ReloadErrorFile()
        {
            if (string.IsNullOrEmpty(ErrorFile) || !File.Exists(ErrorFile))
            {
                return;
            }
            string[] fields = File.ReadAllText(ErrorFile).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length >= 1) { Warning = uint.Parse(fields[0], NumberStyles.HexNumber); }
            if (fields.Length >= 2) { Abnormal = uint.Parse(fields[1], NumberStyles.HexNumber); }
        }
    }
}
