/*
 * Stand-in for the capture host's plug-in loading. The plug-in folder is loaded with
 * MEFPluginProvider, with the host's own executable as the certificate reference, into a
 * FeatureProvider that holds the host's plug-in context.
 *
 * Under Mono, MEF skips a plug-in assembly when some of its types cannot load, as the Relay
 * plug-in's WPF windows and converters cannot (Mono has no PresentationFramework). For such an
 * assembly that passes the same certificate check, the host composes the feature classes that do
 * load (other classes may name WPF types in their members, which MEF would read).
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Composition;
using ObsaDex.ExtensibilityFramework.Composition.Providers;
using ObsaDex.ExtensibilityFramework.Composition.Security;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace Stubs.Host
{
    public static class PluginLoader
    {
        public static IFeatureProvider Load(string pluginFolder, string preferencesRoot, string certificateReference)
        {
            var contexts = new AppContextProvider();
            contexts.Add<IPluginContext>(new HostPluginContext(preferencesRoot));
            var features = new FeatureProvider { AppContextProvider = contexts };

            using (IDisposable provider = new MEFPluginProvider(certificateReference))
            {
                var plugins = (IPluginProvider)provider;
                plugins.FeaturesDiscovered += (sender, args) => features.AddFeatures(args.Features);
                plugins.Initialize(directoryPaths: new[] { pluginFolder });
            }

            var verifier = new AssembliesCertificatesVerifier(new X509CertificateRetriever(), certificateReference);
            foreach (var file in Directory.GetFiles(pluginFolder, "*.dll").Where(verifier.VerifyCertificates))
            {
                Type[] loadable;
                try
                {
                    Assembly.LoadFrom(file).GetTypes();
                    continue;
                }
                catch (ReflectionTypeLoadException e)
                {
                    loadable = e.Types.Where(t => t != null && IsFeature(t)).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                using (var container = new CompositionContainer(new TypeCatalog(loadable)))
                {
                    features.AddFeatures(container.GetExports<IFeature, IFeatureMetadata>().Select(x => x.Value).ToList());
                }
            }

            return features;
        }

        private static bool IsFeature(Type type)
        {
            try
            {
                return typeof(IFeature).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // A type that loads but whose fields name WPF types, such as an async method's state machine.
                return false;
            }
        }
    }
}
