using System;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model;

namespace GaldaLix.View
{
    /// <summary>
    /// バージョン情報画面
    /// The product name and version of this program, its copyright, and the licence text (EulaInfomationWindow).
    /// </summary>
    public partial class VersionInfomationWindow : Window
    {
        public VersionInfomationWindow()
        {
            InitializeComponent();
            this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

            string productName = string.Empty;
            try
            {
                productName = MonitorEngine.Engine.DataMgr.EnvironmentInfo.BasicInfo.ProductName;
            }
            catch (Exception ex)
            {
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, "VersionInfomationWindow", ex);
            }
            textProductName.Text = productName;
            textVersion.Text = string.Format("{0} {1}", Properties.Resources.LOC_APP_VERSION, App.ApplicationVersion);
        }

        private void ClickLicenseButton(object sender, RoutedEventArgs e)
        {
            EulaInfomationWindow eula = new EulaInfomationWindow();
            eula.Owner = this;
            eula.ShowDialog();
        }
    }
}
