/*
 * Builds a MEF catalog from a set of assembly files, loading each into its own AssemblyCatalog and
 * keeping only those that load and export at least one part. A file that fails with one of the
 * four caught load errors is skipped, and each rejected catalog is disposed, so one broken file
 * does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    public sealed class SafeDirectoryCatalog : ComposablePartCatalog
    {
        private const string _dllFilter = "*.dll";

        /// <summary>
        /// Owns every accepted assembly catalog; Parts reads through it, and disposing it releases
        /// them.
        /// </summary>
        private readonly AggregateCatalog _catalog = new AggregateCatalog();

        public override IQueryable<ComposablePartDefinition> Parts => _catalog.Parts;

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "even though we trust _catalog to dispose the loaded Assemblycatalog, the compiler isn't aware.")]
        internal SafeDirectoryCatalog(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                AssemblyCatalog assemblyCatalog = null;
                var catalogIsSafe = false;
                try
                {
                    assemblyCatalog = new AssemblyCatalog(file);
                    // ToArray forces part discovery, which is where type-load failures surface; an
                    // assembly with no parts is dropped.
                    if (assemblyCatalog.Parts.ToArray().Any())
                    {
                        _catalog.Catalogs.Add(assemblyCatalog);
                        catalogIsSafe = true;
                    }
                }
                catch (ReflectionTypeLoadException)
                {
                    // Only these four exception types are skipped; any other exception propagates
                    // out of the constructor.
                    continue;
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catch (FileNotFoundException)
                {
                    continue;
                }
                catch (FileLoadException)
                {
                    continue;
                }
                finally
                {
                    // Runs on the skip paths too, disposing a catalog that was created but not
                    // added to the aggregate.
                    if (!catalogIsSafe)
                    {
                        assemblyCatalog?.Dispose();
                    }
                }
            }
        }

        public SafeDirectoryCatalog(string directory) : this(Directory.GetFiles(directory, _dllFilter))
        {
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
