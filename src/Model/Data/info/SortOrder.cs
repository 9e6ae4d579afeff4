/*
 * Direction of a list sort, with Nothing (0) meaning unsorted.
 */
namespace GaldaLix.Model.Data.info
{
	public enum SortOrder
	{
		Nothing = 0,
		Ascending = 1,
		Descending = 2,
	}
}
