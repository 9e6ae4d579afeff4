/*
 * Network error categories; MaxNum, 4, counts the four categories before it.
 */
namespace GaldaLix.Model.Data.info
{
	public enum Network
	{
		TCPConnection = 0,
		ESCVPnet = 1,
		MonitorPasswardAuthentication = 2,
		WebPasswardAuthentication = 3,
		MaxNum = 4,
		NetworkError = 5,
	}
}
