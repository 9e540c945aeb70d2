/*
 * Hosts the service's server plugins through one process-wide instance built by the static
 * constructor, which loads saved plugin settings, subscribes to idle, client-count and
 * internet-status events, and then loads plugins. FindPlugins sorts loaded plugins into dialer,
 * start/stop and shareable lists. The plugin-facing methods persist per-plugin settings to
 * PluginSettings.xml, log under the plugin's name, edit NAT firewall entries and set up IPC
 * remoting between the service and plugin code running outside it. The static event handlers
 * forward idle, client-count and internet changes to the dialer and shareable proxies.
 */
using System;
using System.Collections.Generic;
using Ixledor.Plugin;
using Ixledor.Library;
using log4net;
using IxledorPluginSettings = Ixledor.Plugin.Settings;
using Ixledor.Branding;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Runtime.Remoting.Channels;

namespace FenteLix
{
    public class Plugins : IPluginHost, IPluginHostLarge, IServerPluginHost
    {

        #region Initialization
        protected static readonly ILog log;
        /// <summary>
        /// Static field initializers, including the null handler fields, have already run before
        /// this body; log is assigned before the instance is built because FindPlugins logs.
        /// </summary>
        static Plugins()
        {
            log = LogManager.GetLogger(typeof(Plugins));
            pluginHost = new Plugins();
            // Load plugins
            pluginHost.FindPlugins();
        }
        private static Plugins pluginHost;

        private Dictionary<string, IxledorPluginSettings.PluginSettingCollection> pluginSettings;
       
        /// <summary>
        /// The handler delegates are static and created only while still null, so each subscription
        /// uses the same delegate object.
        /// </summary>
        private Plugins()
        {
            // Initialize the plugin host
            
            // Load settings
            LoadPpSettings();

            if (IdleStatusChangeForServicePlugins == null)
                IdleStatusChangeForServicePlugins = new IdleMonitor.LoadHandler(Plugins.PpIdleStatusChange);
            IdleMonitor.Subscribe(IdleStatusChangeForServicePlugins);

            if (ConnectedClientCountChangeForServicePlugins == null)
                ConnectedClientCountChangeForServicePlugins = new IxledorNOWService.ClientCountHandler(Plugins.PpConnectedClientCountChangeForServicePlugins);
            IxledorNOWService.ConnectedClientCountChange += ConnectedClientCountChangeForServicePlugins;

            if (HasInternetChangeForServicePlugins == null)
                HasInternetChangeForServicePlugins = new IxledorNOWService.InternetStatusHandler(Plugins.PpHasInternetChangeForServicePlugins);
            IxledorNOWService.HasInternetChange += HasInternetChangeForServicePlugins;
        }

        /// <summary>
        /// Always the instance built by the static constructor; the constructor is private and
        /// called nowhere else here.
        /// </summary>
        public static Plugins GetInstance()
        {
            return pluginHost;
        }
        #endregion

        /// <summary>
        /// The three public lists hold plugins sorted by interface; the setters replace a list
        /// wholesale, and FindPlugins or ClosePlugins may replace them again later.
        /// </summary>
        private AvailablePlugins availableDialerPlugins = new AvailablePlugins();
        public AvailablePlugins AvailableDialerPlugins
        {
            get { return availableDialerPlugins; }
            set { availableDialerPlugins = value; }
        }

        private AvailablePlugins availableStartStopPlugins = new AvailablePlugins();
        public AvailablePlugins AvailableStartStopPlugins
        {
            get { return availableStartStopPlugins; }
            set { availableStartStopPlugins = value; }
        }

        private AvailablePlugins availableShareablePlugins = new AvailablePlugins();
        public AvailablePlugins AvailableShareablePlugins
        {
            get { return availableShareablePlugins; }
            set { availableShareablePlugins = value; }
        }

        /// <summary>
        /// Every loaded server plugin; the three public lists are drawn from this one, and the
        /// name-based setting methods search it.
        /// </summary>
        private AvailablePlugins AvailableServerPlugins = new AvailablePlugins();

