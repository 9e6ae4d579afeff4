/*
 * Temperature levels 1 to 5, with -1 for unknown and no level 0.
 */
namespace GaldaLix.Model.Data.info
{
	public enum TemperatureLv
	{
		Unknown = -1,
		LV1 = 1,
		LV2 = 2,
		LV3 = 3,
		LV4 = 4,
		LV5 = 5,
	}
}
