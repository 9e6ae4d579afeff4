/*
 * Holds the state that a main list-view page binds to. It has a Visibility field and property for
 * each menu entry, enable flags for two of those entries, and read-only label strings for column
 * headers and menu captions. Every Visibility field starts Collapsed and both enable flags start
 * true, so no menu entry shows until other code sets its property to something else. Each setter
 * passes its backing field by reference, plus its own name, to SetProperty from ViewModelBase. The
 * label getters read Resources on every call and raise nothing, and the constructor only sets
 * SelectCollapsed.
 */
using GaldaLix.Model;
using GaldaLix.Properties;
using GaldaLix.ViewModel;
using System.Windows.Threading;

using System.Windows;

namespace GaldaLix.View.Control.Main
{
    /// <summary>
    /// メイン [リストビュー] ビュー モデル
    /// </summary>
    public class MainListViewPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Get-only auto property, so only the constructor can assign it. The constructor sets it
        /// to true, and no member here changes it afterwards.
        /// </summary>
        public bool SelectCollapsed { get; }

        /// <summary>
        /// Plain auto property with no backing field. Unlike every Visibility and enable property
        /// below, its setter does not call SetProperty, so a change gets none of the handling the
        /// other setters receive from that method.
        /// </summary>
        public MainListViewMode ListViewMode { get; set; }

        /// <summary>
        /// Backing field of VisibleMenuProperty. It starts Collapsed, so the property entry stays
        /// hidden until a caller assigns Visible through the property.
        /// </summary>
        private Visibility visProp = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleSeparator. Nothing here ties it to the entries it sits between,
        /// so it changes only when VisibleSeparator itself is set.
        /// </summary>
        private Visibility visSeparator = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuEnvTempGraph, hidden at start like the rest.
        /// </summary>
        private Visibility visEnvTempGraph = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuReleaseNote.
        /// </summary>
        private Visibility visReleaseNote = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuFWLicense.
        /// </summary>
        private Visibility visFWLicense = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuWebControl.
        /// </summary>
        private Visibility visWeb = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuUpdate. It is separate from visUpdateRegInfo, so each entry
        /// is shown or hidden independently.
        /// </summary>
        private Visibility visUpdate = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuUpdateRegInfo.
        /// </summary>
        private Visibility visUpdateRegInfo = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuMonitorEnable. It is kept apart from visDisable, so a caller
        /// can show the enable entry, the disable entry, both, or neither. Nothing here forces them
        /// to be opposites.
        /// </summary>
        private Visibility visEnable = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuMonitorDisable. This entry, unlike the enable entry, also
        /// has an enable flag (isEnabledDisable).
        /// </summary>
        private Visibility visDisable = Visibility.Collapsed;

        /// <summary>
        /// Backing field of IsEnabledMenuMonitorDisable. It is independent of visDisable and starts
        /// true, so once the disable entry is shown it is usable unless a caller clears this flag.
        /// </summary>
        private bool isEnabledDisable = true;

        /// <summary>
        /// Backing field of VisibleMenuDelete for the list's delete entry. The schedule delete
        /// entry has its own field, visDelFwUpdateSc.
        /// </summary>
        private Visibility visDelete = Visibility.Collapsed;

        /// <summary>
        /// Backing field of IsEnabledMenuDelete. It starts true and is separate from visDelete:
        /// hiding the entry does not disable it, and disabling it does not hide it.
        /// </summary>
        private bool isEnabledDelete = true;

        /// <summary>
        /// Backing field of VisibleMenuReplaceEquipment, Collapsed at start like every other
        /// Visibility field.
        /// </summary>
        private Visibility visReplaceEquipment = Visibility.Collapsed;   //  消耗品情報登録


        /// <summary>
        /// Backing field of VisibleMenuWebCamera.
        /// </summary>
        private Visibility visMenuWebCamera = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuAutoCorrection.
        /// </summary>
        private Visibility visMenuAutoCorrection = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuColorCalibration.
        /// </summary>
        private Visibility visMenuColorCalibration = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleScreenMatching. Note that its property name has no "Menu" part,
        /// unlike most of its neighbours.
        /// </summary>
        private Visibility visScreenMatching = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuRefreshCancel.
        /// </summary>
        private Visibility visMenuRefreshCancel = Visibility.Collapsed;