        /// <summary>
        /// Loads every IServerPlugin from the plugins folder. When none are found the existing
        /// lists are left as they were; otherwise all three are rebuilt, and a plugin implementing
        /// several interfaces lands in each matching list.
        /// </summary>
        public void FindPlugins()
        {
            AvailableServerPlugins = PluginLoader.LoadPluginsOfType(this, "plugins", typeof(IServerPlugin));

            if (AvailableServerPlugins == null || AvailableServerPlugins.Count == 0)
            {
                log.Debug("No startstop, dialer, or shareable plugins found.");
                return;
            }

            availableDialerPlugins = new AvailablePlugins();
            availableStartStopPlugins = new AvailablePlugins();
            availableShareablePlugins = new AvailablePlugins();

            // Pull out appropriate plugin types and load in their own lists
            foreach (AvailablePlugin plugin in AvailableServerPlugins)
            {
                // It shouldn't, but could, be both a dialer plugin and a start/stop plugin
                if (plugin.Instance is IDialerPlugin)
                {
                    log.Debug("Found Dialer plugin " + plugin.Instance.Name + " in " + plugin.AssemblyPath);
                    availableDialerPlugins.Add(plugin);
                }

                if (plugin.Instance is IStartStopPlugin)
                {
                    log.Debug("Found StartStop plugin " + plugin.Instance.Name + " in " + plugin.AssemblyPath);
                    availableStartStopPlugins.Add(plugin);
                }

                if (plugin.Instance is IShareablePlugin)
                {
                    log.Debug("Found Shareable plugin " + plugin.Instance.Name + " in " + plugin.AssemblyPath);
                    availableShareablePlugins.Add(plugin);
                }
            }
        }

        /// <summary>
        /// Disposes every loaded plugin and leaves all four lists null; FindPlugins must run again
        /// before the lists or the name-based setting methods are used.
        /// </summary>
        public void ClosePlugins()
        {
            if (AvailableServerPlugins != null)
                ClosePlugins(AvailableServerPlugins);
            AvailableServerPlugins = null;

            availableDialerPlugins = null;
            availableStartStopPlugins = null;
            availableShareablePlugins = null;
        }

        /// <summary>
        /// The is test is false for a null Instance, so only live instances are disposed; every
        /// entry is then cleared and the collection emptied.
        /// </summary>
        public void ClosePlugins(AvailablePlugins colAvailablePlugins)
        {
            // go through and execute a close on all available plugins.
            foreach (AvailablePlugin plugin in colAvailablePlugins)
            {
                if (plugin.Instance is IPlugin)
                {
                    plugin.Instance.Dispose();
                }
                plugin.Instance = null;
            }
            colAvailablePlugins.Clear();
        }

        #region PluginHost interface
        /// <summary>
        /// Load plugin settings from saved state
        /// </summary>
        private void LoadPpSettings()
        {
            // Settings are keyed by plugin GUID string, then by setting name, and must be loaded
            // before any setting method reads pluginSettings.
            pluginSettings = IxledorPluginSettings.Loaders.LoadSettings(Directories.Settings + "PluginSettings.xml");
        }

        /// <summary>
        /// Save current plugin settings to their rightful place
        /// </summary>
        private void SavePpSettings()
        {
            IxledorPluginSettings.Loaders.SaveSettings(Directories.Settings + "PluginSettings.xml", pluginSettings);
        }

        /// <summary>
        /// Initialize the given plugin setting.
        /// If such a setting already exists, it is left untouched.
        /// Since it must initiallize the setting values, it also creates the setting on start, if needed.
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="setting"></param>
        public void InitializeSetting(IPlugin plugin, IxledorPluginSettings.PluginSetting setting)
        {
            // Public callers can only initialize, so a value already saved under that name is
            // kept.
            InitializeSetting(plugin, setting, false);
        }

