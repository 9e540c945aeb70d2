/*
 * Holds the process-wide license state and checks license codes through a LicenseClient. The
 * constructor sets up the client with a server, a product, a signing-time source and the
 * revocation list cached on disk. ValidateLicense has the client check a code, applies expiry,
 * grace-period and signing-time rules, and then matches the product ID and business field.
 * ActivateLicense stores a code only when validation grants it, parses its info into the current
 * fields and notifies the registered StatusChangedHandler callbacks. Reset clears the fields and
 * notifies the callbacks the same way.
 */
using System;
using System.IO;
using System.IO.Compression;
using log4net;

internal sealed class LicenseManager
{
    /// <summary>
    /// Created lazily by GetInstance on first use. The static log and string fields are initialized
    /// before the constructor first runs.
    /// </summary>
    private static LicenseManager instance;
    /// <summary>
    /// Set by ActivateLicense and Reset. ValidateLicense leaves it alone, because it only builds
    /// and returns a result.
    /// </summary>
    private LicenseState status;
    public readonly LicenseClient Client;
    private StatusChangedHandler statusChanged;
    private string currentProductId = string.Empty;
    private string currentPlugins = string.Empty;
    /// <summary>
    /// Holds the fourth info field parsed by ParseLicenseInfo, and GetSeatCount returns it. It
    /// defaults to 1 when the field is missing or cannot be parsed.
    /// </summary>
    private int currentGraceDays = 1;
    private int currentLicenseType = 1;
    private string currentLicenseCode = string.Empty;

    public delegate void StatusChangedHandler(int licenseType);

    public LicenseManager()
    {
        // The client must have its signing-time source and revocation list set before any code is
        // checked, so both are set here in the constructor.
        Client = new LicenseClient(LicenseServer, LicenseProduct);
        Client.GetSigningTimeFrom(StringDecoder.GetString(-892133851));
        Client.SetCrlList(ReadRevocationList());
    }

