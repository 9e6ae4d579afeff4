/*
 * State of automatic correction, with Null as the zero default.
 */
namespace GaldaLix.Model.Data.info
{
	public enum AutoCorrectionStatus
	{
		Null = 0,
		Standby = 1,
		Running = 2,
		UnFeasible = 3,
	}
}
