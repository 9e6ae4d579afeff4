/*
 * Timer repeat kind: a single date, every week or every day.
 */
namespace GaldaLix.Model.Data.info
{
	public enum TimerKind
	{
		Date = 0,
		EveryWeek = 1,
		EveryDay = 2,
	}
}
