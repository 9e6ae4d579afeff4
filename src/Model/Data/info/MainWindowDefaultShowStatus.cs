/*
 * Initial state of the main window; the zero default shows it normally.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MainWindowDefaultShowStatus
	{
		Show = 0,
		Minimization = 1,
		Maximization = 2,
	}
}
