/*
 * Takes a snapshot of the machine's network interfaces and answers queries about it.
 * EnumNetworkAdapterInfo rebuilds the private list, keeping for each adapter its name,
 * description, type, and at most one IPv4 and one IPv6 address with mask and gateway.
 * GetNetworkInfo and GetAdapterList only read that list, so they reflect the last enumeration and
 * see an empty list before the first one. Exceptions in enumeration or selection are logged under
 * LOG_TYPE_COMMU_MB and not rethrown.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using GaldaLix.Common;

namespace GaldaLix.Model.Common
{
    /// <summary>
    /// SubnetMask is filled only for IPv4 entries; IPv6 entries leave it null.
    /// </summary>
    class IpInfo
    {
        public IPAddress IpAddr;
        public IPAddress SubnetMask;
        public IPAddress Gateway;
    }

    class NetworkAdapterInfo
    {
        public String Name;
        public String Description;
        public NetworkInterfaceType Type = NetworkInterfaceType.Unknown;
        public IpInfo IpV4;
        public IpInfo IpV6;
    }

    class NetworkAdapterMgr
    {
        // アダプター情報リスト
        private List<NetworkAdapterInfo> networkIpInfoList = new List<NetworkAdapterInfo>();

        /// <summary>
        /// The list is cleared first, so after an exception part-way through it holds only the
        /// adapters added before the failure.
        /// </summary>
        public void EnumNetworkAdapterInfo()
        {
            try
            {
                networkIpInfoList.Clear();
                NetworkInterface[] list = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in list)
                {
                    var networkInfo = new NetworkAdapterInfo();
                    var properties = adapter.GetIPProperties();

                    // 名前を保持
                    networkInfo.Name = adapter.Name;

                    // Descriptionを保持
                    networkInfo.Description = adapter.Description;

                    // Typeを保持
                    networkInfo.Type = adapter.NetworkInterfaceType;

                    // IpAddressを保持
                    foreach (var unicastIpAddressInfo in properties.UnicastAddresses)
                    {
                        if(unicastIpAddressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // Only the first IPv4 unicast address is kept; later ones on the same
                            // adapter are ignored, and the IPv6 branch below does the same.
                            if(networkInfo.IpV4 == null)
                            { 
                                networkInfo.IpV4 = new IpInfo();
                                networkInfo.IpV4.IpAddr = unicastIpAddressInfo.Address;
                                networkInfo.IpV4.SubnetMask = unicastIpAddressInfo.IPv4Mask;
                            }

                        }
                        else if(unicastIpAddressInfo.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            if(networkInfo.IpV6 == null)
                            {
                                networkInfo.IpV6 = new IpInfo();
                                networkInfo.IpV6.IpAddr = unicastIpAddressInfo.Address;
                            }
                        }
                    }

                    // A gateway is stored only when the adapter already has an address of the same
                    // family, and when there are several gateways of one family the last one wins.
                    foreach (var gatewayIpAddress in properties.GatewayAddresses)
                    {
                        if(gatewayIpAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if(networkInfo.IpV4 != null)
                            {
                                networkInfo.IpV4.Gateway = gatewayIpAddress.Address;
                            }
                        }
                        else if(gatewayIpAddress.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            if(networkInfo.IpV6 != null)
                            {
                                networkInfo.IpV6.Gateway = gatewayIpAddress.Address;
                            }
                        }
                    }
                    networkIpInfoList.Add(networkInfo);
                }
            }
            catch (Exception ex)
            {
                string funcName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", ex.ToString()), funcName);
            }
        }

        /// <summary>
        /// Return codes: -3 when no adapters were enumerated; 0 for exactly one adapter, whose IPv4
        /// values overwrite all three arguments whatever was selected; 1 when the selected address
        /// matched, with mask and gateway set; -4 when no adapter has the selected address; 1 with
        /// all three set to null when there are several adapters and none is selected; -1 on an
        /// exception.
        /// </summary>
        public int GetNetworkInfo(ref IPAddress ipAddrIP, ref IPAddress ipAddrSubnetMask, ref IPAddress ipAddrGateway)
        {
            int ret = -1;

            try
            {
                IPAddress selectIpAddr = null;
                bool isEqual = false;

                // 選択対象の変更
                selectIpAddr = ipAddrIP;
                // The counts cover every enumerated adapter, including the loopback and tunnel
                // ones that GetAdapterList leaves out; example: one Ethernet adapter plus loopback
                // counts as 2 and goes to the selection branches.
                if (networkIpInfoList.Count() == 0)
                {
                    ret = -3;
                }
                else if (networkIpInfoList.Count() == 1)
                {
                    // 一つの場合
                    ipAddrIP = networkIpInfoList[0].IpV4.IpAddr;
                    // If that single adapter has no IPv4 entry, its IpV4 is null, the first access
                    // throws, and the catch leaves the result at -1.
                    ipAddrSubnetMask = networkIpInfoList[0].IpV4.SubnetMask;
                    ipAddrGateway = networkIpInfoList[0].IpV4.Gateway;
                    ret = 0;
                }
                else if (selectIpAddr != null)
                {
                    // アダプタを選択している場合
                    isEqual = false;
                    foreach (var networkInfo in networkIpInfoList)
                    {
                        // IPAddress.Equals compares address values, so a separately created
                        // IPAddress with the same address still matches.
                        if (networkInfo.IpV4 != null && selectIpAddr.Equals(networkInfo.IpV4.IpAddr))
                        {
                            ipAddrSubnetMask = networkInfo.IpV4.SubnetMask;
                            ipAddrGateway = networkInfo.IpV4.Gateway;
                            ret = 1;
                            isEqual = true;
                            break;
                        }
                    }
                    if (!isEqual)
                    {
                        // 選択したIpAddressないっぽい
                        ret = -4;
                    }
                }
                else
                {
                    ipAddrIP = null;
                    ipAddrSubnetMask = null;
                    ipAddrGateway = null;
                    ret = 1;
                }
            }
            catch (Exception ex)
            {
                string funcName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", ex.ToString()), funcName);
            }

            return ret;
        }

        /// <summary>
        /// Builds a new list from the current snapshot without the Unknown, Loopback and Tunnel
        /// types; the entries are the same objects the manager holds, so changes to them show in
        /// later GetNetworkInfo calls.
        /// </summary>
        public List<NetworkAdapterInfo> GetAdapterList()
        {
            List<NetworkAdapterInfo> list = new List<NetworkAdapterInfo>();

            try
            {
                foreach (var networkInfo in this.networkIpInfoList)
                {
                    switch (networkInfo.Type)
                    {
                        case NetworkInterfaceType.Unknown:
                        case NetworkInterfaceType.Loopback:
                        case NetworkInterfaceType.Tunnel:
                            break;
                        default:
                            list.Add(networkInfo);
                            break;
                    }
                }
            }
            catch
            {
            }

            return list;
        }

    }
}
