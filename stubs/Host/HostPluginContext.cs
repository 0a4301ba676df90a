/*
 * Stand-in for the capture host's plug-in context: no host window (handle zero), and preference
 * folders under a root folder, created on demand.
 */
using System;
using System.IO;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace Stubs.Host
{
    public class HostPluginContext : IPluginContext
    {
        private readonly string _preferencesRoot;

        public HostPluginContext(string preferencesRoot)
        {
            _preferencesRoot = preferencesRoot;
        }

        public IntPtr GetParentWindowHwnd()
        {
            return IntPtr.Zero;
        }

        public string GetPreferencesDirectory(string pluginId)
        {
            return Directory.CreateDirectory(Path.Combine(_preferencesRoot, pluginId)).FullName;
        }

        public string GetPreferencesDirectory(string pluginId, string moduleId)
        {
            return Directory.CreateDirectory(Path.Combine(_preferencesRoot, pluginId, moduleId)).FullName;
        }
    }
}
