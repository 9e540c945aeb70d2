// Stand-in for the NDIS filter driver and its API (NdisapiSpace): the driver's TCP/IP-bound adapters are this
// machine's own adapters from NetworkInterface (loopback left out), named by their id, with their MACs; no RAS links.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace NdisapiSpace
{
	public struct ADAPTER_MODE
	{
		public IntPtr hAdapterHandle;
		public uint dwFlags;
	}

	public struct RAS_LINK_INFO
	{
		public byte[] LocalAddress;
		public byte[] ProtocolBuffer;
	}

	public struct RAS_LINKS
	{
		public int nNumberOfLinks;
		public RAS_LINK_INFO[] RasLinks;
	}

	public struct TCP_AdapterList
	{
		public int m_nAdapterCount;
		public byte[] m_szAdapterNameList;
		public IntPtr[] m_nAdapterHandle;
		public uint[] m_nAdapterMediumList;
		public byte[] m_czCurrentAddress;
	}

	public static class Ndisapi
	{
		private const int MaxAdapters = 32, NameSize = 256, MacLength = 6;

		/// <summary>
		/// Always returns a fixed handle of 1 without opening any driver, so IsDriverLoaded is true
		/// for it; the real call opens the filter driver.
		/// </summary>
		public static IntPtr OpenFilterDriver(string name) { return new IntPtr(1); }
		public static bool IsDriverLoaded(IntPtr driver) { return driver != IntPtr.Zero; }
		public static void CloseFilterDriver(IntPtr driver) { }
		public static void GetMTUDecrement() { }
		public static void GetAdaptersStartupMode() { }
		/// <summary>
		/// Always sets the flags to 0 for any adapter, where the real driver reports that adapter's
		/// current filter mode.
		/// </summary>
		public static void GetAdapterMode(IntPtr driver, ref ADAPTER_MODE mode) { mode.dwFlags = 0; }
		public static bool GetRasLinks(IntPtr driver, IntPtr adapter, IntPtr links) { return false; }

		/// <summary>
		/// Names in NameSize slots and MACs in MacLength runs, as the driver packs them; every medium is 802.3 (0).
		/// </summary>
		public static bool GetTcpipBoundAdaptersInfo(IntPtr driver, ref TCP_AdapterList list)
		{
			NetworkInterface[] adapters = Adapters().Take(MaxAdapters).ToArray();
			list.m_nAdapterCount = adapters.Length;
			list.m_szAdapterNameList = new byte[MaxAdapters * NameSize];
			list.m_nAdapterHandle = new IntPtr[MaxAdapters];
			list.m_nAdapterMediumList = new uint[MaxAdapters];
			list.m_czCurrentAddress = new byte[MaxAdapters * MacLength];
			for (int i = 0; i < adapters.Length; i++)
			{
				byte[] name = Encoding.Default.GetBytes(adapters[i].Id);
				Array.Copy(name, 0, list.m_szAdapterNameList, i * NameSize, Math.Min(name.Length, NameSize - 1));
				byte[] mac = adapters[i].GetPhysicalAddress().GetAddressBytes();
				Array.Copy(mac, 0, list.m_czCurrentAddress, i * MacLength, Math.Min(mac.Length, MacLength));
				list.m_nAdapterHandle[i] = new IntPtr(i + 1);
			}
			return true;
		}

		/// <summary>
		/// platformId and majorVersion are ignored here, though the real library uses them to
		/// choose how to convert the name.
		/// </summary>
		public static string ConvertAdapterName(byte[] names, int offset, uint platformId, uint majorVersion)
		{
			string id = Encoding.Default.GetString(names, offset, NameSize).Split('\0')[0];
			NetworkInterface adapter = Adapters().FirstOrDefault(n => n.Id == id);
			return adapter == null ? id : adapter.Name;
		}

		private static NetworkInterface[] Adapters()
		{
			return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToArray();
		}
	}
}
