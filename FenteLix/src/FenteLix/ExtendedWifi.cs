/*
 * Declares data-contract types for interfaces and clients: an interface-kind enum, a client-state
 * enum, and a wireless subclass of InterfaceInformation that adds a channel number.
 */
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Management;
using System.Runtime.Serialization;
using System.Net.NetworkInformation;

using Ixledor.Library;

namespace FenteLix
{
    [DataContract]
    public enum InterfaceType
    {
        /// <summary>
        /// EnumMember without a Value makes DataContractSerializer write each member by its name,
        /// so renaming a member changes its serialized form.
        /// </summary>
        [EnumMember]
        LAN,
        [EnumMember]
        WIFI,
        [EnumMember]
        WAN,
        [EnumMember]
        PPIP,
        [EnumMember]
        PLUGIN,
        [EnumMember]
        ETHERNET
    }

    [DataContract]
    public class WirelessInterfaceInformation : InterfaceInformation
    {
        [DataMember]
        public int Channel;
    }

    [DataContract]
    public enum ClientState
    {
        [EnumMember]
        Connected,
        [EnumMember]
        Disconnected,
        [EnumMember]
        Networked,
        [EnumMember]
        Removed
    }
}
