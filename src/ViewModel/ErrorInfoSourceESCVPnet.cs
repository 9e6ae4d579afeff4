/*
 * Holds one projector's reported state as four lists of enum values (failures, warnings, notices
 * and jobs in progress), plus three parallel lists recording which failures, warnings and notices
 * are alert-mail targets. CopyFrom replaces the four display lists from a newer snapshot. While
 * that snapshot holds a network failure, it leaves the mail lists in place and adjusts only their
 * network values; CopyTo clones every list into another instance. Static methods map each enum
 * value to localized text, tooltip text and a sort rank. AnalysisFirstPriorityErrorInformation
 * combines those ranks to pick the single most urgent entry, with its group level, a numeric
 * priority and a count for display. The static factories build snapshots that carry exactly one
 * network failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GaldaLix.ViewModel
{
    /// <summary>
    /// Instances are plain mutable containers: every list is a public field, nothing here locks
    /// them, and no method checks for duplicates when filling the display lists, so every count
    /// below includes duplicate entries.
    /// </summary>
    public class ErrorInfoSourceESCVPnet
    {

        // プロジェクターエラー情報
        public List<StatusNotify> Notifys = new List<StatusNotify>();
        /// <summary>
        /// Warnings, Abnormals and Processing are display lists alongside Notifys; Init clears all
        /// four together, and CopyFrom and CopyTo always replace them as a set.
        /// </summary>
        public List<StatusWarning> Warnings = new List<StatusWarning>();
        public List<StatusAbnormal> Abnormals = new List<StatusAbnormal>();
        /// <summary>
        /// Jobs in progress have no mail counterpart, so CopyFrom copies them only into this
        /// display list and never into a mail list.
        /// </summary>
        public List<StatusProcessing> Processing = new List<StatusProcessing>();

        // 通知メール送信対象エラー情報
        public List<StatusNotify> NotifysForNotifyMail = new List<StatusNotify>();
        /// <summary>
        /// Within this class the mail lists are changed only by CopyFrom, CopyTo and
        /// InitForNotifyMail. They can therefore hold entries no longer present in the display
        /// lists, because a network failure in the incoming snapshot leaves them as they were apart
        /// from their network values.
        /// </summary>
        public List<StatusWarning> WarningsForNotifyMail = new List<StatusWarning>();
        public List<StatusAbnormal> AbnormalsForNotifyMail = new List<StatusAbnormal>();

        /// <summary>
        /// エラー履歴テーブルに格納するエラーレベル（ErrorLevel.Level と同じ値）
        /// </summary>
        public enum ErrorLevel : int
        {
            LevelAbnormal = (int)GaldaLix.ViewModel.ErrorLevel.Level.Abnormal,
            LevelWarning = (int)GaldaLix.ViewModel.ErrorLevel.Level.Warning,
            LevelNotify = (int)GaldaLix.ViewModel.ErrorLevel.Level.Notify,
        }

        /// <summary>
        /// エラー状態テーブルの格納位置（未登録のダミー）
        /// </summary>
        public enum ExceptionStatusIdxAtErrorLogTable : long
        {
            ExceptionDataDummy = -1,
        }

        /// <summary>
        /// 異常状態
        /// </summary>
        public enum StatusAbnormal : int
        {
            /// <summary>
            /// GetErrorList passes these integer values on to ErrorInfoData, so renumbering changes
            /// that output. Display order does not follow the numbers, since
            /// StatusAbnormalSortPriority ranks each value explicitly; NONE has no text case and so
            /// yields an empty string.
            /// </summary>
            NONE = 0,
            LAMP_TURNON = 1,
            LAMP_TURNON_1 = 2,
            LAMP_TURNON_2 = 3,
            LAMP_CAP = 4,
            LAMP_CUT = 5,
            LAMP_CUT_1 = 6,
            LAMP_CUT_2 = 7,
            FAN = 8,
            SENSOR = 9,
            TEMP = 10,
            SYSTEM = 11,
            CINEMAFILTER = 12,
            CAPACITOR = 13,
            AIRFILTER_AIRDOWN = 14,
            AIRFILTER_TROUBLE = 15,
            BALLAST = 16,
            BALLAST_1 = 17,
            BALLAST_2 = 18,
            AUTOIRIS = 19,
            SHUTTER = 20,
            COOLER_PELTIER = 21,
            COOLER_PUMP = 22,
            EXHAUST_SHUTTER = 23,
            OBSTACLE = 24,
            INTERACTIVE = 25,
            LASER = 26,
            LENS_MOUNT = 27,
            LENS_SHIFT = 28,
            RETARDATIONPLATE = 29,
            SUPPLYVOLTAGE = 30,
            OTHER = 31,
            /// <summary>
            /// These four network values are the only ones IsNetworkError and
            /// IsStatusAbnormalNetworkError recognize, and the only failure values CopyFrom treats
            /// specially when it updates the mail lists.
            /// </summary>
            NETWORK_TCP = 32,
            NETWORK_ESCVP = 33,
            NETWORK_ESCVP_AUTH = 34,
            NETWORK_WEB_AUTH = 35,
            EXTERNAL_CAMERA_COMMUNICATION = 36,
            EXTERNAL_CAMERA_IMAGE = 37,
            EXTERNAL_CAMERA_OTHER = 38,
        }

        /// <summary>
        /// 通知状態
        /// </summary>
        public enum StatusNotify : int
        {
            /// <summary>
            /// StatusNotifySortPriority ranks these in declaration order, 0 for AIRFILTER_CLEAN
            /// through 4 for REPLACE_EQUIPMENT, with NONE falling through to 5.
            /// </summary>
            NONE = 0,
            AIRFILTER_CLEAN = 1,
            CONSTANT_BRIGHTNESS_REMAINS = 2,
            LOW_BRIGHTNESS = 3,
            LATEST_FIRMWARE = 4,
            REPLACE_EQUIPMENT = 5,
        }

        /// <summary>
        /// 処理状態
        /// </summary>
        public enum StatusProcessing : int
        {
            /// <summary>
            /// Sort rank does not follow these numbers: FWUpdate ranks first at 0, Color only at 4,
            /// AutoCorrectionAngle last at 8, and NONE at 9.
            /// </summary>
            NONE = 0,
            Color = 1,
            Screen = 2,
            LightSource = 3,
            RefreshMode = 4,
            MessageBroadcasting = 5,
            FWUpdate = 6,
            FWUpdateGetConfig = 7,
            FWUpdateGetAndroidLog = 8,
            AutoCorrectionAngle = 9,
        }

        /// <summary>
        /// 警告状態
        /// </summary>
        public enum StatusWarning : int
        {
            /// <summary>
            /// NOSIGNAL ranks 24, last of the listed warnings and one below the fallback of 25.
            /// AnalysisFirstPriorityErrorInformation keeps it out of the summary result when it is
            /// the best-ranked warning.
            /// </summary>
            NONE = 0,
            LAMP = 1,
            LAMP_1 = 2,
            LAMP_2 = 3,
            NOSIGNAL = 4,
            AIRFILTER = 5,
            HIGHTEMP = 6,
            AIRFILTER_NOEQUIP = 7,
            AIRFILTER_AIRDOWN = 8,
            AIRFILTER_TROUBLE = 9,
            CINEMAFILTER = 10,
            SHUTTER = 11,
            BALLAST = 12,
            BALLAST_1 = 13,
            BALLAST_2 = 14,
            LAMP_PUTOUT = 15,
            LAMP_PUTOUT_1 = 16,
            LAMP_PUTOUT_2 = 17,
            LAMP_CUT_1 = 18,
            LAMP_CUT_2 = 19,
            OBSTACLE = 20,
            LAMP_KIND = 21,
            PJ_POSITION = 22,
            PJ_ANGLE = 23,
            LASER = 24,
            OTHER = 25,
        }

        /// <summary>
        /// プロジェクターエラー情報（初期化処理あり）
        /// </summary>
        public ErrorInfoSourceESCVPnet()
        {
            // Both clears run on lists just created by the field initializers, so a new instance
            // starts with all seven lists empty; the static factories add their single failure on
            // top of that.
            this.Init();
            this.InitForNotifyMail();
        }
        /// <summary>
        /// エラー情報を初期化する
        /// </summary>
        public void Init()
        {
            // Clears only the four display lists and leaves the mail lists alone, which CopyFrom
            // relies on when it calls Init after adjusting the mail lists.
            this.Notifys.Clear();
            this.Warnings.Clear();
            this.Abnormals.Clear();
            this.Processing.Clear();
        }
        /// <summary>
        /// 通知メール送信対象エラー情報を初期化する
        /// </summary>
        public void InitForNotifyMail()
        {
            // CopyFrom calls this on its own whenever the incoming snapshot has no network
            // failure, so the mail lists then restart as copies of that snapshot.
            this.NotifysForNotifyMail.Clear();
            this.WarningsForNotifyMail.Clear();
            this.AbnormalsForNotifyMail.Clear();
        }

        /// <summary>
        /// 通知メール送信対象の情報を保持しながらエラー情報をコピーする
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(ErrorInfoSourceESCVPnet src)
        {
            // The branch depends on the incoming snapshot, not on this instance. While src reports
            // a network failure, the mail-target failures, warnings and notices held from earlier
            // stay as they are and only the network values are adjusted, so targets known before
            // the connection dropped remain targets.
            if (src.IsNetworkError())
            {
                // ネットワークの接続エラーは通知メール対象で保持する

                if (src.Abnormals.Contains(StatusAbnormal.NETWORK_TCP))
                {
                    // The else-if chain tests TCP, then web auth, then ESCVP auth, then ESCVP, the
                    // same order as their sort ranks 0 to 3, so if src holds several network
                    // values only the first in that order is handled. The Contains guard keeps
                    // each network value at most once in the mail list even when the same failure
                    // is copied in on every update.
                    if (!this.AbnormalsForNotifyMail.Contains(StatusAbnormal.NETWORK_TCP))
                    {
                        // A TCP failure removes no other network value, so an auth or ESCVP value
                        // already held stays beside it.
                        this.AbnormalsForNotifyMail.Add(StatusAbnormal.NETWORK_TCP);
                    }
                }
                else if (src.Abnormals.Contains(StatusAbnormal.NETWORK_WEB_AUTH))
                {
                    // Moving to a web auth failure drops a held TCP value but keeps any ESCVP or
                    // ESCVP auth value already present.
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_TCP);
                    if (!this.AbnormalsForNotifyMail.Contains(StatusAbnormal.NETWORK_WEB_AUTH))
                    {
                        this.AbnormalsForNotifyMail.Add(StatusAbnormal.NETWORK_WEB_AUTH);
                    }
                }
                else if (src.Abnormals.Contains(StatusAbnormal.NETWORK_ESCVP_AUTH))
                {
                    // An ESCVP auth failure drops both TCP and web auth values, the two ranked
                    // ahead of it, before adding itself.
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_TCP);
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_WEB_AUTH);
                    if (!this.AbnormalsForNotifyMail.Contains(StatusAbnormal.NETWORK_ESCVP_AUTH))
                    {
                        this.AbnormalsForNotifyMail.Add(StatusAbnormal.NETWORK_ESCVP_AUTH);
                    }
                }
                else if (src.Abnormals.Contains(StatusAbnormal.NETWORK_ESCVP))
                {
                    // Each later branch removes every network value tested before it. Trace: mail
                    // list {} and src {NETWORK_ESCVP} gives {NETWORK_ESCVP}; src {NETWORK_TCP}
                    // then gives {NETWORK_ESCVP, NETWORK_TCP}; src {NETWORK_ESCVP} again removes
                    // TCP, web auth and ESCVP auth and finds ESCVP already present, leaving
                    // {NETWORK_ESCVP}.
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_TCP);
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_WEB_AUTH);
                    this.AbnormalsForNotifyMail.Remove(StatusAbnormal.NETWORK_ESCVP_AUTH);
                    if (!this.AbnormalsForNotifyMail.Contains(StatusAbnormal.NETWORK_ESCVP))
                    {
                        this.AbnormalsForNotifyMail.Add(StatusAbnormal.NETWORK_ESCVP);
                    }
                }
            }
            else
            {
                // Without a network failure in src, the mail lists become exact copies of src's
                // failures, warnings and notices, and anything kept through an earlier network
                // failure is discarded.
                this.InitForNotifyMail();
                // AddRange copies the enum values into this instance's own lists, so afterwards
                // the two instances share no list objects and later edits to src do not show up
                // here.
                this.NotifysForNotifyMail.AddRange(src.Notifys.AsEnumerable());
                this.WarningsForNotifyMail.AddRange(src.Warnings.AsEnumerable());
                this.AbnormalsForNotifyMail.AddRange(src.Abnormals.AsEnumerable());
            }

            // 通知メール送信対象情報を除いてコピー

            this.Init();
            // Whatever the network branch did, the display lists, Processing included, are cleared
            // by the preceding Init and then replaced wholesale from src; Init does not touch the
            // mail lists just prepared.
            this.Notifys.AddRange(src.Notifys.AsEnumerable());
            this.Warnings.AddRange(src.Warnings.AsEnumerable());
            this.Abnormals.AddRange(src.Abnormals.AsEnumerable());
            this.Processing.AddRange(src.Processing.AsEnumerable());
        }

        /// <summary>
        /// Copies all seven lists, mail lists included, into dest without CopyFrom's network
        /// handling, so dest ends up holding exactly this instance's state. dest must be an
        /// existing instance: its own lists are cleared and refilled, and the reference itself is
        /// not reassigned.
        /// </summary>
        public void CopyTo(ref ErrorInfoSourceESCVPnet dest)
        {
            // Clearing both groups before adding prevents dest's earlier contents from mixing with
            // or duplicating the copied values.
            dest.Init();
            dest.InitForNotifyMail();

            dest.Notifys.AddRange(this.Notifys.AsEnumerable());
            dest.Warnings.AddRange(this.Warnings.AsEnumerable());
            dest.Abnormals.AddRange(this.Abnormals.AsEnumerable());
            dest.Processing.AddRange(this.Processing.AsEnumerable());
            // The mail lists are copied as they stand, so entries kept through a network failure
            // carry over to dest unchanged.
            dest.NotifysForNotifyMail.AddRange(this.NotifysForNotifyMail.AsEnumerable());
            dest.WarningsForNotifyMail.AddRange(this.WarningsForNotifyMail.AsEnumerable());
            dest.AbnormalsForNotifyMail.AddRange(this.AbnormalsForNotifyMail.AsEnumerable());
        }

        /// <summary>
        /// PJが保持しているエラーの合計を返す
        /// </summary>
        /// <returns></returns>
        public int GetErrorCount()
        {
            // Sums the four display lists, duplicates included, and ignores the mail lists. For
            // example, 1 failure, 2 warnings, 0 notices and 1 job return 4. This differs from
            // resultErrorInfoCount in AnalysisFirstPriorityErrorInformation, which counts only the
            // one group chosen there.
            return 0
                + this.Abnormals.Count
                + this.Warnings.Count
                + this.Notifys.Count
                + this.Processing.Count
            ;
        }

        /// <summary>
        /// プロジェクターエラー情報を共通エラー情報リストに変換する
        /// </summary>
        /// <returns></returns>
        public List<ErrorInfoData> GetErrorList()
        {
            // Entries are built in group order: failures, warnings, notices, then jobs in
            // progress, each group in list insertion order. No SortPriority method is applied
            // here, so the result is not ranked by urgency.
            var infos = new List<ErrorInfoData>();

            foreach (var status in Abnormals)
            {
                // Each entry carries the enum's integer value, so equal numbers from different
                // enums, such as StatusAbnormal 1 and StatusWarning 1, are distinguished only by
                // the factory used.
                infos.Add(ErrorInfoData.Abnormal((int)status, StatusAbnormalString(status)));
            }

            foreach (var status in Warnings)
            {
                infos.Add(ErrorInfoData.Warning((int)status, StatusWarningString(status)));
            }

            foreach (var status in Notifys)
            {
                infos.Add(ErrorInfoData.Notify((int)status, StatusNotifyString(status)));
            }

            foreach (var status in Processing)
            {
                // Jobs in progress go through the same ErrorInfoData.Notify factory as notices,
                // with their text from StatusProcessingString.
                infos.Add(ErrorInfoData.Notify((int)status, StatusProcessingString(status)));
            }

            // When all four lists are empty this returns an empty list, never null.
            return infos;
        }

        #region "エラー情報を作ります"

        /// <summary>
        /// TCP通信エラーの情報
        /// </summary>
        /// <returns></returns>
        public static ErrorInfoSourceESCVPnet NetworkErrorTCP()
        {
            // The collection initializer adds to the list the field initializer created, because
            // object initializers run after the constructor body. The result holds exactly one
            // failure, NETWORK_TCP, so IsNetworkError is true for it and CopyFrom takes its
            // network branch when given it.
            return new ErrorInfoSourceESCVPnet() { Abnormals = { StatusAbnormal.NETWORK_TCP } };
        }

        /// <summary>
        /// ESCVP.net通信エラーの情報
        /// </summary>
        /// <returns></returns>
        public static ErrorInfoSourceESCVPnet NetworkErrorESCVP()
        {
            // Same pattern with NETWORK_ESCVP, which ranks 3 and is the last value CopyFrom's
            // network chain tests.
            return new ErrorInfoSourceESCVPnet() { Abnormals = { StatusAbnormal.NETWORK_ESCVP } };
        }

        /// <summary>
        /// ESCVP認証エラーの情報
        /// </summary>
        /// <returns></returns>
        public static ErrorInfoSourceESCVPnet NetworkErrorESCVPAuth()
        {
            // Same pattern with NETWORK_ESCVP_AUTH; IsNetowrkErrorAuth returns true for this
            // snapshot.
            return new ErrorInfoSourceESCVPnet() { Abnormals = { StatusAbnormal.NETWORK_ESCVP_AUTH } };
        }

        /// <summary>
        /// WEB認証エラーの情報
        /// </summary>
        /// <returns></returns>
        public static ErrorInfoSourceESCVPnet NetworkErrorWebAuth()
        {
            // Same pattern with NETWORK_WEB_AUTH, ranked 1, just behind a TCP failure.
            return new ErrorInfoSourceESCVPnet() { Abnormals = { StatusAbnormal.NETWORK_WEB_AUTH } };
        }

        #endregion

        #region "進行中"

        /// <summary>
        /// 進行中表示文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusProcessingString(StatusProcessing status)
        {
            // Maps a job to its display text through the generated resource class, which follows
            // the current UI culture. NONE and any value without a case return the empty string
            // set here.
            string ret = string.Empty;
            switch (status)
            {
                case StatusProcessing.NONE: ret = string.Empty; break;
                case StatusProcessing.Color: ret = Properties.Resources.LOC_COLOR_CALIBRATION_RUNNING; break;
                case StatusProcessing.Screen: ret = Properties.Resources.LOC_SCREEN_MATCH_RUNNING; break;
                case StatusProcessing.LightSource: ret = Properties.Resources.LOC_LIGHT_SOURCE_CALIBRATION_RUNNING; break;
                case StatusProcessing.RefreshMode: ret = Properties.Resources.LOC_REFRESH_MODE_RUNNING; break;
                case StatusProcessing.MessageBroadcasting: ret = Properties.Resources.LOC_MESSAGE_BROADCASTING_RUNNING; break;
                case StatusProcessing.FWUpdate: ret = Properties.Resources.LOC_UPDATE_RUNNING; break;
                case StatusProcessing.FWUpdateGetConfig: ret = Properties.Resources.LOC_PROJECTOR_CONFIG_DATA_ACQUISITION_RUNNING; break;
                case StatusProcessing.FWUpdateGetAndroidLog: ret = Properties.Resources.LOC_ACQUIRING_ANDROID_BUG_REPORT; break;
                case StatusProcessing.AutoCorrectionAngle: ret = Properties.Resources.LOC_CORRECTING_PROJECTED_IMAGE; break;
            }
            return ret;
        }
        /// <summary>
        /// 進行中ツールチップ文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusProcessingTooltipString(StatusProcessing status)
        {
            // The first four jobs get a second line asking the user to wait, joined with CRLF. The
            // others use dedicated tooltip resources, except AutoCorrectionAngle, whose tooltip is
            // the same text as its display string.
            string ret = string.Empty;
            switch (status)
            {
                case StatusProcessing.NONE: ret = string.Empty; break;
                case StatusProcessing.Color: ret = Properties.Resources.LOC_COLOR_CALIBRATION_RUNNING + "\r\n" + Properties.Resources.LOC_MSG_PLEASE_WAIT_FOR_WHIILE; break;
                case StatusProcessing.Screen: ret = Properties.Resources.LOC_SCREEN_MATCH_RUNNING + "\r\n" + Properties.Resources.LOC_MSG_PLEASE_WAIT_FOR_WHIILE; break;
                case StatusProcessing.LightSource: ret = Properties.Resources.LOC_LIGHT_SOURCE_CALIBRATION_RUNNING + "\r\n" + Properties.Resources.LOC_MSG_PLEASE_WAIT_FOR_WHIILE; break;
                case StatusProcessing.RefreshMode: ret = Properties.Resources.LOC_REFRESH_MODE_RUNNING + "\r\n" + Properties.Resources.LOC_MSG_PLEASE_WAIT_FOR_WHIILE; break;
                case StatusProcessing.MessageBroadcasting: ret = Properties.Resources.LOC_MESSAGE_BROADCASTING_RUNNING_TOOLTIP; break;
                case StatusProcessing.FWUpdate: ret = Properties.Resources.LOC_PROJECTOR_UPDATE_RUNNING_TOOLTIP; break;
                case StatusProcessing.FWUpdateGetConfig: ret = Properties.Resources.LOC_PROJECTOR_CONFIG_DATA_ACQUISITION_RUNNING_TOOLTIP; break;
                case StatusProcessing.FWUpdateGetAndroidLog: ret = Properties.Resources.LOC_ACQUIRING_ANDROID_BUG_REPORT_TOOLTIP; break;
                case StatusProcessing.AutoCorrectionAngle: ret = Properties.Resources.LOC_CORRECTING_PROJECTED_IMAGE; break;
            }
            return ret;
        }

        /// <summary>
        /// エラー情報ソート優先度
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static int StatusProcessingSortPriority(StatusProcessing status)
        {
            // Each step increments sp before testing, so the first value tested gets 0 and each
            // later one 1 more: FWUpdate 0, FWUpdateGetConfig 1, FWUpdateGetAndroidLog 2,
            // MessageBroadcasting 3, down to AutoCorrectionAngle 8. Reordering these lines
            // reorders display urgency without touching the enum numbers.
            int sp = -1;
            // 処理状態：ファームアップデート実行中
            sp++; if (StatusProcessing.FWUpdate == status) { return sp; }
            // 処理状態：ファームアップデート（設定情報取得）実行中
            sp++; if (StatusProcessing.FWUpdateGetConfig == status) { return sp; }
            // 処理状態：ファームアップデート(Android bugreport取得)実行中
            sp++; if (StatusProcessing.FWUpdateGetAndroidLog == status) { return sp; }
            // 処理状態：メッセージ配信実行中
            sp++; if (StatusProcessing.MessageBroadcasting == status) { return sp; }
            // 処理状態：色補正実行中
            sp++; if (StatusProcessing.Color == status) { return sp; }
            // 処理状態：画面マッチング実行中
            sp++; if (StatusProcessing.Screen == status) { return sp; }
            // 処理状態：明るさ調整実行中
            sp++; if (StatusProcessing.LightSource == status) { return sp; }
            // 処理状態：リフレッシュモード実行中
            sp++; if (StatusProcessing.RefreshMode == status) { return sp; }
            // 処理状態：台形補正実行中
            sp++; if (StatusProcessing.AutoCorrectionAngle == status) { return sp; }

            // 想定しない状態エラーはエラー情報最後尾に表示
            sp++;
            // NONE and any unlisted value reach this fallback, 9, one past the last listed rank.
            // AnalysisFirstPriorityErrorInformation starts its search at NONE's rank, so every
            // listed value must stay below it.
            return sp;
        }
        #endregion

        #region "通知エラー"

        /// <summary>
        /// 通知状態文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusNotifyString(StatusNotify status)
        {
            // NONE and unmatched values return empty; every other notice maps to one resource
            // string in the current UI culture.
            string ret = string.Empty;
            switch (status)
            {
                case StatusNotify.NONE: ret = string.Empty; break;
                case StatusNotify.AIRFILTER_CLEAN: ret = Properties.Resources.LOC_NOTIFY_AIRFILTER_CLEAN; break;
                case StatusNotify.CONSTANT_BRIGHTNESS_REMAINS: ret = Properties.Resources.LOC_CONSTANT_BRIGHTNESS_LUMINANCE; break;
                case StatusNotify.LOW_BRIGHTNESS: ret = Properties.Resources.LOC_NOTIFY_LOW_BRIGHTNESS; break;
                case StatusNotify.LATEST_FIRMWARE: ret = Properties.Resources.LOC_NOTIFY_LATEST_FIRMWARE; break;
                case StatusNotify.REPLACE_EQUIPMENT: ret = Properties.Resources.LOC_NOTIFY_REPLACE_EQUIPMENT; break;
            }
            return ret;
        }

        /// <summary>
        /// 通知状態文字列(英語)
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusNotifyStringEn(StatusNotify status)
        {
            string ret = string.Empty;
            // Builds an en-US culture explicitly so the text comes from the English resources
            // whatever the current UI culture is. Only LOW_BRIGHTNESS is mapped; every other value
            // returns the empty string.
            System.Globalization.CultureInfo cul = new System.Globalization.CultureInfo("EN-US");
            if (status == StatusNotify.LOW_BRIGHTNESS) ret = Properties.Resources.ResourceManager.GetString("LOC_NOTIFY_LOW_BRIGHTNESS", cul);

            return ret;
        }

        /// <summary>
        /// 通知状態ツールチップ文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusNotifyTooltipString(StatusNotify status)
        {
            // Tooltips use dedicated resources per notice. REPLACE_EQUIPMENT alone is built from
            // two resource lines joined with CRLF.
            string ret = string.Empty;
            switch (status)
            {
                case StatusNotify.NONE: ret = string.Empty; break;
                case StatusNotify.AIRFILTER_CLEAN: ret = Properties.Resources.LOC_NOTIFY_AIRFILTER_CLEAN_TOOLTIP; break;
                case StatusNotify.CONSTANT_BRIGHTNESS_REMAINS: ret = Properties.Resources.LOC_NOTIFY_CONSTANT_BRIGHTNESS_TOOLTIP; break;
                case StatusNotify.LOW_BRIGHTNESS: ret = Properties.Resources.LOC_NOTIFY_LOW_BRIGHTNESS_TOOLTIP; break;
                case StatusNotify.LATEST_FIRMWARE: ret = Properties.Resources.LOC_NOTIFY_LATEST_FIRMWARE_TOOLTIP; break;
                case StatusNotify.REPLACE_EQUIPMENT: ret = string.Format("{0}\r\n{1}", Properties.Resources.LOC_REPLACE_EQUIPMENT_PROJECTOR, Properties.Resources.LOC_REPLACE_EQUIPMENT_EXCHANGE_PROCESS); break;
            }
            return ret;
        }

        /// <summary>
        /// エラー情報ソート優先度
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static int StatusNotifySortPriority(StatusNotify status)
        {
            // Same increment-then-test scheme as the other rank methods: AIRFILTER_CLEAN 0,
            // CONSTANT_BRIGHTNESS_REMAINS 1, LOW_BRIGHTNESS 2, LATEST_FIRMWARE 3,
            // REPLACE_EQUIPMENT 4. Added to 200 in the summary, these give priorities 200 to 204.
            int sp = -1;
            // 通知状態：エアフィルタ清掃推奨
            sp++; if (StatusNotify.AIRFILTER_CLEAN == status) { return sp; }
            // 通知状態：一定輝度継続残
            sp++; if (StatusNotify.CONSTANT_BRIGHTNESS_REMAINS == status) { return sp; }
            // 通知状態：輝度減衰
            sp++; if (StatusNotify.LOW_BRIGHTNESS == status) { return sp; }
            // 通知状態：最新ファームウェアあり
            sp++; if (StatusNotify.LATEST_FIRMWARE == status) { return sp; }
            // 通知状態：機器交換
            sp++; if (StatusNotify.REPLACE_EQUIPMENT == status) { return sp; }

            // 想定しない状態エラーはエラー情報最後尾に表示
            sp++;
            // Fallback rank 5 for NONE and unlisted notices, above every listed one.
            return sp;
        }

        /// <summary>
        /// ファームアップデート通知メール送信実施判定
        /// 
        /// 最新ファームあり通知状態であるか判定
        /// </summary>
        /// <returns></returns>
        public bool IsNotifyLatestFW()
        {
            // Checks the display list, not NotifysForNotifyMail, so the answer reflects the latest
            // snapshot copied in, and it ignores every other notice.
            if (this.Notifys.Contains(StatusNotify.LATEST_FIRMWARE)) { return true; }
            return false;
        }

        public bool IsNotifyReplaceEquipment()
        {
            // Same test as IsNotifyLatestFW for REPLACE_EQUIPMENT, again on the display list only.
            if (this.Notifys.Contains(StatusNotify.REPLACE_EQUIPMENT)) { return true; }
            return false;
        }

        #endregion

        #region "警告エラー"

        /// <summary>
        /// 警告状態文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusWarningString(StatusWarning status)
        {
            // Every StatusWarning value has its own case here. NONE and anything outside the enum
            // return the empty string.
            string ret = string.Empty;
            switch (status)
            {
                case StatusWarning.NONE: ret = string.Empty; break;
                case StatusWarning.LAMP: ret = Properties.Resources.LOC_WARNING_LAMP; break;
                case StatusWarning.LAMP_1: ret = Properties.Resources.LOC_WARNING_LAMP_1; break;
                case StatusWarning.LAMP_2: ret = Properties.Resources.LOC_WARNING_LAMP_2; break;
                case StatusWarning.NOSIGNAL: ret = Properties.Resources.LOC_WARNING_NOSIGNAL; break;
                case StatusWarning.AIRFILTER: ret = Properties.Resources.LOC_WARNING_AIRFILTER; break;
                case StatusWarning.HIGHTEMP: ret = Properties.Resources.LOC_WARNING_HIGHTEMP; break;
                case StatusWarning.AIRFILTER_NOEQUIP: ret = Properties.Resources.LOC_WARNING_AIRFILTER_NOEQUIP; break;
                case StatusWarning.AIRFILTER_AIRDOWN: ret = Properties.Resources.LOC_WARNING_AIRFILTER_AIRDOWN; break;
                case StatusWarning.AIRFILTER_TROUBLE: ret = Properties.Resources.LOC_WARNING_AIRFILTER_TROUBLE; break; ;
                case StatusWarning.CINEMAFILTER: ret = Properties.Resources.LOC_WARNING_CINEMAFILTER; break;
                case StatusWarning.SHUTTER: ret = Properties.Resources.LOC_WARNING_SHUTTER; break;
                case StatusWarning.BALLAST: ret = Properties.Resources.LOC_WARNING_BALLAST; break;
                case StatusWarning.BALLAST_1: ret = Properties.Resources.LOC_WARNING_BALLAST_1; break;
                case StatusWarning.BALLAST_2: ret = Properties.Resources.LOC_WARNING_BALLAST_2; break;
                case StatusWarning.OBSTACLE: ret = Properties.Resources.LOC_WARNING_OBSTACLE; break;
                case StatusWarning.LAMP_KIND: ret = Properties.Resources.LOC_WARNING_LAMP_KIND; break;
                case StatusWarning.PJ_POSITION: ret = Properties.Resources.LOC_WARNING_PJ_POSITION; break;
                case StatusWarning.PJ_ANGLE: ret = Properties.Resources.LOC_WARNING_PJ_ANGLE; break;
                case StatusWarning.LASER: ret = Properties.Resources.LOC_WARNING_LASER; break;
                case StatusWarning.LAMP_PUTOUT: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT; break;
                case StatusWarning.LAMP_PUTOUT_1: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT_1; break;
                case StatusWarning.LAMP_PUTOUT_2: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT_2; break;
                case StatusWarning.LAMP_CUT_1: ret = Properties.Resources.LOC_WARNING_LAMP_CUT_1; break;
                case StatusWarning.LAMP_CUT_2: ret = Properties.Resources.LOC_WARNING_LAMP_CUT_2; break;
                case StatusWarning.OTHER: ret = Properties.Resources.LOC_WARNING_OTHER; break;
            }
            return ret;
        }

        /// <summary>
        /// 警告状態文字列(英語)
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusWarningStringEn(StatusWarning status)
        {
            // Reads the English resource through an explicit en-US culture; only HIGHTEMP is
            // mapped and all other warnings return empty.
            string ret = string.Empty;
            System.Globalization.CultureInfo cul = new System.Globalization.CultureInfo("EN-US");
            if (status == StatusWarning.HIGHTEMP) ret = Properties.Resources.ResourceManager.GetString("LOC_WARNING_HIGHTEMP", cul);

            return ret;
        }

        /// <summary>
        /// 警告状態ツールチップ文字列
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusWarningTooltipString(StatusWarning status)
        {
            // Warning tooltips map one-to-one to dedicated resources with no composed lines; NONE
            // yields empty.
            string ret = string.Empty;
            switch (status)
            {
                case StatusWarning.NONE: ret = string.Empty; break;
                case StatusWarning.LAMP: ret = Properties.Resources.LOC_WARNING_LAMP_TOOLTIP; break;
                case StatusWarning.LAMP_1: ret = Properties.Resources.LOC_WARNING_LAMP_1_TOOLTIP; break;
                case StatusWarning.LAMP_2: ret = Properties.Resources.LOC_WARNING_LAMP_2_TOOLTIP; break;
                case StatusWarning.NOSIGNAL: ret = Properties.Resources.LOC_WARNING_NOSIGNAL_TOOLTIP; break;
                case StatusWarning.AIRFILTER: ret = Properties.Resources.LOC_WARNING_AIRFILTER_TOOLTIP; break;
                case StatusWarning.HIGHTEMP: ret = Properties.Resources.LOC_WARNING_HIGHTEMP_TOOLTIP; break;
                case StatusWarning.AIRFILTER_NOEQUIP: ret = Properties.Resources.LOC_WARNING_AIRFILTER_NOEQUIP_TOOLTIP; break;
                case StatusWarning.AIRFILTER_AIRDOWN: ret = Properties.Resources.LOC_WARNING_AIRFILTER_AIRDOWN_TOOLTIP; break;
                case StatusWarning.AIRFILTER_TROUBLE: ret = Properties.Resources.LOC_WARNING_AIRFILTER_TROUBLE_TOOLTIP; break;
                case StatusWarning.CINEMAFILTER: ret = Properties.Resources.LOC_WARNING_CINEMAFILTER_TOOLTIP; break;
                case StatusWarning.SHUTTER: ret = Properties.Resources.LOC_WARNING_SHUTTER_TOOLTIP; break;
                case StatusWarning.BALLAST: ret = Properties.Resources.LOC_WARNING_BALLAST_TOOLTIP; break;
                case StatusWarning.BALLAST_1: ret = Properties.Resources.LOC_WARNING_BALLAST_1_TOOLTIP; break;
                case StatusWarning.BALLAST_2: ret = Properties.Resources.LOC_WARNING_BALLAST_2_TOOLTIP; break;
                case StatusWarning.OBSTACLE: ret = Properties.Resources.LOC_WARNING_OBSTACLE_TOOLTIP; break;
                case StatusWarning.LAMP_KIND: ret = Properties.Resources.LOC_WARNING_LAMP_KIND_TOOLTIP; break;
                case StatusWarning.PJ_POSITION: ret = Properties.Resources.LOC_WARNING_PJ_POSITION_TOOLTIP; break;
                case StatusWarning.PJ_ANGLE: ret = Properties.Resources.LOC_WARNING_PJ_ANGLE_TOOLTIP; break;
                case StatusWarning.LASER: ret = Properties.Resources.LOC_WARNING_LASER_TOOLTIP; break;
                case StatusWarning.LAMP_PUTOUT: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT_TOOLTIP; break;
                case StatusWarning.LAMP_PUTOUT_1: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT_1_TOOLTIP; break;
                case StatusWarning.LAMP_PUTOUT_2: ret = Properties.Resources.LOC_WARNING_LAMP_PUTOUT_2_TOOLTIP; break;
                case StatusWarning.LAMP_CUT_1: ret = Properties.Resources.LOC_WARNING_LAMP_CUT_1_TOOLTIP; break;
                case StatusWarning.LAMP_CUT_2: ret = Properties.Resources.LOC_WARNING_LAMP_CUT_2_TOOLTIP; break;
                case StatusWarning.OTHER: ret = Properties.Resources.LOC_WARNING_OTHER_TOOLTIP; break;
            }
            return ret;
        }

        /// <summary>
        /// エラー情報ソート優先度
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static int StatusWarningSortPriority(StatusWarning status)
        {
            // Ranks from 0: HIGHTEMP 0, the four air filter warnings 1 to 4, LAMP to LAMP_2 5 to
            // 7, CINEMAFILTER 8, SHUTTER 9, OBSTACLE 10, BALLAST group 11 to 13, LAMP_CUT pair 14
            // and 15, LAMP_PUTOUT group 16 to 18, PJ_POSITION 19, LAMP_KIND 20, PJ_ANGLE 21, LASER
            // 22, OTHER 23, NOSIGNAL 24. NOSIGNAL must stay last so any real warning outranks it.
            int sp = -1;
            // 警告状態
            // 温度異常（センサー温度異常/室温異常）
            sp++; if (StatusWarning.HIGHTEMP == status) { return sp; }
            // エアフィルタ目詰まり
            sp++; if (StatusWarning.AIRFILTER == status) { return sp; }
            // エアフィルタ装着忘れ
            sp++; if (StatusWarning.AIRFILTER_NOEQUIP == status) { return sp; }
            // エアフィルタ換気風量異常
            sp++; if (StatusWarning.AIRFILTER_AIRDOWN == status) { return sp; }
            // エアフィルタ不具合
            sp++; if (StatusWarning.AIRFILTER_TROUBLE == status) { return sp; }
            // ランプ警告
            sp++; if (StatusWarning.LAMP == status) { return sp; }
            // ランプ1警告
            sp++; if (StatusWarning.LAMP_1 == status) { return sp; }
            // ランプ2警告
            sp++; if (StatusWarning.LAMP_2 == status) { return sp; }
            // シネマフィルタ不具合
            sp++; if (StatusWarning.CINEMAFILTER == status) { return sp; }
            // シャッタースイッチ誤動作
            sp++; if (StatusWarning.SHUTTER == status) { return sp; }
            // 障害物検出
            sp++; if (StatusWarning.OBSTACLE == status) { return sp; }
            // 安定化装置不具合
            sp++; if (StatusWarning.BALLAST == status) { return sp; }
            // 安定化装置1不具合
            sp++; if (StatusWarning.BALLAST_1 == status) { return sp; }
            // 安定化装置2不具合
            sp++; if (StatusWarning.BALLAST_2 == status) { return sp; }
            // 光源断線欠落1
            sp++; if (StatusWarning.LAMP_CUT_1 == status) { return sp; }
            // 光源断線欠落2
            sp++; if (StatusWarning.LAMP_CUT_2 == status) { return sp; }
            // 光源抜け落ち
            sp++; if (StatusWarning.LAMP_PUTOUT == status) { return sp; }
            // 光源抜け落ち1
            sp++; if (StatusWarning.LAMP_PUTOUT_1 == status) { return sp; }
            // 光源抜け落ち2
            sp++; if (StatusWarning.LAMP_PUTOUT_2 == status) { return sp; }
            // 設置位置異常
            sp++; if (StatusWarning.PJ_POSITION == status) { return sp; }
            // 光源ランプ種類異常
            sp++; if (StatusWarning.LAMP_KIND == status) { return sp; }
            // 設置角度異常
            sp++; if (StatusWarning.PJ_ANGLE == status) { return sp; }
            // レーザー異常
            sp++; if (StatusWarning.LASER == status) { return sp; }
            // その他
            sp++; if (StatusWarning.OTHER == status) { return sp; }
            // 無信号
            sp++; if (StatusWarning.NOSIGNAL == status) { return sp; }

            // 想定しない状態エラーはエラー情報最後尾に表示
            sp++;
            // Fallback 25 for NONE and unlisted warnings; in the summary that becomes priority
            // 125.
            return sp;
        }
        #endregion


        #region "異常エラー"

        /// <summary>
        /// ネットワークエラー？
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool IsStatusAbnormalNetworkError(StatusAbnormal status)
        {
            // Single-value test over the same four network values IsNetworkError looks for in a
            // list.
            return (StatusAbnormal.NETWORK_TCP == status)
                || (StatusAbnormal.NETWORK_ESCVP == status)
                || (StatusAbnormal.NETWORK_ESCVP_AUTH == status)
                || (StatusAbnormal.NETWORK_WEB_AUTH == status);
        }

        /// <summary>
        /// 自身がネットワークエラー？
        /// </summary>
        /// <returns></returns>
        public bool IsNetworkError()
        {
            // True when any of the four network values appears anywhere in Abnormals, whatever
            // other failures are present; CopyFrom calls this on its source to decide how the mail
            // lists change.
            if (Abnormals.Contains(StatusAbnormal.NETWORK_TCP)) return true;
            if (Abnormals.Contains(StatusAbnormal.NETWORK_ESCVP)) return true;
            if (Abnormals.Contains(StatusAbnormal.NETWORK_ESCVP_AUTH)) return true;
            if (Abnormals.Contains(StatusAbnormal.NETWORK_WEB_AUTH)) return true;
            return false;
        }

        /// <summary>
        /// 自身のネットワーク接続エラー？
        /// </summary>
        /// <returns></returns>
        public bool IsNetowrkErrorTCP()
        {
            // True only for NETWORK_TCP; ESCVP and authentication failures return false.
            if (Abnormals.Contains(StatusAbnormal.NETWORK_TCP)) return true;
            return false;
        }

        /// <summary>
        /// 自身のネットワーク認証エラー？
        /// </summary>
        /// <returns></returns>
        public bool IsNetowrkErrorAuth()
        {
            // Covers the two authentication failures only, ESCVP and web; plain connection or
            // ESCVP failures return false.
            if (Abnormals.Contains(StatusAbnormal.NETWORK_ESCVP_AUTH)) return true;
            if (Abnormals.Contains(StatusAbnormal.NETWORK_WEB_AUTH)) return true;
            return false;
        }


        /// <summary>
        /// 異常状態文字列
        /// リピータ側の通信エラーも、ここで管理する
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusAbnormalString(StatusAbnormal status)
        {
            // Network and device failures share this one mapping. There is no NONE case, so NONE,
            // like any unmatched value, returns the empty string.
            string ret = string.Empty;
            switch (status)
            {
                case StatusAbnormal.NETWORK_TCP: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_TCP; break;
                case StatusAbnormal.NETWORK_ESCVP: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP; break;
                case StatusAbnormal.NETWORK_ESCVP_AUTH: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP_AUTH; break;
                case StatusAbnormal.NETWORK_WEB_AUTH: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_WEB_AUTH; break;
                case StatusAbnormal.LAMP_TURNON: ret = Properties.Resources.LOC_ABNORMAL_LAMP; break;
                case StatusAbnormal.LAMP_TURNON_1: ret = Properties.Resources.LOC_ABNORMAL_LAMP_1; break;
                case StatusAbnormal.LAMP_TURNON_2: ret = Properties.Resources.LOC_ABNORMAL_LAMP_2; break;
                case StatusAbnormal.LAMP_CAP: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CAP; break;
                case StatusAbnormal.LAMP_CUT: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT; break;
                case StatusAbnormal.LAMP_CUT_1: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT_1; break;
                case StatusAbnormal.LAMP_CUT_2: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT_2; break;
                case StatusAbnormal.FAN: ret = Properties.Resources.LOC_ABNORMAL_FAN; break;
                case StatusAbnormal.SENSOR: ret = Properties.Resources.LOC_ABNORMAL_SENSOR; break;
                case StatusAbnormal.TEMP: ret = Properties.Resources.LOC_ABNORMAL_TEMP; break;
                case StatusAbnormal.SYSTEM: ret = Properties.Resources.LOC_ABNORMAL_SYSTEM; break;
                case StatusAbnormal.CINEMAFILTER: ret = Properties.Resources.LOC_ABNORMAL_CINEMAFILTER; break;
                case StatusAbnormal.AIRFILTER_AIRDOWN: ret = Properties.Resources.LOC_ABNORMAL_AIRFILTER_AIRDOWN; break;
                case StatusAbnormal.AIRFILTER_TROUBLE: ret = Properties.Resources.LOC_ABNORMAL_AIRFILTER_TROUBLE; break;
                case StatusAbnormal.BALLAST: ret = Properties.Resources.LOC_ABNORMAL_BALLAST; break;
                case StatusAbnormal.BALLAST_1: ret = Properties.Resources.LOC_ABNORMAL_BALLAST_1; break;
                case StatusAbnormal.BALLAST_2: ret = Properties.Resources.LOC_ABNORMAL_BALLAST_2; break;
                case StatusAbnormal.AUTOIRIS: ret = Properties.Resources.LOC_ABNORMAL_AUTOIRIS; break;
                case StatusAbnormal.SHUTTER: ret = Properties.Resources.LOC_ABNORMAL_SHUTTER; break;
                case StatusAbnormal.COOLER_PELTIER: ret = Properties.Resources.LOC_ABNORMAL_COOLER_PELTIER; break;
                case StatusAbnormal.COOLER_PUMP: ret = Properties.Resources.LOC_ABNORMAL_COOLER_PUMP; break;
                case StatusAbnormal.EXHAUST_SHUTTER: ret = Properties.Resources.LOC_ABNORMAL_EXHAUST_SHUTTER; break;
                case StatusAbnormal.OBSTACLE: ret = Properties.Resources.LOC_ABNORMAL_OBSTACLE; break;
                case StatusAbnormal.INTERACTIVE: ret = Properties.Resources.LOC_ABNORMAL_INTERACTIVE; break;
                case StatusAbnormal.LASER: ret = Properties.Resources.LOC_ABNORMAL_LASER; break;
                case StatusAbnormal.LENS_MOUNT: ret = Properties.Resources.LOC_ABNORMAL_LENS_MOUNT; break;
                case StatusAbnormal.LENS_SHIFT: ret = Properties.Resources.LOC_ABNORMAL_LENS_SHIFT; break;
                case StatusAbnormal.RETARDATIONPLATE: ret = Properties.Resources.LOC_ABNORMAL_RETARDATIONPLATE; break;
                case StatusAbnormal.SUPPLYVOLTAGE: ret = Properties.Resources.LOC_ABNORMAL_SUPPLYVOLTAGE; break;
                // Camera communication and image failures share one display text and are told
                // apart only by their tooltips.
                case StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION: ret = Properties.Resources.LOC_ABNORMAL_EXTERNAL_CAMERA; break;
                case StatusAbnormal.EXTERNAL_CAMERA_IMAGE: ret = Properties.Resources.LOC_ABNORMAL_EXTERNAL_CAMERA; break;
                case StatusAbnormal.EXTERNAL_CAMERA_OTHER: ret = Properties.Resources.LOC_ABNORMAL_EXTERNAL_CAMERA_OTHER; break;
                case StatusAbnormal.OTHER: ret = Properties.Resources.LOC_ABNORMAL_OTHER; break;
                // CAPACITOR shows the same text as OTHER, yet it keeps its own rank, 37, just
                // after OTHER at 36.
                case StatusAbnormal.CAPACITOR: ret = Properties.Resources.LOC_ABNORMAL_OTHER; break;
            }
            return ret;
        }

        /// <summary>
        /// 異常状態文字列(英語)
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusAbnormalStringEn(StatusAbnormal status)
        {
            // Only SENSOR and TEMP have English text here; every other failure returns empty.
            string ret = string.Empty;
            System.Globalization.CultureInfo cul = new System.Globalization.CultureInfo("EN-US");
            switch (status)
            {
                case StatusAbnormal.SENSOR: ret = Properties.Resources.ResourceManager.GetString("LOC_ABNORMAL_SENSOR", cul); break;
                case StatusAbnormal.TEMP: ret = Properties.Resources.ResourceManager.GetString("LOC_ABNORMAL_TEMP", cul); break;
            }
            return ret;
        }

        /// <summary>
        /// エラー情報ソート優先度
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static int StatusAbnormalSortPriority(StatusAbnormal status)
        {
            // Ranks from 0: the network failures first (TCP 0, web auth 1, ESCVP auth 2, ESCVP 3),
            // then TEMP 4, the lamp failures 5 to 11, FAN 12, SENSOR 13, SYSTEM 14, on through the
            // camera failures 33 to 35, OTHER 36 and CAPACITOR 37. Network failures thus outrank
            // every device failure in the summary.
            int sp = -1;
            // 異常状態
            // ネットワーク通信異常
            sp++; if (StatusAbnormal.NETWORK_TCP == status) { return sp; }
            // ネットワーク認証異常
            sp++; if (StatusAbnormal.NETWORK_WEB_AUTH == status) { return sp; }
            // ネットワークESCVP認証異常
            sp++; if (StatusAbnormal.NETWORK_ESCVP_AUTH == status) { return sp; }
            // ネットワークESCVP通信異常
            sp++; if (StatusAbnormal.NETWORK_ESCVP == status) { return sp; }
            // 温度異常
            sp++; if (StatusAbnormal.TEMP == status) { return sp; }
            // 光源点灯異常
            sp++; if (StatusAbnormal.LAMP_TURNON == status) { return sp; }
            // 光源点灯異常1
            sp++; if (StatusAbnormal.LAMP_TURNON_1 == status) { return sp; }
            // 光源点灯異常2
            sp++; if (StatusAbnormal.LAMP_TURNON_2 == status) { return sp; }
            // 光源補正異常
            sp++; if (StatusAbnormal.LAMP_CAP == status) { return sp; }
            // 光源断線
            sp++; if (StatusAbnormal.LAMP_CUT == status) { return sp; }
            // 光源断線1
            sp++; if (StatusAbnormal.LAMP_CUT_1 == status) { return sp; }
            // 光源断線2
            sp++; if (StatusAbnormal.LAMP_CUT_2 == status) { return sp;}
            // 有圧ファン異常
            sp++; if (StatusAbnormal.FAN == status) { return sp; }
            // センサー異常
            sp++; if (StatusAbnormal.SENSOR == status) { return sp; }
            // システム異常
            sp++; if (StatusAbnormal.SYSTEM == status) { return sp; }
            // エアフィルタ換気風量異常
            sp++; if (StatusAbnormal.AIRFILTER_AIRDOWN == status) { return sp; }
            // エアフィルタ不具合
            sp++; if (StatusAbnormal.AIRFILTER_TROUBLE == status) { return sp; }
            // 安定化装置異常
            sp++; if (StatusAbnormal.BALLAST == status) { return sp; }
            // 安定化装置1異常
            sp++; if (StatusAbnormal.BALLAST_1 == status) { return sp; }
            // 安定化装置2異常
            sp++; if (StatusAbnormal.BALLAST_2 == status) { return sp; }
            // アイリス異常
            sp++; if (StatusAbnormal.AUTOIRIS == status) { return sp; }
            // シネマフィルタ異常
            sp++; if (StatusAbnormal.CINEMAFILTER == status) { return sp; }
            // シャッタ異常
            sp++; if (StatusAbnormal.SHUTTER == status) { return sp; }
            // 冷却ペルチェ異常
            sp++; if (StatusAbnormal.COOLER_PELTIER == status) { return sp; }
            // 冷却ポンプ異常
            sp++; if (StatusAbnormal.COOLER_PUMP == status) { return sp; }
            // 排気異常
            sp++; if (StatusAbnormal.EXHAUST_SHUTTER == status) { return sp; }
            // 障害物検出センサー異常
            sp++; if (StatusAbnormal.OBSTACLE == status) { return sp; }
            // インタラクティブ用カメラ異常
            sp++; if (StatusAbnormal.INTERACTIVE == status) { return sp; }
            // レーザー異常
            sp++; if (StatusAbnormal.LASER == status) { return sp; }
            // レンズ装着異常
            sp++; if (StatusAbnormal.LENS_MOUNT == status) { return sp; }
            // レンズシフト異常
            sp++; if (StatusAbnormal.LENS_SHIFT == status) { return sp; }
            // 位相差板異常
            sp++; if (StatusAbnormal.RETARDATIONPLATE == status) { return sp; }
            // 本体供給電圧異常
            sp++; if (StatusAbnormal.SUPPLYVOLTAGE == status) { return sp; }
            // 外部カメラ通信異常
            sp++; if (StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION == status) { return sp; }
            // 外部カメラ画像異常
            sp++; if (StatusAbnormal.EXTERNAL_CAMERA_IMAGE == status) { return sp; }
            // 外部カメラ他異常
            sp++; if (StatusAbnormal.EXTERNAL_CAMERA_OTHER == status) { return sp; }
            // その他
            sp++; if (StatusAbnormal.OTHER == status) { return sp; }
            // コンデンサ系異常
            sp++; if (StatusAbnormal.CAPACITOR == status) { return sp; }

            // 想定しない状態エラーはエラー情報最後尾に表示
            sp++;
            // Fallback 38 for NONE and unlisted failures; this is also the starting maximum in
            // AnalysisFirstPriorityErrorInformation, so it must stay above 37.
            return sp;
        }
        /// <summary>
        /// 異常状態ツールチップ文字列
        /// リピータ側の通信エラーも、ここで管理する
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string StatusAbnormalTooltipString(StatusAbnormal status)
        {
            // The TCP tooltip adds a second line asking the user to contact an administrator, and
            // each camera tooltip adds a shared line asking to check the connection; lines are
            // joined with CRLF.
            string ret = string.Empty;
            switch (status)
            {
                // Only the TCP failure gets the composed two-line tooltip; the other three network
                // failures use single resources.
                case StatusAbnormal.NETWORK_TCP: ret = string.Format("{0}\r\n{1}", Properties.Resources.LOC_ABNORMAL_NETWORK_TCP_TOOLTIP, Properties.Resources.LOC_MSG_MAIL_PREASE_ENQUIRY_ADMINISTRATOR); break;
                case StatusAbnormal.NETWORK_ESCVP: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP_TOOLTIP; break;
                case StatusAbnormal.NETWORK_ESCVP_AUTH: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_ESCVP_AUTH_TOOLTIP;break;
                case StatusAbnormal.NETWORK_WEB_AUTH: ret = Properties.Resources.LOC_ABNORMAL_NETWORK_WEB_AUTH_TOOLTIP; break;
                case StatusAbnormal.LAMP_TURNON: ret = Properties.Resources.LOC_ABNORMAL_LAMP_TOOLTIP; break;
                case StatusAbnormal.LAMP_TURNON_1: ret = Properties.Resources.LOC_ABNORMAL_LAMP_1_TOOLTIP; break;
                case StatusAbnormal.LAMP_TURNON_2: ret = Properties.Resources.LOC_ABNORMAL_LAMP_2_TOOLTIP; break;
                case StatusAbnormal.LAMP_CAP: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CAP_TOOLTIP; break;
                case StatusAbnormal.LAMP_CUT: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT_TOOLTIP; break;
                case StatusAbnormal.LAMP_CUT_1: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT_1_TOOLTIP; break;
                case StatusAbnormal.LAMP_CUT_2: ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT_2_TOOLTIP; break;
                case StatusAbnormal.FAN: ret = Properties.Resources.LOC_ABNORMAL_FAN_TOOLTIP; break;
                case StatusAbnormal.SENSOR: ret = Properties.Resources.LOC_ABNORMAL_SENSOR_TOOLTIP; break;
                case StatusAbnormal.TEMP: ret = Properties.Resources.LOC_ABNORMAL_TEMP_TOOLTIP; break;
                case StatusAbnormal.SYSTEM: ret = Properties.Resources.LOC_ABNORMAL_SYSTEM_TOOLTIP; break;
                case StatusAbnormal.CINEMAFILTER: ret = Properties.Resources.LOC_ABNORMAL_CINEMAFILTER_TOOLTIP; break;
                case StatusAbnormal.AIRFILTER_AIRDOWN: ret = Properties.Resources.LOC_ABNORMAL_AIRFILTER_AIRDOWN_TOOLTIP; break;
                case StatusAbnormal.AIRFILTER_TROUBLE: ret = Properties.Resources.LOC_ABNORMAL_AIRFILTER_TROUBLE_TOOLTIP; break;
                case StatusAbnormal.BALLAST: ret = Properties.Resources.LOC_ABNORMAL_BALLAST_TOOLTIP; break;
                case StatusAbnormal.BALLAST_1: ret = Properties.Resources.LOC_ABNORMAL_BALLAST_1_TOOLTIP; break;
                case StatusAbnormal.BALLAST_2: ret = Properties.Resources.LOC_ABNORMAL_BALLAST_2_TOOLTIP; break;
                case StatusAbnormal.AUTOIRIS: ret = Properties.Resources.LOC_ABNORMAL_AUTOIRIS_TOOLTIP; break;
                case StatusAbnormal.SHUTTER: ret = Properties.Resources.LOC_ABNORMAL_SHUTTER_TOOLTIP; break;
                case StatusAbnormal.COOLER_PELTIER: ret = Properties.Resources.LOC_ABNORMAL_COOLER_PELTIER_TOOLTIP; break;
                case StatusAbnormal.COOLER_PUMP: ret = Properties.Resources.LOC_ABNORMAL_COOLER_PUMP_TOOLTIP; break;
                case StatusAbnormal.EXHAUST_SHUTTER: ret = Properties.Resources.LOC_ABNORMAL_EXHAUST_SHUTTER_TOOLTIP; break;
                case StatusAbnormal.OBSTACLE: ret = Properties.Resources.LOC_ABNORMAL_OBSTACLE_TOOLTIP; break;
                case StatusAbnormal.INTERACTIVE: ret = Properties.Resources.LOC_ABNORMAL_INTERACTIVE_TOOLTIP; break;
                case StatusAbnormal.LASER: ret = Properties.Resources.LOC_ABNORMAL_LASER_TOOLTIP; break;
                case StatusAbnormal.LENS_MOUNT: ret = Properties.Resources.LOC_ABNORMAL_LENS_MOUNT_TOOLTIP; break;
                case StatusAbnormal.LENS_SHIFT: ret = Properties.Resources.LOC_ABNORMAL_LENS_SHIFT_TOOLTIP; break;
                case StatusAbnormal.RETARDATIONPLATE: ret = Properties.Resources.LOC_ABNORMAL_RETARDATIONPLATE_TOOLTIP; break;
                case StatusAbnormal.SUPPLYVOLTAGE: ret = Properties.Resources.LOC_ABNORMAL_SUPPLYVOLTAGE_TOOLTIP; break;
                case StatusAbnormal.EXTERNAL_CAMERA_COMMUNICATION: ret = string.Format("{0}\r\n{1}", Properties.Resources.LOC_EXTERNAL_CAMERA_NOT_RESPONSE, Properties.Resources.LOC_EXTERNAL_CAMERA_CHECK_CONNECTED); break;
                case StatusAbnormal.EXTERNAL_CAMERA_IMAGE: ret = string.Format("{0}\r\n{1}", Properties.Resources.LOC_EXTERNAL_CAMERA_IMAGE_SHOOT_FAILED, Properties.Resources.LOC_EXTERNAL_CAMERA_CHECK_CONNECTED); break;
                case StatusAbnormal.EXTERNAL_CAMERA_OTHER: ret = string.Format("{0}\r\n{1}", Properties.Resources.LOC_EXTERNAL_CAMERA_ERROR_OTHER, Properties.Resources.LOC_EXTERNAL_CAMERA_CHECK_CONNECTED); break;
                case StatusAbnormal.OTHER: ret = Properties.Resources.LOC_ABNORMAL_OTHER_TOOLTIP; break;
                case StatusAbnormal.CAPACITOR: ret = Properties.Resources.LOC_ABNORMAL_OTHER_TOOLTIP; break;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// プロジェクターエラー情報からトレーアイコンのツールチップ（文字列・トレーアイコンのエラーレベル種別）を作る
        /// </summary>
        /// <param name="status"></param>
        /// <param name="resultKind"></param>
        /// <param name="resultErrorInfoString"></param>
        /// <param name="resultErrorInfoTooltip"></param>
        /// <param name="resultErrorInfoCount"></param>
        /// <param name="resultErrorInfoPriority"></param>
        public static void AnalysisFirstPriorityErrorInformation(ErrorInfoSourceESCVPnet status, ref GaldaLix.ViewModel.ErrorLevel.Level resultKind, ref string resultErrorInfoString, ref string resultErrorInfoTooltip, ref int resultErrorInfoCount, ref int resultErrorInfoPriority)
        {
            // Every output is reset first. When no group qualifies, callers get Normal, empty text
            // and tooltip, count 0 and priority 300; this happens when all lists are empty, or
            // when only NOSIGNAL warnings are present and there are no notices.
            resultKind = GaldaLix.ViewModel.ErrorLevel.Level.Normal;
            resultErrorInfoString = string.Empty;
            resultErrorInfoTooltip = string.Empty;
            resultErrorInfoCount = 0;
            // 300 sits above every group band: failures 0 to 38, jobs 50 to 59, warnings 100 to
            // 125, notices 200 to 205. One integer thus orders results across groups, and a
            // projector with nothing to report sorts last.
            resultErrorInfoPriority = 300;

            // flg makes the groups exclusive in a fixed order: failures, then jobs, then warnings,
            // then notices. Once a group fills the outputs, the later groups are skipped, so a
            // single failure hides any number of warnings.
            bool flg = false;

            // 異常状態
            if (!flg && 0 < status.Abnormals.Count)
            {
                ErrorInfoSourceESCVPnet.StatusAbnormal st = ErrorInfoSourceESCVPnet.StatusAbnormal.NONE;
                // Starting from NONE's rank, the fallback 38, means any listed failure replaces
                // it. If Abnormals holds only NONE, st stays NONE, the text is empty, the priority
                // is 38 and the kind is still Abnormal.
                int pri = StatusAbnormalSortPriority(ErrorInfoSourceESCVPnet.StatusAbnormal.NONE);
                foreach (ErrorInfoSourceESCVPnet.StatusAbnormal info in status.Abnormals)
                {
                    int val = StatusAbnormalSortPriority(info);
                    // Strict less-than keeps the first of equal ranks, so a duplicate never
                    // displaces an earlier entry. Example: {FAN, NETWORK_ESCVP, TEMP} gives ranks
                    // 12, 3 and 4, so NETWORK_ESCVP wins with priority 3 and count 3.
                    if (val < pri)
                    {
                        st = info;
                        pri = val;
                    }
                }
                resultKind = GaldaLix.ViewModel.ErrorLevel.Level.Abnormal;
                // Failures add no offset, so their priority is the raw rank, 0 to 38.
                resultErrorInfoPriority = pri;
                resultErrorInfoString = StatusAbnormalString(st);
                resultErrorInfoTooltip = StatusAbnormalTooltipString(st);
                // The count covers every entry in the group, the chosen one and duplicates
                // included.
                resultErrorInfoCount = status.Abnormals.Count;

                var count = status.Abnormals.Count;
                // With more than one failure, the resource format string gets count minus one,
                // appended after a space: three failures pass 2. A single failure shows its text
                // alone.
                if (1 < count)
                {
                    resultErrorInfoString += " ";
                    resultErrorInfoString += string.Format(Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_ABNORMAL, count - 1);
                }

                flg = true;
            }
            // 進行中状態
            if (!flg && 0 < status.Processing.Count)
            {
                ErrorInfoSourceESCVPnet.StatusProcessing st = ErrorInfoSourceESCVPnet.StatusProcessing.NONE;
                // Jobs start from the fallback rank 9; the loop then picks the lowest-ranked job
                // with the same first-wins tie rule.
                int pri = StatusProcessingSortPriority(ErrorInfoSourceESCVPnet.StatusProcessing.NONE);
                foreach (ErrorInfoSourceESCVPnet.StatusProcessing info in status.Processing)
                {
                    int val = StatusProcessingSortPriority(info);
                    if (val < pri)
                    {
                        st = info;
                        pri = val;
                    }
                }

                resultKind = GaldaLix.ViewModel.ErrorLevel.Level.Processing;
                // Jobs get pri + 50, so FWUpdate yields 50 and AutoCorrectionAngle 58. No
                // others-count phrase is appended for this group, though resultErrorInfoCount
                // still receives the full count.
                resultErrorInfoPriority = pri + 50;
                resultErrorInfoString = StatusProcessingString(st);
                resultErrorInfoTooltip = StatusProcessingTooltipString(st);
                resultErrorInfoCount = status.Processing.Count;
                flg = true;
            }

            // 警告状態
            if (!flg && 0 < status.Warnings.Count)
            {
                ErrorInfoSourceESCVPnet.StatusWarning st = ErrorInfoSourceESCVPnet.StatusWarning.NONE;
                // Warnings start from the fallback rank 25, so any listed warning, NOSIGNAL
                // included, replaces NONE.
                int pri = StatusWarningSortPriority(ErrorInfoSourceESCVPnet.StatusWarning.NONE);
                foreach (ErrorInfoSourceESCVPnet.StatusWarning info in status.Warnings)
                {
                    int val = StatusWarningSortPriority(info);
                    if (val < pri)
                    {
                        st = info;
                        pri = val;
                    }
                }

                // 無信号はプロジェクターサマリ情報にしか表示しない
                if (ErrorInfoSourceESCVPnet.StatusWarning.NOSIGNAL != st)
                {
                    // This group is taken unless NOSIGNAL is the best-ranked warning, which
                    // happens only when no other listed warning is present. {NOSIGNAL, LAMP} still
                    // reports LAMP with priority 105 and count 2. With only NOSIGNAL nothing is
                    // set and flg stays false, so notices are examined next.
                    resultKind = GaldaLix.ViewModel.ErrorLevel.Level.Warning;
                    // Warnings get pri + 100: HIGHTEMP yields 100, OTHER 123, and a list of only
                    // NONE or unlisted values yields 125 with empty text.
                    resultErrorInfoPriority = pri + 100;
                    resultErrorInfoString = StatusWarningString(st);
                    resultErrorInfoTooltip = StatusWarningTooltipString(st);
                    resultErrorInfoCount = status.Warnings.Count;
                    // As with failures, the appended phrase counts the other warnings, count minus
                    // one, NOSIGNAL entries included.
                    var count = status.Warnings.Count;
                    if (1 < count)
                    {
                        resultErrorInfoString += " ";
                        resultErrorInfoString += string.Format(Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_WARNING, count - 1);
                    }

                    flg = true;
                }
            }

            // 通知状態
            if (!flg && 0 < status.Notifys.Count)
            {
                ErrorInfoSourceESCVPnet.StatusNotify st = ErrorInfoSourceESCVPnet.StatusNotify.NONE;
                // Notices start from the fallback rank 5 and use the same lowest-rank, first-wins
                // search.
                int pri = StatusNotifySortPriority(ErrorInfoSourceESCVPnet.StatusNotify.NONE);
                foreach (ErrorInfoSourceESCVPnet.StatusNotify info in status.Notifys)
                {
                    int val = StatusNotifySortPriority(info);
                    if (val < pri)
                    {
                        st = info;
                        pri = val;
                    }
                }
                resultKind = GaldaLix.ViewModel.ErrorLevel.Level.Notify;
                // Notices get pri + 200: AIRFILTER_CLEAN yields 200 and REPLACE_EQUIPMENT 204.
                // They are reached only when there are no failures, no jobs and no reportable
                // warning.
                resultErrorInfoPriority = pri + 200;
                resultErrorInfoString = StatusNotifyString(st);
                resultErrorInfoTooltip = StatusNotifyTooltipString(st);
                resultErrorInfoCount = status.Notifys.Count;

                // Two notices pass 1 to the notice format string; a single notice shows its text
                // alone.
                var count = status.Notifys.Count;
                if (1 < count)
                {
                    resultErrorInfoString += " ";
                    resultErrorInfoString += string.Format(Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_NOTIFY, count - 1);
                }

                flg = true;
            }

        }

    }
}
