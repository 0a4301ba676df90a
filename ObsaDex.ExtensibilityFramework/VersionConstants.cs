/*
 * Holds compile-time string constants visible only within this assembly.
 */
namespace ObsaDex.ExtensibilityFramework
{
	internal static class VersionConstants
	{
		public const string CurrYear = "2018";
		public const string CurrVersion = "2.0.0.0";
	}
}
