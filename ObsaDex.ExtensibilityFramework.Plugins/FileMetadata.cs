/*
 * Immutable descriptions of media files passed to ObsaDexOutput.TryOutput. The base holds path,
 * format, byte size and WPF Size dimensions, and each subclass fixes or adds what its media kind
 * needs.
 */
using System;
using System.Windows;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
    public class FileMetadata
    {
        /// <summary>
        /// The constructor is protected, so only subclasses create instances; they take format
        /// last, while this constructor takes it second.
        /// </summary>
        protected FileMetadata(String filePath, FileFormat format, long fileSize, Size dimensions)
        {
            FilePath = filePath;
            Format = format;
            FileSize = fileSize;
            Dimensions = dimensions;
        }

        public String FilePath { get; }

        public FileFormat Format { get; }

        public long FileSize { get; }

        public Size Dimensions { get; }
    }

    public class ImageMetadata : FileMetadata
    {
        public ImageMetadata(string filePath, long fileSize, Size dimensions, FileFormat format)
            : base(filePath, format, fileSize, dimensions)
        {
        }
    }

    public class VideoMetadata : FileMetadata
    {
        /// <summary>
        /// Only this subclass adds Duration, and its format defaults to MP4.
        /// </summary>
        public VideoMetadata(string filePath, TimeSpan duration, long fileSize, Size dimensions, FileFormat format = FileFormat.MP4) 
            : base(filePath, format, fileSize, dimensions)
        {
            Duration = duration;
        }

        public TimeSpan Duration { get; }
    }

    public class AnimatedGifMetadata : FileMetadata
    {
        /// <summary>
        /// Format is always AGIF, and callers cannot choose it.
        /// </summary>
        public AnimatedGifMetadata(string filePath, long fileSize, Size dimensions)
            : base(filePath, FileFormat.AGIF, fileSize, dimensions)
        {
        }
    }
}
