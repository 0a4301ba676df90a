/*
 * Maps a file extension to its FileFormat by scanning the enum's description attributes.
 */
using System;
using System.Linq;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public static class FileFormatUtils
	{
		public static FileFormat GetFileFormatFromExtension(string extension)
		{
			// Both "png" and ".PNG" become dotted and match PNG case-insensitively.
			if (!extension.StartsWith("."))
				extension = "." + extension;

			// The cast to nullable lets FirstOrDefault yield null when nothing matches, which
			// raises the ArgumentException.
			return Enum.GetValues(typeof(FileFormat)).Cast<FileFormat?>().FirstOrDefault(x => x.Value.GetExtensions().Contains(extension, StringComparer.OrdinalIgnoreCase))
				?? throw new ArgumentException("Unknown file extension " + extension, nameof(extension));
		}
	}
}
