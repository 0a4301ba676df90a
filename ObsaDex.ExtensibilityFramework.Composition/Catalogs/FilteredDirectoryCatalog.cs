/*
 * Builds a MEF catalog from the .dll files of one directory after passing their paths through a
 * caller-supplied ICatalogFilter, then delegates Parts and disposal to an inner
 * SafeDirectoryCatalog.
 */
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace ObsaDex.ExtensibilityFramework.Composition.Catalogs
{
    /// <summary>
    /// Simple class that allows for filtering of the files retrieved from a <see cref="DirectoryCatalog"/>
    /// </summary>
    public sealed class FilteredDirectoryCatalog : ComposablePartCatalog
    {
        private const string _dllFilter = "*.dll";

        private readonly SafeDirectoryCatalog _catalog;

        public override IQueryable<ComposablePartDefinition> Parts => _catalog.Parts;

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "even though we trust _catalog to dispose the loaded Assemblycatalog, the compiler isn't aware.")]
        public FilteredDirectoryCatalog(string directory, ICatalogFilter filter)
        {
            // Only top-level files matching *.dll are listed, and the filter may drop or reorder
            // paths; a missing directory makes Directory.GetFiles throw here, before any catalog
            // exists.
            var files = filter.FilterFiles(Directory.GetFiles(directory, _dllFilter));
            _catalog = new SafeDirectoryCatalog(files);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The inner catalog owns the loaded assembly catalogs, so disposing it releases
                // them.
                _catalog.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
