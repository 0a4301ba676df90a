/*
 * Contract for a feature registry: adding and removing features, collecting their modules by type,
 * holding the app context provider and signalling each added batch.
 */
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    public interface IFeatureProvider
    {
        void AddFeatures(IEnumerable<IFeature> features);

        void RemoveFeature(IFeature feature);

        IEnumerable<T> GetModules<T>() where T : IFeatureModule;

        IAppContextProvider AppContextProvider { get; set; }

        event System.EventHandler<System.EventArgs> FeaturesAdded;
    }
}
