/*
 * Converts the application's LanguageID values into culture names, date-time formats and text
 * direction, and turns numeric language codes into LanguageID. LanguageIdentifier holds the main
 * table, and GetDateTimeFormat passes its culture name to CultureInfo. CheckLanguageID lets
 * callers force a value into range first. Unknown input falls back to English, or to the current
 * culture for date formats, instead of throwing.
 */
using System;
using System.Windows;

namespace GaldaLix.Common
{
    public class Localize
    {
        /// <summary>
        /// Members are numbered from 0 in declaration order, so English is 0 and Hebrew is 33, and
        /// _Max equals the member count (34), used as the exclusive upper bound. A new language
        /// belongs just before _Max, with matching cases in the switch methods below; inserting one
        /// anywhere else renumbers every later member.
        /// </summary>
        public enum LanguageID
        {
            English = 0,  // 0
            Japanese,     // 1
            French,       // 2
            German,       // 3
            Italian,
            Spanish,
            Portuguese,
            Chinese,
            Korean,
            TraditionalChinese,
            Dutch,
            Danish,
            Polish,
            Hungarian,
            Czech,
            Romanian,
            Slovenian,
            Norwegian,
            Swedish,
            Finnish,
            Russian,
            Ukrainian,
            Greek,
            Turkish,      // 23
            Arabic,
            Catalan,
            Thai,
            Indonesia,
            Croatia,
            Slovakian,
            Bulgarian,
            Malaysia,
            Vietnam,
            Hebrew,
            _Max
        }

        /// <summary>
        /// Replaces any value outside 0..33 with English; example: (LanguageID)40 and _Max itself
        /// both become English, while Turkish (23) is kept.
        /// </summary>
        public static LanguageID CheckLanguageID(LanguageID id)
        {
            if ((int)id < 0 || (int)id >= (int)LanguageID._Max)
                id = LanguageID.English;

            return id;
        }

        /// <summary>
        /// Returns the DateTimeFormat of the culture named by LanguageIdentifier; if
        /// CultureInfo.GetCultureInfo throws for that name, the current culture's format is
        /// returned instead, so the result is not null.
        /// </summary>
        public static System.Globalization.DateTimeFormatInfo GetDateTimeFormat(LanguageID id)
        {
            System.Globalization.DateTimeFormatInfo ret = null;
            try
            {
                ret = System.Globalization.CultureInfo.GetCultureInfo(LanguageIdentifier(id)).DateTimeFormat;
            }
            catch (Exception)
            {
                ret = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            }

            return ret;
        }

        /// <summary>
        /// Most entries are specific language-region names, while the two Chinese entries and
        /// Hebrew use neutral names; the letter case differs between entries, which culture lookup
        /// ignores.
        /// </summary>
        public static string LanguageIdentifier(LanguageID id)
        {
            string ret = "";
            switch (id)
            {
                case LanguageID.English: ret = "EN-US"; break;
                case LanguageID.Japanese: ret = "JA-JP"; break;
                case LanguageID.French: ret = "fr-FR"; break;
                case LanguageID.German: ret = "de-DE"; break;
                case LanguageID.Italian: ret = "it-IT"; break;
                case LanguageID.Spanish: ret = "es-ES"; break;
                case LanguageID.Portuguese: ret = "pt-PT"; break;
                case LanguageID.Chinese: ret = "zh-Hans"; break;
                case LanguageID.Korean: ret = "ko-KR"; break;
                case LanguageID.TraditionalChinese: ret = "zh-Hant"; break;
                case LanguageID.Dutch: ret = "nl-NL"; break;
                case LanguageID.Danish: ret = "da-DK"; break;
                case LanguageID.Polish: ret = "pl-PL"; break;
                case LanguageID.Hungarian: ret = "hu-HU"; break;
                case LanguageID.Czech: ret = "cs-CZ"; break;
                case LanguageID.Romanian: ret = "ro-RO"; break;
                case LanguageID.Slovenian: ret = "sl-SI"; break;
                case LanguageID.Norwegian: ret = "nb-NO"; break;                // ノルウェー語（ブークモール、ノルウェー）"
                case LanguageID.Swedish: ret = "sv-SE"; break;
                case LanguageID.Finnish: ret = "fi-FI"; break;
                case LanguageID.Russian: ret = "ru-RU"; break;
                case LanguageID.Ukrainian: ret = "uk-UA"; break;
                case LanguageID.Greek: ret = "el-GR"; break;
                case LanguageID.Turkish: ret = "tr-TR"; break;
                case LanguageID.Arabic: ret = "AR-AE"; break;
                case LanguageID.Catalan: ret = "ca-ES"; break;
                case LanguageID.Thai: ret = "th-TH"; break;
                case LanguageID.Indonesia: ret = "id-ID"; break;
                case LanguageID.Croatia: ret = "hr-HR"; break;
                case LanguageID.Slovakian: ret = "sk-SK"; break;
                case LanguageID.Bulgarian: ret = "bg-BG"; break;
                case LanguageID.Malaysia: ret = "ms-MY"; break;
                case LanguageID.Vietnam: ret = "vi-VN"; break;
                case LanguageID.Hebrew: ret = "he"; break;
                // Covers _Max and any value outside the enum.
                default: ret = "EN-US"; break;
            }

            return ret;
        }

