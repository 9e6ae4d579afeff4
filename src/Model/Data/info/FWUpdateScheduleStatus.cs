/*
 * Status of a firmware update schedule. Zero is unset, positive values mark waiting, running or
 * finished states, and every error is a negative code from -1 to -14, so a value below 0 always
 * means an error.
 */
namespace GaldaLix.Model.Data.info
{
	public enum FWUpdateScheduleStatus
	{
		Null = 0,
		Standby = 20,
		RunningUpdate = 10,
		RunningUpload = 11,
		RunningDownload = 12,
		Success = 1,
		Unexecution = 2,
		Canceled = 3,
		ErrorNoResponse = -1,
		ErrorNetwork = -2,
		ErrorReading = -3,
		ErrorWriting = -4,
		ErrorPJInternal = -5,
		ErrorMonitorPasword = -6,
		ErrorDownload = -7,
		ErrorWirelessLan = -8,
		ErrorCheckFile = -9,
		ErrorRunning = -10,
		ErrorAppExit = -11,
		ErrorOther = -12,
		ErrorMacAddress = -13,
		ErrorWebPasword = -14,
	}
}
