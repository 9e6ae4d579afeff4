/*
 * Reads the encrypted settings file "EMP Monitor.dat" from a folder and loads it into the public
 * V4.10 environment, group and projector fields. ReadData opens the file and checks its size. It
 * then decrypts the bytes with MonitorLibraryCommon.Decrypt and passes them to
 * AssignByteDataToStruct. That method checks a fixed product header, reads the version int that
 * follows it, and sends the data to one of three parsers. The V4.00 and V4.02 parsers read records
 * in their older struct layouts, copy them into V4.10 structs and reset view defaults. ReadData
 * then compares the parsed application password with the one in the registry, and every outcome is
 * reported as one of the integer codes 1001–1008.
 */
using GaldaLix.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using static GaldaLix.Common.Tools;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Windows;
using System.Security.Principal;


namespace GaldaLix.Model.Data.MonitorVer400
{
    /// <summary>
    /// .datファイルに関連した機能
    /// Ver4.00でのふるまいに合わせて実装したため、処理内容を吟味したうえで使用すること。
    /// </summary>
    class Monitor400DatFileMgr
    {

        #region マクロ

        /// <summary>
        /// Return codes shared by ReadData and every parser: 1001 means success, and each other
        /// value identifies the stage that rejected the file, so callers compare against these
        /// constants rather than a bool.
        /// </summary>
        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK = 1001;

        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_NG = 1002;

        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_OPEN = 1003;

        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID = 1004;

        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_VERSION = 1005;

        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_ITEM_NUM_MAX = 1006;

        //ファイルの復号化に失敗
        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FAIL_TO_DECRYPT = 1007;

        //ファイルの復号化に成功したがパスワードが不一致
        public const int DATACLASS_RETURNCODE_ERROR_SETTINGFILE_MISMATCH_PASSWORD = 1008;


        /// <summary>
        /// File name that ReadData appends to the given folder with a backslash separator.
        /// </summary>
        public const string EMP_DAT_PATH = "EMP Monitor.dat";
        #endregion


        #region 定数

        /// <summary>
        /// Limit on groups plus projectors combined; each parser compares the sum of the two counts
        /// read from the file against it before unmarshalling any record.
        /// </summary>
        const int MAX_ITEM_NUM_NT = 1024;		//DATファイル格納登録数

        /// <summary>
        /// Width of the product name field; the header check compares ENV_PRODUCT_SIZE + 1 = 33
        /// bytes, and the 4-byte version int starts right after, at offset 33.
        /// </summary>
        const int ENV_PRODUCT_SIZE = 32;		//EnvData ProductName

        //v4.10
        public const int  ENV_INFO_DATA			= 2024;	//EnvironmentInfo
        /// <summary>
        /// Record sizes in bytes for the 410 layout, with the 2024-byte environment block defined
        /// just above; AnalysisData uses them both as slice offsets and as per-record buffer sizes,
        /// so each must equal the marshalled size of its V4.10 struct.
        /// </summary>
        public const int  GRP_INFO_DATA				= 256;		//GroupItemInfo
        public const int  PRJ_INFO_DATA			= 256;		//ProjectorItemInfo
		
        //ここからVer4.00のコードを使用する時に参照する定義群
        //v4.00
        const int  ENV_INFO_DATA_V400		= 1402;	//EnvironmentInfo
        /// <summary>
        /// V4.00 layout: a 1402-byte environment block, 61-byte groups and 123-byte projectors,
        /// used by AnalysisDataV400 to locate records before widening them to V4.10 structs.
        /// </summary>
        const int  GRP_INFO_DATA_V400		= 61;		//GroupItemInfo
        const int  PRJ_INFO_DATA_V400		= 123;		//ProjectorItemInfo

        //v4.02
        const int ENV_INFO_DATA_V402		= 2024;	//EnvironmentInfo
        /// <summary>
        /// The V4.02 sizes equal the 410 ones, but records are still unmarshalled into the V402
        /// struct types and copied member by member.
        /// </summary>
        const int GRP_INFO_DATA_V402		= 256;		//GroupItemInfo
        const int PRJ_INFO_DATA_V402		= 256;		//ProjectorItemInfo


        /// <summary>
        /// Text expected at the start of the decrypted data, followed by NUL padding; it is the
        /// same for all three accepted versions, so the header check runs before the version
        /// dispatch.
        /// </summary>
        const string SETTINGFILE_PRODUCT = "EMP Monitor V4.00";
        const string SETTINGFILE_PRODUCT_INVALID = "";
        /// <summary>
        /// Version ints read after the header: 410 goes to AnalysisData, 100 to AnalysisDataV400
        /// and 402 to AnalysisDataV402. -1 is what GetSettingFileVersion returns for data too short
        /// to hold a version, and it is reported as FILE_INVALID rather than FILE_VERSION.
        /// </summary>
        const int SETTINGFILE_VERSION = 410;
        const int SETTINGFILE_VERSION_V400 = 100;
        const int SETTINGFILE_VERSION_V402 = 402;
        const int SETTINGFILE_VERSION_INVALID = -1;

        /// <summary>
        /// Main view kind written by UpdateEnvDataInitV410 when a V4.00 or V4.02 file is migrated.
        /// </summary>
        const int FLG_MAINVIEW_KIND_GROUPVIEW = 0;//メイン画面の表示状態

