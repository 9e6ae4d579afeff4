/*
 * Sends JSON requests and logs to a firmware update server over HTTP and saves firmware files to
 * disk, turning every failure into an HTTP status code instead of an exception. Settings for
 * compression, proxy and target server are held in fields and read each time a request is made,
 * because every call builds a fresh HttpClient through CreateClient, so setters affect only later
 * calls. The server-specific methods build a URI from the selected base address and hand off to
 * HTTPPost or HTTPGet, which block on the async HttpClient calls until they finish. Failures are
 * mapped by HandleException, which falls back to RequestTimeout.
 */
using GaldaLix.Common;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>
    /// HTTP通信用Webクライアントクラス.
    /// ファームアップデートサーバとの通信を行う.
    /// </summary>
    class HttpUpdateWebClient
    {
        # region 定数定義

        /// <summary>Web User-Agent</summary>
        private const string HTTP_USER_AGENT = "Sample Projector Management";

        /// <summary>
        /// 接続先ファームウェアアップデートサーバ種別
        /// </summary>
        public enum ConnectServer
        {
            /// <summary>本番環境</summary>
            Production,

            /// <summary>妥当性確認環境</summary>
            Staging
        }

        /// <summary>
        /// Webアクセスの圧縮方式の指定
        /// </summary>
        public enum CompressionMethods
        {
            /// <summary>
            /// None sends plain StringContent and leaves responses as received; GZip compresses
            /// request bodies and turns on automatic gzip decompression of responses.
            /// </summary>
            None,
            GZip
        }

        /// <summary>Default URI</summary>
        private const string DEF_URI_PRODUCTION = "https://updater.projector.example/v1/";
        /// <summary>
        /// Both base addresses end with a slash, since the request methods append relative paths
        /// such as "firmware/latest" directly.
        /// </summary>
        private const string DEF_URI_STAGING = "https://updater.projector.example/stg/";

        # endregion

        #region メンバー変数

        /// <summary>HTTP圧縮方式</summary>
        private CompressionMethods compressionType;
        /// <summary>プロキシ有効無効</summary>
        private bool proxyFlag = false;
        /// <summary>Proxy設定</summary>
        private WebProxy proxySetting = null;

        /// <summary>通信先ファームアップデートサーバ</summary>
        public ConnectServer ConnectFwUpdateServer;

        #endregion メンバー変数

        # region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpUpdateWebClient()
        {
            // The target server is not set here, so it stays at its default, Production, the first
            // enum member.
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Initialize can also be called later to reset compression and proxy; it does not
            // reset the target server selection.
            compressionType = CompressionMethods.None;      // 圧縮設定に初期値設定
            proxyFlag = false;                              // Proxy利用にはfalse(初期値)
            proxySetting = null;                            // Proxy設定に初期値設定
        }

        # endregion

        # region プロパティ設定

        /// <summary>
        /// 圧縮方式設定
        /// </summary>
        /// <param name="type">圧縮方式</param>
        public void SetCompression(CompressionMethods type)
        {
            compressionType = type;
        }

        /// <summary>
        /// Proxy設定
        /// </summary>
        /// <param name="flag">設定有効無効</param>
        /// <param name="proxy">Proxy設定情報</param>
        public void SetProxy(bool flag, WebProxy proxy)
        {
            proxyFlag = flag;
            // When flag is false the given proxy is discarded, so a later SetProxy(true, ...) must
            // pass it again.
            proxySetting = flag ? proxy : null;
        }

        #endregion プロパティ設定

        #region HttpClient作成

        /// <summary>
        /// HttpClient作成
        /// </summary>
        /// <returns>HttpClient</returns>
        private HttpClient CreateClient()
        {
            // Any exception while building the client makes this method return null rather than
            // throw.
            HttpClient client = null;
            HttpClientHandler handler = new HttpClientHandler();

            try
            {
                // Proxy設定
                if (proxyFlag)
                {
                    // The proxy is applied only when enabled; otherwise the handler keeps its
                    // default proxy behaviour.
                    handler.Proxy = proxySetting;
                    handler.UseProxy = true;
                }
                // 圧縮GZIP
                if (compressionType == CompressionMethods.GZip)
                {
                    // This affects responses only, which the handler decompresses; request bodies
                    // are compressed separately in CompressionGZip.
                    handler.AutomaticDecompression = DecompressionMethods.GZip;
                }
                // HttpClient作成
                client = new HttpClient(handler);

                // HTTPヘッダ生成
                client.DefaultRequestHeaders.Add("User-Agent", HTTP_USER_AGENT);    // User-Agent
                // NoCache asks the server and any proxy not to answer from a cache, so each query
                // gets current firmware data.
                CacheControlHeaderValue cache = new CacheControlHeaderValue();
                cache.NoCache = true;
                client.DefaultRequestHeaders.CacheControl = cache;  // キャッシング無効
                client.DefaultRequestHeaders.ConnectionClose = false;                           // Keep-Alive有効
            }
            catch
            {
                client = null;
            }
            return client;
        }

        /// <summary>
        /// GZip圧縮
        /// </summary>
        /// <param name="requestData">圧縮するデータ</param>
        /// <returns>圧縮後データ</returns>
        private HttpContent CompressionGZip(string requestData)
        {
            HttpContent content = null;

            try
            {
                byte[] resultData = null;

                // Example: "abc" becomes 3 UTF-8 bytes, which are written through the compressor
                // into the memory stream.
                byte[] requestBytes = Encoding.UTF8.GetBytes(requestData);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The inner using must close the GZipStream before ToArray runs; closing
                    // writes the final gzip block and trailer, so reading the buffer earlier would
                    // give an incomplete stream.
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        gzipStream.Write(requestBytes, 0, requestBytes.Length);
                    }
                    resultData = memoryStream.ToArray();
                }

                // 圧縮値生成
                content = new ByteArrayContent(resultData);
                // Content-Encoding gzip tells the server the body is compressed; no Content-Type
                // is set on this path, unlike StringContent, which defaults to text/plain with
                // UTF-8.
                content.Headers.ContentEncoding.Add("gzip");
            }
            catch (Exception)
            {
                // A null return here leaves the POST request without a body.
                content = null;
            }

            return content;
        }

        #endregion

        #region サーバ固有処理

        /// <summary>
        /// 接続先Web URL
        /// </summary>
        /// <returns>Web URL</returns>
        private string ConnectFwUpdateServerURI()
        {
            // ConnectFwUpdateServer is read on every request, so changing it redirects later
            // calls; any value other than Staging selects production.
            if (ConnectFwUpdateServer == ConnectServer.Staging)
            {
                return ConfigURI("UpdateWebServer.Staging.Uri", DEF_URI_STAGING);
            }
            return ConfigURI("UpdateWebServer.Production.Uri", DEF_URI_PRODUCTION);
        }

        /// <summary>
        /// app.configの接続先設定(未設定時は既定値)
        /// </summary>
        private static string ConfigURI(string key, string defaultURI)
        {
            string uri = System.Configuration.ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(uri) ? defaultURI : uri;
        }

        /// <summary>
        /// 製品最新FW情報をアップデートサーバへ問い合わせ
        /// </summary>
        /// <param name="requestData">リクエストデータ（JSON形式）</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <returns>レスポンスデータ（JSON形式）</returns>
        public string GetLatestFWInfo(string requestData, out HttpStatusCode statusCode)
        {

            // The POST body is requestData as given; statusCode and the returned string come
            // straight from HTTPPost, so a null result means the request failed.
            string requestUri = ConnectFwUpdateServerURI() + "firmware/latest";
            return HTTPPost(requestUri, requestData, out statusCode);
        }

        /// <summary>
        /// 指定したバージョンのFW情報をアップデートサーバへ問い合わせ
        /// </summary>
        /// <param name="headerCode">定例文字列</param>
        /// <param name="customCode">カスタマーコード</param>
        /// <param name="responseData">レスポンスデータ（JSON形式）</param>
        /// <param name="contentType">Content-Type</param>
        /// <returns>HTTPステータスコード</returns>
        public HttpStatusCode GetFWReleaseInfo(string headerCode, string customCode, out string responseData, out string contentType)
        {
            // Example: headerCode "AB" and customCode "01" give "firmware/releaseinfo?hc=AB&cc=01"
            // after the base address; the values are appended as given.
            string strHC = "hc=" + headerCode;       // 機種定例文字列
            string strCC = "cc=" + customCode;       // カスタマーコード

            // URI.
            string requestUri = ConnectFwUpdateServerURI() + "firmware/releaseinfo?" + strHC
                                            + "&" + strCC;

            responseData = string.Empty;
            contentType = string.Empty;
            return HTTPGet(requestUri, out responseData, out contentType);
        }

        /// <summary>
        /// アップデート状態ログ送信
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <returns>レスポンスデータ</returns>
        public string PostStatusLog(string requestData, out HttpStatusCode statusCode)
        {
            // Status, event and config logs differ only in the path; all go through HTTPPost with
            // the same compression and proxy settings.
            string requestUri = ConnectFwUpdateServerURI() + "firmware/status";

            return HTTPPost(requestUri, requestData, out statusCode);
        }

        /// <summary>
        /// アップデートイベントログ送信
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <returns>レスポンスデータ</returns>
        public string PostEventLog(string requestData, out HttpStatusCode statusCode)
        {
            string requestUri = ConnectFwUpdateServerURI() + "firmware/event";

            return HTTPPost(requestUri, requestData, out statusCode);
        }

        /// <summary>
        /// アップデート設定ログ送信
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <returns>レスポンスデータ</returns>
        public string PostConfigLog(string requestData, out HttpStatusCode statusCode)
        {
            string requestUri = ConnectFwUpdateServerURI() + "firmware/config";

            return HTTPPost(requestUri, requestData, out statusCode);
        }


        #endregion

        #region 共通通信処理

        /// <summary>
        /// HTTP POST
        /// </summary>
        /// <param name="requestURI">URI</param>
        /// <param name="requestData">ポストデータ</param>
        /// <param name="statusCode">HTTPステータスコード</param>
        /// <returns>レスポンスデータ</returns>
        public string HTTPPost(string requestURI, string requestData, out HttpStatusCode statusCode)
        {
            string responseData = null;

            try
            {
                using (HttpClient client = CreateClient())
                {
                // The three-minute timeout covers sending and reading; when it expires the wait
                // throws, and the catch maps it to a status code.
                client.Timeout = new TimeSpan(0, 3, 0);     // 3分間タイムアウト

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, requestURI);
                // The body is compressed only when GZip is set, matching the automatic response
                // decompression set in CreateClient.
                if (compressionType == CompressionMethods.GZip)
                {
                    request.Content = CompressionGZip(requestData);
                }
                else
                {
                    request.Content = new StringContent(requestData);
                }

                Task<HttpResponseMessage> response1 = client.SendAsync(request);

                // Wait blocks the calling thread; exceptions from the task surface wrapped in an
                // AggregateException, which the catch hands to HandleException.
                response1.Wait();       // 完了まで待機

                HttpResponseMessage response = response1.Result;

                Task<string> response2 = response.Content.ReadAsStringAsync();

                response2.Wait();       // 完了まで待機

                responseData = response2.Result.ToString();
                // Non-success statuses such as 404 or 500 do not throw here; the body and that
                // status are returned as they are, so callers must check statusCode themselves.
                statusCode = response.StatusCode;
                }
            }
            catch (Exception ex)
            {
                // On any failure the caller gets null together with the mapped code, usually
                // RequestTimeout.
                responseData = null;
                statusCode = HandleException(ex);
            }

            return responseData;
        }

        /// <summary>
        /// HTTP GET
        /// </summary>
        /// <param name="requestURI">URI</param>
        /// <param name="responseData">レスポンスデータ</param>
        /// <param name="contentType">Content-Type</param>
        /// <returns>HTTPステータスコード</returns>
        public HttpStatusCode HTTPGet(string requestURI , out string responseData , out string contentType )
        {
            // statusCode starts as OK but is always overwritten, either by the response or by
            // HandleException.
            HttpStatusCode statusCode = HttpStatusCode.OK;

            try
            {
                using (HttpClient client = CreateClient())
                {
                client.Timeout = new TimeSpan(0, 3, 0);     // 3分間タイムアウト

                Task<HttpResponseMessage> response1 = client.GetAsync(requestURI);

                response1.Wait();       // 完了まで待機

                HttpResponseMessage response = response1.Result;

                Task<string> response2 = response.Content.ReadAsStringAsync();

                response2.Wait();       // 完了まで待機

                responseData = response2.Result.ToString();
                statusCode = response.StatusCode;
                // Only the media type is kept, e.g. "application/json" from "application/json;
                // charset=utf-8", so callers can check the format before parsing.
                contentType = response.Content.Headers.ContentType?.MediaType ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                // On failure both outputs are empty strings rather than null, unlike HTTPPost,
                // which returns null.
                statusCode = HandleException(ex);
                responseData = string.Empty;
                contentType = string.Empty;
            }

            return statusCode;
        }

        /// <summary>
        /// HTTP通信エラーからHTTPエラーコードを推測（簡易実装)
        /// </summary>
        /// <param name="ex">HTTP通信時の例外エラー</param>
        /// <returns>HTTPステータスコード</returns>
        private HttpStatusCode HandleException(Exception ex)
        {
            // RequestTimeout is the fallback for every failure not recognised below, including
            // timeouts, cancellation and connection errors.
            HttpStatusCode returnCode = HttpStatusCode.RequestTimeout;

            if (ex.GetBaseException().InnerException is WebException)
            {
                WebException wex = ex.GetBaseException().InnerException as WebException;
                switch (wex.Status)
                {
                    // Http Error
                    case WebExceptionStatus.ProtocolError:
                        // The server's real status code is taken only for a protocol error that
                        // carries an HTTP response; otherwise the fallback stays.
                        HttpWebResponse resp = wex.Response as HttpWebResponse;
                        if (resp != null)
                        {
                            returnCode = resp.StatusCode;
                        }
                        break;
                    // A failed DNS lookup is reported the same as a timeout.
                    case WebExceptionStatus.NameResolutionFailure:
                        returnCode = HttpStatusCode.RequestTimeout;
                        break;
                    default:
                        break;
                }
            }
            return returnCode;
        }

        #endregion

        #region FWファイルダウンロード

        /// <summary>
        /// FW ファームアップデートファイルの取得
        /// </summary>
        /// <param name="downloadURI">URI</param>
        /// <param name="savePath">保存場所</param>
        /// <param name="cancelToken">キャンセル制御用Token</param>
        /// <returns>HTTPステータスコード</returns>
        public HttpStatusCode DownloadFWFile(string downloadURI, string savePath, CancellationToken cancelToken)
        {
            HttpStatusCode statusCode = HttpStatusCode.OK;
            try
            {
                using (HttpClient client = CreateClient())
                {
                // Thirty minutes gives a firmware download ten times the three minutes allowed for
                // queries.
                client.Timeout = new TimeSpan(0, 30, 0);     // 30分間タイムアウト

                Task<HttpResponseMessage> respMessage = client.GetAsync(downloadURI, cancelToken);
                // Wait(cancelToken) throws OperationCanceledException as soon as cancellation is
                // requested, without waiting for the request; the check below covers a cancel that
                // arrives just after the response.
                respMessage.Wait(cancelToken);
                HttpResponseMessage response = respMessage.Result;
                if (cancelToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                statusCode = response.StatusCode;

                // Any status other than 200, including other 2xx codes, returns at once without
                // creating or touching the file at savePath.
                if (statusCode != HttpStatusCode.OK )
                {
                    return statusCode;
                }

                Task<Stream> respTask = response.Content.ReadAsStreamAsync();
                respTask.Wait(cancelToken);

                bool errFlag = false;
                try
                {
                    // FileMode.Create overwrites an existing file at savePath from the start.
                    using (FileStream writer = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                    {
                        respTask.Result.CopyTo(writer);
                    }
                }
                catch (Exception ex1)
                {
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Write File Error.", ex1);
                    errFlag = true;
                    // A write failure is reported as RequestTimeout, and the partly written file
                    // is removed below so no truncated firmware is left.
                    statusCode = HttpStatusCode.RequestTimeout;
                }
                if (errFlag)
                {
                    try
                    {
                        // Errors while deleting are ignored, so the caller sees the status from
                        // the write failure.
                        File.Delete(savePath);
                    }
                    catch { };
                }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation and every other failure both yield RequestTimeout, so the caller
                // cannot tell them apart by the status code.
                statusCode = HttpStatusCode.RequestTimeout;
                ex.ToString();
            }
            catch (Exception ex)
            {
                statusCode = HttpStatusCode.RequestTimeout;
                ex.ToString();
            }
            return statusCode;
        }

        #endregion
    }
}
