/*
 * One thumbnail entry of a MetadataResponse, with its time offset, file name, URL and dimensions.
 */
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class Thumbnail
    {
        /// <summary>
        /// Starts at 0 explicitly, so a JSON item without timeOffsetInSeconds reads as offset zero.
        /// </summary>
        [JsonProperty("timeOffsetInSeconds")]
        public double TimeOffsetInSeconds { get; set; } = 0;

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("minDimension")]
        public int MinDimension { get; set; }
   }
}
