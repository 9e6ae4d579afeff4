/*
 * SMTP server stand-in, run as a program: SmtpStandIn [ip] [port]
 * (default 127.0.0.1 25). Prints each message it receives until Enter is pressed.
 */
using System;
using System.Net;

namespace GaldaLix.Stubs.Smtp
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IPAddress ip = args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Loopback;
            int port = args.Length > 1 ? int.Parse(args[1]) : 25;
            SmtpStandIn server = new SmtpStandIn(ip, port);
            server.MessageReceived += m => Console.WriteLine("From: {0}\nTo: {1}\nSubject: {2}\n\n{3}\n----",
                                                              m.From, string.Join(", ", m.To), m.Subject, m.Body);
            server.Start();
            Console.WriteLine("SMTP stand-in on {0}:{1}; Enter stops it.", ip, server.Port);
            Console.ReadLine();
            server.Stop();
        }
    }
}
