using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Data.MonitorVer400;
using Microsoft.Win32;
using Xunit;

namespace GaldaLix.Tests
{
    /// <summary>
    /// The data layer's jobs that run without the database: the .mplist export, the old version's
    /// timer .ini import with its import log, and the registry settings.
    /// </summary>
    [Collection("MonitorEngine")]
    public class DataTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galdalix-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void MplistExportNestsFoldersAndWritesProjectorsReadBack()
        {
            // The address book MonitorEngine.ExportMplistFile builds from the group tree.
            var export = new ExportMplist();
            System.Xml.XmlElement hall = export.CreateFolder(export.topFolder, "  Hall  A");
            System.Xml.XmlElement stage = export.CreateFolder(hall, "Stage");
            export.CreateProjFile(stage, "PJ1", "EB-PJ1", "127.0.0.5", "0011223344AB", " front ");
            export.CreateProjFile(export.topFolder, "PJ2", "EB-PJ2", "127.0.0.6", "0011223344AC", "");
            string file = Path.Combine(NewFolder(), "list.mplist");
            export.Save(file);

            XElement root = XDocument.Load(file, LoadOptions.PreserveWhitespace).Root;
            Assert.Equal("Root", root.Name.LocalName);
            Assert.Equal("AddrBook", root.Element("AddrBookInfo").Element("FileType").Value);
            XElement top = root.Element("Folder");
            Assert.Null(top.Element("NodeName"));
            XElement hallRead = top.Element("Folder");
            Assert.Equal("  Hall  A", hallRead.Element("NodeName").Value);
            XElement pj1 = hallRead.Element("Folder").Element("ProjFile");
            Assert.Equal("PJ1", pj1.Element("NodeName").Value);
            Assert.Equal("EB-PJ1", pj1.Element("ProjName").Value);
            Assert.Equal("127.0.0.5", pj1.Element("IPAddr").Value);
            Assert.Equal("00:11:22:33:44:ab", pj1.Element("UniqInfo").Value);
            Assert.Equal(" front ", pj1.Element("Comment").Value);
            XElement pj2 = top.Elements("ProjFile").Single();
            Assert.Equal("", pj2.Element("Comment").Value);   // an empty comment still has its element
        }

        [Fact]
        public void OldVersionDatRecordsHaveTheSizesTheReaderStepsBy()
        {
            Assert.Equal(Monitor400DatFileMgr.ENV_INFO_DATA, Marshal.SizeOf(typeof(EnvironmentInfoV410)));
            Assert.Equal(Monitor400DatFileMgr.GRP_INFO_DATA, Marshal.SizeOf(typeof(GroupItemInfoV410)));
            Assert.Equal(Monitor400DatFileMgr.PRJ_INFO_DATA, Marshal.SizeOf(typeof(ProjectorItemInfoV410)));
            Assert.Equal(2024, Marshal.SizeOf(typeof(EnvironmentInfoV402)));    // V4.02: same sizes as V4.10
            Assert.Equal(256, Marshal.SizeOf(typeof(GroupItemInfoV402)));
            Assert.Equal(256, Marshal.SizeOf(typeof(ProjectorItemInfoV402)));
            Assert.Equal(1402, Marshal.SizeOf(typeof(EnvironmentInfoV400)));    // V4.00
            Assert.Equal(61, Marshal.SizeOf(typeof(GroupItemInfoV400)));
            Assert.Equal(123, Marshal.SizeOf(typeof(ProjectorItemInfoV400)));
        }

        private const string TimerHeader = "TimerPlugin Infomation Data File for EMP Monitor V4.xx Version2.00";

        [Fact]
        public void AnAutoFoundOldProjectorWithoutAnAddressIsImportedAsAuto()
        {
            var old = new ProjectorItemInfoV410
            {
                basicInfo = new BasicItemInfoV400 { id = 7, displayName = "PJ-B".ToCharArray() },
                projectorAddInfoV400 = new ProjectorAddInfoV400 { name = "PJ-B".ToCharArray(), addFlg = (int)Monitor400ReadData.PJRegMethodV400.Auto },
            };
            var item = new ItemInfo();
            var log = new StringBuilder();
            Assert.True(new Monitor400ReadData().UpdatePrjDataV410toV500(old, ref item, ref log));
            Assert.Equal(PjRegMethod.Auto, item.projectorInfo.RegMethod);
            Assert.Equal("", item.projectorInfo.IpAddress);
        }

