/*
 * Forwards sharing lifecycle events to the plugin attached to the interface currently chosen for
 * sharing, if there is one. Each public routine finds that interface in the service state by
 * matching its GUID against the current AP GUID, takes its plugin, and calls the matching plugin
 * method, in most cases passing a fresh PluggableAdapter built from the interface. The startup,
 * shutdown and pause-check routines return true when no plugin is attached. Plugin failures are
 * logged, and the four startup and shutdown routines also report them to the event log and return
 * false.
 */
using System;
using Ixledor.Plugin;

namespace FenteLix
{
    public class ShareablePluginProxy
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ShareablePluginProxy));

        #region Create Plugin Adapter
        /// <summary>
        /// Builds a new adapter on every call from the interface snapshot; Medium carries the
        /// numeric value of the interface's Type. A null argument throws NullReferenceException,
        /// which the callers' try blocks catch.
        /// </summary>
        private static PluggableAdapter CreatePluggableAdapter(InterfaceData data)
        {
            PluggableAdapter adapter = new PluggableAdapter();
            adapter.Name = data.Name;
            adapter.GUID = data.Guid;
            adapter.Ip = data.Ip;
            adapter.Mac = data.Mac;
            adapter.Medium = (int)data.Type;
            return adapter;
        }
        #endregion

        #region Plugin Routines
        /// <summary>
        /// Returns the plugin's answer, true when no plugin is attached, and false if the plugin
        /// throws.
        /// </summary>
        public static bool PreStartup()
        {
            // The interface and its plugin are looked up separately, so FindInterfaceData runs
            // twice on each call.
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null) 
                return true; //default action

            try
            {
                log.Debug("Calling Shareable Plugin Routine: PreStartup for " + plugin.Name);
                bool ret = plugin.PreStartup(CreatePluggableAdapter(interfaceData));
                if (!ret)
                {
                    String error = plugin.GetLastError();
                    // Builds the suffix for the event text: a null last error gives "... returned
                    // an error", while a last error of "busy" gives "... returned an error: busy".
                    if (error == null) error = String.Empty; else error = ": "+error;
                    // Each routine reports its own numeric code first, then the readable message.
                    EventLog.ReportError(3472924673u);
                    EventLog.ReportError("The selected internet sharing plugin "+plugin.Name+" returned an error"+error);
                }
                return ret;
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
                EventLog.ReportError(3472924673u);
                EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error: "+e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same lookup, return rules and error reporting as PreStartup, with its own event code.
        /// </summary>
        public static bool PostStartup()
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return true; //default action

            try
            {
                log.Debug("Calling Shareable Plugin Routine: PostStartup for " + plugin.Name);
                bool ret = plugin.PostStartup(CreatePluggableAdapter(interfaceData));
                if (!ret)
                {
                    String error = plugin.GetLastError();
                    if (error == null) error = String.Empty; else error = ": " + error;
                    EventLog.ReportError(3472924674u);
                    EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error" + error);
                }
                return ret;
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
                EventLog.ReportError(3472924674u);
                EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as PreStartup; a false result or an exception is reported under this
        /// routine's own code.
        /// </summary>
        public static bool PreShutdown()
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return true; //default action

            try
            {
                log.Debug("Calling Shareable Plugin Routine: PreShutdown for " + plugin.Name);
                bool ret = plugin.PreShutdown(CreatePluggableAdapter(interfaceData));
                if (!ret)
                {
                    String error = plugin.GetLastError();
                    if (error == null) error = String.Empty; else error = ": " + error;
                    EventLog.ReportError(3472924675u);
                    EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error" + error);
                }
                return ret;
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
                EventLog.ReportError(3472924675u);
                EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as PreStartup, again with a distinct event code.
        /// </summary>
        public static bool PostShutdown()
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return true; //default action

            try
            {
                log.Debug("Calling Shareable Plugin Routine: PostShutdown for " + plugin.Name);
                bool ret = plugin.PostShutdown(CreatePluggableAdapter(interfaceData));
                if (!ret)
                {
                    String error = plugin.GetLastError();
                    if (error == null) error = String.Empty; else error = ": " + error;
                    EventLog.ReportError(3472924676u);
                    EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error" + error);
                }
                return ret;
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
                EventLog.ReportError(3472924676u);
                EventLog.ReportError("The selected internet sharing plugin " + plugin.Name + " returned an error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Notification only: plugin exceptions are logged but not reported to the event log and
        /// not passed to the caller.
        /// </summary>
        public static void OnClientConnect(int numberConnectedClients)
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return;

            try
            {
                log.Debug("Calling Shareable Plugin Routine: OnClientConnect for " + plugin.Name);
                plugin.OnClientConnect(CreatePluggableAdapter(interfaceData), numberConnectedClients);
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
            }
        }

        public static void OnIdle(bool idle)
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return;

            try
            {
                log.Debug("Calling Shareable Plugin Routine: OnIdle for " + plugin.Name+", idle="+idle);
                plugin.OnIdle(CreatePluggableAdapter(interfaceData), idle);
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
            }
        }

        /// <summary>
        /// The plugin method takes no adapter, so this routine skips the separate interface lookup;
        /// the plugin is still found through the current interface.
        /// </summary>
        public static void OnHasInternet(bool hasInternet)
        {
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return;

            try
            {
                log.Debug("Calling Shareable Plugin Routine: OnHasInternet for " + plugin.Name + ", hasInternet=" + hasInternet);
                plugin.OnHasInternet(hasInternet);
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
            }
        }

        /// <summary>
        /// Defaults to true both when no plugin is attached and when the plugin throws, so a
        /// failing plugin does not stop pausing.
        /// </summary>
        public static bool IsOkToPause()
        {
            InterfaceData interfaceData = FindInterfaceData();
            IShareablePlugin plugin = FindShareablePluginFromInterfaceData();
            if (plugin == null)
                return true;

            try
            {
                log.Debug("Calling Shareable Plugin Routine: IsOkToPause for " + plugin.Name);
                return plugin.IsOkToPause(CreatePluggableAdapter(interfaceData));
            }
            catch (Exception e)
            {
                log.Error("The selected internet sharing plugin " + plugin.Name + " returned an error", e);
                return true;
            }
        }

        # endregion

        #region Running Configurations
        /// <summary>
        /// Utility routine to find the interface data associated with the given configuration
        /// </summary>
        private static InterfaceData FindInterfaceData()
        {
            // Stays null when no interface matches, or when reading the state throws, for example
            // because the state, its interface list or its settings are null.
            InterfaceData data = null;
            try
            {
                IxledorState state = IxledorNOWService.GetIxledorState();
                // The loop does not stop at a match, so if several interfaces match the current
                // GUID, the last one in the list wins.
                foreach (InterfaceData iface in state.interfaceList)
                {
                    if (Ixledor.Library.Comparators.CompareGuidStrings(iface.Guid, state.data.currentAPGuid))
                    {
                        data = iface;
                    }
                }
            }
            catch (Exception)
            {
                //swallow exceptions quietly
            }
            return data;
        }

        /// <summary>
        /// Null when no interface matches or the matching interface has no plugin; lookup errors
        /// never reach the caller.
        /// </summary>
        private static IShareablePlugin FindShareablePluginFromInterfaceData()
        {
            IShareablePlugin ret = null;
            try
            {
                InterfaceData interfaceData = FindInterfaceData();
                if (interfaceData != null)
                    ret = interfaceData.shareablePlugin;
            }
            catch (Exception)
            {
                //swallow exceptions quietly
            }
            return ret;
        }
        #endregion
    }
}
