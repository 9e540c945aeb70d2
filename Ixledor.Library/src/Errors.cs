using System.Runtime.Serialization;

namespace Ixledor
{
	/// <summary>
	/// An error code and its text, shown to the user and sent between the service and the UI.
	/// </summary>
	[DataContract]
	public class Errors
	{
		[DataMember]
		public string errorText;

		[DataMember]
		public uint errorCode;
	}
}
