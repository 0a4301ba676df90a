/*
 * Reads the FileFormatDescriptionAttribute on a FileFormat member by reflection and exposes its
 * extensions and category as extension methods, which FileFormatUtils and ObsaDexOutput build on.
 */
using System;
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public static class ExtensionsMethods
	{
		private static FileFormatDescriptionAttribute GetDescriptionAttribute(FileFormat fileFormat)
		{
			// An undefined value such as (FileFormat)99 turns into a number string, so no field
			// matches.
			var field = typeof(FileFormat).GetField(fileFormat.ToString());
			if (field != null)
				return Attribute.GetCustomAttribute(field, typeof(FileFormatDescriptionAttribute)) as FileFormatDescriptionAttribute;

			return null;
		}

		public static IEnumerable<string> GetExtensions(this FileFormat fileFormat)
		{
			return GetDescriptionAttribute(fileFormat)?.Extensions;
		}

		public static bool IsOfType(this FileFormat fileFormat, FileFormatType formatType)
		{
			// A missing attribute gives null here, and null compared to the type is false rather
			// than an error.
			return GetDescriptionAttribute(fileFormat)?.Type == formatType;
		}
	}
}
