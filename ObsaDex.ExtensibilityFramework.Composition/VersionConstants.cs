/*
 * Holds version and year strings as compile-time constants internal to this assembly.
 */
namespace ObsaDex.ExtensibilityFramework.Composition
{
    static class VersionConstants
    {
        public const string CurrYear = "2018";
        public const string CurrVersion = "2.1.0.0";
    }
}
