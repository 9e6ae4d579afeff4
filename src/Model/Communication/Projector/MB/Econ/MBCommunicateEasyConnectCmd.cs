/*
 * Builds the binary commands sent to a projector for a screen-sharing session and decodes the
 * replies that come back. Init must run first. It stores the server's IP, subnet mask and gateway
 * and fills a default screen description, and MakeCmd refuses to build anything until then.
 * MakeCmd writes a common header and any command-specific parts into the shared buffer m_szData,
 * and leaves the command's length in m_nDataSize. AnalysisCmd checks the header of one received
 * command and reads the body for the kinds it knows. It leaves the command kind, panel size, JPEG
 * support and projector unique ID in public fields for the caller to read.
 */
using System;
using System.Linq;
using System.Windows;
using GaldaLix.Model.Communication.Projector.MB.Common;

namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    /// <summary>
    /// Mottoベースコントロールコマンド動的ライブラリを提供するクラス
    /// </summary>
    internal class MBCommunicateEasyConnectCmd
    {
        #region メンバ変数

        /// <summary>コマンド送受信処理初期化済みフラグ</summary>
        private bool m_bInitOKFlg;
        /// <summary>サーバ側IPアドレス</summary>
        private uint m_ulIP;
        /// <summary>サーバ側サブネットマスク</summary>
        private uint m_ulSubnetMask;
        /// <summary>サーバ側ゲートウェイ</summary>
        private uint m_ulGateway;
        /// <summary>サーバ側スクリーン情報</summary>
        private Common.RfbServerInitMsg m_strfbServerInitMsg;

        /// <summary>コマンド情報サイズ</summary>
        public UInt64           m_nDataSize;
        /// <summary>コマンドID</summary>
        public Int32            m_nCmdID;
        /// <summary>投写パネルサイズ幅</summary>
        public UInt16           m_nPrjPanelX;
        /// <summary>投写パネルサイズ高さ</summary>
        public UInt16           m_nPrjPanelY;
        /// <summary>プロジェクタのJpeg圧縮対応情報</summary>
        public Common.SupportEncoding m_stSupportEncodingJpeg;
        /// <summary>投写パネルがサーバー制御できるか</summary>
        public Common.EconCommandServercontrol m_stEconCommandServerControl;

        /// <summary>コマンドバッファ</summary>
        public Byte[]           m_szData = new byte[1024 + 1];
        /// <summary>プロジェクタUniqueID格納領域(7Byte分確保)</summary>
        public Byte[]           m_byUniqueID = new Byte[7];
        /// <summary>プロジェクタパス格納領域(17Byte分確保)</summary>
        public Byte[]           m_byKeyword = new Byte[17];

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Only the scalar fields are zeroed here. The screen description is filled only by Init,
        /// and the buffers get their sizes from their initializers: 1025 bytes for commands, and 7
        /// and 17 bytes for the ID and keyword.
        /// </summary>
        public MBCommunicateEasyConnectCmd()
        {
            // Starts false, so MakeCmd returns -1 until Init has run.
            m_bInitOKFlg        = false;
            m_ulIP              = 0;
            m_ulSubnetMask      = 0;
            m_ulGateway         = 0;
            m_nDataSize         = 0;
            m_nCmdID            = 0;
            m_nPrjPanelX        = 0;
            m_nPrjPanelY        = 0;
        }
        ~MBCommunicateEasyConnectCmd()
        {
        }
        #endregion

        #region publicメソッド
        /// <summary>
        /// The three addresses are kept as uint values exactly as they will be written into
        /// outgoing headers and REQ_CONNECT, and the method always returns 0. Calling it again
        /// resets the screen description to 1024x768 and the registry port, discarding any size or
        /// port that an earlier REQ_CONNECT stored.
        /// </summary>
        public int Init(uint ulIP, uint ulSubnetMask, uint ulGateway)
        {
            m_ulIP              = ulIP;
            m_ulSubnetMask      = ulSubnetMask;
            m_ulGateway         = ulGateway;
            // Default size that REQ_CONNECT sends when the caller supplies no resolution of its
            // own.
            m_strfbServerInitMsg.framebufferWidth                   = 1024;
            m_strfbServerInitMsg.framebufferHeight                  = 768;
            m_strfbServerInitMsg.nameLength                         = 0;
            // 32 bits per pixel, little-endian true colour, with 8 bits per channel (max 255). The
            // shifts put red in the lowest byte, green in the next and blue in the third; for
            // example, a pixel value of 0x00FF8000 decodes as red 0, green 0x80, blue 0xFF.
            m_strfbServerInitMsg.format.bitsPerPixel                = 32;
            m_strfbServerInitMsg.format.depth                       = 32;
            m_strfbServerInitMsg.format.bigEndian                   = 0;
            m_strfbServerInitMsg.format.trueColour                  = 1;
            m_strfbServerInitMsg.format.redMax                      = 255;
            m_strfbServerInitMsg.format.greenMax                    = 255;
            m_strfbServerInitMsg.format.blueMax                     = 255;
            m_strfbServerInitMsg.format.redShift                    = 0;
            m_strfbServerInitMsg.format.greenShift                  = 8;
            m_strfbServerInitMsg.format.blueShift                   = 16;
            m_strfbServerInitMsg.format.serviceKind                 = 1;
            // The port is read from the engine's registry settings, so the engine's data manager
            // must exist before Init is called.
            var enginesettings = MonitorEngine.Engine.DataMgr.RegistryInfo;
            // The cast keeps only the low 16 bits of the stored value; for example, 70000 becomes
            // 4464.
            m_strfbServerInitMsg.format.econTcpPort                 = (UInt16)enginesettings.MBInfo.m_nEasyConnectTCPPort;

            // Set only after every default above has been written.
            m_bInitOKFlg        = true;
            return 0;
        }

        /// <summary>
        /// Code From MakeCmdRecord
        /// UNIQUEIDに対応するコマンドバッファを作成します。
        /// </summary>
        /// <param name="easyConnectMakeCmdInfo">コマンド作成情報</param>
        /// <returns>処理結果コード</returns>
        public Int32 MakeCmd(ref EasyConnectMakeCmdInfo easyConnectMakeCmdInfo)
        {
            // Return codes: 0 when a command was built, -1 before Init, -2 for an unknown command
            // ID. An exception is only logged.
            var ret = 0;

            try
            {
                EconCommandHeader stCommandHeader = new EconCommandHeader();
                EconHeader stHeader         = new EconHeader();
                int nCmdID                  = easyConnectMakeCmdInfo.nCmdID;

                // Both arrays are allocated at four bytes to receive the copies below. BlockCopy
                // copies the full length of each define array, so those arrays must fit in four
                // bytes.
                stHeader.magicnum           = new byte[4];
                stHeader.version            = new byte[4];

                // Checked before the buffer is touched, so a call made before Init leaves m_szData
                // and m_nDataSize as the previous command left them.
                if (!m_bInitOKFlg)
                {
                    ret = -1;
                    return ret;
                }
                // Resets the write position. Every StructToBytes call below receives m_nDataSize
                // by reference as its running offset, so each command starts at byte 0 and the
                // order of the calls is the order of the bytes sent.
                m_nDataSize         = 0;

                GaldaLix.Common.Tools.BlockCopy(Common.EconDefine.EconMagicNumber, 0, stHeader.magicnum, 0, Common.EconDefine.EconMagicNumber.Count());
                GaldaLix.Common.Tools.BlockCopy(Common.EconDefine.EconProtoVersion, 0, stHeader.version, 0, Common.EconDefine.EconProtoVersion.Count());

                // Every command carries the server IP given to Init, whatever its kind.
                stHeader.IPaddress = m_ulIP;

                switch (nCmdID)
                {
                    // REQ_CONNECT is laid out as the common header, then the command header, then
                    // the REQ_CONNECT body, then one projector record.
                    case (int)EconCommandID.Reqconnect:          // 0x0004 REQ_CONNECT to server
                        {
                            EconCommandReqconnect stReqConnect = new EconCommandReqconnect();
                            stReqConnect.EncPassword = new Byte[8];
                            EconRecord stRecord = new EconRecord();
                            stRecord.projKeyword = new Byte[16];
                            // The record's arrays are sized 16 and 6 bytes. The unique ID copy
                            // below takes exactly 6 bytes from the caller's byUniqueID, so that
                            // array must hold at least 6.
                            stRecord.projUniqInfo = new Byte[6];

                            // 初期化要求で解像度情報設定済みならそちらを使用。
                            if (easyConnectMakeCmdInfo.nFrameBufferWidth != 0 && easyConnectMakeCmdInfo.nFrameBufferHeight != 0)
                            {
                                // Both values must be non-zero; for example, 1920x0 keeps the
                                // previous size. The override is stored in the shared screen
                                // description, so a later REQ_CONNECT with width or height 0
                                // reuses it rather than 1024x768, until Init runs again.
                                m_strfbServerInitMsg.framebufferWidth   = easyConnectMakeCmdInfo.nFrameBufferWidth;
                                m_strfbServerInitMsg.framebufferHeight  = easyConnectMakeCmdInfo.nFrameBufferHeight;
                            }

                            // 動的ライブラリ初期化要求で受信した情報を設定する。
                            m_strfbServerInitMsg.format.econTcpPort = easyConnectMakeCmdInfo.dwEasyConnectTCPPort;

                            // The port written just above also stays in the shared description,
                            // replacing Init's registry port for this command and later ones.
                            stHeader.commandID  = (UInt32)nCmdID;
                            // datasize counts only what follows the common header: the command
                            // header, REQ_CONNECT and one record. AnalysisCmd reads it the same
                            // way and adds the common header size back to get the full length.
                            stHeader.datasize   = (UInt32)(
                                GaldaLix.Common.Tools.GetStructSize(typeof(EconCommandHeader)) +
                                GaldaLix.Common.Tools.GetStructSize(typeof(EconCommandReqconnect)) +
                                GaldaLix.Common.Tools.GetStructSize(typeof(EconRecord))
                                );

                            // 共通ヘッダー部転送
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stHeader);

                            // コマンドヘッダー部転送
                            stCommandHeader.recordCount = (Byte)1;
                            // recordCount 1 matches the single EconRecord appended at the end.
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stCommandHeader);

                            // REQ_CONNECT 部転送
                            stReqConnect.useEncryption = 0;
                            // Mask and gateway come from Init. Encryption is off, so the 8-byte
                            // EncPassword goes out as zeros.
                            stReqConnect.subnetMask = m_ulSubnetMask;
                            stReqConnect.gateAddress = m_ulGateway;
                            stReqConnect.KeepAliveMode = 0;
                            stReqConnect.KeepAliveSendInterval = 3;
                            stReqConnect.CommunicationControlFlag = 1;
                            // Copies the current screen description, including any resolution and
                            // port set above.
                            stReqConnect.vnesInitMsg = m_strfbServerInitMsg;
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stReqConnect);

                            // 追加データ設定 Start
                            GaldaLix.Common.Tools.BlockCopy(easyConnectMakeCmdInfo.byUniqueID, 0, stRecord.projUniqInfo, 0, stRecord.projUniqInfo.Count());

                            // The record names the target projector by its own IP and unique ID,
                            // separately from the server IP in the common header.
                            stRecord.IPaddress = easyConnectMakeCmdInfo.ulPrjIP;

                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stRecord);

                            // 追加データ設定 End
                        }
                        break;

                    // Header only with datasize 0, so the command is exactly one common header
                    // long.
                    case (int)EconCommandID.Reqrestart:       // 0x0006 proj -> server
                        {
                            stHeader.commandID = (UInt32)nCmdID;
                            stHeader.datasize  = (UInt32)0;
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stHeader);    // common header部転送
                        }
                        break;
                    // A common header, then a command header with recordCount 0 and no record,
                    // then the EconCommandServercontrol exactly as default-constructed here.
                    case (int)EconCommandID.Servercontrol:    // 0x0016 server -> proj
                        {
                            EconCommandServercontrol stEconCommandServercontrol = new EconCommandServercontrol();
                            stHeader.commandID = (UInt32)nCmdID;
                            stHeader.datasize = (UInt32)(GaldaLix.Common.Tools.GetStructSize(typeof(EconCommandHeader)) + GaldaLix.Common.Tools.GetStructSize(typeof(EconCommandReqconnect)));
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stHeader);    // common header部転送

                            stCommandHeader.recordCount = 0;
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stCommandHeader);

                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stEconCommandServercontrol);
                        }
                        break;

                    // ID 20 is built like disconnect: a header-only command with datasize 0.
                    case 20:                                                 // 0x0014
                        {
                            stHeader.commandID = (UInt32)nCmdID;
                            stHeader.datasize = (UInt32)0;
                            GaldaLix.Common.Tools.StructToBytes(ref m_szData, ref m_nDataSize, ref stHeader);    // common header部転送
                        }
                        break;

                    // Nothing has been written for an unknown ID, so m_nDataSize stays 0 after the
                    // reset above.
                    default:
                        // 不明なコマンド
                        ret = -2;
                        break;
                }
            }
            catch (Exception e)
            {
                // The log text contains the whole exception, including its stack trace.
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Error!!{0}", e.ToString()));
            }

            return ret;
        }

        /// <summary>
        /// Code From AnalysisCmdRecord
        /// バッファの中身を参照してコマンドを解析する。
        /// </summary>
        /// <param name="szDataBuff">コマンドデータバッファ</param>
        /// <param name="nDataBuffSize">szDataBuffの実サイズ</param>
        /// <param name="nAnalysisCmdSize">解析したコマンドサイズ</param>
        /// <returns>処理結果コード</returns>
        public Int32 AnalysisCmd(ref Byte[] szDataBuff, UInt64 nDataBuffSize, ref UInt64 nAnalysisCmdSize)
        {
            // Logs entry with the buffer size. Every return path logs a matching End(n) carrying
            // its return code.
            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Start.BuffSize[{0}]", nDataBuffSize));

            try
            {
                // Parses the capability body once the projector record has been read.
                CapabilityAnalysis stAnalysis = new CapabilityAnalysis();
                EconHeader reqHeader = new EconHeader();
                UInt64 uResAnalysisSize = 0;

                EconRecord stRecord = new EconRecord();
                // ヘッダー部の解析を行なう。
                // サイズチェック。
                m_nCmdID = 0;
                Array.Clear(m_byUniqueID, 0, m_byUniqueID.Length);
                Array.Clear(m_byKeyword, 0, m_byKeyword.Length);
                // Results from the previous call are cleared before any check. A reply that fails
                // a check or has an unknown ID therefore leaves m_nCmdID and the panel size at 0
                // rather than stale values.
                m_nPrjPanelX = 0;
                m_nPrjPanelY = 0;
                // Fresh empty structures replace the previous JPEG-support and server-control
                // results.
                m_stSupportEncodingJpeg = new Common.SupportEncoding();
                m_stEconCommandServerControl = new Common.EconCommandServercontrol();

                // Reads the common header starting at offset 0. uResAnalysisSize is advanced by
                // ref and becomes the offset where the body begins. A result of 0 or less is
                // treated as a header size error; return 1 leaves nAnalysisCmdSize as the caller
                // passed it.
                if (GaldaLix.Common.Tools.BytesToStruct(ref reqHeader, ref szDataBuff, nDataBuffSize, ref uResAnalysisSize) <= 0)
                {
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 Header Size Error!!"));
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(1)."));
                    return 1;
                }

                // Zeroed once the header is read, so returns 2 and 3 report a size of 0.
                nAnalysisCmdSize = 0;

                //  マジックナンバー　チェック
                if (!Enumerable.SequenceEqual(reqHeader.magicnum, Common.EconDefine.EconMagicNumber))
                {
                    // SequenceEqual needs the same length and the same bytes as the defines. A
                    // header with a different magic number or version returns 2.
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 Header(MagicNumber) Error!!"));
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(2)."));
                    return 2;
                }

                //  バージョン　チェック
                if (!Enumerable.SequenceEqual(reqHeader.version, Common.EconDefine.EconProtoVersion))
                {
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 Header(Version) Error!!"));
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(2)."));
                    return 2;
                }

                //  データサイズ　フィールド値チェック
                if (reqHeader.datasize > (nDataBuffSize - uResAnalysisSize))
                {
                    // Returns 3 when the declared body is longer than the bytes left after the
                    // header. For example, with 10 bytes left, a datasize of 12 returns 3 while 10
                    // passes.
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 EasyConnect Size Error!!"));
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(3)."));
                    return 3;
                }

                //  CMDごとで次のパケットか異常系のチェクを行う
                switch (reqHeader.commandID)      //  コマンドチェック
                {
                    // The body starts with a projector record, read right after the common header.
                    // SetAnalysisData then parses from the offset just past that record.
                    case (uint)EconCommandID.Capability:           //  0x0015
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_capability)."));

                        // 追加情報分のサイズ取得
                        if (GaldaLix.Common.Tools.BytesToStruct(ref stRecord, ref szDataBuff, nDataBuffSize, ref uResAnalysisSize) <= 0)
                        {
                            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 EasyConnect Size Error!!"));
                            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(3)."));
                            return 3;
                        }


                        // Only when SetAnalysisData returns 0 are the ID, keyword, panel size and
                        // JPEG support copied. Otherwise they stay as reset, but m_nCmdID still
                        // marks a capability reply and the method returns 0.
                        if (stAnalysis.SetAnalysisData(szDataBuff, uResAnalysisSize) == 0)
                        {
                            // Copies as many bytes as the parsed record's arrays hold into the 7-
                            // and 17-byte fields, so those arrays must not be longer.
                            GaldaLix.Common.Tools.BlockCopy(stRecord.projUniqInfo, 0, this.m_byUniqueID, 0, stRecord.projUniqInfo.Count());
                            GaldaLix.Common.Tools.BlockCopy(stRecord.projKeyword, 0, this.m_byKeyword, 0, stRecord.projKeyword.Count());
                            this.m_nPrjPanelX = stAnalysis.ColorSpase.width;
                            this.m_nPrjPanelY = stAnalysis.ColorSpase.height;
                            this.m_stSupportEncodingJpeg = stAnalysis.SupportEncodingJpeg;
                        }

                        m_nCmdID = (int)EconCommandID.Capability;

                        break;
                    // The connected, client-error, disconnect-client and finish-restart replies
                    // have no body parsed here. Only m_nCmdID is set, and nAnalysisCmdSize still
                    // covers their whole declared body.
                    case (uint)EconCommandID.Connected:            //  CMD_CONNECTEDの返答
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_connected)."));
                        m_nCmdID = (int)EconCommandID.Connected;
                        break;

                    case (uint)EconCommandID.Clienterror:          // CMD_CLIENTERRの返答
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_clienterror)."));
                        m_nCmdID = (int)EconCommandID.Clienterror;
                        break;

                    case (uint)EconCommandID.Disconclient:         // 0x0008 server -> proj
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_disconclient)."));
                        m_nCmdID = (int)EconCommandID.Disconclient;
                        break;
                    case (uint)EconCommandID.Servercontrol:        // 0x0016 server ->proj
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_servercontrol)."));
                        // 追加情報分のサイズ取得
                        if (GaldaLix.Common.Tools.BytesToStruct(ref this.m_stEconCommandServerControl, ref szDataBuff, nDataBuffSize, ref uResAnalysisSize) <= 0)
                        {
                            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 EasyConnect Size Error!!"));
                            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(3)."));
                            return 3;
                        }
                        m_nCmdID = (int)EconCommandID.Servercontrol;
                        break;
                    case (uint)EconCommandID.Finishrestart:        // 0x0007 server ->proj
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(e_cmd_finishrestart)."));
                        m_nCmdID = (int)EconCommandID.Finishrestart;
                        break;
                    // Unknown IDs are only logged. m_nCmdID stays 0, but the method returns 0 and
                    // reports the full size.
                    default:
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 Kind(Unknown({0})).", reqHeader.commandID));
                        break;
                }

                // Full length of this command: the common header size plus the declared datasize.
                // For the header-only commands MakeCmd builds (datasize 0), this equals the header
                // size, so a buffer holding several commands can be walked one command at a time.
                nAnalysisCmdSize = (UInt32)GaldaLix.Common.Tools.GetStructSize(typeof(EconHeader)) + reqHeader.datasize;
            }
            catch (Exception e)
            {
                // Any exception during parsing returns -2 and is logged with its text.
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR, string.Format(">>>>>3 Unknown Error!!({0}).", e.ToString()));
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(-2)."));
                return -2;
            }

            GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_COMMU_MB, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_TRACE, string.Format(">>>>>3 End(0)."));

            // 0 is also returned for a capability body that failed to parse and for unknown IDs;
            // m_nCmdID tells these cases apart.
            return 0;
        }
        #endregion
    }

    // EasyConnectの通信情報格納構造体
    internal class MBEasyconnectCommunicateInfo
    {
        /// <summary>
        /// The constructor does not set this field.
        /// </summary>
        public MBEasyconnectCommunicateInfoCore stInfo;

        public MBEasyconnectCommunicateInfo()
        {
        }
    }
}
