/*
 * Tags a queued item with the change to apply: add, edit or delete. Unknown is zero, so an unset
 * tag means none of these.
 */
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.ESCVPnet;
using GaldaLix.Model.Communication.Projector.MB.Common;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GaldaLix.Model.Communication.Projector.MB
{
    internal enum MBDataInfoQueueProcessFlg
    {
        Unknown  = 0,
        Add      = 1,
        Edit     = 2,
        Del      = 3,
    }
}
