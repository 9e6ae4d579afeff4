/*
 * Collects status for an ESC/VP.net projector node and queues monitoring requests for it.
 * GetProjectorStatusInformation first asks the projector for its section list with IMMSMSECTIONS,
 * then queries each section in one batch. If that path throws, it falls back to a fixed list of
 * older status commands. On nodes that support SMF devices, both paths merge Android TV details
 * fetched over HTTP. GetMessageBroadcastingStatus and SendProjectorClientEvent hand a request to
 * the first send-watch thread, registering the projector when needed, and
 * SendItem_RequestResultEvent handles a finished request by updating the node's protocol version,
 * dropping the connection on network errors, or dispatching the result by protocol.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GaldaLix.Model.Communication
{
    /// <summary>
    /// 監視通信管理クラス
    /// </summary>
    internal partial class MonitorCommunicationMgr
    {
        #region メソッド
        #region プロジェクタの状態情報取得
        /// <summary>
        /// 割込み通信で取得したプロジェクタからの情報を取得する。
        /// </summary>
        /// <param name="item">処理アイテム</param>
        /// <param name="cancelToken">キャンセルトークン</param>
        public ESCVPnetStatusInformation GetProjectorStatusInformation(NodeItemData item, CancellationToken cancelToken)
        {
            // ret is created before the try so the outer catch can still blank it with
            // CreateBlankTable and return it, whichever step fails.
            ESCVPnetStatusInformation ret = new ESCVPnetStatusInformation();
            try
            {
                List<ESCVPnetCommandControlEvent.EventKind> kindList = new List<ESCVPnetCommandControlEvent.EventKind>();
                // Both flags start true. OldCommand is cleared only when the whole new-command
                // block finishes without an exception, so any failure there leads to the older
                // command list being sent instead.
                bool NewCommand = true; //新コマンドでの取得を試みるか
                bool OldCommand = true; //旧コマンドでの取得が必要か

                //パラメータエラー.
                if (item.Protocol != PjProtocol.EscVp)
                {
                    // Each precondition failure throws a bare Exception, which the outer catch
                    // logs and turns into a blank table. No request is sent for a non-ESC/VP node,
                    // an unwatched or network-failed node, or a node busy with auto correction or
                    // firmware update.
                    throw new Exception();
                }

                if (item.WatchStatus == FLG_ITEM_WATCH.OFF || item.IsErrorInformationNetworkError())
                {
                    throw new Exception();
                }
                if (item.IsProcessedItemAutoCorrection())
                {
                    throw new Exception();
                }
                if (item.IsProcessedItemFWUpdate())
                {
                    throw new Exception();
                }

                //プロジェクタクライエント取得
                ProjectorClient client = this.FindProjectorClient(item.ID);
                // Only an already registered client is used here; unlike SendProjectorClientEvent,
                // this method never registers one.
                if (client == null)
                {
                    throw new Exception();
                }

                //--------------------------------------
                //新コマンド対応プロジェクタ
                //--------------------------------------
                if (NewCommand)
                {
                    // Any exception inside this block, including the OperationCanceledException
                    // raised within it, is caught below. Partial results are cleared and the
                    // old-command path may run, unless cancellation is detected again first.
                    try
                    {
                        ProjectorClientEvent result = null;
                        Dictionary<string, ESCVPnetCommandJsonData> tableSMINFO = new Dictionary<string, ESCVPnetCommandJsonData>();
                        List<ESCVPnetCommandJsonData> sminfoList = new List<ESCVPnetCommandJsonData>();

                        //-------------------------------------------------------
                        // IMMSMSECTIONS判定:新コマンド対応プロジェクタかどうかを判定
                        //-------------------------------------------------------
                        {
                            kindList.Clear();
                            kindList.Add(ESCVPnetCommandControlEvent.EventKind.IMMSMSECTIONS);
                            result = new ProjectorClientEvent();
                            // The first round trip sends only IMMSMSECTIONS; its reply lists the
                            // sections whose details are requested next.
                            client.Send(kindList, ref result);

                            //パラメータエラー.
                            if (result.Status != ProjectorClientBase.ErrorCode.Success)
                            {
                                throw new Exception();
                            }

                            //実行したコマンド数と受信データがあるコマンド数が違っまた場合、エラー判定
                            if (kindList.Count != result.EventResultList.Count)
                            {
                                // One reply is expected per command sent, so with the single
                                // command above EventResultList must hold exactly one entry.
                                throw new Exception();
                            }

                            // If no reply entry carries IMMSMSECTIONS, recvData stays empty and
                            // goes to the parser as is. A parse failure throws and moves on to the
                            // old commands.
                            string recvData = string.Empty;
                            foreach (var eventData in result.EventResultList)
                            {
                                if (eventData.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.IMMSMSECTIONS)
                                {
                                    recvData = eventData.Result;
                                    break;
                                }
                            }
                            //コマンドのJSON解析.
                            if (!ESCVPnetCommandControlEvent.ParseCommandJsonData(recvData, ref sminfoList))
                            {
                                throw new Exception();
                            }

                            //要求がキャンセルされている場合.
                            if (cancelToken.IsCancellationRequested)
                            {
                                throw new OperationCanceledException();
                            }

                            //コマンド要求リスト作成
                            List<string> cmdList = new List<string>();
                            // Only sections with exactly two members are queried, and Index
                            // becomes a one-based argument: a section with Index 2 yields
                            // "IMMSMINFO? 3\r". cmdList skips a repeated command, but
                            // Dictionary.Add throws on a repeated key, so two sections sharing an
                            // Index abort this path.
                            foreach (var sminfo in sminfoList)
                            {
                                //ID
                                if (sminfo.Members.Count == 2)
                                {
                                    string cmd = string.Format("IMMSMINFO? {0}\r", sminfo.Index + 1);
                                    if (!cmdList.Contains(cmd))
                                    {
                                        cmdList.Add(cmd);
                                    }
                                    tableSMINFO.Add(cmd, sminfo);
                                }
                            }
                            //コマンド一括送信.
                            result = new ProjectorClientEvent();
                            // The whole cmdList goes out in one batch. Replies are later matched
                            // back through RequestCommand, not by their position in the list.
                            client.Send(ProjectorProtocol.ESCVPnet, cmdList, ref result);

                            // HTTP対応ディバイス時
                            if (item.IsSupportSMFDevice)
                            {
                                HTTPSMFDeviceInfo smfDevice = GetSMFDeviceInfo(item.IpAddress);
                                if (smfDevice != null)
                                {
                                    //Android TV向けにメンバー情報を加える
                                    ESCVPnetCommandJsonData sminfoData = new ESCVPnetCommandJsonData();
                                    // The Android TV entry uses Index 7, matching the "IMMSMINFO?
                                    // 8\r" key by the same Index + 1 rule. If the projector
                                    // already reported a two-member section at Index 7, the Add
                                    // below throws and this path is abandoned.
                                    sminfoData.Index = 7;
                                    sminfoData.Members.Add("androidtv");
                                    sminfoData.Members.Add("Android TV");
                                    tableSMINFO.Add("IMMSMINFO? 8\r", sminfoData);

                                    // JSON文字列内の \ と " をエスケープ
                                    Func<string, string> escape = text => text.Replace("\\", "\\\\").Replace("\"", "\\\"");
                                    // The HTTP device info is rewritten into the shape a projector
                                    // reply has, so the conversion loop treats it like any other
                                    // section. Each entry becomes ["tag","name","value"], with a
                                    // blank value shown as "--" and backslashes and quotes
                                    // escaped.
                                    string jsonString = "IMMSMINFO={\"items\":[";
                                    foreach (SMFDeviceInfoData dataItem in smfDevice.DeviceInfos)
                                    {
                                        jsonString += "[\"" + escape(dataItem.TagObject.Trim()) + "\",\"" + escape(dataItem.NameObject.Trim()) + "\",\"" + (string.IsNullOrEmpty(dataItem.ValueObject.Trim()) ? "--" : escape(dataItem.ValueObject.Trim())) + "\"],";
                                    }
                                    jsonString += "]}";
                                    // Every item is written with a trailing comma, so the last one
                                    // leaves "],]}", which this replacement closes as "]]}". With
                                    // no device infos the string is "IMMSMINFO={"items":[]}" and
                                    // is left unchanged.
                                    jsonString = jsonString.Replace("],]}", "]]}");

                                    //コマンドの追加
                                    result.EventResultList.Add(new ProjectorClientEventData(ProjectorProtocol.ESCVPnet, "IMMSMINFO? 8\r", jsonString));
                                }
                            }

                            //パラメータエラー.
                            if (result.Status != ProjectorClientBase.ErrorCode.Success)
                            {
                                throw new Exception();
                            }

                            //要求がキャンセルされている場合.
                            if (cancelToken.IsCancellationRequested)
                            {
                                throw new OperationCanceledException();
                            }

                            //ステータスデータへ変換.
                            foreach (var eventData in result.EventResultList)
                            {
                                ESCVPnetCommandJsonData arg = null;
                                // Replies whose RequestCommand is not a key of tableSMINFO are
                                // ignored.
                                if (tableSMINFO.TryGetValue(eventData.RequestCommand, out arg))
                                {
                                    string recvData2 = eventData.Result;

                                    //コマンド結果情報のタグを除去する.
                                    string tag = "IMMSMINFO=";
                                    if (recvData2.IndexOf(tag) == 0)
                                    {
                                        // Replace removes every occurrence of the tag, not only
                                        // the leading one; the IndexOf check only ensures the
                                        // reply starts with it.
                                        recvData2 = recvData2.Replace(tag, "");
                                    };

                                    List<ESCVPnetCommandJsonData> sminfoDataList = new List<ESCVPnetCommandJsonData>();
                                    // A section whose reply does not parse is skipped without an
                                    // error, so the result may hold only the sections that parsed.
                                    if (ESCVPnetCommandControlEvent.ParseCommandJsonData(recvData2, ref sminfoDataList))
                                    {
                                        ret.ConvertStatusData(arg, sminfoDataList);
                                    }
                                }
                            }
                            OldCommand = false;
                        }
                    }
                    catch (Exception)
                    {
                        // Partial section data is dropped so that it does not mix with old-command
                        // results.
                        ret.Collection.Clear();
                    }
                }

                //要求がキャンセルされている場合.
                if (cancelToken.IsCancellationRequested)
                {
                    // OperationCanceledException derives from Exception, so cancellation anywhere
                    // in this try is caught by the outer catch. The caller gets a blank table, not
                    // a thrown cancellation.
                    throw new OperationCanceledException();
                }

                //--------------------------------------
                //旧コマンド対応プロジェクタ
                //--------------------------------------
                if (OldCommand)
                {
                    kindList.Clear();
                    // Each Non entry is paired with the ASInfo_xx entry after it. The whole list
                    // is sent in one batch, and its length must equal the reply count checked
                    // below.
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.SMSYSTEM); //Security系情報(新モデル対応プロジェクタでのみ有効)
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Non); //01 - Power Supply
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo_01); //02 - Power Supply
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ONSCREEN); //ON SCREEN
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.LSHUT); //L-SHUT.
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.AVMute); //AV MUTE.
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.TEMP_01); //TEMP.(Cover Warn).
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.TEMP_02); //TEMP.(Temp. Warn).
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.PWStatus); //Power Status
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.LAMPSEL); //Lamp Select
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.LAMPLTSA); //Lamp LA TimeSA
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.HVRESOL); //リソース
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Non); //06 - INPUT RESOLUTION/FREQUENCY
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo_07); //07 - INPUT RESOLUTION/FREQUENCY
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.CSPACE);  //カラースペース
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.INFREQ);  //Horizontal Sync Signal Frequency
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.SYNCINFO); //Sync
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.VINPUT);  // Input
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.VINPUTS);  // Input List
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.HDBASET);//HDBaseT総合
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWCNF);  // 有線LANの設定
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWIPDISP);//有線LANの有効IPアドレス表示
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWPNAME); //有線LANのプロジェクター名
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWMAC);  //有線LANのMACアドレス
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWWLCNFS);//無線LANの設定
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWESSDISP);//　〃　装着されているアダプタのESSIDまたはGroupIDの表示
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWWLIPDISP);//　〃　装着されているアダプタのIPアドレスの表示
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWWLMAC);  //　〃　装着されているアダプタのMACアドレスの表示
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.NWWLSEC);  //　〃　WEP　　　 〃
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Non); //27 - Direction
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo_08); //28 - Direction
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.DIRECTION); //Direction.
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.LAMPS); //Lamp Status.
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Non); //30 - Temperature
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo_89); //31 - Temperature
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Non); //32 - Telling Projector Batch Information
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo_99); //33 - Telling Projector Batch Information
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.SNO);    //Serial No
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.Ver);    //Version
                    kindList.Add(ESCVPnetCommandControlEvent.EventKind.PJINFO);

                    ProjectorClientEvent result = null;
                    result = new ProjectorClientEvent();

                    // The full list is sent as one request; cancellation, status and reply count
                    // are checked only after it returns.
                    client.Send(kindList, ref result);

                    //要求がキャンセルされている場合.
                    if (cancelToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException();
                    }

                    //パラメータエラー.
                    if (result.Status != ProjectorClientBase.ErrorCode.Success)
                    {
                        throw new Exception();
                    }

                    //実行したコマンド数と受信データがあるコマンド数が違って場合、エラー判定
                    if (kindList.Count != result.EventResultList.Count)
                    {
                        throw new Exception();
                    }

                    Dictionary<ESCVPnetCommandControlEvent.EventKind, ProjectorRecvData> recvData;  //Rawデータ保持用
                    // recvData is keyed by event kind and is filled from the raw replies by
                    // AnalysisStatusCommandData.
                    recvData = new Dictionary<ESCVPnetCommandControlEvent.EventKind, ProjectorRecvData>();

                    //コマンド結果を光源の型に合せて、パラメータを置き換えて処理する
                    ESCVPnetCommandControlEvent.AnalysisStatusCommandData(result, ref recvData);

                    // HTTP対応ディバイス時
                    if (item.IsSupportSMFDevice)
                    {
                        HTTPSMFDeviceInfo smfDevice = GetSMFDeviceInfo(item.IpAddress);
                        if (smfDevice != null)
                        {
                            //Android TV向けに情報を加える
                            ProjectorRecvData recvDataItem = new ProjectorRecvData();
                            // Android TV data is packed as alternating name and value lines, each
                            // ended by "\r", for example "Name\rValue\r", with a blank value
                            // becoming "--". Adding ANDRDTV throws if recvData already holds that
                            // key, which ends in the outer catch with a blank table.
                            recvDataItem.EventKind = ESCVPnetCommandControlEvent.EventKind.ANDRDTV;
                            for (int i = 0; i < smfDevice.DeviceInfos.Count; i++)
                            {
                                recvDataItem.RecvData += smfDevice.DeviceInfos[i].NameObject.ToString().Trim() + "\r" + (string.IsNullOrEmpty(smfDevice.DeviceInfos[i].ValueObject.ToString().Trim()) ? "--" : smfDevice.DeviceInfos[i].ValueObject.ToString().Trim()) + "\r";
                            }
                            //項目の追加
                            recvData.Add(ESCVPnetCommandControlEvent.EventKind.ANDRDTV, recvDataItem);
                        }
                    }

                    // The node's stored light source type and light source count are passed along
                    // with the raw data for the conversion.
                    ret.ConvertStatusData(ref recvData, (ESCVPnetLightSourceType)item.LSType, item.LightSourceCount);
                    //要求がキャンセルされている場合.
                    if (cancelToken.IsCancellationRequested)
                    {
                        // Cancellation detected after conversion still reaches the outer catch,
                        // which calls CreateBlankTable on the result just converted.
                        throw new OperationCanceledException();
                    }
                }
            }
            catch (Exception ex)
            {
                // Precondition failures and old-command failures are logged under the same tag.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR, "GetProjectorStatusInformation[NEW_COMMAND]", ex);
                ret.CreateBlankTable();
            }
            return ret;
        }
        #endregion

        #region MessageBroadcasting(アイコンメッセージ表示)

        #region アイコンメッセージ表示ステータス一括取得
        /// <summary>
        /// アイコンメッセージ表示ステータス一括取得.
        /// </summary>
        /// <param name="item">ノードアイテム</param>
        /// <param name="callbackEvent">コールバックイベント</param>
        /// <returns>成否</returns>
        public int GetMessageBroadcastingStatus(NodeItemData item, SendWatchItem.RequestResultDelegate callbackEvent)
        {
            //プロトコル
            if (item.Protocol != PjProtocol.EscVp)
            {
                // Return codes are 1 for a non-ESC/VP node, otherwise SendProjectorClientEvent's
                // value: 0 when queued or -1 when no client could be obtained.
                return 1;
            }

            SendWatchItem watchItem = new SendWatchItem();
            watchItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.PWStatus);
            watchItem.EventListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.MBStatus);
            // The caller's delegate is subscribed only to this request's RequestResultEvent, which
            // carries the PWStatus and MBStatus results. The return value tells only whether the
            // request was queued.
            watchItem.RequestResultEvent += callbackEvent;

            return SendProjectorClientEvent(item, watchItem);
        }
        #endregion
        #region クライエントイベント要求
        /// <summary>
        /// 指定アイテムのプロジェクタを監視登録し、イベントを要求する
        /// </summary>
        /// <param name="item">ノードアイテム</param>
        /// <param name="sendItem">要求イベントアイテム</param>
        private int SendProjectorClientEvent(NodeItemData item, SendWatchItem sendItem)
        {
            int ret = 0;
            // A node without a client is registered for watching first; -1 means registration gave
            // no client either.
            ProjectorClient client = this.FindProjectorClient(item.ID);
            if (client == null)
            {
                client = RegisterWatchProjector(item);
                if (client == null)
                {
                    return -1;
                }
            }

            sendItem.client = client;
            // Requests are always added to the first send-watch thread. A return of 0 means the
            // request was queued, not that it was answered.
            this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
            return ret;
        }

        /// <summary>
        /// クライエントイベント要求結果のコールバック
        /// </summary>
        /// <param name="result">要求結果</param>
        private void SendItem_RequestResultEvent(ProjectorClientEvent result)
        {
            // A result without a client cannot be matched to a node and is dropped.
            if (result.client == null)
            {
                return;
            }

            string logPrefix = string.Format("[Poling]ResultEvent[{0}][{1}]", result.client.ID, result.client.IpAddress.ToString());
            // The node is found in the monitor tree by the client's ID.
            NodeItemData item = MonitorEngine.Engine.NodeRootItem.FindChildItem(result.client.ID);
            if (item == null)
            {
                //取得後にプロパティ情報が消されているのはあり得ない
                Tools.DebugLog(logPrefix, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Not Found.");
                return;
            }

            //ESC/VPnetのバージョン設定.ルールある動作
            if (result.Protocol == ProjectorProtocol.ESCVPnet)
            {
                // The version is copied before the watch check, so it is updated even for a node
                // that is no longer watched.
                item.ESCVPnetVersion = result.client.ESCVPnet.Version;
            }

            //監視対象外情報.ルールなし動作
            if (item.WatchStatus == FLG_ITEM_WATCH.OFF)
            {
                Tools.DebugLog(logPrefix, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Watch OFF(1).");
                // This return, like the network-error return below, leaves AcquiringFlg unchanged;
                // only a result that gets past both reaches the reset at the end.
                return;
            }

            //ネットワークエラーは切断
            if (result.IsNetworkError())
            {
                // On a network error the projector is removed from watching before the error is
                // reported for the node, and no analysis is done.
                Tools.DebugLog(logPrefix, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - NetworkError[{0}].", result.Status.ToString());

                //TCP/IPプロトコルは切断
                RemoveWatchProjector(result.client.ID);

                //様子見. エラー検知（異常系）
                this.RequestResultEvent_Occured_NetworkError(item, result.Status);
                return;
            }

            //結果処理.
            if (result.Protocol == ProjectorProtocol.ESCVPnet)
            {
                // Results of any other protocol are not analyzed but still clear AcquiringFlg.
                AnalysisProjectorClientEventDataESCVPnet(item, result);
            }
            else if (result.Protocol == ProjectorProtocol.PJLink)
            {
                AnalysisProjectorClientEventDataPJLink(item, result);
            }

            //画面→監視スレッドの参照フラグを落とす.
            item.AcquiringFlg = AcquiringFlg.Off;
        }
        #endregion
        #endregion
        #endregion
    }
}