    protected static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseManager));
    private static string LicenseProduct = StringDecoder.GetString(-892132296);
    private static string LicenseServer = StringDecoder.GetString(-892091607);

    public static LicenseManager GetInstance()
    {
        if (instance == null)
        {
            instance = new LicenseManager();
        }
        return instance;
    }

    public string GetLicenseKey()
    {
        return currentProductId;
    }

    public int GetLicenseType()
    {
        return currentLicenseType;
    }

    public string DescribeLicenseType()
    {
        // Types 2 and 3 each have their own label. Type 1, and any other value, falls through to
        // the default label.
        if (currentLicenseType == 2)
        {
            return StringDecoder.GetString(-892077311);
        }
        else if (currentLicenseType == 3)
        {
            return StringDecoder.GetString(-892133887);
        }
        return StringDecoder.GetString(-892133872);
    }

    public string GetLicenseData()
    {
        return currentLicenseCode;
    }

    public string GetExtraInfo()
    {
        return currentPlugins;
    }

    public int GetSeatCount()
    {
        return currentGraceDays;
    }

    private void ParseLicenseInfo(string info)
    {
        string productId = string.Empty;
        string business = string.Empty;
        string plugins = string.Empty;
        int licenseType = 1;
        int graceDays = 1;

        // Parses into locals first and copies them into the fields afterwards. The business value
        // is discarded here.
        ParseLicenseInfo(info, out productId, out business, out licenseType, out graceDays, out plugins);

        currentProductId = productId;
        currentLicenseType = licenseType;
        currentGraceDays = graceDays;
        currentPlugins = plugins;
    }

    //Extracts the product ID, the license type, the business flag, the grace period number of days and the plugin list from the full license information.
    private static void ParseLicenseInfo(string info, out string productId, out string business, out int licenseType, out int graceDays, out string plugins)
    {
        productId = string.Empty;
        business = string.Empty;
        licenseType = 1;
        graceDays = 1;
        plugins = string.Empty;

        //First split the string using the delimiter
        string[] parts = info.Split(new string[] { StringDecoder.GetString(-892133649) }, StringSplitOptions.None);

        //First set is the license type
        if (parts.Length > 0)
        {
            // Any first part other than the two recognised values maps to type 1, including an
            // empty string.
            if (parts[0].Equals(StringDecoder.GetString(-892077311)))
            {
                licenseType = 2;
                Logger.Debug(StringDecoder.GetString(-892077311));
            }
            else if (parts[0].Equals(StringDecoder.GetString(-892133657)))
            {
                licenseType = 3;
                Logger.Debug(StringDecoder.GetString(-892133657));
            }
            else
            {
                Logger.Debug(StringDecoder.GetString(-892133872));
                licenseType = 1;
            }
        }

        //Second set is the product ID
        if( parts.Length > 1 ) {
            productId = parts[1];
        }

        //Third string is the business flag
        if (parts.Length > 2)
        {
            business = parts[2];
            Logger.Debug(StringDecoder.GetString(-892133636)+business);
        }

        //Fourth string is the grace period number of days as an integer
        if (parts.Length > 3)
        {
            String grace = parts[3];
            if (!String.IsNullOrEmpty(grace))
            {
                // A non-numeric value such as "abc" makes Int32.Parse throw. The catch only logs,
                // so graceDays keeps its default of 1.
                try
                {
                    //Try to parse the integer
                    graceDays = Int32.Parse(grace);
                    Logger.Debug(StringDecoder.GetString(-892133756) + graceDays);
                }
                catch (Exception)
                {
                    Logger.Debug(StringDecoder.GetString(-892133743));
                }
            }
        }

        //Fifth set is the plugins which can be used with this license code.
        if (parts.Length > 4)
        {
            plugins = parts[4];
            Logger.Debug(StringDecoder.GetString(-892133706) + plugins);
        }
    }

    public bool IsLicensed()
    {
        // Returns true only when the client reports an expiration for the stored code.
        return Client.HasExpiration(currentLicenseCode);
    }

    public System.DateTime GetExpirationDate()
    {
        return Client.GetExpiration(currentLicenseCode);
    }

    //This function returns a LicenseCheckResult which contains a license status message, whether the code is valid and the license state.
    public LicenseManager.LicenseCheckResult ValidateLicense(string code, string expectedProductId)
    {
        LicenseCheckResult result = new LicenseCheckResult();
        result.Message = string.Empty;
        result.Granted = false;
        result.Status = LicenseState.NOT_CHECKED;

        // Both arguments must be non-null, because Trim is called on them before any check.
        code = code.Trim();
        expectedProductId = expectedProductId.Trim();

        //The code cannot be an empty string
        if (code == null || code.Equals(string.Empty))
        {
            result.Message = StringDecoder.GetString(-892133050);
            result.Status = LicenseState.ERROR;
            result.Granted = false;
            return result;
        }

        try
        {
            string response;
            response = string.Empty;

            // On failure, response holds the client's reply, and the else branch checks it for a
            // marker to tell a listed code apart from other errors.
            if (Client.CheckCode(code, out response))
            {
                string productId = string.Empty;
                string business = string.Empty;
                string plugins = string.Empty;
                int graceDays = 1;
                int licenseType = 1;
                LicenseManager.ParseLicenseInfo(Client.GetLicenseInfo(code), out productId, out business, out licenseType, out graceDays, out plugins);

                if (Client.HasExpiration(code))
                {
                    DateTime expiration = Client.GetExpiration(code);//Expires at this time
                    // The grace period and the warning window are each five days on either side of
                    // the expiration. For example, an expiration on day 10 gives a warning start
                    // on day 5 and a grace end on day 15.
                    DateTime graceEnd = expiration.AddDays(5); //End of grace period time
                    DateTime warningStart = expiration.Subtract(TimeSpan.FromDays(5)); //Time when we show a warning
                    DateTime ucpDialogTimeStamp = DateTime.Now;

                    bool noGrace = false;
                    if (licenseType == 3)
                    {
                        noGrace = true;
                        Logger.Debug(StringDecoder.GetString(-892133116));
                    }

                    //Licenses expiring before August 2012 get no grace period.
                    if (expiration.CompareTo(new DateTime(2012, 8, 1)) <= 0)
                    {
                        noGrace = true;
                        Logger.Debug(StringDecoder.GetString(-892133077));
                    }

                    // Each comparison is positive only when now is strictly later than the
                    // reference time.
                    int compareGraceToNow = ucpDialogTimeStamp.CompareTo(graceEnd);
                    int compareExpirationToNow = ucpDialogTimeStamp.CompareTo(expiration);
                    int warningToNow = ucpDialogTimeStamp.CompareTo(warningStart);
                    TimeSpan timeLeft = expiration.Subtract(ucpDialogTimeStamp);
                    // TimeSpan.Days truncates toward zero. For example, 2.5 days left gives 2, and
                    // 0.9 days left gives 0, so the message can show a count of 0.
                    int expirationTimeAway = timeLeft.Days;

                    // When there is no grace, being past the expiration is enough to refuse. The
                    // grace-period branch below cannot be reached for these licenses.
                    if (noGrace && compareExpirationToNow > 0)
                    {
                        result.Message = StringDecoder.GetString(-892133068) + expiration.ToShortDateString() + StringDecoder.GetString(-892132906);
                        result.Status = LicenseState.EXPIRED;
                        result.Granted = false;
                        return result;
                    }

                    if (compareGraceToNow > 0)
                    {
                        result.Message = StringDecoder.GetString(-892133068) + expiration.ToShortDateString() + StringDecoder.GetString(-892132906);
                        result.Status = LicenseState.EXPIRED;
                        result.Granted = false;
                        return result;
                    }

                    else if (compareExpirationToNow > 0)
                    {
                        result.Message = StringDecoder.GetString(-892133068) + expiration.ToShortDateString() + StringDecoder.GetString(-892132906);
                        result.Status = LicenseState.GRACE_PERIOD;
                        result.Granted = true;
                    }

                    else if (warningToNow > 0)
                    {
                        // Exactly one day left uses a singular message. Every other count builds
                        // its message from the number.
                        if (expirationTimeAway == 1)
                        {
                            result.Message = StringDecoder.GetString(-892132876);
                        }
                        else
                        {
                            result.Message = StringDecoder.GetString(-892133303) + expirationTimeAway + StringDecoder.GetString(-892133283);
                        }
                        result.Status = LicenseState.SOON_TO_EXPIRE;
                        result.Granted = true;
                    }
                    else
                    {
                        result.Message = StringDecoder.GetString(-892133353);
                        result.Status = LicenseState.VALID;
                        result.Granted = true;
                    }

                    // A beta build ignores the grace period, so any time past the expiration is
                    // refused.
                    if (Ixledor.BuildProps.Props.beta)
                    {
                        if (compareExpirationToNow > 0)
                        {
                            result.Message = StringDecoder.GetString(-892133068) + expiration.ToShortDateString() + StringDecoder.GetString(-892132906);
                            result.Status = LicenseState.EXPIRED;
                            result.Granted = false;
                            return result;
                        }
                    }
                    else
                    {
                        // Compares against the signing time of a file in the install directory,
                        // not against the current clock.
                        System.DateTime signingTime = Ixledor.Branding.WinCrypt.GetSigningTime(Ixledor.Library.Directories.Install + StringDecoder.GetString(-892133317));

                        //License cannot be valid if the signing time cannot be determined
                        if (signingTime.Ticks == 0)
                        {
                            Logger.Error(StringDecoder.GetString(-892133179));
                            result.Message = StringDecoder.GetString(-892133121);
                            result.Granted = false;
                            return result;
                        }

                        // Despite its name, daysLeft is only a comparison sign. A positive value
                        // means the file was signed after the grace end.
                        int daysLeft = signingTime.CompareTo(graceEnd);
                        Logger.Debug(StringDecoder.GetString(-892132531) + expiration.ToLocalTime() + StringDecoder.GetString(-892132526) + signingTime.ToLocalTime());
                        if (daysLeft > 0)
                        {
                            result.Message = StringDecoder.GetString(-892132488);
                            result.Granted = false;
                            return result;
                        }
                    }
                }
                else
                {
                    result.Message = StringDecoder.GetString(-892133353);
                    result.Status = LicenseState.VALID;
                    result.Granted = true;
                }

                //Interpret what the grace period days and plugin list mean.
                if (result.Status == LicenseState.VALID)
                {
                    if ((graceDays > 1) || (!string.IsNullOrEmpty(plugins)))
                    {

                        string message = StringDecoder.GetString(-892132405);

                        if (graceDays > 1)
                        {
                            message += StringDecoder.GetString(-892107082) + graceDays + StringDecoder.GetString(-892132400) + ((graceDays > 1) ? StringDecoder.GetString(-892116697) : string.Empty);
                        }

                        if (!string.IsNullOrEmpty(plugins))
                        {
                            message += StringDecoder.GetString(-892132380) + plugins;
                        }

                        message += StringDecoder.GetString(-892091943);
                        result.Message = message;
                    }
                }

                // An empty product ID in the license matches any expected ID, but a non-empty
                // business field is still refused.
                if (productId.Equals(string.Empty)) {
                    if (IsEmptyValue(business))
                    {
                        Logger.Debug(StringDecoder.GetString(-892132360));
                        return result;
                    }
                    else
                    {
                        result.Message = StringDecoder.GetString(-892132476);
                        result.Status = LicenseState.ERROR;
                        result.Granted = false;
                        return result;
                    }
                } else if (productId.ToUpperInvariant().Equals(expectedProductId.ToUpperInvariant()))
                {
                    Logger.Debug(StringDecoder.GetString(-892132782));
                    if (IsEmptyValue(business))
                    {
                        Logger.Debug(StringDecoder.GetString(-892132360));
                        return result;
                    }
                    else
                    {
                        result.Message = StringDecoder.GetString(-892132476);
                        result.Status = LicenseState.ERROR;
                        result.Granted = false;
                        return result;
                    }
                }
                else
                {
                    // When the license names a product but the caller passes none, the status is
                    // EMPTY_FIELD rather than ERROR.
                    if (string.IsNullOrEmpty(expectedProductId))
                    {
                        result.Message = StringDecoder.GetString(-892132739);
                        result.Status = LicenseState.EMPTY_FIELD;
                        result.Granted = false;
                        return result;
                    }
                    else
                    {
                        result.Message = StringDecoder.GetString(-892132826);
                        result.Status = LicenseState.ERROR;
                        result.Granted = false;
                        return result;
                    }
                }
            }
            else
            {
                if (response.Contains(StringDecoder.GetString(-892132609)))
                {
                    result.Message = StringDecoder.GetString(-892132721);
                    result.Status = LicenseState.LISTED;
                    result.Granted = false;
                    return result;
                }
                else 
                {
                    result.Message = StringDecoder.GetString(-892132028);
                    result.Status = LicenseState.ERROR;
                    result.Granted = false;
                    return result;
                }
            }
        } catch(Exception e)
        {
            result.Message = StringDecoder.GetString(-892132066);
            Logger.Error(StringDecoder.GetString(-892131888), e);                
            result.Status = LicenseState.ERROR;
        }
        return result;
    }

    //Convenience function to return whether the license associated with the current license code is valid at the moment or not.
    public bool IsGranted()
    {
        // Validates the stored code against the stored product ID each time it is called. Neither
        // call updates the status field.
        return ValidateLicense(currentLicenseCode, currentProductId).Granted;
    }

    //Called when the user enters the license key.  Stores the key away and notifies the listeners.
    public LicenseManager.LicenseCheckResult ActivateLicense(string code, string id)
    {
        LicenseCheckResult result = new LicenseCheckResult();
        result.Granted = false;

        code = code.Trim();
        id = id.Trim();

        try
        {
            // Validation runs on the trimmed values, and the same trimmed code is what gets
            // stored.
            result = ValidateLicense(code, id);
            if (result.Granted)
            {
                currentLicenseCode = code;
                status = result.Status;
                string info = Client.GetLicenseInfo(currentLicenseCode);
                // Parsing the client's info for the new code overwrites the product ID, type,
                // grace days and plugins before the callbacks run.
                ParseLicenseInfo(info);
                if (statusChanged != null)
                {
                    statusChanged(currentLicenseType);
                }
                return result;
            }
            else
            {
                // A refused code changes no state. The returned result carries the reason in
                // Message.
                Logger.Debug(result.Message);
            }
        }
        catch (Exception e)
        {
            Logger.Error(StringDecoder.GetString(-892131957), e);
        }
        // If validation throws, the default result is returned with Granted false.
        return result;
    }

    //Resets the license back to demo.
    public void Reset()
    {
        currentLicenseCode = string.Empty;
        currentProductId = string.Empty;
        currentGraceDays = 1;
        currentPlugins = string.Empty;
        // Type 1 is the value ParseLicenseInfo also uses when the type field is missing or
        // unrecognised, and it is the value the callbacks receive here.
        currentLicenseType = 1;
        status = LicenseState.NOT_CHECKED;
        if (statusChanged != null)
        {
            statusChanged(currentLicenseType);
        }
    }

    //Indicates whether a particular plugin type is available with the current license.
    public bool IsEditionAllowed(int type)
    {
        int pluginType = type;
        // Types 2 to 10 are allowed for license types 2 and 3. Type 11 is allowed only for license
        // type 2, and every other type is refused.
        switch (pluginType)
        {
            case 2:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 3:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 4:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 5:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 6:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 7:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 8:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 9:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 10:
                if (currentLicenseType == 2 || currentLicenseType == 3)
                {
                    return true;
                }
                return false;
            case 11:
                if (currentLicenseType == 2)
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    public bool IsEmptyValue(string value)
    {
        // The value must be non-null, because Equals is called on it. Any non-empty string,
        // including whitespace, counts as not empty.
        if (!value.Equals(string.Empty))
        {
            Logger.Debug(StringDecoder.GetString(-892131951));
            return false;
        }
        return true;
    }

    //Reads the cached revocation list from the hard drive as a list of long integers.
    private long[] ReadRevocationList()
    {
        string cacheDirectory = Ixledor.Library.Directories.Cache;
        string licenseCodeInfoFile = cacheDirectory + StringDecoder.GetString(-892132243);
        if (!System.IO.File.Exists(licenseCodeInfoFile))
        {
            // With no cache file, the revocation list is empty rather than null.
            return new long[0];
        }
        string dataFromFile = System.IO.File.ReadAllText(licenseCodeInfoFile);

        System.Collections.Generic.List<long> licenseCrlResult = ParseLicenseCacheInfo(dataFromFile);

        long[] entries = licenseCrlResult.ToArray();

        return entries;
    }

    //This function actually does the reading.
    private static System.Collections.Generic.List<long> ParseLicenseCacheInfo(string data)
    {
        System.Collections.Generic.List<long> entries = new System.Collections.Generic.List<long>();

        try
        {
            //Convert the Base64 input into binary output.
            byte[] bytes = Convert.FromBase64String(data);
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)((bytes[i] ^ 152));
            }

            using (MemoryStream memoryStream = new MemoryStream(bytes))
            using (DeflateStream zipStream = new DeflateStream(memoryStream, CompressionMode.Decompress, true))
            {
                byte[] eight = new byte[8];
                //Read the first 8 bytes as a long, representing the number of entries to read.
                zipStream.Read(eight, 0, 8);
                long numLongs = BitConverter.ToInt64(eight, 0);
                Console.WriteLine(StringDecoder.GetString(-892132229) + numLongs);

                // For example, a count of 2 reads 16 more bytes, so the stream holds 24 bytes in
                // total. A failed decode partway through keeps the values already added.
                for (int index = 0; index < numLongs; ++index)
                {
                    //Read a long
                    zipStream.Read(eight, 0, 8);
                    long l = BitConverter.ToInt64(eight, 0);
                    Console.WriteLine(StringDecoder.GetString(-892132337) + l);
                    entries.Add(l);
                }

            }
        }
        catch (Exception ex)
        {
            // Corrupt or unreadable cache data is only logged. The caller gets whatever entries
            // were read before the failure.
            Logger.Debug(StringDecoder.GetString(-892132347), ex);
        }
        return entries;
    }

    //Returns the current license status.
    public LicenseState GetStatus()
    {
        // A NOT_CHECKED status triggers a validation of the stored code before the field is
        // returned.
        if (status.Equals(LicenseState.NOT_CHECKED))
        {
            IsGranted();
        }
        return status;
    }

    /// <summary>
    /// Synchronized locks on the instance, so adding and removing handlers do not interleave.
    /// Invoking the handlers is done outside this lock.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
    public void AddStatusChangedHandler(StatusChangedHandler e)
    {
        statusChanged += e;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
    public void RemoveStatusChangedHandler(StatusChangedHandler e)
    {
        statusChanged -= e;
    }
    
    /// <summary>
    /// This is a struct, so each caller works on its own copy of the result.
    /// </summary>
    internal struct LicenseCheckResult
    {
        public Boolean Granted;
        public String Message;
        public LicenseState Status;
    };
}
