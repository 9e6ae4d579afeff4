/*
 * Collects projector status, event and config log entries from any thread into three locked
 * queues, and posts them from one background task to the web log collection service. Initialize
 * creates the queues and starts ControlProcess, SetData enqueues entries, and UnInitialize sets
 * the exit flag, cancels the wait and blocks until the task ends. Every 60 seconds the task drains
 * all three queues. It drops the batch when notification is switched off; otherwise it posts
 * status entries in chunks of at most 64 and the other two kinds whole.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using GaldaLix.Common;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>ログ収集管理クラス</summary>
    class LogCollectionMgr
    {
        /// <summary>ログ送信インターバル(msec)</summary>
        private int LogSendInterval = 60 * 1000;

        /// <summary>ログ送信時に送信するステータスログ最大数（この数に満たない場合はステータスログ数分送信する）</summary>
        private int statusLogMaxElement = 64;

        /// <summary>ステータスログコレクションキュー</summary>
        private LogCollectionQueue statusLogCollectionQueue;

        /// <summary>イベントログコレクションキュー</summary>
        private LogCollectionQueue eventLogCollectionQueue;

        /// <summary>設定変更ログコレクションキュー</summary>
        private LogCollectionQueue configLogCollectionQueue;

        /// <summary>スレッド終了フラグ</summary>
        bool IsThreadExit = false;

        /// <summary>スレッド終了用キャンセルトークン</summary>
        CancellationTokenSource CancelTokenThreadExit;

        /// <summary>ログ送信スレッド</summary>
        Task ControlTask;

        /// <summary>コンストラクタ</summary>
        public LogCollectionMgr()
        {
        }

        /// <summary>
        /// Must run before SetData, which uses the queue fields and would throw
        /// NullReferenceException while they are still null.
        /// </summary>
        public void Initialize()
        {
            this.statusLogCollectionQueue = new LogCollectionQueue();
            this.eventLogCollectionQueue = new LogCollectionQueue();
            this.configLogCollectionQueue = new LogCollectionQueue();

            this.ControlTask = Task.Run(() => { this.ControlProcess(); });
        }

        public void UnInitialize()
        {
            // The flag is checked at the top of each loop pass. Setting it before cancelling means
            // the pass after an interrupted wait leaves the loop.
            this.IsThreadExit = true;
            Model.Common.BaseThreadObject.CancelThreadExit(this.CancelTokenThreadExit);

            // Blocks the caller until ControlProcess has left its loop and released its token
            // source.
            this.ControlTask.Wait();
        }

        /// <summary>スケジュール実行処理</summary>
        public void ControlProcess()
        {
            string logHeader = "[LogCollectionMgr.ControlProcess]";

            Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");

            // スレッド終了ハンドル取得
            this.CancelTokenThreadExit = new CancellationTokenSource();
            if ( this.CancelTokenThreadExit == null )
            {
                return;
            }

            Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Loop Start.");
            while (true)
            {
                try
                {
                    // スレッド終了フラグチェック
                    if (this.IsThreadExit)
                    {
                        Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Thread Exit.");
                        // スレッド終了
                        break;
                    }

                    // The sleep runs inside a separate task so that the outer Wait can end early
                    // through the token. A cancelled wait throws OperationCanceledException, which
                    // is caught below, while the inner task keeps sleeping to the end of its
                    // interval on its own. LogSendInterval is 60 * 1000, which is 60000 ms.
                    Task.Run(async () =>
                    {
                        int count = 0;
                        System.Threading.Thread.Sleep(this.LogSendInterval);
                        return count;
                    }).Wait(this.CancelTokenThreadExit.Token);


                    // All three queues are drained before the feature check, so entries collected
                    // while notification is off are thrown away, not kept for later.
                    System.Collections.Generic.List<Model.Communication.UpdateWebServer.ProjectorLogData> statusLog =
                        this.statusLogCollectionQueue.Dequeue();
                    System.Collections.Generic.List<Model.Communication.UpdateWebServer.ProjectorLogData> eventLog =
                        this.eventLogCollectionQueue.Dequeue();
                    System.Collections.Generic.List<Model.Communication.UpdateWebServer.ProjectorLogData> configLog =
                        this.configLogCollectionQueue.Dequeue();

                    // 機能OFFの場合はログを投げない
                    if (MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.FWUpdateWebPjLogNotification == false)
                        continue;
                    
                    // Example: 150 queued status entries are posted as 64, 64 and 22, with a 200
                    // ms pause after each post. GetRange followed by RemoveRange keeps the queue's
                    // order.
                    while (0 < statusLog.Count)
                    {
                        int sendstatusLogNum = this.statusLogMaxElement;
                        if (statusLog.Count < sendstatusLogNum)
                        {
                            sendstatusLogNum = statusLog.Count;	// ステータスログがこれ未満の場合はこのコレクション数を送る
                        }

                        System.Collections.Generic.List<Model.Communication.UpdateWebServer.ProjectorLogData> sendstatusLog = statusLog.GetRange(0, sendstatusLogNum);
                        statusLog.RemoveRange(0, sendstatusLogNum);
                        MonitorEngine.Engine.WebLogCollectionPostLog(Model.Communication.UpdateWebServer.LogCollection.LogType.StatusLog, sendstatusLog);
                        System.Threading.Thread.Sleep(200);
                    }

                    // Event and config entries are posted in one call each, with no size limit,
                    // and only when at least one entry is present.
                    if (eventLog.Count > 0)
                    {
                        MonitorEngine.Engine.WebLogCollectionPostLog(Model.Communication.UpdateWebServer.LogCollection.LogType.EventLog, eventLog);
                    }

                    if (configLog.Count > 0)
                    {
                        MonitorEngine.Engine.WebLogCollectionPostLog(Model.Communication.UpdateWebServer.LogCollection.LogType.ConfigLog, configLog);
                    }

                }
                catch( System.OperationCanceledException )
                {
                    // Cancellation ends only the current wait; the loop goes on and leaves at the
                    // exit-flag check.
                    Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - Thread Cancel.");
                }
                catch (System.Exception e)
                {
                    // Any other exception is discarded and the loop moves on to the next interval,
                    // so one failed post does not stop collection.
                    e.ToString();
                }

            }

            // スレッド終了ハンドル解放
            if (this.CancelTokenThreadExit != null )
            {
                this.CancelTokenThreadExit.Dispose();
                this.CancelTokenThreadExit = null;
            }

            Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_SCHEDULE_FWUPDATE, LOG_LEVEL.LOG_LEVEL_TRACE, " - End.");
        }

        public bool SetData(Model.Communication.UpdateWebServer.LogCollection.LogType logType, Model.Communication.UpdateWebServer.ProjectorLogData projectorLog)
        {
            bool result = false;

            // An unrecognised log type falls to default and returns false without storing
            // anything. For the other types, the queue's own result is passed through, which is
            // false when adding throws.
            switch (logType)
            {
                case Model.Communication.UpdateWebServer.LogCollection.LogType.StatusLog:
                    result = this.statusLogCollectionQueue.Enequeue(projectorLog);
                    break;
                case Model.Communication.UpdateWebServer.LogCollection.LogType.EventLog:
                    result = this.eventLogCollectionQueue.Enequeue(projectorLog);
                    break;
                case Model.Communication.UpdateWebServer.LogCollection.LogType.ConfigLog:
                    result = this.configLogCollectionQueue.Enequeue(projectorLog);
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
