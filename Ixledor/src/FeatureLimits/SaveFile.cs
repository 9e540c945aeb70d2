/*
 * Saves the running features to an XML settings file with a backup copy, and loads them back at
 * startup. Save takes a snapshot of every entry in Preferences.RunningFeatures as a Descriptor:
 * the key, the feature's type name, and the ints from Serialize. It writes these to the primary
 * file and then replaces the backup with a copy of that file. OpenSettings reads the primary file
 * and tries the backup only if the primary is missing or throws. Each descriptor is rebuilt
 * through Preferences.CreateFeature and Restore and then added under its id. Both directions lock
 * RunningFeatures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Library = Ixledor.Library;

namespace FeatureLimits
{
    /*
     * Example save file:
     * 
     * <FeatureSaveFileXml>
     *      <descriptors>
     *          <Descriptor>
     *              <type>old</type>
     *              <id>old</id>
     *              <args>
     *                  <int>0</int>
     *                  <int>3</int>
     *              </args>
     *          </Descriptor>
     *      </descriptors>
     * </FeatureSaveFileXml>
     */
    public class SaveFile
    {
        /// <summary>
        /// One logger shared by all the static methods of this class.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SaveFile));

        /// <summary>
        /// One saved feature. type goes to Preferences.CreateFeature, id is the key in
        /// RunningFeatures, and args is the array that Serialize produced and Restore takes back.
        /// XmlSerializer writes these public fields as elements of the same names, as in the
        /// example above.
        /// </summary>
        public struct Descriptor
        {
            public String type;
            public String id;
            public int[] args;
        }

        /// <summary>
        /// Root element of the file. XmlSerializer needs its public parameterless constructor.
        /// </summary>
        public class FeatureSaveFileXml
        {
            public List<Descriptor> descriptors; 
            
            public FeatureSaveFileXml()
            {
                // Save can add to this list directly. XmlSerializer also runs this constructor, so
                // a file with no descriptors element leaves an empty list rather than null.
                this.descriptors = new List<Descriptor>();
            }
        }

        //We wrap most of the deserialization in a try block but have inner functions so that we 
        //still keep whatever features we've deserialized even if we fail halfway through.
        public static void OpenSettings()
        {
            log.Info("Deserializing feature settings");

            //first try the primary
            bool success = false;
            if (File.Exists(Library.Directories.Settings + @"/feature_settings.xml"))
            {
                try
                {
                    deserialize(Library.Directories.Settings + @"/feature_settings.xml");
                    // Reached when deserialize returns, even if some entries were skipped or
                    // failed on their own inside deserializeXML.
                    success = true;
                }
                catch (Exception e)
                {
                    log.Debug("Exception occured deserializing features", e);
                }
            }
            else
            {
                log.Debug("No settings file to deserialize");
            }

            //if we're not sucessful, snag features from the backup
            if (!success)
            {
                // The backup is only tried when the primary file is missing or threw. Features
                // already added from the primary stay in RunningFeatures.
                if (File.Exists(Library.Directories.Settings + @"/feature_settings..xml"))
                {
                    try
                    {
                        deserialize(Library.Directories.Settings + @"/feature_settings..xml");
                        success = true;
                    }
                    catch (Exception e)
                    {
                        log.Error("Exception occured deserializing features from old save", e);
                    }
                }
                else
                {
                    log.Debug("No old settings file to deserialize");
                }
            }

            // OpenSettings never throws. On failure RunningFeatures keeps whatever was added
            // before the failure.
            if (!success)
            {
                log.Debug("Deserialization unsuccessful");
            }
        }

        /// <summary>
        /// XmlSerializer reports malformed or mismatched content as InvalidOperationException. That
        /// is logged here and rethrown, so OpenSettings falls back to the backup.
        /// </summary>
        private static void deserialize(String path)
        {
            // Only InvalidOperationException is logged here. Other exceptions, such as I/O errors
            // from opening the file, go straight to OpenSettings.
            try
            {
                //XML
                deserializeXML(path);
            }
            catch (InvalidOperationException e)
            {
                log.Debug("Settings file in wrong format", e);
                throw;
            }
        }

        private static void deserializeXML(String path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FeatureSaveFileXml));
            using (TextReader reader = new StreamReader(path))
            {
                log.Debug("Deserializing as XML");
                // If the root element doesn't match FeatureSaveFileXml, Deserialize throws
                // InvalidOperationException, which is handled in deserialize.
                FeatureSaveFileXml xml = (FeatureSaveFileXml)serializer.Deserialize(reader);

                //Add to features list
                Preferences preferences = Preferences.GetInstance();
                // Save locks the same collection, so it can't take a snapshot of a half-loaded
                // set.
                lock (preferences.RunningFeatures)
                {
                    foreach (Descriptor d in xml.descriptors)
                    {
                        // A null result skips only this entry; the loop goes on with the next
                        // descriptor.
                        ISavedFeature f = Preferences.CreateFeature(d.type);

                        if (f == null)
                        {
                            log.Error("Big time error: Feature not created for " + d.type);
                            continue;
                        }

                        // The id is the key in RunningFeatures, so an entry without one is
                        // skipped.
                        if (String.IsNullOrEmpty(d.id))
                        {
                            log.Error("ID is null in file. Should be impossible");
                            continue;
                        }

                        // Restore runs before Add, so a feature whose Restore throws never enters
                        // the set. An exception from either call skips only this entry.
                        try
                        {
                            f.Restore(d.args);
                            preferences.RunningFeatures.Add(d.id, f);
                        }
                        catch (Exception e)
                        {
                            log.Error("Error deserializing", e);
                        }
                    }
                }
            }
        }

        public static void Save()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FeatureSaveFileXml));

                if (!Directory.Exists(Library.Directories.Settings))
                {
                    Directory.CreateDirectory(Library.Directories.Settings);
                }

                FeatureSaveFileXml toSave = new FeatureSaveFileXml();

                //add descriptors
                Preferences preferences = Preferences.GetInstance();
                // Holding the lock gives a consistent snapshot, even if other code changes the
                // features at the same time.
                lock (preferences.RunningFeatures)
                {
                    foreach (KeyValuePair<String, ISavedFeature> p in preferences.RunningFeatures)
                    {
                        Descriptor val = new Descriptor();
                        val.id = p.Key;
                        val.type = p.Value.GetTypeName();
                        // Each feature picks its own int encoding. Restore must accept the same
                        // array when it is read back.
                        val.args = p.Value.Serialize();

                        toSave.descriptors.Add(val);
                    }
                }

                // If this throws, the writer is still closed, the backup handling below is
                // skipped and the outer catch only logs.
                using (TextWriter writer = new StreamWriter(Library.Directories.Settings + @"/feature_settings.xml"))
                {
                    serializer.Serialize(writer, toSave);
                }

                // The backup is only refreshed after the primary was written without an exception.
                // It is deleted first because File.Copy without overwrite throws when the
                // destination exists.
                if (File.Exists(Library.Directories.Settings + @"/feature_settings..xml"))
                {
                    File.Delete(Library.Directories.Settings + @"/feature_settings..xml");
                }

                // The backup becomes a copy of the file just written, so OpenSettings can fall
                // back to the last complete save.
                File.Copy(Library.Directories.Settings + @"/feature_settings.xml", Library.Directories.Settings + @"/feature_settings..xml");
            }
            catch (Exception e)
            {
                // Save never throws to its caller. A failure is only logged.
                log.Error("Could not save to settings file", e);
            }
        }
    }
}
