/*
 * Indexes five colors; Max equals the count of colors, 5.
 */
namespace GaldaLix.Model.Data.info
{
	public enum ColorInfoID
	{
		White = 0,
		Yellow = 1,
		Red = 2,
		Blue = 3,
		Black = 4,
		Max = 5,
	}
}
