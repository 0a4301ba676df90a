/*
 * Chooses which assembly file paths a FilteredDirectoryCatalog may load.
 */
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Composition.Catalogs
{
    public interface ICatalogFilter
    {
        IEnumerable<string> FilterFiles(IEnumerable<string> filePaths);
    }
}
