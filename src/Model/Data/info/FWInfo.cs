/*
 * Holds the firmware parts read from one file, plus flags for its kind and format. The getters
 * scan FWDataList in order and return the first non-subsystem part in the main or IM group. The
 * version getters then cut that part's comment with FWData's parsers, choosing a layout from
 * IsIML4, the config type, or the main part's type. The public CalcProcessingTime methods sum
 * stored UpdateTime values or scale part sizes by per-1,000,000 rates, add TIME_PRE_OTHERS, and
 * round down to a multiple of 60.
 */
using System.Collections.Generic;

namespace GaldaLix.Model.Data.info
{
    public class FWInfo
    {
        // 定義
        /// <summary>
        /// 想定処理時間単位 1MB-IMX-IM
        /// </summary>
        private const double TIME_PRE_1MB_IMX_IM = 0.5;

        /// <summary>
        /// 想定処理時間単位 1MB-IMX-Ontario
        /// </summary>
        private const double TIME_PRE_1MB_IMX_ONTARIO = 50;

        /// <summary>
        /// 想定処理時間単位 1MB-IMX-両系の時Ontario
        /// </summary>
        private const double TIME_PRE_1MB_OLDPJ_IMX_BOTHFIRM_ONTARIO = 150;

        /// <summary>
        /// 想定処理時間単位 1MB-IML-IM
        /// </summary>
        private const double TIME_PRE_1MB_IML_IM = 1;

        /// <summary>
        /// 想定処理時間単位 1MB-IML-ONTARIO
        /// </summary>
        private const double TIME_PRE_1MB_IML_ONTARIO = 0.7;

        /// <summary>
        /// 想定処理時間単位 1MB-IM7-IM7SETTING
        /// </summary>
        private const double TIME_PRE_1MB_IM7_IM7SETTING = 4.0;

        /// <summary>
        /// 想定処理時間単位 1MB-サブシステム
        /// </summary>
        private const double TIME_PRE_1MB_SUBSYSTEM = 60;

        /// <summary>
        /// 想定処理時間単位 1MB-その他
        /// </summary>
        private const double TIME_PRE_OTHERS = 120;

        // データ
        //構成データ
        public string FilePath;
        /// <summary>
        /// Only FWFile and PJConfigFile enable the package-version check, and FWFile combined with
        /// IsIML4 switches timing to stored UpdateTime values; Init resets it to Null.
        /// </summary>
        public FWFileKind FileKind;
        public bool IsOldFile;
        /// <summary>
        /// When set, CalcProcessingTime sums the stored UpdateTime of the main, IM and subsystem
        /// parts, whatever FileKind is.
        /// </summary>
        public bool IsIML3Subsystem;
        /// <summary>
        /// Selects the IML4 comment layout for both main and IM versions; together with FileKind
        /// FWFile it also selects UpdateTime-based timing.
        /// </summary>
        public bool IsIML4;
        /// <summary>
        /// Gate for GetSmfFwModel and GetSmfFwVersion; when false they return an empty string even
        /// if the list has entries.
        /// </summary>
        public bool IsSmfFwFile;
        public string ModelNumber;
        #region 構造体

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FWInfo()
        {
            // Init can clear FWDataList here because field initializers, including the list's, run
            // before the constructor body.
            Init();
        }

        /// <summary>
        /// Resets every field so the instance can be reused for another file; the list is cleared
        /// in place, so anyone holding the same list object sees it emptied.
        /// </summary>
        public void Init()
        {
            this.FilePath = string.Empty;
            this.FileKind = FWFileKind.Null;
            this.IsOldFile = false;
            this.IsIML3Subsystem = false;
            this.IsIML4 = false;
            this.IsSmfFwFile = false;
            this.ModelNumber = string.Empty;
            this.FWDataList.Clear();
        }

        /// <summary>
        /// Parts in file order; the getters return the first match, so order decides which part
        /// counts as main or IM when several qualify.
        /// </summary>
        public List<FWData> FWDataList = new List<FWData>();
        #endregion

