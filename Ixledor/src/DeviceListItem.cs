/*
 * Shows one network client as a row in a device list, with name and description labels, a hover
 * tooltip, an icon, access-right indicators, a service-count badge and a sub-panel of service
 * tiles. Client data comes in through the constructor and UpdateFromClient. Each copies changed
 * fields into the shared clientData object and ends in refreshClient on the UI thread, which
 * redraws labels, access rights, panel visibility and drop permission. AddService and
 * RemoveService keep the serviceData and services dictionaries and serviceCount in step. Dropped
 * files are queued on a shared worker pool, zipped into a temp folder when needed, and handed to
 * FileTransfer. The label, access-right and menu handlers serialize on the base syncRoot lock.
 */
using System;
using System.Threading;
using log4net;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixledor;
using Ixledor.Branding;
using Ionic.Zip;
using Ixledor.ui;
using Ixledor.ui.FileTransfer;
using Scannify;
using Scannify.Scanner;
using Ixledor.UiElements;
using Ixledor.Library;
using Ixledor.Library.Network.Adapter;
using IxledorNOWClientData = Ixledor.ServiceComms.IxledorNOWServiceClient.IxledorNOWClientData;
using ClientState = Ixledor.ServiceComms.IxledorNOWServiceClient.ClientState;

internal sealed partial class DeviceListItem : ClientStatusPanel, IComparable
{
    #region member variables
    protected static readonly ILog log = LogManager.GetLogger(typeof(DeviceListItem));
    /// <summary>
    /// Number of tiles registered. It rises only when updateServiceGridItem adds a new tile, falls
    /// in RemoveService and is reset to 0 in ClearServices. Its text is shown on the textButton
    /// badge.
    /// </summary>
    private int serviceCount;
    /// <summary>
    /// When true, updateClientNameLabel keeps the second display line as the description instead of
    /// replacing it with the device-type text.
    /// </summary>
    private bool statusSuppressed = false;
    /// <summary>
    /// Set when a ServiceIxledorFileShare is added. Cleared when one is removed or when
    /// ClearServices runs. It changes the description text, skips the invite dialog after a drop,
    /// and sets the telemetry label for shared files.
    /// </summary>
    private bool webshare = false;
    /// <summary>
    /// Raised by setUIAccessRights with null sender and args when the client is Networked or has
    /// local access. Subscribers attach through AddEnabledChanged.
    /// </summary>
    private EventHandler ActivateClientService;
    /// <summary>
    /// Raised by setUIAccessRights with null sender and args when local access is off. Subscribers
    /// attach through AddDisabledChanged.
    /// </summary>
    private EventHandler DisableClientService;
    /// <summary>
    /// Service tiles keyed by the service identifier. They share keys with serviceData, and this
    /// object is also the lock taken in updateServiceGridItem.
    /// </summary>
    private Dictionary<String, DeviceTile> services = new Dictionary<String, DeviceTile>();
    /// <summary>
    /// Service records keyed by identifier. StartServiceActionWithArgs reads records from here by
    /// the tile's key. The dictionary itself is the lock for AddService and RemoveService.
    /// </summary>
    private Dictionary<String, BaseServiceData> serviceData = new Dictionary<string, BaseServiceData>();
    /// <summary>
    /// Theme read once when the type is initialized and shared by every item for the toggle and
    /// badge images.
    /// </summary>
    private static Theme branding = ThemeProvider.GetTheme();
    /// <summary>
    /// Created on first request by GetScanningHandler and reused afterwards, so each caller gets
    /// the same delegate instance.
    /// </summary>
    private ScanningHandler scanCallback;
    /// <summary>
    /// Static, so one switch covers every item. It decides whether the "enabled" access indicators
    /// are shown.
    /// </summary>
    private static bool showDevelopmentTools = false;
    /// <summary>
    /// One pool shared by all items; each dropFile job from SendFilesAsync runs on it.
    /// </summary>
    private static Ixledor.Library.ThreadPool ftpThreadPool = new Ixledor.Library.ThreadPool("FtpManager", 12);
    #endregion

