/*
 * Metadata record for one file as returned by the metadata service, holding its entries,
 * thumbnails, readiness flag, upload time, view count and content URL.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class MetadataResponse
    {
        public MetadataResponse()
        {
            // Newtonsoft builds the object through this constructor, so when the JSON omits
            // metadata or thumbnails the lists stay empty instead of null.
            Metadata = new List<MetadataEntry>();
            Thumbnails = new List<Thumbnail>();
        }

        [JsonProperty("metadata")]
        public List<MetadataEntry> Metadata { get; set; }

        [JsonProperty("thumbnails")]
        public List<Thumbnail> Thumbnails { get; set; }

        /// <summary>
        /// Id is the one required property: deserialization throws if it is missing or null.
        /// Missing optional fields keep defaults such as false, 0 and DateTime.MinValue.
        /// </summary>
        [JsonProperty("Id", Required = Required.Always)]
        public string Id { get; set; }

        [JsonProperty("isReady", Required = Required.Default)]
        public bool IsReady { get; set; }

        [JsonProperty("uploadDateTime", Required = Required.Default)]
        public DateTime UploadDateTime { get; set; }

        [JsonProperty("viewCount", Required = Required.Default)]
        public long ViewCount { get; set; }

        [JsonProperty("contentUrl", Required = Required.Default)]
        public Uri ContentUrl { get; set; }
    }
}
