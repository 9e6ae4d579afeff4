/*
 * Describes one firmware part: its type code, size, comment text, update time, whether it belongs
 * to a subsystem, and SMF model and version strings. Static predicates sort a raw type code into
 * main, IM, config or IML3-format groups. Each instance wrapper first rejects subsystem parts, so
 * a subsystem entry never matches these groups. The four Parse methods cut fixed-width fields out
 * of the comment by adding up the widths of the fields before the one requested. All of them
 * finish in SubstringMid, which clips at the comment's end and turns a failing cut into an empty
 * string.
 */
using System;

namespace GaldaLix.Model.Data.info
{
    public class FWData
    {
        /// <summary>
        /// Firmware type code compared against the TYPE_ constants below; FWInfo uses it to pick
        /// the main and IM parts and passes it on to the processing-time tables.
        /// </summary>
        public int Type;
        /// <summary>
        /// Part size; the time estimates multiply it by a per-unit rate and divide by 1,000,000,
        /// and a subsystem whose size is zero or less adds no time in the size-based path.
        /// </summary>
        public int Size;
        /// <summary>
        /// Fixed-width text whose characters are cut out by position in the Parse methods; a
        /// comment shorter than a field gives a truncated or empty value rather than an error.
        /// </summary>
        public string Comment;
        /// <summary>
        /// Added as-is, cast to uint, when FWInfo estimates time for IML3-subsystem or IML4
        /// firmware files, instead of deriving a time from Size.
        /// </summary>
        public int UpdateTime;
        /// <summary>
        /// When true, every instance type check other than IsSubSystem returns false, and FWInfo
        /// reaches the part only through GetSubSystems.
        /// </summary>
        public bool SubSystemFlg;
        /// <summary>
        /// Returned by FWInfo.GetSmfFwModel for the first list entry when the file is flagged as an
        /// SMF firmware file.
        /// </summary>
        public string SMFModel;
        /// <summary>
        /// Read by FWInfo.GetSmfFwVersion in the same way as SMFModel.
        /// </summary>
        public string SMFVersion;

        /// <summary>
        /// FirmType値定義
        /// </summary>
        #region FirmType定義

        public const int TYPE_NON = 0;
        /// <summary>
        /// The type codes are not contiguous: 11 and 13 to 15 have no constant, 0x20 to 0x23 form
        /// one block, and 64 to 67 are the setting codes.
        /// </summary>
        public const int TYPE_IMX5 = 1;
        public const int TYPE_PW = 2;
        public const int TYPE_IMX6 = 3;
        public const int TYPE_ONTARIO = 4;
        public const int TYPE_LEMAN = 5;
        public const int TYPE_4KFPGA = 6;
        public const int TYPE_SEQUOIA = 7;
        public const int TYPE_VS100 = 8;
        public const int TYPE_M16C = 9;
        public const int TYPE_INTERACTIVE = 10;
        public const int TYPE_SML = 12;
        public const int TYPE_MAINCPU = 16;
        /// <summary>
        /// IsTypeFormatIML3Subsystem tests the whole range from TYPE_IMX7 to TYPE_WFD, so any code
        /// placed between 0x20 and 0x23 is treated as IML3 format.
        /// </summary>
        public const int TYPE_IMX7 = 0x20;
        public const int TYPE_VICTORIA = 0x21;
        public const int TYPE_SDIFPGA = 0x22;
        public const int TYPE_WFD = 0x23;
        /// <summary>
        /// Setting codes split in pairs: 64 and 66 count as config main, 65 and 67 as config IM.
        /// </summary>
        public const int TYPE_SETTING_ONTARIO = 64;
        public const int TYPE_SETTING_IMX6 = 65;
        public const int TYPE_SETTING_MAINCPU = 66;
        public const int TYPE_SETTING_IMX7 = 67;

        public const int TYPE_SMF_DEVICE = 0x00010000;

