using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;

[assembly: AssemblyVersion("1.0.*")]

namespace Ixledor.ServiceComms.IxledorNOWServiceClient
{
	/// <summary>
	/// Whether a client may reach the Internet and the local network.
	/// </summary>
	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode( "System.Runtime.Serialization", "3.0.0.0" )]
	[System.Diagnostics.DebuggerStepThrough]
	[DataContract( Name = "ClientAccessRights", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix" )]
	public class ClientAccessRights : IExtensibleDataObject, INotifyPropertyChanged
	{
		[NonSerialized]
		private ExtensionDataObject extensionDataField;

		[OptionalField]
		private bool InternetField;

		[OptionalField]
		private bool LocalField;

		[Browsable( false )]
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return extensionDataField;
			}
			set
			{
				extensionDataField = value;
			}
		}

		[DataMember]
		public bool Internet
		{
			get
			{
				return InternetField;
			}
			set
			{
				if( !InternetField.Equals( value ) )
				{
					InternetField = value;
					RaisePropertyChanged( "Internet" );
				}
			}
		}

		[DataMember]
		public bool Local
		{
			get
			{
				return LocalField;
			}
			set
			{
				if( !LocalField.Equals( value ) )
				{
					LocalField = value;
					RaisePropertyChanged( "Local" );
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged( string propertyName )
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if( handler != null )
			{
				handler( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		public ClientAccessRights()
		{
		}
	}

	/// <summary>
	/// Current hotspot settings together with the known interfaces.
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[DataContract( Name = "IxledorState", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix" )]
	[System.CodeDom.Compiler.GeneratedCode( "System.Runtime.Serialization", "3.0.0.0" )]
	public class IxledorState : IExtensibleDataObject, INotifyPropertyChanged
	{
		[NonSerialized]
		private ExtensionDataObject extensionDataField;

		[OptionalField]
		private HotspotSettings dataField;

		[OptionalField]
		private InterfaceData[] interfaceListField;

		[Browsable( false )]
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return extensionDataField;
			}
			set
			{
				extensionDataField = value;
			}
		}

		[DataMember]
		public HotspotSettings data
		{
			get
			{
				return dataField;
			}
			set
			{
				if( !ReferenceEquals( dataField, value ) )
				{
					dataField = value;
					RaisePropertyChanged( "data" );
				}
			}
		}

		[DataMember]
		public InterfaceData[] interfaceList
		{
			get
			{
				return interfaceListField;
			}
			set
			{
				if( !ReferenceEquals( interfaceListField, value ) )
				{
					interfaceListField = value;
					RaisePropertyChanged( "interfaceList" );
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged( string propertyName )
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if( handler != null )
			{
				handler( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		public IxledorState()
		{
		}
	}

	[System.CodeDom.Compiler.GeneratedCode( "System.Runtime.Serialization", "3.0.0.0" )]
	[DataContract( Name = "ClientState", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix" )]
	public enum ClientState : int
	{
		[EnumMember]
		Connected = 0,
		[EnumMember]
		Disconnected = 1,
		[EnumMember]
		Networked = 2,
		[EnumMember]
		Removed = 3,
	}

	/// <summary>
	/// Operations offered by the service.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode( "System.ServiceModel", "3.0.0.0" )]
	[ServiceContract( ConfigurationName = "IxledorNOWServiceClient.IxledorWCF" )]
	public interface IxledorWCF
	{
		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetLastResult", ReplyAction = "http://tempuri.org/IxledorWCF/GetLastResultResponse" )]
		ActionResult GetLastResult();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetDumpLog", ReplyAction = "http://tempuri.org/IxledorWCF/GetDumpLogResponse" )]
		void GetDumpLog( string directory );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/Start", ReplyAction = "http://tempuri.org/IxledorWCF/StartResponse" )]
		ActionResult Start();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/StartWith", ReplyAction = "http://tempuri.org/IxledorWCF/StartWithResponse" )]
		ActionResult StartWith( HotspotSettings options );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetInfo", ReplyAction = "http://tempuri.org/IxledorWCF/GetInfoResponse" )]
		IxledorInfo GetInfo();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/Stop", ReplyAction = "http://tempuri.org/IxledorWCF/StopResponse" )]
		ActionResult Stop();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/Reload", ReplyAction = "http://tempuri.org/IxledorWCF/ReloadResponse" )]
		ActionResult Reload();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/ReloadWith", ReplyAction = "http://tempuri.org/IxledorWCF/ReloadWithResponse" )]
		ActionResult ReloadWith( HotspotSettings options );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetRunning", ReplyAction = "http://tempuri.org/IxledorWCF/GetRunningResponse" )]
		bool GetRunning();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetStatus", ReplyAction = "http://tempuri.org/IxledorWCF/GetStatusResponse" )]
		SharingStatus GetStatus();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetReporterBrowser", ReplyAction = "http://tempuri.org/IxledorWCF/SetReporterBrowserResponse" )]
		void SetReporterBrowser( string browser );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/ReportUIEvent", ReplyAction = "http://tempuri.org/IxledorWCF/ReportUIEventResponse" )]
		void ReportUIEvent( string section, string feature, string action );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/ReportUIEventValue", ReplyAction = "http://tempuri.org/IxledorWCF/ReportUIEventValueResponse" )]
		void ReportUIEventValue( string section, string feature, string action, int value );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetDoNotTrack", ReplyAction = "http://tempuri.org/IxledorWCF/SetDoNotTrackResponse" )]
		void SetDoNotTrack( bool doNotTrack );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetDoNotTrack", ReplyAction = "http://tempuri.org/IxledorWCF/GetDoNotTrackResponse" )]
		bool GetDoNotTrack();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/RemoveClientData", ReplyAction = "http://tempuri.org/IxledorWCF/RemoveClientDataResponse" )]
		void RemoveClientData( IxledorNOWClientData c );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/UpdateClientData", ReplyAction = "http://tempuri.org/IxledorWCF/UpdateClientDataResponse" )]
		void UpdateClientData( IxledorNOWClientData c );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetState", ReplyAction = "http://tempuri.org/IxledorWCF/GetStateResponse" )]
		IxledorState GetState();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/IsOnVPN", ReplyAction = "http://tempuri.org/IxledorWCF/IsOnVPNResponse" )]
		bool IsOnVPN();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetUseUPnPServer", ReplyAction = "http://tempuri.org/IxledorWCF/SetUseUPnPServerResponse" )]
		void SetUseUPnPServer( bool use );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetUPnPForwarding", ReplyAction = "http://tempuri.org/IxledorWCF/SetUPnPForwardingResponse" )]
		void SetUPnPForwarding( bool use );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetPowerManagement", ReplyAction = "http://tempuri.org/IxledorWCF/SetPowerManagementResponse" )]
		void SetPowerManagement( PowerManagementState power );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetPausePolicy", ReplyAction = "http://tempuri.org/IxledorWCF/SetPausePolicyResponse" )]
		void SetPausePolicy( PausePolicy policy );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetNxDomainHandling", ReplyAction = "http://tempuri.org/IxledorWCF/SetNxDomainHandlingResponse" )]
		void SetNxDomainHandling( NxDomainState state );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetUPnPServer", ReplyAction = "http://tempuri.org/IxledorWCF/GetUPnPServerResponse" )]
		bool GetUPnPServer();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetPowerManagement", ReplyAction = "http://tempuri.org/IxledorWCF/GetPowerManagementResponse" )]
		PowerManagementState GetPowerManagement();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetPausePolicy", ReplyAction = "http://tempuri.org/IxledorWCF/GetPausePolicyResponse" )]
		PausePolicy GetPausePolicy();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetNxDomainHandling", ReplyAction = "http://tempuri.org/IxledorWCF/GetNxDomainHandlingResponse" )]
		NxDomainState GetNxDomainHandling();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetUPnPForwarding", ReplyAction = "http://tempuri.org/IxledorWCF/GetUPnPForwardingResponse" )]
		bool GetUPnPForwarding();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/IsUPnPServerRunning", ReplyAction = "http://tempuri.org/IxledorWCF/IsUPnPServerRunningResponse" )]
		bool IsUPnPServerRunning();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/HaveUPnPForwardingServer", ReplyAction = "http://tempuri.org/IxledorWCF/HaveUPnPForwardingServerResponse" )]
		bool HaveUPnPForwardingServer();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/IsNatting", ReplyAction = "http://tempuri.org/IxledorWCF/IsNattingResponse" )]
		bool IsNatting();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetNATConfigUpstream", ReplyAction = "http://tempuri.org/IxledorWCF/GetNATConfigUpstreamResponse" )]
		WinPkLib.NAT.InterfaceData GetNATConfigUpstream();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetNATConfigDownstream", ReplyAction = "http://tempuri.org/IxledorWCF/GetNATConfigDownstreamResponse" )]
		WinPkLib.NAT.InterfaceData GetNATConfigDownstream();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetClientAccessInternet", ReplyAction = "http://tempuri.org/IxledorWCF/SetClientAccessInternetResponse" )]
		void SetClientAccessInternet( IxledorNOWClientData c, bool allow );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetClientAccessLocal", ReplyAction = "http://tempuri.org/IxledorWCF/SetClientAccessLocalResponse" )]
		void SetClientAccessLocal( IxledorNOWClientData c, bool allow );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetClients", ReplyAction = "http://tempuri.org/IxledorWCF/GetClientsResponse" )]
		IxledorNOWClientData[] GetClients();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetClonableNetworks", ReplyAction = "http://tempuri.org/IxledorWCF/GetClonableNetworksResponse" )]
		HotspotSettings[] GetClonableNetworks();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetPluginSetting", ReplyAction = "http://tempuri.org/IxledorWCF/GetPluginSettingResponse" )]
		[ServiceKnownType( typeof( InterfaceData ) )]
		[ServiceKnownType( typeof( IxledorInfo ) )]
		[ServiceKnownType( typeof( InterfaceInformation ) )]
		[ServiceKnownType( typeof( WirelessInterfaceInformation ) )]
		[ServiceKnownType( typeof( EthernetInterfaceInformation ) )]
		[ServiceKnownType( typeof( InterfaceState ) )]
		[ServiceKnownType( typeof( SharingMode[] ) )]
		[ServiceKnownType( typeof( InterfaceType ) )]
		[ServiceKnownType( typeof( SharingStatus ) )]
		[ServiceKnownType( typeof( IxledorNOWClientData ) )]
		[ServiceKnownType( typeof( ClientAccessRights ) )]
		[ServiceKnownType( typeof( ClientState ) )]
		[ServiceKnownType( typeof( IxledorState ) )]
		[ServiceKnownType( typeof( InterfaceData[] ) )]
		[ServiceKnownType( typeof( PowerManagementState ) )]
		[ServiceKnownType( typeof( PausePolicy ) )]
		[ServiceKnownType( typeof( NxDomainState ) )]
		[ServiceKnownType( typeof( IxledorNOWClientData[] ) )]
		[ServiceKnownType( typeof( HotspotSettings[] ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationString ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationPassword ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationUrl ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationEmail ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationInt ) )]
		[ServiceKnownType( typeof( WinPkLib.NAT.InterfaceData ) )]
		[ServiceKnownType( typeof( System.Collections.Generic.Dictionary<string, Ixledor.Plugin.Settings.PluginSetting> ) )]
		[ServiceKnownType( typeof( Errors ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.Validation ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.PluginSettingCollection[] ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.PluginSettingCollection ) )]
		[ServiceKnownType( typeof( ActionResult ) )]
		[ServiceKnownType( typeof( HotspotSettings ) )]
		[ServiceKnownType( typeof( SharingMode ) )]
		[ServiceKnownType( typeof( EncryptionMethod ) )]
		[ServiceKnownType( typeof( SharingType ) )]
		Ixledor.Plugin.Settings.PluginSetting GetPluginSetting( string plugin, string setting );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetPluginSetting", ReplyAction = "http://tempuri.org/IxledorWCF/SetPluginSettingResponse" )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationUrl ) )]
		[ServiceKnownType( typeof( SharingType ) )]
		[ServiceKnownType( typeof( InterfaceData ) )]
		[ServiceKnownType( typeof( InterfaceInformation ) )]
		[ServiceKnownType( typeof( EncryptionMethod ) )]
		[ServiceKnownType( typeof( EthernetInterfaceInformation ) )]
		[ServiceKnownType( typeof( InterfaceState ) )]
		[ServiceKnownType( typeof( SharingMode[] ) )]
		[ServiceKnownType( typeof( InterfaceType ) )]
		[ServiceKnownType( typeof( SharingStatus ) )]
		[ServiceKnownType( typeof( IxledorNOWClientData ) )]
		[ServiceKnownType( typeof( ClientAccessRights ) )]
		[ServiceKnownType( typeof( ClientState ) )]
		[ServiceKnownType( typeof( IxledorState ) )]
		[ServiceKnownType( typeof( InterfaceData[] ) )]
		[ServiceKnownType( typeof( PowerManagementState ) )]
		[ServiceKnownType( typeof( PausePolicy ) )]
		[ServiceKnownType( typeof( NxDomainState ) )]
		[ServiceKnownType( typeof( IxledorNOWClientData[] ) )]
		[ServiceKnownType( typeof( HotspotSettings[] ) )]
		[ServiceKnownType( typeof( WirelessInterfaceInformation ) )]
		[ServiceKnownType( typeof( IxledorInfo ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationString ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationPassword ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationEmail ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.ValidationInt ) )]
		[ServiceKnownType( typeof( WinPkLib.NAT.InterfaceData ) )]
		[ServiceKnownType( typeof( System.Collections.Generic.Dictionary<string, Ixledor.Plugin.Settings.PluginSetting> ) )]
		[ServiceKnownType( typeof( Errors ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.Validation.Validation ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.PluginSettingCollection[] ) )]
		[ServiceKnownType( typeof( Ixledor.Plugin.Settings.PluginSettingCollection ) )]
		[ServiceKnownType( typeof( ActionResult ) )]
		[ServiceKnownType( typeof( HotspotSettings ) )]
		[ServiceKnownType( typeof( SharingMode ) )]
		void SetPluginSetting( string plugin, Ixledor.Plugin.Settings.PluginSetting setting );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/NotifyIdleState", ReplyAction = "http://tempuri.org/IxledorWCF/NotifyIdleStateResponse" )]
		void NotifyIdleState( string userGuid, bool isIdle );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/GetDefaultClientAccessRights", ReplyAction = "http://tempuri.org/IxledorWCF/GetDefaultClientAccessRightsResponse" )]
		ClientAccessRights GetDefaultClientAccessRights();

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetDefaultClientAccessRights", ReplyAction = "http://tempuri.org/IxledorWCF/SetDefaultClientAccessRightsResponse" )]
		void SetDefaultClientAccessRights( ClientAccessRights car );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetClientAccessInternetAll", ReplyAction = "http://tempuri.org/IxledorWCF/SetClientAccessInternetAllResponse" )]
		void SetClientAccessInternetAll( bool allow );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetClientAccessLocalAll", ReplyAction = "http://tempuri.org/IxledorWCF/SetClientAccessLocalAllResponse" )]
		void SetClientAccessLocalAll( bool allow );

		[OperationContract( Action = "http://tempuri.org/IxledorWCF/SetDefaultClientAccessRightsRecursive", ReplyAction = "http://tempuri.org/IxledorWCF/SetDefaultClientAccessRightsRecursiveResponse" )]
		void SetDefaultClientAccessRightsRecursive( ClientAccessRights car );
	}

	[System.CodeDom.Compiler.GeneratedCode( "System.Runtime.Serialization", "3.0.0.0" )]
	[DataContract( Name = "EncryptionMethod", Namespace = "http://schemas.datacontract.org/2004/07/FenteLix" )]
	public enum EncryptionMethod : int
	{
		[EnumMember]
		WPA2 = 0,
		[EnumMember]
		WEP = 1,
		[EnumMember]
		NONE = 2,
	}
}
