/*
 * Class-level MEF metadata attribute whose AppApiVersion property supplies the value read through
 * the IFeatureMetadata view.
 */
using System;
using System.ComponentModel.Composition;

namespace ObsaDex.ExtensibilityFramework
{
	[AttributeUsage( AttributeTargets.Class)]
	[MetadataAttribute]
	public class FeatureMetadataAttribute : Attribute
	{
		public FeatureMetadataAttribute(string appApiVersion)
		{
			AppApiVersion = appApiVersion;
		}

		public string AppApiVersion { get; }
	}
}
