/*
 * Wraps one captured file as an upload item with a title and description. It is built by one of
 * two factories from the extensibility framework's video or image metadata. Each factory adds
 * exactly one SnagitFile to RecordingFiles and gives the presentation that file's duration.
 */
using System.Collections.Generic;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace Relay.Models
{
    public class SnagitPresentation
    {
        public long Duration;
        public IList<SnagitFile> RecordingFiles = new List<SnagitFile>();
        public string Title { get; set; }
        public string Description { get; set; }

        public static SnagitPresentation CreateSnagitVideoPresentation(string title, string description, VideoMetadata video)
        {
            // The casts truncate rather than round: 1234.9 ms becomes 1234, and fractional
            // dimensions lose their fraction.
            var dur = (long)video.Duration.TotalMilliseconds;

            var newPresentation = new SnagitPresentation
            {
                Duration = dur,
                Title = title,
                Description = description
            };
            var file = new SnagitFile
            {
                FileDuration = dur,
                FileHeight = (int)video.Dimensions.Height,
                FileType = RelayFileType.ScreenRecordingFile,
                FileWidth = (int)video.Dimensions.Width,
                Path = video.FilePath
            };
            newPresentation.RecordingFiles.Add(file);
            return newPresentation;
        }

        public static SnagitPresentation CreateSnagitImagePresentation(string title, string description, ImageMetadata image)
        {
            // Images carry no duration, so both the presentation and its file use 0.
            var newPresentation = new SnagitPresentation
            {
                Duration = 0,
                Title = title,
                Description = description
            };
            var file = new SnagitFile
            {
                FileDuration = 0,
                FileHeight = (int)image.Dimensions.Height,
                FileWidth = (int)image.Dimensions.Width,
                FileType = RelayFileType.ImageFile,
                Path = image.FilePath
            };
            newPresentation.RecordingFiles.Add(file);
            return newPresentation;
        }
    }
}
