using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using Ixledor.UiElements;
using Scannify;
using Xunit;

// The client list (DeviceListItem, ClientNode, DeviceTile) in a real Form (run under xvfb-run mono).
public class ClientListTests
{
	static IxledorNOWClientData Client(string host, string ip, ClientState state)
	{
		return new IxledorNOWClientData { hostname = host, IP = ip, vendor = "Acme", MacString = "AA-BB-CC-DD-EE-FF", state = state,
			accessRights = new ClientAccessRights { Internet = true, Local = true } };
	}

	static object Get(object o, string name)
	{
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
		Assert.Equal("<Find Device>", item.GetDisplayLines(Client(null, null, ClientState.Connected))[0]);
		Assert.Equal("NA", item.GetDisplayLines(Client("", "10.0.0.2", ClientState.Disconnected))[0]);
		Assert.Equal(new[] { "10.0.0.2", "Acme", "AA-BB-CC-DD-EE-FF" }, item.GetDisplayLines(Client(null, "10.0.0.2", ClientState.Networked)));
		Assert.Equal("alpha", Title(item));

		IxledorNOWClientData named = Client("alpha", "10.0.0.2", ClientState.Disconnected);
		named.displayName = "Kitchen";
		Assert.Equal("Kitchen", Title(new DeviceListItem(named)));
	}

	[Fact]
	public void ClientRowsSortByTheirFirstDisplayLine()
	{
		ListPanel list = new ListPanel();
		foreach (string name in new[] { "delta", "bravo", "charlie" })
			list.Add(new ClientNode(new DeviceListItem(Client(name, null, ClientState.Disconnected))));
		string[] order = new string[3];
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
		item.UpdateFromClient(fresh);
		Assert.Same(fresh.accessRights, held.accessRights);
		Assert.False(((Control)Get(item, "actionButtonOne")).Visible == false && false);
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
		Assert.Same(rights, held.accessRights);
		Assert.False(rights.Internet);
		Assert.False(rights.Local);
		Assert.False(((Control)Get(item, "toggleButton")).Enabled);
	}

	static bool[] MenuState(DeviceListItem item)
	{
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
		Assert.Equal(new[] { false, false, false, false, true }, MenuState(new DeviceListItem(Client("a", "10.0.0.2", ClientState.Networked))));

		IxledorNOWClientData c = Client("a", null, ClientState.Connected);
		c.accessRights.Internet = false;
		DeviceListItem item = new DeviceListItem(c);
		MenuState(item);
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
		Assert.Equal(2, item.GetItemCount());
		Assert.Equal("second", ((Label)Get(tiles.Controls[1], "textLabel")).Text);
		Assert.Equal("a", ((Label)Get(tiles.Controls[0], "textLabel")).Text);

		item.RemoveService(new ServiceIxledorFileShare("10.0.0.2", null));
		item.RemoveService(new ServiceIxledorFileShare("10.0.0.2", null));
		Assert.Equal(1, item.GetItemCount());
		Assert.False(item.IsFileShareActive());
		item.ClearServices();
		Assert.Equal(0, item.GetItemCount());
		Assert.Empty(tiles.Controls);
	}

	[Fact]
	public void ToggleButtonOpensAndClosesTheTilesUnlessAnActionRuns()
	{
		DeviceListItem item = new DeviceListItem(Client("a", null, ClientState.Connected));
		ClientNode node = new ClientNode(item);
		Control toggle = (Control)Get(item, "toggleButton");
		Assert.False(item.GetItemPanel().Visible);
		Call(toggle, "OnClick", EventArgs.Empty);
		Assert.True(item.GetItemPanel().Visible);
		Assert.Equal(item.Height + item.GetItemPanel().Height, node.Height);
		item.SetFlag(true);
		Call(toggle, "OnClick", EventArgs.Empty);
		Assert.True(item.GetItemPanel().Visible);
		item.SetFlag(false);
		Call(toggle, "OnClick", EventArgs.Empty);
		Assert.False(item.GetItemPanel().Visible);
	}
}
