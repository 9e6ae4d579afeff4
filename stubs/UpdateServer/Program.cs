/*
 * Update web server stand-in, run as a program:
 *   UpdateServerStandIn [port] [HEADERCODE CUSTOMCODE PACKAGE FILE]...
 * (default port 8080). Each group of four adds a firmware file to the list. Point the program's
 * app.config keys UpdateWebServer.Production.Uri / .Staging.Uri at http://127.0.0.1:PORT/v1/.
 * Runs until Enter is pressed and prints the log uploads it received.
 */
using System;
using System.IO;

namespace GaldaLix.Stubs.UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            UpdateServerStandIn server = new UpdateServerStandIn(port);
            for (int i = 1; i + 3 < args.Length; i += 4)
            {
                server.AddFirmware(new FirmwareEntry
                {
                    HeaderCode = args[i],
                    CustomCode = args[i + 1],
                    PackageNumber = int.Parse(args[i + 2]),
                    FirmwareIdentifier = Path.GetFileNameWithoutExtension(args[i + 3]),
                    FileName = Path.GetFileName(args[i + 3]),
                    Content = File.ReadAllBytes(args[i + 3]),
                });
            }
            server.Start();
            Console.WriteLine("Update server stand-in at {0}; Enter stops it.", server.BaseUri);
            Console.ReadLine();
            server.Stop();
            foreach (ReceivedLog log in server.ReceivedLogs)
            {
                Console.WriteLine("[{0}] {1}", log.Kind, log.Json);
            }
        }
    }
}
