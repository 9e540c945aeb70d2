/*
 * Loads and stores the application's persistent settings as XML, pushing each loaded section into
 * the component that owns it and pulling those values back on save. OpenSettings tries config.xml
 * in the settings folder or defaults.xml in the install folder, then backup.xml or another
 * install-folder file, and otherwise falls back to fresh defaults. Every read goes through DoRead,
 * which accepts both the current IxledorSaveFileXml layout and the older DataStorage layout and
 * then saves at once, so an old file is rewritten in the current layout. Save writes the live
 * state to config.xml and copies it to backup.xml, and both paths share one static lock.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using Ixledor.Library;

namespace FenteLix
{
    public class SaveFile
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SaveFile));

        /// <summary>
        /// Guards both loading and saving; Monitor locks are reentrant, so Save taking it again
        /// from inside OpenSettings (through DoRead) on the same thread does not deadlock.
        /// </summary>
        private static object lockObject = new object();

        public SaveFile()
        {
        }

        /// <summary>
        /// Gives callers no exception and no result; failures are only logged, and the state ends
        /// up either loaded from a file or reset to defaults.
        /// </summary>
        public static void OpenSettings()
        {
            lock (lockObject)
            {
                log.Info("Reading Settings file");
                bool succeeded = false;

                // defaults.xml is read only when config.xml is absent; if config.xml exists but
                // fails to read, the install defaults are skipped and the second stage below runs
                // instead.
                if (File.Exists(Directories.Settings + "\\config.xml"))
                {
                    try
                    {
                        DoRead(Directories.Settings + "\\config.xml");
                        succeeded = true;
                    }
                    catch (Exception e)
                    {
                        log.Debug("Failed to read from xml save file", e);
                    }
                }
                else if (File.Exists(Directories.Install + "\\defaults.xml"))
                {
                    try
                    {
                        DoRead(Directories.Install + "\\defaults.xml");
                        succeeded = true;
                    }
                    catch(Exception e)
                    {
                        log.Debug("Failed to read from xml save file", e);
                    }
                }
                else
                {
                    log.Debug("Could not find any xml save file");
                }

                // Second stage, reached when the first stage found no file or failed to read one;
                // backup.xml is the copy that Save writes after each successful save.
                if (!succeeded)
                {
                    if (File.Exists(Directories.Settings + "\\backup.xml"))
                    {
                        try
                        {
                            DoRead(Directories.Settings + "\\backup.xml");
                            succeeded = true;
                        }
                        catch (Exception e)
                        {
                            log.Error(Strings.Get(-370524598), e);
                        }
                    }
                    else if (File.Exists(Directories.Install + Strings.Get(-370523753)))
                    {
                        try
                        {
                            DoRead(Directories.Install + Strings.Get(-370523753));
                            succeeded = true;
                        }
                        catch (Exception e)
                        {
                            log.Error(Strings.Get(-370524598), e);
                        }
                    }
                    else
                    {
                        log.Debug(Strings.Get(-370523662));
                    }
                }

                // Resets only the service settings, the client list and the IP information;
                // DualServer, NAT, ConnectionPausing and the access rights keep whatever values
                // they already hold.
                if (!succeeded)
                {
                    //We couldn't find any settings file for some reason
                    //Handle gracefully by assuming that we're starting up fresh
                    log.Debug("Could not find any settings file.");
                    IxledorNOWService.GetState().data = new HotspotSettings();
                    ClientRegistry.InitMobileSharingData(new List<IxledorNOWClientData>());
                    IpChooser.SetIpInformation(new IxledorSaveFileXml().ipInformation);
                }
            }
        }

        /// <summary>
        /// Callers catch its exceptions; a failure other than InvalidOperationException skips both
        /// the old-format attempt and the save.
        /// </summary>
        private static void DoRead(string file)
        {
            try
            {
                // A file of the older layout fails to deserialize as IxledorSaveFileXml with
                // InvalidOperationException, which is the signal to try the DataStorage layout;
                // other exceptions propagate to OpenSettings.
                OpenMainSettingsFile(file);
            }
            catch (InvalidOperationException e)
            {
                log.Debug("Failed to read main settings file, trying older format", e);
                OpenOldSettingsFile(file);
            }
            // Runs only after a read succeeded and its reader is closed, so Save can overwrite
            // config.xml and replace backup.xml even when one of them was the file just read.
            Save(); //immediately save.  Can be helpful for data migration
        }

        #region Settings Save/Load
        /// <summary>
        /// Pushes every section of the file into the owning components; a field the file lacks
        /// keeps the value set by the IxledorSaveFileXml constructor.
        /// </summary>
        private static void OpenMainSettingsFile(string file)
        {
            XmlSerializer xs = new XmlSerializer(typeof(IxledorSaveFileXml));
            using (TextReader reader = new StreamReader(file))
            {
                log.Debug("Attempting to deserialize save file");
                IxledorSaveFileXml savefile = (IxledorSaveFileXml)xs.Deserialize(reader);
                // Replaces the service's settings object with the deserialized one instead of
                // copying fields into the existing object.
                IxledorNOWService.GetState().data = savefile.settings;
                IxledorNOWService.powerManagementState = savefile.advanced.powerManagement;
                DualServer.SetNxDomainHandling(savefile.advanced.nxDomain);
                DualServer.SetNxDomainIP(savefile.advanced.nxDomainIP);
                WinPkLib.NAT.SetUPnPServer(savefile.advanced.useUPnPServer);
                WinPkLib.NAT.SetUPnPForwarding(savefile.advanced.useUPnPForwarding);
                ClientRegistry.InitMobileSharingData(savefile.clientInformation);
                ConnectionPausing.Instance.SetPausePolicy(savefile.advanced.usePausePolicy);
                IpChooser.SetIpInformation(savefile.ipInformation);
                IxledorNOWService.DefaultClientAccessRights = savefile.advanced.defaultAccessRights;
            }
        }

        /// <summary>
        /// Reached only when the current layout failed; any exception here propagates out of DoRead
        /// to OpenSettings.
        /// </summary>
        private static void OpenOldSettingsFile(string file)
        {
            XmlSerializer xs = new XmlSerializer(typeof(DataStorage));
            // The whole file is read into memory first, so the file itself is not held open while
            // deserializing.
            TextReader reader = new StringReader(File.ReadAllText(file));
            log.Debug("Attempting to deserialize save file");
            DataStorage savefile = (DataStorage)xs.Deserialize(reader);
            OpenOldData(savefile);
            reader.Close();
        }

        /// <summary>
        /// Copies what the old format holds and takes everything else from a fresh
        /// IxledorSaveFileXml's defaults, so a migrated install gets current defaults for internet,
        /// pause policy, IP information and access rights.
        /// </summary>
        private static void OpenOldData(DataStorage olddata)
        {
            // Reuses the existing settings object when there is one, so only the fields assigned
            // below change and the other HotspotSettings fields keep their current values.
            HotspotSettings newdata = IxledorNOWService.GetSettings();
            if (newdata == null)
            {
                newdata = new HotspotSettings();
                IxledorNOWService.GetState().data = newdata;
            }
            newdata.currentAPGuid = olddata.currentAPGuid;
            newdata.currentAPMode = olddata.currentAPMode;
            // The old file's internet flag and GUID are not copied; a new IxledorSaveFileXml is
            // built for each default read here and below.
            newdata.internet = new IxledorSaveFileXml().settings.internet;
            newdata.internetGuid = new IxledorSaveFileXml().settings.internetGuid;
            newdata.maxClients = olddata.maxClients;
            newdata.password = olddata.password;
            // A migrated configuration is always marked as not configured to run.
            newdata.ConfiguredToRun = false;
            newdata.ssid = olddata.ssid;
            DualServer.SetNxDomainHandling(olddata.nxDomain);
            WinPkLib.NAT.SetUPnPServer(olddata.useUPnPServer);
            WinPkLib.NAT.SetUPnPForwarding(olddata.useUPnPForwarding);
            ClientRegistry.InitMobileSharingData(olddata.clientList);
            ConnectionPausing.Instance.SetPausePolicy(new IxledorSaveFileXml().advanced.usePausePolicy);
            IpChooser.SetIpInformation(new IxledorSaveFileXml().ipInformation);
            IxledorNOWService.DefaultClientAccessRights = new IxledorSaveFileXml().advanced.defaultAccessRights;
        }

        /// <summary>
        /// Writes config.xml from the live component state, then replaces backup.xml with a copy of
        /// it; every exception is logged and swallowed, so callers cannot tell whether the save
        /// succeeded.
        /// </summary>
        public static void Save()
        {
            // When AppFlags.DEBUG is set, neither config.xml nor backup.xml is touched, and that
            // includes the save DoRead makes after a load.
            if (AppFlags.DEBUG)
                return; //We are in debug mode, so we don't want to actually save anything right now

            try
            {
                lock(lockObject)
                {
                    XmlSerializer xs = new XmlSerializer(typeof(IxledorSaveFileXml));
                    if (!Directory.Exists(Directories.Settings))
                    {
                        Directory.CreateDirectory(Directories.Settings);
                    }
                    // StreamWriter on an existing path overwrites it, so config.xml is truncated
                    // before serialization begins.
                    TextWriter writer = new StreamWriter(Directories.Settings + "\\config.xml");
                    IxledorSaveFileXml savefile = new IxledorSaveFileXml();
                    savefile.settings = IxledorNOWService.GetSettings();
                    savefile.clientInformation = ClientRegistry.GetMobileSharingData();
                    savefile.ipInformation = IpChooser.GetIpInformation();
                    savefile.advanced.nxDomain = DualServer.GetNxDomainHandling();
                    savefile.advanced.nxDomainIP = DualServer.GetNxDomainIP();
                    savefile.advanced.usePausePolicy = ConnectionPausing.Instance.GetPausePolicy();
                    savefile.advanced.powerManagement = IxledorNOWService.powerManagementState;
                    savefile.advanced.useUPnPServer = WinPkLib.NAT.GetUPnPServer();
                    savefile.advanced.useUPnPForwarding = WinPkLib.NAT.GetUPnPForwarding();
                    // Only the Internet and Local values are copied into the rights object that
                    // AdvancedOptions already holds; the service's own object is not stored.
                    savefile.advanced.defaultAccessRights.Internet = IxledorNOWService.DefaultClientAccessRights.Internet;
                    savefile.advanced.defaultAccessRights.Local = IxledorNOWService.DefaultClientAccessRights.Local;
                    xs.Serialize(writer, savefile);
                    writer.Close();

                    // File.Copy without the overwrite flag throws when the target exists, hence
                    // the delete first; if serialization threw above, this step is skipped and the
                    // previous backup survives.
                    if (File.Exists(Directories.Settings + "\\backup.xml"))
                    {
                        File.Delete(Directories.Settings + "\\backup.xml");
                    }
                    File.Copy(Directories.Settings + "\\config.xml", Directories.Settings + "\\backup.xml");
                }
            }
            catch (Exception e)
            {
                log.Error("Settings save file could not be saved", e);
            }
        }

        #endregion

        #region Classes

        /// <summary>
        /// Current file layout. XmlSerializer calls this constructor before reading, so a file
        /// missing a section still yields usable defaults, and Save can assign into advanced
        /// without a null check.
        /// </summary>
        public class IxledorSaveFileXml
        {
            public IpChooser.IpInformation ipInformation;

            public HotspotSettings settings;

            public AdvancedOptions advanced;

            public List<IxledorNOWClientData> clientInformation;

            public IxledorSaveFileXml()
            {
                ipInformation = new IpChooser.IpInformation();
                settings = new HotspotSettings();
                advanced = new AdvancedOptions();
                clientInformation = new List<IxledorNOWClientData>();
            }
        }

        /// <summary>
        /// Older flat layout read by OpenOldSettingsFile; any field absent from an old file keeps
        /// its constructor value, for example maxClients stays 10.
        /// </summary>
        public class DataStorage
        {
            public string ssid;
            public string password;
            public bool internet;
            public string internetGuid;
            public string currentAPGuid;
            public SharingMode currentAPMode;
            public int maxClients;
            public bool running;
            public NxDomainState nxDomain;
            public bool useUPnPServer;
            public bool useUPnPForwarding;
            public List<IxledorNOWClientData> clientList;

            public DataStorage()
            {
                clientList = new List<IxledorNOWClientData>();
                ssid = AppDefaults.GetInstance().DefaultSsid;
                password = String.Empty;
                currentAPGuid = String.Empty;
                currentAPMode = new SharingMode(SharingType.AP, EncryptionMethod.WPA2);
                maxClients = 10;
                running = false;
                internet = true;
                internetGuid = "nointernet";
                nxDomain = NxDomainState.ON;
                useUPnPServer = true;
                useUPnPForwarding = true;
            }
        }
        #endregion
    }
}
