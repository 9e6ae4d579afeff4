/*
 * Holds pending log entries for one log kind behind a lock, so producers appending through
 * Enequeue and the consumer draining through Dequeue never interleave.
 */
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    class LogCollectionQueue
    {
        /// <summary>データキュー</summary>
        protected List<Model.Communication.UpdateWebServer.ProjectorLogData> dataQueue = new List<Model.Communication.UpdateWebServer.ProjectorLogData>();

        /// <summary>ロックオブジェクト</summary>
        protected object lockObject = new object();

        // コンストラクタ
        public LogCollectionQueue() { }

        /// <summary>エンキュー</summary>
        public bool Enequeue(Model.Communication.UpdateWebServer.ProjectorLogData projectorLog)
        {

            try
            {
                lock (this.lockObject)
                {
                    // Returns true once the entry is added; null entries are accepted too.
                    dataQueue.Add(projectorLog);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public List<Model.Communication.UpdateWebServer.ProjectorLogData> Dequeue()
        {
            List<Model.Communication.UpdateWebServer.ProjectorLogData> projectorlogList = null;

            try
            {
                lock (this.lockObject)
                {
                    // Copying and clearing under the same lock returns each entry from exactly one
                    // Dequeue; an entry added during the call lands in the next batch. With
                    // nothing queued, the result is an empty list, never null.
                    projectorlogList = new List<Model.Communication.UpdateWebServer.ProjectorLogData>(dataQueue);
                    dataQueue.Clear();
                }
            }
            catch
            {
                projectorlogList = new List<Model.Communication.UpdateWebServer.ProjectorLogData>();
            }

            return projectorlogList;
        }

    }
}
