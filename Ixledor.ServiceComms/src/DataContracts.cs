using System;
using System.Runtime.Serialization;
using Ixledor.Plugin.Settings;

namespace Ixledor.ServiceComms.IxledorNOWServiceClient
{
	// Client copies of the service's data contracts: same names, namespace and members as the FenteLix declarations.

	[DataContract(Name = "SharingStatus", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum SharingStatus
	{
		[EnumMember] Disabled,
		[EnumMember] Enabled,
		[EnumMember] Starting,
		[EnumMember] Stopping,
		[EnumMember] Restarting,
		[EnumMember] Paused
	}

	[DataContract(Name = "SharingType", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum SharingType
	{
		[EnumMember] AP,
		[EnumMember] ADHOC,
		[EnumMember] ETHER
	}

	[DataContract(Name = "InterfaceType", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum InterfaceType
	{
		[EnumMember] LAN,
		[EnumMember] WIFI,
		[EnumMember] WAN,
		[EnumMember] PPIP,
		[EnumMember] PLUGIN,
		[EnumMember] ETHERNET
	}

	[DataContract(Name = "PausePolicy", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum PausePolicy
	{
		[EnumMember] NEVER,
		[EnumMember] ONNOINTERNET
	}

	[DataContract(Name = "PowerManagementState", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum PowerManagementState
	{
		[EnumMember] NONE,
		[EnumMember] RUNNING
	}

	[DataContract(Name = "NxDomainState", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public enum NxDomainState
	{
		[EnumMember] OFF,
		[EnumMember] ON
	}

	[DataContract(Name = "SharingMode", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class SharingMode
	{
		[DataMember] public SharingType mode;
		[DataMember] public EncryptionMethod enc;
	}

	[DataContract(Name = "HotspotSettings", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class HotspotSettings : IExtensibleDataObject
	{
		[DataMember] public string ssid;
		[DataMember] public string password;
		[DataMember] public string currentAPGuid;
		[DataMember] public string internetGuid;
		[DataMember] public SharingMode currentAPMode;
		[DataMember] public bool internet;

		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Name = "InterfaceInformation", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	[KnownType(typeof(WirelessInterfaceInformation))]
	[KnownType(typeof(EthernetInterfaceInformation))]
	public class InterfaceInformation
	{
	}

	[DataContract(Name = "WirelessInterfaceInformation", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class WirelessInterfaceInformation : InterfaceInformation
	{
		[DataMember] public int Channel;
	}

	[DataContract(Name = "EthernetInterfaceInformation", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class EthernetInterfaceInformation : InterfaceInformation
	{
	}

	[DataContract(Name = "InterfaceData", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class InterfaceData : IExtensibleDataObject
	{
		[DataMember] public string Guid;
		[DataMember] public string Name;
		[DataMember] public InterfaceType Type;
		[DataMember] public InterfaceState State;
		[DataMember] public bool hasInternet;
		[DataMember] public bool WarnNoInternet;
		[DataMember] public InterfaceInformation ExtraData;
		[DataMember] public PluginSettingCollection[] upstreamSettings;
		[DataMember] public PluginSettingCollection[] downstreamSettings;
		[DataMember] public SharingMode[] SupportedModes;

		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Name = "IxledorNOWClientData", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class IxledorNOWClientData : IExtensibleDataObject
	{
		[DataMember] public string hostname;
		[DataMember] public string IP;
		[DataMember] public string icon;
		[DataMember] public string vendor;
		[DataMember] public string MacString;
		[DataMember] public string displayName;
		[DataMember] public string vci;
		[DataMember] public DateTime dateconnected;
		[DataMember] public DateTime datefirstseen;
		[DataMember] public ulong secondsConnected;
		[DataMember] public int totalConnections;
		[DataMember] public int receivedSignalStrength;
		[DataMember] public ClientAccessRights accessRights;
		[DataMember] public ClientState state;

		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Name = "ActionResult", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class ActionResult : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Name = "IxledorInfo", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix")]
	public class IxledorInfo : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
