// Stand-in for the licence server's client. There is no licence server here: every code is refused
// (CheckCode is false) and no code has licence information or an expiry. A code whose serial (the
// number before its first '-') is on the revocation list it was given is answered as listed.
using System;

internal sealed class LicenseClient
{
    private long[] revoked = new long[0];

    public LicenseClient(string server, string product)
    {
    }

    public void GetSigningTimeFrom(string file)
    {
    }

    public void SetCrlList(long[] list)
    {
        revoked = list;
    }

    public string GetLicenseInfo(string code)
    {
        return string.Empty;
    }

    public bool HasExpiration(string code)
    {
        return false;
    }

    public DateTime GetExpiration(string code)
    {
        return DateTime.MinValue;
    }

    public bool CheckCode(string code, out string response)
    {
        long serial;
        bool listed = long.TryParse(code.Split('-')[0], out serial) && Array.IndexOf(revoked, serial) >= 0;
        response = listed ? StringDecoder.GetString(-892132609) : string.Empty;
        return false;
    }
}
