// Stand-in for the NAT driver library (WinPkLib.NAT): keeps in memory what the service asks of it (NAT started
// and its adapters, the UPnP flags, firewall entries) and never touches the machine's network.
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixledor.Library.Network.Adapter;

namespace WinPkLib
{
	public class NAT
	{
		[DataContract(Name = "NATInterfaceData", Namespace = "http://schemas.datacontract.org/2004/07/WinPkLib")]
		public class InterfaceData
		{
			[DataMember] public string Guid;
			[DataMember] public string Ip;
		}

		private static int serverOffset;
		private static bool running, internet, upnpServer = true, upnpForwarding = true;
		private static string internetGuid, privateGuid;
		private static Dictionary<string, List<string>> firewall = new Dictionary<string, List<string>>();

		public static void SetServerOffset(int offset) { serverOffset = offset; }
		public static void SetInternetAdapter(string guid) { internetGuid = guid; }
		public static void StopNatService() { running = false; }
		public static void SetUPnPServer(bool use) { upnpServer = use; }
		public static void SetUPnPForwarding(bool use) { upnpForwarding = use; }
		public static bool GetUPnPServer() { return upnpServer; }
		public static bool GetUPnPForwarding() { return upnpForwarding; }
		public static bool IsRunning() { return running; }
		public static bool IsUPnPServerRunning() { return running && upnpServer; }
		public static bool HaveUPnPForwardingServer() { return running && upnpForwarding; }

		public static void StartNatService(bool shareInternet, string internetAdapter, string privateAdapter)
		{
			internet = shareInternet;
			internetGuid = internetAdapter;
			privateGuid = privateAdapter;
			running = true;
		}

		/// <summary>
		/// The shared internet adapter with its address on this machine; null when nothing is shared.
		/// </summary>
		public static InterfaceData GetUpstream()
		{
			if (!running || !internet)
				return null;
			string[] ips = Information.GetIpForGuid(internetGuid);
			return new InterfaceData { Guid = internetGuid, Ip = ips.Length > 0 ? ips[0] : null };
		}

		/// <summary>
		/// The hotspot adapter with the address the service gave it.
		/// </summary>
		public static InterfaceData GetDownstream()
		{
			return running ? new InterfaceData { Guid = privateGuid, Ip = FenteLix.Control.GetInterfaceIp(privateGuid) } : null;
		}

		public static void FlushFirewall() { firewall.Clear(); }
		public static void RemoveFirewallEntry(string guid) { firewall.Remove(guid); }
		public static void AddFirewallEntry(string guid, int action) { firewall[guid] = new List<string> { "action " + action }; }
		public static void AddFirewallPortRuleToEntry(string guid, int port) { firewall[guid].Add("port " + port); }
		public static void AddFirewallProtocolRuleToEntry(string guid, int protocol) { firewall[guid].Add("protocol " + protocol); }
	}
}