        // バッチメニューコマンド
        private Visibility visBatchSettingData = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuBatchAndroidBugReport, next to visBatchSettingData in the
        /// batch group.
        /// </summary>
        private Visibility visBatchAndroidBugReport = Visibility.Collapsed;

        /// <summary>
        /// Backing fields from here to visDelOldFwUpdateSc serve the firmware update schedule
        /// entries: edit, cancel, delete, and delete of old schedules.
        /// </summary>
        private Visibility visEditFwUpdateSc = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuCancelFwUpdateSc.
        /// </summary>
        private Visibility visCancelFwUpdateSc = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuDelFwUpdateSc.
        /// </summary>
        private Visibility visDelFwUpdateSc = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuDelOldFwUpdateSc. Per its label's summary, this entry
        /// removes schedules whose status is finished or cancelled.
        /// </summary>
        private Visibility visDelOldFwUpdateSc = Visibility.Collapsed;

        /// <summary>
        /// Backing field of VisibleMenuItemProjector. Its caption comes from MenuItemProjector
        /// further down.
        /// </summary>
        private Visibility visMenuItemProjector = Visibility.Collapsed;


        /// <summary> プロパティ </summary>
        public Visibility VisibleMenuProperty
        {
            // Returns the field directly, so a read always reflects the last value stored by the
            // setter.
            get
            {
                return visProp;
            }

            set
            {
                // ref lets SetProperty work on visProp itself rather than on a copy of its value.
                // nameof keeps the passed name equal to the property name if the property is
                // renamed. Every setter below follows this same pattern.
                SetProperty(ref visProp, value, nameof(VisibleMenuProperty));
            }
        }

        /// <summary> プロパティ REPLACE EQUIPMENT セパレータ </summary>
        public Visibility VisibleSeparator
        {
            get
            {
                return visSeparator;
            }

            set
            {
                // The name passed is VisibleSeparator, not a menu name, so this is the key under
                // which SetProperty sees the separator's changes.
                SetProperty(ref visSeparator, value, nameof(VisibleSeparator));
            }
        }

        /// <summary> 環境温度グラフ </summary>
        public Visibility VisibleMenuEnvTempGraph
        {
            get
            {
                return visEnvTempGraph;
            }

            set
            {
                // Uses the same ref-plus-nameof pattern; the field and name pair must stay
                // matched, or the wrong field changes under this property's name.
                SetProperty(ref visEnvTempGraph, value, nameof(VisibleMenuEnvTempGraph));
            }
        }

        /// <summary> リリースノート </summary>
        public Visibility VisibleMenuReleaseNote
        {
            get
            {
                return visReleaseNote;
            }

            set
            {
                // Stores the release-note entry's visibility through SetProperty.
                SetProperty(ref visReleaseNote, value, nameof(VisibleMenuReleaseNote));
            }
        }

        /// <summary> ファームウエアライセンス </summary>
        public Visibility VisibleMenuFWLicense
        {
            get
            {
                return visFWLicense;
            }

            set
            {
                // Stores the firmware-license entry's visibility through SetProperty.
                SetProperty(ref visFWLicense, value, nameof(VisibleMenuFWLicense));
            }
        }

        /// <summary> Webコントロール </summary>
        public Visibility VisibleMenuWebControl
        {
            get
            {
                return visWeb;
            }

            set
            {
                // The field is named visWeb, while the property is VisibleMenuWebControl. The
                // property name is what gets passed to SetProperty.
                SetProperty(ref visWeb, value, nameof(VisibleMenuWebControl));
            }
        }

        /// <summary> 更新 </summary>
        public Visibility VisibleMenuUpdate
        {
            get
            {
                return visUpdate;
            }

            set
            {
                // Stores the update entry's visibility. It leaves VisibleMenuUpdateRegInfo
                // untouched.
                SetProperty(ref visUpdate, value, nameof(VisibleMenuUpdate));
            }
        }

