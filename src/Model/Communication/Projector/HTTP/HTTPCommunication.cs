/*
 * Uploads a file to a projector with an HTTP POST and reduces the outcome to the integer codes
 * declared here, where 0 is success and every failure is negative. BasicAuthentication is called
 * on the HttpClient before SendHttpRequestULFile, because the header it sets on
 * DefaultRequestHeaders then travels with every later request on that client. The upload blocks
 * the caller until the POST finishes or the token is cancelled.
 */
using System.Net.Http.Headers;
using System.IO;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Net;
using System.Threading.Tasks;
using System.Net.Sockets;

namespace GaldaLix.Model.Communication.Projector.HTTP
{
    class HTTPCommunication
    {
        public const int UPDATE_PJ_RETCODE_RUN_UPDATE = 1;          // 5.1.1 アップデートプログラム起動を、「プロジェクター通信入力」に通知

        /// <summary>
        /// Zero means success and every failure code is negative, so callers can test the sign
        /// alone; the values skip -9, so they do not form a contiguous range.
        /// </summary>
        public const int UPDATE_PJ_RETCODE_OK = 0;                      // 5.5.1 エラー無し
        public const int UPDATE_PJ_RETCODE_NG_CREATE_THREAD = -1;       // 5.5.1 監視スレッドの作成に失敗
        public const int UPDATE_PJ_RETCODE_NG = -2;                     // 5.5.1 NG
        public const int UPDATE_PJ_RETCODE_NG_NETWORK = -3;           // 5.5.1 LAN ERROR
        public const int UPDATE_PJ_RETCODE_NG_FILE_READ = -4;           // 5.5.1 ファイル読込エラー
        public const int UPDATE_PJ_RETCODE_NG_MONITOR_PW = -5;          // 5.5.1 Authentication Error
        public const int UPDATE_PJ_RETCODE_NG_FILE_ALREADY_UPLOAD = -6; // 5.1.1 アップレード用ファイルは、すでにフラッシュROMに書き込まれています。
        public const int UPDATE_PJ_RETCODE_NG_NORESPONS = -7;           // 5.5.1 タイムアウト
        public const int UPDATE_PJ_RETCODE_NG_HTTP_503 = -8;                    //  HTTP 503
        public const int UPDATE_PJ_RETCODE_NG_CANCEL = -10;             // 5.1.3 指定したウェイト時間を超過した。
        public const int UPDATE_PJ_RETCODE_NG_PJ_INTERNAL = -11;        // 5.1.1 パソコンから転送されたプログラムがフラッシュROMに書き込んでいる際に、プロジェクター内部の処理に異常が発生しました。
        public const int UPDATE_PJ_RETCODE_NG_WRITE = -12;              //  5.3.1 プロジェクター内部のバックアップ領域が満杯またはフラッシュROMの書き込み中に異常が発生して、書き込みに失敗しました。
        public const int UPDATE_PJ_RETCODE_NG_WLAN = -13;               //  5.1.3 WLAN Module Not Found
        public const int UPDATE_PJ_RETCODE_NG_CHECK_FILE = -14;         //  5.1.3 File Check Error
        public const int UPDATE_PJ_RETCODE_NG_MAC = -15;                    // 5.1.3 MAC Unavailable
        public const int UPDATE_PJ_RETCODE_NG_SMF_FILE = -16;           // 5.1.3 SMFファイルが無効
        public const int UPDATE_PJ_RETCODE_NG_SMF_RUNNING = -17;        // 5.1.3 SMF 再生中
        public const int UPDATE_PJ_RETCODE_NG_SMF_RECV = -18;           // 5.1.3 SMF送信失敗
        
        private const string NWDL_CTRL_REFERER_URL = "Referer: {0}";



