using System;
using System.Net.NetworkInformation;
using Ixledor.Library;
using Ixledor.Library.Network.Adapter;
using log4net;

namespace FenteLix
{
    public class IpServices
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(IpServices));

        /// <summary>
        /// Change the Ip safely of the hotspot interface.
        /// </summary>
        public static bool setHotspotStaticIp() 
        {
            bool retValue = false;
            try 
            {
                string hotspotId = AdapterGuidProvider.GetHotspotInterfaceGuid();
                if (String.IsNullOrEmpty(hotspotId)) 
                {
                    log.Error("Cannot set static IP as no hotspot interface was found.");
                    EventLog.LogError(3472887818u);
                    EventLog.LogError("hotspot adapter");
                    return false;
                }
                // Without recheck this returns the address cached by SetupIPScheme's
                // GetUseableIp(true) call, so the address just checked there is the one applied
                // here.
                string ipToSet = IpChooser.GetUseableIp();
                // if no ip is available, we cannot set the ip and must exit.
                if (String.IsNullOrEmpty(ipToSet)) 
                {
                    log.Error("GetUseableIp returned null.");
                    EventLog.LogError(3472904196u);
                    EventLog.LogError("hotspot panel");
                    return false;
                }
                if (!Control.setInterfaceIp(hotspotId, ipToSet, "255.255.0.0")) 
                {
                    log.Error("Failed to set Ip.");
                    EventLog.LogError(3472904193u);
                    EventLog.LogError("hotspot panel");
                    return false;
                }
                retValue = true;
            } 
            catch (Exception e) 
            {
                log.Error("Could not detect total failure with switching ips.", e);
                return false;
            }
            return retValue;
        }
        /// <summary>
        /// Deletes the given address from the hotspot adapter; returns false when the adapter is
        /// missing, the delete fails or anything throws.
        /// </summary>
        public static bool removeStaticIp(string ipToRemove) 
        {
            bool retValue = false;
            try 
            {
                string hotspotId = AdapterGuidProvider.GetHotspotInterfaceGuid();
                if (String.IsNullOrEmpty(hotspotId)) 
                {
                    log.Error("Cannot set static IP as no hotspot interface was found.");
                    EventLog.LogError(3472904196u);
                    EventLog.LogError("hotspot interface");
                    return false;
                }
                if (!Control.deleteInterfaceIp(hotspotId, ipToRemove)) 
                {
                    log.Error("Failed to remove ip.");
                    EventLog.LogError(3472904193u);
                    EventLog.LogError("hotspot panel");
                    return false;
                }
                retValue = true;
            } 
            catch (Exception e) 
            {
                log.Error("Could not detect total failure with switching ips.", e);
                return false;
            }
            return retValue;
        }

        /// <summary>
        /// Returns nothing, so callers cannot tell whether the reset worked; failures reach only
        /// the logs.
        /// </summary>
        public static void setHotspotDynamicIp()
        {
            try
            {
                string hotspotId = AdapterGuidProvider.GetHotspotInterfaceGuid();
                if (String.IsNullOrEmpty(hotspotId))
                {
                    log.Error("Cannot set static IP as no hotspot interface was found.");
                    EventLog.LogError(3472904196u);
                    EventLog.LogError("hotspot interface");
                    return;
                }
                // A failure here is logged but does not stop the delete below from running.
                if (!Control.setInterfaceIp(hotspotId, null))
                {
                    log.Error("Failed to reset IP.");
                    EventLog.LogError(3472904194u);
                    EventLog.LogError("hotspot address");
                }

                // Control.setInterfaceIpDynamic seems to be buggy and doesn't always reset to DHCP,
                // but Control.deleteInterfaceIp to reset the static IP does.
                // It's possible that we removed a static IP that's not ours, but there's nothing we can do about that.
                string ipToRemove = IpChooser.GetUseableIp(false);
                // If no address is cached, GetUseableIp(false) runs a full search, and the fresh
                // candidate it returns, not necessarily one the adapter holds, is what gets
                // deleted.
                if (!String.IsNullOrEmpty(ipToRemove))
                {
                    Control.deleteInterfaceIp(hotspotId, ipToRemove);
                }
            }
            catch (Exception e)
            {
                log.Error("Problems setting back to DHCP control. This is bad.", e);
            }
        }

        /// <summary>
        /// Order matters: the forced rescan must run first so setHotspotStaticIp, which reads the
        /// cache without rechecking, applies a freshly checked address rather than a stale one. Any
        /// failed step returns false.
        /// </summary>
        public static bool SetupIPScheme()
        {
            try
            {
                string hotspotId = AdapterGuidProvider.GetHotspotInterfaceGuid();
                if (String.IsNullOrEmpty(hotspotId))
                {
                    log.Error("Cannot set static IP as no hotspot interface was found.");
                    EventLog.LogError(3472904196u);
                    EventLog.LogError("hotspot interface");
                    return false;
                }
                // if we can't get a valid ip, we cannot continue.
                if (String.IsNullOrEmpty(IpChooser.GetUseableIp(true))) 
                {
                    log.Error("Could not find a valid Ip address.");
                    EventLog.LogError(3472904195u);
                    EventLog.LogError("hotspot panel");
                    return false;
                }

                bool switchedInterface = setHotspotStaticIp();

                if (!switchedInterface)
                {
                    log.Error("Could not switch to static IP.");
                    return false;
                }
            }
            catch (Exception e)
            {
                log.Error("Could not detect total failure with switching ips.", e);
                EventLog.LogError(3472904192u);
                EventLog.LogError(String.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports true whenever setHotspotDynamicIp returns normally, even if it logged failures,
        /// since that method catches its own exceptions.
        /// </summary>
        public static bool TeardownIPScheme()
        {
            try
            {
                setHotspotDynamicIp();
            }
            catch (Exception e)
            {
                log.Error("Could not detect total failure with switching back.", e);
                return false;
            }
            return true;
        }

    }
}
