using System;
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    public class PJLinkCommand
    {
        /// <summary>
        /// この機能の未対応応答文字列
        /// </summary>
        private const string UNDEFINED_COMMAND_RESPONSE = "ERR1";

        /// <summary>
        /// コマンドID
        /// </summary>
        public enum PJLINK_COMMAND_ID : int
        {
            UNKOWN = 0,

            /// <summary>電源状態照会</summary>
            POWOR_INFO,

            /// <summary>電源投入</summary>
            POWER_ON,

            /// <summary>電源遮断</summary>
            POWER_OFF,

            /// <summary>入力切替状態照会</summary>
            INPUT_LIST,

            /// <summary>入力切替状態照会</summary>
            INPUT_INFO,

            /// <summary> 入力切替</summary>
            INPUT,

            /// <summary>AV消音状態照会</summary>
            AVMUTE_INFO,

            /// <summary>AV消音オン</summary>
            AVMUTE_ON,

            /// <summary>AV消音オフ</summary>
            AVMUTE_OFF,

            /// <summary>エラー状態照会</summary>
            STATUS_INFO,

            /// <summary> ランプ点灯時間照会</summary>
            LAMP_INFO,

            /// <summary>プロジェクタ名照会</summary>
            NAME_INFO,

            /// <summary>プロジェクタ製造元名称照会</summary>
            VENDER_INFO,

            /// <summary>プロジェクタ型番照会</summary>
            MODEL_INFO,

            /// <summary>その他の情報照会</summary>
            OTHERS_INFO,

            /// <summary>PJLinkクラス照会</summary>
            PJLINK_CLASS,

            /// <summary> 検索</summary>
            SEARCH,

            /// <summary>SEARCHACKN</summary>
            SEARCHACKN,

            /// <summary>シリアルナンバー照会</summary>
            SERIAL_NUMBER,

            /// <summary>ソフトバージョン照会</summary>
            SOFTWARE_VERSIN
        }

        /// <summary>
        /// 各命令文字列を取得
        /// </summary>
        /// <param name="id"> [i ]各命令IDを指定するパラメータ</param>
        /// <returns>各命令文字列</returns>
        public static string GetPJLinkCommand(PJLINK_COMMAND_ID id)
        {
            string returnCommand = "";
            switch (id)
            {
                case PJLINK_COMMAND_ID.POWOR_INFO:
                    returnCommand = "POWR ?";
                    break;

                case PJLINK_COMMAND_ID.POWER_ON:
                    returnCommand = "POWR 1";
                    break;

                case PJLINK_COMMAND_ID.POWER_OFF:
                    returnCommand = "POWR 0";
                    break;

                case PJLINK_COMMAND_ID.INPUT_LIST:
                    returnCommand = "INST ?";
                    break;

                case PJLINK_COMMAND_ID.INPUT_INFO:
                    returnCommand = "INPT ?";
                    break;

                case PJLINK_COMMAND_ID.INPUT:
                    returnCommand = "";
                    break;

                case PJLINK_COMMAND_ID.AVMUTE_INFO:
                    returnCommand = "AVMT ?";
                    break;

                case PJLINK_COMMAND_ID.AVMUTE_ON:
                    returnCommand = MakeAVMuteStatusCommand(true, true);
                    break;

                case PJLINK_COMMAND_ID.AVMUTE_OFF:
                    returnCommand = MakeAVMuteStatusCommand(false, false);
                    break;

                case PJLINK_COMMAND_ID.STATUS_INFO:
                    returnCommand = "ERST ?";
                    break;

                case PJLINK_COMMAND_ID.LAMP_INFO:
                    returnCommand = "LAMP ?";
                    break;

                case PJLINK_COMMAND_ID.NAME_INFO:
                    returnCommand = "NAME ?";
                    break;

                case PJLINK_COMMAND_ID.VENDER_INFO:
                    returnCommand = "INF1 ?";
                    break;

                case PJLINK_COMMAND_ID.MODEL_INFO:
                    returnCommand = "INF2 ?";
                    break;

                case PJLINK_COMMAND_ID.OTHERS_INFO:
                    returnCommand = "INFO ?";
                    break;

                case PJLINK_COMMAND_ID.PJLINK_CLASS:
                    returnCommand = "CLSS ?";
                    break;

                case PJLINK_COMMAND_ID.SEARCH:
                    returnCommand = "SRCH";
                    break;

                case PJLINK_COMMAND_ID.SEARCHACKN:
                    returnCommand = "ACKN";
                    break;

                case PJLINK_COMMAND_ID.SERIAL_NUMBER:
                    returnCommand = "SNUM ?";
                    break;

                case PJLINK_COMMAND_ID.SOFTWARE_VERSIN:
                    returnCommand = "SVER ?";
                    break;

                default:
                    returnCommand = "";
                    break;
            }

            return returnCommand;
        }

        /// <summary>
        /// 指定された文字列が、AV消音状態設定で成功した際に返される文字列になっているかどうかを判定
        /// </summary>
        /// <param name="param">[i ]チェック対象パラメータ</param>
        /// <param name="avmuteVideo">[ o]映像ミュート状態を格納する参照パラメータ</param>
        /// <param name="avmuteAudio">[ o]音声ミュート状態を格納する参照パラメータ</param>
        /// <returns>[ o]成功すればtrue,失敗すればfalseが返る</returns>
        public static bool CheckParameterAVMute(string param, ref bool avmuteVideo, ref bool avmuteAudio)
        {
            bool tf = false;

            try
            {
                PJLinkStatus.PJLinkErrorCode resultErrorCode = PJLinkStatus.PJLinkErrorCode.UndefinedCommand;
                if (PJLinkStatus.ParseErrorString(param, ref resultErrorCode))
                {
                    return tf;
                }

                // パラメータは2バイトに限る
                if (2 != param.Length)
                {
                    throw new Exception();
                }

                // 各パラメータの文字は数値
                int topNum = int.Parse(param.Substring(0, 1));
                if ((topNum != 1) && (topNum != 2) && (topNum != 3))
                {
                    throw new Exception();
                }
                int tailNum = int.Parse(param.Substring(1, 1));
                if ((tailNum != 0) && (tailNum != 1))
                {
                    throw new Exception();
                }

                // AV消音状態を格納
                if (topNum == 1)
                {
                    if (0 == tailNum)
                    {
                        avmuteVideo = false;
                    }
                    else
                    {
                        avmuteVideo = true;
                    }
                }
                else if (topNum == 2)
                {
                    if (0 == tailNum)
                    {
                        avmuteAudio = false;
                    }
                    else
                    {
                        avmuteAudio = true;
                    }
                }
                else if (topNum == 3)
                {
                    if (0 == tailNum)
                    {
                        avmuteVideo = false;
                        avmuteAudio = false;
                    }
                    else
                    {
                        avmuteVideo = true;
                        avmuteAudio = true;
                    }
                }

                tf = true;
            }
            catch (Exception e)
            {
#if DEBUG
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.StackTrace);
#endif
                tf = false;
            }

            return tf;
        }


        /// <summary>
        /// AV消音状態設定コマンドを生成
        /// </summary>
        /// <param name="avmuteVideo">[i ]映像ミュート状態</param>
        /// <param name="avmuteAudio">[i ]音声ミュート状態</param>
        /// <returns>[o ]生成されたAV消音状態設定コマンド</returns>
        public static string MakeAVMuteStatusCommand(bool avmuteVideo, bool avmuteAudio)
        {
            int param = 0;
            if ((false == avmuteVideo) && (false == avmuteAudio))
            {
                param = 30;
            }
            else if ((avmuteVideo == true) && (avmuteAudio == true))
            {
                param = 31;
            }
            else if ((avmuteVideo == true) && (avmuteAudio == false))
            {
                param = 11;
            }
            else if ((avmuteVideo == false) && (avmuteAudio == true))
            {
                param = 21;
            }

            return string.Format("AVMT {0:00}", param);
        }

        /// <summary>
        /// 入力切替コマンドを生成
        /// </summary>
        /// <param name="param">[i ]入力切替パラメータ</param>
        /// <returns>[o ]生成された入力切替コマンド</returns>
        public static string MakeInputSourceCommand(int pjlinkClass, string param)
        {
            return string.Format("%{0}INPT {1}\x0D", pjlinkClass, param);
        }

        /// <summary>
        /// 命令要求文字列 生成
        /// </summary>
        /// <param name="id">取得対象の命令ID</param>
        /// <param name="classPJLink">対象プロジェクタのPJLinkクラス</param>
        /// <param name="IsConnectionAuth">認証を行っているかどうか</param>
        /// <param name="ConnectionAuthDigest">認証ダイジェスト値</param>
        /// <returns>要求文字列</returns>
        public static string MakeRequestCommand(PJLINK_COMMAND_ID id, int classPJLink, bool IsConnectionAuth, string ConnectionAuthDigest)
        {
            string requestCommand = "";
            string cmd = "";

            cmd = GetPJLinkCommand(id);

            // 認証を行っている場合、パスワードをダイジェスト値を先頭に埋め込む
            if (IsConnectionAuth)
            {
                requestCommand = requestCommand + ConnectionAuthDigest;
            }

            switch (id)
            {
                // PJLinkClass=2 専用命令
                case PJLINK_COMMAND_ID.SEARCH:
                case PJLINK_COMMAND_ID.SEARCHACKN:
                case PJLINK_COMMAND_ID.SERIAL_NUMBER:
                case PJLINK_COMMAND_ID.SOFTWARE_VERSIN:
                    classPJLink = 2;
                    break;

                // PJLinkClass=1 専用命令
                case PJLINK_COMMAND_ID.POWOR_INFO:
                case PJLINK_COMMAND_ID.POWER_ON:
                case PJLINK_COMMAND_ID.POWER_OFF:
                case PJLINK_COMMAND_ID.AVMUTE_INFO:
                case PJLINK_COMMAND_ID.AVMUTE_ON:
                case PJLINK_COMMAND_ID.AVMUTE_OFF:
                case PJLINK_COMMAND_ID.STATUS_INFO:
                case PJLINK_COMMAND_ID.LAMP_INFO:
                case PJLINK_COMMAND_ID.NAME_INFO:
                case PJLINK_COMMAND_ID.VENDER_INFO:
                case PJLINK_COMMAND_ID.MODEL_INFO:
                case PJLINK_COMMAND_ID.OTHERS_INFO:
                case PJLINK_COMMAND_ID.PJLINK_CLASS:
                    classPJLink = 1;
                    break;

                default:
                    break;
            }

            requestCommand = requestCommand + "%" + classPJLink;
            requestCommand = requestCommand + cmd;
            requestCommand = requestCommand + "\x0D";

            return requestCommand;
        }

        /// <summary>
        /// 要求応答文字列をパース
        /// </summary>
        /// <param name="response">応答文字列</param>
        /// <param name="command">パース結果</param>
        /// <returns>true:成功／false:失敗</returns>
        public static bool ParseRequestResponseCommand(string response, ref PJLinkParceRequestCommand command)
        {
            bool tf = false;

            try
            {
                // 値を初期化
                command.Init();

                // 正常レスポンスは、"PJLINK 0\x0D"
                // エラーレスポンスは、"PJLINK ERRX\x0D"
                // (X=1～4,A) それ以外はすべて通信エラーとする
                response = response.Replace("\x0D", "");

                string topString = "%";
                // ヘッダー部分をチェック
                if (response.IndexOf(topString) == 0)
                {
                    response = response.Substring(topString.Length);
                }
                else
                {
                    command.Status.Code = PJLinkStatus.ParseCommand(response);
                    tf = false;
                    return tf;
                }

                string strPJLinkClass = response.Substring(0, 1);
                int pjlinkClass = 0;

                if (int.TryParse(strPJLinkClass, out pjlinkClass))
                {
                    response = response.Substring(1);
                }
                else
                {
                    throw new Exception();

                }

                string strCommand = response.Substring(0, 4);
                response = response.Substring(strCommand.Length);

                if (0 == response.Length)
                {
                    // パラメータが空ならここで終わり
                    return false;
                }

                // コマンドとパラメータを区切る'='のチェック
                if (response.Substring(0, 1) == "=")
                {
                    response = response.Substring(1);
                }
                else
                {
                    throw new Exception();
                }

                command.Class = pjlinkClass;
                command.Command = strCommand;
                command.Param = response;

                // パラメータにエラーがあるか調べる
                PJLinkStatus.PJLinkErrorCode errorCode = PJLinkStatus.PJLinkErrorCode.UndefinedCommand;
                if (PJLinkStatus.ParseErrorString(response, ref errorCode))
                {
                    command.Status.Code = errorCode;
                }

                // ここまでくれば大丈夫
                tf = true;
            }
            catch (Exception e)
            {
#if DEBUG
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.StackTrace);
#endif
                tf = false;

                command.Status.Code = PJLinkStatus.ParseCommand(response);
            }

            return tf;
        }

        /// <summary>
        /// PJLink認証結果文字列をパース
        /// </summary>
        /// <param name="response">レスポンス文字列</param>
        /// <param name="authentication">認証パース結果</param>
        /// <returns>パース結果</returns>
        public static bool ParseConnectResponseCommand(string response, ref PJLinkAuthentication authentication)
        {
            bool tf = false;

            try
            {
                // 正常レスポンスは、"PJLINK %(0,1) RANDOMSTING\x0D"
                // （RANDOMSTING=0～FFFFFF 最大8文字）
                // エラーレスポンスは、"PJLINK ERRXX\x0Dは処理対象外で
                // (X=1～4,A) それ以外はすべて通信エラーとする

                string topString = "PJLINK ";
                // ヘッダー部分をチェック
                if (response.IndexOf(topString) == 0)
                {
                    response = response.Substring(topString.Length);
                }
                else
                {
                    throw new Exception("");
                }

                string authenticationKind = response.Substring(0, 1);

                int authe = 0;

                if (int.TryParse(authenticationKind, out authe))
                {
                    if (authe == 0)
                    {
                        // 認証なしの認証結果文字列 フォーマットのとおり確認
                        topString = authenticationKind;
                        response = response.Substring(topString.Length);
                        if (0 < response.Length)
                        {
                            throw new Exception("");
                        }

                        authentication.IsAuthentication = false;
                        authentication.RandomNumber = "";

                        // ここまでくれば確認終了
                        tf = true;
                    }
                    else if (authe == 1)
                    {
                        // 認証ありの認証結果文字列 フォーマットのとおり確認
                        topString = authenticationKind + " ";
                        response = response.Substring(topString.Length);

                        string randum = response;
                        int hex = 0;

                        // 乱数値で指定されているのは16進数のこと
                        if (!int.TryParse(randum, System.Globalization.NumberStyles.HexNumber, null, out hex))
                        {
                            throw new Exception("");
                        }

                        authentication.IsAuthentication = true;
                        authentication.RandomNumber = randum;

                        // ここまでくれば確認終了
                        tf = true;
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch
            {
                tf = false;
            }

            return tf;
        }

        /// <summary>
        /// 入力切替リストの文字列をパースする
        /// </summary>
        /// <param name="data">入力切替文字列</param>
        /// <param name="resultParceData">パース結果</param>
        /// <returns>true:成功、false:失敗</returns>
        public static bool ParseInputSource(int targetPJLinkClass, string data, ref PJLinkInputSource resultParceData)
        {
            bool tf = false;

            try
            {
                // 値を初期化
                resultParceData.Init();

                // エラーならここで終わり
                PJLinkStatus.PJLinkErrorCode errorCode = PJLinkStatus.PJLinkErrorCode.UndefinedCommand;
                if (PJLinkStatus.ParseErrorString(data, ref errorCode))
                {
                    return tf;
                }

                // 入力文字列は2バイトに限る
                if (data.Length != 2)
                {
                    throw new Exception();
                }

                // 最初の1バイトは入力端子の判定
                char type = data[0];

                // 次の１バイトは入力端子の番号
                char num = data[1];

                switch (type)
                {
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                        if ('1' <= num && num <= '9')
                        {
                            tf = true;
                            resultParceData.kind = PJLinkInputSource.Parse(type);
                            resultParceData.source = num.ToString();
                        }
                        else if ('A' <= num && num <= 'Z' && targetPJLinkClass >= 2)
                        {
                            // PJLinkクラス2対象
                            tf = true;
                            resultParceData.kind = PJLinkInputSource.Parse(type);
                            resultParceData.source = num.ToString();
                        }
                        break;

                    case '6':
                        if (targetPJLinkClass < 2)
                        {
                            throw new Exception();
                        }

                        if ('1' <= num && num <= '9')
                        {
                            tf = true;
                            resultParceData.kind = PJLinkInputSource.Parse(type);
                            resultParceData.source = num.ToString();
                        }
                        else if ('A' <= num && num <= 'Z')
                        {
                            tf = true;
                            resultParceData.kind = PJLinkInputSource.Parse(type);
                            resultParceData.source = num.ToString();
                        }
                        break;

                    default:
                        tf = false;
                        break;
                }

                // ここまでくれば大丈夫
                return tf;
            }
            catch (Exception e)
            {
#if DEBUG
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.StackTrace);
#endif
                tf = false;
            }

            return tf;
        }

        /// <summary>
        /// ランプ点灯時間応答文字列パース
        /// </summary>
        /// <param name="data">ランプ点灯時間文字列</param>
        /// <param name="resultParceData">[o ] パース結果</param>
        /// <returns>true:成功、false:失敗</returns>
        public static bool ParseLightSource(string data, ref List<int> resultParceData)
        {
            bool tf = false;

            try
            {
                // データは スペース区切りで点灯時間と状態が格納されている
                string[] sourceElement = data.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // 要素数が奇数の場合、バグとする
                if ((sourceElement.Length % 2) != 0)
                {
                    return false;
                }

                // 2個で1要素のため要素数を半分にする
                int directoryNum = sourceElement.Length / 2;

                // 要素数の確認
                if ((directoryNum < 1) || (8 < directoryNum))
                {
                    return false;
                }

                for (int vecNum = 0; vecNum < directoryNum; vecNum++)
                {
                    // 点灯時間
                    int lampTime = 0;
                    string strLampTime = sourceElement[vecNum * 2];

                    // 状態
                    string strLampStatus = sourceElement[(vecNum * 2) + 1];

                    if (strLampTime.Length > 5 || strLampTime.Length <= 0)
                    {
                        // 6桁以上 または空 の場合は対象外
                        continue;
                    }

                    // 点灯時間は数値にしか変換できない
                    bool original = int.TryParse(strLampTime, out lampTime);
                    if (!original)
                    {
                        continue;
                    }

                    // 状態は1文字に限る
                    if (strLampStatus.Length != 1)
                    {
                        continue;
                    }

                    // 状態は省いて、点灯時間のみ結果配列に格納
                    resultParceData.Add(lampTime);
                }
                // ここまでくれば大丈夫
                tf = true;
            }
            catch (Exception e)
            {
#if DEBUG
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.StackTrace);
#endif
                // 失敗したらいったん全部消しておく
                resultParceData.Clear();
            }

            return tf;
        }
    }
}
