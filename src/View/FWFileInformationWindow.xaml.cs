/*
 * Fills the firmware file window once, in its constructor, from an FWInfo. Smart device firmware
 * gets its version from the smart device helper and no sub-version. All other files use the
 * projector helper, which fills both strings. The results, together with the kind and model texts,
 * go straight into the text blocks.
 */
using System.Windows;
using System.Windows.Controls;
using GaldaLix.Model.Data.info;
using GaldaLix.Common;

namespace GaldaLix.View
{
	/// <summary>
	/// FWFileInformationWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class FWFileInformationWindow : Window
	{
		FWFileInformationWindowViewMode ViewModel = new FWFileInformationWindowViewMode();

		/// <summary>
		/// ウインドウを初期化します。
		/// </summary>
		/// <param name="info">ファームウェア情報</param>
		public FWFileInformationWindow(FWInfo info)
		{
			this.InitializeComponent();
			this.FlowDirection = Localize.LanguageFlowDirection(App.LanguageID);

			this.DataContext = this.ViewModel;

			// Both start empty, so anything a helper does not set shows as blank.
			string fwVersion = string.Empty;
			string fwSubVersion = string.Empty;

			if (info.FileKind == FWFileKind.SmfFwFile)
			{
				// SmartDeviceの場合
				HTTPSMFDeviceInfo.GetFWVersionNew(info, ref fwVersion);
				fwSubVersion = string.Empty;
			}
			else
			{
				// プロジェクタの場合
				HTTPProjectorInfo.GetFWVersionNew(info, ref fwVersion, ref fwSubVersion);
			}

			// ファイル種別
			if (FWFileKind.PJConfigFile == info.FileKind)
			{
				// Configuration data and smart device firmware get their own labels; any other
				// kind is shown as projector firmware.
				this.textBlockFileKind.Text = Properties.Resources.LOC_PROJECTOR_CONFIGURATION_DATA;
			}
			else if (info.FileKind == FWFileKind.SmfFwFile)
			{
				this.textBlockFileKind.Text = Properties.Resources.LOC_SMARTDEVICE_FIRMWARE;
			}
			else
			{
				this.textBlockFileKind.Text = Properties.Resources.LOC_PROJECTOR_FIRMWARE;
			}

			// シリーズ
			if( info.FileKind == FWFileKind.SmfFwFile )
			{
				// SmartDeviceの場合
				this.textBlockModel.Text = string.Format("{0}", info.GetSmfFwModel());
			}
			else
			{
				// Shows the model number, a space, then the localized series word.
				this.textBlockModel.Text = string.Format("{0} {1}", info.ModelNumber, Properties.Resources.LOC_SERIES);
			}

			// ファームウェアver.
			this.textBlockVersion.Text = fwVersion;

			// Always empty for smart device files.
			this.textBlockSubVersion.Text = fwSubVersion;
		}

		/// <summary>
		/// Closeボタンをクリックしたときの処理
		/// </summary>
		private void ClickCloseButton(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
