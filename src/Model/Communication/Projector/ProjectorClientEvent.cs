/*
 * Carries the outcome of a projector operation: a ProjectorClientEvent holds the overall Status
 * and a list of per-command ProjectorClientEventData entries, which ProjectorClient clears and
 * refills on each receive or send. Each entry is built by one of three constructors, one for
 * ESC/VP.net kinds, one for PJLink requests and one for raw command strings, and the constructor
 * decides which fields carry data.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.PJLink;
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.Projector
{
    /// <summary>
    /// プロジェクタ通信イベント
    /// </summary>
    public class ProjectorClientEvent
    {
        /// <summary>プロジェクタクライアント</summary>
        public ProjectorClient client = null;
        /// <summary>プロトコル</summary>
        public ProjectorProtocol Protocol
        {
            get
            {
                // Reports Null when no client is attached; otherwise it reports the client's
                // current protocol.
                if (client == null)
                {
                    return (ProjectorProtocol.Null);
                }
                return (client.Protocol);
            }
        }
        /// <summary>ステータス</summary>
        public ProjectorClientBase.ErrorCode Status = ProjectorClientBase.ErrorCode.ErrorNetwork;
        /// <summary>イベント結果リスト</summary>
        public List<ProjectorClientEventData> EventResultList = new List<ProjectorClientEventData>();

        /// <summary>エラーネットワークの場合true</summary>
        public bool IsNetworkError()
        {
            // Groups the three network-related codes, so timeouts, argument errors and success all
            // give false. Because Status starts as ErrorNetwork, a freshly constructed event
            // reports true until a call sets Status.
            bool ret = false;
            switch (Status)
            {
                case ProjectorClientBase.ErrorCode.ErrorNetwork:
                case ProjectorClientBase.ErrorCode.ErrorNetworkProtcol:
                case ProjectorClientBase.ErrorCode.ErrorNetworkAuth:
                    ret = true;
                    break;
            }
            return (ret);
        }
        public bool IsNetworkErrorAuth()
        {
            // True only for ErrorNetworkAuth, which is one of the three codes IsNetworkError
            // accepts.
            bool ret = false;
            switch (Status)
            {
                case ProjectorClientBase.ErrorCode.ErrorNetworkAuth:
                    ret = true;
                    break;
            }
            return (ret);
        }
    }
    /// <summary>プロジェクタ通信イベントデータ</summary>
    public class ProjectorClientEventData
    {
        /// <summary>
        /// Set by every constructor; the raw-command constructor takes it from the caller.
        /// </summary>
        public ProjectorProtocol Protocol;
        /// <summary>ESC/VP.netイベント種別</summary>
        public ESCVPnetCommandControlEvent.EventKind EventESCVPnet;
        /// <summary>PJLinkイベント種別</summary>
        public PJLinkCommandControlEvent EventPJLink;
        /// <summary>リクエストコマンド</summary>
        public string RequestCommand = string.Empty;
        /// <summary>結果</summary>
        public string Result = string.Empty;

        /// <summary>ESC/VP.net 結果成功</summary>
        /// <param name="eventKind"></param>
        /// <param name="result"></param>
        public ProjectorClientEventData(ESCVPnetCommandControlEvent.EventKind eventKind, string result)
        {
            // ESC/VP.net entry: only EventESCVPnet and Result carry data.
            Protocol = ProjectorProtocol.ESCVPnet;
            EventESCVPnet = eventKind;
            EventPJLink = null;
            RequestCommand = string.Empty;
            Result = result;
        }
        public ProjectorClientEventData(int pjlinkClass, PJLinkCommand.PJLINK_COMMAND_ID eventKind, string Param, string result)
        {
            // PJLink entry: EventESCVPnet is set to Null, and the request is rebuilt as a new
            // PJLinkCommandControlEvent from class, kind and parameter.
            Protocol = ProjectorProtocol.PJLink;
            EventESCVPnet = ESCVPnetCommandControlEvent.EventKind.Null;
            EventPJLink = new PJLinkCommandControlEvent(pjlinkClass, eventKind, Param);
            RequestCommand = string.Empty;
            Result = result;
        }
        /// <summary>エラー</summary>
        /// <param name="protocol"></param>
        /// <param name="requestCommand"></param>
        /// <param name="result"></param>
        public ProjectorClientEventData(ProjectorProtocol protocol, string requestCommand, string result)
        {
            // Raw-command entry: the request text goes into RequestCommand, and neither event
            // field is set.
            Protocol = protocol;
            EventESCVPnet = ESCVPnetCommandControlEvent.EventKind.Null;
            EventPJLink = null;
            RequestCommand = requestCommand;
            Result = result;
        }
    }
}
