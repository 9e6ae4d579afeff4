/*
 * Source of a communication error, with None at 0 and Unknown at -1.
 */
namespace GaldaLix.Model.Data.info
{
	public enum CommunicateErrorFlg
	{
		Unknown = -1,
		None = 0,
		TCP = 1,
		ESCVP = 2,
		PW = 3,
	}
}
