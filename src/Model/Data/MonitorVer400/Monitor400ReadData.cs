/*
 * Converts the settings, projectors, groups and timer schedules read from old V4.x monitor data
 * files into the current data model. ImportData has to run first: it has DatFileDataMgr read the
 * main data file, which fills the old projector and group arrays and UniqueIDDictionary, and then
 * has ScheduleDataMgr read the timer file with the same dictionary.
 * UpdateInitScheduleInfoV410toV500, GetParentUniqueID and ConvertOldUniqueIDtoNewUniqueID later
 * read that shared state, so they are only meaningful on the same instance after ImportData. The
 * other conversion methods copy one old record into a new one field by field. Out-of-range numbers
 * are replaced with defaults, and values that cannot be carried over make the method return false
 * or null. Old text arrives as fixed char buffers that pass through ConvertChartoString, and
 * several fields are refused when a character needs more than one byte in the system default code
 * page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GaldaLix.Common;
using GaldaLix.Model.Data;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Data.MonitorVer400
{
    /// <summary>
    /// Holds the state one import shares between calls: the two file managers that ImportData
    /// loads, and the old-ID-to-unique-ID map that schedule conversion and
    /// ConvertOldUniqueIDtoNewUniqueID read. Conversions of settings, projectors and groups only
    /// use their arguments, apart from the import-log helper the projector conversion calls.
    /// </summary>
    class Monitor400ReadData
    {

        #region 定数

        //ImportLogファイル名
        public const string ImportLogFileName = "ImportLog.txt";

        //関数 戻り値用
        public const int FUNC_OK = 1;
        /// <summary>
        /// ImportData returns FUNC_OK on success and also when only the schedule file failed. It
        /// returns FUNC_NG on an exception. When the main data file fails, it returns the reader's
        /// own result code instead of either value.
        /// </summary>
        public const int FUNC_NG = 0;
        public const int FUNC_OK_IMPORTLOG_NOTHING_OUTPUT = 2;
        public const int FUNC_OK_IMPORTLOG_UNNECESSARY = 3;

        //アプリケーションPW最大文字数
        private const int Environment_AppPassword_Max_Length = 16;
        //プロジェクタ表示名の最小文字数
        private const int Projector_DisplayName_Min_Length = 1;
        //プロジェクタ表示名の最大文字数
        private const int Projector_DisplayName_Max_Length = 64;
        //取得方法の最大値
        private const int Projector_AddFlg_Max = (int)PJRegMethodV400.Unconnect;
        //プロジェクタモニターPW最大文字数
        private const int Projector_MonitorPassword_Max_Length = 32;

        //旧メール通知イベントのフラグを定義
        private const int FLG_MAILEVENT_A_LAMP_TURNON = 0x0001;
        /// <summary>
        /// Bit flags of the first old mail event word, one bit each for bits 0 through 27.
        /// ConvertMailNotificationSetting tests each bit in turn and maps a set bit to one or two
        /// slots of the new event arrays.
        /// </summary>
        private const int FLG_MAILEVENT_A_LAMP_CAP = 0x0002;
        private const int FLG_MAILEVENT_A_LAMP_CUT = 0x0004;
        private const int FLG_MAILEVENT_A_FAN = 0x0008;
        private const int FLG_MAILEVENT_A_SENSOR = 0x0010;
        private const int FLG_MAILEVENT_A_TEMP = 0x0020;
        private const int FLG_MAILEVENT_A_SYSTEM = 0x0040;
        private const int FLG_MAILEVENT_A_CAPACITOR = 0x0080;
        private const int FLG_MAILEVENT_W_LAMP = 0x0100;
        private const int FLG_MAILEVENT_W_NOSIGNAL = 0x0200;
        private const int FLG_MAILEVENT_W_AIRFILTER = 0x0400;
        private const int FLG_MAILEVENT_W_HIGHTEMP = 0x0800;
        private const int FLG_MAILEVENT_L_TCP = 0x1000;
        private const int FLG_MAILEVENT_L_ESCVP = 0x2000;
        private const int FLG_MAILEVENT_L_PASSWD = 0x4000;
        private const int FLG_MAILEVENT_W_AIRFILTER_NOEQUIP = 0x8000;
        private const int FLG_MAILEVENT_W_AIRFILTER_AIRDOWN = 0x10000;
        private const int FLG_MAILEVENT_W_AIRFILTER_TROUBLE = 0x20000;
        private const int FLG_MAILEVENT_A_AIRFILTER_AIRDOWN = 0x40000;
        private const int FLG_MAILEVENT_A_AIRFILTER_TROUBLE = 0x80000;
        private const int FLG_MAILEVENT_A_BALLAST = 0x100000;
        private const int FLG_MAILEVENT_A_AUTO_IRIS = 0x200000;
        private const int FLG_MAILEVENT_W_BALLAST = 0x400000;
        private const int FLG_MAILEVENT_W_CINEMAFILTER = 0x800000;
        private const int FLG_MAILEVENT_W_SHUTTER = 0x1000000;
        private const int FLG_MAILEVENT_A_CINEMAFILTER = 0x2000000;
        private const int FLG_MAILEVENT_A_SHUTTER = 0x4000000;
        private const int FLG_MAILEVENT_A_COOLER_PELTIER = 0x8000000;
        /// <summary>
        /// Unlike the single-bit flags above, this is a four-bit mask over bits 28 to 31. It counts
        /// only when all four bits are set in the first event word. For example, 0xF0000000 turns
        /// on the air filter clean notice, while 0x10000000 alone does not.
        /// </summary>
        private const uint FLG_MAILEVENT_N_AIRFILTER_CLEAN = 0xF0000000;

        /// <summary>
        /// Bit flags of the second old mail event word, bits 0 through 14. Each is mapped by the
        /// second loop in ConvertMailNotificationSetting.
        /// </summary>
        private const int FLG_MAILEVENT2_A_COOLER_PUMP = 0x0001;
        private const int FLG_MAILEVENT2_A_EXHAUST_SHUTTER = 0x0002;
        private const int FLG_MAILEVENT2_W_OTHER_WARNING = 0x0004;
        private const int FLG_MAILEVENT2_W_INTERACTIVE = 0x0008;
        private const int FLG_MAILEVENT2_W_OBSTACLE = 0x0010;
        private const int FLG_MAILEVENT2_A_OBSTACLE = 0x0020;
        private const int FLG_MAILEVENT2_W_PJ_POSITION = 0x0040;
        private const int FLG_MAILEVENT2_W_LAMP_KIND = 0x0080;
        private const int FLG_MAILEVENT2_W_PJ_ANGLE = 0x0100;
        private const int FLG_MAILEVENT2_W_LASER = 0x0200;
        private const int FLG_MAILEVENT2_A_LASER = 0x0400;
        private const int FLG_MAILEVENT2_A_LENS_MOUNT = 0x0800;
        private const int FLG_MAILEVENT2_A_LENS_SHIFT = 0x1000;
        private const int FLG_MAILEVENT2_A_RETARDATIONPLATE = 0x2000;
        private const int FLG_MAILEVENT2_A_SUPPLYVOLTAGE = 0x4000;

        #endregion

        #region property

        /// <summary>
        /// 過去バージョン（V4.0以前）のGaldaLix\以下のファイルを保存するフォルダ（パス）
        /// </summary>
        private string FilePathVirtualStoreOldMonitorDir { get; set; }

        /// <summary>
        /// 過去バージョン（V4.0）の情報管理
        /// </summary>
        public Monitor400DatFileMgr DatFileDataMgr { get; set; }

        /// <summary>
        /// スケジュール情報管理
        /// </summary>
        public Monitor400ScheduleFileMgr ScheduleDataMgr { get; set; }

        /// <summary>
        /// インポートログ情報
        /// </summary>
        public string ImportLog { get; set; }

        /// <summary>
        /// インポートログのファイルパス
        /// </summary>
        public string ImportLogFilePath { get; set; }

        /// <summary>
        /// スケジュールのID辞書（旧ID→ユニークID）
        /// 
        /// DatFileを読み込んだタイミングで、
        /// DatFileから取得したユニークIDを用いて値が格納される
        /// </summary>
        public Dictionary<int, int> UniqueIDDictionary = new Dictionary<int, int>();

        #endregion property

        #region method

        /// <summary>
        ///   オブジェクトの初期化
        /// </summary>
        public Monitor400ReadData()
        {
            try
            {
                // Both managers are created here so that ImportData can call ReadData on them
                // directly. The dictionary is replaced with a fresh empty one, so every instance
                // starts with no old-to-new ID mapping.
                DatFileDataMgr = new Monitor400DatFileMgr();
                ScheduleDataMgr = new Monitor400ScheduleFileMgr();
                UniqueIDDictionary = new Dictionary<int, int>();
                ImportLogFilePath = string.Empty;
            }
            catch (Exception ex)
            {
                // A failure is logged under the import category and then rethrown, so construction
                // fails as a whole instead of handing back an object without its managers.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                throw ex;
            }
        }

        /// <summary>
        /// V4.0以前のデータインポート処理
        /// </summary>
        /// <returns>FUNC_OK:正常 それ以外:異常</returns>
        public int ImportData(string strFolderPath)
        {
            // The order of the two reads matters. The main data file is read first because that
            // read fills UniqueIDDictionary, and the schedule reader then receives the same
            // dictionary by ref to resolve its item IDs.
            int iResult = FUNC_OK;
            try
            {
                //V4.0のDatFileからデータ取得
                iResult = DatFileDataMgr.ReadData(strFolderPath,ref UniqueIDDictionary);

                // Any result other than 1001 counts as a failed load of the main data file. That
                // raw code is returned unchanged, so a caller can get a value that is neither
                // FUNC_OK nor FUNC_NG, and the schedule file is not read at all.
                if (1001 != iResult)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("Error:Failed to load {0}", "EMP Monitor.dat"));
                    return iResult;
                }

                //EMP Monitor Timer.iniファイルをインポート処理
                iResult = ScheduleDataMgr.ReadData(strFolderPath, ref UniqueIDDictionary);

                // A result other than 2001 from the schedule reader is only logged. Execution
                // still reaches the final return FUNC_OK, so an unreadable timer file does not
                // fail the import of projectors and groups.
                if (2001 != iResult)
                {
                    Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                        string.Format("Error:Failed to load {0}", "EMP Monitor Timer.ini"));
                    iResult = 2001;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                // An exception from either reader is logged and turned into FUNC_NG. No exception
                // leaves this method.
                return FUNC_NG;
            }
            return FUNC_OK;
        }


        /// <summary>
        /// V4.0の設定ファイルの読込先フォルダーパスを取得
        /// </summary>
        /// <returns></returns>
        public string GetV400SettingFileFolderPath()
        {
            //EMP Monitorインストールフォルダを取得
            string strFolderPath = Monitor400RegistryAccess.GetMonitorV400InstallPath();

            //EMP MonitorのVirtualStoreを取得
            FilePathVirtualStoreOldMonitorDir = Monitor400RegistryAccess.GetMonitorV400VirtualStorePath();

            //VirtualStoreフォルダーが存在すれば、そちらを読み込み対象のフォルダーとする
            if (Directory.Exists(FilePathVirtualStoreOldMonitorDir))
            {
                // The virtual-store folder overrides the install folder whenever it exists on
                // disk. Its path is also stored in FilePathVirtualStoreOldMonitorDir on every
                // call, whether or not the folder exists.
                strFolderPath = FilePathVirtualStoreOldMonitorDir;
            }

            // When the virtual-store folder is absent, the install path from the registry is
            // returned without checking that it exists.
            return strFolderPath;
        }

        /// <summary>
        /// 環境設定データを更新する(V410～)
        /// </summary>
        /// <returns>true:正常 false:異常</returns>
        public bool UpdateEnvDataV410toV500(EnvironmentInfoV410 oldEnvInfo
                                  ,ref EnvironmentInfo newEnvInfo)
        {
            // The steps run in a fixed order, and the first failing step returns false without
            // undoing the earlier ones, so newEnvInfo can be left partly converted. The mail
            // server settings must be converted before the recipient check at the end reads them.
            bool bRetFunc = true;
            try
            {
                /////////////
                //機器設定MailSetting以外はBasicSettingに内包
                /////////////
                if (!UpdateEnvDataBasicInfo(oldEnvInfo, ref newEnvInfo))
                {
                    return false;
                }

                /////////////
                //メインリストカラム表示設定
                /////////////
                if (!UpdateEnvMainListViewColumn(ref newEnvInfo
                    , oldEnvInfo.MainListViewColumnDispFlg
                    , oldEnvInfo.MainListViewSortKey1))
                {
                    return false;
                }

                /////////////

                //機器設定MailSetting
                if (!UpdateEnvDataMailSetting(oldEnvInfo, ref newEnvInfo))
                {
                    return false;
                }

                /////////////
                //メール通知設定（送信先）_1～3
                /////////////
                MailNotificationSetting newMailSendInfo1 = new MailNotificationSetting();
                MailNotificationSetting newMailSendInfo2 = new MailNotificationSetting();
                MailNotificationSetting newMailSendInfo3 = new MailNotificationSetting();
                // Each of the three old recipient slots pairs one address buffer with its two
                // event words. A slot whose conversion yields null (no address, an empty or
                // multibyte address, or an exception) is left out. The survivors are appended to
                // whatever MailNotificationSettings already holds, so this step adds zero to three
                // entries.
                newMailSendInfo1 = ConvertMailNotificationSetting(
                    oldEnvInfo.BasicInfo.GetMailToAddress1()
                    , oldEnvInfo.BasicInfo.SendEvent1_1
                    , oldEnvInfo.SendEvent2_1);
                if (newMailSendInfo1 != null)
                {
                    newEnvInfo.MailNotificationSettings.Add(newMailSendInfo1);
                }
                newMailSendInfo2 = ConvertMailNotificationSetting(
                    oldEnvInfo.BasicInfo.GetMailToAddress2()
                    , oldEnvInfo.BasicInfo.SendEvent1_2
                    , oldEnvInfo.SendEvent2_2);
                if (newMailSendInfo2 != null)
                {
                    newEnvInfo.MailNotificationSettings.Add(newMailSendInfo2);
                }
                newMailSendInfo3 = ConvertMailNotificationSetting(
                    oldEnvInfo.BasicInfo.GetMailToAddress3()
                    , oldEnvInfo.BasicInfo.SendEvent1_3
                    , oldEnvInfo.SendEvent2_3);
                if (newMailSendInfo3 != null)
                {
                    newEnvInfo.MailNotificationSettings.Add(newMailSendInfo3);
                }

                // Mail notification is forced off when no SMTP server, no sender address or no
                // recipient survived conversion, even if the old flag had it on. For example, a
                // server address with a multibyte character is blanked by UpdateEnvDataMailSetting
                // and then switches the whole feature off here.
                bool bHaveNoMail = false;
                if (string.IsNullOrEmpty(newEnvInfo.MailSetting.MailSMTPServerAddress))
                {
                    bHaveNoMail = true;
                }
                else if (string.IsNullOrEmpty(newEnvInfo.MailSetting.FromAddress))
                {
                    bHaveNoMail = true;
                }
                else if (newEnvInfo.MailNotificationSettings.Count <= 0)
                {
                    bHaveNoMail = true;
                }

                if (bHaveNoMail)
                {
                    //無効な値があったため、メール通知機能を無効にする
                    newEnvInfo.MailSetting.MailNotificationFlag = false;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                return false;
            }

            return bRetFunc;
        }

        /// <summary>
        /// メインリスト表示のカラム表示設定を更新する(V410→V500)
        /// </summary>
        /// <param name="newEnvInfo">変更後の環境設定データ</param>
        /// <param name="oldListColumnDispFlg">カラム表示フラグ</param>
        /// <param name="SortKey">ソート比較条件１</param>
        /// <returns>true:正常 false:異常</returns>
        private bool UpdateEnvMainListViewColumn(ref EnvironmentInfo newEnvInfo, int oldListColumnDispFlg, int SortKey)
        {
            bool bRet = true;

            try
            {
                // The column list is rebuilt from scratch: the defaults are loaded and then
                // cleared, so only the columns added below end up in the list.
                newEnvInfo.InitializeListColumnInfo();
                newEnvInfo.ListColumnDetailInfo.Clear();

                //選択状態列の表示を追加
                EnvironmentListColumnDetailInfo columnInfoSelect = new EnvironmentListColumnDetailInfo();
                // The selection column is always the first entry. Its ID maps to -1 in
                // ConvertColumnItemIDV500toV400, so the loop below skips it and cannot add it a
                // second time.
                columnInfoSelect.ID = ListColumnItemDetailID.Select;
                EnvironmentInfo.SetDefaultSettingListColumnInfoDetail(ref columnInfoSelect);
                newEnvInfo.ListColumnDetailInfo.Add(columnInfoSelect);

                // Enum.GetValues returns the IDs sorted by value, so the new columns follow the
                // enum's order, not the bit order of the old flags. Max is a sentinel value and is
                // skipped.
                foreach (ListColumnItemDetailID columnID in Enum.GetValues(typeof(ListColumnItemDetailID)))
                {
                    if (ListColumnItemDetailID.Max == columnID)
                        continue;

                    int iOldID = ConvertColumnItemIDV500toV400(columnID);
                    // An ID with no old bit (-1) did not exist in the old format and is not added
                    // by this loop.
                    if (-1== iOldID)
                    {
                        continue;
                    }

                    // A column is kept only when its bit is set in the old display flags. For
                    // example, flags 0x0029 keep Icon (0x0001), ShowName (0x0008) and Power
                    // (0x0020) and drop all the others.
                    if (0 == (oldListColumnDispFlg & iOldID))
                    {
                        //不要な表示項目
                        continue;
                    }

                    // The old sort key is stored as one of the same bit values, so it is compared
                    // with iOldID. With SortKey 0x0008, the ShowName column gets sort priority 1
                    // in ascending order, and every other column keeps its default sort settings.
                    // A sort key whose column is hidden sorts nothing.
                    EnvironmentListColumnDetailInfo columnInfo = new EnvironmentListColumnDetailInfo();
                    columnInfo.ID = columnID;
                    //Default値を取得し、見た目の幅を設定
                    EnvironmentInfo.SetDefaultSettingListColumnInfoDetail(ref columnInfo);

                    //ソート条件を設定

                    if (iOldID == SortKey)
                    {
                        //ソートする列（昇順）と設定する
                        columnInfo.SortPriority = 1;
                        columnInfo.SortOrder = SortOrder.Ascending;
                    }

                    newEnvInfo.ListColumnDetailInfo.Add(columnInfo);
                }

                //追加項目
                List<ListColumnItemDetailID> listAddColumn = new List<ListColumnItemDetailID>();
                // AVMute has no old bit, so the loop never adds it. It is appended here at the end
                // with its default settings, whatever the old flags held, and so appears exactly
                // once.
                listAddColumn.Add(ListColumnItemDetailID.AVMute);
                foreach(ListColumnItemDetailID id in listAddColumn)
                {
                    EnvironmentListColumnDetailInfo columnInfo = new EnvironmentListColumnDetailInfo(id);
                    EnvironmentInfo.SetDefaultSettingListColumnInfoDetail(ref columnInfo);
                    newEnvInfo.ListColumnDetailInfo.Add(columnInfo);
                }
            }
            catch (Exception ex)
            {
                // By the time of an exception the list may already be cleared or partly refilled,
                // and false is returned as is.
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                               "UpdateEnvMainListViewColumn", ex);
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// メインリスト表示 カラムアイテムのIDを、V500 ⇒ V400 に変換して取得する
        /// 
        /// V400に存在しない表示項目は-1を返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private int ConvertColumnItemIDV500toV400(ListColumnItemDetailID id)
        {
            // Each mapped ID gets its own single bit between 0x0001 and 0x0400, eleven bits in
            // all. Every other ID, including Select, AVMute and Max, yields -1, which the caller
            // treats as absent from the old format.
            int iRet = -1;

            switch (id)
            {
                case ListColumnItemDetailID.Icon:
                    iRet = 0x0001;
                    break;
                case ListColumnItemDetailID.Group:
                    iRet = 0x0002;
                    break;
                case ListColumnItemDetailID.ShowName:
                    iRet = 0x0008;
                    break;
                case ListColumnItemDetailID.Power:
                    iRet = 0x0020;
                    break;
                case ListColumnItemDetailID.LampTime:
                    iRet = 0x0040;
                    break;
                case ListColumnItemDetailID.Temperature:
                    iRet = 0x0100;
                    break;
                case ListColumnItemDetailID.Comment:
                    iRet = 0x0200;
                    break;
                case ListColumnItemDetailID.ErrorInfo:
                    iRet = 0x0400;
                    break;
                case ListColumnItemDetailID.PJName:
                    iRet = 0x0004;
                    break;
                case ListColumnItemDetailID.IP:
                    iRet = 0x0010;
                    break;
                case ListColumnItemDetailID.InputSource:
                    iRet = 0x0080;
                    break;
                default:
                    break;
            }

            return iRet;
        }

        /// <summary>
        /// 基本設定情報を更新する(V410 ⇒ V500)
        /// </summary>
        /// <returns>true:正常 false:異常</returns>
        private bool UpdateEnvDataBasicInfo(EnvironmentInfoV410 sEnvInfoV410
                                                        ,ref EnvironmentInfo sEnvInfo)
        {
            bool bRetFunc = true;
            try
            {
                // Old text fields are fixed char buffers, and ConvertChartoString drops their
                // trailing NUL padding before storing them.
                sEnvInfo.BasicInfo.ProductName = ConvertChartoString(sEnvInfoV410.BasicInfo.GetProductName());

                // ロック設定
                if (1 == sEnvInfoV410.BasicInfo.AppLock)
                {
                    // Only the value 1 turns the application lock on. 0 and any unexpected value
                    // leave it off.
                    sEnvInfo.BasicInfo.ApplicationLockFlag = true;
                }
                else if (0 == sEnvInfoV410.BasicInfo.AppLock)
                {
                    sEnvInfo.BasicInfo.ApplicationLockFlag = false;
                }
                else
                {
                    sEnvInfo.BasicInfo.ApplicationLockFlag = false;
                }

                //アプリケーションロックのパスワード
                string strAppPassword = ConvertChartoString(sEnvInfoV410.BasicInfo.GetAppPassword());
                // The old window rectangle (left, top, right, bottom) is turned into a position
                // and a size below. The width is right minus left and the height is bottom minus
                // top: left 100 and right 900 give a width of 800.
                sEnvInfo.BasicInfo.ApplicationPassword = strAppPassword;

                //Position(X)
                sEnvInfo.BasicInfo.ApplicationStartWindowPositionX = sEnvInfoV410.BasicInfo.WindowLeft;

                //Position(Y)
                sEnvInfo.BasicInfo.ApplicationStartWindowPositionY = sEnvInfoV410.BasicInfo.WindowTop;

                //Size(X)
                sEnvInfo.BasicInfo.ApplicationStartWindowSizeX = sEnvInfoV410.BasicInfo.WindowRight - sEnvInfoV410.BasicInfo.WindowLeft;

                //Size(Y)
                sEnvInfo.BasicInfo.ApplicationStartWindowSizeY = sEnvInfoV410.BasicInfo.WindowBottom - sEnvInfoV410.BasicInfo.WindowTop;

                //メインウィンドウ表示状態
                int WinSizeState = sEnvInfoV410.BasicInfo.WinSizeState;
                // Codes 1, 2 and 3 select the normal, minimized and maximized start states. Any
                // other code falls back to Show.
                switch (WinSizeState)
                {
                    case 1:
                        sEnvInfo.BasicInfo.MainWindowDefaultShowStatusSetting =
                            MainWindowDefaultShowStatus.Show;
                        break;
                    case 2:
                        sEnvInfo.BasicInfo.MainWindowDefaultShowStatusSetting =
                            MainWindowDefaultShowStatus.Minimization;
                        break;
                    case 3:
                        sEnvInfo.BasicInfo.MainWindowDefaultShowStatusSetting =
                            MainWindowDefaultShowStatus.Maximization;
                        break;
                    default:
                        sEnvInfo.BasicInfo.MainWindowDefaultShowStatusSetting =
                            MainWindowDefaultShowStatus.Show;
                        break;
                }

                //情報取得間隔（秒）
                int iInterval = sEnvInfoV410.BasicInfo.Interval;
                // The polling interval must lie between 1 and 99 seconds. 0, negative values and
                // values of 100 or more are replaced with 5 instead of being clamped to the
                // nearest bound.
                if ( iInterval < 1 
                    || 99 < iInterval)
                {
                    iInterval = 5;
                }

                sEnvInfo.BasicInfo.UpdateInterval = iInterval;

                //タスクトレイ表示
                if (0 == sEnvInfoV410.BasicInfo.TaskTrayFlag)
                {
                    // Only 1 turns the tray icon on. 0 and any unexpected value turn it off.
                    sEnvInfo.BasicInfo.TasktrayDispFlag = false;
                }
                else if (1 == sEnvInfoV410.BasicInfo.TaskTrayFlag)
                {
                    sEnvInfo.BasicInfo.TasktrayDispFlag = true;
                }
                else
                {
                    sEnvInfo.BasicInfo.TasktrayDispFlag = false;
                }

                //タスクトレイへ格納
                if (MainWindowDefaultShowStatus.Maximization == sEnvInfo.BasicInfo.MainWindowDefaultShowStatusSetting
                    || true == sEnvInfo.BasicInfo.TasktrayDispFlag)
                {
                    // This test reads MainWindowDefaultShowStatusSetting and TasktrayDispFlag,
                    // which were both set just above, so it has to stay after them. Tray storage
                    // is on when the window starts maximized or the tray icon is shown, and off
                    // otherwise.
                    sEnvInfo.BasicInfo.TasktrayStorage = true;
                }
                else
                {
                    sEnvInfo.BasicInfo.TasktrayStorage = false;
                }


                //メインUIの温度レベルをアイコン表示フラグ
                if (1 == sEnvInfoV410.TempLevelDispFlg)
                {
                    // As with the other old on/off fields, only 1 means on here.
                    sEnvInfo.BasicInfo.MainUIDispTempLvIconDisp = true;
                }
                else if (0 == sEnvInfoV410.TempLevelDispFlg)
                {
                    sEnvInfo.BasicInfo.MainUIDispTempLvIconDisp = false;
                }
                else
                {
                    sEnvInfo.BasicInfo.MainUIDispTempLvIconDisp = false;
                }

                //Windowsの起動時にEMP Monitorを自動起動する
                if (1 == sEnvInfoV410.BasicInfo.StartUpFlag)
                {
                    sEnvInfo.BasicInfo.OsStartApplicationAutomaticStart = true;
                }
                else if (0 == sEnvInfoV410.BasicInfo.StartUpFlag)
                {
                    sEnvInfo.BasicInfo.OsStartApplicationAutomaticStart = false;
                }
                else
                {
                    sEnvInfo.BasicInfo.OsStartApplicationAutomaticStart = false;
                }

                //ランプON直後の「ランプ点灯中」警告表示時間
                int iUserLampWarningDispTime = sEnvInfoV410.UserLampWarningDispTime;
                // Warning times outside 1000 to 50000 become 0 rather than being clamped. For
                // example, 500 gives 0, while 1000 and 50000 are kept.
                if ( iUserLampWarningDispTime < 1000
                    || 50000 < iUserLampWarningDispTime)
                {
                    iUserLampWarningDispTime = 0;
                }
                sEnvInfo.BasicInfo.UserTurnOnLampWarningTime = iUserLampWarningDispTime;

                //スケジュール機能有効・無効設定
                if (null == sEnvInfoV410.PluginInfo)
                {
                    //値が存在しないため、有効にする
                    sEnvInfo.BasicInfo.ScheduleFunctionEnable = true;
                }
                else
                {
                    // The schedule feature defaults to on, also when no plugin list exists. The
                    // first plugin entry with plugInID 1 decides: the feature stays on only when
                    // that entry's run status is 1. Later entries are not examined.
                    sEnvInfo.BasicInfo.ScheduleFunctionEnable = true;
                    foreach(PluginInfo pug in sEnvInfoV410.PluginInfo)
                    {
                        if (pug.plugInID == 1)
                        {
                            if (pug.pluginRunStatus == 1)
                            {
                                sEnvInfo.BasicInfo.ScheduleFunctionEnable = true;
                            }
                            else
                            {
                                sEnvInfo.BasicInfo.ScheduleFunctionEnable = false;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                return false;
            }
            return bRetFunc;
        }

        /// <summary>
        /// 機器設定MailSettingを更新する(V410 ⇒ V500)
        /// </summary>
        /// <returns>true:正常 false:異常</returns>
        private bool UpdateEnvDataMailSetting(EnvironmentInfoV410 sEnvInfoV410
                                                        , ref EnvironmentInfo sEnvInfo)
        {
            bool bRetFunc = true;
            try
            {
                // Only 1 turns mail notification on. UpdateEnvDataV410toV500 may still turn it off
                // afterwards when the server, the sender or all recipients are missing.
                if (1 == sEnvInfoV410.BasicInfo.MailFunctionFlag)
                {
                    sEnvInfo.MailSetting.MailNotificationFlag = true;
                }
                else
                {
                    sEnvInfo.MailSetting.MailNotificationFlag = false;
                }

                //メールサーバー(SMTP)
                string strSMTPAddress = ConvertChartoString(sEnvInfoV410.BasicInfo.GetServerAddress());
                // When any character needs more than one byte in the system default code page, the
                // byte count exceeds the character count and the server address is cleared. A
                // 12-character ASCII host name gives 12 bytes and is kept.
                byte[] sjisByte = Encoding.GetEncoding(Encoding.Default.CodePage).GetBytes(strSMTPAddress);
                if (strSMTPAddress.Length < sjisByte.Length)
                {
                    strSMTPAddress = string.Empty;
                }
                sEnvInfo.MailSetting.MailSMTPServerAddress = strSMTPAddress;

                //メールサーバー(SMTP)ポート番号
                int iSMTPPort = sEnvInfoV410.BasicInfo.ServerPort;
                // Ports outside 1 to 65535 (for example 0 or 70000) fall back to 25.
                if ( iSMTPPort < 1 
                    || 65535 < iSMTPPort)
                {
                    iSMTPPort = 25;
                }
                sEnvInfo.MailSetting.SMTPServerPort = iSMTPPort;

                //送信元アドレス
                string strMailFromAddress = ConvertChartoString(sEnvInfoV410.BasicInfo.GetMailFromAddress());
                sjisByte = Encoding.GetEncoding(Encoding.Default.CodePage).GetBytes(strMailFromAddress);
                if (strMailFromAddress.Length < sjisByte.Length)
                {
                    strMailFromAddress = string.Empty;
                }
                // The sender address goes through the same single-byte check as the server above.
                // The TLS flag and the SMTP user name and password that follow have no source in
                // the old data, so they are reset to off and empty.
                sEnvInfo.MailSetting.FromAddress = strMailFromAddress;

                //TLS認証
                sEnvInfo.MailSetting.TLSAuthntication = false;
                //SMTPユーザー名
                sEnvInfo.MailSetting.SMTPServerUserName = "";
                //SMTPパスワード
                sEnvInfo.MailSetting.SMTPServerPassword = "";
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                return false;
            }
            return bRetFunc;
        }

        /// <summary>
        /// メール通知設定を変換する
        /// </summary>
        /// <param name="szSendAddress">送信先アドレス</param>
        /// <param name="nSendEvent1">メール通知動作設定１</param>
        /// <param name="nSendEvent2">メール通知動作設定２</param>
        /// <returns>変換後のメール通知設定（失敗時はnull）</returns>
        private MailNotificationSetting ConvertMailNotificationSetting(char[] szSendAddress, int nSendEvent1, int nSendEvent2)
        {
            // Returns null when the address buffer is null, the address is empty or contains a
            // multibyte character, or an exception occurs. Otherwise it returns a setting whose
            // event arrays are filled from both old words plus a fixed set of defaults.
            MailNotificationSetting retMailSetting = null;

            try
            {
                //メール送信先情報クラスのインスタンスを作成する
                retMailSetting = new MailNotificationSetting();
                
                //メール通知設定を初期化する
                retMailSetting.EventAbnormality = new bool[26];
                // The array sizes 26, 16, 6 and 4 cover the highest indices used below (25, 15, 5
                // and 3). Every slot starts false and is set only by a mapped bit or by the fixed
                // defaults at the end.
                retMailSetting.EventWarnings = new bool[16];
                retMailSetting.EventNotification = new bool[6];
                retMailSetting.EventNetwork = new bool[4];

                //----------送信先アドレスを代入する----------

                //送信アドレスが無い場合は処理を終了する
                if (szSendAddress == null)
                {
                    return null;
                }

                //送信先アドレスの文字列終端を設定し直す
                char[] szMailAddress = new char[szSendAddress.Length + 1];

                // The address is copied into a buffer one slot longer that ends with a NUL, so
                // even a buffer filled to its full length gets a terminator. ConvertChartoString
                // then trims that NUL together with any other trailing padding.
                System.Array.Copy(szSendAddress, szMailAddress, szSendAddress.Length);
                szMailAddress[(szMailAddress.Length - 1)] = '\0';
                string strMailAddress = ConvertChartoString(szMailAddress);

                //送信先アドレスが無い場合は処理を終了する
                if (string.IsNullOrEmpty(strMailAddress))
                {
                    return null;
                }
                //送信先アドレスの文字コードがShift-JISでない場合は処理を終了する
                Encoding encoding = Encoding.GetEncoding(Encoding.Default.CodePage);
                byte[] sjisByte = encoding.GetBytes(strMailAddress);
                // An address needing more than one byte per character in the default code page
                // makes the whole recipient null, not just an empty address.
                if (strMailAddress.Length < sjisByte.Length)
                {
                    return null;
                }

                //メール送信先情報クラスに送信先アドレスを設定する
                retMailSetting.MailSendAddress = strMailAddress;

                //----------メール通知動作設定１を代入する----------

                //メール通知動作設定１をチェックし、対応する送信先アドレスをチェックする
                for (uint mailEvent1 = 0x00000001; mailEvent1 <= 0x08000000; mailEvent1 = (mailEvent1 << 1))
                {
                    //旧フラグがオンでないならば無視する
                    if (mailEvent1 != (nSendEvent1 & mailEvent1))
                    {
                        // The loop visits bits 0 through 27, one per pass (28 passes), and skips
                        // each clear bit. Every one of these bits has a case in the switch, so
                        // each set bit reaches at least one new slot.
                        continue;
                    }

                    //旧フラグに一致する新フラグをチェックする
                    switch (mailEvent1)
                    {
                        //アプリケーション
                        case FLG_MAILEVENT_A_LAMP_TURNON: //ランプ点灯
                            // One old flag can feed two new slots. This bit sets both an
                            // abnormality entry and a warning entry, and the lamp-cut bit below
                            // does the same. For example, nSendEvent1 = 0x0001 sets
                            // EventAbnormality[0] and EventWarnings[14].
                            retMailSetting.EventAbnormality[0] = true;
                            retMailSetting.EventWarnings[14] = true;
                            break;
                        case FLG_MAILEVENT_A_LAMP_CAP: //ランプ蓋
                            retMailSetting.EventAbnormality[1] = true;
                            break;
                        case FLG_MAILEVENT_A_LAMP_CUT: //ランプ断線
                            retMailSetting.EventAbnormality[2] = true;
                            retMailSetting.EventWarnings[15] = true;
                            break;
                        case FLG_MAILEVENT_A_FAN: //冷却ファン
                            retMailSetting.EventAbnormality[9] = true;
                            break;
                        case FLG_MAILEVENT_A_SENSOR: //センサー
                            retMailSetting.EventAbnormality[8] = true;
                            break;
                        case FLG_MAILEVENT_A_TEMP: //内部温度
                            retMailSetting.EventAbnormality[7] = true;
                            break;
                        case FLG_MAILEVENT_A_SYSTEM: //システム
                            retMailSetting.EventAbnormality[21] = true;
                            break;

                        //ネットワーク
                        case FLG_MAILEVENT_L_TCP: //TCPポート
                            // The network flags fill EventNetwork slots 0 to 2. Slot 3 is set by
                            // no old flag and is cleared at the end.
                            retMailSetting.EventNetwork[0] = true;
                            break;
                        case FLG_MAILEVENT_L_ESCVP: //ESC/VP21コマンド
                            retMailSetting.EventNetwork[1] = true;
                            break;
                        case FLG_MAILEVENT_L_PASSWD: //コマンドパスワードエラー
                            retMailSetting.EventNetwork[2] = true;
                            break;
                        //ワーニング
                        case FLG_MAILEVENT_W_LAMP: //ランプ切れ
                            retMailSetting.EventWarnings[0] = true;
                            break;
                        case FLG_MAILEVENT_W_NOSIGNAL: //無信号
                            // This old warning-group bit is stored in EventNotification, not in
                            // EventWarnings.
                            retMailSetting.EventNotification[2] = true;
                            break;
                        case FLG_MAILEVENT_W_AIRFILTER: //エアーフィルターのクリーニング
                            retMailSetting.EventWarnings[7] = true;
                            break;
                        case FLG_MAILEVENT_W_HIGHTEMP: //内部高温
                            retMailSetting.EventWarnings[8] = true;
                            break;
                        case FLG_MAILEVENT_A_CAPACITOR: //サプライドライバー
                            retMailSetting.EventAbnormality[24] = true;
                            break;
                        case FLG_MAILEVENT_W_AIRFILTER_NOEQUIP: //エアーフィルター未装着
                            retMailSetting.EventWarnings[5] = true;
                            break;
                        case FLG_MAILEVENT_W_AIRFILTER_AIRDOWN: //空気量低下の警告
                            retMailSetting.EventWarnings[6] = true;
                            break;
                        case FLG_MAILEVENT_W_AIRFILTER_TROUBLE: //エアーフィルターの警告
                            retMailSetting.EventAbnormality[4] = true;
                            break;
                        case FLG_MAILEVENT_A_AIRFILTER_TROUBLE: //エアーフィルターの異常
                            retMailSetting.EventAbnormality[5] = true;
                            break;
                        case FLG_MAILEVENT_A_AIRFILTER_AIRDOWN: //空気量低下の異常
                            retMailSetting.EventAbnormality[6] = true;
                            break;
                        case FLG_MAILEVENT_A_BALLAST: //バラストエラー
                            retMailSetting.EventAbnormality[10] = true;
                            break;
                        case FLG_MAILEVENT_A_AUTO_IRIS: //オートアイリスエラー
                            retMailSetting.EventAbnormality[20] = true;
                            break;
                        case FLG_MAILEVENT_W_BALLAST: //バラストの警告
                            retMailSetting.EventWarnings[9] = true;
                            break;
                        case FLG_MAILEVENT_W_CINEMAFILTER: //シネマフィルターの警告
                            retMailSetting.EventWarnings[10] = true;
                            break;
                        case FLG_MAILEVENT_A_CINEMAFILTER: //シネマフィルターの異常
                            retMailSetting.EventAbnormality[18] = true;
                            break;
                        case FLG_MAILEVENT_W_SHUTTER: //シャッターの警告
                            retMailSetting.EventWarnings[11] = true;
                            break;
                        case FLG_MAILEVENT_A_SHUTTER: //シャッターの異常
                            retMailSetting.EventAbnormality[19] = true;
                            break;
                        case FLG_MAILEVENT_A_COOLER_PELTIER: //冷媒（クーラー：ペルチェ）
                            retMailSetting.EventAbnormality[12] = true;
                            break;
                        default:
                            break;
                    }
                }

                //エアーフィルターの自動清掃通知フラグをチェックし、対応する送信先アドレスをチェックする
                if (FLG_MAILEVENT_N_AIRFILTER_CLEAN == (nSendEvent1 & FLG_MAILEVENT_N_AIRFILTER_CLEAN))
                {
                    //エアーフィルターの自動清掃を通知する
                    retMailSetting.EventNotification[0] = true;
                }

                //----------メール通知動作設定２を代入する----------

                //メール通知動作設定２をチェックし、対応する送信先アドレスをチェックする
                for (int mailEvent2 = 0x0001; mailEvent2 <= 0x4000; mailEvent2 = (mailEvent2 << 1))
                {
                    //旧フラグがオンでないならば無視する
                    if (mailEvent2 != (nSendEvent2 & mailEvent2))
                    {
                        // The second word is walked the same way over bits 0 through 14 (15
                        // passes), each with its own case. Its higher bits are never read.
                        continue;
                    }

                    //旧フラグに一致する新フラグをチェックする
                    switch (mailEvent2)
                    {
                        // For example, nSendEvent2 = 0x0041 sets EventAbnormality[13] for bit
                        // 0x0001 and EventWarnings[1] for bit 0x0040.
                        case FLG_MAILEVENT2_A_COOLER_PUMP: //クーラーフロー
                            retMailSetting.EventAbnormality[13] = true;
                            break;
                        case FLG_MAILEVENT2_A_EXHAUST_SHUTTER: //エクゾーストシャッター
                            retMailSetting.EventAbnormality[22] = true;
                            break;
                        case FLG_MAILEVENT2_W_OTHER_WARNING: //その他のワーニング
                            retMailSetting.EventWarnings[13] = true;
                            break;
                        case FLG_MAILEVENT2_W_INTERACTIVE: //インタラクティブ機能
                            retMailSetting.EventAbnormality[16] = true;
                            break;
                        case FLG_MAILEVENT2_W_OBSTACLE: //障害物センサー警告
                            retMailSetting.EventWarnings[12] = true;
                            break;
                        case FLG_MAILEVENT2_A_OBSTACLE: //障害物センサー
                            retMailSetting.EventAbnormality[17] = true;
                            break;
                        case FLG_MAILEVENT2_W_PJ_POSITION: //設置方法の警告
                            retMailSetting.EventWarnings[1] = true;
                            break;
                        case FLG_MAILEVENT2_W_LAMP_KIND: //ランプ種類の警告
                            retMailSetting.EventWarnings[3] = true;
                            break;
                        case FLG_MAILEVENT2_W_PJ_ANGLE: //プロジェクター角度警告
                            retMailSetting.EventWarnings[2] = true;
                            break;
                        case FLG_MAILEVENT2_W_LASER: //レーザー警告
                            retMailSetting.EventWarnings[4] = true;
                            break;
                        case FLG_MAILEVENT2_A_LASER: //レーザー
                            retMailSetting.EventAbnormality[3] = true;
                            break;
                        case FLG_MAILEVENT2_A_LENS_MOUNT: //レンズマウント
                            retMailSetting.EventAbnormality[14] = true;
                            break;
                        case FLG_MAILEVENT2_A_LENS_SHIFT: //レンズシフト
                            retMailSetting.EventAbnormality[15] = true;
                            break;
                        case FLG_MAILEVENT2_A_RETARDATIONPLATE: //位相差板
                            retMailSetting.EventAbnormality[23] = true;
                            break;
                        case FLG_MAILEVENT2_A_SUPPLYVOLTAGE: //電源電圧
                            retMailSetting.EventAbnormality[11] = true;
                            break;
                        default:
                            break;
                    }
                }

                //----------Ver4.0で対応していないメール通知動作を代入する----------
                retMailSetting.EventNotification[1] = true;
                // Notification slots 1, 3, 4 and 5 and abnormality slot 25 are switched on for
                // every converted recipient, whatever the old words held. Network slot 3 is
                // switched off.
                retMailSetting.EventNotification[3] = true;
                retMailSetting.EventNotification[4] = true;
                //ネットワーク警告解除は通知しない
                retMailSetting.EventNetwork[3] = false;
                retMailSetting.EventNotification[5] = true;
                retMailSetting.EventAbnormality[25] = true;
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                // An exception discards the partly built setting and returns null, so the caller
                // leaves this recipient out.
                return null;
            }

            return retMailSetting;
        }

        /// <summary>
        /// プロジェクタ情報を更新する(V400 ⇒ V500)
        /// </summary>
        /// <param name="oldPrjItemInfo">旧プロジェクタ情報（V400)</param>
        /// <param name="newPrjItemInfo">新プロジェクタ情報 (V500)</param>
        /// <param name="importLog">importログ</param>
        /// <returns>true:正常 false:異常</returns>
        public bool UpdatePrjDataV410toV500(ProjectorItemInfoV410 oldPrjItemInfo
                                                    , ref ItemInfo newPrjItemInfo, ref StringBuilder importLog)
        {
            // Conversion stops at the first value that fails a check and returns false. Fields
            // assigned before that point stay set, so a false result can leave newPrjItemInfo
            // partly filled.
            bool bRetFunc = true;
            try
            {
                //インポート対象外のプロジェクタの場合
                if (ImportLogMgr.MakeLantronixImportLog(oldPrjItemInfo, ref importLog))
                {
                    // When the import-log helper called above returns true, the projector is
                    // excluded from the import and false is returned before any field is copied.
                    return false;
                }

                //----------プロジェクタ情報基本部（共通情報部）----------

                // ウォッチフラグ
                if (0 == oldPrjItemInfo.basicInfo.watchFlag)
                {
                    // Watch flag values 0, 1 and 2 map to OFF, ON and ONOFF. Any other value falls
                    // back to OFF.
                    newPrjItemInfo.basicInfo.WatchStatus = Model.Data.info.FLG_ITEM_WATCH.OFF;
                }
                else if (1 == oldPrjItemInfo.basicInfo.watchFlag)
                {
                    newPrjItemInfo.basicInfo.WatchStatus = Model.Data.info.FLG_ITEM_WATCH.ON;
                }
                else if (2 == oldPrjItemInfo.basicInfo.watchFlag)
                {
                    newPrjItemInfo.basicInfo.WatchStatus = Model.Data.info.FLG_ITEM_WATCH.ONOFF;
                }
                else
                {
                    newPrjItemInfo.basicInfo.WatchStatus = Model.Data.info.FLG_ITEM_WATCH.OFF;
                }

                // プロトコル
                newPrjItemInfo.projectorInfo.Protocol = PjProtocol.EscVp;

                //----------プロジェクタ情報独自部（モニター情報部）----------

                //----------通信情報部（一部は独自部）----------
                // 表示名
                string strProjectorName = ConvertChartoString(oldPrjItemInfo.projectorAddInfoV400.GetName());
                {
                    // 未接続の場合、表示名は""を設定する
                    if ((int)PJRegMethodV400.Unconnect == oldPrjItemInfo.projectorAddInfoV400.addFlg)
                    {
                        // An unconnected entry gets an empty name and skips the name check. Every
                        // other entry must pass IsMatchProjectorName, or the whole projector is
                        // rejected.
                        strProjectorName = string.Empty;
                    }
                    else if(false == IsMatchProjectorName(strProjectorName))
                    {
                        return false;
                    }
                }
                newPrjItemInfo.projectorInfo.ProjectorName = strProjectorName;

                // 機器アドレス
                string strProjectorIP = ConvertChartoString(oldPrjItemInfo.projectorAddInfoV400.GetIPAddress());
                {
                    // When Tools.StringToIPAddress returns false the projector is rejected. The
                    // one exception is an empty address on an Auto entry, which is kept as an
                    // empty string.
                    if (false == Tools.StringToIPAddress(strProjectorIP))
                    {
                        if (!((int)PJRegMethodV400.Auto == oldPrjItemInfo.projectorAddInfoV400.addFlg && strProjectorIP == string.Empty))
                        {
                            return false;
                        }
                    }
                }
                newPrjItemInfo.projectorInfo.IpAddress = strProjectorIP;

                // 機器ポート番号
                newPrjItemInfo.projectorInfo.Port = 3629;

                // 取得方法
                if ((int)PJRegMethodV400.Manual == oldPrjItemInfo.projectorAddInfoV400.addFlg) // ユニキャスト
                {
                    // Manual entries and IP-range entries both become Unicast, Auto stays Auto,
                    // and Unconnect stays Unconnect. Any other addFlg rejects the projector, even
                    // though its name and address were already accepted.
                    newPrjItemInfo.projectorInfo.RegMethod = PjRegMethod.Unicast;
                }
                else if ((int)PJRegMethodV400.Auto == oldPrjItemInfo.projectorAddInfoV400.addFlg) // 自動
                {
                    newPrjItemInfo.projectorInfo.RegMethod = PjRegMethod.Auto;
                }
                else if ((int)PJRegMethodV400.AutoIPRange == oldPrjItemInfo.projectorAddInfoV400.addFlg) // IPレンジ指定
                {
                    newPrjItemInfo.projectorInfo.RegMethod = PjRegMethod.Unicast;
                }
                else if ((int)PJRegMethodV400.Unconnect == oldPrjItemInfo.projectorAddInfoV400.addFlg) // 未接続
                {
                    newPrjItemInfo.projectorInfo.RegMethod = PjRegMethod.Unconnect;
                }
                else
                {
                    return false;
                }

                // リモートPW（プロジェクタモニタリングパスワード）
                string strRemotePassword = ConvertChartoString( oldPrjItemInfo.projectorAddInfoV400.GetPassword());
                {
                    // 文字数チェック
                    if (Projector_MonitorPassword_Max_Length < strRemotePassword.Length)
                    {
                        // The password must be at most 32 characters long, use only single-byte
                        // characters in the default code page, and contain neither ':' nor '*'.
                        // For example, "abc:1" fails the last check.
                        return false;
                    }

                    // 文字コードチェック
                    byte[] sjisByte = Encoding.GetEncoding(Encoding.Default.CodePage).GetBytes(strRemotePassword);
                    if (strRemotePassword.Length < sjisByte.Length)
                    {
                        return false;
                    }

                    // 禁則文字チェック
                    string strOutOfBounds = @"[:*]";
                    // The character class matches a ':' or a '*' anywhere in the password.
                    if (System.Text.RegularExpressions.Regex.IsMatch(strRemotePassword, strOutOfBounds))
                    {
                        return false;
                    }
                }
                newPrjItemInfo.projectorInfo.Password = strRemotePassword;

                //----------IM情報（共有情報部）----------

                // IM接続状態
                newPrjItemInfo.projectorInfo.IMType = oldPrjItemInfo.projectorAddInfoV400.projectorIMType;

                //----------プロジェクタ情報基本部（共通情報部）----------

                // 表示位置（X）
                newPrjItemInfo.viewInfo.PositionX = oldPrjItemInfo.basicInfo.posX;
                // 表示位置（Y）
                newPrjItemInfo.viewInfo.PositionY = oldPrjItemInfo.basicInfo.posY;
                // 展開状態
                newPrjItemInfo.viewInfo.Expanded = true;

                // 新規登録プロジェクタの場合に入るデフォルト値設定
                newPrjItemInfo.projectorInfo.MacAddress = string.Empty;
                // Identity fields that the old data does not hold are set to the placeholder
                // values given here, so no stale values remain from whatever newPrjItemInfo held
                // before.
                newPrjItemInfo.projectorInfo.SerialNumber = string.Empty;
                newPrjItemInfo.projectorInfo.SerialNumber_Registered = string.Empty;
                newPrjItemInfo.projectorInfo.ModelNumber = "-----";
                newPrjItemInfo.projectorInfo.LSType = LightSourceType.Null;
                newPrjItemInfo.projectorInfo.Manufacturer = "MIVOLIX";
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                return false;
            }
            return bRetFunc;
        }

        /// <summary>
        /// 文字配列を変換し、文字列として返します。
        /// </summary>
        /// <param name="data">変換する文字列</param>
        /// <returns>変換後の文字列</returns>
        public static string ConvertChartoString(char[] data)
        {
            string strret = string.Empty;
            string wkstr;
            // Only trailing NUL characters are removed: {'A','B','\0','\0'} becomes "AB", and a
            // buffer holding only padding gives an empty string.
            wkstr = new string(data);
            strret = wkstr.TrimEnd('\0');
            return strret;
        }

        /// <summary>
        /// グループ情報を更新します。
        /// </summary>
        /// <param name="oldGrpItem">旧グループ情報（V400)</param>
        /// <param name="newGrpItem">新グループ情報 (V500)</param>
        /// <returns>true:正常 false:異常</returns>
        public bool UpdateGrpDataV410toV500(GroupItemInfoV410 oldGrpItem
                                                    , ref ItemInfo newGrpItem)
        {
            // Unlike the projector conversion, nothing here rejects a group. Unexpected flag
            // values fall back to defaults, so false comes only from an exception.
            bool bRetFunc = true;
            try
            {
                //----------グループ情報基本部（共通情報部）----------

                //ウォッチフラグ
                if (0 == oldGrpItem.basicInfo.watchFlag)
                {
                    // Watch flag values 0, 1 and 2 map to OFF, ON and ONOFF. Any other value falls
                    // back to OFF.
                    newGrpItem.basicInfo.WatchStatus = FLG_ITEM_WATCH.OFF;
                }
                else if (1 == oldGrpItem.basicInfo.watchFlag)
                {
                    newGrpItem.basicInfo.WatchStatus = FLG_ITEM_WATCH.ON;
                }
                else if (2 == oldGrpItem.basicInfo.watchFlag)
                {
                    newGrpItem.basicInfo.WatchStatus = FLG_ITEM_WATCH.ONOFF;
                }
                else
                {
                    newGrpItem.basicInfo.WatchStatus = FLG_ITEM_WATCH.OFF;
                }

                //----------グループ情報独自部（表示情報部）----------

                //表示位置（X）
                newGrpItem.viewInfo.PositionX = oldGrpItem.basicInfo.posX;
                //表示位置（Y）
                newGrpItem.viewInfo.PositionY = oldGrpItem.basicInfo.posY;
                //展開状態
                if (1 == oldGrpItem.fold)
                {
                    // The old fold flag is the inverse of the new expanded state: 1 (folded) gives
                    // Expanded false, and 0 gives true.
                    newGrpItem.viewInfo.Expanded = false;
                }
                else if (0 == oldGrpItem.fold)
                {
                    newGrpItem.viewInfo.Expanded = true;
                }
                else
                {
                    //想定外の値の場合は、展開状態にする
                    newGrpItem.viewInfo.Expanded = true;
                }

                // Every converted group starts with ParentUniqueID -1. The old parent ID is not
                // used here, and GetParentUniqueID still returns it from the loaded data.
                newGrpItem.basicInfo.ParentUniqueID = -1;

            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                return false;
            }
            return bRetFunc;
        }

        /// <summary>
        /// スケジュール情報を変換する
        /// </summary>
        /// <param name="scheduleData">読み込んだスケジュール情報</param>
        /// <param name="log">importログ</param>
        /// <returns>スケジュール情報</returns>
        public ScheduleInfo UpdateInitScheduleInfoV410toV500(ScheduleInfoV410 scheduleData, ref StringBuilder log)
        {
            // Most rejections pass the reason to ImportLogMgr and return null. The method reads
            // DatFileDataMgr and UniqueIDDictionary, so both must already be loaded by ImportData
            // on this instance.
            ScheduleInfo retSchedule = null;

            try
            {
                retSchedule = new ScheduleInfo();

                //スケジュール登録対象と、IDの存在チェックを行う

                bool bTargetFlg = false;
                string displayName = string.Empty;

                //一致したプロジェクタ情報のインデックス
                int iTargetID_Projector = -1;
                //一致したグループ情報のインデックス
                int iTargetID_Group = -1;

                //プロジェクタ情報から一致するIDを探す
                if (false == bTargetFlg)
                {
                    // Projectors are searched before groups, and the first record with a matching
                    // old ID wins. Its display name is kept for every later log entry of this
                    // schedule.
                    for (int i = 0; i < DatFileDataMgr.m_sPrjDataV410.Length; i++)
                    {
                        if ((long)scheduleData.ItemID == DatFileDataMgr.m_sPrjDataV410[i].basicInfo.id)
                        {
                            //プロジェクタ情報が存在する場合
                            iTargetID_Projector = i;
                            displayName = ConvertChartoString(DatFileDataMgr.m_sPrjDataV410[iTargetID_Projector].basicInfo.GetDisplayName());
                            bTargetFlg = true;
                            break;
                        }
                    }
                }

                //グループ情報から取得する
                if (false == bTargetFlg)
                {
                    for (int i = 0; i < DatFileDataMgr.m_sGrpDataV410.Length; i++)
                    {
                        if ((long)scheduleData.ItemID == DatFileDataMgr.m_sGrpDataV410[i].basicInfo.id)
                        {
                            //グループ情報が存在する場合
                            iTargetID_Group = i;
                            displayName = ConvertChartoString(DatFileDataMgr.m_sGrpDataV410[iTargetID_Group].basicInfo.GetDisplayName());
                            bTargetFlg = true;
                            break;
                        }
                    }
                }

                //IDが解決できない場合は、nullを返す
                if (false == bTargetFlg)
                {
                    // displayName is still empty at this point because no projector or group
                    // matched.
                    ImportLogMgr.MakeImportLogNotFoundItem(scheduleData, displayName, ref log);
                    return null;
                }

                //インポートのユニークIDを設定
                if (UniqueIDDictionary.ContainsKey((int)scheduleData.ItemID))
                {
                    // The old ID must also have an entry in UniqueIDDictionary. An item that is
                    // present in the data arrays but missing from the map is logged as not found
                    // as well.
                    retSchedule.UniqueItemID = UniqueIDDictionary[(int)scheduleData.ItemID];
                }
                else
                {
                    ImportLogMgr.MakeImportLogNotFoundItem(scheduleData, displayName, ref log);
                    return null;
                }

                //日付種別
                if (3 == scheduleData.DayKind)
                {
                    //EVERY DAY
                    retSchedule.Kind = Model.Data.info.TimerKind.EveryDay;
                }
                else if (2 == scheduleData.DayKind)
                {
                    //EVERY WEEK
                    retSchedule.Kind = Model.Data.info.TimerKind.EveryWeek;
                }
                else if (1 == scheduleData.DayKind)
                {
                    //DATE
                    retSchedule.Kind = Model.Data.info.TimerKind.Date;
                }
                else
                {
                    // Day kinds 3, 2 and 1 mean every day, every week and a single date. Any other
                    // code is rejected as an internal error.
                    ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                    return null;
                }

                //開始終了日付
                if (3 == scheduleData.DayKind
                    || 2 == scheduleData.DayKind)
                {
                    // Repeating schedules need a start date on or before the end date. A
                    // single-date schedule must have identical start and end dates, and any
                    // difference rejects it.
                    if (scheduleData.StartDate > scheduleData.EndDate)
                    {
                        ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                        return null;
                    }
                }
                else if (scheduleData.StartDate != scheduleData.EndDate)
                {
                    ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                    return null;
                }

                retSchedule.StartDate = scheduleData.StartDate;
                retSchedule.EndDate = scheduleData.EndDate;

                //曜日フラグ
                if (0 > scheduleData.Week
                    || 127 < scheduleData.Week)
                {
                    // The weekday mask must fit in seven bits, from 0 to 127. A negative value or
                    // 128 and above rejects the schedule.
                    ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                    return null;
                }

                //EVERY_WEEKの場合、必ず曜日フラグは登録されている
                if (2 == scheduleData.DayKind)
                {
                    // A weekly schedule with an empty mask has no day to run on and is rejected.
                    if (0 == scheduleData.Week)
                    {
                        ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                        return null;
                    }
                }

                //他種別の場合は、0（何も登録しない）を設定する
                if (2 != scheduleData.DayKind)
                {
                    // Other day kinds drop any mask: a DayKind 1 entry with Week 5 is stored with
                    // no weekdays. This assignment writes to the scheduleData parameter itself.
                    scheduleData.Week = 0;
                }

                retSchedule.DayOfWeek = (ScheduleInfo.DayOfWeekFlag)scheduleData.Week;

                //実行時刻
                retSchedule.Time = scheduleData.Time;

                //動作設定
                if (1 == scheduleData.Action)
                {
                    //POWER ON
                    retSchedule.ActionSource = PjSource.PowerOn;
                }
                else if (2 == scheduleData.Action)
                {
                    //POWER OFF
                    retSchedule.ActionSource = PjSource.PowerOff;
                }
                else if (3 == scheduleData.Action)
                {
                    //PC1 ⇒ PC1
                    retSchedule.ActionSource = PjSource.PC1;
                }
                else if (4 == scheduleData.Action)
                {
                    //PC2 ⇒ PC2
                    retSchedule.ActionSource = PjSource.PC2;
                }
                else if (5 == scheduleData.Action)
                {
                    //BNC ⇒ BNC
                    retSchedule.ActionSource = PjSource.BNC;
                }
                else if (6 == scheduleData.Action)
                {
                    //VIDEO(RCA) ⇒ VIDEO
                    retSchedule.ActionSource = PjSource.VideoRCA;
                }
                else if (7 == scheduleData.Action)
                {
                    //SVIDEO ⇒ SVIDEO
                    retSchedule.ActionSource = PjSource.SVideo;
                }
                else if (8 == scheduleData.Action)
                {
                    //HDMI ⇒ HDMI1
                    retSchedule.ActionSource = PjSource.HDMI1;
                }
                else if (11 == scheduleData.Action)
                {
                    //VIDEOBNC ⇒ VIDEOBNC
                    retSchedule.ActionSource = PjSource.VideoBNC;
                }
                else if (12 == scheduleData.Action)
                {
                    //USBDISPLAY ⇒ USBDISPLAY
                    retSchedule.ActionSource = PjSource.USBDisplay;
                }
                else if (13 == scheduleData.Action)
                {
                    //USBVIEWER ⇒ USB
                    retSchedule.ActionSource = PjSource.USB1;
                }
                else if (14 == scheduleData.Action)
                {
                    //LAN
                    retSchedule.ActionSource = PjSource.LAN;
                }
                else if (15 == scheduleData.Action)
                {
                    //HDMI2 ⇒ HDMI2
                    retSchedule.ActionSource = PjSource.HDMI2;
                }
                else if (16 == scheduleData.Action)
                {
                    //USBVIEWER2 ⇒ USB2
                    retSchedule.ActionSource = PjSource.USB2;
                }
                else if (17 == scheduleData.Action)
                {
                    //SDI ⇒ SDI
                    retSchedule.ActionSource = PjSource.SDI;
                }
                else if (18 == scheduleData.Action)
                {
                    //DP ⇒ DP
                    retSchedule.ActionSource = PjSource.DisplayPort;
                }
                else if (19 == scheduleData.Action)
                {
                    //HDBASE ⇒ HDBASE
                    retSchedule.ActionSource = PjSource.HDBaseT;
                }
                else if (20 == scheduleData.Action)
                {
                    //WB ⇒ WB
                    retSchedule.ActionSource = PjSource.Whiteboard;
                }
                else if (21 == scheduleData.Action)
                {
                    //MIRRORING ⇒ MIRRORING1
                    retSchedule.ActionSource = PjSource.Mirroring1;
                }
                else if (22 == scheduleData.Action)
                {
                    //HDMI3 ⇒ HDMI3
                    retSchedule.ActionSource = PjSource.HDMI3;
                }
                else if (50 == scheduleData.Action)
                {

                    //MB
                    retSchedule.ActionSource = PjSource.MB;
                    //RunStatus
                    retSchedule.MBInfo.RunStatus = MBRunStatus.Start;
                }
                else if (51 == scheduleData.Action)
                {
                    //MB
                    retSchedule.ActionSource = PjSource.MB;
                    //RunStatus
                    retSchedule.MBInfo.RunStatus = MBRunStatus.End;
                }
                else if (9 == scheduleData.Action || 10 == scheduleData.Action)
                {
                    // Action codes 9 and 10 have no new input source and are logged as
                    // unsupported. Codes outside every listed value are logged as internal errors.
                    // Both cases return null.
                    ImportLogMgr.MakeImportLogUnSupportInputSource(scheduleData, displayName, ref log);
                    return null;
                }
                else
                {
                    ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                    return null;
                }

                //動作有効設定
                retSchedule.EnableFlg = scheduleData.EnableFlg;

                //例外日フラグ
                if (true == scheduleData.ExceptionFlg)
                {
                    //Ver4.0からのインポート情報のうち、例外日フラグがtrueだった場合
                    //有効設定フラグにfalseを指定する
                    retSchedule.exceptionFlg = true;
                    // An exception-day entry is imported as disabled. This overrides the EnableFlg
                    // copied just before, while exceptionFlg keeps the marker.
                    retSchedule.EnableFlg = false;
                }
                else
                {
                    retSchedule.exceptionFlg = false;
                }
                //MYBOARD
                if (50 == scheduleData.Action)
                {
                    //再生種別
                    if (true == scheduleData.PlayFileType)
                    {
                        // true  : フォルダ / false  : ファイル
                        retSchedule.MBInfo.ImageInfo.Kind = MBKind.Dir;
                    }
                    else
                    {
                        // Only action 50 carries play settings. Action 51 sets the stop run status
                        // and leaves the MB image settings as created.
                        retSchedule.MBInfo.ImageInfo.Kind = MBKind.File;
                    }

                    //再生ファイルパス
                    string PlayFilePath = scheduleData.PlayFilePath;
                    // A path that Tools.IsFilePathStringEnable refuses rejects the whole schedule,
                    // not just the path.
                    if (true == Tools.IsFilePathStringEnable(PlayFilePath))
                    {
                        retSchedule.MBInfo.ImageInfo.String = PlayFilePath;
                    }
                    else
                    {
                        ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                        return null;
                    }

                    //パスの存在確認は実施せずにインポートする
                    retSchedule.MBInfo.ImageInfo.String = scheduleData.PlayFilePath;

                    //更新間隔
                    int RenewTime = scheduleData.RenewTime;

                    // The refresh interval must lie between 1 and 30. For example, 0 or 31 rejects
                    // the schedule rather than being clamped.
                    if (RenewTime < 1
                        || 30 < RenewTime)
                    {
                        ImportLogMgr.MakeImportLogInternalError(scheduleData, displayName, ref log);
                        return null;
                    }

                    retSchedule.MBInfo.ImageInfo.FilesInterval = scheduleData.RenewTime;
                }
            }
            catch (Exception ex)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR,
                             string.Format("Exception Error({0})!!", ex.ToString()));
                // An exception returns null with only a debug log entry. Nothing is written to the
                // import log passed in.
                return null;
            }

            return retSchedule;
        }

        /// <summary>
        /// 親となるグループ情報（V4.0までのID）を取得する
        /// </summary>
        /// <param name="oldID"></param>
        /// <returns></returns>
        public int GetParentUniqueID(int oldID)
        {
            // Searches the projectors and then the groups for the old ID and returns that item's
            // parent ID in the old numbering. The result is 0 both when the item has no parent and
            // when no item carries that ID, so the two cases cannot be told apart.
            int parentID = 0;

            //Projector情報を検索
            foreach (ProjectorItemInfoV410 prjInfo in DatFileDataMgr.m_sPrjDataV410)
            {
                if (oldID == prjInfo.basicInfo.id)
                {
                    if (0 != prjInfo.basicInfo.parentID)
                    {
                        parentID = prjInfo.basicInfo.parentID;
                    }
                    return parentID;
                }
            }

            //グループ情報を検索
            foreach (GroupItemInfoV410 grpInfo in DatFileDataMgr.m_sGrpDataV410)
            {
                if (oldID == grpInfo.basicInfo.id)
                {
                    if (0 != grpInfo.basicInfo.parentID)
                    {
                        parentID = grpInfo.basicInfo.parentID;
                    }

                    return parentID;
                }
            }

            return parentID;
        }

        /// <summary>
        /// V4.0までのIDを、V5.0で管理されているユニークID（付与したオリジナルのID）に変換する
        /// </summary>
        /// <param name="oldID"></param>
        /// <returns></returns>
        public int ConvertOldUniqueIDtoNewUniqueID(int oldID)
        {
            // The dictionary indexer throws KeyNotFoundException for an old ID that ImportData did
            // not map. Unlike the schedule conversion, no ContainsKey check guards this lookup.
            return UniqueIDDictionary[oldID];
        }

        /// <summary>
        /// プロジェクタ名、グループ名がMonitorVer5.0で対応しているフォーマットであるかを返す
        /// </summary>
        /// <param name="prjName"></param>
        /// <returns></returns>
        public bool IsMatchProjectorName(string prjName)
        {
            // The checks run in this order: the forbidden characters \ / : * ? " < > |, then a
            // length of 1 to 64, then a leading space. Because the length test comes before
            // prjName[0], an empty name fails on length instead of indexing past the end. For
            // example, "Room A" passes, while "Room/A" and " Room" fail.
            bool bRet = true;
            //禁則文字が含まれるか
            string strForbidden = @"[\\/:*?\u0022<>|]";
            if (System.Text.RegularExpressions.Regex.IsMatch(prjName, strForbidden))
            {
                bRet = false;
            }
            //文字数制限を超過しているか
            else if (Projector_DisplayName_Min_Length > prjName.Length
                || Projector_DisplayName_Max_Length < prjName.Length)
            {
                bRet = false;
            }
            //先頭に半角スペース？
            else if (' ' == prjName[0])
            {
                bRet = false;
            }

            return bRet;
        }
        #endregion method

        /// <summary>
        /// 取得方法指定（Ver4.0）
        /// </summary>
        public enum PJRegMethodV400 : int
        {
            /// <summary>
            /// Values 0 to 3 are compared with the old addFlg field. Unconnect, the highest value,
            /// is also the value of Projector_AddFlg_Max.
            /// </summary>
            Manual = 0,						//!< マニュアル登録
            Auto,						//!< 自動探査
            AutoIPRange,				//!< IPレンジを指定した自動探査
            Unconnect,					//!< 未接続
        }
    }
}
