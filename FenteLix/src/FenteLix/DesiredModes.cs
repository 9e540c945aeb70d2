/*
 * Declares serializable setting enums for pausing, power management and NXDOMAIN handling, which
 * SaveFile writes to the settings file and applies again on load.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;


using Ixledor.Library;

namespace FenteLix
{
    [DataContract]
    public enum PausePolicy
    {
        [EnumMember]
        NEVER,
        [EnumMember]
        ONNOINTERNET
    }

    [DataContract]
    public enum PowerManagementState
    {
        [EnumMember]
        NONE,
        [EnumMember]
        RUNNING
    }

    [DataContract]
    public enum NxDomainState
    {
        [EnumMember]
        OFF,
        [EnumMember]
        ON
    }
}
