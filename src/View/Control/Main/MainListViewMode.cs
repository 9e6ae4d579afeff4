/*
 * Main list view mode: the detail, error or firmware update schedule list.
 */
namespace GaldaLix.View.Control.Main
{
	public enum MainListViewMode
	{
		ListViewDetail = 0,
		ListViewError = 1,
		ListViewFWUpdateSchedule = 2,
	}
}