        /// <summary> 登録情報更新 </summary>
        public Visibility VisibleMenuUpdateRegInfo
        {
            get
            {
                return visUpdateRegInfo;
            }

            set
            {
                // Stores the registration-info update entry's visibility through SetProperty.
                SetProperty(ref visUpdateRegInfo, value, nameof(VisibleMenuUpdateRegInfo));
            }
        }

        /// <summary> モニター有効 </summary>
        public Visibility VisibleMenuMonitorEnable
        {
            get
            {
                return visEnable;
            }

            set
            {
                // Setting this does not touch VisibleMenuMonitorDisable. Callers that want the two
                // entries to alternate have to set both.
                SetProperty(ref visEnable, value, nameof(VisibleMenuMonitorEnable));
            }
        }

        /// <summary> モニター無効 </summary>
        public Visibility VisibleMenuMonitorDisable
        {
            get
            {
                return visDisable;
            }

            set
            {
                // Changes only visibility. Whether the entry can be clicked stays with
                // IsEnabledMenuMonitorDisable.
                SetProperty(ref visDisable, value, nameof(VisibleMenuMonitorDisable));
            }
        }

        /// <summary> モニター無効ボタン有効/無効 </summary>
        public bool IsEnabledMenuMonitorDisable
        {
            get
            {
                return isEnabledDisable;
            }

            set
            {
                // Same SetProperty pattern, but with a bool field, so one helper serves both
                // Visibility and bool properties here.
                SetProperty(ref isEnabledDisable, value, nameof(IsEnabledMenuMonitorDisable));
            }
        }

        /// <summary> 一覧から削除 </summary>
        public Visibility VisibleMenuDelete
        {
            get
            {
                return visDelete;
            }

            set
            {
                // Changes only whether the delete entry shows. IsEnabledMenuDelete stays as it
                // was.
                SetProperty(ref visDelete, value, nameof(VisibleMenuDelete));
            }
        }

        /// <summary> 一覧から削除 </summary>
        public bool IsEnabledMenuDelete
        {
            get
            {
                return isEnabledDelete;
            }

            set
            {
                // Enables or disables the delete entry without changing its visibility.
                SetProperty(ref isEnabledDelete, value, nameof(IsEnabledMenuDelete));
            }
        }

        /// <summary>  REPLACE EQUIPMENT </summary>
        public Visibility VisibleMenuReplaceEquipment
        {
            get
            {
                return visReplaceEquipment;
            }

            set
            {
                // Stores the replace-equipment entry's visibility. VisibleSeparator is a separate
                // property and does not follow this one.
                SetProperty(ref visReplaceEquipment, value, nameof(VisibleMenuReplaceEquipment));
            }
        }    //  消耗品情報登録メニュー


        /// <summary> Webカメラアクセス </summary>
        public Visibility VisibleMenuWebCamera
        {
            get
            {
                return visMenuWebCamera;
            }

            set
            {
                // Stores the web camera entry's visibility through SetProperty.
                SetProperty(ref visMenuWebCamera, value, nameof(VisibleMenuWebCamera));
            }
        }

        /// <summary> 自動補正 </summary>
        public Visibility VisibleMenuAutoCorrection
        {
            get
            {
                return visMenuAutoCorrection;
            }

            set
            {
                // Stores the automatic correction entry's visibility through SetProperty.
                SetProperty(ref visMenuAutoCorrection, value, nameof(VisibleMenuAutoCorrection));
            }
        }

        /// <summary> 色補正 </summary>
        public Visibility VisibleMenuColorCalibration
        {
            get
            {
                return visMenuColorCalibration;
            }

            set
            {
                // Stores the color calibration entry's visibility through SetProperty.
                SetProperty(ref visMenuColorCalibration, value, nameof(VisibleMenuColorCalibration));
            }
        }

