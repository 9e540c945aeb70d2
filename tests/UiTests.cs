/*
 * Runs the client UI against a WCF host on one fixed endpoint: either the real hotspot service, or
 * ScriptedService, whose state, status and start, stop and reload results a test sets through
 * static fields. Window fills those fields, opens the scripted host through Open, and calls Show.
 * Show creates the main window, starts ClientManager polling, and pumps messages until the first
 * poll shows. Tests then change controls found by field name through reflection, answer dialogs
 * with Answer, and wait with Pump, which keeps handling messages until a condition holds or the
 * time runs out. Dispose stops the polling timer, closes the host and hides the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Ixledor.Plugin.Settings;
using Ixledor.Plugin.Settings.Validation;
using Ixledor.UiElements;
using LorriMex.Utilities.UI.Controls;
using SC = Ixledor.ServiceComms.IxledorNOWServiceClient;
using F = FenteLix;
using Xunit;

// FenteLix's service with the state, status, start, stop, reload and clonable networks a test
// gives it, recording the plugin settings it is sent; every other operation is the real one.
public class ScriptedService : F.IxledorNOWService, F.IxledorWCF
{
	/// <summary>
	/// Static because ServiceHost(typeof(ScriptedService)) builds its own instances, so only static
	/// fields are seen both by the test and by the instances that serve calls.
	/// </summary>
	public static F.IxledorState State;
	public static F.SharingStatus Status;
	public static F.HotspotSettings[] Networks = new F.HotspotSettings[0];
	public static List<string> SentSettings = new List<string>();

	/// <summary>
	/// The contract is implemented again here, so calls through it reach these explicit members,
	/// while every other contract member still maps to the base class's public one.
	/// </summary>
	F.IxledorState F.IxledorWCF.GetState() { return State; }
	F.SharingStatus F.IxledorWCF.GetStatus() { return Status; }
	F.HotspotSettings[] F.IxledorWCF.GetClonableNetworks() { return Networks; }
	/// <summary>
	/// Writes into State.data, so State must be set, as Window does, before a start or reload
	/// arrives. Start sets status to Enabled and Stop sets it back to Disabled.
	/// </summary>
	F.ActionResult F.IxledorWCF.StartWith(F.HotspotSettings s) { State.data = s; Status = F.SharingStatus.Enabled; return new F.ActionResult(); }
	/// <summary>
	/// A reload changes the settings but leaves status as it is.
	/// </summary>
	F.ActionResult F.IxledorWCF.ReloadWith(F.HotspotSettings s) { State.data = s; return new F.ActionResult(); }
	F.ActionResult F.IxledorWCF.Stop() { Status = F.SharingStatus.Disabled; return new F.ActionResult(); }
	/// <summary>
	/// Recorded as "plugin name=value", the form that tests compare against.
	/// </summary>
	void F.IxledorWCF.SetPluginSetting(string plugin, PluginSetting s) { SentSettings.Add(plugin + " " + s.Name + "=" + s.Value); }
}

// The main window, ClientManager and the hotspot settings panel, run under xvfb-run mono. The UI
// reaches the service at the endpoint of tests/App.config (127.0.0.1:8739), where a test hosts
// FenteLix or the ScriptedService. HOME points at a temporary folder (the options file).
public class UiTests : IDisposable
{
	/// <summary>
	/// Both the scripted host and the real one bind here, so only one host can be open at a time;
	/// Dispose closes it.
	/// </summary>
	const string Url = "http://127.0.0.1:8739/IxledorWCF";
	/// <summary>
	/// Literal values compared as they stand. Stopped, Started and Pending are the action button's
	/// texts, NoSharing serves as an internet GUID, and Prefix comes before the SSID in the SSID
	/// box.
	/// </summary>
	const string NoSharing = "-892108657", Stopped = "-892134419", Started = "-892134889", Pending = "-892133990", Prefix = "-892140752";
	/// <summary>
	/// Static, so every test in this class shares one HOME folder and therefore one options file.
	/// </summary>
	static readonly string Home = Path.Combine(Path.GetTempPath(), "ixledor-ui-" + Guid.NewGuid().ToString("N"));
	ServiceHost host;
	AppSession window;

	public UiTests()
	{
		// As Program.Main: no WinForms context, on which a service call made on this thread waits out its timeout.
		WindowsFormsSynchronizationContext.AutoInstall = false;
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
	}

	public void Dispose()
	{
		// Read by reflection because the timer is private. Stopping it first keeps ClientManager
		// from polling a host that is about to close.
		System.Windows.Forms.Timer timer = Get(ClientManager.GetInstance(), "timer") as System.Windows.Forms.Timer;
		if (timer != null) timer.Stop();
		if (host != null) host.Close();
		if (window != null) window.Hide();
		// Keeps handling messages for 300 ms after the hide, so pending callbacks and paints run
		// before the next test.
		Pump(() => false, 300);
	}

	static object Get(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	static T Ctl<T>(object panel, string name) { return (T)Get(panel, name); }

	/// <summary>
	/// Sleeps 20 ms between rounds. On timeout it returns without failing, so callers assert
	/// afterwards; the default limit is 15 s.
	/// </summary>
	static void Pump(Func<bool> done, int ms = 15000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(ms);
		while (!done() && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	static T Find<T>(Control parent) where T : Control
	{
		foreach (Control c in parent.Controls)
		{
			// Depth first: a direct child is matched before its own children, and the first match
			// in Controls order wins.
			T found = c as T ?? Find<T>(c);
			if (found != null) return found;
		}
		return null;
	}

	static Form OpenForm(string name)
	{
		// Loops over a copy, so a form that opens or closes during the loop does not change the
		// collection being walked.
		Form[] forms = new Form[Application.OpenForms.Count];
		((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
		foreach (Form f in forms)
			if ((f.Name == name || f.GetType().Name == name) && f.Visible) return f;
		return null;
	}

	// Answers the next dialog of that name once it shows (also inside a modal loop).
	static void Answer(string name, Action<Form> act)
	{
		// A WinForms timer ticks on the UI thread, even while a modal dialog runs its own message
		// loop, so it can reach a dialog that ShowDialog is blocking on. It stops itself before
		// acting, so it answers exactly one dialog.
		System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 };
		t.Tick += delegate
		{
			Form f = OpenForm(name);
			if (f == null) return;
			t.Stop();
			act(f);
		};
		t.Start();
	}

	static F.SharingMode Mode(F.SharingType t, F.EncryptionMethod e) { return new F.SharingMode(t, e); }

	static F.InterfaceData Adapter(string guid, F.InterfaceType type, bool internet, params F.SharingMode[] modes)
	{
		// Every adapter is enabled and named "adapter " plus its GUID, the name the help test
		// looks for.
		return new F.InterfaceData { Guid = guid, Name = "adapter " + guid, Type = type, State = F.InterfaceState.ENABLED, hasInternet = internet, SupportedModes = modes };
	}

	static F.SharingMode Wpa2 { get { return Mode(F.SharingType.AP, F.EncryptionMethod.WPA2); } }

	static F.HotspotSettings Settings(string ssid, string password, string internet, F.SharingMode mode)
	{
		// currentAPGuid is always "ap1", so each test's access point adapter uses that GUID.
		return new F.HotspotSettings { ssid = ssid, password = password, currentAPGuid = "ap1", internetGuid = internet, currentAPMode = mode };
	}

	// The main window joined by ClientManager to the ScriptedService, once the first poll shows.
	HotspotSettingsPanel Window(F.HotspotSettings settings, params F.InterfaceData[] interfaces)
	{
		// Set before the host opens, so the first poll already sees them. SentSettings is cleared
		// so that records from earlier tests do not count.
		ScriptedService.State = new F.IxledorState { data = settings, interfaceList = interfaces };
		ScriptedService.Status = F.SharingStatus.Disabled;
		ScriptedService.SentSettings.Clear();
		host = Open(() =>
		{
			ServiceHost scripted = new ServiceHost(typeof(ScriptedService));
			scripted.AddServiceEndpoint(typeof(F.IxledorWCF), new BasicHttpBinding(), Url);
			scripted.Open();
			return scripted;
		});
		return Show();
	}

	// Opened without this thread's WinForms context, so calls made on this thread are answered.
	internal static ServiceHost Open(Func<ServiceHost> open)
	{
		// The context is cleared only while open runs, and the finally block restores it even when
		// open throws, so the thread's WinForms behaviour is otherwise unchanged.
		SynchronizationContext context = SynchronizationContext.Current;
		SynchronizationContext.SetSynchronizationContext(null);
		try { return open(); }
		finally { SynchronizationContext.SetSynchronizationContext(context); }
	}

	HotspotSettingsPanel Show()
	{
		window = new AppSession();
		window.Show();
		HotspotSettingsPanel panel = window.GetSettingsPanel();
		// Starts polling into this window's panel and client list.
		ClientManager.GetInstance().Start(panel, window.GetClientList());
		// Done when either the button shows the stopped text, meaning a poll from a reachable
		// service arrived, or the disconnected notice shows.
		Pump(() => Ctl<Button>(panel, "actionButton").Text == Stopped || Ctl<Label>(panel, "disconnectedLabel").Visible);
		return panel;
	}

	static string Error(HotspotSettingsPanel panel, string field)
	{
		// Lets pending validation updates run before the label is read.
		Application.DoEvents();
		ErrorBox box = Ctl<ErrorBox>(panel, field + "ErrorBox");
		string label = Ctl<Label>(panel, field + "ErrorLabel").Text;
		// The error box must show exactly when the label has text, so every Error call also checks
		// that rule.
		Assert.Equal(label != "", box.Visible);
		return label;
	}

	[Fact]
	public void MainWindowHoldsThePanelAndTheClientListOnSlantedTabs()
	{
		window = new AppSession();
		window.Show();
		Application.DoEvents();
		YaTabControl tabs = Find<YaTabControl>(window);
		Assert.IsType<SlantedTabRenderer>(tabs.TabRenderer);
		Assert.Equal(2, tabs.Controls.Count);
		Assert.Same(window.GetSettingsPanel(), tabs.Controls[0].Controls[0]);
		Assert.Same(window.GetClientList(), tabs.Controls[1].Controls[0]);
		Assert.True(window.GetSettingsPanel().Visible);
		// getInstance returns the window created last.
		Assert.Same(window, AppSession.getInstance());
	}

	[Fact]
	public void WithFenteLixThePanelShowsItsSettingsAndInterfacesAndTheListItsClients()
	{
		// Registers two clients in the real service's registry before the host starts; the UI must
		// list both.
		F.ClientRegistry.InitMobileSharingData(new List<F.IxledorNOWClientData>
		{
			new F.IxledorNOWClientData { MacString = "02-00-00-00-00-01", hostname = "phone", IP = "127.0.0.5" },
			new F.IxledorNOWClientData { MacString = "02-00-00-00-00-02", hostname = "laptop", IP = "127.0.0.6" }
		});
		F.IxledorNOWService.GetSettings().ssid = "fentelix";
		// The real service, with the SSID set just above.
		host = Open(() => F.Program.Host(Url));
		HotspotSettingsPanel panel = Show();
		SC.IxledorState state = ClientManager.GetInstance().LastStatus;
		Assert.NotEmpty(state.interfaceList);
		// The SSID box shows the SSID after Prefix.
		Assert.Equal(Prefix + "fentelix", Ctl<TextBox>(panel, "ssidTextBox").Text);
		List<string> internet = new List<string>();
		foreach (ImagedComboBoxItem item in Ctl<ImagedComboBox>(panel, "internetComboBox").Items)
			internet.Add(item.Text);
		foreach (SC.InterfaceData data in state.interfaceList)
			Assert.Contains(data.Name, internet);
		ListPanel list = window.GetClientList();
		// The client list fills on a later poll, so the test waits for it.
		Pump(() => list.Controls.Count == 2);
		List<string> hosts = new List<string>();
		foreach (ClientNode node in list.Controls)
			hosts.Add(((SC.IxledorNOWClientData)node.GetItem().Tag).hostname);
		hosts.Sort();
		Assert.Equal(new[] { "laptop", "phone" }, hosts);

		// Clearing the registry empties the list on a following poll.
		F.ClientRegistry.InitMobileSharingData(new List<F.IxledorNOWClientData>());
		Pump(() => list.Controls.Count == 0);
		Assert.Empty(list.Controls);
	}

	[Fact]
	public void WithoutAServiceTheDisconnectedNoticeShows()
	{
		// No host is opened, so Show returns once the disconnected notice appears, and the
		// settings layout stays hidden.
		HotspotSettingsPanel panel = Show();
		Assert.True(Ctl<Label>(panel, "disconnectedLabel").Visible);
		Assert.False(Ctl<TableLayoutPanel>(panel, "settingsLayout").Visible);
	}

	[Fact]
	public void SsidMustBePrintableAndAtMost32Characters()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		TextBox ssid = Ctl<TextBox>(panel, "ssidTextBox");
		Assert.Equal("", Error(panel, "ssid"));
		ssid.Text = Prefix + "caf\u00e9";
		// An accented character is rejected, and the message quotes that character.
		Assert.Equal("-892136716\u00e9-892136806", Error(panel, "ssid"));
		// The box text includes Prefix. 22 characters after it pass and 23 fail.
		ssid.Text = Prefix + new string('s', 22);
		Assert.Equal("", Error(panel, "ssid"));
		ssid.Text = Prefix + new string('s', 23);
		Assert.Equal("-892136249", Error(panel, "ssid"));
	}

	[Fact]
	public void Wpa2PasswordNeeds8To63PrintableCharacters()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		TextBox password = Ctl<TextBox>(panel, "passwordTextBox");
		// Checked in order: empty, too short at 7, a tab that the message quotes, the 8-character
		// minimum, then 64 characters.
		password.Text = "";
		Assert.Equal("-892136552", Error(panel, "password"));
		password.Text = "1234567";
		Assert.Equal("-892136853", Error(panel, "password"));
		password.Text = "1234567\t";
		Assert.Equal("-892136716\t-892136806", Error(panel, "password"));
		password.Text = "12345678";
		Assert.Equal("", Error(panel, "password"));
		password.Text = new string('p', 64);
		// The expected error depends on whether the box kept all 64 characters.
		Assert.Equal(password.Text.Length > 63 ? "-892136901" : "", Error(panel, "password"));
	}

	[Fact]
	public void WepKeyIsHexOfLength5Or10Or26()
	{
		F.SharingMode wep = Mode(F.SharingType.AP, F.EncryptionMethod.WEP);
		// Starts from a valid 5-character hex key, so there is no error at first.
		HotspotSettingsPanel panel = Window(Settings("home", "abcde", NoSharing, wep), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2, wep));
		TextBox password = Ctl<TextBox>(panel, "passwordTextBox");
		Assert.Equal("", Error(panel, "password"));
		// "abcdg" has the right length but a non-hex character, "abcd" is hex of the wrong length,
		// and the 12-character key gets a message ending in that length.
		password.Text = "abcdg";
		Assert.Equal("-892136170", Error(panel, "password"));
		password.Text = "abcd";
		Assert.Equal("-892135952", Error(panel, "password"));
		password.Text = "0123456789AB";
		Assert.Equal("-89213604112", Error(panel, "password"));
		foreach (string key in new[] { "0123456789", "0123456789abcdef0123456789" })
		{
			password.Text = key;
			Assert.Equal("", Error(panel, "password"));
		}
	}

	[Fact]
	public void WithoutInterfacesTheAdapterListIsEmptyAndStartingIsRefused()
	{
		// No adapters at all: the access point list is disabled and shows a fixed entry, a static
		// flag records the empty list, the sharing mode list is empty, and the password gets no
		// error.
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2));
		ImagedComboBox adapters = Ctl<ImagedComboBox>(panel, "accessPointComboBox");
		Assert.False(adapters.Enabled);
		Assert.Equal("-892134646", adapters.SelectedItem.Text);
		Assert.True(HotspotSettingsPanel.noInterfacesAvailable);
		Assert.Equal("Ixledor-892138453", Error(panel, "internet"));
		Assert.Equal(0, Ctl<ImagedComboBox>(panel, "sharingModeComboBox").Items.Count);
		Assert.Equal("", Error(panel, "password"));
	}

	[Fact]
	public void UnlicensedEditionRefusesWiredModeAndAutomaticInternet()
	{
		F.SharingMode wired = Mode(F.SharingType.ETHER, F.EncryptionMethod.NONE);
		// A LAN adapter with only the wired mode, and settings with an empty password.
		HotspotSettingsPanel panel = Window(Settings("home", "", NoSharing, wired), Adapter("ap1", F.InterfaceType.LAN, true, wired));
		// The wired mode gets an error, and the SSID and password boxes are disabled.
		Assert.Equal("-892137494", Error(panel, "sharingMode"));
		Assert.False(Ctl<TextBox>(panel, "ssidTextBox").Enabled);
		Assert.False(Ctl<TextBox>(panel, "passwordTextBox").Enabled);
		ImagedComboBox internet = Ctl<ImagedComboBox>(panel, "internetComboBox");
		// Entry 1 of the internet list is the automatic choice here, and selecting it gives the
		// same error as the wired mode.
		Assert.Equal("-892109853", ((ImagedComboBoxItem)internet.Items[1]).Text);
		internet.SelectedIndex = 1;
		Assert.Equal("-892137494", Error(panel, "internet"));
	}

	[Fact]
	public void StartChangeReloadAndStopThroughTheService()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		Button action = Ctl<Button>(panel, "actionButton");
		Assert.True(TelemetryReporter.GetOptions().showNoSharingWarning);

		// The no-sharing warning cancelled: nothing starts.
		Answer("WarningPrompt", f => f.DialogResult = DialogResult.Cancel);
		// The timer is already polling when the warning appears.
		action.PerformClick();
		// Waits up to 3 s for the warning to appear, then until it is gone, then 1.5 s more, so a
		// start request, if one were sent, would reach the scripted service.
		Pump(() => OpenForm("WarningPrompt") != null, 3000);
		Pump(() => OpenForm("WarningPrompt") == null);
		Pump(() => false, 1500);
		Assert.Equal(F.SharingStatus.Disabled, ScriptedService.Status);
		Assert.Equal(Stopped, action.Text);

		// Accepted with "don't show again": started, and the warning is off in the options file.
		Answer("WarningPrompt", f => { Find<CheckBox>(f).Checked = true; f.DialogResult = DialogResult.OK; });
		action.PerformClick();
		Pump(() => action.Text == Started);
		Assert.Equal(F.SharingStatus.Enabled, ScriptedService.Status);
		Assert.Equal(Prefix + "home", ScriptedService.State.data.ssid);
		Assert.Equal(F.SharingType.AP, ScriptedService.State.data.currentAPMode.mode);
		// The option is off in memory and is written to options.xml under Home.
		Assert.False(TelemetryReporter.GetOptions().showNoSharingWarning);
		Assert.Contains("<showNoSharingWarning>false", File.ReadAllText(Path.Combine(Home, ".config", "Ixledor", "Settings", "options.xml")));

		Ctl<TextBox>(panel, "ssidTextBox").Text = Prefix + "home2";
		// Changing the SSID while running makes the state ChangesPending. Typing the old value
		// back restores the started text, so pending means a difference from the running settings.
		Assert.Equal(HotspotState.ChangesPending, ClientManager.GetInstance().GetState());
		Assert.Equal(Pending, action.Text);
		Ctl<TextBox>(panel, "ssidTextBox").Text = Prefix + "home";
		Assert.Equal(Started, action.Text);
		Ctl<TextBox>(panel, "ssidTextBox").Text = Prefix + "home2";

		// With changes pending, the button reloads: the scripted ReloadWith takes the new SSID,
		// and status stays Enabled.
		action.PerformClick();
		Pump(() => action.Text == Started && ScriptedService.State.data.ssid == Prefix + "home2");
		Assert.Equal(Prefix + "home2", ScriptedService.State.data.ssid);
		Assert.Equal(Started, action.Text);

		// The next click stops sharing, after which ClientManager is no longer busy.
		action.PerformClick();
		Pump(() => action.Text == Stopped);
		Assert.Equal(F.SharingStatus.Disabled, ScriptedService.Status);
		Assert.False(ClientManager.IsBusy());
	}

	[Fact]
	public void TheSavedAdapterStaysSelectedWhenThePanelRefreshes()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2),
			Adapter("ap0", F.InterfaceType.WIFI, false, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		ImagedComboBox adapters = Ctl<ImagedComboBox>(panel, "accessPointComboBox");
		// The saved currentAPGuid "ap1" is the second adapter, so index 1 is selected, not the
		// first entry.
		Assert.Equal(1, adapters.SelectedIndex);
		Button action = Ctl<Button>(panel, "actionButton");
		bool warn = TelemetryReporter.GetOptions().showNoSharingWarning;
		// Turned off so no warning dialog shows on start, then restored so later tests see the
		// value unchanged.
		TelemetryReporter.GetOptions().showNoSharingWarning = false;
		action.PerformClick();
		Pump(() => action.Text == Started);
		TelemetryReporter.GetOptions().showNoSharingWarning = warn;
		SC.IxledorState state = ClientManager.GetInstance().LastStatus;
		// Feeds the panel the last polled state again, then waits 1.5 s for any reaction.
		panel.SetHotspotSettings(state.data);
		panel.SetInterfaces(state.interfaceList);
		Pump(() => false, 1500);
		Assert.Equal(1, adapters.SelectedIndex);
		Assert.Equal("ap1", ScriptedService.State.data.currentAPGuid);
		Assert.Equal(HotspotState.Started, ClientManager.GetInstance().GetState());
	}

	[Fact]
	public void InvalidInputIsNotSentToTheService()
	{
		// A 5-character WPA2 password is invalid, so the click shows a message box, which Answer
		// closes, and nothing is sent.
		HotspotSettingsPanel panel = Window(Settings("home", "short", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		Answer("MessageBoxForm", f => f.Close());
		Ctl<Button>(panel, "actionButton").PerformClick();
		Pump(() => false, 1500);
		Assert.Equal(F.SharingStatus.Disabled, ScriptedService.Status);
		Assert.Equal(HotspotState.Stopped, ClientManager.GetInstance().GetState());
	}

	[Fact]
	public void ImportAppliesThePickedNetworkAndACancelKeepsTheFields()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Mode(F.SharingType.AP, F.EncryptionMethod.WEP)),
			Adapter("ap1", F.InterfaceType.WIFI, false, Mode(F.SharingType.AP, F.EncryptionMethod.WEP), Wpa2));
		// Imported settings carry no internet GUID and no mode, so the panel has to choose a mode
		// itself.
		ScriptedService.Networks = new[] { Settings("cafe", "espresso1", null, null), Settings("office", "officepass", null, null) };
		TextBox ssid = Ctl<TextBox>(panel, "ssidTextBox");

		Answer("NetworkPicker", f => f.DialogResult = DialogResult.Cancel);
		// ImportCloneableNetwork returns only after Answer has closed the picker, so the assertion
		// right after it already sees the result.
		panel.ImportCloneableNetwork();
		Assert.Equal(Prefix + "home", ssid.Text);

		Answer("NetworkPicker", f => { Find<ListBox>(f).SelectedIndex = 1; f.DialogResult = DialogResult.OK; });
		panel.ImportCloneableNetwork();
		Assert.Equal(Prefix + "office", ssid.Text);
		Assert.Equal("officepass", Ctl<TextBox>(panel, "passwordTextBox").Text);
		SC.SharingMode mode = (SC.SharingMode)Ctl<ImagedComboBox>(panel, "sharingModeComboBox").SelectedItem.Tag;
		// The import switches the mode from WEP to WPA2, which the adapter supports, and the
		// 10-character password passes.
		Assert.Equal(SC.EncryptionMethod.WPA2, mode.enc);
		Assert.Equal("", Error(panel, "password"));
	}

	[Fact]
	public void SettingsWindowSavesOnlyValidValuesAndThePanelRevalidates()
	{
		// Each of the two upstream adapters gets its own collection for plugin "p1", with an
		// integer setting holding the invalid "x".
		F.InterfaceData upstream = Adapter("up1", F.InterfaceType.LAN, true), other = Adapter("up2", F.InterfaceType.LAN, true);
		foreach (F.InterfaceData data in new[] { upstream, other })
		{
			PluginSettingCollection plugin = new PluginSettingCollection { guid = "p1", name = "Plugin" };
			plugin.settings["Port"] = new PluginSetting { Name = "Port", Validation = new ValidationInt(), Value = "x" };
			data.upstreamSettings.Add(plugin);
		}
		HotspotSettingsPanel panel = Window(Settings("home", "password1", "up1", Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2), upstream, other);
		// The selected upstream adapter's invalid setting shows as an internet error.
		Assert.Equal("-892137006", Error(panel, "internet"));

		Ctl<Button>(panel, "internetSettingsButton").PerformClick();
		// Found right after PerformClick returns, so the settings window is shown without
		// blocking.
		Form settings = OpenForm("SettingsWindow");
		TextBox box = Find<TextBox>(settings);
		Assert.Equal("x", box.Text);
		box.Text = "abc";
		// "abc" fails integer validation: the window stays open, the setting keeps "x", and
		// nothing is sent to the service.
		settings.AcceptButton.PerformClick();
		Assert.True(settings.Visible);
		Assert.Equal("x", Setting(panel).Value);
		Assert.Empty(ScriptedService.SentSettings);

		box.Text = "42";
		// "42" passes: the window closes, the value is stored and sent once as "p1 Port=42", and
		// the internet error clears.
		settings.AcceptButton.PerformClick();
		Application.DoEvents();
		Assert.False(settings.Visible);
		Assert.Equal("42", Setting(panel).Value);
		Assert.Equal(new[] { "p1 Port=42" }, ScriptedService.SentSettings);
		Assert.Equal("", Error(panel, "internet"));
		SC.InterfaceData second = null;
		foreach (ImagedComboBoxItem item in Ctl<ImagedComboBox>(panel, "internetComboBox").Items)
			if (item.Tag != null && ((SC.InterfaceData)item.Tag).Guid == "up2") second = (SC.InterfaceData)item.Tag;
		// The other adapter's collection for the same plugin gets the new value too.
		Assert.Equal("42", second.upstreamSettings[0].settings["Port"].Value);
	}

	static PluginSetting Setting(HotspotSettingsPanel panel)
	{
		// The Port setting from the first plugin collection of the selected internet adapter.
		SC.InterfaceData data = (SC.InterfaceData)Ctl<ImagedComboBox>(panel, "internetComboBox").SelectedItem.Tag;
		return data.upstreamSettings[0].settings["Port"];
	}

	[Fact]
	public void AdvancedBoxRemembersItsOpenState()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2));
		// Closing the box stores its state in the options under the box's key and writes the
		// options file; a new panel reads it back.
		Ctl<CollapsibleBox>(panel, "advancedBox").Open = false;
		Assert.False(TelemetryReporter.GetOptions().cboxStates["-892110348"]);
		Assert.Contains("-892110348", File.ReadAllText(Path.Combine(Home, ".config", "Ixledor", "Settings", "options.xml")));
		Assert.False(Ctl<CollapsibleBox>(new HotspotSettingsPanel(), "advancedBox").Open);
		Ctl<CollapsibleBox>(panel, "advancedBox").Open = true;
		Assert.True(Ctl<CollapsibleBox>(new HotspotSettingsPanel(), "advancedBox").Open);
	}

	[Fact]
	public void HelpLinkSelectsAnAdapterWithInternetAndOffersTheUpgrade()
	{
		HotspotSettingsPanel panel = Window(Settings("home", "password1", NoSharing, Wpa2), Adapter("ap1", F.InterfaceType.WIFI, false, Wpa2), Adapter("up1", F.InterfaceType.LAN, true));
		ImagedComboBox internet = Ctl<ImagedComboBox>(panel, "internetComboBox");
		// The first internet entry has no Tag.
		Assert.Null(internet.SelectedItem.Tag);
		// The handler is private, so it is invoked by reflection with a null sender.
		MethodInfo click = typeof(HotspotSettingsPanel).GetMethod("OnHelpLinkClick", BindingFlags.Instance | BindingFlags.NonPublic);
		click.Invoke(panel, new object[] { null, EventArgs.Empty });
		// The click selects the adapter that has internet.
		Assert.Equal("up1", ((SC.InterfaceData)internet.SelectedItem.Tag).Guid);
		Form help = OpenForm("StatusReporter");
		// The help form's text names the selected adapter, and its flow panel holds two controls.
		Assert.Contains("-892140858adapter up1", Find<TextBox>(help).Text);
		Assert.Equal(2, Find<FlowLayoutPanel>(help).Controls.Count);
		help.Close();
	}
}
