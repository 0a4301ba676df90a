/*
 * Metadata placed on FileFormat fields: one category plus any number of extensions, which are
 * copied into a list at construction.
 */
using System;
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FileFormatDescriptionAttribute : Attribute
	{
		public FileFormatDescriptionAttribute(FileFormatType type, params string[] extensions)
		{
			Extensions = new List<string>(extensions);
			Type = type;
		}

		public IEnumerable<string> Extensions { get; }
		public FileFormatType Type { get; }
	}
}