        /// <summary> 画面サイズ調整 </summary>
        public Visibility VisibleScreenMatching
        {
            get
            {
                return visScreenMatching;
            }

            set
            {
                // Passes the name VisibleScreenMatching, matching the property even though the
                // naming differs from the Menu-prefixed neighbours.
                SetProperty(ref visScreenMatching, value, nameof(VisibleScreenMatching));
            }
        }

        //  リフレッシュ・キャンセル
        /// <summary> リフレッシュ</summary>
        public Visibility VisibleMenuRefreshCancel
        {
            get
            {
                return visMenuRefreshCancel;
            }

            set
            {
                // Stores the refresh-cancel entry's visibility through SetProperty.
                SetProperty(ref visMenuRefreshCancel, value, nameof(VisibleMenuRefreshCancel));
            }
        }

        /// <summary> 設定データ取得 ... </summary>
        public Visibility VisibleMenuBatchSettingData
        {
            get
            {
                return visBatchSettingData;
            }

            set
            {
                // Stores the batch setting-data entry's visibility through SetProperty.
                SetProperty(ref visBatchSettingData, value, nameof(VisibleMenuBatchSettingData));
            }
        }

        /// <summary> バグレポート取得 ... </summary>
        public Visibility VisibleMenuBatchAndroidBugReport
        {
            get
            {
                return visBatchAndroidBugReport;
            }

            set
            {
                // Stores the bug-report entry's visibility through SetProperty.
                SetProperty(ref visBatchAndroidBugReport, value, nameof(VisibleMenuBatchAndroidBugReport));
            }
        }

        /// <summary> 編集 ... </summary>
        public Visibility VisibleMenuEditFwUpdateSc
        {
            get
            {
                return visEditFwUpdateSc;
            }

            set
            {
                // Stores the schedule edit entry's visibility through SetProperty.
                SetProperty(ref visEditFwUpdateSc, value, nameof(VisibleMenuEditFwUpdateSc));
            }
        }

        /// <summary> キャンセル </summary>
        public Visibility VisibleMenuCancelFwUpdateSc
        {
            get
            {
                return visCancelFwUpdateSc;
            }

            set
            {
                // Stores the schedule cancel entry's visibility through SetProperty.
                SetProperty(ref visCancelFwUpdateSc, value, nameof(VisibleMenuCancelFwUpdateSc));
            }
        }
        /// <summary>
        /// Shows or hides the firmware update schedule delete entry. Its caption comes from
        /// MenuDelFwUpdateScLabel.
        /// </summary>
        public Visibility VisibleMenuDelFwUpdateSc
        {
            get
            {
                return visDelFwUpdateSc;
            }

            set
            {
                SetProperty(ref visDelFwUpdateSc, value, nameof(VisibleMenuDelFwUpdateSc));
            }
        }
        /// <summary>
        /// Shows or hides the entry that deletes old firmware update schedules. Its caption comes
        /// from MenuDelOldFwUpdateScLabel.
        /// </summary>
        public Visibility VisibleMenuDelOldFwUpdateSc
        {
            get
            {
                return visDelOldFwUpdateSc;
            }

            set
            {
                SetProperty(ref visDelOldFwUpdateSc, value, nameof(VisibleMenuDelOldFwUpdateSc));
            }
        }