        /// <summary>
        /// One bit per list-view column; the mask is stored in MainListViewColumnDispFlg.
        /// </summary>
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_KIND = (1 << 0);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_GROUP = (1 << 1);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_PROJECTOR = (1 << 2);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_DISPNAME = (1 << 3);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_IP = (1 << 4);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_POWER = (1 << 5);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_LAMPTIME = (1 << 6);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_SOURCE = (1 << 7);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_TEMP = (1 << 8);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_EXPOSITION = (1 << 9);//メイン画面ListViewの表示項目
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_ERROR = (1 << 10);//メイン画面ListViewの表示項目
        /// <summary>
        /// Equals the highest single column bit (1 &lt;&lt; 10 = 1024), not a count of columns.
        /// </summary>
        public const int FLG_MAINVIEW_LISTVIEWCOLUMN_MAX = FLG_MAINVIEW_LISTVIEWCOLUMN_ERROR;
        /// <summary>
        /// Default column mask: bits 0, 1, 3, 5, 6, 8 and 10 give 1 + 2 + 8 + 32 + 64 + 256 + 1024
        /// = 1387 (0x56B), so the PROJECTOR, IP, SOURCE and EXPOSITION columns start hidden.
        /// </summary>
        const int FLG_MAINVIEW_LISTVIEWCOLUMN_DEFAULT = (
            FLG_MAINVIEW_LISTVIEWCOLUMN_KIND |
            FLG_MAINVIEW_LISTVIEWCOLUMN_GROUP |
            FLG_MAINVIEW_LISTVIEWCOLUMN_DISPNAME |
            FLG_MAINVIEW_LISTVIEWCOLUMN_POWER |
            FLG_MAINVIEW_LISTVIEWCOLUMN_LAMPTIME |
            FLG_MAINVIEW_LISTVIEWCOLUMN_TEMP |
            FLG_MAINVIEW_LISTVIEWCOLUMN_ERROR);

        //WINDOWS表示設定
        //CONTROLパネルのWinControl
        const int FLG_TEMP_LEVEL_DISP_OFF = 0x00000000;
        /// <summary>
        /// Zero means the feature is off; these become the migrated defaults for LogOutputFlg and
        /// TempLevelDispFlg.
        /// </summary>
        const int FLG_LOG_OUTPUT_OFF = 0x00000000;

        /*ユーザー設定デフォルト値*/
        //メイン画面の表示状態
        const int SETTINGFILE_DEF_MAINVIEW_SORTKEY1 = 8;//DISPNAME
        /// <summary>
        /// Sort key defaults reuse column bit values: 8 equals FLG_MAINVIEW_LISTVIEWCOLUMN_DISPNAME
        /// (1 &lt;&lt; 3) and 2 equals FLG_MAINVIEW_LISTVIEWCOLUMN_GROUP (1 &lt;&lt; 1).
        /// </summary>
        const int SETTINGFILE_DEF_MAINVIEW_SORTKEY2 = 2;//GROUP
        const int SETTINGFILE_DEF_LOG_OUTPUT = FLG_LOG_OUTPUT_OFF;//LOG OUT PUT OFF
        const int SETTINGFILE_DEF_TEMP_LEVEL_DISP = FLG_TEMP_LEVEL_DISP_OFF;//0:温度レベルの表示OFF
        const int SETTINGFILE_DEF_USERLAMP_WARNING = 0x00000000;//0:uerlamp0:uerlamp画面表示するか(off)
        const int SETTINGFILE_DEF_MAINVIEW_KIND = FLG_MAINVIEW_KIND_GROUPVIEW;//0:GroupViewにして起動
        /// <summary>
        /// UpdateEnvDataInitV410 writes all of these defaults over migrated environment data, so
        /// files already in the 410 layout keep their saved values.
        /// </summary>
        const int SETTINGFILE_DEF_MAINVIEW_LISTVIEWCOLUMN = (FLG_MAINVIEW_LISTVIEWCOLUMN_DEFAULT);	//0:ListViewColumnの項目(初期値)

        /*メール送信フラグ*/
        const int FLG_MAILEVENT_A_LAMP_TURNON		= (1 << 0);	//ランプ点灯警告
        /// <summary>
        /// Each mail event occupies its own bit of a SendEvent mask, so several events can be
        /// enabled at once with bitwise OR.
        /// </summary>
        const int FLG_MAILEVENT_A_LAMP_CAP		= (1 << 1);	    //累積点灯時間によるランプカバーの交換する時期
        const int FLG_MAILEVENT_A_LAMP_CUT		= (1 << 2);	    //累積点灯時間によるランプの交換する時期
        const int FLG_MAILEVENT_A_FAN				= (1 << 3);	        //ファンの異常
        const int FLG_MAILEVENT_A_SENSOR			= (1 << 4);			//センサーの異常
        const int FLG_MAILEVENT_A_TEMP			= (1 << 5);			//温度異常
        const int FLG_MAILEVENT_A_SYSTEM			= (1 << 6);		//システム警告
        const int FLG_MAILEVENT_A_CAPACITOR		= (1 << 7);		//コンデンサーの異常
        const int FLG_MAILEVENT_W_LAMP			= (1 << 8);			//累積点灯時間によるランプカバーの交換または3D用ランプ冷却機構を交換する時期です
        const int FLG_MAILEVENT_W_NOSIGNAL		= (1 << 9);		//映像入力がありません
        const int FLG_MAILEVENT_W_AIRFILTER		= (1 << 10);		//エアフィルター清掃/交換警告 
        const int FLG_MAILEVENT_W_HIGHTEMP		= (1 << 11);		//ボード過熱警告
        const int FLG_MAILEVENT_L_TCP				= (1 << 12);			//TCP/IP通信不正
        const int FLG_MAILEVENT_L_ESCVP			= (1 << 13);		//プロジェクタ通信警告
        const int FLG_MAILEVENT_L_PASSWD			= (1 << 14);		//EasyMP Monitorパスワードが指定されていません
        /// <summary>
        /// UpdateEnvDataInitV410 ORs bits 15, 16 and 17 together (32768 + 65536 + 131072 = 229376,
        /// or 0x38000) into each SendEvent1_x mask on migration.
        /// </summary>
        const int FLG_MAILEVENT_W_AIRFILTER_NOEQUIP		= (1 << 15);//エアフィルタ機構未装着
        const int FLG_MAILEVENT_W_AIRFILTER_AIRDOWN		= (1 << 16);//エアフィルターの清掃（風量低下）警告
        const int FLG_MAILEVENT_W_AIRFILTER_TROUBLE		= (1 << 17);//エアフィルターの清掃（動作異常）警告
        const int FLG_MAILEVENT_A_AIRFILTER_AIRDOWN		= (1 << 18);//エアフィルター清掃の警告により供給系統の運転が停止しました。
        const int FLG_MAILEVENT_A_AIRFILTER_TROUBLE		= (1 << 19);//エアフィルター清掃の警告により供給系統の運転、排気系統の運転が停止しました。
        const int FLG_MAILEVENT_A_BALLAST			= (1 << 20);	        //バラスターの異常
        const int FLG_MAILEVENT_A_AUTO_IRIS		= (1 << 21);		//オートアイリスの異常
        const int FLG_MAILEVENT_W_BALLAST			= (1 << 22);	        //バラスターの警告
        const int FLG_MAILEVENT_W_CINEMAFILTER	= (1 << 23);	    //シネマブラックフィルター軸動作異常
        const int FLG_MAILEVENT_W_SHUTTER			= (1 << 24);		//取込口シャッター異常
        const int FLG_MAILEVENT_A_CINEMAFILTER	= (1 << 25);	    //シネマブラックフィルター異常
        const int FLG_MAILEVENT_A_SHUTTER			= (1 << 26);	//排気シャッター異常
        /// <summary>
        /// Bits 0 to 27 of the first mask are assigned here; no bit in this range is shared by two
        /// events.
        /// </summary>
        const int FLG_MAILEVENT_A_COOLER_PELTIER		= (1 << 27);	//ペルチェ冷却の異常

