/*
 * Watch setting with a third value, ONOFF = 2, besides plain on and off.
 */
namespace GaldaLix.Model.Data.info
{
	public enum FLG_ITEM_WATCH
	{
		ON = 1,
		OFF = 0,
		ONOFF = 2,
	}
}
