/*
 * Main window display mode: one value for each list view, plus the firmware schedule.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MainUIDispModeFlag
	{
		DetailListView = 0,
		GroupListView = 1,
		ErrorListView = 2,
		FWUpdateSchedule = 3,
	}
}
