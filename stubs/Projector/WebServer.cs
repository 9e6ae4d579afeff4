/*
 * Projector stand-in: the projector's HTTP pages (port 80: the web control page at /,
 * /nwupdate/cgi-bin/nwdownload.dll with q=getProjectorInfo, getState, changeState and the firmware
 * upload by POST; Basic or Digest authentication when a password is set, except for the upload in
 * the download mode, which the program sends without) and the SMF box's pages (port 49160:
 * /smf/deviceinfo, /smf/firmupdatestate, /smf/firmupload, and the Android log: create_androidlog,
 * get_androidlogstate, download_androidlog).
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    class WebServer
    {
        private const string Realm = "Projector";
        private readonly ProjectorState State;
        private readonly HttpListener Listener = new HttpListener();
        private readonly bool IsSmf;
        private readonly string Nonce = Guid.NewGuid().ToString("N");

        public WebServer(IPAddress address, int port, ProjectorState state, bool isSmf)
        {
            State = state;
            IsSmf = isSmf;
            Listener.Prefixes.Add(string.Format("http://{0}:{1}/", address, port));
        }

        public void Start()
        {
            Listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Listener.Close();
        }

        private void Loop()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                if (IsSmf) { HandleSmf(context); } else { HandleProjector(context); }
            }
            catch (Exception)
            {
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }

        private static void Send(HttpListenerContext context, string json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            MemoryStream ms = new MemoryStream();
            request.InputStream.CopyTo(ms);
            return ms.ToArray();
        }

        private void HandleSmf(HttpListenerContext context)
        {
            switch (context.Request.Url.AbsolutePath)
            {
                case "/smf/deviceinfo":
                    Send(context, "{\"devices\":[{\"tag\":\"model\",\"name\":\"Model\",\"value\":\"SMF-STANDIN\"}," +
                                  "{\"tag\":\"buildVersion\",\"name\":\"Build\",\"value\":\"1.0.0.1\"}]}");
                    break;
                case "/smf/firmupdatestate":
                    Send(context, "{\"updateState\":" + State.SmfUpdateState + "}");
                    break;
                case "/smf/create_androidlog":
                    State.AndroidLog = new byte[0];
                    new Thread(() =>
                    {
                        Thread.Sleep(State.RestartMilliseconds);
                        State.AndroidLog = State.Logs.AndroidLog(State);
                    }) { IsBackground = true }.Start();
                    Send(context, "{}");
                    break;
                case "/smf/get_androidlogstate":
                    // 1 being made, 0 ready, -1 none asked for
                    byte[] log = State.AndroidLog;
                    Send(context, "{\"logCreateState\":" + (log == null ? -1 : log.Length == 0 ? 1 : 0) + "}");
                    break;
                case "/smf/download_androidlog":
                    byte[] zip = State.AndroidLog;
                    if (zip == null || zip.Length == 0) { context.Response.StatusCode = 404; break; }
                    context.Response.ContentType = "application/zip";
                    context.Response.OutputStream.Write(zip, 0, zip.Length);
                    break;
                case "/smf/firmupload":
                    if (context.Request.HttpMethod != "POST") { context.Response.StatusCode = 405; break; }
                    State.SmfUpdateState = 1;
                    State.ReceivedFirmware = ReadBody(context.Request);
                    State.SmfUpdateState = 0;
                    Send(context, "{}");
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        private void HandleProjector(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path != "/" && path != "/nwupdate/cgi-bin/nwdownload.dll")
            {
                context.Response.StatusCode = 404;
                return;
            }
            bool upload = context.Request.HttpMethod == "POST" && State.DownloadMode;
            if (State.Password.Length > 0 && !upload && !Authorized(context.Request))
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", State.V1Only
                    ? string.Format("Basic realm=\"{0}\"", Realm)
                    : string.Format("Digest realm=\"{0}\", nonce=\"{1}\", qop=\"auth\", algorithm=MD5", Realm, Nonce));
                return;
            }

            if (path == "/")
            {
                byte[] page = Encoding.UTF8.GetBytes(string.Format(
                    "<html><head><title>{0}</title></head><body><h1>{0}</h1><p>{1}, serial {2}, firmware {3}</p><p>Power {4:X2}, source {5}</p></body></html>",
                    WebUtility.HtmlEncode(State.Name), WebUtility.HtmlEncode(State.Model), State.Serial, State.Revision, State.Power, State.Source));
                context.Response.ContentType = "text/html";
                context.Response.OutputStream.Write(page, 0, page.Length);
                return;
            }
            NameValueCollection query = ParseQuery(context.Request.Url.Query);
            if (context.Request.HttpMethod == "POST")
            {
                // firmware / configuration file uploaded while IDLING; changeState DOWNLOAD then writes it
                State.ReceivedFirmware = ReadBody(context.Request);
                State.IdlingJob = "firmware";
                State.IdlingAvailable = true;
                SendState(context, IdlingJob());
                return;
            }
            switch (query["q"])
            {
                case "getProjectorInfo":
                    Send(context, string.Format(
                        "{{\"projector\":{{\"feature\":{{\"name\":\"nwdownload\",\"mac\":\"{0}\",\"pjname\":\"{1}\",\"serial\":\"{2}\"," +
                        "\"package\":\"{4}\",\"custom\":\"{5}\"," +
                        "\"dump\":{{\"available\":\"true\"}},\"version\":{{\"p\":{{\"series\":\"S\",\"model\":\"{1}\"," +
                        "\"destination\":\"D\",\"e_model\":\"E\",\"revision\":\"{3}\"}}}}}}}}}}",
                        State.Mac, State.Model, State.Serial, State.Revision, State.Package, State.Custom));
                    break;
                case "getState":
                    SendState(context, State.UpdateState == "IDLING" ? IdlingJob() : null);
                    break;
                case "changeState":
                    string state = (query["state"] ?? string.Empty).ToUpper();
                    switch (state)
                    {
                        // the projector restarts into its download mode
                        case "REBOOT": State.Restart(true); SendState(context, null); break;
                        // it writes the uploaded firmware
                        case "DOWNLOAD":
                            State.InstallFirmware();
                            State.UpdateState = "FINISHED";
                            SendState(context, null, "DOWNLOADING");
                            break;
                        case "EXIT":
                            if (State.UpdateState != "STANDBY") { State.Restart(false); }
                            SendState(context, null, "EXIT");
                            break;
                        case "EXPORT":
                        case "DUMP":
                            byte[] dump = Encoding.ASCII.GetBytes(string.Format("NAME={0}\r\nSNO={1}\r\n", State.Name, State.Serial));
                            context.Response.ContentType = "application/octet-stream";
                            context.Response.OutputStream.Write(dump, 0, dump.Length);
                            if (state == "EXPORT")
                            {
                                State.IdlingJob = "export";
                                State.IdlingAvailable = true;
                            }
                            break;
                        default: context.Response.StatusCode = 400; break;
                    }
                    break;
                default:
                    context.Response.StatusCode = 400;
                    break;
            }
        }

        private static NameValueCollection ParseQuery(string query)
        {
            NameValueCollection values = new NameValueCollection();
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                values[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
            }
            return values;
        }

        private string IdlingJob()
        {
            return string.Format("\"{0}\":{{\"available\":\"{1}\"}}", State.IdlingJob, State.IdlingAvailable ? "true" : "false");
        }

        private void SendState(HttpListenerContext context, string extra, string state = null)
        {
            Send(context, string.Format("{{\"projector\":{{\"feature\":{{\"name\":\"nwdownload\",\"state\":\"{0}\"{1}}}}}}}",
                                        state ?? State.UpdateState, extra == null ? string.Empty : "," + extra));
        }

        private static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>The password only, with the user name the request carries. Basic: the password as the client cuts it
        /// (15 characters); Digest (RFC 2617, MD5).</summary>
        private bool Authorized(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(header)) { return false; }
            string password = State.Password;
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                string basicPassword = password.Length > 15 ? password.Substring(0, 15) : password;
                int colon = pair.IndexOf(':');
                return colon >= 0 && pair.Substring(colon + 1) == basicPassword;
            }
            if (!header.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase) || State.V1Only) { return false; }
            var values = header.Substring(7).Split(',')
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim().Trim('"'), StringComparer.OrdinalIgnoreCase);
            string user, nonce, uri, response, nc = null, cnonce = null, qop = null;
            if (!values.TryGetValue("username", out user) || !values.TryGetValue("nonce", out nonce)
                || !values.TryGetValue("uri", out uri) || !values.TryGetValue("response", out response))
            {
                return false;
            }
            values.TryGetValue("nc", out nc);
            values.TryGetValue("cnonce", out cnonce);
            values.TryGetValue("qop", out qop);
            if (nonce != Nonce) { return false; }
            string ha1 = MD5Hex(user + ":" + Realm + ":" + password);
            string ha2 = MD5Hex(request.HttpMethod + ":" + uri);
            string expected = qop == "auth"
                ? MD5Hex(string.Join(":", ha1, nonce, nc, cnonce, qop, ha2))
                : MD5Hex(string.Join(":", ha1, nonce, ha2));
            return expected == response;
        }
    }
}
