namespace ObsaDex.ExtensibilityFramework
{
	/// <summary>
	/// Optional interface that can be implemented on the class implementing IFeature
	/// </summary>
	public interface IFeatureMetadata
	{
		/// <summary>
		/// Must be set to IFeatureModule.AppApiVersion. If it is not the framework
		/// will not load the feature.
		/// </summary>
		string AppApiVersion { get; }
	}
}
