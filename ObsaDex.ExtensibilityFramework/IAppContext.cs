namespace ObsaDex.ExtensibilityFramework
{
	/// <summary>
	/// Marks a context that the host registers with an <see cref="IAppContextProvider"/>.
	/// </summary>
	public interface IAppContext
	{
	}
}
