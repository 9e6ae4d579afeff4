/*
 * Projector stand-in: PJLink on TCP 4352 (class 2; a command of another class gets ERR1). Greets with "PJLINK 0" or, with a password,
 * "PJLINK 1 <random>" and then wants MD5(random + password) before the first command
 * ("PJLINK ERRA" otherwise). Commands are answered from ProjectorState.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace GaldaLix.Stubs.Projector
{
    class PJLinkServer
    {
        public const int Port = 4352;
        /// <summary>The PJLink class spoken; commands of class 1 up to it are taken, others get ERR1.</summary>
        private const char Class = '2';
        private readonly ProjectorState State;
        private readonly TcpServer Tcp;

        /// <summary>PJLink INPT code and ESC/VP.net source code of the same input.</summary>
        private static readonly string[,] Inputs =
        {
            { "11", "10" }, { "12", "20" }, { "21", "41" }, { "22", "42" },
            { "31", "30" }, { "32", "A0" }, { "33", "C0" }, { "41", "52" }, { "51", "53" },
        };

        public PJLinkServer(IPAddress address, ProjectorState state)
        {
            State = state;
            Tcp = new TcpServer(new IPEndPoint(address, Port), Serve);
        }

        public void Start() { Tcp.Start(); }

        public void Stop() { Tcp.Stop(); }

        private static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            string digest = null;
            if (State.Password.Length > 0)
            {
                string random = new Random().Next(0x10000000, int.MaxValue).ToString("x8");
                digest = MD5Hex(random + State.Password);
                Write(stream, "PJLINK 1 " + random);
            }
            else
            {
                Write(stream, "PJLINK 0");
            }

            bool first = true;
            string command;
            while ((command = TcpServer.ReadLine(stream)) != null)
            {
                int start = command.IndexOf('%');
                string prefix = start > 0 ? command.Substring(0, start) : string.Empty;
                if (digest != null && (first || prefix.Length > 0) && prefix != digest)
                {
                    Write(stream, "PJLINK ERRA");
                    return;
                }
                first = false;
                if (start < 0 || command.Length < start + 7)
                {
                    Write(stream, "PJLINK ERR1");
                    continue;
                }
                string pjClass = command.Substring(start + 1, 1);
                string name = command.Substring(start + 2, 4);
                string param = command.Substring(start + 6).Trim();
                bool known = pjClass[0] >= '1' && pjClass[0] <= Class;
                Write(stream, "%" + pjClass + name + "=" + (known ? Answer(name, param) : "ERR1"));
            }
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text + "\r");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>Answer one command; "?" queries, anything else sets.</summary>
        public string Answer(string name, string param)
        {
            State.ReloadErrorFile();
            bool query = param == "?";
            switch (name)
            {
                case "POWR":
                    if (query)
                    {
                        switch (State.Power)
                        {
                            case 0x02: return "3";
                            case 0x03: return "1";
                            case 0x04: return "2";
                            default: return "0";
                        }
                    }
                    if (param == "1") { State.Power = 0x03; return "OK"; }
                    if (param == "0") { State.Power = 0x01; return "OK"; }
                    return "ERR2";
                case "AVMT":
                    if (query) { return State.AVMute ? "31" : "30"; }
                    if (param.Length == 2 && "123".Contains(param[0]) && "01".Contains(param[1]))
                    {
                        State.AVMute = param[1] == '1';
                        return "OK";
                    }
                    return "ERR2";
                case "INPT":
                    for (int i = 0; i < Inputs.GetLength(0); i++)
                    {
                        if (query && Inputs[i, 1] == State.Source) { return Inputs[i, 0]; }
                        if (!query && Inputs[i, 0] == param) { State.Source = Inputs[i, 1]; return "OK"; }
                    }
                    return query ? "ERR3" : "ERR2";
                case "INST": return string.Join(" ", Enumerable.Range(0, Inputs.GetLength(0)).Select(i => Inputs[i, 0]));
                case "ERST": return ErrorStatus();
                case "LAMP": return State.LampHours + " " + (State.Power == 0x03 ? "1" : "0");
                case "NAME": return State.Name;
                case "INF1": return State.Manufacturer;
                case "INF2": return State.Model;
                case "INFO": return State.Model;
                case "CLSS": return Class.ToString();
                case "SNUM": return State.Serial;
                case "SVER": return "1.00";
                default: return "ERR1";
            }
        }

        /// <summary>Fan, lamp, temperature, cover, filter, other (0 ok, 1 warning, 2 error) from the PWSTATUS bits.</summary>
        private string ErrorStatus()
        {
            uint w = State.Warning, a = State.Abnormal;
            Func<uint, uint, char> level = (warning, abnormal) => (a & abnormal) != 0 ? '2' : (w & warning) != 0 ? '1' : '0';
            uint otherWarning = w & ~(0x0001u | 0x1000u | 0x0010u | 0x01C8u);
            uint otherAbnormal = a & ~(0x0008u | 0x0007u | 0x0020u | 0x0600u);
            return new string(new[]
            {
                level(0, 0x0008),                   // fan
                level(0x1001, 0x0007),              // lamp
                level(0x0010, 0x0020),              // temperature
                '0',                                // cover
                level(0x01C8, 0x0600),              // filter
                otherAbnormal != 0 ? '2' : otherWarning != 0 ? '1' : '0',
            });
        }
    }
}
