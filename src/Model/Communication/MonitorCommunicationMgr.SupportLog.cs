/*
 * Collects a projector's support log over ESC/VP.net and returns it as an
 * ESCVPnetProjectorSupportLog whose ResultStatus tells the caller what happened. Gate checks on
 * the node come first and return a status-only object without contacting the device. After that,
 * up to four sections run in a fixed order, each sending query batches through the projector
 * client found for the node: service info, service log (an optional SETLOG/GETLOG exchange
 * followed by a fixed Loginfo batch), the maintenance power-outage log (SMACLOG, then one SMACHIST
 * per entry) and the intake temperature log (SMTEMPHIST and SMTEMPERRLOG, then one SMTEMPERRHIST
 * per error entry). The last two sections and the GETLOG step catch their own failures. Any other
 * exception, including cancellation, replaces the whole result with a NonResponseProjector status.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GaldaLix.Model.Communication
{
    internal partial class MonitorCommunicationMgr
    {
        #region ログデータ取得

        /// <summary>機器のサポートログ情報を取得する</summary>
        /// <param name="item">取得対象の機器情報</param>
        /// <param name="cancelToken">処理をとりやめるときのトークン</param>
        /// <param name="getServiceInfo">サービス情報の取得有無</param>
        /// <param name="getServiceLog">サービスログ(GETLOG、Loginfo)情報の取得有無</param>
        /// <param name="getVoltageLog">保守停電ログ情報の取得有無</param>
        /// <param name="getIntakeTempLog">吸気口温度ログ情報の取得有無</param>
        /// <returns>取得結果</returns>
        public ESCVPnetProjectorSupportLog GetProjectorSupportLog(
            NodeItemData item, CancellationToken cancelToken,
            bool getServiceInfo, bool getServiceLog, bool getVoltageLog, bool getIntakeTempLog)
        {
            // ESC/VPnetプロトコル以外は、未対応扱いにしておく
            if (item.Protocol != PjProtocol.EscVp)
            {
                // For any protocol other than ESC/VP the result is Unknown, and nothing is sent to
                // the device.
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.Unknown);
            }

            // 死活監視(IP制御)が「監視しない」または通信エラーなら、取得処理を行わない
            if (item.WatchStatus == FLG_ITEM_WATCH.OFF || item.IsErrorInformationNetworkError())
            {
                // An unwatched node and a node already flagged with a network error give the same
                // status, so the caller cannot tell these two cases apart.
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.DataAcquisitionFailed);
            }

            // 補正中状態履歴の「自動補正中」なら、取得処理を行わない
            if (item.IsProcessedItemAutoCorrection())
            {
                // This returns the same DataAcquisitionFailed status as the watch and network
                // checks above.
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.DataAcquisitionFailed);
            }

            // 補正中状態履歴の「FWバージョンアップ中」なら、取得処理を行わない
            if (item.IsProcessedItemFWUpdate())
            {
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.DataAcquisitionFailed);
            }

            // 電源状態が「ランプ点灯中」または「冷却処理中」であれば、取得処理を行わない
            if (item.StatusPower == PowerStatus.CoolDown || item.StatusPower == PowerStatus.WarmUp)
            {
                // Warm-up and cool-down give Unknown rather than DataAcquisitionFailed, so the
                // caller can tell a power transition apart from an unwatched or busy node.
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.Unknown);
            }

            // 監視対象のプロジェクタクライアントの取得
            var prjClient = this.FindProjectorClient(item.ID);
            // A node with no registered client gets NonResponseProjector, the same status the
            // final catch uses for communication failures.
            if (prjClient == null)
            {
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.NonResponseProjector);
            }

            // Every section writes into this object. On any exception that reaches the outer
            // catch, it is dropped and a fresh status-only object is returned, so partial data
            // never reaches the caller.
            var supportLog = new ESCVPnetProjectorSupportLog();

            try
            {
                // One event-kind list is reused for every batch, and it is cleared before each use
                // so kinds from an earlier section are not sent again.
                List<ESCVPnetCommandControlEvent.EventKind> evtListESCVPnet = new List<ESCVPnetCommandControlEvent.EventKind>();
                // clientEvent carries the service-info exchange and clientEvent2 carries the
                // Loginfo batch; the later sections use their own local events.
                ProjectorClientEvent clientEvent = null;
                ProjectorClientEvent clientEvent2 = null;

                // サービス情報
                if (getServiceInfo)
                {
                    evtListESCVPnet.Clear();
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.ASInfo);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SNO);
                    clientEvent = new ProjectorClientEvent();
                    clientEvent.client = prjClient;
                    prjClient.Send(evtListESCVPnet, ref clientEvent);
                    // A batch counts as good only if the status is Success and there is exactly
                    // one result per requested kind (two here). Failing either check throws to the
                    // outer catch and ends the whole call.
                    if (clientEvent.Status != ProjectorClientBase.ErrorCode.Success)
                    {
                        throw new Exception();
                    }
                    if (evtListESCVPnet.Count != clientEvent.EventResultList.Count)
                    {
                        throw new Exception();
                    }

                    supportLog.SetServiceInfo(clientEvent);
                }
                // OperationCanceledException is also caught by the outer catch(Exception), so a
                // cancelled call returns NonResponseProjector instead of propagating the
                // cancellation.
                if (cancelToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // サービスログ
                if (getServiceLog)
                {
                    // GETLOG対応を確認
                    bool supportGetlog = ESCVPnetProjectorSupportLog.IsProjectorSupportGETLOG(item.ESCVPnetIMType);

                    // The keys are log kinds and the values are parameters. If a SETLOG reply
                    // names the same kind twice, Add throws and the inner catch below disables
                    // GETLOG data for this call.
                    Dictionary<string, string> getlogCommand = new Dictionary<string, string>();    // [ログ種別、パラメータ] GETLOGコマンドで取得するログ種別とパラメータ
                    Dictionary<string, string> getlogResult = new Dictionary<string, string>();     // [GETLOGで取得するログ名、結果] GETLOGの実行結果
                    // GETLOG対応時のみ取得
                    if (supportGetlog)
                    {
                        // Failures in the SETLOG/GETLOG exchange stay inside this try. The catch
                        // clears the flag and nulls both dictionaries, and the service log still
                        // goes on to the Loginfo batch.
                        try
                        {
                            evtListESCVPnet.Clear();
                            evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SETLOG);
                            ProjectorClientEvent clientEvent3 = new ProjectorClientEvent();
                            prjClient.Send(evtListESCVPnet, ref clientEvent3);
                            // A failed SETLOG send throws into the inner catch, not the outer one,
                            // so only the GETLOG data is lost.
                            if (clientEvent3.Status != ProjectorClientBase.ErrorCode.Success)
                            {
                                throw new Exception();
                            }
                            string SETLOGResult = string.Empty;
                            bool nSETLOGResultFind = false;
                            // The first SETLOG result whose text is not exactly "ERR:" once CRs
                            // are removed is taken as the listing. If every SETLOG result is an
                            // error, or there is none, the code throws into the inner catch.
                            foreach (var item2 in clientEvent3.EventResultList)
                            {
                                // SETLOGコマンド以外のレスポンスは無視する
                                if (item2.Protocol != ProjectorProtocol.ESCVPnet) continue;
                                if (item2.EventESCVPnet != ESCVPnetCommandControlEvent.EventKind.SETLOG) continue;
                                // [ERR:] 以外で応答があったら終了
                                if (!item2.Result.Replace("\r", "").Equals("ERR:"))
                                {
                                    nSETLOGResultFind = true;
                                    SETLOGResult = item2.Result;
                                    break;
                                }
                            }
                            if (!nSETLOGResultFind) throw new Exception();

                            // GETLOGコマンドが実行する対象のSETLOGと画面に表示するログ行をペアにする
                            List<string> usercGETLOGCommand = new List<string>();
                            // Parameter 00 is queried first on every GETLOG run, whether or not a
                            // SETLOG line names it. A later line with parameter 00 is then skipped
                            // as a duplicate command.
                            usercGETLOGCommand.Add("GETLOG? 00\r");

                            // Splitting on CR yields one candidate per reply line. Only lines
                            // beginning with "SETLOG=" count, and after the prefix they must split
                            // into exactly two space-separated tokens.
                            string[] lines = SETLOGResult.Split('\r');
                            foreach (var line2 in lines)
                            {
                                string candidate = line2.Replace("\r", "");
                                if (candidate.IndexOf(@"SETLOG=") != 0)
                                {
                                    continue;
                                }

                                candidate = candidate.Replace(@"SETLOG=", "");
                                string[] strSplit = candidate.Split(' ');
                                if (strSplit.Count() != 2)
                                {
                                    continue;
                                }

                                // Example: the line "SETLOG=A1 03" stores kind "A1" with parameter
                                // "03" and queues "GETLOG? 03\r".
                                getlogCommand.Add(strSplit[0], strSplit[1]);

                                // Several kinds can share one parameter. The command list is
                                // de-duplicated so each parameter is fetched once, while
                                // getlogCommand keeps every kind-to-parameter pair so
                                // SetServiceLogGETLOG can join kinds to results.
                                string strUniqueCommand = string.Format("GETLOG? {0}\r", strSplit[1]);
                                if (usercGETLOGCommand.Contains(strUniqueCommand))
                                {
                                    continue;
                                }

                                usercGETLOGCommand.Add(strUniqueCommand);
                            }

                            // 一意のコマンドからGETLOGの結果を取得する
                            clientEvent3 = new ProjectorClientEvent();
                            // This overload sends the raw command strings built above instead of
                            // event kinds.
                            prjClient.Send(ProjectorProtocol.ESCVPnet, usercGETLOGCommand, ref clientEvent3);

                            getlogResult = new Dictionary<string, string>();

                            foreach (var item3 in clientEvent3.EventResultList)
                            {
                                // GETLOGコマンド以外のレスポンスは無視する
                                if (item3.Protocol != ProjectorProtocol.ESCVPnet) continue;

                                // 送ったGETLOGと結果をログデータに設定する
                                string strCommandDetail = item3.RequestCommand.Replace("\r", "");
                                // Removing the CR and the "GETLOG? " prefix turns the request back
                                // into its parameter, so "GETLOG? 03\r" becomes "03". That matches
                                // the values in getlogCommand. A repeated request in the results
                                // would make Add throw into the inner catch.
                                strCommandDetail = strCommandDetail.Replace(@"GETLOG? ", "");

                                getlogResult.Add(strCommandDetail, item3.Result);
                            }
                        }
                        catch
                        {
                            supportGetlog = false;
                            getlogCommand = null;
                            getlogResult = null;
                        }
                        // This call happens only for projectors that support GETLOG. After a
                        // failure it receives false with two null dictionaries. For unsupported
                        // types it is not called at all.
                        supportLog.SetServiceLogGETLOG(supportGetlog, getlogCommand, getlogResult);
                    }
                    if (cancelToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException();
                    }

                    // A fixed batch of fourteen kinds. The count check below requires exactly
                    // fourteen results, so adding or removing a kind here keeps the check in step
                    // automatically.
                    evtListESCVPnet.Clear();
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_01_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_02_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_03_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.TEMP);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_B1_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_B2_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_04);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_05_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_06_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_07_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_08_FF);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_08_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_C1_00);
                    evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.Loginfo_C2_00);
                    clientEvent2 = new ProjectorClientEvent();
                    prjClient.Send(evtListESCVPnet, ref clientEvent2);
                    if (clientEvent2.Status != ProjectorClientBase.ErrorCode.Success)
                    {
                        throw new Exception();
                    }
                    if (evtListESCVPnet.Count != clientEvent2.EventResultList.Count)
                    {
                        throw new Exception();
                    }

                    // SetServiceLog reads its data from the results of this batch.
                    supportLog.SetServiceLog(clientEvent2);
                    if (cancelToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException();
                    }
                }

                if (cancelToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // 保守停電ログ
                if (getVoltageLog)
                {
                    // Any failure in the outage log stays inside this section. The catch clears
                    // LogStatusMonitorAC so no partial entries remain, and the call continues with
                    // the temperature log.
                    try
                    {
                        ProjectorClientEvent tmpEvent3 = null;

                        List<ESCVPnetProjectorStatusMonitorLog> lstMonitorLogList = new List<ESCVPnetProjectorStatusMonitorLog>();
                        Dictionary<string, ESCVPnetProjectorStatusMonitorLog> dicSMACLOG = new Dictionary<string, ESCVPnetProjectorStatusMonitorLog>();

                        evtListESCVPnet.Clear();
                        evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SMACLOG);
                        tmpEvent3 = new ProjectorClientEvent();
                        prjClient.Send(evtListESCVPnet, ref tmpEvent3);
                        if (tmpEvent3.Status != ProjectorClientBase.ErrorCode.Success)
                        {
                            throw new Exception();
                        }
                        string SMACLOGResult = string.Empty;
                        // The first SMACLOG result is used. If there is none, the empty string is
                        // handed to the parser, and a false return throws into this section's
                        // catch.
                        foreach (var result in tmpEvent3.EventResultList)
                        {
                            if (result.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.SMACLOG)
                            {
                                SMACLOGResult = result.Result;
                                break;
                            }
                        }

                        // Smart maintenanceの履歴を取得する。
                        if (!ESCVPnetCommandControlEvent.ParseCommandSMACLOG(SMACLOGResult, ref lstMonitorLogList)) throw new Exception();
                        {
                            // Each parsed entry gets one SMACHIST query built from its Index. The
                            // Contains check only de-duplicates the send list.
                            List<string> usercSMACLOG = new List<string>();
                            foreach (var log in lstMonitorLogList)
                            {
                                // The dictionary is keyed by the full command string, trailing CR
                                // included. Two entries with the same Index make Add throw, which
                                // clears the outage log.
                                string GetCommand = string.Format("SMACHIST? {0}\r", log.Index);

                                // 取得コマンドの作成
                                if (!usercSMACLOG.Contains(GetCommand))
                                {
                                    usercSMACLOG.Add(GetCommand);
                                }

                                // 送ったコマンドとログデータを記録しておく
                                dicSMACLOG.Add(GetCommand, log);
                            }

                            // 一意のコマンドからSMACHISTの結果を取得する
                            tmpEvent3 = new ProjectorClientEvent();
                            prjClient.Send(ProjectorProtocol.ESCVPnet, usercSMACLOG, ref tmpEvent3);
                            if (tmpEvent3.Status != ProjectorClientBase.ErrorCode.Success)
                            {
                                throw new Exception();
                            }

                            foreach (var result in tmpEvent3.EventResultList)
                            {
                                ESCVPnetProjectorStatusMonitorLog status;
                                // Results are matched to entries by their exact request command.
                                // Results whose request is not a key are skipped, and entries that
                                // get no matching result are never added.
                                if (!dicSMACLOG.TryGetValue(result.RequestCommand, out status))
                                {
                                    continue;
                                }

                                string strSMACHISTResult;
                                string strTemp = result.Result;
                                string strRemove = "SMACHIST=";
                                // The prefix is stripped only when the reply starts with it. For
                                // example "SMACHIST=abc" becomes "abc", and any other reply is
                                // stored unchanged.
                                if (strTemp.IndexOf(strRemove) == 0)
                                {
                                    strSMACHISTResult = strTemp.Replace(strRemove, "");
                                }
                                else
                                {
                                    strSMACHISTResult = strTemp;
                                }

                                status.LogDetail = strSMACHISTResult;
                                // Entries are appended in the order the results arrive, not the
                                // parse order.
                                supportLog.LogStatusMonitorAC.Add(status);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        supportLog.LogStatusMonitorAC.Clear();
                    }
                }

                // 吸気口温度
                if (getIntakeTempLog)
                {
                    // Failures here are swallowed without clearing anything. Entries added before
                    // the failure stay in the temperature lists, for example a filled history with
                    // an empty or partial error history.
                    try
                    {
                        ProjectorClientEvent tmpEvent3 = null;

                        List<ESCVPnetProjectorStatusMonitorLog> listTempHistory = new List<ESCVPnetProjectorStatusMonitorLog>();
                        List<ESCVPnetProjectorStatusMonitorLog> listErrLog = new List<ESCVPnetProjectorStatusMonitorLog>();
                        Dictionary<string, ESCVPnetProjectorStatusMonitorLog> getResult = new Dictionary<string, ESCVPnetProjectorStatusMonitorLog>();

                        evtListESCVPnet.Clear();
                        evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SMTEMPHIST);
                        evtListESCVPnet.Add(ESCVPnetCommandControlEvent.EventKind.SMTEMPERRLOG);
                        tmpEvent3 = new ProjectorClientEvent();
                        prjClient.Send(evtListESCVPnet, ref tmpEvent3);
                        if (tmpEvent3.Status != ProjectorClientBase.ErrorCode.Success)
                        {
                            throw new Exception();
                        }
                        string strSMTEMPERRLOGResult = string.Empty;
                        string strSMTEMPHISTResult = string.Empty;
                        // Unlike the SMACLOG loop, this one does not stop at the first match, so
                        // if a kind appears more than once its last result wins.
                        foreach (var result in tmpEvent3.EventResultList)
                        {
                            if (result.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.SMTEMPERRLOG)
                            {
                                strSMTEMPERRLOGResult = result.Result;
                            }

                            if (result.EventESCVPnet == ESCVPnetCommandControlEvent.EventKind.SMTEMPHIST)
                            {
                                strSMTEMPHISTResult = result.Result;
                            }
                        }

                        // Both replies must parse. If either parser returns false, this section
                        // ends before any entry is added.
                        if (!ESCVPnetCommandControlEvent.ParseCommandSMTEMPHIST(strSMTEMPHISTResult, ref listTempHistory))
                        {
                            throw new Exception();
                        }
                        if (!ESCVPnetCommandControlEvent.ParseCommandSMTEMPERRLOG(strSMTEMPERRLOGResult, ref listErrLog))
                        {
                            throw new Exception();
                        }

                        // History entries need no follow-up query and are stored with an empty
                        // LogDetail. They are added before the error queries are sent, so a later
                        // failure does not remove them.
                        foreach (var log in listTempHistory)
                        {
                            log.LogDetail = string.Empty;
                            supportLog.LogStatusMonitorTempHistory.Add(log);
                        }

                        {
                            List<string> usercSMTEMPERRHIST = new List<string>();
                            foreach (var log in listErrLog)
                            {
                                // Error entries follow the same keyed-by-command pattern as
                                // SMACHIST, and a duplicate Index throws and ends the section.
                                string GetCommand = string.Format("SMTEMPERRHIST? {0}\r", log.Index);

                                // 取得コマンドの作成
                                if (!usercSMTEMPERRHIST.Contains(GetCommand))
                                {
                                    usercSMTEMPERRHIST.Add(GetCommand);
                                }

                                // 送ったコマンドとログデータを記録しておく
                                getResult.Add(GetCommand, log);
                            }

                            // 一意のコマンドからSMTEMPERRHISTの結果を取得する
                            tmpEvent3 = new ProjectorClientEvent();
                            prjClient.Send(ProjectorProtocol.ESCVPnet, usercSMTEMPERRHIST, ref tmpEvent3);
                            if (tmpEvent3.Status != ProjectorClientBase.ErrorCode.Success)
                            {
                                throw new Exception();
                            }

                            foreach (var result in tmpEvent3.EventResultList)
                            {
                                ESCVPnetProjectorStatusMonitorLog status;
                                if (!getResult.TryGetValue(result.RequestCommand, out status))
                                {
                                    continue;
                                }

                                string strSMTEMPERRHISTResult;
                                string strTemp = result.Result;
                                string strRemove = "SMTEMPERRHIST=";
                                if (strTemp.IndexOf(strRemove) == 0)
                                {
                                    strSMTEMPERRHISTResult = strTemp.Replace(strRemove, "");
                                }
                                else
                                {
                                    strSMTEMPERRHISTResult = strTemp;
                                }

                                // Bare CRs are widened to CRLF, so "a\rb" becomes "a\r\nb", giving
                                // the stored detail Windows line breaks.
                                strSMTEMPERRHISTResult = strSMTEMPERRHISTResult.Replace("\r", "\r\n");

                                status.LogDetail = strSMTEMPERRHISTResult;
                                supportLog.LogStatusMonitorTempErrorHistory.Add(status);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // 吸気口温度ログの取得に失敗したら何もしない
                    }
                }
                // Only this check runs after the outage and temperature sections. A cancellation
                // during them is noticed here, and the collected data is discarded.
                if (cancelToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // Success is set only when every requested section has completed without an
                // exception reaching the outer catch, including sections whose own catch swallowed
                // a failure.
                supportLog.ResultStatus = ESCVPnetProjectorSupportLog.Status.Success;
            }
            catch (Exception)
            {
                // Any exception that reaches this catch, whether a failed send, a result-count
                // mismatch or a cancellation, replaces the collected data with a fresh
                // NonResponseProjector result.
                return new ESCVPnetProjectorSupportLog(ESCVPnetProjectorSupportLog.Status.NonResponseProjector);
            }

            return supportLog;
        }
        #endregion
    }
}
