/*
 * Column indexes for the error list; compared with the detail list, ErrorInfo moves to 4 and Power
 * through Comment each shift up by one.
 */
namespace GaldaLix.Model.Data.info
{
	public enum ListColumnItemErrorID
	{
		Select = 0,
		Icon = 1,
		Group = 2,
		ShowName = 3,
		ErrorInfo = 4,
		Power = 5,
		LampTime = 6,
		Temperature = 7,
		Comment = 8,
		PJName = 9,
		IP = 10,
		InputSource = 11,
		Manufacturer = 12,
		ModelNo = 13,
		LampSource = 14,
		Brightness = 15,
		Reserved_522_Max = 16,
		AVMute = 17,
		MAC = 18,
		Serial = 19,
		IntakeTemp = 20,
		Max = 21,
	}
}
