/*
 * Reads a projector's JSON status response into identity fields and firmware version entries, and
 * uses those entries, or a firmware file's FWInfo, to decide matches and build display strings.
 * ParseJsonData clears the instance with Init and walks root/projector/feature into locals. It
 * assigns the fields only once the required members exist and the name is "nwdownload", then fills
 * Versions with P, O and S-prefixed entries and SMFVersions via ParseSmfRevision. GetMain and
 * GetIm feed ComparePJVersionData. GetFWVersion and both GetFWVersionNew overloads build a main
 * text, plus a second text of the IM revision followed by underscore-prefixed subsystem revisions.
 */
using System.Collections.Generic;
using System.Linq;
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using Codeplex.Data;

namespace GaldaLix.Model.Data.info
{
    /// <summary>
    /// Each version list is a field created once per instance. Init, CopyTo and the parsing code
    /// clear and refill it in place instead of replacing it, so any reference to the list taken
    /// earlier sees the new contents.
    /// </summary>
    public class HTTPProjectorInfo
    {
        /// <summary>
        /// Filled from the feature block's "pjname" member, not from "name". Init sets Model and
        /// Mac to empty strings but Serial, Package and Custom to null, so callers must expect
        /// both.
        /// </summary>
        public string Model { get; set; }
        public string Mac { get; set; }
        /// <summary>
        /// Serial, Package and Custom are optional in the response and stay null when the member is
        /// missing or is not a string.
        /// </summary>
        public string Serial { get; set; }
        public string Package { get; set; }
        public string Custom { get; set; }
        /// <summary>
        /// Version-type keys under feature/version, compared after upper-casing: "P" is the main
        /// firmware and "O" the IM firmware. GetMain, GetIm and the display builders rely on these
        /// exact letters.
        /// </summary>
        public const string DefVersionTypeMain = "P";
        public const string DefVersionTypeIm = "O";
        /// <summary>
        /// Prefix of subsystem keys; the rest of the key is read as a hexadecimal subsystem number,
        /// so "S1F" names subsystem 31.
        /// </summary>
        public const string DefVersionTypeSubsystem = "S";
        /// <summary>
        /// ESC/VP.net IM type of the IML3 projectors (another version's projector-type table, not in this
        /// source, held it; the value here is this build's own).
        /// </summary>
        public const int PJ_IMTYPE_IML3 = 3;
        /// <summary>
        /// Revision text that marks a subsystem as not supported. ParseJsonData drops subsystem
        /// entries carrying exactly this text, so they never reach Versions.
        /// </summary>
        public const string DefVersionUnSupportRevisionString = "----";
        /// <summary>
        /// Placeholder put into the display string for a subsystem found on only one side, the
        /// projector or the firmware file.
        /// </summary>
        public const string DefVersionUnSupportString = "---";
        /// <summary>
        /// One entry per accepted version key, in the order the JSON members are enumerated. Main
        /// and IM entries carry series, model, destination, EModel and revision; subsystem entries
        /// carry only type and revision.
        /// </summary>
        public List<PJVersionData> Versions = new List<PJVersionData>();

        /// <summary>
        /// True only when feature/dump/available holds the string "true".
        /// </summary>
        public bool IsSupportPjConfigDumpData { get; set; }
        /// <summary>
        /// Set when the smf revision parses into six parts, or by the list constructor when it gets
        /// at least one SMF entry. CompareSMFVersionData returns false while this is false.
        /// </summary>
        public bool IsSupportSMFDevice { get; set; }
        public string SMFModelName { get; set; }
        public string SMFCustom { get; set; }
        /// <summary>
        /// Holds at most one entry after ParseJsonData, built from the parsed SMF model and
        /// version.
        /// </summary>
        public List<SMFVersionData> SMFVersions = new List<SMFVersionData>();

        public HTTPProjectorInfo()
        {
            Init();
        }

