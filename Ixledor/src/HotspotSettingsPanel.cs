/*
 * A WinForms panel for editing a hotspot's name, password, hotspot adapter, sharing mode and
 * internet source. It checks each field as it changes and asks a service, through
 * IxledorWCFClient, to start, stop or reload the hotspot. Callers pass data in through
 * SetHotspotSettings and SetInterfaces. Those store it in fields and then rebuild the combo boxes
 * on the UI thread, in the order access points, internet sources, sharing modes, because the modes
 * come from the selected adapter. Edits go through a Refresh method that runs the matching
 * validator and then UpdatePendingState. UpdatePendingState compares the controls with
 * hotspotSettings and moves a running hotspot between Started and ChangesPending.
 * OnHotspotStateChanged locks or unlocks the inputs as ClientManager's state moves, and the action
 * button hands the prompts and the service call to a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using log4net;
using NdisapiSpace;
using Ixledor;
using Ixledor.Branding;
using Ixledor.BuildProps;
using Ixledor.Library;
using Ixledor.Plugin.Settings;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using Ixledor.ui;
using Ixledor.UiElements;
using Ixledor.UiElements.vbAccelerator.Components.Controls;

/// <summary>
/// Settings panel for the hotspot. It checks the user's input field by field and drives the hotspot
/// through ClientManager and the WCF client. Most methods touch controls, so they must run on the
/// UI thread. The public entry points that can be called from elsewhere re-enter themselves through
/// Invoke.
/// </summary>
internal sealed class HotspotSettingsPanel : UserControl
{
    #region properties
    /// <summary>
    /// Set only by ValidateInternet for a real adapter. It is read by ConfirmAndToggleHotspot to
    /// decide on the no-internet warning.
    /// </summary>
    public bool internetReachable = true;
    /// <summary>
    /// Class-wide log4net logger. The static ApplyPluginSettings uses it as well as the instance
    /// methods, and the error paths also pass it to Exceptions.ShowError and ShowErrorForException,
    /// which take a logger argument.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(typeof(HotspotSettingsPanel));
    /// <summary>
    /// Static, so it is shared by every instance. SetInterfaces sets it, and start and
    /// ValidateInternet both refuse while it is true.
    /// </summary>
    public static bool noInterfacesAvailable = false;
    /// <summary>
    /// Win32 button message that toggles the UAC shield icon, sent by SetShieldButton.
    /// </summary>
    private const uint BcmSetShield = 0x160C;
    #endregion
    #region static methods
    // Import SendMessage function from user32.dll.
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);
    #endregion
    #region fields
    /// <summary>
    /// The settings last applied or loaded. UpdatePendingState compares the controls against it,
    /// and a start or reload copies the controls into it.
    /// </summary>
    private HotspotSettings hotspotSettings;
    /// <summary>
    /// The adapter list last given to SetInterfaces. OnPanelLoad starts it as an empty array.
    /// RefreshFromSettings passes the same array to both PopulateAccessPointList and
    /// PopulateInternetList, so both lists are built from one snapshot.
    /// </summary>
    private InterfaceData[] interfaces;
    /// <summary>
    /// Created on first use by OnAccessPointSettingsClick and then reused for every window opened
    /// from that button. It points at the same OnPluginSettingsSaved method as
    /// upstreamSettingsSaved.
    /// </summary>
    private SettingsWindow.SettingsSavedHandler downstreamSettingsSaved;
    /// <summary>
    /// Created on first use by OnInternetSettingsClick and reused for later windows. Saves from
    /// either settings window land in OnPluginSettingsSaved.
    /// </summary>
    private SettingsWindow.SettingsSavedHandler upstreamSettingsSaved;
    /// <summary>
    /// Container that owns the ImageList and ToolTip created in InitializeComponent. Dispose
    /// releases it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel mainLayout;
    /// <summary>
    /// The one action button for install, start, stop and reload. OnHotspotStateChanged sets its
    /// text, tooltip, enabled state and UAC shield, and OnActionButtonClick reads the current state
    /// to decide what a click does.
    /// </summary>
    private Button actionButton;
    private TableLayoutPanel settingsLayout;
    /// <summary>
    /// Holds two fixed entries with a null Tag (no sharing and automatic) plus one entry per
    /// adapter whose Tag is an InterfaceData. The code tells the fixed entries apart by their text
    /// and the adapters by their GUID.
    /// </summary>
    private ImagedComboBox internetComboBox;
    /// <summary>
    /// Masked with a bullet except while focused (see OnPasswordEnter and OnPasswordLeave).
    /// InitializeComponent limits typed input to 63 characters.
    /// </summary>
    private ExtensionedTextBox passwordTextBox;
    /// <summary>
    /// InitializeComponent limits typed input to 32 characters. OnPanelLoad may give the box an
    /// extension placed in front of the text when edition 4 is not allowed.
    /// </summary>
    private ExtensionedTextBox ssidTextBox;
    private FlowLayoutPanel ssidHeaderPanel;
    private Label ssidLabel;
    /// <summary>
    /// The field's error icon. The validators pass it their full reason text through SetError,
    /// while ssidErrorLabel shows the short text.
    /// </summary>
    private ErrorBox ssidErrorBox;
    /// <summary>
    /// Warning icon for the SSID, declared beside the error icon. It is not set by any validator
    /// shown here.
    /// </summary>
    private ErrorBox ssidWarningBox;
    private Label ssidErrorLabel;
    private FlowLayoutPanel passwordHeaderPanel;
    private Label passwordLabel;
    private ErrorBox passwordErrorBox;
    private Label passwordErrorLabel;
    private TableLayoutPanel internetHeaderLayout;
    private FlowLayoutPanel internetStatusPanel;
    private Label internetLabel;
    private ErrorBox internetErrorBox;
    private ErrorBox internetWarningBox;
    private Label internetErrorLabel;
    private FlowLayoutPanel internetIconsPanel;
    private PictureBox logoPictureBox;
    private Label advancedLabel;
    private TableLayoutPanel advancedLayout;
    /// <summary>
    /// Each item's Tag is a SharingMode. PopulateSharingModes rebuilds the items from the selected
    /// access point's SupportedModes. Its Enabled flag also acts as the lock that
    /// ValidateSharingMode, SelectSettings and ImportCloneableNetwork check before doing anything.
    /// </summary>
    private ImagedComboBox sharingModeComboBox;
    /// <summary>
    /// Each item's Tag is the adapter's InterfaceData. The exception is the single placeholder with
    /// a null Tag that PopulateAccessPointList adds when no adapters are known.
    /// </summary>
    private ImagedComboBox accessPointComboBox;
    private ToolTip toolTip;
    private ThemedExpanderBox advancedBox;
    private FlowLayoutPanel sharingModeHeaderPanel;
    private Label sharingModeLabel;
    private ErrorBox sharingModeErrorBox;
    private FlowLayoutPanel accessPointHeaderPanel;
    private Label accessPointLabel;
    private ErrorBox accessPointErrorBox;
    private ErrorBox accessPointWarningBox;
    private Label accessPointErrorLabel;
    /// <summary>
    /// Filled with four bitmaps in the constructor. The three combo boxes draw icons from it by the
    /// indices that GetInterfaceIcon and GetSharingModeIcon return.
    /// </summary>
    private ImageList interfaceImages;
    private Button accessPointSettingsButton;
    private Button internetSettingsButton;
    private Label sharingModeErrorLabel;
    private TableLayoutPanel sharingLayout;
    /// <summary>
    /// Public, so code outside the panel can read or set it. Its CheckStateChanged is forwarded to
    /// ClientManager.OnDownstreamSharingChanged, not handled here.
    /// </summary>
    public System.Windows.Forms.CheckBox downstreamCheckBox;
    /// <summary>
    /// Public as well. Its CheckStateChanged is forwarded to
    /// ClientManager.OnUpstreamSharingChanged.
    /// </summary>
    public System.Windows.Forms.CheckBox upstreamCheckBox;
    public PictureButton sharingInfoButton;
    public PictureButton sharingHelpButton;
    private Label sharingLabel;
    /// <summary>
    /// The auto-scrolling container for settingsLayout and disconnectedLabel. OnMouseEnterControl
    /// gives it focus.
    /// </summary>
    private SelectablePanel scrollPanel;
    /// <summary>
    /// Hidden by default. ShowDisconnectedNotice swaps it in for settingsLayout, and
    /// HideDisconnectedNotice swaps it back.
    /// </summary>
    private Label disconnectedLabel;
    private LinkLabel helpLinkLabel;
    /// <summary>
    /// Keeps the cellular notice to one showing per panel instance.
    /// </summary>
    private bool cellularMessageShown;
    #endregion
    #region constructors and destructors
    /// <summary>
    /// Builds the controls, applies the theme, loads the four icons and restores the advanced box's
    /// expanded state. The fixed internet entries and the default settings objects are added later,
    /// in OnPanelLoad.
    /// </summary>
    public HotspotSettingsPanel()
    {
        // Must run first, because ApplyTheme and the image loading below use controls that it
        // creates.
        this.InitializeComponent();
        this.ApplyTheme();
        // The order of these four images fixes the indices 0, 1 and 2 that GetInterfaceIcon and
        // GetSharingModeIcon return.
        Assembly assembly = Assembly.GetExecutingAssembly();
        // GetManifestResourceStream returns null for a name that is not embedded, and the Bitmap
        // constructor then throws, so a missing resource makes the constructor fail.
        interfaceImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(StringDecoder.GetString(-892111232))));
        interfaceImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(StringDecoder.GetString(-892110526))));
        interfaceImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(StringDecoder.GetString(-892110584))));
        interfaceImages.Images.Add(new Bitmap(assembly.GetManifestResourceStream(StringDecoder.GetString(-892110387))));
        // Restores the saved expanded state of the advanced box. Without a stored value, it stays
        // open as set in InitializeComponent.
        if (TelemetryReporter.GetOptions().cboxStates.ContainsKey(StringDecoder.GetString(-892110348)))
        {
            // The saved bool replaces the designer default of Open = true. The Opened handler is
            // attached only on the next line, so this restore cannot trigger a save through
            // OnAdvancedBoxOpened.
            advancedBox.Open = TelemetryReporter.GetOptions().cboxStates[StringDecoder.GetString(-892110348)];
        }
        // From here on, a user toggle reaches OnAdvancedBoxOpened and is written to the options
        // under the same key read above.
        advancedBox.Opened += new CollapsibleBox.OpenedHandler(this.OnAdvancedBoxOpened);
    }
    #endregion
    #region delegates
    /// <summary>
    /// Used with Control.Invoke to run a method again on the UI thread.
    /// </summary>
    private delegate void RefreshInvoker();
    /// <summary>
    /// Delegate used by RefreshValidation to re-enter itself on the UI thread.
    /// </summary>
    private delegate void StatusRefreshInvoker();
    /// <summary>
    /// Matches SelectSettings, so Invoke can pass the settings object across to the UI thread as
    /// its single argument.
    /// </summary>
    private delegate void HotspotSettingsInvoker(HotspotSettings settings);
    private delegate void InterfaceListInvoker(string guid, InterfaceData[] list);
    private delegate void AccessPointListInvoker(string guid, InterfaceData[] list);
    #endregion
    #region object methods
    /// <summary>
    /// Every toggle is saved to the options at once.
    /// </summary>
    private void OnAdvancedBoxOpened(CollapsibleBox box, bool open)
    {
        // Same key that the constructor reads, so the next panel instance opens or closes the box
        // as the user left it. SaveCurrentOptions writes the whole options object, not just this
        // entry.
        TelemetryReporter.GetOptions().cboxStates[StringDecoder.GetString(-892110348)] = open;
        TelemetryReporter.SaveCurrentOptions();
    }
    #endregion
    #region methods
    /// <summary>
    /// Copies the theme's colours and logo onto the controls. It is called once, from the
    /// constructor, so the values are fixed for the life of the panel.
    /// </summary>
    private void ApplyTheme()
    {
        Theme theme = ThemeProvider.GetTheme();
        // Overrides the RoundedCorners = false set in InitializeComponent, along with the
        // transparent border and background set there.
        advancedBox.RoundedCorners = true;
        advancedBox.BorderColor = theme.ColorFontMedium;
        advancedBox.BGColor = theme.ColorBackMediumDark;
        advancedLabel.ForeColor = theme.ColorFontDark;
        sharingModeLabel.ForeColor = theme.ColorFontDark;
        accessPointLabel.ForeColor = theme.ColorFontDark;
        logoPictureBox.Image = theme.LogoBox;
        ssidTextBox.BorderColor = theme.ColorSettingBorder;
        passwordTextBox.BorderColor = theme.ColorSettingBorder;
        internetComboBox.BorderColor = theme.ColorSettingBorder;
        accessPointComboBox.BorderColor = theme.ColorSettingBorder;
        sharingModeComboBox.BorderColor = theme.ColorSettingBorder;
        actionButton.BackColor = theme.ColorButton;
        internetSettingsButton.BackColor = theme.ColorButton;
        disconnectedLabel.ForeColor = theme.ColorFontDark;
    }
    /// <summary>
    /// Runs on every change to the SSID text, including changes made from code, such as
    /// RefreshFromSettings and SelectSettings assigning Text.
    /// </summary>
    private void OnSsidTextChanged(object sender, EventArgs e)
    {
        RefreshSsid();
    }
    private void OnPasswordTextChanged(object sender, EventArgs e)
    {
        RefreshPassword();
    }
    /// <summary>
    /// Validation runs first. RefreshAccessPoint also rebuilds the sharing modes for the new
    /// adapter, and then the settings button is shown or hidden depending on the adapter's
    /// downstream plugin settings.
    /// </summary>
    private void OnAccessPointChanged(object sender, EventArgs e)
    {
        RefreshAccessPoint();
        UpdateAccessPointSettingsButton();
    }
    /// <summary>
    /// Validates the new source and checks pending changes, then shows the settings button only for
    /// an adapter with upstream plugin settings.
    /// </summary>
    private void OnInternetChanged(object sender, EventArgs e)
    {
        RefreshInternet();
        UpdateInternetSettingsButton();
    }
    /// <summary>
    /// The enabled states are set first because ValidateSsidInput reads ssidTextBox.Enabled.
    /// </summary>
    private void OnSharingModeChanged(object sender, EventArgs e)
    {
        UpdateSsidEnabled();
        UpdatePasswordEnabled();
        // RefreshSharingMode also revalidates the SSID. Password and internet follow because the
        // password rules depend on the encryption, and the internet check forbids the same adapter
        // in ad hoc and wired modes.
        RefreshSharingMode();
        RefreshPassword();
        RefreshInternet();
    }
    /// <summary>
    /// While the box has focus the password is shown in plain text; a PasswordChar of 0 turns
    /// masking off.
    /// </summary>
    private void OnPasswordEnter(object sender, EventArgs e)
    {
        // Console diagnostics only. Nothing reads this output.
        Console.WriteLine(StringDecoder.GetString(-892110444));
        passwordTextBox.PasswordChar = Convert.ToChar(0);
    }
    /// <summary>
    /// Masks the text again and re-runs validation on the way out.
    /// </summary>
    private void OnPasswordLeave(object sender, EventArgs e)
    {
        Console.WriteLine(StringDecoder.GetString(-892110401));
        // Puts back the bullet mask set in InitializeComponent.
        passwordTextBox.PasswordChar = '•';
        // Goes through the text-changed path, so the password, the SSID and the pending state are
        // all checked again when focus leaves.
        OnPasswordTextChanged(sender, e);
    }
    private void OnInternetSettingsClick(object sender, EventArgs e)
    {
        // Only an adapter entry (Tag is an InterfaceData) opens a window. The two fixed entries
        // have a null Tag, and a click on them does nothing.
        if (internetComboBox.SelectedItem != null)
        {
            ImagedComboBoxItem item = internetComboBox.SelectedItem;
            if (item != null && item.Tag != null && item.Tag is InterfaceData)
            {
                InterfaceData data = (InterfaceData)item.Tag;
                // The window edits data.upstreamSettings for this adapter. Its title is the
                // internet label's current text plus a fixed suffix.
                SettingsWindow window = new SettingsWindow(internetLabel.Text + StringDecoder.GetString(-892110774), data.Guid, data.upstreamSettings);
                // One handler instance is created once and reused for every settings window opened
                // from this button.
                if (upstreamSettingsSaved == null)
                {
                    upstreamSettingsSaved = new SettingsWindow.SettingsSavedHandler(this.OnPluginSettingsSaved);
                }
                // The same delegate instance is added to every new window, so
                // OnPluginSettingsSaved can be reached from several windows that are open at once.
                window.AddSettingsSavedHandler(upstreamSettingsSaved);
                // The window is first shown at the cursor, then moved so its lower-right corner
                // sits at the cursor. Example: with the cursor at (800, 600), a 300×200 window
                // ends up at (500, 400).
                window.Location = MousePosition;
                window.Show();
                Point location = MousePosition;
                location = new Point(location.X, MousePosition.Y);
                location.X -= window.Size.Width;
                location.Y -= window.Size.Height;
                window.Location = location;
            }
        }
    }
    /// <summary>
    /// Both settings windows report here. Every adapter in both lists is offered the saved values,
    /// and ApplyPluginSettings matches them by GUID.
    /// </summary>
    private void OnPluginSettingsSaved(string guid, PluginSettingCollection[] settings)
    {
        // Each flag is OR-ed over its whole list, so one adapter taking a key is enough to mark
        // that side changed.
        bool accessPointChanged = false;
        bool internetChanged = false;
        foreach (ImagedComboBoxItem item in internetComboBox.Items)
        {
            if (item.Tag is InterfaceData)
            {
                InterfaceData data = (InterfaceData)item.Tag;
                // ApplyPluginSettings is on the left of ||, so it runs for every item even after
                // internetChanged is already true. Swapping the operands would make the later
                // adapters skip their update.
                internetChanged = ApplyPluginSettings(settings, data) || internetChanged;
            }
        }
        foreach (ImagedComboBoxItem item in accessPointComboBox.Items)
        {
            if (item.Tag is InterfaceData)
            {
                InterfaceData data = (InterfaceData)item.Tag;
                // Same order of operands as the internet loop, so each hotspot adapter is also
                // updated.
                accessPointChanged = ApplyPluginSettings(settings, data) || accessPointChanged;
            }
        }
        if (internetChanged)
        {
            bool error = false;
            string reason = string.Empty;
            // The result and reason are thrown away. ValidateInternet writes them into its own
            // label, icon and tooltip, and it also updates internetReachable.
            this.ValidateInternet(ref error, ref reason);
        }
        // The access point is always validated again. The internet source is validated again only
        // when something changed.
        bool accessPointError = false;
        string accessPointReason = string.Empty;
        this.ValidateAccessPoint(ref accessPointError, ref accessPointReason);
    }
    /// <summary>
    /// Copies saved values into the adapter's upstream and downstream collections whose GUIDs
    /// match. Only keys already present in the target are written; unknown keys are ignored.
    /// Returns true if any key was written, even when the value was equal. A failure in one half is
    /// logged and does not stop the other half.
    /// </summary>
    private static bool ApplyPluginSettings(PluginSettingCollection[] settings, InterfaceData data)
    {
        bool changed = false;
        try
        {
            if (data.upstreamSettings != null)
            {
                // Every target collection is compared with every saved collection. With 3 targets
                // and 2 saved collections, the GUID test runs 6 times for this half.
                for (int i = 0; i < data.upstreamSettings.Length; i++)
                {
                    for (int j = 0; j < settings.Length; j++)
                    {
                        PluginSettingCollection target = data.upstreamSettings[i];
                        PluginSettingCollection saved = settings[j];
                        // When the GUIDs do not match, this pair is skipped and the target is left
                        // untouched.
                        if (Comparators.CompareGuidStrings(target.guid, saved.guid))
                        {
                            // The keys are copied first. If saved and target are the same
                            // collection, writing target.settings while enumerating saved's Keys
                            // would throw.
                            string[] keys = new string[saved.settings.Keys.Count];
                            saved.settings.Keys.CopyTo(keys, 0);
                            foreach (string key in keys)
                            {
                                if (target.settings.ContainsKey(key))
                                {
                                    target.settings[key] = saved.settings[key];
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // A null array or collection, or a failure inside the loop, ends up here. changed
            // keeps whatever value it had reached before the throw.
            log.Error(StringDecoder.GetString(-892110737), ex);
        }
        try
        {
            // The downstream half repeats the algorithm in its own try, so an upstream failure
            // does not stop it.
            if (data.downstreamSettings != null)
            {
                for (int i = 0; i < data.downstreamSettings.Length; i++)
                {
                    for (int j = 0; j < settings.Length; j++)
                    {
                        PluginSettingCollection target = data.downstreamSettings[i];
                        PluginSettingCollection saved = settings[j];
                        if (Comparators.CompareGuidStrings(target.guid, saved.guid))
                        {
                            string[] keys = new string[saved.settings.Keys.Count];
                            saved.settings.Keys.CopyTo(keys, 0);
                            foreach (string key in keys)
                            {
                                if (target.settings.ContainsKey(key))
                                {
                                    target.settings[key] = saved.settings[key];
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892110737), ex);
        }
        // True when at least one key was written in either half. OnPluginSettingsSaved uses it to
        // decide whether to revalidate the internet source.
        return changed;
    }
    /// <summary>
    /// Mirrors OnInternetSettingsClick, but for the hotspot adapter and its downstreamSettings.
    /// </summary>
    private void OnAccessPointSettingsClick(object sender, EventArgs e)
    {
        if (accessPointComboBox.SelectedItem != null)
        {
            ImagedComboBoxItem item = accessPointComboBox.SelectedItem;
            if (item != null && item.Tag != null && item.Tag is InterfaceData)
            {
                InterfaceData data = (InterfaceData)item.Tag;
                // Titled with the access point label's text and the same suffix as the internet
                // window.
                SettingsWindow window = new SettingsWindow(accessPointLabel.Text + StringDecoder.GetString(-892110774), data.Guid, data.downstreamSettings);
                if (downstreamSettingsSaved == null)
                {
                    downstreamSettingsSaved = new SettingsWindow.SettingsSavedHandler(this.OnPluginSettingsSaved);
                }
                window.AddSettingsSavedHandler(downstreamSettingsSaved);
                window.Location = MousePosition;
                window.Show();
                Point location = MousePosition;
                location = new Point(location.X, MousePosition.Y);
                location.X -= window.Size.Width;
                location.Y -= window.Size.Height;
                // The lower-right corner of the window ends at the cursor, as with the internet
                // window. With the cursor at (400, 300) and a 250×180 window, it lands at (150,
                // 120).
                window.Location = location;
            }
        }
    }
    /// <summary>
    /// Acts only while the hotspot runs. It compares each control with hotspotSettings, the
    /// settings last applied, and switches between Started and ChangesPending. Any other state is
    /// left untouched.
    /// </summary>
    private void UpdatePendingState()
    {
        // GetState is read twice here. In Stopped, Failed, Installing and the other states, the
        // method returns before any comparison, so edits made while stopped never set
        // ChangesPending.
        if (ClientManager.GetInstance().GetState() != HotspotState.Started && ClientManager.GetInstance().GetState() != HotspotState.ChangesPending)
        {
            return;
        }
        bool hasChanged = false;
        // hotspotSettings is null until OnPanelLoad creates it, or if SetHotspotSettings was given
        // null. Without it there is nothing to compare against.
        if (hotspotSettings == null)
        {
            log.Info(StringDecoder.GetString(-892110839));
            return;
        }
        // Each comparison has its own try, so a failure on one field still lets the remaining
        // fields be compared.
        try
        {
            string ssid = ssidTextBox.Text;
            // string.Equals is ordinal and case-sensitive, so changing "Home" to "home" counts as
            // a change. A null saved SSID compares unequal and also counts.
            if (!ssid.Equals(hotspotSettings.ssid))
            {
                Console.WriteLine(StringDecoder.GetString(-892110810));
                hasChanged = true;
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892110799), ex);
        }

        try
        {
            string pass = passwordTextBox.Text;
            // The password uses the same ordinal comparison, so even a change in case marks the
            // hotspot as pending.
            if (!pass.Equals(hotspotSettings.password))
            {
                Console.WriteLine(StringDecoder.GetString(-892110612));
                hasChanged = true;
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892110601), ex);
        }

        try
        {
            if (accessPointComboBox.SelectedItem != null)
            {
                ImagedComboBoxItem cbox = accessPointComboBox.SelectedItem;
                if (cbox.Tag is InterfaceData)
                {
                    InterfaceData iData = (InterfaceData)cbox.Tag;

                    // The access point GUID is matched through Comparators.CompareGuidStrings
                    // rather than string equality.
                    if (!Comparators.CompareGuidStrings(iData.Guid, hotspotSettings.currentAPGuid))
                    {
                        Console.WriteLine(StringDecoder.GetString(-892110702));
                        hasChanged = true;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892110657), ex);
        }

        try
        {
            if (sharingModeComboBox.SelectedItem != null)
            {
                ImagedComboBoxItem item = sharingModeComboBox.SelectedItem;
                // The Tag test guards the cast. An item without a SharingMode is ignored instead
                // of being counted as a change.
                if (item.Tag is SharingMode)
                {
                    SharingMode shmode = (SharingMode)item.Tag;
                    // A change in either the sharing type or the encryption counts as a pending
                    // change.
                    if (
                        !shmode.mode.Equals(hotspotSettings.currentAPMode.mode)
                        || !shmode.enc.Equals(hotspotSettings.currentAPMode.enc)
                       )
                    {
                        Console.WriteLine(StringDecoder.GetString(-892109990));
                        hasChanged = true;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892109979), ex);
        }

        try
        {
            if (internetComboBox.SelectedItem != null)
            {
                ImagedComboBoxItem item = internetComboBox.SelectedItem;

                // Both fixed entries have a null Tag, so they are told apart by their text. Each
                // one maps to its own fixed internetGuid value.
                if (item.Tag == null)
                {
                    // The automatic entry is selected, but the saved internetGuid is not the
                    // automatic marker, so the user has switched to automatic.
                    if (
                        this.IsAutoInternetItem(item.Text.ToString())
                        && !hotspotSettings.internetGuid.Equals(StringDecoder.GetString(-892108668))
                        )
                    {
                        Console.WriteLine(StringDecoder.GetString(-892110080));
                        hasChanged = true;

                    }
                    // Likewise for the no-sharing entry and its marker, which PopulateInternetList
                    // and OnActionButtonClick use as well.
                    if (
                        item.Text.ToString().Equals(StringDecoder.GetString(-892096176))
                        && !hotspotSettings.internetGuid.Equals(StringDecoder.GetString(-892108657))
                        )
                    {
                        Console.WriteLine(StringDecoder.GetString(-892110080));
                        hasChanged = true;
                    }
                }
                else if (item.Tag is InterfaceData)
                {
                    InterfaceData iData = (InterfaceData)item.Tag;

                    // For an adapter, its GUID is compared with the saved internetGuid using
                    // ordinal string Equals.
                    if (!iData.Guid.Equals(hotspotSettings.internetGuid))
                    {
                        Console.WriteLine(StringDecoder.GetString(-892110080));
                        hasChanged = true;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892110037), ex);
        }
        // Console diagnostics only. They print the outcome of the comparison.
        Console.WriteLine(StringDecoder.GetString(-892109882) + hasChanged);
        if (hasChanged)
        {
            // ChangesPending turns the next action click into a reload (see ToggleHotspot), and
            // OnHotspotStateChanged changes the button's text to match.
            ClientManager.GetInstance().SetState(HotspotState.ChangesPending);
            return;
        }
        // No field differs, so a pending state drops back to Started. Example: editing the SSID
        // from "A" to "B" and back to "A" clears the pending flag again.
        ClientManager.GetInstance().SetState(HotspotState.Started);
    }
    /// <summary>
    /// Accepts both texts, because the entry's text depended on the license edition at the time the
    /// list was built.
    /// </summary>
    private bool IsAutoInternetItem(string text)
    {
        // Matches either of the texts that GetAutoInternetItemText can produce. That way the entry
        // is still recognised if the edition check gives a different answer later.
        return text.Equals(StringDecoder.GetString(-892109869)) || text.Equals(StringDecoder.GetString(-892109853));
    }
    private string GetAutoInternetItemText()
    {
        // With edition 2 the first text is used, and without it the second. ValidateInternet
        // rejects the automatic entry when edition 2 is not allowed.
        if (LicenseManager.GetInstance().IsEditionAllowed(2))
        {
            return StringDecoder.GetString(-892109869);
        }
        return StringDecoder.GetString(-892109853);
    }
    /// <summary>
    /// One button whose meaning follows the state: install, start, stop or reload. Validation and
    /// copying into hotspotSettings happen here on the UI thread. The prompts and the service call
    /// run on a new thread.
    /// </summary>
    private void OnActionButtonClick(object sender, EventArgs e)
    {
        // License types 2 and 3 with an empty stored license report a telemetry event on each
        // click. The click then carries on as usual.
        if (LicenseManager.GetInstance().GetLicenseType() == 2 || LicenseManager.GetInstance().GetLicenseType() == 3)
        {
            if (String.IsNullOrEmpty(TelemetryReporter.GetOptions().license))
            {
                Telemetry.ReportEvent(StringDecoder.GetString(-892109947));
            }
        }
        // InstallRequired turns the click into an install. That path is handled entirely here on
        // the UI thread and never starts the worker thread.
        if (ClientManager.GetInstance().GetState() == HotspotState.InstallRequired)
        {
            ClientManager.GetInstance().Hide();
            Process[] processesByName = Process.GetProcessesByName(StringDecoder.GetString(-892109927));
            Process[] processesByName2 = Process.GetProcessesByName(StringDecoder.GetString(-892109915));
            // If either of these processes is running, the install is refused and the state is
            // left as it is.
            if (processesByName.Length > 0 || processesByName2.Length > 0)
            {
                MessageBox.Show(StringDecoder.GetString(-892110259));
                return;
            }
            // Runs the install command in Directories.Install. The UI thread waits until the
            // command returns its exit code.
            int exitCode = Commands.ExecuteCommand(StringDecoder.GetString(-892110209), Directories.Install);
            if (exitCode != 0)
            {
                Errors errorObj = new Errors();
                errorObj.errorCode = 3473940481u;
                errorObj.errorText = StringDecoder.GetString(-892110329);
                // A non-zero exit code shows an error and lets RefreshStatus read the real state
                // again. The state is not moved to Installing.
                Exceptions.ShowError(errorObj, StringDecoder.GetString(-892110096), log);
                ClientManager.GetInstance().RefreshStatus();
                return;
            }
            // This sleep runs on the UI thread, so the panel does not respond for 5 seconds. It is
            // reached only when the command returned 0.
            Thread.Sleep(5000);
            // After success the state is set to Installing, and RefreshStatus then asks for the
            // current status.
            ClientManager.GetInstance().SetState(HotspotState.Installing);
            ClientManager.GetInstance().RefreshStatus();
            return;
        }
        // A service call is already in flight, so the click is ignored.
        if (ClientManager.IsBusy())
        {
            return;
        }
        try
        {
            // Both branches end by throwing into the outer catch, which logs and clears the busy
            // flag, so the hotspot is never toggled without interfaces. The error code differs
            // depending on whether the driver opened and reported itself loaded.
            if (noInterfacesAvailable)
            {
                // The driver is opened only to test whether it is loaded. Both paths below close
                // the handle when one was obtained.
                IntPtr driver = Ndisapi.OpenFilterDriver(StringDecoder.GetString(-892110186));
                if (driver == IntPtr.Zero || !Ndisapi.IsDriverLoaded(driver))
                {
                    Errors errorObj = new Errors();
                    errorObj.errorCode = 3473989634u;
                    errorObj.errorText = ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892110169) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109554) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109342);
                    Exceptions.ShowError(errorObj, ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109426), log);
                    // Closes the handle only when it is valid. A zero handle means the open failed
                    // and there is nothing to release.
                    if (driver != IntPtr.Zero)
                    {
                        Ndisapi.CloseFilterDriver(driver);
                    }
                    throw new Exception(ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109426));
                }
                if (driver != IntPtr.Zero)
                {
                    Ndisapi.CloseFilterDriver(driver);
                }
                // The driver is loaded but no interfaces were reported. This path shows the same
                // message under a different error code, then leaves by throwing in the same way.
                Errors errorObj2 = new Errors();
                errorObj2.errorCode = 3473989633u;
                errorObj2.errorText = ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892110169) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109554) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109342);
                Exceptions.ShowError(errorObj2, ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109426), log);
                throw new Exception(ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109426));
            }
            // Input is validated and copied only when the click starts or reloads. A stop (state
            // Started) sends no settings.
            if (ClientManager.GetInstance().GetState() == HotspotState.ChangesPending || ClientManager.GetInstance().GetState() == HotspotState.Stopped || ClientManager.GetInstance().GetState() == HotspotState.Failed)
            {
                string inreason = string.Empty;
                // ValidateAll also refreshes every field's labels, so the user can see which
                // fields failed next to the error dialog.
                if (!this.ValidateAll(out inreason))
                {
                    Errors errorObj = new Errors();
                    errorObj.errorCode = 3473932288u;
                    errorObj.errorText = StringDecoder.GetString(-892109409) + inreason;
                    Exceptions.ShowError(errorObj, StringDecoder.GetString(-892109730), log);
                    ClientManager.GetInstance().RefreshStatus();
                    // Throwing skips the thread start below, so input that fails validation never
                    // reaches the service.
                    throw new Exception(StringDecoder.GetString(-892109730));
                }
                // Each field has its own try. If one selection cannot be read, the other fields
                // are still copied and hotspotSettings keeps its old value for the failed one.
                try
                {
                    // If hotspotSettings is null, this line throws. The outer catch below then
                    // skips all the remaining fields and reports code 3473932288.
                    hotspotSettings.ssid = ssidTextBox.Text;
                    hotspotSettings.password = passwordTextBox.Text;
                    try
                    {
                        ImagedComboBoxItem imagedComboBoxItem = accessPointComboBox.SelectedItem;
                        // With the null-Tag placeholder the cast succeeds, but reading Guid
                        // throws. The catch below then keeps the previous currentAPGuid.
                        InterfaceData interfaceData = (InterfaceData)imagedComboBoxItem.Tag;
                        hotspotSettings.currentAPGuid = interfaceData.Guid;
                    }
                    catch (Exception ex)
                    {
                        Errors errorObj = new Errors();
                        errorObj.errorCode = 3473932290u;
                        errorObj.errorText = StringDecoder.GetString(-892109721);
                        Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, ex);
                        ClientManager.GetInstance().RefreshStatus();
                    }
                    try
                    {
                        ImagedComboBoxItem imagedComboBoxItem = internetComboBox.SelectedItem;
                        if (imagedComboBoxItem.Tag == null)
                        {
                            // The fixed entries carry no Tag, so this text test decides between
                            // the automatic entry and no sharing. internet is true only for the
                            // automatic entry.
                            if (imagedComboBoxItem.Text.ToString().Contains(StringDecoder.GetString(-892109816)))
                            {
                                // Stores the automatic marker that UpdatePendingState and
                                // PopulateInternetList later match against the automatic entry.
                                hotspotSettings.internetGuid = StringDecoder.GetString(-892108668);
                                hotspotSettings.internet = true;
                            }
                            else
                            {
                                hotspotSettings.internetGuid = StringDecoder.GetString(-892108657);
                                hotspotSettings.internet = false;
                            }
                        }
                        else
                        {
                            InterfaceData interfaceData = (InterfaceData)imagedComboBoxItem.Tag;
                            // A real adapter stores its own GUID and sets internet to true.
                            hotspotSettings.internetGuid = interfaceData.Guid;
                            hotspotSettings.internet = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Errors errorObj = new Errors();
                        errorObj.errorCode = 3473932291u;
                        errorObj.errorText = StringDecoder.GetString(-892109795);
                        Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, ex);
                        ClientManager.GetInstance().RefreshStatus();
                    }
                    try
                    {
                        ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
                        // If no mode is selected, reading Tag throws, and the catch reports code
                        // 3473932292. currentAPMode then keeps its previous value.
                        hotspotSettings.currentAPMode = (SharingMode)imagedComboBoxItem.Tag;
                    }
                    catch (Exception ex)
                    {
                        Errors errorObj = new Errors();
                        errorObj.errorCode = 3473932292u;
                        errorObj.errorText = StringDecoder.GetString(-892109765);
                        Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, ex);
                        ClientManager.GetInstance().RefreshStatus();
                    }
                }
                catch (Exception ex)
                {
                    Errors errorObj = new Errors();
                    errorObj.errorCode = 3473932288u;
                    errorObj.errorText = StringDecoder.GetString(-892109601);
                    Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, ex);
                    ClientManager.GetInstance().RefreshStatus();
                }
            }
            // The prompts and the service call block, so they run on their own thread instead of
            // the UI thread.
            Thread thread = new Thread(new ThreadStart(this.ConfirmAndToggleHotspot));
            // A new Thread is a foreground thread by default, so the process keeps running until
            // the prompts and the service call have finished.
            thread.Start();
        }
        catch (Exception ex)
        {
            // Reached through the deliberate throws above or an unexpected failure. Clearing busy
            // leaves the flag free for the next click.
            log.Error(StringDecoder.GetString(-892109574), ex);
            ClientManager.SetBusy(false);
        }
    }
    /// <summary>
    /// Shows warnings before starting or reloading, then toggles. Stopping (state Started) skips
    /// every prompt. For each prompt, OK continues and, with "don't show again", turns that prompt
    /// off. Any other result keeps the prompt on and cancels the whole action.
    /// </summary>
    private void ConfirmAndToggleHotspot()
    {
        // Every state except Started goes through the prompts, including ChangesPending. A reload
        // is therefore warned about like a start.
        if (ClientManager.GetInstance().GetState() != HotspotState.Started)
        {
            // internetGuid holds the no-sharing marker, so the no-sharing prompt applies.
            if (hotspotSettings.internetGuid.Equals(StringDecoder.GetString(-892108657)))
            {
                string text = StringDecoder.GetString(-892109692);
                string nameShort = ThemeProvider.GetTheme().NameShort;
                // The option flag is read at the time of the click. If the user turned this prompt
                // off earlier, the start carries on with no dialog.
                if (TelemetryReporter.GetOptions().showNoSharingWarning)
                {
                    WarningResult result = WarningPrompt.Show(nameShort, text);
                    if (result.Result == DialogResult.OK)
                    {
                        // If "don't show again" is ticked, this stores false, and the next start
                        // skips the prompt.
                        TelemetryReporter.GetOptions().showNoSharingWarning = !result.DontShowAgain;
                        TelemetryReporter.SaveCurrentOptions();
                    }
                    else
                    {
                        // On cancel the flag is reset to true, and the method returns before
                        // ToggleHotspot. The state and busy flag are not changed on this path.
                        TelemetryReporter.GetOptions().showNoSharingWarning = true;
                        TelemetryReporter.SaveCurrentOptions();
                        return;
                    }
                }
            }
            else if (!hotspotSettings.internetGuid.Equals(StringDecoder.GetString(-892108668)))
            {
                // Only a real adapter reaches this branch. The automatic entry skips both the
                // wireless check and the reachability check.
                if (InterfaceHelpers.IsWireless(hotspotSettings.internetGuid, ClientManager.GetInstance().LastStatus.interfaceList))
                {
                    string text = StringDecoder.GetString(-892108939);
                    string nameShort = ThemeProvider.GetTheme().NameShort;
                    if (TelemetryReporter.GetOptions().showSlowInternetWarning)
                    {
                        WarningResult result = WarningPrompt.Show(nameShort, text);
                        if (result.Result == DialogResult.OK)
                        {
                            TelemetryReporter.GetOptions().showSlowInternetWarning = !result.DontShowAgain;
                            TelemetryReporter.SaveCurrentOptions();
                        }
                        else
                        {
                            TelemetryReporter.GetOptions().showSlowInternetWarning = true;
                            TelemetryReporter.SaveCurrentOptions();
                            return;
                        }
                    }
                }
                // internetReachable holds what ValidateInternet last found for the selected
                // adapter.
                if (!this.internetReachable)
                {
                    // Defaults to warning. If the adapter is missing from the last status, or
                    // reading the list throws, the warning is still shown.
                    bool warn = true;
                    try
                    {
                        // The loop does not break, so if the GUID appears twice, the
                        // WarnNoInternet value of the last match decides.
                        foreach (InterfaceData current in ClientManager.GetInstance().LastStatus.interfaceList)
                        {
                            if (Comparators.CompareGuidStrings(current.Guid, hotspotSettings.internetGuid))
                            {
                                warn = current.WarnNoInternet;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (warn)
                    {
                        string text = StringDecoder.GetString(-892109280);
                        string nameShort = ThemeProvider.GetTheme().NameShort;
                        if (TelemetryReporter.GetOptions().showNoInternetWarning)
                        {
                            WarningResult result = WarningPrompt.Show(nameShort, text);
                            if (result.Result == DialogResult.OK)
                            {
                                TelemetryReporter.GetOptions().showNoInternetWarning = !result.DontShowAgain;
                                TelemetryReporter.SaveCurrentOptions();
                            }
                            else
                            {
                                TelemetryReporter.GetOptions().showNoInternetWarning = true;
                                TelemetryReporter.SaveCurrentOptions();
                                return;
                            }
                        }
                    }
                }
            }
        }
        // Reached when stopping, or once every prompt shown has been accepted or skipped.
        this.ToggleHotspot();
    }
    /// <summary>
    /// Opens the registry key read-only and warns once, at the first matching value. A missing key
    /// means no warning.
    /// </summary>
    private void WarnAboutConflictingNetworks()
    {
        log.Debug(StringDecoder.GetString(-892141230));
        // Opens a key under HKEY_LOCAL_MACHINE, read-only because the second argument is false.
        // The path comes from StringDecoder.
        Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringDecoder.GetString(-892141298), false);
        if (registryKey != null)
        {
            string[] valueNames = registryKey.GetValueNames();
            foreach (string valueName in valueNames)
            {
                // Only values whose names contain the first fragment are read, and only their data
                // is searched for the second fragment.
                if (valueName.Contains(StringDecoder.GetString(-892141103)))
                {
                    string value = (string)registryKey.GetValue(valueName);
                    if (value.Contains(StringDecoder.GetString(-892141088)))
                    {
                        Exceptions.ShowWarning(log, StringDecoder.GetString(-892141068), StringDecoder.GetString(-892141546));
                        break;
                    }
                }
            }
            // Closes the key on the path where it was opened. A null key has nothing to close.
            registryKey.Close();
        }
    }
    /// <summary>
    /// Maps the current state to its transition: Failed or Stopped go to Starting, Started goes to
    /// Stopping, ChangesPending goes to Reloading. It then calls the service and takes the state
    /// the service reports. Any other state makes no start, stop or reload call, but GetStatus is
    /// still queried.
    /// </summary>
    private void ToggleHotspot()
    {
        switch (ClientManager.GetInstance().GetState())
        {
            case HotspotState.Failed:
                ClientManager.GetInstance().SetState(HotspotState.Starting);
                break;
            case HotspotState.Stopped:
                ClientManager.GetInstance().SetState(HotspotState.Starting);
                break;
            case HotspotState.Started:
                ClientManager.GetInstance().SetState(HotspotState.Stopping);
                break;
            case HotspotState.ChangesPending:
                ClientManager.GetInstance().SetState(HotspotState.Reloading);
                break;
        }
        // The conflicting-network check runs only when starting, before the service call.
        if (ClientManager.GetInstance().GetState() == HotspotState.Starting)
        {
            this.WarnAboutConflictingNetworks();
        }
        // Captured before the call because the state is replaced by the service's status below. It
        // is needed afterwards to choose the fallback state on failure.
        bool wasStarting = ClientManager.GetInstance().GetState() == HotspotState.Starting;
        // Busy is set before the call, and this method clears it only on the failure path.
        ClientManager.GetInstance().UserActionPending = true;
        ClientManager.SetBusy(true);
        IxledorWCFClient ixledorWCFClient = null;
        try
        {
            try
            {
                // A new client is created for each toggle. The finally block closes or aborts it
                // whichever branch runs.
                ixledorWCFClient = new IxledorWCFClient();
                if (ClientManager.GetInstance().GetState() == HotspotState.Starting)
                {
                    // Sends hotspotSettings as OnActionButtonClick last filled it. When called
                    // from ExecuteStartupAction, it is the settings as last loaded.
                    ixledorWCFClient.StartWith(hotspotSettings);
                }
                else if (ClientManager.GetInstance().GetState() == HotspotState.Stopping)
                {
                    // Stopping sends no settings.
                    ixledorWCFClient.Stop();
                }
                else if (ClientManager.GetInstance().GetState() == HotspotState.Reloading)
                {
                    ixledorWCFClient.ReloadWith(hotspotSettings);
                }
                // The status the service reports replaces the transitional state, so the state
                // ends as the service reports it, not as the requested target.
                ClientManager.GetInstance().SetState(ixledorWCFClient.GetStatus());
            }
            catch (Exception ex)
            {
                Errors errorObj = new Errors();
                errorObj.errorText = StringDecoder.GetString(-892141508);
                errorObj.errorCode = 3473940482u;
                Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, ex);
                // RefreshStatus runs first, and then the fallback below overwrites the state.
                ClientManager.GetInstance().RefreshStatus();
                // On failure the state goes back to where the user started: Stopped after a failed
                // start, otherwise Started.
                if (wasStarting)
                {
                    ClientManager.GetInstance().SetState(SharingStatus.Disabled);
                }
                else
                {
                    ClientManager.GetInstance().SetState(SharingStatus.Enabled);
                }
                try
                {
                    // Busy is cleared in its own try, so a failure here is only logged and does
                    // not skip the cleanup in the finally block.
                    ClientManager.SetBusy(false);
                }
                catch (Exception busyEx)
                {
                    log.Error(StringDecoder.GetString(-892141341), busyEx);
                }
            }
        }
        finally
        {
            // Close can throw on a faulted WCF channel. Abort then releases the channel without
            // the orderly shutdown.
            try
            {
                if (ixledorWCFClient != null)
                {
                    // Close is tried first so that a working channel shuts down in order. Setting
                    // the variable to null stops the catch from aborting a client that has already
                    // closed.
                    ixledorWCFClient.Close();
                    ixledorWCFClient = null;
                }
            }
            catch (Exception)
            {
                if (ixledorWCFClient != null)
                {
                    ixledorWCFClient.Abort();
                    ixledorWCFClient = null;
                }
            }
        }
    }
    /// <summary>
    /// Loads hotspotSettings and interfaces into the controls on the UI thread. Without a window
    /// handle it does nothing, and the data waits in the fields until the next call.
    /// </summary>
    private void RefreshFromSettings()
    {
        if (this.IsHandleCreated)
        {
            if (this.InvokeRequired)
            {
                // Checked again because the handle can be destroyed between the first check and
                // here, and Invoke needs one.
                if (this.IsHandleCreated)
                {
                    // Control.Invoke is synchronous, so the calling thread waits until the UI
                    // thread has finished the refresh.
                    this.Invoke(new RefreshInvoker(this.RefreshFromSettings), new object[0]);
                }
                return;
            }
            // Setting Text raises TextChanged when the value differs. RefreshSsid and
            // RefreshPassword therefore run here, against the old lists.
            ssidTextBox.Text = hotspotSettings.ssid;
            passwordTextBox.Text = hotspotSettings.password;
            try
            {
                // The access points are filled before the internet list and the sharing modes. The
                // modes are read from the selected access point, and ValidateInternet compares the
                // two adapters.
                this.PopulateAccessPointList(hotspotSettings.currentAPGuid, interfaces);
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892141430), ex);
                // The error is logged and then rethrown to the caller of RefreshFromSettings. In
                // that case the internet list and the sharing modes are not rebuilt.
                throw ex;
            }
            try
            {
                this.PopulateInternetList(hotspotSettings.internetGuid, interfaces);
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892141399), ex);
                throw ex;
            }
            // PopulateAccessPointList rebuilds the modes only when adapters exist. This call
            // covers the empty case and rebuilds them again otherwise.
            this.PopulateSharingModes();
            string text;
            // The reason text is thrown away. The call is made so that every field's label, icon
            // and tooltip matches the new data.
            this.ValidateAll(out text);
        }
    }
    /// <summary>
    /// Revalidates all fields from any thread, using the same handle and Invoke checks as
    /// RefreshFromSettings, without rebuilding the lists.
    /// </summary>
    internal void RefreshValidation()
    {
        if (this.IsHandleCreated)
        {
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated)
                {
                    this.Invoke(new StatusRefreshInvoker(this.RefreshValidation), new object[0]);
                }
                return;
            }
            string text;
            this.ValidateAll(out text);
        }
    }
    /// <summary>
    /// Runs the confirmation and the toggle on the caller's thread, unlike the button, which uses a
    /// new thread.
    /// </summary>
    internal void ExecuteStartupAction()
    {
        // Runs no ValidateAll and copies no control values. It toggles with hotspotSettings as
        // last loaded or copied.
        this.ConfirmAndToggleHotspot();
    }
    internal void SetHotspotSettings(HotspotSettings val)
    {
        // Stored before the refresh, so the list builders below reselect the saved GUIDs and mode.
        hotspotSettings = val;
        RefreshFromSettings();
    }
    /// <summary>
    /// A null array leaves noInterfacesAvailable unchanged. An empty array sets it, which makes a
    /// start attempt fail and ValidateInternet report an error.
    /// </summary>
    internal void SetInterfaces(InterfaceData[] val)
    {
        interfaces = val;
        if (interfaces != null)
        {
            if (interfaces.Length == 0)
            {
                noInterfacesAvailable = true;
            }
            else
            {
                noInterfacesAvailable = false;
            }
        }
        // Refreshes even when val is null. The populate methods treat null like an empty list,
        // showing the placeholder and the two fixed internet entries.
        RefreshFromSettings();
    }
    /// <summary>
    /// Applies an imported network. It selects a WPA access point mode, then copies the SSID and
    /// password. Callable from any thread, since it re-enters itself on the UI thread. It does
    /// nothing before the window handle exists.
    /// </summary>
    public void SelectSettings(HotspotSettings settings)
    {
        if (IsHandleCreated)
        {
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated)
                {
                    this.Invoke(new HotspotSettingsInvoker(this.SelectSettings), new object[] { settings });
                }
                return;
            }
            try
            {
                // The mode box is disabled during Starting, Stopping, Installing, Reloading and
                // Updating, so nothing is applied then.
                if (!sharingModeComboBox.Enabled)
                {
                    return;
                }
                bool found = false;
                int index = 0;
                foreach (ImagedComboBoxItem imagedComboBoxItem in sharingModeComboBox.Items)
                {
                    if (imagedComboBoxItem != null && imagedComboBoxItem.Tag is SharingMode)
                    {
                        SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
                        if (sharingMode.enc == EncryptionMethod.WPA2 && sharingMode.mode == SharingType.AP)
                        {
                            // Setting SelectedIndex raises SelectedIndexChanged when the index
                            // differs. OnSharingModeChanged then updates the SSID and password
                            // enabled states before the texts are copied.
                            sharingModeComboBox.SelectedIndex = index;
                            found = true;
                        }
                        index++;
                    }
                }
                if (!found)
                {
                    Errors errorObj = new Errors();
                    errorObj.errorCode = 3473944578u;
                    errorObj.errorText = StringDecoder.GetString(-892140727);
                    // The selected adapter offers no WPA access point mode, so the imported SSID
                    // and password are not applied.
                    Exceptions.ShowError(errorObj, StringDecoder.GetString(-892140796), log);
                }
                else
                {
                    // Copied only once a WPA access point mode is selected, so the password is
                    // then checked against the WPA rules.
                    ssidTextBox.Text = settings.ssid;
                    passwordTextBox.Text = settings.password;
                }
                string text;
                this.ValidateAll(out text);
                // Asks ClientManager to read the service status again after the import.
                ClientManager.GetInstance().RefreshStatus();
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892140762), ex);
            }
        }
    }
    /// <summary>
    /// Draws a 2-pixel black frame on each of the three combo boxes when the panel paints. It uses
    /// each box's own Graphics from CreateGraphics, not e.Graphics, so the frames go on the boxes'
    /// surfaces.
    /// </summary>
    private void OnPanelPaint(object sender, PaintEventArgs e)
    {
        Graphics graphics = accessPointComboBox.CreateGraphics();
        Pen pen = new Pen(Brushes.Black, 2f);
        graphics.DrawRectangle(pen, accessPointComboBox.ClientRectangle);
        Graphics graphics2 = internetComboBox.CreateGraphics();
        Pen pen2 = new Pen(Brushes.Black, 2f);
        graphics2.DrawRectangle(pen2, internetComboBox.ClientRectangle);
        Graphics graphics3 = sharingModeComboBox.CreateGraphics();
        Pen pen3 = new Pen(Brushes.Black, 2f);
        graphics3.DrawRectangle(pen3, sharingModeComboBox.ClientRectangle);
        // Pens and Graphics hold GDI+ resources, so they are disposed as soon as drawing is done.
        pen.Dispose();
        pen2.Dispose();
        pen3.Dispose();
        graphics.Dispose();
        graphics2.Dispose();
        graphics3.Dispose();
    }
    private void OnLogoClick(object sender, EventArgs e)
    {
        // Opens the TrayMenu assigned in OnPanelLoad. The cursor position is converted with this
        // panel's PointToClient and passed with logoPictureBox as the reference control.
        logoPictureBox.ContextMenuStrip.Show(logoPictureBox, this.PointToClient(Cursor.Position));
    }
    private void OnPanelLoad(object sender, EventArgs e)
    {
        // In the designer no runtime services such as license, theme or tray menu are touched.
        if (this.DesignMode)
        {
            return;
        }
        // The order matters. No sharing goes in at index 0 and automatic at index 1, which the
        // SelectedIndex below and PopulateInternetList's fallback both assume.
        ImagedComboBoxItem imagedComboBoxItem = new ImagedComboBoxItem();
        imagedComboBoxItem.Text = StringDecoder.GetString(-892096176);
        imagedComboBoxItem.Tag = null;
        internetComboBox.Items.Add(imagedComboBoxItem);
        imagedComboBoxItem = new ImagedComboBoxItem();
        imagedComboBoxItem.Text = this.GetAutoInternetItemText();
        imagedComboBoxItem.Tag = null;
        internetComboBox.Items.Add(imagedComboBoxItem);
        // Raises SelectedIndexChanged, so OnInternetChanged runs while hotspotSettings is still
        // null. UpdatePendingState returns early in that case.
        internetComboBox.SelectedIndex = 1;
        // Non-null defaults, so the refresh and validation code works before SetHotspotSettings
        // and SetInterfaces are first called.
        hotspotSettings = new HotspotSettings();
        interfaces = new InterfaceData[0];
        // Without edition 4, the SSID box is given an extension, and SetPrepend(true) places it in
        // front of the text.
        if (!LicenseManager.GetInstance().IsEditionAllowed(4))
        {
            // The default extension from StringDecoder, used when the theme gives none or one
            // shorter than 5 characters.
            string extension = StringDecoder.GetString(-892140752);
            // The theme extension is used only when it has 5 or more characters, and it always
            // ends in '-'. Example: "hotsp" becomes "hotsp-", while a 4-character value falls back
            // to the default text.
            if (!String.IsNullOrEmpty(ThemeProvider.GetTheme().SsidExtension) && ThemeProvider.GetTheme().SsidExtension.Length >= 5)
            {
                extension = ThemeProvider.GetTheme().SsidExtension;
                if (extension[extension.Length - 1] != '-')
                {
                    extension += '-';
                }
            }
            ssidTextBox.SetExtension(extension);
            ssidTextBox.SetPrepend(true);
        }
        toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892140578));
        // The logo's context menu is the shared TrayMenu instance that OnLogoClick opens.
        logoPictureBox.ContextMenuStrip = (ContextMenuStrip)TrayMenu.GetInstance();
    }
    private void OnAdvancedPanelDoubleClick(object sender, EventArgs e)
    {
        // Double-clicking the header panel toggles the expander. OnAdvancedLabelDoubleClick does
        // the same for the label inside it.
        advancedBox.Open = !advancedBox.Open;
    }
    private void OnAdvancedLabelDoubleClick(object sender, EventArgs e)
    {
        advancedBox.Open = !advancedBox.Open;
    }
    private void OnSharingInfoClick(object sender, EventArgs e)
    {
        try
        {
            // Opens a new wizard window on each click. A failure while creating or showing it is
            // swallowed.
            IntroWizardForm wizard = new IntroWizardForm(false);
            wizard.Show();
        }
        catch (Exception)
        {
        }
    }
    private void OnSharingHelpClick(object sender, EventArgs e)
    {
        // Forwards to OnShowIntroWizard, which opens the same wizard as OnSharingInfoClick.
        OnShowIntroWizard(sender, e);
    }
    private void OnShowIntroWizard(object sender, EventArgs e)
    {
        try
        {
            IntroWizardForm wizard = new IntroWizardForm(false);
            wizard.Show();
        }
        catch (Exception)
        {
        }
    }
    private void OnUpstreamCheckChanged(object sender, EventArgs e)
    {
        // The check box change is handled by ClientManager, not by this panel's validation or
        // pending-state logic.
        ClientManager.GetInstance().OnUpstreamSharingChanged(sender, e);
    }
    private void OnDownstreamCheckChanged(object sender, EventArgs e)
    {
        ClientManager.GetInstance().OnDownstreamSharingChanged(sender, e);
    }
    public void ShowDisconnectedNotice()
    {
        // Hides the settings and shows the notice. Calling it again leaves the same state.
        settingsLayout.Visible = false;
        if (!disconnectedLabel.Visible)
        {
            disconnectedLabel.Visible = true;
        }
    }
    public void HideDisconnectedNotice()
    {
        if (!settingsLayout.Visible)
        {
            settingsLayout.Visible = true;
        }
        // The reverse of ShowDisconnectedNotice. It is also harmless to call it more than once.
        disconnectedLabel.Visible = false;
    }
    /// <summary>
    /// Builds a help text that lists the adapters and preselects a source. First choice is the
    /// adapter on the best route, then any other adapter with internet. With edition 2, the
    /// automatic entry overrides both. Cellular adapters without edition 3 are listed with a note
    /// and are never selected.
    /// </summary>
    private void OnHelpLinkClick(object sender, EventArgs e)
    {
        string title = string.Empty;
        // Prefix put in front of each line added to body.
        string bullet = StringDecoder.GetString(-892140547);
        string body = string.Empty;
        string header = string.Empty;
        int selectedIndex = -1;
        string selectedName = string.Empty;
        bool found = false;
        title = StringDecoder.GetString(-892140558);
        // Asks the route table for the GUID of the adapter on the best route to a fixed
        // destination taken from StringDecoder.
        string bestGuid = Ixledor.Library.Network.Adapter.Information.GetBestIntefaceGuidForRoute(StringDecoder.GetString(-892140963));
        int index = -1;
        // The first pass runs only when a best-route GUID was found. Otherwise only the second
        // pass can choose an adapter.
        if (bestGuid != null && bestGuid != string.Empty)
        {
            foreach (ImagedComboBoxItem item in internetComboBox.Items)
            {
                index++;
                if (item.Tag is InterfaceData)
                {
                    InterfaceData data = (InterfaceData)item.Tag;
                    // Without edition 3, cellular adapters get a note line and are not chosen,
                    // even when they carry the best route.
                    if (data.Type == InterfaceType.WAN && !LicenseManager.GetInstance().IsEditionAllowed(3))
                    {
                        body = body + bullet + StringDecoder.GetString(-892140945) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892141053) + data.Name + StringDecoder.GetString(-892081362);
                    }
                    else if (data.Guid == bestGuid)
                    {
                        body = body + bullet + StringDecoder.GetString(-892141034) + data.Name + StringDecoder.GetString(-892081362);
                        found = true;
                        // Only the first matching adapter becomes the choice.
                        if (selectedIndex == -1)
                        {
                            selectedIndex = index;
                            selectedName = data.Name;
                        }
                    }
                }
            }
        }
        index = -1;
        foreach (ImagedComboBoxItem item in internetComboBox.Items)
        {
            index++;
            if (item.Tag is InterfaceData)
            {
                InterfaceData data = (InterfaceData)item.Tag;
                string name = data.Name;
                // The adapter already chosen in the first pass is not listed a second time.
                if (index != selectedIndex)
                {
                    if (data.Type == InterfaceType.WAN && !LicenseManager.GetInstance().IsEditionAllowed(3))
                    {
                        body = body + bullet + StringDecoder.GetString(-892140945) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892141053) + name + StringDecoder.GetString(-892081362);
                    }
                    else if (data.hasInternet)
                    {
                        body = body + bullet + StringDecoder.GetString(-892140858) + name + StringDecoder.GetString(-892081362);
                        found = true;
                        if (selectedIndex == -1)
                        {
                            selectedIndex = index;
                            selectedName = name;
                        }
                    }
                }
            }
        }
        // Neither pass chose an adapter, so a line saying so is added to body.
        if (selectedIndex == -1)
        {
            body = body + bullet + StringDecoder.GetString(-892140830);
        }
        // Runs last, so the automatic entry replaces any adapter chosen above. found still records
        // whether an adapter was chosen.
        if (LicenseManager.GetInstance().IsEditionAllowed(2))
        {
            index = -1;
            body = body + bullet + StringDecoder.GetString(-892140909) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892140868) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892140190);
            foreach (ImagedComboBoxItem item in internetComboBox.Items)
            {
                index++;
                // The automatic item's text, plus a fixed suffix, becomes the name shown in the
                // header.
                if (this.IsAutoInternetItem(item.Text.ToString()))
                {
                    selectedIndex = index;
                    selectedName = item.Text.ToString() + StringDecoder.GetString(-892140269);
                }
            }
        }
        // Wraps body between a fixed prefix and a fixed suffix.
        body = StringDecoder.GetString(-892140253) + body + StringDecoder.GetString(-892140079);
        header = StringDecoder.GetString(-892140059);
        // found decides the header, not selectedIndex. Example: with edition 2 and no adapter that
        // has internet, found stays false, so the header uses the no-choice text even though the
        // automatic entry gets selected below.
        if (found)
        {
            header = header + StringDecoder.GetString(-892140143) + selectedName + StringDecoder.GetString(-892140107);
        }
        else
        {
            header += StringDecoder.GetString(-892140460);
        }
        header += StringDecoder.GetString(-892140400);
        // Without edition 2, an extra paragraph is added, and ShowHelp gets true as its second
        // argument.
        if (!LicenseManager.GetInstance().IsEditionAllowed(2))
        {
            body = body + StringDecoder.GetString(-892140379) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892139671) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892139737);
        }
        if (selectedIndex != -1)
        {
            // Selecting raises SelectedIndexChanged when the index differs, so the chosen source
            // is validated before the help appears.
            internetComboBox.SelectedIndex = selectedIndex;
        }
        StatusReporter.ShowHelp(header + StringDecoder.GetString(-892139645) + title + StringDecoder.GetString(-892139623) + body, !LicenseManager.GetInstance().IsEditionAllowed(2));
    }
    /// <summary>
    /// Focus moves to the scroll panel so mouse-wheel input, which goes to the focused control,
    /// scrolls the settings.
    /// </summary>
    private void OnMouseEnterControl(object sender, EventArgs e)
    {
        scrollPanel.Focus();
    }
    /// <summary>
    /// Fetches networks the service can clone, lets the user pick one and applies it through
    /// SelectSettings. The first block only checks that a WPA access point mode exists.
    /// SelectSettings selects that mode again itself.
    /// </summary>
    internal void ImportCloneableNetwork()
    {
        try
        {
            // Refused while the mode box is disabled, that is, during the transitional states.
            if (!sharingModeComboBox.Enabled)
            {
                return;
            }
            bool found = false;
            int index = 0;
            foreach (ImagedComboBoxItem imagedComboBoxItem in sharingModeComboBox.Items)
            {
                if (imagedComboBoxItem != null && imagedComboBoxItem.Tag is SharingMode)
                {
                    SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
                    // The loop does not break, so if several WPA access point modes exist, the
                    // last one is selected.
                    if (sharingMode.enc == EncryptionMethod.WPA2 && sharingMode.mode == SharingType.AP)
                    {
                        sharingModeComboBox.SelectedIndex = index;
                        found = true;
                    }
                    index++;
                }
            }
            if (!found)
            {
                Errors errorObj = new Errors();
                errorObj.errorCode = 3473944578u;
                errorObj.errorText = StringDecoder.GetString(-892140727);
                Exceptions.ShowError(errorObj, StringDecoder.GetString(-892140796), log);
                return;
            }
        }
        catch (Exception)
        {
        }
        IxledorWCFClient ixledorWCFClient = null;
        try
        {
            try
            {
                ixledorWCFClient = new IxledorWCFClient();
                // The client is closed or aborted in the finally block, however the code below
                // leaves.
                HotspotSettings[] clonableNetworks = ixledorWCFClient.GetClonableNetworks();
                HotspotSettings selected = null;
                // An empty list shows an error and leaves selected null, so SelectSettings is
                // skipped.
                if (clonableNetworks.Length < 1)
                {
                    Errors errorObj = new Errors();
                    errorObj.errorCode = 3473944577u;
                    errorObj.errorText = ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892139632) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892139926);
                    Exceptions.ShowError(errorObj, StringDecoder.GetString(-892140015), log);
                    ClientManager.GetInstance().RefreshStatus();
                }
                else
                {
                    string[] names = new string[clonableNetworks.Length];
                    for (int i = 0; i < names.Length; i++)
                    {
                        // The picker shows only SSIDs. Two networks with the same SSID appear as
                        // two identical lines, told apart only by position.
                        names[i] = clonableNetworks[i].ssid;
                    }
                    // The returned index lines up with names and therefore with clonableNetworks.
                    int choice = NetworkPicker.Pick(ThemeProvider.GetTheme().NameLong + StringDecoder.GetString(-892139975), StringDecoder.GetString(-892139837), names);
                    if (choice == -1)
                    {
                        // -1 means the picker was cancelled. Returning here still runs the finally
                        // block, which closes the client.
                        return;
                    }
                    // An index past the end is clamped to the last network.
                    if (choice >= clonableNetworks.Length)
                    {
                        choice = clonableNetworks.Length - 1;
                    }
                    selected = clonableNetworks[choice];
                }
                if (selected != null)
                {
                    // Called on this thread. SelectSettings re-enters itself through Invoke when
                    // needed, so the controls are changed on the UI thread.
                    this.SelectSettings(selected);
                }
            }
            catch (Exception ex)
            {
                log.Error(StringDecoder.GetString(-892139260), ex);
            }
        }
        finally
        {
            try
            {
                if (ixledorWCFClient != null)
                {
                    ixledorWCFClient.Close();
                    ixledorWCFClient = null;
                }
            }
            catch (Exception)
            {
                if (ixledorWCFClient != null)
                {
                    ixledorWCFClient.Abort();
                    ixledorWCFClient = null;
                }
            }
        }
    }
    /// <summary>
    /// Disposes components, which owns the ImageList and ToolTip, before the base control disposes
    /// its children.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Creates every control, suspends layout, sets properties, wires handlers and resumes layout.
    /// Names and texts come from StringDecoder. It limits typed input to 32 characters for the SSID
    /// and 63 for the password, starts the advanced box open and the two sharing help buttons
    /// hidden, and hooks Load to OnPanelLoad and Paint to OnPanelPaint. The handlers wired here are
    /// where user edits enter the validation chain.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        mainLayout = new TableLayoutPanel();
        actionButton = new Button();
        logoPictureBox = new PictureBox();
        scrollPanel = new SelectablePanel();
        disconnectedLabel = new Label();
        settingsLayout = new TableLayoutPanel();
        passwordTextBox = new ExtensionedTextBox();
        ssidTextBox = new ExtensionedTextBox();
        advancedBox = new ThemedExpanderBox();
        advancedLabel = new Label();
        advancedLayout = new TableLayoutPanel();
        sharingLabel = new Label();
        sharingLayout = new TableLayoutPanel();
        downstreamCheckBox = new System.Windows.Forms.CheckBox();
        upstreamCheckBox = new System.Windows.Forms.CheckBox();
        sharingInfoButton = new PictureButton();
        sharingHelpButton = new PictureButton();
        accessPointSettingsButton = new Button();
        sharingModeHeaderPanel = new FlowLayoutPanel();
        sharingModeLabel = new Label();
        sharingModeErrorBox = new ErrorBox();
        sharingModeErrorLabel = new Label();
        accessPointHeaderPanel = new FlowLayoutPanel();
        accessPointLabel = new Label();
        accessPointErrorBox = new ErrorBox();
        accessPointWarningBox = new ErrorBox();
        accessPointErrorLabel = new Label();
        sharingModeComboBox = new ImagedComboBox();
        interfaceImages = new ImageList(components);
        accessPointComboBox = new ImagedComboBox();
        ssidHeaderPanel = new FlowLayoutPanel();
        ssidLabel = new Label();
        ssidErrorBox = new ErrorBox();
        ssidWarningBox = new ErrorBox();
        ssidErrorLabel = new Label();
        passwordHeaderPanel = new FlowLayoutPanel();
        passwordLabel = new Label();
        passwordErrorBox = new ErrorBox();
        passwordErrorLabel = new Label();
        internetHeaderLayout = new TableLayoutPanel();
        internetLabel = new Label();
        helpLinkLabel = new LinkLabel();
        internetStatusPanel = new FlowLayoutPanel();
        internetErrorBox = new ErrorBox();
        internetWarningBox = new ErrorBox();
        internetErrorLabel = new Label();
        internetIconsPanel = new FlowLayoutPanel();
        internetComboBox = new ImagedComboBox();
        internetSettingsButton = new Button();
        toolTip = new ToolTip(components);
        mainLayout.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
        scrollPanel.SuspendLayout();
        settingsLayout.SuspendLayout();
        advancedBox.Panel1.SuspendLayout();
        advancedBox.Panel2.SuspendLayout();
        advancedLayout.SuspendLayout();
        sharingLayout.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)sharingInfoButton).BeginInit();
        ((System.ComponentModel.ISupportInitialize)sharingHelpButton).BeginInit();
        sharingModeHeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)sharingModeErrorBox).BeginInit();
        accessPointHeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)accessPointErrorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)accessPointWarningBox).BeginInit();
        ssidHeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)ssidErrorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)ssidWarningBox).BeginInit();
        passwordHeaderPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)passwordErrorBox).BeginInit();
        internetHeaderLayout.SuspendLayout();
        internetStatusPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)internetErrorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)internetWarningBox).BeginInit();
        SuspendLayout();
        mainLayout.ColumnCount = 2;
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        mainLayout.Controls.Add(actionButton, 1, 1);
        mainLayout.Controls.Add(logoPictureBox, 0, 1);
        mainLayout.Controls.Add(scrollPanel, 0, 0);
        mainLayout.Dock = DockStyle.Fill;
        mainLayout.Location = new Point(0, 0);
        mainLayout.Name = StringDecoder.GetString(-892091721);
        mainLayout.RowCount = 2;
        mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        mainLayout.RowStyles.Add(new RowStyle());
        mainLayout.Size = new Size(310, 414);
        mainLayout.TabIndex = 1;
        actionButton.BackColor = SystemColors.ButtonFace;
        actionButton.Dock = DockStyle.Bottom;
        actionButton.ForeColor = SystemColors.ControlText;
        actionButton.Location = new Point(158, 381);
        actionButton.Margin = new Padding(3, 3, 9, 3);
        actionButton.Name = StringDecoder.GetString(-892139248);
        actionButton.Size = new Size(143, 30);
        actionButton.TabIndex = 10;
        actionButton.Text = StringDecoder.GetString(-892139232);
        actionButton.UseVisualStyleBackColor = false;
        actionButton.Click += new EventHandler(this.OnActionButtonClick);
        logoPictureBox.Dock = DockStyle.Fill;
        logoPictureBox.Location = new Point(9, 381);
        logoPictureBox.Margin = new Padding(9, 3, 3, 3);
        logoPictureBox.Name = StringDecoder.GetString(-892139059);
        logoPictureBox.Size = new Size(143, 30);
        logoPictureBox.TabIndex = 11;
        logoPictureBox.TabStop = false;
        logoPictureBox.Click += new EventHandler(this.OnLogoClick);
        scrollPanel.AutoScroll = true;
        mainLayout.SetColumnSpan(scrollPanel, 2);
        scrollPanel.Controls.Add(disconnectedLabel);
        scrollPanel.Controls.Add(settingsLayout);
        scrollPanel.Dock = DockStyle.Fill;
        scrollPanel.Location = new Point(3, 3);
        scrollPanel.Name = StringDecoder.GetString(-892139042);
        scrollPanel.Size = new Size(304, 372);
        scrollPanel.TabIndex = 12;
        scrollPanel.TabStop = true;
        scrollPanel.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        disconnectedLabel.Dock = DockStyle.Top;
        disconnectedLabel.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        disconnectedLabel.Location = new Point(0, 429);
        disconnectedLabel.MinimumSize = new Size(0, 50);
        disconnectedLabel.Name = StringDecoder.GetString(-892139027);
        disconnectedLabel.Size = new Size(287, 50);
        disconnectedLabel.TabIndex = 10;
        disconnectedLabel.Text = StringDecoder.GetString(-892139014);
        disconnectedLabel.Visible = false;
        settingsLayout.AutoSize = true;
        settingsLayout.BackColor = SystemColors.ControlLightLight;
        settingsLayout.ColumnCount = 1;
        settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        settingsLayout.Controls.Add(passwordTextBox, 0, 3);
        settingsLayout.Controls.Add(ssidTextBox, 0, 1);
        settingsLayout.Controls.Add(advancedBox, 0, 7);
        settingsLayout.Controls.Add(ssidHeaderPanel, 0, 0);
        settingsLayout.Controls.Add(passwordHeaderPanel, 0, 2);
        settingsLayout.Controls.Add(internetHeaderLayout, 0, 4);
        settingsLayout.Controls.Add(internetComboBox, 0, 5);
        settingsLayout.Controls.Add(internetSettingsButton, 0, 6);
        settingsLayout.Dock = DockStyle.Top;
        settingsLayout.Location = new Point(0, 0);
        settingsLayout.Margin = new Padding(3, 0, 3, 0);
        settingsLayout.Name = StringDecoder.GetString(-892139427);
        settingsLayout.Padding = new Padding(0, 3, 0, 0);
        settingsLayout.RowCount = 8;
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.RowStyles.Add(new RowStyle());
        settingsLayout.Size = new Size(287, 429);
        settingsLayout.TabIndex = 9;
        settingsLayout.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        passwordTextBox.BorderColor = Color.Empty;
        passwordTextBox.BorderStyle = BorderStyle.FixedSingle;
        passwordTextBox.Dock = DockStyle.Fill;
        passwordTextBox.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        passwordTextBox.Location = new Point(5, 77);
        passwordTextBox.Margin = new Padding(5, 3, 5, 7);
        passwordTextBox.MaxLength = 63;
        passwordTextBox.Name = StringDecoder.GetString(-892139415);
        passwordTextBox.PasswordChar = '•';
        passwordTextBox.Size = new Size(277, 21);
        passwordTextBox.TabIndex = 3;
        passwordTextBox.TextChanged += new EventHandler(this.OnPasswordTextChanged);
        passwordTextBox.Leave += new EventHandler(this.OnPasswordLeave);
        passwordTextBox.Enter += new EventHandler(this.OnPasswordEnter);
        passwordTextBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        ssidTextBox.BorderColor = Color.Empty;
        ssidTextBox.BorderStyle = BorderStyle.FixedSingle;
        ssidTextBox.Dock = DockStyle.Fill;
        ssidTextBox.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        ssidTextBox.ImeMode = ImeMode.NoControl;
        ssidTextBox.Location = new Point(5, 26);
        ssidTextBox.Margin = new Padding(5, 3, 5, 7);
        ssidTextBox.MaxLength = 32;
        ssidTextBox.Name = StringDecoder.GetString(-892139398);
        ssidTextBox.Size = new Size(277, 21);
        ssidTextBox.TabIndex = 1;
        ssidTextBox.TextChanged += new EventHandler(this.OnSsidTextChanged);
        ssidTextBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        advancedBox.AutoSize = true;
        advancedBox.BackColor = Color.Transparent;
        advancedBox.BGColor = Color.Transparent;
        advancedBox.BorderColor = Color.Transparent;
        advancedBox.Dock = DockStyle.Top;
        advancedBox.HeaderBorderColor = Color.Transparent;
        advancedBox.HeaderHeight = 23;
        advancedBox.Location = new Point(5, 204);
        advancedBox.Margin = new Padding(5, 3, 5, 3);
        advancedBox.Name = StringDecoder.GetString(-892139509);
        advancedBox.Open = true;
        advancedBox.Panel1.BackColor = Color.Transparent;
        advancedBox.Panel1.Controls.Add(advancedLabel);
        advancedBox.Panel1.Dock = DockStyle.Fill;
        advancedBox.Panel1.Location = new Point(0, 0);
        advancedBox.Panel1.Margin = new Padding(0);
        advancedBox.Panel1.Name = StringDecoder.GetString(-892099303);
        advancedBox.Panel1.Size = new Size(244, 23);
        advancedBox.Panel1.TabIndex = 2;
        advancedBox.Panel1.DoubleClick += new EventHandler(this.OnAdvancedPanelDoubleClick);
        advancedBox.Panel2.AutoSize = true;
        advancedBox.Panel2.BackColor = Color.Transparent;
        advancedBox.Panel2.Controls.Add(advancedLayout);
        advancedBox.Panel2.Dock = DockStyle.Fill;
        advancedBox.Panel2.Location = new Point(0, 25);
        advancedBox.Panel2.Margin = new Padding(0);
        advancedBox.Panel2.Name = StringDecoder.GetString(-892099289);
        advancedBox.Panel2.Padding = new Padding(5);
        advancedBox.Panel2.Size = new Size(277, 197);
        advancedBox.Panel2.TabIndex = 3;
        advancedBox.RoundedCorners = false;
        advancedBox.Size = new Size(277, 222);
        advancedBox.TabIndex = 6;
        advancedBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        advancedLabel.Dock = DockStyle.Left;
        advancedLabel.Font = new Font(StringDecoder.GetString(-892090570), 10f, FontStyle.Bold);
        advancedLabel.ForeColor = Color.Black;
        advancedLabel.Location = new Point(0, 0);
        advancedLabel.Name = StringDecoder.GetString(-892139503);
        advancedLabel.Size = new Size(186, 23);
        advancedLabel.TabIndex = 1;
        advancedLabel.Text = StringDecoder.GetString(-892077359);
        advancedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        advancedLabel.DoubleClick += new EventHandler(this.OnAdvancedLabelDoubleClick);
        advancedLabel.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        advancedLayout.AutoSize = true;
        advancedLayout.ColumnCount = 1;
        advancedLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        advancedLayout.ColumnStyles.Add(new ColumnStyle());
        advancedLayout.Controls.Add(sharingLabel, 0, 5);
        advancedLayout.Controls.Add(sharingLayout, 0, 6);
        advancedLayout.Controls.Add(accessPointSettingsButton, 0, 2);
        advancedLayout.Controls.Add(sharingModeHeaderPanel, 0, 2);
        advancedLayout.Controls.Add(accessPointHeaderPanel, 0, 0);
        advancedLayout.Controls.Add(sharingModeComboBox, 0, 4);
        advancedLayout.Controls.Add(accessPointComboBox, 0, 1);
        advancedLayout.Dock = DockStyle.Top;
        advancedLayout.Location = new Point(5, 5);
        advancedLayout.Name = StringDecoder.GetString(-892139459);
        advancedLayout.RowCount = 7;
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle());
        advancedLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        advancedLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        advancedLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        advancedLayout.Size = new Size(267, 187);
        advancedLayout.TabIndex = 0;
        sharingLabel.AutoSize = true;
        sharingLabel.Dock = DockStyle.Left;
        sharingLabel.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Bold, GraphicsUnit.Point, byte.MinValue);
        sharingLabel.ForeColor = SystemColors.ControlText;
        sharingLabel.Location = new Point(3, 120);
        sharingLabel.Name = StringDecoder.GetString(-892139319);
        sharingLabel.Size = new Size(51, 15);
        sharingLabel.TabIndex = 14;
        sharingLabel.Text = StringDecoder.GetString(-892139305);
        sharingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        sharingLayout.AutoSize = true;
        sharingLayout.ColumnCount = 2;
        sharingLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        sharingLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 36f));
        sharingLayout.Controls.Add(downstreamCheckBox, 0, 1);
        sharingLayout.Controls.Add(upstreamCheckBox, 0, 0);
        sharingLayout.Controls.Add(sharingInfoButton, 1, 0);
        sharingLayout.Controls.Add(sharingHelpButton, 1, 1);
        sharingLayout.Dock = DockStyle.Fill;
        sharingLayout.Location = new Point(2, 137);
        sharingLayout.Margin = new Padding(2);
        sharingLayout.Name = StringDecoder.GetString(-892139288);
        sharingLayout.RowCount = 2;
        sharingLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        sharingLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        sharingLayout.Size = new Size(263, 48);
        sharingLayout.TabIndex = 13;
        downstreamCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        downstreamCheckBox.AutoSize = true;
        downstreamCheckBox.Font = new Font(StringDecoder.GetString(-892090570), 8.25f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        downstreamCheckBox.ForeColor = Color.Black;
        downstreamCheckBox.Location = new Point(5, 27);
        downstreamCheckBox.Margin = new Padding(5, 3, 3, 3);
        downstreamCheckBox.Name = StringDecoder.GetString(-892139276);
        downstreamCheckBox.Size = new Size(219, 18);
        downstreamCheckBox.TabIndex = 3;
        downstreamCheckBox.Text = StringDecoder.GetString(-892139368);
        downstreamCheckBox.UseVisualStyleBackColor = true;
        downstreamCheckBox.CheckStateChanged += new EventHandler(this.OnDownstreamCheckChanged);
        upstreamCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        upstreamCheckBox.AutoSize = true;
        upstreamCheckBox.Font = new Font(StringDecoder.GetString(-892090570), 8.25f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        upstreamCheckBox.ForeColor = Color.Black;
        upstreamCheckBox.Location = new Point(5, 3);
        upstreamCheckBox.Margin = new Padding(5, 3, 3, 3);
        upstreamCheckBox.Name = StringDecoder.GetString(-892139337);
        upstreamCheckBox.Size = new Size(219, 18);
        upstreamCheckBox.TabIndex = 1;
        upstreamCheckBox.Text = StringDecoder.GetString(-892138664);
        upstreamCheckBox.UseVisualStyleBackColor = true;
        upstreamCheckBox.CheckStateChanged += new EventHandler(this.OnUpstreamCheckChanged);
        sharingInfoButton.ActiveImage = CursorProvider.GetHelpImage();
        sharingInfoButton.Anchor = AnchorStyles.None;
        sharingInfoButton.DisabledImage = null;
        sharingInfoButton.HoverImage = CursorProvider.GetHelpHoverImage();
        sharingInfoButton.Image = CursorProvider.GetHelpImage();
        sharingInfoButton.Location = new Point(230, 4);
        sharingInfoButton.Margin = new Padding(3, 1, 3, 1);
        sharingInfoButton.MaximumSize = new Size(29, 16);
        sharingInfoButton.MinimumSize = new Size(29, 16);
        sharingInfoButton.Name = StringDecoder.GetString(-892138628);
        sharingInfoButton.PressedImage = CursorProvider.GetHelpPressedImage();
        sharingInfoButton.RestImage = CursorProvider.GetHelpImage();
        sharingInfoButton.Size = new Size(29, 16);
        sharingInfoButton.SizeMode = PictureBoxSizeMode.Zoom;
        sharingInfoButton.TabIndex = 5;
        sharingInfoButton.TabStop = false;
        sharingInfoButton.UseNativeDraw = false;
        sharingInfoButton.Visible = false;
        sharingInfoButton.Click += new EventHandler(this.OnSharingInfoClick);
        sharingHelpButton.ActiveImage = CursorProvider.GetHelpImage();
        sharingHelpButton.Anchor = AnchorStyles.None;
        sharingHelpButton.DisabledImage = null;
        sharingHelpButton.HoverImage = CursorProvider.GetHelpHoverImage();
        sharingHelpButton.Image = CursorProvider.GetHelpImage();
        sharingHelpButton.Location = new Point(230, 28);
        sharingHelpButton.Margin = new Padding(3, 1, 3, 1);
        sharingHelpButton.MaximumSize = new Size(29, 16);
        sharingHelpButton.MinimumSize = new Size(29, 16);
        sharingHelpButton.Name = StringDecoder.GetString(-892138752);
        sharingHelpButton.PressedImage = CursorProvider.GetHelpPressedImage();
        sharingHelpButton.RestImage = CursorProvider.GetHelpImage();
        sharingHelpButton.Size = new Size(29, 16);
        sharingHelpButton.SizeMode = PictureBoxSizeMode.Zoom;
        sharingHelpButton.TabIndex = 6;
        sharingHelpButton.TabStop = false;
        sharingHelpButton.UseNativeDraw = false;
        sharingHelpButton.Visible = false;
        sharingHelpButton.Click += new EventHandler(this.OnSharingHelpClick);
        accessPointSettingsButton.BackColor = SystemColors.ButtonFace;
        accessPointSettingsButton.Dock = DockStyle.Top;
        accessPointSettingsButton.Font = new Font(StringDecoder.GetString(-892090570), 8.25f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        accessPointSettingsButton.ForeColor = Color.Black;
        accessPointSettingsButton.Location = new Point(3, 65);
        accessPointSettingsButton.Name = StringDecoder.GetString(-892138716);
        accessPointSettingsButton.Size = new Size(261, 23);
        accessPointSettingsButton.TabIndex = 12;
        accessPointSettingsButton.Text = StringDecoder.GetString(-892138550);
        accessPointSettingsButton.UseVisualStyleBackColor = false;
        accessPointSettingsButton.Click += new EventHandler(this.OnAccessPointSettingsClick);
        accessPointSettingsButton.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        sharingModeHeaderPanel.AutoSize = true;
        sharingModeHeaderPanel.Controls.Add(sharingModeLabel);
        sharingModeHeaderPanel.Controls.Add(sharingModeErrorBox);
        sharingModeHeaderPanel.Controls.Add(sharingModeErrorLabel);
        sharingModeHeaderPanel.Dock = DockStyle.Left;
        sharingModeHeaderPanel.Location = new Point(0, 46);
        sharingModeHeaderPanel.Margin = new Padding(0);
        sharingModeHeaderPanel.Name = StringDecoder.GetString(-892138522);
        sharingModeHeaderPanel.Size = new Size(113, 16);
        sharingModeHeaderPanel.TabIndex = 11;
        sharingModeLabel.AutoSize = true;
        sharingModeLabel.Dock = DockStyle.Left;
        sharingModeLabel.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Bold, GraphicsUnit.Point, byte.MinValue);
        sharingModeLabel.ForeColor = SystemColors.ControlText;
        sharingModeLabel.Location = new Point(3, 0);
        sharingModeLabel.Name = StringDecoder.GetString(-892138505);
        sharingModeLabel.Size = new Size(85, 16);
        sharingModeLabel.TabIndex = 8;
        sharingModeLabel.Text = StringDecoder.GetString(-892138617);
        sharingModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        sharingModeErrorBox.Image = CursorProvider.GetErrorImage();
        sharingModeErrorBox.Location = new Point(91, 0);
        sharingModeErrorBox.Margin = new Padding(0);
        sharingModeErrorBox.Name = StringDecoder.GetString(-892138604);
        sharingModeErrorBox.Size = new Size(16, 16);
        sharingModeErrorBox.TabIndex = 9;
        sharingModeErrorBox.TabStop = false;
        sharingModeErrorBox.Visible = false;
        sharingModeErrorLabel.AutoSize = true;
        sharingModeErrorLabel.Dock = DockStyle.Left;
        sharingModeErrorLabel.Font = new Font(StringDecoder.GetString(-892090570), 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        sharingModeErrorLabel.ForeColor = Color.Red;
        sharingModeErrorLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        sharingModeErrorLabel.Location = new Point(110, 0);
        sharingModeErrorLabel.Name = StringDecoder.GetString(-892138588);
        sharingModeErrorLabel.Size = new Size(0, 16);
        sharingModeErrorLabel.TabIndex = 10;
        accessPointHeaderPanel.AutoSize = true;
        accessPointHeaderPanel.Controls.Add(accessPointLabel);
        accessPointHeaderPanel.Controls.Add(accessPointErrorBox);
        accessPointHeaderPanel.Controls.Add(accessPointWarningBox);
        accessPointHeaderPanel.Controls.Add(accessPointErrorLabel);
        accessPointHeaderPanel.Dock = DockStyle.Left;
        accessPointHeaderPanel.Location = new Point(0, 0);
        accessPointHeaderPanel.Margin = new Padding(0);
        accessPointHeaderPanel.Name = StringDecoder.GetString(-892138573);
        accessPointHeaderPanel.Size = new Size(115, 16);
        accessPointHeaderPanel.TabIndex = 10;
        accessPointLabel.AutoSize = true;
        accessPointLabel.Dock = DockStyle.Left;
        accessPointLabel.Font = new Font(StringDecoder.GetString(-892090570), 9f, FontStyle.Bold, GraphicsUnit.Point, byte.MinValue);
        accessPointLabel.ForeColor = SystemColors.ControlText;
        accessPointLabel.Location = new Point(3, 0);
        accessPointLabel.Name = StringDecoder.GetString(-892138913);
        accessPointLabel.Size = new Size(71, 16);
        accessPointLabel.TabIndex = 4;
        accessPointLabel.Text = StringDecoder.GetString(-892138900);
        accessPointLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        accessPointErrorBox.Image = CursorProvider.GetErrorImage();
        accessPointErrorBox.Location = new Point(77, 0);
        accessPointErrorBox.Margin = new Padding(0);
        accessPointErrorBox.Name = StringDecoder.GetString(-892138885);
        accessPointErrorBox.Size = new Size(16, 16);
        accessPointErrorBox.TabIndex = 7;
        accessPointErrorBox.TabStop = false;
        accessPointErrorBox.Visible = false;
        accessPointWarningBox.Image = CursorProvider.GetWarningImage();
        accessPointWarningBox.Location = new Point(93, 0);
        accessPointWarningBox.Margin = new Padding(0);
        accessPointWarningBox.Name = StringDecoder.GetString(-892139000);
        accessPointWarningBox.Size = new Size(16, 16);
        accessPointWarningBox.TabIndex = 8;
        accessPointWarningBox.TabStop = false;
        accessPointWarningBox.Visible = false;
        accessPointErrorLabel.AutoSize = true;
        accessPointErrorLabel.Dock = DockStyle.Left;
        accessPointErrorLabel.Font = new Font(StringDecoder.GetString(-892090570), 12f, FontStyle.Regular, GraphicsUnit.Pixel, byte.MinValue);
        accessPointErrorLabel.ForeColor = Color.Red;
        accessPointErrorLabel.Location = new Point(112, 0);
        accessPointErrorLabel.Name = StringDecoder.GetString(-892138986);
        accessPointErrorLabel.Size = new Size(0, 16);
        accessPointErrorLabel.TabIndex = 5;
        accessPointErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        sharingModeComboBox.AutoComplete = false;
        sharingModeComboBox.BorderColor = Color.Black;
        sharingModeComboBox.BorderStyle = IconComboBox.DrawingStyle.Simple;
        sharingModeComboBox.Dock = DockStyle.Fill;
        sharingModeComboBox.DrawMode = DrawMode.OwnerDrawVariable;
        sharingModeComboBox.DropDownHeight = 282;
        sharingModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        sharingModeComboBox.FlatStyle = FlatStyle.Flat;
        sharingModeComboBox.Font = new Font(StringDecoder.GetString(-892090570), 8.25f);
        sharingModeComboBox.FormattingEnabled = true;
        sharingModeComboBox.FullRowSelect = true;
        sharingModeComboBox.GridLines = false;
        sharingModeComboBox.HighlightStyle = IconComboBox.DrawingStyle.RaisedInner;
        sharingModeComboBox.ImageList = interfaceImages;
        sharingModeComboBox.IndentationSize = 16;
        sharingModeComboBox.IntegralHeight = false;
        sharingModeComboBox.Location = new Point(5, 94);
        sharingModeComboBox.Margin = new Padding(5, 3, 5, 5);
        sharingModeComboBox.MaxDropDownItems = 10;
        sharingModeComboBox.Name = StringDecoder.GetString(-892138971);
        sharingModeComboBox.Size = new Size(257, 21);
        sharingModeComboBox.TabIndex = 8;
        sharingModeComboBox.TextBoxIcon = false;
        sharingModeComboBox.SelectedIndexChanged += new EventHandler(this.OnSharingModeChanged);
        sharingModeComboBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        interfaceImages.ColorDepth = ColorDepth.Depth8Bit;
        interfaceImages.ImageSize = new Size(16, 16);
        interfaceImages.TransparentColor = Color.Transparent;
        accessPointComboBox.AutoComplete = false;
        accessPointComboBox.BorderColor = Color.Black;
        accessPointComboBox.BorderStyle = IconComboBox.DrawingStyle.Simple;
        accessPointComboBox.Dock = DockStyle.Fill;
        accessPointComboBox.DrawMode = DrawMode.OwnerDrawVariable;
        accessPointComboBox.DropDownHeight = 282;
        accessPointComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        accessPointComboBox.FlatStyle = FlatStyle.Flat;
        accessPointComboBox.Font = new Font(StringDecoder.GetString(-892090570), 8.25f);
        accessPointComboBox.FormattingEnabled = true;
        accessPointComboBox.FullRowSelect = true;
        accessPointComboBox.GridLines = false;
        accessPointComboBox.HighlightStyle = IconComboBox.DrawingStyle.RaisedInner;
        accessPointComboBox.ImageList = interfaceImages;
        accessPointComboBox.IndentationSize = 16;
        accessPointComboBox.IntegralHeight = false;
        accessPointComboBox.Location = new Point(5, 19);
        accessPointComboBox.Margin = new Padding(5, 3, 5, 6);
        accessPointComboBox.MaxDropDownItems = 10;
        accessPointComboBox.Name = StringDecoder.GetString(-892138957);
        accessPointComboBox.Size = new Size(257, 21);
        accessPointComboBox.TabIndex = 6;
        accessPointComboBox.TextBoxIcon = false;
        accessPointComboBox.SelectedIndexChanged += new EventHandler(this.OnAccessPointChanged);
        accessPointComboBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        ssidHeaderPanel.AutoSize = true;
        ssidHeaderPanel.Controls.Add(ssidLabel);
        ssidHeaderPanel.Controls.Add(ssidErrorBox);
        ssidHeaderPanel.Controls.Add(ssidWarningBox);
        ssidHeaderPanel.Controls.Add(ssidErrorLabel);
        ssidHeaderPanel.Dock = DockStyle.Left;
        ssidHeaderPanel.Location = new Point(0, 3);
        ssidHeaderPanel.Margin = new Padding(0);
        ssidHeaderPanel.Name = StringDecoder.GetString(-892138813);
        ssidHeaderPanel.Size = new Size(150, 20);
        ssidHeaderPanel.TabIndex = 8;
        ssidLabel.AutoSize = true;
        ssidLabel.Dock = DockStyle.Left;
        ssidLabel.Font = new Font(StringDecoder.GetString(-892090570), 10f, FontStyle.Bold, GraphicsUnit.Point, byte.MinValue);
        ssidLabel.ForeColor = SystemColors.ControlText;
        ssidLabel.Location = new Point(3, 3);
        ssidLabel.Margin = new Padding(3, 3, 3, 1);
        ssidLabel.Name = StringDecoder.GetString(-892138796);
        ssidLabel.Size = new Size(106, 16);
        ssidLabel.TabIndex = 1;
        ssidLabel.Text = StringDecoder.GetString(-892138778);
        ssidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        ssidLabel.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        ssidErrorBox.Anchor = AnchorStyles.Left;
        ssidErrorBox.Image = CursorProvider.GetErrorImage();
        ssidErrorBox.Location = new Point(112, 2);
        ssidErrorBox.Margin = new Padding(0);
        ssidErrorBox.Name = StringDecoder.GetString(-892138765);
        ssidErrorBox.Size = new Size(16, 16);
        ssidErrorBox.TabIndex = 2;
        ssidErrorBox.TabStop = false;
        ssidErrorBox.Visible = false;
        ssidWarningBox.Anchor = AnchorStyles.Left;
        ssidWarningBox.Image = CursorProvider.GetWarningImage();
        ssidWarningBox.Location = new Point(128, 2);
        ssidWarningBox.Margin = new Padding(0);
        ssidWarningBox.Name = StringDecoder.GetString(-892138877);
        ssidWarningBox.Size = new Size(16, 16);
        ssidWarningBox.TabIndex = 3;
        ssidWarningBox.TabStop = false;
        ssidWarningBox.Visible = false;
        ssidErrorLabel.AutoSize = true;
        ssidErrorLabel.Dock = DockStyle.Left;
        ssidErrorLabel.Font = new Font(StringDecoder.GetString(-892090570), 12f, FontStyle.Regular, GraphicsUnit.Pixel, byte.MinValue);
        ssidErrorLabel.ForeColor = Color.Red;
        ssidErrorLabel.Location = new Point(147, 0);
        ssidErrorLabel.Name = StringDecoder.GetString(-892138861);
        ssidErrorLabel.Size = new Size(0, 20);
        ssidErrorLabel.TabIndex = 5;
        ssidErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        passwordHeaderPanel.AutoSize = true;
        passwordHeaderPanel.Controls.Add(passwordLabel);
        passwordHeaderPanel.Controls.Add(passwordErrorBox);
        passwordHeaderPanel.Controls.Add(passwordErrorLabel);
        passwordHeaderPanel.Dock = DockStyle.Left;
        passwordHeaderPanel.Location = new Point(0, 54);
        passwordHeaderPanel.Margin = new Padding(0);
        passwordHeaderPanel.Name = StringDecoder.GetString(-892138846);
        passwordHeaderPanel.Size = new Size(104, 20);
        passwordHeaderPanel.TabIndex = 9;
        passwordLabel.AutoSize = true;
        passwordLabel.Dock = DockStyle.Left;
        passwordLabel.Font = new Font(StringDecoder.GetString(-892090570), 10f, FontStyle.Bold);
        passwordLabel.ForeColor = SystemColors.ControlText;
        passwordLabel.Location = new Point(3, 3);
        passwordLabel.Margin = new Padding(3, 3, 3, 1);
        passwordLabel.Name = StringDecoder.GetString(-892138161);
        passwordLabel.Size = new Size(76, 16);
        passwordLabel.TabIndex = 3;
        passwordLabel.Text = StringDecoder.GetString(-892078102);
        passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        passwordLabel.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        passwordErrorBox.Anchor = AnchorStyles.Left;
        passwordErrorBox.Image = CursorProvider.GetErrorImage();
        passwordErrorBox.Location = new Point(82, 2);
        passwordErrorBox.Margin = new Padding(0);
        passwordErrorBox.Name = StringDecoder.GetString(-892138175);
        passwordErrorBox.Size = new Size(16, 16);
        passwordErrorBox.TabIndex = 4;
        passwordErrorBox.TabStop = false;
        passwordErrorBox.Visible = false;
        passwordErrorLabel.AutoSize = true;
        passwordErrorLabel.Dock = DockStyle.Left;
        passwordErrorLabel.Font = new Font(StringDecoder.GetString(-892090570), 12f, FontStyle.Regular, GraphicsUnit.Pixel, byte.MinValue);
        passwordErrorLabel.ForeColor = Color.Red;
        passwordErrorLabel.Location = new Point(101, 0);
        passwordErrorLabel.Name = StringDecoder.GetString(-892138131);
        passwordErrorLabel.Size = new Size(0, 20);
        passwordErrorLabel.TabIndex = 5;
        passwordErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        internetHeaderLayout.AutoSize = true;
        internetHeaderLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        internetHeaderLayout.ColumnCount = 3;
        internetHeaderLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        internetHeaderLayout.ColumnStyles.Add(new ColumnStyle());
        internetHeaderLayout.ColumnStyles.Add(new ColumnStyle());
        internetHeaderLayout.Controls.Add(internetLabel, 0, 0);
        internetHeaderLayout.Controls.Add(helpLinkLabel, 1, 0);
        internetHeaderLayout.Controls.Add(internetStatusPanel, 0, 1);
        internetHeaderLayout.Controls.Add(internetIconsPanel, 2, 0);
        internetHeaderLayout.Dock = DockStyle.Top;
        internetHeaderLayout.Location = new Point(0, 105);
        internetHeaderLayout.Margin = new Padding(0);
        internetHeaderLayout.Name = StringDecoder.GetString(-892138116);
        internetHeaderLayout.RowCount = 2;
        internetHeaderLayout.RowStyles.Add(new RowStyle());
        internetHeaderLayout.RowStyles.Add(new RowStyle());
        internetHeaderLayout.Size = new Size(287, 36);
        internetHeaderLayout.TabIndex = 10;
        internetLabel.AutoSize = true;
        internetLabel.Dock = DockStyle.Left;
        internetLabel.Font = new Font(StringDecoder.GetString(-892090570), 10f, FontStyle.Bold, GraphicsUnit.Point, byte.MinValue);
        internetLabel.ForeColor = SystemColors.ControlText;
        internetLabel.Location = new Point(3, 3);
        internetLabel.Margin = new Padding(3, 3, 3, 1);
        internetLabel.Name = StringDecoder.GetString(-892138232);
        internetLabel.Size = new Size(127, 16);
        internetLabel.TabIndex = 5;
        internetLabel.Text = StringDecoder.GetString(-892138217);
        internetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        internetLabel.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        helpLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        helpLinkLabel.AutoSize = true;
        helpLinkLabel.Location = new Point(213, 5);
        helpLinkLabel.Margin = new Padding(0, 3, 0, 2);
        helpLinkLabel.Name = StringDecoder.GetString(-892138177);
        helpLinkLabel.Size = new Size(69, 13);
        helpLinkLabel.TabIndex = 8;
        helpLinkLabel.TabStop = true;
        helpLinkLabel.Text = StringDecoder.GetString(-892138038);
        toolTip.SetToolTip(helpLinkLabel, StringDecoder.GetString(-892138025));
        helpLinkLabel.Click += new EventHandler(this.OnHelpLinkClick);
        internetStatusPanel.AutoSize = true;
        internetStatusPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        internetStatusPanel.Controls.Add(internetErrorBox);
        internetStatusPanel.Controls.Add(internetWarningBox);
        internetStatusPanel.Controls.Add(internetErrorLabel);
        internetStatusPanel.Location = new Point(5, 20);
        internetStatusPanel.Margin = new Padding(5, 0, 0, 0);
        internetStatusPanel.Name = StringDecoder.GetString(-892138101);
        internetStatusPanel.Size = new Size(38, 16);
        internetStatusPanel.TabIndex = 14;
        internetStatusPanel.WrapContents = false;
        internetErrorBox.Image = CursorProvider.GetErrorImage();
        internetErrorBox.Location = new Point(0, 0);
        internetErrorBox.Margin = new Padding(0);
        internetErrorBox.Name = StringDecoder.GetString(-892138088);
        internetErrorBox.Size = new Size(16, 16);
        internetErrorBox.TabIndex = 6;
        internetErrorBox.TabStop = false;
        internetErrorBox.Visible = false;
        internetWarningBox.Image = CursorProvider.GetWarningImage();
        internetWarningBox.Location = new Point(16, 0);
        internetWarningBox.Margin = new Padding(0);
        internetWarningBox.Name = StringDecoder.GetString(-892138075);
        internetWarningBox.Size = new Size(16, 16);
        internetWarningBox.TabIndex = 7;
        internetWarningBox.TabStop = false;
        internetWarningBox.Visible = false;
        internetErrorLabel.AutoSize = true;
        internetErrorLabel.Dock = DockStyle.Left;
        internetErrorLabel.Font = new Font(StringDecoder.GetString(-892090570), 12f, FontStyle.Regular, GraphicsUnit.Pixel, byte.MinValue);
        internetErrorLabel.ForeColor = Color.Red;
        internetErrorLabel.Location = new Point(35, 0);
        internetErrorLabel.Name = StringDecoder.GetString(-892138058);
        internetErrorLabel.Size = new Size(0, 16);
        internetErrorLabel.TabIndex = 5;
        internetErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        internetErrorLabel.Visible = false;
        internetIconsPanel.Anchor = AnchorStyles.Right;
        internetIconsPanel.AutoSize = true;
        internetIconsPanel.FlowDirection = FlowDirection.RightToLeft;
        internetIconsPanel.Location = new Point(283, 10);
        internetIconsPanel.Margin = new Padding(0, 0, 5, 0);
        internetIconsPanel.Name = StringDecoder.GetString(-892138427);
        internetIconsPanel.Size = new Size(0, 0);
        internetIconsPanel.TabIndex = 15;
        internetComboBox.AutoComplete = false;
        internetComboBox.BorderColor = Color.Black;
        internetComboBox.BorderStyle = IconComboBox.DrawingStyle.Simple;
        internetComboBox.Dock = DockStyle.Fill;
        internetComboBox.DrawMode = DrawMode.OwnerDrawVariable;
        internetComboBox.DropDownHeight = 294;
        internetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        internetComboBox.FlatStyle = FlatStyle.Flat;
        internetComboBox.Font = new Font(StringDecoder.GetString(-892090570), 8.25f);
        internetComboBox.FormattingEnabled = true;
        internetComboBox.FullRowSelect = true;
        internetComboBox.GridLines = false;
        internetComboBox.HighlightStyle = IconComboBox.DrawingStyle.RaisedInner;
        internetComboBox.ImageList = interfaceImages;
        internetComboBox.IndentationSize = 16;
        internetComboBox.IntegralHeight = false;
        internetComboBox.Location = new Point(5, 144);
        internetComboBox.Margin = new Padding(5, 3, 5, 7);
        internetComboBox.MaxDropDownItems = 10;
        internetComboBox.Name = StringDecoder.GetString(-892138389);
        internetComboBox.Size = new Size(277, 21);
        internetComboBox.TabIndex = 5;
        internetComboBox.TextBoxIcon = false;
        internetComboBox.SelectedIndexChanged += new EventHandler(this.OnInternetChanged);
        internetComboBox.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        internetSettingsButton.BackColor = SystemColors.ButtonFace;
        internetSettingsButton.Dock = DockStyle.Top;
        internetSettingsButton.Font = new Font(StringDecoder.GetString(-892090570), 8.25f, FontStyle.Regular, GraphicsUnit.Point, byte.MinValue);
        internetSettingsButton.ForeColor = Color.Black;
        internetSettingsButton.Location = new Point(3, 175);
        internetSettingsButton.Name = StringDecoder.GetString(-892138376);
        internetSettingsButton.Size = new Size(281, 23);
        internetSettingsButton.TabIndex = 12;
        internetSettingsButton.Text = StringDecoder.GetString(-892138550);
        internetSettingsButton.UseVisualStyleBackColor = false;
        internetSettingsButton.Click += new EventHandler(this.OnInternetSettingsClick);
        internetSettingsButton.MouseEnter += new EventHandler(this.OnMouseEnterControl);
        toolTip.IsBalloon = true;
        toolTip.ShowAlways = true;
        base.AutoScaleDimensions = new SizeF(6F, 13F);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(mainLayout);
        base.Name = StringDecoder.GetString(-892138465);
        base.Size = new Size(310, 414);
        base.Load += new EventHandler(this.OnPanelLoad);
        base.Paint += new PaintEventHandler(this.OnPanelPaint);
        mainLayout.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
        scrollPanel.ResumeLayout(false);
        scrollPanel.PerformLayout();
        settingsLayout.ResumeLayout(false);
        settingsLayout.PerformLayout();
        advancedBox.Panel1.ResumeLayout(false);
        advancedBox.Panel2.ResumeLayout(false);
        advancedBox.Panel2.PerformLayout();
        advancedLayout.ResumeLayout(false);
        advancedLayout.PerformLayout();
        sharingLayout.ResumeLayout(false);
        sharingLayout.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)sharingInfoButton).EndInit();
        ((System.ComponentModel.ISupportInitialize)sharingHelpButton).EndInit();
        sharingModeHeaderPanel.ResumeLayout(false);
        sharingModeHeaderPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)sharingModeErrorBox).EndInit();
        accessPointHeaderPanel.ResumeLayout(false);
        accessPointHeaderPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)accessPointErrorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)accessPointWarningBox).EndInit();
        ssidHeaderPanel.ResumeLayout(false);
        ssidHeaderPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)ssidErrorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)ssidWarningBox).EndInit();
        passwordHeaderPanel.ResumeLayout(false);
        passwordHeaderPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)passwordErrorBox).EndInit();
        internetHeaderLayout.ResumeLayout(false);
        internetHeaderLayout.PerformLayout();
        internetStatusPanel.ResumeLayout(false);
        internetStatusPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)internetErrorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)internetWarningBox).EndInit();
        ResumeLayout(false);
    }
    /// <summary>
    /// Runs all five validators so every field's labels are refreshed. Returns true only if none
    /// failed. Non-empty messages are joined in reason, each followed by the same separator.
    /// </summary>
    private bool ValidateAll(out string reason)
    {
        bool failed = false;
        reason = string.Empty;
        // Holds one validator's message at a time. It is copied into reason when non-empty.
        string text = string.Empty;
        // The validators only ever set failed to true and never reset it. After all five calls it
        // is true if any one of them failed.
        this.ValidateSsidInput(ref failed, ref text);
        if (!text.Equals(string.Empty))
        {
            // Example: if the SSID fails with message A and the password with message B, reason
            // becomes A, separator, B, separator, and the method returns false.
            reason = reason + text + StringDecoder.GetString(-892081362);
        }
        // Every validator writes whatever inreason holds into its own error box and tooltip, even
        // when its field passes. The text must therefore be cleared before each call, or one
        // field's message would appear on the next field.
        text = string.Empty;
        this.ValidatePasswordInput(ref failed, ref text);
        if (!text.Equals(string.Empty))
        {
            reason = reason + text + StringDecoder.GetString(-892081362);
        }
        text = string.Empty;
        this.ValidateAccessPoint(ref failed, ref text);
        if (!text.Equals(string.Empty))
        {
            reason = reason + text + StringDecoder.GetString(-892081362);
        }
        text = string.Empty;
        this.ValidateSharingMode(ref failed, ref text);
        if (!text.Equals(string.Empty))
        {
            reason = reason + text + StringDecoder.GetString(-892081362);
        }
        text = string.Empty;
        this.ValidateInternet(ref failed, ref text);
        if (!text.Equals(string.Empty))
        {
            reason = reason + text + StringDecoder.GetString(-892081362);
        }
        return !failed;
    }
    /// <summary>
    /// Checks the internet source and updates its error label, error box and warning box. Checks
    /// run in order, and the first exception stops the rest. Also sets internetReachable for
    /// ConfirmAndToggleHotspot. inerror is only ever set, never cleared.
    /// </summary>
    private void ValidateInternet(ref bool inerror, ref string inreason)
    {
        // str becomes the short text on internetErrorLabel. The exception message becomes
        // inreason, which goes into the tooltip and the error icon.
        string str = string.Empty;
        Color color = SystemColors.WindowText;
        try
        {
            // Checked first. With no interfaces, nothing else is examined and the field fails.
            if (noInterfacesAvailable)
            {
                str = ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892138453);
                // The long message is joined from several StringDecoder parts and line breaks. str
                // holds the shorter label text.
                throw new Exception(ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892138445) + Environment.NewLine + StringDecoder.GetString(-892138263) + Environment.NewLine + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892138347) + Environment.NewLine + StringDecoder.GetString(-892137652) + Environment.NewLine + StringDecoder.GetString(-892137609) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892109342));
            }
            if (internetComboBox.SelectedItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892137699));
            }
            ImagedComboBoxItem imagedComboBoxItem = internetComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892137673));
            }
            // The automatic entry requires edition 2.
            if (this.IsAutoInternetItem(imagedComboBoxItem.Text.ToString()) && !LicenseManager.GetInstance().IsEditionAllowed(2))
            {
                // Same short label text as the cellular licence check below, with a different long
                // text.
                str = StringDecoder.GetString(-892137494);
                throw new Exception(StringDecoder.GetString(-892137485) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892137555));
            }
            // A null Tag means a fixed entry. No adapter checks apply, and the warning box is
            // cleared in the else branch.
            if (imagedComboBoxItem.Tag != null)
            {
                if (!(imagedComboBoxItem.Tag is InterfaceData))
                {
                    throw new Exception(StringDecoder.GetString(-892137673));
                }
                InterfaceData iData = (InterfaceData)imagedComboBoxItem.Tag;
                // Cellular adapters require edition 3, the same rule that PopulateInternetList and
                // OnHelpLinkClick use to mark them.
                if (iData.Type == InterfaceType.WAN && !LicenseManager.GetInstance().IsEditionAllowed(3))
                {
                    str = StringDecoder.GetString(-892137494);
                    throw new Exception(StringDecoder.GetString(-892137543) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892137886));
                }
                // This is only a warning: str is set but nothing is thrown, so validation passes.
                // internetReachable changes only for real adapters; the fixed entries leave the
                // previous value in place.
                if (!iData.hasInternet && iData.WarnNoInternet)
                {
                    internetReachable = false;
                    string urlModifier = ThemeProvider.GetTheme().URLModifier;
                    // The help link is built from Props.webSub, Props.baseUrl and a page part.
                    // URLModifier is added with its own separator only when it is set.
                    string url = StringDecoder.GetString(-892091961) + Props.webSub + StringDecoder.GetString(-892091943) + Props.baseUrl + StringDecoder.GetString(-892137865) + (String.IsNullOrEmpty(urlModifier) ? string.Empty : StringDecoder.GetString(-892092020) + urlModifier);
                    // The warning icon's text includes the adapter name, and the icon carries the
                    // help link.
                    internetWarningBox.SetError(StringDecoder.GetString(-892137953) + iData.Name, url);
                    str = StringDecoder.GetString(-892137945);
                    color = SystemColors.WindowText;
                }
                else
                {
                    internetReachable = true;
                    // A reachable adapter still gets a warning when it is wireless.
                    if (InterfaceHelpers.IsWireless(iData.Guid, ClientManager.GetInstance().LastStatus.interfaceList))
                    {
                        string urlModifier = ThemeProvider.GetTheme().URLModifier;
                        string url = StringDecoder.GetString(-892091961) + Props.webSub + StringDecoder.GetString(-892091943) + Props.baseUrl + StringDecoder.GetString(-892137779) + (String.IsNullOrEmpty(urlModifier) ? string.Empty : StringDecoder.GetString(-892092020) + urlModifier);
                        internetWarningBox.SetError(StringDecoder.GetString(-892137773), url);
                        str = StringDecoder.GetString(-892137795);
                        color = SystemColors.WindowText;
                    }
                    else
                    {
                        // A reachable wired adapter has no warning, so the icon is cleared.
                        internetWarningBox.SetError(null);
                    }
                }
                if (sharingModeComboBox.SelectedItem != null && sharingModeComboBox.SelectedItem.Tag is SharingMode)
                {
                    SharingMode sharingMode = (SharingMode)sharingModeComboBox.SelectedItem.Tag;
                    // In ad hoc and wired modes the internet adapter and the hotspot adapter must
                    // differ. Access point mode is not checked here.
                    if (sharingMode.mode == SharingType.ADHOC || sharingMode.mode == SharingType.ETHER)
                    {
                        if (accessPointComboBox.SelectedItem != null && accessPointComboBox.SelectedItem.Tag is InterfaceData)
                        {
                            InterfaceData apData = (InterfaceData)accessPointComboBox.SelectedItem.Tag;
                            if (apData != null && Comparators.CompareGuidStrings(apData.Guid, iData.Guid))
                            {
                                str = StringDecoder.GetString(-892137148);
                                // The message names the mode through GetModeName, followed by a
                                // fixed text.
                                throw new Exception(InterfaceHelpers.GetModeName(sharingMode.mode) + StringDecoder.GetString(-892137120));
                            }
                        }
                    }
                }
                // All failing plugin settings are collected into one message before a single
                // throw.
                if (iData.upstreamSettings.Length > 0)
                {
                    string message = internetLabel.Text + StringDecoder.GetString(-892137163);
                    bool invalid = false;
                    foreach (PluginSettingCollection pluginSettingCollection in iData.upstreamSettings)
                    {
                        foreach (string current in pluginSettingCollection.settings.Keys)
                        {
                            PluginSetting pluginSetting = pluginSettingCollection.settings[current];
                            if (pluginSetting != null && pluginSetting.Validation != null)
                            {
                                // IsValid returns null for a valid value and an error text
                                // otherwise.
                                string validationError = pluginSetting.Validation.IsValid(pluginSetting.Value);
                                if (validationError != null)
                                {
                                    invalid = true;
                                    str = StringDecoder.GetString(-892137006);
                                    // Each failure adds the setting's name and its error. Two bad
                                    // settings give the label text followed by two name-and-error
                                    // parts.
                                    message = message + StringDecoder.GetString(-892136974) + pluginSetting.Name + StringDecoder.GetString(-892137087) + validationError;
                                }
                            }
                        }
                    }
                    if (invalid)
                    {
                        throw new Exception(message);
                    }
                }
            }
            else
            {
                internetWarningBox.SetError(null);
            }
        }
        catch (Exception ex)
        {
            // The exception message becomes the caller's reason, and red marks the short label as
            // an error.
            inreason = ex.Message;
            color = Color.Red;
            // On error the warning icon is cleared, so only the error icon remains.
            internetWarningBox.SetError(null);
            inerror = true;
        }
        // Text and colour are set on every path. An empty str hides the label just below.
        internetErrorLabel.Text = str;
        internetErrorLabel.ForeColor = color;
        if (str == string.Empty)
        {
            internetErrorLabel.Visible = false;
        }
        else
        {
            internetErrorLabel.Visible = true;
        }
        // On success inreason is whatever the caller passed, normally empty, so the tooltip and
        // the error icon are cleared.
        toolTip.SetToolTip(internetErrorLabel, inreason);
        internetErrorBox.SetError(inreason);
    }
    /// <summary>
    /// Checks that a SharingMode is selected and that wired sharing is licensed. Unlike
    /// ValidateInternet, it does not change the label's visibility.
    /// </summary>
    private void ValidateSharingMode(ref bool inerror, ref string inreason)
    {
        string str = string.Empty;
        Color color = SystemColors.WindowText;
        try
        {
            // This return sits inside the try, so the label updates after the catch are skipped.
            // The labels keep their previous text while the box is disabled or empty.
            if (!sharingModeComboBox.Enabled)
            {
                return;
            }
            // A list with no modes counts as valid. It is not reported as an error.
            if (sharingModeComboBox.Items.Count < 1)
            {
                return;
            }
            if (sharingModeComboBox.SelectedItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892137070));
            }
            ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892137029));
            }
            if (!(imagedComboBoxItem.Tag is SharingMode))
            {
                throw new Exception(StringDecoder.GetString(-892137070));
            }
            SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
            // Wired sharing requires edition 9.
            if (sharingMode.mode == SharingType.ETHER && !LicenseManager.GetInstance().IsEditionAllowed(9))
            {
                str = StringDecoder.GetString(-892137494);
                throw new Exception(StringDecoder.GetString(-892137404) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892137886));
            }
        }
        catch (Exception ex)
        {
            color = Color.Red;
            inreason = ex.Message;
            inerror = true;
        }
        // The error icon and tooltip are set from inreason. On success that is whatever the caller
        // passed.
        sharingModeErrorBox.SetError(inreason);
        toolTip.SetToolTip(sharingModeErrorLabel, inreason);
        sharingModeErrorLabel.Text = str;
        sharingModeErrorLabel.ForeColor = color;
    }
    /// <summary>
    /// Checks the hotspot adapter. A connected or connecting wireless adapter and an invalid plugin
    /// setting are errors. A missing access point mode on Windows 7 or later, and a high channel,
    /// are warnings only.
    /// </summary>
    private void ValidateAccessPoint(ref bool inerror, ref string inreason)
    {
        string str = string.Empty;
        Color color = SystemColors.WindowText;
        try
        {
            // As in ValidateSharingMode, returning here skips the label updates, so earlier
            // messages stay on screen.
            if (!accessPointComboBox.Enabled)
            {
                return;
            }
            // With no selection, the label and the reason get the same text.
            if (accessPointComboBox.SelectedItem == null)
            {
                str = StringDecoder.GetString(-892137354);
                throw new Exception(StringDecoder.GetString(-892137354));
            }
            ImagedComboBoxItem imagedComboBoxItem = accessPointComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                str = StringDecoder.GetString(-892137443);
                throw new Exception(StringDecoder.GetString(-892137436));
            }
            // OnHotspotStateChanged can re-enable the box while the null-Tag placeholder is shown,
            // and this check then reports it.
            if (imagedComboBoxItem.Tag == null)
            {
                str = StringDecoder.GetString(-892137443);
                throw new Exception(StringDecoder.GetString(-892137436));
            }
            if (!(imagedComboBoxItem.Tag is InterfaceData))
            {
                str = StringDecoder.GetString(-892137354);
                throw new Exception(StringDecoder.GetString(-892137354));
            }
            InterfaceData iData = (InterfaceData)imagedComboBoxItem.Tag;
            bool supportsAccessPoint = false;
            // The loop does not break, so it scans every mode, although one AP mode is enough.
            foreach (SharingMode sharingMode in iData.SupportedModes)
            {
                if (sharingMode.mode == SharingType.AP)
                {
                    supportsAccessPoint = true;
                }
            }
            // Warning only: nothing is thrown and validation passes.
            if (iData.Type == InterfaceType.WIFI && !supportsAccessPoint && OS.IsAtLeastWin7())
            {
                string urlModifier = ThemeProvider.GetTheme().URLModifier;
                string url = StringDecoder.GetString(-892091961) + Props.webSub + StringDecoder.GetString(-892091943) + Props.baseUrl + StringDecoder.GetString(-892137249) + (String.IsNullOrEmpty(urlModifier) ? string.Empty : StringDecoder.GetString(-892092020) + urlModifier);
                accessPointWarningBox.SetError(StringDecoder.GetString(-892137245), url);
                color = SystemColors.WindowText;
                str = StringDecoder.GetString(-892137336);
            }
            // A wireless adapter that is connected or connecting is an error. Other adapter types
            // may be connected.
            if (iData.State == InterfaceState.Connected || iData.State == InterfaceState.Connecting)
            {
                if (iData.Type == InterfaceType.WIFI)
                {
                    str = StringDecoder.GetString(-892137327);
                    throw new Exception(StringDecoder.GetString(-892137284));
                }
            }
            if (iData.Type == InterfaceType.WIFI)
            {
                // ExtraData is cast with as, so a missing value or a different type skips the
                // channel check.
                WirelessInterfaceInformation wirelessInterfaceInformation = iData.ExtraData as WirelessInterfaceInformation;
                if (wirelessInterfaceInformation != null)
                {
                    // Channel numbers above 30 lie outside the 2.4 GHz channels (1–14). This only
                    // warns.
                    if (wirelessInterfaceInformation.Channel > 30)
                    {
                        string urlModifier = ThemeProvider.GetTheme().URLModifier;
                        string url = StringDecoder.GetString(-892091961) + Props.webSub + StringDecoder.GetString(-892091943) + Props.baseUrl + StringDecoder.GetString(-892136701) + (String.IsNullOrEmpty(urlModifier) ? string.Empty : StringDecoder.GetString(-892092020) + urlModifier);
                        accessPointWarningBox.SetError(StringDecoder.GetString(-892136687), url);
                        color = SystemColors.WindowText;
                        str = StringDecoder.GetString(-892136489);
                    }
                }
            }
            // Same collect-then-throw pattern as the upstream check in ValidateInternet, applied
            // to downstreamSettings.
            if (iData.downstreamSettings.Length > 0)
            {
                string message = accessPointLabel.Text + StringDecoder.GetString(-892137163);
                bool invalid = false;
                foreach (PluginSettingCollection pluginSettingCollection in iData.downstreamSettings)
                {
                    foreach (string current in pluginSettingCollection.settings.Keys)
                    {
                        PluginSetting pluginSetting = pluginSettingCollection.settings[current];
                        if (pluginSetting != null && pluginSetting.Validation != null)
                        {
                            string validationError = pluginSetting.Validation.IsValid(pluginSetting.Value);
                            if (validationError != null)
                            {
                                invalid = true;
                                // Each later finding overwrites str, so the short label shows the
                                // last one. The warning box keeps whatever an earlier step set.
                                str = StringDecoder.GetString(-892137006);
                                message = message + StringDecoder.GetString(-892136974) + pluginSetting.Name + StringDecoder.GetString(-892136473) + validationError;
                            }
                        }
                    }
                }
                if (invalid)
                {
                    throw new Exception(message);
                }
            }
        }
        catch (Exception ex)
        {
            inreason = ex.Message;
            color = Color.Red;
            inerror = true;
        }
        // A warning such as the channel notice leaves str set and the colour normal, so the label
        // shows black text.
        accessPointErrorLabel.Text = str;
        accessPointErrorLabel.ForeColor = color;
        // The warning box is cleared only when no short message was set.
        if (string.IsNullOrEmpty(str))
        {
            accessPointWarningBox.SetError(null);
        }
        // Set from inreason, as in the other validators. On success it is normally empty and the
        // icon clears.
        accessPointErrorBox.SetError(inreason);
        toolTip.SetToolTip(accessPointErrorLabel, inreason);
    }
    /// <summary>
    /// Password rules depend on the selected encryption. No rule applies with encryption NONE or
    /// with an empty mode list. The box's enabled state is not consulted.
    /// </summary>
    private void ValidatePasswordInput(ref bool inerror, ref string inreason)
    {
        string str = string.Empty;
        Color color = SystemColors.WindowText;
        try
        {
            string text = passwordTextBox.Text;
            if (sharingModeComboBox.Items.Count >= 1)
            {
                if (sharingModeComboBox.SelectedItem == null)
                {
                    throw new Exception(StringDecoder.GetString(-892136457));
                }
                ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
                if (imagedComboBoxItem == null)
                {
                    throw new Exception(StringDecoder.GetString(-892136457));
                }
                if (!(imagedComboBoxItem.Tag is SharingMode))
                {
                    throw new Exception(StringDecoder.GetString(-892137070));
                }
                SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
                // WPA2 rules: the password must not be empty, must have 8 to 63 characters, and
                // may contain only printable ASCII.
                if (sharingMode.enc == EncryptionMethod.WPA2)
                {
                    // An empty password gets its own message before the length check.
                    if (text.Length == 0)
                    {
                        str = StringDecoder.GetString(-892136552);
                        throw new Exception(StringDecoder.GetString(-892136519));
                    }
                    // A WPA passphrase must have 8 to 63 printable ASCII characters (32–126). The
                    // upper bound matches passwordTextBox.MaxLength of 63. Example: "abc12345"
                    // passes at exactly 8.
                    if (text.Length < 8)
                    {
                        str = StringDecoder.GetString(-892136853);
                        throw new Exception(StringDecoder.GetString(-892136945));
                    }
                    // Typing cannot go past MaxLength 63, but text set from code, as
                    // SelectSettings does, is not limited by MaxLength, so this check still
                    // matters.
                    if (text.Length > 63)
                    {
                        str = StringDecoder.GetString(-892136901);
                        throw new Exception(StringDecoder.GetString(-892136765));
                    }
                    foreach (char c in text.ToCharArray())
                    {
                        // Example: a tab (9) or 'é' (233) fails, and the label shows that
                        // character.
                        if (c < Convert.ToChar(32) || c > Convert.ToChar(126))
                        {
                            str = StringDecoder.GetString(-892136716) + c + StringDecoder.GetString(-892136806);
                            throw new Exception(StringDecoder.GetString(-892136814) + c + StringDecoder.GetString(-892136806));
                        }
                    }
                }
                else if (sharingMode.enc == EncryptionMethod.WEP)
                {
                    // An empty WEP key is reported before the hex and length checks.
                    if (text.Length == 0)
                    {
                        str = StringDecoder.GetString(-892136123);
                        throw new Exception(StringDecoder.GetString(-892136083));
                    }
                    // WEP keys may contain only 0–9, A–F and a–f. This is checked before the
                    // length, so a non-hex key reports the character error first.
                    foreach (char c in text.ToCharArray())
                    {
                        // The accepted ranges 48–57, 65–70 and 97–102 are the ASCII codes of 0–9,
                        // A–F and a–f.
                        if ((c < Convert.ToChar(48) || c > Convert.ToChar(57)) && (c < Convert.ToChar(65) || c > Convert.ToChar(70)) && (c < Convert.ToChar(97) || c > Convert.ToChar(102)))
                        {
                            str = StringDecoder.GetString(-892136170);
                            throw new Exception(StringDecoder.GetString(-892136144));
                        }
                    }
                    // Example: "ABCD" has 4 hex digits and fails here with the short-key text.
                    if (text.Length < 5)
                    {
                        str = StringDecoder.GetString(-892135952);
                        throw new Exception(StringDecoder.GetString(-892136083));
                    }
                    // Only lengths 5, 10 and 26 are accepted. Example: a 12-digit key fails, and
                    // the label shows the 12.
                    if (text.Length != 5 && text.Length != 10 && text.Length != 26)
                    {
                        str = StringDecoder.GetString(-892136041) + text.Length;
                        throw new Exception(StringDecoder.GetString(-892136083));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            inreason = ex.Message;
            color = Color.Red;
            inerror = true;
        }
        // The label, tooltip and icon are written on every path. With encryption NONE they are
        // cleared.
        passwordErrorLabel.Text = str;
        passwordErrorLabel.ForeColor = color;
        toolTip.SetToolTip(passwordErrorLabel, inreason);
        passwordErrorBox.SetError(inreason);
    }
    /// <summary>
    /// SSID rules. With the box disabled, the checks are skipped and the labels are cleared. In
    /// Wired mode the method returns inside the try, so the labels keep their previous text.
    /// </summary>
    private void ValidateSsidInput(ref bool inerror, ref string inreason)
    {
        string str = string.Empty;
        Color color = SystemColors.WindowText;
        try
        {
            if (ssidTextBox.Enabled)
            {
                string text = ssidTextBox.Text;
                SharingMode sharingMode = null;
                SharingMode runningMode = null;
                // With no mode selected, sharingMode stays null. The wired skip and the ad hoc
                // rule are then both off, and only the text rules apply.
                if (sharingModeComboBox.Items.Count >= 1 && sharingModeComboBox.SelectedItem != null)
                {
                    ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
                    if (imagedComboBoxItem != null && imagedComboBoxItem.Tag is SharingMode)
                    {
                        sharingMode = (SharingMode)imagedComboBoxItem.Tag;
                    }
                }
                // The mode of the settings last applied or loaded, used by the ad hoc rule below.
                runningMode = hotspotSettings.currentAPMode;
                if (sharingMode != null && sharingMode.mode == SharingType.ETHER)
                {
                    return;
                }
                // The SSID must have 1 to 32 printable ASCII characters (32–126). The characters
                // are checked before the length, so an over-long text with a bad character reports
                // the character.
                if (text.Length < 1)
                {
                    str = StringDecoder.GetString(-892136012);
                    throw new Exception(StringDecoder.GetString(-892136356));
                }
                foreach (char c in text.ToCharArray())
                {
                    // Example: "Café" fails at 'é' (233), and the label shows that character.
                    if (c < Convert.ToChar(32) || c > Convert.ToChar(126))
                    {
                        str = StringDecoder.GetString(-892136716) + c + StringDecoder.GetString(-892136806);
                        throw new Exception(StringDecoder.GetString(-892136426) + c + StringDecoder.GetString(-892136806));
                    }
                }
                // Example: 33 printable characters set from code pass the character loop and fail
                // here.
                if (text.Length > 32)
                {
                    str = StringDecoder.GetString(-892136249);
                    throw new Exception(StringDecoder.GetString(-892136214));
                }
                // Applies when both the selected mode and the running mode are ad hoc. Keeping the
                // same SSID is refused when the encryption changes, or when the encryption stays
                // the same but the password changes.
                if (sharingMode != null && runningMode != null && sharingMode.mode == SharingType.ADHOC && runningMode.mode == SharingType.ADHOC)
                {
                    if (sharingMode.enc != runningMode.enc)
                    {
                        // Example: a running ad hoc network without encryption and a selected ad
                        // hoc WPA2 mode keep the same SSID. This is refused until the SSID
                        // changes.
                        if (text.Equals(hotspotSettings.ssid))
                        {
                            str = StringDecoder.GetString(-892136291);
                            throw new Exception(StringDecoder.GetString(-892136288));
                        }
                    }
                    else if (!passwordTextBox.Text.Equals(hotspotSettings.password) && text.Equals(hotspotSettings.ssid))
                    {
                        str = StringDecoder.GetString(-892136291);
                        throw new Exception(StringDecoder.GetString(-892135564));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            inreason = ex.Message;
            color = Color.Red;
            inerror = true;
        }
        // Written on every path. A disabled box reaches here with str empty, which clears the
        // labels.
        ssidErrorLabel.Text = str;
        ssidErrorLabel.ForeColor = color;
        toolTip.SetToolTip(ssidErrorLabel, inreason);
        ssidErrorBox.SetError(inreason);
    }
    /// <summary>
    /// Revalidates the internet source, then checks pending changes. An exception from either is
    /// shown with code 3473932291 and followed by RefreshStatus.
    /// </summary>
    private void RefreshInternet()
    {
        try
        {
            bool hasError = true;
            string inreason = string.Empty;
            this.ValidateInternet(ref hasError, ref inreason);
            if (!hasError)
            {
                internetLabel.Visible = true;
                internetComboBox.Visible = true;
            }
            // Runs after validation, so the pending check sees the same selection that was just
            // validated.
            this.UpdatePendingState();
        }
        catch (Exception e)
        {
            Errors errorObj = new Errors();
            errorObj.errorText = StringDecoder.GetString(-892135478);
            errorObj.errorCode = 3473932291u;
            Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, e);
            ClientManager.GetInstance().RefreshStatus();
            Console.WriteLine(StringDecoder.GetString(-892135425));
        }
    }
    private void RefreshSharingMode()
    {
        try
        {
            bool hasError = true;
            string inreason = string.Empty;
            this.ValidateSharingMode(ref hasError, ref inreason);
            if (!hasError)
            {
                sharingModeLabel.Visible = true;
                sharingModeComboBox.Visible = true;
            }
            // Cleared so that a sharing mode message is not written into the SSID error icon by
            // the next call.
            inreason = String.Empty;
            this.ValidateSsidInput(ref hasError, ref inreason);
            // The tooltips follow the selected mode: the password text by encryption, the SSID
            // text by mode type.
            this.UpdatePasswordToolTips();
            this.UpdateSsidToolTips();
            this.UpdatePendingState();
        }
        catch (Exception e)
        {
            Errors errorObj = new Errors();
            errorObj.errorText = StringDecoder.GetString(-892135544);
            errorObj.errorCode = 3473932292u;
            Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, e);
            ClientManager.GetInstance().RefreshStatus();
            Console.WriteLine(StringDecoder.GetString(-892135511));
        }
    }
    private void RefreshPassword()
    {
        try
        {
            bool hasError = true;
            string inreason = string.Empty;
            ValidatePasswordInput(ref hasError, ref inreason);
            // Cleared for the same reason as in ValidateAll. ValidateSsidInput always writes
            // inreason into the SSID error box, so the password message would otherwise show
            // there.
            inreason = String.Empty;
            ValidateSsidInput(ref hasError, ref inreason);
            UpdatePendingState();
        }
        catch (Exception e)
        {
            Errors errorObj = new Errors();
            errorObj.errorText = StringDecoder.GetString(-892135502);
            errorObj.errorCode = 3473932289u;
            Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, e);
            ClientManager.GetInstance().RefreshStatus();
            Console.WriteLine(StringDecoder.GetString(-892135845));
        }
    }
    /// <summary>
    /// Revalidates the hotspot adapter, checks pending changes and rebuilds the sharing modes. A
    /// throw is shown with code 3473932290.
    /// </summary>
    private void RefreshAccessPoint()
    {
        try
        {
            bool hasError = true;
            string errMsg = string.Empty;
            ValidateAccessPoint(ref hasError, ref errMsg);
            if (!hasError)
            {
                accessPointLabel.Visible = true;
                accessPointComboBox.Visible = true;
            }
            // Runs before the modes are rebuilt, so it compares against the old mode selection. If
            // the rebuild changes the index, OnSharingModeChanged runs the check again.
            UpdatePendingState();
            // Sharing modes depend on the adapter, so they are rebuilt after every adapter change.
            PopulateSharingModes();
        }
        catch (Exception e)
        {
            Errors errorObj = new Errors();
            errorObj.errorText = StringDecoder.GetString(-892135836);
            errorObj.errorCode = 3473932290u;
            Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, e);
            ClientManager.GetInstance().RefreshStatus();
            Console.WriteLine(StringDecoder.GetString(-892135934));
        }
    }
    /// <summary>
    /// Revalidates the SSID and checks pending changes. A throw is shown with code 3473932293.
    /// </summary>
    private void RefreshSsid()
    {
        try
        {
            bool hasError = true;
            string errMsg = string.Empty;
            ValidateSsidInput(ref hasError, ref errMsg);
            UpdatePendingState();
        }
        catch (Exception e)
        {
            Errors errorObj = new Errors();
            errorObj.errorText = StringDecoder.GetString(-892135893);
            errorObj.errorCode = 3473932293u;
            Exceptions.ShowErrorForException(errorObj, StringDecoder.GetString(-892091647), log, e);
            ClientManager.GetInstance().RefreshStatus();
            Console.WriteLine(StringDecoder.GetString(-892135886));
        }
    }
    /// <summary>
    /// Reconciles internetComboBox with list instead of rebuilding it. Stale adapters are removed,
    /// known ones get fresh data, new ones are added, and the saved internetGuid is selected again.
    /// Keeping the existing items preserves the current selection.
    /// </summary>
    private void PopulateInternetList(string guid, InterfaceData[] list)
    {
        bool hasCellular = false;
        List<string> cellularNames = new List<string>();
        internetComboBox.SuspendLayout();
        // With no adapters, the list falls back to the two fixed entries and selects the automatic
        // one at index 1.
        if (list == null || list.Length < 1)
        {
            // Clear removes any adapters as well as the old fixed entries, and both fixed entries
            // are then added back.
            internetComboBox.Items.Clear();
            ImagedComboBoxItem imagedComboBoxItem = new ImagedComboBoxItem();
            imagedComboBoxItem.Text = StringDecoder.GetString(-892096176);
            imagedComboBoxItem.Tag = null;
            internetComboBox.Items.Add(imagedComboBoxItem);
            imagedComboBoxItem = new ImagedComboBoxItem();
            imagedComboBoxItem.Text = this.GetAutoInternetItemText();
            imagedComboBoxItem.Tag = null;
            internetComboBox.Items.Add(imagedComboBoxItem);
            internetComboBox.SelectedIndex = 1;
        }
        else
        {
            // The items are copied out first so that nothing is removed from the combo box while
            // its collection is being enumerated.
            ImagedComboBoxItem[] itemsCopy = new ImagedComboBoxItem[internetComboBox.Items.Count];
            int i = 0;
            foreach (ImagedComboBoxItem item in internetComboBox.Items)
            {
                itemsCopy[i] = item;
                i++;
            }
            foreach (ImagedComboBoxItem existing in itemsCopy)
            {
                bool keep = false;
                try
                {
                    // The two fixed entries, no sharing and automatic, have a null Tag and are
                    // always kept.
                    if (existing.Tag == null)
                    {
                        keep = true;
                    }
                    else
                    {
                        // A Tag that is not an InterfaceData throws on the cast. The catch leaves
                        // keep false, and the item is removed.
                        InterfaceData interfaceData = (InterfaceData)existing.Tag;
                        foreach (InterfaceData interfaceData2 in list)
                        {
                            if (Comparators.CompareGuidStrings(interfaceData.Guid, interfaceData2.Guid))
                            {
                                keep = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (!keep)
                {
                    internetComboBox.Items.Remove(existing);
                }
            }
            // Used only to measure adapter names for the drop-down width. It is disposed after the
            // loop.
            Graphics graphics = internetComboBox.CreateGraphics();
            // Starts at the box's own width, so the drop-down is never narrower than the box.
            float maxWidth = internetComboBox.Width;
            foreach (InterfaceData data in list)
            {
                if (data != null)
                {
                    // Cellular adapters are collected for the notice at the end, whether they are
                    // new or already listed.
                    if (data.Type == InterfaceType.WAN)
                    {
                        hasCellular = true;
                        cellularNames.Add(data.Name);
                    }
                    bool present = false;
                    foreach (ImagedComboBoxItem existing in internetComboBox.Items)
                    {
                        // The fixed entries are skipped here. Only adapter items are matched by
                        // GUID.
                        if (existing.Tag != null)
                        {
                            InterfaceData existingData = (InterfaceData)existing.Tag;
                            if (Comparators.CompareGuidStrings(existingData.Guid, data.Guid))
                            {
                                // Replacing the Tag keeps the item and its selection but brings in
                                // the adapter's fresh state. No selection change happens, so the
                                // selected item is validated again by hand.
                                existing.Tag = data;
                                present = true;
                                if (internetComboBox.SelectedItem == existing)
                                {
                                    bool error = false;
                                    string reason = string.Empty;
                                    this.ValidateInternet(ref error, ref reason);
                                }
                                break;
                            }
                        }
                    }
                    if (!present)
                    {
                        try
                        {
                            ImagedComboBoxItem newItem = new ImagedComboBoxItem();
                            newItem.Text = data.Name;
                            // Without edition 3, a suffix is added to the item's text. Matching
                            // goes by GUID, so the suffix does not affect reselection.
                            if (data.Type == InterfaceType.WAN && !LicenseManager.GetInstance().IsEditionAllowed(3))
                            {
                                newItem.Text = newItem.Text + StringDecoder.GetString(-892135717);
                            }
                            newItem.Icon = this.GetInterfaceIcon(data.Type);
                            newItem.Tag = data;
                            Console.WriteLine(StringDecoder.GetString(-892135706) + newItem.Text.ToString());
                            internetComboBox.Items.Add(newItem);
                            // Only new items are measured. Example: in a 277-pixel box, a new name
                            // measuring 320 pixels raises the drop-down width to 320.
                            float width = graphics.MeasureString(data.Name, internetComboBox.Font).Width;
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(MethodBase.GetCurrentMethod().Name);
                            Console.WriteLine(ex.ToString());
                        }
                    }
                }
            }
            graphics.Dispose();
            int index = 0;
            // Selects the saved source again: a fixed entry by its marker and text, an adapter by
            // its GUID.
            foreach (ImagedComboBoxItem item in internetComboBox.Items)
            {
                if (item.Tag == null)
                {
                    if ((hotspotSettings.internetGuid == StringDecoder.GetString(-892108657) && item.Text.ToString() == StringDecoder.GetString(-892096176)) || (hotspotSettings.internetGuid == StringDecoder.GetString(-892108668) && this.IsAutoInternetItem(item.Text.ToString())))
                    {
                        if (internetComboBox.SelectedIndex != index)
                        {
                            internetComboBox.SelectedIndex = index;
                        }
                        break;
                    }
                }
                else
                {
                    InterfaceData interfaceData3 = (InterfaceData)item.Tag;
                    if (Comparators.CompareGuidStrings(interfaceData3.Guid, hotspotSettings.internetGuid))
                    {
                        if (internetComboBox.SelectedIndex != index)
                        {
                            internetComboBox.SelectedIndex = index;
                        }
                        break;
                    }
                }
                index++;
            }
            // index equals Count only when the loop finished without a match. In that case the
            // saved internet choice no longer exists, and the first entry is selected.
            if (index == internetComboBox.Items.Count && internetComboBox.Items.Count > 0)
            {
                // In the order OnPanelLoad and the empty-list branch add them, index 0 is the
                // no-sharing entry.
                internetComboBox.SelectedIndex = 0;
            }
            // The measured width in pixels, rounded by Convert.ToInt32.
            internetComboBox.DropDownWidth = Convert.ToInt32(maxWidth);
        }
        this.UpdateInternetSettingsButton();
        this.ShowInternetControls();
        internetComboBox.ResumeLayout();
        // cellularMessageShown limits this prompt to once per panel instance. show3GMessage in the
        // saved options lets the user turn it off for good.
        if (!cellularMessageShown)
        {
            if (hasCellular)
            {
                // Set before the option check, so a suppressed notice still uses up the one
                // showing allowed for this panel.
                cellularMessageShown = true;
                if (TelemetryReporter.GetOptions().show3GMessage && !LicenseManager.GetInstance().IsEditionAllowed(3))
                {
                    // Example: two cellular adapters make plural true, and both names are listed.
                    // A single adapter uses the singular wording.
                    bool plural = cellularNames.Count > 1;
                    string message = ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892135688) + (plural ? StringDecoder.GetString(-892116697) : string.Empty) + StringDecoder.GetString(-892135776);
                    foreach (string name in cellularNames)
                    {
                        message = message + StringDecoder.GetString(-892135753) + name + StringDecoder.GetString(-892081362);
                    }
                    message = message + StringDecoder.GetString(-892135092) + (plural ? StringDecoder.GetString(-892135052) : StringDecoder.GetString(-892135066)) + StringDecoder.GetString(-892089906) + ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892091943);
                    WarningResult result = WarningPrompt.Show(StringDecoder.GetString(-892135168) + (plural ? StringDecoder.GetString(-892116697) : string.Empty) + StringDecoder.GetString(-892135134), message);
                    // Only OK with "don't show again" turns the notice off. Any other result
                    // leaves the option as it was.
                    if (result.Result == DialogResult.OK)
                    {
                        TelemetryReporter.GetOptions().show3GMessage = !result.DontShowAgain;
                        TelemetryReporter.SaveCurrentOptions();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Indices into interfaceImages: 0 for Ethernet, Virtual, Other and unknown types; 1 for
    /// wireless; 2 for modem and cellular.
    /// </summary>
    private int GetInterfaceIcon(InterfaceType type)
    {
        switch (type)
        {
            case InterfaceType.LAN:
            case InterfaceType.PLUGIN:
            case InterfaceType.ETHERNET:
                return 0;
            case InterfaceType.PPIP:
            case InterfaceType.WAN:
                return 2;
            case InterfaceType.WIFI:
                return 1;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Shown only when the selected adapter has upstream plugin settings. The fixed entries always
    /// hide it.
    /// </summary>
    private void UpdateInternetSettingsButton()
    {
        bool hasSettings = false;
        if (internetComboBox.SelectedItem != null)
        {
            ImagedComboBoxItem imagedComboBoxItem = internetComboBox.SelectedItem;
            if (imagedComboBoxItem != null && imagedComboBoxItem.Tag != null && imagedComboBoxItem.Tag is InterfaceData)
            {
                InterfaceData interfaceData = (InterfaceData)imagedComboBoxItem.Tag;
                if (interfaceData.upstreamSettings.Length > 0)
                {
                    hasSettings = true;
                }
            }
        }
        // Visible and Enabled are set together, so a hidden button cannot be triggered.
        internetSettingsButton.Visible = hasSettings;
        internetSettingsButton.Enabled = hasSettings;
    }
    /// <summary>
    /// Shown only when the selected adapter has downstream plugin settings.
    /// </summary>
    private void UpdateAccessPointSettingsButton()
    {
        bool hasSettings = false;
        if (accessPointComboBox.SelectedItem != null)
        {
            ImagedComboBoxItem imagedComboBoxItem = accessPointComboBox.SelectedItem;
            if (imagedComboBoxItem != null && imagedComboBoxItem.Tag != null && imagedComboBoxItem.Tag is InterfaceData)
            {
                InterfaceData interfaceData = (InterfaceData)imagedComboBoxItem.Tag;
                if (interfaceData.downstreamSettings.Length > 0)
                {
                    hasSettings = true;
                }
            }
        }
        // Same rule for the hotspot adapter's downstream settings.
        accessPointSettingsButton.Visible = hasSettings;
        accessPointSettingsButton.Enabled = hasSettings;
    }
    /// <summary>
    /// Rebuilds the mode list from the selected access point and selects the saved mode again. It
    /// is called after adapter changes, from RefreshFromSettings and through RefreshSharingModes.
    /// </summary>
    private void PopulateSharingModes()
    {
        sharingModeComboBox.SuspendLayout();
        try
        {
            // The cast reads SelectedItem before Clear runs. If no access point is selected, the
            // exception is thrown early and the previous modes stay in the list.
            InterfaceData interfaceData = (InterfaceData)accessPointComboBox.SelectedItem.Tag;
            // Clear drops the selection, so the code below starts from no selected mode.
            sharingModeComboBox.Items.Clear();
            if (interfaceData != null)
            {
                foreach (SharingMode sharingMode in interfaceData.SupportedModes)
                {
                    ImagedComboBoxItem imagedComboBoxItem = new ImagedComboBoxItem();
                    imagedComboBoxItem.Tag = sharingMode;
                    imagedComboBoxItem.Icon = this.GetSharingModeIcon(sharingMode);
                    // The item text comes from GetModeDescription, with ',' as the separator.
                    imagedComboBoxItem.Text = InterfaceHelpers.GetModeDescription(sharingMode, ',');
                    sharingModeComboBox.Items.Add(imagedComboBoxItem);
                }

                int index = 0;
                foreach (ImagedComboBoxItem cbi in sharingModeComboBox.Items)
                {
                    try
                    {
                        if (cbi != null)
                        {
                            // A Tag that is not a SharingMode throws on the cast. The catch logs
                            // it, and the index still moves on to the next item.
                            SharingMode sm = (SharingMode)cbi.Tag;
                            // A mode counts as the saved one only when both its type and its
                            // encryption match. Otherwise the first mode is selected below.
                            if (sm.mode.Equals(hotspotSettings.currentAPMode.mode) && sm.enc.Equals(hotspotSettings.currentAPMode.enc))
                            {
                                sharingModeComboBox.SelectedIndex = index;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(StringDecoder.GetString(-892135115), ex);
                    }
                    index++;
                }
            }
            if (sharingModeComboBox.SelectedItem == null && sharingModeComboBox.Items.Count > 0)
            {
                sharingModeComboBox.SelectedIndex = 0;
            }
            // Makes the label and box visible and sets their shared tooltip.
            this.ShowSharingModeControls();
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892134976), ex);
        }
        sharingModeComboBox.ResumeLayout();
        // Runs even when the rebuild failed, using whatever mode is then selected.
        this.UpdatePasswordToolTips();
        this.UpdateSsidToolTips();
    }
    /// <summary>
    /// Returns indices into interfaceImages: 1 for AP and ad hoc, 0 for wired and any other type.
    /// </summary>
    private int GetSharingModeIcon(SharingMode mode)
    {
        switch (mode.mode)
        {
            case SharingType.AP:
            case SharingType.ADHOC:
                return 1;
            case SharingType.ETHER:
                return 0;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Chooses the SSID tooltip by mode type. Wired gets one text, AP and ad hoc share another.
    /// With no valid selection the old tooltips stay.
    /// </summary>
    private void UpdateSsidToolTips()
    {
        try
        {
            if (sharingModeComboBox.SelectedItem == null)
            {
                return;
            }
            ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                return;
            }
            if (!(imagedComboBoxItem.Tag is SharingMode))
            {
                return;
            }
            SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
            if (sharingMode.mode == SharingType.ETHER)
            {
                toolTip.SetToolTip(ssidLabel, StringDecoder.GetString(-892134933));
                toolTip.SetToolTip(ssidTextBox, StringDecoder.GetString(-892134933));
            }
            else if (sharingMode.mode == SharingType.AP || sharingMode.mode == SharingType.ADHOC)
            {
                toolTip.SetToolTip(ssidLabel, StringDecoder.GetString(-892135001));
                toolTip.SetToolTip(ssidTextBox, StringDecoder.GetString(-892135001));
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892135298), ex);
        }
    }
    /// <summary>
    /// Chooses the password tooltip by encryption: one text each for WPA2, WEP and NONE. A failure
    /// is logged and leaves the old tooltips.
    /// </summary>
    private void UpdatePasswordToolTips()
    {
        try
        {
            if (sharingModeComboBox.SelectedItem == null)
            {
                return;
            }
            ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                return;
            }
            if (!(imagedComboBoxItem.Tag is SharingMode))
            {
                return;
            }
            SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
            if (sharingMode.enc == EncryptionMethod.WPA2)
            {
                toolTip.SetToolTip(passwordLabel, StringDecoder.GetString(-892135422));
                toolTip.SetToolTip(passwordTextBox, StringDecoder.GetString(-892135422));
            }
            else if (sharingMode.enc == EncryptionMethod.WEP)
            {
                toolTip.SetToolTip(passwordLabel, StringDecoder.GetString(-892135175));
                toolTip.SetToolTip(passwordTextBox, StringDecoder.GetString(-892135175));
            }
            else if (sharingMode.enc == EncryptionMethod.NONE)
            {
                toolTip.SetToolTip(passwordLabel, StringDecoder.GetString(-892134566));
                toolTip.SetToolTip(passwordTextBox, StringDecoder.GetString(-892134566));
            }
        }
        catch (Exception ex)
        {
            log.Error(StringDecoder.GetString(-892135298), ex);
        }
    }
    /// <summary>
    /// Same reconcile-then-select approach as PopulateInternetList. Here, however, only adapters
    /// that report at least one SupportedModes entry are listed, and the box is disabled when none
    /// are given.
    /// </summary>
    private void PopulateAccessPointList(string guid, InterfaceData[] list)
    {
        accessPointComboBox.SuspendLayout();
        // With no adapters, a single placeholder entry is shown and the box is disabled.
        if (list == null || list.Length < 1)
        {
            accessPointComboBox.Items.Clear();
            ImagedComboBoxItem imagedComboBoxItem = new ImagedComboBoxItem();
            imagedComboBoxItem.Text = StringDecoder.GetString(-892134646);
            imagedComboBoxItem.Tag = null;
            accessPointComboBox.Items.Add(imagedComboBoxItem);
            accessPointComboBox.SelectedIndex = 0;
            // While disabled, ValidateAccessPoint returns early, so the placeholder produces no
            // error text.
            accessPointComboBox.Enabled = false;
        }
        else
        {
            if (list.Length == 1)
            {
                accessPointComboBox.Enabled = true;
            }
            else
            {
                accessPointComboBox.Enabled = true;
            }
            // The items are copied out first so that nothing is removed from the combo box while
            // its own collection is being enumerated.
            ImagedComboBoxItem[] itemsCopy = new ImagedComboBoxItem[accessPointComboBox.Items.Count];
            int i = 0;
            foreach (ImagedComboBoxItem item in accessPointComboBox.Items)
            {
                itemsCopy[i] = item;
                i++;
            }
            foreach (ImagedComboBoxItem existing in itemsCopy)
            {
                bool keep = false;
                try
                {
                    // The placeholder added for an empty list has a null Tag. The Guid access then
                    // throws, the catch leaves keep false, and the placeholder is dropped once
                    // real adapters arrive.
                    InterfaceData interfaceData = (InterfaceData)existing.Tag;
                    foreach (InterfaceData interfaceData2 in list)
                    {
                        // Only adapters that report at least one sharing mode may stay in the
                        // list.
                        if (Comparators.CompareGuidStrings(interfaceData.Guid, interfaceData2.Guid) && interfaceData2.SupportedModes.Length > 0)
                        {
                            keep = true;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (!keep)
                {
                    accessPointComboBox.Items.Remove(existing);
                }
            }
            Graphics graphics = accessPointComboBox.CreateGraphics();
            float maxWidth = accessPointComboBox.Width;
            foreach (InterfaceData data in list)
            {
                // Adapters with no sharing modes are not added.
                if (data != null && data.SupportedModes.Length != 0)
                {
                    bool present = false;
                    foreach (ImagedComboBoxItem existing in accessPointComboBox.Items)
                    {
                        // The removal pass above dropped the null-Tag placeholder and any other
                        // Tag, so each remaining item has an InterfaceData Tag here.
                        InterfaceData existingData = (InterfaceData)existing.Tag;
                        if (Comparators.CompareGuidStrings(existingData.Guid, data.Guid))
                        {
                            present = true;
                            // The kept adapter gets fresh data. The selected one is revalidated by
                            // hand because no selection event fires.
                            existing.Tag = data;
                            if (accessPointComboBox.SelectedItem == existing)
                            {
                                bool error = false;
                                string reason = string.Empty;
                                this.ValidateAccessPoint(ref error, ref reason);
                            }
                            break;
                        }
                    }
                    if (!present)
                    {
                        try
                        {
                            ImagedComboBoxItem newItem = new ImagedComboBoxItem();
                            newItem.Text = data.Name;
                            newItem.Icon = this.GetInterfaceIcon(data.Type);
                            newItem.Tag = data;
                            accessPointComboBox.Items.Add(newItem);
                            // Only new names are measured, as in PopulateInternetList.
                            float width = graphics.MeasureString(data.Name, accessPointComboBox.Font).Width;
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(StringDecoder.GetString(-892134615), ex);
                        }
                    }
                }
            }
            graphics.Dispose();
            // Selection order is: the saved currentAPGuid, then the first adapter supporting
            // AccessPoint, then AdHoc, then Wired, and finally index 0 further down.
            bool selected = false;
            int index = 0;
            foreach (ImagedComboBoxItem cbi in accessPointComboBox.Items)
            {
                InterfaceData iDataToCompare = (InterfaceData)cbi.Tag;
                if (Comparators.CompareGuidStrings(iDataToCompare.Guid, hotspotSettings.currentAPGuid))
                {
                    selected = true;
                    if (accessPointComboBox.SelectedIndex == index)
                    {
                        break;
                    }
                    accessPointComboBox.SelectedIndex = index;
                    break;
                }
                index++;
            }
            if (!selected)
            {
                int index2 = 0;
                foreach (ImagedComboBoxItem cbi in accessPointComboBox.Items)
                {
                    InterfaceData iData = (InterfaceData)cbi.Tag;
                    foreach (SharingMode sharingMode in iData.SupportedModes)
                    {
                        // An adapter with an AP mode wins, even if it comes after one that has
                        // only ad hoc.
                        if (sharingMode.mode == SharingType.AP)
                        {
                            accessPointComboBox.SelectedIndex = index2;
                            selected = true;
                            break;
                        }
                    }
                    if (selected)
                    {
                        break;
                    }
                    index2++;
                }
            }
            if (!selected)
            {
                int index3 = 0;
                foreach (ImagedComboBoxItem cbi in accessPointComboBox.Items)
                {
                    InterfaceData iData = (InterfaceData)cbi.Tag;
                    foreach (SharingMode sharingMode in iData.SupportedModes)
                    {
                        if (sharingMode.mode == SharingType.ADHOC)
                        {
                            accessPointComboBox.SelectedIndex = index3;
                            selected = true;
                            break;
                        }
                    }
                    if (selected)
                    {
                        break;
                    }
                    index3++;
                }
            }
            if (!selected)
            {
                int index4 = 0;
                foreach (ImagedComboBoxItem cbi in accessPointComboBox.Items)
                {
                    InterfaceData iData = (InterfaceData)cbi.Tag;
                    foreach (SharingMode sharingMode in iData.SupportedModes)
                    {
                        if (sharingMode.mode == SharingType.ETHER)
                        {
                            accessPointComboBox.SelectedIndex = index4;
                            selected = true;
                            break;
                        }
                    }
                    if (selected)
                    {
                        break;
                    }
                    index4++;
                }
            }
            accessPointComboBox.DropDownWidth = Convert.ToInt32(maxWidth);
            // Reached when no adapter has an AP, ad hoc or wired mode.
            if (accessPointComboBox.SelectedItem == null && accessPointComboBox.Items.Count > 0)
            {
                accessPointComboBox.SelectedIndex = 0;
            }
            // The sharing modes are read from the selected adapter, so they are rebuilt only after
            // the selection above is settled.
            this.PopulateSharingModes();
        }
        // Runs in both branches, including the placeholder case.
        this.ShowAccessPointControls();
        this.UpdateAccessPointSettingsButton();
        accessPointComboBox.ResumeLayout();
    }
    /// <summary>
    /// Stable states unlock the input. Transitional states lock it along with the button. Locking
    /// also makes the validators, SelectSettings and ImportCloneableNetwork return early, because
    /// they check Enabled. InstallRequired locks the input but leaves the button enabled, since the
    /// button starts the install.
    /// </summary>
    public void OnHotspotStateChanged(HotspotState state)
    {
        try
        {
            switch (state)
            {
                case HotspotState.Stopped:
                case HotspotState.Started:
                case HotspotState.ChangesPending:
                case HotspotState.Failed:
                    ssidTextBox.Enabled = true;
                    passwordTextBox.Enabled = true;
                    internetComboBox.Enabled = true;
                    accessPointComboBox.Enabled = true;
                    sharingModeComboBox.Enabled = true;
                    internetSettingsButton.Enabled = true;
                    accessPointSettingsButton.Enabled = true;
                    // Runs after the blanket Enabled = true above. It applies again the
                    // settings-button and SSID/password rules that depend on the selected adapter
                    // and mode.
                    this.ShowAllControls();
                    actionButton.Enabled = true;
                    base.Cursor = Cursors.Default;
                    break;
                case HotspotState.Starting:
                case HotspotState.Stopping:
                case HotspotState.Installing:
                case HotspotState.Reloading:
                case HotspotState.Updating:
                    ssidTextBox.Enabled = false;
                    passwordTextBox.Enabled = false;
                    internetComboBox.Enabled = false;
                    accessPointComboBox.Enabled = false;
                    sharingModeComboBox.Enabled = false;
                    internetSettingsButton.Enabled = false;
                    accessPointSettingsButton.Enabled = false;
                    actionButton.Enabled = false;
                    base.Cursor = Cursors.WaitCursor;
                    break;
                case HotspotState.InstallRequired:
                    ssidTextBox.Enabled = false;
                    passwordTextBox.Enabled = false;
                    internetComboBox.Enabled = false;
                    accessPointComboBox.Enabled = false;
                    sharingModeComboBox.Enabled = false;
                    internetSettingsButton.Enabled = false;
                    accessPointSettingsButton.Enabled = false;
                    actionButton.Enabled = true;
                    base.Cursor = Cursors.Default;
                    break;
            }
        }
        catch (Exception e)
        {
            log.Error(StringDecoder.GetString(-892134454), e);
        }
        try
        {
            // The second switch sets the text, shield and tooltip, in its own try. Updating has no
            // case here, so in that state the button keeps its previous text.
            switch (state)
            {
                case HotspotState.Stopped:
                    actionButton.Text = StringDecoder.GetString(-892134419);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134407));
                    break;
                case HotspotState.Failed:
                    actionButton.Text = StringDecoder.GetString(-892134486);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134476));
                    break;
                case HotspotState.Started:
                    actionButton.Text = StringDecoder.GetString(-892134889);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134876));
                    break;
                case HotspotState.Starting:
                    actionButton.Text = StringDecoder.GetString(-892134698);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134657));
                    break;
                case HotspotState.Stopping:
                    actionButton.Text = StringDecoder.GetString(-892134078);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134037));
                    break;
                case HotspotState.Installing:
                    // Installing uses the same text that InitializeComponent gives the button.
                    actionButton.Text = StringDecoder.GetString(-892139232);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134119));
                    break;
                case HotspotState.InstallRequired:
                    actionButton.Text = StringDecoder.GetString(-892133937);
                    // The shield marks the action as needing elevation. An account already in the
                    // Administrators role gets none.
                    if (IsAdministrator())
                    {
                        SetShieldButton(actionButton, false);
                    }
                    else
                    {
                        SetShieldButton(actionButton, true);
                    }
                    // The tooltip combines the theme's short name with a fixed text.
                    toolTip.SetToolTip(actionButton, ThemeProvider.GetTheme().NameShort + StringDecoder.GetString(-892133925));
                    break;
                case HotspotState.ChangesPending:
                    actionButton.Text = StringDecoder.GetString(-892133990);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892133979));
                    break;
                case HotspotState.Reloading:
                    actionButton.Text = StringDecoder.GetString(-892134318);
                    SetShieldButton(actionButton, false);
                    toolTip.SetToolTip(actionButton, StringDecoder.GetString(-892134279));
                    break;
            }
        }
        catch (Exception e)
        {
            log.Error(StringDecoder.GetString(-892134454), e);
        }
    }
    /// <summary>
    /// The shield is drawn only with FlatStyle.System. Reading Handle creates the window if needed.
    /// A non-zero lParam shows the shield, and zero hides it.
    /// </summary>
    public static void SetShieldButton(Button button, bool showShield)
    {
        // Sets FlatStyle.System permanently, including for the states that clear the shield.
        button.FlatStyle = FlatStyle.System;
        SendMessage(button.Handle, BcmSetShield, 0u, showShield ? 0xFFFFFFFFu : 0u);
    }
    /// <summary>
    /// Checks the current token. Under UAC an administrator's filtered token is not in the role, so
    /// this returns false until the process is elevated.
    /// </summary>
    private bool IsAdministrator()
    {
        WindowsIdentity current = WindowsIdentity.GetCurrent();
        WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
        return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
    }
    /// <summary>
    /// The SSID is disabled only in Wired mode. If the mode cannot be read, the exception is
    /// swallowed and the box stays enabled.
    /// </summary>
    private void UpdateSsidEnabled()
    {
        bool enable = true;
        try
        {
            if (sharingModeComboBox.SelectedItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892136457));
            }
            ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892134384));
            }
            if (!(imagedComboBoxItem.Tag is SharingMode))
            {
                throw new Exception(StringDecoder.GetString(-892137070));
            }
            SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
            if (sharingMode.mode == SharingType.ETHER)
            {
                enable = false;
            }
        }
        catch (Exception)
        {
        }

        if (!enable)
        {
            ssidTextBox.Enabled = false;
            return;
        }
        // No mode selected, or a mode other than wired, leaves the SSID box enabled.
        ssidTextBox.Enabled = true;
    }
    /// <summary>
    /// The password is disabled only for encryption NONE. If the mode cannot be read, the box stays
    /// enabled.
    /// </summary>
    private void UpdatePasswordEnabled()
    {
        bool enable = true;
        try
        {
            if (sharingModeComboBox.SelectedItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892136457));
            }
            ImagedComboBoxItem imagedComboBoxItem = sharingModeComboBox.SelectedItem;
            if (imagedComboBoxItem == null)
            {
                throw new Exception(StringDecoder.GetString(-892136457));
            }
            if (!(imagedComboBoxItem.Tag is SharingMode))
            {
                throw new Exception(StringDecoder.GetString(-892137070));
            }
            SharingMode sharingMode = (SharingMode)imagedComboBoxItem.Tag;
            if (sharingMode.enc == EncryptionMethod.NONE)
            {
                enable = false;
            }
        }
        catch (Exception)
        {
        }
        if (!enable)
        {
            // Console diagnostics only, one line for each outcome.
            Console.WriteLine(StringDecoder.GetString(-892134347));
            passwordTextBox.Enabled = false;
            return;
        }
        Console.WriteLine(StringDecoder.GetString(-892134183));
        passwordTextBox.Enabled = true;
    }
    /// <summary>
    /// Makes the label and box visible and gives both the same tooltip.
    /// </summary>
    private void ShowAccessPointControls()
    {
        accessPointLabel.Visible = true;
        accessPointComboBox.Visible = true;
        toolTip.SetToolTip(accessPointLabel, StringDecoder.GetString(-892134146));
        toolTip.SetToolTip(accessPointComboBox, StringDecoder.GetString(-892134146));
    }
    /// <summary>
    /// Makes the internet label and box visible and gives both the same tooltip.
    /// </summary>
    private void ShowInternetControls()
    {
        internetLabel.Visible = true;
        internetComboBox.Visible = true;
        toolTip.SetToolTip(internetLabel, StringDecoder.GetString(-892133528));
        toolTip.SetToolTip(internetComboBox, StringDecoder.GetString(-892133528));
    }
    /// <summary>
    /// Entry point for rebuilding the modes from outside the class. It does not use Invoke, so
    /// callers must already be on the UI thread.
    /// </summary>
    internal void RefreshSharingModes()
    {
        this.PopulateSharingModes();
    }
    private void ShowSharingModeControls()
    {
        sharingModeLabel.Visible = true;
        sharingModeComboBox.Visible = true;
        toolTip.SetToolTip(sharingModeLabel, StringDecoder.GetString(-892133441));
        toolTip.SetToolTip(sharingModeComboBox, StringDecoder.GetString(-892133441));
    }
    /// <summary>
    /// Visibility is set first, then the settings buttons, then the SSID and password enabled
    /// states from the selected mode.
    /// </summary>
    internal void ShowAllControls()
    {
        this.ShowInternetControls();
        this.UpdateInternetSettingsButton();
        this.ShowAccessPointControls();
        this.UpdateAccessPointSettingsButton();
        this.ShowSharingModeControls();
        this.UpdateSsidEnabled();
        this.UpdatePasswordEnabled();
    }
    #endregion
}
