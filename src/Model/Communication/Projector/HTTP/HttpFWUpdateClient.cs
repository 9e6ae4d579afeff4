/*
 * Drives firmware, configuration and log transfers with a projector and its SMF unit over HTTP,
 * and reports each outcome as an integer HTTPResult code. Every request builds a fresh HttpClient
 * through CreateClient, which also rewrites the shared UserName, Password, AuthType and
 * HostAddress fields for either the projector endpoint or the SMF endpoint on port 49160, so any
 * code that reads HostAddress depends on the most recent CreateClient call. Projector requests go
 * to one CGI path with a query chosen by GetControlUrlParam, pass through SendHttpRequestGet
 * (Basic or Digest authentication under a static lock) and are parsed into status or info objects.
 * The long-running projector operations check the IMType and the projector's identity, then poll
 * getState about once a second and react to each reported state until a final code is chosen,
 * sending Exit to recover when it is not zero. The SMF firmware and Android log operations instead
 * poll their own state endpoints about every twelve seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Communication.Projector.Common;

namespace GaldaLix.Model.Communication.Projector.HTTP
{
    /// <summary>
    /// HTTP通信 プロジェクターFWアップデートクライアント.
    /// </summary>
    class HttpFWUpdateClient
    {
        /// <summary>
        /// Chooses what CreateClient sets up: PjFwUpdate uses the plain host built from Address and
        /// restores the constructor's credentials, while SmfFwUpdate uses the same Address with
        /// port 49160 and switches authentication off. Every request method passes one of these two
        /// values, so the value picked also decides which endpoint the following HostAddress reads
        /// see.
        /// </summary>
        public enum FwUpdateType : int
        {
            /// <summary>プロジェクターFW更新</summary>
            PjFwUpdate   = 0,
            /// <summary>SMF FW更新</summary>
            SmfFwUpdate  = 1,
        }

        /// <summary>
        /// Value of the User-Agent header that CreateClient adds to every client it builds, for
        /// projector and SMF requests alike.
        /// </summary>
        private const string HTTP_USER_AGENT = "Mivolix Projector Management";
        /// <summary>
        /// Longest Basic password kept. The constructor cuts longer ones through
        /// ConvertHttpBasicAuthPassword, so a 20-character password is sent as its first 15
        /// characters, and a 15-character one is sent unchanged.
        /// </summary>
        private const int HTTP_BASIC_AUTHENTICATION_PW_LENGTH = 15;

        /// <summary>
        /// 監視対象プロジェクターメッセージ接続URLフォーマット(ローカルプロジェクター用).
        /// </summary>
        private const string URL_FORMAT_HOST = "http://{0}";

        /// <summary>
        /// URLフォーマット(ディレクトリ).
        /// </summary>
        private const string URL_FORMAT_DIR = "/nwupdate/cgi-bin/nwdownload.dll";
        /// <summary>NWDLアップデートリトライ最大数ー</summary>
        private const int NWDL_UPDATE_RETRY_MAXCOUNT = 3;

        /// <summary>
        /// 監視対象プロジェクターメッセージ接続URLフォーマット(SMF用).
        /// </summary>
        private const string URL_FORMAT_HOST_SMF = "http://{0}:49160";
        /// <summary>
        /// URLフォーマット(SMFディレクトリ).
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_DEVICEINFO = "/smf/deviceinfo";
        /// <summary>
        /// SMF endpoint that receives the firmware image in one upload request, sent as
        /// application/octet-stream by SmfFirmwareUpdateExecution with a thirty-minute client
        /// timeout.
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_FIRMUPLOAD = "/smf/firmupload";
        /// <summary>
        /// Polled before and after the SMF upload. Before it, the parsed state must be NormalEnd or
        /// AbnormalEnd or no upload is made; after it, the wait ends on either of those two states.
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_FIRMUPDATESTATE = "/smf/firmupdatestate";
        /// <summary>
        /// Requested once to start Android log generation. Any successful HTTP reply counts as
        /// accepted; the body is only logged, not parsed.
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_CREATE_ANDROIDLOG = "/smf/create_androidlog";
        /// <summary>
        /// Polled about every twelve seconds by DownloadAndroidLogExecution while the parsed
        /// generation state is Generating.
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_GET_ANDROIDLOGSTATE = "/smf/get_androidlogstate";
        /// <summary>
        /// Downloaded to a timestamped file beside the caller's path once the generation state
        /// turns to Success.
        /// </summary>
        private const string URL_FORMAT_DIR_SMF_DOWNLOAD_ANDROIDLOG = "/smf/download_androidlog";

        /// <summary>
        /// Selects the query string that GetControlUrlParam appends to URL_FORMAT_DIR. GetStatus
        /// and GetProjectorInfo read data, the Change values ask the projector to move to another
        /// state, and Null yields an empty query.
        /// </summary>
        private enum ControlUrlParamID : int
        {
            Null = 0,               /// <summary>設定値差し込みなし</summary>
            GetStatus = 1,          /// <summary>Status取得/summary>
            GetProjectorInfo = 2,   /// <summary>ProjectorInfo取得</summary>
            /// <summary>
            /// Values from here on are implicit and continue from 2, so ChangeDownload is 3 and
            /// ChangeDump is 10. GetControlUrlParam matches by name, so reordering them changes
            /// only the numbers.
            /// </summary>
            ChangeDownload,         /// <summary>→Downloadに遷移</summary>
            ChangeReboot,           /// <summary>→Rebootに遷移</summary>
            ChangeRebootForce,      /// <summary>→Rebootに遷移(Option FORCE)</summary>
            ChangeBackup,           /// <summary>→Firmwareのバックアップを実施</summary>
            ChangeRetry,            /// <summary>→Downloadのリトライを実施</summary>
            ChangeExit,             /// <summary>→Downloadをやめて、Standbyに戻る</summary>
            ChangeExport,           /// <summary>→exportと遷移。</summary>
            ChangeDump,             /// <summary>→dumpと遷移。</summary>
        }
        /// <summary>
        /// Progress callback. FirmwareUpdateExecutionNew calls it with 1 each time a poll first
        /// shows Downloading, and SmfFirmwareUpdateExecution calls it with 1 right after its upload
        /// succeeds. Both check for null before calling.
        /// </summary>
        public delegate void FirmwareUpdateStatusCallback(int resultStatus);

        /// <summary>認証タイプ＃backup</summary>
        private HTTPAuthenticate.Type AuthType;
        /// <summary>
        /// The PjFw copies keep the constructor's credentials. CreateClient clears UserName and
        /// sets AuthType to Non for SMF clients, then restores both from these copies for the next
        /// projector client.
        /// </summary>
        private HTTPAuthenticate.Type PjFwAuthType;
        /// <summary>監視対象プロジェクターメッセージ接続URL(HTTP認証部).backup</summary>
        private string Address = string.Empty;
		/// <summary>
		/// Model code that gates the NW-DL paths through IsFWUpdateNewMethod. It holds -1 until the
		/// constructor stores the caller's value.
		/// </summary>
		private int IMType	= -1;
        /// <summary>監視対象プロジェクターメッセージ認証ユーザ.backup</summary>
        private string UserName = string.Empty;
        private string PjFwUserName = string.Empty;
        /// <summary>監視対象プロジェクターメッセージ認証パスワード.backup</summary>
        private string Password = string.Empty;
        private string PjFwPassword = string.Empty;
        /// <summary>監視対象プロジェクターメッセージ接続URL(HTTPホスト部).backup</summary>
        private string HostAddress = string.Empty;
        /// <summary>
        /// PjFwHostAddress is set once by the constructor. CreateClient rebuilds HostAddress from
        /// Address instead of reading this copy.
        /// </summary>
        private string PjFwHostAddress = string.Empty;
        /// <summary>
        /// Records the type most recently passed to CreateClient.
        /// </summary>
        private HttpFWUpdateClient.FwUpdateType fwUpdateType;

        /// <summary>
        /// Chooses what PJNWDownDLModeWait waits for: a search reply whose IMType lies in the
        /// download-mode range, or, for recovery, one whose IMType lies outside it.
        /// </summary>
        private enum NWDL_ESCVP_WAIT_MODE : int
        {
            WAIT_DLMODE,		/// <summary>DLMODE待ち</summary>
            WAIT_DLMODE_RECOVERY /// <summary>リカバリ完了待ち</summary>
        }
        /// <summary>
        /// NWDL通信にてESCVPでのアップデート時、歩立ち上がり時間用.
        /// </summary>
        private const int NWDL_ESCVP_START_WAIT = 10;

        /// <summary>
        /// NWDL通信にてESCVPでの歩立ち上がりタイムアウト時のリトライ数.
        /// </summary>
        private const int NWDL_ESCVP_TIMEOUT_RETRY = 10;

        /// <summary>
        /// NWDL通信にてSTANDBY待ち時間用.
        /// </summary>
        private const int NWDL_STANDBYWAIT_START_WAIT = 10;

        /// <summary>
        /// NWDL通信にてSTANDBY待ちタイムアウト時間.
        /// </summary>
        private const int NWDL_STANDBYWAIT_TIMEOUT = 5;

        /// <summary>
        /// NWDL通信にてSTANDBY待ちタイムアウト時のリトライ数.
        /// </summary>
        private const int NWDL_STANDBYWAIT_TIMEOUT_RETRY = 12;

        /// <summary>
        /// プロジェクター通信ステータスコードを取得する.
        /// </summary>
        public int HttpPjRetCode { get { return httpPjRetCode; } }

        /// <summary>
        /// Starts as INTERNAL_ERROR. GetProjectorConfigDumpData, GetProjectorInfo and
        /// GetSMFDeviceInfo overwrite it with the code of their last request, so a false return
        /// from them can be paired with the reason in HttpPjRetCode.
        /// </summary>
        private int httpPjRetCode = (int)HTTPResult.INTERNAL_ERROR;

        /// <summary>
        /// Initializeの設定値を使用して通信ライブラリを初期化する.
        /// </summary>
        public HttpFWUpdateClient( HttpFWUpdateClient.FwUpdateType fwUpdateType,
                                   string address,
                                   int imType,
                                   string userName, 
                                   string password,
                                   HTTPAuthenticate.Type authType)
        {
            Initialize();

            // Address stays the bare host. CreateClient formats it into HostAddress,
            // PJNWDownDLModeWait matches it against search results, and it prefixes every log
            // header.
            Address = address;
            IMType = imType;

            // One user name fills both the working field and the PjFw copy. CreateClient later
            // clears UserName for SMF clients and restores it from PjFwUserName.
            PjFwUserName = UserName = userName;
            // Only Basic passwords are truncated; passwords for Digest and other types keep their
            // full length.
            if (authType == HTTPAuthenticate.Type.Basic)
            {
                Password = ConvertHttpBasicAuthPassword(password);
            }
            else
            {
                Password = password;
            }
            // The copy is taken after truncation, so every later projector client CreateClient
            // builds reuses the same 15-character limit.
            PjFwPassword = Password;
            PjFwAuthType = AuthType = authType;

            // Seeds HostAddress with the projector form. Every CreateClient call rewrites it, so
            // it only keeps this value until the first request.
            PjFwHostAddress = HostAddress = string.Format(URL_FORMAT_HOST, address);
        }

        /// <summary>
        /// 個別に持つパラメーターを初期化する.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// HttpClientを生成する.
        /// </summary>
        /// <returns>生成したHttpClient.</returns>
        private HttpClient CreateClient(HttpFWUpdateClient.FwUpdateType setFwUpdateType)
        {
            // Any exception while building the client leaves null here. getProjectorInfo and
            // getSMFDeviceInfo test for null before they use the result.
            HttpClient client = null;

            try
            {
                // The shared credential and host fields are rewritten before the handler is built.
                // Methods that read HostAddress after this call therefore get the endpoint that
                // matches setFwUpdateType, and methods that read it before get the one from the
                // previous call.
                fwUpdateType = setFwUpdateType;
                if ( fwUpdateType == HttpFWUpdateClient.FwUpdateType.PjFwUpdate )
                {
                    // Restores the constructor's credentials, which an earlier SMF client may have
                    // cleared, and rebuilds the host without a port.
                    UserName    = PjFwUserName;
                    Password    = PjFwPassword;
                    AuthType    = PjFwAuthType;
                    HostAddress = string.Format(URL_FORMAT_HOST, Address);
                }
                else
                {
                    // SMF requests go out without credentials. Password is left as it was, but
                    // with AuthType Non the send methods neither add a Basic header nor answer a
                    // Digest challenge.
                    UserName    = string.Empty;
                    AuthType    = HTTPAuthenticate.Type.Non;
                    HostAddress = string.Format(URL_FORMAT_HOST_SMF, Address);
                }

                // Requests go through the system proxy settings that WebRequest.GetSystemWebProxy
                // reports.
                HttpClientHandler httpHandler = new HttpClientHandler()
                {
                    Proxy = System.Net.WebRequest.GetSystemWebProxy()
                };

                client = new HttpClient(httpHandler);

                /* User agent */
                client.DefaultRequestHeaders.Add("User-Agent", HTTP_USER_AGENT);

                /* Cache Control */
                CacheControlHeaderValue cacheHeader = new CacheControlHeaderValue();
                // Sends no-cache on every request, so intermediaries are asked not to answer the
                // repeated state polls from a cache.
                cacheHeader.NoCache = true;
                client.DefaultRequestHeaders.CacheControl = cacheHeader;

                /* With Keep Alive */
                client.DefaultRequestHeaders.ConnectionClose = false;
            }
            catch
            {
                client = null;
            }

            // The caller owns the returned client and disposes it after its request; no client is
            // reused across requests.
            return client;
        }

        /// <summary>
        /// 制御用Paramを実行対象文字列に変換
        /// </summary>
        /// <param name="id">制御用Param</param>
        /// <returns>リクエスト用文字列</returns>
        private string GetControlUrlParam( ControlUrlParamID id )
        {
            string p = "";
            // Returns the query without a leading question mark. Callers join it to URL_FORMAT_DIR
            // with "?", so GetStatus gives URL_FORMAT_DIR?q=getState.
            switch (id)
            {
                case ControlUrlParamID.GetStatus:
                    {
                        p = "q=getState";
                        break;
                    }
                case ControlUrlParamID.GetProjectorInfo:
                    {
                        p = "q=getProjectorInfo";
                        break;
                    }
                case ControlUrlParamID.ChangeDownload:
                    {
                        // This same Download state-change URL also receives the firmware upload in
                        // FirmwareUpdateExecutionNew, and is sent again as a plain GET through
                        // ChangePJState.
                        p = "q=changeState&state=DOWNLOAD";
                        break;
                    }
                case ControlUrlParamID.ChangeReboot:
                    {
                        p = "q=changeState&state=REBOOT";
                        break;
                    }
                case ControlUrlParamID.ChangeRebootForce:
                    {
                        // Sent instead of plain REBOOT when IsFWUpdateAddOptionForced finds a
                        // custom-code difference between the firmware file and the projector.
                        p = "q=changeState&state=REBOOT&option=FORCE";
                        break;
                    }
                case ControlUrlParamID.ChangeBackup:
                    {
                        p = "q=changeState&state=BACKUP";
                        break;
                    }
                case ControlUrlParamID.ChangeRetry:
                    {
                        p = "q=changeState&state=RETRY";
                        break;
                    }
                case ControlUrlParamID.ChangeExit:
                    {
                        p = "q=changeState&state=EXIT";
                        break;
                    }
                case ControlUrlParamID.ChangeExport:
                    {
                        p = "q=changeState&state=EXPORT";
                        break;
                    }
                case ControlUrlParamID.ChangeDump:
                    {
                        // Used only by GetProjectorConfigDumpData, which saves the reply body as
                        // raw bytes.
                        p = "q=changeState&state=DUMP";
                        break;
                    }
                // Null and any unmapped value give an empty query, which leaves a trailing "?"
                // after the directory in the callers' format string.
                case ControlUrlParamID.Null:
                default:
                    {
                        p = "";
                        break;
                    }
            }
            return p;
        }

        /// <summary>
        /// HTTPパスワード長制限を該当していた場合は
        /// 切り詰めを行う.
        /// </summary>
        /// <param name="password">パスワード文字列</param>
        /// <returns>切り詰めを行った文字列</returns>
        private string ConvertHttpBasicAuthPassword(string password)
        {
            // Count() walks the characters through LINQ, so it equals the string length here; a
            // null password throws before the comparison.
            if (password.Count() > HTTP_BASIC_AUTHENTICATION_PW_LENGTH)
            {
                // Keeps the first 15 characters; strings of 15 or fewer come back unchanged.
                password = password.Substring(0, HTTP_BASIC_AUTHENTICATION_PW_LENGTH);
            }
            return password;
        }

        /// <summary>
        /// プロジェクター設定情報を取得する
        /// </summary>
        /// <param name="filePath">ダウンロードファイル保存先パス</param>
        /// <returns>取得結果</returns>
        public bool GetProjectorConfigDumpData(string filePath, CancellationToken token)
        {
            bool result = false;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetProjectorConfigDumpData", this.Address);

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                // Unsupported models return false before any request is sent, and httpPjRetCode
                // keeps its previous value.
                if(!IsFWUpdateNewMethod(this.IMType) )
                {
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].",
                        this.IMType);
                    return result;
                }

                // Read before CreateClient below, so this is whichever endpoint the constructor or
                // the last CreateClient call left in HostAddress.
                string url = this.HostAddress;
                string dir = string.Format("{0}?{1}",
                    URL_FORMAT_DIR,
                    GetControlUrlParam(ControlUrlParamID.ChangeDump));

                HttpClient client = this.CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);
                {
                    byte[] responseData;

                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " - File Download.");

                    // The byte-array overload returns the raw reply body, and an empty array with
                    // a failure code on any error.
                    int resultCode = SendHttpRequestDLFile(client, token, url, dir, out responseData);
                    // Stored even on failure, so HttpPjRetCode shows why a false return happened.
                    this.httpPjRetCode = resultCode;
                    if( resultCode == (int)HTTPResult.SUCCESS )
                    {
                        Tools.DebugLog(
                            logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            " - File Write.");

                        // Written to filePath exactly as given, unlike the Export and Android log
                        // downloads, which add a timestamp to the name. An existing file at that
                        // path is overwritten.
                        System.IO.File.WriteAllBytes(filePath, responseData);
                        result = true;
                    }
                }
                client.Dispose();
            }
            catch (Exception e)
            {
                // Errors from the request, the file write or the client end here and leave result
                // false; the end log still runs.
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder,
                    e);     
            }

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;

        }

        /// <summary>
        /// プロジェクター情報を取得する
        /// </summary>
        /// <param name="outPjInfo">[out]取得結果</param>
        /// <returns>取得結果</returns>
        public bool GetProjectorInfo(out HTTPProjectorInfo outPjInfo)
        {
            bool result = false;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetProjectorInfo", this.Address);

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                // Unsupported models get an empty HTTPProjectorInfo, so the out parameter is
                // assigned on every path.
                if(!IsFWUpdateNewMethod(this.IMType) )
                {
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].",
                        this.IMType);
                    outPjInfo = new HTTPProjectorInfo();
                    return result;
                }

                // A fresh source that is never cancelled, so this request is limited only by the
                // HttpClient timeout.
                CancellationTokenSource getInfoTokenCancel = new CancellationTokenSource();

                int resultCode = getProjectorInfo(getInfoTokenCancel.Token, out outPjInfo);
                // Keeps the raw code, including the INTERNAL_ERROR that getProjectorInfo reports
                // when the body fails to parse.
                this.httpPjRetCode = resultCode;
                if( resultCode == (int)HTTPResult.SUCCESS )
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                outPjInfo = new HTTPProjectorInfo();
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder,
                    e);     
            }

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;

        }

        /// <summary>
        /// プロジェクター情報取得
        /// </summary>
        /// <param name="outPjInfo">[out]プロジェクター情報</param>
        /// <returns>取得結果</returns>
        private int getProjectorInfo(CancellationToken token, out HTTPProjectorInfo outPjInfo)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetProjectorInfo", this.Address);
            // Created before the try so the finally can dispose it. This call also points
            // HostAddress at the projector endpoint that is read below.
            HttpClient client = this.CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);

            try
            {
                // Assigned first so every exit, the null-client return included, leaves a non-null
                // object in the out parameter.
                outPjInfo = new HTTPProjectorInfo();

                if (client == null)
                {
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Initialize Error.");

                    return (int)HTTPResult.INTERNAL_ERROR;
                }

                // Holds the projector endpoint only because CreateClient above has just set it.
                string url = this.HostAddress;
                string dir = string.Format("{0}?{1}",
                    URL_FORMAT_DIR,
                    this.GetControlUrlParam(ControlUrlParamID.GetProjectorInfo));
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                // SUCCESS here means an HTTP 2xx reply whose body was read. Non-2xx replies come
                // back already mapped by ConvertStatusCode, and cancellation comes back as
                // TIMEOUT.
                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                if(resultCode == (int)(HTTPResult.SUCCESS))
                {
                    string strComData = string.Empty;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);

                    /* json解析 */
                    if(!outPjInfo.ParseJsonData(responseString))
                    {
                        Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_ERROR,
                                "[GetProjectorInfo] - Parse Error.");
                        // A reply that does not parse as projector info becomes INTERNAL_ERROR, so
                        // callers handle it like a failed request even though the HTTP exchange
                        // worked.
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                    }
                }
            }
            catch (Exception)
            {
                outPjInfo = new HTTPProjectorInfo();
                // Unexpected exceptions report INITIALIZE_ERROR, the same code ConvertStatusCode
                // uses for unmapped HTTP statuses.
                resultCode = (int)HTTPResult.INITIALIZE_ERROR;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }

        /// <summary>
        /// プロジェクターファームウェア/Config情報取得
        /// </summary>
        /// <param name="resultStateParam">ステータス付加情報</param>
        /// <param name="resultPJDLState">ステータス</param>
        /// <returns>取得結果</returns>
        private int getState(CancellationToken token, ref int resultStateParam, ref HTTPProjectorStatus.ePJDLState resultPJDLState)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            // Both outputs are reset first, so a failure never leaves the caller's previous state
            // or param in place.
            resultPJDLState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
            resultStateParam = -1;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetStatus", Address);
            // Building the projector client also sets HostAddress, which is read just below.
            HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);

            try
            {
                string url = HostAddress;
                string dir = string.Format("{0}?{1}",
                    URL_FORMAT_DIR,
                    GetControlUrlParam(ControlUrlParamID.GetStatus));
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                // Logging sits in its own try so a failure while formatting the log text cannot
                // change the poll result.
                try
                {
                    string strComData = string.Empty;
                    strComData += string.Format("[{0}][{1}]\r\n", url + dir, response.StatusCode);
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);
                }
                catch
                {
                }

                // Turns the outcome into a state the polling loops can switch on: the parsed
                // status and param on success, MonitorPWError for 401, and NetworkError for every
                // other failure, 503 and timeouts included. A body that fails to parse keeps the
                // code SUCCESS but sets the state to Unknown, which the loops treat as their
                // default case.
                if(resultCode == (int)(HTTPResult.SUCCESS))
                {
                    /* json解析 */
                    HTTPProjectorStatus jsonData = new HTTPProjectorStatus();
                    if(!jsonData.ParseJsonData(responseString))
                    {
                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_ERROR,
                            "[GetStatus] - Parse Error.");
                        resultPJDLState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                    }
                    else
                    {
                        resultPJDLState = jsonData.Status;
                        // Param carries the numeric detail that the loops translate into a result
                        // once Error has been seen NWDL_UPDATE_RETRY_MAXCOUNT times.
                        resultStateParam = jsonData.Param;
                    }
                }
                else if(resultCode == (int)HTTPResult.UNAUTHORIZED)
                {
                    resultPJDLState = HTTPProjectorStatus.ePJDLState.ePJDLState_MonitorPWError;
                }
                else
                {
                    resultPJDLState = HTTPProjectorStatus.ePJDLState.ePJDLState_NetworkError;
                }
            }
            catch
            {
                // Any exception resets all three outputs to the same values set at the start of
                // the method.
                resultCode = (int)HTTPResult.INTERNAL_ERROR;
                resultPJDLState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                resultStateParam = -1;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }
        
        /// <summary>
        /// プロジェクター指定ステータス制御
        /// </summary>
        /// <param name="valsaLorChgSt">ステータス制御要求</param>
        /// <returns>制御結果</returns>
        private int ChangePJState( HTTPProjectorStatus.valsaLorChgState valsaLorChgSt, CancellationToken cancelToken, string exportFilePath = "" )
        {
            string logHeadder = string.Format("[{0}]HTTPCommunication.ChangePJState", Address);
            string responseString = "";

            ControlUrlParamID NWDLCtrlId = ControlUrlParamID.Null;
            // Only the six state changes listed below are sent. Any other value returns
            // INTERNAL_ERROR before a client is built.
            switch(valsaLorChgSt)
            {
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Reboot:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeReboot;
                    break;
                }
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_RebootForce:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeRebootForce;
                    break;
                }
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Download:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeDownload;
                    break;
                }
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Retry:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeRetry;
                    break;
                }
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeExit;
                    break;
                }
                case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Export:
                {
                    NWDLCtrlId = ControlUrlParamID.ChangeExport;
                    break;
                }
                default:
                {
                    return (int)HTTPResult.INTERNAL_ERROR;
                }
            }

            try
            {
                // Read before a client is built, so it relies on an earlier projector request
                // having left the projector endpoint in HostAddress.
                string url = this.HostAddress;
                string dir = string.Format("{0}?{1}",
                    URL_FORMAT_DIR,
                    GetControlUrlParam(NWDLCtrlId));

                HttpResponseMessage response = new HttpResponseMessage();
                int resultCode = (int)HTTPResult.INTERNAL_ERROR;


                // Export is handled as a file download. The reply body is written beside
                // exportFilePath with a timestamp suffix, and responseString stays empty.
                if( valsaLorChgSt == HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Export )
                {
                    /* EXPORT要求時はファイルダウンロードに切り替える */
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " - Download Start.");

                    HttpClient client = this.CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);
                    resultCode = SendHttpRequestDLFile(client, cancelToken, url, dir, ref response, exportFilePath);
                    client.Dispose();
                    
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " - Download Fin[{0}].", resultCode);
                }
                else
                {
                    /* プロジェクターイレギュラーの再送用にキャンセルを差し替え */
                    CancellationTokenSource changePJState = new CancellationTokenSource();
                    // This source has no timeout and is never cancelled, so the caller's
                    // cancelToken cannot abort the state-change request; only the HttpClient
                    // timeout can.
                    HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);

                    resultCode = SendHttpRequestGetString(client, changePJState.Token, url, dir, ref response, ref responseString);
                    // Disposed before the response is examined. That is enough because
                    // SendHttpRequestGetString has already read the body into responseString.
                    client.Dispose();

                    try
                    {
                        string strComData = string.Empty;
                        strComData += string.Format("[{0}][{1}]\r\n", url + dir, response.StatusCode);
                        strComData += "-----------------------------------\r\n";
                        strComData += responseString;
                        strComData += "\r\n";
                        strComData += "-----------------------------------\r\n";

                        Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "{0}", strComData);
                    }
                    catch
                    {
                    }
                }

                // Transport and HTTP failures return their mapped code here. A failed Exit still
                // returns SUCCESS, so the recovery Exit in the loops never reports an error of its
                // own.
                if(resultCode != (int)(HTTPResult.SUCCESS))
                {
                    /* Exit要求の時はエラーでもSuccess扱い */
                    if (valsaLorChgSt == HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit)
                    {
                        return (int)HTTPResult.SUCCESS;
                    }
                    return resultCode;
                }

                // Any 2xx reply other than 200, such as 204, is treated as a failed request here.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    /* 通信失敗扱い */
                    return (int)HTTPResult.INTERNAL_ERROR;
                }

                HTTPProjectorStatus.ePJDLState resultState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;

                /* json解析 */
                HTTPProjectorStatus jsonData = new HTTPProjectorStatus();
                // For Export, responseString is empty, but Export maps to SUCCESS below whatever
                // this parse returns.
                if(!jsonData.ParseJsonData(responseString))
                {
                    string strComData = string.Empty;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR, 
                        "[GetStatus] - Parse Error.{0}", 
                        strComData);
                    resultState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                }
                else
                {
                    resultState = jsonData.Status;
                }

                /* ChangeStateのResultは"SUCCESS" = "通信成功"になるので、
                   実行したステータスと結果のステータスで成功/失敗を判定 */ 
                resultCode = (int)HTTPResult.INTERNAL_ERROR;
                // The request was delivered; success now depends on which state the projector
                // reports back for the change that was asked for.
                switch( valsaLorChgSt )
                {
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Reboot:
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_RebootForce:
                    {
                        // Reboot succeeds only if the reply already shows the Reboot state. Error
                        // maps param 8 to PJ_FIRM_RESET_FAIL and every other param, 10 included,
                        // to PJ_FW_DESTROY. Any other reported state leaves INTERNAL_ERROR.
                        if(resultState == HTTPProjectorStatus.ePJDLState.ePJDLState_Reboot)
                        {
                            resultCode = (int)(HTTPResult.SUCCESS);
                        }
                        else if(resultState == HTTPProjectorStatus.ePJDLState.ePJDLState_Error)
                        {
                            if (jsonData.Param == 8)    // 8 : Unable to perform firmware reset
                            {
                                resultCode = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                            }
                            else if (jsonData.Param == 10) // 10 : Possibility to destroy firmware
                            {
                                resultCode = (int)HTTPResult.PJ_FW_DESTROY;
                            }
                            else
                            {
                                resultCode = (int)HTTPResult.PJ_FW_DESTROY;
                            }
                        }
                        break;
                    }
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Download:
                    {
                        // Download counts as accepted whatever state comes back;
                        // FirmwareUpdateExecutionNew then follows its progress by polling.
                        resultCode = (int)(HTTPResult.SUCCESS);
                        break;
                    }
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Retry:
                    {
                        // Retry is reported as INTERNAL_ERROR regardless of the reply.
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                        break;
                    }
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit:
                    {
                        // Exit needs the reply state Exit. A delivered Exit that reports any other
                        // state leaves INTERNAL_ERROR.
                        if(resultState == HTTPProjectorStatus.ePJDLState.ePJDLState_Exit)
                        {
                            resultCode = (int)(HTTPResult.SUCCESS);
                        }
                        break;
                    }
                    case HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Export:
                    {
                        // The export file has already been saved, so Export succeeds regardless of
                        // the parsed state.
                        resultCode = (int)(HTTPResult.SUCCESS);
                        break;
                    }
                    default:
                    {
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                        break;
                    }
                }

                return resultCode;
            }
            catch (OperationCanceledException ex)
            {
                // A cancellation caught here ends as INTERNAL_ERROR through the return below;
                // other exception types go to the caller.
                string eX = ex.ToString();
            }

            return (int)HTTPResult.INTERNAL_ERROR;
        }

        /// <summary>
        /// NW-DL Config情報Get要求
        /// </summary>
        /// <param name="macAddress">プロジェクターMACアドレス比較用文字列</param>
        /// <param name="serialNumber">プロジェクターシリアルNo比較用文字列</param>
        /// <param name="packageNumber">プロジェクターパッケージNo比較用文字列</param>
        /// <param name="filePath">エクスポートを行うファイルパス</param>
        /// <param name="cancelToken">キャンセルトークン</param>
        /// <returns>更新結果</returns>
        public int DownloadConfigExecution( string macAddress, string serialNumber, string packageNumber, string filePath, CancellationToken cancelToken)
        {
            /* 戻り値 */
            int result = (int)(HTTPResult.INTERNAL_ERROR);
            string logHeadder = string.Format("[{0}]HTTPCommunication.DownloadConfig", Address);

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                /* 対象の通信方式チェック */
                if(!IsFWUpdateNewMethod(this.IMType) )
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].", this.IMType);

                    result = (int)HTTPResult.INTERNAL_ERROR;
                    // Both precondition failures throw a bare exception, so the catch below logs
                    // it and the method returns the code already in result: INTERNAL_ERROR for an
                    // unsupported model, or the identity check's code.
                    throw new System.Exception();
                }

                /* MACチェック */
                result = this.PJCheckMacAddressSerialNumber(macAddress, serialNumber, packageNumber, cancelToken);
                // Every identity failure, such as PJ_NOT_MATCH_MACADDRESS, a request failure or
                // CNACEL_FW_UPDATE, reaches the caller unchanged through the throw and the catch.
                if (result != (int)HTTPResult.SUCCESS)
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - MacAddress Error.");

                    throw new System.Exception();
                }

                /* TOP画面の状態チェック
                 * STANDBY or IDLING_NO_FIRMだけ許容する */
                CancellationTokenSource getLocalStateToken = new CancellationTokenSource();
                int getLocalStateParam = -1;
                HTTPProjectorStatus.ePJDLState getLocalState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                // This first state read uses its own token that is never cancelled, so a
                // cancellation already requested is only noticed inside the loop.
                this.getState(getLocalStateToken.Token, ref getLocalStateParam, ref getLocalState);
                // Only Standby and IdlingNoFirm let the export start. Any other state returns at
                // once and skips the end log: NetworkError as TIMEOUT, MonitorPWError as
                // UNAUTHORIZED, and every other state, Unknown included, as PJ_FW_DESTROY.
                switch(getLocalState)
                {
                    case HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby:
                    case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoFirm:
                    {
                        break;
                    }

                    default:
                    {
                        result = (int)HTTPResult.PJ_FW_DESTROY;
                        if(getLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_NetworkError)
                        {
                            result = (int)HTTPResult.TIMEOUT;
                        }
                        else if(getLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_MonitorPWError)
                        {
                            result = (int)HTTPResult.UNAUTHORIZED;
                        }

                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_ERROR,
                            " - Status Error [{0}].",
                            result);

                        return result;
                    }
                }

                // monitorState is refreshed on every pass except those with isRetry set, which
                // reuse the state from the previous poll.
                HTTPProjectorStatus.ePJDLState monitorState = HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby;
                int stateParam = -1;
                int resultCode = (int)HTTPResult.INTERNAL_ERROR;
                // Counts Error states seen. When it reaches NWDL_UPDATE_RETRY_MAXCOUNT, which is
                // 3, the loop stops and stateParam is mapped to the result.
                int errCnt = 0;
                // waitFlag marks that retryCount now holds the final code; the next pass that
                // checks it leaves the loop instead of polling.
                bool waitFlag = false;
                // isRetry makes the next pass skip both the one-second sleep and the poll, so the
                // Export case runs again with the same state after a 503.
                bool isRetry = false;
                // retryCount holds the HTTPResult code this method will return. A value of 0 ends
                // the loop without a recovery Exit.
                int retryCount = 0;

                Tools.DebugLog(logHeadder,
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    "- Loop Start.");

                // ダウンロードモードに移行し、設定情報のエクスポートを行う
                while (true)
                {
                    // While isRetry stays set, the waitFlag check below is skipped as well, so the
                    // same state's case runs again on every pass until a later export succeeds and
                    // clears it.
                    if (isRetry == true)
                    {
                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "- skip getState(HTTP Status 503).");

                        // 直前のステータス取得コマンドで期待値外の値だった場合(503)はスキップ
                    }
                    else
                    {
                        // One second between polls; together with the request time, each pass
                        // takes at least a second.
                        Thread.Sleep(1000);

                        if (waitFlag)
                        {
                            // A zero retryCount leaves the loop directly. Any other value first
                            // sends Exit to take the projector out of the download flow; Exit's
                            // own result only goes to the log.
                            if (retryCount == 0)
                            {
                                break;
                            }
                            else
                            {
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- Recovery PJStatus.");

                                // 強制終了
                                resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                                // 無視して、処理を続行
                                break;
                            }
                        }

                        // A 503 goes straight back to the sleep and poll without running the
                        // switch, so a busy projector is simply asked again. The NetworkError
                        // state that getState reports for it is not acted on.
                        if(getState(cancelToken, ref stateParam, ref monitorState) == (int)(HTTPResult.SERVICE_UNAVAILABLE))
                        {
                            continue;
                        }

                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "- getState[{0}]", monitorState.ToString());
                    }

                    // Each pass handles the state the projector reported. Cases that set waitFlag
                    // end the loop on the next pass; cases that only break keep it polling.
                    switch (monitorState)
                    {
                        case HTTPProjectorStatus.ePJDLState.ePJDLState_MonitorPWError:
                        {
                            // In every terminal case, cancellation is checked first, so a
                            // cancelled run reports CNACEL_FW_UPDATE rather than the error that
                            // was seen.
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                            }
                            else
                            {
                                retryCount = (int)(HTTPResult.UNAUTHORIZED);
                                waitFlag = true;
                            }
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_NetworkError:
                        {
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                            }
                            else
                            {
                                retryCount = (int)(HTTPResult.TIMEOUT);
                                waitFlag = true;
                            }
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby:
                        {
                            // The config export always sends plain Reboot; only
                            // FirmwareUpdateExecutionNew can choose the forced variant.
                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Reboot, cancelToken);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Reboot] result[{0}]", resultCode);

                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                                break;
                            }
                            else if ( resultCode != (int)HTTPResult.SUCCESS)
                            {
                                // The known failure codes are passed through. Anything else, such
                                // as SERVICE_UNAVAILABLE or the INTERNAL_ERROR for an unexpected
                                // reply state, ends as INTERNAL_ERROR.
                                if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                {
                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                }
                                else if (resultCode == (int)HTTPResult.TIMEOUT)
                                {
                                    retryCount = (int)HTTPResult.TIMEOUT;
                                }
                                else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                {
                                    retryCount = (int)HTTPResult.UNAUTHORIZED;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FIRM_RESET_FAIL)
                                {
                                    retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FW_DESTROY)
                                {
                                    retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                }
                                else
                                {
                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                }
                                waitFlag = true;
                                break;
                            }


                            // Reboot TopのDLMODE  Wait
                            bool bWait = this.PJNWDownDLModeWait(NWDL_ESCVP_WAIT_MODE.WAIT_DLMODE);
                            // PJNWDownDLModeWait takes at least ten seconds and up to ten
                            // searches, and cancellation is only checked after it returns. When it
                            // sees download mode, the case just breaks and the loop goes on with
                            // the next poll.
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                                break;
                            }
                            else if (!bWait)
                            {
                                retryCount = (int)HTTPResult.TIMEOUT;
                                waitFlag = true;
                                break;
                            }
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Reboot:
                        {
                            // A poll that itself shows Reboot, rather than the reply to a reboot
                            // request, ends the run with INTERNAL_ERROR.
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                                break;
                            }
                            retryCount = (int)HTTPResult.INTERNAL_ERROR;
                            waitFlag = true;
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoFirm:
                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoImport:
                        {
                            // 設定情報をファイルへエクスポートする
                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Export, cancelToken, filePath);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Export] result[{0}]", resultCode);

                            // On a 503, the export first waits 30 seconds and then runs this case
                            // again through isRetry, unless cancellation arrived during the wait.
                            // The other codes are passed through or mapped as below and end the
                            // loop.
                            if (resultCode != (int)HTTPResult.SUCCESS)
                            {
                                if (resultCode == (int)HTTPResult.SERVICE_UNAVAILABLE)
                                {
                                    Thread.Sleep(30000);
                                }

                                if (cancelToken.IsCancellationRequested)
                                {
                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                    waitFlag = true;
                                    break;
                                }
                                else if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                {
                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                }
                                else if (resultCode == (int)HTTPResult.PARSE_ERROR)
                                {
                                    retryCount = (int)HTTPResult.PARSE_ERROR;
                                }
                                else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                {
                                    retryCount = (int)HTTPResult.UNAUTHORIZED;
                                }
                                else if (resultCode == (int)HTTPResult.TIMEOUT_TO_REBOOT)
                                {
                                    // TIMEOUT_TO_REBOOT reaches the caller as INTERNAL_ERROR.
                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                }
                                else if (resultCode == (int)HTTPResult.SERVICE_UNAVAILABLE)
                                {
                                    isRetry = true;
                                    break;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FW_DESTROY)
                                {
                                    retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY)
                                {
                                    retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FIRM_RESET_FAIL)
                                {
                                    retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                }
                                else if (resultCode == (int)HTTPResult.PJ_FW_NOT_EXIST)
                                {
                                    retryCount = (int)HTTPResult.PJ_FW_NOT_EXIST;
                                }
                                else
                                {
                                    // Codes not listed above, TIMEOUT included, end as
                                    // INITIALIZE_ERROR.
                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                }

                                waitFlag = true;
                                break;
                            }

                            // A saved export does not end the loop. Polling goes on until a state
                            // such as IdlingExport or Finished supplies the final code.
                            isRetry = false;
                            break;
                        }

                        // Transfer states only keep the loop polling; no time limit applies while
                        // they last.
                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Uploading:
                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Downloading:
                        {
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoExport:
                        {
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                                break;
                            }

                            // リトライするために終了させる
                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                            // After Exit, IdlingNoExport ends the run with PARSE_ERROR, and the
                            // waitFlag pass sends a second Exit because that code is not zero.
                            retryCount = (int)HTTPResult.PARSE_ERROR;
                            waitFlag = true;
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingExport:
                        {
                            // IdlingExport ends the export. Exit is sent and SUCCESS is returned
                            // whether or not the Exit worked.
                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                            retryCount = (int)HTTPResult.SUCCESS;
                            waitFlag = true;
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Error:
                        {
                            // Example: Error on three polls gives errCnt 1, 2 and 3. The first two
                            // passes send Exit and wait for standby; the third sends Exit and ends
                            // with the code for stateParam, so param 4 gives
                            // PJ_FW_FINISHED_ABNORMALY and param 8 gives PJ_FIRM_RESET_FAIL.
                            errCnt++;
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ErrorStateCount[{0}]", errCnt);

                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]",resultCode);

                            if (errCnt >= NWDL_UPDATE_RETRY_MAXCOUNT)
                            {
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- Error Retry Over ErrorStateCount[{0}]", errCnt);

                                if (cancelToken.IsCancellationRequested)
                                {
                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                    waitFlag = true;
                                    break;
                                }
                                else
                                {
                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                    // stateParam comes from the most recent poll. Params 1 to 3,
                                    // 5, 6, 9 and 10 map to PJ_FW_DESTROY, 4 and 7 to
                                    // PJ_FW_FINISHED_ABNORMALY, 8 to PJ_FIRM_RESET_FAIL, and 11 or
                                    // any other value to INTERNAL_ERROR.
                                    if (stateParam == 1)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 2)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 3)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 4)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                    }
                                    else if (stateParam == 5)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 6)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 7)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                    }
                                    else if (stateParam == 8)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                    }
                                    else if (stateParam == 9)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 10)
                                    {
                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                    }
                                    else if (stateParam == 11)
                                    {
                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                    }
                                    else
                                    {
                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                    }

                                    waitFlag = true;
                                    break;
                                }
                            }
                            else
                            {
                                // 前回エラーで、STANDBY以降に戻るまで待つ
                                this.PJStandbyModeWait(cancelToken);
                            }
                            // Below the limit, the pass blocks in PJStandbyModeWait for ten to
                            // about seventy seconds plus request time, ignores its result, and the
                            // loop then polls again.
                            break;
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Finished:
                        {
                            // キャンセルを受けてても、アップした後の処理として完了を目指してみる
                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                            // A failed Exit here gives CNACEL_FW_UPDATE if cancellation was
                            // requested, otherwise its own mapped code; a successful Exit ends the
                            // run with SUCCESS.
                            if (resultCode != (int)(HTTPResult.SUCCESS))
                            {
                                if (cancelToken.IsCancellationRequested)
                                {
                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                    waitFlag = true;
                                    break;
                                }
                                else if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                {
                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                }
                                else if (resultCode == (int)HTTPResult.TIMEOUT)
                                {
                                    retryCount = (int)HTTPResult.TIMEOUT;
                                }
                                else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                {
                                    retryCount = (int)HTTPResult.UNAUTHORIZED;
                                }
                                else
                                {
                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                }

                                waitFlag = true;
                                break;
                            }
                            else
                            {
                                retryCount = (int)HTTPResult.SUCCESS;
                                waitFlag = true;
                                break;
                            }
                        }

                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Exit:
                        {
                            // A poll that shows Exit ends the run with INTERNAL_ERROR, or
                            // CNACEL_FW_UPDATE if cancellation was requested.
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                                break;
                            }
                            retryCount = (int)HTTPResult.INTERNAL_ERROR;
                            waitFlag = true;
                            break;
                        }
                        
                        // Unknown and any other state not listed, including a status body that
                        // failed to parse, end the run with INTERNAL_ERROR.
                        default:
                        {
                            if (cancelToken.IsCancellationRequested)
                            {
                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                waitFlag = true;
                            }
                            else
                            {
                                retryCount = (int)(HTTPResult.INTERNAL_ERROR);
                                waitFlag = true;
                            }
                            break;
                        }
                    }
                }
                Tools.DebugLog(logHeadder,
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    "- Loop End.");

                // Reached only by leaving the loop, so the result is the last code stored in
                // retryCount.
                result = retryCount;
            }
            catch (Exception e)
            {
                // Reached by the deliberate throws above and by unexpected errors. result keeps
                // whatever it held at that moment.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, e);
            }

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;
        }

        /// <summary>
        /// NW-DL Android List情報Get要求
        /// </summary>
        /// <param name="macAddress">プロジェクターMACアドレス比較用文字列</param>
        /// <param name="serialNumber">プロジェクターシリアルNo比較用文字列</param>
        /// <param name="packageNumber">プロジェクターパッケージNo比較用文字列</param>
        /// <param name="filePath">エクスポートを行うファイルパス</param>
        /// <param name="cancelToken">キャンセルトークン</param>
        /// <returns>更新結果</returns>
        public int DownloadAndroidLogExecution(string macAddress, string serialNumber, string packageNumber, string filePath, CancellationToken cancelToken)
        {
            /* 戻り値 */
            int result = (int)(HTTPResult.INTERNAL_ERROR);
            string logHeadder = string.Format("[{0}]HTTPCommunication.DownloadAndroidLog", Address);

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");
            try
            {
                /* 対象の通信方式チェック */
                if(!IsFWUpdateNewMethod(this.IMType) )
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].", this.IMType);

                    result = (int)HTTPResult.INTERNAL_ERROR;
                    // Same throw-to-catch pattern as the other entry points: result keeps
                    // INTERNAL_ERROR or the identity check's code.
                    throw new System.Exception();
                }

                /* MACチェック */
                result = PJCheckMacAddressSerialNumber(macAddress, serialNumber, packageNumber, cancelToken);
                // The identity check uses the projector endpoint even though the log comes from
                // the SMF endpoint; the next request switches HostAddress to SMF.
                if (result != (int)HTTPResult.SUCCESS)
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - MacAddress Error.");

                    throw new System.Exception();
                }

                // waitResult collects the outcome of the create-and-wait phase. Only SUCCESS lets
                // the download run.
                int waitResult = (int)HTTPResult.SUCCESS;

                int createResult = (int)HTTPResult.INTERNAL_ERROR;
                HTTPSMFDeviceStatus.eSmfCreateAndroidLogState createState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                // Starts generation. Building its client also points HostAddress at the SMF
                // endpoint that the download below reads.
                createResult = this.SmfCreateAndroidLog(cancelToken, ref createState);

                if (createResult != (int)HTTPResult.SUCCESS)
                {
                    /* 生成指示失敗の場合は処理を中止 */
                    waitResult = (int)HTTPResult.INTERNAL_ERROR;
                }
                else if (cancelToken.IsCancellationRequested)
                {
                    waitResult = (int)HTTPResult.CNACEL_FW_UPDATE;
                }
                else
                {
                    // loopCount goes 0, 1 … 11 and back to -1, one second per pass, and the state
                    // is fetched only when it is 0. The first poll comes about one second after
                    // the create request and later ones about every 12 seconds.
                    int loopCount = -1;

                    // The wait has no time limit. It runs until the state leaves Generating, a
                    // poll fails, or cancellation is requested.
                    while (true)
                    {
                        // Cancellation is checked every second, not only on the passes that poll.
                        if (cancelToken.IsCancellationRequested)
                        {
                            waitResult = (int)HTTPResult.CNACEL_FW_UPDATE;
                            break;
                        }

                        Thread.Sleep(1000);

                        loopCount++;

                        if (0 < loopCount)
                        {
                            if (10 < loopCount)
                            {
                                loopCount = -1;
                            }
                        }
                        else
                        {
                            // Reset to Fail before each poll, so a failed request cannot leave an
                            // older state behind.
                            createState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                            createResult = this.SmfCreateAndroidLogState(cancelToken, ref createState);

                            if (createResult != (int)HTTPResult.SUCCESS)
                            {
                                /* 生成指示成否要求失敗の場合は処理を中止 */
                                waitResult = (int)HTTPResult.INTERNAL_ERROR;
                                break;
                            }

                            /* 生成指示成否情報Get */

                            if (createState != HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Generating)
                            {
                                // 生成中以外は、ステータスの確認を終了する。
                                break;
                            }
                        }
                    }

                    // Any state other than Generating ends the wait, but only Success counts; Fail
                    // or an unknown state gives INTERNAL_ERROR and no download.
                    if (waitResult == (int)HTTPResult.SUCCESS)
                    {
                        if (createState == HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Success)
                        {
                            waitResult = (int)(HTTPResult.SUCCESS);
                        }
                        else
                        {
                            waitResult = (int)HTTPResult.INTERNAL_ERROR;
                        }
                    }
                }

                if (waitResult == (int)HTTPResult.SUCCESS)
                {
                    // HostAddress still holds the SMF endpoint set by the last
                    // SmfCreateAndroidLogState call.
                    string url = this.HostAddress;
                    string dir = URL_FORMAT_DIR_SMF_DOWNLOAD_ANDROIDLOG;

                    HttpResponseMessage response = new HttpResponseMessage();

                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " - Download Start.");

                    HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);
                    // The file is written beside filePath with a _yyyyMMddHHmmss suffix. A
                    // non-cancellation exception is retried up to five times, ten seconds apart.
                    waitResult = SendHttpRequestDLFile(client, cancelToken, url, dir, ref response, filePath);
                    client.Dispose();

                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        " - Download Fin[{0}].", waitResult);

                    // After a failed download, response keeps the status of new
                    // HttpResponseMessage(), which is 200. The check then passes, and the failure
                    // code in waitResult becomes the result.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        /* 通信失敗扱い */
                        return (int)HTTPResult.INTERNAL_ERROR;
                    }
                }

                // SUCCESS only when creation, waiting and download all succeeded; otherwise the
                // code of the step that failed.
                result = waitResult;
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, e);
            }

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;
        }

        /// <summary>
        /// NW-DL ダウンロードモード通知待ち/回復待ち指示対応
        /// </summary>
        /// <param name="waitMode">待ちモード</param>
        /// <returns>DLMODE通知結果</returns>
        private bool PJNWDownDLModeWait(NWDL_ESCVP_WAIT_MODE waitMode)
        {
            string logHeadder = string.Format("[{0}]HTTPCommunication.PJNWDownDLModeWait[{1}]", Address, waitMode.ToString());
            bool result = false;
            int count = 0;
            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            // 立ち上がりへ処理を戻すまで１０秒待機
            Thread.Sleep(NWDL_ESCVP_START_WAIT * 1000);

            // A unicast ESCVPnet search aimed only at this projector's Address, reused for every
            // attempt.
            SearchData dataUnicast = new SearchData();
            dataUnicast.Kind = SearchKind.Unicast;
            dataUnicast.Protocol = ProjectorProtocol.ESCVPnet;
            dataUnicast.IPAddrList.Add(this.Address);

            result = false;
            count = 0;
            // Up to NWDL_ESCVP_TIMEOUT_RETRY (10) searches, with one second after each miss. With
            // no match the wait lasts about 10 s plus ten rounds of search time plus 1 s each.
            while (true)
            {
                if (count >= NWDL_ESCVP_TIMEOUT_RETRY)
                {
                    break;
                }

                // Each attempt runs as a function on a worker thread. It subscribes to results,
                // starts the search and blocks until the handler marks the search as ended.
                Func<bool> task = () =>
                {
                    bool IsSearchEnd = false;
                    bool isFound = false;

                    // Called for each search result; it writes the captured IsSearchEnd and
                    // isFound flags that the wait loop below reads.
                    SearchParam.SearchResultDelegate searchResultDelegate = new SearchParam.SearchResultDelegate((SearchResult Data) =>
                    {
                        switch (Data.Status)
                        {
                            case SearchResult.SearchStatus.Found:
                                {
                                    // Only replies for this protocol and this exact address count;
                                    // other projectors that answer are ignored.
                                    if ((Data.ResultData.Protocol == ProjectorProtocol.ESCVPnet)
                                    && (this.Address.Equals(Data.ResultData.IpAddress)))
                                    {
                                        // A match sets isFound and leaves the switch without
                                        // setting IsSearchEnd, so the attempt still waits for the
                                        // End result. A reply from this address that is not in the
                                        // wanted mode ends the attempt at once with isFound false.
                                        if ( waitMode == NWDL_ESCVP_WAIT_MODE.WAIT_DLMODE )
                                        {
                                            // Download mode means the reported IMType lies between
                                            // 70 and 79.
                                            if( HttpFWUpdateClient.IsFWUpdateProjectorStatusDownloadMode(Data.ResultDataESCVPnet.IMType) )
                                            {
                                                isFound = true;
                                                break;
                                            }
                                        }
                                        else if ( waitMode == NWDL_ESCVP_WAIT_MODE.WAIT_DLMODE_RECOVERY )
                                        {
                                            // Recovery is the reverse: any reported IMType outside
                                            // 70 to 79.
                                            if( HttpFWUpdateClient.IsFWUpdateProjectorStatusDownloadMode(Data.ResultDataESCVPnet.IMType) == false )
                                            {
                                                isFound = true;
                                                break;
                                            }
                                        }

                                        IsSearchEnd = true;
                                    }
                                    break;
                                }
                            case SearchResult.SearchStatus.End:
                                {
                                    IsSearchEnd = true;
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    });

                    SearchParam searchParam = new SearchParam();
                    searchParam.SearchList.Add(dataUnicast);
                    searchParam.SearchResultEvent += searchResultDelegate;

                    // The handler is attached before the search starts, so results that arrive
                    // early are still seen.
                    MonitorEngine.Engine.Communication.SearchProjector(searchParam);

                    // Checked every 500 ms with no time limit of its own; the attempt ends only
                    // when the handler sets IsSearchEnd.
                    while (IsSearchEnd == false)
                    {
                        Thread.Sleep(500);
                    }

                    bool ret = isFound;
                    searchParam.SearchCancel();
                    return ret;
                };

                try
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        "- Search [{0}]", count);

                    // Task.Run followed by Wait keeps this thread blocked for the whole attempt.
                    Task<bool> _task = Task.Run(task);
                    _task.Wait();
                    if (_task.Result == true)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        // 結果エラーの場合は１秒開けて、リトライ
                        Thread.Sleep(1000);
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // A cancellation stops all further attempts and reports not found.
                    string eX = ex.ToString();
                    result = false;
                    break;
                }
                count++;
            }
            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;
        }
    
        /// <summary>
        /// NW-DL リカバリ完了通知待ち指示対応
        /// </summary>
        public bool PJNWDownDLModeRecoveryWait()
        {
            // Public entry for the recovery direction: true once a search sees this projector with
            // an IMType outside 70 to 79.
            return this.PJNWDownDLModeWait(NWDL_ESCVP_WAIT_MODE.WAIT_DLMODE_RECOVERY);
        }

        /// <summary>
        /// NW-DL スタンバイモード待ち指示対応
        /// </summary>
        /// <param name="cancelToken">処理キャンセルトークン情報</param>
        private bool PJStandbyModeWait(CancellationToken cancelToken)
        {
            bool standbyResult = false;
            int count = 0;

            // 取得を開始するまで１０秒待機
            Thread.Sleep(NWDL_STANDBYWAIT_START_WAIT * 1000);

            // A cancellation seen after the initial wait returns true without polling. The loops
            // that call this method discard its value.
            if (cancelToken.IsCancellationRequested)
            {
                return true;
            }

            standbyResult = false;
            // Up to NWDL_STANDBYWAIT_TIMEOUT_RETRY (12) polls, five seconds apart. With the
            // ten-second start, it gives up after about 70 seconds plus request time.
            for (count = 0; count < NWDL_STANDBYWAIT_TIMEOUT_RETRY; count++)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }

                // 状態を取得する
                CancellationTokenSource getLocalStateToken = new CancellationTokenSource();
                int getLocalStateParam = -1;
                HTTPProjectorStatus.ePJDLState getLocalState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                // Each poll gets a fresh token that is never cancelled; cancelToken is only
                // checked between polls.
                this.getState(getLocalStateToken.Token, ref getLocalStateParam, ref getLocalState);

                // Standby or IdlingNoFirm counts as back, the same two states the entry points
                // accept before they start.
                if (getLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby
                || getLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoFirm)
                {
                    standbyResult = true;
                    break;
                }
                Thread.Sleep(5000);
            }
            return standbyResult;
        }

        
        /// <summary>
        /// NW-DL 事前チェック MACアドレス recv
        /// </summary>
        /// <param name="macAddress">指定MACアドレス文字列</param>
        /// <returns>処理結果</returns>
        private int PJCheckMacAddressSerialNumber(string macAddress, string serialNumber, string packageNumber, CancellationToken cancelToken)
        {

            int result = (int)HTTPResult.INTERNAL_ERROR;
            bool getMacResult = false;
            // Only one attempt, so the five-second wait after a failed request just delays the
            // failure return.
            const int macCheckRetryCount = (1);
            const int macCheckWaitTime = (5000);
            for (int i = 0; i < macCheckRetryCount; i++)
            {
                /* プロジェクター情報取得 */
                HTTPProjectorInfo serverInfo = null;
                // Cancels itself after 10,000 ms, which limits this info request apart from
                // cancelToken.
                CancellationTokenSource getInfoTokenCancel = new CancellationTokenSource(10000);
                result = this.getProjectorInfo(getInfoTokenCancel.Token, out serverInfo);
                
                // cancelToken is only checked after the request returns, and it overrides whatever
                // the request produced.
                if(cancelToken.IsCancellationRequested)
                {
                    result = (int)HTTPResult.CNACEL_FW_UPDATE;
                    break;
                }

                if (result == (int)HTTPResult.SUCCESS)
                {
                    // An empty packageNumber selects the MAC comparison, which upper-cases both
                    // sides so lower-case input still matches. Otherwise the projector's serial
                    // number is compared.
                    if (string.IsNullOrEmpty(packageNumber))
                    {
                        /* Mac Address比較 */
                        if (serverInfo.Mac.ToUpper().Equals("000000000000"))
                        {
                            /* Lan Macが取れない情報通信機を想定した場合に、
                             * "000000000000" = ほぼ間違いなくLANモジュールのターゲット機種指定ミス */
                            getMacResult = true;
                            break;
                        }
                        else if (serverInfo.Mac.ToUpper().Equals(macAddress.ToUpper()))
                        {
                            getMacResult = true;
                            break;
                        }
                        else
                        {
                            getMacResult = false;
                            // A mismatch, whether of MAC or of serial, reports
                            // PJ_NOT_MATCH_MACADDRESS.
                            result = (int)HTTPResult.PJ_NOT_MATCH_MACADDRESS;
                            break;
                        }
                    }
                    else
                    {
                        /* Serial Number比較 */
                        try
                        {
                            // Serial numbers must match exactly, including case. A missing serial
                            // from the projector makes Equals throw, and the catch reports a
                            // mismatch.
                            string pjserial = serverInfo.Serial;
                            string setserial = serialNumber;
                            if (pjserial.Equals(setserial))
                            {
                                getMacResult = true;
                            }
                            else
                            {
                                getMacResult = false;
                                result = (int)HTTPResult.PJ_NOT_MATCH_MACADDRESS;
                            }
                        }
                        catch
                        {
                            getMacResult = false;
                            result = (int)HTTPResult.PJ_NOT_MATCH_MACADDRESS;
                        }
                    }
                    // Any successful request ends the loop with its comparison result; only a
                    // failed request reaches the wait.
                    break;
                }

                Thread.Sleep(macCheckWaitTime);
            }
            // Returns SUCCESS on a match, the request's failure code, PJ_NOT_MATCH_MACADDRESS, or
            // CNACEL_FW_UPDATE.
            return result;
        }


        /// <summary>
        /// NW-DL FWアップデートを実行する.
        /// </summary>
        /// <param name="macAddress">プロジェクターMACアドレス比較用文字列</param>
        /// <param name="serialNumber">プロジェクターシリアルNo比較用文字列</param>
        /// <param name="cancelToken">処理キャンセルトークン情報</param>
        /// <param name="callback">更新進行結果結果</param>
        /// <returns>更新結果</returns>
        public int FirmwareUpdateExecution(   string macAddress,
                                              string serialNumber,
                                              string packageNumber,
                                              string filePath,
                                              FWFileKind fileKind,
                                              CancellationToken cancelToken,
                                              FirmwareUpdateStatusCallback callback )
        {
            // FAILED is returned only for a fileKind with no branch below.
            int result = (int)(HTTPResult.FAILED);

            // Firmware files need a model that passes IsFWUpdateNewMethod. Config files go to the
            // same flow without that check here, though FirmwareUpdateExecutionNew repeats it. SMF
            // firmware takes the SMF flow.
            if( fileKind == FWFileKind.FWFile )
            {
                /* FWファイルの場合 */
                if (IsFWUpdateNewMethod(this.IMType))
                {
                    // NWDL更新
                    result = FirmwareUpdateExecutionNew(macAddress, serialNumber, packageNumber, filePath, cancelToken, callback);
                }
                else
                {
                    result = (int)HTTPResult.INTERNAL_ERROR;
                }
            }
            else if( fileKind == FWFileKind.PJConfigFile )
            {
                /* Configファイルの場合 */
                result = FirmwareUpdateExecutionNew(macAddress, serialNumber, packageNumber, filePath, cancelToken, callback);
            }
            else if( fileKind == FWFileKind.SmfFwFile )
            {
                /* SMFFWファイルの場合 */
                result = SmfFirmwareUpdateExecution(macAddress, serialNumber, packageNumber, filePath, cancelToken, callback);
            }

            return result;
        }

        /// <summary>
        /// 新方式NW-DL FWファイル指定アップデートを実行する.
        /// </summary>
        /// <param name="macAddress">プロジェクターMACアドレス比較用文字列</param>
        /// <param name="serialNumber">プロジェクターシリアルNo比較用文字列</param>
        /// <param name="filePath">NW-DLにて使用するfirmware fileパス</param>
        /// <param name="cancelToken">処理キャンセルトークン情報</param>
        /// <param name="callback">更新状況返却コールバック情報</param>
        /// <returns>更新結果</returns>
        private int FirmwareUpdateExecutionNew(string macAddress, string serialNumber, string packageNumber, string filePath, CancellationToken cancelToken, FirmwareUpdateStatusCallback callback)
        {
            int result = (int)(HTTPResult.INTERNAL_ERROR);
            string logHeadder = string.Format("[{0}]HTTPCommunication.FirmwareUpdate", Address);

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                /* 対象の通信方式チェック */
                if (!IsFWUpdateNewMethod(this.IMType))
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].", this.IMType);

                    result = (int)HTTPResult.INTERNAL_ERROR;
                    // The throw hands control to the catch below, which logs it; the method then
                    // returns the INTERNAL_ERROR just stored.
                    throw new System.Exception();
                }
                // The identity check comes first, so a wrong projector is rejected before any
                // state is read or any file is analysed.
                result = this.PJCheckMacAddressSerialNumber(macAddress, serialNumber, packageNumber, cancelToken);
                if (result != (int)HTTPResult.SUCCESS)
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - MacAddress Error.");

                    throw new System.Exception();
                }

                /* プロジェクター状態取得 */
                CancellationTokenSource getInfoTokenCancel = new CancellationTokenSource();
                int getLocalStateParam = -1;
                HTTPProjectorStatus.ePJDLState IgetLocalState = HTTPProjectorStatus.ePJDLState.ePJDLState_Unknwon;
                // One state read, with a token that is never cancelled, decides whether the update
                // may start; the early-return mapping matches DownloadConfigExecution.
                this.getState(getInfoTokenCancel.Token, ref getLocalStateParam, ref IgetLocalState);
                switch (IgetLocalState)
                {
                    case HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby:
                    case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoFirm:
                        {
                            /* プロジェクター情報取得 */
                            HTTPProjectorInfo serverInfo = null;
                            // Uses the public GetProjectorInfo, so httpPjRetCode is updated here.
                            // Its Serial, Custom and Package fields feed
                            // IsFWUpdateAddOptionForced.
                            if (!this.GetProjectorInfo(out serverInfo))
                            {
                                result = (int)(HTTPResult.INTERNAL_ERROR);
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_ERROR,
                                    " - GetProjectorInfo Error.");
                                return result;
                            }

                            /* ファームウェアファイル解析 */
                            FWInfo fwInfo = null;
                            // The firmware file is analysed locally before the projector is asked
                            // to change state; failure returns PJ_FW_NOT_EXIST.
                            if (!MonitorEngine.Engine.FWUpdateFileAnalysis(filePath, out fwInfo))
                            {
                                result = (int)(HTTPResult.PJ_FW_NOT_EXIST);
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_ERROR,
                                    " - FwFile Analysis Error.");
                                return result;
                            }

                            // true makes the Standby case send the forced reboot instead of the
                            // plain one.
                            bool addformeStandard = this.IsFWUpdateAddOptionForced(serverInfo, fwInfo);
                            
                            {
                                // bfState keeps the previous poll's state, so the Downloading
                                // callback fires only when that state is first entered.
                                HTTPProjectorStatus.ePJDLState bfState = HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby;
                                HTTPProjectorStatus.ePJDLState monitorState = HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby;
                                int stateParam = -1;
                                int resultCode = (int)HTTPResult.INTERNAL_ERROR;
                                int errCnt = 0;
                                bool waitFlag = false;
                                int retryCount = 0;

                                // finishedTime is restarted when the first Download request is
                                // accepted. Until then isStartTimeout is false and no deadline
                                // applies.
                                DateTime finishedTime = DateTime.Now;
                                // Twenty minutes, counted from the first accepted Download
                                // request.
                                TimeSpan timeoutTime = new TimeSpan(0, 20, 0);
                                bool isStartTimeout = false;

                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- Loop Start.");

                                // ダウンロードモードに移行し、ダウンロード→アップデートを行う
                                while (true)
                                {
                                    // There is no isRetry here: every pass sleeps one second and
                                    // checks waitFlag before it polls.
                                    Thread.Sleep(1000);

                                    if (waitFlag)
                                    {
                                        // 0 leaves the loop directly; any other code sends a
                                        // recovery Exit first and ignores its result.
                                        if (retryCount == 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            Tools.DebugLog(logHeadder,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "- Recovery PJStatus.");

                                            // 強制終了
                                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                                            Tools.DebugLog(logHeadder,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                                            // 無視して、処理を続行
                                            break;
                                        }
                                    }

                                    // Taken before the poll overwrites monitorState. A 503 pass
                                    // also changes it, since getState reports NetworkError then,
                                    // so a 503 between two Downloading polls makes the callback
                                    // fire again.
                                    bfState = monitorState;
                                    if (getState(cancelToken, ref stateParam, ref monitorState) == (int)(HTTPResult.SERVICE_UNAVAILABLE))
                                    {
                                        continue;
                                    }

                                    Tools.DebugLog(logHeadder,
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_TRACE,
                                        "- getState[{0}]", monitorState.ToString());

                                    switch (monitorState)
                                    {
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_MonitorPWError:
                                            {
                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                }
                                                else
                                                {
                                                    retryCount = (int)(HTTPResult.UNAUTHORIZED);
                                                    waitFlag = true;
                                                }
                                                break;
                                            }

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_NetworkError:
                                            {
                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                }
                                                else
                                                {
                                                    retryCount = (int)(HTTPResult.TIMEOUT);
                                                    waitFlag = true;
                                                }
                                                break;
                                            }

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Stanby:
                                            {
                                                HTTPProjectorStatus.valsaLorChgState changeState;
                                                changeState = HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Reboot;
                                                // Example: a package-format file whose main
                                                // CustomCode differs from the projector's Custom
                                                // sends REBOOT with option FORCE; matching or empty
                                                // codes send plain REBOOT.
                                                if (addformeStandard)
                                                {
                                                    changeState = HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_RebootForce;
                                                }
                                                resultCode = this.ChangePJState(changeState, cancelToken);
                                                Tools.DebugLog(logHeadder,
                                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    "- ChangePJState[valsaLorChgState_Reboot] result[{0}]", resultCode);

                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                    break;
                                                }
                                                else if (resultCode != (int)HTTPResult.SUCCESS)
                                                {
                                                    if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                                    {
                                                        retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.TIMEOUT)
                                                    {
                                                        retryCount = (int)HTTPResult.TIMEOUT;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                                    {
                                                        retryCount = (int)HTTPResult.UNAUTHORIZED;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FIRM_RESET_FAIL)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FW_DESTROY)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else
                                                    {
                                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                    }
                                                    waitFlag = true;
                                                    break;
                                                }


                                                // Reboot TopのDLMODE  Wait
                                                bool bWait = this.PJNWDownDLModeWait(NWDL_ESCVP_WAIT_MODE.WAIT_DLMODE);
                                                // A failure to see download mode within the ten
                                                // searches gives TIMEOUT; on success, the next poll
                                                // decides what happens.
                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                    break;
                                                }
                                                else if (!bWait)
                                                {
                                                    retryCount = (int)HTTPResult.TIMEOUT;
                                                    waitFlag = true;
                                                    break;
                                                }
                                            }
                                            // This break ends the Standby case on the success
                                            // path, after the block.
                                            break;

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Reboot:
                                            {
                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                    break;
                                                }
                                                retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                waitFlag = true;
                                                break;
                                            }

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoFirm:
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoImport:
                                            {
                                                /* ステータス変更要求 - ファイルアップデートの実施 */
                                                string url = this.HostAddress;
                                                // The upload goes to the Download state-change URL
                                                // itself. The file is sent with an empty
                                                // content-type argument, unlike the SMF upload,
                                                // which uses application/octet-stream.
                                                string dir = string.Format("{0}?{1}",
                                                                            URL_FORMAT_DIR,
                                                                            this.GetControlUrlParam(ControlUrlParamID.ChangeDownload));

                                                HttpResponseMessage response = new HttpResponseMessage();

                                                Tools.DebugLog(logHeadder,
                                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    "- SendHttpRequestULFile - start");
                                                HttpClient client = this.CreateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate);
                                                // Raised to thirty minutes for this single upload;
                                                // the client is disposed right after it.
                                                client.Timeout = new TimeSpan(0, 30, 0);
                                                resultCode = HTTPCommunication.SendHttpRequestULFile(client, cancelToken, url + dir, filePath, "", ref response);
                                                Tools.DebugLog(logHeadder,
                                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    "- SendHttpRequestULFile result[{0}]", resultCode);
                                                client.Dispose();

                                                // A successful upload only ends this pass; the state
                                                // the projector reports next decides what follows.
                                                if (resultCode == (int)HTTPResult.SUCCESS)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    if (cancelToken.IsCancellationRequested)
                                                    {
                                                        retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                        waitFlag = true;
                                                        break;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                                    {
                                                        retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PARSE_ERROR)
                                                    {
                                                        retryCount = (int)HTTPResult.PARSE_ERROR;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                                    {
                                                        retryCount = (int)HTTPResult.UNAUTHORIZED;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.TIMEOUT_TO_REBOOT)
                                                    {
                                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.SERVICE_UNAVAILABLE)
                                                    {
                                                        // A 503 leaves waitFlag clear, so the next pass
                                                        // simply polls again, without the 30-second pause of
                                                        // the config export.
                                                        break;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FW_DESTROY)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FIRM_RESET_FAIL)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                                    }
                                                    else if (resultCode == (int)HTTPResult.PJ_FW_NOT_EXIST)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_NOT_EXIST;
                                                    }
                                                    else
                                                    {
                                                        // Codes not listed above, TIMEOUT included, become
                                                        // INITIALIZE_ERROR.
                                                        retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                                    }

                                                    waitFlag = true;
                                                    break;
                                                }
                                            }

                                        // 遷移
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingFirm:
                                        // Every poll that shows IdlingFirm or IdlingImport sends
                                        // the Download state change again.
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingImport:
                                            /* ステータス変更要求 - ダウンロード(書き込み)の実施 */
                                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Download, cancelToken);
                                            // Failures keep INITIALIZE_ERROR, TIMEOUT and
                                            // UNAUTHORIZED as they are and map everything else to
                                            // PJ_FW_DESTROY.
                                            if (resultCode != (int)HTTPResult.SUCCESS)
                                            {
                                                if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                                {
                                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                                }
                                                else if (resultCode == (int)HTTPResult.TIMEOUT)
                                                {
                                                    retryCount = (int)HTTPResult.TIMEOUT;
                                                }
                                                else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                                {
                                                    retryCount = (int)HTTPResult.UNAUTHORIZED;
                                                }
                                                else
                                                {
                                                    retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                }

                                                waitFlag = true;
                                                break;
                                            }
                                            else
                                            {
                                                // The first accepted request starts the 20-minute
                                                // clock and goes straight to the next pass with
                                                // continue; later ones compare against that clock.
                                                if (false == isStartTimeout)
                                                {
                                                    finishedTime = DateTime.Now;
                                                    isStartTimeout = true;
                                                    Tools.DebugLog(logHeadder,
                                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                        LOG_LEVEL.LOG_LEVEL_TRACE,
                                                        "- FwWriting Start.");
                                                    continue;
                                                }
                                                else
                                                {
                                                    // Example: with the clock started at t0, checkDt is
                                                    // t0 + 20 min. A pass at t0 + 21 min finds checkDt
                                                    // earlier than now, CompareTo is negative, and the
                                                    // run ends as PJ_FW_FINISHED_ABNORMALY.
                                                    DateTime checkDt = finishedTime + timeoutTime;
                                                    if (0 > checkDt.CompareTo(DateTime.Now))
                                                    {
                                                        Tools.DebugLog(logHeadder,
                                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                                            "- FwWriting Timeout.");

                                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                                        waitFlag = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            break;

                                        // ”DOWNLOADING” = 上位アプリにDLの進捗状況を通知するのに使用する
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Downloading:
                                        {
                                            // Fires once per entry into Downloading, not on every
                                            // Downloading poll.
                                            if ( bfState != monitorState )
                                            {
                                                 if (callback != null)
                                                 {
                                                     callback( 1 );
                                                 }
                                             }

                                            break;
                                        }

                                        // These states only keep the loop polling; the 20-minute
                                        // check runs only in the IdlingFirm and IdlingImport case.
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Uploading:
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingNoExport:
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_IdlingExport:
                                        {
                                            break;
                                        }

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Error:
                                        {
                                            // Same Error handling as the config loop: the third
                                            // Error poll ends the run with the code for
                                            // stateParam, and the earlier ones send Exit and wait
                                            // for standby.
                                            errCnt++;

                                            Tools.DebugLog(logHeadder,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "- ErrorStateCount[{0}]", errCnt);

                                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                                            Tools.DebugLog(logHeadder,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                                            // ステータス付加情報によって結果を変更する
                                            if (HttpFWUpdateClient.NWDL_UPDATE_RETRY_MAXCOUNT <= errCnt)
                                            {
                                                Tools.DebugLog(logHeadder,
                                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                                    "- Error Retry Over ErrorStateCount[{0}]", errCnt);

                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                    if (stateParam == 1)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 2)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 3)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 4)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                                    }
                                                    else if (stateParam == 5)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 6)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 7)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_FINISHED_ABNORMALY;
                                                    }
                                                    else if (stateParam == 8)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FIRM_RESET_FAIL;
                                                    }
                                                    else if (stateParam == 9)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 10)
                                                    {
                                                        retryCount = (int)HTTPResult.PJ_FW_DESTROY;
                                                    }
                                                    else if (stateParam == 11)
                                                    {
                                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                    }
                                                    else
                                                    {
                                                        retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                    }
                                                    waitFlag = true;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // 前回エラーで、STANDBY以降に戻るまで待つ
                                                this.PJStandbyModeWait(cancelToken);
                                            }
                                            break;
                                        }

                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Finished:
                                        { 
                                            // キャンセルを受けてても、アップした後の処理として完了を目指してみる
                                            resultCode = this.ChangePJState(HTTPProjectorStatus.valsaLorChgState.valsaLorChgState_Exit, cancelToken);
                                            Tools.DebugLog(logHeadder,
                                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                                "- ChangePJState[valsaLorChgState_Exit] result[{0}]", resultCode);

                                            // Finished is the normal end: a successful Exit gives
                                            // SUCCESS. A failed one gives CNACEL_FW_UPDATE if
                                            // cancellation was requested, otherwise its mapped
                                            // code.
                                            if (resultCode != (int)(HTTPResult.SUCCESS))
                                            {
                                                if (cancelToken.IsCancellationRequested)
                                                {
                                                    retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                    waitFlag = true;
                                                    break;
                                                }
                                                else if (resultCode == (int)HTTPResult.INITIALIZE_ERROR)
                                                { 
                                                    retryCount = (int)HTTPResult.INITIALIZE_ERROR;
                                                }
                                                else if (resultCode == (int)HTTPResult.TIMEOUT)
                                                { 
                                                    retryCount = (int)HTTPResult.TIMEOUT;
                                                }
                                                else if (resultCode == (int)HTTPResult.UNAUTHORIZED)
                                                { 
                                                    retryCount = (int)HTTPResult.UNAUTHORIZED;
                                                }
                                                else
                                                {
                                                    retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                                }
                                                waitFlag = true;
                                                break;
                                            }
                                            else
                                            {
                                                retryCount = (int)HTTPResult.SUCCESS;
                                                waitFlag = true;
                                                break;
                                            }
                                        }

                                        // A poll that shows Exit ends the run with INTERNAL_ERROR,
                                        // or CNACEL_FW_UPDATE if cancellation was requested.
                                        case HTTPProjectorStatus.ePJDLState.ePJDLState_Exit:
                                        {
                                            if (cancelToken.IsCancellationRequested)
                                            {
                                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                waitFlag = true;
                                                break;
                                            }
                                            retryCount = (int)HTTPResult.INTERNAL_ERROR;
                                            waitFlag = true;
                                            break;
                                        }

                                        // Unknown, including an unparsable status body, and any
                                        // other unlisted state end the run.
                                        default:
                                        {
                                            if (cancelToken.IsCancellationRequested)
                                            {
                                                retryCount = (int)HTTPResult.CNACEL_FW_UPDATE;
                                                waitFlag = true;
                                            }
                                            else
                                            {
                                                retryCount = (int)(HTTPResult.INTERNAL_ERROR);
                                                waitFlag = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- Loop End.");

                                // Reached only when the loop ends, so result is the final
                                // retryCount.
                                result = retryCount;
                            }
                            break;
                        }
                    default:
                        {
                            // Same early-return mapping as the config flow: NetworkError gives
                            // TIMEOUT, MonitorPWError gives UNAUTHORIZED, and every other state
                            // gives PJ_FW_DESTROY.
                            result = (int)HTTPResult.PJ_FW_DESTROY;

                            if (IgetLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_NetworkError)
                            {
                                result = (int)HTTPResult.TIMEOUT;
                            }
                            else if (IgetLocalState == HTTPProjectorStatus.ePJDLState.ePJDLState_MonitorPWError)
                            {
                                result = (int)HTTPResult.UNAUTHORIZED;
                            }

                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_ERROR,
                                " - Status Error [{0}].", result);
                            return result;
                        }
                }

               
            }
            catch (Exception e)
            {
                // Exceptions, including the deliberate throws, leave result as it stood, and the
                // end log still runs.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, e);
            }

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;
        }

        /// <summary>
        /// NW-DL version 安全なHTTP to Host MAC (NW-DL 対応正規Machinに制限)
        /// </summary>
        public static bool IsFWUpdateNewMethod(int IMType)
        {
            // The ranges are inclusive: 26 to 29, 31 to 35 and 52 to 59. For example, 30 and 51
            // are rejected and 52 is accepted.
            bool result = false;
            //安全なHTTP to Host MAC (NW-DL) 対応機種のみに適応する
            if((26 <= IMType && IMType <= 29)
            || (31 <= IMType && IMType <= 35)
            || (52 <= IMType && IMType <= 59) )
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// NW-DL SUPPORT CONFIG 安全なHTTP to Host MAC対応機種でConfig UpDown対応
        /// </summary>
        public static bool IsFWUpdateSupportGetConfig(int imType)
        {
            bool result = false;
            // Narrower than IsFWUpdateNewMethod: 26 and 52 pass that check but not this one, while
            // 27 to 29, 31 to 35 and 53 to 59 pass both.
            if (27 <= imType && imType <= 29)
            {
                result = true;
            }
            else if (31 <= imType && imType <= 35)
            {
                result = true;
            }
            else if (53 <= imType && imType <= 59)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// ダウンロードモード中のIM種別であるか判別
        /// </summary>
        public static bool IsFWUpdateProjectorStatusDownloadMode(int imType)
        {
            bool result = false;

            // Inclusive 70 to 79. PJNWDownDLModeWait compares the IMType from a search reply
            // against this range.
            if(70 <= imType && imType <= 79)
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// NW-DLをサポートしているかサポートしているかを取得
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="customCode"></param>
        /// <param name="packageNumber"></param>
        /// <returns></returns>
        public static bool IsFWUpdateSupportWebUpdate(string serialNumber, string customCode, string packageNumber)
        {
            try
            {
                // Rejects a null or empty serial, the three fixed placeholder serial values, and
                // empty custom or package codes.
                if (string.IsNullOrEmpty(serialNumber)) return false;
                if (serialNumber.Equals("ERR:")) return false;
                if (serialNumber.Equals("-----")) return false;
                if (serialNumber.Equals("00000000000")) return false;
                if (string.IsNullOrEmpty(customCode)) return false;
                if (string.IsNullOrEmpty(packageNumber)) return false;

                // Substring(0, 4) throws for a serial shorter than four characters, and the catch
                // turns that into false; the value itself is not used.
                string temp = serialNumber.Substring(0, 4);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// NW-DLでの強制Reboot実施条件であるか判別
        /// </summary>
        public bool IsFWUpdateAddOptionForced(HTTPProjectorInfo getPJInfo, FWInfo fwFileInfo)
        {
            bool addOption = false;
            // A projector whose identity fields fail IsFWUpdateSupportWebUpdate never gets the
            // forced option.
            if (!IsFWUpdateSupportWebUpdate(getPJInfo.Serial, getPJInfo.Custom, getPJInfo.Package))
            {
                addOption = false;
                return addOption;
            }
            // Only package-version files are compared; for other formats the result stays false.
            if (fwFileInfo.IsFileFormatPackageVersion())
            {
                if (!addOption)
                {
                    /* メインバージョンのCustomCodeが異なる場合は実施する */
                    string temp = fwFileInfo.GetMainVersion().CustomCode;
                    // An empty CustomCode in the file never forces; a non-empty one that differs
                    // from the projector's Custom does.
                    if (!string.IsNullOrEmpty(temp) && !temp.Equals(getPJInfo.Custom))
                    {
                        addOption = true;
                    }
                }

                /* IMバージョンのCustomCodeが異なる場合も実施する */
                PJVersionData imVersion = fwFileInfo.GetImVersion();
                // The IM version is checked only when the main version has not already set the
                // option.
                if (!addOption)
                {
                    string temp = imVersion.CustomCode;
                    if (!string.IsNullOrEmpty(temp) && !temp.Equals(getPJInfo.Custom))
                    {
                        addOption = true;
                    }
                }
            }
            return addOption;
        }

        /// <summary>
        /// HTTP Ststus Code 変換
        /// </summary>
        /// <param name="status">HttpClientのStatus</param>
        /// <returns>自己定義型</returns>
		private static int ConvertStatusCode(HttpStatusCode status)
        {
            int result = (int)HTTPResult.INTERNAL_ERROR;

            // Only three statuses get their own code: 408 gives TIMEOUT, 401 gives UNAUTHORIZED
            // and 503 gives SERVICE_UNAVAILABLE. 404, 500 and every other status become
            // INITIALIZE_ERROR.
            switch (status)
            {
                case HttpStatusCode.RequestTimeout:
                    {
                        result = (int)HTTPResult.TIMEOUT;
                        break;
                    }
                case HttpStatusCode.Unauthorized:
                    {
                        result = (int)HTTPResult.UNAUTHORIZED;
                        break;
                    }
                case HttpStatusCode.ServiceUnavailable:
                    {
                        // 応答が得られたが、処理失敗
                        result = (int)HTTPResult.SERVICE_UNAVAILABLE;
                        break;
                    }
                default:
                    {
                        // HttpStatusCode.NotFoundを含む
                        result = (int)HTTPResult.INITIALIZE_ERROR;
                        break;
                    }
            }
            return result;
        }

        /// <summary>Http認証lock用オブジェクト.backup</summary>
        static object lockHttpAuth = new object();

        /// <summary>
        /// HTTP-GETを送る
        /// </summary>
        /// <param name="httpClient">HttpClient</param>
        /// <param name="cancel">処理キャンセルトークン情報</param>
        /// <param name="host">送信先ホストURL</param>
        /// <param name="dir">送信ディレクトリパス</param>
        /// <param name="response">取得したレスポンス</param>
        /// <returns>送信成否</returns>
        private int SendHttpRequestGet(HttpClient httpClient, CancellationToken cancel, string host, string dir, ref HttpResponseMessage response)
        {
            string logHeadder = string.Format("[{0}]HTTP.SendHttpRequestGet", this.Address);
            try
            {
                // 認証関連は、lockの中で先に処理しておく
                Task<HttpResponseMessage> taskGetAsync = null;

                // The static lock is shared by every instance, so changing a client's headers and
                // starting its request are serialized with the other send methods in this class;
                // the wait for the reply happens outside the lock.
                lock ( lockHttpAuth )
                {
                    if (this.AuthType == HTTPAuthenticate.Type.Basic)
                    {
                        // Basic credentials are written into the client's default headers before
                        // each send.
                        HTTPCommunication.BasicAuthentication(httpClient, UserName, Password);
                    }

                    // GetAsync is started inside the lock, so the request leaves with the headers
                    // that were just set.
                    taskGetAsync = httpClient.GetAsync(host + dir, cancel);
                }

                // Wait(cancel) throws OperationCanceledException when cancel fires, which becomes
                // TIMEOUT. A faulted request surfaces as AggregateException and becomes
                // INITIALIZE_ERROR.
                taskGetAsync.Wait(cancel);

                Tools.DebugLog(logHeadder,
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    " 1st taskGetAsync.Result.StatusCode[{0}]", taskGetAsync.Result.StatusCode.ToString());

                // Digest takes two round trips. The first request goes without credentials and
                // gets 401 with a challenge; HTTPAuthDigest parses it and builds an Authorization
                // header for dir, and the request is sent again.
                if (this.AuthType == HTTPAuthenticate.Type.Digest)
                {
                    if(taskGetAsync.Result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        taskGetAsync.Dispose();

                        lock (lockHttpAuth)
                        {
                            HTTPAuthDigest val = new HTTPAuthDigest(host, UserName, Password);
	                        val.ParseHttpResponseMessage(taskGetAsync.Result);
                            // The header is stored in the client's defaults, so later requests on
                            // the same client send it too.
                            httpClient.DefaultRequestHeaders.Authorization = val.CreateAuthHeader(dir);

                            taskGetAsync = httpClient.GetAsync(host + dir, cancel);
                        } // lock (lockHttpAuth)

                        taskGetAsync.Wait(cancel);

                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            " 2nd taskGetAsync.Result.StatusCode[{0}]", taskGetAsync.Result.StatusCode.ToString());
                    }
                }

                // Any non-2xx reply, including a second 401 after Digest, is mapped through
                // ConvertStatusCode, and response is left as the caller passed it.
                if (!taskGetAsync.Result.IsSuccessStatusCode)
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " Error[{0}]", taskGetAsync.Result.StatusCode.ToString());

                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - [{0}]", host + dir);

                    return ConvertStatusCode(taskGetAsync.Result.StatusCode);
                }

                // response is assigned only on success; after a failure, the caller still holds
                // the object it passed in.
                response = taskGetAsync.Result;
            }
            catch (OperationCanceledException exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, exp);     
                return (int)(HTTPResult.TIMEOUT);
            }
            catch(Exception exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder,exp);
                return (int)(HTTPResult.INITIALIZE_ERROR);
            }

            return (int)(HTTPResult.SUCCESS);
        }

        /// <summary>
        /// HTTP-GETし、文字列情報を得る
        /// </summary>
        /// <param name="httpClient">HttpClient</param>
        /// <param name="cancel">処理キャンセルトークン情報</param>
        /// <param name="host">送信先ホストURL</param>
        /// <param name="dir">送信ディレクトリパス</param>
        /// <param name="response">取得したレスポンス</param>
        /// <param name="responseString">レスポンスコンテンツ文字列</param>
        /// <returns>取得結果</returns>
        private int SendHttpRequestGetString(HttpClient httpClient, CancellationToken cancel, string host, string dir, ref HttpResponseMessage response, ref string responseString)
        {
            string logHeadder = string.Format("[{0}]HTTP.SendHttpRequestGetString", this.Address);

            // Cleared first, so every failure path leaves an empty string.
            responseString = "";
            try
            {
                int httpResult = SendHttpRequestGet(httpClient, cancel, host, dir, ref response);
                if (httpResult != (int)(HTTPResult.SUCCESS))
                {
                    return httpResult;
                }

                /* Response Message */
                /* Content */
                Task<string> taskAsString = response.Content.ReadAsStringAsync();
                // Reading the body observes the same cancellation token as the request.
                taskAsString.Wait(cancel);
                responseString = taskAsString.Result.ToString();
            }
            catch (OperationCanceledException exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, exp);     
                return (int)(HTTPResult.TIMEOUT);
            }
            catch (Exception exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder,exp);
                return (int)HTTPResult.INITIALIZE_ERROR;
            }

            return (int)(HTTPResult.SUCCESS);
        }

        /// <summary>
        /// HTTP-GETし、ファイルダウンロードを実行する
        /// </summary>
        /// <param name="httpClient">HttpClient</param>
        /// <param name="cancel">処理キャンセルトークン情報</param>
        /// <param name="host">送信先ホストURL</param>
        /// <param name="dir">送信ディレクトリパス</param>
        /// <param name="resultData">.取得データ</param>
        /// <returns>送信成否</returns>
        private int SendHttpRequestDLFile(HttpClient httpClient, CancellationToken cancel, string host, string dir, out byte[] resultData)
        {
            string logHeadder = string.Format("[{0}]HTTP.SendHttpRequestDLFile", this.Address);
            // Failure paths leave an empty array rather than null.
            resultData = new byte[0];

            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                int httpResult = SendHttpRequestGet(httpClient, cancel, host, dir, ref response);
                if (httpResult != (int)(HTTPResult.SUCCESS))
                {
                    return httpResult;
                }

                Task<byte[]> taskAsString = response.Content.ReadAsByteArrayAsync();
                taskAsString.Wait(cancel);
                byte[] bufData = taskAsString.Result;

                if (bufData != null)
                {
                    resultData = new byte[bufData.Length];
                    // Copies into a new array of the same length; a null body leaves the empty
                    // array.
                    Array.Copy(bufData, resultData, bufData.Count());
                }
            }
            catch (OperationCanceledException exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, exp);     
                return (int)( HTTPResult.TIMEOUT );
            }
            catch (Exception exp)
            {
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR, 
                    logHeadder,exp);
                return (int)(HTTPResult.INITIALIZE_ERROR);
            }

            return (int)(HTTPResult.SUCCESS);
        }

        /// <summary>
        /// ファイルをダウンロードし保存する.
        /// </summary>
        /// <param name="httpClient">クライアント</param>
        /// <param name="cancel">処理キャンセルトークン</param>
        /// <param name="host">宛先ホスト文字列</param>
        /// <param name="dir">ディレクトリパス</param>
        /// <param name="response">レスポンスデータ</param>
        /// <param name="saveFilePath">保存先ファイルパス</param>
        /// <returns>結果</returns>
        public int SendHttpRequestDLFile(HttpClient httpClient, CancellationToken cancel, string host, string dir, ref HttpResponseMessage response, string saveFilePath)
        {            
            byte[] dlDataBin = null;
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            bool isSuccess = false;


            // 通信タイムアウト or ステータスコードReauestTimeout
            int retryMaxCount = 5;

            // Only exceptions other than cancellation are retried, each after a ten-second wait. A
            // non-2xx reply or a cancellation ends the loop at once.
            for (int count = 0; count < retryMaxCount; count++)
            {
                try
                {
                    // 認証関連は、lockの中で先に処理しておく
                    Task<HttpResponseMessage> taskGetAsync = null;

                    lock (lockHttpAuth)
                    {
                        // Same Basic and Digest handling as SendHttpRequestGet, including the
                        // second request after a 401 challenge.
                        if (AuthType == HTTPAuthenticate.Type.Basic)
                        {
                            HTTPCommunication.BasicAuthentication(httpClient, UserName, Password);
                        }

                        taskGetAsync = httpClient.GetAsync(host + dir, cancel);
                    } // lock (lockHttpAuth)
                    
                    taskGetAsync.Wait(cancel);

                    if (AuthType == HTTPAuthenticate.Type.Digest)
                    {
                        if(taskGetAsync.Result.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            taskGetAsync.Dispose();

                            lock (lockHttpAuth)
                            {
                                HTTPAuthDigest val = new HTTPAuthDigest(host, UserName, Password);
                                val.ParseHttpResponseMessage(taskGetAsync.Result);
                                httpClient.DefaultRequestHeaders.Authorization = val.CreateAuthHeader(dir);

                                taskGetAsync = httpClient.GetAsync(host + dir, cancel);
                            } // lock (lockHttpAuth)

                            taskGetAsync.Wait(cancel);
                        }
                    }

                    if (!taskGetAsync.Result.IsSuccessStatusCode)
                    {
                        /* ダウンロードが成功していなければ中断 */
                        resultCode = HttpFWUpdateClient.ConvertStatusCode(taskGetAsync.Result.StatusCode);
                        isSuccess = false;
                        break;
                    }

                    Task<byte[]> taskContent = taskGetAsync.Result.Content.ReadAsByteArrayAsync();
                    taskContent.Wait(cancel);

                    dlDataBin = taskContent.Result;
                    // response is updated only once the whole body has been read.
                    response = taskGetAsync.Result;
                    isSuccess = true;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation reports TIMEOUT and, through the break below, stops the
                    // attempts.
                    resultCode = (int)(HTTPResult.TIMEOUT);
                    isSuccess = false;
                }
                catch (Exception ex)
                {
                    Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                         "HTTP.SendHttpRequestDLFile", ex);
                    isSuccess = false;
                    // These failures also report TIMEOUT. After five of them the last TIMEOUT is
                    // returned, roughly fifty seconds of waits plus request time later.
                    resultCode = (int)(HTTPResult.TIMEOUT);
                    // リトライ待ち
                    Thread.Sleep(10000);

                    continue;
                }
                // Reached after a success, a non-2xx reply or a cancellation, each of which stops
                // the attempts.
                break;
            }

            if (isSuccess == false)
            {
                return resultCode;
            }

            try
            {
                string dirPath = Path.GetDirectoryName(saveFilePath);
                string fileBaseName = System.IO.Path.GetFileNameWithoutExtension(saveFilePath);
                string fileExt = System.IO.Path.GetExtension(saveFilePath);
                // Example: dir\config.bin becomes dir\config_<yyyyMMddHHmmss>.bin, so downloads
                // made in different seconds do not overwrite one another.
                string addFileName = string.Format("_{0}", DateTime.Now.ToString("yyyyMMddHHmmss"));

                saveFilePath = string.Format("{0}\\{1}{2}{3}",
                                    dirPath,
                                    fileBaseName, addFileName, fileExt);

                Tools.DebugLog("HTTP.SendHttpRequestDLFile",
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE,
                    " - File Write");

                File.WriteAllBytes(saveFilePath, dlDataBin);
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_TRACE,
                    "HTTP.SendHttpRequestDLFile File Write", e);
                // A write failure is reported as PJ_FW_NOT_EXIST, which keeps it apart from the
                // transfer codes above.
                return (int)HTTPResult.PJ_FW_NOT_EXIST;
            }

            return (int)HTTPResult.SUCCESS;
        }

        /// <summary>
        /// SMFデバイス情報を取得する
        /// </summary>
        /// <param name="outSMFDeviceInfo">[out]取得結果</param>
        /// <returns>取得結果</returns>
        public bool GetSMFDeviceInfo(out HTTPSMFDeviceInfo outSMFDeviceInfo)
        {
            bool result = false;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetSMFDeviceInfo", this.Address);

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                CancellationTokenSource getInfoTokenCancel = new CancellationTokenSource();

                // Uses a fresh token that is never cancelled; the code is stored in httpPjRetCode
                // whether or not the request succeeds.
                int resultCode = this.getSMFDeviceInfo(getInfoTokenCancel.Token, out outSMFDeviceInfo);
                this.httpPjRetCode = resultCode;
                if( resultCode == (int)HTTPResult.SUCCESS )
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                outSMFDeviceInfo = new HTTPSMFDeviceInfo();
                Tools.DebugLog_Exception(
                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder,
                    ex);     
            }

            Tools.DebugLog(
                logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;

        }

        /// <summary>
        /// SMFデバイス情報取得
        /// </summary>
        /// <param name="outSMFDeviceInfo">[out]SMFデバイス情報</param>
        /// <returns>取得結果</returns>
        private int getSMFDeviceInfo(CancellationToken token, out HTTPSMFDeviceInfo outSMFDeviceInfo)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            string logHeadder = string.Format("[{0}]HTTPCommunication.getSMFDeviceInfo", this.Address);
            // Builds an SMF client, which also points HostAddress at the SMF endpoint that is read
            // below.
            HttpClient client = this.CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);

            try
            {
                outSMFDeviceInfo = new HTTPSMFDeviceInfo();

                if (client == null)
                {
                    Tools.DebugLog(
                        logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Initialize Error.");

                    return (int)HTTPResult.INTERNAL_ERROR;
                }

                string url = this.HostAddress;
                string dir = URL_FORMAT_DIR_SMF_DEVICEINFO;
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                if(resultCode == (int)(HTTPResult.SUCCESS))
                {
                    string strComData = string.Empty;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);

                    /* json解析 */
                    if(!outSMFDeviceInfo.ParseJsonData(responseString))
                    {
                        Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_ERROR,
                                "[SMFDeviceInfo] - Parse Error.");
                        // A body that does not parse as device info becomes INTERNAL_ERROR, like
                        // the projector info parse.
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                    }
                }
            }
            catch (Exception)
            {
                outSMFDeviceInfo = new HTTPSMFDeviceInfo();
                resultCode = (int)HTTPResult.INITIALIZE_ERROR;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }

        /// <summary>
        /// SMF FW更新状態情報取得
        /// </summary>
        /// <param name="resultSmfUpdateState">FW更新状態情報</param>
        /// <returns>処理結果</returns>
        private int getSmfFwUpdateState(CancellationToken token, ref HTTPSMFDeviceStatus.eSmfUpdateState resultSmfUpdateState)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            // Reset first, so any failure path reports Unknown or NetworkError rather than the
            // caller's old value.
            resultSmfUpdateState = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Unknwon;
            string logHeadder = string.Format("[{0}]HTTPCommunication.GetSmfFwUpdateStatus", Address);
            HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);

            try
            {
                string url = HostAddress;
                string dir = URL_FORMAT_DIR_SMF_FIRMUPDATESTATE;
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                try
                {
                    string strComData = string.Empty;
                    strComData += string.Format("[{0}][{1}]\r\n", url + dir, response.StatusCode);
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);
                }
                catch
                {
                }

                // A successful reply with a parsable body gives the reported state. An unparsable
                // body gives INTERNAL_ERROR and Unknown. Any HTTP failure keeps its code and
                // reports NetworkError.
                if(resultCode == (int)(HTTPResult.SUCCESS))
                {
                    /* json解析 */
                    HTTPSMFDeviceStatus jsonData = new HTTPSMFDeviceStatus();
                    if(!jsonData.ParseJsonData(responseString))
                    {
                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_ERROR,
                            "[GetSmfFwUpdateStatus] - Parse Error.");
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                        resultSmfUpdateState = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Unknwon;
                    }
                    else
                    {
                        resultCode = (int)HTTPResult.SUCCESS;
                        resultSmfUpdateState = jsonData.Status;
                    }
                }
                else
                {
                    resultSmfUpdateState = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_NetworkError;
                }
            }
            catch
            {
                resultCode = (int)HTTPResult.INTERNAL_ERROR;
                resultSmfUpdateState = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Unknwon;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }

        /// <summary>
        /// SMF NW-DL FWアップデートを実行する.
        /// </summary>
        /// <param name="macAddress">プロジェクターMACアドレス比較用文字列</param>
        /// <param name="serialNumber">プロジェクターシリアルNo比較用文字列</param>
        /// <param name="filePath">NW-DLにて使用するfirmware fileパス</param>
        /// <param name="cancelToken">処理キャンセルトークン情報</param>
        /// <param name="callback">更新状況返却コールバック情報</param>
        /// <returns>更新結果</returns>
        private int SmfFirmwareUpdateExecution(string macAddress, string serialNumber, string packageNumber, string filePath, CancellationToken cancelToken, FirmwareUpdateStatusCallback callback)
        {
            int result = (int)(HTTPResult.INTERNAL_ERROR);
            string logHeadder = string.Format("[{0}]HTTPCommunication.SmfFirmwareUpdate", Address);

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- Start.");

            try
            {
                /* 対象の通信方式チェック */
                if (!IsFWUpdateNewMethod(this.IMType))
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - Un Support[{0}].", this.IMType);

                    result = (int)HTTPResult.INTERNAL_ERROR;
                    throw new System.Exception();
                }

                // The identity check still uses the projector endpoint; SMF requests start after
                // it.
                result = this.PJCheckMacAddressSerialNumber(macAddress, serialNumber, packageNumber, cancelToken);
                if (result != (int)HTTPResult.SUCCESS)
                {
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - MacAddress Error.");

                    throw new System.Exception();
                }

                /* ファームウェアファイル解析 */
                FWInfo fwInfo = null;
                if (!MonitorEngine.Engine.FWUpdateFileAnalysis(filePath, out fwInfo))
                {
                    result = (int)(HTTPResult.PJ_FW_NOT_EXIST);
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - FwFile Analysis Error.");
                    return result;
                }
                // The file must parse and be marked as SMF firmware; either failure returns
                // PJ_FW_NOT_EXIST before any SMF request.
                if (!fwInfo.IsSmfFwFile)
                {
                    result = (int)(HTTPResult.PJ_FW_NOT_EXIST);
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_ERROR,
                        " - FwFile Not Smf FW File Error.");
                    return result;
                }

                {
                    // Every branch below assigns resultCode again, so its starting values never
                    // reach the caller.
                    int resultCode = (int)HTTPResult.INTERNAL_ERROR;

                    /* SMF FW Update状態確認 */
                    resultCode = (int)HTTPResult.SUCCESS;
                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        "- SMF Firm Upload Before Check.");
                    HTTPSMFDeviceStatus.eSmfUpdateState state = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Unknwon;
                    // Pre-check: the upload may start only when the SMF reports NormalEnd or
                    // AbnormalEnd. Updating, Unknown or a failed request give INTERNAL_ERROR
                    // without uploading.
                    int getState = this.getSmfFwUpdateState(cancelToken, ref state);
                    if (getState != (int)HTTPResult.SUCCESS)
                    {
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;

                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_ERROR,
                            " - SMF Firm Upload Before Check SmfFwUpdateState Get Error. [{0}]", getState);
                    }
                    else
                    {
                        if (state != HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_NormalEnd
                            && state != HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_AbnormalEnd)
                        {
                            resultCode = (int)HTTPResult.INTERNAL_ERROR;

                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - SMF Firm Upload Before Check SmfFwUpdateState Val Error. [{0}]", state);
                        }
                        else if (cancelToken.IsCancellationRequested)
                        {
                            resultCode = (int)HTTPResult.CNACEL_FW_UPDATE;

                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                " - SMF Firm Upload Before Check SmfFwUpdateState Cancel.");
                        }
                        else
                        {
                            /* ファイルアップロードの実施 */
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- SMF Firm Upload.");

                            HttpResponseMessage response = new HttpResponseMessage();

                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- SendHttpRequestULFile - start");
                            // The SMF client is built before HostAddress is read, so the upload
                            // goes to the port-49160 endpoint.
                            HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);
                            string url = HostAddress;
                            string dir = URL_FORMAT_DIR_SMF_FIRMUPLOAD;
                            // Thirty minutes for the single upload request.
                            client.Timeout = TimeSpan.FromMinutes(30);
                            // Sent as application/octet-stream; its result may carry
                            // FW_UPGRADE_ERROR codes, which are mapped below.
                            int httpResult = HTTPCommunication.SendHttpRequestULFile(client, cancelToken, url + dir, filePath, "application/octet-stream", ref response);
                            Tools.DebugLog(logHeadder,
                                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                LOG_LEVEL.LOG_LEVEL_TRACE,
                                "- SendHttpRequestULFile result[{0}]", httpResult);
                            client.Dispose();

                            if (httpResult != (int)(HTTPResult.SUCCESS))
                            {
                                // Cancellation comes first. Invalid file gives PJ_FW_NOT_EXIST,
                                // already in progress gives TIMEOUT_TO_REBOOT, not enough memory
                                // gives INTERNAL_ERROR, TIMEOUT stays TIMEOUT, and anything else
                                // becomes INITIALIZE_ERROR.
                                if (cancelToken.IsCancellationRequested)
                                {
                                    resultCode = (int)HTTPResult.CNACEL_FW_UPDATE;

                                    Tools.DebugLog(logHeadder,
                                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                        LOG_LEVEL.LOG_LEVEL_TRACE,
                                        " - SendHttpRequestULFile Cancel.");
                                }
                                else if (httpResult == (int)HTTPResult.FW_UPGRADE_ERROR_FILE_INVALID)
                                {
                                    resultCode = (int)HTTPResult.PJ_FW_NOT_EXIST;
                                }
                                else if (httpResult == (int)HTTPResult.FW_UPGRADE_ERROR_ALREADY_IN_PROGRESS)
                                {
                                    resultCode = (int)HTTPResult.TIMEOUT_TO_REBOOT;
                                }
                                else if (httpResult == (int)HTTPResult.FW_UPGRADE_ERROR_NOT_ENOUGH_MEMORY)
                                {
                                    resultCode = (int)HTTPResult.INTERNAL_ERROR;
                                }
                                else if (httpResult == (int)HTTPResult.TIMEOUT)
                                {
                                    resultCode = (int)HTTPResult.TIMEOUT;
                                }
                                else
                                {
                                    resultCode = (int)HTTPResult.INITIALIZE_ERROR;
                                }
                            }
                            else
                            {
                                /* SMF FW Update終了確認 */
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- SMF Firm Update Check Start.");
                                // Progress is reported once, right after the upload is accepted.
                                if (callback != null)
                                {
                                    callback(1);
                                }
                                // Same cadence as the Android log wait: the state is fetched when
                                // loopCount comes back to 0, first about one second after the
                                // upload and then about every 12 seconds.
                                int loopCount = -1;
                                DateTime finishedTime = DateTime.Now;
                                // The 30-minute deadline runs from the end of the upload and is
                                // checked at the top of every one-second pass.
                                TimeSpan timeoutTime = new TimeSpan(0, 30, 0);
                                while (true)
                                {
                                    // Example: upload finished at t0 and still Updating at t0 + 30
                                    // min 1 s. checkDt is earlier than now, CompareTo is negative,
                                    // and the result is PJ_FW_FINISHED_ABNORMALY.
                                    DateTime checkDt = finishedTime + timeoutTime;
                                    if (0 > checkDt.CompareTo(DateTime.Now))
                                    {
                                        Tools.DebugLog(logHeadder,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            "- FwWriting Timeout.");

                                        resultCode = (int)(HTTPResult.PJ_FW_FINISHED_ABNORMALY);
                                        break;
                                    }

                                    if (cancelToken.IsCancellationRequested)
                                    {
                                        Tools.DebugLog(logHeadder,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            "- SMF Firm Update Check Cancel.");

                                        resultCode = (int)HTTPResult.CNACEL_FW_UPDATE;
                                        break;
                                    }

                                    Thread.Sleep(1000);

                                    loopCount++;

                                    if (0 < loopCount)
                                    {
                                        if (10 < loopCount)
                                        {
                                            loopCount = -1;
                                        }
                                    }
                                    else
                                    {
                                        Tools.DebugLog(logHeadder,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            "- SMF Firm Update After Check.");

                                        state = HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Unknwon;
                                        // Failed polls and states other than NormalEnd and
                                        // AbnormalEnd are ignored; the loop keeps waiting until
                                        // the deadline or cancellation.
                                        int checkState = this.getSmfFwUpdateState(cancelToken, ref state);
                                        Tools.DebugLog(logHeadder,
                                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                            LOG_LEVEL.LOG_LEVEL_TRACE,
                                            " - SMF Firm Upload After Check SmfFwUpdateState. [{0}]", checkState);

                                        if (checkState == (int)HTTPResult.SUCCESS)
                                        {
                                            if (state != HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_Updating)
                                            {
                                                // OK、異常終了の場合は、ステータスの確認を終了する。
                                                if (state == HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_NormalEnd)
                                                {
                                                    resultCode = (int)(HTTPResult.SUCCESS);
                                                    break;
                                                }
                                                else if (state == HTTPSMFDeviceStatus.eSmfUpdateState.eSmfUpdateState_AbnormalEnd)
                                                {
                                                    resultCode = (int)(HTTPResult.PJ_FW_FINISHED_ABNORMALY);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                Tools.DebugLog(logHeadder,
                                    LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                                    LOG_LEVEL.LOG_LEVEL_TRACE,
                                    "- SMF Firm Update Check End. [{0}]", resultCode);
                            }
                        }
                    }

                    Tools.DebugLog(logHeadder,
                        LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                        LOG_LEVEL.LOG_LEVEL_TRACE,
                        "- Loop End.");

                    // The final code of whichever branch ran: pre-check, upload or post-upload
                    // wait.
                    result = resultCode;
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                    LOG_LEVEL.LOG_LEVEL_ERROR,
                    logHeadder, e);
            }

            Tools.DebugLog(logHeadder,
                LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                LOG_LEVEL.LOG_LEVEL_TRACE,
                "- End.");

            return result;
        }

        /// <summary>
        /// SMF NW-DL Android/Pi Log生成指示
        /// </summary>
        /// <param name="token">キャンセルトークン</param>
        /// <param name="resultState">生成指示結果</param>
        /// <returns>結果情報</returns>
        private int SmfCreateAndroidLog(CancellationToken token, ref HTTPSMFDeviceStatus.eSmfCreateAndroidLogState resultState)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
            string logHeadder = string.Format("[{0}]HTTPCommunication.SmfCreateAndroidLog", Address);
            HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);

            try
            {
                string url = HostAddress;
                string dir = URL_FORMAT_DIR_SMF_CREATE_ANDROIDLOG;
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                try
                {
                    string strComData = string.Empty;
                    strComData += string.Format("[{0}][{1}]\r\n", url + dir, response.StatusCode);
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);
                }
                catch
                {
                }

                // Any 2xx reply counts as Success without reading the body. Every failure becomes
                // INTERNAL_ERROR with Fail, so the specific HTTP code is lost.
                if(resultCode == (int)(HTTPResult.SUCCESS))
                {
                    resultCode = (int)HTTPResult.SUCCESS;
                    resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Success;
                }
                else
                {
                    resultCode = (int)HTTPResult.INTERNAL_ERROR;
                    resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                }
            }
            catch
            {
                resultCode = (int)HTTPResult.INTERNAL_ERROR;
                resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }

        /// <summary>
        /// SMF NW-DL Android/Pi Log生成指示指示状態確認
        /// </summary>
        /// <param name="token">キャンセルトークン</param>
        /// <param name="resultState">生成指示結果</param>
        /// <returns>結果情報</returns>
        private int SmfCreateAndroidLogState(CancellationToken token, ref HTTPSMFDeviceStatus.eSmfCreateAndroidLogState resultState)
        {
            int resultCode = (int)HTTPResult.INTERNAL_ERROR;
            resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
            string logHeadder = string.Format("[{0}]HTTPCommunication.SmfCreateAndroidLogStatus", Address);
            HttpClient client = CreateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate);

            try
            {
                string url = HostAddress;
                string dir = URL_FORMAT_DIR_SMF_GET_ANDROIDLOGSTATE;
       
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = "";

                resultCode = SendHttpRequestGetString(client, token, url, dir, ref response, ref responseString);
                try
                {
                    string strComData = string.Empty;
                    strComData += string.Format("[{0}][{1}]\r\n", url + dir, response.StatusCode);
                    strComData += "-----------------------------------\r\n";
                    strComData += responseString;
                    strComData += "\r\n";
                    strComData += "-----------------------------------\r\n";

                    Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_TRACE,
                            "{0}", strComData);
                }
                catch
                {
                }

                if (resultCode == (int)(HTTPResult.SUCCESS))
                {
                    /* json解析 */
                    HTTPSMFDeviceStatus jsonData = new HTTPSMFDeviceStatus();
                    // Uses the parser for the Android log state. An unreadable body becomes
                    // INTERNAL_ERROR with Fail, which ends the wait in
                    // DownloadAndroidLogExecution.
                    if(!jsonData.ParseJsonDataForAndroidLogState(responseString))
                    {
                        Tools.DebugLog(logHeadder,
                            LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR,
                            LOG_LEVEL.LOG_LEVEL_ERROR,
                            "[SmfCreateAndroidLogState] - Parse Error.");
                        resultCode = (int)HTTPResult.INTERNAL_ERROR;
                        resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                    }
                    else
                    {
                        resultCode = (int)HTTPResult.SUCCESS;
                        resultState = jsonData.AndroidLogState;
                    }
                }
                else
                {
                    // HTTP failures also become INTERNAL_ERROR with Fail, so the caller stops
                    // waiting after a single failed poll.
                    resultCode = (int)HTTPResult.INTERNAL_ERROR;
                    resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                }
            }
            catch
            {
                resultCode = (int)HTTPResult.INTERNAL_ERROR;
                resultState = HTTPSMFDeviceStatus.eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
            }
            finally
            {
                client.Dispose();
            }

            return resultCode;
        }
    }
}
