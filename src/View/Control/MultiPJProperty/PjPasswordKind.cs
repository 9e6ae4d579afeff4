/*
 * Kind of password selected in the multi-projector property view.
 */
namespace GaldaLix.View.Control.MultiPJProperty
{
	public enum PjPasswordKind
	{
		Normal = 0,
		Monitor = 1,
		PJLink = 2,
		Web = 3,
	}
}
