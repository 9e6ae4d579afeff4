/*
 * Projector control protocol, with Null at zero when none is set.
 */
namespace GaldaLix.Model.Data.info
{
	public enum PjProtocol
	{
		Null = 0,
		EscVp = 1,
		PJLink = 2,
	}
}
