/*
 * Warning kinds: 0 to 15 are specific warnings, MaxNum (16) counts them, and 17 to 21 name broader
 * categories such as lamp and temperature.
 */
namespace GaldaLix.Model.Data.info
{
	public enum Warning
	{
		LampReplace = 0,
		ProjectorDirection = 1,
		ProjectorDirectionAngleInvalid = 2,
		LampMissmatch = 3,
		Laser = 4,
		NoAirFilter = 5,
		LowAirFlow = 6,
		AirFilterReplace = 7,
		HightTemperature = 8,
		RelatedtoPower = 9,
		CinemaFilter = 10,
		Shutter = 11,
		DetectBarricade = 12,
		OtherWarning = 13,
		LampPowerON = 14,
		LampError = 15,
		MaxNum = 16,
		Warning = 17,
		Lamp = 18,
		AirFilter = 19,
		Temperature = 20,
		Other = 21,
	}
}
