/*
 * Answers routing and address questions from the NetworkInterface list, which is read fresh on
 * every call. BestInterface picks an adapter for an address by subnet match and falls back to an
 * adapter with a gateway; the route methods return that adapter's Id or its first IPv4 address.
 * GUIDs are matched through Comparators.CompareGuidStrings, so braces and case do not matter.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Ixledor.Library.Network.Adapter
{
	/// <summary>
	/// Answers from the machine's own interfaces; an interface's GUID is its NetworkInterface.Id.
	/// </summary>
	public static class Information
	{
		public static string GetBestIntefaceGuidForRoute(string ip)
		{
			NetworkInterface adapter = BestInterface(ip);
			// null when no adapter matches and none has both a gateway and an IPv4 address.
			return adapter == null ? null : adapter.Id;
		}

		public static string GetBestIntefaceIpForRoute(string ip)
		{
			NetworkInterface adapter = BestInterface(ip);
			// First IPv4 address of the chosen adapter.
			return adapter == null ? null : Ipv4(adapter).Select(a => a.Address.ToString()).FirstOrDefault();
		}

		public static string[] GetIpForGuid(string guid)
		{
			// Empty array when no adapter has this GUID or the matching adapter has no IPv4
			// address.
			return NetworkInterface.GetAllNetworkInterfaces().Where(n => Comparators.CompareGuidStrings(n.Id, guid))
				.SelectMany(Ipv4).Select(a => a.Address.ToString()).ToArray();
		}

		public static bool HasInternet(string guid)
		{
			// Internet here means the adapter is up and has at least one gateway; the gateway
			// itself is not tested.
			return NetworkInterface.GetAllNetworkInterfaces().Any(n => Comparators.CompareGuidStrings(n.Id, guid)
				&& n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().GatewayAddresses.Count > 0);
		}

		private static UnicastIPAddressInformation[] Ipv4(NetworkInterface adapter)
		{
			return adapter.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToArray();
		}

		/// <summary>
		/// The interface whose subnet holds the address, else (or for a text that is no address)
		/// the one with a gateway.
		/// </summary>
		private static NetworkInterface BestInterface(string ip)
		{
			IPAddress target;
			// When the text does not parse, the subnet loop matches nothing and only the gateway
			// fallback applies.
			bool parsed = IPAddress.TryParse(ip, out target);
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface adapter in adapters)
			{
				foreach (UnicastIPAddressInformation address in Ipv4(adapter))
				{
					if (parsed && address.IPv4Mask != null && SameSubnet(address.Address, target, address.IPv4Mask))
					{
						return adapter;
					}
				}
			}
			return adapters.FirstOrDefault(n => n.GetIPProperties().GatewayAddresses.Count > 0 && Ipv4(n).Length > 0);
		}

		private static bool SameSubnet(IPAddress a, IPAddress b, IPAddress mask)
		{
			byte[] x = a.GetAddressBytes(), y = b.GetAddressBytes(), m = mask.GetAddressBytes();
			// Compares the four IPv4 bytes of both addresses under the mask.
			for (int i = 0; i < 4; i++)
			{
				if ((x[i] & m[i]) != (y[i] & m[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
