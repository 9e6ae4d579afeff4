/*
 * Power state numbered differently from PjPwStatus, so values must be mapped, not cast.
 */
namespace GaldaLix.Model.Data.info
{
	public enum PowerStatus
	{
		Null = 0,
		Off = 1,
		On = 2,
		CoolDown = 3,
		WarmUp = 4,
		StandbyError = 5,
	}
}
