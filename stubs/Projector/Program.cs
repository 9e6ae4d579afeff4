/*
 * Projector stand-in, command line:
 *   ProjectorStandIn.exe 127.0.0.x [--password PW] [--v1] [--name NAME] [--imtype N] [--serial SNO]
 *                        [--mac MAC] [--power HEX] [--source HEX] [--lamp HOURS]
 *                        [--warning HEX] [--abnormal HEX] [--error-file PATH] [--http-port N]
 *                        [--package N] [--custom CC] [--air-temp CELSIUS]
 * The error file holds "WARNING ABNORMAL" in hex and is read again before each status reply, so
 * error states can be changed while it runs. The package number and custom code are those of the
 * installed firmware (with the serial's first four characters they name it to the update web
 * server). Runs until Enter is pressed or the input ends.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    static class Program
    {
        static int Main(string[] args)
        {
            IPAddress address;
            if (args.Length < 1 || !IPAddress.TryParse(args[0], out address) || !IPAddress.IsLoopback(address))
            {
                Console.Error.WriteLine("usage: ProjectorStandIn.exe 127.0.0.x [options] (a loopback address)");
                return 2;
            }
            ProjectorStandIn standIn = new ProjectorStandIn(address);
            ProjectorState state = standIn.State;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--v1") { state.V1Only = true; continue; }
                if (i + 1 >= args.Length) { Console.Error.WriteLine("missing value of " + args[i]); return 2; }
                string value = args[++i];
                switch (args[i - 1])
                {
                    case "--password": state.Password = value; break;
                    case "--name": state.Name = value; break;
                    case "--imtype": state.IMType = int.Parse(value); break;
                    case "--serial": state.Serial = value; break;
                    case "--mac": state.Mac = value; break;
                    case "--power": state.Power = int.Parse(value, NumberStyles.HexNumber); break;
                    case "--source": state.Source = value.ToUpper(); break;
                    case "--lamp": state.LampHours = int.Parse(value); break;
                    case "--warning": state.Warning = uint.Parse(value, NumberStyles.HexNumber); break;
                    case "--abnormal": state.Abnormal = uint.Parse(value, NumberStyles.HexNumber); break;
                    case "--error-file": state.ErrorFile = value; break;
                    case "--http-port": standIn.HttpPort = int.Parse(value); break;
                    case "--package": state.Package = value; break;
                    case "--custom": state.Custom = value; break;
                    case "--air-temp": state.AirTemp = double.Parse(value, CultureInfo.InvariantCulture); break;
                    default: Console.Error.WriteLine("unknown option " + args[i - 1]); return 2;
                }
            }

            standIn.Start();
            Console.WriteLine("Projector stand-in {0} on {1}: ESC/VP.net 3629, PJLink 4352, HTTP {2}, SMF {3}. Enter stops it.",
                              state.Name, address, standIn.HttpPort, standIn.SmfHttpPort);
            if (Console.In.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            standIn.Stop();
            return 0;
        }
    }
}
