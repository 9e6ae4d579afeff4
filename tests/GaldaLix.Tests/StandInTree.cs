using System;
using System.Net;
using System.Threading;
using GaldaLix.Model;
using GaldaLix.Model.Data.info;
using GaldaLix.Stubs.Projector;
using GaldaLix.ViewModel;

namespace GaldaLix.Tests
{
    /// <summary>Starts projector stand-ins and puts them into the engine's tree as watched ESC/VP.net projectors.</summary>
    internal static class StandInTree
    {
        /// <summary>Mono completes socket connects and reads, and fires timers, on worker-pool threads, and adds threads past
        /// the pool's minimum only slowly; while the engine's loops and the requests' waits hold the pool, a connect could
        /// outlast its 2 s limit.</summary>
        static StandInTree()
        {
            ThreadPool.SetMinThreads(64, 64);
        }

        /// <summary>A projector stand-in on a loopback address, started with the state set up.</summary>
        public static ProjectorStandIn Start(string ip, Action<ProjectorState> setUp)
        {
            var standIn = new ProjectorStandIn(IPAddress.Parse(ip));
            setUp(standIn.State);
            standIn.Start();
            return standIn;
        }

        /// <summary>The engine's root node, made as the database load makes it when no test has yet.</summary>
        public static NodeItemData Root()
        {
            var engine = MonitorEngine.engine;
            if (engine.NodeRootItem == null)
            {
                engine.NodeRootItem = new NodeItemData(MonitorItemKind.Root, "root", -1);
                engine.MonitorNodeItems.Add(engine.NodeRootItem);
            }
            return engine.NodeRootItem;
        }

        /// <summary>A watched ESC/VP.net projector in the engine's tree, as the database load puts it there;
        /// setUp adds to its record before the node is made.</summary>
        public static NodeItemData AddProjector(int id, ProjectorStandIn pj, PjRegMethod regMethod, Action<ItemInfo> setUp = null)
        {
            var root = Root();
            var info = new ItemInfo();
            info.UniqueID = id;
            info.basicInfo.ItemKind = MonitorItemKind.Projector;
            info.basicInfo.IconIndex = -1;
            info.basicInfo.DisplayName = "PJ" + id;
            info.basicInfo.WatchStatus = FLG_ITEM_WATCH.ON;
            info.projectorInfo.IpAddress = pj.Address.ToString();
            info.projectorInfo.Protocol = PjProtocol.EscVp;
            info.projectorInfo.RegMethod = regMethod;
            info.projectorInfo.Password = string.Empty;
            info.projectorInfo.MacAddress = pj.State.Mac;
            info.projectorInfo.SerialNumber = pj.State.Serial;
            info.projectorInfo.IMType = pj.State.IMType;
            setUp?.Invoke(info);
            var node = new NodeItemData(info);
            if (regMethod != PjRegMethod.Unconnect)     // a new item has no registered serial yet
            {
                node.SerialNumberRegistered = pj.State.Serial;
            }
            root.AddChild(node);
            return node;
        }
    }
}
