/*
 * Exposes hotspot control to the UI as a WCF service, and every call works on process-wide static
 * state: the settings and adapter list in state, the sharing status, the last ActionResult and
 * cached counters. Start runs the plugin, IP and NAT startup steps in order, then adds firewall
 * rules and starts DualServer. Stop runs the matching teardown steps, and Reload chains Stop and
 * Start. Nearly every setter ends with SaveFile.Save, so the saved file follows each change.
 * Adapter rescans and client queries compare fresh values with cached ones and raise the static
 * events only when something changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceModel;
using Ixledor.Plugin.Settings;

namespace FenteLix
{
    /// <summary>
    /// The operations the UI calls; same name and operations as the client's IxledorWCF, so the
    /// actions are http://tempuri.org/IxledorWCF/...
    /// </summary>
    [ServiceContract]
    public interface IxledorWCF
    {
        /// <summary>
        /// Returns the cached result of the latest Start, Stop or Reload without doing anything
        /// else.
        /// </summary>
        [OperationContract] ActionResult GetLastResult();
        [OperationContract] void GetDumpLog(string directory);
        [OperationContract] ActionResult Start();
        [OperationContract] ActionResult StartWith(HotspotSettings options);
        [OperationContract] IxledorInfo GetInfo();
        [OperationContract] ActionResult Stop();
        [OperationContract] ActionResult Reload();
        [OperationContract] ActionResult ReloadWith(HotspotSettings options);
        [OperationContract] bool GetRunning();
        [OperationContract] SharingStatus GetStatus();
        [OperationContract] void SetReporterBrowser(string browser);
        [OperationContract] void ReportUIEvent(string section, string feature, string action);
        [OperationContract] void ReportUIEventValue(string section, string feature, string action, int value);
        [OperationContract] void SetDoNotTrack(bool doNotTrack);
        [OperationContract] bool GetDoNotTrack();
        [OperationContract] void RemoveClientData(IxledorNOWClientData c);
        [OperationContract] void UpdateClientData(IxledorNOWClientData c);
        [OperationContract] IxledorState GetState();
        [OperationContract] bool IsOnVPN();
        [OperationContract] void SetUseUPnPServer(bool use);
        [OperationContract] void SetUPnPForwarding(bool use);
        [OperationContract] void SetPowerManagement(PowerManagementState power);
        [OperationContract] void SetPausePolicy(PausePolicy policy);
        [OperationContract] void SetNxDomainHandling(NxDomainState state);
        [OperationContract] bool GetUPnPServer();
        [OperationContract] PowerManagementState GetPowerManagement();
        [OperationContract] PausePolicy GetPausePolicy();
        [OperationContract] NxDomainState GetNxDomainHandling();
        [OperationContract] bool GetUPnPForwarding();
        [OperationContract] bool IsUPnPServerRunning();
        [OperationContract] bool HaveUPnPForwardingServer();
        [OperationContract] bool IsNatting();
        [OperationContract] WinPkLib.NAT.InterfaceData GetNATConfigUpstream();
        [OperationContract] WinPkLib.NAT.InterfaceData GetNATConfigDownstream();
        [OperationContract] void SetClientAccessInternet(IxledorNOWClientData c, bool allow);
        [OperationContract] void SetClientAccessLocal(IxledorNOWClientData c, bool allow);
        [OperationContract] IxledorNOWClientData[] GetClients();
        [OperationContract] HotspotSettings[] GetClonableNetworks();
        [OperationContract] PluginSetting GetPluginSetting(string plugin, string setting);
        [OperationContract] void SetPluginSetting(string plugin, PluginSetting setting);
        [OperationContract] void NotifyIdleState(string userGuid, bool isIdle);
        [OperationContract] ClientAccessRights GetDefaultClientAccessRights();
        [OperationContract] void SetDefaultClientAccessRights(ClientAccessRights car);
        [OperationContract] void SetClientAccessInternetAll(bool allow);
        [OperationContract] void SetClientAccessLocalAll(bool allow);
        [OperationContract] void SetDefaultClientAccessRightsRecursive(ClientAccessRights car);
    }

    /// <summary>
    /// The hotspot service. One instance answers the calls one at a time; the state is static so
    /// SaveFile, the plugins and InterfaceDiscovery reach it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
    public class IxledorNOWService : IxledorWCF
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(IxledorNOWService));

        public delegate void ClientCountHandler(int count);
        public delegate void InternetStatusHandler(bool hasInternet);
        /// <summary>
        /// Static, so subscribers hear about changes from any caller; the events are raised on the
        /// calling thread, inside the operation that detected the change.
        /// </summary>
        public static event ClientCountHandler ConnectedClientCountChange;
        public static event InternetStatusHandler HasInternetChange;

        /// <summary>
        /// Held only in this field; SetPowerManagement stores it and saves, and GetPowerManagement
        /// reads it back.
        /// </summary>
        public static PowerManagementState powerManagementState;
        /// <summary>
        /// Starts with Internet and Local both true, taken from AdvancedOptions' defaults; the
        /// setters replace it by reference.
        /// </summary>
        public static ClientAccessRights DefaultClientAccessRights = new AdvancedOptions().defaultAccessRights;

        private static IxledorState state = new IxledorState();
        private static SharingStatus status = SharingStatus.Disabled;
        private static ActionResult lastResult = new ActionResult();
        /// <summary>
        /// Client count from the latest GetClients; it starts at 0, so the first call that finds
        /// any client raises ConnectedClientCountChange.
        /// </summary>
        private static int connectedClients;
        /// <summary>
        /// Result of the latest adapter scan; it starts false, so the first scan raises
        /// HasInternetChange only if some adapter has internet.
        /// </summary>
        private static bool hasInternet;
        /// <summary>
        /// Not saved anywhere; it is false when the process starts, so UI events are logged until a
        /// client turns it on.
        /// </summary>
        private static bool doNotTrack;

        public static IxledorState GetIxledorState()
        {
            return state;
        }

        /// <summary>
        /// Static accessor that returns the cached state without rescanning adapters; the WCF
        /// operation of the same name is the explicit implementation further down, and that one
        /// rescans.
        /// </summary>
        public static IxledorState GetState()
        {
            return GetIxledorState();
        }

        /// <summary>
        /// Returns the live settings object, so any change the caller makes to it changes the
        /// service's settings directly.
        /// </summary>
        public static HotspotSettings GetSettings()
        {
            return state.data;
        }

        /// <summary>
        /// Rereads the adapters and tells the plugins when the machine's internet comes or goes.
        /// </summary>
        private static InterfaceData[] RefreshInterfaces()
        {
            // Each call replaces the array, so callers holding the old array keep the old
            // snapshot.
            state.interfaceList = InterfaceDiscovery.GetConnectionInterfaces();
            // One adapter with hasInternet is enough for the whole machine to count as online.
            bool internet = Array.Exists(state.interfaceList, i => i.hasInternet);
            if (internet != hasInternet)
            {
                hasInternet = internet;
                if (HasInternetChange != null)
                    HasInternetChange(internet);
            }
            return state.interfaceList;
        }

        /// <summary>
        /// Builds a fresh result from the current status and from whatever TakeLastError returns,
        /// then caches it for GetLastResult; call it only after status holds its final value.
        /// </summary>
        private static ActionResult Result(bool success)
        {
            lastResult = new ActionResult();
            lastResult.success = success;
            lastResult.status = status;
            lastResult.error = EventLog.TakeLastError();
            return lastResult;
        }

        #region Sharing lifecycle
        public ActionResult Start()
        {
            log.Info("Starting sharing on " + state.data.currentAPGuid);
            // The return value is dropped here; Result calls it again at the end to fill this
            // call's error field.
            EventLog.TakeLastError();
            status = SharingStatus.Starting;
            // Rescans adapters so that state.interfaceList and the internet flag are current when
            // the startup steps run.
            RefreshInterfaces();
            // && stops at the first step that returns false; for example, if SetupIPScheme fails,
            // StartNat and PostStartup never run and ok is false.
            bool ok = ShareablePluginProxy.PreStartup() && IpServices.SetupIPScheme() && InterfaceDiscovery.StartNat() && ShareablePluginProxy.PostStartup();
            if (ok)
            {
                // Firewall rules are added and the server is started only when all four steps
                // succeeded.
                foreach (gma.Windows.Firewall.Rule rule in new FirewallRuleCollection())
                    gma.Windows.Firewall.FirewallManager.Add(rule);
                DualServer.Start();
            }
            status = ok ? SharingStatus.Enabled : SharingStatus.Disabled;
            // Saves whether sharing is meant to run, so a failed start saves false.
            state.data.ConfiguredToRun = ok;
            SaveFile.Save();
            return Result(ok);
        }

        public ActionResult StartWith(HotspotSettings options)
        {
            // Replaces the whole settings object rather than single fields, then starts with it.
            state.data = options;
            return Start();
        }

        public ActionResult Stop()
        {
            log.Info("Stopping sharing");
            EventLog.TakeLastError();
            // The status stays Stopping while the teardown runs and always ends Disabled, whatever
            // the outcome.
            status = SharingStatus.Stopping;
            RefreshInterfaces();
            bool ok = ShareablePluginProxy.PreShutdown();
            // The server stops and the firewall rules are removed before NAT and the IP scheme are
            // torn down.
            DualServer.Stop();
            // Rules are removed by Name, with the names read from a fresh FirewallRuleCollection,
            // so it must yield the same rule names that Start added.
            foreach (gma.Windows.Firewall.Rule rule in new FirewallRuleCollection())
                gma.Windows.Firewall.FirewallManager.Remove(rule.Name);
            // The single & runs every teardown step even after one fails; ok ends false if any
            // step returns false.
            ok &= InterfaceDiscovery.StopNat() & IpServices.TeardownIPScheme() & ShareablePluginProxy.PostShutdown();
            status = SharingStatus.Disabled;
            state.data.ConfiguredToRun = false;
            SaveFile.Save();
            return Result(ok);
        }

        /// <summary>
        /// Restarts sharing with the current settings when it runs; otherwise only saves them.
        /// </summary>
        public ActionResult Reload()
        {
            // Only Enabled counts as running; when the status is Starting, Stopping or Disabled,
            // the call only saves and reports success.
            if (status != SharingStatus.Enabled)
            {
                SaveFile.Save();
                return Result(true);
            }
            // Stop's result is dropped; the caller gets Start's result, which also replaces
            // lastResult.
            Stop();
            return Start();
        }

        public ActionResult ReloadWith(HotspotSettings options)
        {
            state.data = options;
            return Reload();
        }

        public bool GetRunning()
        {
            return status == SharingStatus.Enabled;
        }

        public SharingStatus GetStatus()
        {
            return status;
        }

        public ActionResult GetLastResult()
        {
            return lastResult;
        }

        IxledorState IxledorWCF.GetState()
        {
            // Rescans adapters before answering, which can raise HasInternetChange; the static
            // GetState does not rescan.
            RefreshInterfaces();
            return state;
        }

        public IxledorInfo GetInfo()
        {
            IxledorInfo info = new IxledorInfo();
            // Version of the assembly holding this class, as text from Version.ToString.
            info.version = typeof(IxledorNOWService).Assembly.GetName().Version.ToString();
            info.data = state.data;
            // Rescans adapters as well, so the returned list is fresh and HasInternetChange may
            // fire.
            info.interfaceList = RefreshInterfaces();
            return info;
        }
        #endregion

        #region Advanced settings
        /// <summary>
        /// Each setter here changes the live component and then saves the file; the getters read
        /// back from the component, not from the file.
        /// </summary>
        public void SetUseUPnPServer(bool use) { WinPkLib.NAT.SetUPnPServer(use); SaveFile.Save(); }
        public void SetUPnPForwarding(bool use) { WinPkLib.NAT.SetUPnPForwarding(use); SaveFile.Save(); }
        public void SetPowerManagement(PowerManagementState power) { powerManagementState = power; SaveFile.Save(); }
        public void SetPausePolicy(PausePolicy policy) { ConnectionPausing.Instance.SetPausePolicy(policy); SaveFile.Save(); }
        public void SetNxDomainHandling(NxDomainState nxState) { DualServer.SetNxDomainHandling(nxState); SaveFile.Save(); }
        public bool GetUPnPServer() { return WinPkLib.NAT.GetUPnPServer(); }
        public bool GetUPnPForwarding() { return WinPkLib.NAT.GetUPnPForwarding(); }
        public PowerManagementState GetPowerManagement() { return powerManagementState; }
        public PausePolicy GetPausePolicy() { return ConnectionPausing.Instance.GetPausePolicy(); }
        public NxDomainState GetNxDomainHandling() { return DualServer.GetNxDomainHandling(); }
        public bool IsUPnPServerRunning() { return WinPkLib.NAT.IsUPnPServerRunning(); }
        public bool HaveUPnPForwardingServer() { return WinPkLib.NAT.HaveUPnPForwardingServer(); }
        public bool IsNatting() { return WinPkLib.NAT.IsRunning(); }
        public WinPkLib.NAT.InterfaceData GetNATConfigUpstream() { return WinPkLib.NAT.GetUpstream(); }
        public WinPkLib.NAT.InterfaceData GetNATConfigDownstream() { return WinPkLib.NAT.GetDownstream(); }
        #endregion

        #region Clients
        public IxledorNOWClientData[] GetClients()
        {
            // Refresh receives the current leases and returns the client count that is compared
            // below.
            int count = ClientRegistry.Refresh(DualServer.GetLeases());
            // Saves and raises the event only when the count differs from the previous call; for
            // example, 2 followed by 2 does nothing, while 2 followed by 3 saves and reports 3.
            if (count != connectedClients)
            {
                connectedClients = count;
                SaveFile.Save();
                if (ConnectedClientCountChange != null)
                    ConnectedClientCountChange(count);
            }
            return ClientRegistry.GetMobileSharingData().ToArray();
        }

        public void UpdateClientData(IxledorNOWClientData c) { ClientRegistry.Update(c); SaveFile.Save(); }
        /// <summary>
        /// Clients are found by MacString, so it is the only field of c that is used.
        /// </summary>
        public void RemoveClientData(IxledorNOWClientData c) { ClientRegistry.Remove(c.MacString); SaveFile.Save(); }
        /// <summary>
        /// A null right is left unchanged by SetAccess, and a null mac applies the change to every
        /// client.
        /// </summary>
        public void SetClientAccessInternet(IxledorNOWClientData c, bool allow) { SetAccess(c.MacString, allow, null); }
        public void SetClientAccessLocal(IxledorNOWClientData c, bool allow) { SetAccess(c.MacString, null, allow); }
        public void SetClientAccessInternetAll(bool allow) { SetAccess(null, allow, null); }
        public void SetClientAccessLocalAll(bool allow) { SetAccess(null, null, allow); }
        public ClientAccessRights GetDefaultClientAccessRights() { return DefaultClientAccessRights; }
        public void SetDefaultClientAccessRights(ClientAccessRights car) { DefaultClientAccessRights = car; SaveFile.Save(); }

        /// <summary>
        /// There is no explicit save here because SetAccess saves after it applies car's Internet
        /// and Local to every client.
        /// </summary>
        public void SetDefaultClientAccessRightsRecursive(ClientAccessRights car)
        {
            DefaultClientAccessRights = car;
            SetAccess(null, car.Internet, car.Local);
        }

        /// <summary>
        /// Sets the given rights of the client with this MAC, or of every client when mac is null.
        /// </summary>
        private static void SetAccess(string mac, bool? internet, bool? local)
        {
            foreach (IxledorNOWClientData client in ClientRegistry.Select(mac))
            {
                // ?? keeps the current value when the argument is null; for example, internet =
                // false with local = null turns Internet off and leaves Local as it was.
                client.accessRights.Internet = internet ?? client.accessRights.Internet;
                client.accessRights.Local = local ?? client.accessRights.Local;
            }
            SaveFile.Save();
        }
        #endregion

        #region Other
        public HotspotSettings[] GetClonableNetworks()
        {
            List<HotspotSettings> networks = new List<HotspotSettings>();
            // Adds one entry per saved wireless profile on every wireless interface, so an SSID
            // saved on two interfaces appears twice.
            foreach (NativeWifi.WlanClient.WlanInterface wlan in new NativeWifi.WlanClient().Interfaces)
            {
                foreach (string ssid in wlan.GetProfileNames())
                {
                    // Only ssid is set; every other field keeps the HotspotSettings constructor
                    // defaults.
                    HotspotSettings network = new HotspotSettings();
                    network.ssid = ssid;
                    networks.Add(network);
                }
            }
            return networks.ToArray();
        }

        public PluginSetting GetPluginSetting(string plugin, string setting) { return Plugins.GetInstance().GetSetting(plugin, setting); }
        public void SetPluginSetting(string plugin, PluginSetting setting) { Plugins.GetInstance().AddOrUpdateSetting(plugin, setting); }
        public void NotifyIdleState(string userGuid, bool isIdle) { IdleMonitor.SetIdle(userGuid, isIdle); }
        public void SetDoNotTrack(bool doNotTrack) { IxledorNOWService.doNotTrack = doNotTrack; }
        public bool GetDoNotTrack() { return doNotTrack; }
        /// <summary>
        /// Only logs the value.
        /// </summary>
        public void SetReporterBrowser(string browser) { log.Info("Reporter browser: " + browser); }
        /// <summary>
        /// Forwards with value 0, so the same doNotTrack check applies.
        /// </summary>
        public void ReportUIEvent(string section, string feature, string action) { ReportUIEventValue(section, feature, action, 0); }

        public void ReportUIEventValue(string section, string feature, string action, int value)
        {
            // While doNotTrack is set, events are dropped without being logged.
            if (!doNotTrack)
                log.Info("UI event " + section + "/" + feature + "/" + action + " " + value);
        }

        /// <summary>
        /// Copies the service's log files into the directory.
        /// </summary>
        public void GetDumpLog(string directory)
        {
            // Only FileAppender appenders have files to copy; other kinds of appender are skipped.
            foreach (log4net.Appender.IAppender appender in log4net.LogManager.GetRepository().GetAppenders())
            {
                log4net.Appender.FileAppender file = appender as log4net.Appender.FileAppender;
                if (file != null)
                    File.Copy(file.File, Path.Combine(directory, Path.GetFileName(file.File)), true);
            }
        }

        public bool IsOnVPN()
        {
            // Any interface that is up and has the type Ppp or Tunnel counts as a VPN, whatever it
            // routes.
            return Array.Exists(NetworkInterface.GetAllNetworkInterfaces(), n => n.OperationalStatus == OperationalStatus.Up
                && (n.NetworkInterfaceType == NetworkInterfaceType.Ppp || n.NetworkInterfaceType == NetworkInterfaceType.Tunnel));
        }
        #endregion
    }
}