        /// <summary>
        /// Appends the given entries after Init, leaving Model, Mac and the other identity fields
        /// at their cleared values. The first SMF entry supplies SMFModelName and SMFCustom.
        /// Passing a null list makes AddRange throw.
        /// </summary>
        public HTTPProjectorInfo(List<PJVersionData> versions, List<SMFVersionData> smfversions)
        {
            Init();

            Versions.AddRange(versions.AsEnumerable());
            SMFVersions.AddRange(smfversions.AsEnumerable());
            if (0 < smfversions.Count())
            {
                SMFModelName = smfversions[0].Model;
                SMFCustom = smfversions[0].CustomCode;
                IsSupportSMFDevice = true;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Both lists are cleared rather than reallocated, so an instance can be parsed again
            // without growing. ParseJsonData and CopyTo call this first for that reason.
            Model = string.Empty;
            Mac = string.Empty;
            Serial = null;
            Package = null;
            Custom = null;
            IsSupportPjConfigDumpData = false;
            IsSupportSMFDevice = false;
            SMFModelName = null;
            SMFCustom = null;
            Versions.Clear();
            SMFVersions.Clear();
        }

        /// <summary>
        /// 値をコピーする
        /// </summary>
        /// <param name="dest"></param>
        public void CopyTo(ref HTTPProjectorInfo dest)
        {
            // Clearing the destination first keeps it from appending to its old lists. The
            // Versions entries added afterward are the same objects as this instance's, so a
            // change made through either list shows in both.
            dest.Init();
            dest.Model = this.Model;
            dest.Mac = Mac;
            dest.Serial = Serial;
            dest.Package = Package;
            dest.Custom = Custom;
            dest.IsSupportPjConfigDumpData = IsSupportPjConfigDumpData;
            dest.IsSupportSMFDevice = IsSupportSMFDevice;
            dest.SMFModelName = SMFModelName;
            dest.SMFCustom = SMFCustom;
            dest.Versions.AddRange(Versions.AsEnumerable());
            dest.SMFVersions.AddRange(SMFVersions.AsEnumerable());
        }

        /// <summary>
        /// プロジェクターの情報を返すJsonデータをパースする
        /// </summary>
        /// <param name="responseData">Httpレスポンスで返されたJsonデータ</param>
        /// <returns>パースできた場合はtrue。パースできない場合はfalse。</returns>
        public bool ParseJsonData(string responseData)
        {
            bool isRet = false;

            // Starting from a cleared state means every early return leaves the identity fields at
            // their Init values, because they are assigned only near the end. Only an exception
            // thrown inside the version loop leaves some fields and entries already set.
            Init();

            // Httpレスポンスで返されたJsonデータ
            if (string.IsNullOrEmpty(responseData))
            {
                // Jsonデータが無い
                return isRet;
            }
            // Any exception from parsing or member access is caught below and turned into false.
            try
            {
                // パースを行う
                var jsonRootValue = DynamicJson.Parse(responseData) as DynamicJson;
                if (jsonRootValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }

                // 直下の階層にprojectorがあるのを確認する
                if (jsonRootValue.IsDefined("projector") == false)
                {
                    // projectorなし
                    return isRet;
                }

                // 直下の階層からプロジェクター情報であるブロックのみを取り出す
                var jsonPjValue = DynamicJsonHelper.GetMember(jsonRootValue, "projector") as DynamicJson;
                if (jsonPjValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }

                // 直下の階層にfeatureがあるのを確認する
                if (jsonPjValue.IsDefined("feature") == false)
                {
                    // featureなし
                    return isRet;
                }

                // featureのブロックのみを取り出す
                var jsonFeatureValue = DynamicJsonHelper.GetMember(jsonPjValue, "feature") as DynamicJson;
                if (jsonFeatureValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }

                // featureの中からプロジェクター名を取得する
                string name = DynamicJsonHelper.GetMember(jsonFeatureValue, "name") as string;
                if (name == null)
                {
                    // Jsonに項目がない
                    return isRet;
                }

                // featureの中からMACアドレスを取得する
                string mac = DynamicJsonHelper.GetMember(jsonFeatureValue, "mac") as string;
                if (mac == null)
                {
                    // Jsonに項目がない
                    return isRet;
                }

                // featureの中からプロジェクター型式を取得する
                string model = DynamicJsonHelper.GetMember(jsonFeatureValue, "pjname") as string;
                if (model == null)
                {
                    // Jsonに項目がない
                    return isRet;
                }

                // featureの中にversionが存在するか
                if (jsonFeatureValue.IsDefined("version") == false)
                {
                    // versionなし
                    return isRet;
                }
                // featureの中からversionのブロックのみを取り出す
                var jsonVersionValue = DynamicJsonHelper.GetMember(jsonFeatureValue, "version") as DynamicJson;
                if (jsonVersionValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }
                // データ条件クリア

                // featureの中からシリアルナンバーを取得する
                string serial = DynamicJsonHelper.GetMember(jsonFeatureValue, "serial") as string;

                // featureの中からパッケージ情報を取得する
                string packageinfo = DynamicJsonHelper.GetMember(jsonFeatureValue, "package") as string;
                // パッケージ情報取得失敗しても処理は継続する

                //featureの中からカスタムコードを情報取得する
                string custominfo = DynamicJsonHelper.GetMember(jsonFeatureValue, "custom") as string;
                // カスタムコード情報取得失敗しても処理は継続する

                // パワー設定そしネットワーク設定のダンプ対応状態を取得する。
                var jsonDumpInfo = DynamicJsonHelper.GetMember(jsonFeatureValue, "dump") as DynamicJson;
                // Dump support defaults to false. The nested available member must be the exact,
                // case-sensitive string "true", so "True" or a value that is not a string leaves
                // it false.
                bool getIsSupportPjConfigDumpData = false;
                if (jsonDumpInfo != null)
                {
                    string available = DynamicJsonHelper.GetMember(jsonDumpInfo, "available") as string;
                    if (available != null)
                    {
                        if (available.Equals("true"))
                        {
                            getIsSupportPjConfigDumpData = true;
                        }
                    }
                }

                // The SMF block sits under the root, beside projector, and is optional. Unless
                // every level smf/feature/version/P/revision exists and parses, SMF support stays
                // false. The model and custom outputs are then null, or empty strings when the
                // revision exists but fails to parse.
                bool isSupportSMFDevice = false;
                string smfModel = null;
                string smfCustom = null;
                string smfVersion = null;
                if (jsonRootValue.IsDefined("smf") == true)
                {
                    var jsonSmfValue = DynamicJsonHelper.GetMember(jsonRootValue, "smf") as DynamicJson;
                    if(jsonSmfValue.IsDefined("feature") == true)
                    {
                        var jsonSmfFeatureValue = DynamicJsonHelper.GetMember(jsonSmfValue, "feature") as DynamicJson;
                        if (jsonSmfFeatureValue.IsDefined("version") == true)
                        {
                            var jsonSmFVersionValue = DynamicJsonHelper.GetMember(jsonSmfFeatureValue, "version") as DynamicJson;
                            if (jsonSmFVersionValue.IsDefined("P") == true)
                            {
                                var jsonSmFPVersionValue = DynamicJsonHelper.GetMember(jsonSmFVersionValue, "P") as DynamicJson;

                                // smf/feature/version/P の中から revision を取得する
                                if (jsonSmFPVersionValue.IsDefined("revision") == true)
                                {
                                    // A revision such as "M1_C2_a_b_c.9" splits into six parts and
                                    // gives model "M1", custom code "C2" and version "9"; any
                                    // other part count returns false.
                                    if (ParseSmfRevision(DynamicJsonHelper.GetMember(jsonSmFPVersionValue, "revision") as string,
                                                                                out smfModel, out smfVersion, out smfCustom))
                                    {
                                        isSupportSMFDevice = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // featureの中からプロジェクター名を取得する
                if (name.ToLower().Equals("nwdownload") == false)
                {
                    // The name test runs only after all the reading above. A name other than
                    // "nwdownload", in any letter case, rejects the response with the fields still
                    // at their Init values.
                    return isRet;
                }

                // From here the instance reflects the response. If the loop below throws, the
                // method returns false with these fields already set.
                Mac = mac;
                Model = model;
                Serial = serial;
                Package = packageinfo;
                Custom = custominfo;
                IsSupportPjConfigDumpData = getIsSupportPjConfigDumpData;
                IsSupportSMFDevice = isSupportSMFDevice;
                SMFModelName = smfModel;
                SMFCustom = smfCustom;

                // versionのブロックの中からバージョンアップ情報一覧を取得する
                {
                    // Each member of version is one entry keyed by its type name; members whose
                    // value is not an object are skipped.
                    foreach (string typeName in jsonVersionValue.GetDynamicMemberNames())
                    {
                        // バージョン情報取り出し
                        var verValue = DynamicJsonHelper.GetMember(jsonVersionValue, typeName) as DynamicJson;
                        if (verValue == null)
                        {
                            continue;
                        }

                        // バージョン種別 メイン・IMのみの対応
                        string verType = typeName.ToUpper();
                        // Keys are upper-cased first, so "p" and "o" also count as main and IM,
                        // and the stored Type is the upper-cased key.
                        if (verType.Equals(DefVersionTypeMain) == true || verType.Equals(DefVersionTypeIm) == true)
                        {
                            // Missing members leave null in the entry rather than rejecting it.
                            // GetFWVersion later skips entries that lack Destination or Revision.
                            string verSeries = DynamicJsonHelper.GetMember(verValue, "series") as string;
                            string verModel = DynamicJsonHelper.GetMember(verValue, "model") as string;
                            string verDestination = DynamicJsonHelper.GetMember(verValue, "destination") as string;
                            string verEModel = DynamicJsonHelper.GetMember(verValue, "e_model") as string;
                            string revision = DynamicJsonHelper.GetMember(verValue, "revision") as string;

                            var data = new PJVersionData();
                            data.Type = verType;
                            data.Series = verSeries;
                            data.Model = verModel;
                            data.Destination = verDestination;
                            data.EModel = verEModel;
                            data.Revision = revision;
                            Versions.Add(data);
                        }
                        //サブシステムの対応
                        else if (verType.StartsWith(DefVersionTypeSubsystem))
                        {
                            uint verTypeNum = 0;
                            
                            // A key like "S0A" is kept only when the part after "S" converts as
                            // hexadecimal; a key that fails conversion adds nothing.
                            if (FWSubsystemVersionTypeStringToUInt(verType, ref verTypeNum))
                            {
                                string revision = DynamicJsonHelper.GetMember(verValue, "revision") as string;

                                // 未対応を除く
                                if (revision.Equals(DefVersionUnSupportRevisionString) == false)
                                {
                                    var data = new PJVersionData();

                                    // The stored Type keeps the "S" prefix and the original
                                    // digits, for example "S0A". The number is converted again
                                    // wherever it is needed.
                                    data.Type = verType;
                                    data.Revision = revision;

                                    Versions.Add(data);
                                }
                            }
                        }
                    }
                }

                // The SMF entry records model and version; the custom code is held only in
                // SMFCustom.
                if (isSupportSMFDevice)
                {
                    var data = new SMFVersionData();

                    data.Model = smfModel;
                    data.Version = smfVersion;

                    SMFVersions.Add(data);
                }

                isRet = true;
            }
            catch (System.Exception)
            {
                // 処理しない
                isRet = false;
            }
            return isRet;
        }

        /// <summary>
        /// Builds display text from this instance's Versions. Take P {Destination "J", Revision
        /// "100"}, O {Destination "J", Revision "200"}, and two subsystem entries with a
        /// Destination set and revisions "10" and "20". Then outVersion is "J100" and outVersionSub
        /// is "J200_10_20"; with no O entry it becomes "10_20".
        /// </summary>
        public void GetFWVersion(ref string outVersion, ref string outVersionSub)
        {
            // 情報作成
            string outVersionMain = string.Empty;
            string outVersionIml = string.Empty;
            string outVersionSubsystems = string.Empty;
            outVersion = string.Empty;
            outVersionSub = string.Empty;

            foreach (var ver in Versions)
            {
                // Every entry, subsystem ones included, needs a non-null Type, Destination and
                // Revision to be used; the rest are skipped silently.
                if (ver.Type == null ||ver.Destination == null || ver.Revision == null)
                {
                    continue;
                }

                string type = ver.Type.ToUpper();

                // Pの場合
                if (type.Equals(DefVersionTypeMain))
                {
                    // If several P entries pass the check, the last one wins; the same holds for O
                    // below.
                    outVersionMain = string.Format("{0}{1}", ver.Destination, ver.Revision);
                }
                // Oの場合
                else if (type.Equals(DefVersionTypeIm))
                {
                    outVersionIml = string.Format("{0}{1}", ver.Destination, ver.Revision);
                }
                // Sの場合
                else if (type.StartsWith(DefVersionTypeSubsystem))
                {
                    // 先頭はアンダーバー固定
                    string innerVer = string.Format("_{0}", ver.Revision);
                    // Subsystem revisions are joined in Versions order, each behind an underscore.
                    outVersionSubsystems += innerVer;
                }
            }

            // メイン部分作成
            outVersion = outVersionMain;

            // 第二部分作成
            // IMがないのにサブシステムがある場合は
            // 最初のアンダーバーを省略する
            if (string.IsNullOrEmpty(outVersionSubsystems) == false && string.IsNullOrEmpty(outVersionIml) == true)
            {
                //先頭がアンダーバーの場合省略
                outVersionSubsystems = outVersionSubsystems.TrimStart('_');
            }
            // TrimStart removes every leading underscore, not only the first. A first subsystem
            // revision that is empty therefore also drops the next separator: "__20" becomes "20".
            outVersionSub = outVersionIml + outVersionSubsystems;
        }

        /// <summary>
        /// Returns the first entry whose type upper-cases to "P", or null when there is none.
        /// ComparePJVersionData treats that null as a mismatch.
        /// </summary>
        public PJVersionData GetMain()
        {
            foreach (var ver in Versions)
            {
               
                if (ver.Type != null && ver.Type.ToUpper().Equals(DefVersionTypeMain))
                {
                    return ver;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetMain, for the first "O" entry.
        /// </summary>
        public PJVersionData GetIm()
        {
            foreach (var ver in Versions)
            {

                if (ver.Type != null && ver.Type.ToUpper().Equals(DefVersionTypeIm))
                {
                    return ver;
                }
            }
            return null;
        }

        /// <summary>
        /// FWのバージョンを画面表示形式で作成する
        /// </summary>
        /// <param name="targetFWFileInfo">FWファイル情報</param>
        /// <param name="outVersion">[出力]デバイス役割なし画面セット用</param>
        /// <param name="outVersionSub">[出力]デバイス役割あり画面セット用</param>
        public static void GetFWVersionNew(FWInfo targetFWFileInfo, ref string outVersion, ref string outVersionSub)
        {
            // 情報作成
            string outVersionMain = string.Empty;
            string outVersionIml = string.Empty;
            string outVersionSubsystems = string.Empty;
            outVersion = string.Empty;
            outVersionSub = string.Empty;

            //   デバッグモード
            bool IsDebugMode = false;

            // Unlike GetFWVersion, every value here comes from the firmware file. Main and IM come
            // from GetMainVersion and GetImVersion, subsystems from GetSubSystems, using the same
            // two-part layout.
            PJVersionData verMain = targetFWFileInfo.GetMainVersion();
            PJVersionData verIM = targetFWFileInfo.GetImVersion();

            // A missing main or IM version leaves that part empty. Destination and Revision are
            // concatenated directly, so "J" and "100" give "J100".
            if (verMain != null)
            {
                // 地域 + バージョン
                string verStr = string.Format("{0}{1}", verMain.Destination, verMain.Revision);

                // デバッグ用
                if (IsDebugMode == true)
                {
                    if (verStr != string.Empty)
                    {
                        verStr += "(P)";
                    }
                }

                outVersionMain = verStr;

            }

            if (verIM != null)
            {
                // 地域 + バージョン
                string verStr = string.Format("{0}{1}", verIM.Destination, verIM.Revision);

                // デバッグ用
                if (IsDebugMode == true)
                {
                    if (verStr != string.Empty)
                    {
                        verStr += "(O)";
                    }
                }

                outVersionIml = verStr;
            }

            // サブシステム情報表示まとめ
            foreach (var subsys in targetFWFileInfo.GetSubSystems())
            {
                string verAll = string.Empty;

                // バージョン情報の取得
                PJVersionData verSub = targetFWFileInfo.GetSubSystemVersion(subsys);

                // 先頭はアンダーバー固定
                verAll = string.Format("_{0}", verSub.Revision);

                // デバッグ用
                if (IsDebugMode == true)
                {
                    verAll += string.Format("(S{0:X2})", subsys.Type);
                }

                outVersionSubsystems += verAll;
            }

            // メイン部分作成
            outVersion = outVersionMain;

            // 第二部分作成
            // IMがないのにサブシステムがある場合は
            // 最初のアンダーバーを省略する
            if (string.IsNullOrEmpty(outVersionSubsystems) == false && string.IsNullOrEmpty(outVersionIml) == true)
            {
                //先頭がアンダーバーの場合省略
                outVersionSubsystems = outVersionSubsystems.TrimStart('_');
            }
            // As in GetFWVersion, the leading underscore goes when there is no IM text, so
            // subsystems "A" and "B" alone give "A_B".
            outVersionSub = outVersionIml + outVersionSubsystems;
        }
        /// <summary>
        /// FWのファイル形式(String(16進))をFWファイルのタイプ(uint)に変換する
        /// </summary>
        /// <param name="verType">[入力]FWのファイル形式</param>
        /// <param name="outVersionType">[出力]FWのファイルタイプ</param>
        /// <returns>変換出来たか</returns>
        private static bool FWSubsystemVersionTypeStringToUInt(string verType, ref uint outVersionType)
        {
            // Strips one leading "S" and converts the rest as hexadecimal, so both "S1F" and "1F"
            // give 31. On any exception it returns false and leaves outVersionType as the caller
            // set it.
            bool isRet = false;

            try
            {
                // 先頭がSなら削除
                if (verType.StartsWith(HTTPProjectorInfo.DefVersionTypeSubsystem))
                {
                    verType = verType.Remove(0, 1);
                }

                outVersionType = (uint)Tools.StringToInt32(verType, 16);
                isRet = true;
            }
            catch (System.Exception)
            {
                isRet = false;
            }

            return isRet;
        }

        /// <summary>
        /// バージョン情報を比較する
        /// </summary>
        /// <param name="targetPJIMType">投影機種</param>
        /// <param name="targetPJFwInfo">投影機のバージョン</param>
        /// <param name="targetFWFileInfo">比較対象FWファイル</param>
        /// <returns></returns>
        public static bool ComparePJVersionData(int targetPJIMType, HTTPProjectorInfo targetPJFwInfo, FWInfo targetFWFileInfo)
        {
            // IML3以下向けFWは機種を使って比較を行う処理が特殊対応のため
            // バージョン情報に絞った処理比較チェックを行わない。

            // 情報が取得できていない場合デバイスで比較しない。
            if (targetPJFwInfo.Versions.Count <= 0 && !targetFWFileInfo.IsOldFile)
            {
                // A projector with no parsed versions fails every file except old-format ones,
                // whose check below does not look at Versions.
                return false;
            }

            // バージョン比較
            FWData fwMain = targetFWFileInfo.GetMain();
            // fwMain and fwIml describe the file's main and IM parts. Their type checks choose one
            // branch below, while the values compared come from GetMainVersion and GetImVersion.
            FWData fwIml = targetFWFileInfo.GetIm();

            // IML3以下のFWの場合
            if (targetFWFileInfo.IsOldFile)
            {
                // IML3のFW更新では条件はIMLのF/W書き込みのみの条件とする。
                if (targetPJIMType == PJ_IMTYPE_IML3)
                {
                    // For old-format files only the projector's IM type decides: 3
                    // (PJ_IMTYPE_IML3) returns true and any other value returns false.
                    return true;
                }

                return false;
            }

            // FWIMLダンプファイルの場合
            if (targetFWFileInfo.FileKind == FWFileKind.PJConfigFile)
            {
                // 機種名が定義内のもの
                if (fwMain != null && fwMain.IsTypeConfigMain())
                {
                    // Main is tried first, so a config file whose main part passes
                    // IsTypeConfigMain is judged on main versions alone and its IM part is not
                    // compared.
                    PJVersionData pjver = targetPJFwInfo.GetMain();
                    PJVersionData fwfilever = targetFWFileInfo.GetMainVersion();

                    // 空チェック
                    if (pjver == null || fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        // The static string.Equals compares ordinally and case-sensitively and
                        // treats two nulls as equal, so entries lacking Model on both sides still
                        // pass.
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }

                    // IML4の場合は、確認しない。
                    // IP6IMLだと投影機がLで作ったファイルをEでも使うので
                    if (targetFWFileInfo.IsIML4 == false)
                    {
                        // M_MODEL_TYPE
                        if (string.Equals(pjver.EModel, fwfilever.EModel) == false)
                        {
                            // Only this config-file path ever checks EModel, and only for files
                            // not flagged IML4; Model and Series must match in every case.
                            return false;
                        }
                    }
                }
                // 機種名が定義内のもの
                else if (fwIml != null && fwIml.IsTypeConfigIm())
                {
                    // Reached only when the main part is not a config main; the IM entries then
                    // get the same three checks.
                    PJVersionData pjver = targetPJFwInfo.GetIm();
                    PJVersionData fwfilever = targetFWFileInfo.GetImVersion();

                    // 空チェック
                    if (pjver == null || fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }

                    // IML4の場合は、確認しない。
                    // IP6IMLだと投影機がLで作ったファイルをEでも使うので
                    if (targetFWFileInfo.IsIML4 == false)
                    {
                        // M_MODEL_TYPE
                        if (string.Equals(pjver.EModel, fwfilever.EModel) == false)
                        {
                            return false;
                        }
                    }

                }

            }
            // MAF or IMF or IML
            else
            {

                // For files other than config files only Model and Series are compared, never
                // EModel. The first branch that applies decides, tried in this order: main, IM,
                // IML3-format main, IML3-format IM.
                if (fwMain != null && fwMain.IsTypeMain())
                {
                    PJVersionData pjver = targetPJFwInfo.GetMain();
                    PJVersionData fwfilever = targetFWFileInfo.GetMainVersion();

                    // 空チェック
                    if (pjver == null ||
                        fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }
                }
                else if (fwIml != null && fwIml.IsTypeIm())
                {
                    PJVersionData pjver = targetPJFwInfo.GetIm();
                    PJVersionData fwfilever = targetFWFileInfo.GetImVersion();

                    // 空チェック
                    if (pjver == null ||
                        fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }
                }
                // IML3向けMAF/IMF
                else if (fwMain != null && fwMain.IsTypeFormatIML3Subsystem())
                {
                    // An IML3-format part is still compared against the projector's P entry here,
                    // and against the O entry in the next branch.
                    PJVersionData pjver = targetPJFwInfo.GetMain();
                    PJVersionData fwfilever = targetFWFileInfo.GetMainVersion();

                    // 空チェック
                    if (pjver == null || fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }
                }
                // IML3向けMAF/IMF
                else if (fwIml != null && fwIml.IsTypeFormatIML3Subsystem())
                {
                    PJVersionData pjver = targetPJFwInfo.GetIm();
                    PJVersionData fwfilever = targetFWFileInfo.GetImVersion();

                    // 空チェック
                    if (pjver == null || fwfilever == null)
                    {
                        // 空があるときは何かしら間違ってる
                        return false;
                    }

                    // モデルコード
                    if (string.Equals(pjver.Model, fwfilever.Model) == false)
                    {
                        return false;
                    }

                    // シリーズ
                    if (string.Equals(pjver.Series, fwfilever.Series) == false)
                    {
                        return false;
                    }
                }
            }

            // Also true when no branch applied, i.e. the file has no main or IM part of a tested
            // type, or is a config file without config-type parts.
            return true;
        }

        /// <summary>
        /// FWのバージョンを画面表示形式で作成する
        /// </summary>
        /// <param name="targetVersions">機種情報から取得したバージョン取得一覧</param>
        /// <param name="targetFWFileInfo">FWのファイル情報</param>
        /// <param name="outVersion">[出力]デバイス役割なし画面セット用</param>
        /// <param name="outVersionSub">[出力]デバイス役割あり画面セット用</param>
        public static void GetFWVersionNew(List<PJVersionData> targetVersions, FWInfo targetFWFileInfo, ref string outVersion, ref string outVersionSub)
        {
            // 情報作成
            string outVersionMain = string.Empty;
            string outVersionIml = string.Empty;
            string outVersionSubsystems = string.Empty;
            outVersion = string.Empty;
            outVersionSub = string.Empty;

            //   デバッグモード
            bool IsDebugMode = false;

            // Main and IM text come from the file, as in the other overload. targetVersions, the
            // projector's entries, only decide which subsystem slots are shown.
            PJVersionData verMain = targetFWFileInfo.GetMainVersion();
            PJVersionData verIM = targetFWFileInfo.GetImVersion();

            if (verMain != null)
            {
                // 地域 + バージョン
                string verStr = string.Format("{0}{1}", verMain.Destination, verMain.Revision);

                // デバッグ用
                if (IsDebugMode == true)
                {
                    if (verStr != string.Empty)
                    {
                        verStr += "(P)";
                    }
                }

                outVersionMain = verStr;

            }

            if (verIM != null)
            {
                // 地域 + バージョン
                string verStr = string.Format("{0}{1}", verIM.Destination, verIM.Revision);

                // デバッグ用
                if (IsDebugMode == true)
                {
                    if (verStr != string.Empty)
                    {
                        verStr += "(O)";
                    }
                }

                outVersionIml = verStr;
            }

            // 機種のサブシステムが基準
            foreach (var ver in targetVersions)
            {
                // サブシステムをチェックせず取得したnullの情報は対象外のため
                // 都度確認

                // サブシステム対応
                bool isLoopBreak = false;
                FWData fwSubsys = null;

                string type = ver.Type.ToUpper();
                // Every projector entry other than P and O yields one slot. One that does not
                // start with "S" never finds a match and shows "_---".
                if (!type.Equals(DefVersionTypeMain) && !type.Equals(DefVersionTypeIm))
                {
                    // 機種のバージョン情報から FWファイルのサブシステム一覧から
                    // 対象のバージョン情報を取り出す。
                    if (type.StartsWith(DefVersionTypeSubsystem))
                    {
                        uint verTypeNum = 0;

                        // A subsystem key whose number cannot be converted is dropped without any
                        // slot.
                        if (FWSubsystemVersionTypeStringToUInt(type, ref verTypeNum) == false)
                        {
                            continue;
                        }

                        // サブシステムの情報を取得する
                        foreach (var targetFWSubSys in targetFWFileInfo.GetSubSystems())
                        {
                            // FWファイルに対象のサブシステムが存在するかチェック
                            if (targetFWSubSys.Type == verTypeNum)
                            {
                                // The first file subsystem whose Type equals the projector's
                                // number is used.
                                isLoopBreak = true;
                                fwSubsys = targetFWSubSys;
                                break;
                            }
                        }
                    }

                    // 対象のバージョン情報を取り出す。
                    string innerVer = string.Empty;

                    // For example, projector key S01 matching file subsystem 1 with revision "A"
                    // adds "_A", while S02 with no file subsystem 2 adds "_---".
                    if (isLoopBreak == true && fwSubsys != null)
                    {
                        // 対象範囲が見つかったらバージョン情報の取得
                        var subVer = targetFWFileInfo.GetSubSystemVersion(fwSubsys);

                        // 先頭はアンダーバー固定
                        innerVer = string.Format("_{0}", subVer.Revision);

                        // デバッグ用
                        if (IsDebugMode == true)
                        {
                            innerVer += string.Format("({0})", type);
                        }
                    }
                    // 検索しきれなかった
                    else
                    {
                        // 未対応を追加する
                        innerVer = string.Format("_{0}", DefVersionUnSupportString);

                        // デバッグ用
                        if (IsDebugMode == true)
                        {
                            innerVer += string.Format("({0})", type);
                        }
                    }

                    // These slots follow the order of targetVersions.
                    outVersionSubsystems += innerVer;
                }
            }

            // サブシステムの項目自体ない場合は ---のデータを作る
            foreach (var targetFwSubSys in targetFWFileInfo.GetSubSystems())
            {
                // サブシステム対応
                var isLoopBreak = false;

                // 機種のバージョン情報から FWファイルのサブシステム一覧から
                // 対象のバージョン情報を取り出す。
                foreach (var ver in targetVersions)
                {
                    // This second pass goes over the file's subsystems and looks for a projector
                    // entry with the same number. Slots missing on the projector side are
                    // therefore added after all the projector-ordered slots.
                    string type = ver.Type.ToUpper();

                    // サブシステムの情報を取得する
                    if (!type.Equals(DefVersionTypeMain) && !type.Equals(DefVersionTypeIm))
                    {
                        // 機種のバージョン情報から FWファイルのサブシステム一覧から
                        // 対象のバージョン情報を取り出す。
                        if (type.StartsWith(DefVersionTypeSubsystem))
                        {
                            uint verTypeNum = 0;

                            if (FWSubsystemVersionTypeStringToUInt(type, ref verTypeNum) == false)
                            {
                                // An unconvertible projector key is only skipped; the search
                                // continues with the next entry.
                                continue;
                            }


                            // FWファイルに対象のサブシステムが存在するかチェック
                            if (targetFwSubSys.Type == verTypeNum)
                            {
                                isLoopBreak = true;
                                break;
                            }
                        }
                    }
                }

                // 機種のサブシステムにみつからない？
                string innerVer = string.Empty;
                // Continuing the example, a file subsystem 3 with no S03 on the projector adds
                // another "_---". With IM text "JX" the second output is then "JX_A_---_---".
                if (isLoopBreak == false)
                {
                    // 未対応を追加する
                    innerVer = string.Format("_{0}", DefVersionUnSupportString);

                    // デバッグ用
                    if (IsDebugMode == true)
                    {
                        innerVer += string.Format("(S{0:X2})", targetFwSubSys.Type);
                    }

                    outVersionSubsystems += innerVer;
                }
            }


            // メイン部分作成
            outVersion = outVersionMain;

            // 第二部分作成
            // IMがないのにサブシステムがある場合は
            // 最初のアンダーバーを省略する
            if (string.IsNullOrEmpty(outVersionSubsystems) == false && string.IsNullOrEmpty(outVersionIml) == true)
            {
                //先頭がアンダーバーの場合省略
                outVersionSubsystems = outVersionSubsystems.TrimStart('_');
            }
            // Without IM text the leading underscore is dropped, giving "A_---_---" for the same
            // subsystems.
            outVersionSub = outVersionIml + outVersionSubsystems;
        }

        /// <summary>
        /// Splits on both '_' and '.' and needs exactly six parts. It takes part 0 as model, part 1
        /// as custom code and part 5 as version, ignoring parts 2 to 4. On any failure, a null
        /// revision included, it returns false with all three outputs as empty strings.
        /// </summary>
        public static bool ParseSmfRevision(string revision, out string modelName, out string version, out string customCode)
        {
            modelName = string.Empty;
            version = string.Empty;
            customCode = string.Empty;

            try
            {
                char[] delimiters = new char[] { '_', '.' };
                string[] temp;

                temp = revision.Split(delimiters);

                // パース
                if (6 != temp.Length)
                {
                    return false;
                }
                modelName = temp[0];
                version = temp[5];
                customCode = temp[1];

            }
            catch
            {
                // 処理しない
                return false;
            }

            return true;
        }

    }
}
