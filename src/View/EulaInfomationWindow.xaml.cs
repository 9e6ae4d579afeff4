/*
 * Loads a per-culture licence text file from beside the running assembly and hands it to the view
 * model, whose Eula property the window's text box shows. Any failure while finding or reading the
 * file is logged and leaves the text empty. The view model is filled in every case.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Security.Permissions;
using System.Windows.Interop;
using GaldaLix.Common;
using GaldaLix.Properties;

namespace GaldaLix.View
{
	/// <summary>
	/// EulaInfomationWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class EulaInfomationWindow : Window
	{
        public const string LicenseInformation_OxyPlot = "GaldaLix.Resources.License.LICENSE";

        private EulaInformationWindowViewModel ViewModel = new EulaInformationWindowViewModel();

		public EulaInfomationWindow()
		{
			InitializeComponent();

			this.DataContext = this.ViewModel;
			this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

			// Licenseファイルの取得
			string license = "";
			System.IO.StreamReader lStream = null;
			try
			{
                // License.txtをファイルから取得
                // パスを取得
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                // Licenceファイルのパスを取得
                string cul = GaldaLix.Properties.Resources.Culture.ToString();
                // For culture ja-JP this resolves to License.txt in the ja-JP folder under the
                // assembly's folder; if Resources.Culture is null, ToString throws and the catch
                // leaves the text empty.
                string filePath = path + "\\" + cul + "\\" + "License.txt";

				// ファイルの文字コードはUniCode（テキストファイル）
				lStream = new System.IO.StreamReader(filePath, Encoding.Unicode);
				license = lStream.ReadToEnd();
            }
			catch(Exception e)
			{
				// エラー時は行わない
				Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", e.ToString()));
				license = "";
			}
			finally
			{
				// The stream is closed and the text assigned here, so both happen on success and
				// on failure alike.
				if (lStream != null)
				{
					lStream.Close();
				}

				// ウインドウに貼り付け
				this.ViewModel.Eula = license;
			}
		}
		// ボタンクリック時
		private void ClickCloseButton(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void Window_SourceInitialized(object sender, EventArgs e)
		{
		}

	}
}
