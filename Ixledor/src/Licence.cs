using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

internal enum LicenseState2
{
    ExpiredNotValid,
    Unknown,
    Running
}

/// <summary>
/// The personal store is a registry key under the current user (on Mono its registry emulation,
/// under ~/.mono/registry). Values are written through ValueConverter and read back here.
/// </summary>
internal class LicenseBase
{
    public RegistryKey PersonalStore;

    public static DateTime GetCurrentTime()
    {
        return DateTime.Now;
    }

    public RegistryKey OpenPersonalStore()
    {
        return Registry.CurrentUser.CreateSubKey(@"Software\Ixledor");
    }

    public DateTime GetDateTime(string name, DateTime defaultValue)
    {
        string value = GetValue(name, null);
        return value == null ? defaultValue : DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
    }

    public string GetValue(string name, string defaultValue)
    {
        string value = PersonalStore.GetValue(name) as string;
        return value == null ? defaultValue : ValueConverter.Decode(value);
    }
}

/// <summary>
/// Stored values are Base64 of their UTF-8 text; a date is its DateTime.ToBinary() number.
/// </summary>
internal static class ValueConverter
{
    public static string Encode(DateTime value)
    {
        return Encode(value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public static string Encode(string value)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
    }

    internal static string Decode(string value)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(value));
    }
}

internal static class ActivationService
{
    private const int TrialDays = 7;

    /// <summary>
    /// Activates a licence code with the licence server and shows its answer. Only a granted code
    /// is kept in the options.
    /// </summary>
    public static void atz(string code, string email)
    {
        LicenseManager.LicenseCheckResult result = LicenseManager.GetInstance().ActivateLicense(code, StringDecoder.GetString(-892087907));
        if (result.Granted)
        {
            TelemetryReporter.GetOptions().license = code;
            TelemetryReporter.SaveCurrentOptions();
        }
        MessageBox.Show(result.Message, ThemeProvider.GetTheme().NameLong);
    }

    /// <summary>
    /// Starts or continues the trial: loads its state from the personal store, evaluates it and
    /// saves it back.
    /// </summary>
    public static void atz()
    {
        TrialLicense trial = new TrialLicense();
        trial.TrialDays = TrialDays;
        trial.LoadState();
        trial.EvaluateLicense();
        trial.SaveState();
    }
}

internal static class LicenseStore
{
    /// <summary>
    /// Drops the activated licence: the manager goes back to the unlicensed edition and the saved
    /// code is cleared.
    /// </summary>
    public static void bkc()
    {
        LicenseManager.GetInstance().Reset();
        TelemetryReporter.GetOptions().license = null;
        TelemetryReporter.SaveCurrentOptions();
    }
}