        /// <summary>
        /// Creates the plugin's collection on first use, then stores the setting unless one with
        /// that name exists and overwrite is false. Example: with overwrite false and a saved
        /// setting named X, a new default for X is ignored. The file is saved on every call, even
        /// when nothing changed.
        /// </summary>
        private void InitializeSetting(IPlugin plugin, IxledorPluginSettings.PluginSetting setting, bool overwrite)
        {
            if (!pluginSettings.ContainsKey(plugin.GUID.ToString()))
            {
                // Catched, we never heard of you, first setting!
                pluginSettings[plugin.GUID.ToString()] = new IxledorPluginSettings.PluginSettingCollection(plugin);
            }
            IxledorPluginSettings.PluginSettingCollection colSettings = pluginSettings[plugin.GUID.ToString()];
            if (!colSettings.settings.ContainsKey(setting.Name) || overwrite)
            {
                log.Debug("Creating setting " + setting.Name + " for plugin " + plugin.Name);
                colSettings.settings[setting.Name] = setting;
            }
            SavePpSettings();
        }

        /// <summary>
        /// Set the given plugin setting to the given value.
        /// If such a setting already exists, it gets overwritten with the latest version.
        /// </summary>
        /// <param name="plugin">The plugin to set the setting for</param>
        /// <param name="setting">The plugin setting value</param>
        public void AddOrUpdateSetting(string plugin, IxledorPluginSettings.PluginSetting setting)
        {
            // Unlike the IPlugin overload, this one calls SettingChanged on the plugin after
            // saving; an unknown plugin or one with no instance is silently ignored.
            AvailablePlugin availablePlugin = AvailableServerPlugins.Find(plugin);
            if (availablePlugin != null)
            {
                IPlugin iplugin = availablePlugin.Instance;
                if (iplugin != null)
                {
                    log.Debug("Setting setting " + setting.Name + " for plugin " + availablePlugin.Instance.Name);
                    InitializeSetting(iplugin, setting, true);
                    iplugin.SettingChanged(setting);
                }
            }
        }
        
        /// <summary>
        /// Overwrites and saves without calling SettingChanged on the plugin.
        /// </summary>
        public void AddOrUpdateSetting(IPlugin plugin, IxledorPluginSettings.PluginSetting setting)
        {
            InitializeSetting(plugin, setting, true);
        }

