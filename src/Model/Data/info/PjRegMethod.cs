/*
 * How a projector was registered, with Unconnect as the zero default.
 */
namespace GaldaLix.Model.Data.info
{
	public enum PjRegMethod
	{
		Unconnect = 0,
		Auto = 1,
		Unicast = 2,
	}
}
