using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework
{
	// if you write one of these, implement it on at least one class marked with a FeatureMetadataAttribute
	// in the same project.
	public interface IFeature
	{

		string Name { get; }

		// during initialization, the framework will pass you a context provider.
		// you can store this provider for future use in modules and menu items.
		void Initialize( IAppContextProvider appContextProvider );
		

		IEnumerable<IFeatureModule> GetModules();

		bool IsEnabled { get; }
	}
}
