/*
 * Keeps one PJLink result code and converts between that code and the reply text a projector
 * sends. ErrorString maps a code to "OK", "ERR1" to "ERR4" or "ERRA", ParseErrorString maps such a
 * string back to its code, and ParseCommand reads a connection reply that begins with "PJLINK ".
 * The setter methods only overwrite Code, and the instance ErrorString reads whatever Code
 * currently holds. ParseErrorString steps through the enum in order, so it relies on the values
 * from Success up to _MAX being contiguous and on each value having its own string.
 */
namespace GaldaLix.Model.Communication.Projector.PJLink
{
    public class PJLinkStatus
    {       
        /// <summary>
        /// エラー状態
        /// </summary> 
        public PJLinkErrorCode Code;

        /// <summary>
        /// ステータスフラグにSUCCESSを設定
        /// </summary> 
        public void SetErrorSuccess()
        {
            Code = PJLinkErrorCode.Success;
        }

        /// <summary>
        /// ステータスフラグにERR1を設定
        /// </summary> 
        public void SetErrorUndefinedCommand()
        {
            Code = PJLinkErrorCode.UndefinedCommand;
        }

        /// <summary>
        /// ステータスフラグにERR2を設定
        /// </summary> 
        public void SetErrorParamError()
        {
            Code = PJLinkErrorCode.ParamError;
        }

        /// <summary>
        /// ステータスフラグにERR3を設定
        /// </summary> 
        public void SetErrorNotAccept()
        {
            Code = PJLinkErrorCode.NotAccept;
        }

        /// <summary>
        /// ステータスフラグにERR4を設定
        /// </summary> 
        public void SetErrorInternalAbnormality()
        {
            Code = PJLinkErrorCode.InternalAbnormality;
        }

        /// <summary>
        /// ステータスフラグにERRAを設定
        /// </summary> 
        public void SetErrorAuthentication()
        {
            Code = PJLinkErrorCode.AuthenticationError;
        }

        /// <summary>
        /// エラー文字列獲得
        /// </summary>
        /// <returns>エラー文字列</returns>
        public string ErrorString()
        {
            // Delegates to the static overload, so both forms return the same text for a given
            // code.
            return ErrorString(this.Code);
        }

        /// <summary>
        /// 指定されたCodeの文字列を獲得
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <returns>指定されたCodeの文字列</returns>
        public static string ErrorString(PJLinkErrorCode code)
        {
            string returnStr = "";
            switch (code)
            {
                case PJLinkErrorCode.Success:
                    returnStr = "OK";
                    break;

                case PJLinkErrorCode.UndefinedCommand:
                    returnStr = "ERR1";
                    break;

                case PJLinkErrorCode.ParamError:
                    returnStr = "ERR2";
                    break;

                case PJLinkErrorCode.NotAccept:
                    returnStr = "ERR3";
                    break;

                case PJLinkErrorCode.InternalAbnormality:
                    returnStr = "ERR4";
                    break;

                case PJLinkErrorCode.AuthenticationError:
                    returnStr = "ERRA";
                    break;

                // _MAX and any integer cast to the enum outside the named values map to an empty
                // string.
                default:
                    returnStr = "";
                    break;
            }

            return returnStr;
        }

        /// <summary>
        /// PJLinkのエラー応答文字列であるかチェック
        /// </summary>
        /// <param name="response">応答文字列</param>
        /// <param name="resultErrorCode">[o ] Errorcode enum</param>
        /// <returns>true:応答はPJLinkエラーメッセージ／false:応答はPJLinkエラーメッセージではない</returns>
        public static bool ParseErrorString(string response, ref PJLinkErrorCode resultErrorCode)
        {
            bool tf = false;

            // Set before the search, so a false return always leaves UndefinedCommand in the
            // caller's variable, whatever value was passed in.
            resultErrorCode = PJLinkErrorCode.UndefinedCommand;
            // Exact comparison against each code's string from Success up to, but not including,
            // _MAX. For example, "ERR3" fails against "OK", "ERR1" and "ERR2", then matches
            // NotAccept and stops. "OK" also matches and returns true with Success.
            for (PJLinkErrorCode index = PJLinkErrorCode.Success; index < PJLinkErrorCode._MAX; ++index)
            {
                if (response.Equals(ErrorString(index)))
                {
                    tf = true;
                    resultErrorCode = index;
                    break;
                }
            }

            return tf;
        }

        /// <summary>
        /// 指定された文字列が、この命令の返り値として返される文字列になっているかどうかを判定
        /// </summary>
        /// <param name="response">[i]応答</param>
        /// <returns>判定結果</returns>
        public static PJLinkErrorCode ParseCommand(string response)
        {
            PJLinkErrorCode code = PJLinkErrorCode.UndefinedCommand;

            try
            {
                // 正常レスポンスは、"PJLINK 0\x0D"
                // エラーレスポンスは、"PJLINK ERRX\x0D"
                // (X=1～4,A) それ以外はすべて通信エラーとする
                response = response.Replace("\x0D", "");

                // Carriage returns were removed anywhere in the string, so "PJLINK ERRA\r" is now
                // compared as "PJLINK ERRA".
                string naviString = "PJLINK ";
                // ヘッダー部分をチェック
                if (response.IndexOf(naviString) == 0)
                {
                    response = response.Substring(naviString.Length);
                }
                else
                {
                    // A reply without the header at position zero, such as "%1POWR=0", gives the
                    // same code as an unrecognised reply.
                    return PJLinkErrorCode.UndefinedCommand;
                }

                // A bare "0" is checked here because ParseErrorString has no entry for it and
                // would leave UndefinedCommand.
                if (response.Equals("0"))
                {
                    return PJLinkErrorCode.Success;
                }

                // The return value is ignored. On no match, code stays UndefinedCommand because
                // ParseErrorString resets it, so "PJLINK 1 0a1b" gives UndefinedCommand while
                // "PJLINK ERR2" gives ParamError.
                PJLinkStatus.ParseErrorString(response, ref code);
            }
            catch (System.Exception)
            {
                // Reached when the Replace call throws, for example on a null response.
                code = PJLinkErrorCode.UndefinedCommand;
            }

            return code;
        }

        /// <summary>
        /// PJLink をコマンドと応答文字列から結果と理由を獲得
        /// </summary>
        public enum PJLinkErrorCode
        {
            // ↑優先度順
            /// <summary>成功</summary> 
            Success = 0,

            /// <summary>定義されていないコマンド</summary> 
            UndefinedCommand,

            /// <summary>パラメータエラー</summary>
            ParamError,

            /// <summary>ExecutionError / 機能が使えない場合に発生するエラー</summary> 
            NotAccept,

            /// <summary>プロジェクタ内のネットワークに何らかの問題があり動作が不定</summary> 
            InternalAbnormality,

            /// <summary>認証エラー</summary>
            AuthenticationError,

            // ======
            _MAX = AuthenticationError + 1
        }
    }
}
