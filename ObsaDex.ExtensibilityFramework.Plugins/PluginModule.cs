/*
 * Base for plugin modules. Each module copies its plugin's identity at construction and gets its
 * own ID, plugin context and settings directory.
 */
using System;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
    public abstract class PluginModule : IFeatureModule
    {
        protected PluginModule(ObsaDexPlugin plugin, IAppContextProvider appContextProvider, string moduleId)
        {
            // Reads plugin.Id, so this throws if the plugin class lacks PluginMetadataAttribute.
            PluginId = plugin.Id;
            Name = plugin.Name;
            Description = plugin.Description;
            Version = plugin.Version;
            Id = moduleId;

            // A null provider leaves both PluginContext and SettingsDirectory null.
            PluginContext = appContextProvider?.GetContext<IPluginContext>();
            SettingsDirectory = PluginContext?.GetPreferencesDirectory(PluginId, moduleId);
        }

        public string PluginId { get; }
        public string Name { get; }
        public string Description { get; }
        public Version Version { get; }
        public string Id { get; }

        protected IPluginContext PluginContext { get; }
        protected string SettingsDirectory { get; }
    }
}