        /// <summary>
        /// プロジェクター追加補正動作モードの表示状態を取得または設定
        /// </summary>
        public Visibility VisibleMenuItemProjector
        {
            get { return visMenuItemProjector; }
            // Same SetProperty pattern as the other properties, written in single-line form.
            set { SetProperty(ref visMenuItemProjector, value, nameof(VisibleMenuItemProjector)); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainListViewPageViewModel()
        {
            // The only constructor work. Every other field takes its initial value from its
            // declaration, so a new instance has every Visibility Collapsed and both enable flags
            // true.
            SelectCollapsed = true;
        }

        /// <summary>
        /// アイコンをプロパティをラベルに与える
        /// </summary>
        public string IconLabel
        {
            get
            {
                // Each label getter reads its Resources entry on every access and keeps nothing.
                // No change is raised for labels, so a view gets their text when it reads them.
                return Resources.LOC_ICON;
            }
        }

        /// <summary>
        /// グループ名をプロパティをラベルに与える
        /// </summary>
        /// <returns>グループ名</returns>
        public string GroupNameLabel
        {
            get
            {
                // Returns the group-name header text from Resources.
                return Resources.LOC_GROUP_NAME;
            }
        }

        /// <summary>
        /// 表示名をプロジェクターに与える
        /// </summary>
        /// <returns>表示名</returns>
        public string ShowNameLabel
        {
            get
            {
                // Returns the display-name header text.
                return Resources.LOC_DISPLAY_NAME;
            }
        }

        /// <summary>
        /// 電源状態をプロジェクターに与える
        /// </summary>
        /// <returns>電源状態</returns>
        public string PowerLabel
        {
            get
            {
                // Returns the power-state header text.
                return Resources.LOC_POWER;
            }
        }

        /// <summary>
        /// 光源時間をプロジェクターに与える
        /// </summary>
        /// <returns>光源時間</returns>
        public string LampTimeLabel
        {
            get
            {
                // Returns the light-source-hours header text, read from the LOC_OPTICALSOURCE_HOUR
                // resource.
                return Resources.LOC_OPTICALSOURCE_HOUR;
            }
        }

        /// <summary>
        /// 温度レベルをプロジェクターに与える
        /// </summary>
        /// <returns>温度レベル</returns>
        public string TempLevelLabel
        {
            get
            {
                // Returns the temperature-level header text.
                return Resources.LOC_TEMPLEVEL;
            }
        }

        /// <summary>
        /// コメントをプロジェクターに与える
        /// </summary>
        /// <returns>コメント</returns>
        public string CommentLabel
        {
            get
            {
                // Returns the comment header text.
                return Resources.LOC_COMMENT;
            }
        }

        /// <summary>
        /// 状態情報をステータスに与える
        /// </summary>
        /// <returns>状態情報</returns>
        public string ErrorInfoLabel
        {
            get
            {
                // Reads LOC_STATUS, the same resource as FWUpdateScheduleStatusLabel, so both
                // headers always show the same text.
                return Resources.LOC_STATUS;
            }
        }

        /// <summary>
        /// プロジェクター名をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>プロジェクター名</returns>
        public string PjNameLabel
        {
            get
            {
                // Returns the projector-name header text for the search control.
                return Resources.LOC_PROJECTOR_NAME;
            }
        }

        /// <summary>
        /// IP アドレスをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>IPアドレス</returns>
        public string IpAdrressLabel
        {
            get
            {
                // Returns the LOC_IPADDRESS text. The property name is used exactly as spelled, so
                // bindings must use that spelling.
                return Resources.LOC_IPADDRESS;
            }
        }

        /// <summary>
        /// 入力ソースをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>入力ソース</returns>
        public string InputSourceLabel
        {
            get
            {
                // Returns the input-source header text.
                return Resources.LOC_INPUT_SOURCE;
            }
        }

        /// <summary>
        /// 製造者をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>製造者</returns>
        public string ManufacturerLabel
        {
            get
            {
                // Returns the manufacturer header text.
                return Resources.LOC_MANUFACTURER;
            }
        }

        /// <summary>
        /// 型番をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>型番</returns>
        public string ModelNumLabel
        {
            get
            {
                // Returns the model-number header text.
                return Resources.LOC_MODEL_NUMBER;
            }
        }

        /// <summary>
        /// 光源形式をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>光源形式</returns>
        public string LampSourceTypeLabel
        {
            get
            {
                // Returns the light-source type text from LOC_OPTICALSOURCE.
                return Resources.LOC_OPTICALSOURCE;
            }
        }

        /// <summary>
        /// 明るさをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>明るさ</returns>
        public string BrightnessLabel
        {
            get
            {
                // Reads LOC_CONSTANT_BRIGHTNESS_LUMINANCE, a different resource from the property
                // name's plain "Brightness".
                return Resources.LOC_CONSTANT_BRIGHTNESS_LUMINANCE;
            }
        }

        /// <summary>
        /// MACアドレスをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>MACアドレス</returns>
        public string MacAddressLabel
        {
            get
            {
                // Returns the MAC address header text.
                return Resources.LOC_MAC_ADDRESS;
            }
        }

        /// <summary>
        /// シリアル番号をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>シリアル番号</returns>
        public string SerialNumLabel
        {
            get
            {
                // Returns the serial-number header text.
                return Resources.LOC_SERIAL_NUMBER;
            }
        }

        //  消耗品情報登録  新規列追加
        /// <summary>
        /// 吸気温をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>吸気温</returns>
        public string IntakeTempLabel
        {
            get
            {
                // Reads LOC_AIR_TEMP for the intake temperature column.
                return Resources.LOC_AIR_TEMP;
            }
        }

        /// <summary>
        /// AVミュートをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>AVミュート</returns>
        public string AVMuteLabel
        {
            get
            {
                // Reads LOC_MUTE for the AV mute column.
                return Resources.LOC_MUTE;
            }
        }

        /// <summary>
        /// ファームウエア更新スケジュールステータスをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>ファームウエア更新スケジュールステータス</returns>
        public string FWUpdateScheduleStatusLabel
        {
            get
            {
                // Returns the same LOC_STATUS text as ErrorInfoLabel, so changing that resource
                // changes both columns.
                return Resources.LOC_STATUS;
            }
        }

        /// <summary>
        /// 開始日時をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>開始日時</returns>
        public string StartDateTimeLabel
        {
            get
            {
                // Returns the schedule start-time header text.
                return Resources.LOC_START_TIME;
            }
        }

        /// <summary>
        /// 終了日時をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>終了日時</returns>
        public string EndDateTimeLabel
        {
            get
            {
                // Reads LOC_END_ESTIMATE_TIME, so the end column's heading comes from an
                // estimate-time resource.
                return Resources.LOC_END_ESTIMATE_TIME;
            }
        }

        /// <summary>
        /// 動作区分をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>動作区分</returns>
        public string FWControlKindLabel
        {
            get
            {
                // Returns the operation-kind header text.
                return Resources.LOC_OPERATION_KIND;
            }
        }

        /// <summary>
        /// ファイル名をプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>ファイル名</returns>
        public string FWFilePathLabel
        {
            get
            {
                // Reads LOC_FILE_NAME for the firmware file column.
                return Resources.LOC_FILE_NAME;
            }
        }

        /// <summary>
        /// バージョンをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>バージョン</returns>
        public string FWVersionLabel
        {
            get
            {
                // Returns the current version header text.
                return Resources.LOC_VERSION;
            }
        }

        /// <summary>
        /// サブバージョンをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>サブバージョン</returns>
        public string FWSubVersionLabel
        {
            get
            {
                // Returns the current sub-version header text.
                return Resources.LOC_SUB_VERSION;
            }
        }

        /// <summary>
        /// 新バージョンをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>新バージョン</returns>
        public string FWVersionNewLabel
        {
            get
            {
                // Returns the new-version header text.
                return Resources.LOC_VERSION_NEW;
            }
        }

        /// <summary>
        /// 新サブバージョンをプロジェクター検索コントロールに与える
        /// </summary>
        /// <returns>新サブバージョン</returns>
        public string FWSubVersionNewLabel
        {
            get
            {
                // Returns the new sub-version header text.
                return Resources.LOC_SUB_VERSION_NEW;
            }
        }

        /// <summary>
        /// プロパティメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>プロパティメニュー</returns>
        public string MenuPropertyLabel
        {
            get
            {
                // Adds three dots after the resource text. The same suffix is added only by
                // MenuEnvTempGraphLabel, the two batch labels, MenuEditFwUpdateScLabel,
                // MenuItemPJSearchRegister, MenuItemGroupRegister and
                // MenuItemColumnHeaderSetLabel. For example, if the resource reads "Property", the
                // caption becomes "Property...".
                return Resources.LOC_PROPERTY_AC + "...";
            }
        }

        /// <summary>
        /// 環境温度グラフメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>環境温度グラフメニュー</returns>
        public string MenuEnvTempGraphLabel
        {
            get
            {
                // Builds the caption from the temperature-history resource plus three dots.
                return Resources.LOC_TEMPERATURE_HISTORY_AC + "...";
            }
        }

        /// <summary>
        /// リリースノートメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>リリースノートメニュー</returns>
        public string MenuReleaseNoteLabel
        {
            get
            {
                // Returns the resource text unchanged, with no dots added.
                return Resources.LOC_RELEASE_NOTE_AC;
            }
        }

        /// <summary>
        /// ファームウエアライセンスメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>ファームウエアライセンスメニュー</returns>
        public string MenuFWLicenseLabel
        {
            get
            {
                // Returns the firmware-license caption unchanged.
                return Resources.LOC_FW_LICENSE_AC;
            }
        }

        /// <summary>
        /// Webコントロールメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>Webコントロールメニュー</returns>
        public string MenuWebControlLabel
        {
            get
            {
                // Returns the web control caption unchanged.
                return Resources.LOC_WEB_CONTROL_AC;
            }
        }

        /// <summary>
        /// 更新メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>更新メニュー</returns>
        public string MenuUpdateLabel
        {
            get
            {
                // Reads LOC_REFRESH_AC for the update entry, so the update and refresh captions
                // share no resource with MenuRefreshCancelLabel.
                return Resources.LOC_REFRESH_AC;
            }
        }

        /// <summary>
        /// 登録情報更新メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>登録情報更新メニュー</returns>
        public string MenuUpdateRegInfoLabel
        {
            get
            {
                // Returns the registration-info update caption unchanged.
                return Resources.LOC_UPDATE_REGISTRATION_INFO_AC;
            }
        }

        /// <summary>
        /// モニター有効メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>モニター有効メニュー</returns>
        public string MenuMonitorEnableLabel
        {
            get
            {
                // Returns the monitor-enable caption unchanged.
                return Resources.LOC_WATCH_ENABLE_AC;
            }
        }

        /// <summary>
        /// モニター無効メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>モニター無効メニュー</returns>
        public string MenuMonitorDisableLabel
        {
            get
            {
                // Returns the monitor-disable caption unchanged.
                return Resources.LOC_WATCH_DISABLE_AC;
            }
        }

        /// <summary>
        /// 削除メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>削除メニュー</returns>
        public string MenuDeleteLabel
        {
            get
            {
                // Reads LOC_DELETE_AC, the same resource as MenuDelFwUpdateScLabel, so the list
                // delete and schedule delete captions always match.
                return Resources.LOC_DELETE_AC;
            }
        }

        /// <summary>
        /// Webカメラアクセスメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>Webカメラアクセスメニュー</returns>
        public string MenuWebCameraLabel
        {
            get
            {
                // Returns the web remote camera access caption unchanged.
                return Resources.LOC_WEB_REMOTE_CAMERA_ACCESS_AC;
            }
        }

        /// <summary>
        /// 自動補正メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>自動補正メニュー</returns>
        public string MenuAutoCorrectionLabel
        {
            get
            {
                // Returns the automatic correction caption unchanged.
                return Resources.LOC_AUTOMATIC_CORRECTION_AC;
            }
        }

        /// <summary>
        /// 色補正メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>色補正メニュー</returns>
        public string MenuColorCalibrationLabel
        {
            get
            {
                // Returns the color calibration caption unchanged.
                return Resources.LOC_COLOR_CALIBRATION_AC;
            }
        }

        /// <summary>
        /// 画面サイズ調整メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>画面サイズ調整メニュー</returns>
        public string MenuScreenMatchingLabel
        {
            get
            {
                // Returns the screen-match caption unchanged.
                return Resources.LOC_SCREEN_MATCH_AC;
            }
        }

        //  リフレッシュ・キャンセル
        /// <summary>
        /// リフレッシュメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>リフレッシュメニュー</returns>
        public string MenuRefreshCancelLabel
        {
            get
            {
                // Returns the refresh-mode cancel caption unchanged.
                return Resources.LOC_REFRESH_MODE_CANCEL_AC;
            }
        }

        /// <summary>
        /// 設定データ取得メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>設定データ取得メニュー</returns>
        public string MenuBatchSettingDataLabel
        {
            get
            {
                // Adds three dots after the setting-data acquisition text.
                return Resources.LOC_PROJECTOR_CONFIG_DATA_ACQUISITION_AC + "...";
            }
        }

        /// <summary>
        /// バグレポート取得メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>バグレポート取得メニュー</returns>
        public string MenuBatchAndroidBugReportLabel
        {
            get
            {
                // Adds three dots after the bug-report acquisition text.
                return Resources.LOC_ANDROID_BUG_REPORT_DATA_ACQUISITION_AC + "...";
            }
        }

        /// <summary>
        /// 編集メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>編集メニュー</returns>
        public string MenuEditFwUpdateScLabel
        {
            get
            {
                // Adds three dots after the edit text, unlike the cancel and delete captions
                // beside it.
                return Resources.LOC_EDIT_AC + "...";
            }
        }

        /// <summary>
        /// キャンセルメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>キャンセルメニュー</returns>
        public string MenuCancelFwUpdateScLabel
        {
            get
            {
                // Returns the cancel caption without dots.
                return Resources.LOC_CANCEL_AC;
            }
        }

        /// <summary>
        /// 削除メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>削除メニュー</returns>
        public string MenuDelFwUpdateScLabel
        {
            get
            {
                // Shares LOC_DELETE_AC with MenuDeleteLabel. Only the visibility properties
                // distinguish the two delete entries.
                return Resources.LOC_DELETE_AC;
            }
        }

        /// <summary>
        /// 削除(ステータスが終了・キャンセルのスケジュール)メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>削除(ステータスが終了・キャンセルのスケジュール)メニュー</returns>
        public string MenuDelOldFwUpdateScLabel
        {
            get
            {
                // Returns the remove-old-schedule caption unchanged.
                return Resources.LOC_SCHEDULE_REMOVE_OLD_SCHEDULE_AC;
            }
        }

        /// <summary>
        /// プロジェクター追加補正動作モードメニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>プロジェクター追加補正動作モードメニュー</returns>
        public string MenuItemProjector
        {
            // Its name has no Label suffix, but it is the caption paired with
            // VisibleMenuItemProjector. It returns the resource with no dots.
            get { return Resources.LOC_PROJECTOR_AC; }
        }

        /// <summary>
        /// プロジェクター検索・登録メニューをメインメニュー表示リストに与える
        /// </summary>
        /// <returns>プロジェクター検索・登録メニュー</returns>
        public string MenuItemPJSearchRegister
        {
            get
            {
                // Adds three dots after the projector registration text.
                return Resources.LOC_PROJECTOR_REGIST_AC + "...";
            }
        }

        /// <summary>
        /// グループ登録をメインメニュー表示リストに与える
        /// </summary>
        /// <returns>グループ登録</returns>
        public string MenuItemGroupRegister
        {
            get
            {
                // Adds three dots after the group registration text.
                return Resources.LOC_GROUP_REGIST_AC + "...";
            }
        }

        /// <summary>
        /// 表示項目設定をメインメニュー表示リストに与える
        /// </summary>
        /// <returns>表示項目設定</returns>
        public string MenuItemColumnHeaderSetLabel
        {
            get
            {
                // Adds three dots after the list-view item settings text.
                return Resources.LOC_LISTVIEW_ITEMS_SETTING + "...";
            }
        }

        /// <summary>消耗品個数・交換時期メニュー</summary>
        public string MenuReplaceEquipmentLabel
        {
            get
            {
                // Returns the replace-equipment caption unchanged. Its visibility is
                // VisibleMenuReplaceEquipment.
                return Resources.LOC_REPLACE_EQUIPMENT_AC;
            }
        }
    }
}