        #region 取得
        /// <summary>
        /// Imパーツデータを取得(SubSystemは除く)
        /// </summary>
        /// <returns></returns>
        public FWData GetIm()
        {
            // Accepts TYPE_IMX6, TYPE_IMX7 (0x20) and the config IM codes 65 and 67. The outer
            // subsystem test is what keeps a subsystem part of type 0x20 from matching the direct
            // TYPE_IMX7 comparison.
            foreach (FWData data in this.FWDataList)
            {
                if (!data.IsSubSystem())
                {
                    if (data.IsTypeIm())
                    {
                        return data;
                    }
                    else if (data.Type == FWData.TYPE_IMX7)
                    {
                        return data;
                    }
                    else if (data.IsTypeConfigIm())
                    {
                        return data;
                    }
                }
            }
            // Null when no part qualifies; GetImVersion then returns all-empty fields, and
            // CalcProcessingTime treats the IM size as zero.
            return null;
        }

        /// <summary>
        ///  Mainパーツデータを取得(SubSystemは除く)
        /// </summary>
        /// <returns></returns>
        public FWData GetMain()
        {
            // Accepts TYPE_ONTARIO, TYPE_MAINCPU, TYPE_VICTORIA (0x21) and the config main codes
            // 64 and 66. As in GetIm, the outer subsystem test covers the direct TYPE_VICTORIA
            // comparison.
            foreach (FWData data in this.FWDataList)
            {
                if (!data.IsSubSystem())
                {
                    if (data.IsTypeMain())
                    {
                        return data;
                    }
                    else if (data.Type == FWData.TYPE_VICTORIA)
                    {
                        return data;
                    }
                    else if (data.IsTypeConfigMain())
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///  SubSystemパーツデータを取得
        /// </summary>
        /// <returns></returns>
        public List<FWData> GetSubSystems()
        {
            // Builds a new list on each call in FWDataList order, so changes to the returned list
            // do not touch FWDataList.
            List<FWData> subsystems = new List<FWData>();
            foreach (FWData data in this.FWDataList)
            {
                if (data.IsSubSystem())
                {
                    subsystems.Add(data);
                }
            }
            return subsystems;
        }

        /// <summary>
        /// Type stays empty and ItemIndex and UniqueID stay -1 from PJVersionData.Init; with no
        /// main part, every string field is empty.
        /// </summary>
        public PJVersionData GetMainVersion()
        {
            PJVersionData version = new PJVersionData();
            FWData main = this.GetMain();

            if (main != null)
            {
                // IsIML4 takes precedence over the part's type: an IML4 file always uses the
                // 19-character IML4 layout, and EModel stays empty because that layout has none.
                if (this.IsIML4)
                {
                    version.Series = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_SERIES);
                    version.Model = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_MODEL);
                    version.Revision = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_REVISION);
                    version.Destination = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_DESTINATION);
                    version.EModel = string.Empty;
                    version.PackageNumber = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_PACKAGENUMBER);
                    version.CustomCode = FWData.ParseCommentIML4(main.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_CUSTOMCODE);
                }
                else
                {
                    version.Series = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_SERIES);
                    version.Model = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_MODEL);
                    version.Revision = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_REVISION);
                    version.Destination = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_DESTINATION);
                    // Config main parts use the EModel form of the Ontario layout (characters
                    // 12-13). Other main parts use the magic-number form with package 13-16 and
                    // custom code 17-18, so only one of the two sets is filled.
                    if (main.IsTypeConfigMain())
                    {
                        version.EModel = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_EMODEL);
                        version.PackageNumber = string.Empty;
                        version.CustomCode = string.Empty;
                    }
                    else
                    {
                        version.EModel = string.Empty;
                        version.PackageNumber = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_PACKAGENUMBER);
                        version.CustomCode = FWData.ParseCommentOntario(main.Comment, FWData.COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_CUSTOMCODE);
                    }
                }

            }

            return version;
        }

        public PJVersionData GetImVersion()
        {
            PJVersionData version = new PJVersionData();
            FWData im = this.GetIm();

            if (im != null)
            {
                if (this.IsIML4)
                {
                    version.Series = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_SERIES);
                    version.Model = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_MODEL);
                    version.Revision = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_REVISION);
                    version.Destination = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_DESTINATION);
                    version.EModel = string.Empty;
                    version.PackageNumber = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_PACKAGENUMBER);
                    version.CustomCode = FWData.ParseCommentIML4(im.Comment, FWData.COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_CUSTOMCODE);
                }
                else
                {
                    version.Series = FWData.ParseCommentIM(im.Comment, FWData.COMMENT_ORDER_IM.COMMENT_ORDER_IM_MODEL);
                    version.Model = FWData.ParseCommentIM(im.Comment, FWData.COMMENT_ORDER_IM.COMMENT_ORDER_IM_SERIES);
                    version.Revision = FWData.ParseCommentIM(im.Comment, FWData.COMMENT_ORDER_IM.COMMENT_ORDER_IM_REVISION);
                    version.Destination = FWData.ParseCommentIM(im.Comment, FWData.COMMENT_ORDER_IM.COMMENT_ORDER_IM_DESTINATION);
                    // The IM layout has no package or custom code field, so outside IML4 both stay
                    // empty. As a result, IsFileFormatPackageVersion can succeed on the IM part
                    // only for IML4 files.
                    version.EModel = FWData.ParseCommentIM(im.Comment, FWData.COMMENT_ORDER_IM.COMMENT_ORDER_IM_EMODEL);
                }

            }

            return version;
        }

        //SVP/iP/iMP/SV版管理のためメソッド
        public PJVersionData GetSubSystemVersion(FWData data)
        {
            // data must be non-null, since its Comment is read on both branches.
            PJVersionData version = new PJVersionData();

            FWData main = this.GetMain();

            // The layout is chosen by the main part, not by data. With a main part of type 0x20 to
            // 0x23, the whole comment (up to 32 characters) becomes Revision and Series and Model
            // stay empty. With no main part, or any other type, the comment is split 4/2/26.
            if (main != null && main.IsTypeFormatIML3Subsystem())			//IMX7以降の場合
            {
                version.Revision = FWData.ParseCommentSSVer(data.Comment, FWData.COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_ALL);
            }
            else
            {
                version.Model = FWData.ParseCommentSSVer(data.Comment, FWData.COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_MODEL);
                version.Series = FWData.ParseCommentSSVer(data.Comment, FWData.COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_SERIES);
                version.Revision = FWData.ParseCommentSSVer(data.Comment, FWData.COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_REVISION);
            }

            return version;
        }

        /// <summary>
        /// Returns the first list entry whatever its type, or null for an empty list; the foreach
        /// only serves to read the first element.
        /// </summary>
        public FWData GetSmfFwData()
        {
            foreach (FWData data in this.FWDataList)
            {
                return data; // SMF FWファイルは、1データだけ取得できればOK。
            }
            return null;
        }

        public string GetSmfFwVersion()
        {
            // Empty string unless IsSmfFwFile is set and the list has an entry; otherwise the
            // first entry's SMFVersion is returned as stored.
            string objSmfFwVersion = string.Empty;

            if (this.IsSmfFwFile == true)
            {
                FWData tmpSmfFwData = this.GetSmfFwData();

                if (tmpSmfFwData != null)
                {
                    objSmfFwVersion = tmpSmfFwData.SMFVersion;
                }
            }

            return objSmfFwVersion;
        }

        public string GetSmfFwModel()
        {
            // Same gating as GetSmfFwVersion, but reads SMFModel.
            string objSmfFwModel = string.Empty;

            if (this.IsSmfFwFile == true)
            {
                FWData tmpSmfFwData = this.GetSmfFwData();

                if (tmpSmfFwData != null)
                {
                    objSmfFwModel = tmpSmfFwData.SMFModel;
                }
            }

            return objSmfFwModel;
        }

        /// <summary>
        /// パッケージバージョン開発対応のファイルフォーマットかチェック
        /// </summary>
        /// <returns></returns>
        public bool IsFileFormatPackageVersion()
        {
            // Every other file kind, including Null after Init, returns false.
            if (this.FileKind == FWFileKind.FWFile || this.FileKind == FWFileKind.PJConfigFile)
            {
                // The main part is tried first. Both fields are non-empty only when the comment
                // has at least 18 characters; an 18-character comment gives a 4-character package
                // and a 1-character custom code. Config main parts never pass, because their
                // package fields are left empty.
                PJVersionData version = this.GetMainVersion();

                if (string.IsNullOrEmpty(version.PackageNumber) == false && string.IsNullOrEmpty(version.CustomCode) == false)
                {
                    return true;
                }

                // Reached when the main part is missing or lacks either field; this IM check can
                // pass only for IML4 files.
                version = this.GetImVersion();

                if (string.IsNullOrEmpty(version.PackageNumber) == false && string.IsNullOrEmpty(version.CustomCode) == false)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region 計算

        /// <summary>
        /// dwIMType is used only in the size-based path, where it is passed to
        /// CalcProcessingTimeUpdateMainIm; the IML3 and IML4 path ignores it.
        /// </summary>
        public uint CalcProcessingTime(int dwIMType)
        {
            uint processTime = 0;


            // IML3-subsystem files, and IML4 files of kind FWFile, carry per-part UpdateTime
            // values, so those are summed instead of estimated from sizes; IML4 files of any other
            // kind fall through to the size path.
            if (this.IsIML3Subsystem || (this.IsIML4 && this.FileKind == FWFileKind.FWFile))
            {
                FWData Main = this.GetMain();
                if (Main != null)
                {
                    processTime += (uint)Main.UpdateTime;
                }

                FWData Im = this.GetIm();
                if (Im != null)
                {
                    processTime += (uint)Im.UpdateTime;
                }
            }
            else
            {
                // A missing part counts as type 0 and size 0, so it adds nothing to the size-based
                // estimate.
                FWData Main = this.GetMain();
                int nFirmTypeOntario = 0;
                int nOntarioSize = 0;

                if (Main != null)
                {
                    nFirmTypeOntario = Main.Type;

                    nOntarioSize = Main.Size;
                }

                FWData Im = this.GetIm();
                int nFirmTypeIm = 0;
                int nImSize = 0;

                if (Im != null)
                {
                    nFirmTypeIm = Im.Type;

                    nImSize = Im.Size;
                }
                processTime += CalcProcessingTimeUpdateMainIm(dwIMType, nImSize, nOntarioSize, nFirmTypeIm, nFirmTypeOntario);
            }

            // Subsystems follow the same split: stored UpdateTime in the IML3/IML4 case, otherwise
            // a per-type table, skipping parts whose Size is zero or negative.
            List<FWData> subsystems = GetSubSystems();
            foreach (FWData data in subsystems)
            {
                if (this.IsIML3Subsystem || (this.IsIML4 && this.FileKind == FWFileKind.FWFile))
                {
                    processTime += (uint)data.UpdateTime;
                }
                else if (0 < data.Size)
                {
                    processTime += CalcProcessingTimeUpdateSubSystem(data.Type, (uint)data.Size);
                }
            }
            // Fixed allowance added to every estimate before rounding.
            processTime += (uint)TIME_PRE_OTHERS;


            // Example: main 100 plus IM 50 plus 120 gives 270, and 270 - 30 = 240.
            processTime -= processTime % 60;  //とりあえず60以下を切り捨て
            return processTime;
        }

        /// <summary>
        /// Fixed estimate: dwIMType 28 gives 1800 + 120 = 1920, and every other value gives 120 +
        /// 120 = 240; both are already multiples of 60, so the rounding changes nothing.
        /// </summary>
        public uint CalcProcessingTimeGetConfig(int dwIMType)
        {
            uint processTime = 0;

            if (28 == dwIMType)//IM7						
            {
                processTime += 30 * 60;
            }
            else if (27 == dwIMType ||
                29 == dwIMType ||
                (31 <= dwIMType && 35 >= dwIMType) ||
                (53 <= dwIMType && 59 >= dwIMType))
            {
                processTime += 2 * 60;
            }
            else //IML
            {
                processTime += 2 * 60;
            }

            processTime += (uint)TIME_PRE_OTHERS;	  //アップデート後のリセット完了確認の分

            processTime -= processTime % 60;  //とりあえず60以下を切り捨て
            return processTime;
        }

        /// <summary>
        /// サブシステムの種類から処理時間計算
        /// </summary>
        /// <param name="dwIMType"></param>
        /// <param name="nSize"></param>
        /// <returns></returns>
        private static uint CalcProcessingTimeUpdateSubSystem(int dwIMType, uint nSize)
        {
            // CalcProcessingTime passes the subsystem part's FWData.Type as dwIMType; codes 5 to
            // 10 map to fixed times, and any other code scales with size.
            uint processTime = 0;

            // SVP/iP/iMPに関しては決め打ちしておく
            switch (dwIMType)
            {
                case 5:
                    {
                        processTime = 45;
                        break;
                    }
                case 6:
                    {
                        processTime = 2 * 60;
                        break;
                    }
                case 7:
                    {
                        processTime = 15 * 60;
                        break;
                    }
                case 8:
                    {
                        processTime = 2 * 60;
                        break;
                    }
                case 9:
                    {
                        processTime = 1 * 60;
                        break;
                    }
                case 10:
                    {
                        processTime = 10 * 60;
                        break;
                    }
                default:
                    {
                        // Rate 60 per 1,000,000: a Size of 5,000,000 gives 300, while 10,000 gives
                        // 0 after truncation.
                        processTime = (uint)(nSize * TIME_PRE_1MB_SUBSYSTEM) / (1000000);
                    }
                    break;
            }
            return processTime;
        }

        /// <summary>
        /// Mainパーツ、Imパーツ、パーツの総容量、FirmTypeから処理時間計算
        /// </summary>
        /// <param name="dwIMType"></param>
        /// <param name="nImSize"></param>
        /// <param name="nOntarioSize"></param>
        /// <param name="nFirmTypeIm"></param>
        /// <param name="nFirmTypeOntario"></param>
        /// <returns></returns>
        private static uint CalcProcessingTimeUpdateMainIm(int dwIMType, int nImSize, int nOntarioSize, int nFirmTypeIm, int nFirmTypeOntario)
        {
            // Every branch multiplies each size by its rate in floating point, truncates the sum
            // to uint, and then divides by 1,000,000 in integer arithmetic, dropping any fraction.
            uint processTime = 0;

            // dwIMType 25 to 29 and 31 to 35 use the IMX rates; every other value, including 30,
            // uses the IML rates.
            if ((25 <= dwIMType && dwIMType <= 29)
                || (31 <= dwIMType && dwIMType <= 35))
            {
                // Type 25 with both parts present uses the higher both-firmware main rate: IM
                // 1,000,000 and main 2,000,000 give (500,000 + 300,000,000) / 1,000,000 = 300.
                if (25 == dwIMType && 0 < nImSize && 0 < nOntarioSize)
                {
                    processTime = (uint)(nImSize * TIME_PRE_1MB_IMX_IM + nOntarioSize * TIME_PRE_1MB_OLDPJ_IMX_BOTHFIRM_ONTARIO) / (1000000);

                }
                else if (28 == dwIMType && FWData.TYPE_SETTING_IMX7 == nFirmTypeIm)//IM7
                {
                    // A config IMX7 part under 1,000,000 is counted as 1,000,000: IM 400,000 and
                    // main 1,000,000 give (4,000,000 + 50,000,000) / 1,000,000 = 54.
                    if (nImSize < 1000000)
                    {
                        nImSize = 1000000;//1MB以下の場合1MBで計算
                    }
                    processTime = (uint)(nImSize * TIME_PRE_1MB_IM7_IM7SETTING + nOntarioSize * TIME_PRE_1MB_IMX_ONTARIO) / (1000000);
                }
                else
                {
                    // Other IMX cases: IM 2,000,000 and main 3,000,000 give (1,000,000 +
                    // 150,000,000) / 1,000,000 = 151.
                    processTime = (uint)(nImSize * TIME_PRE_1MB_IMX_IM + nOntarioSize * TIME_PRE_1MB_IMX_ONTARIO) / (1000000);
                }
            }
            else
            {
                // IML rates: IM 2,000,000 and main 3,000,000 give about (2,000,000 + 2,100,000) /
                // 1,000,000 = 4.
                processTime = (uint)(nImSize * TIME_PRE_1MB_IML_IM + nOntarioSize * TIME_PRE_1MB_IML_ONTARIO) / (1000000);
            }

            return processTime;
        }
        //ログ取得処理の処理時間計算
        public uint CalcProcessingTimeGetAndroidLog()
        {
            // Fixed 300 + 120 = 420, already a multiple of 60, so the result is always 420.
            int time = 0;
            time += 300;//USB抜き挿し秒数
            time += (int)TIME_PRE_OTHERS;	  //アップデート後のリセット完了確認の分
            time -= time % 60;  //とりあえず60以下を切り捨て
            return (uint)time;
        }

        public uint CalcProcessingTimeSmfDevice()
        {
            // Same fixed 420 as CalcProcessingTimeGetAndroidLog; no part data is read.
            int time = 0;
            time += 300;//USB抜き挿し秒数
            time += (int)TIME_PRE_OTHERS;	  //アップデート後のリセット完了確認の分
            time -= time % 60;  //とりあえず60以下を切り捨て
            return (uint)time;
        }

        #endregion
    }
}
