/*
 * Parses the firmware release history reply into History records and maps HTTP status codes to
 * this class's StatusCode values. FirmwareReleaseInfoParseJSON walks FirmwareInformation.History
 * and appends one History per member to HistoryTable. Init empties that table before each parse
 * and again after any exception. ConvertHttpStatusCode is static and does not touch the table.
 */
using Codeplex.Data;
using GaldaLix.Common.DynamicJsonLIB;
using System;
using System.Collections.Generic;
using System.Net;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    public class FirmwareReleaseInfo
    {
        /// <summary>
        /// Unlike the enum in FirmwareDownloadMgr, this one has Other, which ConvertHttpStatusCode
        /// uses for every code it does not list.
        /// </summary>
        public enum StatusCode
        {
            Success = 0,        /**< 成功 */
            Timeout,            /**< Server接続失敗(Timeout含む) */
            NotFound,           /**< 不明のエラー(3xxや4系5系エラー) */
            ProxyAuthRequired,  /**< プロキシ認証失敗(ProxyAuthenticationRequired) */
            Other,              /**< その他 */
        }

        public class History
        {
            public int PackageNumber { get; set; }
            public string CustomCode { get; set; }
            public string ReleaseDateTime { get; set; }
            public string Note { get; set; }
        }
        /// <summary>
        /// Filled by FirmwareReleaseInfoParseJSON; it is empty after construction, after Init and
        /// after a failed parse.
        /// </summary>
        public List<History> HistoryTable = new List<History>();

        //=============================================================================
        /**
         * @brief	コンストラクタ(FirmwareReleaseInfo)
         */
        //=============================================================================
        public FirmwareReleaseInfo() {
            //初期化
            Init();
        }

        //=============================================================================
        /**
         * @brief	ファームウェアリリース情報初期化
         */
        //=============================================================================
        public void Init() {
            //リリース履歴情報初期化
            HistoryTable.Clear();
        }

        //=============================================================================
        /**
         * @brief	ファームウェアリリース情報レスポンスのパース(JSON)
         */
        //=============================================================================
        public bool FirmwareReleaseInfoParseJSON(string responseData) {

            // Returns true only when FirmwareInformation and its History member are both present
            // as objects and every entry converted; any false result leaves HistoryTable empty.
            bool parseResult = false;
            try {
                //初期化
                Init();

                // Text that is not valid JSON throws and ends in the catch; a parsed value that is
                // not a DynamicJson returns false here.
                DynamicJson rootJson = DynamicJson.Parse(responseData) as DynamicJson;
                if (rootJson == null) {
                    return parseResult;
                }

                //------ FirmwareInformation ------
                if (!rootJson.IsDefined("FirmwareInformation")) {
                    return parseResult;
                }

                DynamicJson firmwareInformationJson = DynamicJsonHelper.GetMember(rootJson, "FirmwareInformation") as DynamicJson;
                if (firmwareInformationJson == null) {
                    return parseResult;
                }

                //------ History ------
                if (!firmwareInformationJson.IsDefined("History")) {
                    return parseResult;
                }

                DynamicJson historyJson = DynamicJsonHelper.GetMember(firmwareInformationJson, "History") as DynamicJson;
                if (historyJson == null) {
                    return parseResult;
                }

                //------ History Array ------
                foreach (string name in historyJson.GetDynamicMemberNames()) {
                    DynamicJson itemJson = DynamicJsonHelper.GetMember(historyJson, name) as DynamicJson;

                    // Strings are kept as read, so a missing or non-string CustomCode,
                    // ReleaseDateTime or Note stays null here, unlike the empty-string defaults in
                    // FirmwareQuery.
                    History h = new History() {
                        PackageNumber = Convert.ToInt32(DynamicJsonHelper.GetMember(itemJson, "PackageNumber")),
                        CustomCode = DynamicJsonHelper.GetMember(itemJson, "CustomCode") as string,
                        ReleaseDateTime = DynamicJsonHelper.GetMember(itemJson, "ReleaseDateTime") as string,
                        Note = DynamicJsonHelper.GetMember(itemJson, "Note") as string,
                    };
                    HistoryTable.Add(h);
                }
                parseResult = true;
            }
            catch (Exception ex) {
                ex.ToString(); //デバッグ用
                // Init drops the entries added before the failure, so callers never see a partial
                // history.
                Init();
                parseResult = false;
            }
            return parseResult;
        }

        //=============================================================================
        /**
         * @brief	ファームウェア問い合わせのステータスコードから、ファームウェアアップデートのステータスコードに変換する
         * @note    200 :成功
         *          200以外：失敗
         *              404 :NotFound
         *              407 :現在利用されているProxyはProxyAuthenticationRequired
         *              その他 :Otherとして取り扱う
         *              
         *          なお、Azureによる通信失敗時には
         *               BadGateway:502
         *               ServiceUnavailable:503
         *               GatewayTimeout:504
         *          が返却される。
         *          上記はTimeout扱いとなる
         */
        //=============================================================================
        public static FirmwareReleaseInfo.StatusCode ConvertHttpStatusCode(HttpStatusCode statusCode) {
            // Worked cases: 200 gives Success, 404 NotFound, 407 ProxyAuthRequired and 503
            // Timeout. Both 500 and 403 give Other, since 500 is not in the Timeout group here.
            // FirmwareDownloadMgr.DownloadCore, by contrast, maps 500 to Timeout and any unlisted
            // code to NotFound.
            FirmwareReleaseInfo.StatusCode result = FirmwareReleaseInfo.StatusCode.Other;

            switch (statusCode) {
            case HttpStatusCode.OK:                       // 200
                result = FirmwareReleaseInfo.StatusCode.Success;
                break;
            case HttpStatusCode.NotFound:                 // 404
                result = FirmwareReleaseInfo.StatusCode.NotFound;
                break;
            case HttpStatusCode.ProxyAuthenticationRequired: // 407
                result = FirmwareReleaseInfo.StatusCode.ProxyAuthRequired;
                break;
            // 408 and 501 are counted as Timeout together with the gateway errors 502 to 505.
            case HttpStatusCode.RequestTimeout:               // 408
            case HttpStatusCode.NotImplemented:               // 501
            case HttpStatusCode.BadGateway:                   // 502
            case HttpStatusCode.ServiceUnavailable:           // 503
            case HttpStatusCode.GatewayTimeout:               // 504
            case HttpStatusCode.HttpVersionNotSupported:      // 505
                result = FirmwareReleaseInfo.StatusCode.Timeout;
                break;
            default:
                result = FirmwareReleaseInfo.StatusCode.Other;
                break;
            }
            return result;
        }
    }
}
