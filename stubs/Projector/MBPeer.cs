/*
 * Projector stand-in: the message-broadcasting side of the stand-in projector.
 *   EasyConnect UDP <ip>:3620: REQ_CAPABILITY (20) is answered with CAPABILITY (21) to the sender
 *     (the record carries the MAC as unique ID; the body declares the frame buffer
 *     PanelWidth x PanelHeight and JPEG support). REQ_CONNECT (4) makes the projector dial back
 *     the program's EasyConnect TCP port (read from the request) from <ip>.
 *   EasyConnect TCP session (projector dials in): CONNECTED (5); then either the program opens
 *     picture control and gets SERVERCONTROL (22, parameter 0) and sends the picture, or it sends
 *     the disconnect request (6), which clears the picture and is answered with FINISHRESTART (7).
 *   Picture control TCP <ip>:3621: VNES frames (20-byte header "EPRD" "06" "00", server IP,
 *     command, big-endian data size) whose data is one frame-buffer update with JPEG rectangles;
 *     the last JPEG is kept as the shown picture, its size read from the JPEG itself.
 * MBSTATUS answers "01 00" while nothing is shown and "01 02" while a message is shown.
 * Wire layouts are the program's own (src/Model/Communication/Projector/MB): EasyConnect numbers
 * are little-endian, magic "EEMP" and version "0100".
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    public partial class ProjectorStandIn
    {
        /// <summary>Frame buffer size the projector declares for message broadcasting.</summary>
        public ushort MBPanelWidth { get; set; } = 1280;
        public ushort MBPanelHeight { get; set; } = 800;
        /// <summary>The message-broadcasting peer (after Start).</summary>
        public MBPeer MB { get; private set; }

        partial void StartPeers()
        {
            MB = new MBPeer(Address, State, MBPanelWidth, MBPanelHeight);
            MB.Start();
            State.MBStatus = () => MB.MBStatus;
        }

        partial void StopPeers()
        {
            if (MB != null)
            {
                MB.Stop();
                State.MBStatus = null;
            }
        }
    }

    public class MBPeer
    {
        public const int EasyConnectPort = 3620;
        public const int PictureControlPort = 3621;
        private const int CmdReqConnect = 4, CmdConnected = 5, CmdDisconnect = 6, CmdFinishRestart = 7;
        private const int CmdReqCapability = 20, CmdCapability = 21, CmdServerControl = 22;
        private const int HeaderSize = 20;
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("EEMP");
        private static readonly byte[] Version = Encoding.ASCII.GetBytes("0100");

        private readonly IPAddress Address;
        private readonly ProjectorState State;
        private readonly TcpServer Picture;
        private Socket Udp;
        private volatile bool Stopped;
        private readonly AutoResetEvent PictureConnected = new AutoResetEvent(false);

        public ushort PanelWidth { get; }
        public ushort PanelHeight { get; }
        /// <summary>The picture shown (JPEG), null when none.</summary>
        public byte[] PictureJpeg { get; private set; }
        public int PictureWidth { get; private set; }
        public int PictureHeight { get; private set; }
        public string MBStatus { get { return PictureJpeg != null ? "01 02" : "01 00"; } }

        public MBPeer(IPAddress address, ProjectorState state, ushort panelWidth, ushort panelHeight)
        {
            Address = address;
            State = state;
            PanelWidth = panelWidth;
            PanelHeight = panelHeight;
            Picture = new TcpServer(new IPEndPoint(address, PictureControlPort), ServePicture);
        }

        public void Start()
        {
            Udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            Udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Udp.Bind(new IPEndPoint(Address, EasyConnectPort));
            Picture.Start();
            new Thread(ServeUdp) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Stopped = true;
            Picture.Stop();
            Udp.Close();
        }

        private static byte[] Header(int command, int dataSize, IPAddress ip)
        {
            byte[] header = new byte[HeaderSize];
            Magic.CopyTo(header, 0);
            Version.CopyTo(header, 4);
            ip.GetAddressBytes().CopyTo(header, 8);
            BitConverter.GetBytes((uint)command).CopyTo(header, 12);
            BitConverter.GetBytes((uint)dataSize).CopyTo(header, 16);
            return header;
        }

        private static bool IsHeader(byte[] data)
        {
            return data.Length >= HeaderSize && data.Take(4).SequenceEqual(Magic) && data.Skip(4).Take(4).SequenceEqual(Version);
        }

        private void ServeUdp()
        {
            byte[] buffer = new byte[2048];
            while (!Stopped)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = Udp.ReceiveFrom(buffer, ref from);
                }
                catch (Exception)
                {
                    if (Stopped) { return; }
                    continue;
                }
                byte[] data = buffer.Take(length).ToArray();
                if (!IsHeader(data)) { continue; }
                int command = BitConverter.ToInt32(data, 12);
                IPEndPoint sender = (IPEndPoint)from;
                if (command == CmdReqCapability)
                {
                    byte[] reply = Capability();
                    Udp.SendTo(reply, sender);
                }
                else if (command == CmdReqConnect && length >= HeaderSize + 4 + 44)
                {
                    // common header, command header (4), REQ_CONNECT (44): econTcpPort is at 38 in it.
                    int port = BitConverter.ToUInt16(data, HeaderSize + 4 + 38);
                    new Thread(() => Session(new IPEndPoint(sender.Address, port))) { IsBackground = true }.Start();
                }
            }
        }

        private byte[] Capability()
        {
            MemoryStream body = new MemoryStream();
            // record: unique ID (MAC, 6), keyword (16), IP (4)
            byte[] mac = Enumerable.Range(0, 6).Select(i => Convert.ToByte(State.Mac.Substring(i * 2, 2), 16)).ToArray();
            body.Write(mac, 0, 6);
            body.Write(new byte[16], 0, 16);
            body.Write(Address.GetAddressBytes(), 0, 4);
            // capability header (type, size u16, reserve) and blocks (type, size, data)
            byte[] framebuffer = new byte[6];
            BitConverter.GetBytes(PanelWidth).CopyTo(framebuffer, 2);
            BitConverter.GetBytes(PanelHeight).CopyTo(framebuffer, 4);
            byte[] encoding = new byte[22];
            encoding[0] = 7;                                            // rfb encoding: tight
            encoding[1] = 1;                                            // tight: JPEG
            BitConverter.GetBytes((ushort)8).CopyTo(encoding, 2);       // alignment x, y
            BitConverter.GetBytes((ushort)8).CopyTo(encoding, 4);
            BitConverter.GetBytes(PanelWidth).CopyTo(encoding, 14);     // maximum width, height
            BitConverter.GetBytes(PanelHeight).CopyTo(encoding, 16);
            int blocks = 2 + framebuffer.Length + 2 + encoding.Length;
            body.WriteByte(0);
            body.Write(BitConverter.GetBytes((ushort)blocks), 0, 2);
            body.WriteByte(0);
            body.WriteByte(4); body.WriteByte((byte)framebuffer.Length); body.Write(framebuffer, 0, framebuffer.Length);
            body.WriteByte(5); body.WriteByte((byte)encoding.Length); body.Write(encoding, 0, encoding.Length);
            byte[] data = body.ToArray();
            return Header(CmdCapability, data.Length, Address).Concat(data).ToArray();
        }

        /// <summary>One EasyConnect TCP session: the projector dials the program back.</summary>
        private void Session(IPEndPoint program)
        {
            try
            {
                using (TcpClient client = new TcpClient(new IPEndPoint(Address, 0)))
                {
                    PictureConnected.Reset();
                    client.Connect(program);
                    NetworkStream stream = client.GetStream();
                    byte[] connected = new byte[44];
                    Encoding.ASCII.GetBytes(State.Name.Length > 31 ? State.Name.Substring(0, 31) : State.Name).CopyTo(connected, 0);
                    Send(stream, CmdConnected, connected);
                    DateTime end = DateTime.Now.AddSeconds(60);
                    while (!Stopped && DateTime.Now < end)
                    {
                        if (PictureConnected.WaitOne(0))
                        {
                            Send(stream, CmdServerControl, new byte[44]);   // parameter 0: show
                        }
                        if (!client.Client.Poll(100000, SelectMode.SelectRead)) { continue; }
                        byte[] header = new byte[HeaderSize];
                        int read = stream.Read(header, 0, HeaderSize);
                        if (read <= 0) { return; }
                        ReadExactly(stream, header, read, HeaderSize - read);
                        int size = BitConverter.ToInt32(header, 16);
                        byte[] data = new byte[size];
                        ReadExactly(stream, data, 0, size);
                        if (IsHeader(header) && BitConverter.ToInt32(header, 12) == CmdDisconnect)
                        {
                            PictureJpeg = null;
                            PictureWidth = PictureHeight = 0;
                            Send(stream, CmdFinishRestart, new byte[0]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // the program closes the session when it is done
            }
        }

        private void Send(NetworkStream stream, int command, byte[] data)
        {
            byte[] frame = Header(command, data.Length, Address).Concat(data).ToArray();
            stream.Write(frame, 0, frame.Length);
        }

        private static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = stream.Read(buffer, offset, count);
                if (read <= 0) { throw new EndOfStreamException(); }
                offset += read;
                count -= read;
            }
        }

        /// <summary>Picture control: VNES frames until the program closes the connection.</summary>
        private void ServePicture(TcpClient client)
        {
            PictureConnected.Set();
            NetworkStream stream = client.GetStream();
            MemoryStream update = new MemoryStream();
            byte[] header = new byte[20];
            while (true)
            {
                int read = stream.Read(header, 0, 1);
                if (read <= 0) { break; }
                ReadExactly(stream, header, 1, 19);
                if (Encoding.ASCII.GetString(header, 0, 4) != "EPRD") { return; }
                int size = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                byte[] data = new byte[size];
                ReadExactly(stream, data, 0, size);
                update.Write(data, 0, size);
            }
            ShowUpdate(update.ToArray());
        }

        /// <summary>Frame-buffer update: type, pad, rectangle count (BE); each rectangle: x, y, w, h (BE),
        /// encoding (4), encode type, JPEG size in 3 bytes (low first), the JPEG.</summary>
        private void ShowUpdate(byte[] update)
        {
            if (update.Length < 4) { return; }
            int rects = (update[2] << 8) | update[3];
            int pos = 4;
            for (int i = 0; i < rects && pos + 16 <= update.Length; i++)
            {
                int size = update[pos + 13] | (update[pos + 14] << 8) | (update[pos + 15] << 16);
                pos += 16;
                if (pos + size > update.Length) { return; }
                byte[] jpeg = update.Skip(pos).Take(size).ToArray();
                pos += size;
                int width, height;
                if (JpegSize(jpeg, out width, out height))
                {
                    PictureWidth = width;
                    PictureHeight = height;
                    PictureJpeg = jpeg;
                }
            }
        }

        /// <summary>Size from the JPEG's start-of-frame segment.</summary>
        public static bool JpegSize(byte[] jpeg, out int width, out int height)
        {
            width = height = 0;
            if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8) { return false; }
            int pos = 2;
            while (pos + 9 < jpeg.Length)
            {
                if (jpeg[pos] != 0xFF) { return false; }
                byte marker = jpeg[pos + 1];
                int length = (jpeg[pos + 2] << 8) | jpeg[pos + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (jpeg[pos + 5] << 8) | jpeg[pos + 6];
                    width = (jpeg[pos + 7] << 8) | jpeg[pos + 8];
                    return true;
                }
                pos += 2 + length;
            }
            return false;
        }
    }
}
