/*
 * Notification kinds; MaxNum, 6, counts the six kinds listed before it.
 */
namespace GaldaLix.Model.Data.info
{
	public enum Notification
	{
		AirFilterClian = 0,
		ConstantBrightnessMode = 1,
		NoSignal = 2,
		LowBrightness = 3,
		LatestFirmware = 4,
		ReplaceEquipment = 5,
		MaxNum = 6,
		Notification = 7,
	}
}
