/*
 * Defines the kinds of scheduled projector and smart-device jobs and maps each kind to a localized
 * display name and to a numeric priority. GetString gives a kind and its web-search variant the
 * same resource text, and returns an empty string for Null or any unlisted value. GetPriority
 * takes its rank from the order of its checks rather than from the enum values.
 */
using GaldaLix.Properties;

namespace GaldaLix.Model.Data.info
{
    public class FWUpdateScheduleKind
    {
        /// <summary>
        /// Null is 0 and the rest follow in declaration order, so FWUpdate is 1 and SmfFWUpdateWeb
        /// is 7; inserting a member before others shifts their numeric values.
        /// </summary>
        public enum Kind
        {
            Null = 0,
            FWUpdate,           // ファームウェアアップデート
            SetPJConfigFile,    // コンフィグアップロード
            GetPJConfigFile,    // コンフィグダウンロード
            FWUpdateWeb,        // ファームウェアアップデート（ネット検索版）
            GetAndroidLog,      // Android情報取得
            SmfFWUpdate,        // スマートデバイスのファームウェアアップデート
            SmfFWUpdateWeb,     // スマートデバイスのファームウェアアップデート（ネット検索版）
        };

        /// <summary>
        /// スケジュール種別取得
        /// </summary>
        public static string GetString(Kind kind)
        {
            // FWUpdate and FWUpdateWeb share one string, as do SmfFWUpdate and SmfFWUpdateWeb, so
            // the returned name does not tell the plain and web-search variants apart.
            string name = string.Empty;
            switch (kind)
            {
                case Kind.FWUpdate:
                    name = Properties.Resources.LOC_PROJECTOR_FIRMWARE_UPDATE;
                    break;
                case Kind.FWUpdateWeb:
                    name = Properties.Resources.LOC_PROJECTOR_FIRMWARE_UPDATE;
                    break;
                case Kind.SetPJConfigFile:
                    name = Properties.Resources.LOC_PROJECTOR_CONFIG_DATA_APPLY;
                    break;
                case Kind.GetPJConfigFile:
                    name = Properties.Resources.LOC_PROJECTOR_CONFIG_DATA_ACQUISITION;
                    break;
                case Kind.GetAndroidLog:
                    name = Properties.Resources.LOC_ANDROID_BUG_REPORT_DATA_ACQUISITION;
                    break;
                case Kind.SmfFWUpdate:
                    name = Properties.Resources.LOC_SMARTDEVICE_FIRMWARE_UPDATE;
                    break;
                case Kind.SmfFWUpdateWeb:
                    name = Properties.Resources.LOC_SMARTDEVICE_FIRMWARE_UPDATE;
                    break;
                default:
                    name = string.Empty;
                    break;
            }

            return name;
        }

        /// <summary>
        /// スケジュール種別の優先度取得
        /// </summary>
        public static int GetPriority(Kind kind)
        {
            // Count is raised before each check, so the first kind checked gets 0. This gives
            // FWUpdate 0, FWUpdateWeb 1, SetPJConfigFile 2, GetPJConfigFile 3, GetAndroidLog 4,
            // SmfFWUpdate 5, SmfFWUpdateWeb 6, Null 7 and any other value 8. Reordering the checks
            // changes the ranks.
            int count = -1;

            count++;
            if (kind == Kind.FWUpdate)
            {
                return count;
            }
            count++;
            if (kind == Kind.FWUpdateWeb)
            {
                return count;
            }
            count++;
            if (kind == Kind.SetPJConfigFile)
            {
                return count;
            }
            count++;
            if (kind == Kind.GetPJConfigFile)
            {
                return count;
            }
            count++;
            if (kind == Kind.GetAndroidLog)
            {
                return count;
            }
            count++;
            if (kind == Kind.SmfFWUpdate)
            {
                return count;
            }
            count++;
            if (kind == Kind.SmfFWUpdateWeb)
            {
                return count;
            }
            count++;
            if (kind == Kind.Null)
            {
                return count;
            }
            count++;

            return count;
        }
    }
}
