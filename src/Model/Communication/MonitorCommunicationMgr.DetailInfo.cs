/*
 * Queues status and identity queries for one projector, choosing the command set by its protocol
 * (ESC/VP.net or PJLink). Each method fills a SendWatchItem with command events and attaches a
 * result handler. Most paths then add the item to the queue of the first send-watch thread; the
 * ESC/VP.net registration path passes it to SendProjectorClientEvent instead.
 * UpdateProjectorDetailInfo queues the status set used at registration and re-registration, while
 * UpdateProjectorDetailInfoRegisterOnce queues a one-shot set of identity and capability queries.
 */
using GaldaLix.Common;
using GaldaLix.ViewModel;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;
using System.Net;

namespace GaldaLix.Model.Communication
{
    /// <summary>
    /// 監視マネージャクラス
    /// </summary>
    internal partial class MonitorCommunicationMgr
    {
        #region プロジェクト情報更新
        /// <summary>
        /// プロジェクタの詳細情報を更新する(プロジェクタ登録/再登録)
        /// </summary>
        /// <param name="item">プロジェクタ情報</param>
        /// <returns></returns>
        private bool UpdateProjectorDetailInfo(NodeItemData item)
        {
            // The flag is set before the protocol branch, so it stays On even when the method
            // returns early. Nothing in this method turns it back off.
            item.AcquiringFlg = AcquiringFlg.On;

            // ESC/VP.net
            if (item.Protocol == PjProtocol.EscVp)
            {
                // An existing client is looked up by item ID and reused; a new one is registered
                // only when none is found.
                ProjectorClient client = FindProjectorClient(item.ID);
                if (client == null)
                {
                    client = RegisterWatchProjector(item);
                    if (client == null)
                    {
                        // プロジェクタの情報を取れなかったとき
                        Tools.DebugLog("[Poling]ResultEvent", LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_INFO, "[{0}] [{1}] - Start(Error).", item.ID, item.IpAddress);
                        // Returns false with AcquiringFlg still On and nothing queued.
                        return false;
                    }                 
                }

                SendWatchItem sendItem = new SendWatchItem();
                sendItem.client = client;

                // FW更新中は通信しない
                if (item.IsProcessedItemFWUpdate())
                {
                    // During a firmware update nothing is queued and the web log notification
                    // below is skipped, yet the caller still gets true. A client registered just
                    // above is kept.
                    return true;
                }

                // While auto correction is in progress the general status commands are left out,
                // so only the auto correction status commands below, if any, are queued.
                if (!item.IsProcessedItemAutoCorrection())
                {
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Lamp);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.PWStatus);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.AVMute);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Source);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.LampStatus);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.LUMCONST);           // 輝度一定
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MENUINFO_0B);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MBStatus);
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SNO);
                    if (item.IsSupportEnvTemperatureLog)
                    {
                        // The ambient temperature query is added only for models that support the
                        // environment temperature log, so EXTCAMERASTS moves one place earlier in
                        // the list when it is absent.
                        sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMAIRTEMP);
                    }
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.EXTCAMERASTS);
                }
                // 自動補正
                if (item.IsAutoCorrectionType(AutoCorrectionType.LightSource))
                {
                    // 光源管理
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusLightSource);
                }
                // The auto correction checks are independent, so one item can carry several of
                // these status commands at once.
                if (item.IsAutoCorrectionType(AutoCorrectionType.Color))
                {
                    // カラー
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusColor);
                }
                if (item.IsAutoCorrectionType(AutoCorrectionType.Screen))
                {
                    // スクリーン
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusScreen);
                }
                if (item.IsAutoCorrectionType(AutoCorrectionType.RefreshMode))
                {
                    // リフレッシュモード
                    sendItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.AutoCorrectStatusRefreshMode);
                }
                // The handler must be attached before the item is queued so that its results reach
                // SendItem_RequestResultEvent.
                sendItem.RequestResultEvent += new SendWatchItem.RequestResultDelegate(SendItem_RequestResultEvent);
				
                // Every ESC/VP.net status item goes to the thread at index 0, whatever the
                // projector.
                SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
                

                // ログ差分取得フラグON時、通知依頼をwebサーバへ送信
                if (item.IsNotifyWebLogCollectionEventLog)
                {
                    // The request is sent only when the global firmware-update log notification
                    // setting is on. Otherwise the per-item flag is cleared, so later calls skip
                    // this block until the flag is set again.
                    if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification)
                    {
                        WebLogCollectionSendCommand(
                            item, UpdateWebServer.LogCollection.LogType.EventLog);
                    }
                    else
                    {
                        item.IsNotifyWebLogCollectionEventLog = false;
                    }
                }
            }
            // PJLink
            else if (item.Protocol == PjProtocol.PJLink)
            {
                // A new PJLink client is built on every call rather than looked up.
                // IPAddress.Parse throws on a null or malformed address, and that exception is not
                // caught here.
                ProjectorClient client = new ProjectorClient(item.ID, new PJLinkClient(IPAddress.Parse(item.IpAddress), item.Password));

                SendWatchItem sendItem = new SendWatchItem();
                sendItem.client = client;
                // Each PJLink command is a query that carries the projector's PJLink class and an
                // empty parameter string.
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.POWOR_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.INPUT_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.AVMUTE_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.LAMP_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.STATUS_INFO, ""));

                sendItem.RequestResultEvent += new SendWatchItem.RequestResultDelegate(SendItem_RequestResultEvent);
                SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
            }

            // Also reached for PJLink and for any other protocol value; for another protocol
            // nothing is queued but true is still returned.
            return true;
        }

        /// <summary>
        /// プロジェクタの詳細情報を更新する(プロジェクタ登録時)
        /// </summary>
        /// <param name="item">プロジェクタ情報</param>
        /// <returns></returns>
        private bool UpdateProjectorDetailInfoRegisterOnce(NodeItemData item)
        {
            // ESC/VP.net
            if (item.Protocol == PjProtocol.EscVp)
            {
                // 初回ワンショット通知
                SendWatchItem sendItemOnce = new SendWatchItem();
                // The one-shot list asks for identity and capability data such as the serial
                // number, light source type and both MAC addresses. No client is set on this item;
                // the projector item is passed with it to SendProjectorClientEvent instead.
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.PJINFO);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SNO);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.LSTYPE);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.NWMAC);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.NWWLMAC);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MBStatus);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMWEBCAPDISP);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMFUNC_0C);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMFUNC_0E);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMFUNC_0F);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMFUNC_10);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMFUNC_11);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMMAXOPTEMP);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SOURCELIST);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.IMNWPNAME);
                sendItemOnce.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.EXTCAMERASTS);

                // Results go to the register-once handler, which is separate from the status
                // handler used above.
                sendItemOnce.RequestResultEvent += new SendWatchItem.RequestResultDelegate(SendItemRegisterOnce_RequestResultEvent);

                int RetValue = SendProjectorClientEvent(item, sendItemOnce);
                // Any nonzero return value counts as a failed send, and false is returned.
                if (RetValue != 0)
                {
                    // 送信失敗
                    return false;
                }
            }
            // PJLink
            else if (item.Protocol == PjProtocol.PJLink)
            {
                // As in the status path, the client is created fresh from the stored address and
                // password.
                ProjectorClient client = new ProjectorClient(item.ID, new PJLinkClient(IPAddress.Parse(item.IpAddress), item.Password));

                SendWatchItem sendItem = new SendWatchItem();
                sendItem.client = client;
                // The four queries ask for the projector name, model, vendor and serial number.
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.NAME_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.MODEL_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.VENDER_INFO, ""));
                sendItem.EventListPJLink.Add(new PJLinkCommandControlEvent(item.PJLinkClass, PJLinkCommand.PJLINK_COMMAND_ID.SERIAL_NUMBER, ""));

                sendItem.RequestResultEvent += new SendWatchItem.RequestResultDelegate(SendItemRegisterOnce_RequestResultEvent);
                // The PJLink item is queued directly, with no return value to check, so this
                // branch always ends in true.
                SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
            }

            return true;
        }
        #endregion
    }
}
