/*
 * Update web server stand-in: the firmware update server for running and testing GaldaLix
 * without the maker's one. It listens on a loopback address (HttpListener) under any base path
 * (the program's base URLs come from app.config, e.g. http://127.0.0.1:8080/v1/) and serves:
 *   POST firmware/latest       the newest entry of its own firmware list for each request
 *                              (200 with the file's URL, size and SHA-256; 204 when nothing is
 *                              newer than MinimumPackageNumber; 404 for an unknown device)
 *   GET  firmware/releaseinfo  ?hc=&cc= the release history of that device from the same list
 *   GET  files/NAME            the firmware file itself
 *   POST firmware/status|event|config  a log upload; the (gzip) body is decoded and kept
 * Tests start it in-process: new UpdateServerStandIn(), AddFirmware(...), Start(), Stop().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GaldaLix.Stubs.UpdateServer
{
    /// <summary>One firmware of the server's list.</summary>
    public class FirmwareEntry
    {
        public string HeaderCode = string.Empty;
        public string CustomCode = string.Empty;
        public int PackageNumber;
        public string FirmwareIdentifier = string.Empty;
        public string FileName = string.Empty;
        public byte[] Content = new byte[0];
        /// <summary>Update time in seconds, as reported to the program.</summary>
        public int UpdateTime = 600;
        public DateTime ReleaseDate = DateTime.UtcNow.Date;
        public string Note = string.Empty;
    }

    /// <summary>One log upload as received.</summary>
    public class ReceivedLog
    {
        /// <summary>status, event or config</summary>
        public string Kind = string.Empty;
        public bool Compressed;
        /// <summary>The decoded JSON text.</summary>
        public string Json = string.Empty;
    }

    public class UpdateServerStandIn
    {
        public int Port { get; private set; }
        /// <summary>A base URL the program can be pointed at.</summary>
        public string BaseUri { get { return string.Format("http://127.0.0.1:{0}/v1/", Port); } }

        private readonly List<FirmwareEntry> firmwares = new List<FirmwareEntry>();
        private readonly List<ReceivedLog> logs = new List<ReceivedLog>();
        private HttpListener listener;

        public UpdateServerStandIn(int port = 0)
        {
            Port = port;
        }

        public void AddFirmware(FirmwareEntry entry)
        {
            lock (firmwares) { firmwares.Add(entry); }
        }

        /// <summary>Log uploads received so far (a copy).</summary>
        public List<ReceivedLog> ReceivedLogs
        {
            get { lock (logs) { return new List<ReceivedLog>(logs); } }
        }

        public void Start()
        {
            if (Port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            try { listener?.Close(); } catch (ObjectDisposedException) { }
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            int status = 404;
            string contentType = "application/json";
            byte[] answer = new byte[0];
            try
            {
                if (request.HttpMethod == "POST" && path.EndsWith("/firmware/latest"))
                {
                    answer = Encoding.UTF8.GetBytes(Latest(JObject.Parse(ReadBody(request, out _)), request.Url));
                    status = 200;
                }
                else if (request.HttpMethod == "GET" && path.EndsWith("/firmware/releaseinfo"))
                {
                    string json = ReleaseInfo(request.QueryString["hc"], request.QueryString["cc"]);
                    if (json != null) { answer = Encoding.UTF8.GetBytes(json); status = 200; }
                }
                else if (request.HttpMethod == "GET" && path.Contains("/files/"))
                {
                    FirmwareEntry entry = Find(e => e.FileName == Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1))).FirstOrDefault();
                    if (entry != null) { answer = entry.Content; contentType = "application/octet-stream"; status = 200; }
                }
                else if (request.HttpMethod == "POST" && (path.EndsWith("/firmware/status") || path.EndsWith("/firmware/event") || path.EndsWith("/firmware/config")))
                {
                    bool compressed;
                    string json = ReadBody(request, out compressed);
                    JObject.Parse(json);
                    lock (logs) { logs.Add(new ReceivedLog { Kind = path.Substring(path.LastIndexOf('/') + 1), Compressed = compressed, Json = json }); }
                    answer = Encoding.UTF8.GetBytes(new JObject { ["Header"] = Header() }.ToString());
                    status = 200;
                }
            }
            catch (Exception)
            {
                status = 400;
                answer = new byte[0];
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        private static string ReadBody(HttpListenerRequest request, out bool compressed)
        {
            compressed = string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase);
            Stream body = compressed ? new GZipStream(request.InputStream, CompressionMode.Decompress) : request.InputStream;
            using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private List<FirmwareEntry> Find(Func<FirmwareEntry, bool> match)
        {
            lock (firmwares) { return firmwares.Where(match).OrderByDescending(e => e.PackageNumber).ToList(); }
        }

        private static JObject Header()
        {
            return new JObject { ["SendDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") };
        }

        /// <summary>Answers each request with the newest matching firmware of the list.</summary>
        private string Latest(JObject query, Uri requestUri)
        {
            string baseUri = requestUri.GetLeftPart(UriPartial.Path);
            baseUri = baseUri.Substring(0, baseUri.Length - "firmware/latest".Length);
            JArray responses = new JArray();
            foreach (JToken req in (JArray)query["Requests"] ?? new JArray())
            {
                string hc = (string)req["HeaderCode"];
                string cc = (string)req["CustomCode"];
                JObject res = new JObject { ["RequestId"] = req["RequestId"], ["HeaderCode"] = hc, ["CustomCode"] = cc };
                FirmwareEntry newest = Find(e => e.HeaderCode == hc && e.CustomCode == cc).FirstOrDefault();
                if (newest == null)
                {
                    res["StatusCode"] = 404;
                }
                else if (newest.PackageNumber < (int?)req["MinimumPackageNumber"])
                {
                    res["StatusCode"] = 204;
                }
                else
                {
                    string hash;
                    using (SHA256 sha = SHA256.Create())
                    {
                        hash = string.Concat(sha.ComputeHash(newest.Content).Select(b => b.ToString("x2")));
                    }
                    res["StatusCode"] = 200;
                    res["DeviceId"] = hc + cc;
                    res["Firmware"] = new JObject
                    {
                        ["PackageNumber"] = newest.PackageNumber,
                        ["CustomCode"] = newest.CustomCode,
                        ["FirmwareIdentifier"] = newest.FirmwareIdentifier,
                        ["FileSize"] = newest.Content.Length,
                        ["HashAlgorithm"] = "sha256",
                        ["HashValue"] = hash,
                        ["UpdateTime"] = newest.UpdateTime,
                    };
                    res["FileName"] = newest.FileName;
                    res["FileUrl"] = baseUri + "files/" + Uri.EscapeDataString(newest.FileName);
                    res["HistoryUrl"] = baseUri + "firmware/releaseinfo?hc=" + Uri.EscapeDataString(hc) + "&cc=" + Uri.EscapeDataString(cc);
                    res["ReleaseDate"] = newest.ReleaseDate.ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                responses.Add(res);
            }
            return new JObject { ["Header"] = Header(), ["Response"] = responses }.ToString();
        }

        /// <summary>Release history of one device, newest first; null for an unknown device.</summary>
        private string ReleaseInfo(string hc, string cc)
        {
            List<FirmwareEntry> entries = Find(e => e.HeaderCode == hc && e.CustomCode == cc);
            if (entries.Count == 0)
            {
                return null;
            }
            JArray history = new JArray(entries.Select(e => new JObject
            {
                ["PackageNumber"] = e.PackageNumber,
                ["CustomCode"] = e.CustomCode,
                ["ReleaseDateTime"] = e.ReleaseDate.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["Note"] = e.Note,
            }));
            return new JObject { ["FirmwareInformation"] = new JObject { ["History"] = history } }.ToString();
        }
    }
}
