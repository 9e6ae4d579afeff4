/*
 * View enums for the purpose of a group list, the group register window mode and the icon list
 * target.
 */
namespace GaldaLix.View
{
	public enum GroupListViewType
	{
		GroupRegisterEdit = 0,
		PJSearchRegister = 1,
		PJPropertyInfomation = 2,
		MultiPJProperty = 3,
		ExportMplist = 4,
	}

	public enum GroupRegisterEditWindowMode
	{
		Register = 0,
		Edit = 1,
	}

	public enum IconListWindowMode
	{
		Projector = 0,
		Group = 1,
	}
}
