/*
 * Maps an application LanguageID to two string identifiers: a language-region locale from
 * ConvertAgentLocale and a short uppercase code from ConvertAgentLanguage. Both tables cover the
 * same languages and fall back to English for any other value. A private helper rewrites five
 * control characters in a string as backslash escapes.
 */
using static GaldaLix.Common.Localize;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>アップデートWEBサーバー通信クラス</summary>
    public class UpdateWebServer
    {
        #region 共通処理

        /// <summary>
        /// エージェントロケールに変換
        /// </summary>
        /// <param name="id">言語ID</param>
        /// <returns>エージェントロケール</returns>
        public static string ConvertAgentLocale(LanguageID id)
        {
            // This empty initial value is never returned, because every path through the switch,
            // the default included, assigns ret.
            string ret = "";
            // Each case assigns one fixed string and reads no other state, so the result depends
            // only on id.
            switch (id)
            {
                // Each result is a lower-case language subtag, a hyphen and an upper-case region
                // subtag, the shape of a .NET culture name; Japanese gives "ja-JP".
                case LanguageID.Japanese:
                    ret = "ja-JP";
                    break;
                case LanguageID.English:
                    ret = "en-US";
                    break;
                case LanguageID.French:
                    ret = "fr-FR";
                    break;
                case LanguageID.German:
                    ret = "de-DE";
                    break;
                case LanguageID.Italian:
                    ret = "it-IT";
                    break;
                case LanguageID.Spanish:
                    ret = "es-ES";
                    break;
                case LanguageID.Portuguese:
                    ret = "pt-PT";
                    break;
                case LanguageID.Chinese:
                    ret = "zh-CN";
                    break;
                case LanguageID.TraditionalChinese:
                    ret = "zh-CN";
                    break;
                case LanguageID.Korean:
                    ret = "ko-KR";
                    break;
                case LanguageID.Dutch:
                    ret = "nl-NL";
                    break;
                case LanguageID.Danish:
                    ret = "da-DK";
                    break;
                case LanguageID.Polish:
                    ret = "pl-PL";
                    break;
                case LanguageID.Hungarian:
                    ret = "hu-HU";
                    break;
                case LanguageID.Czech:
                    ret = "cs-CZ";
                    break;
                case LanguageID.Romanian:
                    ret = "ro-RO";
                    break;
                case LanguageID.Slovenian:
                    ret = "sl-SI";
                    break;
                case LanguageID.Norwegian:
                    ret = "nb-NO";
                    break;
                case LanguageID.Swedish:
                    ret = "sv-SE";
                    break;
                case LanguageID.Finnish:
                    ret = "fi-FI";
                    break;
                case LanguageID.Russian:
                    ret = "ru-RU";
                    break;
                case LanguageID.Ukrainian:
                    ret = "uk-UA";
                    break;
                case LanguageID.Greek:
                    ret = "el-GR";
                    break;
                case LanguageID.Turkish:
                    ret = "tr-TR";
                    break;
                case LanguageID.Arabic:
                    ret = "ar-AE";
                    break;
                case LanguageID.Catalan:
                    ret = "ca-ES";
                    break;
                case LanguageID.Thai:
                    ret = "th-TH";
                    break;
                case LanguageID.Indonesia:
                    ret = "id-ID";
                    break;
                case LanguageID.Croatia:
                    ret = "hr-HR";
                    break;
                case LanguageID.Slovakian:
                    ret = "sk-SK";
                    break;
                case LanguageID.Bulgarian:
                    ret = "bg-BG";
                    break;
                case LanguageID.Malaysia:
                    ret = "ms-MY";
                    break;
                case LanguageID.Vietnam:
                    ret = "vi-VN";
                    break;
                case LanguageID.Hebrew:
                    ret = "he-IL";
                    break;
                // Any LanguageID without its own case, including a member added to the enum later,
                // maps to "en-US" rather than failing.
                default:
                    ret = "en-US";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// エージェント言語に変換
        /// </summary>
        /// <param name="id">言語ID</param>
        /// <returns>エージェント言語</returns>
        public static string ConvertAgentLanguage(LanguageID id)
        {
            string ret = "";
            switch (id)
            {
                // Most codes are the language part of ConvertAgentLocale's result in upper case,
                // as Japanese gives "JA" from "ja-JP". Chinese and Norwegian break that pattern,
                // giving "C2" and "NN" against "zh-CN" and "nb-NO". Neither table can therefore be
                // derived from the other, and both must be edited together when a language is
                // added.
                case LanguageID.Japanese:
                    ret = "JA";
                    break;
                case LanguageID.English:
                    ret = "EN";
                    break;
                case LanguageID.French:
                    ret = "FR";
                    break;
                case LanguageID.German:
                    ret = "DE";
                    break;
                case LanguageID.Italian:
                    ret = "IT";
                    break;
                case LanguageID.Spanish:
                    ret = "ES";
                    break;
                case LanguageID.Portuguese:
                    ret = "PT";
                    break;
                case LanguageID.Chinese:
                    ret = "C2";
                    break;
                case LanguageID.TraditionalChinese:
                    ret = "ZH";
                    break;
                case LanguageID.Korean:
                    ret = "KO";
                    break;
                case LanguageID.Dutch:
                    ret = "NL";
                    break;
                case LanguageID.Danish:
                    ret = "DA";
                    break;
                case LanguageID.Polish:
                    ret = "PL";
                    break;
                case LanguageID.Hungarian:
                    ret = "HU";
                    break;
                case LanguageID.Czech:
                    ret = "CS";
                    break;
                case LanguageID.Romanian:
                    ret = "RO";
                    break;
                case LanguageID.Slovenian:
                    ret = "SL";
                    break;
                case LanguageID.Norwegian:
                    ret = "NN";
                    break;
                case LanguageID.Swedish:
                    ret = "SV";
                    break;
                case LanguageID.Finnish:
                    ret = "FI";
                    break;
                case LanguageID.Russian:
                    ret = "RU";
                    break;
                case LanguageID.Ukrainian:
                    ret = "UK";
                    break;
                case LanguageID.Greek:
                    ret = "EL";
                    break;
                case LanguageID.Turkish:
                    ret = "TR";
                    break;
                case LanguageID.Arabic:
                    ret = "AR";
                    break;
                case LanguageID.Catalan:
                    ret = "CA";
                    break;
                case LanguageID.Thai:
                    ret = "TH";
                    break;
                case LanguageID.Indonesia:
                    ret = "ID";
                    break;
                case LanguageID.Croatia:
                    ret = "HR";
                    break;
                case LanguageID.Slovakian:
                    ret = "SK";
                    break;
                case LanguageID.Bulgarian:
                    ret = "BG";
                    break;
                case LanguageID.Malaysia:
                    ret = "MS";
                    break;
                case LanguageID.Vietnam:
                    ret = "VI";
                    break;
                case LanguageID.Hebrew:
                    ret = "HE";
                    break;
                // Unlisted values give "EN", matching the "en-US" fallback in ConvertAgentLocale.
                default:
                    ret = "EN";
                    break;
            }

            return ret;
        }

        /// <summary>NGワードのエスケープ処理を行います。</summary>
        /// <param name="prohibitedCharacters">NGワードリスト</param>
        private static void ConvertProhibitedCharacters(ref string prohibitedCharacters)
        {
            // NGワードのエスケープ処理を行い、出力情報を置き換えます。
            prohibitedCharacters = prohibitedCharacters.Replace("\b", "\\b");
            // Each Replace swaps one control character for a backslash and a letter, the escapes
            // JSON uses for these characters. For example, a string holding a, tab, b becomes the
            // four characters a, backslash, t, b.
            prohibitedCharacters = prohibitedCharacters.Replace("\f", "\\f");
            // Only backspace, form feed, line feed, carriage return and tab are rewritten; every
            // other character, an existing backslash included, passes through unchanged. A null
            // string throws NullReferenceException on the first Replace.
            prohibitedCharacters = prohibitedCharacters.Replace("\n", "\\n");
            // The order of the five replacements does not matter, since none of them produces a
            // character that another one searches for.
            prohibitedCharacters = prohibitedCharacters.Replace("\r", "\\r");
            prohibitedCharacters = prohibitedCharacters.Replace("\t", "\\t");

            // The escaped text reaches the caller only through the ref parameter, which now refers
            // to the new string; the method itself returns nothing.
            return;
        }

        #endregion

    }
}