        /*絶対に使用されない警告文(将来の使用を想定)*/
        const uint FLG_MAILEVENT_N_AIRFILTER_CLEAN		= ( (1u<<31)|(1u<<30)|(1u<<29)|(1u<<28));				//エアフィルター清掃警告 

        /// <summary>
        /// Bits for a second event mask; they start again from bit 0 and so must not be mixed with
        /// the FLG_MAILEVENT_ values above.
        /// </summary>
        const int FLG_MAILEVENT2_A_COOLER_PUMP			=(1<<0);	    //ポンプ冷却の異常
        //ここからVer4.02に追加
        const int FLG_MAILEVENT2_A_EXHAUST_SHUTTER	    = (1<<1);   //排気シャッターの異常
        const int FLG_MAILEVENT2_W_OTHER_WARNING			= (1<<2);//その他警告
        const int FLG_MAILEVENT2_W_INTERACTIVE				= (1<<3);//インタラクティブ警告
        const int FLG_MAILEVENT2_W_OBSTACLE				= (1<<4);//障害物警告
        const int FLG_MAILEVENT2_A_OBSTACLE				= (1<<5);//障害物異常

        /// <summary>
        /// The flags in this group continue the second mask's bit sequence from bit 6 up to bit 14.
        /// </summary>
        const int FLG_MAILEVENT2_W_PJ_POSITION			= (1<<6);//内蔵確認用

        const int FLG_MAILEVENT2_W_LAMP_KIND			= (1<<7);//内蔵確認用 ランプ種別警告

        const int FLG_MAILEVENT2_W_PJ_ANGLE				= (1<<8);//内蔵確認用

        const int FLG_MAILEVENT2_W_LASER					= (1<<9);//内蔵確認用
        const int FLG_MAILEVENT2_A_LASER					= (1<<10);//内蔵確認用

        const int FLG_MAILEVENT2_A_LENS_MOUNT			= (1<<11);//内蔵確認用
        const int FLG_MAILEVENT2_A_LENS_SHIFT				= (1<<12);//内蔵確認用

        const int FLG_MAILEVENT2_A_RETARDATIONPLATE		= (1<<13);//内蔵確認用

        const int FLG_MAILEVENT2_A_SUPPLYVOLTAGE			= (1<<14);//内蔵確認用

        /*以下の変数に代入してください*/
        //【EnvironmentInfo】
        public EnvironmentInfoV410 m_sEnvDataV410;		//環境設定値
        /// <summary>
        /// The arrays are sized by the counts stored in the file, not by MAX_ITEM_NUM_NT.
        /// </summary>
        public GroupItemInfoV410[] m_sGrpDataV410;		//グループ設定値
        public ProjectorItemInfoV410[] m_sPrjDataV410;	//登録設定値
        #endregion

        #region コンストラクタ

