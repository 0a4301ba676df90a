/*
 * Loads MEF parts only from the .dll files in a directory whose signing certificate matches the
 * verifier's reference. The surviving paths go to a SafeDirectoryCatalog, which supplies Parts and
 * is disposed with this catalog.
 */
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ObsaDex.ExtensibilityFramework.Composition.Security;

namespace ObsaDex.ExtensibilityFramework.Composition.Catalogs
{
    internal sealed class VerifiedDirectoryCatalog : ComposablePartCatalog
    {
        private const string _dllFilter = "*.dll";

        private readonly SafeDirectoryCatalog _catalog;

        public override IQueryable<ComposablePartDefinition> Parts => _catalog.Parts;

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "even though we trust _catalog to dispose the loaded Assemblycatalog, the compiler isn't aware.")]
        internal VerifiedDirectoryCatalog(string directory, AssembliesCertificatesVerifier verifier)
        {
            // ToArray runs every certificate check once, in the constructor; files that fail are
            // never opened as assemblies, and files added to the directory later are not seen.
            var files = Directory.GetFiles(directory, _dllFilter)
                   .Where(verifier.VerifyCertificates).ToArray();

            _catalog = new SafeDirectoryCatalog(files);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _catalog.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
