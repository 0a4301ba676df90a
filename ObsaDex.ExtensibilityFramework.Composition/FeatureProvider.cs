/*
 * Keeps a list of features, initializing each with the current app context provider as it is
 * added, and returns the modules of enabled features filtered by type. AppContextProvider must be
 * set before any feature is added, and AddFeatures raises FeaturesAdded once per batch.
 */
using System.Collections.Generic;
using System.Linq;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Composition.Exceptions;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    public class FeatureProvider : IFeatureProvider
    {
        /// <summary>
        /// Shared instance, though the public constructor still allows separate providers with
        /// their own feature lists.
        /// </summary>
        public static IFeatureProvider Instance { get; } = new FeatureProvider();

        #region Public Members

        public IAppContextProvider AppContextProvider { get; set; }

        public event System.EventHandler<System.EventArgs> FeaturesAdded;

        private void OnFeaturesAdded(object sender, System.EventArgs eventArgs)
        {
            FeaturesAdded?.Invoke(sender, eventArgs);
        }

        private void AddFeature(IFeature feature)
        {
            if (AppContextProvider == null)
            {
                throw new AppContextProviderIsNullException();
            }

            // Initialize runs before the feature is stored, so a feature whose Initialize throws
            // is never listed.
            feature.Initialize(AppContextProvider);

            _features.Add(feature);
        }

        public void AddFeatures(IEnumerable<IFeature> features)
        {
            // If one feature throws, the features before it stay added and FeaturesAdded is not
            // raised.
            foreach (var feature in features)
            {
                AddFeature(feature);
            }

            OnFeaturesAdded(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Remove a feature that has been loaded.
        /// </summary>
        /// <param name="feature">Feature to remove.</param>
        /// <remarks>Use <see cref="AddFeature"/> or <see cref="AddFeatures"/> to add new features.</remarks>
        public void RemoveFeature(IFeature feature)
        {
            // Removes only the first equal entry and raises no event.
            _features.Remove(feature);
        }

        public IEnumerable<T> GetModules<T>() where T : IFeatureModule
        {
            var modules = new List<T>();
            foreach (var feature in _features)
            {
                // IsEnabled is read on every call, so toggling a feature changes later results
                // without adding it again.
                if (feature.IsEnabled)
                {
                    modules.AddRange(feature.GetModules().OfType<T>());
                }
            }

            return modules;
        }

        #endregion Public Members

        #region Private

        private readonly List<IFeature> _features = new List<IFeature>();

        #endregion Private
    }
}
