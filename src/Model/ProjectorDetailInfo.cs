/*
 * Small shared enums for what started a monitor schedule run, the kind of change made to a
 * projector list, how projectors are searched for, and which control protocol one uses.
 */
using GaldaLix.Common.DynamicJsonLIB;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using System.Collections.Concurrent;
using System.Dynamic;
using GaldaLix.Common;

namespace GaldaLix.Model
{
    public enum MonitorScheduleRunKind
    {
        Schedule = 0,
        MB_Start = 1,
        MB_End   = 2,
    }

    internal enum UPDATE_PRJLIST_KIND
    {
        PLUGIN_FLG_UPDATEPRJKIND_ADD    = 1,
        PLUGIN_FLG_UPDATEPRJKIND_DEL    = 2,
        PLUGIN_FLG_UPDATEPRJKIND_CHANGE = 3,
    }
}

namespace GaldaLix.Model.Communication.Projector.Common
{
    /// <summary>
    /// Null is zero here and in ProjectorProtocol, so default values mean none chosen.
    /// </summary>
    public enum SearchKind
    {
        Null,
        Broadcast,
        Unicast,

    }

    public enum ProjectorProtocol
    {
        Null,
        ESCVPnet,
        PJLink,
    }
}
