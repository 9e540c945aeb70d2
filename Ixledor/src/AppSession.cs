using System;
using System.Drawing;
using System.Windows.Forms;
using Ixledor.UiElements;
using LorriMex.Utilities.UI.Controls;

/// <summary>
/// The main window: a tab control with the hotspot settings on one page and the client list on
/// the other.
/// </summary>
public partial class AppSession : Form
{
    private static AppSession instance;
    private YaTabControl tabs;
    private HotspotSettingsPanel settingsPanel;
    private ListPanel clientList;

    public AppSession()
    {
        instance = this;
        Text = ThemeProvider.GetTheme().NameLong;
        ClientSize = new Size(330, 500);
        settingsPanel = new HotspotSettingsPanel();
        settingsPanel.Dock = DockStyle.Fill;
        settingsPanel.sharingInfoButton.Visible = true;
        settingsPanel.sharingHelpButton.Visible = true;
        clientList = new ListPanel();
        clientList.Dock = DockStyle.Top;
        clientList.AutoSize = true;
        clientList.BorderColor = Color.Transparent;
        YaTabPage settingsPage = new YaTabPage();
        settingsPage.Text = "Hotspot";
        settingsPage.Controls.Add(settingsPanel);
        YaTabPage clientsPage = new YaTabPage();
        clientsPage.Text = "Clients";
        clientsPage.AutoScroll = true;
        clientsPage.BackColor = SystemColors.Window;
        clientsPage.Controls.Add(clientList);
        tabs = new YaTabControl();
        tabs.Dock = DockStyle.Fill;
        tabs.TabRenderer = new SlantedTabRenderer();
        tabs.Controls.Add(settingsPage);
        tabs.Controls.Add(clientsPage);
        Controls.Add(tabs);
    }

    public static AppSession getInstance()
    {
        return instance;
    }

    internal HotspotSettingsPanel GetSettingsPanel()
    {
        return settingsPanel;
    }

    internal ListPanel GetClientList()
    {
        return clientList;
    }

    /// <summary>
    /// Runs a dialog on the main window's thread, so dialogs raised by worker threads belong to the
    /// window.
    /// </summary>
    internal static T OnUiThread<T>(Func<T> show)
    {
        if (instance != null && instance.IsHandleCreated && instance.InvokeRequired)
        {
            return (T)instance.Invoke(show);
        }
        return show();
    }
}
