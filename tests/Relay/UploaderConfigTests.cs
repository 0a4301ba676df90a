/*
 * Checks how UploaderConfig finds the uploader service. It uses the ImagePath value of the
 * service's key under HKLM and a config file, either in the common application data folder or
 * beside the executable named in ImagePath. Register rewrites the key, or removes it when given
 * null. WriteConfig writes a config with a fixed default endpoint, team id and SSL flag. Each test
 * therefore sets up the machine state it needs first, inside the machine-state collection.
 */
using System.IO;
using Microsoft.Win32;
using Relay.Services;
using Xunit;

namespace Relay.Tests.Relay
{
    [Collection(MachineState.Name)]
    public class UploaderConfigTests
    {
        private const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\RelayUploaderService";
        private static readonly string SharedConfig = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "ObsaDex", "Uploader", "UploaderService.config");

        private static void Register(string imagePath)
        {
            // Clears any earlier key. Passing false means there is no exception when the key is
            // absent.
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            if (imagePath != null)
            {
                using (var key = Registry.LocalMachine.CreateSubKey(ServiceKey))
                {
                    key.SetValue("ImagePath", imagePath);
                }
            }
        }

        private static void WriteConfig(string path, string endpoint, string version = "4.2.0")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<Config><DefaultEndpoint>https://default.example/relay/rest.ashx</DefaultEndpoint><Endpoint>" + endpoint +
                "</Endpoint><UploaderVersion>" + version + "</UploaderVersion><TeamId>team-1</TeamId><IgnoreSslCertificateErrors>TRUE</IgnoreSslCertificateErrors></Config>");
        }

        [Fact]
        public void TheSharedConfigIsReadWhenTheServiceIsRegistered()
        {
            // ImagePath is quoted and may carry arguments after the closing quote.
            Register("\"/opt/uploader/UploaderService.exe\" /service");
            WriteConfig(SharedConfig, "https://Relay.Example/Relay/Rest.ashx");

            var config = new UploaderConfig();
            Assert.True(config.IsUploaderConfigured());
            Assert.Equal("https://Relay.Example/Relay/Rest.ashx", config.Endpoint);
            Assert.Equal("https://relay.example/relay/", config.EndpointForHyperlink);
            Assert.Equal("team-1", config.TeamId);
            // The text "TRUE" reads as true.
            Assert.True(config.IgnoreSsl);
            Assert.Equal("4.2.0", config.UploaderVersion);

            Register(null);
            // Without the service key the uploader counts as unconfigured, even though the shared
            // file is still there.
            Assert.False(new UploaderConfig().IsUploaderConfigured());
        }

        [Fact]
        public void TheLegacyConfigBesideTheServiceIsTheFallback()
        {
            var folder = StubServers.NewFolder();
            File.Delete(SharedConfig);
            Register("\"" + Path.Combine(folder, "UploaderService.exe") + "\"");
            // With no shared file, the config beside the executable named in ImagePath supplies
            // the endpoint.
            WriteConfig(Path.Combine(folder, "UploaderService.config"), "https://legacy.example/relay/rest.ashx");
            Assert.Equal("https://legacy.example/relay/rest.ashx", new UploaderConfig().Endpoint);

            WriteConfig(SharedConfig, "https://shared.example/relay/rest.ashx", version: "");
            // A shared file with an empty UploaderVersion is passed over, and the legacy endpoint
            // still wins.
            Assert.Equal("https://legacy.example/relay/rest.ashx", new UploaderConfig().Endpoint);
        }

        [Fact]
        public void TheProperUploaderIsTheSharedOneWhenItIsInstalled()
        {
            // The path is relative, so it resolves against the current directory.
            var shared = Path.Combine("ObsaDex Shared", "Uploader", "UploaderService.exe");
            Register("\"/opt/other/UploaderService.exe\" /service");
            // While no shared executable exists, any registered uploader counts as proper.
            Assert.True(new UploaderConfig().IsProperUploaderInstalled());

            Directory.CreateDirectory(Path.GetDirectoryName(shared));
            File.WriteAllText(shared, "");
            try
            {
                // Once the shared executable exists, a service pointing elsewhere is not proper.
                // The same path in upper case is proper, so the comparison ignores case. With no
                // service key at all, the check is false.
                Assert.False(new UploaderConfig().IsProperUploaderInstalled());
                Register("\"" + shared.ToUpperInvariant() + "\" /service");
                Assert.True(new UploaderConfig().IsProperUploaderInstalled());
                Register(null);
                Assert.False(new UploaderConfig().IsProperUploaderInstalled());
            }
            finally
            {
                // Removes the folder created under the current directory even if an assertion
                // fails.
                Directory.Delete("ObsaDex Shared", true);
            }
        }
    }
}
