/*
 * Tracks a time-limited trial from an install date, an expiry date, a last-check time and two
 * flags kept in PersonalStore. LoadState reads them, EvaluateLicense turns them and the current
 * time into the public flags, RemainingDays and CurrentState, and SaveState writes them back with
 * the current time as the new last check. The store keys differ from the fields: "LastCheckinDate"
 * holds ExpiryDate, "Now" holds LastCheckDate, "IsError" holds IsExpired and "IsExpired" holds
 * ClockTampered.
 */
using System;

internal sealed class TrialLicense : LicenseBase
{
    #region Static App State

    public int RemainingDays;
    public DateTime ExpiryDate;
    public bool IsExpired;
    public bool ClockTampered;
    public bool StillValid;
    public bool IsLicensed;
    public DateTime LastCheckDate;
    public DateTime InstallDate;
    public LicenseState2 CurrentState;
    public int TrialDays;

    #endregion Static App State

    public TrialLicense()
    {
    }

    #region EvaluateLicense

    public void EvaluateLicense()
    {
        // Each of these conditions counts as tampering: a trial span longer than TrialDays, an
        // expiry not after the install date, a last check later than now or later than the expiry,
        // or a tampering flag already loaded. Once that flag is saved, every later evaluation
        // lands here again.
        TimeSpan diffFromFirstSeen = ExpiryDate - InstallDate;

        if (diffFromFirstSeen.Days > TrialDays ||
            ExpiryDate <= InstallDate ||
            LastCheckDate > LicenseBase.GetCurrentTime() ||
            LastCheckDate > ExpiryDate ||
            ClockTampered)
        {
            ClockTampered = true;
            IsExpired = true;
            StillValid = true;
            IsLicensed = false;
            RemainingDays = 0;
            CurrentState = LicenseState2.ExpiredNotValid;
        }
        else if (ExpiryDate < LicenseBase.GetCurrentTime() || IsExpired)
        {
            IsExpired = true;
            StillValid = true;
            IsLicensed = false;
            RemainingDays = 0;
            CurrentState = LicenseState2.Unknown;
        }
        else
        {
            IsExpired = false;
            ClockTampered = false;
            StillValid = true;
            IsLicensed = true;

            // Five seconds are added to now, then one is added to the whole days. With the expiry
            // 10 days and 3 hours ahead, Days is 10 and RemainingDays is 11, so a partial day
            // counts as a full one.
            TimeSpan diffFromNow = ExpiryDate - LicenseBase.GetCurrentTime().AddSeconds(5);
            RemainingDays = diffFromNow.Days + 1;
            CurrentState = LicenseState2.Running;
        }

        // More days left than a full trial allows means the expiry lies too far ahead, so the
        // tampered result is applied.
        if (RemainingDays > TrialDays)
        {
            IsExpired = true;
            ClockTampered = true;
            StillValid = true;
            IsLicensed = false;
            RemainingDays = 0;
            CurrentState = LicenseState2.ExpiredNotValid;
        }
    }

    #endregion EvaluateLicense

    #region Properties

    public void LoadState()
    {
        // On a first run, missing entries fall back to an InstallDate of now, an ExpiryDate
        // TrialDays later and a LastCheckDate equal to InstallDate, so TrialDays must be set
        // before this call.
        PersonalStore = OpenPersonalStore();
        InstallDate = GetDateTime("InstallDate", LicenseBase.GetCurrentTime());
        ExpiryDate = GetDateTime("LastCheckinDate", InstallDate.AddDays(TrialDays));
        LastCheckDate = GetDateTime("Now", InstallDate);

        bool falseVal = false;
        // The defaults are the text of false, so an absent entry parses to false.
        IsExpired = Convert.ToBoolean(GetValue("IsError", falseVal.ToString()));
        bool falseVal2 = false;
        ClockTampered = Convert.ToBoolean(GetValue("IsExpired", falseVal2.ToString()));
    }

    public void SaveState()
    {
        // Opens the store on demand, so SaveState also works without an earlier LoadState.
        if (PersonalStore == null)
        {
            PersonalStore = OpenPersonalStore();
        }

        PersonalStore.SetValue("InstallDate", ValueConverter.Encode(InstallDate));
        PersonalStore.SetValue("LastCheckinDate", ValueConverter.Encode(ExpiryDate));
        // The current time, not LastCheckDate, is stored, so the next evaluation detects a clock
        // set back before this save.
        PersonalStore.SetValue("Now", ValueConverter.Encode(LicenseBase.GetCurrentTime()));
        PersonalStore.SetValue("IsError", ValueConverter.Encode(IsExpired.ToString()));
        PersonalStore.SetValue("IsExpired", ValueConverter.Encode(ClockTampered.ToString()));
        PersonalStore.CreateSubKey(StringDecoder.GetString(-892114358));
        PersonalStore.CreateSubKey(StringDecoder.GetString(-892114344));
        PersonalStore.Flush();
    }

    /// <summary>
    /// Makes a new GUID by shuffling the 32 hex digits. Each digit in the first half picks the
    /// digit at its own value, and each digit in the second half picks the digit at its value plus
    /// 16; a leading '3' yields charGuid[3]. The result is uppercase with hyphens, and the same
    /// input always gives the same key.
    /// </summary>
    public static string ConvertGuidToKey(Guid guid)
    {
        //GUIDs are 128 bits, and so require 32 characters to store in hexadecimal format.
        //Converting the GUID to a string gives 36 characters, due to the 4 hyphens used as separators

        string charGuid = guid.ToString().Replace("-", string.Empty).ToUpper();

        string strUniqueKey = string.Empty;
        for (int a = 0; a < 16; a++)
        {
            if (charGuid[a] <= '9')
            {
                strUniqueKey += charGuid[charGuid[a] - '0'];
            }
            else
            {
                strUniqueKey += charGuid[charGuid[a] - 'A' + 10];
            }
        }

        for (int a = 16; a < 32; a++)
        {
            if (charGuid[a] <= '9')
            {
                strUniqueKey += charGuid[charGuid[a] - '0' + 16];
            }
            else
            {
                strUniqueKey += charGuid[charGuid[a] - 'A' + 26];
            }
        }

        return (string.Format("{0}", new Guid(strUniqueKey))).ToUpper();
    }

    #endregion Properties
}
