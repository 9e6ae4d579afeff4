/*
 * Runs the mail-sending loop. AddSendMailData appends items to a shared list under a lock. Start
 * polls that list every 500 ms, sends a snapshot of all pending items in parallel through
 * MailClient, waits for them all, then removes them. Start blocks its thread until Stop sets
 * IsThreadExit, then disposes its cancellation source and calls Init so it can run again. A failed
 * send is only logged, and the item is not retried.
 */
using GaldaLix.Common;
using GaldaLix.Model.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaLix.Model.Communication.Mail
{
    public class MailSendThreadObject : BaseThreadObject
    {
        /// <summary>
        /// Marked volatile because Stop writes it from another thread while Start's loop reads it.
        /// </summary>
        private volatile bool IsThreadExit;

        private CancellationTokenSource CancelTokenThreadExit;

        /// <summary>
        /// Locked by AddSendMailData, and by Start when it copies or trims the list.
        /// </summary>
        private List<MailSendItem> SendMailTasks = new List<MailSendItem>();


        public MailSendThreadObject() : base() { Init(); }

        ~MailSendThreadObject() { Stop(); }

        public void Init()
        {
            IsThreadExit = false;
            CancelTokenThreadExit = null;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void Start()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Start.");

            CancelTokenThreadExit = new CancellationTokenSource();

            if (CancelTokenThreadExit == null)
            {
                // 失敗
                return;
            }


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Loop Start.");

            while (!IsThreadExit)
            {
                {
                    // The pause sets the polling rate, so a newly queued item waits up to about
                    // 500 ms before it is picked up.
                    Thread.Sleep(500);

                    if (0 < SendMailTasks.Count)
                    {
                        try
                        {
                            // Each send gets its own MailClient built from the item's settings. A
                            // failed send is logged and still returns 0, so WaitAll does not see
                            // it as a fault.
                            Func<MailSendItem, int> asyncFuncParam
                                   = (item) =>
                                   {
                                       // メール送信
                                       MailClient mailClient = new MailClient(item.ServerAddress, item.ServerPort);

                                       mailClient.SetSmtpAuthentication(item.SmtpAuth);
                                       mailClient.SetSSL(item.EnableSSL);

                                       MailClientResult result = mailClient.SendMail(item.AddressFrom, item.AddressTo, item.SendData);

                                       if (result.Kind != MailClientResult.ErrorKind.Success)
                                       {
                                           Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, string.Format("MailSendFunc - Send Error[{0}] [{1}].", result.Kind.ToString(), (int)result.SmtpStatus));
                                       }
                                       return 0;
                                   };

                            List<Task<int>> sendAsyncTasks = new List<Task<int>>();

                            List<MailSendItem> sendItems;
                            lock (SendMailTasks)
                            {
                                // Copying under the lock lets AddSendMailData keep appending while
                                // this batch is sent. For example, with 3 items queued and 2 added
                                // during the send, the snapshot holds 3, those 3 are removed, and
                                // the other 2 go in the next pass.
                                sendItems = new List<MailSendItem>(SendMailTasks);
                            }

                            foreach (MailSendItem item in sendItems)
                            {
                                Task<int> task = Task.Run(() => asyncFuncParam(item));
                                sendAsyncTasks.Add(task);
                            }

                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Send Start.");
                            Task.WaitAll(sendAsyncTasks.ToArray());
                            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Send End.");

                            lock (SendMailTasks)
                            {
                                // Removing by count from index 0 works because adds only append,
                                // so the first sendItems.Count entries are exactly the snapshot.
                                SendMailTasks.RemoveRange(0, sendItems.Count);
                            }
                        }
                        catch (Exception e)
                        {
                            // If anything in the batch throws, the RemoveRange above is skipped
                            // and the same items are sent again on the next pass.
                            Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailSendThreadObject.Start", e);
                            e.ToString();
                        }
                    }
                }
            }
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Loop End.");

            if (CancelTokenThreadExit != null)
            {
                CancelTokenThreadExit.Dispose();
                CancelTokenThreadExit = null;
            }

            // Resets IsThreadExit to false, so a later Start runs the loop again.
            Init();

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - End.");
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "MailSendThread - Exit Start.");

            // Start's loop sees this only after its current sleep and any batch in progress have
            // finished.
            IsThreadExit = true;

            CancelThreadExit(CancelTokenThreadExit);
        }

        /// <summary>
        /// メール送信
        /// </summary>
        /// <param name="item">メール情報</param>
        /// <returns>結果</returns>
        public bool AddSendMailData(MailSendItem item)
        {
            // Only appends; the actual send happens on a later pass of Start's loop, and the
            // method always returns true.
            lock (SendMailTasks)
            {
                SendMailTasks.Add(item);
            }
            return true;
        }
    }
}
