// Stand-in for the adapter IP configuration helper (FenteLix.Control): keeps the static address the service
// sets on each of this machine's adapters in memory; the machine's real addresses are left alone.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Ixledor.Library;

namespace FenteLix
{
    public static class Control
    {
        private static Dictionary<string, string> addresses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static bool setInterfaceIp(string guid, string ip, string mask)
        {
            if (!Exists(guid))
                return false;
            addresses[guid] = ip;
            return true;
        }

        /// <summary>
        /// A null ip hands the adapter back to DHCP.
        /// </summary>
        public static bool setInterfaceIp(string guid, string ip)
        {
            if (ip != null)
                return setInterfaceIp(guid, ip, "255.255.255.0");
            addresses.Remove(guid ?? String.Empty);
            return Exists(guid);
        }

        public static bool deleteInterfaceIp(string guid, string ip)
        {
            if (!Exists(guid))
                return false;
            if (GetInterfaceIp(guid) == ip)
                addresses.Remove(guid);
            return true;
        }

        public static string GetInterfaceIp(string guid)
        {
            string ip;
            return guid != null && addresses.TryGetValue(guid, out ip) ? ip : null;
        }

        private static bool Exists(string guid)
        {
            return Array.Exists(NetworkInterface.GetAllNetworkInterfaces(), n => Comparators.CompareGuidStrings(n.Id, guid));
        }
    }
}
