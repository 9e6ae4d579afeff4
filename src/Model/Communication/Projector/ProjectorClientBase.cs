/*
 * Wraps one TCP connection to a projector at a fixed address and port, and turns every socket
 * outcome into an ErrorCode value instead of letting exceptions reach the caller. Callers connect
 * with ConnectTCP, exchange data through Send and Recv, and finally call DisconnectTCP, which the
 * finalizer also calls. The string overloads of Send and Recv encode and decode ASCII on top of
 * the byte overloads. The TcpClient and NetworkStream fields are the shared state: Send refuses to
 * run while either is null, and DisconnectTCP nulls both. Send and Recv block the calling thread
 * for up to their timeout fields, which are given in seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Common;


namespace GaldaLix.Model.Communication.Projector
{
    /// <summary>プロジェクタクライアントベースクラス</summary>
    public class ProjectorClientBase
    {
        #region 列挙型定義

        /// <summary>プロジェクタ通信エラーコード定義</summary>
        public enum ErrorCode : int
        {
            Success = 0x00,
            /// <summary>
            /// Members without an explicit value count up from Success, so ErrorTimeout is 1,
            /// ErrorNetwork 2 and ErrorArgument 5.
            /// </summary>
            ErrorTimeout,
            ErrorNetwork,
            ErrorNetworkProtcol,
            ErrorNetworkAuth,
            ErrorArgument,

            ReserveESCVPnet = 1000,  // プロトコルスタックからコードをオフセット
            ReservePJLink = 2000,  // プロトコルスタックからコードをオフセット

        };

        #endregion

        #region 内部変数

        /// <summary>プロジェクタ通信プロトコル種別</summary>
        private ProjectorProtocol Protocol = ProjectorProtocol.Null;

        /// <summary>プロジェクタIPアドレス</summary>
        private IPAddress Address = null;

        /// <summary>プロジェクタ通信ポート番号</summary>
        private int PortNo = 0;

        /// <summary>プロジェクタ通信TCPクライアント</summary>
        private TcpClient TCPClient = null;

        /// <summary>プロジェクタ通信TCPストリーム</summary>
        private NetworkStream TCPClientStream = null;

        /// <summary>プロジェクタ通信ID</summary>
        private int UniqueID = -1;

        /// <summary>プロジェクタ通信ID取得</summary>
        public int ID
        {
            get { return this.UniqueID; }
        }

        /// <summary>プロジェクタ通信IPアドレス取得</summary>
        public IPAddress IpAddress
        {
            get { return this.Address; }
        }

        /// <summary>プロジェクタ通信ポート番号取得</summary>
        public int Port
        {
            get { return this.PortNo; }
        }

        /// <summary>プロジェクタ通信ソケット取得</summary>
        public Socket Socket
        {
            get
            {
                // Null before the first ConnectTCP and again after DisconnectTCP, since both of
                // those leave the field null.
                if (this.TCPClient == null)
                {
                    return null;
                }
                else
                {
                    return this.TCPClient.Client;
                }
            }
        }

        /// <summary>プロジェクタ通信送信タイムアウト時間(秒)</summary>
        public int SendTimeout = 5;

        /// <summary>プロジェクタ通信受信タイムアウト時間(秒)</summary>
        public int RecvTimeout = 10;

        /// <summary>プロジェクタ通信受信バッファサイズ</summary>
        public int RecvBuffSize = 1024;

        #endregion

        #region 内部メソッド

        /// <summary>コンストラクタ</summary>
        /// <param name='protocol'>使用プロトコル</param>
        /// <param name='address'>IPアドレス</param>
        /// <param name='port'>ポート番号</param>
        public ProjectorClientBase(ProjectorProtocol protocol, IPAddress address, int port)
        {
            // Init resets every connection field, then the three assignments overwrite protocol,
            // address and port, so only the client and stream are still null after construction.
            this.Init();
            this.Protocol = protocol;
            this.Address = address;
            this.PortNo = port;
        }

        /// <summary>デストラクタ</summary>
        ~ProjectorClientBase()
        {
            // Runs on the finalizer thread when the object is collected, closing any stream and
            // client that are still open.
            this.DisconnectTCP();
        }

        /// <summary>変数初期化</summary>
        private void Init()
        {
            this.Protocol = ProjectorProtocol.Null;
            this.Address = null;
            this.PortNo = 0;
            this.TCPClient = null;
            this.TCPClientStream = null;
        }

        /// <summary>
        /// TCP接続処理
        /// </summary>
        public ErrorCode ConnectTCP( CancellationToken token )
        {
            // This header is built before the try block, so a null Address throws
            // NullReferenceException to the caller instead of becoming an error code.
            string logHeader = string.Format("ProjectorClientBase.ConnectTCP[{0}]", this.Address.ToString());

            ErrorCode ret = ErrorCode.Success;

            // The catches go from specific to general: a cancelled token, a socket error and a
            // faulted connect task all map to ErrorNetwork, and any other exception maps to
            // ErrorArgument. The new TcpClient stays in the field even when connecting fails, so
            // DisconnectTCP is still needed to close it.
            try
            {
                // TCP通信クラスインスタンス、接続
                this.TCPClient = new System.Net.Sockets.TcpClient();
                // 指定されたタスクが完了するまで待機し、場合によっては、キャンセル トークンを受け取るようにする。
                TCPClient.ConnectAsync(this.Address, this.Port).Wait(token);

                // TCP通信クラスインスタンス、ストリーム取得
                this.TCPClientStream = this.TCPClient.GetStream();
            }
            catch (OperationCanceledException)
            {
                ret = ErrorCode.ErrorNetwork;
                Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, " - OperationCanceledException");
            }
            catch (SocketException se)
            {
                ret = ErrorCode.ErrorNetwork;
                Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR, " - SocketException:[{0}]", se.ErrorCode);
            }
            catch (AggregateException ae )
            {
                // 接続の失敗（拒否、到達不可）はタスクの例外として届く
                ret = ErrorCode.ErrorNetwork;
                Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR, " - AggregateException:[{0}]", ae.InnerException?.Message);
            }
            catch (Exception)
            {
                ret = ErrorCode.ErrorArgument;
            }
            return ret;
        }

        /// <summary>
        /// TCP切断処理
        /// </summary>
        public void DisconnectTCP()
        {
            // The same non-null Address precondition as in ConnectTCP applies here, including when
            // the finalizer makes the call.
            string logHeader = string.Format("ProjectorClientBase.DisconnectTCP[{0}]", this.Address.ToString());

            // The trace entry is written only when a live connection is being closed; a call with
            // nothing open logs nothing.
            if (this.TCPClient != null && this.TCPClient.Connected)
            {
                Tools.DebugLog(logHeader, LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "");
            }

            // TCP通信クラスストリーム切断
            if (this.TCPClientStream != null)
            {
                // The stream is closed before the client that owns it. Both fields are then
                // nulled, so a second call, for example from the finalizer after an explicit
                // disconnect, does nothing.
                this.TCPClientStream.Close();
                this.TCPClientStream = null;
            }

            // TCP通信クラスインスタンス切断
            if (this.TCPClient != null)
            {
                this.TCPClient.Close();
                this.TCPClient = null;
            }
        }

        /// <summary>
        /// 送信処理
        /// </summary>
        /// <param name="buffer">送信データバッファ</param>
        public ErrorCode Send(byte[] buffer)
        {
            ErrorCode ret = ErrorCode.Success;

            // 接続設定に異常がある場合
            if (this.TCPClient == null || this.TCPClientStream == null)
            {
                // There is no connection, or it was already disconnected, so nothing is written.
                return ErrorCode.ErrorNetwork;
            }

            try
            {
                // A null buffer throws NullReferenceException on buffer.Length, and the general
                // catch turns that into ErrorArgument.
                Task writeTask = this.TCPClientStream.WriteAsync(buffer, 0, buffer.Length);
                // Waits SendTimeout seconds converted to milliseconds, so 5 gives 5000 ms. A write
                // that faults makes Wait throw AggregateException, which ends as ErrorArgument. A
                // write still pending when the wait ends fails the status check below and ends as
                // ErrorTimeout.
                writeTask.Wait(this.SendTimeout * 1000);

                if(writeTask.Status != TaskStatus.RanToCompletion)
                {
                    Tools.DebugLog(string.Format("ProjectorClientBase.Recv[{0}]", this.IpAddress.ToString()), LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Send Error[{0}].", writeTask.Status.ToString() );
                    throw new OperationCanceledException();
                }

            }
            catch (OperationCanceledException)
            {
                ret = ErrorCode.ErrorTimeout;
            }
            catch (Exception)
            {
                ret = ErrorCode.ErrorArgument;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_ERROR, " - Exception.",  "Send");
            }
            return ret;
        }

        /// <summary>
        /// 送信処理
        /// </summary>
        /// <param name="sendData">送信データ</param>
        public ErrorCode Send(string sendData)
        {
            ErrorCode ret = ErrorCode.Success;

            // 接続設定に異常がある場合
            if (this.TCPClient == null || this.TCPClientStream == null)
            {
                return ErrorCode.ErrorNetwork;
            }

            // ASCII encoding turns each character outside 0-127 into a question mark. Any failure
            // of the byte overload, a timeout included, is reported here as ErrorNetwork. A null
            // sendData throws from GetBytes and also ends as ErrorNetwork.
            try
            {
                // 文字列をいったんバイト配列にする
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(sendData);

                // データを送信する
                if(this.Send(buffer) != ErrorCode.Success)
                {
                    ret = ErrorCode.ErrorNetwork;
                }
            }
            catch ( Exception )
            {
                ret = ErrorCode.ErrorNetwork;
            }

            return ret;
        }

        /// <summary>
        /// 受信処理
        /// </summary>
        /// <param name="resultBuffer">受信データ</param>
        public ErrorCode Recv(out byte[] resultBuffer )
        {
            ErrorCode ret = ErrorCode.Success;

            // 戻りバッファを初期化しておく
            resultBuffer = new byte[0];

            // A null stream, meaning no connection was made, throws NullReferenceException at
            // CanRead and ends as ErrorNetwork. A stream that reports it cannot read makes the
            // method return Success with an empty array.
            try
            {
                // 読み取れる場合はループで全部読み込む。BeginReceveだとデータが重なることがあるので・・。
                if (this.TCPClientStream.CanRead)
                {
                    // Each read takes at most RecvBuffSize bytes, and the loop appends them to the
                    // memory stream until no more data is waiting.
                    byte[] readBuffer = new byte[this.RecvBuffSize];

                    MemoryStream ms = new MemoryStream();

                    // 読み込めるうちは同じ処理を行う
                    do
                    {
                        //データを受信する
                        Task<int> readTask = this.TCPClientStream.ReadAsync(readBuffer, 0, readBuffer.Length);

                        // 指定されたタスクが完了するまで待機する。
                        readTask.Wait(this.RecvTimeout * 1000);
                        // The wait lasts RecvTimeout seconds, so 10 gives 10000 ms. A read still
                        // pending after that is reported as ErrorTimeout through the thrown
                        // OperationCanceledException. A faulted read makes Wait throw
                        // AggregateException, which ends as ErrorNetwork.
                        if (readTask.Status != TaskStatus.RanToCompletion)
                        {
                            Tools.DebugLog(string.Format("ProjectorClientBase.Recv[{0}]", this.IpAddress.ToString()), LOG_TYPE.LOG_TYPE_COMMU_PROJECTOR, LOG_LEVEL.LOG_LEVEL_TRACE, "- Recv Error[{0}].", readTask.Status.ToString());
                            throw new OperationCanceledException();
                        }

                        // Result holds the number of bytes read; a read of 0 means the peer closed
                        // the connection and adds nothing.
                        ms.Write(readBuffer, 0, readTask.Result);

                        // 最大長でReadが行われた場合は後続データを待つためSleepを実施
                        if (readTask.Result >= this.RecvBuffSize)
                        {
                            // Example with the 1024-byte buffer: a 1500-byte reply can come in as
                            // a full read of 1024. The 100 ms pause then gives the rest time to
                            // arrive, so DataAvailable is true and the next pass reads the
                            // remaining 476. A short read skips the pause.
                            Thread.Sleep(100);
                        }

                    } while (this.TCPClientStream.DataAvailable);

                    // Concatenating onto the empty array yields just the collected bytes.
                    resultBuffer = resultBuffer.Concat(ms.ToArray()).ToArray();

                    // A reply of zero bytes, as when the peer has closed the connection, counts as
                    // ErrorNetwork rather than as an empty success.
                    if (resultBuffer.Length == 0)
                    {
                        ret = ErrorCode.ErrorNetwork;
                        resultBuffer = new byte[0];
                    }
                }
            }
            catch (OperationCanceledException)
            {
                ret = ErrorCode.ErrorTimeout;
                resultBuffer = new byte[0];
            }
            catch (Exception)
            {
                ret = ErrorCode.ErrorNetwork;
                resultBuffer = new byte[0];
            }

            return ret;
        }

        /// <summary>
        /// 受信処理
        /// </summary>
        /// <param name="resultData">受信データ</param>
        public ErrorCode Recv(ref string resultData )
        {
            ErrorCode ret = ErrorCode.Success;

            // 戻り文字列を初期化しておく
            resultData = string.Empty;

            try
            {
                ErrorCode recvRet = ErrorCode.Success;
                byte[] readBuffer = null;

                recvRet = this.Recv( out readBuffer );

                // Errors from the byte overload, such as ErrorTimeout, pass through unchanged. On
                // success, ASCII decoding maps each byte above 127 to a question mark.
                if (recvRet == ErrorCode.Success)
                {
                    // byte配列を文字列に変換(asciiのみ)
                    resultData = System.Text.Encoding.ASCII.GetString(readBuffer);
                }
                else
                {
                    // 受信結果がエラーの場合
                    ret = recvRet;
                    resultData = string.Empty;
                }
            }
            catch (Exception e)
            {
                ret = ErrorCode.ErrorNetwork;
                resultData = string.Empty;
                e.ToString();
            }

            return ret;
        }

        #endregion
    }
}
