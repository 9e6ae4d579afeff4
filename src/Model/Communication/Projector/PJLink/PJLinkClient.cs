/*
 * PJLink transport (TCP 4352). Connect opens the connection and reads the greeting
 * "PJLINK 0" (no password) or "PJLINK 1 <random>" (class 1 authentication); with authentication
 * the digest, MD5 of random + password in lower-case hex, is put before the first command.
 * Connect sends that first command (CLSS ?) itself, so a wrong password shows as PJLinkErrorAuth
 * ("PJLINK ERRA") and the class is known before the batch. One connection serves one batch of commands; Disconnect closes it.
 */
using System;
using System.Net;
using System.Threading;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;

namespace GaldaLix.Model.Communication.Projector.PJLink
{
    public class PJLinkClient : ProjectorClientBase
    {
        /// <summary>
        /// PJLink エラーコード(共通エラーコード + 2000～ PJLink 特有のコード)
        /// </summary>
        public enum ErrorCodePJLink
        {
            Success = 0,            //成功
            Timeout = 1,            //タイムアウト
            ErrorNetwork = 2,       //ネットワークエラー
            ErrorNetworkProtcol = 3,//ネットワークプロトコルエラー
            ErrorNetworkAuth = 4,   //ネットワーク認証エラー
            ErrorArgument = 5,      //引数エラー

            ReservePJLink = 2000,
            PJLinkError = 2001,     //PJLinkプロトコルエラー
            PJLinkErrorAuth = 2002, //"PJLINK ERRA" 認証エラー
        }

        /// <summary>PJLinkポート番号</summary>
        public const int PJLinkPort = 4352;

        public string MonitorPassword = string.Empty;

        /// <summary>PJLinkクラス(CLSS?の応答)</summary>
        public int PJLinkClass { get; private set; }

        /// <summary>接続時の認証情報</summary>
        private PJLinkAuthentication Authentication = new PJLinkAuthentication();

        public PJLinkClient(IPAddress address, string password)
            : base(ProjectorProtocol.PJLink, address, PJLinkPort)
        {
            MonitorPassword = password ?? string.Empty;
            PJLinkClass = 1;
        }

        /// <summary>
        /// 接続(挨拶文字列の受信と認証)
        /// </summary>
        public ErrorCodePJLink Connect(CancellationToken token)
        {
            ErrorCodePJLink Error = ErrorCodePJLink.Success;
            Authentication = new PJLinkAuthentication();
            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodePJLink.ErrorNetwork;
                    throw new Exception();
                }

                string greeting = string.Empty;
                if (ErrorCodePJLink.Success != this.RecvLine(ref greeting))
                {
                    Error = ErrorCodePJLink.ErrorNetwork;
                    throw new Exception();
                }
                greeting = greeting.Replace("\x0D", "");

                if (!PJLinkCommand.ParseConnectResponseCommand(greeting, ref Authentication))
                {
                    Error = (PJLinkStatus.ParseCommand(greeting) == PJLinkStatus.PJLinkErrorCode.AuthenticationError)
                        ? ErrorCodePJLink.PJLinkErrorAuth : ErrorCodePJLink.PJLinkError;
                    throw new Exception();
                }

                if (Authentication.IsAuthentication)
                {
                    string digest;
                    if (!Tools.HushMethodMD5(Authentication.RandomNumber + MonitorPassword, out digest))
                    {
                        Error = ErrorCodePJLink.PJLinkErrorAuth;
                        throw new Exception();
                    }
                    Authentication.Digest = digest;
                }

