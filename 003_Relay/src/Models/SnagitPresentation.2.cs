/*
 * Wraps one capture as an upload presentation holding exactly one SnagitFile. Both factories take
 * the title and description from the caller, take the file path and pixel size from the capture
 * metadata, and set the file type. Video duration is stored in milliseconds on both the
 * presentation and the file, while images always get zero.
 */
using System.Collections.Generic;
using ObsaDex.ExtensibilityFramework.Plugins;


namespace Relay.Models
{
    public class SnagitPresentation
    {
        public IList<SnagitFile> RecordingFiles = new List<SnagitFile>();
        public long Duration;
        public string Title { get; set; }
        public string Description { get; set; }

        public static SnagitPresentation CreateSnagitVideoPresentation(string title, string description, VideoMetadata video)
        {
            // These casts truncate toward zero, so 1500.9 ms gives 1500 and a width of 1919.6
            // gives 1919.
            var duration = (long)video.Duration.TotalMilliseconds;
            var height = (int)video.Dimensions.Height;
            var width = (int)video.Dimensions.Width;

            var path = video.FilePath;

            var presentation = new SnagitPresentation { Duration = duration, Title = title, Description = description };
            var recordingFile = new SnagitFile { FileDuration = duration, FileHeight = height, FileType = RelayFileType.ScreenRecordingFile, FileWidth = width, Path = path };

            presentation.RecordingFiles.Add(recordingFile);

            return presentation;
        }

        public static SnagitPresentation CreateSnagitImagePresentation(string title, string description, ImageMetadata image)
        {
            // Pixel sizes are truncated the same way as for video, and no duration applies to an
            // image.
            string path = image.FilePath;

            var presentation = new SnagitPresentation { Duration = 0, Title = title, Description = description };
            var recordingFile = new SnagitFile
                                    {
                                        FileDuration = 0,
                                        FileHeight = (int)image.Dimensions.Height,
                                        FileWidth = (int)image.Dimensions.Width,
                                        FileType = RelayFileType.ImageFile,
                                        Path = path
                                    };
            presentation.RecordingFiles.Add(recordingFile);

            return presentation;
        }
    }
}
