/*
 * Lists the media formats known to the plugin API and tags each one with a category and its file
 * extensions. ExtensionsMethods reads these tags, and FileFormatUtils maps an extension back to a
 * member by scanning them in declaration order.
 */
namespace ObsaDex.ExtensibilityFramework.Plugins
{
	public enum FileFormat
	{
		[FileFormatDescription(FileFormatType.Image, ".bmp")] BMP,
		[FileFormatDescription(FileFormatType.Image, ".gif")] GIF,
		[FileFormatDescription(FileFormatType.Image, ".jpg", ".jpeg", ".jpe", ".jif", ".jfif", ".jfi")] JPEG,
		[FileFormatDescription(FileFormatType.Image, ".png")] PNG,
		[FileFormatDescription(FileFormatType.Image, ".tif", ".tiff")] TIFF,
		[FileFormatDescription(FileFormatType.Image, ".emf")] EMF,
		[FileFormatDescription(FileFormatType.Image, ".eps")] EPS,
		[FileFormatDescription(FileFormatType.Image, ".wmf")] WMF,
		[FileFormatDescription(FileFormatType.Image, ".tga")] TGA,
		[FileFormatDescription(FileFormatType.Image, ".ras")] RAS,
		/// <summary>
		/// OS2 shares ".bmp" with BMP, so GetFileFormatFromExtension("bmp") returns BMP because BMP
		/// comes first.
		/// </summary>
		[FileFormatDescription(FileFormatType.Image, ".bmp")] OS2,
		[FileFormatDescription(FileFormatType.Image, ".wfx")] WFX,
		[FileFormatDescription(FileFormatType.Image, ".psd")] PSD,
		[FileFormatDescription(FileFormatType.Image, ".ico")] ICO,
		[FileFormatDescription(FileFormatType.Image, ".cur")] CUR,
		[FileFormatDescription(FileFormatType.Image, ".pdf")] PDF,
		[FileFormatDescription(FileFormatType.Image, ".snag")] SNAG,
		[FileFormatDescription(FileFormatType.Image, ".mht")] MHT,
		[FileFormatDescription(FileFormatType.Image, ".wpg")] WPG,

		[FileFormatDescription(FileFormatType.Video, ".mp4")] MP4,
		[FileFormatDescription(FileFormatType.Video, ".wmv")] WMV,
		[FileFormatDescription(FileFormatType.Video, ".avi")] AVI,
		/// <summary>
		/// AGIF shares ".gif" with GIF but has its own category, so SupportsImages ignores it, and
		/// an extension lookup of ".gif" yields GIF.
		/// </summary>
		[FileFormatDescription(FileFormatType.AnimatedGif, ".gif")] AGIF,
	}
}
