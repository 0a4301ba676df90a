/*
 * Discovers IFeature exports with MEF from trusted assemblies and from directories whose .dll
 * files pass a certificate check against a reference assembly, then reports them through
 * FeaturesDiscovered. Each Initialize call builds a fresh aggregate catalog, replaces the
 * composition container and fills the imported feature list by composing this object. The
 * framework's own assembly joins the catalog at most once per call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using ObsaDex.ExtensibilityFramework.Composition.Catalogs;
using ObsaDex.ExtensibilityFramework.Composition.Security;

namespace ObsaDex.ExtensibilityFramework.Composition.Providers
{
    public class MEFPluginProvider : IPluginProvider, IDisposable
    {
        private readonly AssembliesCertificatesVerifier _verifier;
        /// <summary>
        /// Replaced on each Initialize and disposed with this provider; it creates the feature
        /// instances.
        /// </summary>
        private CompositionContainer _pluginCompositionContainer;

        /// <summary>
        /// Filled by ComposeParts; each Lazy creates its feature on first Value access, while its
        /// metadata can be read without creating it.
        /// </summary>
        [ImportMany(typeof(IFeature))]
        // ReSharper disable once InconsistentNaming
        private IEnumerable<Lazy<IFeature, IFeatureMetadata>> _featuresWithMetadata;

        /// <summary>
        /// Guards InitializeMef so the framework assembly catalog is added only once even when both
        /// trusted assemblies and directories are given.
        /// </summary>
        private bool IsCatalogInitialized { get; set; }

        public bool ShouldValidate { get; internal set; } = true;

        public MEFPluginProvider(string pathToAssemblyToVerifyCertificatesAgainst)
        {
            // Null, empty and whitespace paths are rejected; the reference certificate is then
            // read at once by the verifier's constructor.
            if (string.IsNullOrWhiteSpace(pathToAssemblyToVerifyCertificatesAgainst))
            {
                throw new ArgumentNullException(nameof(pathToAssemblyToVerifyCertificatesAgainst));
            }

            _verifier = new AssembliesCertificatesVerifier(new X509CertificateRetriever(),
                pathToAssemblyToVerifyCertificatesAgainst);
        }

        #region Public Members

        public event System.EventHandler<FeaturesDiscoveredEventArgs> FeaturesDiscovered;

        private void OnFeaturesDiscovered(object sender, FeaturesDiscoveredEventArgs e)
        {
            FeaturesDiscovered?.Invoke(sender, e);
        }

        public void Initialize(IEnumerable<Assembly> trustedAssemblies = null, IEnumerable<string> directoryPaths = null)
        {
            using (var catalog = new AggregateCatalog())
            {
                // Each call builds a new catalog, which needs the framework's own assembly again.
                IsCatalogInitialized = false;

                // With both arguments null no catalog is added, so composition finds no features
                // and handlers receive an empty sequence.
                if (trustedAssemblies != null)
                {
                    InitializeAssemblyCatalogs(trustedAssemblies, catalog);
                }

                if (directoryPaths != null)
                {
                    InitializeDirectoryCatalogs(directoryPaths, catalog);
                }

                // The previous container is disposed before it is replaced, releasing the parts it
                // created.
                _pluginCompositionContainer?.Dispose();
                _pluginCompositionContainer = new CompositionContainer(catalog);

                _pluginCompositionContainer.ComposeParts(this);

                // Select is lazy, so handlers read each Lazy's Value as they enumerate, and that
                // is when features are created.
                OnFeaturesDiscovered(this, new FeaturesDiscoveredEventArgs{Features = _featuresWithMetadata.Select(x => x.Value)});
            }
        }

        #endregion Public Members

        #region Private

        private void InitializeMef(AggregateCatalog catalog)
        {
            if (!IsCatalogInitialized)
            {
                var localDllAssembly = typeof(MEFPluginProvider).Assembly;
                catalog.Catalogs.Add(new AssemblyCatalog(localDllAssembly));
            }

            IsCatalogInitialized = true;
        }

        private void InitializeAssemblyCatalogs(IEnumerable<Assembly> trustedAssemblies, AggregateCatalog catalog)
        {
            InitializeMef(catalog);

            foreach (var assembly in trustedAssemblies)
            {
                catalog.Catalogs.Add(new AssemblyCatalog(assembly));
            }
        }

        private void InitializeDirectoryCatalogs(IEnumerable<string> directories, AggregateCatalog catalog)
        {
            InitializeMef(catalog);

            foreach (var directory in directories)
            {
                // Each directory is verified and loaded now, so a missing directory throws during
                // Initialize.
                catalog.Catalogs.Add(new VerifiedDirectoryCatalog(directory, _verifier));
            }
        }

        #endregion Private

        #region Resource Management

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pluginCompositionContainer?.Dispose();
            }
        }

        #endregion Resource Management
    }
}
