/*
 * Collects projector status changes from other threads into a buffer keyed by device, and a worker
 * loop turns each batch into one summary mail per configured recipient. AddNotifyMailData appends
 * entries while holding the lock on NotifyMailDataBuffer. Start checks that buffer every 500 ms,
 * waits MailSendInterval once it holds anything, snapshots the recipient list and the buffer,
 * clears the buffer and calls SendNotifyMail outside both locks. SendNotifyMail filters every
 * entry through each recipient's subscription flags, builds the body and a tiered subject, and
 * raises SendMailEvent. SetMailSettingList must supply recipients before any mail is built, and
 * Stop ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Threading.Tasks;

using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Data.info;
using GaldaLix.Properties;
using GaldaLix.ViewModel;

// ===========================================================================
namespace GaldaLix.Model.Communication.Mail
{
    /// <summary>
    /// 送信メール作成スレッド
    /// </summary>
    public class CreateMailThreadObject : BaseThreadObject
    {
        /// <summary>
        /// Written by Stop on the caller's thread and read by the loop in Start on the worker
        /// thread; volatile makes the loop see the new value on its next check. Only Stop assigns
        /// it, and only to true, so after one Stop any later Start leaves its loop at once.
        /// </summary>
        private volatile bool IsThreadExit = false;                                 //!< 終了フラグ
        /// <summary>
        /// A new source is created on each Start and disposed and nulled when the loop ends. Stop
        /// cancels it so a pending MailSendInterval wait ends early instead of running out.
        /// </summary>
        private CancellationTokenSource CancelTokenThreadExit;
        /// <summary>
        /// Pending events keyed by device uniqueID, each holding that device's name, address and
        /// the NotifyInfo entries received so far. The dictionary is also the lock object shared by
        /// AddNotifyMailData and Start, so any other code that touches this public field should
        /// lock it too.
        /// </summary>
        public Dictionary<int, NotifyMailData> NotifyMailDataBuffer = new Dictionary<int, NotifyMailData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CreateMailThreadObject()
        {
        }

        ~CreateMailThreadObject()
        {
        }

        /// <summary>
        /// 各プロパティ初期化
        /// </summary>
        public void Init()
        {

        }

        /// <summary>
        /// スレッド開始処理
        /// </summary>
        public override void Start()
        {

            // Runs on the calling thread for the whole life of the loop; Start returns only after
            // Stop or the end of the loop.
            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Start.");

            // A fresh source is needed for every run because the previous one was cancelled and
            // disposed at the end of the last loop.
            CancelTokenThreadExit = new CancellationTokenSource();

            if (CancelTokenThreadExit == null)
            {
                return;
            }
            // Each pass sleeps 500 ms first, so an empty buffer costs one cheap Count check twice
            // a second.
            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Loop Start.");
            // The flag is checked only at the top of each pass. Stop therefore takes effect after
            // the current sleep, wait or send finishes, or right after the cancelled wait throws.
            while (!this.IsThreadExit)
            {
                //!< 通常はスリープ状態で起動を待つ
                System.Threading.Thread.Sleep(500);
                //!< 起動された処理
                if (0 < NotifyMailDataBuffer.Count)
                {
                    // Every failure inside one batch is caught below, so one bad pass is logged
                    // and the loop carries on with the next poll.
                    try
                    {
                        // The interval is waited out on a pool thread so the wait can be cut short
                        // by the token. If Stop cancels, Wait throws OperationCanceledException at
                        // once while the pool thread's Sleep runs to its end unobserved. With
                        // MailSendInterval at 60000, an event that arrives just after a poll is
                        // seen up to 500 ms later and mailed about 60 s after that. Anything else
                        // added in that window joins the same mail.
                        Task.Run(() =>
                        {
                            System.Threading.Thread.Sleep(MailSendInterval);
                        }).Wait(CancelTokenThreadExit.Token);
                        // Checked again after the wait because the buffer may have been emptied in
                        // the meantime; if it was, nothing is built and the loop goes back to
                        // polling.
                        if (0 < NotifyMailDataBuffer.Count)
                        {
                            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Thread Wakeup");

                            // Receives this pass's copy of the buffer, so the formatting below
                            // works on data that producers can no longer change.
                            Dictionary<int, NotifyMailData> notifyMailData = new Dictionary<int, NotifyMailData>();

                            // With no recipients the pass ends without clearing the buffer. Events
                            // keep piling up and are retried after another full interval on the
                            // next pass, so they are mailed once SetMailSettingList supplies
                            // recipients.
                            if (MailSettingList == null)
                            {
                                continue;
                            }
                            else if (MailSettingList.Count == 0)     //キューが空の場合はなにもない
                            {
                                continue;
                            }
                            // A private copy of the recipient list lets SetMailSettingList replace
                            // the shared list while a long send is running without changing the
                            // list being iterated.
                            List<MailNotificationSetting> mailSettingList = new List<MailNotificationSetting>();
                            // Same lock object that SetMailSettingList uses, so the copy never
                            // sees a list that is half cleared and half refilled.
                            lock (MailSettingList)
                            {
                                CopyMailSettingList(MailSettingList, mailSettingList);
                            }
                            //NotifyMailDataBufferをロックして操作を除外する
                            lock (NotifyMailDataBuffer)
                            {
                                //要素を順に取得する
                                foreach (int id in NotifyMailDataBuffer.Keys)
                                {
                                    // Keys are enumerated while the lock is held, so every key is
                                    // still present and TryGetValue always succeeds here. The same
                                    // NotifyMailData instances move into the snapshot.
                                    NotifyMailData value = null;
                                    if (NotifyMailDataBuffer.TryGetValue(id, out value))
                                    {
                                        notifyMailData.Add(id, value);
                                    }
                                }
                                // Clearing inside the same lock as the copy means no event added
                                // by AddNotifyMailData can fall between the copy and the clear.
                                // Each event belongs to exactly one batch.
                                NotifyMailDataBuffer.Clear();
                            }
                            // Called after both locks are released so producers can keep adding
                            // events while mails are built. The buffer is already empty by now, so
                            // if this call throws, the batch is logged by the catch below and is
                            // not queued again.
                            SendNotifyMail(notifyMailData, mailSettingList);
                            // Logged after all recipients in the snapshot have been processed for
                            // this batch.
                            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Thread Sleep");
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        // Reached when Stop cancels the interval wait. The loop then goes back to
                        // its top, sees IsThreadExit set and ends without sending what is still
                        // buffered.
                        DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Cancel");
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, for example one thrown by a SendMailEvent handler or
                        // by an index lookup in the IsMail helpers, is logged and the loop
                        // continues with its next poll.
                        DevelopmentLog.DebugLog_Exception(LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_ERROR, "MailCreateThread", ex);
                    }
                }
            }
            // Reached only after Stop has set IsThreadExit, since no other path leaves the loop.
            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - Loop End.");
            if (CancelTokenThreadExit != null)
            {
                // Nulling after Dispose means a later Stop finds no source and skips Cancel
                // instead of calling it on a disposed object.
                CancelTokenThreadExit.Dispose();
                CancelTokenThreadExit = null;
            }
            //!< 初期化
            Init();

            // After this log line Start returns to its caller.
            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, "MailCreateThread - End.");
        }

        /// <summary>
        /// スレッド停止処理
        /// </summary>
        public override void Stop()
        {
            // The flag is set before cancelling, so when the cancelled wait throws and the loop
            // returns to its check, it already reads true and exits.
            IsThreadExit = true;
            // Null before the first Start and after a loop has ended; in those cases only the
            // flag is set.
            CancelThreadExit(CancelTokenThreadExit);
        }

        /// <summary>
        /// 送信データバッファに追加
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <param name="displayName"></param>
        /// <param name="ipAddress"></param>
        /// <param name="occurInfo"></param>
        /// <param name="recoveryInfo"></param>
        public void AddNotifyMailData(int uniqueID, string displayName, string ipAddress, ErrorInfoSourceESCVPnet occurInfo, ErrorInfoSourceESCVPnet recoveryInfo)
        {
            // Called by whatever thread detects a status change; it only buffers the event, and
            // the mail is built later on the worker loop.
            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " - Received NotifyMailData");

            // Shares the lock with the snapshot step in Start, so an entry is either added before
            // the copy and clear, or after them into the emptied buffer.
            lock (NotifyMailDataBuffer)
            {
                // For a device already in the buffer, only a new NotifyInfo is appended;
                // displayName and ipAddress from this call are ignored. Two calls for id 7 give
                // one NotifyMailData with two NotifyInfo entries, carrying the name and address
                // from the first call.
                if (NotifyMailDataBuffer.ContainsKey(uniqueID))
                {
                    NotifyMailData notifyData = null;
                    if (NotifyMailDataBuffer.TryGetValue(uniqueID, out notifyData))
                    {
                        // Each NotifyInfo keeps the occurrence and recovery sets together, and
                        // SendNotifyMail later writes one group of lines per NotifyInfo, in the
                        // order they were added.
                        NotifyInfo notifyInfo = new NotifyInfo(occurInfo, recoveryInfo);
                        notifyData.NotifyList.Add(notifyInfo);
                    }
                }
                else
                {
                    // First event for this device in the current batch, so a new record is created
                    // with a one-element list.
                    List<NotifyInfo> notifyList = new List<NotifyInfo>();
                    NotifyInfo notifyInfo = new NotifyInfo(occurInfo, recoveryInfo);
                    notifyList.Add(notifyInfo);

                    NotifyMailData notifyData = new NotifyMailData(displayName, ipAddress, notifyList);
                    // Add cannot hit a duplicate key here because ContainsKey was checked under
                    // the same lock.
                    NotifyMailDataBuffer.Add(uniqueID, notifyData);
                }
            }
        }

        /// <summary>
        /// Used under a lock by both SetMailSettingList and Start, so the caller must already hold
        /// the lock on the shared list.
        /// </summary>
        private void CopyMailSettingList(List<MailNotificationSetting> src, List<MailNotificationSetting> dst)
        {
            // dst is emptied first, so it ends with exactly src's items in src's order. If src and
            // dst are the same list, clearing it first leaves it empty.
            dst.Clear();
            // A null src throws only after dst has been cleared, leaving dst empty.
            foreach (MailNotificationSetting value in src)
            {
                dst.Add(value);
            }
        }

        /// <summary>
        /// Shared recipient list. It is also the lock object used by SetMailSettingList and by
        /// Start when taking a copy, so only the contents change and the reference stays the same.
        /// </summary>
        private List<MailNotificationSetting> MailSettingList = new List<MailNotificationSetting>();
        /// <summary>
        /// Batch window in milliseconds, waited after the buffer is first seen non-empty: 60000 ms
        /// is 60 s.
        /// </summary>
        private int MailSendInterval = 60000;
        /// <summary>
        /// メール設定
        /// </summary>
        public void SetMailSettingList(List<MailNotificationSetting> mailSettings)
        {
            // Locks the existing list and refills it in place, so the lock object used by Start
            // stays the same. The caller's list is not kept, so later changes to it have no effect
            // here.
            lock (MailSettingList)
            {
                // An empty mailSettings clears the shared list, after which Start keeps events
                // buffered until recipients are supplied again.
                CopyMailSettingList(mailSettings, MailSettingList);
            }
        }

        // メール送信処理
        private void SendNotifyMail(Dictionary<int, NotifyMailData> notifyMailData, List<MailNotificationSetting> mailSettingList)
        {
            // Builds and raises at most one mail per recipient; a recipient whose subscriptions
            // match nothing in the batch gets no mail.
            DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start");

            //メール設定分繰り返す
            foreach (MailNotificationSetting setting in mailSettingList)
            {
                // Passed unchanged to SendMailEvent; no checks are made on the address here.
                string address = setting.MailSendAddress;
                DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " MailAddress[{0}]", address);

                // Collects all device blocks for this recipient and decides at the end whether a
                // mail is sent at all.
                StringBuilder bodyAll = new StringBuilder();
                // These six flags are reset for each recipient and drive only the subject suffix.
                // Set by abnormal-labelled lines.
                bool occurArorm = false;
                bool recoveryArorm = false;
                // Set by warning-labelled lines, which also include the AirFlowSensor error
                // subscription.
                bool occurWarning = false;
                bool recoveryWarning = false;
                // Set by notify-labelled lines, including the no-signal entry that is read from
                // the warning set.
                bool occurNotify = false;
                bool recoveryNotity = false;
                // Devices are visited in the snapshot dictionary's enumeration order, which sets
                // the order of device blocks in the body.
                foreach (NotifyMailData value in notifyMailData.Values)
                {
                    DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " DisplayName[{0}]", value.DisplayName);

                    // Holds all of this device's lines for this recipient; empty means the device
                    // is left out of the mail.
                    StringBuilder bodySub = new StringBuilder();
                    //要素を順に取得する
                    foreach (NotifyInfo notify in value.NotifyList)
                    {
                        // Lines for one NotifyInfo. Its length decides whether the device-status
                        // checks run at all.
                        StringBuilder bodySub_sub = new StringBuilder();
                        // Each line is four spaces, the entry's UpdateDatetime in year/month/day
                        // hour:minute:second form, then three placeholders: the occur or recovery
                        // label in brackets, the category label and the status text, ending in
                        // CRLF. The "/" in the pattern is the culture's date separator specifier,
                        // not a literal slash.
                        string format = "    " + notify.UpdateDatetime.ToString("yyyy/MM/dd HH:mm:ss") + " [{0}] {1} {2}\r\n";
                        // Network occurrences are checked first and need both the occurrence in
                        // Abnormals and the matching subscription. Any line written in this group
                        // skips every device-status check below for this NotifyInfo.
                        if ((notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_TCP)) && IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.TCPConnection))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_TCP));
                            occurArorm = true;
                        }
                        // Same rule as above for the web password authentication occurrence and
                        // its network subscription.
                        if ((notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_WEB_AUTH)) && IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.WebPasswardAuthentication))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_WEB_AUTH));
                            occurArorm = true;
                        }
                        // Same rule for the monitor password authentication occurrence and its
                        // network subscription.
                        if ((notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP_AUTH)) && IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.MonitorPasswardAuthentication))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP_AUTH));
                            occurArorm = true;
                        }
                        // Writes an abnormal-labelled occurrence line for the last network
                        // subscription; a line written here also suppresses the device-status
                        // checks below.
                        if ((notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP)) && IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.ESCVPnet))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP));
                        }
                        // Device-status checks run only when no network occurrence line was
                        // written for this entry. An entry that reports a lost connection together
                        // with a lamp fault therefore shows only the connection line to a
                        // recipient subscribed to that network event.
                        if (bodySub_sub.Length <= 0)
                        {
                            DevelopmentLog.DebugLog("Start", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " No NetworkError");
                            // Error.LampPowerON covers LAMP_TURNON and its numbered variants _1
                            // and _2. Each is tested on its own, so one entry can yield up to
                            // three lines. For each status an occurrence wins over a recovery: if
                            // both sets contain it, only the occur line is written.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.LampPowerON))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_1));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_1));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_2));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_TURNON_2));
                                    recoveryArorm = true;
                                }

                            }
                            // Error.LampCoverOpen maps to the LAMP_CAP abnormal, using the same
                            // occurrence-before-recovery rule.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.LampCoverOpen))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CAP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CAP));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CAP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CAP));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.LampError covers LAMP_CUT, LAMP_CUT_1 and LAMP_CUT_2, each
                            // checked separately, so an entry with all three occurring yields
                            // three occur lines and sets occurArorm.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.LampError))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_1));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_1));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_2));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LAMP_CUT_2));
                                    recoveryArorm = true;
                                }

                            }
                            // Error.Laser maps to the LASER abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Laser))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LASER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LASER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LASER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LASER));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.AirFlowSensor is a subscription in the error list but reads
                            // the Warnings set's AIRFILTER_TROUBLE. Its line is labelled as a
                            // warning and sets the warning flags, so alone it gives a warning
                            // subject suffix.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.AirFlowSensor))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_TROUBLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_TROUBLE));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_TROUBLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_TROUBLE));
                                    recoveryWarning = true;
                                }
                            }
                            // Error.AirFilterAirFlowSensor reads AIRFILTER_TROUBLE from the
                            // Abnormals set, the abnormal counterpart of the warning read just
                            // above.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.AirFilterAirFlowSensor))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_TROUBLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_TROUBLE));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_TROUBLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_TROUBLE));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.LowAirFlow maps to the AIRFILTER_AIRDOWN abnormal;
                            // Warning.LowAirFlow below reads the warning of the same name
                            // separately.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.LowAirFlow))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_AIRDOWN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_AIRDOWN));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_AIRDOWN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AIRFILTER_AIRDOWN));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.HightTemperature maps to the TEMP abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.HightTemperature))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.TEMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.TEMP));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.TEMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.TEMP));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.Sensor maps to the SENSOR abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Sensor))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SENSOR))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SENSOR));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SENSOR))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SENSOR));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.Fun maps to the FAN abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Fun))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.FAN));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.RelatedPower covers BALLAST, BALLAST_1 and BALLAST_2, each
                            // tested on its own with occurrence taking precedence over recovery.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.RelatedPower))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_1));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_1));
                                    recoveryArorm = true;
                                }
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_2));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.BALLAST_2));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.PowerElectoric maps to the SUPPLYVOLTAGE abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.PowerElectoric))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SUPPLYVOLTAGE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SUPPLYVOLTAGE));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SUPPLYVOLTAGE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SUPPLYVOLTAGE));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.PeltierDevice maps to the COOLER_PELTIER abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.PeltierDevice))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PELTIER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PELTIER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PELTIER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PELTIER));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.Pump maps to the COOLER_PUMP abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Pump))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PUMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PUMP));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PUMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.COOLER_PUMP));
                                    recoveryArorm = true;
                                }
                            }

                            // Error.WithoutLens maps to the LENS_MOUNT abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.WithoutLens))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_MOUNT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_MOUNT));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_MOUNT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_MOUNT));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.LensShift maps to the LENS_SHIFT abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.LensShift))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_SHIFT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_SHIFT));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_SHIFT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.LENS_SHIFT));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.EasyIntractiveFunction maps to the INTERACTIVE abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.EasyIntractiveFunction))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.INTERACTIVE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.INTERACTIVE));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.INTERACTIVE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.INTERACTIVE));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.DetectBarricade maps to the OBSTACLE abnormal;
                            // Warning.DetectBarricade below reads the warning of the same name
                            // separately.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.DetectBarricade))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.OBSTACLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.OBSTACLE));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.OBSTACLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.OBSTACLE));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.CinemaFilter maps to the CINEMAFILTER abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.CinemaFilter))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.CINEMAFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.CINEMAFILTER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.CINEMAFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.CINEMAFILTER));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.Shutter maps to the SHUTTER abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Shutter))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SHUTTER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SHUTTER));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.AutoIris maps to the AUTOIRIS abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.AutoIris))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AUTOIRIS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AUTOIRIS));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.AUTOIRIS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.AUTOIRIS));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.Inside maps to the SYSTEM abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.Inside))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SYSTEM))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SYSTEM));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.SYSTEM))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.SYSTEM));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.ExhaustAirShutter maps to the EXHAUST_SHUTTER abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.ExhaustAirShutter))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXHAUST_SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXHAUST_SHUTTER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXHAUST_SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXHAUST_SHUTTER));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.RetardationFilm maps to the RETARDATIONPLATE abnormal.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.RetardationFilm))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.RETARDATIONPLATE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.RETARDATIONPLATE));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.RETARDATIONPLATE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.RETARDATIONPLATE));
                                    recoveryArorm = true;
                                }
                            }
                            // Error.ExternalCamera covers three abnormals: communication, image
                            // and other. Each is tested on its own and writes an abnormal-labelled
                            // occur or recovery line.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.ExternalCamera))
                            {
                                // Writes the line without setting any subject flag.
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION));
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION));
                                }
                                // Image-related external camera status, tested apart from the
                                // communication status above.
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_IMAGE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_IMAGE));
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_IMAGE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_IMAGE));
                                }
                                // Remaining external camera status, with the same occurrence-first
                                // rule.
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_OTHER));
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.EXTERNAL_CAMERA_OTHER));
                                }
                            }
                            // Error.OtherError maps to the OTHER abnormal and closes the abnormal
                            // group; warnings are checked next within the same entry.
                            if (IsMailAbnormality(setting, GaldaLix.Model.Data.info.Error.OtherError))
                            {
                                if (notify.OccurInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER));
                                    occurArorm = true;
                                }
                                else if (notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.OTHER));
                                    recoveryArorm = true;
                                }
                            }
                            // Warung
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.LampReplace))
                            {
                                // Warning.LampReplace covers LAMP, LAMP_1 and LAMP_2 in the
                                // Warnings set; each yields its own warning-labelled line.
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_1));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_1));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_2));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_2));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.LampMissmatch maps to the LAMP_KIND warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.LampMissmatch))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_KIND))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_KIND));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_KIND))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_KIND));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.LampPowerON maps to LAMP_PUTOUT and its _1 and _2 variants,
                            // each checked on its own.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.LampPowerON))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_1));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_1));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_2));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_PUTOUT_2));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.LampError covers only the numbered LAMP_CUT_1 and LAMP_CUT_2
                            // warnings; the abnormal group above also reads LAMP_CUT with no
                            // suffix.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.LampError))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_1));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_1));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_2));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LAMP_CUT_2));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.Laser maps to the LASER warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.Laser))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LASER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LASER));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.LASER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.LASER));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.NoAirFilter maps to the AIRFILTER_NOEQUIP warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.NoAirFilter))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_NOEQUIP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_NOEQUIP));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_NOEQUIP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_NOEQUIP));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.LowAirFlow maps to the AIRFILTER_AIRDOWN warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.LowAirFlow))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_AIRDOWN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_AIRDOWN));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_AIRDOWN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER_AIRDOWN));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.AirFilterReplace maps to the AIRFILTER warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.AirFilterReplace))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.AIRFILTER));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.HightTemperature maps to the HIGHTEMP warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.HightTemperature))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.HIGHTEMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.HIGHTEMP));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.HIGHTEMP))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.HIGHTEMP));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.RelatedtoPower covers BALLAST, BALLAST_1 and BALLAST_2 in
                            // the Warnings set.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.RelatedtoPower))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_1));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_1))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_1));
                                    recoveryWarning = true;
                                }
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_2));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_2))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.BALLAST_2));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.CinemaFilter maps to the CINEMAFILTER warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.CinemaFilter))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.CINEMAFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.CINEMAFILTER));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.CINEMAFILTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.CINEMAFILTER));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.Shutter maps to the SHUTTER warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.Shutter))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.SHUTTER));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.SHUTTER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.SHUTTER));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.DetectBarricade maps to the OBSTACLE warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.DetectBarricade))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.OBSTACLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.OBSTACLE));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.OBSTACLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.OBSTACLE));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.ProjectorDirection maps to the PJ_POSITION warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.ProjectorDirection))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.PJ_POSITION))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.PJ_POSITION));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.PJ_POSITION))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.PJ_POSITION));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.ProjectorDirectionAngleInvalid maps to the PJ_ANGLE warning.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.ProjectorDirectionAngleInvalid))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.PJ_ANGLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.PJ_ANGLE));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.PJ_ANGLE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.PJ_ANGLE));
                                    recoveryWarning = true;
                                }
                            }
                            // Warning.OtherWarning maps to the OTHER warning and closes the
                            // warning group; the notification checks follow.
                            if (IsMailWarning(setting, GaldaLix.Model.Data.info.Warning.OtherWarning))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.OTHER));
                                    occurWarning = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.OTHER))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_WARNING, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.OTHER));
                                    recoveryWarning = true;
                                }
                            }
                            // Notify
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.AirFilterClian))
                            {
                                // Notification.AirFilterClian reads AIRFILTER_CLEAN from the
                                // Notifys set, writes notify-labelled lines and sets the notify
                                // flags.
                                if (notify.OccurInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.AIRFILTER_CLEAN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.AIRFILTER_CLEAN));
                                    occurNotify = true;
                                }
                                else if (notify.RecoveryInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.AIRFILTER_CLEAN))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.AIRFILTER_CLEAN));
                                    recoveryNotity = true;
                                }
                            }
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.ConstantBrightnessMode))
                            {
                                // Notification.ConstantBrightnessMode maps to the
                                // CONSTANT_BRIGHTNESS_REMAINS notify status.
                                if (notify.OccurInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS));
                                    occurNotify = true;
                                }
                                else if (notify.RecoveryInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.CONSTANT_BRIGHTNESS_REMAINS));
                                    recoveryNotity = true;
                                }
                            }
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.LowBrightness))
                            {
                                // Notification.LowBrightness maps to the LOW_BRIGHTNESS notify
                                // status.
                                if (notify.OccurInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LOW_BRIGHTNESS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.LOW_BRIGHTNESS));
                                    occurNotify = true;
                                }
                                else if (notify.RecoveryInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LOW_BRIGHTNESS))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.LOW_BRIGHTNESS));
                                    recoveryNotity = true;
                                }
                            }
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.LatestFirmware))
                            {
                                // Notification.LatestFirmware writes only an occur line. A
                                // recovery match adds nothing, so a recipient with only this
                                // subscription gets no mail for a recovery.
                                if (notify.OccurInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE));
                                    occurNotify = true;
                                }
                                else if (notify.RecoveryInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.LATEST_FIRMWARE))
                                {
                                    // そもそも復帰はない。
                                }
                            }
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.ReplaceEquipment))
                            {
                                // Notification.ReplaceEquipment writes occur or recovery lines for
                                // REPLACE_EQUIPMENT without setting any subject flag.
                                if (notify.OccurInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT));
                                }
                                else if (notify.RecoveryInfo.Notifys.Contains(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusNotifyString(ErrorInfoSourceESCVPnet.StatusNotify.REPLACE_EQUIPMENT));
                                }
                            }
                            // Notification.NoSignal is a notification subscription but reads
                            // NOSIGNAL from the Warnings set. Its line uses the notify label and
                            // the warning text helper, and sets the notify flags.
                            if (IsMailNotification(setting, GaldaLix.Model.Data.info.Notification.NoSignal))
                            {
                                if (notify.OccurInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_OCCUR, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL));
                                    occurNotify = true;
                                }
                                else if (notify.RecoveryInfo.Warnings.Contains(ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL))
                                {
                                    bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_NOTIFY, ErrorInfoSourceESCVPnet.StatusWarningString(ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL));
                                    recoveryNotity = true;
                                }
                            }
                        }
                        // Network recovery lines sit outside the device-status check, so they are
                        // written even when a network occurrence line already suppressed the
                        // device checks. If TCP is both in occurrence and recovery, both an occur
                        // line and a recovery line appear.
                        if (IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.TCPConnection) && notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_TCP))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_TCP));
                            recoveryArorm = true;
                        }
                        // Web password authentication recovery, written whenever that network
                        // subscription is on.
                        if (IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.WebPasswardAuthentication) && notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_WEB_AUTH))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_WEB_AUTH));
                            recoveryArorm = true;
                        }
                        // Monitor password authentication recovery, under the same rule.
                        if (IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.MonitorPasswardAuthentication) && notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP_AUTH))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP_AUTH));
                            recoveryArorm = true;
                        }
                        // Recovery for the last network subscription; this line is written without
                        // setting any subject flag.
                        if (IsMailNetwork(setting, GaldaLix.Model.Data.info.Network.ESCVPnet) && notify.RecoveryInfo.Abnormals.Contains(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP))
                        {
                            bodySub_sub.AppendFormat(format, Properties.Resources.LOC_RECOVERY, Properties.Resources.LOC_ABNORMAL, ErrorInfoSourceESCVPnet.StatusAbnormalString(ErrorInfoSourceESCVPnet.StatusAbnormal.NETWORK_ESCVP));
                        }
                        // An entry that matched nothing for this recipient adds nothing, so the
                        // device header below appears only when at least one line exists.
                        if (bodySub_sub.Length > 0)
                        {
                            bodySub.Append(bodySub_sub.ToString());
                        }
                    }
                    // Device blocks are written only for devices with at least one matching line
                    // for this recipient.
                    if (bodySub.Length > 0)
                    {
                        // Block header: a blank line, two spaces, the display name, then the
                        // address in parentheses, followed by the device's lines in the order
                        // their NotifyInfo entries were added.
                        bodyAll.AppendFormat("\r\n  {0}({1})\r\n", value.DisplayName, value.IpAddress);
                        bodyAll.Append(bodySub.ToString());
                        DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " MailBody Append");
                    }
                }
                // An empty body means no subscribed event for this recipient in this batch, so no
                // mail is raised and the next recipient is tried.
                if (bodyAll.Length > 0)
                {
                    // The subject gets at most one tier of suffixes: abnormal before warning
                    // before notify. With recoveryArorm and occurWarning both true, the subject is
                    // the base text plus only the abnormal-recovery suffix. If none of the six
                    // flags is set, the base text is used alone.
                    string subject = Properties.Resources.LOC_MAIL_NOTIFY_SUBJECT;
                    // Non-short-circuit OR on bools gives the same result as || here, since both
                    // operands are plain locals.
                    if (occurArorm | recoveryArorm)
                    {
                        // Within one tier both suffixes may appear, occurrence first, separated by
                        // single spaces.
                        if (occurArorm)
                        {
                            subject += string.Format(" {0}", Resources.LOC_ABNORMAL_OCCUR);
                        }
                        if (recoveryArorm)
                        {
                            subject += string.Format(" {0}", Resources.LOC_ABNORMAL_RECOVERY);
                        }
                    }
                    else if (occurWarning | recoveryWarning)
                    {
                        // Warning suffixes are reached only when no abnormal flag is set.
                        if (occurWarning)
                        {
                            subject += string.Format(" {0}", Resources.LOC_WARNING_OCCUR);
                        }
                        if (recoveryWarning)
                        {
                            subject += string.Format(" {0}", Resources.LOC_WARNING_RECOVERY);
                        }
                    }
                    else if (occurNotify | recoveryNotity)
                    {
                        // Notify suffixes are reached only when no abnormal or warning flag is
                        // set.
                        if (occurNotify)
                        {
                            subject += string.Format(" {0}", Resources.LOC_NOTIFY_OCCUR);
                        }
                        if (recoveryNotity)
                        {
                            subject += string.Format(" {0}", Resources.LOC_NOTIFY_RECOVERY);
                        }
                    }
                    string body = string.Format("{0}", Resources.LOC_MAIL_NOTIFY_BODY + "\r\n" + bodyAll.ToString() + "=================================================\r\n" + Resources.LOC_APP_VERSION + "\r\n" + Resources.LOC_APP_COPYRIGHT + "\r\n");
                    // Only the subject and body go into MailData; the recipient address travels
                    // separately in the event arguments.
                    MailData mailData = new MailData(subject, body);

                    // Handlers run on this worker thread, one recipient after another. A handler
                    // that throws ends this call, and the remaining recipients for the batch are
                    // skipped.
                    SendMailEvent(address, mailData);

                    // Logged after the handlers have returned for this recipient.
                    DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " Mail send.");
                }
            }
            // Marks the end of the whole batch across all recipients.
            DevelopmentLog.DebugLog("SendNotifyMail", LOG_TYPE.LOG_TYPE_MAIL, LOG_LEVEL.LOG_LEVEL_TRACE, " - End");
        }

        /// <summary>
        /// Reads the recipient's flag for one error subscription, indexed by the enum's integer
        /// value. An enum value outside the collection's range throws, which Start's general catch
        /// logs.
        /// </summary>
        private bool IsMailAbnormality(MailNotificationSetting setting, GaldaLix.Model.Data.info.Error index)
        {
            return setting.EventAbnormality[(int)index];
        }

        /// <summary>
        /// Warning subscription lookup, using the same enum-to-index rule as the error lookup
        /// above.
        /// </summary>
        private bool IsMailWarning(MailNotificationSetting setting, GaldaLix.Model.Data.info.Warning index)
        {
            return setting.EventWarnings[(int)index];
        }

        /// <summary>
        /// Notification subscription lookup, indexed the same way.
        /// </summary>
        private bool IsMailNotification(MailNotificationSetting setting, GaldaLix.Model.Data.info.Notification index)
        {
            return setting.EventNotification[(int)index];
        }

        /// <summary>
        /// Network subscription lookup, indexed the same way; it is consulted for both occurrence
        /// and recovery lines.
        /// </summary>
        private bool IsMailNetwork(MailNotificationSetting setting, GaldaLix.Model.Data.info.Network index)
        {
            return setting.EventNetwork[(int)index];
        }

        /// <summary>
        /// Receives the recipient address and the finished subject and body; actual delivery is
        /// left to the handler.
        /// </summary>
        public delegate void SendMailEventDelegate(string address, MailData data);
        /// <summary>
        /// Starts with an empty handler so SendNotifyMail can raise the event without a null check.
        /// With no subscriber, mails are built and then dropped.
        /// </summary>
        public event SendMailEventDelegate SendMailEvent = delegate { };
    }
}
