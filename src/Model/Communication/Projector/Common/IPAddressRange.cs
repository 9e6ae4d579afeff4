/*
 * Holds a start and end IP address parsed from strings. If either fails to parse through
 * Tools.StringToIPAddress, both properties stay null, and the end string is not parsed at all when
 * the start fails. No check is made that start comes before end.
 */
using System.Net;
using System.Timers;
using System.Runtime.CompilerServices;
using GaldaLix.Common;

namespace GaldaLix.Model.Communication.Projector.Common
{
    public class IPAddressRange
    {
        public IPAddress RangeStart { get; }
        public IPAddress RangeEnd { get; }

        public IPAddressRange(string start, string end)
        {
            IPAddress startTemp;
            IPAddress endTemp;

            if(Tools.StringToIPAddress(start, out startTemp)
            && Tools.StringToIPAddress(end  , out endTemp))
            {
                RangeStart = startTemp;
                RangeEnd = endTemp;
            }
            else
            {
                RangeStart = null;
                RangeEnd = null;
            }
        }
    }
}
