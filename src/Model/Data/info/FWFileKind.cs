/*
 * Kinds of file handled in firmware work, with Null as the zero default.
 */
namespace GaldaLix.Model.Data.info
{
	public enum FWFileKind
	{
		Null = 0,
		FWFile = 1,
		PJConfigFile = 2,
		AndroidLog = 3,
		SmfFwFile = 4,
	}
}
