using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using Ixledor.UiElements;

/// <summary>
/// What the UI shows of the hotspot; the service's SharingStatus is mapped onto it.
/// </summary>
internal enum HotspotState
{
    Stopped,
    Started,
    ChangesPending,
    Failed,
    Starting,
    Stopping,
    Installing,
    Reloading,
    Updating,
    InstallRequired
}

/// <summary>
/// Joins the UI to the service. A timer polls the service's state, status and clients; a poll
/// runs on a worker thread and its results are applied on the panel's thread: settings and
/// interfaces go to the settings panel when they changed, the status becomes the hotspot state
/// unless a user action is in flight, and each client is one row of the client list. An
/// unreachable service shows the panel's disconnected notice.
/// </summary>
internal sealed class ClientManager
{
    private static readonly ILog log = LogManager.GetLogger(typeof(ClientManager));
    private static readonly ClientManager instance = new ClientManager();
    private static bool busy;
    private HotspotState state = HotspotState.Stopped;
    private HotspotSettingsPanel panel;
    private ListPanel list;
    private Dictionary<string, ClientNode> nodes = new Dictionary<string, ClientNode>();
    private System.Windows.Forms.Timer timer;
    private int polling;
    private string lastSettings;
    private string lastInterfaces;
    private bool updatingSharing;
    public bool UserActionPending;
    public IxledorState LastStatus = new IxledorState();

    public static ClientManager GetInstance()
    {
        return instance;
    }

    public static bool IsBusy()
    {
        return busy;
    }

    public static void SetBusy(bool value)
    {
        busy = value;
    }

    /// <summary>
    /// Refreshes every client row, for a change that affects all of them.
    /// </summary>
    public static void NotifyObservers()
    {
        foreach (ClientNode node in new List<ClientNode>(instance.nodes.Values))
        {
            node.GetItem().RefreshItem();
        }
    }

