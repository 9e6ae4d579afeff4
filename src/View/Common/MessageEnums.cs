/*
 * Message box enums for button sets, results and icon type; MSG_RESULT uses 0 for CANCEL, so an
 * unset result reads as cancel.
 */
namespace GaldaLix.View.Common
{
	public enum MSG_BUTTON
	{
		OK = 0,
		OK_CANCEL = 1,
		YES_NO = 2,
		YES_NO_CANCEL = 3,
		RETRY_CANCEL = 4,
	}

	public enum MSG_RESULT
	{
		CANCEL = 0,
		OK = 1,
		YES = 2,
		NO = 3,
		RETRY = 4,
	}

	public enum MSG_TYPE
	{
		NONE = 0,
		ERROR = 1,
		QUESTION = 2,
		INFORMATION = 3,
	}
}
