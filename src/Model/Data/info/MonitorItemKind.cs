/*
 * Kind of node in the monitored item hierarchy, from the root down to a projector.
 */
namespace GaldaLix.Model.Data.info
{
	public enum MonitorItemKind
	{
		Null = 0,
		Root = 1,
		RootNonGroup = 2,
		Group = 3,
		Projector = 4,
	}
}
