// Stand-in for the data type of the outside NAT driver library (WinPkLib): the NAT configuration of one
// side (upstream or downstream) as the service reports it. The service's NAT stand-in declares the same contract.
using System.Runtime.Serialization;

namespace WinPkLib
{
	public partial class NAT
	{
		[DataContract(Name = "NATInterfaceData", Namespace = "http://schemas.datacontract.org/2004/07/WinPkLib")]
		public class InterfaceData
		{
			[DataMember] public string Guid;
			[DataMember] public string Ip;
		}
	}
}
