using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Ixledor.Tests")]

internal static class Program
{
    /// <summary>
    /// Opens the main window, starts the file-transfer listener and the polling of the service.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        AppSession session = new AppSession();
        Ixledor.ui.FileTransfer.FileTransfer.StartListener();
        ClientManager.GetInstance().Start(session.GetSettingsPanel(), session.GetClientList());
        Application.Run(session);
    }
}
