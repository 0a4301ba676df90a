/*
 * Loads plug-ins from the test assembly's directory with a fresh folder. It checks that exactly
 * one output module is named Relay and that this module supports images and videos, cannot cancel,
 * output multiple files, show options or show a menu, and uses async/await threading.
 */
using System.IO;
using System.Linq;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;
using Stubs.Host;
using Xunit;

namespace Relay.Tests.Relay
{
    public class RelayPluginTests
    {
        [Fact]
        public void TheHostFindsTheRelayOutputForImagesAndVideos()
        {
            var testAssembly = typeof(RelayPluginTests).Assembly.Location;
            var features = PluginLoader.Load(Path.GetDirectoryName(testAssembly), StubServers.NewFolder(), testAssembly);

            var relay = Assert.Single(features.GetModules<ObsaDexOutput>(), m => m.Name == "Relay");
            Assert.Equal("Output a file to Relay", relay.Description);
            Assert.True(relay.SupportsImages && relay.SupportsVideos);
            // The formats must be FileFormat values 0 through 21, in that order.
            Assert.Equal(Enumerable.Range(0, 22).Cast<FileFormat>(), relay.SupportedFileFormats);
            Assert.False(relay.CanOutputMultiple || relay.CanCancel || relay.CanShowOptions || relay.HasMenu);
            Assert.Equal(OutputThreadingMode.OutputUsingAsyncAwait, relay.ThreadingMode);
        }
    }
}
