/*
 * Projector stand-in: one network projector on one loopback address, for running and
 * testing GaldaLix without a projector. It serves ESC/VP.net (TCP and UDP 3629), PJLink
 * (TCP 4352), the projector's HTTP pages (port 80) and the SMF box's pages (port 49160) from the
 * ProjectorState it keeps. Tests create it in-process: new ProjectorStandIn(ip), set State, Start(),
 * Stop(). Other parts of the stand-in (the message-broadcasting peer) hook in through the partial
 * methods StartPeers/StopPeers in their own files.
 */
using System.Collections.Generic;
using System.Net;

namespace GaldaLix.Stubs.Projector
{
    public partial class ProjectorStandIn
    {
        public IPAddress Address { get; }
        public ProjectorState State { get; } = new ProjectorState();
        /// <summary>Port of the projector's web pages (the program uses 80).</summary>
        public int HttpPort { get; set; } = 80;
        /// <summary>Port of the SMF box's web pages (the program uses 49160).</summary>
        public int SmfHttpPort { get; set; } = 49160;

        private readonly List<System.Action> Stops = new List<System.Action>();

        public ProjectorStandIn(IPAddress address)
        {
            Address = address;
        }

        /// <summary>Started after the protocol servers (e.g. the message-broadcasting peer).</summary>
        partial void StartPeers();

        /// <summary>Stopped before the protocol servers.</summary>
        partial void StopPeers();

        public void Start()
        {
            try
            {
                EscVpNetServer escvp = new EscVpNetServer(Address, State);
                escvp.Start();
                Stops.Add(escvp.Stop);
                PJLinkServer pjlink = new PJLinkServer(Address, State);
                pjlink.Start();
                Stops.Add(pjlink.Stop);
                WebServer web = new WebServer(Address, HttpPort, State, false);
                web.Start();
                Stops.Add(web.Stop);
                WebServer smf = new WebServer(Address, SmfHttpPort, State, true);
                smf.Start();
                Stops.Add(smf.Stop);
                StartPeers();
            }
            catch
            {
                Stop();
                throw;
            }
        }

        public void Stop()
        {
            StopPeers();
            foreach (System.Action stop in Stops)
            {
                try { stop(); } catch (System.Exception) { }
            }
            Stops.Clear();
        }
    }
}
