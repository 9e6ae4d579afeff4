/*
 * Connects to a projector over TCP port 3629 using ESC/VP.net commands and, once connected,
 * exchanges text commands with it. Connect first runs a password probe on a throwaway connection
 * with protocol V2, and falls back to V1 when the projector rejects that version. It then opens
 * the lasting session in one of three ways: without a password, with a plain password (V1), or
 * with a digest challenge-response (V2). Each binary exchange goes through ESCVPnetRequest, and
 * Connect folds the 1000-range codes into the common codes before returning. SendESCVPnetCommand
 * needs the session Connect leaves open, while GetProjectorIdentifier opens and closes its own
 * connection.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;


namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    /// <summary>
    /// 概要) ESC/VP.net 通信クライアントクラス。
    /// </summary>
    /// <remarks>
    /// 説明) ESC/VP.net 通信クライアントクラス。
    /// </remarks>
    public class ESCVPnetClient : ProjectorClientBase
    {
        /// <summary>
        /// ESC/VP.net エラーコードを定義します。
        /// </summary>
        /// <remarks>
        /// ESC/VP.net エラーコードを定義します。<para />
        /// ESC/VP.net 特有のコードは 1000～ の範囲で定義されます。<para />
        /// </remarks>

        public enum ErrorCodeESCVPnet
        {
            //
            //共通エラーコード
            //
            Success = 0,            //成功
            Timeout = 1,            //タイムアウト
            ErrorNetwork = 2,       //ネットワークエラー
            /// <summary>
            /// Connect returns this in place of ESCVPnetError and ESCVPnetErrorProtcolVersion, so a
            /// caller of Connect sees a protocol failure here rather than in the 1000 range.
            /// </summary>
            ErrorNetworkProtcol = 3,//ネットワークプロトコルエラー
            /// <summary>
            /// Connect returns this for both password codes: a rejected password, a password set
            /// while the projector asked for none, or a plain password over 16 characters.
            /// </summary>
            ErrorNetworkAuth = 4,   //ネットワーク認証エラー
            ErrorArgument = 5,      //引数エラー

            //
            //=======================================================================
            //ESCVPnet 定義
            //=======================================================================
            //
            ReserveESCVPnet = 1000,

            /// <summary>
            /// Set by ESCVPnetRequest when sending, receiving, parsing or matching the reply's
            /// command type fails, and by the connect steps for any reply status they do not
            /// handle. A broken socket during an exchange therefore shows up here, not as
            /// ErrorNetwork.
            /// </summary>
            ESCVPnetError = 1001,   //エラー

            /// <summary>
            /// Raised whenever a reply carries the UnAuthorized status; Connect uses it to move on
            /// to the password step and never returns it itself.
            /// </summary>
            ESCVPnetPasswordNeed = 1002,    //"ERR:1 Unauthorized" 

            /// <summary>
            /// Set on a Forbidden reply, on an accepted connection while a password is configured,
            /// and on a plain password longer than 16 characters.
            /// </summary>
            ESCVPnetErrorAuth = 1003,       //接続失敗

            /// <summary>
            /// Raised when a reply reports the protocol version as unsupported; after the V2
            /// password probe it makes Connect retry with V1.
            /// </summary>
            ESCVPnetErrorProtcolVersion = 1004, //プロトコルサポート失敗

            //=======================================================================
            //PJLink 定義
            //=======================================================================
            //
            ReservePJLink = 2000,


        }

        /// <summary>
        /// Goes to StatusPreConnect when Connect starts, then to StatusConnect or StatusError when
        /// it ends; SetStatusDissconnect puts it back to StatusDissconnect.
        /// </summary>
        public ESCVPnetClientStatus Status { get; private set; }
        /// <summary>
        /// The protocol version Connect last settled on, stored even when Connect fails; it stays
        /// V1 until the first Connect.
        /// </summary>
        public ESCVPnetVersion Version { get; private set; }

        /// <summary>
        /// Read on every Connect, so a new value takes effect on the next call. An empty string
        /// means no password is expected: if the projector accepts the connection while this is
        /// non-empty, the connect fails with ESCVPnetErrorAuth.
        /// </summary>
        public string MonitorPassword = string.Empty;

        /// <summary>
        /// 説明) コンストラクター
        /// <param name="address">接続先のプロジェクタ IP address</param>
        /// <returns></returns>
        /// </summary>
        public ESCVPnetClient(IPAddress address, string password)
            : base(ProjectorProtocol.ESCVPnet, address, 3629)
        {
            // The port is fixed at 3629 by the base call; only the address and password vary per
            // client.
            MonitorPassword = password;
            Status = ESCVPnetClientStatus.StatusDissconnect;
            Version = ESCVPnetVersion.V1;
        }

        /// <summary>
        /// 概要) プロジェクタ接続操作実行
        /// <param name="token">キャンセル・トークン</param>

        /// <returns>プロジェクタとの接続可否でtrueもしくはfalseを返却。</returns>
        /// </summary>
        /// <remarks>
        /// 説明) プロジェクタよりLAN経由で受信 By TCPを行います。<para />
        /// 第一引数tokenにキャンセル・トークンを設定することで、本APIの
        /// キャンセルが可能となります。接続中の受信処理がプロジェクタから
        /// のネットワーク応答がない場合はタイムアウトになるまで処理が
        /// ブロックされます。接続中の受信処理を中断したい時は、キャンセル
        /// トークンを使用してください(中断はタイムアウト最大２秒以内で
        /// 集結できます)。<para />
        /// </remarks>
        public ErrorCodeESCVPnet Connect(CancellationToken token)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;

            // Set before any network work, so the state shows a connect under way while the
            // blocking calls below run.
            this.Status = ESCVPnetClientStatus.StatusPreConnect;

            /*
             Behavior
            1.	Login-password checking request with V02 pacekt (Use GetESCVPnetCommandStatus with Request)
	            If success go to step 3
	            If projector just handle old version, go to step 2
            2.	Login-password checking request with V01 packet (Use GetESCVPnetCommandStatus with Request)
            3.	Connect TCP
            */
            ESCVPnetVersion Version = ESCVPnetVersion.V2;
            // The probe opens and closes its own TCP connection; it only learns whether V2 is
            // understood and whether a password is demanded.
            Error = this.ConnectCheckPassword(Version, token);
            if (Error == ErrorCodeESCVPnet.Success)
            {
                // V2 probe accepted without a password: open the lasting session, still with V2.
                // If the probe returned ESCVPnetPasswordNeed instead, both branches are skipped
                // and the password step below runs straight away with V2, that is, with the
                // digest.
                Error = this.ConnectAuthenticationNo(Version, this.MonitorPassword, token);
            }
            else if (Error == ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion)
            {
                Version = ESCVPnetVersion.V1;
                // The projector rejected V2, so the session is tried with V1 without a second
                // probe; an UnAuthorized reply here leads to the plain-password step.
                Error = this.ConnectAuthenticationNo(Version, this.MonitorPassword, token);
            }

            /*
             Behavior
            1.	Connect message with version V02 packet (Use GetESCVPnetCommandStatus with Request)
	            If success go to step 4
	            If projector supports password mode, go to step 2
	            If projector just handle old version, go to step 3
            2.	Connect message with Authentication plain text password with version V02 packet (Use GetESCVPnetCommandStatus with Request)
	            If success go to step 4
            3.	Connect message with version V01 packet (If proejctor supports V01) (Use GetESCVPnetCommandStatus with Request)
	            If projector support password mode, go to step 2
            4.	Login success.... post connect message
            */
            if ((Error != ErrorCodeESCVPnet.ESCVPnetErrorAuth) && (Error == ErrorCodeESCVPnet.ESCVPnetPasswordNeed))
            {
                // CONNECTv2
                if (Version == ESCVPnetVersion.V1)
                {
                    // With V1 the password is sent as plain text; one longer than 16 characters
                    // fails before any connection is made.
                    Error = this.ConnectAuthenticationPlain(Version, this.MonitorPassword, token);
                }
                else if (Version == ESCVPnetVersion.V2)
                {
                    // With V2 the password answers a challenge from the projector, both exchanges
                    // on one connection.
                    Error = this.ConnectAuthenticationDigest(Version, this.MonitorPassword, token);
                }

                // A second UnAuthorized after sending the password means it was rejected, so it
                // becomes an authentication failure.
                if (Error == ErrorCodeESCVPnet.ESCVPnetPasswordNeed)
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetErrorAuth;
                }
            }

            // Success and ErrorNetwork pass through unchanged. For example, a probe whose TCP
            // connect fails returns ErrorNetwork, skips every later step and is returned as is.
            switch (Error)
            {
                case ErrorCodeESCVPnet.ESCVPnetError:
                case ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion:
                    Error = ErrorCodeESCVPnet.ErrorNetworkProtcol;
                    break;
                case ErrorCodeESCVPnet.ESCVPnetPasswordNeed:
                case ErrorCodeESCVPnet.ESCVPnetErrorAuth:
                    Error = ErrorCodeESCVPnet.ErrorNetworkAuth;
                    break;
                case ErrorCodeESCVPnet.Success:
                    break;
                case ErrorCodeESCVPnet.ErrorNetwork:
                    break;
                default:
                    break;
            }

            // Any code other than Success counts as a failed connect for Status.
            this.Status = ESCVPnetClientStatus.StatusError;
            if (Error == ErrorCodeESCVPnet.Success)
            {
                this.Status = ESCVPnetClientStatus.StatusConnect;
            }

            // This assigns the local variable, so after a V1 fallback the property reads V1 even
            // if the connect then failed.
            this.Version = Version;

            return Error;
        }

        /// <summary>
        /// Maps the probe reply status to a code: Ok to Success, ProtocolVersionNotSupported to
        /// ESCVPnetErrorProtcolVersion, UnAuthorized to ESCVPnetPasswordNeed, and anything else to
        /// ESCVPnetError.
        /// </summary>
        public ErrorCodeESCVPnet ConnectCheckPassword(ESCVPnetVersion version, CancellationToken token)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            ESCVPnetCommand cmdRequst = new ESCVPnetCommand();
            ESCVPnetCommand cmdResult = new ESCVPnetCommand();

            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodeESCVPnet.ErrorNetwork;
                    // The exceptions thrown in the try only jump to the finally; the code to
                    // return is always set before each throw.
                    throw new Exception();
                }

                cmdRequst.MakeCommandPassword(version);
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                ESCVPnetCommand.ESCVPnetStatus Status = ESCVPnetCommand.ESCVPnetStatus.BadRequest;
                Status = cmdResult.GetESCVPnetCommandStatus();

                switch (Status)
                {
                    case ESCVPnetCommand.ESCVPnetStatus.Ok:
                        Error = ErrorCodeESCVPnet.Success;
                        break;
                    case ESCVPnetCommand.ESCVPnetStatus.ProtocolVersionNotSupported:
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion;
                        break;
                    case ESCVPnetCommand.ESCVPnetStatus.UnAuthorized:
                        Error = ErrorCodeESCVPnet.ESCVPnetPasswordNeed;
                        break;
                    default:
                        Error = ErrorCodeESCVPnet.ESCVPnetError;
                        break;
                }
            }
            catch
            {
            }
            finally
            {
                // Always closes the connection, even on success, so the connect that follows
                // starts on a fresh socket.
                this.DisconnectTCP();
            }

            return Error;
        }

        /// <summary>
        /// Asks for the projector identifier over its own short connection, using V2 regardless of
        /// the Version property. resultValue is cleared first, so it stays empty on any failure.
        /// </summary>
        public ErrorCodeESCVPnet GetProjectorIdentifier(CancellationToken token, ref string resultValue)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            ESCVPnetCommand cmdRequst = new ESCVPnetCommand();
            ESCVPnetCommand cmdResult = new ESCVPnetCommand();
            resultValue = string.Empty;

            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodeESCVPnet.ErrorNetwork;
                    throw new Exception();
                }

                cmdRequst.MakeCommandRequestProjectorIdentifier(ESCVPnetVersion.V2);
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                ESCVPnetCommand.ESCVPnetStatus Status = ESCVPnetCommand.ESCVPnetStatus.BadRequest;
                Status = cmdResult.GetESCVPnetCommandStatus();
                if (ESCVPnetCommand.ESCVPnetStatus.Ok != Status)
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                // Preset so that each shape check below that throws returns ESCVPnetError: the
                // reply must hold exactly one header, of type ProjectorIdentifier, with attribute
                // 1.
                Error = ErrorCodeESCVPnet.ESCVPnetError;
                if (1 != cmdResult.Headers.Count())
                {
                    throw new Exception();
                }

                ESCVPnetCommandHeader headerProjectorIdentifier = cmdResult.Headers[0];
                if (headerProjectorIdentifier.Type != ESCVPnetCommandHeader.HeaderType.ProjectorIdentifier)
                {
                    throw new Exception();
                }
                if (1 != headerProjectorIdentifier.Attribute)
                {
                    throw new Exception();
                }

                // String変換
                resultValue = System.Text.Encoding.ASCII.GetString(headerProjectorIdentifier.Data);
                // Bytes are decoded one per character as ASCII, and NUL characters are removed
                // wherever they appear, so zero padding in the data drops out.
                resultValue = resultValue.Replace("\0", "");

                Error = ErrorCodeESCVPnet.Success;
            }
            catch
            {
            }
            finally
            {
                // Unlike the connect steps, this always disconnects, whether the query succeeded
                // or not.
                this.DisconnectTCP();
            }

            return Error;
        }

        /// <summary>
        /// Sends a connect command without a password. Ok with an empty password is success, and Ok
        /// while a password is given is ESCVPnetErrorAuth. A null password also counts as given,
        /// because it differs from string.Empty.
        /// </summary>
        private ErrorCodeESCVPnet ConnectAuthenticationNo(ESCVPnetVersion version, string password, CancellationToken token)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            ESCVPnetCommand cmdRequst = new ESCVPnetCommand();
            ESCVPnetCommand cmdResult = new ESCVPnetCommand();

            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodeESCVPnet.ErrorNetwork;
                    throw new Exception();
                }
                cmdRequst.MakeCommandConnect(version);
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                ESCVPnetCommand.ESCVPnetStatus Status = ESCVPnetCommand.ESCVPnetStatus.BadRequest;
                Status = cmdResult.GetESCVPnetCommandStatus();
                if (ESCVPnetCommand.ESCVPnetStatus.Ok == Status)
                {
                    if (password != string.Empty)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorAuth;
                        throw new Exception();
                    }
                }
                else if (ESCVPnetCommand.ESCVPnetStatus.UnAuthorized == Status)
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetPasswordNeed;
                    throw new Exception();
                }
                else if (ESCVPnetCommand.ESCVPnetStatus.Forbidden == Status)
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetErrorAuth;
                    throw new Exception();
                }
                else if (ESCVPnetCommand.ESCVPnetStatus.ProtocolVersionNotSupported == Status)
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion;
                    throw new Exception();
                }
                else
                {
                    Error = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                // ...これでConnect完了
                Error = ErrorCodeESCVPnet.Success;
            }
            catch
            {
            }
            finally
            {
                // The connection is closed only on failure; on success it stays open as the
                // session later commands are sent on.
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    this.DisconnectTCP();
                }
            }
            return Error;
        }


        /// <summary>
        /// Plain-password connect on a new TCP connection; reply statuses map to codes as in
        /// ConnectAuthenticationNo.
        /// </summary>
        private ErrorCodeESCVPnet ConnectAuthenticationPlain(ESCVPnetVersion version, string password, CancellationToken token)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            ESCVPnetCommand cmdRequst = new ESCVPnetCommand();
            ESCVPnetCommand cmdResult = new ESCVPnetCommand();

            // Passwordが一定文字数以上の場合はNG（plainはNG）
            if (this.MonitorPassword.Length > 16)
            {
                // The length check reads the MonitorPassword field rather than the password
                // argument; Connect passes that same field, so the two agree. A 17-character
                // password returns here, and Connect reports it as ErrorNetworkAuth.
                return ErrorCodeESCVPnet.ESCVPnetErrorAuth;
            }

            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodeESCVPnet.ErrorNetwork;
                    throw new Exception();
                }

                cmdRequst.MakeCommandConnectAuthPlain(version, password);
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                ESCVPnetCommand.ESCVPnetStatus Status = ESCVPnetCommand.ESCVPnetStatus.BadRequest;
                Status = cmdResult.GetESCVPnetCommandStatus();
                if (ESCVPnetCommand.ESCVPnetStatus.Ok != Status)
                {
                    if (ESCVPnetCommand.ESCVPnetStatus.UnAuthorized == Status)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetPasswordNeed;
                        throw new Exception();
                    }
                    else if (ESCVPnetCommand.ESCVPnetStatus.Forbidden == Status)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorAuth;
                        throw new Exception();
                    }
                    else if (ESCVPnetCommand.ESCVPnetStatus.ProtocolVersionNotSupported == Status)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion;
                        throw new Exception();
                    }
                    else
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetError;
                        throw new Exception();
                    }
                }

                // ...これでConnect完了
                Error = ErrorCodeESCVPnet.Success;
            }
            catch
            {
            }
            finally
            {
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    this.DisconnectTCP();
                }
            }
            return Error;
        }

        /// <summary>
        /// Asks for a challenge, then answers it with the password, both over the single TCP
        /// connection opened here, which stays open only if the answer is accepted.
        /// </summary>
        private ErrorCodeESCVPnet ConnectAuthenticationDigest(ESCVPnetVersion version, string password, CancellationToken token)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            ESCVPnetCommand cmdRequst = new ESCVPnetCommand();
            ESCVPnetCommand cmdResult = new ESCVPnetCommand();

            try
            {
                if (ErrorCode.Success != this.ConnectTCP(token))
                {
                    Error = ErrorCodeESCVPnet.ErrorNetwork;
                    throw new Exception();
                }

                string bytesChallenge = string.Empty;

                // --------------------------
                // CONNECT
                // --------------------------
                //
                // Challengeデータ取得
                //
                cmdRequst.MakeCommandChallengeGetDigest(version);
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                // Requestに対するResult statusは必ずUnauthorized これ以外のときは失敗
                Error = ErrorCodeESCVPnet.ESCVPnetError;
                // Error was preset to ESCVPnetError, so any failed check on the challenge reply
                // returns that code. The reply must have the UnAuthorized status and a single
                // Password header with attribute 6.
                if (ESCVPnetCommand.ESCVPnetStatus.UnAuthorized != cmdResult.GetESCVPnetCommandStatus())
                {
                    throw new Exception();
                }

                if (1 != cmdResult.Headers.Count())
                {
                    throw new Exception();
                }

                ESCVPnetCommandHeader headerAuthencification = cmdResult.Headers[0];
                if (headerAuthencification.Type != ESCVPnetCommandHeader.HeaderType.Password)
                {
                    throw new Exception();
                }
                if (6 != headerAuthencification.Attribute)
                {
                    throw new Exception();
                }
                // The challenge bytes are passed on as the string Tools.BytesToStringHex makes,
                // which is the form MakeCommandChallengeResponse takes.
                bytesChallenge = Tools.BytesToStringHex(headerAuthencification.Data);

                //
                // チャレンジデータを使ってチャレンジレスポンス
                //
                cmdRequst.MakeCommandChallengeResponse(version, password, bytesChallenge);
                // cmdRequst was rebuilt for the response, and cmdResult is replaced by the new
                // reply.
                Error = this.ESCVPnetRequest(token, cmdRequst, out cmdResult);
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    throw new Exception();
                }

                // 更にResult statusを評価
                ESCVPnetCommand.ESCVPnetStatus Status = ESCVPnetCommand.ESCVPnetStatus.BadRequest;
                Status = cmdResult.GetESCVPnetCommandStatus();
                if (ESCVPnetCommand.ESCVPnetStatus.Ok != Status)
                {
                    if (ESCVPnetCommand.ESCVPnetStatus.UnAuthorized == Status)
                    {
                        // UnAuthorized after the answer means the projector rejected it; Connect
                        // turns this into ESCVPnetErrorAuth.
                        Error = ErrorCodeESCVPnet.ESCVPnetPasswordNeed;
                        throw new Exception();
                    }
                    else if (ESCVPnetCommand.ESCVPnetStatus.Forbidden == Status)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorAuth;
                        throw new Exception();
                    }
                    else if (ESCVPnetCommand.ESCVPnetStatus.ProtocolVersionNotSupported == Status)
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetErrorProtcolVersion;
                        throw new Exception();
                    }
                    else
                    {
                        Error = ErrorCodeESCVPnet.ESCVPnetError;
                        throw new Exception();
                    }
                }

                // ...これでConnect完了
                Error = ErrorCodeESCVPnet.Success;
            }
            catch
            {
            }
            finally
            {
                if (Error != ErrorCodeESCVPnet.Success)
                {
                    this.DisconnectTCP();
                }
            }

            return Error;
        }

        /// <summary>
        /// 概要) ESC/VP.net 要求応答操作実行
        /// <param name="token">キャンセル・トークン</param>
        /// <param name="commandRequest">要求コマンド</param>
        /// <param name="commandResult">応答コマンド</param>
        /// <returns></returns>
        /// </summary>
        private ErrorCodeESCVPnet ESCVPnetRequest(CancellationToken token, ESCVPnetCommand commandRequest, out ESCVPnetCommand commandResult)
        {
            // One request and one reply: the reply is read with a single Recv, so it must arrive
            // in one receive to parse. Every failure, including an unexpected exception, collapses
            // to ESCVPnetError.
            ErrorCodeESCVPnet errorRetrun = ErrorCodeESCVPnet.Success;
            // Set before anything is sent, so callers get a non-null command even when the
            // exchange fails.
            commandResult = new ESCVPnetCommand();
            try
            {
                byte[] binaryCommand = commandRequest.ConvertToBinary();
                if (ErrorCode.Success != this.Send(binaryCommand))
                {
                    errorRetrun = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                byte[] binaryResult = null;
                if (ErrorCode.Success != this.Recv(out binaryResult))
                {
                    errorRetrun = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                if (false == ESCVPnetCommand.ParseCommand(binaryResult, ref commandResult))
                {
                    errorRetrun = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                // The reply must echo the request's command type; a mismatched reply counts as
                // failure even if it parsed.
                if (commandRequest.GetESCVPnetCommandType() != commandResult.GetESCVPnetCommandType())
                {
                    errorRetrun = ErrorCodeESCVPnet.ESCVPnetError;
                    throw new Exception();
                }

                errorRetrun = ErrorCodeESCVPnet.Success;
            }
            catch
            {
                errorRetrun = ErrorCodeESCVPnet.ESCVPnetError;
            }
            return errorRetrun;
        }

        /// <summary>
        /// 概要) プロジェクタ切断操作実行
        /// </summary>
        public void Disconnect()
        {
            // Only closes the TCP connection; Status and Version keep their values.
            this.DisconnectTCP();
        }

        public void SetStatusDissconnect()
        {
            this.Status = ESCVPnetClientStatus.StatusDissconnect;
        }


        /// <summary>
        /// 概要) プロジェクタ制御操作コマンド実行
        /// <param name="command">Terminater付き入力コマンド文字型配列</param>
        /// <param name="commandResult">プロジェクタから受け取ったコマンド文字列</param>


        /// <returns>コマンド送受信の可否を返却 。</returns>
        /// </summary>
        /// <remarks>
        /// 説明) コマンド送受信を行います。<para />
        /// </remarks>
        public ErrorCodeESCVPnet SendESCVPnetCommand(string command, ref string commandResult)
        {
            ErrorCodeESCVPnet Error = ErrorCodeESCVPnet.Success;
            // Cleared up front and again on any failure, so a caller never gets partial text
            // together with an error.
            commandResult = string.Empty;
            try
            {
                byte[] aryByteRevData = null;
                // No connection is opened here; the send relies on the session a successful
                // Connect left open. A failed send returns ErrorNetwork at once.
                if (ErrorCode.Success != this.Send(command))
                {
                    return ErrorCodeESCVPnet.ErrorNetwork;
                }

                bool bExit = false;
                do
                {
                    if (ErrorCode.Success == this.Recv(out aryByteRevData))
                    {

                        // Each received chunk is appended as ASCII. For chunks "AB" then "C:",
                        // commandResult reads "AB" after the first pass and "ABC:" after the
                        // second, when the loop stops.
                        commandResult += Encoding.ASCII.GetString(aryByteRevData);

                        string TERMINATER_CR = ":";
                        int Position;
                        // The search covers all text received so far, so a ':' anywhere ends the
                        // loop, and bytes after it in the same chunk stay in the result. Without a
                        // ':', the loop ends only when a Recv fails.
                        Position = commandResult.IndexOf(TERMINATER_CR);
                        if (Position >= 0)
                        {
                            bExit = true;
                        }
                    }
                    else
                    {
                        // A failed receive drops the text gathered so far and reports
                        // ErrorNetwork.
                        Error = ErrorCodeESCVPnet.ErrorNetwork;
                        commandResult = string.Empty;
                        break;
                    }
                } while (!bExit);

            }
            catch (Exception)
            {
                // 通信エラー
                Error = ErrorCodeESCVPnet.ErrorNetwork;
                commandResult = string.Empty;
            }

            return Error;
        }
    }

}
