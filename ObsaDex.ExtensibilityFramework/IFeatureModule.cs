namespace ObsaDex.ExtensibilityFramework
{
	/// <summary>
	/// Marks a module that an <see cref="IFeature"/> gives from GetModules.
	/// </summary>
	public interface IFeatureModule
	{
	}
}