        /// <summary>
        /// ベーシック認証
        /// </summary>
        public static void BasicAuthentication(HttpClient client, string username, string password)
        {
            // A null client returns silently, and no Authorization header is set anywhere.
            if (client == null)
            {
                return;
            }

            try
            {
                // Builds "username:password"; Encoding.ASCII turns each non-ASCII character into
                // '?'. Example: "a" and "b" give "a:b", sent as "Basic YTpi".
                var authArray = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", username, password));
                var auth = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authArray));
                // Setting it on DefaultRequestHeaders replaces any earlier value and applies to
                // every request the client sends afterwards, including the POST in
                // SendHttpRequestULFile.
                client.DefaultRequestHeaders.Authorization = auth;

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// HTTPで送信する。（send file）
        /// </summary>
        /// <param name="cancel">CancellationToken</param>
        /// <param name="loadFilePath">送信ファイル名</param>
        /// <param name="response">受信メッセージ保存先</param>
        /// <returns>0:成功、それ以外は失敗</returns>
        public static int SendHttpRequestULFile(HttpClient httpClient, CancellationToken cancel, string url, string loadFilePath, string contentType, ref HttpResponseMessage response)
        {
            FileStream loadFile = null;
            try
            {
                loadFile = File.OpenRead(loadFilePath);
                // The body is read from the open stream as the request is sent, so the file stays
                // open until the POST ends; it is closed only in finally.
                HttpContent content = new StreamContent(loadFile);
                if (!String.IsNullOrEmpty(contentType))
                {
                    content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                }


                // Wait blocks until the POST finishes. The token is passed to the POST, so a
                // cancelled token ends it and Wait throws AggregateException, which gives
                // NG_CANCEL. Any other faulted POST throws AggregateException and gives NG_NORESPONS.
                Task<HttpResponseMessage> task = httpClient.PostAsync(url, content, cancel);

                // 送信ファイルをすべて送信
                task.Wait();

                // Any non-2xx status is turned into a code and returned at once, leaving response
                // untouched. Example: 401 gives NG_MONITOR_PW (-5), 503 gives NG_HTTP_503 (-8),
                // and an unlisted status such as 404 falls to NG_NETWORK (-3).
                if (!task.Result.IsSuccessStatusCode)
                {
                    int errorCode = UPDATE_PJ_RETCODE_NG;
                    switch (task.Result.StatusCode)
                    {
                        case HttpStatusCode.RequestTimeout:
                            errorCode = UPDATE_PJ_RETCODE_NG_NORESPONS;
                            break;
                        case HttpStatusCode.Unauthorized:
                            errorCode = UPDATE_PJ_RETCODE_NG_MONITOR_PW;
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            errorCode = UPDATE_PJ_RETCODE_NG_HTTP_503;
                            break;
                        case HttpStatusCode.BadRequest:
                            errorCode = UPDATE_PJ_RETCODE_NG_SMF_FILE;
                            break;
                        case HttpStatusCode.Conflict:
                            errorCode = UPDATE_PJ_RETCODE_NG_SMF_RUNNING;
                            break;
                        case HttpStatusCode.InternalServerError:
                            errorCode = UPDATE_PJ_RETCODE_NG_SMF_RECV;
                            break;
                        default:
                            errorCode = UPDATE_PJ_RETCODE_NG_NETWORK;
                            break;
                    }
                    task.Result.Dispose();
                    return errorCode;
                }
                // response is assigned only on success, so after any failure the caller's variable
                // keeps what it held before the call.
                response = task.Result;
            }
            catch (FileNotFoundException)
            {
                // Raised by File.OpenRead before anything is sent; other open failures, such as a
                // missing directory or denied access, reach the general catch and give NG_NETWORK.
                return UPDATE_PJ_RETCODE_NG_CHECK_FILE;
            }
            catch (AggregateException)
            {
                if (cancel.IsCancellationRequested)
                {
                    return UPDATE_PJ_RETCODE_NG_CANCEL;
                }
                return UPDATE_PJ_RETCODE_NG_NORESPONS;
            }
            catch (Exception e)
            {
                e.ToString();
                return UPDATE_PJ_RETCODE_NG_NETWORK;
            }
            finally
            {
                if (loadFile != null)
                {
                    loadFile.Close();
                }
            }
            return UPDATE_PJ_RETCODE_OK;
        }


    }
}
