/*
 * Declares a provider that is initialized with optional assemblies and directory paths, both
 * defaulting to null, and that reports discovered features through FeaturesDiscovered.
 */
using System.Collections.Generic;
using System.Reflection;

namespace ObsaDex.ExtensibilityFramework.Composition.Providers
{
    public interface IPluginProvider
    {
        event System.EventHandler<FeaturesDiscoveredEventArgs> FeaturesDiscovered;

        void Initialize(IEnumerable<Assembly> trustedAssemblies = null, IEnumerable<string> directoryPaths = null);
    }
}
