/*
 * Tests how ObsaDexPlugin builds module sets, using TestPlugin, and how its output module behaves.
 * Each plug-in is initialized with a HostPluginContext over a new folder, so its preferences
 * directory starts empty. GetModules makes one module set per settings folder found there, or a
 * single new set named by a GUID when there are none. The output tests set TestOutput's hooks to
 * check failures, threading modes, formats, and the optional menu and options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Composition;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;
using Stubs.Host;
using Xunit;

namespace Relay.Tests.Framework
{
    public class PluginTests
    {
        /// <summary>
        /// Registers the context as IPluginContext before Initialize, then hands it back so a test
        /// can find the plug-in's preferences directory.
        /// </summary>
        private static TestPlugin CreatePlugin(out HostPluginContext context)
        {
            context = new HostPluginContext(StubServers.NewFolder());
            var contexts = new AppContextProvider();
            contexts.Add<IPluginContext>(context);
            var plugin = new TestPlugin();
            plugin.Initialize(contexts);
            return plugin;
        }

        [Fact]
        public void EachSettingsFolderGivesOneSetOfModules()
        {
            var plugin = CreatePlugin(out var context);
            var preferences = context.GetPreferencesDirectory(plugin.Id);
            // The folders are made before the first GetModules call. Each becomes one module set
            // whose Id is the folder name and whose Settings is the folder's full path.
            Directory.CreateDirectory(Path.Combine(preferences, "first"));
            Directory.CreateDirectory(Path.Combine(preferences, "second"));

            var modules = plugin.GetModules().Cast<TestOutput>().ToList();

            // Directory enumeration order is not fixed, hence the sort. A second GetModules call
            // returns the same instances rather than rebuilding them.
            Assert.Equal(new[] { "first", "second" }, modules.Select(m => m.Id).OrderBy(id => id));
            Assert.Equal(Path.Combine(preferences, "first"), modules.Single(m => m.Id == "first").Settings);
            Assert.Equal("Test plug-in", modules[0].Name);
            Assert.Same(modules[0], plugin.GetModules().First());
        }

        [Fact]
        public void WithoutSettingsFoldersOneNewSetIsMadeAndMoreCanBeAdded()
        {
            var plugin = CreatePlugin(out _);

            // With no settings folders, one set appears, and its Id is a GUID in the braces ("B")
            // format.
            var first = Assert.Single(plugin.GetModules());
            Assert.True(Guid.TryParseExact(((PluginModule)first).Id, "B", out _));

            // CreateNewSetOfModules returns just the new set. GetModules then lists it after the
            // first, and it has its own id.
            var added = Assert.Single(plugin.CreateNewSetOfModules());
            Assert.Equal(new[] { first, added }, plugin.GetModules());
            Assert.NotEqual(((PluginModule)first).Id, ((PluginModule)added).Id);

            // Calling CreateNewSetOfModules before any GetModules call still ends with two sets
            // with distinct ids, the new one among them.
            var fresh = CreatePlugin(out _);
            var set = Assert.Single(fresh.CreateNewSetOfModules());
            Assert.Contains(set, fresh.GetModules());
            Assert.Equal(2, fresh.GetModules().Select(m => ((PluginModule)m).Id).Distinct().Count());
        }

        /// <summary>
        /// PartNotDiscoverable keeps MEF from exporting this class when catalogs scan the test
        /// assembly.
        /// </summary>
        [PartNotDiscoverable]
        private class PluginWithoutMetadata : ObsaDexPlugin
        {
            public override string Name => "none";
            public override string Description => "none";
            protected override IEnumerable<IFeatureModule> CreateModules(string moduleId) => new IFeatureModule[0];
        }

        [Fact]
        public void APluginWithoutMetadataHasNoId()
        {
            // Without export metadata, reading Id throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => new PluginWithoutMetadata().Id);
        }

        /// <summary>
        /// Takes the single module of a plug-in that has no settings folders.
        /// </summary>
        private static TestOutput CreateOutput() => (TestOutput)CreatePlugin(out _).GetModules().Single();

        [Fact]
        public void TryOutputTurnsAThrowIntoAFailedResult()
        {
            var output = CreateOutput();
            // TryOutput catches the thrown exception and reports a single Failed result carrying
            // its message. When OnOutput returns results instead, they pass through unchanged.
            output.OnOutput = () => throw new IOException("disk full");

            var result = Assert.Single(output.TryOutput(new FileMetadata[0], null, CancellationToken.None));
            Assert.Equal(OutputResult.Failed, result.Result);
            Assert.Equal("disk full", result.Message);

            output.OnOutput = () => new[] { new OutputResultInfo { Result = OutputResult.Succeeded, Message = "done" } };
            Assert.Equal("done", output.TryOutput(new FileMetadata[0], null, CancellationToken.None).Single().Message);
        }

        [Fact]
        public async Task TheDefaultOutputsFitTheThreadingMode()
        {
            var output = CreateOutput();
            // In the default mode the synchronous call fails and the async one succeeds. Null
            // files and options are accepted.
            Assert.Equal(OutputResult.Failed, output.TryOutput(null, null, CancellationToken.None).Single().Result);
            Assert.Equal(OutputResult.Succeeded, (await output.TryOutputAsync(null, null, CancellationToken.None)).Single().Result);

            // OutputUsingAsyncAwait reverses this: the synchronous call succeeds and the async one
            // fails with a message.
            output.Mode = OutputThreadingMode.OutputUsingAsyncAwait;
            Assert.Equal(OutputResult.Succeeded, output.TryOutput(null, null, CancellationToken.None).Single().Result);
            var failed = (await output.TryOutputAsync(null, null, CancellationToken.None)).Single();
            Assert.Equal(OutputResult.Failed, failed.Result);
            Assert.NotNull(failed.Message);
        }

        [Fact]
        public void SupportedKindsFollowTheFileFormats()
        {
            var output = CreateOutput();
            // With no formats nothing is supported, and PNG counts as an image. MP4 and AGIF count
            // as video and animated GIF but not as images.
            Assert.False(output.SupportsImages || output.SupportsVideos || output.SupportsAnimatedGifs);

            output.Formats = new[] { FileFormat.PNG };
            Assert.True(output.SupportsImages);
            Assert.False(output.SupportsVideos || output.SupportsAnimatedGifs);

            output.Formats = new[] { FileFormat.MP4, FileFormat.AGIF };
            Assert.False(output.SupportsImages);
            Assert.True(output.SupportsVideos && output.SupportsAnimatedGifs);
        }

        [Fact]
        public void MenuAndOptionsDefaultsThrowOnlyWhenTheOutputClaimsThem()
        {
            var output = CreateOutput();
            // With Menu and Options off, GetMenu gives null and ShowOptions returns without
            // effect. Once the output claims them, the base defaults throw
            // NotImplementedException.
            Assert.Null(output.GetMenu());
            output.ShowOptions();

            output.Menu = true;
            output.Options = true;
            Assert.Throws<NotImplementedException>(() => output.GetMenu());
            Assert.Throws<NotImplementedException>(() => output.ShowOptions());
        }

        [Fact]
        public void ExtensionsMapToFileFormats()
        {
            // Extensions match with or without a leading dot and in any case, and jfif maps to
            // JPEG. An unsupported extension throws ArgumentException.
            Assert.Equal(FileFormat.JPEG, FileFormatUtils.GetFileFormatFromExtension("jfif"));
            Assert.Equal(FileFormat.TIFF, FileFormatUtils.GetFileFormatFromExtension(".tiff"));
            Assert.Equal(FileFormat.GIF, FileFormatUtils.GetFileFormatFromExtension(".gif"));
            Assert.Equal(FileFormat.MP4, FileFormatUtils.GetFileFormatFromExtension(".mp4"));
            Assert.Equal(FileFormat.PNG, FileFormatUtils.GetFileFormatFromExtension(".PNG"));
            Assert.Throws<ArgumentException>(() => FileFormatUtils.GetFileFormatFromExtension(".txt"));

            // AGIF is an animated GIF but GIF is not. TIFF lists both its extensions, the short
            // one first.
            Assert.True(FileFormat.AGIF.IsOfType(FileFormatType.AnimatedGif));
            Assert.False(FileFormat.GIF.IsOfType(FileFormatType.AnimatedGif));
            Assert.True(FileFormat.WMV.IsOfType(FileFormatType.Video));
            Assert.Equal(new[] { ".tif", ".tiff" }, FileFormat.TIFF.GetExtensions());
        }
    }
}
