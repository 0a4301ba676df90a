/*
 * Architecture version string passed to the FeatureMetadata attribute on ObsaDexPlugin.
 */
namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public static class CurrentVersion
	{
		public const string ArchitectureVersion = "2.0.0";
	}
}
