/*
 * Represents one message as a fixed 16-byte prefix followed by HeaderCount headers of 18 bytes
 * each. The prefix holds ten ASCII protocol characters, then version, type, a two-byte reserved
 * field, status and the header count. Each Make method resets the object through Init and fills
 * the fields for one outgoing message; several build on MakeCommandConnect or MakeCommandPassword
 * and then append headers. ConvertToBinary writes the fields in that order, and ParseCommand reads
 * a received array back into the same fields, rejecting unknown protocol, version, type or status
 * codes. The challenge-response builder derives a two-stage hash from the password and the
 * projector's digest and splits it across two headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GaldaLix.Common;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{

    /// <summary>
    /// ESC/VPnetプロトコル(ヘッダ)
    /// </summary>
    public class ESCVPnetCommand
    {
        /// <summary>
        /// プロトコル定義値
        /// </summary>
        private const string DefineProtocolValue = @"ESC/VP.net";

        /// <summary>
        /// プロトコル定義サイズ(ByteSize)
        /// </summary>
        private const int DefineProtocolBuffSize = 10;

        /// <summary>
        /// プロトコル定義コード
        /// </summary>
        private string Protocol;

        /// <summary>
        /// バージョン定義コード
        /// </summary>
        private ESCVPnetVersion Version;

        /// <summary>
        /// プロトコルタイプ定義コード
        /// </summary>
        private ESCVPnetCommandType Type;


        /// <summary>
        /// 予約
        /// </summary>
        private UInt16 Reserved;

        /// <summary>
        /// ステータスコード
        /// </summary>
        private ESCVPnetStatus Status;


        /// <summary>
        /// ヘッダコード数
        /// </summary>
        private Byte HeaderCount;

        /// <summary>
        /// ヘッダリスト
        /// </summary>
        public List<ESCVPnetCommandHeader> Headers;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ESCVPnetCommand()
        {
            // Starts every instance in the reset state, so Headers is never null when a Make
            // method or ConvertToBinary runs.
            Init();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            // Resets every field so that neither a Make method nor a failed parse keeps values
            // from an earlier message; with an empty Protocol, ConvertToBinary would emit no
            // protocol bytes.
            Protocol = "";
            Version = ESCVPnetVersion.NONE;
            // Zero matches no defined command type, so a reset object cannot be mistaken for a
            // parsed Hello, Password or Connect message.
            Type = (ESCVPnetCommandType)0x00;
            Reserved = 0;
            Status = ESCVPnetStatus.Send;
            HeaderCount = 0;
            // A new list replaces the old one instead of clearing it, so a list obtained earlier
            // through the public Headers field keeps its contents.
            Headers = new List<ESCVPnetCommandHeader>();
        }

        /// <summary>
        /// コマンドタイプを取得する
        /// </summary>
        /// <returns>コマンドタイプ</returns>
        public ESCVPnetCommandType GetESCVPnetCommandType()
        {
            return this.Type;
        }

        /// <summary>
        /// ステータスコードを取得する
        /// </summary>
        /// <returns>ステータスコード</returns>
        public ESCVPnetStatus GetESCVPnetCommandStatus()
        {
            return this.Status;
        }

        /// <summary>
        /// バイナリ配列のESC/VPnetコマンドを解析して
        /// </summary>
        /// <param name="data">バイナリ配列</param>
        /// <param name="resultCommand">解析結果</param>
        /// <returns>解析の成否</returns>
        public static bool ParseCommand(byte[] data, ref ESCVPnetCommand resultCommand)
        {
            bool isSuccess = false;
            // Resets first so the caller's object holds nothing from a previous parse;
            // resultCommand must be non-null, because this call sits outside the try block.
            resultCommand.Init();

            try
            {
                int dataLength = data.Length;
                // Only an empty array is rejected here; an array shorter than the 16-byte prefix
                // fails later, when a ReadByte or ReadUInt16 reaches the end of the stream and
                // throws.
                if (0 >= dataLength)
                {
                    throw new Exception();
                }

                BinaryReader reader = new BinaryReader(new MemoryStream(data));

                // ReadBytes returns fewer than 10 bytes on short input instead of throwing, so the
                // string comparison below also rejects a truncated protocol field.
                resultCommand.Protocol = Encoding.ASCII.GetString(reader.ReadBytes(DefineProtocolBuffSize));

                if (!resultCommand.Protocol.Equals(DefineProtocolValue))
                {
                    throw new Exception();
                }

                // Only the bytes 0x10 and 0x20 are accepted as a version; any other value fails
                // the whole parse.
                if (!ConvertToESCVPnetVersion(reader.ReadByte(), ref resultCommand.Version))
                {
                    throw new Exception();
                }

                if (!ConvertToESCVPnetCommandType(reader.ReadByte(), ref resultCommand.Type))
                {
                    throw new Exception();
                }

                // The reserved field is read as a little-endian UInt16 and stored without any
                // check.
                resultCommand.Reserved = reader.ReadUInt16();

                if (!ConvertToESCVPnetStatus(reader.ReadByte(), ref resultCommand.Status))
                {
                    throw new Exception();
                }

                resultCommand.HeaderCount = reader.ReadByte();

                // Each header takes 18 bytes: type, attribute and 16 data bytes. For example, a
                // HeaderCount of 2 means the headers occupy bytes 16 to 51 of the array.
                if (0 < resultCommand.HeaderCount)
                {
                    for (int i = 0; i < resultCommand.HeaderCount; i++)
                    {
                        byte type = reader.ReadByte();
                        byte attr = reader.ReadByte();
                        byte[] data1 = reader.ReadBytes(16);

                        ESCVPnetCommandHeader header = new ESCVPnetCommandHeader();

                        header.SetESCVPnetCommandHeader(type, attr, data1);

                        resultCommand.Headers.Add(header);
                    }
                }

                isSuccess = true;
            }
            catch (Exception)
            {
                // Every failure, including end-of-stream exceptions, ends here and leaves the
                // object reset, so callers only need the returned flag.
                resultCommand.Init();
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// ESC/VPnetプロトコルバージョンコードを取得する
        /// </summary>
        /// <param name="value">プロトコルバージョンコード</param>
        public static ESCVPnetVersion ParseESCVPnetVersion(int value)
        {
            // Unlike ConvertToESCVPnetVersion, this returns NONE for an unknown value instead of
            // reporting failure, and it takes an int rather than a byte.
            ESCVPnetVersion resultProtocolVer = ESCVPnetVersion.NONE;

            switch (value)
            {
                case 0x10:
                    {
                        resultProtocolVer = ESCVPnetVersion.V1;
                        break;
                    }
                case 0x20:
                    {
                        resultProtocolVer = ESCVPnetVersion.V2;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return resultProtocolVer;
        }


        /// <summary>
        /// Produces a 16-byte message with no headers: status Send, with the version fixed at V1.
        /// </summary>
        public void MakeCommandHello()
        {
            Init();
            Protocol = DefineProtocolValue;
            Version = ESCVPnetVersion.V1;
            Type = ESCVPnetCommandType.Hello;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Send;
            HeaderCount = 0x00;
            Headers.Clear();
        }

        /// <summary>
        /// Builds the answering Hello with status Ok. HeaderCount is set to 3 to match the three
        /// headers added below in fixed order (name, type number, command type), because
        /// ConvertToBinary writes HeaderCount and the Headers list independently.
        /// </summary>
        public void MakeCommandHelloResponce(string name, int type)
        {
            Init();
            Protocol = DefineProtocolValue;
            Version = ESCVPnetVersion.V1;
            Type = ESCVPnetCommandType.Hello;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Ok;
            HeaderCount = 0x03;

            ESCVPnetCommandHeader hName = new ESCVPnetCommandHeader();
            hName.MakeHeaderProjectorName(name);
            Headers.Add(hName);

            ESCVPnetCommandHeader hIMType = new ESCVPnetCommandHeader();
            hIMType.MakeHeaderIMType(type);
            Headers.Add(hIMType);

            ESCVPnetCommandHeader hPJType = new ESCVPnetCommandHeader();
            hPJType.MakeHeaderProjectorCommandType();
            Headers.Add(hPJType);

        }

        /// <summary>
        /// 接続命令
        /// </summary>
        public void MakeCommandConnect(ESCVPnetVersion version)
        {
            // Serves as the base for the connect family: the three builders below call this method
            // first and then raise HeaderCount before appending their headers.
            Init();
            Protocol = DefineProtocolValue;
            Version = version;
            Type = ESCVPnetCommandType.Connect;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Send;
            HeaderCount = 0x00;
            Headers.Clear();
        }

        /// <summary>
        /// パスワードプレインテキスト送信命令
        /// </summary>
        public void MakeCommandConnectAuthPlain(ESCVPnetVersion version, string password)
        {
            MakeCommandConnect(version);
            // Overwrites the zero set by MakeCommandConnect; the count must stay equal to the
            // number of headers appended.
            HeaderCount = 0x01;


            ESCVPnetCommandHeader header = new ESCVPnetCommandHeader();

            header.MakeHeaderPasswordPlain(password);
            Headers.Add(header);
        }

        /// <summary>
        /// 認証ハッシュ化送信(プロンプト)命令
        /// </summary>
        public void MakeCommandChallengeGetDigest(ESCVPnetVersion version)
        {
            MakeCommandConnect(version);
            HeaderCount = 0x01;

            ESCVPnetCommandHeader header = new ESCVPnetCommandHeader();

            header.MakeHeaderPasswordChallengeGetDigest();
            Headers.Add(header);
        }

        /// <summary>
        /// 認証ハッシュ化送信(ハッシュ値登録)命令
        /// </summary>
        public bool MakeCommandChallengeResponse(ESCVPnetVersion version, string password, string valueDigest)
        {
            // Two headers are declared, carrying the two halves of the challenge hash.
            MakeCommandConnect(version);
            HeaderCount = 0x02;

            byte[] hushSHA256;

            // If hashing fails, the method returns false before any header is added.
            if (!CreateConnectAuthDigestHush(password, valueDigest, out hushSHA256))
            {
                return false;
            }

            ESCVPnetCommandHeader header = new ESCVPnetCommandHeader();

            header.Type = ESCVPnetCommandHeader.HeaderType.Password;
            header.Attribute = 0x04;
            // Copies header.Data.Length bytes from the start of the 32-byte hash; with 16-byte
            // Data, as the parser reads, that is bytes 0 to 15 under attribute 0x04.
            Array.Copy(hushSHA256, 0, header.Data, 0, header.Data.Length);

            Headers.Add(header);

            ESCVPnetCommandHeader header2 = new ESCVPnetCommandHeader();

            header2.Type = ESCVPnetCommandHeader.HeaderType.Password;
            header2.Attribute = 0x05;
            // Takes the second half, starting at offset 16, so with 16-byte Data the two headers
            // together carry all 32 bytes.
            Array.Copy(hushSHA256, 16, header2.Data, 0, header2.Data.Length);

            Headers.Add(header2);

            return true;
        }

        /// <summary>
        /// PJロック解除のパスワード認証用のハッシュ値を作成する
        /// </summary>
        /// <param name="password">ユーザーが入力したパスワード</param>
        /// <param name="valueDigest">プロジェクターからコネクション確立にあたり送信されたダイジェスト値</param>
        /// <param name="hushSHA256">作成したハッシュ値</param>
        /// <returns>作成の成否</returns>
        private bool CreateConnectAuthDigestHush(string password, string valueDigest, out byte[] hushSHA256)
        {
            bool isSuccess = true;

            try
            {

                // Uses ASCII throughout, so any non-ASCII character in the password or digest is
                // encoded as '?' before hashing.
                Encoding encoding = Encoding.ASCII;

                byte[] byteValueSendTo;

                // First stage hashes the protocol name, a colon and the password; a password "abc"
                // gives the input text "ESC/VP.net:abc".
                if (!Tools.HushMethodSHA256(encoding.GetBytes(string.Format("{0}:{1}", DefineProtocolValue, password)), out byteValueSendTo))
                {
                    throw new Exception();
                }

                // Second stage hashes the hex text of the first hash, a colon and the digest
                // string sent by the projector; the result is the value split across the two
                // headers.
                if (!Tools.HushMethodSHA256(encoding.GetBytes(string.Format("{0}:{1}", Tools.BytesToStringHex(byteValueSendTo), valueDigest)), out hushSHA256))
                {
                    throw new Exception();
                }

            }
            catch
            {
                // The out parameter must be assigned on every path, so failure yields a
                // zero-filled 32-byte array; callers go by the false return.
                hushSHA256 = new byte[32];
                isSuccess = false;
            }

            return isSuccess;

        }

        /// <summary>
        /// 接続レスポンス命令
        /// </summary>
        public void MakeCommandConnectResponce()
        {
            // Builds a headerless Connect message with status Ok and version fixed at V1, unlike
            // MakeCommandConnect, which takes the version and uses status Send.
            Init();
            Protocol = DefineProtocolValue;
            Version = ESCVPnetVersion.V1;
            Type = ESCVPnetCommandType.Connect;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Ok;
            HeaderCount = 0x00;
            Headers.Clear();
        }

        /// <summary>
        /// パスワードレスポンス命令
        /// </summary>
        public void MakeCommandPasswordResponce()
        {
            // Builds a headerless Password message with status Ok and version fixed at V1.
            Init();
            Protocol = DefineProtocolValue;
            Version = ESCVPnetVersion.V1;
            Type = ESCVPnetCommandType.Password;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Ok;
            HeaderCount = 0x00;
            Headers.Clear();
        }

        /// <summary>
        /// パスワード解除プロンプト表示命令
        /// </summary>
        public void MakeCommandPassword(ESCVPnetVersion version)
        {
            // Builds a headerless Password message with status Send;
            // MakeCommandRequestProjectorIdentifier builds on it.
            Init();
            Protocol = DefineProtocolValue;
            Version = version;
            Type = ESCVPnetCommandType.Password;
            Reserved = 0x0000;
            Status = ESCVPnetStatus.Send;
            HeaderCount = 0x00;
            Headers.Clear();
        }

        /// <summary>
        /// Sends a Password-type message carrying a single identifier-request header; HeaderCount
        /// is raised to 1 to match it.
        /// </summary>
        public void MakeCommandRequestProjectorIdentifier(ESCVPnetVersion version)
        {
            MakeCommandPassword(version);
            HeaderCount = 0x01;

            ESCVPnetCommandHeader header = new ESCVPnetCommandHeader();

            header.MakeHeaderProjectorIdentifier();
            Headers.Add(header);
        }

        /// <summary>
        /// ESCVPtネットプロトコルをバイナリ配列に変換する
        /// </summary>
        /// <returns>バイナリ配列(失敗した場合長さ0の配列になる)</returns>
        public byte[] ConvertToBinary()
        {
            byte[] binaryData = null;

            try
            {
                using (MemoryStream memoryStrm = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(memoryStrm))
                {
                    // The protocol is written without a length prefix, so it takes 10 bytes after
                    // any Make method but none after Init alone.
                    writer.Write(Encoding.ASCII.GetBytes(Protocol));
                    writer.Write((byte)Version);
                    writer.Write((byte)Type);
                    // BinaryWriter writes the UInt16 as two little-endian bytes, which is the same
                    // order ParseCommand reads it in.
                    writer.Write(Reserved);
                    writer.Write((byte)Status);
                    // Writes the stored count rather than Headers.Count, so the two must agree or
                    // a receiver will mis-split the headers.
                    writer.Write(HeaderCount);

                    for (int i = 0; i < Headers.Count; i++)
                    {
                        // Each header is written as type, attribute and the whole Data array, with
                        // no length prefix.
                        writer.Write((byte)Headers[i].Type);
                        writer.Write(Headers[i].Attribute);
                        writer.Write(Headers[i].Data);
                    }

                    // Copies the full stream from position 0 into an array sized to the stream
                    // length. For example, a Hello response yields 16 + 3 × 18 = 70 bytes if every
                    // Data array holds 16 bytes.
                    binaryData = new byte[memoryStrm.Length];
                    memoryStrm.Seek(0, SeekOrigin.Begin);
                    memoryStrm.Read(binaryData, 0, binaryData.Length);
                }
            }
            catch (Exception)
            {
                // Any exception, such as a null Protocol or a null header Data, yields an empty
                // array rather than a partial message.
                binaryData = new byte[0];
            }

            return binaryData;
        }

        /// <summary>
        /// バイナリ値からコマンドタイプに変換する
        /// </summary>
        /// <param name="value">変換するバイナリ値</param>
        /// <param name="resultType">変換結果</param>
        /// <returns>変換の成否</returns>
        private static bool ConvertToESCVPnetCommandType(byte value, ref ESCVPnetCommandType resultType)
        {
            // Accepts only 0x01, 0x02 and 0x03; any other byte makes ParseCommand reject the
            // message.
            bool isSuccess = true;

            switch (value)
            {
                case 0x01:
                    {
                        resultType = ESCVPnetCommandType.Hello;
                        break;
                    }
                case 0x02:
                    {
                        resultType = ESCVPnetCommandType.Password;
                        break;
                    }
                case 0x03:
                    {
                        resultType = ESCVPnetCommandType.Connect;
                        break;
                    }
                default:
                    {
                        isSuccess = false;
                        break;
                    }
            }
            return isSuccess;
        }

        /// <summary>
        /// バイナリ値からステータスコードに変換する
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <param name="resultStatus">変換結果</param>
        /// <returns>変換の成否</returns>
        private static bool ConvertToESCVPnetStatus(byte value, ref ESCVPnetStatus resultStatus)
        {
            // Any byte not listed below fails the conversion and, through ParseCommand, rejects
            // the whole message.
            bool isSuccess = true;

            switch (value)
            {
                case 0x00:
                    {
                        resultStatus = ESCVPnetStatus.Send;
                        break;
                    }
                case 0x20:
                    {
                        resultStatus = ESCVPnetStatus.Ok;
                        break;
                    }
                case 0x40:
                    {
                        resultStatus = ESCVPnetStatus.BadRequest;
                        break;
                    }
                case 0x41:
                    {
                        resultStatus = ESCVPnetStatus.UnAuthorized;
                        break;
                    }
                case 0x43:
                    {
                        resultStatus = ESCVPnetStatus.Forbidden;
                        break;
                    }
                case 0x45:
                    {
                        resultStatus = ESCVPnetStatus.RequestNotAllowed;
                        break;
                    }
                case 0x53:
                    {
                        resultStatus = ESCVPnetStatus.ServiceUnavailable;
                        break;
                    }
                case 0x55:
                    {
                        resultStatus = ESCVPnetStatus.ProtocolVersionNotSupported;
                        break;
                    }
                default:
                    {
                        isSuccess = false;
                        break;
                    }
            }
            return isSuccess;
        }

        /// <summary>
        /// バイナリ値からESCVPnetプロトコルバージョンに変換する
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <param name="resultVersion">変換結果</param>
        /// <returns>変換の成否</returns>
        private static bool ConvertToESCVPnetVersion(byte value, ref ESCVPnetVersion resultVersion)
        {
            // Unlike the other converters, this sets NONE on failure, so the ref target never
            // keeps an older version.
            bool isSuccess = true;

            switch (value)
            {
                case 0x10:
                    {
                        resultVersion = ESCVPnetVersion.V1;
                        break;
                    }
                case 0x20:
                    {
                        resultVersion = ESCVPnetVersion.V2;
                        break;
                    }
                default:
                    {
                        isSuccess = false;
                        resultVersion = ESCVPnetVersion.NONE;
                        break;
                    }
            }
            return isSuccess;
        }


        /// <summary>
        /// 接続情報ヘッダのMACアドレスが無効値であるか
        /// </summary>
        public static bool IsUndefinedMacAddress(string macAddress)
        {
            // Returns true only for an exact match of twelve '0' characters; a null argument
            // throws, because Equals is called on it.
            bool isSet = false;

            if (macAddress.Equals("000000000000"))
            {
                isSet = true;
            }

            return isSet;
        }
        /// <summary>
        /// ESC/VPnetの命令種別定義
        /// </summary>
        public enum ESCVPnetCommandType : Byte
        {
            Hello = 0x01,       //接続時に、識別情報を送受信するためのコマンド
            Password = 0x02,    //認証実施を意味するタイプ
            Connect = 0x03,     //ESC/VPnetの接続を意味するタイプ
        }

        /// <summary>
        /// ESC/VPnetのレスポンスステータス定義
        /// </summary>
        public enum ESCVPnetStatus : Byte
        {
            Send = 0x00,    //送信用

            Ok = 0x20,
            BadRequest = 0x40,
            UnAuthorized = 0x41,
            Forbidden = 0x43,
            RequestNotAllowed = 0x45,

            ServiceUnavailable = 0x53,
            ProtocolVersionNotSupported = 0x55,
        }

    }
}
