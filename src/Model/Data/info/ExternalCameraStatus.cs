/*
 * State of the external camera, where 0 means the feature is not supported.
 */
namespace GaldaLix.Model.Data.info
{
	public enum ExternalCameraStatus
	{
		NotSupported = 0,
		None = 1,
		Normal = 2,
		Error01 = 3,
		Error02 = 4,
		ErrorOther = 5,
	}
}
