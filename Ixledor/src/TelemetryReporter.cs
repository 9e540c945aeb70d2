/*
 * Holds the user's options in one cached TelemetryOptions object. GetOptions reads it from
 * options.xml on first use, or creates defaults if the file is absent. Callers change that same
 * object, and SaveCurrentOptions writes it back. Telemetry sends UI events to the service on
 * thread-pool threads. A negative value means "no value" and selects the call that takes none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using log4net;
using Ixledor.Library;
using Ixledor.ServiceComms.IxledorNOWServiceClient;

/// <summary>
/// The user's options: open states of the collapsible boxes, the licence, and which warnings are
/// still shown.
/// </summary>
[DataContract]
internal sealed class TelemetryOptions
{
    /// <summary>
    /// These initialisers run only for new TelemetryOptions(). DataContractSerializer does not run
    /// them when reading, so a member missing from options.xml loads as null or false rather than
    /// these defaults.
    /// </summary>
    [DataMember] public Dictionary<string, bool> cboxStates = new Dictionary<string, bool>();
    [DataMember] public string license;
    [DataMember] public bool showNoSharingWarning = true;
    [DataMember] public bool showSlowInternetWarning = true;
    [DataMember] public bool showNoInternetWarning = true;
    [DataMember] public bool show3GMessage = true;
}

/// <summary>
/// Keeps the options in options.xml in the settings folder.
/// </summary>
internal static partial class TelemetryReporter
{
    private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(TelemetryOptions));
    /// <summary>
    /// Null until the first GetOptions. After that every caller shares this one instance, and it is
    /// what SaveCurrentOptions writes.
    /// </summary>
    private static TelemetryOptions options;

    private static string OptionsPath
    {
        // Plain concatenation, so this relies on Directories.Settings ending with a path
        // separator.
        get { return Directories.Settings + "options.xml"; }
    }

    public static TelemetryOptions GetOptions()
    {
        // The file is read once. Later calls return the cached object even if the file changes. If
        // reading or parsing throws, options stays null, and the next call tries again.
        if (options == null)
        {
            if (File.Exists(OptionsPath))
            {
                using (XmlReader reader = XmlReader.Create(OptionsPath))
                {
                    options = (TelemetryOptions)serializer.ReadObject(reader);
                }
            }
            else
            {
                options = new TelemetryOptions();
            }
        }
        return options;
    }

    public static void SaveCurrentOptions()
    {
        TelemetryOptions current = GetOptions();
        // XmlWriter.Create replaces any existing options.xml.
        using (XmlWriter writer = XmlWriter.Create(OptionsPath, new XmlWriterSettings { Indent = true }))
        {
            serializer.WriteObject(writer, current);
        }
    }
}

/// <summary>
/// Passes UI events to the service's event reporter, off the UI thread; a failure is only logged.
/// </summary>
internal static class Telemetry
{
    private static readonly ILog log = LogManager.GetLogger(typeof(Telemetry));

    public static void openService(string protocol)
    {
        // -1 tells Report to use the call without a value.
        Report("service", protocol, "open", -1);
    }

    public static void shareFiles(string target, ulong size)
    {
        // Clamped before the cast so large sizes do not wrap. For example, 3221225472 bytes
        // becomes 2147483647.
        Report("files", target, "share", (int)Math.Min(size, int.MaxValue));
    }

    public static void uiActionClick(string action, bool value)
    {
        // The action is the bool's text, "True" or "False".
        Report("ui", action, value.ToString(), -1);
    }

    public static void ReportEvent(string name)
    {
        Report("ui", name, "event", -1);
    }

    private static void Report(string section, string feature, string action, int value)
    {
        // Queued so the caller never waits on the service. Events queued close together may arrive
        // in any order.
        System.Threading.ThreadPool.QueueUserWorkItem(delegate
        {
            IxledorWCFClient client = null;
            try
            {
                client = new IxledorWCFClient();
                // Negative values mean "no value". Zero and above go out with the value.
                if (value < 0)
                {
                    client.ReportUIEvent(section, feature, action);
                }
                else
                {
                    client.ReportUIEventValue(section, feature, action, value);
                }
                client.Close();
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed. Abort then drops a channel that could not
                // be used or closed normally.
                log.Warn("Report " + section + "/" + feature + "/" + action, ex);
                if (client != null)
                {
                    client.Abort();
                }
            }
        });
    }
}
