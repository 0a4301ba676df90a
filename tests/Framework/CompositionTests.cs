/*
 * Tests the composition layer. It discovers features through MEFPluginProvider from a given
 * assembly or from a folder, and checks plug-in files against a reference file's certificate. It
 * also registers features with FeatureProvider, looks up app contexts by type, and builds catalogs
 * that filter files or skip ones that cannot load. Discovery is observed through the
 * FeaturesDiscovered event, which has to fire during Initialize, before the provider is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Composition;
using ObsaDex.ExtensibilityFramework.Composition.Catalogs;
using ObsaDex.ExtensibilityFramework.Composition.Exceptions;
using ObsaDex.ExtensibilityFramework.Composition.Providers;
using ObsaDex.ExtensibilityFramework.Composition.Security;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;
using Stubs.Host;
using Xunit;

namespace Relay.Tests.Framework
{
    public class CompositionTests
    {
        private static readonly string TestAssemblyPath = typeof(TestPlugin).Assembly.Location;

        /// <summary>
        /// Runs one Initialize call on a provider over the test assembly's path. Returns the
        /// features from the last FeaturesDiscovered event, or null if none was raised before
        /// disposal.
        /// </summary>
        private static IEnumerable<IFeature> Discover(Action<IPluginProvider> initialize)
        {
            IEnumerable<IFeature> found = null;
            using (var provider = new MEFPluginProvider(TestAssemblyPath))
            {
                IPluginProvider pluginProvider = provider;
                pluginProvider.FeaturesDiscovered += (sender, args) => found = args.Features.ToList();
                initialize(pluginProvider);
            }
            return found;
        }

        [Fact]
        public void PluginsLoadFromTrustedAssembliesAndFromAFolderOfUnsignedDlls()
        {
            // Discovery works both from an assembly passed in directly and from scanning the
            // folder that holds it. The folder case is matched by feature name.
            var trusted = Discover(p => p.Initialize(new[] { typeof(TestPlugin).Assembly }));
            Assert.Contains(trusted, f => f is TestPlugin);

            var fromFolder = Discover(p => p.Initialize(directoryPaths: new[] { Path.GetDirectoryName(TestAssemblyPath) }));
            Assert.Contains(fromFolder, f => f.Name == "Test plug-in");
        }

        /// <summary>
        /// Maps file names to certificates and hands out a fresh copy on each lookup, or null for a
        /// file it doesn't know.
        /// </summary>
        private class FakeRetriever : IX509CertificateRetriever
        {
            public Dictionary<string, X509Certificate> Certificates = new Dictionary<string, X509Certificate>();

            public X509Certificate Retrieve(string file)
            {
                return Certificates.TryGetValue(file, out var certificate) ? new X509Certificate(certificate) : null;
            }
        }

        [Fact]
        public void AFileMustCarryTheReferenceFilesCertificate()
        {
            // While the reference file host.exe has no certificate, a file without one passes.
            var certificate = new X509Certificate(Convert.FromBase64String(TestCertificate.Base64));
            var retriever = new FakeRetriever();
            var unsigned = new AssembliesCertificatesVerifier(retriever, "host.exe");
            Assert.True(unsigned.VerifyCertificates("plain.dll"));

            // Once host.exe carries the certificate, a verifier built afterwards passes only files
            // with that same certificate.
            retriever.Certificates["host.exe"] = certificate;
            retriever.Certificates["signed.dll"] = certificate;
            var signedHost = new AssembliesCertificatesVerifier(retriever, "host.exe");
            Assert.True(signedHost.VerifyCertificates("signed.dll"));
            Assert.False(signedHost.VerifyCertificates("plain.dll"));
            // The first verifier still refuses signed.dll although the retriever now knows
            // host.exe's certificate. The reference certificate is therefore read when the
            // verifier is built, not on each check.
            Assert.False(unsigned.VerifyCertificates("signed.dll"));
            // The real retriever finds no certificate on the test assembly.
            Assert.Null(new X509CertificateRetriever().Retrieve(TestAssemblyPath));
        }

        /// <summary>
        /// Disabled, and throws if asked for its modules. Adding it alongside TestPlugin must
        /// neither throw nor contribute modules.
        /// </summary>
        private class FailingFeature : Feature
        {
            public override string Name => "off";
            public override bool IsEnabled => false;
            public override IEnumerable<IFeatureModule> GetModules() => throw new InvalidOperationException();
        }

        [Fact]
        public void FeaturesRegisterAndListTheirModulesByType()
        {
            var contexts = new AppContextProvider();
            contexts.Add<IPluginContext>(new HostPluginContext(StubServers.NewFolder()));
            // The AppContextProvider is assigned before any features are added; without one
            // AddFeatures throws, as a later test checks.
            var provider = new FeatureProvider { AppContextProvider = contexts };
            var added = 0;
            provider.FeaturesAdded += (s, e) => added++;

            var plugin = new TestPlugin();
            // Adding TestPlugin and the failing feature in one call raises FeaturesAdded once. It
            // yields one ObsaDexOutput module tagged with the plug-in's id and no import modules.
            provider.AddFeatures(new IFeature[] { plugin, new FailingFeature() });

            Assert.Equal(1, added);
            var output = Assert.Single(provider.GetModules<ObsaDexOutput>());
            Assert.Equal(plugin.Id, output.PluginId);
            Assert.Empty(provider.GetModules<ObsaDex.ExtensibilityFramework.Plugins.Import.ObsaDexImport>());

            // Removing the plug-in drops its modules, and asking for the base IFeatureModule type
            // covers every kind.
            provider.RemoveFeature(plugin);
            Assert.Empty(provider.GetModules<IFeatureModule>());
        }

        [Fact]
        public void AFeatureCannotBeAddedWithoutAnAppContextProvider()
        {
            Assert.Throws<AppContextProviderIsNullException>(() => new FeatureProvider().AddFeatures(new IFeature[] { new TestPlugin() }));
        }

        [Fact]
        public void AppContextsAreAddedOnceAndFoundByType()
        {
            var contexts = new AppContextProvider();
            var context = new HostPluginContext(StubServers.NewFolder());

            // Before anything is added, TryGetContext reports false with a null out value and
            // GetContext throws AppContextNotFoundException.
            Assert.False(contexts.TryGetContext<IPluginContext>(out var missing));
            Assert.Null(missing);
            Assert.Throws<AppContextNotFoundException>(() => contexts.GetContext<IPluginContext>());

            // The registered instance itself comes back. A second registration under the same type
            // throws ArgumentException, even with a different instance.
            contexts.Add<IPluginContext>(context);
            Assert.Same(context, contexts.GetContext<IPluginContext>());
            Assert.True(contexts.TryGetContext<IPluginContext>(out var found));
            Assert.Same(context, found);
            Assert.Throws<ArgumentException>(() => contexts.Add<IPluginContext>(new HostPluginContext(StubServers.NewFolder())));
        }

        private class OnlyTestAssembly : ICatalogFilter
        {
            /// <summary>
            /// Out of everything the directory catalog lists, keeps only the test assembly.
            /// </summary>
            public IEnumerable<string> FilterFiles(IEnumerable<string> filePaths) => filePaths.Where(f => f == TestAssemblyPath);
        }

        [Fact]
        public void CatalogsKeepFilteredFilesAndSkipFilesThatAreNotAssemblies()
        {
            // The filtered catalog over the test assembly's folder still exports TestPlugin.
            using (var filtered = new FilteredDirectoryCatalog(Path.GetDirectoryName(TestAssemblyPath), new OnlyTestAssembly()))
            {
                var exported = new CompositionContainer(filtered).GetExportedValues<IFeature>();
                Assert.Contains(exported, f => f is TestPlugin);
            }

            // Puts a text file named broken.dll beside a copy of the test assembly.
            // SafeDirectoryCatalog must get past the file that is not an assembly and still load
            // parts from the real one.
            var folder = Directory.CreateDirectory(Path.Combine(StubServers.NewFolder(), "catalog")).FullName;
            File.WriteAllText(Path.Combine(folder, "broken.dll"), "not an assembly");
            File.Copy(TestAssemblyPath, Path.Combine(folder, Path.GetFileName(TestAssemblyPath)));
            using (var safe = new SafeDirectoryCatalog(folder))
            {
                Assert.NotEmpty(safe.Parts);
            }
        }
    }
}
