using System;
using System.Collections.Generic;
using Ixledor.Branding;
using Ixledor.Library;

namespace FenteLix
{
    /// <summary>
    /// The clients the hotspot has seen, by MAC; saved with the settings.
    /// </summary>
    public static class ClientRegistry
    {
        private static List<IxledorNOWClientData> clients = new List<IxledorNOWClientData>();

        public static void InitMobileSharingData(List<IxledorNOWClientData> list)
        {
            clients = list;
        }

        public static List<IxledorNOWClientData> GetMobileSharingData()
        {
            return clients;
        }

        /// <summary>
        /// The client with this MAC, or every client when mac is null.
        /// </summary>
        public static List<IxledorNOWClientData> Select(string mac)
        {
            return clients.FindAll(c => mac == null || String.Equals(c.MacString, mac, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Clients named in the DHCP leases ("MAC IP hostname") are connected, new ones with the
        /// default rights; the others are disconnected. Returns how many are connected.
        /// </summary>
        public static int Refresh(List<string[]> leases)
        {
            DateTime now = DateTime.Now;
            foreach (IxledorNOWClientData client in clients)
            {
                if (client.state == ClientState.Connected && !leases.Exists(l => String.Equals(l[0], client.MacString, StringComparison.OrdinalIgnoreCase)))
                {
                    client.state = ClientState.Disconnected;
                    client.secondsConnected += (ulong)(now - client.dateconnected).TotalSeconds;
                }
            }
            foreach (string[] lease in leases)
            {
                List<IxledorNOWClientData> known = Select(lease[0]);
                IxledorNOWClientData client = known.Count > 0 ? known[0] : null;
                if (client == null)
                {
                    client = new IxledorNOWClientData();
                    client.MacString = lease[0];
                    client.datefirstseen = now;
                    client.accessRights.Internet = IxledorNOWService.DefaultClientAccessRights.Internet;
                    client.accessRights.Local = IxledorNOWService.DefaultClientAccessRights.Local;
                    clients.Add(client);
                }
                client.IP = lease[1];
                if (lease.Length > 2)
                    client.hostname = lease[2];
                if (client.state != ClientState.Connected)
                {
                    client.state = ClientState.Connected;
                    client.dateconnected = now;
                    client.totalConnections++;
                }
            }
            return clients.FindAll(c => c.state == ClientState.Connected).Count;
        }

        /// <summary>
        /// Replaces the stored client of the same MAC, or adds it.
        /// </summary>
        public static void Update(IxledorNOWClientData client)
        {
            Remove(client.MacString);
            clients.Add(client);
        }

        public static void Remove(string mac)
        {
            clients.RemoveAll(c => String.Equals(c.MacString, mac, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ConnectionPausing
    {
        public static readonly ConnectionPausing Instance = new ConnectionPausing();
        private PausePolicy policy = PausePolicy.NEVER;

        public void SetPausePolicy(PausePolicy policy)
        {
            this.policy = policy;
        }

        public PausePolicy GetPausePolicy()
        {
            return policy;
        }
    }

    /// <summary>
    /// The machine is idle once every user session that reported is idle; subscribers hear of
    /// each change.
    /// </summary>
    public class IdleMonitor
    {
        public delegate void LoadHandler(bool idle);
        private static LoadHandler handlers;
        private static Dictionary<string, bool> users = new Dictionary<string, bool>();
        private static bool idle;

        public static void Subscribe(LoadHandler handler)
        {
            handlers += handler;
        }

        public static void SetIdle(string user, bool isIdle)
        {
            users[user] = isIdle;
            bool allIdle = !users.ContainsValue(false);
            if (allIdle == idle)
                return;
            idle = allIdle;
            if (handlers != null)
                handlers(idle);
        }
    }

    /// <summary>
    /// Tells the dialer plugin of the internet adapter of idle and client changes; IDialerPlugin
    /// has no hooks for them, so they go to the log under the plugin's name.
    /// </summary>
    public static class DialerPluginProxy
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DialerPluginProxy));

        public static void OnIdle(bool idle)
        {
            Notify("idle=" + idle);
        }

        public static void OnClientConnect(int count)
        {
            Notify("clients=" + count);
        }

        private static void Notify(string text)
        {
            foreach (InterfaceData iface in IxledorNOWService.GetIxledorState().interfaceList)
            {
                if (iface.dialerPlugin != null && Comparators.CompareGuidStrings(iface.Guid, IxledorNOWService.GetSettings().internetGuid))
                    log.Debug("Dialer plugin " + iface.dialerPlugin.Name + ": " + text);
            }
        }
    }

    public class AppDefaults
    {
        private static Theme theme = new Theme();
        private static AppDefaults instance = new AppDefaults();
        public string DefaultSsid = theme.NameShort + theme.SsidExtension;

        public static AppDefaults GetInstance()
        {
            return instance;
        }

        public static Theme GetTheme()
        {
            return theme;
        }
    }

    public static class AppFlags
    {
        public static bool DEBUG = false;
    }

    /// <summary>
    /// Each error is reported as its code, then its text; it goes to the log and the last one is
    /// kept for the result of the action that raised it.
    /// </summary>
    public static class EventLog
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(EventLog));
        private static Ixledor.Errors last;

        public static void LogError(uint code) { Report(code); }
        public static void LogError(string text) { Report(text); }
        public static void ReportError(uint code) { Report(code); }
        public static void ReportError(string text) { Report(text); }

        public static void Report(uint code)
        {
            last = new Ixledor.Errors();
            last.errorCode = code;
        }

        public static void Report(string text)
        {
            if (last == null)
                last = new Ixledor.Errors();
            last.errorText = text;
            log.Error(last.errorCode + ": " + text);
        }

        public static Ixledor.Errors TakeLastError()
        {
            Ixledor.Errors error = last;
            last = null;
            return error;
        }
    }

    /// <summary>
    /// An IPv4 address as a number whose lowest byte is the first part, as the address lies in
    /// memory (IpChooser's masks rely on it).
    /// </summary>
    public static class IpFunctions
    {
        public static uint IpStringToUlong(string ip)
        {
            byte[] parts = System.Net.IPAddress.Parse(ip).GetAddressBytes();
            return (uint)(parts[0] | parts[1] << 8 | parts[2] << 16 | parts[3] << 24);
        }

        public static string UlongToIpString(uint ip)
        {
            return new System.Net.IPAddress(ip).ToString();
        }
    }

    public static class AdapterGuidProvider
    {
        /// <summary>
        /// An access point runs on the hosted network's virtual adapter (Windows 7 and later);
        /// other modes share the adapter chosen in the settings.
        /// </summary>
        public static string GetHotspotInterfaceGuid()
        {
            HotspotSettings settings = IxledorNOWService.GetSettings();
            if (settings.currentAPMode != null && settings.currentAPMode.mode == SharingType.AP && OS.IsAtLeastWin7())
                return HostedNetwork.GetVirtualAdapterGuid();
            return settings.currentAPGuid;
        }
    }

    public static class SharingAdapter
    {
        /// <summary>
        /// The private side of the NAT is the hotspot's adapter.
        /// </summary>
        public static string GetPrivateAdapter()
        {
            return AdapterGuidProvider.GetHotspotInterfaceGuid();
        }
    }

    /// <summary>
    /// The service's hidden strings: each id stands for its own text.
    /// </summary>
    public static class Strings
    {
        public static string Get(int id)
        {
            return id.ToString();
        }
    }
}
