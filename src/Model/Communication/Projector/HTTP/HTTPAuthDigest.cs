/*
 * HTTP Digest authentication (RFC 2617, MD5) for the projector's web pages. ParseHttpResponseMessage
 * reads the Digest challenge of a 401 reply (realm, nonce, qop, opaque); CreateAuthHeader builds
 * the Authorization value for one request URI, counting the nonce uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using GaldaLix.Common;

namespace GaldaLix.Model.Communication.Projector.HTTP
{
    class HTTPAuthDigest
    {
        private string Host = string.Empty;
        private string UserName = string.Empty;
        private string Password = string.Empty;

        private string Realm = string.Empty;
        private string Nonce = string.Empty;
        private string Qop = string.Empty;
        private string Opaque = string.Empty;
        private int NonceCount = 0;

        public HTTPAuthDigest(string host, string userName, string password)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// 401応答のWWW-Authenticate(Digest)からチャレンジを取得する
        /// </summary>
        public bool ParseHttpResponseMessage(HttpResponseMessage response)
        {
            foreach (AuthenticationHeaderValue challenge in response.Headers.WwwAuthenticate)
            {
                if (!challenge.Scheme.Equals(HTTPAuthenticate.GetScheme(HTTPAuthenticate.Type.Digest), StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Dictionary<string, string> values = ParseParameter(challenge.Parameter ?? string.Empty);
                values.TryGetValue("realm", out Realm);
                values.TryGetValue("nonce", out Nonce);
                values.TryGetValue("qop", out Qop);
                values.TryGetValue("opaque", out Opaque);
                // qopは複数指定される場合があるのでauthを選択する
                Qop = (Qop ?? string.Empty).Split(',').Select(x => x.Trim()).Contains("auth") ? "auth" : string.Empty;
                NonceCount = 0;
                return !string.IsNullOrEmpty(Nonce);
            }
            return false;
        }

        /// <summary>
        /// 指定URIへの要求用Authorizationヘッダを作成する
        /// </summary>
        public AuthenticationHeaderValue CreateAuthHeader(string uri)
        {
            string ha1 = MD5(string.Format("{0}:{1}:{2}", UserName, Realm, Password));
            string ha2 = MD5(string.Format("GET:{0}", uri));
            string parameter;
            if (Qop == "auth")
            {
                NonceCount++;
                string nc = NonceCount.ToString("x8");
                string cnonce = Guid.NewGuid().ToString("N").Substring(0, 16);
                string response = MD5(string.Format("{0}:{1}:{2}:{3}:{4}:{5}", ha1, Nonce, nc, cnonce, Qop, ha2));
                parameter = string.Format("username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", qop={4}, nc={5}, cnonce=\"{6}\", response=\"{7}\"",
                                          UserName, Realm, Nonce, uri, Qop, nc, cnonce, response);
            }
            else
            {
                string response = MD5(string.Format("{0}:{1}:{2}", ha1, Nonce, ha2));
                parameter = string.Format("username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", response=\"{4}\"",
                                          UserName, Realm, Nonce, uri, response);
            }
            if (!string.IsNullOrEmpty(Opaque))
            {
                parameter += string.Format(", opaque=\"{0}\"", Opaque);
            }
            return new AuthenticationHeaderValue(HTTPAuthenticate.GetScheme(HTTPAuthenticate.Type.Digest), parameter);
        }

        private static string MD5(string value)
        {
            string result;
            Tools.HushMethodMD5(value, out result);
            return result;
        }

        private static Dictionary<string, string> ParseParameter(string parameter)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int pos = 0;
            while (pos < parameter.Length)
            {
                int eq = parameter.IndexOf('=', pos);
                if (eq < 0)
                {
                    break;
                }
                string key = parameter.Substring(pos, eq - pos).Trim(' ', ',');
                string value;
                pos = eq + 1;
                if (pos < parameter.Length && parameter[pos] == '"')
                {
                    int end = parameter.IndexOf('"', pos + 1);
                    if (end < 0)
                    {
                        end = parameter.Length;
                    }
                    value = parameter.Substring(pos + 1, end - pos - 1);
                    pos = end + 1;
                }
                else
                {
                    int end = parameter.IndexOf(',', pos);
                    if (end < 0)
                    {
                        end = parameter.Length;
                    }
                    value = parameter.Substring(pos, end - pos).Trim();
                    pos = end;
                }
                values[key] = value;
                pos++;
            }
            return values;
        }
    }
}
