/*
 * Base class for plugins, exported to MEF as IFeature. After Initialize stores the context
 * provider, GetModules lazily builds one module set per subfolder of the plugin's preferences
 * directory. If there are no subfolders, it builds one fresh set under a new GUID, then caches the
 * list. CreateNewSetOfModules appends further sets to that same cached list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
    [FeatureMetadata(CurrentVersion.ArchitectureVersion)]
    [InheritedExport(typeof(IFeature))]
    public abstract class ObsaDexPlugin : IFeature
    {
        private List<IFeatureModule> _modules;

        public abstract string Name { get; }
        public abstract string Description { get; }

        /// <summary>
        /// Throws NotImplementedException if the concrete type lacks PluginMetadataAttribute.
        /// </summary>
        public string Id => GetPluginMetadata().PluginId;
        /// <summary>
        /// Version of the assembly that holds the concrete plugin type, not this base class.
        /// </summary>
        public Version Version => GetType().Assembly.GetName().Version;
        public bool IsEnabled => true;

        protected IAppContextProvider ContextProvider { get; private set; }

        protected abstract IEnumerable<IFeatureModule> CreateModules(string moduleId);

        public virtual void Initialize(IAppContextProvider appContextProvider)
        {
            ContextProvider = appContextProvider;
        }

        public IEnumerable<IFeatureModule> GetModules()
        {
            // Initialize must run first, because LoadModules reads ContextProvider, which is null
            // until then.
            return _modules ?? (_modules = LoadModules());
        }

        public IEnumerable<IFeatureModule> CreateNewSetOfModules()
        {
            // The saved sets are loaded first, before the new set's settings folder exists.
            GetModules();
            var newModules = CreateModules(Guid.NewGuid().ToString("B"));
            // GetModules above guarantees that _modules is non-null here.
            _modules.AddRange(newModules);
            return newModules;
        }

        private List<IFeatureModule> LoadModules()
        {
            var modules = new List<IFeatureModule>();

            // Folder names become module IDs; if the preferences directory is missing,
            // GetDirectories throws.
            var settingsDirectories = Directory.GetDirectories(ContextProvider.GetContext<IPluginContext>().GetPreferencesDirectory(Id));
            foreach (var settingsDirectory in settingsDirectories)
            {
                var moduleId = Path.GetFileName(settingsDirectory);
                modules.AddRange(CreateModules(moduleId));
            }

            if (!modules.Any())
            {
                // A braced GUID string becomes the ID, the same form CreateNewSetOfModules uses.
                modules.AddRange(CreateModules(Guid.NewGuid().ToString("B")));
            }

            return modules;
        }

        private PluginMetadataAttribute GetPluginMetadata()
        {
            var attribute = Attribute.GetCustomAttribute(GetType(), typeof(PluginMetadataAttribute));
            if (attribute == null)
            {
                throw new NotImplementedException("Output does not have an PluginMetadataAttribute");
            }

            return (PluginMetadataAttribute)attribute;
        }
    }
}
