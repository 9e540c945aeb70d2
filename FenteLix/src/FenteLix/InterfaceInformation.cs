/*
 * Serializable base type for interface information; the Ethernet and wireless subtypes are
 * registered as known types.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace FenteLix
{
    [DataContract]
    [KnownType(typeof(EthernetInterfaceInformation))]
    [KnownType(typeof(WirelessInterfaceInformation))]
    public class InterfaceInformation
    {
    }
}
