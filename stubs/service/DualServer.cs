// Stand-in for the DHCP/DNS server program (FenteLix.DualServer, DUALSERVER_EXE): keeps the NX-domain settings it
// is given and, while started, reads its lease table: the text file leases.txt in the cache folder, "MAC IP hostname" a line.
using System;
using System.Collections.Generic;
using System.IO;
using Ixledor.Library;

namespace FenteLix
{
    public static class DualServer
    {
        public const string DUALSERVER_EXE = "DualServer.exe";
        public const int DUALSERVER_OFFSET = 1000;
        private static NxDomainState nxDomain = NxDomainState.ON;
        private static string nxDomainIP;
        private static bool running;

        public static void SetNxDomainHandling(NxDomainState state) { nxDomain = state; }
        public static NxDomainState GetNxDomainHandling() { return nxDomain; }
        public static void SetNxDomainIP(string ip) { nxDomainIP = ip; }
        public static string GetNxDomainIP() { return nxDomainIP; }
        public static void Start() { running = true; }
        public static void Stop() { running = false; }

        /// <summary>
        /// The leases as { MAC, IP[, hostname] }; none while the server is stopped.
        /// </summary>
        public static List<string[]> GetLeases()
        {
            List<string[]> leases = new List<string[]>();
            string file = Directories.Cache + "leases.txt";
            if (running && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length >= 2)
                        leases.Add(parts);
                }
            }
            return leases;
        }
    }
}
