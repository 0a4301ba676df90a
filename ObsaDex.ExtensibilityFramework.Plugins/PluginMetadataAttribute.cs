/*
 * Class attribute holding a plugin's ID and .NET version. MEF exposes its properties as export
 * metadata matching IPluginMetadata, and ObsaDexPlugin.Id reads PluginId by reflection.
 */
using System;
using System.ComponentModel.Composition;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
	[MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
	public class PluginMetadataAttribute : Attribute, IPluginMetadata
	{
		public PluginMetadataAttribute(string pluginId, string dotNetVersion = "4.6")
		{
			PluginId = pluginId;
			DotNetVersion = dotNetVersion;
		}

		public string PluginId { get; }
		public string DotNetVersion { get; }
	}
}