                // クラス照会(認証ありの場合は認証結果もこの応答で分かる)
                PJLinkParceRequestCommand result = new PJLinkParceRequestCommand();
                Error = this.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.PJLINK_CLASS, ref result, false);
                if (Error != ErrorCodePJLink.Success)
                {
                    throw new Exception();
                }
                int pjlinkClass;
                if (int.TryParse(result.Param, out pjlinkClass))
                {
                    PJLinkClass = pjlinkClass;
                }
                Authentication.IsAuthenticationSuccess = true;
            }
            catch
            {
            }
            finally
            {
                if (Error != ErrorCodePJLink.Success)
                {
                    this.DisconnectTCP();
                }
            }
            return Error;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public void Disconnect()
        {
            this.DisconnectTCP();
        }

        /// <summary>
        /// コマンドIDで命令を送信し応答をパースする
        /// </summary>
        /// <param name="id">命令ID</param>
        /// <param name="result">応答パース結果</param>
        /// <param name="isConnect">true:この命令のために接続・切断する</param>
        public ErrorCodePJLink SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID id, ref PJLinkParceRequestCommand result, bool isConnect)
        {
            if (isConnect)
            {
                ErrorCodePJLink connectResult = this.Connect(new CancellationTokenSource(ConnectTimeout).Token);
                if (connectResult != ErrorCodePJLink.Success)
                {
                    return connectResult;
                }
            }
            try
            {
                return this.PJLinkRequest(PJLinkCommand.MakeRequestCommand(id, this.PJLinkClass, this.IsDigestPending, Authentication.Digest), ref result);
            }
            finally
            {
                if (isConnect)
                {
                    this.Disconnect();
                }
            }
        }

        /// <summary>
        /// 命令文字列("%1INPT 31\r"など)を送信し応答をパースする
        /// </summary>
        public ErrorCodePJLink SendPJLinkCommand(string command, ref PJLinkParceRequestCommand result)
        {
            // 認証ダイジェストは接続後最初の命令にだけ付ける
            if (this.IsDigestPending && !command.StartsWith(Authentication.Digest))
            {
                command = Authentication.Digest + command;
            }
            return this.PJLinkRequest(command, ref result);
        }

        /// <summary>
        /// 1命令の送信と応答(CRまで)の受信・パース
        /// </summary>
        private ErrorCodePJLink PJLinkRequest(string command, ref PJLinkParceRequestCommand result)
        {
            result.Init();
            if (ErrorCode.Success != this.Send(command))
            {
                return ErrorCodePJLink.ErrorNetwork;
            }
            Authentication.IsAuthentication = false;

            string response = string.Empty;
            if (ErrorCodePJLink.Success != this.RecvLine(ref response))
            {
                return ErrorCodePJLink.ErrorNetwork;
            }
            if (!PJLinkCommand.ParseRequestResponseCommand(response, ref result))
            {
                if (result.Status.Code == PJLinkStatus.PJLinkErrorCode.AuthenticationError)
                {
                    return ErrorCodePJLink.PJLinkErrorAuth;
                }
                return ErrorCodePJLink.PJLinkError;
            }
            return ErrorCodePJLink.Success;
        }

        /// <summary>
        /// 登録時に一度だけ取得する情報(型番、製造元、シリアル番号、プロジェクタ名)
        /// </summary>
        public ErrorCodePJLink GetProjectorDetailInfoRegisterOnce(ref string productName, ref string manufacturer, ref string serialNumber, ref string projectorName)
        {
            PJLinkParceRequestCommand result = new PJLinkParceRequestCommand();
            ErrorCodePJLink Error = this.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.MODEL_INFO, ref result, false);
            if (Error != ErrorCodePJLink.Success) { return Error; }
            productName = ParamOrEmpty(result);

            Error = this.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.VENDER_INFO, ref result, false);
            if (Error != ErrorCodePJLink.Success) { return Error; }
            manufacturer = ParamOrEmpty(result);

            // シリアル番号はクラス2のみ
            serialNumber = string.Empty;
            if (PJLinkClass >= 2)
            {
                Error = this.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.SERIAL_NUMBER, ref result, false);
                if (Error != ErrorCodePJLink.Success) { return Error; }
                serialNumber = ParamOrEmpty(result);
            }

            Error = this.SendPJLinkCommand(PJLinkCommand.PJLINK_COMMAND_ID.NAME_INFO, ref result, false);
            if (Error != ErrorCodePJLink.Success) { return Error; }
            projectorName = ParamOrEmpty(result);

            return ErrorCodePJLink.Success;
        }

        private static string ParamOrEmpty(PJLinkParceRequestCommand result)
        {
            PJLinkStatus.PJLinkErrorCode code = PJLinkStatus.PJLinkErrorCode.UndefinedCommand;
            return PJLinkStatus.ParseErrorString(result.Param, ref code) ? string.Empty : result.Param;
        }

        /// <summary>認証ダイジェストをまだ送っていない</summary>
        private bool IsDigestPending
        {
            get { return Authentication.IsAuthentication && !string.IsNullOrEmpty(Authentication.Digest); }
        }

        /// <summary>単独命令時の接続タイムアウト(ミリ秒)</summary>
        private const int ConnectTimeout = 5000;

        /// <summary>
        /// CRまで受信する
        /// </summary>
        private ErrorCodePJLink RecvLine(ref string line)
        {
            line = string.Empty;
            do
            {
                string part = string.Empty;
                if (ErrorCode.Success != this.Recv(ref part))
                {
                    line = string.Empty;
                    return ErrorCodePJLink.ErrorNetwork;
                }
                line += part;
            } while (line.IndexOf("\x0D") < 0);
            return ErrorCodePJLink.Success;
        }
    }
}