    #region events
    /// <summary>
    /// Synchronized instance methods lock on this instance, so concurrent add and remove calls
    /// cannot lose a handler while the multicast delegate is rebuilt.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddEnabledChanged(EventHandler handler)
    {
        ActivateClientService += handler;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveEnabledChanged(EventHandler handler)
    {
        ActivateClientService -= handler;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddDisabledChanged(EventHandler handler)
    {
        DisableClientService += handler;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveDisabledChanged(EventHandler handler)
    {
        DisableClientService -= handler;
    }
    #endregion

    #region functions
    /// <summary>
    /// Acts only on a real change. Repeating the current value does nothing, while a change
    /// notifies ClientManager observers so the items can redraw their indicators.
    /// </summary>
    public static void SetInteractionEnabled(bool enabled)
    {
        if (enabled != showDevelopmentTools)
        {
            showDevelopmentTools = enabled;
            ClientManager.NotifyObservers();
        }
    }
    public static bool IsInteractionEnabled()
    {
        return showDevelopmentTools;
    }

    /// <summary>
    /// Applies the new setting at once by rebuilding the labels.
    /// </summary>
    public void SuppressStatus(bool suppress)
    {
        statusSuppressed = suppress;
        updateClientNameLabel();
    }

    public int GetItemCount()
    {
        return serviceCount;
    }

    public bool IsFileShareActive()
    {
        return webshare;
    }

    public ListPanel GetItemPanel()
    {
        return serviceListPanel;
    }

    /// <summary>
    /// textButton is the badge that shows serviceCount.
    /// </summary>
    public void SetBadgeVisible(bool visible)
    {
        textButton.Visible = visible;
    }
    #endregion

    #region constructors
    /// <summary>
    /// InitializeComponent must run first, because every control set below is created there. Tag
    /// holds the same clientData object, so CompareTo on another item can read this item's data.
    /// </summary>
    public DeviceListItem(IxledorNOWClientData clientData) : base(clientData)
    {
        InitializeComponent();
        this.Tag = clientData;

        serviceListPanel.BorderColor = Color.Transparent;
        toggleButton.ActiveImage = branding.ClientProgress;
        toggleButton.HoverImage = branding.ClientOver;
        toggleButton.PressedImage = branding.ClientDown;
        toggleButton.RestImage = branding.ClientDefault;
        toggleButton.Image = branding.ClientDefault;
        toggleButton.DisabledImage = branding.ClientDisabled;
        layoutPanel.SetRowSpan(toggleButton, 1);

        // The badge starts with the disabled images because no service has been added yet.
        setServicePanelsDisabled();
        textButton.Size = new Size(21, 15);
        // Double-clicking an access indicator does the same as the matching context-menu toggle.
        actionButtonTwo.DoubleClick += new System.EventHandler(toggleDataExchangeAllowed);
        actionButtonOne.DoubleClick += new System.EventHandler(toggleInternetAllowed);
        RefreshItem();
        // Disconnected clients reject drops. refreshClient applies the same rule again on every
        // refresh.
        if (clientData.state == ClientState.Disconnected)
        {
            AllowDrop = false;
        }
        else
        {
            AllowDrop = true;
        }

        // The tooltip is rebuilt on each mouse enter, so the connected time it shows is current.
        // The toggle button gets its own tooltip handler.
        this.MouseEnter += new System.EventHandler(ClientListItem_MouseEnter);
        this.iconButton.MouseEnter += new System.EventHandler(ClientListItem_MouseEnter);
        this.subtitleLabel.MouseEnter += new System.EventHandler(ClientListItem_MouseEnter);
        this.titleLabel.MouseEnter += new System.EventHandler(ClientListItem_MouseEnter);
        this.toggleButton.MouseEnter += new System.EventHandler(ClientPicture_MouseEnter);
    }
    #endregion

    #region client updates
    /// <summary>
    /// The base refresh runs first, then refreshClient is marshalled to the UI thread with a
    /// blocking Invoke when called from another thread. An exception from Invoke is logged and not
    /// rethrown.
    /// </summary>
    internal override void RefreshItem()
    {
        base.RefreshItem();
        if (this.InvokeRequired)
        {
            try
            {
                this.Invoke(new UpdateDelegate(refreshClient));
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892090221), ex);
            }
        }
        else
        {
            refreshClient();
        }
    }

    internal void UpdateFromClient(IxledorNOWClientData data)
    {
        // Compares the incoming data field by field and copies only differing values into the
        // existing clientData. The object held in Tag and used by the base therefore stays the
        // same instance. Each change is written to the console, and the UI is refreshed only when
        // at least one field differed.
        bool changed = false;
        if (!Comparators.areStringsEqual(clientData.hostname, data.hostname))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892090184));
            changed = true;
            clientData.hostname = data.hostname;
        }
        if (!Comparators.areStringsEqual(clientData.IP, data.IP))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089536));
            changed = true;
            clientData.IP = data.IP;
        }
        if (!Comparators.areStringsEqual(clientData.icon, data.icon))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089514));
            changed = true;
            clientData.icon = data.icon;
        }
        if (!Comparators.areStringsEqual(clientData.vendor, data.vendor))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089494));
            changed = true;
            clientData.vendor = data.vendor;
        }
        if (!Comparators.areObjectsEqual(clientData.dateconnected, data.dateconnected))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089476));
            changed = true;
            clientData.dateconnected = data.dateconnected;
        }
        if (!Comparators.areObjectsEqual(clientData.datefirstseen, data.datefirstseen))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089589));
            changed = true;
            clientData.datefirstseen = data.datefirstseen;
        }
        if (!Comparators.areObjectsEqual(clientData.secondsConnected, data.secondsConnected))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089575));
            changed = true;
            clientData.secondsConnected = data.secondsConnected;
        }
        if (clientData.totalConnections != data.totalConnections)
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089558));
            changed = true;
            clientData.totalConnections = data.totalConnections;
        }
        if (clientData.receivedSignalStrength != data.receivedSignalStrength)
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089545));
            changed = true;
            clientData.receivedSignalStrength = data.receivedSignalStrength;
        }
        // When isSingleNull holds, the incoming accessRights reference is taken over as a whole.
        // Otherwise the Internet and Local flags are copied one by one onto the existing object.
        if (Comparators.isSingleNull(clientData.accessRights, data.accessRights) ||
            (data.accessRights != null &&
             (clientData.accessRights.Internet != data.accessRights.Internet || clientData.accessRights.Local != data.accessRights.Local)))
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089402));
            changed = true;
            if (Comparators.isSingleNull(clientData.accessRights, data.accessRights))
            {
                clientData.accessRights = data.accessRights;
            }
            else
            {
                clientData.accessRights.Internet = data.accessRights.Internet;
                clientData.accessRights.Local = data.accessRights.Local;
            }
        }
        if (clientData.state != data.state)
        {
            Console.WriteLine(data.MacString + StringDecoder.GetString(-892089392));
            changed = true;
            clientData.state = data.state;
        }
        if (changed)
        {
            // Invoke blocks the caller until refreshClient has finished on the UI thread, and the
            // return keeps it from running a second time on this thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateDelegate(refreshClient));
                return;
            }
            refreshClient();
        }
    }

    /// <summary>
    /// Must run on the UI thread. It redraws labels first, then the icon and access indicators,
    /// then the panel visibility and drop permission, all from the current clientData.
    /// </summary>
    private void refreshClient()
    {
        Console.WriteLine(StringDecoder.GetString(-892089349) + clientData.MacString);
        updateClientNameLabel();
        setUIAccessRights();
        // The service panel is shown only for ACTIVE or non-Ixledor clients.
        SetPanelVisible(clientData.state == ClientState.Connected || clientData.state == ClientState.Networked);
        if (clientData.state == ClientState.Disconnected)
        {
            AllowDrop = false;
        }
        else
        {
            AllowDrop = true;
        }
    }
    #endregion

    #region UI_Event_Handlers()
    /// <summary>
    /// The double-click handlers pass straight through to the context-menu handlers, so both paths
    /// share one locking and error route.
    /// </summary>
    private void toggleInternetAllowed(object sender, EventArgs e)
    {
        allowInternetToolStripMenuItem_Click(sender, e);
    }
    private void toggleDataExchangeAllowed(object sender, EventArgs e)
    {
        allowDataExchangeToolStripMenuItem_Click(sender, e);
    }

    /// <summary>
    /// Healthy time is the stored secondsConnected plus, for a Connected client only, the seconds
    /// since dateconnected. For example, 3600 stored seconds plus 90 live seconds gives 3690, shown
    /// as "01:01:30". If dateconnected lies in the future, Convert.ToUInt64 of the negative value
    /// throws OverflowException. ts then stays zero and the "Time Healthy" line is left out.
    /// </summary>
    private void updateToolTipText()
    {
        try
        {
            TimeSpan ts = new TimeSpan();
            try
            {
                ulong secondsConnected = clientData.secondsConnected;
                double activeSeconds;
                if (clientData.state != ClientState.Connected)
                {
                    activeSeconds = 0d;
                }
                else
                {
                    activeSeconds = (DateTime.Now - clientData.dateconnected).TotalSeconds;
                }
                ts = TimeSpan.FromSeconds(secondsConnected + Convert.ToUInt64(activeSeconds));
            }
            catch (OverflowException)
            {
                log.Warn(StringDecoder.GetString(-892089461));
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892089764), ex);
            }
            // Hours come from the cast TotalHours, so they do not wrap at a day. For example, 26 h
            // 5 min 0 s prints as "26:05:00".
            string cts = string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);

            List<string> hostValues = GetDisplayLines(clientData);
            string hostNameItem = string.Empty;
            // A non-empty displayName wins. Otherwise the first display line is used, as on the
            // title label.
            if (clientData.displayName != null && clientData.displayName != string.Empty)
            {
                hostNameItem = clientData.displayName;
            }
            else if (hostValues.Count > 0)
            {
                hostNameItem = hostValues[0];
            }
            // The IP, vendor and MAC lines are added only when the value is not null.
            string toolTipText = "Name: " + hostNameItem +
                (clientData.IP != null ? "\nIP: " + clientData.IP : string.Empty) +
                (clientData.vendor != null ? "\nVendor: " + clientData.vendor : string.Empty) +
                (clientData.MacString != null ? "\nMac: " + clientData.MacString : string.Empty);
            // Non-Ixledor clients have no connection history, so their tooltip stops after name,
            // IP, vendor and MAC.
            if (clientData.state != ClientState.Networked)
            {
                // Connected clients skip "Time Last Connected". A zero connection count and a zero
                // healthy time are left out.
                toolTipText += "\nTime First Connected: " + clientData.datefirstseen.ToString() +
                    (clientData.state == ClientState.Connected ? string.Empty : "\nTime Last Connected: " + clientData.dateconnected.ToString()) +
                    (clientData.totalConnections != 0 ? "\n# Times Connected: " + clientData.totalConnections.ToString() : string.Empty) +
                    (ts.TotalSeconds != 0 ? "\nTime Healthy: " + cts : string.Empty);
            }

            // The same text goes on the row and on each of its labels, so the tooltip appears
            // wherever the pointer enters.
            toolTip.SetToolTip(this, toolTipText);
            toolTip.SetToolTip(iconButton, toolTipText);
            toolTip.SetToolTip(subtitleLabel, toolTipText);
            toolTip.SetToolTip(titleLabel, toolTipText);
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892089693), ex);
        }
    }

    /// <summary>
    /// Picks one of two texts depending on the base flag, which scanningUpdate sets.
    /// </summary>
    protected override void UpdateToggleToolTip()
    {
        try
        {
            string vsStatus = StringDecoder.GetString(-892089018);
            if (GetFlag())
            {
                vsStatus = StringDecoder.GetString(-892088963);
            }

            toolTip.SetToolTip(toggleButton, vsStatus);
        }
        catch (Exception ex)
        {
            log.Error("Unhandled Exception during onHandleStatusChanged()", ex);
        }
    }

    #region updateClientNameLabel()
    /// <summary>
    /// Updates the name and description labels, preferring a display name set by the user.
    /// </summary>
    private void updateClientNameLabel()
    {
        // retVal records whether any label text changed. ClientManager.RefreshListItem is called
        // only then, and only after syncRoot has been released.
        bool retVal = false;
        try
        {
            String hostNameItem;
            String description;
            List<String> items;
            object suspender;
            // syncRoot is shared with setUIAccessRights and the menu handlers. Monitor locks are
            // re-entrant, so a handler that already holds it can call into here on the same
            // thread.
            Monitor.Enter(suspender = syncRoot);
            try
            {
                items = GetDisplayLines(clientData);

                if (clientData.displayName != null && clientData.displayName != string.Empty)
                {
                    hostNameItem = clientData.displayName;
                }
                else
                {
                    hostNameItem = items.Count > 0 ? items[0] : string.Empty;
                }
                description = items.Count > 1 ? items[1] : string.Empty;

                // The device-type description is used only when status is not suppressed and the
                // state is Connected or Networked. The personal cloud text takes precedence, then
                // a vci starting with "Apple", and otherwise "Windows Device".
                if (!statusSuppressed)
                {
                    if ((clientData.state == ClientState.Connected) ||
                        (clientData.state == ClientState.Networked))
                    {
                        if (webshare)
                        {
                            description = ThemeProvider.GetTheme().NameShort + " Personal Cloud";
                        }
                        else if ((clientData.vci != null) && (clientData.vci.StartsWith("Apple")))
                        {
                            description = "Apple Device";
                        }
                        else
                        {
                            description = "Windows Device";
                        }
                    }
                }
                // Text is written only when it differs, which avoids needless redraws and tells
                // the caller whether a list refresh is needed.
                if (!titleLabel.Text.Equals(hostNameItem))
                {
                    titleLabel.Text = hostNameItem;
                    retVal = true;
                }

                if (!subtitleLabel.Text.Equals(description))
                {
                    subtitleLabel.Text = description;
                    retVal = true;
                }
            }
            finally
            {
                Monitor.Exit(suspender);
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892088920), ex);
        }
        if (retVal)
        {
            ClientManager.GetInstance().RefreshListItem(this);
        }
    }
    #endregion updateClientNameLabel()

    /// <summary>
    /// Names longer than 20 characters keep their first 20 and get a fixed suffix appended. A
    /// 25-character name is stored as 20 characters plus that suffix. The name is saved through
    /// ClientManager before the labels are rebuilt.
    /// </summary>
    private void renameClient(string name)
    {
        if (name.Length > 20)
        {
            clientData.displayName = name.Substring(0, 20) + StringDecoder.GetString(-892089271);
        }
        else
        {
            clientData.displayName = name;
        }
        ClientManager.GetInstance().SaveClientData(clientData);
        updateClientNameLabel();
    }

    #region setUIAccessRights()
    /// <summary>
    /// Updates the client picture and the access right indicators with the matching images and tooltips.
    /// </summary>
    private void setUIAccessRights()
    {
        object suspender;
        Monitor.Enter(suspender = syncRoot);
        try
        {
            try
            {
                // The icon comes from an embedded resource whose name is a fixed prefix plus
                // clientData.icon. On failure the error is logged and the previous image stays.
                if ((clientData.icon != null) && (clientData.icon != string.Empty))
                {
                    Assembly a = Assembly.GetExecutingAssembly();
                    Stream s = a.GetManifestResourceStream(StringDecoder.GetString(-892089223) + clientData.icon);
                    this.iconButton.Image = new Bitmap(s);
                }
            }
            catch (Exception ex)
            {
                log.Error("Updating Client Picture Failed, host.icon=." + clientData.icon + " host.mac=." + clientData.MacString, ex);
            }

            List<string> items = GetDisplayLines(clientData);
            // Falls back to a fixed string when the client has no display lines at all.
            string hostname = items.Count > 0 ? items[0] : StringDecoder.GetString(-892089148);
            try
            {
                // accessRights is read only for Ixledor clients. If it is null, the exception is
                // caught below and the indicator is hidden.
                if (clientData.state == ClientState.Networked)
                    this.actionButtonOne.Visible = false;
                else if (clientData.accessRights.Internet == true)
                {
                    // The "enabled" indicator is shown only while interaction is switched on. The
                    // "disabled" indicator is always shown, so a restriction stays visible.
                    this.actionButtonOne.Image = ThemeProvider.GetTheme().AccessInternetEnabled;
                    toolTip.SetToolTip(this.actionButtonOne, "Internet Access is Enabled for " + hostname);
                    this.actionButtonOne.Visible = IsInteractionEnabled();
                }
                else
                {
                    this.actionButtonOne.Image = ThemeProvider.GetTheme().AccessInternetDisabled;
                    toolTip.SetToolTip(this.actionButtonOne, "Internet Access is Disabled for " + hostname);
                    this.actionButtonOne.Visible = true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Unhandled Exception during ListItem updateInternetIndicator()", ex);
                this.actionButtonOne.Visible = false;
            }

            try
            {
                // Non-Ixledor clients always count as having local access, so their service
                // buttons stay enabled.
                if (clientData.state == ClientState.Networked)
                {
                    // For Networked clients the indicator is hidden, and the badge and toggle stay
                    // enabled.
                    this.actionButtonTwo.Visible = false;
                    this.toggleButton.Enabled = true;
                    this.textButton.Enabled = true;

                    // Subscribers run on the calling thread while syncRoot is still held.
                    if (ActivateClientService != null)
                        ActivateClientService(null, null);
                }
                else if (clientData.accessRights.Local == true)
                {
                    // Granting local access enables the badge and toggle, and raises
                    // ActivateClientService.
                    this.actionButtonTwo.Image = ThemeProvider.GetTheme().AccessLocalEnabled;
                    toolTip.SetToolTip(this.actionButtonTwo, "Local Computer Access is Enabled for " + hostname);
                    this.actionButtonTwo.Visible = IsInteractionEnabled();
                    this.toggleButton.Enabled = true; this.textButton.Enabled = true;
                    if (ActivateClientService != null)
                        ActivateClientService(null, null);
                }
                else
                {
                    // Without local access the badge and toggle are disabled, and
                    // DisableClientService is raised.
                    this.actionButtonTwo.Image = ThemeProvider.GetTheme().AccessLocalDisabled;
                    toolTip.SetToolTip(this.actionButtonTwo, "Local Computer Access is Disabled for " + hostname);
                    this.actionButtonTwo.Visible = true;
                    this.toggleButton.Enabled = false; this.textButton.Enabled = false;
                    if (DisableClientService != null)
                        DisableClientService(null, null);
                }
            }
            catch (Exception ex)
            {
                log.Error("Unhandled Exception during ListItem setUIAccessRights()", ex);
                this.actionButtonTwo.Visible = false;
            }
        }
        finally
        {
            Monitor.Exit(suspender);
        }
    }
    #endregion setUIAccessRights()
    #endregion UI_Event_Handlers()

    #region ixledor file share source
    /// <summary>
    /// Creates the handler once and hands out that same instance on later calls.
    /// </summary>
    internal ScanningHandler GetScanningHandler()
    {
        if (this.scanCallback == null)
        {
            this.scanCallback = new ScanningHandler(scanningUpdate);
        }
        return this.scanCallback;
    }
    /// <summary>
    /// Sets the base flag. While it is set, OnToggleButtonClick returns at once and the toggle
    /// tooltip shows its other text.
    /// </summary>
    private void scanningUpdate(bool doUpdate)
    {
        SetFlag(doUpdate);
    }
    #endregion

    #region ContextMenuStripDelegates
    /// <summary>
    /// Ignored while the flag is set. Otherwise it walks up the parents to the nearest ClientNode
    /// and passes this client to its data exchange; without such an ancestor nothing happens.
    /// </summary>
    protected override void OnToggleButtonClick(object sender, EventArgs e)
    {
        if (GetFlag())
        {
            return;
        }
        for (Control myParent = this.Parent; myParent != null; myParent = myParent.Parent)
        {
            if (myParent is ClientNode)
            {
                ClientNode foundParent = myParent as ClientNode;
                foundParent.getDataExchange().handleApplicationMenuClicked(clientData);
                return;
            }
        }
    }

    /// <summary>
    /// Returns -1 for anything that is not a DeviceListItem carrying client data in its Tag, so
    /// such objects sort after this item.
    /// </summary>
    public int CompareTo(object obj)
    {
        DeviceListItem clientListItem = obj as DeviceListItem;
        if (clientListItem != null)
        {
            // This local shadows the clientData field. From here on, this.clientData is this
            // item's data and clientData is the other item's.
            IxledorNOWClientData clientData = clientListItem.Tag as IxledorNOWClientData;
            if (clientData != null)
            {
                List<String> thisItems = GetDisplayLines(this.clientData);
                List<String> thatItems = GetDisplayLines(clientData);

                // Items without display lines sort first, and two such items compare equal.
                // Otherwise the order is by the first display line using the culture-aware
                // string.CompareTo.
                if (thisItems.Count < 1 || thatItems.Count < 1)
                {
                    // This branch compares the line counts. For example, 0 lines against 2 gives
                    // 0.CompareTo(2) = -1, so the item without lines sorts first.
                    return thisItems.Count.CompareTo(thatItems.Count);
                }
                return thisItems[0].CompareTo(thatItems[0]);
            }
        }
        return -1;
    }

    #region rename
    /// <summary>
    /// The dialog is shown modally. An empty NewName leaves the name unchanged; anything else goes
    /// through renameClient.
    /// </summary>
    private void forceRenameClient(object sender, EventArgs e)
    {
        // A null or empty displayName falls back to hostname.
        string name = string.IsNullOrEmpty(clientData.displayName) ? clientData.hostname : clientData.displayName;
        NameDialog dialog = new NameDialog(name);
        dialog.ShowDialog();
        dialog.Dispose();
        if (!dialog.NewName.Equals(string.Empty))
        {
            renameClient(dialog.NewName);
        }
    }
    #endregion rename

    #region context menu
    /// <summary>
    /// The nearest ClientNode ancestor is told about the connection only when Connect returns true.
    /// Any exception is shown to the user as an error with a fixed code.
    /// </summary>
    private void connectToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Errors error;
        object suspender;
        Monitor.Enter(suspender = syncRoot);
        try
        {
            try
            {
                log.Debug(StringDecoder.GetString(-892088441) + (clientData == null ? "NULL" : clientData.hostname));
                if (ClientManager.GetInstance().Connect(clientData))
                {
                    for (Control myParent = this.Parent; myParent != null; myParent = myParent.Parent)
                    {
                        if (myParent is ClientNode)
                        {
                            ClientNode foundParent = myParent as ClientNode;
                            foundParent.getDataExchange().handleClientConnected(clientData);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = new Errors();
                error.errorText = StringDecoder.GetString(-892088390);
                error.errorCode = 3473952769u;
                Exceptions.ShowErrorForException(error, StringDecoder.GetString(-892091647), log, ex);
            }
        }
        finally
        {
            Monitor.Exit(suspender);
        }
    }
    /// <summary>
    /// Sends the negated Internet flag to ClientManager first, and flips the local copy only if
    /// that call did not throw. For example, true is sent as false, the copy becomes false, and the
    /// indicators are redrawn.
    /// </summary>
    private void allowInternetToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Errors error;
        object suspender;
        Monitor.Enter(suspender = syncRoot);
        try
        {
            try
            {
                log.Debug("toggleInternetAllowed() " + (clientData == null ? "NULL" : clientData.hostname));
                ClientManager.GetInstance().UpdateClientAccessRights(clientData, !clientData.accessRights.Internet);
                clientData.accessRights.Internet = !clientData.accessRights.Internet;
                setUIAccessRights();
            }
            catch (Exception ex)
            {
                error = new Errors();
                error.errorText = StringDecoder.GetString(-892088604);
                error.errorCode = 3473952770u;
                Exceptions.ShowErrorForException(error, StringDecoder.GetString(-892091647), log, ex);
            }
        }
        finally
        {
            Monitor.Exit(suspender);
        }
    }
    /// <summary>
    /// Works like the Internet toggle, but for the Local flag, through UpdateClientDeviceRights.
    /// </summary>
    private void allowDataExchangeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Errors error;
        object suspender;
        Monitor.Enter(suspender = syncRoot);
        try
        {
            try
            {
                log.Debug("toggleDataExchangeAllowed() " + (clientData == null ? "NULL" : clientData.hostname));
                ClientManager.GetInstance().UpdateClientDeviceRights(clientData, !clientData.accessRights.Local);
                clientData.accessRights.Local = !clientData.accessRights.Local;
                setUIAccessRights();
            }
            catch (Exception ex)
            {
                error = new Errors();
                error.errorText = StringDecoder.GetString(-892088650);
                error.errorCode = 3473952770u;
                Exceptions.ShowErrorForException(error, StringDecoder.GetString(-892091647), log, ex);
            }
        }
        finally
        {
            Monitor.Exit(suspender);
        }
    }
    private void cmDevelopmentTools_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Connect is offered only to Disconnected clients. It is hidden for Connected, Networked
        // and any other state.
        if (clientData.state == ClientState.Connected)
        {
            connectMenuItem.Enabled = false;
            connectMenuItem.Visible = false;
        }
        else if (clientData.state == ClientState.Disconnected)
        {
            connectMenuItem.Enabled = true;
            connectMenuItem.Visible = true;
        }
        else
        {
            connectMenuItem.Enabled = false;
            connectMenuItem.Visible = false;
        }
        // Networked clients cannot be renamed, and their access toggles are hidden.
        if (clientData.state == ClientState.Networked)
        {
            forceNameChangeToolStripMenuItem.Enabled = false;
            forceNameChangeToolStripMenuItem.Visible = false;
        }
        else
        {
            forceNameChangeToolStripMenuItem.Enabled = true;
            forceNameChangeToolStripMenuItem.Visible = true;
        }

        if (clientData.state == ClientState.Networked)
        {
            internetMenuItem.Enabled = false;
            internetMenuItem.Visible = false;
            allowDataExchangeToolStripMenuItem.Enabled = false;
            allowDataExchangeToolStripMenuItem.Visible = false;
        }
        else
        {
            internetMenuItem.Enabled = true;
            internetMenuItem.Visible = true;
            allowDataExchangeToolStripMenuItem.Enabled = true;
            allowDataExchangeToolStripMenuItem.Visible = true;
            // Each toggle's text names the action it would take. A client with Internet access
            // therefore sees "Prohibit Roaming".
            if (clientData.accessRights.Internet == true)
                internetMenuItem.Text = "Prohibit Roaming";
            else
                internetMenuItem.Text = "Allow Roaming";

            if (clientData.accessRights.Local == true)
                allowDataExchangeToolStripMenuItem.Text = "Prohibit Datasharing";
            else
                allowDataExchangeToolStripMenuItem.Text = "Allow Datasharing";
        }

        // The address can be copied only for ACTIVE or non-Ixledor clients that have a non-empty
        // IP. In every other case the item is hidden.
        if ((clientData.state == ClientState.Connected) || (clientData.state == ClientState.Networked))
        {
            if (!String.IsNullOrEmpty(clientData.IP))
            {
                copyIpToolStripMenuItem.Enabled = true;
                copyIpToolStripMenuItem.Visible = true;
                return;
            }
        }
        copyIpToolStripMenuItem.Enabled = false;
        copyIpToolStripMenuItem.Visible = false;
    }
    #endregion context menu

    #region gatherInformation()
    /// <summary>
    /// Builds display lines in the order name, IP, vendor, MAC, skipping empty values. The name is
    /// the hostname, or "&lt;Find Device&gt;" for an ACTIVE client without IP, or "NA" for others.
    /// A non-Ixledor client without hostname gets no name line, so its first line is the IP, vendor
    /// or MAC. For example, such a client with IP and MAC gives two lines: IP then MAC. The IP is
    /// listed only for ACTIVE or non-Ixledor clients.
    /// </summary>
    public List<String> GetDisplayLines(IxledorNOWClientData cd)
    {
        List<String> items = new List<string>();
        if (!string.IsNullOrEmpty(cd.hostname))
        {
            items.Add(cd.hostname);
        }
        else if ((cd.state == ClientState.Connected) && (string.IsNullOrEmpty(cd.IP)))
        {
            items.Add("<Find Device>");
        }
        else if (cd.state != ClientState.Networked)
        {
            items.Add("NA");
        }

        // The IP comes right after the name, so a Connected client with hostname and IP gets the
        // IP as its second line. updateClientNameLabel uses that second line as the description
        // when status is suppressed.
        if ((cd.state == ClientState.Connected) ||
            (cd.state == ClientState.Networked))
        {
            if (!string.IsNullOrEmpty(cd.IP))
            {
                items.Add(cd.IP);
            }
        }

        if (!string.IsNullOrEmpty(cd.vendor))
        {
            items.Add(cd.vendor);
        }

        if (!string.IsNullOrEmpty(cd.MacString))
            items.Add(cd.MacString);

        return items;
    }
    #endregion gatherInformation()

    #region add/remove/update services
    /// <summary>
    /// Services are keyed by identifier. A duplicate key is ignored unless the new record is
    /// MdnsServiceData with a non-empty name; then it replaces the record and refreshes the tile.
    /// Locks are taken with serviceData first and services second (through updateServiceGridItem),
    /// and new code should keep that order.
    /// </summary>
    public void AddService(BaseServiceData bsd)
    {
        string name = bsd.getName();
        string key = bsd.getIdentifier();

        Dictionary<String, BaseServiceData> sd;
        Monitor.Enter(sd = serviceData);
        try
        {
            if (serviceData.ContainsKey(key))
            {
                if (typeof(MdnsServiceData).IsAssignableFrom(bsd.GetType()) && !string.IsNullOrEmpty(name))
                {
                    serviceData[key] = bsd;

                    updateServiceGridItem(key, bsd);
                }
                return;
            }
            // Adding a file share enables drop on every existing tile, since files can now be sent
            // to this client.
            if (bsd is ServiceIxledorFileShare)
            {
                webshare = true;
                foreach (DeviceTile sgi in services.Values)
                {
                    sgi.AllowDrop = true;
                }
            }
            serviceData.Add(key, bsd);
            updateServiceGridItem(key, bsd);
            updateClientNameLabel();
        }
        finally
        {
            Monitor.Exit(sd);
        }
    }
    /// <summary>
    /// An existing tile is updated in place. Its icon is reloaded only when the icon name changed,
    /// and its action falls back to the service name when Action is empty. A missing key builds a
    /// new tile, which is counted and added to the panel below.
    /// </summary>
    private void updateServiceGridItem(string key, BaseServiceData bsd)
    {
        DeviceTile sgi;
        bool isNew;
        LicenseManager license;
        object s;
        Monitor.Enter(s = services);
        try
        {
            isNew = false;
            if (services.ContainsKey(key))
            {
                sgi = services[key];
                sgi.setText(bsd.Description);

                if (!bsd.getIconName().Equals(sgi.getIconName()))
                {
                    sgi.setIconImage(LoadIcon(bsd.getIconName()));
                    sgi.setIconName(bsd.getIconName());
                }
                if (!string.IsNullOrEmpty(bsd.Action))
                {
                    sgi.setAction(bsd.Action);
                }
                else
                {
                    sgi.setAction(bsd.getName());
                }
            }
            else
            {
                sgi = buildGridItem(key, bsd);
                isNew = true;
            }

            license = LicenseManager.GetInstance();
            // Without licence edition 7, only file-share-category services and
            // ServiceIxledorFileShare tiles remain visible.
            if ((!license.IsEditionAllowed(7)) &&
                (!bsd.getCategory().Equals(CategoryServiceData.FileShare)) &&
                (!(bsd is ServiceIxledorFileShare)))
            {
                sgi.setVisible(false);
            }

            // The tile copies the item's AllowDrop at the time of this call. Later changes to the
            // item's AllowDrop reach existing tiles only through AddService's file-share loop.
            sgi.AllowDrop = this.AllowDrop;
            if (isNew)
            {
                serviceCount++;
                services.Add(key, sgi);
                serviceListPanel.Controls.Add(sgi);
                sgi.Visible = true;
                // Once a service is present, the badge switches to the enabled images and shows
                // the new count.
                if (serviceCount != 0)
                {
                    changeToHoverImage();
                }
                textButton.setText(serviceCount.ToString());
                updateClientNameLabel();
            }
        }
        finally
        {
            Monitor.Exit(s);
        }
    }
    /// <summary>
    /// webshare is cleared for any file-share record, even one whose key is not registered. A
    /// registered tile is removed from both dictionaries and the panel, and is disposed after the
    /// labels are rebuilt. When the count reaches 0, the badge returns to the disabled images.
    /// </summary>
    public void RemoveService(BaseServiceData bsd)
    {
        string key = bsd.getIdentifier();
        if (bsd is ServiceIxledorFileShare)
        {
            webshare = false;
        }
        Dictionary<String, BaseServiceData> sd;

        Monitor.Enter(sd = serviceData);
        try
        {
            if (services.ContainsKey(key))
            {
                DeviceTile tile = services[key];
                serviceListPanel.Controls.Remove(tile);
                services.Remove(key);
                serviceData.Remove(key);
                serviceCount--;
                textButton.setText(serviceCount.ToString());
                if (serviceCount == 0)
                {
                    setServicePanelsDisabled();
                }
                updateClientNameLabel();
                tile.Dispose();
            }
        }
        finally
        {
            Monitor.Exit(sd);
        }
    }
    #endregion

    #region now empties
    /// <summary>
    /// Removes and disposes every tile, empties both dictionaries, resets the count badge to 0 with
    /// its disabled images, and clears webshare.
    /// </summary>
    public void ClearServices()
    {
        foreach (DeviceTile s in services.Values)
        {
            serviceListPanel.Controls.Remove(s);
            s.Dispose();
        }
        serviceData.Clear();
        services.Clear();
        serviceCount = 0;
        textButton.setText(serviceCount.ToString());
        setServicePanelsDisabled();
        updateClientNameLabel();
        webshare = false;
    }
    #endregion now empties

    #region visibility setters
    /// <summary>
    /// Every button state uses the enabled image except the disabled state.
    /// </summary>
    private void changeToHoverImage()
    {
        textButton.ActiveImage = branding.ServiceEnabledDouble;
        textButton.HoverImage = branding.ServiceEnabledDouble;
        textButton.PressedImage = branding.ServiceEnabledDouble;
        textButton.RestImage = branding.ServiceEnabledDouble;
        textButton.Image = branding.ServiceEnabledDouble;
        textButton.DisabledImage = branding.ServiceDisabledDouble;
    }

    private void setServicePanelsDisabled()
    {
        textButton.ActiveImage = branding.ServiceDisabledDouble;
        textButton.HoverImage = branding.ServiceDisabledDouble;
        textButton.PressedImage = branding.ServiceDisabledDouble;
        textButton.RestImage = branding.ServiceDisabledDouble;
        textButton.Image = branding.ServiceDisabledDouble;
        textButton.DisabledImage = branding.ServiceDisabledDouble;
    }
    #endregion

    #region handlers
    void ClientListItem_MouseEnter(object sender, EventArgs e)
    {
        updateToolTipText();
    }

    private void ClientPicture_MouseEnter(object sender, EventArgs e)
    {
        UpdateToggleToolTip();
    }

    public void StartServiceAction(DeviceTile tile, string key)
    {
        StartServiceActionWithArgs(tile, key, null);
    }
    /// <summary>
    /// The key must be present in serviceData, or the indexer throws KeyNotFoundException.
    /// </summary>
    public void StartServiceActionWithArgs(DeviceTile tile, string key, string[] items)
    {
        expandPanel(tile, serviceData[key], items);
    }
    /// <summary>
    /// Does nothing while the tile's flag is set. Otherwise context.Run executes on a new
    /// background STA thread; WinForms dialogs such as OpenFileDialog need STA. A background thread
    /// does not keep the process alive. Telemetry is recorded right after the start, not after Run
    /// finishes.
    /// </summary>
    private void expandPanel(FlagControl item, BaseServiceData bsd, string[] items)
    {
        ServiceActionContext context = new ServiceActionContext();
        context.item = item;
        context.service = bsd;
        context.args = items;
        context.owner = this;
        if (context.item.GetFlag())
        {
            return;
        }
        Thread t = new Thread(new ThreadStart(context.Run));
        t.SetApartmentState(ApartmentState.STA);
        t.Name = "ClientListItem->expandPanel()";
        t.IsBackground = true;
        t.Start();
        Telemetry.openService(context.service.getProtocol().ToString());
    }
    private DeviceTile buildGridItem(String key, BaseServiceData bsd)
    {
        // Action falls back to the service name when empty, matching the update path in
        // updateServiceGridItem.
        string action = string.IsNullOrEmpty(bsd.Action) ? bsd.getName() : bsd.Action;
        DeviceTile retVal = new DeviceTile(action, key, this, bsd.Description, bsd.getCategory());
        retVal.setIconName(bsd.getIconName());
        retVal.setIconImage(LoadIcon(bsd.getIconName()));
        retVal.ForeColor = System.Drawing.Color.Black;
        return retVal;
    }

    /// <summary>
    /// The resource name is built from a prefix, the icon set, a separator, the icon name and a
    /// suffix. Failure is logged and null is returned, which callers pass on to setIconImage.
    /// </summary>
    public static Bitmap LoadIcon(String name)
    {
        Bitmap retVal = null;
        string IconSet = StringDecoder.GetString(-892087938);
        try
        {
            Assembly a = Assembly.GetExecutingAssembly();
            Stream s = a.GetManifestResourceStream(StringDecoder.GetString(-892088054) + IconSet + StringDecoder.GetString(-892091943) + name + StringDecoder.GetString(-892088043));
            retVal = new Bitmap(s);
        }
        catch (Exception ex)
        {
            log.Error("Unknown Service Image " + IconSet + " " + name, ex);
        }
        return retVal;
    }
    #endregion

    #region Drag Handlers
    /// <summary>
    /// Runs on a pool thread and reaches the UI only through blocking Invoke calls. A single
    /// directory is zipped and sent, a single file is sent as is, and a string array is zipped into
    /// one archive. Any exception is logged, and the finally block closes the progress window if
    /// one was created.
    /// </summary>
    private void dropFile(object obj)
    {
        TransferContext transfer = new TransferContext();
        transfer.progress = null;
        try
        {
            try
            {
                if (obj is string)
                {
                    string path = obj as String;
                    log.Debug("path for drop item(" + path);

                    FileAttributes attr = System.IO.File.GetAttributes(path);
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        DirectoryContext directory = new DirectoryContext();
                        directory.context = transfer;
                        // The last path element names the archive. For example, "C:\data\photos"
                        // gives "photos.zip". A trailing separator leaves an empty element, which
                        // gives ".zip".
                        string[] pathElements = path.Split('\\', '/');
                        directory.name = pathElements[pathElements.Length - 1];
                        String zipName = directory.name + ".zip";
                        // A new Guid subfolder under the temp path keeps drops of folders with the
                        // same name from writing to the same archive.
                        String fileDir = Path.GetTempPath() + "\\" + System.Guid.NewGuid().ToString();

                        this.Invoke(new ClientStatusPanel.UpdateDelegate(directory.ShowCompressing));

                        Directory.CreateDirectory(fileDir);
                        String tempPath = fileDir + "\\" + zipName;
                        log.Debug("temporary zip file directory(" + path + ") to file(" + tempPath);

                        using (ZipFile zip = new ZipFile(tempPath))
                        {
                            zip.AddDirectory(path);
                            zip.Save();
                        }

                        this.Invoke(new ClientStatusPanel.UpdateDelegate(transfer.FinishCompressing));

                        FT_TransferInformation inf = new FT_TransferInformation();
                        inf.FileName = tempPath;
                        inf.FileShortName = zipName;
                        // The size is read from the saved archive on disk, not from the source
                        // folder.
                        inf.FileSize = (ulong)new FileInfo(tempPath).Length;
                        inf.RecipientIP = clientData.IP;
                        // The sender address is the local interface address on the best route to
                        // the recipient.
                        inf.SenderIP = Information.GetBestIntefaceIpForRoute(inf.RecipientIP);
                        inf.HostName = clientData.hostname;

                        FileTransfer.AddOutgoingFile(inf);
                        Telemetry.shareFiles(webshare ? "Personal Cloud" : clientData.vendor, inf.FileSize);
                    }
                    else
                    {
                        FT_TransferInformation inf = new FT_TransferInformation();
                        inf.FileName = path;

                        string[] pathElements = path.Split('\\', '/');
                        string fileName = pathElements[pathElements.Length - 1];
                        inf.FileShortName = fileName;
                        inf.FileSize = (ulong)new FileInfo(path).Length;
                        inf.RecipientIP = clientData.IP;
                        inf.SenderIP = Information.GetBestIntefaceIpForRoute(inf.RecipientIP);
                        inf.HostName = clientData.hostname;

                        FileTransfer.AddOutgoingFile(inf);
                        Telemetry.shareFiles(webshare ? "Personal Cloud" : clientData.vendor, inf.FileSize);
                    }
                }
                else if (obj is string[])
                {
                    ZipContext zipContext = new ZipContext();
                    zipContext.context = transfer;
                    zipContext.paths = obj as String[];

                    // The archive name comes from a format applied to the local host name and the
                    // current time.
                    string folderName = string.Format(StringDecoder.GetString(-892087892), System.Net.Dns.GetHostName(), DateTime.Now);
                    String zipName = folderName + ".zip";
                    String fileDir = Path.GetTempPath() + "\\" + System.Guid.NewGuid().ToString();

                    this.Invoke(new ClientStatusPanel.UpdateDelegate(zipContext.ShowZipProgress));
                    Directory.CreateDirectory(fileDir);
                    String tempPath = fileDir + "\\" + zipName;
                    log.Debug(StringDecoder.GetString(-892087886) + tempPath);

                    using (ZipFile zip = new ZipFile(tempPath))
                    {
                        zipContext.processedCount = 0;
                        foreach (String path in zipContext.paths)
                        {
                            FileAttributes attr = System.IO.File.GetAttributes(path);
                            if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                            {
                                zip.AddDirectory(path);
                            }
                            else
                            {
                                zip.AddFile(path);
                            }
                            // Progress advances once per path as each one is added. The slow
                            // compression happens in Save, after the count has reached the full
                            // total.
                            zipContext.processedCount++;
                            this.Invoke(new ClientStatusPanel.UpdateDelegate(zipContext.UpdateZipProgress));
                        }
                        zip.Save();
                    }

                    this.Invoke(new ClientStatusPanel.UpdateDelegate(transfer.FinishZip));

                    FT_TransferInformation inf = new FT_TransferInformation();
                    inf.FileName = tempPath;
                    inf.FileShortName = zipName;
                    inf.FileSize = (ulong)new FileInfo(tempPath).Length;
                    inf.RecipientIP = clientData.IP;
                    inf.SenderIP = Information.GetBestIntefaceIpForRoute(inf.RecipientIP);
                    inf.HostName = clientData.hostname;

                    FileTransfer.AddOutgoingFile(inf);
                    Telemetry.shareFiles(webshare ? "Personal Cloud" : clientData.vendor, inf.FileSize);
                }
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892088216), ex);
            }
        }
        finally
        {
            // transfer.progress is still null when no progress window was shown, for example when
            // the path is a plain file, so nothing is closed then.
            if (transfer.progress != null)
            {
                this.Invoke(new ClientStatusPanel.UpdateDelegate(transfer.CloseProgress));
            }
        }
    }
    #endregion

    #region drop slots
    /// <summary>
    /// More than five items become one job that zips them all. Five or fewer become one job per
    /// item. For example, 3 files make 3 direct sends and 6 make one archive. Queuing does not wait
    /// for the jobs. Without a personal cloud service, an invite dialog is then shown modally, with
    /// the Apple flag taken from the vci prefix.
    /// </summary>
    internal void SendFilesAsync(string[] items)
    {
        if (items.Length > 5)
        {
            log.Debug("Too many files dropped, splitting file drops into a large single job.");
            ftpThreadPool.QueueUserWorkItem(new WaitCallback(dropFile), items);
        }
        else
        {
            foreach (string item in items)
            {
                log.Debug("Call Normal dropFile(" + item);
                ftpThreadPool.QueueUserWorkItem(new WaitCallback(dropFile), item);
            }
        }
        if (!webshare)
        {
            InviteDialog ad;
            if (clientData.vci != null && clientData.vci.StartsWith("Apple"))
            {
                ad = new InviteDialog(clientData.IP, true);
            }
            else
            {
                ad = new InviteDialog(clientData.IP, false);
            }
            ad.ShowDialog();
            ad.Dispose();
        }
    }
    #endregion drop slots

    #region COM messages
    private void sendCOMDropFile(object sender, System.Windows.Forms.DragEventArgs e)
    {
        LicenseManager license = LicenseManager.GetInstance();
        // The notice blocks the drop only when edition 10 is not allowed and the notice is not
        // suppressed. In every other case the drop proceeds and the suppression setting is
        // cleared, so a later drop without edition 10 shows the notice again.
        if (!license.IsEditionAllowed(10) && !Preferences.GetInstance().IsDialogSuppressed("multiseating"))
        {
            NoticeDialog notEnabled = new NoticeDialog("Compatibility Mode is not Enabled.",
                "Compatibilty Mode is not enabled please enable Compatibility Mode in Tools/Options " +
                "in order to send items to this service.",
                "Do not show this dialog again.");
            notEnabled.CheckedCallback = new NoticeDialog.ActionCallback(MessageDialogCheckChanged);
            notEnabled.ShowDialog();
            return;
        }
        Preferences.GetInstance().ClearDialogSetting("multiseating");
        // FileDrop data is an array of full paths. It goes straight to SendFilesAsync.
        string[] files = ((System.String[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop, false));
        SendFilesAsync(files);
    }
    /// <summary>
    /// Reports the state of the notice's checkbox to telemetry.
    /// </summary>
    private static void MessageDialogCheckChanged(bool isChecked)
    {
        Telemetry.uiActionClick("Item Drop Compatibility Mode Message", isChecked);
    }
    /// <summary>
    /// Only file drops get the Copy effect and the custom drop cursor. Any other data is refused.
    /// </summary>
    private void sendCOMShowFileRequirements(object sender, System.Windows.Forms.DragEventArgs e)
    {
        if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
        {
            System.Console.WriteLine("Writing Request for Data Share to Remote Host.");
            e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            System.Windows.Forms.Cursor.Current = new System.Windows.Forms.Cursor(CursorProvider.GetDropFileCursor().Handle);
        }
        else
        {
            e.Effect = System.Windows.Forms.DragDropEffects.None;
        }
    }

    private void sendCOMStopDrag(object sender, EventArgs e)
    {
    }

    private void sendCOMResetCursor(object sender, System.Windows.Forms.DragEventArgs e)
    {
    }
    /// <summary>
    /// Default cursors are switched off during a Copy, so the custom drop cursor set on drag enter
    /// stays visible.
    /// </summary>
    private void GiveFeedBack(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
    {
        System.Console.WriteLine("giving feedback");
        if (e.Effect == System.Windows.Forms.DragDropEffects.Copy)
        {
            e.UseDefaultCursors = false;
        }
        else
        {
            e.UseDefaultCursors = true;
        }
    }
    private void QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
    {
    }
    #endregion

    #region IP address menu item.
    // This menu item copies the current IP address to the clipboard.
    private void copyIpToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Runs as a menu handler on the UI thread, which Clipboard requires. The menu shows this
        // item only when the IP is non-empty.
        Clipboard.SetDataObject(this.clientData.IP);
    }
    #endregion
    #endregion

    #region helper types
    private sealed partial class ServiceActionContext
    {
        /// <summary>
        /// Hands a service launch to a worker thread. args may be null, and item is the tile whose
        /// flag expandPanel checks before starting.
        /// </summary>
        public DeviceListItem owner;
        public FlagControl item;
        public BaseServiceData service;
        public string[] args;

        internal sealed class BrowseDialogContext
        {
            public ServiceActionContext context;
            public OpenFileDialog openDialog;
        }
    }

    private sealed partial class TransferContext
    {
        /// <summary>
        /// Stays null until a progress window is shown. dropFile relies on that to decide whether
        /// to close it.
        /// </summary>
        public TransferProgress progress;
    }

    private sealed partial class ZipContext
    {
        public TransferContext context;
        public string[] paths;
        /// <summary>
        /// Counts the paths added so far. It is reset before the loop and advanced before each UI
        /// progress update.
        /// </summary>
        public int processedCount;
    }

    private sealed partial class DirectoryContext
    {
        public TransferContext context;
        /// <summary>
        /// The last path element of the dropped folder, used as the archive's base name.
        /// </summary>
        public string name;
    }

    /// <summary>
    /// Hides the base delegate of the same name. An unqualified UpdateDelegate in this class means
    /// this one, while dropFile names the base type explicitly.
    /// </summary>
    private new delegate void UpdateDelegate();
    #endregion
}
