/*
 * Settable data holder for one media item. It holds identifiers, upload, share and record
 * timestamps, and URLs for the content and its poster, sprite and XMP files. It also carries type
 * flags, privacy, size, dimensions and view and like counts.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class MediaDetails
    {
        public string ObsaDexId { get; set; }

        public string MediaId { get; set; }

        public string OriginatorId { get; set; }

        public string Id { get; set; }

        public string QuizId { get; set; }

        public DateTime UploadDateTime { get; set; }

        public DateTime SharedDateTime { get; set; }

        public DateTime RecordedDateTime { get; set; }

        /// <summary>
        /// This is the only nullable date here. The other three DateTime fields hold
        /// DateTime.MinValue if they are never set.
        /// </summary>
        public DateTime? AddedToGroupDateTime { get; set; }

        public string ThumbnailUrl { get; set; }

        public string ContentUrl { get; set; }

        public string ContentType { get; set; }

        public string ContentTypeDescription { get; set; }

        public bool IsDownloadable { get; set; }

        public bool WasCopied { get; set; }

        public string Title { get; set; }

        public bool IsReady { get; set; }

        public bool IsPlaylist { get; set; }

        public bool IsVideo { get; set; }

        public bool IsImage { get; set; }

        public bool IsDecorated { get; set; }

        public bool IsQuizEditingSupported { get; set; }

        public string Url { get; set; }

        public string PosterId { get; set; }

        public string PosterUrl { get; set; }

        public string SpriteId { get; set; }

        public string SpriteUrl { get; set; }

        public string XmpId { get; set; }

        public string XmpUrl { get; set; }

        public string Privacy { get; set; }

        public string Hash { get; set; }

        public int ViewCount { get; set; }

        public bool VideoCanBeDeleted { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Duration is kept as a string, not a TimeSpan, so no parsing happens in this class.
        /// </summary>
        public string Duration { get; set; }

        /// <summary>
        /// A long, so sizes above int.MaxValue bytes (about 2 GB) still fit.
        /// </summary>
        public long SizeInBytes { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Rotate { get; set; }

        public bool FlipXAxis { get; set; }

        public string YouTubeUrl { get; set; }

        public string YouTubeAuthor { get; set; }

        public int NumberOfLikes { get; set; }
    }
}
