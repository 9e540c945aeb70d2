/*
 * Defines the data contracts passed between the service and the UI: settings, adapter data, state,
 * client records, access rights and call results. Only members marked DataMember cross the service
 * boundary, so unmarked ones such as the plugin references stay in the service process.
 * AdvancedOptions is a plain class that holds defaults for the advanced settings.
 * DataContractSerializer runs no constructors or field initializers when it deserializes, so the
 * defaults here apply only to objects created in code, and members missing from a message stay
 * null or zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixledor.Plugin;
using Ixledor.Plugin.Settings;

namespace FenteLix
{
    /// <summary>
    /// The hotspot's settings, sent to the UI and kept in config.xml; the constructor gives the
    /// defaults of a fresh install.
    /// </summary>
    [DataContract]
    public class HotspotSettings
    {
        [DataMember]
        public string ssid;
        [DataMember]
        public string password;
        [DataMember]
        public string currentAPGuid;
        [DataMember]
        public string internetGuid;
        [DataMember]
        public SharingMode currentAPMode;
        [DataMember]
        public bool internet;
        [DataMember]
        public bool ConfiguredToRun;
        [DataMember]
        public int maxClients;

        public HotspotSettings()
        {
            // The SSID comes from AppDefaults; the password and both GUIDs start as empty strings,
            // not null.
            ssid = AppDefaults.GetInstance().DefaultSsid;
            password = String.Empty;
            currentAPGuid = String.Empty;
            internetGuid = String.Empty;
            // By default the mode is AP with WPA2, and internet sharing is on.
            currentAPMode = new SharingMode(SharingType.AP, EncryptionMethod.WPA2);
            internet = true;
            maxClients = 10;
        }
    }

    /// <summary>
    /// Adapter data of the service; the plugins and the Mac, Ip and Speed stay on this side.
    /// </summary>
    [DataContract]
    public class InterfaceData
    {
        [DataMember]
        public string Guid;
        [DataMember]
        public string Name;
        public string Mac;
        public string Ip;
        [DataMember]
        public InterfaceType Type;
        /// <summary>
        /// Stays -1 until something sets it.
        /// </summary>
        public double Speed = -1;
        [DataMember]
        public InterfaceState State;
        [DataMember]
        public bool hasInternet;
        [DataMember]
        public bool WarnNoInternet;
        [DataMember]
        public InterfaceInformation ExtraData;
        public IDialerPlugin dialerPlugin;
        public IShareablePlugin shareablePlugin;
        [DataMember]
        public List<PluginSettingCollection> upstreamSettings = new List<PluginSettingCollection>();
        [DataMember]
        public List<PluginSettingCollection> downstreamSettings = new List<PluginSettingCollection>();
        [DataMember]
        public SharingMode[] SupportedModes;
    }

    [DataContract]
    public class EthernetInterfaceInformation : InterfaceInformation
    {
    }

    [DataContract]
    public class IxledorState
    {
        [DataMember]
        public HotspotSettings data = new HotspotSettings();
        /// <summary>
        /// Starts as an empty array, not null, so callers can loop over it before the first adapter
        /// scan.
        /// </summary>
        [DataMember]
        public InterfaceData[] interfaceList = new InterfaceData[0];
    }

    [DataContract]
    public class ClientAccessRights
    {
        /// <summary>
        /// Both fields are false in a new ClientAccessRights; AdvancedOptions sets both to true for
        /// the default rights.
        /// </summary>
        [DataMember]
        public bool Internet;
        [DataMember]
        public bool Local;
    }

    /// <summary>
    /// A device that got an address from the hotspot, known by its MAC.
    /// </summary>
    [DataContract]
    public class IxledorNOWClientData
    {
        [DataMember]
        public string hostname;
        [DataMember]
        public string IP;
        [DataMember]
        public string icon;
        [DataMember]
        public string vendor;
        [DataMember]
        public string MacString;
        [DataMember]
        public string displayName;
        [DataMember]
        public string vci;
        [DataMember]
        public DateTime dateconnected;
        [DataMember]
        public DateTime datefirstseen;
        [DataMember]
        public ulong secondsConnected;
        [DataMember]
        public int totalConnections;
        [DataMember]
        public int receivedSignalStrength;
        /// <summary>
        /// Created with each client, so SetAccess can write to its fields directly; a record
        /// received without it is null after deserialization.
        /// </summary>
        [DataMember]
        public ClientAccessRights accessRights = new ClientAccessRights();
        [DataMember]
        public ClientState state = ClientState.Disconnected;
    }

    /// <summary>
    /// The advanced section of config.xml.
    /// </summary>
    public class AdvancedOptions
    {
        public PowerManagementState powerManagement = PowerManagementState.NONE;
        public NxDomainState nxDomain = NxDomainState.ON;
        public string nxDomainIP = String.Empty;
        public bool useUPnPServer = true;
        public bool useUPnPForwarding = true;
        public PausePolicy usePausePolicy = PausePolicy.NEVER;
        /// <summary>
        /// Source of the service's initial DefaultClientAccessRights.
        /// </summary>
        public ClientAccessRights defaultAccessRights = new ClientAccessRights { Internet = true, Local = true };
    }

    /// <summary>
    /// Outcome of Start, Stop or Reload: whether it worked, the status it left and the error it
    /// reported, if any.
    /// </summary>
    [DataContract]
    public class ActionResult
    {
        [DataMember]
        public bool success;
        [DataMember]
        public SharingStatus status;
        [DataMember]
        public Ixledor.Errors error;
    }

    [DataContract]
    public class IxledorInfo
    {
        /// <summary>
        /// Assembly version text, filled in by GetInfo.
        /// </summary>
        [DataMember]
        public string version;
        [DataMember]
        public HotspotSettings data;
        [DataMember]
        public InterfaceData[] interfaceList;
    }
}
