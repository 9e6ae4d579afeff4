/*
 * Parses a projector's JSON status reply into a transfer state and a numeric parameter, both held
 * on the instance. ParseJsonData first resets both through Init. It then walks projector →
 * feature, requires the feature name nwdownload and a state string, and maps that state to an
 * ePJDLState. IDLING consults the firmware, import or export sub-object, and ERROR reads an error
 * code into Param. Callers read Status and Param after the call; a false return means the expected
 * structure was missing or parsing threw.
 */
using System;
using System.Windows;

using Codeplex.Data;

using GaldaLix.Common.DynamicJsonLIB;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    ///  HTTPで取得した情報のプロパティ実装
    /// </summary>
    public class HTTPProjectorStatus
    {
        /// <summary>
        /// プロジェクター通信状況フラグ。
        /// </summary>
        public ePJDLState Status { get; set; }

        /// <summary>
        /// とある項目用のパラメーター
        /// </summary>
        public int Param { get; set; }


        /// <summary>
        /// プロジェクター通信状態
        /// </summary>
        public enum ePJDLState
        {
            /// <summary>
            /// Negative values mark communication outcomes; ParseJsonData only ever produces
            /// Unknwon among them, as its fallback for unreadable or unrecognised data.
            /// </summary>
            ePJDLState_Unknwon = -1,                        //不明
            ePJDLState_NetworkError = -2,                    //ネットワーク接続エラー  通信不能
            ePJDLState_MonitorPWError = -3,
            ePJDLState_NetworkNoRes = -4,                   //ネットワーク無反応 通信レスポンス無
            
            /// <summary>
            /// Non-negative values are chosen by ParseJsonData from the upper-cased feature state,
            /// with the IDLING variants picked by which sub-object is present and by its available
            /// flag.
            /// </summary>
            ePJDLState_Stanby = 0,                  //アイドリング時スタンバイ中
            ePJDLState_Reboot = 1,                  //アイドリング時再起動中
            ePJDLState_IdlingNoFirm = 2,            //アイドリング時でファームウェアの転送要求(firmwareが存在する)
            ePJDLState_IdlingFirm = 3,              //アイドリング時でファームウェアの書込み要求(firmwareが存在しない)
            ePJDLState_Uploading = 4,               //アップロード中
            ePJDLState_Downloading = 5,             //ダウンロード中
            ePJDLState_Error = 6,                   //エラー発生中
            ePJDLState_Finished = 7,                //処理終了
            ePJDLState_Exit = 8,                    //クライアント側から通信終了要求
            ePJDLState_IdlingNoImport = 9,          //IDLINGのimport=　　null
            ePJDLState_IdlingImport = 10,           //IDLINGのimport=name　有
            ePJDLState_IdlingNoExport = 11,          //IDLINGのexport=　　null
            ePJDLState_IdlingExport = 12,           //IDLINGのexport=name　有
        }

        /// <summary>
        /// プロジェクターの状態を変更するための。
        /// 再起動、スタンバイ、通信の終了、ダンプの取得
        /// </summary>
        public enum valsaLorChgState
        {
            valsaLorChgState_Reboot = 0,
            valsaLorChgState_Download = 1,
            valsaLorChgState_Retry = 2,
            valsaLorChgState_Exit = 3,
            valsaLorChgState_Export = 4,
            valsaLorChgState_RebootForce = 5,  //強制再起動
            valsaLorChgState_Dump = 6,         //ダンプ取得
        }

        public HTTPProjectorStatus()
        {
            Init();
        }

        /// <summary>
        /// Puts the object back to its neutral state: Status Unknwon and Param -1, where -1 means
        /// no parameter; only the ERROR state ever sets Param to anything else.
        /// </summary>
        public void Init()
        {
            this.Status = ePJDLState.ePJDLState_Unknwon;
            this.Param = -1;
        }

        /// <summary>
        /// 取得したデータを解析
        /// 解析できないデータだった場合は、falseを返却、
        /// この HTTPProjectorStatusオブジェクトは内容が初期化されます
        /// </summary>
        /// <returns></returns>
        public bool ParseJsonData(string responseData)
        {
            bool res = false;
            this.Status = ePJDLState.ePJDLState_Unknwon;
            this.Param = -1;
            // Every call starts from the reset state, so an early false return leaves Status
            // Unknwon and Param -1.
            this.Init();

            if (String.IsNullOrEmpty(responseData))
            {
                return res;
            }

            // dynamicのメンバを照会する処理
            try
            {

                // A reply that parses to something other than a DynamicJson object is treated like
                // a missing structure and returns false.
                DynamicJson rootJson = DynamicJson.Parse(responseData) as DynamicJson;
                if (rootJson == null)
                {
                    return res;
                }
                if (!rootJson.IsDefined("projector"))
                {
                    return res;
                }

                DynamicJson projectorJson = DynamicJsonHelper.GetMember(rootJson, "projector") as DynamicJson;
                if (projectorJson == null)
                {
                    return res;
                }

                if (!projectorJson.IsDefined("feature"))
                {
                    return res;
                }

                //パートを利用する
                DynamicJson projectorFeatureJson = DynamicJsonHelper.GetMember(projectorJson, "feature") as DynamicJson;
                if (projectorFeatureJson == null)
                {
                    return res;
                }

                // Both name and state must be strings; a missing or non-string member rejects the
                // whole reply before the name is even compared.
                string featureName = DynamicJsonHelper.GetMember(projectorFeatureJson, "name") as string;

                if (featureName == null)
                {
                    return res;
                }

                string state = DynamicJsonHelper.GetMember(projectorFeatureJson, "state") as string;

                if (state == null)
                {
                    return res;
                }

                // The feature name is compared case-insensitively, so NWDownload and nwdownload
                // are both accepted; any other feature is rejected with false.
                if (!featureName.ToLower().Equals("nwdownload"))
                {
                    return res;
                }

                // Upper-casing makes the state match case-insensitive, e.g. "idling" becomes
                // "IDLING".
                state = state.ToUpper();
                if (state.Equals("STANDBY"))
                {
                    this.Status = ePJDLState.ePJDLState_Stanby;
                }
                else if (state.Equals("REBOOT"))
                {
                    this.Status = ePJDLState.ePJDLState_Reboot;
                }
                else if (state.Equals("IDLING"))
                {

                    // All three sub-objects are fetched, but only the first present one, in the
                    // order firmware, import, export, decides the state.
                    DynamicJson projectorFWJson = DynamicJsonHelper.GetMember(projectorFeatureJson, "firmware") as DynamicJson;
                    DynamicJson projectorImpJson = DynamicJsonHelper.GetMember(projectorFeatureJson, "import") as DynamicJson;
                    DynamicJson projectorExpJson = DynamicJsonHelper.GetMember(projectorFeatureJson, "export") as DynamicJson;
                    if (projectorFWJson != null)
                    {
                        string state_avilable = DynamicJsonHelper.GetMember(projectorFWJson, "available") as string;
                        // The available flag is compared as exact lowercase text: "false" maps to
                        // IdlingNoFirm and "true" to IdlingFirm. Anything else, including empty or
                        // missing, gives Unknwon; e.g. available "True" yields Unknwon.
                        if (string.IsNullOrEmpty(state_avilable))
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }
                        else if (state_avilable.Equals("false"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingNoFirm;
                        }
                        else if (state_avilable.Equals("true"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingFirm;
                        }
                        else
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }
                    }
                    else if (projectorImpJson != null)
                    {
                        // Same available mapping as for firmware, yielding the import variants.
                        string state_avilable = DynamicJsonHelper.GetMember(projectorImpJson, "available") as string;
                        if (string.IsNullOrEmpty(state_avilable))
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }
                        else if (state_avilable.Equals("false"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingNoImport;
                        }
                        else if (state_avilable.Equals("true"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingImport;
                        }
                        else
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }

                    }
                    else if (projectorExpJson != null)
                    {
                        // Same available mapping again, yielding the export variants.
                        string state_avilable = DynamicJsonHelper.GetMember(projectorExpJson, "available") as string;
                        if (string.IsNullOrEmpty(state_avilable))
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }
                        else if (state_avilable.Equals("false"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingNoExport;
                        }
                        else if (state_avilable.Equals("true"))
                        {
                            this.Status = ePJDLState.ePJDLState_IdlingExport;
                        }
                        else
                        {
                            this.Status = ePJDLState.ePJDLState_Unknwon;
                        }
                    }
                    else
                    {
                        // IDLING with none of the three sub-objects still counts as a successful
                        // parse, with Status Unknwon.
                        this.Status = ePJDLState.ePJDLState_Unknwon;
                    }
                }
                else if (state.Equals("UPLOADING"))
                {
                    this.Status = ePJDLState.ePJDLState_Uploading;
                }
                else if (state.Equals("DOWNLOADING"))
                {
                    this.Status = ePJDLState.ePJDLState_Downloading;
                }
                else if (state.Equals("ERROR"))
                {

                    this.Status = ePJDLState.ePJDLState_Error;
                    // Param falls back to -1 when the error object or a numeric code is absent.
                    int errorCode = -1;

                    DynamicJson projectorErroresJson = DynamicJsonHelper.GetMember(projectorFeatureJson, "error") as DynamicJson;
                    if (projectorErroresJson != null)
                    {
                        // The code member is turned into text and parsed as an int; e.g. text "12"
                        // gives Param 12, while text such as "E12" fails TryParse and Param stays
                        // -1.
                        string projecotrErrorCode = Convert.ToString(DynamicJsonHelper.GetMember(projectorErroresJson, "code"));
                        if (!String.IsNullOrEmpty(projecotrErrorCode))
                        {
                            int convVal = -1;
                            if (int.TryParse(projecotrErrorCode, out convVal))
                            {
                                errorCode = convVal;
                            }
                        }
                    }

                    this.Param = errorCode;
                }
                else if (state.Equals("FINISHED"))
                {
                    this.Status = ePJDLState.ePJDLState_Finished;
                }
                else if (state.Equals("EXIT")) 
                {
                    this.Status = ePJDLState.ePJDLState_Exit;
                }
                else
                {
                    this.Status = ePJDLState.ePJDLState_Unknwon;
                }

                // Reaching here returns true even when the state was unrecognised, so callers must
                // check Status rather than rely on the return value alone.
                res = true;
            }
            catch (Exception)
            {
                // Any exception from parsing or member access is swallowed and reported as false.
                res = false;
            }

            return res;

        }

    }
}
