/*
 * Supplies a minimal plug-in for tests. TestPlugin gives the host one TestOutput for each module
 * id it is asked for, passing on its own context provider. TestOutput's capability overrides read
 * settable properties, so a test sets Formats, Mode, Menu or Options before the host queries them;
 * cancelling, progress and multiple output stay off. Output uses the base implementation unless
 * OnOutput is set; when it is set, the delegate's results are returned and the files, listener and
 * token are ignored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace Relay.Tests.Framework
{
    [PluginMetadata("{6F1B7C2E-0000-4000-8000-000000000001}")]
    public class TestPlugin : ObsaDexPlugin
    {
        public override string Name => "Test plug-in";
        public override string Description => "A plug-in of the tests";

        protected override IEnumerable<IFeatureModule> CreateModules(string moduleId)
        {
            return new IFeatureModule[] { new TestOutput(this, ContextProvider, moduleId) };
        }
    }

    public class TestOutput : ObsaDexOutput
    {
        public TestOutput(ObsaDexPlugin plugin, IAppContextProvider provider, string moduleId) : base(plugin, provider, moduleId)
        {
        }

        public Func<IEnumerable<OutputResultInfo>> OnOutput { get; set; }
        public IEnumerable<FileFormat> Formats { get; set; }
        public OutputThreadingMode Mode { get; set; } = OutputThreadingMode.Synchronous;
        public bool Menu { get; set; }
        public bool Options { get; set; }
        /// <summary>
        /// Exposes the base class's SettingsDirectory so a test can read where this module keeps
        /// its settings.
        /// </summary>
        public string Settings => SettingsDirectory;

        public override bool CanCancel => false;
        public override bool CanReportProgress => false;
        public override bool CanShowOptions => Options;
        public override bool CanOutputMultiple => false;
        public override bool HasMenu => Menu;
        public override OutputThreadingMode ThreadingMode => Mode;
        public override IEnumerable<FileFormat> SupportedFileFormats => Formats;

        protected override IEnumerable<OutputResultInfo> Output(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            return OnOutput == null ? base.Output(files, listener, cancelToken) : OnOutput();
        }
    }
}
