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
        // Mono's web requests resume on the current synchronization context: without the WinForms one,
        // a service call made on the window's thread does not wait on that same thread.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        Application.EnableVisualStyles();
        AppSession session = new AppSession();
        Ixledor.ui.FileTransfer.FileTransfer.StartListener();
        ClientManager.GetInstance().Start(session.GetSettingsPanel(), session.GetClientList());
        Application.Run(session);
    }
}
