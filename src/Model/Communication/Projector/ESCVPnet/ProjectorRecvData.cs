/*
 * Carries one receive result from the projector: the kind of event, the raw received text, and
 * flags for whether reception failed or its end was detected.
 */
namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// プロジェクター受信情報
    /// </summary>
    public class ProjectorRecvData
    {
        /// <summary>
        /// 受信データの判定
        /// </summary>
        public ESCVPnetCommandControlEvent.EventKind EventKind
        {
            get;
            set;
        }

        /// <summary>
        /// 受信データ
        /// </summary>
        public string RecvData
        {
            get;
            set;
        }

        /// <summary>
        /// 受信エラー(timeout,connect環境違いなど)
        /// </summary>
        public bool RecvError
        {
            get;
            set;
        }

        /// <summary>
        /// 受信データ終了検知有無
        /// </summary>
        public bool RecvEnd
        {
            get;
            set;
        }

        /// <summary>
        /// Starts in a neutral state with a Null event kind, empty text and both flags false, so a
        /// result that no receive step has filled in reports neither data nor an error.
        /// </summary>
        public ProjectorRecvData()
        {
            EventKind = ESCVPnetCommandControlEvent.EventKind.Null;
            RecvData = string.Empty;
            RecvError = false;
            RecvEnd = false;
        }
    }
}
