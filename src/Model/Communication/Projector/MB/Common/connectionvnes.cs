/*
 * Defines the enums and fixed-layout structs that MB code uses for Easyconnect command bodies and
 * headers, RFB-style server init and pixel format data, and a state record (MBDataInfoCore)
 * holding phases, timeouts, retry counts and image data. The StructLayout structs use Pack = 1, so
 * their fields sit back to back with no padding, and their marshaled bytes map field by field onto
 * a byte buffer. Nested structs are laid out inline: RfbPixelFormat sits inside RfbServerInitMsg,
 * which sits inside EconCommandReqconnect. A change to any inner field therefore shifts every
 * later offset of the outer command.
 */
using System;
using System.Windows;

using System.Runtime.InteropServices;

namespace GaldaLix.Model.Communication.Projector.MB.Common
{
    /// <summary>
    /// 映像配信起動度処理種別
    /// </summary>
    public enum MBStartProcessFlg
    {
        /// <summary>
        /// Unknown = 0 is the default value, so a zero-initialized field of this type, such as
        /// nMBStartProcessFlg in MBEasyconnectCommunicateInfoCore, reads as Unknown until it is
        /// set.
        /// </summary>
        Unknown = 0,
        MBStart = 1,
        MBEnd = 2,
    }

    /// <summary>
    /// 映像配信情報更新処理種別
    /// </summary>
    public enum EditMBDataInfoMapProcessKind
    {
        /// <summary>
        /// Numbering starts at 1, so default(EditMBDataInfoMapProcessKind) is 0 and matches no
        /// named member.
        /// </summary>
        MonitorAdd = 1,
        MonitorEdit = 2,
        MonitorDel = 3,
        MbInfoEdit = 4,
    }

