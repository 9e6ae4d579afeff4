using System;
using System.Collections.Generic;
using System.Net;
using GaldaLix.Common;
using GaldaLix.Model.Communication.Projector.Common;
using GaldaLix.Model.Communication.Projector.Search;

namespace GaldaLix.View
{
    /// <summary>
    /// Search conditions of the projector search/register window (PJSearchRegisterWindow), built from the
    /// user's input: broadcast, one IP address range, or a list of IP addresses. Holds no WPF type.
    /// </summary>
    public static class PJSearchCondition
    {
        /// <summary>Separators accepted between the addresses of an IP address list.</summary>
        private static readonly char[] ListSeparators = new char[] { '\r', '\n', ',', ';', ' ', '\t' };

        /// <summary>Broadcast search over ESC/VP.net.</summary>
        public static SearchData CreateBroadcast()
        {
            SearchData data = new SearchData();
            data.Kind = SearchKind.Broadcast;
            data.Protocol = ProjectorProtocol.ESCVPnet;
            return data;
        }

        /// <summary>
        /// Unicast search over an address range. Both ends must be IPv4 addresses and the start must not be
        /// above the end (compared as unsigned numbers); otherwise null.
        /// </summary>
        public static SearchData CreateRange(string start, string end)
        {
            IPAddress startAddress;
            IPAddress endAddress;
            if (!Tools.StringToIPAddress(start, out startAddress) || !Tools.StringToIPAddress(end, out endAddress))
            {
                return null;
            }
            if ((uint)Tools.IPAddressToInt32(startAddress) > (uint)Tools.IPAddressToInt32(endAddress))
            {
                return null;
            }

            SearchData data = new SearchData();
            data.Kind = SearchKind.Unicast;
            data.Protocol = ProjectorProtocol.ESCVPnet;
            data.IPAddrRange.Add(new IPAddressRange(startAddress.ToString(), endAddress.ToString()));
            return data;
        }

        /// <summary>
        /// Unicast search over a list of addresses (one per line, or separated by commas/spaces). Repeats are
        /// dropped. Returns null when the list is empty or an entry is not an IPv4 address; that entry is
        /// handed back in <paramref name="invalidEntry"/>.
        /// </summary>
        public static SearchData CreateList(string text, out string invalidEntry)
        {
            invalidEntry = null;
            SearchData data = new SearchData();
            data.Kind = SearchKind.Unicast;
            data.Protocol = ProjectorProtocol.ESCVPnet;

            foreach (string entry in (text ?? string.Empty).Split(ListSeparators, StringSplitOptions.RemoveEmptyEntries))
            {
                IPAddress address;
                if (!Tools.StringToIPAddress(entry, out address))
                {
                    invalidEntry = entry;
                    return null;
                }
                string value = address.ToString();
                if (!data.IPAddrList.Contains(value))
                {
                    data.IPAddrList.Add(value);
                }
            }

            if (data.IPAddrList.Count <= 0)
            {
                return null;
            }
            return data;
        }
    }
}
