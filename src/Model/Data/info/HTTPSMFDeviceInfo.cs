/*
 * Reads an SMF device list from a JSON HTTP response into tag/name/value records and derives the
 * device model and build version from them. Static helpers also format an SMF firmware file's
 * version and check that a projector's SMF model name matches such a file. ParseJsonData clears
 * DeviceInfos through Init, then adds one record per object member under the root "devices";
 * GetSMFDeviceVersion reads those records afterward.
 */
using System.Collections.Generic;
using System.Linq;
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using Codeplex.Data;

namespace GaldaLix.Model.Data.info
{
    public class HTTPSMFDeviceInfo
    {
        /// <summary>
        /// Created once and cleared in place by Init, so CopyTo and repeated parses reuse the same
        /// list object.
        /// </summary>
        public List<SMFDeviceInfoData> DeviceInfos = new List<SMFDeviceInfoData>();

        public HTTPSMFDeviceInfo()
        {
            Init();
        }

        /// <summary>
        /// Appends the given records after clearing; a null list makes AddRange throw.
        /// </summary>
        public HTTPSMFDeviceInfo(List<SMFDeviceInfoData> smfdeviceinfodata)
        {
            Init();

            DeviceInfos.AddRange(smfdeviceinfodata.AsEnumerable());
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            DeviceInfos.Clear();
        }

        /// <summary>
        /// 値をコピーする
        /// </summary>
        /// <param name="dest"></param>
        public void CopyTo(ref HTTPSMFDeviceInfo dest)
        {
            // Clearing first stops the destination from appending to records it already held.
            dest.Init();
            dest.DeviceInfos.AddRange(DeviceInfos.AsEnumerable());
        }

        /// <summary>
        /// プロジェクターの情報を返すJsonデータをパースする
        /// </summary>
        /// <param name="responseData">Httpレスポンスで返されたJsonデータ</param>
        /// <returns>パースできた場合はtrue。パースできない場合はfalse。</returns>
        public bool ParseJsonData(string responseData)
        {
            bool isRet = false;

            // Starting from an empty list means a false result before the loop leaves no records.
            // An exception inside the loop can leave the records added so far.
            Init();

            // Httpレスポンスで返されたJsonデータ
            if (string.IsNullOrEmpty(responseData))
            {
                // Jsonデータが無い
                return isRet;
            }
            try
            {
                // パースを行う
                var jsonRootValue = DynamicJson.Parse(responseData) as DynamicJson;
                if (jsonRootValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }

                // 直下の階層がdeviceであるのを確認する
                if (jsonRootValue.IsDefined("devices") == false)
                {
                    // deviceなし
                    return isRet;
                }

                // 直下の階層からプロジェクター情報であるブロックのみを取り出す
                var jsonDevicesValue = DynamicJsonHelper.GetMember(jsonRootValue, "devices") as DynamicJson;
                if (jsonDevicesValue == null)
                {
                    // JsonObjectにキャストできない
                    return isRet;
                }

                // device以下にバージョンアップ情報一覧を取得する
                {
                    // One record per member of devices whose value is an object. Member names are
                    // not stored, and a missing or non-string tag, name or value leaves that field
                    // null.
                    foreach (string typeName in jsonDevicesValue.GetDynamicMemberNames())
                    {
                        // バージョン情報取り出し
                        var devInfo = DynamicJsonHelper.GetMember(jsonDevicesValue, typeName) as DynamicJson;
                        if (devInfo == null)
                        {
                            continue;
                        }

                        // デバイス情報
                        string devTag = DynamicJsonHelper.GetMember(devInfo, "tag") as string;
                        string devName = DynamicJsonHelper.GetMember(devInfo, "name") as string;
                        string devValue = DynamicJsonHelper.GetMember(devInfo, "value") as string;

                        var data = new SMFDeviceInfoData();
                        data.TagObject = devTag;
                        data.NameObject = devName;
                        data.ValueObject = devValue;
                        DeviceInfos.Add(data);
                    }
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
        /// Scans every record, so the last "model" and the last "buildVersion" tags win. Records
        /// model "X1" and buildVersion "2.0" give "X1" and "2.0"; if either is missing or empty,
        /// both outputs are empty strings.
        /// </summary>
        public void GetSMFDeviceVersion(out string model, out string version)
        {
            model = string.Empty;
            version = string.Empty;

            foreach (var dev in DeviceInfos)
            {
                if (dev.TagObject == "model")
                {
                    model = dev.ValueObject;
                }

                if (dev.TagObject == "buildVersion")
                {
                    version = dev.ValueObject;
                }
            }

            if (string.IsNullOrEmpty(model) || string.IsNullOrEmpty(version))
            {
                model = string.Empty;
                version = string.Empty;
            }
        }

        /// <summary>
        /// FWのバージョンを画面表示形式で作成する
        /// </summary>
        /// <param name="targetFWFileInfo">FWファイル情報</param>
        /// <param name="outVersion">[出力]画面セット用</param>
        public static void GetFWVersionNew(FWInfo targetFWFileInfo, ref string outVersion)
        {
            // 情報作成
            outVersion = targetFWFileInfo.GetSmfFwVersion();
        }

        /// <summary>
        /// バージョン情報を比較する
        /// </summary>
        /// <param name="targetPJFwInfo">投影機のバージョン</param>
        /// <param name="targetFWFileInfo">比較対象FWファイル</param>
        /// <returns></returns>
        public static bool CompareSMFVersionData(HTTPProjectorInfo targetPJFwInfo, FWInfo targetFWFileInfo)
        {

            // Only the model name is compared below. First the projector must support SMF and hold
            // at least one SMF entry, and the file must be an SMF firmware file with SMF data.
            if (targetPJFwInfo.IsSupportSMFDevice == false)
            {
                return false;
            }

            // 情報が取得できていない場合デバイスで比較しない。
            if (targetPJFwInfo.SMFVersions.Count <= 0)
            {
                return false;
            }

            if (targetFWFileInfo.FileKind != FWFileKind.SmfFwFile)
            {
                return false;
            }

            FWData targetSMFfwdata = targetFWFileInfo.GetSmfFwData();
            if (targetSMFfwdata == null)
            {
                return false;
            }

            // モデル名の比較
            if (string.Equals(targetPJFwInfo.SMFModelName, targetSMFfwdata.SMFModel) == false)
            {
                // Versions and custom codes are not compared, so a file with a matching SMFModel
                // is accepted whatever its version. The comparison is ordinal and case-sensitive.
                return false;
            }

            return true;

        }
    }
}