        public Monitor400DatFileMgr( )
        {
            // The environment starts as a default-valued struct and both arrays start as null, so
            // readers must expect null until a parser has allocated them.
            m_sEnvDataV410 = new EnvironmentInfoV410();
            m_sGrpDataV410 = null;
            m_sPrjDataV410 = null;
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// Returns FUNC_OK only when the file exists, has a valid size, decrypts, parses and
        /// carries the registry password. Parsers set the fields before later checks, so after
        /// ITEM_NUM_MAX, FILE_INVALID or MISMATCH_PASSWORD the fields may already hold partly or
        /// fully read data.
        /// </summary>
        public int ReadData(string strDatFolderPath, ref Dictionary<int, int> UniqueIDDictionaty)
        {
            // Builds a Windows path by joining the folder and the fixed file name with a
            // backslash.
            string strDatFilePath = strDatFolderPath + @"\" + EMP_DAT_PATH;

            //エラーフラグ
            int nErrorFlg = DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK;

            // Any exception not handled by the inner blocks, for example from decryption, parsing
            // or the registry read, is logged and mapped to FUNC_NG.
            try
            {
                //ファイルオープン
                FileStream fileStreamData;//ファイルストリームオブジェクト

                // A missing file and an exception while opening both return FILE_OPEN; only the
                // log message differs.
                try
                {
                    // The existence check comes first so that a missing file is reported without
                    // an exception being thrown.
                    if( System.IO.File.Exists( strDatFilePath ) )
                    {
                        fileStreamData = new FileStream( strDatFilePath, FileMode.Open, FileAccess.Read );
                    }
                    else
                    {
                        GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("Invalid File Path :{0}", strDatFilePath), MethodBase.GetCurrentMethod().Name);
                        return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_OPEN;
                    }
                }
                catch (Exception e)
                {
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,"Excepcion has occured in FileStream New", MethodBase.GetCurrentMethod().Name);
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("DatFileVer4.cs ReadData(string strDatFolderPath) : {0}", e.ToString()
                        ), MethodBase.GetCurrentMethod().Name);
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_OPEN;
                }

                // Upper bound on the encrypted file length; a larger file is rejected as
                // ITEM_NUM_MAX before any bytes are read, which is the same code the parsers
                // return for too many items.
                long lMaxLen = 264192;

