using Ixledor.Library;
using Ixledor.ServiceComms.IxledorNOWServiceClient;

internal static class InterfaceHelpers
{
    public static bool IsWireless(string guid, InterfaceData[] list)
    {
        if (list != null)
        {
            foreach (InterfaceData data in list)
            {
                if (Comparators.CompareGuidStrings(data.Guid, guid))
                {
                    return data.Type == InterfaceType.WIFI;
                }
            }
        }
        return false;
    }

    public static string GetModeName(SharingType type)
    {
        switch (type)
        {
            case SharingType.AP:
                return "Access point";
            case SharingType.ADHOC:
                return "Ad hoc";
            default:
                return "Wired";
        }
    }

    /// <summary>
    /// For example "Access point, WPA2" with ',' as the separator.
    /// </summary>
    public static string GetModeDescription(SharingMode mode, char separator)
    {
        return GetModeName(mode.mode) + separator + " " + (mode.enc == EncryptionMethod.NONE ? "open" : mode.enc.ToString());
    }
}
