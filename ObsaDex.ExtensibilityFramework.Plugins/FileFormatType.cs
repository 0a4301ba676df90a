/*
 * Categories a FileFormat belongs to; AnimatedGif is kept apart from Image.
 */
namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public enum FileFormatType
	{
		Image,
		Video,
		AnimatedGif
	}
}
