using System;
using System.Linq;
using System.Net;
using System.Threading;
using GaldaLix.Model;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.MB;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Stubs.Projector;
using GaldaLix.ViewModel;
using Xunit;

namespace GaldaLix.Tests
{
    /// <summary>
    /// Message broadcasting (MBMgr): capability over EasyConnect UDP, the projector's status over
    /// ESC/VP.net, the EasyConnect TCP session and the picture over picture control, against the
    /// projector stand-in's MB peer.
    /// </summary>
    [Collection("ProjectorStandIn")]
    public class MessageBroadcastingTests
    {
        // Each test registers its own projector: the engine's MB data outlives a test, kept per ID.
        private static int LastID = 7100;
        private readonly int ID = Interlocked.Increment(ref LastID);

        private static bool Until(Func<bool> condition, int ms = 30000)
        {
            return SpinWait.SpinUntil(condition, ms);
        }

        /// <summary>Registers the stand-in as a watched ESC/VP.net projector and starts communication;
        /// returns when the MB peer's capability has been read, as the status poll does.</summary>
        private void Run(ProjectorStandIn standIn, Action<MBMgr, NodeItemData> test)
        {
            MonitorEngine engine = MonitorEngine.engine;
            var node = StandInTree.AddProjector(ID, standIn, PjRegMethod.Unconnect, info =>
            {
                info.projectorDetailInfo.IsSupportMessageBroadcast = true;
                engine.DataMgr.ItemInfos[ID] = info;
            });
            engine.NetworkAdapter.EnumNetworkAdapterInfo();
            engine.Communication.Initialize();
            standIn.Start();
            try
            {
                MBMgr mb = engine.Communication.MBMgr;
                mb.GetMBCapability(ID);
                var data = new MBDataInfo();
                Assert.True(Until(() => mb.MBControl.GetMBDataInfoMap(ID, ref data) == 1 && data.stInfo.nPrjPanelX > 0, 15000));
                Assert.Equal(standIn.MBPanelWidth, data.stInfo.nPrjPanelX);
                test(mb, node);
            }
            finally
            {
                engine.Communication.UnInitialize();
                standIn.Stop();
                engine.NodeRootItem.RemoveChild(node);
                engine.DataMgr.ItemInfos.Remove(ID);
            }
        }

        private static MBImageInfo Text(string text)
        {
            var image = new MBImageInfo { Kind = MBKind.Text, String = text };
            image.textInfo.CharColor = ColorInfoID.Yellow;
            return image;
        }

        [Fact]
        public void ScheduledMessageReachesTheProjectorAtItsPanelSizeAndStopClearsIt()
        {
            var standIn = new ProjectorStandIn(IPAddress.Parse("127.0.0.31")) { MBPanelWidth = 1024, MBPanelHeight = 768 };
            standIn.State.Power = 0x03;
            Run(standIn, (mb, node) =>
            {
                Assert.True(mb.SetMBItemData(ID, MBRunStatus.Start, Text("Meeting at 10:00"), true));
                Assert.True(Until(() => standIn.MB.PictureJpeg != null));
                Assert.Equal(1024, standIn.MB.PictureWidth);
                Assert.Equal(768, standIn.MB.PictureHeight);
                Assert.Equal("01 02", standIn.State.MBStatus());
                Assert.True(Until(() => node.ErrorInformationListESCVPnet.Processing.Contains(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting), 10000));

                Assert.True(mb.SetMBItemData(ID, MBRunStatus.End, Text("Meeting at 10:00"), true));
                Assert.True(Until(() => standIn.MB.PictureJpeg == null));
                Assert.Equal("01 00", standIn.State.MBStatus());
                Assert.True(Until(() => !node.ErrorInformationListESCVPnet.Processing.Contains(ErrorInfoSourceESCVPnet.StatusProcessing.MessageBroadcasting), 10000));
            });
        }

        [Fact]
        public void NoPictureIsSentWhenTheProjectorDoesNotOfferMessageBroadcasting()
        {
            var standIn = new ProjectorStandIn(IPAddress.Parse("127.0.0.32"));
            standIn.State.Power = 0x03;
            Run(standIn, (mb, node) =>
            {
                standIn.State.MBStatus = () => "00 00";     // MB resource not held by the projector
                var data = new MBDataInfo();
                Assert.True(mb.SetMBItemData(ID, MBRunStatus.Start, Text("Fire drill"), false));
                // the start is taken up, the status is asked, and the start is dropped
                Assert.True(Until(() => mb.MBControl.GetMBDataInfoMap(ID, ref data) == 1 && data.stInfo.nMBStatus == 0));
                Assert.True(Until(() => (data.stInfo.nPhase & MBDefine.MBDataInfoPhaseMaskMBStart) == MBDefine.MBDataInfoPhaseMBStartIdol, 10000));
                Thread.Sleep(500);
                Assert.Null(standIn.MB.PictureJpeg);
            });
        }
    }
}