        /// <summary>
        /// Length taken by the Ontario, IM and subsystem ALL orders; SubstringMid returns the whole
        /// comment when it is shorter than 32.
        /// </summary>
        public const int COMMENT_SIZE_ALL = 32;
        // IMX ONTARIO 型名解析に使用
        public const int COMMENT_SIZE_ONTARIO_SERIES = 4;
        public const int COMMENT_SIZE_ONTARIO_MODEL = 2;
        public const int COMMENT_SIZE_ONTARIO_REVISION = 4;
        public const int COMMENT_SIZE_ONTARIO_DESTINATION = 2;
        public const int COMMENT_SIZE_ONTARIO_EMODEL = 2;
        /// <summary>
        /// Never extracted on its own; it only moves the package number and custom code one
        /// character past the destination.
        /// </summary>
        public const int COMMENT_SIZE_ONTARIO_MAGICNUMBER = 1;
        public const int COMMENT_SIZE_ONTARIO_PACKAGENUMBER = 4;
        public const int COMMENT_SIZE_ONTARIO_CUSTOMCODE = 2;
        // IMX IM 型名解析に使用
        public const int COMMENT_SIZE_IM_RESOLUTION = 2;
        public const int COMMENT_SIZE_IM_MODEL = 2;
        public const int COMMENT_SIZE_IM_REVISION = 4;
        public const int COMMENT_SIZE_IM_SERIES = 1;
        public const int COMMENT_SIZE_IM_DESTINATION = 2;
        public const int COMMENT_SIZE_IM_EMODEL = 2;
        // SVP/iP/iMP/SV  型名解析に使用　（upper6byte）
        public const int COMMENT_SIZE_SUBSYSTEM_SERIES = 4;
        public const int COMMENT_SIZE_SUBSYSTEM_MODEL = 2;
        /// <summary>
        /// 26 characters (32 - 4 - 2), so series, model and revision together span exactly 32
        /// characters.
        /// </summary>
        public const int COMMENT_SIZE_SUBSYSTEM_REVISION = (32 - COMMENT_SIZE_SUBSYSTEM_SERIES - COMMENT_SIZE_SUBSYSTEM_MODEL);
        
        // IML4 型名解析に使用
        private const int IML4_COMMENT_SIZE_SERIES = 4;
        private const int IML4_COMMENT_SIZE_MODEL = 2;
        private const int IML4_COMMENT_SIZE_REVISION = 4;
        private const int IML4_COMMENT_SIZE_DESTINATION = 2;
        private const int IML4_COMMENT_SIZE_MAGICNUMBER = 1;
        private const int IML4_COMMENT_SIZE_PACKAGENUMBER = 4;
        private const int IML4_COMMENT_SIZE_CUSTOMCODE = 2;
        /// <summary>
        /// 19 characters (4+2+4+2+1+4+2); the IML4 ALL order reads at most this many instead of 32.
        /// </summary>
        private const int IML4_COMMENT_SIZE_ALL = IML4_COMMENT_SIZE_SERIES + IML4_COMMENT_SIZE_MODEL + IML4_COMMENT_SIZE_REVISION
            + IML4_COMMENT_SIZE_DESTINATION + IML4_COMMENT_SIZE_MAGICNUMBER + IML4_COMMENT_SIZE_PACKAGENUMBER + IML4_COMMENT_SIZE_CUSTOMCODE;

        #endregion

        /// <summary>
        /// コメント解析位置指定 IMX Ontario
        /// </summary>
        public enum COMMENT_ORDER_ONTARIO
        {
            /// <summary>
            /// Members name a field, not an offset; ParseCommentOntario maps each one to a position
            /// and length, and no member exists for the magic-number character.
            /// </summary>
            COMMENT_ORDER_ONTARIO_ALL = 0,
            COMMENT_ORDER_ONTARIO_SERIES,
            COMMENT_ORDER_ONTARIO_MODEL,
            COMMENT_ORDER_ONTARIO_REVISION,
            COMMENT_ORDER_ONTARIO_DESTINATION,
            COMMENT_ORDER_ONTARIO_EMODEL,
            COMMENT_ORDER_ONTARIO_PACKAGENUMBER,
            COMMENT_ORDER_ONTARIO_CUSTOMCODE,
        }

        /// <summary>
        /// コメント解析位置指定 IML４
        /// </summary>
        public enum COMMENT_ORDER_IML4
        {
            /// <summary>
            /// Same fields as the Ontario enum without EModel, matching the IML4 layout.
            /// </summary>
            COMMENT_ORDER_IML4_ALL = 0,
            COMMENT_ORDER_IML4_SERIES,
            COMMENT_ORDER_IML4_MODEL,
            COMMENT_ORDER_IML4_REVISION,
            COMMENT_ORDER_IML4_DESTINATION,
            COMMENT_ORDER_IML4_PACKAGENUMBER,
            COMMENT_ORDER_IML4_CUSTOMCODE,
        }

