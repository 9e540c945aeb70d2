using System.Configuration;

namespace Ixledor.ui.FileTransfer
{
    public static class NetworkConstants
    {
        /// <summary>
        /// The port every peer's file transfer listener uses: setting "FileTransferListenPort".
        /// </summary>
        public static int RemotePluginListenerPort
        {
            get { return int.Parse(ConfigurationManager.AppSettings["FileTransferListenPort"] ?? "8734"); }
        }
    }
}