                // The length is taken from the stream and drives the size checks and the read
                // buffer below.
                long lFileLength = fileStreamData.Length;
                //ファイルサイズの確認
                if( lFileLength > lMaxLen )
                {
                    fileStreamData.Close( );
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_ITEM_NUM_MAX;
                }
                // An empty file is rejected as FILE_INVALID and logged separately from other size
                // errors.
                if( lFileLength == 0 )
                {
                    fileStreamData.Close( );
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("{0} is Empty",EMP_DAT_PATH), MethodBase.GetCurrentMethod().Name);
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
                }
                // The encrypted length must be a whole number of 16-byte blocks. For example, 2048
                // bytes passes, while 2050 fails and logs the remainder 2.
                if( lFileLength % 16 != 0 )
                {
                    fileStreamData.Close( );
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("{0} is 16Byte Alignment Error. [{1}({2})]", EMP_DAT_PATH, lFileLength, lFileLength % 16), MethodBase.GetCurrentMethod().Name);
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
                }

                //ストリームからバイト配列に読み込み
                byte[] dataraw = new byte[ fileStreamData.Length];
                try
                {
                    // The whole file goes into one buffer sized to the stream length, and a read
                    // exception is reported as FILE_OPEN.
                    fileStreamData.Read(dataraw, 0, dataraw.Length);
                }
                catch (Exception e)
                {
                    fileStreamData.Close();
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,"Excepcion has occured in FileStream Read", MethodBase.GetCurrentMethod().Name);
                    GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("DatFileVer4.cs ReadData(string strDatFilePath) : {0}", e.ToString()
                        ), MethodBase.GetCurrentMethod().Name);
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_OPEN;
                }

                //ファイルクローズ
                fileStreamData.Close();

                //CommonLibraryを用いて復号化
                byte[] data = MonitorLibraryCommon.Decrypt(dataraw);

                // Decrypt signals failure with null instead of throwing, and this is mapped to
                // FAIL_TO_DECRYPT.
                if (data == null)//復号化に失敗
                {
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FAIL_TO_DECRYPT;
                }

                //解析

                nErrorFlg = AssignByteDataToStruct(data);
                // Parse errors are returned unchanged, so the password check runs only on data
                // that parsed fully.
                if (nErrorFlg != DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK)
                {
                    return nErrorFlg;
                }

                // The password comes from the environment just parsed, so this step depends on
                // AssignByteDataToStruct having filled m_sEnvDataV410.
                char[] settingFilePassword = m_sEnvDataV410.BasicInfo.GetAppPassword();

                char[] regStrPassword = Monitor400RegistryAccess.GetRegistryAppPassword();

                // On a mismatch the method returns 1008, but the parsed fields stay set.
                if (!CheckCharArrayMatch(settingFilePassword, regStrPassword))
                {
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_MISMATCH_PASSWORD;
                }


            }
            catch (Exception e)
            {
                GaldaLix.Common.Tools.DebugLog(GaldaLix.Common.LOG_TYPE.LOG_TYPE_IMPORT, GaldaLix.Common.LOG_LEVEL.LOG_LEVEL_ERROR,string.Format("DatFileVer4.cs ReadData(string strDatFilePath) : {0}", e.ToString()
                    ),MethodBase.GetCurrentMethod().Name);

                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_NG;
            }


            return nErrorFlg;
        }

        #endregion


        #region プライベート処理

        /// <summary>
        /// Turns both arrays into strings and strips trailing NUL characters, so a zero-padded
        /// fixed buffer matches a shorter array with the same text. For example,
        /// {'a','b','\0','\0'} and {'a','b'} match. The comparison is ordinal and case-sensitive,
        /// and NULs inside the text are kept.
        /// </summary>
        private bool CheckCharArrayMatch(char[] CharArray1,char[] CharArray2)
        {
            string strCA1 = new string(CharArray1);
            strCA1 = strCA1.TrimEnd('\0');

            string strCA2 = new string(CharArray2);
            strCA2 = strCA2.TrimEnd('\0');

            bool Ret = false;

            if (strCA1 == strCA2)
            {
                Ret = true;
            }
            else
            {
                Ret = false;
            }

            return Ret;

        }

        /// <summary>
        /// The product header is checked before the version is used. As a result, a wrong header
        /// returns FILE_INVALID even when the version is known, and an unknown version returns
        /// FILE_VERSION only after the header has matched.
        /// </summary>
        private int AssignByteDataToStruct(byte[] byteData)
        {
            int SettingFileVer = GetSettingFileVersion(byteData);

            //エラーフラグ
            int nErrorFlg = DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK;


            //Product名のチェック
            char[] productName = new char[ENV_PRODUCT_SIZE + 1];
            // The expected array has 33 chars: the product text followed by NUL padding.
            // SequenceEqual therefore requires the decoded 33 header bytes to hold exactly that
            // text and zeros after it.
            SETTINGFILE_PRODUCT.ToCharArray( ).CopyTo( productName , 0);
            if( !GetSettingFileProductName( byteData ).SequenceEqual( productName ) )
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }

            if (SETTINGFILE_VERSION == SettingFileVer)
            {
                nErrorFlg = AnalysisData(byteData);

            }else if (SETTINGFILE_VERSION_V400 == SettingFileVer){
                //変換用
                nErrorFlg = AnalysisDataV400(byteData);


            }else if (SETTINGFILE_VERSION_V402 == SettingFileVer)
            {
                //変換用
                nErrorFlg = AnalysisDataV402(byteData);
            }
            else
            {
                // -1 means the data was too short to hold a version, so it is treated as a damaged
                // file rather than an unsupported one.
                if( SETTINGFILE_VERSION_INVALID == SettingFileVer )
                {
                    return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
                }
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_VERSION;
            }

            return nErrorFlg;
        }

        /// <summary>
        /// Decodes the first 33 bytes with the system default encoding. Data shorter than 34 bytes
        /// yields an empty array, which can never equal the 33-element expected array, so short
        /// data fails the header check.
        /// </summary>
        private char[] GetSettingFileProductName( byte[] byteData )
        {
            // Productは32バイト + NULL終端文字("\0")分の0埋めしている
            if( byteData.Length < ENV_PRODUCT_SIZE + 1 + 1 )
            {
                return "".ToCharArray( );
            }

            byte[] getByteData = byteData.Take( ENV_PRODUCT_SIZE + 1 ).ToArray( );
            return Encoding.Default.GetString( getByteData ).ToCharArray( );
        }

        /// <summary>
        /// Reads the 4 bytes at offsets 33–36 with BitConverter, so the byte order is the
        /// machine's. Data shorter than 38 bytes returns -1.
        /// </summary>
        private int GetSettingFileVersion( byte[] byteData )
        {
            int iSettingFileVer = -1;

            // ファイルバージョンサイズ・チェック
            if( byteData.Length < ENV_PRODUCT_SIZE + 1 + 4 + 1 )
            {
                return iSettingFileVer;
            }

            // ファイルのバージョン情報のセット
            iSettingFileVer = BitConverter.ToInt32( byteData.Skip( ENV_PRODUCT_SIZE + 1 ).Take( 4 ).ToArray( ) , 0 );

            return iSettingFileVer;
        }

        /// <summary>
        /// Marshals the struct into a temporary unmanaged block, copies nSize bytes into buff
        /// starting at nStartPos and advances nStartPos by nSize. buff must have room for nSize
        /// bytes at that offset.
        /// </summary>
        private static void TStructToByte< TStruct >( ref byte[] buff , ref ulong nStartPos , ref TStruct stData ) where TStruct : struct
        {
            int nSize = Marshal.SizeOf( typeof( TStruct ) );

            IntPtr hAlloc = Marshal.AllocHGlobal( nSize );

            Marshal.StructureToPtr( stData , hAlloc , false );

            Marshal.Copy(hAlloc , buff, (int)nStartPos , nSize );

            // The unmanaged block is freed right after the copy, so no pointer to it remains after
            // the method returns.
            Marshal.FreeHGlobal( hAlloc );

            //writePositionの更新
            nStartPos = nStartPos + (ulong)nSize;

        }


        /// <summary>
        /// The reverse of TStructToByte: copies Marshal.SizeOf(TStruct) bytes from buff at
        /// nStartPos into a temporary block and marshals them into stData. When bCheck is true, the
        /// method returns false without touching stData if the struct would pass nBuffSize. bShirt
        /// decides whether nStartPos moves past the record, which is how the parsers step through
        /// consecutive records.
        /// </summary>
        private static bool ByteToTStruct< TStruct >(
            ref TStruct stData , ref byte[] buff , ulong nBuffSize , ref ulong nStartPos , bool bCheck = true , bool bShirt = true ) where TStruct : struct
        {
            int nSize = Marshal.SizeOf( typeof( TStruct ) );

            // For example, a 256-byte struct at position 0 in a 2024-byte buffer passes, since 256
            // + 0 ≤ 2024; the record loops pass bCheck as false and skip this test.
            if( bCheck && nSize + (int)nStartPos > (int)nBuffSize )
            {
                return false;
            }

            IntPtr hAlloc = Marshal.AllocHGlobal( nSize );

            Marshal.Copy( buff, (int)nStartPos , hAlloc , nSize );

            // PtrToStructure builds the struct from the copied bytes according to its marshalling
            // layout.
            stData = (TStruct)Marshal.PtrToStructure( hAlloc , typeof( TStruct ) );

            Marshal.FreeHGlobal( hAlloc );

            if( bShirt )
            {
                nStartPos = nStartPos + (ulong)nSize;
            }

            return true;
        }


        /// <summary>
        /// The 410 layout is [environment 2024][int group count][int projector count][groups, 256
        /// each][projectors, 256 each], with zero padding to a multiple of 16 bytes. Each section
        /// is sliced out with Take and Skip and then unmarshalled from position 0 of that slice.
        /// </summary>
        private int AnalysisData( byte[] byteData )
        {
            //改造して使用
            byte[] getByteData = null;

            // At least 2025 bytes must be present before the environment block is sliced.
            if( byteData.Length < ENV_INFO_DATA + 1 )
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }

            getByteData = byteData.Take( ENV_INFO_DATA ).ToArray( );
            ulong nPos = 0;
            ByteToTStruct<EnvironmentInfoV410>( ref m_sEnvDataV410 , ref getByteData , ENV_INFO_DATA , ref nPos );

            // The group count is the int at offset 2024 and the projector count the int at 2028,
            // both read in BitConverter byte order.
            getByteData = byteData.Take( ENV_INFO_DATA + 4 ).Skip( ENV_INFO_DATA ).ToArray( );
            int num = BitConverter.ToInt32( getByteData , 0 );
            // The arrays are allocated from the file's counts before the limit and length checks,
            // so an error return still leaves them sized and default-filled.
            m_sGrpDataV410 = new GroupItemInfoV410[num];

            getByteData = byteData.Take( ENV_INFO_DATA + 8 ).Skip( ENV_INFO_DATA + 4 ).ToArray( );
            num = BitConverter.ToInt32( getByteData , 0 );
            m_sPrjDataV410 = new ProjectorItemInfoV410[num];

            // Data容量のチェック
            if( m_sGrpDataV410.Length + m_sPrjDataV410.Length > MAX_ITEM_NUM_NT )
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_ITEM_NUM_MAX;
            }
            // ファイルチェック
            if( ( ( ENV_INFO_DATA + 8 + GRP_INFO_DATA * m_sGrpDataV410.Length + PRJ_INFO_DATA * m_sPrjDataV410.Length
                    + 15 ) / 16 * 16 ) != byteData.Length )
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }

            // The group records start at offset 2032 and are read one after another; nPos moves by
            // the marshalled struct size each time.
            getByteData = byteData.Take( ENV_INFO_DATA + 8 + GRP_INFO_DATA * m_sGrpDataV410.Length ).Skip( ENV_INFO_DATA + 8 ).ToArray( );
            nPos = 0;
            for( int i = 0; i < m_sGrpDataV410.Length; i++ )
            {
                ByteToTStruct<GroupItemInfoV410>( ref m_sGrpDataV410[ i ] , ref getByteData , GRP_INFO_DATA , ref nPos , false );
            }

            // The projector slice begins where the groups end, at 2032 + 256 × group count.
            getByteData = byteData.Take( ENV_INFO_DATA + 8 + GRP_INFO_DATA * m_sGrpDataV410.Length + PRJ_INFO_DATA * m_sPrjDataV410.Length )
                .Skip( ENV_INFO_DATA + 8 + GRP_INFO_DATA * m_sGrpDataV410.Length ).ToArray( );
            nPos = 0;
            for( int i = 0; i < m_sPrjDataV410.Length; i++ )
            {
                ByteToTStruct<ProjectorItemInfoV410>( ref m_sPrjDataV410[ i ] , ref getByteData , PRJ_INFO_DATA , ref nPos , false );
            }


            return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK;
        }

        /// <summary>
        /// Parses the same layout with V4.00 sizes, then converts every record to its V4.10 struct.
        /// The environment is converted and re-defaulted before the count and length checks, so it
        /// is replaced even when the file is later rejected. On success it returns the value from
        /// UpdateEnvDataInitV410.
        /// </summary>
        private int AnalysisDataV400( byte[] data )
        {

            ulong nPos = 0;
            byte[] getByteData = null;

            EnvironmentInfoV400 sEnvDataV400 = new EnvironmentInfoV400( );

            if( data.Length < ENV_INFO_DATA_V400 + 1 ){
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }

            getByteData = data.Take(ENV_INFO_DATA_V400).ToArray();
            ByteToTStruct<EnvironmentInfoV400>(ref sEnvDataV400, ref getByteData, ENV_INFO_DATA_V400, ref nPos);

            // Only BasicInfo is carried over from V4.00; every other V4.10 environment member
            // keeps its default until UpdateEnvDataInitV410 sets the view settings.
            m_sEnvDataV410 = CopyEnvDataV400toV410(sEnvDataV400);

            int nRet = UpdateEnvDataInitV410(ref m_sEnvDataV410);

            getByteData = data.Take(ENV_INFO_DATA_V400 + 4).Skip(ENV_INFO_DATA_V400).ToArray();
            int num = BitConverter.ToInt32(getByteData, 0);
            m_sGrpDataV410 = new GroupItemInfoV410[num];


            getByteData = data.Take(ENV_INFO_DATA_V400 + 4 + 4).Skip(ENV_INFO_DATA_V400 + 4).ToArray();
            num = BitConverter.ToInt32(getByteData, 0);
            m_sPrjDataV410 = new ProjectorItemInfoV410[num];


            // Data容量のチェック
            if (m_sPrjDataV410.Length + m_sGrpDataV410.Length > MAX_ITEM_NUM_NT)
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_ITEM_NUM_MAX;
            }
            // ファイルチェック
            if (((ENV_INFO_DATA_V400 + 8 + GRP_INFO_DATA_V400 * m_sGrpDataV410.Length + PRJ_INFO_DATA_V400 * m_sPrjDataV410.Length
                    + 15) / 16 * 16) != data.Length)
            {

                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }


            byte[] grpData = null;
            // One temporary V400 struct is reused for every record; each pass overwrites it and
            // then copies it into a new V4.10 element.
            GroupItemInfoV400 grpDataV400 = new GroupItemInfoV400();
            grpData = data.Take(ENV_INFO_DATA_V400 + 8 + GRP_INFO_DATA_V400 * m_sGrpDataV410.Length).Skip(ENV_INFO_DATA_V400 + 8).ToArray();
            nPos = 0;
            for (int i=0; i<m_sGrpDataV410.Length; i++)
            {
                ByteToTStruct<GroupItemInfoV400>(ref grpDataV400, ref grpData, GRP_INFO_DATA_V400, ref nPos, false);
                m_sGrpDataV410[i] = CopyGrpDataV400toV410(grpDataV400);
            }


            byte[] prjData = null;
            ProjectorItemInfoV400 prjDataV400 = new ProjectorItemInfoV400();
            prjData = data.Take(ENV_INFO_DATA_V400 + 8 + GRP_INFO_DATA_V400 * m_sGrpDataV410.Length + PRJ_INFO_DATA_V400 * m_sPrjDataV410.Length).Skip(ENV_INFO_DATA_V400 + 8 + GRP_INFO_DATA_V400 * m_sGrpDataV410.Length).ToArray();
            nPos = 0;
            for (int i = 0; i < m_sPrjDataV410.Length; i++)
            {
                ByteToTStruct<ProjectorItemInfoV400>(ref prjDataV400, ref prjData, PRJ_INFO_DATA_V400, ref nPos, false);
                m_sPrjDataV410[i] = CopyPrjDataV400toV410(prjDataV400);
            }

            return nRet;
        }

        /// <summary>
        /// Same as AnalysisDataV400, but with V4.02 sizes and structs, which also keep plugin and
        /// reserved data when converted.
        /// </summary>
        private int AnalysisDataV402( byte[] data )
        {
            ulong nPos = 0;
            byte[] getByteData = null;

            EnvironmentInfoV402 sEnvDataV402 = new EnvironmentInfoV402();

            if (data.Length < ENV_INFO_DATA_V402 + 1)
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }

            getByteData = data.Take(ENV_INFO_DATA_V402).ToArray();
            ByteToTStruct<EnvironmentInfoV402>(ref sEnvDataV402, ref getByteData, ENV_INFO_DATA_V402, ref nPos);

            // The V402 environment keeps BasicInfo, PluginInfo and Reserved; the view settings are
            // then reset by UpdateEnvDataInitV410.
            m_sEnvDataV410 = CopyEnvDataV402toV410(sEnvDataV402);

            int nRet = UpdateEnvDataInitV410(ref m_sEnvDataV410);

            getByteData = data.Take(ENV_INFO_DATA_V402 + 4).Skip(ENV_INFO_DATA_V402).ToArray();
            int num = BitConverter.ToInt32(getByteData, 0);
            m_sGrpDataV410 = new GroupItemInfoV410[num];


            getByteData = data.Take(ENV_INFO_DATA_V402 + 4 + 4).Skip(ENV_INFO_DATA_V402 + 4).ToArray();
            num = BitConverter.ToInt32(getByteData, 0);
            m_sPrjDataV410 = new ProjectorItemInfoV410[num];


            // Data容量のチェック
            if (m_sPrjDataV410.Length + m_sGrpDataV410.Length > MAX_ITEM_NUM_NT)
            {
                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_ITEM_NUM_MAX;
            }
            // ファイルチェック
            if (((ENV_INFO_DATA_V402 + 8 + GRP_INFO_DATA_V402 * m_sGrpDataV410.Length + PRJ_INFO_DATA_V402 * m_sPrjDataV410.Length
                    + 15) / 16 * 16) != data.Length)
            {

                return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FILE_INVALID;
            }


            // Group records start at offset 2032 and are converted one at a time through a reused
            // V402 struct.
            byte[] grpData = null;
            GroupItemInfoV402 grpDataV402 = new GroupItemInfoV402();
            grpData = data.Take(ENV_INFO_DATA_V402 + 8 + GRP_INFO_DATA_V402 * m_sGrpDataV410.Length).Skip(ENV_INFO_DATA_V402 + 8).ToArray();
            nPos = 0;
            for (int i = 0; i < m_sGrpDataV410.Length; i++)
            {
                ByteToTStruct<GroupItemInfoV402>(ref grpDataV402, ref grpData, GRP_INFO_DATA_V402, ref nPos, false);
                m_sGrpDataV410[i] = CopyGrpDataV402toV410(grpDataV402);
            }


            byte[] prjData = null;
            ProjectorItemInfoV402 prjDataV402 = new ProjectorItemInfoV402();
            prjData = data.Take(ENV_INFO_DATA_V402 + 8 + GRP_INFO_DATA_V402 * m_sGrpDataV410.Length + PRJ_INFO_DATA_V402 * m_sPrjDataV410.Length).Skip(ENV_INFO_DATA_V402 + 8 + GRP_INFO_DATA_V402 * m_sGrpDataV410.Length).ToArray();
            nPos = 0;
            for (int i = 0; i < m_sPrjDataV410.Length; i++)
            {
                ByteToTStruct<ProjectorItemInfoV402>(ref prjDataV402, ref prjData, PRJ_INFO_DATA_V402, ref nPos, false);
                m_sPrjDataV410[i] = CopyPrjDataV402toV410(prjDataV402);
            }
            
            return nRet;

        }

        /// <summary>
        /// Copies only BasicInfo; other members take the default values of EnvironmentInfoV410.
        /// </summary>
        private EnvironmentInfoV410 CopyEnvDataV400toV410(EnvironmentInfoV400 sEnvDataV400)
        {
            return new EnvironmentInfoV410
            {
                BasicInfo = sEnvDataV400.BasicInfo
            };
        }
        private EnvironmentInfoV410 CopyEnvDataV402toV410(EnvironmentInfoV402 sEnvDataV402)
        {

            return new EnvironmentInfoV410
            {
                BasicInfo = sEnvDataV402.BasicInfo,
                PluginInfo = sEnvDataV402.PluginInfo,
                Reserved = sEnvDataV402.Reserved
            };
        }
        /// <summary>
        /// V4.00 groups supply basicInfo from their stBasicInfo member and fold; reserved is left
        /// at its default.
        /// </summary>
        private GroupItemInfoV410 CopyGrpDataV400toV410(GroupItemInfoV400 sGrpDataV400)
        {
            return new GroupItemInfoV410
            {
                basicInfo = sGrpDataV400.stBasicInfo,
                fold = sGrpDataV400.fold
            };
        }
        private GroupItemInfoV410 CopyGrpDataV402toV410(GroupItemInfoV402 sGrpDataV402)
        {
            return new GroupItemInfoV410
            {
                basicInfo = sGrpDataV402.basicInfo,
                fold = sGrpDataV402.fold,
                reserved = sGrpDataV402.reserved
            };
        }
        /// <summary>
        /// V4.00 projectors have no V4.02 extension, so projectorAddInfoV402 and reserved stay at
        /// their defaults.
        /// </summary>
        private ProjectorItemInfoV410 CopyPrjDataV400toV410(ProjectorItemInfoV400 sPrjDataV400)
        {
            return new ProjectorItemInfoV410
            {
                basicInfo = sPrjDataV400.basicInfo,
                projectorAddInfoV400 = sPrjDataV400.projectorAddInfoV400
            };
        }
        /// <summary>
        /// Copies every member a V4.02 projector has into the matching V4.10 member.
        /// </summary>
        private ProjectorItemInfoV410 CopyPrjDataV402toV410(ProjectorItemInfoV402 sPrjDataV402)
        {
            return new ProjectorItemInfoV410
            {
                basicInfo = sPrjDataV402.basicInfo,
                projectorAddInfoV400 = sPrjDataV402.projectorAddInfoV400,
                projectorAddInfoV402 = sPrjDataV402.projectorAddInfoV402,
                reserved = sPrjDataV402.reserved
            };
        }
        /// <summary>
        /// Overwrites the main-view kind, column mask, sort keys, temperature display, log output
        /// and lamp warning time with defaults. It then ORs the three air-filter warning bits into
        /// SendEvent1_1, 1_2 and 1_3, keeping bits already set. It is called only on the migration
        /// paths and always returns FUNC_OK.
        /// </summary>
        private int UpdateEnvDataInitV410( ref EnvironmentInfoV410 sEnvData )
        {

            //メイン画面の表示状態
            sEnvData.MainViewKind = SETTINGFILE_DEF_MAINVIEW_KIND;
            //メイン画面の表示状態リスト状態→プロジェクター表示項目用
            sEnvData.MainListViewColumnDispFlg = SETTINGFILE_DEF_MAINVIEW_LISTVIEWCOLUMN;
            sEnvData.MainListViewSortKey1 = SETTINGFILE_DEF_MAINVIEW_SORTKEY1;
            sEnvData.MainListViewSortKey2 = SETTINGFILE_DEF_MAINVIEW_SORTKEY2;
            sEnvData.TempLevelDispFlg = SETTINGFILE_DEF_TEMP_LEVEL_DISP;
            sEnvData.LogOutputFlg = SETTINGFILE_DEF_LOG_OUTPUT;

            sEnvData.UserLampWarningDispTime = SETTINGFILE_DEF_USERLAMP_WARNING;

            // OR rather than assignment keeps the user's existing mail selections and only adds
            // the three air-filter events.
            sEnvData.BasicInfo.SendEvent1_1 |= (FLG_MAILEVENT_W_AIRFILTER_NOEQUIP | FLG_MAILEVENT_W_AIRFILTER_AIRDOWN | FLG_MAILEVENT_W_AIRFILTER_TROUBLE );
            sEnvData.BasicInfo.SendEvent1_2 |= (FLG_MAILEVENT_W_AIRFILTER_NOEQUIP | FLG_MAILEVENT_W_AIRFILTER_AIRDOWN | FLG_MAILEVENT_W_AIRFILTER_TROUBLE );
            sEnvData.BasicInfo.SendEvent1_3 |= (FLG_MAILEVENT_W_AIRFILTER_NOEQUIP | FLG_MAILEVENT_W_AIRFILTER_AIRDOWN | FLG_MAILEVENT_W_AIRFILTER_TROUBLE );

            return DATACLASS_RETURNCODE_ERROR_SETTINGFILE_FUNC_OK;
        }

        #endregion


    }
    /// <summary>
    /// Buffer sizes and limits for environment data, kept public for use outside the file manager
    /// class.
    /// </summary>
    public class EnvDefines
    {
        public const int TIMER_PLUGIN_ID  = 1;    //TimerPluginのプロジェクタ接続状態管理用プラグインID

        /// <summary>
        /// The trailing comment gives this as an upper bound on the number of plugins.
        /// </summary>
        public const int MAX_PLUGIN_NUM = 32;			//プラグインの数が32以上になることはない

        public const int ENV_PRODUCT_SIZE = 32;				//Product名バッファサイズ

        public const int ENV_SRV_ADDR_SIZE = 255;			//サーバIPバッファサイズ

        public const int ENV_MAIL_FROM_SIZE = 255;			//メール送信元バッファサイズ

        public const int ENV_MAIL_TO_SIZE = 255;			//メール送信先バッファサイズ

        public const int ENV_REGPATH_SIZE = 255;			//レジストリ設定パスバッファサイズ

        /// <summary>
        /// Size of the projector password buffer in bytes.
        /// </summary>
        public const int PRJ_PASSWD_SIZE = 16;				//32ビットの数値でバイト単位

    }
    /// <summary>
    /// Pairs a plugin ID with its run status, both held as ints.
    /// </summary>
    public struct PluginInfo
    {
        public int plugInID { get; set; }
        public int pluginRunStatus { get; set; }
    }
}
