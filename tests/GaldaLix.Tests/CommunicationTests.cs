using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Mail;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.UpdateWebServer;
using GaldaLix.Model.Data.DataBase;
using GaldaLix.Model.Data.info;
using GaldaLix.Stubs.Smtp;
using GaldaLix.Stubs.UpdateServer;
using GaldaLix.ViewModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GaldaLix.Tests
{
    /// <summary>
    /// The communication manager's watch, the error mails, and the update web server client
    /// (latest firmware, release notes, firmware download, log upload), against the stand-ins.
    /// </summary>
    [Collection("ProjectorStandIn")]
    public class CommunicationTests
    {
        /// <summary>One poll through the manager, waiting until its result has been analysed.</summary>
        private static void Poll(NodeItemData node)
        {
            MonitorEngine.engine.Communication.UpdateProjectorDetailInfo(new List<NodeItemData> { node });
            Assert.True(SpinWait.SpinUntil(() => node.AcquiringFlg == AcquiringFlg.Off, 15000));
            Thread.Sleep(500);      // the watch thread takes this projector's next request once this one's task has ended
        }

        /// <summary>
        /// The update web server stand-in, on the address the tests' App.config gives as the base URLs.
        /// Started once: the app.config is read once per process.
        /// </summary>
        private static readonly UpdateServerStandIn UpdateServer = StartUpdateServer();

        private static UpdateServerStandIn StartUpdateServer()
        {
            var server = new UpdateServerStandIn(new Uri(ConfigurationManager.AppSettings["UpdateWebServer.Production.Uri"]).Port);
            server.AddFirmware(new FirmwareEntry
            {
                HeaderCode = "X5AB", CustomCode = "01", PackageNumber = 120, FirmwareIdentifier = "X5AB0120",
                FileName = "X5AB0120.bin", Content = Encoding.ASCII.GetBytes("firmware 120"), Note = "Fixes lamp timer.",
            });
            server.AddFirmware(new FirmwareEntry
            {
                HeaderCode = "X5AB", CustomCode = "01", PackageNumber = 110, FirmwareIdentifier = "X5AB0110",
                FileName = "X5AB0110.bin", Content = Encoding.ASCII.GetBytes("firmware 110"), Note = "First release.",
            });
            server.Start();
            App.FWUpdateWebConnectServer = 0;       // production, as /FWServer 0 on the command line
            return server;
        }

        [Fact]
        public void WatchedProjectorTakesItsStatusFromThePoll()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.61", s => { s.Power = 0x03; s.AVMute = true; });
            var node = StandInTree.AddProjector(61, pj, PjRegMethod.Unicast);
            engine.Communication.Initialize();
            try
            {
                Poll(node);
                Assert.Equal(PowerStatus.On, node.StatusPower);
                Assert.Equal(AVMuteStatus.On, node.StatusAVMute);

                pj.State.Power = 0x01;
                pj.State.AVMute = false;
                Poll(node);
                Assert.Equal(PowerStatus.Off, node.StatusPower);
                Assert.Equal(AVMuteStatus.Null, node.StatusAVMute);     // no mute state in standby
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void RegisteringAWatchedProjectorAgainHandsBackItsClient()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.67", s => { });
            var node = StandInTree.AddProjector(67, pj, PjRegMethod.Unicast);
            engine.Communication.Initialize();
            try
            {
                var client = engine.Communication.RegisterWatchProjector(node);     // as the round and the first poll both do
                Assert.Same(client, engine.Communication.RegisterWatchProjector(node));
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void NewProjectorIsTakenInWithItsSerialAndAReplacedOneIsFlaggedUntilItsSerialIsTaken()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.64", s => { s.Power = 0x03; s.Serial = "SN-64"; });
            var node = StandInTree.AddProjector(64, pj, new ProjectorItemInfo().RegMethod);     // a new item's default
            engine.Communication.Initialize();
            try
            {
                Poll(node);             // found by its IP and taken in once
                Assert.Equal(PjRegMethod.Unicast, node.RegMethod);
                Assert.Equal("SN-64", node.SerialNumberRegistered);
                Poll(node);
                Assert.False(node.IsNotifyReplaceEquipment());

                pj.State.Serial = "SN-64B";
                Poll(node);
                Assert.True(node.IsNotifyReplaceEquipment());
                engine.ProjectorReplaceEquipment(new List<NodeItemData> { node }, false);
                Assert.Equal("SN-64B", node.SerialNumberRegistered);
                Assert.False(node.IsNotifyReplaceEquipment());
                Poll(node);
                Assert.False(node.IsNotifyReplaceEquipment());
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void PJLinkInputIsSwitchedWithTheClassLearntAtRegistration()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.65", s => s.Source = "30");
            var node = StandInTree.AddProjector(65, pj, PjRegMethod.Unicast, info =>
            {
                info.projectorInfo.Protocol = PjProtocol.PJLink;
                info.projectorInfo.IsPJInfoReAcquisition = true;    // as "update registration information" leaves it
            });
            engine.Communication.Initialize();
            try
            {
                Poll(node);
                Assert.Equal(2, node.PJLinkClass);
                Assert.Equal(pj.State.Model, node.ModelNumber);

                ProjectorClientEvent result = null;
                var done = new ManualResetEvent(false);
                engine.Communication.PJLinkSendInputSource(node, "32", r => { result = r; done.Set(); });
                Assert.True(done.WaitOne(15000));
                Assert.Equal("OK", result.EventResultList.Single().Result);
                Assert.Equal("A0", pj.State.Source);
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void ColourCalibrationIsStartedAndReportedUntilTheProjectorEndsIt()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.71", s => { s.Power = 0x03; s.CorrectionMilliseconds = 4000; });
            var node = StandInTree.AddProjector(71, pj, PjRegMethod.Unicast);
            node.IsPJInfoReAcquisition = true;      // "update registration information"
            // No log collection for the update web server in between (it would hold the connection for a while).
            engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification = false;
            engine.Communication.Initialize();
            try
            {
                // The registration read learns the corrections; the poll after it, that colour calibration can run.
                Poll(node);
                Assert.True(node.IsEnableAutoCorrectionType(AutoCorrectionType.Color));

                Assert.True(engine.Communication.RunAutoCorrection(node, AutoCorrectionType.Color));
                Poll(node);
                Assert.Equal(NodeItemData.ProcessItem.AutoCorrectionColor, node.ProcessedItem);
                Assert.False(engine.Communication.RunAutoCorrection(node, AutoCorrectionType.Screen));   // one at a time
                // The projector reports the end by itself.
                Assert.True(SpinWait.SpinUntil(() => node.ProcessedItem == NodeItemData.ProcessItem.Non, 15000));
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void PolledIntakeTemperatureBecomesATemperatureHistoryRow()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.72", s => { s.Power = 0x03; s.AirTemp = 31.5; });
            var node = StandInTree.AddProjector(72, pj, PjRegMethod.Unicast);
            node.IsPJInfoReAcquisition = true;
            // Without LocalDB the temperature store keeps its rows in the queue its writer empties into the database.
            var storeField = engine.DataMgr.GetType().GetField("TemperatureDataBaseMgr", BindingFlags.NonPublic | BindingFlags.Instance);
            var store = new TemperatureDataBaseMgr(Path.GetTempPath());
            store.GetType().GetMethod("InitialieQueue", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(store, null);
            var rows = (DataBaseDataQueue)store.GetType().GetField("ProjectorTempepratureDatas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store);
            storeField.SetValue(engine.DataMgr, store);
            engine.DataMgr.EnvironmentInfo.BasicInfo.GetTemperatureInfo = true;
            engine.Communication.Initialize();
            try
            {
                // The registration read finds the model's temperature limit, so the poll after it asks for the temperature.
                engine.Communication.UpdateProjectorDetailInfo(new List<NodeItemData> { node });
                Assert.True(SpinWait.SpinUntil(() => rows.GetDataCount() > 0, 15000));

                Assert.True(rows.GetData(out int key, out object row));
                var temperature = (TemperatureInfo)((DataBaseMgrItem)row).data;
                Assert.Equal(72, temperature.ItemID);
                Assert.Equal(31.5, temperature.Temperature);
                Assert.Equal(40.0, node.SpecEnvTempMax);
            }
            finally
            {
                engine.Communication.UnInitialize();
                storeField.SetValue(engine.DataMgr, null);
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }

        [Fact]
        public void SavedLogsZipHoldsTheProjectorInfoItsSupportLogsAndItsConfigDump()
        {
            var engine = MonitorEngine.engine;
            var pj = StandInTree.Start("127.0.0.66", s => { s.Power = 0x03; s.Abnormal = (uint)EnumProjectorESCVPnetTrouble.AbnormalityFan; });
            var node = StandInTree.AddProjector(66, pj, PjRegMethod.Unicast);
            node.IsPJInfoReAcquisition = true;      // the registration read learns the light source and the dump support
            string stage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string zipPath = stage + ".zip";
            engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification = false;   // no log upload holding the connection
            engine.Communication.Initialize();
            try
            {
                Poll(node);
                Assert.True(node.IsSupportPjConfigDumpData);

                // MainWindow.SaveLog's sequence: projector information, support logs, configuration dump, then the zip.
                var cancel = new CancellationTokenSource();
                var dbField = engine.DataMgr.GetType().GetField("DataBaseMgr", BindingFlags.NonPublic | BindingFlags.Instance);
                dbField.SetValue(engine.DataMgr, new DataBaseMgr(stage));     // the password column goes through it (no LocalDB here)
                Assert.Equal(0, engine.LogSaveProjectorInfo(new List<NodeItemData> { node }, Path.Combine(stage, "ProjectorInfo.csv"), cancel));
                dbField.SetValue(engine.DataMgr, null);
                var supportLog = engine.Communication.GetProjectorSupportLog(node, cancel.Token, true, true, true, true);
                Assert.Equal(ESCVPnetProjectorSupportLog.Status.Success, supportLog.ResultStatus);
                string serviceLog = string.Empty;
                Assert.True(supportLog.GetLogServiceLog((ESCVPnetLightSourceType)node.LSType, ref serviceLog));
                File.WriteAllText(Path.Combine(stage, "ServiceLog.txt"), serviceLog);
                Assert.True(engine.LogSaveProjectorConfigDumpData(node, Path.Combine(stage, "PJSERVICEDATA.bin"), cancel.Token));
                Assert.True(Common.Tools.DoZip(stage, zipPath));

                using (var zip = System.IO.Compression.ZipFile.OpenRead(zipPath))
                {
                    Func<string, string> read = prefix =>
                    {
                        using (var reader = new StreamReader(zip.Entries.Single(e => e.Name.StartsWith(prefix)).Open()))
                        {
                            return reader.ReadToEnd();
                        }
                    };
                    string info = read("ProjectorInfo.csv").Split(new[] { "\r\n" }, StringSplitOptions.None)[1];
                    Assert.Contains(",PJ66,,127.0.0.66,", info);
                    Assert.Contains("," + pj.State.Serial + ",", info);
                    Assert.Contains(((uint)EnumProjectorESCVPnetTrouble.AbnormalityFan).ToString("X8"), read("ServiceLog.txt"));
                    Assert.Contains("SNO=" + pj.State.Serial, read("PJSERVICEDATA"));
                }
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
                Directory.Delete(stage, true);
                File.Delete(zipPath);
            }
        }

        [Fact]
        public void ErrorOnTheProjectorIsMailedOnceAndItsRecoveryAgain()
        {
            var engine = MonitorEngine.engine;
            var smtp = new SmtpStandIn();
            smtp.Start();
            var pj = StandInTree.Start("127.0.0.62", s => s.Power = 0x03);
            var node = StandInTree.AddProjector(62, pj, PjRegMethod.Unicast);
            engine.Communication.Initialize();
            try
            {
                engine.Communication.SetMailEnvironment(new MailSetting
                {
                    MailNotificationFlag = true, MailSMTPServerAddress = "127.0.0.1", SMTPServerPort = smtp.Port,
                    FromAddress = "monitor@example.com",
                });
                var recipient = new MailNotificationSetting { MailSendAddress = "admin@example.com" };
                for (int i = 0; i < recipient.EventAbnormality.Length; i++)
                {
                    recipient.EventAbnormality[i] = true;   // errors only
                }
                engine.Communication.SetMailSettingList(new List<MailNotificationSetting> { recipient });
                // The mailer batches for a minute; a short window keeps the test quick.
                var mailMgr = (CommunicationMailMgr)engine.Communication.GetType().GetField("MailMgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine.Communication);
                var creator = mailMgr.CreateMailThread.CreateMailThreadObject;
                creator.GetType().GetField("MailSendInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(creator, 200);
                string fan = ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN);

                Poll(node);                                             // no error: no mail
                pj.State.Abnormal = (uint)EnumProjectorESCVPnetTrouble.AbnormalityFan;
                Poll(node);
                Assert.True(SpinWait.SpinUntil(() => smtp.Messages.Count >= 1, 15000));
                Poll(node);                                             // still failing: nothing new
                pj.State.Abnormal = 0;
                Poll(node);
                Assert.True(SpinWait.SpinUntil(() => smtp.Messages.Count >= 2, 15000));
                Thread.Sleep(1000);

                var mails = smtp.Messages;
                Assert.Equal(2, mails.Count);
                Assert.Equal(new[] { "admin@example.com" }, mails[0].To);
                Assert.Contains("PJ62", mails[0].Body);
                Assert.Contains(Properties.Resources.LOC_OCCUR + "] " + Properties.Resources.LOC_ABNORMAL + " " + fan, mails[0].Body);
                Assert.Contains("PJ62", mails[1].Body);
                Assert.Contains(Properties.Resources.LOC_RECOVERY + "] " + Properties.Resources.LOC_ABNORMAL + " " + fan, mails[1].Body);
            }
            finally
            {
                engine.Communication.UnInitialize();
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
                smtp.Stop();
            }
        }

        [Fact]
        public void TheMailDebugModeStillRefusesAServerCertificateThatFailsItsChecks()
        {
            var client = new MailClient("127.0.0.1", 465);
            client.SetSSL(true);
            try
            {
                Assert.True(client.DebugModeSSLAuthentication(true));
                var check = ServicePointManager.ServerCertificateValidationCallback;
                Assert.False(check(this, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
                Assert.True(check(this, null, null, System.Net.Security.SslPolicyErrors.None));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        [Fact]
        public void LatestFirmwareQueryReturnsTheServersNewestEntryForTheDevice()
        {
            var server = UpdateServer;
            var query = new FirmwareQuery();
            query.requestsTable.Add(new FirmwareQuery.Request { HeaderCode = "X5AB", CustomCode = "01", MinimumPackageNumber = 100 });
            query.requestsTable.Add(new FirmwareQuery.Request { HeaderCode = "X5AB", CustomCode = "01", MinimumPackageNumber = 121 });
            query.requestsTable.Add(new FirmwareQuery.Request { HeaderCode = "Z9ZZ", CustomCode = "07", MinimumPackageNumber = 0 });
            var header = new CommonHeader();
            header.SetAgent("EPM", "552");
            var client = new HttpUpdateWebClient();
            client.SetCompression(HttpUpdateWebClient.CompressionMethods.GZip);

            string answer = client.GetLatestFWInfo(query.FirmwareQueryCreateJSON(header), out HttpStatusCode status);

            Assert.Equal(HttpStatusCode.OK, status);
            Assert.True(query.FirmwareQueryParseJSON(answer));
            var newest = query.responseTable.Single(r => r.RequestId == 0);
            Assert.Equal(200, newest.StatusCode);
            Assert.Equal(120, newest.FWPackageNumber);
            Assert.Equal(server.BaseUri + "files/X5AB0120.bin", newest.FileUrl);
            Assert.Equal(204, query.responseTable.Single(r => r.RequestId == 1).StatusCode);   // nothing newer
            Assert.Equal(404, query.responseTable.Single(r => r.RequestId == 2).StatusCode);   // unknown device
        }

        [Fact]
        public void ReleaseNotesAreReadForTheDevice()
        {
            Assert.NotNull(UpdateServer);           // started on first use
            var result = MonitorEngine.engine.FWUpdateWebCheckReleaseInfo("X5AB", "01", out FirmwareReleaseInfo info);

            Assert.Equal(FirmwareReleaseInfo.StatusCode.Success, result);
            Assert.Equal(new[] { 120, 110 }, info.HistoryTable.Select(h => h.PackageNumber));
            Assert.Equal("Fixes lamp timer.", info.HistoryTable[0].Note);
            Assert.Equal(FirmwareReleaseInfo.StatusCode.NotFound,
                         MonitorEngine.engine.FWUpdateWebCheckReleaseInfo("Z9ZZ", "07", out info));
        }

        [Fact]
        public void FirmwareFileIsDownloadedAndItsSHA256Matches()
        {
            var server = UpdateServer;
            string path = Path.Combine(Path.GetTempPath(), "comm_test_X5AB0120.bin");
            File.Delete(path);
            try
            {
                var status = MonitorEngine.engine.Communication.DownloadFirmwareFile(server.BaseUri + "files/X5AB0120.bin", path, CancellationToken.None);

                Assert.Equal(FirmwareDownloadMgr.StatusCode.Success, status);
                Assert.True(Common.Tools.CreateHashSHA256(path, out string hash));
                string expected;
                using (var sha = SHA256.Create())
                {
                    expected = string.Concat(sha.ComputeHash(Encoding.ASCII.GetBytes("firmware 120")).Select(b => b.ToString("x2")));
                }
                Assert.Equal(expected, hash.ToLowerInvariant());
                Assert.Equal(FirmwareDownloadMgr.StatusCode.NotFound,
                             MonitorEngine.engine.Communication.DownloadFirmwareFile(server.BaseUri + "files/none.bin", path + ".none", CancellationToken.None));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StatusEventAndConfigLogsReachTheServerWithTheProjectorsValues()
        {
            var engine = MonitorEngine.engine;
            var server = UpdateServer;
            var pj = StandInTree.Start("127.0.0.63", s => { s.Power = 0x03; s.LampHours = 1234; });
            var node = StandInTree.AddProjector(63, pj, PjRegMethod.Unicast, info =>
            {
                info.projectorInfo.CustomCode = "01";           // a web-update projector
                info.projectorInfo.PackageNumber = "110";
            });
            var logMgr = engine.FWUpdateWebLogCollectionMgr;
            // The collector posts once a minute; a short interval keeps the test quick.
            logMgr.GetType().GetField("LogSendInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logMgr, 200);
            engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification = true;
            engine.Communication.Initialize();
            logMgr.Initialize();
            Func<string, JToken> device = kind =>
            {
                Assert.True(SpinWait.SpinUntil(() => server.ReceivedLogs.Any(l => l.Kind == kind && l.Json.Contains("PJ63")), 20000), kind);
                var log = server.ReceivedLogs.Single(l => l.Kind == kind && l.Json.Contains("PJ63"));
                Assert.True(log.Compressed);
                var pjLog = JObject.Parse(log.Json)["Devices"][0];
                Assert.Equal(pj.State.Serial, (string)pjLog["DeviceSerial"]);
                Assert.Equal("PJ63", (string)pjLog["AgentInfo"]["DisplayName"]);
                return pjLog;
            };
            try
            {
                engine.FWUpdateWebLogCollectionGetProjectorStatusLog();     // the dispatcher's daily round, due at start,
                Poll(node);                                         // meets the first poll
                Assert.False(node.IsErrorInformationNetworkError());
                Assert.False(node.IsNotifyWebLogCollectionStatusLog);
                Assert.Equal("1234", (string)device("status")["UsageInfo"]["TotalLampHours"]);
                Poll(node);                                         // the first poll that reads the power asks for the config log
                Assert.Equal("1234", (string)device("config")["UsageInfo"]["TotalLampHours"]);

                pj.State.Abnormal = (uint)EnumProjectorESCVPnetTrouble.AbnormalityFan;
                Poll(node);                                         // the error is seen ...
                Poll(node);                                         // ... and its event log goes behind the next poll
                string status = (string)device("event")["StatusInfo"]["StatusString"];
                Assert.Equal(pj.State.Abnormal.ToString("X8"), status.Split(' ')[2]);
            }
            finally
            {
                logMgr.UnInitialize();
                engine.Communication.UnInitialize();
                engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification = false;
                engine.NodeRootItem.RemoveChild(node);
                pj.Stop();
            }
        }
    }
}
