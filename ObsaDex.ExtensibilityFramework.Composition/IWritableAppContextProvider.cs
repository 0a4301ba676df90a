/*
 * Extends the read-only context lookup with registration of one context per type.
 */
namespace ObsaDex.ExtensibilityFramework.Composition
{
    public interface IWritableAppContextProvider : IAppContextProvider
    {
        void Add<T>(T context) where T : IAppContext;
    }
}
