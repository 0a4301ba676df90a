/*
 * The plug-in that the host finds through MEF: it gives one Relay output module per module set.
 */
using System.Collections.Generic;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Plugins;
using Relay.Properties;

namespace Relay
{
    [PluginMetadata("{4C0D6F52-8A1E-4B7D-9F3A-52E1B06A7C19}")]
    public class RelayPlugin : ObsaDexPlugin
    {
        public override string Name => Resources.OutputName;

        public override string Description => Resources.OutputDescription;

        protected override IEnumerable<IFeatureModule> CreateModules(string moduleId)
        {
            return new IFeatureModule[] { new RelayOutput(this, ContextProvider, moduleId) };
        }
    }
}