    /// <summary>
    /// Attaches the panel and the list and polls the service every second from now on.
    /// </summary>
    internal void Start(HotspotSettingsPanel panel, ListPanel list)
    {
        this.panel = panel;
        this.list = list;
        nodes.Clear();
        lastSettings = lastInterfaces = null;
        if (timer == null)
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 1000;
            timer.Tick += delegate { RefreshStatus(); };
        }
        timer.Start();
    }

    public HotspotState GetState()
    {
        return state;
    }

    public void SetState(HotspotState value)
    {
        state = value;
        if (panel == null)
        {
            return;
        }
        if (panel.InvokeRequired)
        {
            panel.Invoke(new MethodInvoker(() => panel.OnHotspotStateChanged(value)));
        }
        else
        {
            panel.OnHotspotStateChanged(value);
        }
    }

    /// <summary>
    /// The status the service reports after a user action; it ends that action.
    /// </summary>
    public void SetState(SharingStatus status)
    {
        UserActionPending = false;
        busy = false;
        SetState(ToHotspotState(status));
    }

    private static HotspotState ToHotspotState(SharingStatus status)
    {
        switch (status)
        {
            case SharingStatus.Enabled:
            case SharingStatus.Paused:
                return HotspotState.Started;
            case SharingStatus.Starting:
                return HotspotState.Starting;
            case SharingStatus.Stopping:
                return HotspotState.Stopping;
            case SharingStatus.Restarting:
                return HotspotState.Reloading;
            default:
                return HotspotState.Stopped;
        }
    }

    public void Hide()
    {
        AppSession session = AppSession.getInstance();
        if (session != null)
        {
            session.Hide();
        }
    }

    /// <summary>
    /// Starts a poll unless one is running; returns at once.
    /// </summary>
    public void RefreshStatus()
    {
        if (panel == null || Interlocked.Exchange(ref polling, 1) == 1)
        {
            return;
        }
        System.Threading.ThreadPool.QueueUserWorkItem(Poll);
    }

    private void Poll(object unused)
    {
        IxledorState current = null;
        SharingStatus status = SharingStatus.Disabled;
        IxledorNOWClientData[] clients = null;
        ClientAccessRights rights = null;
        try
        {
            Call(client =>
            {
                current = client.GetState();
                status = client.GetStatus();
                clients = client.GetClients();
                rights = client.GetDefaultClientAccessRights();
            });
        }
        catch (Exception ex)
        {
            log.Debug("The service is not reachable", ex);
            current = null;
        }
        try
        {
            if (panel.IsHandleCreated)
            {
                panel.BeginInvoke(new MethodInvoker(() => Apply(current, status, clients, rights)));
            }
        }
        finally
        {
            polling = 0;
        }
    }

    private void Apply(IxledorState current, SharingStatus status, IxledorNOWClientData[] clients, ClientAccessRights rights)
    {
        if (current == null)
        {
            lastSettings = lastInterfaces = null;
            panel.ShowDisconnectedNotice();
            return;
        }
        bool reconnected = lastSettings == null;
        panel.HideDisconnectedNotice();
        LastStatus = current;
        // The state comes first, so an empty adapter list stays disabled. A state set by the
        // user's action stays until the service reports its result, and edits pending on a running
        // hotspot stay pending.
        HotspotState reported = ToHotspotState(status);
        if (!busy && !UserActionPending && (reported != state || reconnected) && !(state == HotspotState.ChangesPending && reported == HotspotState.Started))
        {
            SetState(reported);
        }
        InterfaceData[] interfaces = current.interfaceList ?? new InterfaceData[0];
        string settingsText = Serialize(current.data);
        if (settingsText != lastSettings)
        {
            lastSettings = settingsText;
            panel.SetHotspotSettings(current.data);
        }
        string interfacesText = Serialize(interfaces);
        if (interfacesText != lastInterfaces)
        {
            lastInterfaces = interfacesText;
            panel.SetInterfaces(interfaces);
        }
        if (rights != null)
        {
            updatingSharing = true;
            panel.upstreamCheckBox.Checked = rights.Internet;
            panel.downstreamCheckBox.Checked = rights.Local;
            updatingSharing = false;
        }
        UpdateClients(clients ?? new IxledorNOWClientData[0]);
    }

    private static string Serialize(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        using (MemoryStream stream = new MemoryStream())
        {
            new DataContractSerializer(value.GetType()).WriteObject(stream, value);
            return Convert.ToBase64String(stream.ToArray());
        }
    }

    /// <summary>
    /// One row a client, by MAC address: known rows are updated, new clients added, and rows of
    /// clients the service no longer reports (or reports removed) taken out.
    /// </summary>
    private void UpdateClients(IxledorNOWClientData[] clients)
    {
        HashSet<string> seen = new HashSet<string>();
        foreach (IxledorNOWClientData client in clients)
        {
            if (client.MacString == null || client.state == ClientState.Removed)
            {
                continue;
            }
            seen.Add(client.MacString);
            ClientNode node;
            if (nodes.TryGetValue(client.MacString, out node))
            {
                node.GetItem().UpdateFromClient(client);
            }
            else
            {
                node = new ClientNode(new DeviceListItem(client));
                nodes[client.MacString] = node;
                list.Add(node);
            }
        }
        foreach (string mac in new List<string>(nodes.Keys))
        {
            if (!seen.Contains(mac))
            {
                list.Remove(nodes[mac]);
                nodes[mac].Dispose();
                nodes.Remove(mac);
            }
        }
    }

    /// <summary>
    /// Moves the item's row to its sorted place after its labels changed.
    /// </summary>
    public void RefreshListItem(DeviceListItem item)
    {
        foreach (ClientNode node in nodes.Values)
        {
            if (node.GetItem() == item)
            {
                list.Update(node);
                return;
            }
        }
    }

    public void SaveClientData(IxledorNOWClientData data)
    {
        Call(client => client.UpdateClientData(data));
    }

    /// <summary>
    /// True when the service reports the client connected.
    /// </summary>
    public bool Connect(IxledorNOWClientData data)
    {
        IxledorNOWClientData[] clients = null;
        Call(client => clients = client.GetClients());
        foreach (IxledorNOWClientData client in clients)
        {
            if (client.MacString == data.MacString)
            {
                return client.state == ClientState.Connected;
            }
        }
        return false;
    }

    public void UpdateClientAccessRights(IxledorNOWClientData data, bool allow)
    {
        Call(client => client.SetClientAccessInternet(data, allow));
    }

    public void UpdateClientDeviceRights(IxledorNOWClientData data, bool allow)
    {
        Call(client => client.SetClientAccessLocal(data, allow));
    }

    /// <summary>
    /// Upstream sharing: whether clients reach the internet; it becomes the default for new
    /// clients and is applied to all known ones.
    /// </summary>
    public void OnUpstreamSharingChanged(object sender, EventArgs e)
    {
        ChangeDefaultRights(((CheckBox)sender).Checked, null);
    }

    /// <summary>
    /// Downstream sharing: whether clients reach this computer's local network.
    /// </summary>
    public void OnDownstreamSharingChanged(object sender, EventArgs e)
    {
        ChangeDefaultRights(null, ((CheckBox)sender).Checked);
    }

    private void ChangeDefaultRights(bool? internet, bool? local)
    {
        if (updatingSharing)
        {
            return;
        }
        try
        {
            Call(client =>
            {
                ClientAccessRights rights = client.GetDefaultClientAccessRights();
                rights.Internet = internet ?? rights.Internet;
                rights.Local = local ?? rights.Local;
                client.SetDefaultClientAccessRightsRecursive(rights);
            });
        }
        catch (Exception ex)
        {
            log.Error("Changing the default access rights failed", ex);
        }
    }

    internal static void Call(Action<IxledorWCFClient> call)
    {
        IxledorWCFClient client = null;
        try
        {
            client = new IxledorWCFClient();
            call(client);
            client.Close();
        }
        catch
        {
            if (client != null)
            {
                client.Abort();
            }
            throw;
        }
    }
}
