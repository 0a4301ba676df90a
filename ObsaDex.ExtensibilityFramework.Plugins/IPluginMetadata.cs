namespace ObsaDex.ExtensibilityFramework.Plugins
{
	/// <summary>
	/// Contains the metadata required to identify and validate whether a plugin can be run.
	/// </summary>
	/// <seealso cref="PluginMetadataAttribute"/>
	public interface IPluginMetadata
	{
		string PluginId { get; }
		string DotNetVersion { get; }
	}
}
