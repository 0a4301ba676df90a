/*
 * Carries the features found by a MEFPluginProvider composition to FeaturesDiscovered handlers.
 */
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    public class FeaturesDiscoveredEventArgs : System.EventArgs
    {
        public IEnumerable<IFeature> Features { get; set; }
    }
}
