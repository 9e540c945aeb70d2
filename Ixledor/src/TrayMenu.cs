using System;
using System.Windows.Forms;

/// <summary>
/// The program's menu: import the settings of a known network, or quit.
/// </summary>
internal static class TrayMenu
{
    private static ContextMenuStrip menu;

    public static object GetInstance()
    {
        if (menu == null)
        {
            menu = new ContextMenuStrip();
            menu.Items.Add("Import network...", null, OnImportClick);
            menu.Items.Add("Exit", null, OnExitClick);
        }
        return menu;
    }

    private static void OnImportClick(object sender, EventArgs e)
    {
        AppSession.getInstance().GetSettingsPanel().ImportCloneableNetwork();
    }

    private static void OnExitClick(object sender, EventArgs e)
    {
        Application.Exit();
    }
}
