using System.Runtime.Serialization;

namespace FenteLix
{
    /// <summary>
    /// Sharing lifecycle states exchanged through data contracts; member names are part of the
    /// contract, so renaming them breaks clients.
    /// </summary>
    [DataContract]
    public enum SharingStatus
    {
        [EnumMember]
        Disabled,
        [EnumMember]
        Enabled,
        [EnumMember]
        Starting,
        [EnumMember]
        Stopping,
        [EnumMember]
        Restarting,
        [EnumMember]
        Paused
    };

    [DataContract]
    public enum SharingType
    {
        [EnumMember]
        AP,
        [EnumMember]
        ADHOC,
        [EnumMember]
        ETHER
    };

    [DataContract]
    public enum EncryptionMethod
    {
        [EnumMember]
        WPA2,
        [EnumMember]
        WEP,
        [EnumMember]
        NONE
    }

    [DataContract]
    public enum InterfaceState
    {
        [EnumMember]
        ERROR,          //Driver or critical error
        [EnumMember]
        HARDDISABLED,   //Device is unavailable (missing or disabled via hardware)
        [EnumMember]
        SOFTDISABLED,   //Device is unavailable (turned off via software)
        [EnumMember]
        DISCONNECTED,   //Device is connected but has no connection or is connecting
        [EnumMember]
        ENABLED         //Device is connected to a network
    }

    /// <summary>
    /// The public parameterless constructor is needed for deserialization; it leaves mode and enc
    /// at their first enum members, AP and WPA2.
    /// </summary>
    [DataContract]
    public class SharingMode
    {
        [DataMember]
        public SharingType mode;
        [DataMember]
        public EncryptionMethod enc;

        public SharingMode(SharingType mode, EncryptionMethod enc)
        {
            this.mode = mode;
            this.enc = enc;
        }

        public SharingMode()
        {

        }
    }
}
