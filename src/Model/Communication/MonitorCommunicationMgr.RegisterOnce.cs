/*
 * Handles the reply to the one-time registration request sent to a projector, and sends three
 * single projector commands. For ESC/VP.net replies, an authentication error during info
 * re-acquisition with a changed protocol version triggers password retries; a retry that succeeds
 * restarts registration. Otherwise a network error drops the projector from watching, and a good
 * reply is copied event by event into the node item. The ESC/VP.net path then fetches firmware
 * info, finalizes the registration flags, saves the item and refreshes its details. PJLink replies
 * fill name, model, vendor and serial. The other methods check the item's state and then queue or
 * send one command.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Communication
{
    /// <summary>
    /// モニタリング通信管理クラス
    /// </summary>
    internal partial class MonitorCommunicationMgr
    {
        /// <summary>
        /// 登録時 
        /// </summary>
        /// <param name="result"></param>
        private void SendItemRegisterOnce_RequestResultEvent(ProjectorClientEvent result)
        {
            // Events without a client are ignored. The node item is found by the client's ID, and
            // replies for items no longer in the tree are dropped.
            if (null == result.client) { return; }
            var cData = MonitorEngine.Engine.NodeRootItem.FindChildItem(result.client.ID);
            if (cData == null) { return; }

            // Only ESC/VP.net replies can trigger the password retry and the stored version
            // update.
            if (ProjectorProtocol.ESCVPnet == result.Protocol)
            {
                #region ESCVP 認証エラー
                // Retry only when the reply is an auth error, the item is flagged for
                // re-acquisition and the stored version differs from the one the client reports.
                // The stored version is updated further down, so this comparison sees the previous
                // value.
                if (true == result.IsNetworkErrorAuth() && true == cData.IsPJInfoReAcquisition && cData.ESCVPnetVersion != result.client.ESCVPnet.Version)
                {
                    // Holds the last candidate password tried. It is written to the item only if
                    // the final err is 0.
                    string password = string.Empty;
                    // Starting as ErrorNetworkAuth makes the first candidate's branch run.
                    var err = ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth;
                    try
                    {
                        Tools.DebugLog("[Poling]ResultEvent", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}] - Try Password Update - Protcol[{2}].", cData.ID, cData.IpAddress, result.client.ESCVPnet.Version.ToString());
                        // ESCVPnet2であれば、MACアドレスのパスに対して認証してみる
                        // 認証OKであれば、パスワードに追加
                        // それでもダメな場合は、adminでトライしてみる
                        // ESCVPnet2以外の場合は、パスワード無しで認証してみる
                        // 認証成功した場合は、パスワードを保持する
                        if (ESCVPnetVersion.V2 == result.client.ESCVPnet.Version)
                        {
                            if (ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth == err)
                            {
                                // Each attempt gets its own token source that cancels after 10000
                                // ms, so every candidate has a full 10 seconds.
                                CancellationTokenSource cancelToken = new CancellationTokenSource(10000);
                                string cIdentifier = string.Empty;
                                // For V2 the first candidate is the identifier read back from the
                                // projector itself. If that read fails, err stays non-success and
                                // the next branch decides whether to try again.
                                err = result.client.ESCVPnet.GetProjectorIdentifier(cancelToken.Token, ref cIdentifier);
                                if (ESCVPnetClient.ErrorCodeESCVPnet.Success == err)
                                {
                                    password = cIdentifier;
                                    result.client.ESCVPnet.MonitorPassword = password;
                                    // The candidate is set as MonitorPassword before Connect, so
                                    // the connection uses it.
                                    err = result.client.ESCVPnet.Connect(cancelToken.Token);
                                    // Any nonzero connect result is folded back into
                                    // ErrorNetworkAuth, which sends control into the fallback
                                    // branch below.
                                    if (0 != err) { err = ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth; }
                                }
                            }
                            // Fallback candidate "admin", tried when the identifier could not be
                            // read or did not authenticate.
                            if (ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth == err)
                            {
                                CancellationTokenSource cancelToken = new CancellationTokenSource(10000);
                                password = "admin";
                                result.client.ESCVPnet.MonitorPassword = password;
                                err = result.client.ESCVPnet.Connect(cancelToken.Token);
                                if (0 != err) { err = ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth; }
                            }
                        }
                        else
                        {
                            // Protocols other than V2 get a single attempt with an empty password.
                            if ( ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth == err)
                            {
                                CancellationTokenSource cancelToken = new CancellationTokenSource(10000);
                                password = "";
                                result.client.ESCVPnet.MonitorPassword = password;
                                err = result.client.ESCVPnet.Connect(cancelToken.Token);
                                if (0 != err) { err = ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth; }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception counts as an auth failure, so the item's stored password
                        // is left unchanged.
                        err = ESCVPnetClient.ErrorCodeESCVPnet.ErrorNetworkAuth;
                    }
                    finally
                    {
                        // On any failure the client is disconnected before the outcome is logged.
                        if (0 != err)
                        {
                            result.client.ESCVPnet.Disconnect();
                        }
                        Tools.DebugLog("[Poling]ResultEvent", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}] - Try Password Update - Result[{2}].", cData.ID, cData.IpAddress, err);
                    }
                    // Only a fully successful attempt reaches here.
                    if (0 == err)
                    {
                        // The password that worked is stored on the item so later connections use
                        // it.
                        cData.Password = password;

                        // 認証が通ったので、かつ認証周りのために最初から
                        RemoveWatchProjector(result.client.ID);
                        UpdateProjectorDetailInfoRegisterOnce(cData);
                        return;
                    }
                }
                #endregion

                // Reached whenever no retry ran or no retry succeeded. The version is stored
                // before the network-error check, so it is saved even if the reply is then treated
                // as an error.
                cData.ESCVPnetVersion = result.client.ESCVPnet.Version;
            }

            //リクエスト結果で、認証やネットワークのエラー
            if (true == result.IsNetworkError())
            {
                // Network or auth errors end processing here. The item leaves the watch list and
                // is handed to the error handler with the reply status; no item fields are
                // updated.
                Tools.DebugLog("[Poling]ResultEvent", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}] - NetworkError.", cData.ID, cData.IpAddress);
                RemoveWatchProjector(result.client.ID);
                RequestResultEvent_Occured_NetworkError(cData, result.Status);
                return;
            }

            #region ESCVPnet
            if (ProjectorProtocol.ESCVPnet == result.Protocol)
            {
                // -1 means "no usable IMMAXOPTEMP reply". It stays -1 if that event is missing or
                // fails to parse.
                double ModelEnvTempMax = -1;
                // Events are applied in list order, so later events can overwrite earlier ones. An
                // LSTYPE reply after PJINFO replaces the light source guessed from the model.
                foreach (ProjectorClientEventData evData in result.EventResultList)
                {
                    switch (evData.EventESCVPnet)
                    {
                        case ESCVPnetCommandControlEvent.EventKind.PJINFO:
                            {
                                string model = string.Empty;
                                // If parsing succeeds, the model is stored and its light source
                                // derived from it. If parsing fails, the item falls back to Lamp
                                // and the "-----" placeholder, which the firmware model may
                                // replace later.
                                if (ESCVPnetCommandControlEvent.ParseCommandPJINFO(evData.Result, ref model) == true)
                                {
                                    cData.ModelNumber = model;

                                    if (ESCVPnetLightSourceType.Laser == ESCVPnetCommandControlEvent.CheckLightSourceType(model))
                                    {
                                        cData.LSType = LightSourceType.Laser;
                                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent PJINFO {0} Laser", model), "SendItemRegisterOnce_RequestResultEvent");
                                    }
                                    else
                                    {
                                        cData.LSType = LightSourceType.Lamp;
                                        Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent PJINFO {0} Lamp", model), "SendItemRegisterOnce_RequestResultEvent");
                                    }
                                }
                                else
                                {
                                    cData.LSType = LightSourceType.Lamp;
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent PJINFO Err {0} Lamp", model), "SendItemRegisterOnce_RequestResultEvent");
                                    cData.ModelNumber = "-----";
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.SNO:
                            {
                                string snNo = string.Empty;
                                // The serial is cleared when parsing fails so an old value is not
                                // kept.
                                if (ESCVPnetCommandControlEvent.ParseCommandSNO(evData.Result, ref snNo) == true)
                                {
                                    cData.SerialNumber = snNo;
                                }
                                else
                                {
                                    cData.SerialNumber = string.Empty;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.LSTYPE:
                            {
                                // Only exact "01" and "00" change LSType. Any other reply leaves
                                // the current value and is just logged.
                                if (evData.Result.Equals("01"))
                                {
                                    cData.LSType = LightSourceType.Laser;
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent LSType Laser", "SendItemRegisterOnce_RequestResultEvent");
                                }
                                else if(evData.Result.Equals("00"))
                                {
                                    cData.LSType = LightSourceType.Lamp;
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent LSType Lamp", "SendItemRegisterOnce_RequestResultEvent");
                                }
                                else
                                {
                                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MonitorCommunicationMgr.SendItemRegisterOnce_RequestResultEvent LSType None", "SendItemRegisterOnce_RequestResultEvent");
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.NWMAC:
                            {
                                // The wired MAC is stored as received, without any check.
                                cData.MacAddress = evData.Result;
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.NWWLMAC:
                            {
                                // The wireless MAC is used only while the stored MAC counts as
                                // undefined. A valid wired MAC seen earlier is therefore kept.
                                if (ESCVPnetCommand.IsUndefinedMacAddress(cData.MacAddress) == true)
                                {
                                    cData.MacAddress = evData.Result;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.MBStatus:
                            {
                                // status and nowMsgNum are only parse outputs. Support is decided
                                // purely by whether the reply parses.
                                uint status = 0;
                                uint nowMsgNum = 1;
                                if (ESCVPnetCommandControlEvent.ParseCommandMBSTATUS(evData.Result, ref status, ref nowMsgNum) == true)
                                {
                                    cData.IsSupportMessageBroadcast = true;
                                }
                                else
                                {
                                    cData.IsSupportMessageBroadcast = false;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMWEBCAPDISP:
                            {
                                bool enable = false;
                                // A parse failure forces enable to false, whatever the parser left
                                // in it.
                                if (ESCVPnetCommandControlEvent.ParseCommandIMWEBCAPDISP(evData.Result, ref enable) == true)
                                {
                                }
                                else
                                {
                                    enable = false;
                                }
                                cData.IsSupportRemoteCameraAccess = enable;
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMFUNC_0C:
                            {
                                AutoCorrectionType autoCorrectionType = AutoCorrectionType.NoFunction;
                                // Auto-correction support is merged with OR across the 0C, 0E and
                                // 11 events, and existing bits are never cleared here. If two
                                // events report different types, both end up set.
                                if (ESCVPnetCommandControlEvent.ParseCommandAutoCorrectionType0C(evData.Result, ref autoCorrectionType) == true)
                                {
                                    cData.SupportAutoCorrection |= autoCorrectionType;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMFUNC_0E:
                            {
                                AutoCorrectionType autoCorrectionType = AutoCorrectionType.NoFunction;
                                if (ESCVPnetCommandControlEvent.ParseCommandAutoCorrectionType0E(evData.Result, ref autoCorrectionType) == true)
                                {
                                    cData.SupportAutoCorrection |= autoCorrectionType;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMFUNC_0F:
                            {
                                // Only the exact reply "01" marks voltage-log support; anything
                                // else, including an error, clears it.
                                if (evData.Result.Equals("01"))
                                {
                                    cData.IsSupportPowerSupplyVoltageLog = true;
                                }
                                else
                                {
                                    cData.IsSupportPowerSupplyVoltageLog = false;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMFUNC_10:
                            {
                                // Same rule for the intake-air temperature log: only "01" enables
                                // it.
                                if (evData.Result.Equals("01"))
                                {
                                    cData.IsSupportIntakeAirtemperatureLog = true;
                                }
                                else
                                {
                                    cData.IsSupportIntakeAirtemperatureLog = false;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMFUNC_11:
                            {
                                AutoCorrectionType autoCorrectionType = AutoCorrectionType.NoFunction;
                                // Same OR-merge as the 0C and 0E events.
                                if (ESCVPnetCommandControlEvent.ParseCommandAutoCorrectionType11(evData.Result, ref autoCorrectionType) == true)
                                {
                                    cData.SupportAutoCorrection |= autoCorrectionType;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMMAXOPTEMP:
                            {
                                double temp = -1;
                                // A parse failure resets temp to -1, so the environment log is
                                // reported as unsupported below.
                                if (ESCVPnetCommandControlEvent.ParseCommandIMMAXOPTEMP(evData.Result, ref temp) == true)
                                {
                                }
                                else
                                {
                                    temp = -1;
                                }
                                ModelEnvTempMax = temp;
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.SOURCELIST:
                            {
                                List<ESCVPnetSourceItem> itemList = new List<ESCVPnetSourceItem>();
                                // On parse failure the list is cleared, so the slot update
                                // receives an empty source list rather than a partial one.
                                if (ESCVPnetCommandControlEvent.ParseCommandSOURCELIST(evData.Result, ref itemList) == true)
                                {
                                }
                                else
                                {
                                    itemList.Clear();
                                }
                                // Called for every SOURCELIST event, including an empty list.
                                MonitorEngine.Engine.SlotSourceUpdate(cData.ID, itemList);
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.IMNWPNAME:
                            {
                                // The name changes only when the reply is not "ERR:" and differs
                                // from the current name.
                                if (!(evData.Result.Equals("ERR:")) && !(evData.Result.Equals(cData.ProjectorName)))
                                {
                                    cData.ProjectorName = evData.Result;
                                }
                            }
                            break;
                        case ESCVPnetCommandControlEvent.EventKind.EXTCAMERASTS:
                            {
                                ExternalCameraStatus status = ExternalCameraStatus.NotSupported;
                                // The parse result is ignored. status keeps NotSupported unless
                                // the parser sets it, so an unparsable reply reads as no external
                                // camera.
                                ESCVPnetCommandControlEvent.ParseCommandEXTCAMERASTS(evData.Result, ref status);

                                cData.IsSupportExternalCamera = (status != ExternalCameraStatus.NotSupported);
                            }
                            break;
                    }
                }

                // Envの設定がある場合はON
                if (ModelEnvTempMax != -1)
                {
                    // A parsed maximum temperature turns on the environment log and records the
                    // model's limit. For example, a parsed 40 sets support and SpecEnvTempMax to
                    // 40.
                    cData.IsSupportEnvTemperatureLog = true;
                    cData.SpecEnvTempMax = ModelEnvTempMax;
                }
                else
                {
                    // Without a parsed temperature, support is cleared and SpecEnvTempMax keeps
                    // its previous value.
                    cData.IsSupportEnvTemperatureLog = false;
                }

                // Items registered without a connection are forced into network standby with a
                // 2000 ms timeout, using the item's stored password. The RegMethod change below
                // means this happens only on the first such reply.
                if(PjRegMethod.Unconnect == cData.RegMethod)
                {
                    CancellationTokenSource cancelToken = new CancellationTokenSource(2000);
                    // Force standby network(sleep network mode)
                    ESCVPnetSetPowerStandby(IPAddress.Parse(cData.IpAddress), cData.Password, cancelToken.Token);
                }

                // なにはともあれFileVersionを再度取得する（プロジェクター状態変化、ファイルの更新状態等知るために）
                var pjfw = MonitorEngine.Engine.Communication.GetProjectorFWVersion(cData.IpAddress, cData.ESCVPnetIMType, cData.Password, cData.ESCVPnetVersion);
                // SMF device info is requested only when firmware info came back and reports SMF
                // support; otherwise null is passed on.
                HTTPSMFDeviceInfo smffw = null;
                if ((pjfw != null) && (pjfw.IsSupportSMFDevice))
                {
                    smffw = MonitorEngine.Engine.Communication.GetSMFDeviceInfo(cData.IpAddress);
                }
                // Either argument may be null here.
                cData.SetFWVersionInfo(pjfw, smffw);

                // モデル名が"-----"であれば、FileVersionから取得したモデル名を代入する。
                if ((pjfw != null) && (!string.IsNullOrEmpty(pjfw.Model)) && (cData.ModelNumber.Equals(pjfw.Model) != true) && cData.ModelNumber.Equals("-----"))
                {
                    // The firmware model replaces the model number only while it is still the
                    // "-----" placeholder set when PJINFO failed.
                    cData.ModelNumber = pjfw.Model;
                }

                // An unconnected registration is promoted to Unicast. The serial seen now is
                // recorded as the registered serial.
                if (cData.RegMethod == PjRegMethod.Unconnect)
                {
                    cData.SerialNumberRegistered = cData.SerialNumber;
                    cData.RegMethod = PjRegMethod.Unicast;
                }
                if (cData.IsImportProjector == true)
                {
                    // Imported projectors also adopt the current serial as their registered one.
                    cData.SerialNumberRegistered = cData.SerialNumber;
                }

                //Web Update Notification
                MonitorEngine.Engine.FWUpdateWebUpdateStatusLatestFW(cData, true);

                // After this item's latest-firmware status is updated, the active latest-firmware
                // status is recomputed.
                MonitorEngine.Engine.FWUpdateWebUpdateStatusActiveLatestFW();

                // These flags are cleared before the database write, so the saved item no longer
                // asks for re-acquisition or import handling.
                cData.IsPJInfoReAcquisition = false;
                cData.IsImportProjector = false;

                // Registration details are passed on to the scheduled-update side first, then the
                // item is saved and its detail info refreshed.
                MonitorEngine.Engine.FWUpdateScUpdateProjectorInformation(cData);

                MonitorEngine.Engine.DataMgr.DatabaseWriteItemInfo(cData.ID);

                UpdateProjectorDetailInfo(cData);
            }
            #endregion

            #region PJLink
            if (ProjectorProtocol.PJLink == result.Protocol)
            {
                // PJLink fields are copied only on a successful reply. The flags are cleared and
                // the item is saved either way.
                if (result.Status == ProjectorClientBase.ErrorCode.Success)
                {
                    // The PJLink class the client reports is kept, because later PJLink commands
                    // such as the input switch below are built with it.
                    cData.PJLinkClass = result.client.PJLink.PJLinkClass;
                    foreach (ProjectorClientEventData evData in result.EventResultList)
                    {
                        string res = evData.Result;
                        // Reply kinds other than these four are ignored.
                        switch (evData.EventPJLink.Kind)
                        {
                            case PJLinkCommand.PJLINK_COMMAND_ID.NAME_INFO:
                                cData.ProjectorName = res;
                                break;
                            case PJLinkCommand.PJLINK_COMMAND_ID.MODEL_INFO:
                                cData.ModelNumber = res;
                                break;
                            case PJLinkCommand.PJLINK_COMMAND_ID.VENDER_INFO:
                                cData.Manufacturer = res;
                                break;
                            case PJLinkCommand.PJLINK_COMMAND_ID.SERIAL_NUMBER:
                                cData.SerialNumber = res;
                                break;
                        }
                    }
                }
                // The flags are cleared even on failure, so a failed PJLink reply is not retried
                // through re-acquisition.
                cData.IsPJInfoReAcquisition = false;
                cData.IsImportProjector = false;

                MonitorEngine.Engine.DataMgr.DatabaseWriteItemInfo(cData.ID);
                UpdateProjectorDetailInfo(cData);
            }
            #endregion
        }
        /// <summary>
        /// Returns 1 without sending for non-PJLink items, and 0 once the INPUT command is queued.
        /// The command's outcome arrives only through callbackEvent, not through the return value.
        /// </summary>
        public int PJLinkSendInputSource(NodeItemData item, string input, SendWatchItem.RequestResultDelegate callbackEvent)
        {
            if (item.Protocol != PjProtocol.PJLink)
            {
                return (1);
            }

            // A fresh client is built from the item's address and password instead of reusing a
            // watched one. IPAddress.Parse throws on a malformed address string.
            ProjectorClient client = new ProjectorClient(item.ID, new PJLinkClient(IPAddress.Parse(item.IpAddress), item.Password));
            SendWatchItem newRequestRepeatItem = new SendWatchItem();
            newRequestRepeatItem.client = client;

            // The command is built with the PJLink class stored at registration.
            newRequestRepeatItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.INPUT, input));
            newRequestRepeatItem.RequestResultEvent += callbackEvent;
            // All such requests go to the first send-watch thread.
            SendWatchThreads[0].SendWatchObject.AddSendWatchItem(newRequestRepeatItem);
            return (0);
        }

        /// <summary>
        /// Returns true only when every state check passes, the send succeeds, and a reply for the
        /// chosen correction kind arrives without "ERR:". Every failure returns false.
        /// </summary>
        public bool RunAutoCorrection(NodeItemData item, AutoCorrectionType type)
        {
            if (item.Protocol != PjProtocol.EscVp)
            {
                return false;
            }

            // Items that are unwatched, in network error, already correcting, updating firmware,
            // or warming up or cooling down are refused before anything is sent.
            if ((item.WatchStatus == FLG_ITEM_WATCH.OFF) || (item.IsErrorInformationNetworkError() == true))
            {
                return false;
            }

            if (item.IsProcessedItemAutoCorrection())
            {
                return false;
            }

            if (item.IsProcessedItemFWUpdate())
            {
                return false;
            }

            if ((item.StatusPower == PowerStatus.CoolDown) || (item.StatusPower == PowerStatus.WarmUp))
            {
                return false;
            }

            // Uses the client already in the watch list; an item not being watched gets false.
            ProjectorClient client = FindProjectorClient(item.ID);
            if (client == null)
            {
                return false;
            }

            // err stays true and is returned only when the try block completes; every failure
            // leaves through the catch.
            bool err = true;
            bool cmdexec = false;
            try
            {
                List<ESCVPnetCommandControlEvent.EventKind> evKindList = new List<ESCVPnetCommandControlEvent.EventKind>();
                ProjectorClientEvent evDatebuf = null;
                evKindList.Clear();

                ESCVPnetCommandControlEvent.EventKind eventKind = ESCVPnetCommandControlEvent.EventKind.Unknown;
                // Only Color and Screen map to a command. Any other type sends the Unknown kind,
                // which then has to pass the reply checks below.
                if (type == AutoCorrectionType.Color)
                {
                    eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunColor;
                }
                else if (type == AutoCorrectionType.Screen)
                {
                    eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunScreen;
                }
                evKindList.Add(eventKind);

                evDatebuf = new ProjectorClientEvent();
                evDatebuf.client = client;

                #region Projector コマンド送信
                // Send fills evDatebuf. Its status and per-command results are checked afterwards.
                client.Send(evKindList, ref evDatebuf);
                if (evDatebuf.Status != ProjectorClientBase.ErrorCode.Success)
                {
                    //Command Error
                    throw new Exception();
                }

                // Only replies for the kind that was sent count; "ERR:" in such a reply is a
                // failure.
                foreach (ProjectorClientEventData evData in evDatebuf.EventResultList)
                {
                    if (evData.EventESCVPnet == eventKind)
                    {
                        cmdexec = true;
                        if (evData.Result.Equals("ERR:"))
                        {
                            throw new Exception();
                        }
                    }
                }
                // A send that returned no reply for that kind is treated as failing.
                if (cmdexec != true)
                {
                    //command function error
                    throw new Exception();
                }
                #endregion
            }
            catch (Exception)
            {
                // Exceptions, including the ones thrown above for error replies, all become false.
                return false;
            }

            return err;
        }
        /// <summary>
        /// Same flow as RunAutoCorrection, but sends the refresh-mode cancel. It requires the item
        /// to be in auto-correction refresh mode, where RunAutoCorrection refuses any item already
        /// correcting.
        /// </summary>
        public bool RunAutoCorrectionRefreshCancel(NodeItemData item)
        {
            if (item.Protocol != PjProtocol.EscVp)
            {
                return false;
            }

            if ((item.WatchStatus == FLG_ITEM_WATCH.OFF) || (item.IsErrorInformationNetworkError() == true))
            {
                return false;
            }

            // Cancel is only allowed while the item's current process is the refresh mode.
            if (item.ProcessedItem != NodeItemData.ProcessItem.AutoCorrectionRefreshMode)
            {
                return false;
            }

            if (item.IsProcessedItemFWUpdate())
            {
                return false;
            }

            if ((item.StatusPower == PowerStatus.CoolDown) || (item.StatusPower == PowerStatus.WarmUp))
            {
                return false;
            }

            // As above, only a projector already in the watch list can be sent the cancel.
            ProjectorClient client = FindProjectorClient(item.ID);
            if (client == null)
            {
                return false;
            }

            bool err = true;
            bool cmdexec = false;
            try
            {
                List<ESCVPnetCommandControlEvent.EventKind> evKindList = new List<ESCVPnetCommandControlEvent.EventKind>();
                ProjectorClientEvent evDatebuf = null;
                evKindList.Clear();

                // The single command kind is fixed, so the reply scan below looks only for the
                // cancel reply.
                ESCVPnetCommandControlEvent.EventKind eventKind = ESCVPnetCommandControlEvent.EventKind.AutoCorrectRunRefreshModeCancel;
                evKindList.Add(eventKind);

                evDatebuf = new ProjectorClientEvent();
                evDatebuf.client = client;

                #region Projector コマンド送信
                // Send fills evDatebuf. A non-success status is turned into an exception and ends
                // in false.
                client.Send(evKindList, ref evDatebuf);
                if (evDatebuf.Status != ProjectorClientBase.ErrorCode.Success)
                {
                    //Command Error
                    throw new Exception();
                }

                foreach (ProjectorClientEventData evData in evDatebuf.EventResultList)
                {
                    if (evData.EventESCVPnet == eventKind)
                    {
                        cmdexec = true;
                        if (evData.Result.Equals("ERR:"))
                        {
                            throw new Exception();
                        }
                    }
                }
                // A cancel with no matching reply counts as failed even when the send status was
                // success.
                if (cmdexec != true)
                {
                    //command function error
                    throw new Exception();
                }
                #endregion
            }
            catch (Exception)
            {
                // Every failure, including a thrown error reply, ends here as false.
                return false;
            }

            // True only after the cancel reply was found without "ERR:".
            return err;
        }
    }
}
