/*
 * Holds the fixed values and per-projector state for multi-boot communication with projectors.
 * MBDefine supplies buffer sizes, status query commands with their reply scan templates, timeouts,
 * connect-request field values, phase codes and reply flags. A single phase integer carries three
 * independent fields: capability check in bits 0-2, multi-boot start in bits 3-6 and multi-boot
 * end in bits 7-10. Each field is read by masking with its MBDataInfoPhaseMask constant.
 * MBDataInfo wraps one MBDataInfoCore value in stInfo; its constructor allocates that value's byte
 * buffers and image info objects, and Copy overwrites it from another instance.
 */
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB.Common
{
    /// <summary>
    /// Only compile-time constants; no instance state, so the class is used just for its constant
    /// names.
    /// </summary>
    class MBDefine
    {
        public const int MaxPath = 260;

        /*----------------------------------------------------*/
        /* データサイズ                                       */
        /*----------------------------------------------------*/

        /* 通信系は、easyconnecの仕様書に記載のリミット値。EscvpNetDefine.hの値も参照。 */
        public const int MBCommunicateEasyconnectUdpSendSize = 1024;
        public const int MBCommunicateEasyConnectUdpRecvSize = 1024;
        public const int MBCommunicateEasyConnectTcpSendSize = 1024;
        public const int MBCommunicateEasyConnectTcpRecvSize = 1024;

        /* ユニークID,キーワードのバイト数 */
        public const int PrjUniqueIdSize = 6;
        public const int PrjKeywordMaxLen = 16;

        /* インサイド⇒コントロール、コントロール⇒インサイドの内部コマンドのテキスト部分のコマンド名称文字列 */
        public const string InsideCommctrlCmdsendPwStatus = "PWSTATUS?\x0d";
        /// <summary>
        /// Both query commands end in a carriage return (\x0d), sent as part of the command text.
        /// </summary>
        public const string InsideCommctrlCmdsendMbStatus = "MBSTATUS?\x0d";
        /// <summary>
        /// Scan template for the PWSTATUS reply, with three hexadecimal fields.
        /// </summary>
        public const string RecvScantempPwStatus = "PWSTATUS=%X %X %X";		//スキャンテンプレート
        /// <summary>
        /// Scan template for the MBSTATUS reply, with two two-digit hexadecimal fields followed by
        /// a colon.
        /// </summary>
        public const string RecvTemp2MbStatus = "MBSTATUS=%02X %02X:";         //スキャンテンプレート

        /*----------------------------------------------------*/
        /*     定数                                           */
        /*----------------------------------------------------*/

        /* 同時通信数 */
        public const int SameTimeCommunicateNumMax = 64;
        public const int EscvpCmdTimeoutMbAlpha = 180;

        /* EasyMPのタイムアウト値設定（※通信層内のタイムアウト値には余裕が持たせてあるためここでは特に余裕は持たせていない） */
        public const int EasyconnectCapabilityRecvTimeout = 12;
        public const int EasyconnectConnectTimeout = 12;
        public const int EasyconnectDisconnectTimeout = 12;
        public const int EasyconnectServerCtrlTimeout = 60;
        public const int PictureControlTimeout = 120;

        /*----------------------------------------------------*/
        /* easyConnect-接続要求 構造体情報                      */
        /*----------------------------------------------------*/
        public const byte EasyconnectReqconnectUseencryptionVal = 0;
        public const byte EasyconnectReqconnectKeepaliveModeVal = 0;
        public const byte EasyconnectReqconnectKeepaliveTimeVal = 3;
        public const byte EasyconnectReqconnectCommunicationControlFlgVal = 1;

        /*----------------------------------------------------*/
        /* マルチブート通信処理向けのフェーズ情報                 */
        /*----------------------------------------------------*/

        /*--------------------------------------------*/
        /* 1-2 フェーズ・・・・・・能力確認            */
        /*--------------------------------------------*/
        public const int MBDataInfoPhaseMaskCapability = 0x0007;        //bit0,1,2
        /// <summary>
        /// The three masks do not overlap, so one phase integer can hold a value from each field at
        /// once, e.g. 0x0092 &amp; 0x0007 = 0x02 (CapabilityWaitreply), &amp; 0x0078 = 0x10
        /// (MBStartEscvpRequest1), &amp; 0x0780 = 0x80 (MBEndStartRequest).
        /// </summary>
        public const int MBDataInfoPhaseMaskMBStart = 0x0078;               //bit 3,4,5,6
        public const int MBDataInfoPhaseMaskMBEnd = 0x0780;               //bit 7,8,9,10

        /// <summary>
        /// Zero means idle in all three fields at once; each field's own Idol value is also zero.
        /// </summary>
        public const int MBDataInfoPhaseIdol = 0x00000000;
        public const int MBDataInfoPhaseCapabilityIdol = 0x00000000;
        public const int MBDataInfoPhaseCapabilityRequest = 0x00000001;
        public const int MBDataInfoPhaseCapabilityWaitreply = 0x00000002;
        public const int MBDataInfoPhaseCapabilityReply = 0x00000003;
        public const int MBDataInfoPhaseCapabilityFail = 0x00000004;

        public const int MBDataInfoPhaseMBStartIdol = 0x00000000;
        /// <summary>
        /// Start phases step by 8 because the field begins at bit 3, e.g. EscvpRequest1 0x10 is 2
        /// shifted left by 3.
        /// </summary>
        public const int MBDataInfoPhaseMBStartRequest = 0x00000008;
        public const int MBDataInfoPhaseMBStartEscvpRequest1 = 0x00000010;
        public const int MBDataInfoPhaseMBStartEscvpWaitReply1 = 0x00000018;
        public const int MBDataInfoPhaseMBStartEscvpReply1 = 0x00000020;
        //(追加)
        public const int MBDataInfoPhaseMBStartPoweronRequest = 0x00000028;
        public const int MBDataInfoPhaseMBStartPoweronWaitReply = 0x00000030;
        public const int MBDataInfoPhaseMBStartPoweronReply = 0x00000038;

        public const int MBDataInfoPhaseMBStartEscvpRequest2 = 0x00000040;
        public const int MBDataInfoPhaseMBStartEscvpWaitReply2 = 0x00000048;
        public const int MBDataInfoPhaseMBStartEscvpReply2 = 0x00000050;
        public const int MBDataInfoPhaseMBStartImageRequest = 0x00000058;
        public const int MBDataInfoPhaseMBStartImageWaitReply = 0x00000060;
        public const int MBDataInfoPhaseMBStartImageReply = 0x00000068;
        public const int MBDataInfoPhaseMBStartImageNextWait = 0x00000070;
        /// <summary>
        /// 0x78 sets every bit of the start mask, so Fail is the highest value this field can hold.
        /// </summary>
        public const int MBDataInfoPhaseMBStartFail = 0x00000078;

        public const int MBDataInfoPhaseMBEndIdol = 0x00000000;
        /// <summary>
        /// End phases step by 0x80 because the field begins at bit 7, e.g. EscvpRequest 0x100 is 2
        /// shifted left by 7; Fail 0x400 is 8 shifted left by 7.
        /// </summary>
        public const int MBDataInfoPhaseMBEndStartRequest = 0x00000080;
        public const int MBDataInfoPhaseMBEndEscvpRequest = 0x00000100;
        public const int MBDataInfoPhaseMBEndEscvpWaitReply = 0x00000180;
        public const int MBDataInfoPhaseMBEndEscvpReply = 0x00000200;
        public const int MBDataInfoPhaseMBEndCmdRequest = 0x00000280;
        public const int MBDataInfoPhaseMBEndWaitReply = 0x00000300;
        public const int MBDataInfoPhaseMBEndCmdReply = 0x00000380;
        public const int MBDataInfoPhaseMBEndFail = 0x00000400;

        /*--------------------------------------------*/
        /* escvpRecvFlgのフラグ一覧                    */
        /*--------------------------------------------*/
        public const int MBDataInfoEscvpRecvFlgNoRecv = 0x00000000;
        /// <summary>
        /// Each reply type has its own bit, so they are combined with OR and All (0x3) is the value
        /// once both PwStatus and MbStatus replies are flagged.
        /// </summary>
        public const int MBDataInfoEscvpRecvFlgPwStatus = 0x00000001;
        public const int MBDataInfoEscvpRecvFlgMbStatus = 0x00000002;
        public const int MBDataInfoEscvpRecvFlgAll = 0x00000003;

    };
}


namespace GaldaLix.Model.Communication.Projector.MB.Common
{
    class MBDataInfo
    {
        /*--------------------------------------------------------*/
        /* メンバ変数 実体宣言部                                  */
        /*--------------------------------------------------------*/
        public MBDataInfoCore   stInfo;

        /*--------------------------------------------------------*/
        /* コンストラクタ                                         */
        /*--------------------------------------------------------*/
        public MBDataInfo()
        {
            // Both buffers are one byte longer than PrjUniqueIdSize (6) and PrjKeywordMaxLen (16).
            stInfo.byUniqueID = new byte[7];
            stInfo.byKeyword = new byte[17];
            // The current and next image info get separate instances.
            stInfo.imageInfo = new MBImageInfo();
            stInfo.imageNextInfo = new MBImageInfo();
        }

        /// <summary>
        /// The argument is passed by ref but only read; the caller's variable still refers to the
        /// same instance afterwards.
        /// </summary>
        public void Copy(ref MBDataInfo refMBDataInfo)
        {
            stInfo = refMBDataInfo.stInfo;
        }
    };

}
