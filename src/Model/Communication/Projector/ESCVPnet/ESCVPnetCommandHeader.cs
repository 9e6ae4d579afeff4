/*
 * Holds one header record of a projector command: a kind, an attribute byte and a data block meant
 * to be 16 bytes. Each Make method overwrites all three fields for one kind, padding ASCII text
 * with zero bytes up to 16. SetESCVPnetCommandHeader fills the fields from raw bytes, checking the
 * kind through ConvertHeaderType and checking the data length, and it resets through Init on any
 * failure. The constructor also runs Init, so Data is a zeroed 16-byte array right after
 * construction.
 */
using System.Linq;
using System.Text;

namespace GaldaLix.Model.Communication.Projector.ESCVPnet
{
    public class ESCVPnetCommandHeader
    {
        // ヘッダ情報に付加するデータのサイズ
        public const int DefineDataBuffSize = 16;

        // ヘッダタイプ
        public enum HeaderType
        {
            Null = 0,                   // ヘッダタイプの初期値
            Password = 1,               // パスワード（現在のパスワード）
            NewPassword = 2,            // 新しいパスワード 
            ProjectorName = 3,          // プロジェクタ名
            IMType = 4,                 // IMタイプ
            ProjectorCommandType = 5,   // プロジェクタコマンドタイプ
            ProjectorIdentifier = 6,    // プロジェクタID
            /// <summary>
            /// _MAX is one past the last real kind and bounds the loop in ConvertHeaderType, so any
            /// new kind must be placed before it.
            /// </summary>
            _MAX                        // 判定用
        }

        // パスワードの属性（データ部のデータ形式）
        public enum HeaderAttributePassword : byte
        {
            Null = 0,   // NULLの時、データは無視される
            Plain = 1,  // 平文
            MultiProjection = 2,  // 複数台プロジェクタ（無視）
            Challenge = 3,  // CHALLENGE (DATAは無視され、0で送信される)
            Response1 = 4, // Response1
            Response2 = 5, // Response2
            Nonce = 6,     // Nonce
        }

        // プロジェクタ名属性（データ部のデータ形式）
        public enum HeaderAttributeProjectorName : byte
        {
            Null = 0,   // NULLの時、データは無視される
            ASCII = 1,  // ASCII
            ShiftJIS = 2, // ShiftJIS
            EucJP = 3,  // EucJP
        }

        // プロジェクタ識別子属性（データ部のデータ形式）
        public enum HeaderAttributePjIdentifier : byte
        {
            Null = 0,   // NULLの時、データは無視される
            SerialNumber = 1,   // プロジェクタID種類識別子
        }

        // メンバ（ヘッダ情報）
        public HeaderType Type;
        public byte Attribute;
        /// <summary>
        /// Init sets this to a 16-byte zero array. The text-based Make methods replace it with a
        /// new array, and SetESCVPnetCommandHeader stores the caller's array reference itself.
        /// </summary>
        public byte[] Data;

        #region コンストラクタ、初期化メソッド

        // コンストラクタ(初期化処理のみ)
        public ESCVPnetCommandHeader()
        {
            Init();
        }

        // 初期化メソッド
        public void Init()
        {
            Type = HeaderType.Null;
            Attribute = 0;
            Data = new byte[DefineDataBuffSize];
        }
        #endregion

        #region メンバ設定メソッド
        // メンバ設定メソッド
        public bool SetESCVPnetCommandHeader(byte type, byte attribute, byte[] data)
        {
            bool ret = false;
            try
            {
                // A byte outside 1..6 maps to Null and is rejected just like 0, so 7 fails as
                // well.
                Type = ConvertHeaderType(type);
                if (Type == HeaderType.Null)
                {
                    throw new System.Exception();
                }
                Attribute = attribute;
                // A null data argument also throws here and ends in the same catch.
                if (data.Length != DefineDataBuffSize)
                {
                    throw new System.Exception();
                }
                Data = data;
                ret = true;
            }
            catch (System.Exception)
            {
                ret = false;
                // Init clears all three fields, so a failed call never leaves a new Type mixed
                // with old Data.
                Init();
            }
            return ret;
        }
        #endregion
        #region ヘッダの作成

        public bool MakeHeaderPasswordPlain(string password)
        {
            Type = HeaderType.Password;
            Attribute = (byte)HeaderAttributePassword.Plain;
            byte[] AddDat = null;

            // Pads to 16 bytes with zeros, so a 5-character password gets 11 zero bytes. At 16 or
            // more characters no padding is added, and Data takes every encoded byte, so it can
            // hold more than 16.
            if (password.Length < DefineDataBuffSize)
            {
                AddDat = new byte[DefineDataBuffSize - password.Length];
            }
            else
            {
                AddDat = new byte[0];
            }
            Data = Encoding.ASCII.GetBytes(password).Concat(AddDat).ToArray();

            return true;
        }

        public bool MakeHeaderPasswordChallengeGetDigest()
        {
            Type = HeaderType.Password;
            Attribute = (byte)HeaderAttributePassword.Challenge;
            Data = new byte[DefineDataBuffSize]; // 16バイト0x00

            return true;
        }

        public bool MakeHeaderProjectorIdentifier()
        {
            Type = HeaderType.ProjectorIdentifier;
            // 1 equals HeaderAttributePjIdentifier.SerialNumber.
            Attribute = 1;
            Data = new byte[DefineDataBuffSize];

            return true;
        }

        public bool MakeHeaderProjectorName(string name)
        {
            Type = HeaderType.ProjectorName;
            Attribute = (byte)HeaderAttributeProjectorName.ASCII;
            byte[] AddDat = null;

            // Uses the same padding rule as the password header: "PJ01" becomes 4 ASCII bytes plus
            // 12 zero bytes.
            if (name.Length < DefineDataBuffSize)
            {
                AddDat = new byte[DefineDataBuffSize - name.Length];
            }
            else
            {
                AddDat = new byte[0];
            }
            Data = Encoding.ASCII.GetBytes(name).Concat(AddDat).ToArray();

            return true;
        }

        public bool MakeHeaderIMType(int type)
        {
            Type = HeaderType.IMType;
            // The int is narrowed to one byte, so only values 0..255 carry over unchanged.
            Attribute = (byte)type;
            Data.Initialize();

            return true;
        }

        public bool MakeHeaderProjectorCommandType()
        {
            Type = HeaderType.ProjectorCommandType;
            Attribute = 0x21;
            Data.Initialize();

            return true;
        }

        #endregion

        public static HeaderType ConvertHeaderType(byte value)
        {
            HeaderType ret = HeaderType.Null;
            // Walks every kind from Null up to, but not including, _MAX and returns the one whose
            // numeric value equals the byte. For example, 5 yields ProjectorCommandType, and any
            // byte with no match returns Null.
            for (HeaderType i = HeaderType.Null; i < HeaderType._MAX; i++)
            {
                if ((byte)i == value)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }
    }
}
