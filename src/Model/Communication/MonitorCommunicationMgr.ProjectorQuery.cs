/*
 * Queries and controls projectors over HTTP, PJLink and ESC/VP.net, either copying results into a
 * NodeItemData or returning a response object. The two HTTP methods share one credential ladder.
 * GetHTTPAuthenticateType picks the scheme and user name, a new HttpFWUpdateClient is built for
 * each attempt, and only a return code of -5 moves on to the next attempt. The PJLink query
 * connects once and reads registration details. It then sends several status commands in a fixed
 * order on that one connection, each updating its own fields of the item, and disconnects in a
 * finally block. Setting standby and checking serial numbers serve the ESC/VP.net side, and a
 * separate request with no credentials reads SMF device information.
 */
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using GaldaLix.Model.Communication.Projector;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;
using System;
using GaldaLix.ViewModel;
using GaldaLix.Model.Communication.Projector.Search;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.Model.Communication.Mail;
using GaldaLix.Model.Communication.UpdateWebServer;
using System.Net.Http;
using System.Security.Policy;
using System.IO.Compression;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.MB;

namespace GaldaLix.Model.Communication
{
    partial class MonitorCommunicationMgr
    {
        /// <summary>
        /// Fixed user name for this instance. GetHTTPAuthenticateType uses it for every Digest
        /// attempt and for Basic attempts that ask for Usage_UserNameType.WebUserName.
        /// </summary>
        public readonly string Web_UserName = "EPSONWEB";

        #region 変数
        private long RecvWatchThreadClientWatchMax = 25;
        /// <summary>
        /// Each entry pairs a SearchParam with a list of NodeItemData. The list starts empty when
        /// the manager is created.
        /// </summary>
        private List<SearchTaskData> SearchTasks = new List<SearchTaskData>();
        /// <summary>
        /// Public and created together with the manager, so every caller that reaches MBMgr through
        /// this manager works with the same instance.
        /// </summary>
        public MBMgr MBMgr = new MBMgr();
        private CommunicationMailMgr MailMgr = new CommunicationMailMgr();
        private FirmwareDownloadMgr FWDownloadMgr = new FirmwareDownloadMgr();
        #endregion 変数

        /// <summary>
        /// The body is empty because every field shown here is set by its initializer, and
        /// initializers run before the constructor body.
        /// </summary>
        public MonitorCommunicationMgr()
        {
        }

        /// <summary>
        /// 検索タスクデータ
        /// </summary>
        private class SearchTaskData
        {
            /// <summary>
            /// Both members are created by their initializers, so a new SearchTaskData never holds
            /// null for Param or Projectors.
            /// </summary>
            public SearchParam Param = new SearchParam();
            public List<NodeItemData> Projectors = new List<NodeItemData>();

            public SearchTaskData()
            {
            }
        }

        #region プロジェクターFW取得

        /// <summary>
        /// プロジェクターFW情報取得
        /// </summary>
        /// <remarks>Digest認証でアクセスしてみて失敗する毎に
        /// Basic認証で<see cref="Usage_UserNameType"/>の
        /// ユーザ名を変えながらアクセス</remarks>
        /// <param name="address">アクセス先IPアドレス</param>
        /// <param name="imtype">IMタイプ</param>
        /// <param name="password">認証パスワード</param>
        /// <param name="escvpVersion">ESC/VP.netバージョン</param>
        /// <returns>HttpPjRetCode = 200の時は HTTPProjectorInfo に記載あり</returns>
        public HTTPProjectorInfo GetProjectorFWVersion(string address, int imtype,
            string password, ESCVPnetVersion escvpVersion)
        {
            // Stays null unless one of the GetProjectorInfo calls succeeds. That is why every
            // failure path can return null without touching it.
            HTTPProjectorInfo reqRecive = null;
            HTTPAuthenticate.Type auth = HTTPAuthenticate.Type.Non;
            string userName = string.Empty;
            HttpFWUpdateClient client = null;
            // First attempt: V2 always gives Digest with Web_UserName, and the Null user name type
            // is ignored for V2.
            GetHTTPAuthenticateType(ESCVPnetVersion.V2, Usage_UserNameType.Null,
                ref auth, ref userName);
            client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                            address,
                                            imtype,
                                            userName,
                                            password,
                                            auth);

