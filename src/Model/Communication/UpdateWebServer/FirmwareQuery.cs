/*
 * Builds the JSON body of a firmware query and parses the server's JSON reply into typed records.
 * Callers fill requestsTable, then FirmwareQueryCreateJSON renumbers the requests from zero and
 * serializes them together with the common header and agent. FirmwareQueryParseJSON later fills
 * responseTable with one Response per member of the reply's Response object. Both tables live on
 * the instance and Init clears them, so one object holds the state of one query round trip. A
 * parse that returns false always leaves responseTable empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Codeplex.Data;
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using GaldaLix.Model.Communication;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    public class FirmwareQuery
    {
        /// <summary>
        /// Public constant naming a hash algorithm; the parser stores whatever algorithm name the
        /// server sends without comparing it to this value.
        /// </summary>
        public const string HASH_ALGORITHM = "sha256";

        /// <summary>
        /// One firmware query entry; RequestId is overwritten when the body is built, so a value
        /// set by a caller is not sent.
        /// </summary>
        public struct Request
        {
            public int RequestId { get; set; }
            public string HeaderCode { get; set; }
            public string CustomCode { get; set; }
            public int MinimumPackageNumber { get; set; }
        }

        /// <summary>
        /// One parsed reply entry. RequestId, StatusCode, HeaderCode and CustomCode are read for
        /// every entry, while DeviceId and the FW and file fields are filled only for StatusCode
        /// 200 and otherwise stay null or 0.
        /// </summary>
        public struct Response
        {
            public int RequestId { get; set; }
            public int StatusCode { get; set; }
            public string HeaderCode { get; set; }
            public string CustomCode { get; set; }
            //status 200
            public string DeviceId { get; set; }
            //status 200 Firmware
            public int FWPackageNumber { get; set; }
            public string FWCustomCode { get; set; }
            public string FWFirmwareIdentifier { get; set; }
            public int FWFileSize { get; set; }
            public string FWHashAlgorithm { get; set; }
            public string FWHashValue { get; set; }
            public int FWUpdateTime { get; set; }
            public string FileName { get; set; }
            public string FileUrl { get; set; }
            public string HistoryUrl { get; set; }
            public string ReleaseDate { get; set; }
        }
        /// <summary>
        /// Input of FirmwareQueryCreateJSON; it is replaced by a renumbered copy each time the body
        /// is built.
        /// </summary>
        public List<Request> requestsTable = new List<Request>();
        /// <summary>
        /// Output of FirmwareQueryParseJSON; cleared at the start of every parse.
        /// </summary>
        public List<Response> responseTable = new List<Response>();

        //=============================================================================
        /**
         * @brief	コンストラクタ(FirmwareQuery)
         */
        //=============================================================================
        public FirmwareQuery() {
            //初期化
            Init();
        }

        //=============================================================================
        /**
         * @brief	ファームウェアクエリデータ初期化
         */
        //=============================================================================
        public void Init() {
            //リクエスト情報初期化
            requestsTable.Clear();
            //レスポンス情報初期化
            responseTable.Clear();
        }

        //=============================================================================
        /**
         * @brief	ファームウェアクエリ作成(JSON)
         */
        //=============================================================================
        public string FirmwareQueryCreateJSON(CommonHeader commonHeader) {

            //リクエストにIDを付与する
            requestsTable = FirmwareQueryAllocateRequestID(
                                                requestsTable);

            // The anonymous object's property names become the top-level keys Header, Agent and
            // Requests of the sent body.
            string jsonFwQuery = DynamicJson.Serialize(new {
                Header = commonHeader.GetHeader(),
                Agent = commonHeader.GetAgent(),
                Requests = requestsTable
            });

            return jsonFwQuery;
        }

        //=============================================================================
        /**
         * @brief	リクエストにIDを付与する
         */
        //=============================================================================
        static List<Request> FirmwareQueryAllocateRequestID(List<Request> requests) {
            // A new list is built because Request is a struct: the loop variable is a copy, so
            // setting its field would not change the stored element. IDs follow list order, so
            // three requests get 0, 1 and 2 whatever they held before, and an empty list stays
            // empty.
            List<Request> newRequests = new List<Request>();
            try {
                int id = 0;
                foreach (Request item in requests) {
                    Request newItem = new Request() {
                        RequestId = id++,
                        HeaderCode = item.HeaderCode,
                        CustomCode = item.CustomCode,
                        MinimumPackageNumber = item.MinimumPackageNumber
                    };
                    newRequests.Add(newItem);
                }
            }
            catch (Exception ex) {
                ex.ToString(); //デバッグ用
                // On any exception the result is an empty list, so no partly numbered set of
                // requests is sent.
                newRequests.Clear();
            }
            return newRequests;
        }

        //=============================================================================
        /**
         * @brief	ファームウェアレスポンスのパース(JSON)
         */
        //=============================================================================
        public bool FirmwareQueryParseJSON(string responseData) {

            // Returns true only when the root, a Header with a string SendDateTime, and the
            // Response object are all present and every entry converted without an exception.
            bool parseResult = false;
            List<Response> responses = new List<Response>();

            try {
                //初期化
                responseTable.Clear();

                DynamicJson rootJson = DynamicJson.Parse(responseData) as DynamicJson;
                if (rootJson == null) {
                    return parseResult;
                }

                //------ Header ------
                if (!rootJson.IsDefined("Header")) {
                    return parseResult;
                }

                DynamicJson headerJson = DynamicJsonHelper.GetMember(rootJson, "Header") as DynamicJson;
                if (headerJson == null) {
                    return parseResult;
                }

                // SendDateTime must be a string, but its value is only checked for presence and is
                // not stored.
                string sendDateTime = DynamicJsonHelper.GetMember(headerJson, "SendDateTime") as string;
                if (sendDateTime == null) {
                    return parseResult;
                }


                //------ Response ------
                if (!rootJson.IsDefined("Response")) {
                    return parseResult;
                }

                DynamicJson responseJson = DynamicJsonHelper.GetMember(rootJson, "Response") as DynamicJson;
                if (responseJson == null) {
                    return parseResult;
                }

                //------ Response Array ------
                foreach (string name in responseJson.GetDynamicMemberNames()) {
                    DynamicJson itemJson = DynamicJsonHelper.GetMember(responseJson, name) as DynamicJson;

                    Response t = new Response();

                    //以下共通要素項目取得
                    t.RequestId = Convert.ToInt32(DynamicJsonHelper.GetMember(itemJson, "RequestId"));
                    t.StatusCode = Convert.ToInt32(DynamicJsonHelper.GetMember(itemJson, "StatusCode"));
                    // Missing or non-string text fields are stored as empty strings, here and in
                    // the 200 branch, so readers of the table need not check for null.
                    t.HeaderCode = DynamicJsonHelper.GetMember(itemJson, "HeaderCode") as string;
                    if (t.HeaderCode == null)
                        t.HeaderCode = "";
                    t.CustomCode = DynamicJsonHelper.GetMember(itemJson, "CustomCode") as string;
                    if (t.CustomCode == null)
                        t.CustomCode = "";

                    //ステータスコードにより固有情報を取得する
                    switch (t.StatusCode) {
                        case 200:
                            {
                                // Only 200 entries read the nested Firmware object for package
                                // number, identifier, size, hash and update time; the file name,
                                // URLs, device ID and release date sit directly on the entry.
                                DynamicJson fwJson = DynamicJsonHelper.GetMember(itemJson, "Firmware") as DynamicJson;
                                t.DeviceId = DynamicJsonHelper.GetMember(itemJson, "DeviceId") as string;
                                if (t.DeviceId == null)
                                    t.DeviceId = "";
                                t.FWPackageNumber = Convert.ToInt32(DynamicJsonHelper.GetMember(fwJson, "PackageNumber"));
                                t.FWCustomCode = DynamicJsonHelper.GetMember(fwJson, "CustomCode") as string;
                                if (t.FWCustomCode == null)
                                    t.FWCustomCode = "";
                                t.FWFirmwareIdentifier = DynamicJsonHelper.GetMember(fwJson, "FirmwareIdentifier") as string;
                                if (t.FWFirmwareIdentifier == null)
                                    t.FWFirmwareIdentifier = "";
                                t.FWFileSize = Convert.ToInt32(DynamicJsonHelper.GetMember(fwJson, "FileSize"));
                                t.FWHashAlgorithm = DynamicJsonHelper.GetMember(fwJson, "HashAlgorithm") as string;
                                if (t.FWHashAlgorithm == null)
                                    t.FWHashAlgorithm = "";
                                t.FWHashValue = DynamicJsonHelper.GetMember(fwJson, "HashValue") as string;
                                if (t.FWHashValue == null)
                                    t.FWHashValue = "";
                                t.FWUpdateTime = Convert.ToInt32(DynamicJsonHelper.GetMember(fwJson, "UpdateTime"));
                                t.FileName = DynamicJsonHelper.GetMember(itemJson, "FileName") as string;
                                if (t.FileName == null)
                                    t.FileName = "";
                                t.FileUrl = DynamicJsonHelper.GetMember(itemJson, "FileUrl") as string;
                                if (t.FileUrl == null)
                                    t.FileUrl = "";
                                t.HistoryUrl = DynamicJsonHelper.GetMember(itemJson, "HistoryUrl") as string;
                                if (t.HistoryUrl == null)
                                    t.HistoryUrl = "";
                                t.ReleaseDate = DynamicJsonHelper.GetMember(itemJson, "ReleaseDate") as string;
                                if (t.ReleaseDate == null)
                                    t.ReleaseDate = "";
                            }
                            break;
                        // Entries with 204, 404 or any other status keep just the common fields.
                        case 204:
                            {
                            }
                            break;
                        case 404:
                            {
                            }
                            break;
                    }
                    // Every entry is added whatever its status, so responseTable has one element
                    // per member of Response.
                    responseTable.Add(t);
                }
                parseResult = true;
            }
            catch (Exception ex) {
                ex.ToString(); //デバッグ用
                // Clearing here drops the entries added before the failing one, so a false result
                // never leaves a partial table.
                responseTable.Clear();
                parseResult = false;
            }
            return parseResult;
        }
    }
}
