/*
 * Host services for plugins: the parent window handle and preferences directories per plugin or
 * per module.
 */
using System;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public interface IPluginContext : IAppContext
	{
		IntPtr GetParentWindowHwnd();
		string GetPreferencesDirectory(string pluginId);
		string GetPreferencesDirectory(string pluginId, string moduleId);
	}
}
