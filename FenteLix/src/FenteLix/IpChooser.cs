/*
 * Picks a private IPv4 address for the hotspot interface that does not collide with subnets
 * already present on the machine's other interfaces. All state lives in the static ipInformation:
 * the cached last-used address, a blacklist that nothing here prunes, and an avoided list
 * refreshed from the live interfaces on each rescan. GetUseableIp scans the interfaces, records
 * their subnets through AddIpToAvoidedList, then probes candidate addresses with CheckIp against
 * both lists. SetIpInformation swaps in supplied state and drops duplicate ranges, saving only if
 * it removed any.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Ixledor.Library;
using log4net;

namespace FenteLix
{
    public class IpChooser
    {
        /// <summary>
        /// A range is an ip plus a mask, and an address falls inside it when the address and ip,
        /// each ANDed with the mask, are equal. lastSeen lets GetUseableIp decide whether the
        /// oldest avoided range may be dropped.
        /// </summary>
        public class AvoidedIPRange
        {
            public AvoidedIPRange(uint ip, uint mask)
            {
                this.ip       = ip;
                this.mask     = mask;
                this.lastSeen = DateTime.Now;
            }
            public AvoidedIPRange(string ip, string mask)
                : this(IpFunctions.IpStringToUlong(ip), IpFunctions.IpStringToUlong(mask))
            { }
            public AvoidedIPRange()
                : this(0, 0)
            { }
            public uint ip;
            public uint mask;
            public DateTime lastSeen;

            /// <summary>
            /// Only ip and mask are compared, not lastSeen, so List.Contains and RemoveAll treat a
            /// range seen again as the same entry.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is AvoidedIPRange))
                    return false;
                AvoidedIPRange other = obj as AvoidedIPRange;
                return other.ip == ip && other.mask == mask;
            }

            public override int GetHashCode()
            {
                return (int)(ip & mask);
            }
        }
        public class IpInformation
        {
            public string lastUsedIp;
            public List<AvoidedIPRange> avoidedIps;
            public List<AvoidedIPRange> blackListedIps;

            public IpInformation()
            {
                lastUsedIp      = String.Empty;
                avoidedIps      = new List<AvoidedIPRange>();
                blackListedIps  = new List<AvoidedIPRange>();
                blackListedIps.Add(new AvoidedIPRange("127.0.0.0", "255.255.0.0"));
                blackListedIps.Add(new AvoidedIPRange("169.254.0.0", "255.255.0.0"));
            }
        }
        /// <summary>
        /// Process-wide state read and changed by every static method here; SetIpInformation
        /// replaces it wholesale.
        /// </summary>
        private static IpInformation ipInformation = new IpInformation();
        protected static readonly ILog log = LogManager.GetLogger(typeof(IpChooser));                                                     

        public static void SetIpInformation(IpInformation newipInformation)
        {
            // The instance is kept by reference, so later changes to its lists and lastUsedIp are
            // visible to whoever supplied it. cleanUpInformation reads both lists, so they must be
            // non-null.
            ipInformation = newipInformation;
            cleanUpInformation();
        }

        /// <summary>
        /// Keeps the first occurrence of each range by Equals, so [A, B, A'] with A' equal to A
        /// becomes [A, B]. A list is replaced, and SaveFile.Save called, only when a duplicate was
        /// found.
        /// </summary>
        private static void cleanUpInformation() 
        {
            bool changed = false;
            bool duplicatesFound = false;
            var cleanedUp = new List<AvoidedIPRange>();
            foreach (var range in ipInformation.avoidedIps)
            {
                if (!cleanedUp.Contains(range))
                    cleanedUp.Add(range);
                else 
                    duplicatesFound = true;
            }
            if (duplicatesFound)
            {
                ipInformation.avoidedIps = cleanedUp;
                changed = true;
            }

            duplicatesFound = false;
            cleanedUp = new List<AvoidedIPRange>();
            foreach (var range in ipInformation.blackListedIps)
            {
                if (!cleanedUp.Contains(range))
                    cleanedUp.Add(range);
                else
                    duplicatesFound = true;
            }
            if (duplicatesFound)
            {
                ipInformation.blackListedIps = cleanedUp;
                changed = true;
            }

            if (changed)
                SaveFile.Save();
        }
        

        public static IpInformation GetIpInformation()
        {
            return ipInformation;
        }

        public static string GetUseableIp() 
        {
            return GetUseableIp(false);
        }

        /// <summary>
        /// With recheck false and a cached address, this returns at once without touching the
        /// network. Otherwise it rescans, keeps the cached address if CheckIp still accepts it, and
        /// else tries 172.26.x.1, then 172.16-31.0.1, then 192.168.x.1, each from a random start.
        /// On total failure the cache is cleared and an empty string returned.
        /// </summary>
        public static string GetUseableIp(bool recheck)
        {
            if (!recheck && !String.IsNullOrEmpty(ipInformation.lastUsedIp))
                return ipInformation.lastUsedIp;
            // Taken before the scan, so every range re-added by this scan is stamped no earlier
            // than this value.
            DateTime checkedAt = DateTime.Now;
            try 
            {
                // get the hotspot interface
                // so we don't reuse its address.
                string hotspotId = AdapterGuidProvider.GetHotspotInterfaceGuid();
                foreach (NetworkInterface iface in NetworkInterface.GetAllNetworkInterfaces()) 
                {
                    // The hotspot's own addresses are skipped; otherwise the address it already
                    // holds would be avoided and could never be kept.
                    if (!Comparators.CompareGuidStrings(hotspotId, iface.Id)) 
                    {
                        foreach (UnicastIPAddressInformation ip in iface.GetIPProperties().UnicastAddresses) 
                        {
                            try 
                            {
                                // exclude ipv6 until the protocol is supported.
                                if (ip.Address.AddressFamily == AddressFamily.InterNetwork) 
                                {
                                    // ok, so this can be null under some winsock corruptions
                                    IPAddress mask = ip.IPv4Mask;
                                    if (mask == null)
                                        mask = IPAddress.Parse("255.255.0.0");

                                    uint current   = IpFunctions.IpStringToUlong(ip.Address.ToString());
                                    uint maskAsInt = IpFunctions.IpStringToUlong(mask.ToString());

                                    // really we only support ten, 172, and 192.  We ignore the rest    
                                    if ((current & 0xF0FF) == 0x10ac || (current & 0xFFFF) == 0xa8c0 || (current & 0xFF) == 0xa)
                                    {
                                        AddIpToAvoidedList(current & maskAsInt, maskAsInt);
                                    }
                                }
                            }
                            catch (Exception e) 
                            {
                                log.Error("Problem parsing address.", e);
                            }
                        }
                    }
                }
            } 
            catch (Exception e) 
            {
                log.Error("Problem parsing address.", e);
            }
            // Keeping the previous address while it is still free avoids moving the hotspot to a
            // new address on every recheck.
            if (!String.IsNullOrEmpty(ipInformation.lastUsedIp) &&
                CheckIp(IpFunctions.IpStringToUlong(ipInformation.lastUsedIp)))
                return ipInformation.lastUsedIp;
            Random random = new Random();
            int segment = random.Next(0, 254);
            for (int i = 0; i <= 254; i++)
            {
                string candidateIp = "172.26." + ((i + segment) % 255) + ".1";
                if (CheckIp(IpFunctions.IpStringToUlong(candidateIp)))
                {
                    ipInformation.lastUsedIp = candidateIp;
                    return ipInformation.lastUsedIp;
                }
            }
            // eh, we didn't find anything.  lets try the other subs
            int subnet = random.Next(0, 15);
            for (int i = 0; i <= 15; i++)
            {
                string candidateIp = "172." + (16 + ((i + subnet) % 16)) + ".0.1";
                if (CheckIp(IpFunctions.IpStringToUlong(candidateIp)))
                {
                    ipInformation.lastUsedIp = candidateIp;
                    return ipInformation.lastUsedIp;
                }
            }
            // try 192 while we're at it.
            int subnet192 = random.Next(0, 254);
            for (int i = 0; i <= 254; i++)
            {
                string candidateIp = "192.168." + ((i + subnet192) % 255) + ".1";
                if (CheckIp(IpFunctions.IpStringToUlong(candidateIp)))
                {
                    ipInformation.lastUsedIp = candidateIp;
                    return ipInformation.lastUsedIp;
                }
            }
            // no more available, try removing some old ip's from the avoidance list.
            if (ipInformation.avoidedIps.Count > 0)
            {
                // List folks off the end of the avoided ips.
                AvoidedIPRange oldestRange = ipInformation.avoidedIps[ipInformation.avoidedIps.Count - 1];
                // AddIpToAvoidedList inserts at the front, so the last range is the one seen
                // longest ago. It is dropped only if stamped before checkedAt; the recursive call
                // rescans and re-stamps ranges still on an interface, so recursion stops once the
                // tail is one of those.
                if (oldestRange.lastSeen.CompareTo(checkedAt) < 0)
                {
                    ipInformation.avoidedIps.RemoveAt(ipInformation.avoidedIps.Count - 1);
                    return GetUseableIp(true);
                }
            }
            // Clearing the cache makes the next plain GetUseableIp call search again rather than
            // return an address that was rejected.
            EventLog.LogError(3472904195u);
            EventLog.LogError("hotspot panel");
            ipInformation.lastUsedIp = String.Empty;
            return ipInformation.lastUsedIp;
        }

        private static bool CheckIp(uint checkThis)
        {
            try
            {
                log.Debug("Checking IP: " + IpFunctions.UlongToIpString(checkThis));
                // has the user specifically said not to use this ip?
                bool blackListed = false;
                foreach (AvoidedIPRange range in ipInformation.blackListedIps)
                {
                    if ((checkThis & range.mask) == (range.ip & range.mask) )
                    {
                        log.Debug("Blacklisted: " + IpFunctions.UlongToIpString(range.ip));
                        blackListed = true;
                        break;
                    }
                }
                if (!blackListed)
                {
                    foreach (AvoidedIPRange range in ipInformation.avoidedIps)
                    {
                        if ((checkThis & range.mask) == (range.ip & range.mask))
                        {
                            log.Debug("Avoided: " + IpFunctions.UlongToIpString(range.ip));
                            blackListed = true;
                            break;
                        }
                    }
                }
                return !blackListed;
            }
            catch (Exception e)
            {
                log.Error("Exception occured checking Ip: " + checkThis, e);
                return false;
            }
        }

        /// <summary>
        /// Removing any equal range before inserting at index 0 keeps one entry per range, newest
        /// first; the constructor stamps the current time, so a repeated sighting refreshes its
        /// age.
        /// </summary>
        private static void AddIpToAvoidedList(uint ip, uint mask)
        {
            AvoidedIPRange newRange = new AvoidedIPRange();
            newRange.ip = ip;
            newRange.mask = mask;
            ipInformation.avoidedIps.RemoveAll(delegate (AvoidedIPRange current) {
                return current.Equals(newRange);
            });
            ipInformation.avoidedIps.Insert(0, newRange);
        }

    }
}
