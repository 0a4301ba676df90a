/*
 * Stores output preferences as RelayOutputSettings.xml in the folder named by the static
 * SettingsDirectory. The constructor already loads, which creates the folder and a default file if
 * needed, so SettingsDirectory must be set before any instance is created. LoadRelayPreferences
 * deserializes the file, or writes defaults when the file is missing or unreadable.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Relay.Models;

namespace Relay.Services
{
    public class RelayPreferencesReaderWriter : IRelayPreferencesReaderWriter
    {
        /// <summary>
        /// Static and shared by all instances. While it is null, creating the folder throws
        /// ArgumentNullException.
        /// </summary>
        public  static string SettingsDirectory { get; set; }

        private static string SettingsFileName => "RelayOutputSettings.xml";

        private static string SettingsPathWithFileName => Path.Combine(SettingsDirectory, SettingsFileName);

        public RelayPreferencesReaderWriter()
        {
            LoadRelayPreferences();
        }

        public RelayPreferences LoadRelayPreferences()
        {
            RelayPreferences relayPreferences = null;
            CreateSettingsDirectory();
            if (!File.Exists(SettingsPathWithFileName))
            {
                SaveRelayPreferences(new RelayPreferences());
            }
            else
            {
                try
                {
                    var formatter = new XmlSerializer(typeof(RelayPreferences));
                    using (TextReader textReader = new StreamReader(SettingsPathWithFileName))
                    {
                        relayPreferences = (RelayPreferences) formatter.Deserialize(textReader);
                    }
                }
                catch (Exception)
                {
                    File.Delete(SettingsPathWithFileName);
                    SaveRelayPreferences(new RelayPreferences());
                }
            }

            // Returns the deserialized object only when the file existed and parsed. Otherwise it
            // returns null after the defaults are written.
            return relayPreferences;
        }

        public void SaveRelayPreferences(RelayPreferences relayPreferences)
        {
            CreateSettingsDirectory();
            // Null preferences write nothing.
            if (relayPreferences != null)
            {
                var serializer = new XmlSerializer(typeof(RelayPreferences));
                using (TextWriter textWriter = new StreamWriter(SettingsPathWithFileName))
                {
                    serializer.Serialize(textWriter, relayPreferences);
                }
            }
        }

        private void CreateSettingsDirectory()
        {
            if (!Directory.Exists(SettingsDirectory))
            {
                Directory.CreateDirectory(SettingsDirectory);
            }
        }
    }
}
