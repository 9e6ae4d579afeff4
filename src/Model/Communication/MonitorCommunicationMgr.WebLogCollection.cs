using System.Net;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector;
using GaldaLix.Model.Communication.Projector.HTTP;
using GaldaLix.Model.Communication.UpdateWebServer;
using GaldaLix.Model.Data.info;
using GaldaLix.ViewModel;

namespace GaldaLix.Model.Communication
{
    /// <summary>
    /// モニタリング通信管理クラス(FW更新・メール通知・WEBログ収集の窓口)
    /// </summary>
    internal partial class MonitorCommunicationMgr
    {
        /// <summary>
        /// FW更新初期化(FW更新用ユーザ名を共通ライブラリから取得)
        /// </summary>
        private void FWUpdateInitialize()
        {
            MonitorLibraryCommon.FWUpdateInfo info;
            MonitorLibraryCommon.GetFwUpdateInfo(out info);
            FWUpdate_New_UserName = info.New_UserName;
        }

        /// <summary>
        /// 発生・復旧したエラーをメール作成スレッドへ渡す
        /// </summary>
        /// <param name="node">プロジェクタ</param>
        /// <param name="occurInfo">発生情報</param>
        /// <param name="recoveryInfo">復旧情報</param>
        public void AddNotifyMailData(NodeItemData node, ErrorInfoSourceESCVPnet occurInfo, ErrorInfoSourceESCVPnet recoveryInfo)
        {
            MailMgr.CreateMailThread.CreateMailThreadObject.AddNotifyMailData(node.ID, node.Name, node.IpAddress, occurInfo, recoveryInfo);
        }

        /// <summary>
        /// WEBログ収集の対象機器か(ESC/VP.netのWEB更新対応機器)
        /// </summary>
        /// <param name="node">プロジェクタ</param>
        public bool WebLogCollectionCheckSupport(NodeItemData node)
        {
            return (node.Protocol == PjProtocol.EscVp)
                && HttpFWUpdateClient.IsFWUpdateNewMethod(node.ESCVPnetIMType)
                && HttpFWUpdateClient.IsFWUpdateSupportWebUpdate(node.SerialNumber, node.CustomCode, node.PackageNumber);
        }

        /// <summary>
        /// ログ種別のコマンドを送信し、取得したログをアップデートWEBサーバー送信へ渡す
        /// </summary>
        /// <param name="node">プロジェクタ</param>
        /// <param name="logType">ログ種別</param>
        public void WebLogCollectionSendCommand(NodeItemData node, LogCollection.LogType logType)
        {
            ProjectorClient pjClient = FindProjectorClient(node.ID);
            if (pjClient == null)
            {
                pjClient = this.RegisterWatchProjector(node);
                if (pjClient == null)
                {
                    return;
                }
            }

            SendWatchItem sendItem = new SendWatchItem();
            sendItem.client = pjClient;
            switch (logType)
            {
                case LogCollection.LogType.StatusLog:
                    sendItem.EventListString.AddRange(LogCollection.StatusLogCommandLists);
                    node.IsNotifyWebLogCollectionStatusLog = false;
                    break;
                case LogCollection.LogType.EventLog:
                    sendItem.EventListString.AddRange(LogCollection.EventLogCommandLists);
                    node.IsNotifyWebLogCollectionEventLog = false;
                    break;
                case LogCollection.LogType.ConfigLog:
                    sendItem.EventListString.AddRange(LogCollection.ConfigLogCommandLists);
                    node.IsNotifyWebLogCollectionConfigLog = false;
                    break;
            }

            sendItem.RequestResultEvent += (result) =>
            {
                if (result.Status == ProjectorClientBase.ErrorCode.ErrorTimeout)
                {
                    // 同じプロジェクタの別要求(ポーリング等)が送信中: 空きを待って再送
                    this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
                    return;
                }
                if (result.IsNetworkError())
                {
                    Tools.DebugLog("[WebLogCollection]", LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, "[{0}] - NetworkError[{1}].", node.ID, result.Status);
                    return;
                }
                ProjectorLogData logData = new ProjectorLogData();
                logData.AddAgentInfo(node.Name, node.ParentName);
                foreach (ProjectorClientEventData data in result.EventResultList)
                {
                    logData.AddLogData(new ProjectorLogData.LogData(data.RequestCommand, data.Result));
                }
                MonitorEngine.Engine.FWUpdateWebLogCollectionNotifyUpdateWebServer(logType, logData);
            };

            this.SendWatchThreads[0].SendWatchObject.AddSendWatchItem(sendItem);
        }

        /// <summary>
        /// ファームウェアファイルをダウンロード(プロキシ設定を使用)
        /// </summary>
        /// <param name="url">ダウンロードURL</param>
        /// <param name="savePath">保存先</param>
        /// <param name="cancelToken">キャンセル</param>
        public FirmwareDownloadMgr.StatusCode DownloadFirmwareFile(string url, string savePath, CancellationToken cancelToken)
        {
            ProxySetting proxySetting = MonitorEngine.Engine.DataMgr.EnvironmentInfo.ProxySetting;
            WebProxy proxy = proxySetting.ProxyServerFlag ? proxySetting.GetWebProxy() : null;
            return FWDownloadMgr.Download(url, savePath, proxy, cancelToken);
        }
    }
}
