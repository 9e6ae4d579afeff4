/*
 * Downloads a firmware file over HTTP so that concurrent calls for the same URL and save path
 * share one transfer. Download records each request in a shared list of in-flight transfers. The
 * first caller for a pair runs DownloadCore itself. Later callers subscribe to that entry's result
 * event and block until it fires or their own token is cancelled. DownloadCore turns the HTTP
 * status from HttpUpdateWebClient into a StatusCode, which the owner hands to every subscriber
 * through FWDownloadProc.Finish before removing the entry.
 */
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using GaldaLix.Model.Communication;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    class FirmwareDownloadMgr
    {
        /// <summary>
        /// Shared by all instances and incremented under lockNextTaskID; the number only tags this
        /// call's log lines, e.g. the third call logs as FirmwareDownloadMgr.Download[2].
        /// </summary>
        static int NextTaskID = 0;

        object lockNextTaskID = new object();
        /// <summary>
        /// In-flight downloads of this instance, at most one per URL and save path pair; every read
        /// and write happens while holding the list itself as the lock.
        /// </summary>
        List<FWDownloadProc> ListDownloadingProc = new List<FWDownloadProc>();

        public FirmwareDownloadMgr() {
        }

        /// <summary>
        /// Blocks the calling thread until the file is saved or the shared transfer reports back. A
        /// waiting caller that is cancelled before the result arrives gets the initial Timeout
        /// value.
        /// </summary>
        public FirmwareDownloadMgr.StatusCode Download(string url, string savePath, WebProxy proxy, CancellationToken cancelToken) {
            int myId = 0;
            lock (lockNextTaskID) {
                myId = NextTaskID++;
            }
            string FUNC_NAME = string.Format("FirmwareDownloadMgr.Download[{0}]", myId);

            FirmwareDownloadMgr.StatusCode resultCode = FirmwareDownloadMgr.StatusCode.Timeout;

            bool needDownload = false;
            FWDownloadProc downloadInfo = null;

            CancellationTokenSource tokenRecvFinEvent = new CancellationTokenSource();
            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Start.");
            // Runs on the owner's thread inside Finish: it copies the shared result into this
            // call's resultCode and cancels tokenRecvFinEvent to wake the wait below.
            FWDownloadProc.FWDownloadResultDelegate FWDownloadResultDelegate = new FWDownloadProc.FWDownloadResultDelegate((result) => {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Recv Event....");
                resultCode = result;
                tokenRecvFinEvent.Cancel();
            });
            // Lookup, subscription, Finish and removal all run under this same lock. A second
            // caller therefore either subscribes before the owner notifies or finds no entry and
            // starts its own download; it cannot subscribe to an entry that has already finished.
            lock (ListDownloadingProc) {
                downloadInfo = ListDownloadingProc.Find(obj => { return (obj.URL == url) && (obj.SavePath == savePath); });
                if (downloadInfo == null) {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Need....");
                    needDownload = true;
                    downloadInfo = new FWDownloadProc(url, savePath);
                    ListDownloadingProc.Add(downloadInfo);
                }
                else {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Other Proc Downloading....");
                    downloadInfo.FWDownloadResultEvent += FWDownloadResultDelegate;
                }
            }

            if (needDownload) {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Start....");
                // The transfer runs outside the lock so other callers can register and subscribe
                // meanwhile.
                resultCode = DownloadCore(url, savePath, proxy, cancelToken);
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download End....");

                lock (ListDownloadingProc) {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Notify Event....");
                    // Finish runs every subscribed handler before the entry is removed; the owner
                    // never subscribes, so it keeps the value from DownloadCore.
                    downloadInfo.Finish(resultCode);
                    ListDownloadingProc.Remove(downloadInfo);
                }
            }
            else {
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Wait Start....");

                try {
                    Task awaitTask = Task.Run(() => {
                        try {
                            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Wait(Timeout.Infinite)....");
                            // Wakes on whichever comes first, the result event or the caller's
                            // cancellation.
                            WaitHandle.WaitAny(new WaitHandle[] { tokenRecvFinEvent.Token.WaitHandle, cancelToken.WaitHandle });
                        }
                        catch (System.Exception) {
                        }
                    });

                    CancellationTokenSource linkedCancelToken = CancellationTokenSource.CreateLinkedTokenSource(tokenRecvFinEvent.Token, cancelToken);
                    // Waiting with the linked token makes Wait throw OperationCanceledException as
                    // soon as either token is cancelled, and the catch below treats that as the
                    // end of waiting.
                    awaitTask.Wait(linkedCancelToken.Token);
                }
                catch (System.OperationCanceledException) {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Wait Cancel....");
                }
                catch (System.Exception) {
                    Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Wait Exception....");
                }
                Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - Download Wait End....");

            }

            Tools.DebugLog(FUNC_NAME, LOG_TYPE.LOG_TYPE_COMMU_UPDATESVR, LOG_LEVEL.LOG_LEVEL_TRACE, " - End({0}).", resultCode.ToString());
            return resultCode;
        }

        /// <summary>
        /// Maps OK to Success, 407 to ProxyAuthRequired, 408 and 500 through 505 to Timeout, and
        /// every other code to NotFound; for example 404 or 403 both yield NotFound.
        /// </summary>
        private FirmwareDownloadMgr.StatusCode DownloadCore(string url, string savePath, WebProxy proxy, CancellationToken cancelToken) {
            FirmwareDownloadMgr.StatusCode result = FirmwareDownloadMgr.StatusCode.Timeout;

            HttpUpdateWebClient httpWebClient = new HttpUpdateWebClient();
            // Proxy use is switched on only when a proxy object is passed.
            httpWebClient.SetProxy(proxy != null, proxy);

            HttpStatusCode code = httpWebClient.DownloadFWFile(url, savePath, cancelToken);
            switch (code) {
            case HttpStatusCode.OK:
                result = FirmwareDownloadMgr.StatusCode.Success;
                break;

            case HttpStatusCode.ProxyAuthenticationRequired:
                result = FirmwareDownloadMgr.StatusCode.ProxyAuthRequired;
                break;

            case HttpStatusCode.RequestTimeout:
            case HttpStatusCode.InternalServerError:
            case HttpStatusCode.NotImplemented:
            case HttpStatusCode.BadGateway:
            case HttpStatusCode.ServiceUnavailable:
            case HttpStatusCode.GatewayTimeout:
            case HttpStatusCode.HttpVersionNotSupported:
                result = FirmwareDownloadMgr.StatusCode.Timeout;
                break;

            default:
                result = FirmwareDownloadMgr.StatusCode.NotFound;
                break;
            }
            return result;
        }

        /// <summary>
        /// One in-flight download keyed by URL and SavePath. The event starts with an empty
        /// handler, so Finish can invoke it even when nobody has subscribed.
        /// </summary>
        class FWDownloadProc
        {
            public string URL { get; }
            public string SavePath { get; }
            public delegate void FWDownloadResultDelegate(StatusCode result);
            public event FWDownloadResultDelegate FWDownloadResultEvent = (StatusCode result) => { };
            
            public FWDownloadProc(string url, string savePath) {
                this.URL = url;
                this.SavePath = savePath;
            }

            public void Finish(StatusCode result){
                this.FWDownloadResultEvent(result);
            }
        }

        public enum StatusCode
        {
            Success = 0,        /**< 成功 */
            Timeout,            /**< Server接続失敗(Timeout含む) */
            NotFound,           /**< 不明のエラー(3xxや4系5系エラー) */
            ProxyAuthRequired,  /**< プロキシ認証失敗(ProxyAuthenticationRequired) */
        }
    }
}
