/*
 * Acquisition flag with Off at 0, On at 1 and Unknown at -1.
 */
namespace GaldaLix.ViewModel
{
	public enum AcquiringFlg
	{
		Unknown = -1,
		Off = 0,
		On = 1,
	}
}