    /// <summary>
    /// 電源状態
    /// </summary>
    [ System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming" , "CA1720:IdentifiersShouldNotContainTypeNames" , MessageId = "unit" ) ]
    public enum PjPwStatus
    {
        Unknown = 0,    // 0x00 : 不明
        Standby = 1,    // 0x01 : スタンバイ
        WarmUp = 2,    // 0x02 : WarmUp
        Normal = 3,    // 0x03 : 電源 ON
        CoolDown = 4,    // 0x04 : CoolDown
        Abnormal = 5,    // 0x05 : 電源異常
        Network = 6,    // 0x06 : Network 設定
        /// <summary>
        /// Abnormality sits apart at 255 rather than following 6, so code that range-checks these
        /// values cannot treat them as contiguous; it is also a different member from Abnormal (5).
        /// </summary>
        Abnormality = 255     // 0xFF : 取得失敗
    }

    #region 構造体
    /// <summary>
    /// Easyconnect接続要求データ
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 , Size = 44 )]
    internal struct EconCommandReqconnect
    {
        /// <summary>
        /// With Pack = 1 the offsets are useEncryption 0, EncPassword 1 to 8, subnetMask 9,
        /// gateAddress 13, the three flag bytes 17 to 19, and vnesInitMsg 20 to 43, which totals
        /// exactly the declared Size of 44.
        /// </summary>
        public byte useEncryption;

        /// <summary>
        /// ByValArray embeds the password as a fixed 8-byte block inside the struct instead of a
        /// reference.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray , SizeConst = 8 )]
        public byte[] EncPassword;

        public uint subnetMask;   // 追加
        public uint gateAddress;  // 追加

        public byte KeepAliveMode;          // 追加
        public byte KeepAliveSendInterval;      // 追加

        public byte CommunicationControlFlag;    // 追加

        /// <summary>
        /// RfbServerInitMsg is 24 bytes (2 + 2 + 16-byte pixel format + 4), filling this struct up
        /// to byte 44; any field added here or in the nested structs makes the natural size exceed
        /// 44.
        /// </summary>
        public RfbServerInitMsg vnesInitMsg;
    }

    /// <summary>
    /// Size = 44 pads this 4-byte body out to 44 bytes, the same length as EconCommandReqconnect,
    /// so all three command bodies marshal to one size.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 , Size = 44 )]
    internal struct EconCommandRecapability
    {
        public byte capabilityType;
        public byte reserved1;
        public byte reserved2;
        public byte reserved3;
    }

    /// <summary>
    /// As with EconCommandRecapability, only the first 4 of the 44 bytes belong to a field; the
    /// rest is padding.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 , Size = 44 )]
    internal struct EconCommandServercontrol
    {
        public uint parameter;
    }

    /// <summary>
    /// Fields total 20 bytes: a 4-byte magicnum, a 4-byte version, then three uints for the
    /// address, the command ID and the data size.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 )]
    internal struct EconHeader
    {
        [MarshalAs( UnmanagedType.ByValArray , SizeConst = 4 )]
        public byte[] magicnum;
        [MarshalAs( UnmanagedType.ByValArray , SizeConst = 4 )]
        public byte[] version;
        public uint IPaddress;
        public uint commandID;
        public uint datasize;
    }

    /// <summary>
    /// Marshals to 26 bytes: 6-byte projUniqInfo, 16-byte projKeyword, then the 4-byte IPaddress;
    /// the 6 and 16 match the uint8[6] and uint8[16] notes on byUniqueID and byKeyword in
    /// MBDataInfoCore.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 )]
    internal struct EconRecord
    {
        [MarshalAs( UnmanagedType.ByValArray , SizeConst = 6 )]
        public byte[] projUniqInfo;
        [MarshalAs( UnmanagedType.ByValArray , SizeConst = 16 )]
        public byte[] projKeyword;
        public uint IPaddress;
    }

    /// <summary>
    /// Marshals to 16 bytes. The first ten fields follow the RFB pixel-format order, and the last
    /// three bytes, which RFB leaves as padding, hold serviceKind and econTcpPort here.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 )]
    internal struct RfbPixelFormat
    {
        public byte bitsPerPixel;
        public byte depth;
        public byte bigEndian;
        public byte trueColour;
        public ushort redMax;
        public ushort greenMax;
        public ushort blueMax;
        public byte redShift;
        public byte greenShift;
        public byte blueShift;

        /// <summary>
        /// One byte wide, so it can hold a ServiceKind value (Networkscreen 0, Messagebroadcasting
        /// 1, Reserve 2) cast to byte.
        /// </summary>
        public byte serviceKind;
        public ushort econTcpPort;
    }

    /// <summary>
    /// Marshals to 24 bytes: width at 0, height at 2, the 16-byte pixel format at 4, and nameLength
    /// at 20.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 )]
    internal struct RfbServerInitMsg
    {
        public ushort framebufferWidth;
        public ushort framebufferHeight;
        public RfbPixelFormat format;
        public uint nameLength;
    }

    /// <summary>
    /// Backed by byte, so each value casts to a one-byte field without loss.
    /// </summary>
    internal enum ServiceKind : byte
    {
        Networkscreen = 0,
        Messagebroadcasting = 1,
        Reserve = 2,
    }

    /// <summary>
    /// With Pack = 1 this marshals to 22 bytes: two encoding bytes, nine ushorts (18 bytes) for
    /// alignment, size limits and process speed, and two reserved bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential , CharSet = CharSet.Ansi , Pack = 1 )]
    internal struct SupportEncoding
    {
        //rfbEncoding
        public byte rfb_encoding;//UCHAR
        //TightEncoding
        public byte tight_encoding;//UCHAR
        //Alignment
        public ushort  alignment_x;//USHORT
        public ushort  alignment_y;//USHORT
        //Resolution
        public ushort  unit_width;//UINT16
        public ushort  unit_height;//UINT16
        public ushort  minimum_width;//UINT16
        public ushort  minimum_height;//UINT16
        public ushort  maximum_width;//UINT16
        public ushort  maximum_height;//UINT16
        //ProcessSpeed
        public ushort  process_speed;//USHORT
        //Reserve1
        public byte  reserved01;//UCHAR
        //Reserve2
        public byte reserved02; //UCHAR
    }

    /// <summary>
    /// MBData情報構造体
    /// </summary>
    internal struct MBDataInfoCore
    {
        /// <summary>
        /// Monitor固有ID
        /// </summary>
        public Int32 uniqueID;

        /// <summary>
        /// 送信フェーズ
        /// </summary>
        public Int32 nPhase;

        /// <summary>
        /// フェーズタイムアウト時間
        /// </summary>
        public DateTime stTimeout;

        /// <summary>
        /// 能力情報リトライ数
        /// </summary>
        public Int32 nCapabilityTryNum;

        /// <summary>
        /// EasyCoNECT受信フラグ
        /// </summary>
        /// <remarks>0:受信しない 1:受信する</remarks>
        public int nESCVPRecvFlg;

        /// <summary>
        /// 電源ステータス
        /// </summary>
        [
            System.Diagnostics.CodeAnalysis.SuppressMessage(
                "Microsoft.Naming" ,
                "CA1720:IdentifiersShouldNotContainTypeNames" ,
                MessageId = "unit"
            )
        ]
        public PjPwStatus nPower;

        /// <summary>
        /// 映像配信ステータス
        /// </summary>
        /// <remarks>
        /// 0:停止中
        /// 1:配信準備中
        /// 2:配信中
        /// </remarks>
        public int nMBStatus;

        /// <summary>
        /// PowerOn再試行数
        /// </summary>
        public Int32 nPowerOnTryNum;


        /// <summary>
        /// プロジェクタ固有情報
        /// </summary>
        public byte[] byUniqueID; // uint8 [6]

        /// <summary>
        /// Keyword情報
        /// </summary>
        public byte[] byKeyword;  // uint8 [16]

        /// <summary>
        /// プロジェクタ解像度X
        /// </summary>
        public UInt16 nPrjPanelX;

        /// <summary>
        /// プロジェクタ解像度Y
        /// </summary>
        public UInt16 nPrjPanelY;

        /// <summary>
        /// 対応符号化能力
        /// </summary>
        public SupportEncoding stSupportEncodingJpeg;

        /// <summary>
        /// 配信画像情報
        /// </summary>
        public GaldaLix.Model.Data.info.MBImageInfo imageInfo;

        /// <summary>
        /// 配信ファイル位置
        /// </summary>
        public Int32 nMBDispIndex;

        /// <summary>
        /// 次画像表示時刻
        /// </summary>
        public DateTime stTimeNextDisp;

        /// <summary>
        /// 配信画像ファイル情報
        /// </summary>
        public Data.MBFileList mbFileListTmp;

        /// <summary>
        /// PJの解像度情報
        /// </summary>
        public Data.MBImage mbImage;

        /// <summary>
        /// 自分IPアドレス
        /// </summary>
        public UInt32 ulMyIP;

        /// <summary>
        /// サブネットマスク
        /// </summary>
        public UInt32 ulMySubnetMask;

        /// <summary>
        /// ゲートウェイ
        /// </summary>
        public UInt32 ulMyGateway;

        /// <summary>
        /// 能力情報取得試行回数
        /// </summary>
        public Int32 nConnectTryCount;

        /// <summary>
        /// 次フェーズ
        /// </summary>
        public Int32 nNextPhase;

        /// <summary>
        /// 配信次画像情報
        /// </summary>
        public GaldaLix.Model.Data.info.MBImageInfo imageNextInfo;

        /// <summary>
        /// MBファイルリスト
        /// </summary>
        public Data.MBFileList mbNextFileListTmp;
    };
    #endregion

}