            // On success the response is returned at once. On failure, only HttpPjRetCode == -5
            // leads to a retry; any other code returns null without trying the Basic attempts.
            if (client.GetProjectorInfo(out reqRecive))
            {
                return reqRecive;
            }
            //---------------------------Digest認証で失敗した時(パスワード不一致の時はリトライ終了)
            else if (client.HttpPjRetCode == -5)
            {
                //Digest認証失敗
                client = null;
                //Basic認証に切り替え
                GetHTTPAuthenticateType(ESCVPnetVersion.V1, Usage_UserNameType.WebUserName,
                     ref auth, ref userName);
                // Second attempt: V1 with WebUserName gives Basic authentication with
                // Web_UserName. A fresh client is built because the scheme and user name are
                // passed only through the constructor.
                client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                                address,
                                                imtype,
                                                userName,
                                                password,
                                                auth);

                // Same rule as the first attempt: success returns the info, -5 leads to the third
                // attempt, and any other code falls through to the final return null.
                if (client.GetProjectorInfo(out reqRecive))
                {
                    return reqRecive;
                }
                //---------------------------Basic認証で失敗した時(パスワード不一致の時はリトライ終了)
                else if (client.HttpPjRetCode == -5)
                {
                    //Basic認証失敗
                    //Basic認証に切り替え
                    client = null;
                    // Third and last attempt: V1 with FWUpdateUserName gives Basic with
                    // FWUpdate_New_UserName, which is empty unless a caller has set it. Whatever
                    // this attempt returns, nothing further is tried.
                    GetHTTPAuthenticateType(ESCVPnetVersion.V1, Usage_UserNameType.FWUpdateUserName,
                         ref auth, ref userName);
                    client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                                    address,
                                                    imtype,
                                                    userName,
                                                    password,
                                                    auth);

