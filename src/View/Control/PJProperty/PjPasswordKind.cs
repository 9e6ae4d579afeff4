/*
 * Kind of password for the single projector view, numbered like the multi-projector variant.
 */
namespace GaldaLix.View.Control.PJProperty
{
	public enum PjPasswordKind
	{
		Normal = 0,
		Monitor = 1,
		PJLink = 2,
		Web = 3,
	}
}