        /// <summary>
        /// コメント解析位置指定 IMX IM
        /// </summary>
        public enum COMMENT_ORDER_IM
        {
            /// <summary>
            /// Members follow the character order of the IM layout, starting with RESOLUTION at
            /// offset 0.
            /// </summary>
            COMMENT_ORDER_IM_ALL = 0,
            COMMENT_ORDER_IM_RESOLUTION,
            COMMENT_ORDER_IM_MODEL,
            COMMENT_ORDER_IM_REVISION,
            COMMENT_ORDER_IM_SERIES,
            COMMENT_ORDER_IM_DESTINATION,
            COMMENT_ORDER_IM_EMODEL,
        }
        //SVP/iP/iMP/SV型名解析
        public enum COMMENT_ORDER_SUBSYSTEM
        {
            /// <summary>
            /// ALL returns the comment unsplit; FWInfo.GetSubSystemVersion stores it as the
            /// revision when the main part has an IML3-format type.
            /// </summary>
            COMMENT_ORDER_SUBSYSTEM_ALL = 0,
            COMMENT_ORDER_SUBSYSTEM_SERIES,
            COMMENT_ORDER_SUBSYSTEM_MODEL,
            COMMENT_ORDER_SUBSYSTEM_REVISION,
        }
        #region 複合
        /// <summary>
        /// True only for 64 (TYPE_SETTING_ONTARIO) and 66 (TYPE_SETTING_MAINCPU); the raw code is
        /// tested without regard to any subsystem flag.
        /// </summary>
        public static bool IsTypeConfigMain(int nType)
        {
            bool isType = false;
            // ConfigMain 複合
            if (FWData.TYPE_SETTING_ONTARIO == nType || FWData.TYPE_SETTING_MAINCPU == nType)
            {
                isType = true;
            }
            else
            {
                isType = false;
            }
            return isType;
        }

        /// <summary>
        /// Subsystem parts answer false here whatever their Type, so FWInfo.GetMain cannot pick one
        /// through the config check.
        /// </summary>
        public bool IsTypeConfigMain()
        {
            if (this.IsSubSystem())
            {
                return false;
            }
            return FWData.IsTypeConfigMain(this.Type);
        }

        /// <summary>
        /// True only for 65 and 67, the IMX6 and IMX7 setting codes.
        /// </summary>
        public static bool IsTypeConfigIm(int nType)
        {
            bool isType = false;
            // ConfigIm 複合
            if (FWData.TYPE_SETTING_IMX6 == nType || FWData.TYPE_SETTING_IMX7 == nType)
            {
                isType = true;
            }
            else
            {
                isType = false;
            }
            return isType;
        }

        /// <summary>
        /// As with the other instance checks, a subsystem part returns false before its Type is
        /// looked at.
        /// </summary>
        public bool IsTypeConfigIm()
        {
            if (this.IsSubSystem())
            {
                return false;
            }
            return FWData.IsTypeConfigIm(this.Type);
        }

        /// <summary>
        /// True only for TYPE_ONTARIO (4) and TYPE_MAINCPU (16); FWInfo.GetMain accepts
        /// TYPE_VICTORIA and the config main codes through its own separate tests.
        /// </summary>
        public static bool IsTypeMain(int nType)
        {
            bool isType = false;
            // Main 複合
            if (FWData.TYPE_ONTARIO == nType || FWData.TYPE_MAINCPU == nType)
            {
                isType = true;
            }
            else
            {
                isType = false;
            }
            return isType;
        }

        public bool IsTypeMain()
        {
            if (this.IsSubSystem())
            {
                return false;
            }
            return FWData.IsTypeMain(this.Type);
        }

        /// <summary>
        /// True only for TYPE_IMX6 (3); TYPE_IMX7 and the config IM codes are accepted separately
        /// by FWInfo.GetIm.
        /// </summary>
        public static bool IsTypeIm(int nType)
        {
            bool isType = false;
            // Im 複合
            if (FWData.TYPE_IMX6 == nType)
            {
                isType = true;
            }
            else
            {
                isType = false;
            }
            return isType;
        }

