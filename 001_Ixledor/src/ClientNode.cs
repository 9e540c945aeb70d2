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
        // Raised on every refresh of a client whose services may be used, i.e. when it is shown
        // and whenever the service reports a change.
        item.AddEnabledChanged(new EventHandler(OnServicesEnabled));
        OnPartResized(this, EventArgs.Empty);
        ScanServices((IxledorNOWClientData)item.Tag);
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
        ScanServices((IxledorNOWClientData)item.Tag);
    }

    /// <summary>
    /// A connected or networked client with an address is asked whether its file-share listener
    /// answers; a scan already running (the item's flag) is not repeated.
    /// </summary>
    private void ScanServices(IxledorNOWClientData data)
    {
        if ((data.state == ClientState.Connected || data.state == ClientState.Networked) &&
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
                node.ScanServices(data);
            }
        }

        public void handleClientConnected(IxledorNOWClientData data)
        {
            node.ScanServices(data);
        }
    }
}
