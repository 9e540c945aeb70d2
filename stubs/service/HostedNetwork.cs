// Stand-in for the Windows hosted network (FenteLix.HostedNetwork): its virtual adapter is this machine's
// adapter described as the hosted network's, if it has one.
using System.Net.NetworkInformation;

namespace FenteLix
{
    public static class HostedNetwork
    {
        public static string GetVirtualAdapterGuid()
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.Description.Contains("Hosted Network Virtual Adapter"))
                    return adapter.Id;
            }
            return null;
        }
    }
}
