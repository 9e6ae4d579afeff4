/*
 * Turns projector status and message broadcasting settings into values a monitor window can
 * display. InputSourcePJLink builds an input source label from a source kind and a source id.
 * ErrorInfoSourcePJLink keeps ordered lists of warning and abnormal kinds, maps each kind to
 * localized text and tooltip text, and picks one entry to show along with a count and a priority
 * number. MessageBroadcastingViewModel backs a settings dialog with three exclusive modes (file,
 * folder, text), enables its start button when the chosen mode's input is non-empty, renders a
 * text preview bitmap, and writes the settings back into an MBInfo. GroupItemSubInfo is a plain
 * set of counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;

using GaldaLix.Common;
using GaldaLix.Model;
using GaldaLix.Model.Data;

namespace GaldaLix.ViewModel
{
    ///////////////////////////////////////
    #region InputSourcePJLink 保持用クラス
    /// <summary>
    /// InputSourcePJLink InputSource保持用クラス
    /// </summary>
    public class InputSourcePJLink
    {
        /// <summary>
        /// Kinds run from Null = 0 through INTERNAL = 6 in sequence, and Unknown sits apart at 999.
        /// </summary>
        public enum SourceKind : int
        {
            Null = 0,
            RGB,
            VIDEO,
            DIGITAL,
            STORAGE,
            NETWORK,
            INTERNAL,
            Unknown = 999
        };

        /// <summary>
        /// Produces "&lt;kind name&gt; &lt;source&gt;", so DIGITAL with "2" gives "DIGITAL 2". For
        /// Null, Unknown or any other value the result is "-----" and source is ignored. A null
        /// source is formatted as an empty string, which gives "RGB " for RGB.
        /// </summary>
        public static String SourceString(SourceKind type, string source)
        {
            String rt = "-----";
            String header = "";
            switch (type)
            {
                case SourceKind.RGB:
                rt = header = "RGB";
                rt = string.Format("{0} {1}", header, source);
                break;
                case SourceKind.VIDEO:
                rt = header = "VIDEO";
                rt = string.Format("{0} {1}", header, source);
                break;
                case SourceKind.DIGITAL:
                rt = header = "DIGITAL";
                rt = string.Format("{0} {1}", header, source);
                break;
                case SourceKind.STORAGE:
                rt = header = "STORAGE";
                rt = string.Format("{0} {1}", header, source);
                break;
                case SourceKind.NETWORK:
                rt = header = "NETWORK";
                rt = string.Format("{0} {1}", header, source);
                break;
                case SourceKind.INTERNAL:
                rt = header = "INTERNAL";
                rt = string.Format("{0} {1}", header, source);
                break;
                // Null, Unknown and out-of-range values fall through here, so the "-----"
                // placeholder set at the top is returned.
                default:
                break;
            }
            return rt;
        }
    };
    #endregion

    ///////////////////////////////////////
    #region ErrorInfoSourcePJLink 保持用クラス
    /// <summary>
    /// ErrorInfoSourcePJLink ErrorStatus保持用クラス
    /// </summary>
    public class ErrorInfoSourcePJLink
    {
        /// <summary>
        /// エラーの種類 (ErrStatus)
        /// </summary>
        public enum ErrorKind : int
        {
            /// <summary>
            /// エラー無し
            /// </summary>
            NONE = 0,
            /// <summary>
            /// ファン異常
            /// </summary>
            FUN,
            /// <summary>
            /// ランプ異常
            /// </summary>
            LAMP,
            /// <summary>
            /// 温度異常
            /// </summary>
            TEMP,
            /// <summary>
            /// カバー異常
            /// </summary>
            COVER,
            /// <summary>
            /// フィルター異常
            /// </summary>
            FILTER,
            /// <summary>
            /// その他の異常
            /// </summary>
            OTHER,
            /// <summary>
            /// ネットワークエラーTCP
            /// </summary>
            NETWORK_TCP,
            /// <summary>
            /// ネットワークエラーPJLink_REPLY
            /// </summary>
            NETWORK_PJLINK,
            /// <summary>
            /// ネットワークエラーPJLink認証エラー
            /// </summary>
            NETWORK_PJLINK_AUTH
        };

        /// <summary>
        /// Order matters here. AnalysisFirstPriorityErrorInformation shows only element [0] of each
        /// list, so whoever fills these lists decides which error is shown. Duplicates are not
        /// filtered out, and they count toward the totals.
        /// </summary>
        public List<ErrorKind> Warnings = new List<ErrorKind>();
        public List<ErrorKind> Abnormals = new List<ErrorKind>();

        // エラーの種類をStringで返す
        public static string ErrorKindString(ErrorKind kind, ErrorLevel.Level level)
        {
            string ret = string.Empty;
            switch (kind)
            {
                case ErrorKind.FUN:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_FAN;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_FAN;
                }
                break;
                case ErrorKind.LAMP:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_LAMP_ALERT;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_LAMP_CUT;
                }
                break;
                case ErrorKind.TEMP:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_TEMPERATURE;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_TEMPERATURE;
                }
                break;
                case ErrorKind.COVER:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_COVER_OPEN;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_COVER_OPEN;
                }
                break;
                case ErrorKind.FILTER:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_FILTER;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_FILTER;
                }
                break;
                case ErrorKind.OTHER:
                if (level == ErrorLevel.Level.Warning)
                {
                    ret = Properties.Resources.LOC_WARNING_OTHER;
                }
                else if (level == ErrorLevel.Level.Abnormal)
                {
                    ret = Properties.Resources.LOC_ABNORMAL_OTHER;
                }
                break;

                case ErrorKind.NETWORK_TCP:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_TCP;
                break;
                case ErrorKind.NETWORK_PJLINK:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_PJLINK;
                break;
                case ErrorKind.NETWORK_PJLINK_AUTH:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_PJLINK_AUTH;
                break;

                default:
                break;
            }
            return ret;
        }

        /// <summary>
        /// エラーの種類（ツールチップ用）
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        public static string ErrorKindTooltipString(ErrorKind kind)
        {
            // All six hardware kinds share one tooltip. Each network kind has its own tooltip.
            // NONE and unlisted values give an empty string.
            string ret = string.Empty;
            switch (kind)
            {
                case ErrorKind.FUN:
                case ErrorKind.LAMP:
                case ErrorKind.TEMP:
                case ErrorKind.COVER:
                case ErrorKind.FILTER:
                case ErrorKind.OTHER:
                ret = Properties.Resources.LOC_MSG_CONFIRM_PRODUCT_MANUAL;
                break;
                case ErrorKind.NETWORK_TCP:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_TCP_TOOLTIP;
                break;
                case ErrorKind.NETWORK_PJLINK:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_PJLINK_TOOLTIP;
                break;
                case ErrorKind.NETWORK_PJLINK_AUTH:
                ret = Properties.Resources.LOC_ABNORMAL_NETWORK_PJLINK_AUTH_TOOLTIP;
                break;
                default:
                break;
            }
            return ret;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorInfoSourcePJLink()
        {
            // The lists are already created by the field initializers, so Init here just starts
            // both lists empty.
            Init();
        }

        /// <summary>
        /// (メンバ変数)初期化
        /// </summary>
        public void Init()
        {
            // Clears the lists in place rather than replacing them, so any other holder of these
            // list references sees them emptied.
            Warnings.Clear();
            Abnormals.Clear();
        }

        /// <summary>
        /// Clears this object first and then appends src's entries in the same order, so both lists
        /// end up equal to src's lists.
        /// </summary>
        public void CopyFrom(ErrorInfoSourcePJLink src)
        {
            Init();
            Warnings.AddRange(src.Warnings.AsEnumerable());
            Abnormals.AddRange(src.Abnormals.AsEnumerable());
        }
        
        /// <summary>
        /// dest is filled in place after being cleared; the method never assigns a new object to
        /// the ref parameter.
        /// </summary>
        public void CopyTo(ref ErrorInfoSourcePJLink dest)
        {
            dest.Init();
            dest.Warnings.AddRange(Warnings.AsEnumerable());
            dest.Abnormals.AddRange(Abnormals.AsEnumerable());
        }
        /// <summary>
        /// ネットワークエラーか
        /// </summary>
        /// <returns></returns>
        public bool IsNetworkError()
        {
            // Checks only Abnormals. A network kind placed in Warnings does not make this return
            // true.
            if (Abnormals.Contains(ErrorInfoSourcePJLink.ErrorKind.NETWORK_TCP))
            {
                return true;
            }

            if (Abnormals.Contains(ErrorInfoSourcePJLink.ErrorKind.NETWORK_PJLINK))
            {
                return true;
            }

            if (Abnormals.Contains(ErrorInfoSourcePJLink.ErrorKind.NETWORK_PJLINK_AUTH))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ネットワークエラー(TCP)判定
        /// </summary>
        /// <returns></returns>
        public bool IsNetowrkErrorTCP()
        {
            // Only NETWORK_TCP counts here. NETWORK_PJLINK is detected by IsNetworkError alone,
            // not by this method or the auth check.
            if (Abnormals.Contains(ErrorInfoSourcePJLink.ErrorKind.NETWORK_TCP))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ネットワークエラー(認証エラー)判定
        /// </summary>
        /// <returns></returns>
        public bool IsNetowrkErrorAuth()
        {
            if (Abnormals.Contains(ErrorInfoSourcePJLink.ErrorKind.NETWORK_PJLINK_AUTH))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// エラー情報から表示優先度の高いエラー情報を取得する
        /// </summary>
        /// <param name="status">ErrorInfoSourcePJLink構造体</param>
        /// <param name="resultKind">格納する先のエラーレベル</param>
        /// <param name="resultErrorInfoString">格納する先のエラー情報文字列(エラー無しの場合は空文字)</param>
        /// <param name="resultErrorInfoTooltip">格納する先のエラー時のTooltip文字列(エラー無しの場合は空文字)</param>
        /// <param name="resultErrorInfoCount">優先して表示するエラー種別(異常または警告)の件数</param>
        /// <param name="resultErrorInfoPriority">格納する先にエラー情報の表示優先度保持変数(初期化:300)</param>
        public static void AnalysisFirstPriorityErrorInformation(
            ErrorInfoSourcePJLink status, 
            ref ErrorLevel.Level resultKind,
            ref string resultErrorInfoString,
            ref string resultErrorInfoTooltip,
            ref int resultErrorInfoCount,
            ref int resultErrorInfoPriority
            )
        {
            // Every output is reset first. A status with both lists empty therefore yields Normal,
            // empty text and tooltip, count 0 and priority 300.
            resultKind = ErrorLevel.Level.Normal;
            resultErrorInfoString = string.Empty;
            resultErrorInfoTooltip = string.Empty;
            resultErrorInfoCount = 0;
            resultErrorInfoPriority = 300;
            // Abnormals are examined before Warnings, and this flag stops the warning block once
            // an abnormal was found. Any abnormal therefore hides every warning.
            bool first_set_error_info = false;

            // 異常からエラー情報を取得する
            if (false == first_set_error_info)
            {
                if (0 < status.Abnormals.Count)
                {
                    resultKind = ErrorLevel.Level.Abnormal;
                    // An abnormal's priority is its raw enum value, for example LAMP gives 2 and
                    // NETWORK_PJLINK_AUTH gives 9. This keeps abnormals well below the warning
                    // band starting at 100 and the empty value 300.
                    resultErrorInfoPriority = (int)status.Abnormals[0];

                    // 最優先のエラー情報のmessageをセットする
                    // 最優先のエラー情報のTooltipをセットする
                    resultErrorInfoString = ErrorInfoSourcePJLink.ErrorKindString(status.Abnormals[0], ErrorLevel.Level.Abnormal);
                    resultErrorInfoTooltip = ErrorInfoSourcePJLink.ErrorKindTooltipString(status.Abnormals[0]);
                    // The count includes the entry being shown, not just the others.
                    resultErrorInfoCount = status.Abnormals.Count;

                    // 最優先のエラー情報以外の表示
                    int other_error_count = status.Abnormals.Count;
                    // For example, three abnormals give the first kind's text, a space, and the
                    // "other" resource formatted with 2. A single abnormal adds no suffix.
                    if (1 < other_error_count)
                    {
                        resultErrorInfoString += " ";
                        resultErrorInfoString += string.Format(Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_ABNORMAL, other_error_count - 1);
                    }

                    first_set_error_info = true;
                }
            }

            // Warningからエラー情報を取得する                        
            if (false == first_set_error_info)
            {
                if (0 < status.Warnings.Count)
                {
                    resultKind = ErrorLevel.Level.Warning;
                    // A warning's priority is offset by 100, for example a TEMP warning gives 103.
                    // This keeps it between the abnormal values and the 300 used for no error.
                    resultErrorInfoPriority = (int)status.Warnings[0] + 100;

                    // 最優先のエラー情報のmessageをセットする
                    // 最優先のエラー情報のTooltipをセットする
                    resultErrorInfoString = ErrorInfoSourcePJLink.ErrorKindString(status.Warnings[0], ErrorLevel.Level.Warning);
                    resultErrorInfoTooltip = ErrorInfoSourcePJLink.ErrorKindTooltipString(status.Warnings[0]);
                    resultErrorInfoCount = status.Warnings.Count;

                    // 最優先のエラー情報以外の表示
                    int other_error_count = status.Warnings.Count;
                    if (1 < other_error_count)
                    {
                        resultErrorInfoString += " ";
                        // Uses the warning variant of the "other count" resource, formatted with
                        // the count minus the one already shown.
                        resultErrorInfoString += string.Format(Properties.Resources.LOC_ERROR_INFORMATION_OTHER_COUNT_WARNING, other_error_count - 1);
                    }

                    first_set_error_info = true;
                }
            }
        }

        /// <summary>
        /// The collection initializer calls Add on the list the constructor created, so the result
        /// holds exactly one abnormal and no warnings. The two factories below follow the same
        /// pattern.
        /// </summary>
        public static ErrorInfoSourcePJLink NetworkErrorTCP()
        {
            ErrorInfoSourcePJLink ret =
                new ErrorInfoSourcePJLink { Abnormals = { ErrorInfoSourcePJLink.ErrorKind.NETWORK_TCP } };
            return ret;
        }

        public static ErrorInfoSourcePJLink NetworkErrorPJLink()
        {
            ErrorInfoSourcePJLink ret =
                new ErrorInfoSourcePJLink { Abnormals = { ErrorInfoSourcePJLink.ErrorKind.NETWORK_PJLINK } };
            return ret;
        }

        public static ErrorInfoSourcePJLink NetworkErrorPJLinkAuth()
        {
            ErrorInfoSourcePJLink ret =
                new ErrorInfoSourcePJLink { Abnormals = { ErrorInfoSourcePJLink.ErrorKind.NETWORK_PJLINK_AUTH } };
            return ret;
        }
    };
    #endregion

    ///////////////////////////////////////
    #region  VIEWMODEL MessageBroadcasting
    /// <summary>
    /// VIEWMODEL MessageBroadcasting
    /// </summary>
    class MessageBroadcastingViewModel : ViewModelBase
    {
        /// <summary>
        /// Releases the GDI bitmap handle that GetHbitmap returns in CreatePreviewBMP. Disposing
        /// the managed bitmap does not free that handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);               // GDIオブジェクト削除用メソッド

        public String DisplayName
        {
            get { return name; }
            set { this.SetProperty(ref name, value, "DisplayName"); }
        }
        /// <summary>
        /// Turning file mode on recomputes IsEnableMBStart from FilePath, so an empty path disables
        /// start. Turning it off leaves IsEnableMBStart as it was.
        /// </summary>
        public bool TypeFile
        {
            get { return typefile; }
            set
            {
                this.SetProperty(ref typefile, value, "TypeFile");
                if (value) IsEnableMBStart = FilePath != String.Empty ? true : false;
            }
        }
        /// <summary>
        /// A path change affects the start button only while file mode is active.
        /// TypeFolder/FolderPath and TypeText/Text below follow the same pair rule.
        /// </summary>
        public String FilePath
        {
            get { return filepath; }
            set
            {
                this.SetProperty(ref filepath, value, "FilePath");
                if (typefile) IsEnableMBStart = value != String.Empty ? true : false;
            }
        }
        public bool TypeFolder
        {
            get { return typefolder; }
            set
            {
                this.SetProperty(ref typefolder, value, "TypeFolder");
                if (value) IsEnableMBStart = FolderPath != String.Empty ? true : false;
            }
        }
        public String FolderPath
        {
            get { return folderpath; }
            set
            {
                this.SetProperty(ref folderpath, value, "FolderPath");
                if (typefolder) IsEnableMBStart = value != String.Empty ? true : false;
            }
        }
        public int UpdateInterval
        {
            get { return updateinterval; }
            set { this.SetProperty(ref updateinterval, value, "UpdateInterval"); }
        }
        public bool TypeText
        {
            get { return typetext; }
            set 
            { 
                this.SetProperty(ref typetext, value, "TypeText");
                if (value) IsEnableMBStart = Text != String.Empty ? true : false;
            }
        }
        public String Text
        {
            get { return text; }
            set 
            {
                this.SetProperty(ref text, value, "Text");
                if (typetext) IsEnableMBStart = value != String.Empty ? true : false;
            }
        }
        /// <summary>
        /// CreatePreviewBMP renders target, not Text. The constructor copies text into target only
        /// when it loads a text-mode MBInfo.
        /// </summary>
        public string target { get; set; }
        public Model.Data.info.ColorInfoID colorIDChar { get; set; }
        public Model.Data.info.ColorInfoID colorIDBK { get; set; }
        public Single size { get; set; }
        /// <summary>
        /// Alignment index used by CreatePreviewBMP and GetMBInfo: 0 is Near, 1 is Center, 2 is
        /// Far.
        /// </summary>
        public int pos { get; set; }

        /// <summary>
        /// The setter raises the notification without comparing old and new values, so assigning
        /// the same bitmap still notifies.
        /// </summary>
        public BitmapSource previewSource
        {
            get { return preview; }
            set
            {
                preview = value;
                NotifyPropertyChanged("previewSource");
            }
        }
        public bool IsEnableMBStart
        {
            get { return isEnableMBStart; }
            set { this.SetProperty(ref isEnableMBStart, value, "IsEnableMBStart"); }
        }
        public bool IsEnableMBEnd
        {
            get { return isEnableMBEnd; }
            set { this.SetProperty(ref isEnableMBEnd, value, "IsEnableMBEnd"); }
        }

        /// <summary>
        /// GetMBInfo writes into this one instance and returns it on every call, so callers all
        /// share and see later changes to it.
        /// </summary>
        public Model.Data.info.MBInfo MBInfomation = new Model.Data.info.MBInfo();
        public Model.Data.info.MonitorItemKind SelectedItemKind = Model.Data.info.MonitorItemKind.Root;

        private String name = "";
        private bool isEnableMBEnd = true;
        private bool typefile;
        private String filepath;
        private bool typefolder;
        private String folderpath;
        private int updateinterval;
        private bool typetext;
        private String text;
        private BitmapSource preview;
        private bool isEnableMBStart;

        /// <summary>
        /// Default update interval used when no folder-mode MBInfo supplies FilesInterval.
        /// </summary>
        private const int DEF_INTERVAL = 5;

        /// <summary>
        /// With no info the dialog starts in file mode, with empty strings, red text on black, size
        /// 0 and left alignment.
        /// </summary>
        public MessageBroadcastingViewModel(Model.Data.info.MBInfo info = null)
        {
            InitializePropertis(info);
        }

        /// <summary>
        /// Initialize Propertis
        /// </summary> 
        private void InitializePropertis(Model.Data.info.MBInfo info)
        {
            // Fields are set directly rather than through the properties. No change notifications
            // fire and the start state is not recomputed until the final line of this method.
            typefile = true;
            filepath = "";
            typefolder = false;
            folderpath = "";
            updateinterval = DEF_INTERVAL;
            typetext = false;
            text = "";
            target = null;
            colorIDChar = Model.Data.info.ColorInfoID.Red;
            colorIDBK = Model.Data.info.ColorInfoID.Black;
            size = 0.0f;
            pos = 0;
            previewSource =  null;

            if (info != null)
            {
                // All three modes are cleared and then at most one is set from ImageInfo.Kind. If
                // the kind matches none of File, Dir and Text, all stay false, and the start check
                // below falls through to the text value.
                typefile = typefolder = typetext = false;
                if (info.ImageInfo.Kind == Model.Data.info.MBKind.File)
                {
                    typefile = true;
                    filepath = info.ImageInfo.String;
                }
                else if (info.ImageInfo.Kind == Model.Data.info.MBKind.Dir)
                {
                    typefolder = true;
                    folderpath = info.ImageInfo.String;
                    // Only folder mode takes FilesInterval from info. File and text modes keep the
                    // default of 5.
                    updateinterval = info.ImageInfo.FilesInterval;
                }
                else if (info.ImageInfo.Kind == Model.Data.info.MBKind.Text)
                {
                    typetext = true;
                    text = info.ImageInfo.String;
                    target = text;
                    colorIDChar = info.ImageInfo.textInfo.CharColor;
                    colorIDBK = info.ImageInfo.textInfo.BackColor;
                    size = info.ImageInfo.textInfo.CharSize;
                    // Alignment values other than Near, Center and Far leave pos at 0.
                    if (info.ImageInfo.textInfo.StringAlignment == System.Drawing.StringAlignment.Near) pos = 0;
                    else if (info.ImageInfo.textInfo.StringAlignment == System.Drawing.StringAlignment.Center) pos = 1;
                    else if (info.ImageInfo.textInfo.StringAlignment == System.Drawing.StringAlignment.Far) pos = 2;
                    // previewSource was set to null above, so loading a text-mode MBInfo always
                    // renders an initial preview.
                    if (previewSource == null) CreatePreviewBMP();
                }
            }
            // Picks the active mode's string, checking file, then folder, then text. For example,
            // folder mode with an empty folderpath disables start.
            IsEnableMBStart = (typefile ? filepath : typefolder ? folderpath : text) != String.Empty;
        }

        public void CreatePreviewBMP()
        {
            // Builds the rendering settings from the current colors, size and pos, so callers
            // change those fields before calling this.
            Model.Data.info.MBTextInfo textInfo = new Model.Data.info.MBTextInfo();
            try
            {
                textInfo.CharColor = colorIDChar;
                textInfo.BackColor = colorIDBK;
                textInfo.CharSize = size;
                // Near is set first, so a pos outside 0–2 renders left-aligned.
                textInfo.StringAlignment = System.Drawing.StringAlignment.Near;
                if (pos == 0) textInfo.StringAlignment = System.Drawing.StringAlignment.Near;
                else if (pos == 1) textInfo.StringAlignment = System.Drawing.StringAlignment.Center;
                else if (pos == 2) textInfo.StringAlignment = System.Drawing.StringAlignment.Far;

                // The using block disposes the GDI+ bitmap. GetHbitmap creates a separate GDI
                // handle, which the finally block frees even if the conversion throws.
                using (var bitmap = Model.Communication.Projector.MB.MBMgr.CreateBitmap(target, textInfo))
                {
                    var hbitmap = bitmap.GetHbitmap();
                    try
                    {
                        // Assigns the field rather than the property, so only the single
                        // notification below fires.
                        preview = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(hbitmap);
                    }
                }
                NotifyPropertyChanged("previewSource");
            }
            catch (Exception ex)
            {
                Common.Tools.DebugLog(Common.LOG_TYPE.LOG_TYPE_COMMU_MB,
                                      Common.LOG_LEVEL.LOG_LEVEL_ERROR,
                                      string.Format("Exception Error!!({0}).", ex.ToString()),
                                      "CreatePreviewBMP");
            }
        }

        /// <summary>
        /// Copies the node's name and kind, then recomputes the start state from the active mode's
        /// string. The end button is enabled each time.
        /// </summary>
        public void SetItem(NodeItemData item)
        {
            DisplayName = item.Name;
            SelectedItemKind = item.Kind;
            if (TypeFile) IsEnableMBStart = FilePath.Length > 0 ? true : false;
            else if (TypeFolder) IsEnableMBStart = FolderPath.Length > 0 ? true : false;
            else if (TypeText) IsEnableMBStart = Text.Length > 0 ? true : false;
            IsEnableMBEnd = true;
        }
        /// <summary>
        /// Modes are tested in the order file, folder, text, so the first flag that is true wins.
        /// If none is set the method returns null. File and folder modes clear textInfo, while text
        /// mode builds a new one and casts pos directly: 0 becomes Near, 1 Center and 2 Far.
        /// </summary>
        public Model.Data.info.MBInfo GetMBInfo()
        {
            if (TypeFile)
            {
                MBInfomation.ImageInfo.Kind = Model.Data.info.MBKind.File;
                MBInfomation.ImageInfo.String = FilePath;
                MBInfomation.ImageInfo.FilesInterval = UpdateInterval;
                MBInfomation.ImageInfo.textInfo = null;
            }
            else if (TypeFolder)
            {
                MBInfomation.ImageInfo.Kind = Model.Data.info.MBKind.Dir;
                MBInfomation.ImageInfo.String = FolderPath;
                MBInfomation.ImageInfo.FilesInterval = UpdateInterval;
                MBInfomation.ImageInfo.textInfo = null;
            }
            else if (TypeText)
            {
                MBInfomation.ImageInfo.Kind = Model.Data.info.MBKind.Text;
                MBInfomation.ImageInfo.String = Text;
                MBInfomation.ImageInfo.FilesInterval = UpdateInterval;
                MBInfomation.ImageInfo.textInfo = new Model.Data.info.MBTextInfo()
                {
                    CharColor = colorIDChar,
                    BackColor = colorIDBK,
                    CharSize = size,
                    StringAlignment = (System.Drawing.StringAlignment)pos,
                };
            }
            else
            {
                return null;
            }
            return MBInfomation;
        }

        /// <summary>
        /// These label properties read the localized resource on every get, so they follow the
        /// current resource culture.
        /// </summary>
        public string TitleLabel
        {
            get { return Properties.Resources.LOC_MESSAGEBROADCAST_SETTING; }
        }
        public string DisplayNameLabel
        {
            get { return Properties.Resources.LOC_DISPLAY_NAME; }
        }
        public string MassageType
        {
            get { return Properties.Resources.LOC_MESSAGEBROADCAST_KIND; }
        }
        public string FileLabel
        {
            get { return Properties.Resources.LOC_FILE_AC; }
        }
        public string FolderLabel
        {
            get { return Properties.Resources.LOC_FOLDER_AC; }
        }
        public string OpenLabel
        {
            // The reference label gets an ellipsis appended to the resource text.
            get { return Properties.Resources.LOC_REFERENCE_AC + "..."; }
        }
        public string UpdateInterbalLabel
        {
            get { return Properties.Resources.LOC_UPDATE_INTERVAL_AC; }
        }
        public string TextColorLabel
        {
            get { return Properties.Resources.LOC_TEXT_COLOR; }
        }
        public string TextBKColorLabel
        {
            get { return Properties.Resources.LOC_BACKGROUND_COLOR; }
        }
        public string TextSizeLabel
        {
            get { return Properties.Resources.LOC_TEXT_SIZE; }
        }
        public string TextAlignmentLeftLabel
        {
            get { return Properties.Resources.LOC_ALIGN_LEFT; }
        }
        public string TextAlignmentCenterLabel
        {
            get { return Properties.Resources.LOC_ALIGN_CENTER; }
        }
        public string TextAlignmentRightLabel
        {
            get { return Properties.Resources.LOC_ALIGN_RIGHT; }
        }
        public string MinuteLabel
        {
            get { return Properties.Resources.LOC_MINUTE; }
        }
        public string TextLabel
        {
            get { return Properties.Resources.LOC_TEXT_AC; }
        }
        public string PreviewLabel
        {
            get { return Properties.Resources.LOC_PREVIEW; }
        }
        public string Start
        {
            get { return Properties.Resources.LOC_START; }
        }
        public string Stop
        {
            get { return Properties.Resources.LOC_END; }
        }
        public string Close
        {
            get { return Properties.Resources.LOC_CLOSE; }
        }
        public string OK
        {
            get { return Properties.Resources.LOC_OK; }
        }
        public string Cancel
        {
            get { return Properties.Resources.LOC_CANCEL; }
        }
        public BitmapImage TextLeftImage
        {
            // Each get creates a new BitmapImage from a relative URI, so bindings receive a fresh
            // instance every time.
            get { return new BitmapImage(new Uri(@"../Resources/Icon/Control/MB/mb_text_alignment_left.png", UriKind.Relative)); }
        }
        public BitmapImage TextCenterImage
        {
            get { return new BitmapImage(new Uri(@"../Resources/Icon/Control/MB/mb_text_alignment_center.png", UriKind.Relative)); }
        }
        public BitmapImage TextRightImage
        {
            get { return new BitmapImage(new Uri(@"../Resources/Icon/Control/MB/mb_text_alignment_right.png", UriKind.Relative)); }
        }
        public string ToolTipMBStart
        {
            get { return Properties.Resources.LOC_MESSAGEBROADCAST_START; }
        }
        public string ToolTipMBEnd
        {
            get { return Properties.Resources.LOC_MESSAGEBROADCAST_END; }
        }
        public string ToolTipFileOpen
        {
            get { return Properties.Resources.LOC_MSG_FILE_OPEN; }
        }
        public string ToolTipFolderReference
        {
            get { return Properties.Resources.LOC_MSG_FOLDER_REFERENCE; }
        }
        public string ButtonCloseTooltip
        {
            get { return Properties.Resources.LOC_CLOSE; }
        }

        /// <summary>
        /// Holds a character size and two color ids. Both colors default to Black, and size
        /// defaults to 0.
        /// </summary>
        public class MBText
        {
            public Single size;
            public Model.Data.info.ColorInfoID textcol = Model.Data.info.ColorInfoID.Black;
            public Model.Data.info.ColorInfoID bkcol = Model.Data.info.ColorInfoID.Black;
        }
    }
    #endregion

    /// <summary>
    /// Plain counters for a group node. Every field starts at 0 and nothing here keeps them
    /// consistent with each other.
    /// </summary>
    public class GroupItemSubInfo
    {
        public int ContainAllItemNum;
        public int ContainAllWatchItemNum;
        public int ContainAllPrjNum;
        public int ContainWatchPrjNum;
        public int ContainAcquiringPrjNum;
        public int ContainErorPrjNum;
    }
}
