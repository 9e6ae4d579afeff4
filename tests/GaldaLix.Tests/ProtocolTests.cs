using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Data.info;
using GaldaLix.Stubs.Projector;
using Xunit;

namespace GaldaLix.Tests
{
    /// <summary>The protocol clients, the watch and search threads against the projector stand-in (stubs/Projector).</summary>
    [Collection("ProjectorStandIn")]
    public class ProtocolTests
    {
        private static ProjectorClientEvent SendEscVp(string ip, string password, params ESCVPnetCommandControlEvent.EventKind[] events)
        {
            var client = new ProjectorClient(1, new ESCVPnetClient(IPAddress.Parse(ip), password));
            var result = new ProjectorClientEvent();
            client.Send("test", events.ToList(), ref result);
            client.ESCVPnet.Disconnect();
            return result;
        }

        private static ProjectorClientEvent SendPJLink(string ip, string password, params PJLinkCommandControlEvent[] events)
        {
            var client = new ProjectorClient(2, new PJLinkClient(IPAddress.Parse(ip), password));
            var result = new ProjectorClientEvent();
            client.Send(events.ToList(), ref result);
            return result;
        }

        [Fact]
        public void StatusPollThroughTheSendWatchThreadReadsTheStandInsState()
        {
            // Version 1 projector with a password: plain login.
            var standIn = StandInTree.Start("127.0.0.21", s => { s.V1Only = true; s.Password = "pw1"; s.Power = 0x03; s.LampHours = 1500; s.Source = "A0"; s.Warning = ESCVPnetErrorStatus.FLG_ITEM_WARNING_HIGHTEMP; });
            var thread = new SendWatchThread(1);
            try
            {
                thread.Start();
                var item = new SendWatchItem { client = new ProjectorClient(1, new ESCVPnetClient(IPAddress.Parse("127.0.0.21"), "pw1")) };
                item.EventListESCVPnet.AddRange(new[] { ESCVPnetCommandControlEvent.EventKind.PWStatus, ESCVPnetCommandControlEvent.EventKind.Lamp, ESCVPnetCommandControlEvent.EventKind.Source });
                ProjectorClientEvent result = null;
                var done = new ManualResetEvent(false);
                item.RequestResultEvent += r => { result = r; done.Set(); };
                thread.SendWatchObject.AddSendWatchItem(item);
                Assert.True(done.WaitOne(20000));

                Assert.Equal(ProjectorClientBase.ErrorCode.Success, result.Status);
                var power = new ESCVPnetCommandPowerEvent();
                Assert.True(ESCVPnetCommandControlEvent.ParseCommandPWSTATUS(result.EventResultList[0].Result, ref power));
                Assert.Equal(ESCVPnetPowerStatus.PowerStatus.Normal, power.Power);
                Assert.Equal(ESCVPnetErrorStatus.FLG_ITEM_WARNING_HIGHTEMP, power.Warning);
                var lamp = new List<int>();
                Assert.True(ESCVPnetCommandControlEvent.ParseCommandLAMP(result.EventResultList[1].Result, ref lamp));
                Assert.Equal(new[] { 1500 }, lamp);
                var source = ESCVPnetCommandControlEvent.EventKind.Null;
                ESCVPnetCommandControlEvent.ParseCommandInputSource(result.EventResultList[2].Result, ref source);
                Assert.Equal(ESCVPnetCommandControlEvent.EventKind.SourceDVIHDMI2, source);
                item.client.ESCVPnet.Disconnect();
            }
            finally
            {
                thread.Stop();
                standIn.Stop();
            }
        }