        /// <summary>
        /// Returns null when the plugin is not loaded or has no setting of that name.
        /// </summary>
        public IxledorPluginSettings.PluginSetting GetSetting(string plugin, string setting)
        {

            AvailablePlugin availablePlugin = AvailableServerPlugins.Find(plugin);
            if (availablePlugin != null)
            {
                if (pluginSettings.ContainsKey((availablePlugin.Instance).GUID.ToString()))
                {
                    IxledorPluginSettings.PluginSettingCollection colSettings = pluginSettings[availablePlugin.Instance.GUID.ToString()];
                    if (colSettings.settings.ContainsKey(setting))
                    {
                        return colSettings.settings[setting];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the name of the passed setting is used. A miss retries through the loaded plugins,
        /// looking the plugin up by its GUID string, and yields null if that also fails.
        /// </summary>
        public IxledorPluginSettings.PluginSetting GetSetting(IPlugin plugin, IxledorPluginSettings.PluginSetting setting)
        {
            if (pluginSettings.ContainsKey(plugin.GUID.ToString()))
            {
                IxledorPluginSettings.PluginSettingCollection colSettings = pluginSettings[plugin.GUID.ToString()];
                if (colSettings.settings.ContainsKey(setting.Name))
                {
                    return colSettings.settings[setting.Name];
                }
            }

            // Backwards compatible 5.9.2-.  Look up through the available plugins
            return GetSetting(plugin.GUID.ToString(), setting.Name);
        }

        /// <summary>
        /// Each message is prefixed with the plugin's name so entries from different plugins can be
        /// told apart in the shared log.
        /// </summary>
        public void LogError(IPlugin plugin, string message)
        {
            log.Error(plugin.Name + ": " + message);
        }

        public void LogError(IPlugin plugin, string message, Exception exception)
        {
            log.Error(plugin.Name + ": " + message, exception);
        }

        public void LogDebug(IPlugin plugin, string message)
        {
            log.Debug(plugin.Name + ": " + message);
        }

        public void LogDebug(IPlugin plugin, string message, Exception exception)
        {
            log.Debug(plugin.Name + ": " + message, exception);
        }
        
        public void LogInfo(IPlugin plugin, string message)
        {
            log.Info(plugin.Name + ": " + message);
        }

        public void LogInfo(IPlugin plugin, string message, Exception exception)
        {
            log.Info(plugin.Name + ": " + message, exception);
        }

        /// <summary>
        /// Removing first makes this a replace: an entry whose GUID already exists starts again
        /// with no rules. Rules are matched on their exact runtime type, so an instance of a class
        /// derived from FirewallPortRule or FirewallProtocolRule falls into neither branch and is
        /// skipped.
        /// </summary>
        public void AddFirewallEntry(FirewallEntry entry)
        {
            // Remove the entry before overwriting / rebuilding an existing entry.
            WinPkLib.NAT.RemoveFirewallEntry(entry.GUID);

            // Add the base firewall entry first
            WinPkLib.NAT.AddFirewallEntry(entry.GUID, entry.action);

            // Now add the individual rules to the entry
            foreach (FirewallRule rule in entry.rules)
            {
                if (rule.GetType() == typeof(FirewallPortRule))
                {
                    FirewallPortRule PortRule = rule as FirewallPortRule;
                    if (PortRule != null)
                    {
                        WinPkLib.NAT.AddFirewallPortRuleToEntry(entry.GUID, PortRule.port);
                    }
                }
                else if (rule.GetType() == typeof(FirewallProtocolRule))
                {
                    FirewallProtocolRule ProtocolRule = rule as FirewallProtocolRule;
                    if (ProtocolRule != null)
                    {
                        WinPkLib.NAT.AddFirewallProtocolRuleToEntry(entry.GUID, ProtocolRule.protocol);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry, with all its rules, by GUID.
        /// </summary>
        public void RemoveFirewallEntry(FirewallEntry entry)
        {
            // The easy part
            WinPkLib.NAT.RemoveFirewallEntry(entry.GUID);
        }

        /// <summary>
        /// Sets the internet adapter GUID to the given GUID string.
        /// </summary>
        /// <param name="newAdapterGuid"></param>
        public void OverrideInternetAdapterGuid(string newAdapterGuid)
        {
            // Parsing into a Guid first means a malformed or null string throws before
            // SetInternetAdapter is reached; every exception is swallowed, so the caller gets no
            // sign of failure.
            try
            {
                Guid overrideInternetAdapterGuid = new Guid(newAdapterGuid);
                WinPkLib.NAT.SetInternetAdapter(newAdapterGuid);
            }
            catch (Exception)
            {
                // Whatever error code is set by the WinPkLib.NAT call
            }
        }

        /// <summary>
        /// Return the service's cache folder with a trailing slash
        /// </summary>
        /// <returns></returns>
        public string GetFolderCache()
        {
            return Directories.Cache;
        }
        /// <summary>
        /// Return the current form's theme
        /// </summary>
        /// <returns></returns>
        public Theme GetTheme()
        {
            return AppDefaults.GetTheme();
        }

        // IPC server techniques for registering a two way service.
        /// <summary>
        /// Register an IPC server to pass calls to a hosting server plugin
        /// </summary>
        /// <param name="serverType">The server type to pass calls to</param>
        /// <param name="serverName">The server name of the reference to retrieve, to match the client</param>
        /// <returns>The IPC server channel to lock for the duration of the plugin process run</returns>
        public IpcServerChannel RegisterServer(Type serverType, string serverName)
        {
            // The port name comes from the server type's full name, the same rule
            // GetServerReference uses, so client and server meet on one pipe. A failed channel
            // registration is only logged and the service type is still registered, as a
            // singleton, so all clients share one server object. Any other failure returns null.
            IpcServerChannel channel = null;
            try
            {
                string connectionId = "ipc_IxledorNOWServerPlugin_" + serverType.FullName;
                string serviceAccount = WindowsIdentity.GetCurrent().Name;
                Console.WriteLine("Service account:" + serviceAccount);
                System.Collections.IDictionary properties = new System.Collections.Hashtable();
                properties["portName"] = connectionId; // This name is used by both the client and the server for making a connection.
                properties["authorizedGroup"] = serviceAccount; // Only the account the service runs as may connect.
                channel = new IpcServerChannel(properties, new BinaryServerFormatterSinkProvider());
                try
                {
                    ChannelServices.RegisterChannel(channel, true);
                }
                catch (Exception e)
                {
                    // The channel already exists.  Ignore and leave it untouched.
                    log.Error("Failed to register channel.", e);
                }
                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(serverType, serverName, System.Runtime.Remoting.WellKnownObjectMode.Singleton);
            }
            catch (Exception e)
            {
                log.Error("Failed to register IPC server.", e);
                channel = null;
            }
            return channel;
        }

        /// <summary>
        /// Register an IPC client to load the server plugin host outside of the service.
        /// </summary>
        /// <param name="serverType">The server type to load from</param>
        /// <param name="serverName">The server name of the instance to load</param>
        /// <returns>The server reference to call methods on</returns>
        public object GetServerReference(Type serverType, string serverName)
        {
            object serverReference = null;
            try
            {
                string connectionId = "ipc_IxledorNOWServerPlugin_" + serverType.FullName;
                string serverUri = "ipc://" + connectionId + "/" + serverName;
                // Only register the channel once if there is some way for the plugin reference sharing
                // mechanism to break down
                try
                {
                    IpcClientChannel channel = new IpcClientChannel();
                    try
                    {
                        ChannelServices.RegisterChannel(channel, true);
                    }
                    catch (Exception e)
                    {
                        log.Error("Failed to register channel.", e);
                    }
                    System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownClientType(serverType, serverUri);
                }
                catch (Exception e)
                {
                    log.Error("Failed to register channel.", e);
                }
                serverReference = Activator.GetObject(serverType, serverUri);
            }
            catch (Exception e)
            {
                log.Error("Server plugin host failed to initialize.", e);
                serverReference = null;
            }
            return serverReference;
        }
        #endregion

        #region Events and Event Handlers

        /// <summary>
        /// Held statically so each handler is created once and the same delegate instance is
        /// subscribed.
        /// </summary>
        private static IdleMonitor.LoadHandler IdleStatusChangeForServicePlugins = null;
        private static IxledorNOWService.ClientCountHandler ConnectedClientCountChangeForServicePlugins = null;
        private static IxledorNOWService.InternetStatusHandler HasInternetChangeForServicePlugins = null;

        /// <summary>
        /// Idle changes go to both the dialer and shareable proxies.
        /// </summary>
        private static void PpIdleStatusChange(bool idle)
        {
            log.Debug("Handling idle status change: " + idle);
            DialerPluginProxy.OnIdle(idle);
            ShareablePluginProxy.OnIdle(idle);
        }

        /// <summary>
        /// Client-count changes, like idle changes, reach both proxies.
        /// </summary>
        private static void PpConnectedClientCountChangeForServicePlugins(int count)
        {
            log.Debug("Handling current client connect: " + count);
            DialerPluginProxy.OnClientConnect(count);
            ShareablePluginProxy.OnClientConnect(count);
        }

        /// <summary>
        /// Internet status goes only to the shareable proxy, unlike idle and client-count changes,
        /// which also reach the dialer proxy.
        /// </summary>
        private static void PpHasInternetChangeForServicePlugins(bool value)
        {
            log.Debug("Handling has internet value change to: " + value);
            ShareablePluginProxy.OnHasInternet(value);
        }

        #endregion
    }
}