                    //---------------------------Basic認証FWユーザーで通知失敗してもリトライ終了する
                    if (client.GetProjectorInfo(out reqRecive))
                    {
                        // Only way out of the third attempt with data. A failure here, whatever
                        // its code, reaches the trailing return null.
                        return reqRecive;
                    }
                }
                //通信失敗
            }
            //通信失敗
            else return null;
            //Digest認証が最初に失敗してBasic認証でリトライして失敗した場合
            return null;
        }

        /// <summary>
        /// プロジェクターのコンフィグレーションダンプデータ取得
        /// </summary>
        /// <remarks><see cref="GetProjectorFWVersion"/>と同じ処理。</remarks>
        /// <param name="item">プロジェクターアイテム</param>
        /// <param name="filePath">保存先のファイルパス</param>
        /// <param name="token">処理キャンセル用トークン</param>
        /// <returns>取得成功時はtrue</returns>
        public bool GetProjectorConfigDumpData(NodeItemData item, string filePath, CancellationToken token)
        {
            // Uses the same three-step ladder as GetProjectorFWVersion, but takes address, IM type
            // and password from the item and reports success as a bool instead of returning
            // response data.
            HTTPAuthenticate.Type auth = HTTPAuthenticate.Type.Non;
            string userName = string.Empty;
            HttpFWUpdateClient client = null;

            GetHTTPAuthenticateType(ESCVPnetVersion.V2, Usage_UserNameType.Null,
                ref auth, ref userName);
            // Digest with Web_UserName first. filePath and token are handed to the client, so
            // every attempt targets the same file and can be cancelled through the same token.
            client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                            item.IpAddress,
                                            item.ESCVPnetIMType,
                                            userName,
                                            item.Password,
                                            auth);
            // A return code of -5 is the only one that leads to the Basic retries; every other
            // failure returns false at once.
            if(client.GetProjectorConfigDumpData(filePath,token))
            {
                return true;
            }
            else if (client.HttpPjRetCode == -5)
            {
                client = null;
                // Second attempt, Basic with Web_UserName. It is reached only after the Digest
                // attempt failed with -5.
                GetHTTPAuthenticateType(ESCVPnetVersion.V1, Usage_UserNameType.WebUserName,
                     ref auth, ref userName);
                client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                                item.IpAddress,
                                                item.ESCVPnetIMType,
                                                userName,
                                                item.Password,
                                                auth);
                if(client.GetProjectorConfigDumpData(filePath,token))
                {
                    return true;
                }
                else if (client.HttpPjRetCode == -5)
                {
                    client = null;
                    // Final attempt, Basic with FWUpdate_New_UserName. Its result is returned
                    // directly, so false here ends the ladder.
                    GetHTTPAuthenticateType(ESCVPnetVersion.V1, Usage_UserNameType.FWUpdateUserName,
                         ref auth, ref userName);
                    client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.PjFwUpdate,
                                                    item.IpAddress,
                                                    item.ESCVPnetIMType,
                                                    userName,
                                                    item.Password,
                                                    auth);
                    if(client.GetProjectorConfigDumpData(filePath,token))
                    {
                        return true;
                    }
                    else return false;
                }
                else return false;
            }
            else return false;
        }

        #region プロトコルバーション別認証タイプ取得(その他)

        /// <summary>
        /// 使用するユーザ名の種類
        /// </summary>
        public enum Usage_UserNameType
        {
            /// <summary>
            /// With V1 or an unknown version, Null behaves like FWUpdateUserName because only
            /// WebUserName changes the user name. With V2 the value is ignored.
            /// </summary>
            Null,
            FWUpdateUserName,
            WebUserName,        // "EPSONWEB"
        }

        /// <summary>
        /// Public and empty by default. Whatever a caller stores here is the user name for every
        /// Basic attempt that does not ask for WebUserName.
        /// </summary>
        public string FWUpdate_New_UserName = string.Empty;

        /// <summary>
        /// プロトコルバーション別認証タイプ取得
        /// </summary>
        /// <param name="version">プロトコルバージョン</param>
        /// <param name="userNameType">ユーザ名種類</param>
        /// <param name="outAuthType">HTTP認証の種類</param>
        /// <param name="outUserName">ユーザ名</param>
        public void GetHTTPAuthenticateType(ESCVPnetVersion version,
                                            Usage_UserNameType userNameType,
                                            ref HTTPAuthenticate.Type outAuthType,
                                            ref string outUserName)
        {
            // Worked results: (V1, Null) gives Basic with FWUpdate_New_UserName; (V1, WebUserName)
            // gives Basic with Web_UserName; (V2, any type) gives Digest with Web_UserName. Both
            // ref outputs are always overwritten, so their values on entry do not matter.
            switch (version)
            {
                case ESCVPnetVersion.V1:
                    outAuthType = HTTPAuthenticate.Type.Basic;
                    outUserName = FWUpdate_New_UserName;
                    if (Usage_UserNameType.WebUserName == userNameType) { outUserName = Web_UserName; }
                    break;
                case ESCVPnetVersion.V2:
                    outAuthType = HTTPAuthenticate.Type.Digest;
                    outUserName = Web_UserName;
                    break;
                // Same as the V1 branch, so any version value other than V2 gets Basic
                // authentication.
                default:
                    outAuthType = HTTPAuthenticate.Type.Basic;
                    outUserName = FWUpdate_New_UserName;
                    if (Usage_UserNameType.WebUserName == userNameType) { outUserName = Web_UserName; }
                    break;
            }
        }
        #endregion // プロトコルバーション別認証タイプ取得(その他)

        #endregion // プロジェクターFW取得

        #region PJLink

        /// <summary>
        /// Fills the ref item from a single PJLink session. Connect and the registration-details
        /// read must both succeed, or the item is left unchanged. After that, each status command
        /// updates its own fields only when it succeeds.
        /// </summary>
        public PJLinkClient.ErrorCodePJLink GetProjectorInfoPJLink(
            ref NodeItemData item,
            CancellationToken cancelToken)
        {
            PJLinkClient.ErrorCodePJLink err = PJLinkClient.ErrorCodePJLink.Success;
            PJLinkClient PJLink = null;
            // One response object is reused by every command. Each SendPJLinkCommand fills it
            // before the matching parse reads Param, so the order of send then parse must be kept
            // for each query.
            PJLinkParceRequestCommand recvevent = new PJLinkParceRequestCommand();
            try
            {
                int PJLinkClass = item.PJLinkClass;
                IPAddress ipAdd = IPAddress.Parse(item.IpAddress);
                string Password = item.Password;
                PJLink = new PJLinkClient(ipAdd, Password);
                err = PJLink.Connect(cancelToken);
                // Throwing here jumps to the empty catch, skipping every query. err still holds
                // the connect error code, and finally still calls Disconnect.
                if (err != PJLinkClient.ErrorCodePJLink.Success) throw new Exception();
                //---------------------------
                //プロジェクター詳細情報取得(登録時１回のみ取得)
                //---------------------------
                string Manufacturer = string.Empty;
                string productName = string.Empty;
                string serialNumber = string.Empty;
                string projectorName = string.Empty;
                // Note the ref order: product name comes first and manufacturer second. A failure
                // aborts the same way as a failed connect.
                err = PJLink.GetProjectorDetailInfoRegisterOnce(ref productName,
                                                       ref Manufacturer,
                                                       ref serialNumber,
                                                       ref projectorName);
                if (err != PJLinkClient.ErrorCodePJLink.Success) throw new Exception();
                //---------------------------
                //プロジェクター詳細情報取得レスポンス解析
                //---------------------------
                item.SerialNumber = serialNumber;
                item.ModelNumber = productName;
                item.Manufacturer = Manufacturer;
                item.ProjectorName = projectorName;
                // Set to Lamp on every successful registration read, whatever the later LAMP_INFO
                // response contains.
                item.LSType = LightSourceType.Lamp;
                //---------------------------
                //電源状態
                //---------------------------
                err = PJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.POWOR_INFO, ref recvevent, false);
                //---------------------------
                //PJLinkシーケンスエラー用適用時のみ
                //---------------------------
                if (err == PJLinkClient.ErrorCodePJLink.Success)
                {
                    //---------------------------
                    //レスポンス解析
                    //---------------------------
                    PJLinkPowerStatus.PowerStatus status = PJLinkPowerStatus.PowerStatus.Null;
                    // Cooling maps to Off and WarmUp maps to On. Any other parsed state, or a
                    // parse failure, sets Null.
                    if (true == PJLinkPowerStatus.ParseCommand(recvevent.Param, ref status))
                    {
                        switch (status)
                        {
                            case PJLinkPowerStatus.PowerStatus.PowerOFF:
                            case PJLinkPowerStatus.PowerStatus.Cooling:
                                item.StatusPower = PowerStatus.Off;
                                break;
                            case PJLinkPowerStatus.PowerStatus.PowerON:
                            case PJLinkPowerStatus.PowerStatus.WarmUp:
                                item.StatusPower = PowerStatus.On;
                                break;
                            default:
                                item.StatusPower = PowerStatus.Null;
                                break;
                        }
                    }
                    else
                    {
                        item.StatusPower = PowerStatus.Null;
                    }
                }
                //---------------------------
                //ミュート状態
                //---------------------------
                err = PJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_INFO, ref recvevent, false);
                //---------------------------
                //PJLinkシーケンスエラー用適用時のみ
                //---------------------------
                if (err == PJLinkClient.ErrorCodePJLink.Success)
                {
                    //---------------------------
                    //レスポンス解析
                    //---------------------------
                    bool bVideoMute = false;
                    bool bAudioMute = false;
                    // Mute is On if either video or audio mute is set; for example, video muted
                    // with audio unmuted gives On. A parse failure sets Null instead of Off.
                    if (true == PJLinkCommand.CheckParameterAVMute(recvevent.Param,
                                                                    ref bVideoMute,
                                                                    ref bAudioMute))
                    {
                        if (bVideoMute || bAudioMute)
                            item.StatusAVMute = AVMuteStatus.On;
                        else
                            item.StatusAVMute = AVMuteStatus.Off;
                    }
                    else
                    {
                        item.StatusAVMute = AVMuteStatus.Null;
                    }
                }
                //---------------------------
                //入力ソース
                //---------------------------
                err = PJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.INPUT_INFO, ref recvevent, false);
                //---------------------------
                //PJLinkシーケンスエラー用適用時のみ
                //---------------------------
                if (err == PJLinkClient.ErrorCodePJLink.Success)
                {
                    //---------------------------
                    //レスポンス解析
                    //---------------------------
                    PJLinkInputSource source = new PJLinkInputSource();

                    // The item's PJLinkClass is passed with the response, so the same reply may
                    // parse differently for different classes.
                    if (true == PJLinkCommand.ParseInputSource(PJLinkClass, recvevent.Param, ref source))
                    {
                        // Each known kind is copied together with its source parameter. An
                        // unrecognised kind, like a parse failure, gives Unknown with an empty
                        // parameter, so a stale parameter is never left next to a new kind.
                        switch (source.kind)
                        {
                            case PJLinkInputSource.SourceKind.RGB:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.RGB;
                                item.SourceParamPJLink = source.source;
                                break;
                            case PJLinkInputSource.SourceKind.VIDEO:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.VIDEO;
                                item.SourceParamPJLink = source.source;
                                break;
                            case PJLinkInputSource.SourceKind.DIGITAL:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.DIGITAL;
                                item.SourceParamPJLink = source.source;
                                break;
                            case PJLinkInputSource.SourceKind.STORAGE:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.STORAGE;
                                item.SourceParamPJLink = source.source;
                                break;
                            case PJLinkInputSource.SourceKind.NETWORK:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.NETWORK;
                                item.SourceParamPJLink = source.source;
                                break;
                            case PJLinkInputSource.SourceKind.INTERNAL:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.INTERNAL;
                                item.SourceParamPJLink = source.source;
                                break;

                            default:
                                item.SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
                                item.SourceParamPJLink = string.Empty;
                                break;
                        }
                    }
                    else
                    {
                        item.SourceKindPJLink = InputSourcePJLink.SourceKind.Unknown;
                        item.SourceParamPJLink = string.Empty;
                    }
                }
                //---------------------------
                //光源状態
                //---------------------------
                err = PJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.LAMP_INFO, ref recvevent, false);
                //---------------------------
                //PJLinkシーケンスエラー用適用時のみ
                //---------------------------
                if (err == PJLinkClient.ErrorCodePJLink.Success)
                {
                    //---------------------------
                    //レスポンス解析
                    //---------------------------
                    List<int> lightSource = new List<int>();
                    // On a parse failure the list is cleared so that SetLightSource receives an
                    // empty list instead of partly parsed values.
                    if (false == PJLinkCommand.ParseLightSource(recvevent.Param, ref lightSource))
                    {
                        lightSource.Clear();
                    }
                    item.SetLightSource(lightSource);
                }
                //---------------------------
                //Status情報
                //---------------------------
                err = PJLink.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.STATUS_INFO, ref recvevent, false);
                //---------------------------
                //PJLinkシーケンスエラー用適用時のみ
                //---------------------------
                if (err == PJLinkClient.ErrorCodePJLink.Success)
                {
                    //---------------------------
                    //レスポンス解析
                    //---------------------------
                    PJLinkErrorStatus errStatus = new PJLinkErrorStatus();
                    // Each of the six categories is sorted on its own: Warning adds its kind to
                    // Warnings, Abnormal adds it to Abnormals, and any other status adds nothing.
                    // With no problems reported, both lists stay empty but are still passed to
                    // SetErrorInformation.
                    if (PJLinkErrorStatus.ParseErrorStatus(recvevent.Param, ref errStatus))
                    {
                        ErrorInfoSourcePJLink error_info = new ErrorInfoSourcePJLink();
                        //---------------------------
                        switch (errStatus.Fun)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.FUN);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.FUN);
                                break;
                        }
                        //---------------------------
                        switch (errStatus.Lamp)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.LAMP);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.LAMP);
                                break;
                        }
                        //---------------------------
                        switch (errStatus.Temp)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.TEMP);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.TEMP);
                                break;
                        }
                        //---------------------------
                        switch (errStatus.Cover)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.COVER);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.COVER);
                                break;
                        }
                        //---------------------------
                        switch (errStatus.Filter)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.FILTER);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.FILTER);
                                break;
                        }
                        //---------------------------
                        switch (errStatus.Other)
                        {
                            case PJLinkErrorStatus.Status.Warning:
                                error_info.Warnings.Add(ErrorInfoSourcePJLink.ErrorKind.OTHER);
                                break;
                            case PJLinkErrorStatus.Status.Abnormal:
                                error_info.Abnormals.Add(ErrorInfoSourcePJLink.ErrorKind.OTHER);
                                break;
                        }

                        item.SetErrorInformation(error_info, true);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // PJLink is null only if an exception came before the client was built, for
                // example while parsing the IP address. Otherwise the connection is closed on
                // every path.
                if (PJLink != null)
                {
                    PJLink.Disconnect();
                }
            }
            // This is the last code assigned, which can be a failure from a query whose fields
            // were skipped.
            return err;
        }
        #endregion //PJLink

        #region ESC/VP.net ManageRecvMgr

        /// <summary>
        /// Sends the standby setting over ESC/VP.net and returns the connect result.
        /// </summary>
        public ESCVPnetClient.ErrorCodeESCVPnet ESCVPnetSetPowerStandby(
                                IPAddress address,
                                string password,
                                CancellationToken cancelToken)
        {
            // When standby setting is disabled in the environment info, the method returns Success
            // without opening any connection.
            if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ProjectorStanbySettingEnable == false)
                return ESCVPnetClient.ErrorCodeESCVPnet.Success;

            ESCVPnetClient.ErrorCodeESCVPnet err = ESCVPnetClient.ErrorCodeESCVPnet.Success;
            ProjectorClient projectorClient = null;
            try
            {
                // The ESC/VP.net client is wrapped in a ProjectorClient, and the wrapper's
                // ESCVPnet member is used for both Connect and Disconnect.
                projectorClient = new ProjectorClient(-1, new ESCVPnetClient(address, password));
                err = projectorClient.ESCVPnet.Connect(cancelToken);
                // A failed connect throws to the empty catch, so nothing is sent and the connect
                // error code is returned.
                if (err != ESCVPnetClient.ErrorCodeESCVPnet.Success) throw new Exception();
                //---------------------------
                //スタンバイモード設定
                //---------------------------
                List<ESCVPnetCommandControlEvent.EventKind> sendEvents = new List<ESCVPnetCommandControlEvent.EventKind>();
                // Both events go out in one Send call, in list order. Send's outcome and recvevent
                // are not inspected, so err reflects only the connect step.
                sendEvents.Add(ESCVPnetCommandControlEvent.EventKind.SPOWER_ON);
                sendEvents.Add(ESCVPnetCommandControlEvent.EventKind.SPOWER_01);
                ProjectorClientEvent recvevent = new ProjectorClientEvent();
                projectorClient.Send(sendEvents, ref recvevent);
            }
            catch (Exception)
            {

            }
            finally
            {
                if (projectorClient != null)
                {
                    // Runs even after a failed connect or send. projectorClient is null only if
                    // building the clients threw.
                    projectorClient.ESCVPnet.Disconnect();
                }
            }
            return err;
        }

        /// <summary>
        /// シリアルナンバー有効性チェック
        /// </summary>
        /// <param name="value"></param>
        /// <returns>value が有効な時はtrue</returns>
        public static bool ESCVPnetSerialNumberIsValid(string value)
        {
            // Null or empty fails first, so the Equals calls below never run on null.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // The comparisons are exact and case-sensitive, so only these literal strings are
            // rejected. For example, "ERR: " with a trailing space would be accepted.
            if (value.Equals("ERR:"))
            {
                return false;
            }
            if (value.Equals("00000000000"))
            {
                return false;
            }
            if (value.Equals("-----"))
            {
                return false;
            }
            return true;
        }

        #endregion ESC/VP.net ManageSendMgr

        #region 

        /// <summary>
        /// Makes one unauthenticated request, with IM type 0 and empty user name and password.
        /// There is no retry ladder, and the result is null whenever GetSMFDeviceInfo reports
        /// failure.
        /// </summary>
        public HTTPSMFDeviceInfo GetSMFDeviceInfo(string address)
        {
            HTTPSMFDeviceInfo reqRecive = null;
            HttpFWUpdateClient client = new HttpFWUpdateClient(HttpFWUpdateClient.FwUpdateType.SmfFwUpdate,
                          address,
                          0,
                          "",
                          "",
                          HTTPAuthenticate.Type.Non);

            if (client.GetSMFDeviceInfo(out reqRecive))
            {
                return reqRecive;
            }

            return null;
        }

        #endregion 
    }
}
