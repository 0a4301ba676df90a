/*
 * Base for import modules. ImportFilesAsync takes a listener whose single callback receives file
 * paths, names and a success flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObsaDex.ExtensibilityFramework.Plugins.Import
{
    public interface IImportListener
    {
        void ImportComplete(IEnumerable<string> filePaths, IEnumerable<string> fileName, bool successful);
    }

    public abstract class ObsaDexImport : PluginModule
    {
        protected ObsaDexImport(ObsaDexPlugin plugin, IAppContextProvider appContextProvider, string moduleId) : base(plugin, appContextProvider, moduleId)
        {
        }

        public abstract Task ImportFilesAsync(IImportListener listener);
    }
}
