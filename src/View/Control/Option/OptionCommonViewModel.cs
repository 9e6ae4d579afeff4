/*
 * Holds three bool settings copied from BasicInfo's OsStartApplicationAutomaticStart,
 * TasktrayDispFlag and ProjectorStanbySettingEnable. The constructor resets them to false and then
 * loads the current values from the engine. The view edits them through the bound properties, and
 * CommitCommonSetting writes them back to BasicInfo. The remaining read-only properties supply
 * localized label strings.
 */
using static GaldaLix.Common.Tools;
using GaldaLix.ViewModel;
using GaldaLix.Model;
using System.Windows;
using System.Windows.Controls;

namespace GaldaLix.View.Control.Option
{
    /// <summary>
    /// Option画面;共通のタブ画面のViewModel
    /// </summary>
    class OptionCommonViewModel : ViewModelBase
    {
        //オプション設定の共通のデータ
        private bool startup;
        private bool tasktray;
        private bool stanbySettingEnable;

        //プロパティ
        public bool StartUp
        {
            get { return startup; }
            // Goes through the base class's SetProperty, unlike setProperties, which writes the
            // backing fields directly during construction.
            set { SetProperty<bool>(ref startup, value); }
        }
        public bool TaskTray
        {
            get { return tasktray; }
            set { SetProperty<bool>(ref tasktray, value); }
        }
        public bool StanbySettingEnable
        {
            get { return stanbySettingEnable; }
            set { SetProperty<bool>(ref stanbySettingEnable, value); }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OptionCommonViewModel()
        {
            //プロパティの初期化
            this.InitializeProperties();

            //各プロパティを設定
            this.setProperties();

        }

        /// <summary>
        /// 各プロパティの初期化
        /// </summary>
        private void InitializeProperties()
        {
            // These defaults remain in place when BasicInfo is null.
            startup = false;
            tasktray = false;
            stanbySettingEnable = false;
        }

        /// <summary>
        /// 各プロパティの設定
        /// </summary>
        private void setProperties()
        {
            if (MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo == null) return;

            // Fields are assigned directly because this runs from the constructor, before any
            // binding reads the properties.
            startup = MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.OsStartApplicationAutomaticStart;
            tasktray = MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.TasktrayDispFlag;
            stanbySettingEnable = MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.ProjectorStanbySettingEnable;
        }

        /// <summary>
        /// パスワード以外の共通の設定を内部データに確定
        /// </summary>
        public void CommitCommonSetting()
        {
            // With no BasicInfo, nothing is written and the edited values are not kept.
            if (MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo == null) return;

            // Reads the public properties, so it commits whatever the bound view last set.
            MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.OsStartApplicationAutomaticStart = this.StartUp;
            MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.TasktrayDispFlag = this.TaskTray;
            MonitorEngine.engine.DataMgr.EnvironmentInfo.BasicInfo.ProjectorStanbySettingEnable = this.StanbySettingEnable;
        }


        /// <summary>
        /// Label properties are read-only, return resource strings and raise no change
        /// notifications.
        /// </summary>
        public string ApplicationLockLabel { get { return GaldaLix.Properties.Resources.LOC_APPLICATION_LOCK; } }
        public string StartupLabel { get { return GaldaLix.Properties.Resources.LOC_STARTUP_REGIST_AC; } }
        public string TasktrayLabel { get { return GaldaLix.Properties.Resources.LOC_TASKTARY_RESIDING_AC; } }
        /// <summary>
        /// Unlike the other labels, this one appends "..." to its resource string.
        /// </summary>
        public string ChangePassswordLabel { get { return GaldaLix.Properties.Resources.LOC_PASSWORD_CHANGE_AC + "..."; } }
        public string ChangePassswordTooltip { get { return GaldaLix.Properties.Resources.LOC_PASSWORD_CHANGE; } }

        public string BackupFileLabel { get { return GaldaLix.Properties.Resources.LOC_BACKUP_FILE; } }
        public string CreateButtonTitle { get { return GaldaLix.Properties.Resources.LOC_BACKUP_AC; } }
        public string StanbySettingEnableLabel { get { return GaldaLix.Properties.Resources.LOC_PJ_REGISTERED_ENABLE_NETWORK_STANDBY_AC; } }
    }
}