        public bool IsTypeIm()
        {
            if (this.IsSubSystem())
            {
                return false;
            }
            return FWData.IsTypeIm(this.Type);
        }

        /// <summary>
        /// Inclusive range test: 0x21 (TYPE_VICTORIA) gives true, while 0x1F and 0x24 give false.
        /// </summary>
        public static bool IsTypeFormatIML3Subsystem(int nType)
        {
            bool isType = false;
            // IM_TYPE IMX7〜WFDはIML3のフォーマットを採用
            if (FWData.TYPE_IMX7 <= nType && nType <= FWData.TYPE_WFD)
            {
                isType = true;
            }
            return isType;
        }

        /// <summary>
        /// FWInfo.GetSubSystemVersion calls this on the main part to choose between storing the
        /// whole subsystem comment as the revision and splitting it into series, model and
        /// revision.
        /// </summary>
        public bool IsTypeFormatIML3Subsystem()
        {
            if (this.IsSubSystem())
            {
                return false;
            }
            return FWData.IsTypeFormatIML3Subsystem(this.Type);
        }

        /// <summary>
        /// Single source for the subsystem test; the instance classifiers, FWInfo.GetIm, GetMain
        /// and GetSubSystems all go through it.
        /// </summary>
        public bool IsSubSystem()
        {
            return this.SubSystemFlg;
        }
        #endregion
      
