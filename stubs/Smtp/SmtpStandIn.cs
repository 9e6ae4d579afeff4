/*
 * SMTP server stand-in: a mail server for running and testing GaldaLix's mail notification
 * without one. It listens on a loopback address, answers the plain SMTP dialogue (EHLO/HELO, MAIL,
 * RCPT, DATA, RSET, NOOP, QUIT; no TLS, no AUTH) and keeps every message it receives, with its
 * subject and body decoded. Tests start it in-process: new SmtpStandIn(), Start(), read Messages,
 * Stop(). As a program: SmtpStandIn [ip] [port] prints each message it receives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GaldaLix.Stubs.Smtp
{
    /// <summary>One received mail.</summary>
    public class SmtpMessage
    {
        public string From = string.Empty;
        public List<string> To = new List<string>();
        /// <summary>The DATA part as received (headers and body, dot-unstuffed).</summary>
        public string Raw = string.Empty;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Subject with encoded words decoded.</summary>
        public string Subject = string.Empty;
        /// <summary>Body with its transfer encoding and charset decoded.</summary>
        public string Body = string.Empty;
    }

    public class SmtpStandIn
    {
        public IPAddress Address { get; }
        public int Port { get; private set; }
        private readonly List<SmtpMessage> messages = new List<SmtpMessage>();
        /// <summary>Reads the wire byte for byte, so 8-bit text survives until its charset is known.</summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private TcpListener listener;
        private volatile bool stopping;

        public SmtpStandIn(IPAddress address = null, int port = 0)
        {
            Address = address ?? IPAddress.Loopback;
            Port = port;
        }

        /// <summary>Messages received so far (a copy).</summary>
        public List<SmtpMessage> Messages
        {
            get { lock (messages) { return new List<SmtpMessage>(messages); } }
        }

        public event Action<SmtpMessage> MessageReceived = delegate { };

        public void Start()
        {
            listener = new TcpListener(Address, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            stopping = true;
            listener?.Stop();
        }

        private void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        private void Session(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Latin1);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 smtp-standin ESMTP ready");
                SmtpMessage current = new SmtpMessage();
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = (line.Length >= 4 ? line.Substring(0, 4) : line).ToUpperInvariant();
                        switch (verb)
                        {
                            case "EHLO":
                            case "HELO":
                                writer.WriteLine("250 smtp-standin");
                                break;
                            case "MAIL":
                                current = new SmtpMessage { From = ParseAddress(line) };
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                current.To.Add(ParseAddress(line));
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                current.Raw = ReadData(reader);
                                Decode(current);
                                lock (messages) { messages.Add(current); }
                                MessageReceived(current);
                                current = new SmtpMessage();
                                writer.WriteLine("250 OK queued");
                                break;
                            case "RSET":
                                current = new SmtpMessage();
                                writer.WriteLine("250 OK");
                                break;
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException) { }
            }
        }

        private static string ParseAddress(string line)
        {
            int start = line.IndexOf('<');
            int end = line.IndexOf('>');
            if (start >= 0 && end > start) { return line.Substring(start + 1, end - start - 1); }
            int colon = line.IndexOf(':');
            return colon >= 0 ? line.Substring(colon + 1).Trim() : string.Empty;
        }

        private static string ReadData(StreamReader reader)
        {
            StringBuilder data = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
            {
                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
            }
            return data.ToString();
        }

        /// <summary>Splits headers from body and undoes the encodings SmtpClient uses.</summary>
        private static void Decode(SmtpMessage message)
        {
            int split = message.Raw.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            string head = split >= 0 ? message.Raw.Substring(0, split) : message.Raw;
            string body = split >= 0 ? message.Raw.Substring(split + 4) : string.Empty;
            string name = null;
            foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && name != null)
                {
                    message.Headers[name] += line.TrimStart();
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0) { continue; }
                name = line.Substring(0, colon).Trim();
                message.Headers[name] = line.Substring(colon + 1).Trim();
            }

            string value;
            message.Subject = message.Headers.TryGetValue("Subject", out value) ? DecodeWords(value) : string.Empty;

            Encoding charset = Encoding.ASCII;
            if (message.Headers.TryGetValue("Content-Type", out value))
            {
                int pos = value.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (pos >= 0)
                {
                    string cs = value.Substring(pos + 8).Split(';')[0].Trim('"', ' ');
                    try { charset = Encoding.GetEncoding(cs); } catch (ArgumentException) { }
                }
            }
            string transfer = message.Headers.TryGetValue("Content-Transfer-Encoding", out value) ? value.ToLowerInvariant() : "7bit";
            if (transfer == "base64")
            {
                message.Body = charset.GetString(Convert.FromBase64String(body.Replace("\r\n", "")));
            }
            else if (transfer == "quoted-printable")
            {
                message.Body = charset.GetString(QuotedPrintable(body, false));
            }
            else
            {
                message.Body = charset.GetString(Latin1.GetBytes(body));
            }
        }

        /// <summary>Decodes RFC 2047 encoded words (=?charset?B|Q?text?=).</summary>
        private static string DecodeWords(string text)
        {
            StringBuilder result = new StringBuilder();
            int pos = 0;
            while (pos < text.Length)
            {
                int start = text.IndexOf("=?", pos, StringComparison.Ordinal);
                if (start < 0) { result.Append(text.Substring(pos)); break; }
                string[] parts = start + 2 < text.Length ? text.Substring(start + 2).Split(new[] { '?' }, 4) : new string[0];
                int end = parts.Length == 4 ? text.IndexOf("?=", start + 2 + parts[0].Length + parts[1].Length + 2, StringComparison.Ordinal) : -1;
                if (end < 0) { result.Append(text.Substring(pos)); break; }
                string between = text.Substring(pos, start - pos);
                if (between.Trim().Length > 0 || result.Length == 0) { result.Append(between); }
                string encoded = text.Substring(start + 2 + parts[0].Length + parts[1].Length + 2, end - (start + 2 + parts[0].Length + parts[1].Length + 2));
                Encoding charset = Encoding.GetEncoding(parts[0]);
                byte[] bytes = parts[1].ToUpperInvariant() == "B" ? Convert.FromBase64String(encoded) : QuotedPrintable(encoded, true);
                result.Append(charset.GetString(bytes));
                pos = end + 2;
            }
            return result.ToString();
        }

        private static byte[] QuotedPrintable(string text, bool underscoreIsSpace)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '=' && i + 1 < text.Length && (text[i + 1] == '\r' || text[i + 1] == '\n'))
                {
                    // soft line break
                    i += (text[i + 1] == '\r' && i + 2 < text.Length && text[i + 2] == '\n') ? 2 : 1;
                    continue;
                }
                if (c == '=' && i + 2 < text.Length)
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                    continue;
                }
                bytes.Add(underscoreIsSpace && c == '_' ? (byte)' ' : (byte)c);
            }
            return bytes.ToArray();
        }
    }
}
