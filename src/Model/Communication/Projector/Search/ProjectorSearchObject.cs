/*
 * Body of the projector search thread. SetProjectorSearchParam queues a search request; the loop
 * takes one request at a time, runs ESCVPnetCommunication.Search for each SearchData in its
 * SearchList (results reach the request's SearchResultEvent as Found), and then signals the end
 * of that request with SearchResult.SearchStatus.End. Stop ends the loop and cancels a search in
 * progress.
 */
using System.Collections.Generic;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;

namespace GaldaLix.Model.Communication.Projector.Search
{
    class ProjectorSearchObject : BaseThreadObject
    {
        private volatile bool IsThreadExit = false;
        private Queue<SearchParam> SearchQueue = new Queue<SearchParam>();
        private SearchParam CurrentParam = null;
        private AutoResetEvent QueueEvent = new AutoResetEvent(false);

        public override void Start()
        {
            string FUNC_NAME = "ProjectorSearchThread";
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Start.");
            IsThreadExit = false;
            while (IsThreadExit == false)
            {
                SearchParam param = null;
                lock (SearchQueue)
                {
                    if (SearchQueue.Count > 0)
                    {
                        param = SearchQueue.Dequeue();
                    }
                    CurrentParam = param;
                }
                if (param == null)
                {
                    QueueEvent.WaitOne(500);
                    continue;
                }

                foreach (SearchData searchData in param.SearchList.ToArray())
                {
                    if (IsThreadExit || param.IsRequestCancel)
                    {
                        break;
                    }
                    if (searchData.Protocol == ProjectorProtocol.ESCVPnet)
                    {
                        ESCVPnetCommunication.Search(param, searchData);
                    }
                }

                lock (SearchQueue)
                {
                    CurrentParam = null;
                }
                param.NotifySearchResult(SearchResult.SearchStatus.End);
            }
            // 実行されなかった要求にも終了を通知する
            lock (SearchQueue)
            {
                while (SearchQueue.Count > 0)
                {
                    SearchQueue.Dequeue().NotifySearchResult(SearchResult.SearchStatus.End);
                }
            }
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- End.");
        }

        public override void Stop()
        {
            IsThreadExit = true;
            lock (SearchQueue)
            {
                if (CurrentParam != null)
                {
                    CurrentParam.SearchCancel();
                }
            }
            QueueEvent.Set();
        }

        /// <summary>
        /// 検索要求を追加する
        /// </summary>
        public void SetProjectorSearchParam(SearchParam param)
        {
            lock (SearchQueue)
            {
                SearchQueue.Enqueue(param);
            }
            QueueEvent.Set();
        }
    }
}
