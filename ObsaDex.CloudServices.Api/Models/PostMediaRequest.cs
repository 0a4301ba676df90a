using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Models
{
    // Note: Ideally the result id and the media id recorded would be same.
    // In case of Producer it is not, so xmpFileId is required.
    public class PostMediaRequest
    {
        [JsonProperty("thumbnails")]
        public List<ThumbnailInfo> Thumbnails { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("latitude")]
        public float? Latitude { get; set; }
        [JsonProperty("longitude")]
        public float? Longitude { get; set; }
        [JsonProperty("is_review")]
        public bool IsReview { get; set; }
        [JsonProperty("date_recorded")]
        public string DateRecorded { get; set; }
        [JsonProperty("tags")]
        public string[] Tags { get; set; }
        [JsonProperty("xmpFileId")]
        public string XmpFileId { get; set; }
        [JsonProperty("posterFileId")]
        public string PosterFileId { get; set; }
        [JsonProperty("spritesFileId")]
        public string SpriteFileId { get; set; }
    }

    // While making an actual request to the service, we wrap this into a standard request
    public class MediaInfo
    {
        public List<ThumbnailInfo> Thumbnails { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public float? Latitude { get; set; }
        public float? Longitude { get; set; }
        public bool IsReview { get; set; }
        public string DateRecorded { get; set; }
        public string[] Tags { get; set; }
        public string VideoId { get; set; }
        public string XmpId { get; set; }
        public string PosterId { get; set; }
        public string SpriteId { get; set; }
    }

    public class ThumbnailInfo
    {
        public int offset { get; set; }
        public List<int> rect { get; set; }
    }
}
