/*
 * Font sizes whose numeric values are the sizes themselves, from 24 to 288.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MBFontsCharSize
	{
		Font24 = 24,
		Font36 = 36,
		Font72 = 72,
		Font144 = 144,
		Font288 = 288,
	}
}