        [Fact]
        public void TimerIniBecomesSchedulesAndUnmatchedOnesGoToTheImportLog()
        {
            string folder = NewFolder();
            string ini = string.Join("\r\n", TimerHeader,
                "1,5,2,2024/01/01,2024/12/31,10,08:30:00,1,1,0",                         // weekly Mon+Wed, power on
                "2,9,1,2024/03/01,2024/03/01,0,09:00:00,2,1,0",                          // item 9 is not in the .dat
                "3,5,x",                                                                  // broken line: skipped
                "4,5,3,2024/01/01,2024/01/31,0,12:00:00,50,1,0,1,\"C:\\msg,dir\",5",     // message broadcast, quoted comma
                "5,5,2,2024/01/01,2024/12/31,0,07:00:00,1,1,0");                         // weekly without a day
            // The reader joins folder and file name with a backslash.
            File.WriteAllBytes(folder + "\\" + Monitor400ScheduleFileMgr.PLUGIN_TIMER_DATA_FILE_PATH, Encoding.Default.GetBytes(ini));
            File.WriteAllBytes(Path.Combine(folder, Monitor400ScheduleFileMgr.PLUGIN_TIMER_DATA_FILE_PATH), Encoding.Default.GetBytes(ini));

            var reader = new Monitor400ReadData();
            Assert.Equal(Monitor400ScheduleFileMgr.DATACLASS_RETURNCODE_ERROR_SCHEDULE_FUNC_OK,
                reader.ScheduleDataMgr.ReadData(folder, ref reader.UniqueIDDictionary));
            ScheduleInfoV410[] read = reader.ScheduleDataMgr.m_cSheduleInfosV4;
            Assert.Equal(new uint[] { 1, 2, 4, 5 }, read.Select(s => s.ScheduleID));
            Assert.Equal(@"C:\msg,dir", read[2].PlayFilePath);

            reader.DatFileDataMgr.m_sPrjDataV410 = new[]
            {
                new ProjectorItemInfoV410 { basicInfo = new BasicItemInfoV400 { id = 5, displayName = "PJ-A".ToCharArray() } },
            };
            reader.DatFileDataMgr.m_sGrpDataV410 = new GroupItemInfoV410[0];
            reader.UniqueIDDictionary[5] = 42;      // old id 5 was registered as item 42

            var log = new StringBuilder();
            ScheduleInfo weekly = reader.UpdateInitScheduleInfoV410toV500(read[0], ref log);
            Assert.Equal(42, weekly.UniqueItemID);
            Assert.Equal(TimerKind.EveryWeek, weekly.Kind);
            Assert.Equal(ScheduleInfo.DayOfWeekFlag.Monday | ScheduleInfo.DayOfWeekFlag.Wednesday, weekly.DayOfWeek);
            Assert.Equal(PjSource.PowerOn, weekly.ActionSource);
            Assert.Equal(new TimeSpan(8, 30, 0), weekly.Time.TimeOfDay);
            Assert.Equal(0, log.Length);

            Assert.Null(reader.UpdateInitScheduleInfoV410toV500(read[1], ref log));
            Assert.Null(reader.UpdateInitScheduleInfoV410toV500(read[3], ref log));
            string text = log.ToString();
            Assert.Contains("Date 3/1/2024 9:00 AM PowerOff\r\n - NotFound Projector/Group\r\n", text);
            Assert.Contains("PJ-A EveryWeek 1/1/2024 - 12/31/2024 7:00 AM  PowerOn", text);
        }

        [Fact]
        public void MessageBroadcastPortsComeFromTheRegistryAndTheTcpPortIsWrittenBack()
        {
            RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            bool existed = machine.OpenSubKey(RegistryMgr.MonitorKey) != null;
            object oldUdp = existed ? machine.OpenSubKey(RegistryMgr.MonitorKey).GetValue(RegistryMgr.MB_REG_VALUE_COMM_EUDPPORT) : null;
            object oldTcp = existed ? machine.OpenSubKey(RegistryMgr.MonitorKey).GetValue(RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT) : null;
            try
            {
                var dataMgr = new MonitorDataMgr();
                if (!existed)
                {
                    dataMgr.WriteRegistry();    // writes only into an existing key
                    Assert.Null(machine.OpenSubKey(RegistryMgr.MonitorKey));
                    dataMgr.ReadRegistry();
                    Assert.Equal(5116, dataMgr.RegistryInfo.MBInfo.m_nEasyConnectUDPPort);
                    Assert.Equal(3621, dataMgr.RegistryInfo.MBInfo.m_nPictureControlPort);
                }

                var registry = new RegistryMgr(RegistryMgr.RegistryKeyType.Local);
                registry.CreateSubKey(RegistryMgr.MonitorKey);
                registry.SetIntValue(RegistryMgr.MonitorMBKey, RegistryMgr.MB_REG_VALUE_COMM_EUDPPORT, 15116);
                dataMgr.ReadRegistry();
                Assert.Equal(15116, dataMgr.RegistryInfo.MBInfo.m_nEasyConnectUDPPort);

                dataMgr.RegistryInfo.MBInfo.m_nEasyConnectTCPPort = 50001;
                dataMgr.WriteRegistry();
                Assert.Equal(50001, registry.GetIntValue(RegistryMgr.MonitorMBKey, RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT, 0));
            }
            finally
            {
                if (!existed)
                {
                    machine.DeleteSubKeyTree(RegistryMgr.MonitorKey, false);
                }
                else
                {
                    RegistryKey key = machine.OpenSubKey(RegistryMgr.MonitorKey, true);
                    if (oldUdp == null) key.DeleteValue(RegistryMgr.MB_REG_VALUE_COMM_EUDPPORT, false); else key.SetValue(RegistryMgr.MB_REG_VALUE_COMM_EUDPPORT, oldUdp);
                    if (oldTcp == null) key.DeleteValue(RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT, false); else key.SetValue(RegistryMgr.MB_REG_VALUE_COMM_ETCPPORT, oldTcp);
                }
            }
        }
    }
}
