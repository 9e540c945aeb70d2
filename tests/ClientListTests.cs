/*
 * Tests the device list row DeviceListItem, its ClientNode wrapper and its service tiles on real
 * WinForms controls. The tests reach private fields and handlers by reflection through Get and
 * Call. Tests that need the service call Service, which seeds FenteLix's client registry with one
 * saved client and opens its host; others open a RefusingService host directly. Dispose closes
 * whichever host was opened and stops DualServer. Modal dialogs are answered by Answer, a WinForms
 * timer armed before the action that opens them. Pump spins the message loop until a background
 * result arrives or ten seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using Ixledor.ui.FileTransfer;
using Ixledor.UiElements;
using Scannify;
using Xunit;
using F = FenteLix;

// FenteLix's service that refuses every change of a client's access rights.
public class RefusingService : F.IxledorNOWService, F.IxledorWCF
{
	/// <summary>
	/// Both members throw a FaultException, which reaches the client as a fault, so every change of
	/// access rights fails.
	/// </summary>
	void F.IxledorWCF.SetClientAccessInternet(F.IxledorNOWClientData c, bool allow) { throw new FaultException("refused"); }
	void F.IxledorWCF.SetClientAccessLocal(F.IxledorNOWClientData c, bool allow) { throw new FaultException("refused"); }
}

// The client list (DeviceListItem, ClientNode, DeviceTile), run under xvfb-run mono. The tests that
// reach the service host FenteLix (or RefusingService) at the endpoint of tests/App.config; HOME
// points at a temporary folder (the service's settings and lease table). A scripted file-share
// listener answers GET_HOST_INFO on 127.0.0.4.
public class ClientListTests : IDisposable
{
	/// <summary>
	/// Url must match the endpoint in App.config. Mac is the saved client's MAC. Peer is the
	/// address StartPeer listens on.
	/// </summary>
	const string Url = "http://127.0.0.1:8739/IxledorWCF", Mac = "02-00-00-00-00-07", Peer = "127.0.0.4";
	/// <summary>
	/// Static, so every test in the process shares one folder.
	/// </summary>
	static readonly string Home = Path.Combine(Path.GetTempPath(), "ixledor-list-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Static so the listener is started once and reused by later tests.
	/// </summary>
	static HttpListener peer;
	ServiceHost host;

	public ClientListTests()
	{
		// As Program.Main: no WinForms context, on which a service call made on this thread waits out its timeout.
		WindowsFormsSynchronizationContext.AutoInstall = false;
		// xUnit creates a new instance for each test, so this runs before every test body.
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
	}

	public void Dispose()
	{
		// host stays null in tests that open no service.
		if (host != null) host.Close();
		F.DualServer.Stop();
	}

	// FenteLix with one saved client (MAC Mac, host "alpha", both rights).
	F.IxledorNOWClientData Service()
	{
		F.IxledorNOWClientData saved = new F.IxledorNOWClientData { MacString = Mac, hostname = "alpha", IP = Peer };
		saved.accessRights.Internet = saved.accessRights.Local = true;
		// Replaces the registry's contents with exactly this one client.
		F.ClientRegistry.InitMobileSharingData(new List<F.IxledorNOWClientData> { saved });
		host = UiTests.Open(() => F.Program.Host(Url));
		return saved;
	}

	static void Pump(Func<bool> done)
	{
		// When the ten seconds run out, Pump returns without failing, and the assertions that
		// follow report the problem.
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			// Lets timers and posted UI work run on this thread while waiting.
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	// Handles the next visible form with that title or type name, also inside a modal loop.
	static void Answer(string name, Action<Form> act)
	{
		// A WinForms timer ticks on this thread's message loop, so it also fires inside a
		// ShowDialog loop opened by the following action. It stops at its first match, so each
		// Answer handles exactly one window.
		System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 };
		t.Tick += delegate
		{
			// Copied first, because act may close a form and change OpenForms during the loop.
			foreach (Form f in new List<Form>(EnumerateForms()))
				if (f.Visible && (f.Text == name || f.GetType().Name == name)) { t.Stop(); act(f); return; }
		};
		t.Start();
	}

	static IEnumerable<Form> EnumerateForms() { foreach (Form f in Application.OpenForms) yield return f; }

	static void Click(object item, string menuItem) { ((ToolStripItem)Get(item, menuItem)).PerformClick(); }
	static IxledorNOWClientData Client(string host, string ip, ClientState state)
	{
		// Every test client has the same vendor and MAC. Tests that talk to the service overwrite
		// MacString with Mac.
		return new IxledorNOWClientData { hostname = host, IP = ip, vendor = "Acme", MacString = "AA-BB-CC-DD-EE-FF", state = state,
			accessRights = new ClientAccessRights { Internet = true, Local = true } };
	}

	static object Get(object o, string name)
	{
		// Walks the base types because GetField does not return private fields declared in a base
		// class.
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return f.GetValue(o);
		}
		throw new MissingFieldException(name);
	}

	static void Call(object o, string name, params object[] args)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			// DeclaredOnly checks one level at a time, so the first match found is the
			// most-derived declaration.
			MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (m != null) { m.Invoke(o, args); return; }
		}
		throw new MissingMethodException(name);
	}

	static string Title(DeviceListItem item) { return ((Label)Get(item, "titleLabel")).Text; }

	[Fact]
	public void DisplayLinesStartWithTheNameAndShowTheIpOnlyForReachableClients()
	{
		DeviceListItem item = new DeviceListItem(Client("alpha", "10.0.0.2", ClientState.Connected));
		Assert.Equal(new[] { "alpha", "10.0.0.2", "Acme", "AA-BB-CC-DD-EE-FF" }, item.GetDisplayLines(Client("alpha", "10.0.0.2", ClientState.Connected)));
		Assert.Equal(new[] { "alpha", "Acme", "AA-BB-CC-DD-EE-FF" }, item.GetDisplayLines(Client("alpha", "10.0.0.2", ClientState.Disconnected)));
		// A null name and an empty name give different placeholders. A Networked client with no
		// name starts with its IP instead.
		Assert.Equal("<Find Device>", item.GetDisplayLines(Client(null, null, ClientState.Connected))[0]);
		Assert.Equal("NA", item.GetDisplayLines(Client("", "10.0.0.2", ClientState.Disconnected))[0]);
		Assert.Equal(new[] { "10.0.0.2", "Acme", "AA-BB-CC-DD-EE-FF" }, item.GetDisplayLines(Client(null, "10.0.0.2", ClientState.Networked)));
		// The title comes from the client given to the constructor; GetDisplayLines calls leave it
		// unchanged.
		Assert.Equal("alpha", Title(item));

		IxledorNOWClientData named = Client("alpha", "10.0.0.2", ClientState.Disconnected);
		named.displayName = "Kitchen";
		// displayName takes precedence over hostname for the title.
		Assert.Equal("Kitchen", Title(new DeviceListItem(named)));
	}

	[Fact]
	public void TooltipCountsWholeDaysIntoTheConnectedTime()
	{
		IxledorNOWClientData c = Client("alpha", null, ClientState.Disconnected);
		// 90061 = 86400 + 3600 + 60 + 1, that is one day, one hour, one minute and one second. The
		// day adds 24 to the hours, giving 25:01:01.
		c.secondsConnected = 90061;
		DeviceListItem item = new DeviceListItem(c);
		// The tooltip text is set on mouse enter, so the handler runs before it is read.
		Call(item, "OnMouseEnter", EventArgs.Empty);
		Assert.EndsWith("\nTime Healthy: 25:01:01", ((ToolTip)Get(item, "toolTip")).GetToolTip(item));
	}

	[Fact]
	public void ClientRowsSortByTheirFirstDisplayLine()
	{
		ListPanel list = new ListPanel();
		foreach (string name in new[] { "delta", "bravo", "charlie" })
			list.Add(new ClientNode(new DeviceListItem(Client(name, null, ClientState.Disconnected))));
		string[] order = new string[3];
		// Row i is read from column 0. The names were added as delta, bravo, charlie and come back
		// sorted.
		for (int i = 0; i < 3; i++) order[i] = Title(((ClientNode)ListPanel.GetAnyControlAt(list, 0, i)).GetItem());
		Assert.Equal(new[] { "bravo", "charlie", "delta" }, order);
	}

	[Fact]
	public void UpdateTakesTheRightsObjectWhenOneSideIsNull()
	{
		IxledorNOWClientData held = Client("alpha", null, ClientState.Disconnected);
		held.accessRights = null;
		DeviceListItem item = new DeviceListItem(held);
		IxledorNOWClientData fresh = Client("alpha", null, ClientState.Disconnected);
		fresh.accessRights.Internet = false;
		// While the held rights are null, the first action button is hidden.
		Assert.False(((Control)Get(item, "actionButtonOne")).Visible);
		item.UpdateFromClient(fresh);
		// With the held rights null, the row takes fresh's rights object itself, not a copy.
		Assert.Same(fresh.accessRights, held.accessRights);
		Assert.Same(ThemeProvider.GetTheme().AccessInternetDisabled, ((PictureBox)Get(item, "actionButtonOne")).Image);
	}

	[Fact]
	public void UpdateCopiesBothRightsIntoTheHeldObject()
	{
		IxledorNOWClientData held = Client("alpha", null, ClientState.Disconnected);
		ClientAccessRights rights = held.accessRights;
		DeviceListItem item = new DeviceListItem(held);
		IxledorNOWClientData fresh = Client("alpha", null, ClientState.Disconnected);
		fresh.accessRights.Internet = false;
		fresh.accessRights.Local = false;
		item.UpdateFromClient(fresh);
		// With both sides present, the held object is kept and only the values are copied in.
		Assert.Same(rights, held.accessRights);
		Assert.False(rights.Internet);
		Assert.False(rights.Local);
		Assert.False(((Control)Get(item, "toggleButton")).Enabled);
	}

	static bool[] MenuState(DeviceListItem item)
	{
		// The opening handler is called directly to set each item. Available is read rather than
		// Visible, because a ToolStripItem reports Visible false while its menu is not shown.
		Call(item, "cmDevelopmentTools_Opening", null, new System.ComponentModel.CancelEventArgs());
		List<bool> s = new List<bool>();
		foreach (string n in new[] { "forceNameChangeToolStripMenuItem", "connectMenuItem", "internetMenuItem", "allowDataExchangeToolStripMenuItem", "copyIpToolStripMenuItem" })
			s.Add(((ToolStripItem)Get(item, n)).Available);
		return s.ToArray();
	}

	[Fact]
	public void ContextMenuShowsTheItemsOfTheClientState()
	{
		// rename, connect, internet, local, copy IP
		Assert.Equal(new[] { true, false, true, true, true }, MenuState(new DeviceListItem(Client("a", "10.0.0.2", ClientState.Connected))));
		Assert.Equal(new[] { true, false, true, true, false }, MenuState(new DeviceListItem(Client("a", null, ClientState.Connected))));
		Assert.Equal(new[] { true, true, true, true, false }, MenuState(new DeviceListItem(Client("a", "10.0.0.2", ClientState.Disconnected))));
		// A Networked client keeps only copy IP.
		Assert.Equal(new[] { false, false, false, false, true }, MenuState(new DeviceListItem(Client("a", "10.0.0.2", ClientState.Networked))));

		IxledorNOWClientData c = Client("a", null, ClientState.Connected);
		c.accessRights.Internet = false;
		DeviceListItem item = new DeviceListItem(c);
		MenuState(item);
		// The menu text follows the rights: Internet is false, so roaming is offered; Local is
		// still true, so sharing can be prohibited.
		Assert.Equal("Allow Roaming", ((ToolStripItem)Get(item, "internetMenuItem")).Text);
		Assert.Equal("Prohibit Datasharing", ((ToolStripItem)Get(item, "allowDataExchangeToolStripMenuItem")).Text);
	}

	static MdnsServiceData Web(string name, string description)
	{
		return new MdnsServiceData(name, "web", "http", CategoryServiceData.Other, "_http._tcp") { Description = description };
	}

	[Fact]
	public void ServicesAddReplaceRemoveAndCountOnTheBadge()
	{
		DeviceListItem item = new DeviceListItem(Client("a", "10.0.0.2", ClientState.Connected));
		ListPanel tiles = item.GetItemPanel();
		item.AddService(new ServiceIxledorFileShare("10.0.0.2", "a"));
		item.AddService(Web("site", "first"));
		Assert.Equal(2, item.GetItemCount());
		Assert.True(item.IsFileShareActive());
		// Unlicensed: only the file-share tile is shown.
		Assert.True(tiles.Controls[0].Visible);
		Assert.False(tiles.Controls[1].Visible);

		item.AddService(Web("site", "second"));
		item.AddService(Web("", "third"));
		item.AddService(new ServiceIxledorFileShare("10.0.0.2", "other"));
		// The count stays at 2. The second "site" replaced the first, the unnamed service was not
		// added, and the second file share for the same address was dropped, so its tile still
		// reads "a".
		Assert.Equal(2, item.GetItemCount());
		Assert.Equal("second", ((Label)Get(tiles.Controls[1], "textLabel")).Text);
		Assert.Equal("a", ((Label)Get(tiles.Controls[0], "textLabel")).Text);

		item.RemoveService(new ServiceIxledorFileShare("10.0.0.2", null));
		// Removal matches by address even with a null name. A second removal finds nothing and
		// changes nothing.
		item.RemoveService(new ServiceIxledorFileShare("10.0.0.2", null));
		Assert.Equal(1, item.GetItemCount());
		Assert.False(item.IsFileShareActive());
		item.ClearServices();
		Assert.Equal(0, item.GetItemCount());
		Assert.Empty(tiles.Controls);
	}

	[Fact]
	public void ToggleButtonAndRowClickOpenAndCloseTheTilesUnlessAnActionRuns()
	{
		DeviceListItem item = new DeviceListItem(Client("a", null, ClientState.Connected));
		ClientNode node = new ClientNode(item);
		using (Form f = new Form())
		{
			// The node must be on a shown form, because a control reports Visible false while its
			// parent is hidden.
			f.Controls.Add(node);
			f.Show();
			Control toggle = (Control)Get(item, "toggleButton");
			Assert.True(((Control)Get(item, "textButton")).Visible);
			Assert.False(item.GetItemPanel().Visible);
			Call(toggle, "OnClick", EventArgs.Empty);
			Assert.True(item.GetItemPanel().Visible);
			// When open, the node's height is the row's height plus the tile panel's.
			Assert.Equal(item.Height + item.GetItemPanel().Height, node.Height);
			// While the flag is set, clicks on the toggle and title are ignored and the title
			// turns white.
			item.SetFlag(true);
			Call(toggle, "OnClick", EventArgs.Empty);
			Call(Get(item, "titleLabel"), "OnClick", EventArgs.Empty);
			Assert.True(item.GetItemPanel().Visible);
			Assert.Equal(Color.White, ((Control)Get(item, "titleLabel")).ForeColor);
			item.SetFlag(false);
			Assert.Equal(ThemeProvider.GetTheme().ColorFontDark, ((Control)Get(item, "titleLabel")).ForeColor);
			Call(Get(item, "titleLabel"), "OnClick", EventArgs.Empty);
			Assert.False(item.GetItemPanel().Visible);

			// A client that disconnects loses its toggle, badge and tiles.
			Call(toggle, "OnClick", EventArgs.Empty);
			// Updating to Disconnected closes the open panel and hides the badge. Later title
			// clicks no longer open it.
			item.UpdateFromClient(Client("a", null, ClientState.Disconnected));
			Assert.False(item.GetItemPanel().Visible);
			Assert.False(((Control)Get(item, "textButton")).Visible);
			Call(Get(item, "titleLabel"), "OnClick", EventArgs.Empty);
			Assert.False(item.GetItemPanel().Visible);
		}
	}

	[Fact]
	public void RenameCutsLongNamesAndSavesThemInTheService()
	{
		Service();
		IxledorNOWClientData c = Client("alpha", null, ClientState.Disconnected);
		c.MacString = Mac;
		DeviceListItem item = new DeviceListItem(c);
		// Armed before Click, because Click blocks in the modal name dialog until the timer
		// answers it.
		Answer("NameDialog", f => { ((TextBox)f.Controls[0]).Text = "A very long name for a phone"; f.DialogResult = DialogResult.OK; });
		Click(item, "forceNameChangeToolStripMenuItem");
		// The name is cut to its first 20 characters, "A very long name for", and a fixed suffix
		// is appended.
		string cut = "A very long name for" + "-892089271";
		Assert.Equal(cut, Title(item));
		// The registry is emptied and then reloaded from the settings, so the lookup below can
		// only succeed if the name was saved.
		F.ClientRegistry.InitMobileSharingData(new List<F.IxledorNOWClientData>());
		F.SaveFile.OpenSettings();
		Assert.Equal(cut, F.ClientRegistry.Select(Mac)[0].displayName);

		Answer("NameDialog", f => { ((TextBox)f.Controls[0]).Text = "Phone"; f.DialogResult = DialogResult.Cancel; });
		Click(item, "forceNameChangeToolStripMenuItem");
		// Cancel leaves the title unchanged.
		Assert.Equal(cut, Title(item));
	}

	[Fact]
	public void AccessTogglesChangeTheRightsInTheService()
	{
		F.IxledorNOWClientData saved = Service();
		IxledorNOWClientData c = Client("alpha", Peer, ClientState.Disconnected);
		c.MacString = Mac;
		DeviceListItem item = new DeviceListItem(c);
		PictureBox internet = (PictureBox)Get(item, "actionButtonOne");
		Call(internet, "OnDoubleClick", EventArgs.Empty);
		Assert.False(c.accessRights.Internet);
		// saved is the object the registry holds, so the service's change shows up in it.
		Assert.False(saved.accessRights.Internet);
		Assert.Same(ThemeProvider.GetTheme().AccessInternetDisabled, internet.Image);
		Click(item, "allowDataExchangeToolStripMenuItem");
		Assert.False(c.accessRights.Local);
		Assert.False(saved.accessRights.Local);
		Assert.False(((Control)Get(item, "toggleButton")).Enabled);
	}

	[Fact]
	public void RefusedAccessChangesKeepTheRightsAndShowTheError()
	{
		// Opens the refusing service on the same Url instead of calling Service.
		host = new ServiceHost(typeof(RefusingService));
		host.AddServiceEndpoint(typeof(F.IxledorWCF), new BasicHttpBinding(), Url);
		host.Open();
		using (new AppSession())
		{
			DeviceListItem item = new DeviceListItem(Client("alpha", null, ClientState.Disconnected));
			int shown = 0;
			// Each Answer handles only one window, so it is armed again before the second action.
			Answer("-892091647", f => { shown++; f.Close(); });
			Call(Get(item, "actionButtonOne"), "OnDoubleClick", EventArgs.Empty);
			Answer("-892091647", f => { shown++; f.Close(); });
			Click(item, "allowDataExchangeToolStripMenuItem");
			IxledorNOWClientData c = (IxledorNOWClientData)item.Tag;
			// Both refused changes leave the rights at true.
			Assert.True(c.accessRights.Internet && c.accessRights.Local);
			Assert.Equal(2, shown);
			Assert.Same(ThemeProvider.GetTheme().AccessLocalEnabled, ((PictureBox)Get(item, "actionButtonTwo")).Image);
		}
	}

	// Answers GET_HOST_INFO on the peer address like a client's file-share listener.
	static void StartPeer()
	{
		// Started once per process. The thread loops forever, so it is made a background thread so
		// that it does not keep the process alive.
		if (peer != null) return;
		peer = new HttpListener();
		peer.Prefixes.Add("http://" + Peer + ":" + NetworkConstants.RemotePluginListenerPort + "/");
		peer.Start();
		Thread t = new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext ctx = peer.GetContext();
				// Every request gets the same fixed reply, whatever its path.
				byte[] data = Encoding.UTF8.GetBytes("RESPONSE=OK\nNAME=peerhost\nFT_VERSION=1\n");
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}
		});
		t.IsBackground = true;
		t.Start();
	}

	[Fact]
	public void ConnectingAClientWhoseListenerAnswersAddsItsFileShare()
	{
		StartPeer();
		Service();
		// The lease line ties Mac to Peer and the name alpha, and is written before DualServer
		// starts.
		File.WriteAllText(Ixledor.Library.Directories.Cache + "leases.txt", Mac + " " + Peer + " alpha\n");
		F.DualServer.Start();
		IxledorNOWClientData c = Client("alpha", Peer, ClientState.Disconnected);
		c.MacString = Mac;
		DeviceListItem item = new DeviceListItem(c);
		new ClientNode(item);
		Assert.Equal(0, item.GetItemCount());
		Click(item, "connectMenuItem");
		// Waits until the tile has been added and the row's flag has cleared.
		Pump(() => item.GetItemCount() == 1 && !item.GetFlag());
		Assert.True(item.IsFileShareActive());
		Assert.Equal("peerhost", ((Label)Get(item.GetItemPanel().Controls[0], "textLabel")).Text);

		// A client shown connected is asked at once; one whose listener does not answer gets none.
		DeviceListItem shown = new DeviceListItem(Client("beta", Peer, ClientState.Connected));
		// Nothing listens on this address, so its request fails.
		DeviceListItem silent = new DeviceListItem(Client("gamma", "127.0.0.9", ClientState.Connected));
		new ClientNode(shown);
		new ClientNode(silent);
		// The wait also covers the silent row finishing its failed attempt, shown by its flag
		// clearing.
		Pump(() => shown.GetItemCount() == 1 && !silent.GetFlag());
		Assert.True(shown.IsFileShareActive());
		Assert.Equal(0, silent.GetItemCount());
	}
}
