// Stand-in for the managed WLAN API (NativeWifi): one WLAN interface per wireless adapter of this machine
// (none where it has none). What only the WLAN API knows (hosted network, ad hoc ciphers, saved profiles,
// channel) is answered as unsupported or empty; the radio is on when the adapter is up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace NativeWifi
{
	public class Wlan
	{
		public enum DOT11_AUTH_ALGORITHM { IEEE80211_Open = 1 }
		public enum DOT11_CIPHER_ALGORITHM { None = 0, WEP = 0x101 }

		public struct DOT11_AUTH_CIPHER_PAIR
		{
			public DOT11_AUTH_ALGORITHM AuthAlgoId;
			public DOT11_CIPHER_ALGORITHM CipherAlgoId;
		}
	}

	public class WlanClient
	{
		public WlanInterface[] Interfaces
		{
			get { return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).Select(n => new WlanInterface(n)).ToArray(); }
		}

		public class WlanInterface
		{
			private readonly NetworkInterface adapter;

			public WlanInterface(NetworkInterface adapter)
			{
				this.adapter = adapter;
			}

			/// <summary>
			/// The adapter id when it is a GUID (Windows); Guid.Empty elsewhere.
			/// </summary>
			public Guid InterfaceGuid
			{
				get { Guid guid; Guid.TryParse(adapter.Id, out guid); return guid; }
			}

			public int Channel
			{
				get { throw new NotSupportedException("The channel is known only to the WLAN API."); }
			}

			public bool RadioSoftwareState { get { return adapter.OperationalStatus == OperationalStatus.Up; } }
			public bool RadioHardwareState { get { return adapter.OperationalStatus != OperationalStatus.NotPresent; } }
			public bool GetHostedNetworkSupport() { return false; }
			public IEnumerable<Wlan.DOT11_AUTH_CIPHER_PAIR> GetAdHocAuthCipherPairs() { return new Wlan.DOT11_AUTH_CIPHER_PAIR[0]; }
			public string[] GetProfileNames() { return new string[0]; }
		}
	}
}
