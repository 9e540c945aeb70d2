using System;
using System.Windows.Forms;
using Ixledor.UiElements;
using Scannify.Scanner;
using IxledorNOWClientData = Ixledor.ServiceComms.IxledorNOWServiceClient.IxledorNOWClientData;
using ClientState = Ixledor.ServiceComms.IxledorNOWServiceClient.ClientState;

/// <summary>
/// One row of the client list: the client's DeviceListItem with its service tiles below it. The
/// tiles are shown and hidden with the item's toggle button. Rows sort by their item.
/// </summary>
internal sealed class ClientNode : Control, IComparable
{
    private DeviceListItem item;
    private ListPanel servicePanel;
    private DataExchange exchange;

    public ClientNode(DeviceListItem item)
    {
        this.item = item;
        exchange = new DataExchange(this);
        servicePanel = item.GetItemPanel();
        servicePanel.Visible = false;
        item.Dock = DockStyle.Top;
        // Docking runs from the last control added, so the item sits above the tiles.
        Controls.Add(servicePanel);
        Controls.Add(item);
        Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        Width = item.Width;
        item.SizeChanged += new EventHandler(OnPartResized);
        servicePanel.SizeChanged += new EventHandler(OnPartResized);
        servicePanel.VisibleChanged += new EventHandler(OnPartResized);
        // One of the two is raised on every refresh of the client: when it is shown and whenever
        // the service reports a change.
        item.AddEnabledChanged(new EventHandler(OnServicesEnabled));
        item.AddDisabledChanged(new EventHandler(OnServicesDisabled));
        item.AddStateChangedHandler(new EventHandler(OnRowClicked));
        OnPartResized(this, EventArgs.Empty);
        OnServicesEnabled(this, EventArgs.Empty);
    }

    public DeviceListItem GetItem()
    {
        return item;
    }

    public DataExchange getDataExchange()
    {
        return exchange;
    }

    public int CompareTo(object obj)
    {
        ClientNode other = obj as ClientNode;
        return item.CompareTo(other == null ? obj : other.item);
    }

    private void OnPartResized(object sender, EventArgs e)
    {
        Height = item.Height + (servicePanel.Visible ? servicePanel.Height : 0);
    }

    private void OnServicesEnabled(object sender, EventArgs e)
    {
        OnServicesDisabled(sender, e);
        ScanServices((IxledorNOWClientData)item.Tag, false);
    }

    /// <summary>
    /// Like the toggle button, the badge and the tiles are shown only for connected and networked
    /// clients.
    /// </summary>
    private void OnServicesDisabled(object sender, EventArgs e)
    {
        item.SetBadgeVisible(Reachable());
        if (!Reachable())
        {
            servicePanel.Visible = false;
        }
    }

    private bool Reachable()
    {
        ClientState state = ((IxledorNOWClientData)item.Tag).state;
        return state == ClientState.Connected || state == ClientState.Networked;
    }

    /// <summary>
    /// A click on the row does what the toggle button does.
    /// </summary>
    private void OnRowClicked(object sender, EventArgs e)
    {
        if (Reachable() && !item.GetFlag())
        {
            exchange.handleApplicationMenuClicked((IxledorNOWClientData)item.Tag);
        }
    }

    /// <summary>
    /// A client with an address that is (or was just) connected is asked whether its file-share
    /// listener answers; a scan already running (the item's flag) is not repeated.
    /// </summary>
    private void ScanServices(IxledorNOWClientData data, bool connected)
    {
        if ((connected || Reachable()) &&
            !string.IsNullOrEmpty(data.IP) && !item.GetFlag())
        {
            FileShareScanner.Scan(item, data.IP);
        }
    }

    /// <summary>
    /// What the item reports to its row: the toggle button opens or closes the tiles (and looks
    /// for services when opening), and a client that was just connected is scanned.
    /// </summary>
    internal sealed class DataExchange
    {
        private ClientNode node;

        public DataExchange(ClientNode node)
        {
            this.node = node;
        }

        public void handleApplicationMenuClicked(IxledorNOWClientData data)
        {
            bool open = !node.servicePanel.Visible;
            node.servicePanel.Visible = open;
            if (open)
            {
                node.ScanServices(data, false);
            }
        }

        public void handleClientConnected(IxledorNOWClientData data)
        {
            node.ScanServices(data, true);
        }
    }
}