        /// <summary>
        /// Maps a numeric language code to LanguageID by exact match; example: 1041 gives Japanese,
        /// 2052 gives Chinese, and a code with no case, such as 0, gives English.
        /// </summary>
        public static LanguageID ParseUnInstallLanguID(int langID)
        {
            LanguageID ret = LanguageID.English;
            switch (langID)
            {

                case 1041: ret = LanguageID.Japanese; break;
                case 1033: ret = LanguageID.English; break;
                case 1036: ret = LanguageID.French; break;
                case 1031: ret = LanguageID.German; break;
                case 1040: ret = LanguageID.Italian; break;
                case 1034: ret = LanguageID.Spanish; break;
                case 1046: ret = LanguageID.Portuguese; break;
                case 1042: ret = LanguageID.Korean; break;
                case 2052: ret = LanguageID.Chinese; break;
                case 1028: ret = LanguageID.TraditionalChinese; break;
                case 1043: ret = LanguageID.Dutch; break;
                case 1030: ret = LanguageID.Danish; break;
                case 1045: ret = LanguageID.Polish; break;
                case 1038: ret = LanguageID.Hungarian; break;
                case 1029: ret = LanguageID.Czech; break;
                case 1060: ret = LanguageID.Slovenian; break;
                case 1044: ret = LanguageID.Norwegian; break; //Norwegian (Bokmál) ノルウェー語、ノルウェー
                case 1053: ret = LanguageID.Swedish; break;
                case 1035: ret = LanguageID.Finnish; break;
                case 1049: ret = LanguageID.Russian; break;
                case 1032: ret = LanguageID.Greek; break;
                case 1055: ret = LanguageID.Turkish; break;
                case 1027: ret = LanguageID.Catalan; break;
                case 1054: ret = LanguageID.Thai; break;
                case 1057: ret = LanguageID.Indonesia; break;
                case 1050: ret = LanguageID.Croatia; break;
                case 1051: ret = LanguageID.Slovakian; break;
                case 1048: ret = LanguageID.Romanian; break;
                case 1058: ret = LanguageID.Ukrainian; break;
                case 14337: ret = LanguageID.Arabic; break;
                case 1026: ret = LanguageID.Bulgarian; break;
                case 1086: ret = LanguageID.Malaysia; break;
                case 1066: ret = LanguageID.Vietnam; break;
                case 1037: ret = LanguageID.Hebrew; break;
                default: ret = LanguageID.English; break;
            }
            return ret;
        }

        /// <summary>
        /// Only Arabic and Hebrew are right-to-left; every other value, including out-of-range
        /// ones, is left-to-right.
        /// </summary>
        public static System.Windows.FlowDirection LanguageFlowDirection(LanguageID id)
        {
            var ret = System.Windows.FlowDirection.LeftToRight;
            if (id == LanguageID.Arabic || id == LanguageID.Hebrew)
                ret = System.Windows.FlowDirection.RightToLeft;
            else
                ret = System.Windows.FlowDirection.LeftToRight;

            return ret;
        }
    }
}
