/*
 * Stores the user's destination list as XML in the roaming AppData ObsaDex\Uploader folder. To
 * write, set Destinations and call SaveRelayDestinations. LoadRelayDestinations reads the file
 * back into Destinations, sorted by Description, and also returns it. A missing file is created
 * holding an empty list. An unreadable file is deleted and replaced by an empty list, so a load
 * that does not fail on writing returns a non-null collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Relay.Models;

namespace Relay.Services
{
    public class RelayDestinationsFileWriter : IRelayDestinationsFileWriter
    {
        private static string SettingsDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObsaDex", "Uploader");

        private static string SettingsFileName => "RelayDestinations.xml";

        private static string SettingsPathWithFileName => Path.Combine(SettingsDirectory, SettingsFileName);

        /// <summary>
        /// Write-only from outside. Readers get the list from LoadRelayDestinations.
        /// </summary>
        public RelayDestinations Destinations { private get; set; }

        public RelayDestinations LoadRelayDestinations()
        {
            CreateSettingsDirectory();
            if (!File.Exists(SettingsPathWithFileName))
            {
                Destinations = new RelayDestinations();
                SaveRelayDestinations();
            }
            else
            {
                try
                {
                    if (Destinations == null)
                    {
                        Destinations = new RelayDestinations();
                    }
                    var formatter = new XmlSerializer(typeof(RelayDestinations));
                    using (TextReader textReader = new StreamReader(SettingsPathWithFileName))
                    {
                        var destinations = (RelayDestinations) formatter.Deserialize(textReader);
                        Destinations = new RelayDestinations();
                        // Entries are added back in Description order, so the returned list is
                        // sorted even when the file is not. The file itself is not rewritten here.
                        foreach (var destination in destinations.OrderBy(d => d.Description))
                        {
                            Destinations.Add(destination);
                        }
                    }
                }
                catch (Exception)
                {
                    File.Delete(SettingsPathWithFileName);
                    Destinations = new RelayDestinations();
                    SaveRelayDestinations();
                }
            }

            return Destinations;
        }

        public void SaveRelayDestinations()
        {
            CreateSettingsDirectory();
            // A null Destinations writes nothing and leaves any existing file as it was.
            if (Destinations != null)
            {
                var serializer = new XmlSerializer(typeof(RelayDestinations));
                using (TextWriter textWriter = new StreamWriter(SettingsPathWithFileName))
                {
                    serializer.Serialize(textWriter, Destinations);
                }
            }
        }

        private static void CreateSettingsDirectory()
        {
            if (!Directory.Exists(SettingsDirectory))
            {
                Directory.CreateDirectory(SettingsDirectory);
            }
        }
    }
}
