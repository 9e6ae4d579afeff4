/*
 * Three-state result flag in which -1 marks a value not yet known.
 */
namespace GaldaLix.Model.Data.info
{
	public enum AbnormalReturnFlg
	{
		Unknown = -1,
		OK = 0,
		NoReturn = 1,
	}
}
