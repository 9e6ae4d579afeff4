/*
 * Kind of MB content item: a file, a directory or text.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MBKind
	{
		File = 0,
		Dir = 1,
		Text = 2,
	}
}
