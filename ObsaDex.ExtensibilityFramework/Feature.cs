/*
 * Base for IFeature implementations: subclasses supply Name and modules, while Initialize does
 * nothing and IsEnabled stays true unless overridden.
 */
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework
{
	public abstract class Feature : IFeature
	{
		public abstract string Name { get; }

		public abstract IEnumerable<IFeatureModule> GetModules();

		public virtual void Initialize(IAppContextProvider appContextProvider)
		{
		}

		public virtual bool IsEnabled
		{
			get
			{
				return true;
			}
		}
	}
}
