using System;

namespace Ixledor.ui.FileTransfer
{
    /// <summary>
    /// What a peer answers to GET_HOST_INFO.
    /// </summary>
    public class HostInformation
    {
        public String HostName;
        public String Version;
        public String OSType;
        public int Port;
    }
}
