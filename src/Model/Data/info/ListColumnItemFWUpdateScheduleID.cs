/*
 * Column indexes for the firmware update schedule list, 0 to 19; Max, 20, equals the column count.
 */
namespace GaldaLix.Model.Data.info
{
	public enum ListColumnItemFWUpdateScheduleID
	{
		Select = 0,
		Icon = 1,
		ShowName = 2,
		FWUpdateScheduleStatus = 3,
		StartDateTime = 4,
		EndDateTime = 5,
		FWUpdateScheduleKind = 6,
		ModelNo = 7,
		FWVersion = 8,
		FWSubVersion = 9,
		FWVersionNew = 10,
		FWSubVersionNew = 11,
		Group = 12,
		PJName = 13,
		IP = 14,
		MAC = 15,
		Comment = 16,
		FWFilePath = 17,
		Reserved_522_Max = 18,
		Serial = 19,
		Max = 20,
	}
}
