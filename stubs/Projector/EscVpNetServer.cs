/*
 * Projector stand-in: ESC/VP.net on TCP 3629 (binary Password/Connect handshake with no, plain or
 * digest password, then "TAG?" queries and "TAG VALUE" commands answered from ProjectorState,
 * "ERR" for anything else; the end of an automatic correction is pushed as IMEVENT=2D to every
 * logged-in session) and the Hello replies on UDP 3629.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    class EscVpNetServer
    {
        public const int Port = 3629;
        private const string Protocol = "ESC/VP.net";
        private const byte TypeHello = 0x01, TypePassword = 0x02, TypeConnect = 0x03;
        private const byte StatusOk = 0x20, StatusUnauthorized = 0x41, StatusVersionNotSupported = 0x55;
        private const byte HeaderPassword = 1, HeaderName = 3, HeaderIMType = 4, HeaderCommandType = 5, HeaderIdentifier = 6;

        private readonly ProjectorState State;
        private readonly TcpServer Tcp;
        private readonly Socket Udp;
        /// <summary>Logged-in sessions, for the events pushed to them.</summary>
        private readonly List<Stream> Sessions = new List<Stream>();

        public EscVpNetServer(IPAddress address, ProjectorState state)
        {
            State = state;
            Tcp = new TcpServer(new IPEndPoint(address, Port), Serve);
            Udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            Udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Udp.Bind(new IPEndPoint(address, Port));
        }

        public void Start()
        {
            Tcp.Start();
            new Thread(ServeHello) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Tcp.Stop();
            Udp.Close();
        }

        /// <summary>A frame: 10-byte "ESC/VP.net", version, type, reserved (2), status, header count, 18-byte headers.</summary>
        private class Frame
        {
            public byte Version, Type, Status;
            public List<byte[]> Headers = new List<byte[]>();   // each: type, attribute, 16 data bytes

            public static Frame Read(Stream stream)
            {
                byte[] prefix = ReadExactly(stream, 16);
                if (prefix == null || Encoding.ASCII.GetString(prefix, 0, 10) != Protocol) { return null; }
                Frame frame = new Frame { Version = prefix[10], Type = prefix[11], Status = prefix[14] };
                for (int i = 0; i < prefix[15]; i++)
                {
                    byte[] header = ReadExactly(stream, 18);
                    if (header == null) { return null; }
                    frame.Headers.Add(header);
                }
                return frame;
            }

            public static Frame Parse(byte[] data)
            {
                return Read(new MemoryStream(data));
            }

            public byte[] ToBytes()
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(Encoding.ASCII.GetBytes(Protocol), 0, 10);
                ms.Write(new byte[] { Version, Type, 0, 0, Status, (byte)Headers.Count }, 0, 6);
                foreach (byte[] header in Headers) { ms.Write(header, 0, 18); }
                return ms.ToArray();
            }
        }

        private static byte[] Header(byte type, byte attribute, byte[] data = null)
        {
            byte[] header = new byte[18];
            header[0] = type;
            header[1] = attribute;
            if (data != null) { Array.Copy(data, 0, header, 2, Math.Min(16, data.Length)); }
            return header;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) { return null; }
                read += n;
            }
            return buffer;
        }

        private static void Reply(Stream stream, Frame request, byte status, params byte[][] headers)
        {
            Frame reply = new Frame { Version = request.Version, Type = request.Type, Status = status };
            reply.Headers.AddRange(headers);
            byte[] data = reply.ToBytes();
            stream.Write(data, 0, data.Length);
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] nonce = null;
            while (true)
            {
                Frame request = Frame.Read(stream);
                if (request == null) { return; }
                bool hasPassword = State.Password.Length > 0;
                if (State.V1Only && request.Version != 0x10)
                {
                    Reply(stream, request, StatusVersionNotSupported);
                    continue;
                }
                if (request.Type == TypePassword)
                {
                    byte[] identifier = request.Headers.FirstOrDefault(h => h[0] == HeaderIdentifier);
                    if (identifier != null)
                    {
                        Reply(stream, request, StatusOk, Header(HeaderIdentifier, 1, Encoding.ASCII.GetBytes(State.Serial)));
                    }
                    else
                    {
                        Reply(stream, request, hasPassword ? StatusUnauthorized : StatusOk);
                    }
                    continue;
                }
                if (request.Type != TypeConnect)
                {
                    return;
                }

                byte[] password = request.Headers.FirstOrDefault(h => h[0] == HeaderPassword);
                bool granted;
                if (password == null)
                {
                    granted = !hasPassword;
                }
                else if (password[1] == 1)                  // plain
                {
                    granted = Encoding.ASCII.GetString(password, 2, 16).TrimEnd('\0') == State.Password;
                }
                else if (password[1] == 3)                  // challenge: send a nonce
                {
                    nonce = new byte[16];
                    new Random().NextBytes(nonce);
                    Reply(stream, request, StatusUnauthorized, Header(HeaderPassword, 6, nonce));
                    continue;
                }
                else if (password[1] == 4 && nonce != null) // response: SHA-256 split over attributes 4 and 5
                {
                    byte[] second = request.Headers.FirstOrDefault(h => h[0] == HeaderPassword && h[1] == 5);
                    byte[] expected = DigestResponse(State.Password, nonce);
                    granted = second != null
                              && password.Skip(2).SequenceEqual(expected.Take(16))
                              && second.Skip(2).SequenceEqual(expected.Skip(16));
                }
                else
                {
                    granted = false;
                }
                Reply(stream, request, granted ? StatusOk : StatusUnauthorized);
                if (granted)
                {
                    ServeCommands(stream);
                    return;
                }
            }
        }

        private static string Hex(byte[] data)
        {
            return string.Concat(data.Select(b => b.ToString("x2")));
        }

        /// <summary>SHA-256(hex(SHA-256("ESC/VP.net:" + password)) + ":" + hex(nonce)).</summary>
        private static byte[] DigestResponse(string password, byte[] nonce)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] first = sha.ComputeHash(Encoding.ASCII.GetBytes(Protocol + ":" + password));
                return sha.ComputeHash(Encoding.ASCII.GetBytes(Hex(first) + ":" + Hex(nonce)));
            }
        }

        private void ServeCommands(NetworkStream stream)
        {
            lock (Sessions) { Sessions.Add(stream); }
            try
            {
                string command;
                while ((command = TcpServer.ReadLine(stream)) != null)
                {
                    Write(stream, Answer(command.Trim()));
                }
            }
            finally
            {
                lock (Sessions) { Sessions.Remove(stream); }
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            lock (stream) { stream.Write(data, 0, data.Length); }
        }

        /// <summary>Sends an event the projector raises by itself to every logged-in session.</summary>
        private void Push(string line)
        {
            lock (Sessions)
            {
                foreach (Stream session in Sessions)
                {
                    try { Write(session, line + "\r:"); } catch (IOException) { }
                }
            }
        }

        /// <summary>Starts an automatic correction of an IMACSTATUS type: only on a projector that is on and has it,
        /// one run at a time.</summary>
        private bool StartCorrection(string type)
        {
            lock (State)
            {
                bool running;
                if (State.Power != 0x03 || !State.Corrections.TryGetValue(type, out running) || running) { return false; }
                State.Corrections[type] = true;
            }
            EndCorrectionLater(type, State.CorrectionMilliseconds);
            return true;
        }

        /// <summary>Ends a running correction after a while and pushes IMEVENT=2D TYPE 00 (the event calls refresh mode 05).</summary>
        private void EndCorrectionLater(string type, int milliseconds)
        {
            new Thread(() =>
            {
                Thread.Sleep(milliseconds);
                lock (State) { State.Corrections[type] = false; }
                Push(string.Format("IMEVENT=2D {0} 00", type == "04" ? "05" : type));
            }) { IsBackground = true }.Start();
        }

        /// <summary>Answer one command line (without its CR).</summary>
        public string Answer(string command)
        {
            const string Error = "ERR\r:";
            if (command.Length == 0) { return ":"; }
            int q = command.IndexOf('?');
            if (q >= 0)
            {
                string tag = command.Substring(0, q).Trim(), argument = command.Substring(q + 1).Trim();
                State.ReloadErrorFile();
                State.Logs.Record(State);
                string report = State.Logs.Answer(State, tag, argument);
                if (report != null) { return report + "\r:"; }
                string value = Query(tag, argument);
                return value == null ? Error : tag + "=" + value + "\r:";
            }
            string[] parts = command.Split(new[] { ' ' }, 2);
            string param = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "PWR":
                case "IMPWR":
                    if (param == "ON") { State.Power = 0x03; return ":"; }
                    if (param == "OFF") { State.Power = 0x01; return ":"; }
                    return Error;
                case "MUTE":
                    if (param == "ON" || param == "OFF") { State.AVMute = param == "ON"; return ":"; }
                    return Error;
                case "SOURCE":
                    int code;
                    if (param.Length == 2 && int.TryParse(param, System.Globalization.NumberStyles.HexNumber, null, out code))
                    {
                        State.Source = param.ToUpper();
                        return ":";
                    }
                    return Error;
                case "SPOWER":
                    if (param == "ON" || param == "OFF") { State.SmartPower = param == "ON"; return ":"; }
                    if (param == "00" || param == "01") { State.SmartPowerMode = param; return ":"; }
                    return Error;
                case "IMLIGHTCALIB": return StartCorrection("01") ? ":" : Error;
                case "IMCOLORCALIB": return StartCorrection("02") ? ":" : Error;
                case "IMMULTIPJFUNC": return param == "02 01" && StartCorrection("03") ? ":" : Error;
                case "IMSTOPREFRESH":
                    lock (State)
                    {
                        bool refreshing;
                        if (!State.Corrections.TryGetValue("04", out refreshing) || !refreshing) { return Error; }
                    }
                    EndCorrectionLater("04", 1000);     // the stop comes a moment after the reply, as an event of its own
                    return ":";
                default:
                    return Error;
            }
        }

        /// <summary>A temperature as IMAIRTEMP/IMMAXOPTEMP give it: hex in half-degree steps.</summary>
        private static string HalfDegrees(double celsius)
        {
            return ((int)Math.Round(celsius * 2)).ToString("X2");
        }

        /// <summary>IMFUNC? ITEM: 0C the screen (2) and colour (4) corrections as a decimal sum; 0E light source and
        /// 11 refresh mode "01" or "00"; 0F and 10 the power-supply voltage and intake air logs, which it keeps.</summary>
        private string Function(string item)
        {
            Func<string, bool> has = State.Corrections.ContainsKey;
            switch (item)
            {
                case "0C": return ((has("03") ? 2 : 0) | (has("02") ? 4 : 0)).ToString("D2");
                case "0E": return has("01") ? "01" : "00";
                case "11": return has("04") ? "01" : "00";
                case "0F":
                case "10": return "01";
                default: return null;
            }
        }

        private string Query(string tag, string argument)
        {
            switch (tag)
            {
                case "PWR": return State.Power.ToString("X2");
                case "MUTE": return State.AVMute ? "ON" : "OFF";
                case "SOURCE": return State.Source;
                case "LAMP": return State.LampHours.ToString();
                case "PWSTATUS":
                    return string.Format("{0:X2} {1:X8} {2:X8} {3} {4}", State.Power, State.Warning, State.Abnormal, State.TempLevel, State.FilterLevel);
                case "SNO": return State.Serial;
                case "NWMAC": return State.Mac;
                case "NWPNAME": return State.Name;
                case "MBSTATUS": return State.MBStatus == null ? null : State.MBStatus();
                case "IMNWPNAME": return State.Name;
                case "PJINFO": return State.Model;
                case "LSTYPE": return State.LightSource;
                case "SOURCELIST": return string.Join(" ", State.Sources.Select(s => s.Key + " " + s.Value));
                case "IMAIRTEMP": return HalfDegrees(State.AirTemp);
                case "IMMAXOPTEMP": return HalfDegrees(State.MaxOperatingTemp);
                case "IMFUNC": return Function(argument);
                case "IMACSTATUS":
                    bool running;
                    lock (State)
                    {
                        if (!State.Corrections.TryGetValue(argument, out running)) { return null; }
                    }
                    // 00 ready, 01 running, 02 not possible now (the projector is not on)
                    return argument + " " + (running ? "01" : State.Power == 0x03 ? "00" : "02");
                default: return null;
            }
        }

        private void ServeHello()
        {
            byte[] buffer = new byte[1024];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = Udp.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Frame request = Frame.Parse(buffer.Take(length).ToArray());
                if (request == null || request.Type != TypeHello || request.Status != 0x00)
                {
                    continue;
                }
                Frame reply = new Frame { Version = 0x10, Type = TypeHello, Status = StatusOk };
                reply.Headers.Add(Header(HeaderName, 1, Encoding.ASCII.GetBytes(State.Name)));
                reply.Headers.Add(Header(HeaderIMType, (byte)State.HelloIMType));
                reply.Headers.Add(Header(HeaderCommandType, 0x21));
                byte[] data = reply.ToBytes();
                try { Udp.SendTo(data, from); } catch (SocketException) { }
            }
        }
    }
}
