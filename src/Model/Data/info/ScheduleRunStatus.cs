/*
 * Schedule run state, where None (0) means neither enabled nor disabled.
 */
namespace GaldaLix.Model.Data.info
{
	public enum ScheduleRunStatus
	{
		None = 0,
		Enable = 1,
		Disable = 2,
	}
}
