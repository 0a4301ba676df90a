/*
 * Supplies the server endpoint, team id, uploader version and SSL flag from the local uploader
 * service's XML config. Each non-fixed getter first calls LoadDataFromUploaderConfig, which needs
 * the service registry key, reads the shared config under the common application data folder and
 * falls back to the config beside the service executable. Values are cached in private fields, and
 * a later read overwrites only the tags it finds, so a tag that vanishes keeps its old value.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace Relay.Services
{
    public class UploaderConfig : IUploaderConfig
    {
        private string _uploaderVersion;
        private string _defaultEndpoint;
        private string _endpoint;
        private string _teamId;
        private bool _ignoreSsl;

        public string ApiKey
        {
            get { return "YOUR_API_KEY"; }
        }

        //We only use v2.0.0 for all APIs, for now.
        public string ApiVersion
        {
            get { return "2.0.0"; }
        }

        public string ComputerName
        {
            get { return Environment.MachineName; }
        }

        //LoadDataFromUploaderConfig is called at every getter request.  This might be overkill, but we don't know if
        //the Endpoint gets refreshed from some different process (i.e the uploader installer)
        public string UploaderVersion
        {
            get
            {
                LoadDataFromUploaderConfig();
                return _uploaderVersion;
            }
        }

        //Comments on the way the URL for Endpoint and EndpointForHypelink gets configured:
        //Endpoint, containing the service name, gets used for background calls to the server (like Authentication, GetProfiles, PostPresentation, etc)
        //The EndpointForHypelink gets copied to the user's clipboard, so we want to maintain the human-readable version that allows the "Relay" keyword

        //In the Enterprise, we authenticate to a specific server... but the server redirects us to another hostname in the background.. but the cert may CN on the 
        //enterprise server, not on the cloud server, yielding a certificate mismatch.
        //So... we can't think of URLs as just the hostname... we need the complete URL for our root

        //To edit the uploaderconfig.exe file, use the uploader installer .exe, not your SDK's Change URL

        public string EndpointForHyperlink
        {
            get
            {
                //Called at every getter request...
                //it's possible that the endpoint gets changed when we are already up and running. I'm not positive we notice... but - we won't break at least.
                LoadDataFromUploaderConfig();
                // The whole URL is lowercased before the replace, so any casing of rest.ashx is
                // removed: a path ending in /Relay/Rest.ashx ends in /relay/. This throws while no
                // read has set _endpoint.
                return _endpoint.ToLower().Replace("rest.ashx", "");
            }
        }

        public string Endpoint
        {
            get
            {
                LoadDataFromUploaderConfig();
                return _endpoint;
            }
        }

        public string TeamId
        {
            get
            {
                LoadDataFromUploaderConfig();
                return _teamId;
            }
        }

        public bool IgnoreSsl
        {
            get
            {
                LoadDataFromUploaderConfig();
                return _ignoreSsl;
            }
        }

        public bool IsUploaderConfigured()
        {
            LoadDataFromUploaderConfig();
            // Needs both DefaultEndpoint and Endpoint, but not UploaderVersion, which
            // ReadUploaderConfigFile does require.
            return (!string.IsNullOrEmpty(_defaultEndpoint) && !string.IsNullOrEmpty(_endpoint));
        }

        /// <summary>
        /// Without the registry key nothing is read, not even the shared file, and the cached
        /// fields keep earlier values. The legacy file is tried when the shared one is absent or
        /// lacks Endpoint or UploaderVersion. Partial shared values can survive that second read.
        /// </summary>
        public void LoadDataFromUploaderConfig()
        {
            var registryPath = RelayConfiguration.GetRelayUploaderServiceRegKey();
            if (registryPath == null)
            {
                return;
            } 
            if (!LoadDataFromCommonUploaderConfig())
            {
                LoadDataFromLegacyUploaderConfig(registryPath);
            }
        }

        private bool LoadDataFromLegacyUploaderConfig(RegistryKey relayUploaderServiceKey)
        {
            var configFilePath = relayUploaderServiceKey.GetValue("ImagePath") as string;

            if (configFilePath == null)
            {
                return false;
            }
            // ImagePath is the service command line. Removing the /service switch and the quotes
            // leaves the executable path, and swapping .exe for .config names its config file.
            configFilePath = configFilePath.Replace("/service", "").Replace("\"", "");
            configFilePath = configFilePath.Replace(".exe", ".config");
            return ReadUploaderConfigFile(configFilePath);
        }

        private bool LoadDataFromCommonUploaderConfig()
        {
            var configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObsaDex");
            configFilePath = Path.Combine(configFilePath, @"Uploader");
            configFilePath = Path.Combine(configFilePath, @"UploaderService.config");
            return ReadUploaderConfigFile(configFilePath);
        }

        /// <summary>
        /// An absent shared executable counts as proper. Otherwise the registered service must
        /// point at that same file, compared trimmed and lowercased. A missing key or ImagePath
        /// counts as not proper.
        /// </summary>
        public bool IsProperUploaderInstalled()
        {
            if (!File.Exists(CommonUploaderLocation()))
            {
                return true;
            }

            var registryPaths = RelayConfiguration.GetRelayUploaderServiceRegKey();

            if (registryPaths == null)
            {
                return false;
            }

            var imagePath = registryPaths.GetValue("ImagePath") as string;
            if (imagePath == null)
            {
                return false;
            }
            imagePath = imagePath.Replace("/service", "").Replace("\"", "");

            return (CommonUploaderLocation().ToLower().Trim() == imagePath.ToLower().Trim());
        }

        private string CommonUploaderLocation()
        {
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
            string obsaDexProgramFilesFolderPath = Path.Combine(programFilesPath, "ObsaDex Shared");
            var uploaderServiceFolderPath = Path.Combine(obsaDexProgramFilesFolderPath, "Uploader");
            return Path.Combine(uploaderServiceFolderPath, "UploaderService.exe");
        }

        /// <summary>
        /// Returns false without touching the fields when the file is absent. Tags match anywhere
        /// in the document, and the first occurrence wins.
        /// </summary>
        private bool ReadUploaderConfigFile(string configPath)
        {
            if (!File.Exists(configPath))
            {
                return false;
            }
            var doc = new XmlDocument();
            doc.Load(configPath);
            var defaultEndpoint = doc.GetElementsByTagName("DefaultEndpoint");
            if (defaultEndpoint.Count > 0)
            {
                _defaultEndpoint = defaultEndpoint[0].InnerText;
            }

            var endpoint = doc.GetElementsByTagName("Endpoint");
            if (endpoint.Count > 0)
            {
                _endpoint = endpoint[0].InnerText;
            }

            var uploaderVersion = doc.GetElementsByTagName("UploaderVersion");
            if (uploaderVersion.Count > 0)
            {
                _uploaderVersion = uploaderVersion[0].InnerText;
            }

            var teamId = doc.GetElementsByTagName("TeamId");
            if (teamId.Count > 0)
            {
                _teamId = teamId[0].InnerText;
            }

            var ignoreSsl = doc.GetElementsByTagName("IgnoreSslCertificateErrors");
            if (ignoreSsl.Count > 0)
            {
                // Any other text, including an empty element, stores false.
                _ignoreSsl = ignoreSsl[0].InnerText.Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }

            // Success is judged from the cached fields, so a file without Endpoint still succeeds
            // if an earlier read stored one.
            return (!string.IsNullOrEmpty(_endpoint) && !string.IsNullOrEmpty(_uploaderVersion));
        }
    }
}