        [Fact]
        public void PowerMuteAndSourceChangeTheStandInOverEscVpNetAndPJLink()
        {
            // Version 2 projector with a password: digest login; PJLink with class 1 authentication.
            var standIn = StandInTree.Start("127.0.0.22", s => s.Password = "secret");
            try
            {
                var escvp = SendEscVp("127.0.0.22", "secret", ESCVPnetCommandControlEvent.EventKind.PowerOn,
                                      ESCVPnetCommandControlEvent.EventKind.AVMuteOn, ESCVPnetCommandControlEvent.EventKind.SourceComputer1);
                Assert.Equal(ProjectorClientBase.ErrorCode.Success, escvp.Status);
                Assert.Equal(0x03, standIn.State.Power);
                Assert.True(standIn.State.AVMute);
                Assert.Equal("10", standIn.State.Source);
                Assert.Equal(ProjectorClientBase.ErrorCode.Success,
                             SendEscVp("127.0.0.22", "secret", ESCVPnetCommandControlEvent.EventKind.SourceDVideo).Status);
                Assert.Equal("C4", standIn.State.Source);

                var pjlink = SendPJLink("127.0.0.22", "secret",
                                        new PJLinkCommandControlEvent(1, PJLinkCommand.PJLINK_COMMAND_ID.POWER_OFF, ""),
                                        new PJLinkCommandControlEvent(1, PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_OFF, ""),
                                        new PJLinkCommandControlEvent(1, PJLinkCommand.PJLINK_COMMAND_ID.INPUT, "31"));
                Assert.Equal(ProjectorClientBase.ErrorCode.Success, pjlink.Status);
                Assert.All(pjlink.EventResultList, r => Assert.Equal("OK", r.Result));
                Assert.Equal(0x01, standIn.State.Power);
                Assert.False(standIn.State.AVMute);
                Assert.Equal("30", standIn.State.Source);
            }
            finally
            {
                standIn.Stop();
            }
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndAnAbsentProjectorIsANetworkError()
        {
            // Nothing listens on 127.0.0.29: the refused connection is a network error, not a success.
            Assert.Equal(ProjectorClientBase.ErrorCode.ErrorNetwork,
                         SendEscVp("127.0.0.29", "", ESCVPnetCommandControlEvent.EventKind.PowerOn).Status);

            var standIn = StandInTree.Start("127.0.0.23", s => s.Password = "secret");
            try
            {
                var escvp = SendEscVp("127.0.0.23", "wrong", ESCVPnetCommandControlEvent.EventKind.PowerOn);
                Assert.Equal(ProjectorClientBase.ErrorCode.ErrorNetworkAuth, escvp.Status);
                var pjlink = SendPJLink("127.0.0.23", "wrong", new PJLinkCommandControlEvent(1, PJLinkCommand.PJLINK_COMMAND_ID.POWER_ON, ""));
                Assert.Equal(ProjectorClientBase.ErrorCode.ErrorNetworkAuth, pjlink.Status);
                Assert.Equal(0x01, standIn.State.Power);
            }
            finally
            {
                standIn.Stop();
            }
        }

        [Fact]
        public void ASearchOverAnIpRangeFindsTheStandInWithItsNameAndIMType()
        {
            var standIn = StandInTree.Start("127.0.0.24", s => { s.Name = "HALL-PJ"; s.IMType = 33; });
            var thread = new ProjectorSearchThread();
            try
            {
                thread.Start();
                var found = new List<SearchResultDataESCVPnet>();
                var end = new ManualResetEvent(false);
                var param = new SearchParam();
                var data = new SearchData { Kind = SearchKind.Unicast, Protocol = ProjectorProtocol.ESCVPnet };
                data.IPAddrRange.Add(new IPAddressRange("127.0.0.23", "127.0.0.25"));
                param.SearchList.Add(data);
                param.SearchResultEvent += r =>
                {
                    if (r.Status == SearchResult.SearchStatus.Found) { lock (found) { found.Add(r.ResultDataESCVPnet); } }
                    if (r.Status == SearchResult.SearchStatus.End) { end.Set(); }
                };
                thread.SetProjectorSearchParam(param);
                Assert.True(end.WaitOne(60000));

                var pj = Assert.Single(found);
                Assert.Equal("127.0.0.24", pj.IpAddress);
                Assert.Equal("HALL-PJ", pj.ProjectorName);
                Assert.Equal(33, pj.IMType);
            }
            finally
            {
                thread.Stop();
                standIn.Stop();
            }
        }

        [Fact]
        public void ProjectorInformationIsReadOverHttpWithDigestAndBasicAndAWrongPasswordGivesMinus5()
        {
            var standIn = StandInTree.Start("127.0.0.25", s => { s.Password = "webpass"; s.Serial = "SN-25"; });
            try
            {
                foreach (var auth in new[] { HTTPAuthenticate.Type.Digest, HTTPAuthenticate.Type.Basic })
                {
                    var client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate, "127.0.0.25", 54, MonitorEngine.engine.Communication.Web_UserName, "webpass", auth);
                    HTTPProjectorInfo info;
                    Assert.True(client.GetProjectorInfo(out info), auth.ToString());
                    Assert.Equal("SN-25", info.Serial);
                    Assert.Equal(standIn.State.Mac, info.Mac);
                }
                var refused = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate, "127.0.0.25", 54, MonitorEngine.engine.Communication.Web_UserName, "nope", HTTPAuthenticate.Type.Digest);
                HTTPProjectorInfo none;
                Assert.False(refused.GetProjectorInfo(out none));
                // MonitorCommunicationMgr falls back from Digest to Basic on exactly this code.
                Assert.Equal(-5, refused.HttpPjRetCode);
            }
            finally
            {
                standIn.Stop();
            }
        }

        [Fact]
        public void AnSmfFirmwareFileIsUploadedThroughHttpFWUpdateClient()
        {
            var standIn = StandInTree.Start("127.0.0.26", s => { });
            string file = Path.Combine(Path.GetTempPath(), "proto-smf-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("META-INF/com/android/metadata").Open()))
                {
                    writer.Write("pre-device=SMF-STANDIN\npost-build-incremental=1.2.3.4\n");
                }
                var client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate, "127.0.0.26", 54, MonitorEngine.engine.Communication.Web_UserName, "", HTTPAuthenticate.Type.Non);
                int result = client.FirmwareUpdateExecution(standIn.State.Mac, standIn.State.Serial, "", file, FWFileKind.SmfFwFile, CancellationToken.None, null);

                Assert.Equal((int)HTTPResult.SUCCESS, result);
                Assert.Equal(File.ReadAllBytes(file), standIn.State.ReceivedFirmware);
            }
            finally
            {
                standIn.Stop();
                File.Delete(file);
            }
        }
    }
}
