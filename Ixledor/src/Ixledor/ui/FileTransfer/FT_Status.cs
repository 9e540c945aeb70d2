namespace Ixledor.ui.FileTransfer
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Members are marked as EnumMember so each status keeps its name across data-contract
    /// serialization.
    /// </summary>
    [DataContract]
    public enum FT_Status
    {
        [EnumMember]PENDING,  //Offered and not yet answered
        [EnumMember]OFFERED,  //They sent us an offer to transfer
        [EnumMember]TRANSFERRING,  //We accepted and are transferring
        [EnumMember]COMPLETE,   //Transfer complete
        [EnumMember]REJECTED,   //We rejected the offer
        [EnumMember]FAILURE,    //Something very bad happened
    }
}
