/*
 * Run state with Start as 0, so the default value means Start.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MBRunStatus
	{
		Start = 0,
		End = 1,
	}
}
