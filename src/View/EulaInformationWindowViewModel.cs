/*
 * Supplies the licence window's bindings: the title and close caption come from localized
 * resources, and Eula holds the loaded text, starting empty and stored through SetProperty.
 */
using GaldaLix.ViewModel;
using GaldaLix.Properties;

namespace GaldaLix.View
{
	public class EulaInformationWindowViewModel : ViewModelBase
	{
		private string eulaInformation = "";

		public string WindowTitle
		{
			get { return Resources.LOC_EULA; }
		}

		public string ButtonClose
		{
			get { return Resources.LOC_CLOSE; }
		}

		public string Eula
		{
			get { return this.eulaInformation; }
			set { this.SetProperty(ref this.eulaInformation, value); }
		}
	}
}
