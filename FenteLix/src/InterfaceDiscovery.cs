/*
 * Builds the list of network interfaces the program can work with by merging the filter driver's
 * list of TCP/IP-bound adapters, .NET NetworkInterface data, a registry value per adapter and WLAN
 * radio capabilities, then letting dialer and shareable plugins amend, replace or add entries.
 * GetConnectionInterfaces calls EnumerateInterfaces, drops the adapter whose GUID HostedNetwork
 * reports on Windows 7 and later, and logs every entry. StartNat and StopNat wrap the NAT service.
 * FindDnsAddressForAdapter reuses the driver walk to map a WAN adapter's MAC to an IPv4 address
 * and passes it to FindDnsAddressForIp. FormatAddress and GetRasIpOffset are shared by both driver
 * walks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using log4net;
using Ixledor.Library;
using Ixledor.Library.Network.Adapter;
using Ixledor.Plugin;
using Ixledor.Plugin.Settings;
using FenteLix;
using NativeWifi;
using NdisapiSpace;
using Win32APISPace;
using WinPkLib;

/// <summary>
/// Holds only static members; apart from logger it keeps no state, so every call rebuilds its data
/// from the system.
/// </summary>
internal sealed class InterfaceDiscovery
{
	/// <summary>
	/// An adapter whose medium equals MediumWan is read through its RAS links rather than as a
	/// single adapter; a link on a MediumWirelessWan adapter that matches a NetworkInterface
	/// becomes PPIP.
	/// </summary>
	private const uint MediumWan = 3;
	private const uint MediumWirelessWan = 9;
	/// <summary>
	/// Both loops over driver adapters stop at MaxAdapters even if the driver reports more, and RAS
	/// link loops stop at MaxRasLinks.
	/// </summary>
	private const int MaxAdapters = 32;
	private const int MaxRasLinks = 256;
	/// <summary>
	/// Adapter names sit in fixed 256-byte slots, so adapter 3 starts at byte 768; MACs are packed
	/// 6 bytes each, so adapter 2 uses bytes 12 to 17.
	/// </summary>
	private const int AdapterNameSize = 256;
	private const int MacLength = 6;

	protected static readonly ILog logger = LogManager.GetLogger(typeof(InterfaceDiscovery));

	public static InterfaceData[] GetConnectionInterfaces()
	{
		// On Windows 7 and later the GUID from HostedNetwork is compared with each entry; if the
		// lookup throws, the error is logged and the list is returned whole.
		List<InterfaceData> interfaces = EnumerateInterfaces();
		try
		{
			if (OS.IsAtLeastWin7())
			{
				string virtualGuid = HostedNetwork.GetVirtualAdapterGuid();
				foreach (InterfaceData item in interfaces)
				{
					if (Comparators.CompareGuidStrings(item.Guid, virtualGuid))
					{
						// Removing inside the foreach is allowed only because the loop breaks at
						// once; iterating on after Remove would throw InvalidOperationException.
						interfaces.Remove(item);
						break;
					}
				}
			}
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370515746), ex);
		}

		logger.Info(Strings.Get(-370515923));
		logger.Info(Strings.Get(-370515957));
		// The loop only logs fields and reads no result back, so it does not change what is
		// returned.
		foreach (InterfaceData item in interfaces)
		{
			logger.Info(Strings.Get(-370515842) + item.Name);
			logger.Info(Strings.Get(-370515862) + item.Guid);
			logger.Info(Strings.Get(-370515880) + item.Mac);
			logger.Info(Strings.Get(-370515889) + item.Ip);
			logger.Info(Strings.Get(-370515009) + item.Type);
			logger.Info(Strings.Get(-370515027) + item.Speed);
			logger.Info(Strings.Get(-370515070) + item.State);
			if (item.ExtraData != null)
			{
				WirelessInterfaceInformation wireless = item.ExtraData as WirelessInterfaceInformation;
				if (wireless != null)
				{
					logger.Info(Strings.Get(-370514953) + wireless.Channel);
				}
			}
			if (item.dialerPlugin != null)
			{
				logger.Info(Strings.Get(-370514966) + item.dialerPlugin.Name);
			}
			foreach (PluginSettingCollection collection in item.upstreamSettings)
			{
				logger.Info(Strings.Get(-370514978) + collection.name);
				foreach (string key in collection.settings.Keys)
				{
					logger.Info(Strings.Get(-370515143) + collection.settings[key].Name);
				}
			}
			if (item.shareablePlugin != null)
			{
				logger.Info(Strings.Get(-370515160) + item.shareablePlugin.Name);
			}
			foreach (PluginSettingCollection collection in item.downstreamSettings)
			{
				logger.Info(Strings.Get(-370515172) + collection.name);
				foreach (string key in collection.settings.Keys)
				{
					logger.Info(Strings.Get(-370515143) + collection.settings[key].Name);
				}
			}
		}
		logger.Info(Strings.Get(-370515923));
		// Returns a new array, so callers cannot change the list built here.
		return interfaces.ToArray();
	}

	/// <summary>
	/// Runs four passes over one list: the driver walk, mode and state fill-in, dialer plugins,
	/// then shareable plugins. Each stage has its own try so a failure keeps whatever earlier
	/// stages added.
	/// </summary>
	public static List<InterfaceData> EnumerateInterfaces()
	{
		// If GetAllNetworkInterfaces throws, the empty array means later GUID and IP matches
		// simply find nothing.
		NetworkInterface[] networkInterfaces = new NetworkInterface[0];
		try
		{
			networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
		}
		catch (Exception)
		{
		}

		List<InterfaceData> interfaces = new List<InterfaceData>();
		try
		{
			// version drives name conversion and the RAS IP offset. The results of the two Ndisapi
			// calls before OpenFilterDriver are not used here.
			OSVERSIONINFO version = OSVERSIONINFO.GetVersion();
			Ndisapi.GetMTUDecrement();
			Ndisapi.GetAdaptersStartupMode();
			IntPtr driver = Ndisapi.OpenFilterDriver(Strings.Get(-370520096));
			TCP_AdapterList adapterList = default(TCP_AdapterList);
			GCHandle handle = GCHandle.Alloc(adapterList);
			if (Ndisapi.IsDriverLoaded(driver))
			{
				if (Ndisapi.GetTcpipBoundAdaptersInfo(driver, ref adapterList))
				{
					// A count at or above the cap is logged as fatal, but only the first 32
					// adapters are read; a count of zero is logged and the loop does not run.
					if (adapterList.m_nAdapterCount >= MaxAdapters)
					{
						logger.Fatal(Strings.Get(-370515076));
					}
					if (adapterList.m_nAdapterCount == 0)
					{
						logger.Debug(Strings.Get(-370515123) + adapterList.m_nAdapterCount);
						logger.Fatal(Strings.Get(-370515281));
					}
					for (int index = 0; index < adapterList.m_nAdapterCount && index < MaxAdapters; index++)
					{
						// Each adapter has its own try, so one adapter that throws is logged and
						// the rest are still read.
						try
						{
							// The raw name is decoded from its slot with Encoding.Default and cut
							// at the first NUL.
							string rawName = Encoding.Default.GetString(adapterList.m_szAdapterNameList, index * AdapterNameSize, AdapterNameSize);
							string friendlyName = Ndisapi.ConvertAdapterName(adapterList.m_szAdapterNameList, index * AdapterNameSize, (uint)version.dwPlatformId, (uint)version.dwMajorVersion);
							ADAPTER_MODE mode = default(ADAPTER_MODE);
							mode.hAdapterHandle = adapterList.m_nAdapterHandle[index];
							Ndisapi.GetAdapterMode(driver, ref mode);
							string adapterName = TrimAtNull(rawName);

							if (adapterList.m_nAdapterMediumList[index] != MediumWan)
							{
								try
								{
									InterfaceData data = new InterfaceData();
									data.Name = friendlyName;
									// The GUID is the text after the last separator; if there is
									// none, LastIndexOf gives -1, so Substring(0) keeps the whole
									// name.
									data.Guid = adapterName.Substring(adapterName.LastIndexOf(Strings.Get(-370539543)) + 1);
									data.Mac = FormatAddress(Strings.Get(-370515318), adapterList.m_czCurrentAddress, index * MacLength, MacLength);
									data.Type = InterfaceType.ETHERNET;
									// Only the first address is kept; an empty result leaves Ip
									// null.
									string[] addresses = Information.GetIpForGuid(data.Guid);
									if (addresses.Length == 0)
									{
										data.Ip = null;
									}
									else
									{
										data.Ip = addresses[0];
									}
									// -1 marks an unknown speed and is replaced only when a
									// NetworkInterface with the same GUID is found; with no match,
									// the entry keeps type ETHERNET and the driver name.
									data.Speed = -1;
									foreach (NetworkInterface networkInterface in networkInterfaces)
									{
										if (Comparators.CompareGuidStrings(networkInterface.Id, data.Guid))
										{
											// NetworkInterface.Speed is in bits per second,
											// divided here by 1024; for example 100,000,000 gives
											// 97656.25.
											data.Speed = networkInterface.Speed / 1024d;
											// The && short-circuits, so HasInternet is not called
											// for an interface that is not Up.
											data.hasInternet = networkInterface.OperationalStatus == OperationalStatus.Up && Information.HasInternet(data.Guid);
											int medium = Registry.ReadDword(Microsoft.Win32.Registry.LocalMachine, Strings.Get(-370515238) + data.Guid.ToUpper() + Strings.Get(-370515341), Strings.Get(-370515359));
											// A registry value of 2 makes the entry WIFI; any
											// other value, including a missing one, makes it LAN.
											if (medium == 2)
											{
												data.Type = InterfaceType.WIFI;
											}
											else
											{
												data.Type = InterfaceType.LAN;
											}
											data.Name = networkInterface.Description;
											logger.Debug(Strings.Get(-370515370) + data.Name + Strings.Get(-370515387) + networkInterface.NetworkInterfaceType + Strings.Get(-370514504) + medium);
											break;
										}
									}
									// WarnNoInternet and ENABLED are set whether or not a match
									// was found; the second pass may change the state.
									data.WarnNoInternet = true;
									data.State = InterfaceState.ENABLED;
									interfaces.Add(data);
								}
								catch (Exception ex)
								{
									logger.Error(Strings.Get(-370514537), ex);
								}
							}
							else
							{
								// The unmanaged buffer is sized to RAS_LINKS and freed in the
								// finally on every path, including a failed GetRasLinks.
								IntPtr linksBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RAS_LINKS)));
								try
								{
									if (Ndisapi.GetRasLinks(driver, adapterList.m_nAdapterHandle[index], linksBuffer))
									{
										RAS_LINKS links = (RAS_LINKS)Marshal.PtrToStructure(linksBuffer, typeof(RAS_LINKS));
										if (links.nNumberOfLinks >= MaxRasLinks)
										{
											logger.Fatal(Strings.Get(-370514458));
										}
										// Each link becomes its own entry, so one WAN adapter can
										// add several entries that share the driver name.
										for (int link = 0; link < links.nNumberOfLinks && link < MaxRasLinks; link++)
										{
											// Four bytes at a version-dependent offset in
											// ProtocolBuffer are formatted as the link's IPv4
											// address.
											string ip = FormatAddress(Strings.Get(-370514634), links.RasLinks[link].ProtocolBuffer, GetRasIpOffset(version), 4);

											InterfaceData data = new InterfaceData();
											data.Name = friendlyName;
											data.Guid = adapterName.Substring(adapterName.LastIndexOf(Strings.Get(-370539543)) + 1);
											// Unlike the non-WAN branch, the MAC comes from the
											// link's own LocalAddress at offset 0.
											data.Mac = FormatAddress(Strings.Get(-370515318), links.RasLinks[link].LocalAddress, 0, MacLength);
											data.Type = InterfaceType.WAN;
											data.Ip = ip;
											data.Speed = -1;
											// Links are matched to a NetworkInterface by comparing
											// the formatted IP with each unicast address string;
											// the first interface that carries it wins, and its Id
											// then replaces the GUID taken from the adapter name.
											foreach (NetworkInterface networkInterface in networkInterfaces)
											{
												bool matches = false;
												foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
												{
													if (address.Address.ToString().Equals(ip))
													{
														matches = true;
														break;
													}
												}
												if (matches)
												{
													try
													{
														// The Guid constructor throws when Name is not GUID
														// text. If Name parses as a GUID, the Description is
														// used; otherwise Name itself is kept.
														new Guid(networkInterface.Name);
														data.Name = networkInterface.Description;
													}
													catch (Exception)
													{
														data.Name = networkInterface.Name;
													}
													data.Guid = networkInterface.Id;
													data.Speed = networkInterface.Speed / 1024d;
													data.hasInternet = networkInterface.OperationalStatus == OperationalStatus.Up && Information.HasInternet(data.Guid);
													if (adapterList.m_nAdapterMediumList[index] == MediumWirelessWan)
													{
														data.Type = InterfaceType.PPIP;
													}
													else
													{
														data.Type = InterfaceType.WAN;
													}
													break;
												}
											}
											data.WarnNoInternet = true;
											data.State = InterfaceState.ENABLED;
											interfaces.Add(data);
										}
									}
									else
									{
										logger.Error(Strings.Get(-370514648));
									}
								}
								catch (Exception ex)
								{
									logger.Error(Strings.Get(-370514571), ex);
								}
								finally
								{
									Marshal.FreeHGlobal(linksBuffer);
								}
							}
						}
						catch (Exception ex)
						{
							logger.Error(Strings.Get(-370514623), ex);
						}
					}
				}
				else
				{
					logger.Error(Strings.Get(-370514775));
				}
			}
			else
			{
				logger.Error(Strings.Get(-370514695));
			}
			// The driver is closed and the handle freed only when no exception reached the outer
			// catch.
			Ndisapi.CloseFilterDriver(driver);
			handle.Free();
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514896), ex);
		}

		// Iterating a ToArray copy lets the list be walked while entries are updated.
		WlanClient client = new WlanClient();
		WlanClient.WlanInterface[] wlanInterfaces = client.Interfaces;
		foreach (InterfaceData data in interfaces.ToArray())
		{
			// Starts every entry with no modes, so WAN, PPIP and unmatched entries end up with an
			// empty array.
			data.SupportedModes = new SharingMode[0];
			// A LAN or ETHERNET entry with a matching NetworkInterface gets one ETHER mode without
			// encryption; its state becomes DISCONNECTED when the interface is Down and ENABLED
			// otherwise.
			if (data.Type == InterfaceType.LAN || data.Type == InterfaceType.ETHERNET)
			{
				foreach (NetworkInterface networkInterface in networkInterfaces)
				{
					if (Comparators.CompareGuidStrings(networkInterface.Id, data.Guid))
					{
						List<SharingMode> modes = new List<SharingMode>();
						modes.Add(new SharingMode(SharingType.ETHER, EncryptionMethod.NONE));
						data.SupportedModes = modes.ToArray();
						if (networkInterface.OperationalStatus == OperationalStatus.Down)
						{
							data.State = InterfaceState.DISCONNECTED;
						}
						else
						{
							data.State = InterfaceState.ENABLED;
						}
						break;
					}
				}
			}
			else if (data.Type == InterfaceType.WIFI)
			{
				// Only the first WLAN interface with the same GUID is used, because the loop
				// breaks after it.
				foreach (WlanClient.WlanInterface wlanInterface in wlanInterfaces)
				{
					if (!Comparators.CompareGuidStrings(data.Guid, wlanInterface.InterfaceGuid.ToString()))
					{
						continue;
					}

					List<SharingMode> modes = new List<SharingMode>();
					// Each capability probe has its own try, so a failing probe keeps the modes
					// already added.
					try
					{
						if (OS.IsAtLeastWin7() && wlanInterface.GetHostedNetworkSupport())
						{
							modes.Add(new SharingMode(SharingType.AP, EncryptionMethod.WPA2));
						}
					}
					catch (Exception ex)
					{
						logger.Error(Strings.Get(-370514916), ex);
					}
					try
					{
						// On Vista and later, only open-auth pairs with no cipher or WEP add ad
						// hoc modes and other pairs are ignored; before Vista both ad hoc modes
						// are added without asking the radio.
						if (OS.IsAtLeastVista())
						{
							foreach (Wlan.DOT11_AUTH_CIPHER_PAIR pair in wlanInterface.GetAdHocAuthCipherPairs())
							{
								if (pair.AuthAlgoId == Wlan.DOT11_AUTH_ALGORITHM.IEEE80211_Open && pair.CipherAlgoId == Wlan.DOT11_CIPHER_ALGORITHM.None)
								{
									modes.Add(new SharingMode(SharingType.ADHOC, EncryptionMethod.NONE));
								}
								else if (pair.AuthAlgoId == Wlan.DOT11_AUTH_ALGORITHM.IEEE80211_Open && pair.CipherAlgoId == Wlan.DOT11_CIPHER_ALGORITHM.WEP)
								{
									modes.Add(new SharingMode(SharingType.ADHOC, EncryptionMethod.WEP));
								}
							}
						}
						else
						{
							modes.Add(new SharingMode(SharingType.ADHOC, EncryptionMethod.NONE));
							modes.Add(new SharingMode(SharingType.ADHOC, EncryptionMethod.WEP));
						}
					}
					catch (Exception ex)
					{
						logger.Error(Strings.Get(-370514836), ex);
					}
					data.SupportedModes = modes.ToArray();

					try
					{
						if (OS.IsAtLeastVista())
						{
							// ExtraData is set before Channel is read, so if reading Channel
							// throws, the entry still holds the object with its default channel.
							WirelessInterfaceInformation wireless = new WirelessInterfaceInformation();
							data.ExtraData = wireless;
							wireless.Channel = wlanInterface.Channel;
						}
					}
					catch (Exception)
					{
						logger.Warn(Strings.Get(-370513995) + wlanInterface.InterfaceGuid);
					}

					try
					{
						if (OS.IsAtLeastVista())
						{
							// The hardware state is checked first: hardware off with software on
							// gives HARDDISABLED, and hardware on with software off gives
							// SOFTDISABLED.
							bool softwareOn = wlanInterface.RadioSoftwareState;
							bool hardwareOn = wlanInterface.RadioHardwareState;
							if (!hardwareOn)
							{
								data.State = InterfaceState.HARDDISABLED;
							}
							else if (!softwareOn)
							{
								data.State = InterfaceState.SOFTDISABLED;
							}
							else
							{
								data.State = InterfaceState.ENABLED;
							}
						}
						else
						{
							data.State = InterfaceState.ENABLED;
						}
					}
					catch (Exception ex)
					{
						logger.Error(Strings.Get(-370514017), ex);
					}
					break;
				}
			}
		}

		// Each adapter a dialer plugin reports is checked against a snapshot of the list, so
		// entries removed during the loop are still visited.
		try
		{
			foreach (AvailablePlugin plugin in Plugins.GetInstance().AvailableDialerPlugins)
			{
				try
				{
					foreach (PluggableAdapter adapter in ((IDialerPlugin)plugin.Instance).GetAdapters())
					{
						bool found = false;
						foreach (InterfaceData data in interfaces.ToArray())
						{
							// For a matching GUID, non-empty Name, Ip and Mac and a non-negative
							// Speed override the entry. hasInternet can only be set to true here,
							// never cleared, while WarnNoInternet is always overwritten. The
							// upstream settings are replaced by one collection for this plugin.
							if (Comparators.CompareGuidStrings(data.Guid, adapter.GUID))
							{
								found = true;
								if (!string.IsNullOrEmpty(adapter.Name))
								{
									data.Name = adapter.Name;
								}
								if (!string.IsNullOrEmpty(adapter.Ip))
								{
									data.Ip = adapter.Ip;
								}
								if (!string.IsNullOrEmpty(adapter.Mac))
								{
									data.Mac = adapter.Mac;
								}
								if (adapter.Speed >= 0)
								{
									data.Speed = adapter.Speed;
								}
								if (adapter.hasInternet)
								{
									data.hasInternet = adapter.hasInternet;
								}
								data.WarnNoInternet = adapter.WarnNoInternet;
								data.dialerPlugin = adapter.dialerInterface;
								PluginSettingCollection settings = new PluginSettingCollection(data.dialerPlugin);
								foreach (PluginSetting setting in adapter.settings)
								{
									settings.settings.Add(setting.Name, setting);
								}
								data.upstreamSettings.Clear();
								data.upstreamSettings.Add(settings);
							}
							else
							{
								// Any entry whose GUID is listed in the adapter's overriddenGuids
								// is removed from the live list. Any exception while reading that
								// list is ignored and the entry stays.
								try
								{
									foreach (string overriddenGuid in adapter.overriddenGuids)
									{
										if (Comparators.CompareGuidStrings(data.Guid, overriddenGuid))
										{
											interfaces.Remove(data);
											break;
										}
									}
								}
								catch (Exception)
								{
								}
							}
						}
						// An adapter that matched no entry is added as a new PLUGIN entry; Speed
						// is set only when the reported value is non-negative.
						if (!found)
						{
							InterfaceData data = new InterfaceData();
							data.Name = adapter.Name;
							data.Guid = adapter.GUID;
							data.Ip = adapter.Ip;
							data.Mac = adapter.Mac;
							data.Type = InterfaceType.PLUGIN;
							if (adapter.Speed >= 0)
							{
								data.Speed = adapter.Speed;
							}
							data.hasInternet = adapter.hasInternet;
							data.WarnNoInternet = adapter.WarnNoInternet;
							data.dialerPlugin = adapter.dialerInterface;
							PluginSettingCollection settings = new PluginSettingCollection(data.dialerPlugin);
							foreach (PluginSetting setting in adapter.settings)
							{
								settings.settings.Add(setting.Name, setting);
							}
							data.upstreamSettings.Clear();
							data.upstreamSettings.Add(settings);
							interfaces.Add(data);
						}
					}
				}
				catch (Exception ex)
				{
					// An exception drops the rest of that plugin's adapters but not the plugins
					// after it.
					logger.Error(Strings.Get(-370513951), ex);
				}
			}
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514117), ex);
		}

		try
		{
			// Runs after the dialer pass, so shareable plugins see, and can override or remove,
			// entries added by dialer plugins; here the downstream settings are the ones replaced.
			foreach (AvailablePlugin plugin in Plugins.GetInstance().AvailableShareablePlugins)
			{
				try
				{
					foreach (PluggableAdapter adapter in ((IShareablePlugin)plugin.Instance).GetAdapters())
					{
						bool found = false;
						foreach (InterfaceData data in interfaces.ToArray())
						{
							if (Comparators.CompareGuidStrings(data.Guid, adapter.GUID))
							{
								found = true;
								if (!string.IsNullOrEmpty(adapter.Name))
								{
									data.Name = adapter.Name;
								}
								if (!string.IsNullOrEmpty(adapter.Ip))
								{
									data.Ip = adapter.Ip;
								}
								if (!string.IsNullOrEmpty(adapter.Mac))
								{
									data.Mac = adapter.Mac;
								}
								if (adapter.Speed >= 0)
								{
									data.Speed = adapter.Speed;
								}
								if (adapter.hasInternet)
								{
									data.hasInternet = adapter.hasInternet;
								}
								data.WarnNoInternet = adapter.WarnNoInternet;
								data.shareablePlugin = adapter.shareableInterface;
								PluginSettingCollection settings = new PluginSettingCollection(data.shareablePlugin);
								foreach (PluginSetting setting in adapter.settings)
								{
									settings.settings.Add(setting.Name, setting);
								}
								data.downstreamSettings.Clear();
								data.downstreamSettings.Add(settings);
							}
							else
							{
								try
								{
									foreach (string overriddenGuid in adapter.overriddenGuids)
									{
										if (Comparators.CompareGuidStrings(data.Guid, overriddenGuid))
										{
											interfaces.Remove(data);
											break;
										}
									}
								}
								catch (Exception)
								{
								}
							}
						}
						if (!found)
						{
							InterfaceData data = new InterfaceData();
							data.Name = adapter.Name;
							data.Guid = adapter.GUID;
							data.Ip = adapter.Ip;
							data.Mac = adapter.Mac;
							data.Type = InterfaceType.PLUGIN;
							if (adapter.Speed >= 0)
							{
								data.Speed = adapter.Speed;
							}
							data.hasInternet = adapter.hasInternet;
							data.WarnNoInternet = adapter.WarnNoInternet;
							data.shareablePlugin = adapter.shareableInterface;
							PluginSettingCollection settings = new PluginSettingCollection(data.shareablePlugin);
							foreach (PluginSetting setting in adapter.settings)
							{
								settings.settings.Add(setting.Name, setting);
							}
							data.downstreamSettings.Clear();
							data.downstreamSettings.Add(settings);
							interfaces.Add(data);
						}
					}
				}
				catch (Exception ex)
				{
					logger.Error(Strings.Get(-370513951), ex);
				}
			}
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514117), ex);
		}
		return interfaces;
	}

	/// <summary>
	/// Cuts at the first NUL, so "eth\0\0" becomes "eth"; a string with no NUL is returned
	/// unchanged.
	/// </summary>
	public static string TrimAtNull(string value)
	{
		int end = value.IndexOf('\0');
		if (end >= 0)
		{
			return value.Substring(0, end);
		}
		return value;
	}

	/// <summary>
	/// Returns false without touching NAT when there is no private adapter. Otherwise it sets the
	/// server offset before starting the service with the internet connection and GUID from the
	/// service state.
	/// </summary>
	public static bool StartNat()
	{
		try
		{
			logger.Debug(Strings.Get(-370514163));
			string privateAdapter = SharingAdapter.GetPrivateAdapter();
			if (string.IsNullOrEmpty(privateAdapter))
			{
				return false;
			}
			IxledorState state = IxledorNOWService.GetIxledorState();
			logger.Debug(Strings.Get(-370514052) + DualServer.DUALSERVER_OFFSET + Strings.Get(-370540136));
			NAT.SetServerOffset(DualServer.DUALSERVER_OFFSET);
			logger.Debug(Strings.Get(-370514091) + state.data.internet + Strings.Get(-370525394) + state.data.internetGuid + Strings.Get(-370514098) + privateAdapter + Strings.Get(-370540136));
			NAT.StartNatService(state.data.internet, state.data.internetGuid, privateAdapter);
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514250), ex);
			// A failure is reported to the event log twice, once by numeric id and once by
			// message, and then false is returned.
			EventLog.Report(3472908290u);
			EventLog.Report(Strings.Get(-370514265));
			return false;
		}
		return true;
	}

	/// <summary>
	/// If StopNatService throws, FlushFirewall is skipped and false is returned.
	/// </summary>
	public static bool StopNat()
	{
		try
		{
			NAT.StopNatService();
			NAT.FlushFirewall();
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514182), ex);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Walks only the adapters whose medium equals MediumWan, and stops at the first link that
	/// yields a DNS address; it returns null when nothing matches or the driver is not loaded.
	/// </summary>
	public static string FindDnsAddressForAdapter(string mac)
	{
		logger.Debug(Strings.Get(-370514200));
		string dnsAddress = null;
		try
		{
			OSVERSIONINFO version = OSVERSIONINFO.GetVersion();
			Ndisapi.GetMTUDecrement();
			Ndisapi.GetAdaptersStartupMode();
			IntPtr driver = Ndisapi.OpenFilterDriver(Strings.Get(-370520096));
			TCP_AdapterList adapterList = default(TCP_AdapterList);
			GCHandle handle = GCHandle.Alloc(adapterList);
			if (Ndisapi.IsDriverLoaded(driver))
			{
				// The result is not checked; if adapterList stays at its default, the count is
				// zero and the loop does not run.
				Ndisapi.GetTcpipBoundAdaptersInfo(driver, ref adapterList);
				for (int index = 0; index < adapterList.m_nAdapterCount && dnsAddress == null; index++)
				{
					// Starting at IntPtr.Zero makes FreeHGlobal in the finally do nothing for
					// adapters that never allocate a buffer.
					IntPtr linksBuffer = IntPtr.Zero;
					try
					{
						string name = Ndisapi.ConvertAdapterName(adapterList.m_szAdapterNameList, index * AdapterNameSize, (uint)version.dwPlatformId, (uint)version.dwMajorVersion);
						logger.Debug(string.Format(Strings.Get(-370514235), index, name));
						if (adapterList.m_nAdapterMediumList[index] == MediumWan)
						{
							logger.Debug(Strings.Get(-370514378));
							linksBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RAS_LINKS)));
							// If GetRasLinks fails, a default RAS_LINKS with zero links is used,
							// so the inner loop is skipped.
							RAS_LINKS links = Ndisapi.GetRasLinks(driver, adapterList.m_nAdapterHandle[index], linksBuffer) ? (RAS_LINKS)Marshal.PtrToStructure(linksBuffer, typeof(RAS_LINKS)) : default(RAS_LINKS);
							logger.Debug(Strings.Get(-370514385) + links.nNumberOfLinks);
							for (int link = 0; link < links.nNumberOfLinks && link < MaxRasLinks && dnsAddress == null; link++)
							{
								// The compared MAC is the adapter's current address, not the
								// link's LocalAddress, so every link of a matching adapter matches
								// and the first one with a DNS address ends the search.
								string adapterMac = FormatAddress(Strings.Get(-370515318), adapterList.m_czCurrentAddress, index * MacLength, MacLength);
								byte[] buffer = links.RasLinks[link].ProtocolBuffer;
								// The console output depends on the OS version but does not affect
								// the returned address.
								if (version.dwMajorVersion != 4)
								{
									if (version.dwMajorVersion < 6)
									{
										Console.WriteLine(string.Format(Strings.Get(-370513500), buffer[8], buffer[9], buffer[10], buffer[11], buffer[4], buffer[5], buffer[6], buffer[7]));
									}
									else
									{
										Console.WriteLine(FormatAddress(Strings.Get(-370513500), buffer, 584, 8));
									}
								}
								string ip = FormatAddress(Strings.Get(-370514634), buffer, GetRasIpOffset(version), 4);

								logger.Debug(Strings.Get(-370514402) + mac + Strings.Get(-370514419) + adapterMac);
								// This is an exact string comparison, so the caller's mac must use
								// the same format that FormatAddress produces.
								if (mac.Equals(adapterMac))
								{
									dnsAddress = FindDnsAddressForIp(ip);
								}
							}
						}
					}
					catch (Exception ex)
					{
						logger.Error(Strings.Get(-370514200), ex);
					}
					finally
					{
						Marshal.FreeHGlobal(linksBuffer);
					}
				}
			}
			else
			{
				logger.Debug(Strings.Get(-370514310));
			}
			Ndisapi.CloseFilterDriver(driver);
			handle.Free();
		}
		catch (Exception ex)
		{
			logger.Error(Strings.Get(-370514200), ex);
		}
		return dnsAddress;
	}

	/// <summary>
	/// For each interface only the first IPv4 unicast address is compared. If it equals ip, the
	/// first IPv4 DNS server is returned; if that interface has none, the search stops and returns
	/// null.
	/// </summary>
	private static string FindDnsAddressForIp(string ip)
	{
		foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
		{
			bool found = false;
			foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
			{
				if (address.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					if (!address.Address.ToString().Equals(ip))
					{
						break;
					}
					found = true;
					foreach (IPAddress dns in networkInterface.GetIPProperties().DnsAddresses)
					{
						if (dns.AddressFamily == AddressFamily.InterNetwork)
						{
							return dns.ToString();
						}
					}
					break;
				}
			}
			if (found)
			{
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Major version 4 gives offset 4, below 6 otherwise gives 8, and 6 or above gives 584; for
	/// example version 6.1 reads the IP at byte 584.
	/// </summary>
	private static int GetRasIpOffset(OSVERSIONINFO version)
	{
		if (version.dwMajorVersion == 4)
		{
			return 4;
		}
		if (version.dwMajorVersion < 6)
		{
			return 8;
		}
		return 584;
	}

	/// <summary>
	/// Boxes count bytes starting at offset as format arguments, so offset 12 with count 6 passes
	/// bytes 12 to 17; a buffer shorter than offset + count throws IndexOutOfRangeException.
	/// </summary>
	private static string FormatAddress(string format, byte[] buffer, int offset, int count)
	{
		object[] parts = new object[count];
		for (int i = 0; i < count; i++)
		{
			parts[i] = buffer[offset + i];
		}
		return string.Format(format, parts);
	}
}
