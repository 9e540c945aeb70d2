/*
 * Runs the hotspot service two ways: directly, through IxledorNOWService, SaveFile, IpChooser,
 * ClientRegistry and DualServer, and over HTTP, through a generated WCF client that WithClient
 * points at a host on a free loopback port. The constructor redirects both config variables to a
 * folder unique to this test instance and reloads settings, so every path taken from Directories
 * lands there. Dispose restores both variables and deletes the folder. Connected clients come only
 * from the lease file that WriteLeases writes, so a test writes it before it asks for clients.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml.Serialization;
using FenteLix;
using Ixledor.Library;
using Ixledor.Plugin;
using Ixledor.Plugin.Settings;
using Xunit;
using SC = Ixledor.ServiceComms.IxledorNOWServiceClient;

/// <summary>
/// The hotspot service (FenteLix). Each test runs with HOME and XDG_CONFIG_HOME in a fresh temporary
/// folder and fresh settings; the service is hosted in-process on a free 127.0.0.1 port.
/// </summary>
public class ServiceTests : IDisposable
{
	/// <summary>
	/// A server plugin that PluginLoader finds in the plugins folder, where the test puts a copy of this assembly.
	/// </summary>
	public class SettingsPlugin : IServerPlugin
	{
		/// <summary>
		/// A fixed value rather than a new Guid on each call, because
		/// PluginSettingIsSavedAndReadBack looks up the saved settings by this GUID's string form.
		/// </summary>
		public Guid GUID { get { return new Guid("6f1c2b1e-0d2a-4a53-9a3e-2f7c1b5a9e01"); } }
		public string Name { get { return "SettingsPlugin"; } }
		public void SettingChanged(PluginSetting setting) { }
		public void Dispose() { }
	}

	/// <summary>
	/// Field initializers run before the constructor body, and xUnit builds a new instance for
	/// every test, so each test gets its own folder name.
	/// </summary>
	private readonly string home = Path.Combine(Path.GetTempPath(), "ixledor-service-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read before the constructor overwrites the variables. Dispose writes these back, and writing
	/// null removes a variable that was unset before.
	/// </summary>
	private readonly string oldHome = Environment.GetEnvironmentVariable("HOME"), oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

	public ServiceTests()
	{
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
		// Loads settings from the fresh folder, so no earlier test's settings carry over into this
		// one.
		SaveFile.OpenSettings();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("HOME", oldHome);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
		// Recursive delete of the stored path. It runs after the variables are restored, so it
		// does not depend on them.
		Directory.Delete(home, true);
	}

	static string ConfigFile { get { return Directories.Settings + "\\config.xml"; } }
	static string BackupFile { get { return Directories.Settings + "\\backup.xml"; } }

	/// <summary>
	/// Each line is "MAC IP hostname". The hostname may be left off, as the second lease in
	/// ClientRightsFollowTheDefaultAndEachSetting shows.
	/// </summary>
	static void WriteLeases(params string[] lines)
	{
		File.WriteAllLines(Directories.Cache + "leases.txt", lines);
	}

	/// <summary>
	/// Port 0 makes the OS pick a free loopback port, and the listener is stopped at once so the
	/// service host can take that port over HTTP. In the finally block, Abort rather than Close
	/// tears the channel down without a closing exchange, so a faulted channel does not throw over
	/// an assertion failure. The host is always closed, which frees the port.
	/// </summary>
	static void WithClient(Action<SC.IxledorWCFClient> calls)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/IxledorWCF";
		probe.Stop();
		ServiceHost host = FenteLix.Program.Host(url);
		SC.IxledorWCFClient client = new SC.IxledorWCFClient(new BasicHttpBinding(), new EndpointAddress(url));
		try
		{
			calls(client);
		}
		finally
		{
			client.Abort();
			host.Close();
		}
	}

	[Fact]
	public void ClientStartsReloadsAndStopsSharingOverWcf()
	{
		WithClient(client =>
		{
			// Written before any query, so the service finds this client once sharing starts.
			WriteLeases("02:00:00:00:00:01 172.26.1.20 phone");
			// Takes whatever adapter the service reports first, so the test does not depend on
			// this machine's adapter names.
			string adapter = client.GetState().interfaceList[0].Guid;
			SC.HotspotSettings settings = new SC.HotspotSettings { ssid = "TestNet", currentAPGuid = adapter, internet = false,
				currentAPMode = new SC.SharingMode { mode = SC.SharingType.ETHER, enc = SC.EncryptionMethod.NONE } };

			// Reloading while stopped only saves the settings.
			client.ReloadWith(settings);
			Assert.Equal(SC.SharingStatus.Disabled, client.GetStatus());
			Assert.Contains("<ssid>TestNet</ssid>", File.ReadAllText(ConfigFile));

			client.StartWith(settings);
			Assert.Equal(SC.SharingStatus.Enabled, client.GetStatus());
			Assert.True(client.GetRunning());
			Assert.Equal("TestNet", client.GetState().data.ssid);
			var hotspot = client.GetNATConfigDownstream();
			Assert.Equal(adapter, hotspot.Guid);
			// Compared with a fresh IpChooser pick, so the test relies on IpChooser giving the
			// same address while nothing about the networks has changed.
			Assert.Equal(IpChooser.GetUseableIp(), hotspot.Ip);
			// The lease written above is the only client, reported as connected and carrying the
			// lease's hostname.
			SC.IxledorNOWClientData phone = Assert.Single(client.GetClients());
			Assert.Equal("phone", phone.hostname);
			Assert.Equal(SC.ClientState.Connected, phone.state);

			// A reload with no settings keeps sharing enabled and NAT on.
			client.Reload();
			Assert.Equal(SC.SharingStatus.Enabled, client.GetStatus());
			Assert.True(client.IsNatting());

			client.Stop();
			Assert.Equal(SC.SharingStatus.Disabled, client.GetStatus());
			Assert.False(client.IsNatting());
			// After Stop the adapter has no address left, and the lease's client stays listed but
			// is marked disconnected.
			Assert.Null(FenteLix.Control.GetInterfaceIp(adapter));
			Assert.Equal(SC.ClientState.Disconnected, client.GetClients()[0].state);
		});
	}

	[Fact]
	public void StartOnAnAdapterThisMachineLacksFailsWithItsError()
	{
		// Called directly, with no host, so the ActionResult and its error code are read exactly
		// as the service builds them.
		IxledorNOWService service = new IxledorNOWService();
		ActionResult result = service.StartWith(new HotspotSettings { currentAPGuid = "no-such-adapter", currentAPMode = new SharingMode(SharingType.ETHER, EncryptionMethod.NONE) });
		Assert.False(result.success);
		// The error code the service returns for an adapter GUID this machine lacks. The failed
		// start leaves status Disabled and NAT off.
		Assert.Equal(3472904193u, result.error.errorCode);
		Assert.Equal(SharingStatus.Disabled, service.GetStatus());
		Assert.False(service.IsNatting());
	}

	[Fact]
	public void SettingsComeFromConfigThenBackupThenDefaults()
	{
		// GetSettings hands out the live settings object, so changing ssid here is what Save then
		// writes to the config file.
		IxledorNOWService.GetSettings().ssid = "FromConfig";
		SaveFile.Save();
		// The backup is the config with only the SSID changed, so the SSID alone shows which file
		// was read.
		File.WriteAllText(BackupFile, File.ReadAllText(ConfigFile).Replace("FromConfig", "FromBackup"));
		// Both files are valid here, and the config wins.
		SaveFile.OpenSettings();
		Assert.Equal("FromConfig", IxledorNOWService.GetSettings().ssid);

		File.WriteAllText(BackupFile, File.ReadAllText(ConfigFile).Replace("FromConfig", "FromBackup"));
		// An unparsable config makes the loader fall back to the backup and write the recovered
		// settings back into the config file.
		File.WriteAllText(ConfigFile, "<broken");
		SaveFile.OpenSettings();
		Assert.Equal("FromBackup", IxledorNOWService.GetSettings().ssid);
		Assert.Contains("FromBackup", File.ReadAllText(ConfigFile));

		// With neither file present, the SSID comes from AppDefaults.
		File.Delete(ConfigFile);
		File.Delete(BackupFile);
		SaveFile.OpenSettings();
		Assert.Equal(AppDefaults.GetInstance().DefaultSsid, IxledorNOWService.GetSettings().ssid);
	}

	[Fact]
	public void OldFormatSettingsAreMigratedAndRewritten()
	{
		// Builds a file in the older DataStorage layout by serializing that type directly. Its
		// values differ from the defaults, so each migrated field can be checked.
		SaveFile.DataStorage old = new SaveFile.DataStorage();
		old.ssid = "OldNet";
		old.maxClients = 3;
		old.running = true;
		old.internetGuid = "old-adapter";
		old.nxDomain = NxDomainState.OFF;
		old.useUPnPServer = false;
		old.clientList.Add(new IxledorNOWClientData { MacString = "02:00:00:00:00:09", displayName = "tablet" });
		using (StreamWriter writer = new StreamWriter(ConfigFile))
			new XmlSerializer(typeof(SaveFile.DataStorage)).Serialize(writer, old);

		SaveFile.OpenSettings();

		HotspotSettings settings = IxledorNOWService.GetSettings();
		Assert.Equal("OldNet", settings.ssid);
		Assert.Equal(3, settings.maxClients);
		// The old running flag is not carried over, and the old internet adapter GUID is replaced
		// by the default. The SSID, client limit, NXDOMAIN handling, UPnP choice and client list
		// are kept.
		Assert.False(settings.ConfiguredToRun);
		Assert.Equal(new HotspotSettings().internetGuid, settings.internetGuid);
		IxledorNOWService service = new IxledorNOWService();
		Assert.Equal(NxDomainState.OFF, service.GetNxDomainHandling());
		Assert.False(service.GetUPnPServer());
		Assert.Equal("tablet", Assert.Single(ClientRegistry.GetMobileSharingData()).displayName);
		// Loading rewrote the file in the current format, whose root element is checked here.
		Assert.Contains("<IxledorSaveFileXml", File.ReadAllText(ConfigFile));
	}

	[Fact]
	public void IpChooserSkipsItsBlackListAndGivesUpWhenAllIsBlackListed()
	{
		// info stays referenced after SetIpInformation. Entries added to it later change what
		// GetUseableIp returns, as the second assertion shows.
		IpChooser.IpInformation info = new IpChooser.IpInformation();
		info.blackListedIps.Add(new IpChooser.AvoidedIPRange("172.16.0.0", "255.240.0.0"));
		IpChooser.SetIpInformation(info);
		Assert.Matches(@"^192\.168\.\d+\.1$", IpChooser.GetUseableIp(true));

		info.blackListedIps.Add(new IpChooser.AvoidedIPRange("192.168.0.0", "255.255.0.0"));
		Assert.Equal("", IpChooser.GetUseableIp(true));
	}

	[Fact]
	public void IpChooserAvoidsKnownRangesAndDropsAStaleOneWhenNothingElseIsFree()
	{
		IpChooser.IpInformation info = new IpChooser.IpInformation();
		info.avoidedIps.Add(new IpChooser.AvoidedIPRange("172.26.0.0", "255.255.0.0"));
		IpChooser.SetIpInformation(info);
		string ip = IpChooser.GetUseableIp(true);
		Assert.StartsWith("172.", ip);
		Assert.False(ip.StartsWith("172.26."), ip);

		info.avoidedIps.Clear();
		IpChooser.AvoidedIPRange stale = new IpChooser.AvoidedIPRange("172.16.0.0", "255.240.0.0");
		// Set far in the past, so this avoided range counts as stale.
		stale.lastSeen = new DateTime(2000, 1, 1);
		info.avoidedIps.Add(stale);
		info.blackListedIps.Add(new IpChooser.AvoidedIPRange("192.168.0.0", "255.255.0.0"));
		Assert.StartsWith("172.", IpChooser.GetUseableIp(true));
		Assert.DoesNotContain(stale, info.avoidedIps);
	}

	[Fact]
	public void PluginSettingIsSavedAndReadBack()
	{
		// The loader scans the plugins folder under the install directory. Copying this test
		// assembly there is how the nested SettingsPlugin type gets found.
		string folder = Path.Combine(Directories.Install, "plugins");
		Directory.CreateDirectory(folder);
		// Overwrite is on, so a copy left by an earlier run does not make File.Copy throw.
		File.Copy(typeof(ServiceTests).Assembly.Location, Path.Combine(folder, "ServiceTestsPlugin.dll"), true);
		Plugins.GetInstance().FindPlugins();
		WithClient(client =>
		{
			client.SetPluginSetting("SettingsPlugin", new PluginSetting { Name = "server", Value = "127.0.0.1" });
			Assert.Equal("127.0.0.1", client.GetPluginSetting("SettingsPlugin", "server").Value);
		});
		// Read back from disk after WithClient has closed the host. The file is keyed first by the
		// plugin's GUID string, then by setting name.
		Dictionary<string, PluginSettingCollection> saved = Loaders.LoadSettings(Directories.Settings + "PluginSettings.xml");
		Assert.Equal("127.0.0.1", saved[new SettingsPlugin().GUID.ToString()].settings["server"].Value);
	}

	[Fact]
	public void ClientRightsFollowTheDefaultAndEachSetting()
	{
		IxledorNOWService service = new IxledorNOWService();
		// Set before the leases exist, so both clients take this default when they are first
		// listed.
		service.SetDefaultClientAccessRights(new ClientAccessRights { Internet = false, Local = true });
		WriteLeases("02:00:00:00:00:01 172.26.1.20 phone", "02:00:00:00:00:02 172.26.1.21");
		DualServer.Start();
		try
		{
			// These are the registry's own objects, not copies: changes made later through the
			// service show up in this array.
			IxledorNOWClientData[] clients = service.GetClients();
			Assert.Equal(2, clients.Length);
			Assert.All(clients, c => Assert.False(c.accessRights.Internet));
			Assert.All(clients, c => Assert.True(c.accessRights.Local));

			// The client is identified by MAC alone, so a new object with only MacString set is
			// enough.
			service.SetClientAccessInternet(new IxledorNOWClientData { MacString = "02:00:00:00:00:01" }, true);
			Assert.True(clients[0].accessRights.Internet);
			Assert.False(clients[1].accessRights.Internet);

			service.SetClientAccessLocalAll(false);
			Assert.All(clients, c => Assert.False(c.accessRights.Local));

			// The recursive setter changes the default and every known client. Reopening the
			// settings shows that the default persisted and that the clients kept both rights.
			service.SetDefaultClientAccessRightsRecursive(new ClientAccessRights { Internet = true, Local = true });
			SaveFile.OpenSettings();
			Assert.True(service.GetDefaultClientAccessRights().Local);
			Assert.All(ClientRegistry.GetMobileSharingData(), c => Assert.True(c.accessRights.Internet && c.accessRights.Local));
		}
		finally
		{
			DualServer.Stop();
		}
	}
}