        #region 解析
        /// <summary>
        /// コメント文字列の解析(ONTARIO専用)
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="eOrder"></param>
        /// <returns></returns>
        public static string ParseCommentOntario(string comment, FWData.COMMENT_ORDER_ONTARIO eOrder)
        {
            // Each offset is the sum of the widths of every earlier field, so changing one width
            // constant moves all later fields.
            string szInsertWork = string.Empty;
            int nPosition;
            int nLength;

            switch (eOrder)
            {
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_ALL:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_ALL;
                        break;
                    }
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_SERIES:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_SERIES;
                        break;
                    }
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_MODEL:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_MODEL;
                        break;
                    }
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_REVISION:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES + FWData.COMMENT_SIZE_ONTARIO_MODEL;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_REVISION;
                        break;
                    }
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_DESTINATION:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES + FWData.COMMENT_SIZE_ONTARIO_MODEL + FWData.COMMENT_SIZE_ONTARIO_REVISION;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_DESTINATION;
                        break;
                    }
                // EModel at 12-13 overlaps the magic number and the start of the package number;
                // GetMainVersion reads either EModel or the package fields, chosen by
                // IsTypeConfigMain.
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_EMODEL:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES + FWData.COMMENT_SIZE_ONTARIO_MODEL + FWData.COMMENT_SIZE_ONTARIO_REVISION + FWData.COMMENT_SIZE_ONTARIO_DESTINATION;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_EMODEL;
                        break;
                    }
                // Skips the magic-number character: 4+2+4+2+1 = 13, so a 19-character comment
                // gives characters 13 to 16.
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_PACKAGENUMBER:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES + FWData.COMMENT_SIZE_ONTARIO_MODEL + FWData.COMMENT_SIZE_ONTARIO_REVISION + FWData.COMMENT_SIZE_ONTARIO_DESTINATION + FWData.COMMENT_SIZE_ONTARIO_MAGICNUMBER;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_PACKAGENUMBER;
                        break;
                    }
                // Offset 13 + 4 = 17 with length 2; a comment of 17 characters or fewer gives an
                // empty string, because SubstringMid returns nothing past the end.
                case COMMENT_ORDER_ONTARIO.COMMENT_ORDER_ONTARIO_CUSTOMCODE:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_ONTARIO_SERIES + FWData.COMMENT_SIZE_ONTARIO_MODEL + FWData.COMMENT_SIZE_ONTARIO_REVISION + FWData.COMMENT_SIZE_ONTARIO_DESTINATION + FWData.COMMENT_SIZE_ONTARIO_MAGICNUMBER + FWData.COMMENT_SIZE_ONTARIO_PACKAGENUMBER;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_CUSTOMCODE;
                        break;
                    }
                //計算できない場合
                default:
                    {
                        // Undefined enum values, reachable only by casting an int, get length 0
                        // and so an empty result.
                        nPosition = 0;
                        nLength = 0;
                        break;
                    }
            }

            // All bounds handling is left to SubstringMid; this method never checks the comment's
            // length itself.
            szInsertWork = FWData.SubstringMid(comment, nPosition, nLength);

            return szInsertWork;
        }

        /// <summary>
        /// コメント文字列の解析(IML4専用)
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="eOrder"></param>
        /// <returns></returns>
        public static string ParseCommentIML4(string comment, FWData.COMMENT_ORDER_IML4 eOrder)
        {
            string szInsertWork = string.Empty;
            int nPosition;
            int nLength;

            switch (eOrder)
            {
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_ALL:
                    {
                        nPosition = 0;
                        nLength = IML4_COMMENT_SIZE_ALL;
                        // comment must not be null here, because its Length is read outside
                        // SubstringMid's exception handling; a comment shorter than 19 characters
                        // is returned whole.
                        if (comment.Length < nLength)
                        {
                            nLength = comment.Length;
                        }
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_SERIES:
                    {
                        nPosition = 0;
                        nLength = IML4_COMMENT_SIZE_SERIES;
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_MODEL:
                    {
                        nPosition = 0 + IML4_COMMENT_SIZE_SERIES;
                        nLength = IML4_COMMENT_SIZE_MODEL;
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_REVISION:
                    {
                        nPosition = 0 + IML4_COMMENT_SIZE_SERIES + IML4_COMMENT_SIZE_MODEL;
                        nLength = IML4_COMMENT_SIZE_REVISION;
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_DESTINATION:
                    {
                        nPosition = 0 + IML4_COMMENT_SIZE_SERIES + IML4_COMMENT_SIZE_MODEL + IML4_COMMENT_SIZE_REVISION;
                        nLength = IML4_COMMENT_SIZE_DESTINATION;
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_PACKAGENUMBER:
                    {
                        // The length and the next offset reuse the Ontario package and custom-code
                        // widths, 4 and 2, the same as the IML4 ones, so the package is 13-16 and
                        // the custom code 17-18.
                        nPosition = 0 + IML4_COMMENT_SIZE_SERIES + IML4_COMMENT_SIZE_MODEL + IML4_COMMENT_SIZE_REVISION + IML4_COMMENT_SIZE_DESTINATION + IML4_COMMENT_SIZE_MAGICNUMBER;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_PACKAGENUMBER;
                        break;
                    }
                case COMMENT_ORDER_IML4.COMMENT_ORDER_IML4_CUSTOMCODE:
                    {
                        nPosition = 0 + IML4_COMMENT_SIZE_SERIES + IML4_COMMENT_SIZE_MODEL + IML4_COMMENT_SIZE_REVISION + IML4_COMMENT_SIZE_DESTINATION + IML4_COMMENT_SIZE_MAGICNUMBER + FWData.COMMENT_SIZE_ONTARIO_PACKAGENUMBER;
                        nLength = FWData.COMMENT_SIZE_ONTARIO_CUSTOMCODE;
                        break;
                    }
                //計算できない場合
                default:
                    {
                        nPosition = 0;
                        nLength = 0;
                        break;
                    }
            }

            szInsertWork = FWData.SubstringMid(comment, nPosition, nLength);

            return szInsertWork;
        }

        /// <summary>
        /// Cuts length characters from startIndex, clipping at the end of str. For "ABCDEFG": (2,3)
        /// gives "CDE", (6,4) gives "G", and both (7,2) and (8,1) give "".
        /// </summary>
        private static string SubstringMid(string str, int startIndex, int length)
        {
            string ret = string.Empty;
            try
            {
                // A startIndex equal to Length passes this test and yields an empty string.
                if (str.Length >= startIndex)
                {
                    if ((startIndex + length) <= str.Length)
                    {
                        ret = str.Substring(startIndex, length);
                    }
                    else
                    {
                        // The requested span runs past the end, so the tail from startIndex is
                        // returned instead of throwing.
                        ret = str.Substring(startIndex);
                    }
                }
            }
            catch (Exception)
            {
                // コメント文字列から予期せぬ切り出しを行ったとき
                ret = string.Empty;
            }

            // A null str, or a negative index or length, throws inside the try and ends up as an
            // empty string.
            return ret;
        }

        /// <summary>
        /// コメント文字列の解析(IMX IM 専用)
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="eOrder"></param>
        /// <returns></returns>
        public static string ParseCommentIM(string comment, FWData.COMMENT_ORDER_IM eOrder)
        {
            // This layout has no magic-number gap, so each offset is the plain sum of the earlier
            // widths; ALL still reads up to 32 characters.
            string szInsertWork = string.Empty;
            int nPosition;
            int nLength;

            switch (eOrder)
            {
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_ALL:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_ALL;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_RESOLUTION:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_IM_RESOLUTION;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_MODEL:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_IM_RESOLUTION;
                        nLength = FWData.COMMENT_SIZE_IM_MODEL;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_REVISION:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_IM_RESOLUTION + FWData.COMMENT_SIZE_IM_MODEL;
                        nLength = FWData.COMMENT_SIZE_IM_REVISION;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_SERIES:
                    {
                        // Series is one character at offset 2+2+4 = 8.
                        nPosition = 0 + FWData.COMMENT_SIZE_IM_RESOLUTION + FWData.COMMENT_SIZE_IM_MODEL + FWData.COMMENT_SIZE_IM_REVISION;
                        nLength = FWData.COMMENT_SIZE_IM_SERIES;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_DESTINATION:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_IM_RESOLUTION + FWData.COMMENT_SIZE_IM_MODEL + FWData.COMMENT_SIZE_IM_REVISION + FWData.COMMENT_SIZE_IM_SERIES;
                        nLength = FWData.COMMENT_SIZE_IM_DESTINATION;
                        break;
                    }
                case COMMENT_ORDER_IM.COMMENT_ORDER_IM_EMODEL:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_IM_RESOLUTION + FWData.COMMENT_SIZE_IM_MODEL + FWData.COMMENT_SIZE_IM_REVISION + FWData.COMMENT_SIZE_IM_SERIES + FWData.COMMENT_SIZE_IM_DESTINATION;
                        nLength = FWData.COMMENT_SIZE_IM_EMODEL;
                        break;
                    }
                //計算できない場合
                default:
                    {
                        nPosition = 0;
                        nLength = 0;
                        break;
                    }
            }

            szInsertWork = FWData.SubstringMid(comment, nPosition, nLength);

            return szInsertWork;
        }

        /// <summary>
        /// Splits subsystem version comments into series, model and the long revision tail; ALL
        /// returns up to 32 characters unchanged.
        /// </summary>
        public static string ParseCommentSSVer(string comment, FWData.COMMENT_ORDER_SUBSYSTEM eOrder)
        {
            string szInsertWork = string.Empty;
            int nPosition;
            int nLength;

            switch (eOrder)
            {
                case COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_ALL:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_ALL;
                        break;
                    }
                case COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_SERIES:
                    {
                        nPosition = 0;
                        nLength = FWData.COMMENT_SIZE_SUBSYSTEM_SERIES;
                        break;
                    }
                case COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_MODEL:
                    {
                        nPosition = 0 + FWData.COMMENT_SIZE_SUBSYSTEM_SERIES;
                        nLength = FWData.COMMENT_SIZE_SUBSYSTEM_MODEL;
                        break;
                    }
                case COMMENT_ORDER_SUBSYSTEM.COMMENT_ORDER_SUBSYSTEM_REVISION:
                    {
                        // Revision starts at 6 and asks for 26 characters; a 10-character comment
                        // gives characters 6 to 9 through SubstringMid's clipping.
                        nPosition = 0 + FWData.COMMENT_SIZE_SUBSYSTEM_SERIES + FWData.COMMENT_SIZE_SUBSYSTEM_MODEL;
                        nLength = FWData.COMMENT_SIZE_SUBSYSTEM_REVISION;
                        break;
                    }
                //計算できない場合
                default:
                    {
                        nPosition = 0;
                        nLength = 0;
                        break;
                    }
            }

            szInsertWork = FWData.SubstringMid(comment, nPosition, nLength);

            return szInsertWork;
        }
        #endregion
    }
}
