/*
 * JSON body for starting an upload from a destination id and a publish id, which are always
 * written, even when null. The multiplexing hint, assessment flag and content type are optional
 * and are omitted when null or default. As a result, ShouldGenerateAssessment appears only when
 * true, and the hint is converted by UInt32StringConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class NewUploadFromDestinationAndPublishDetails
    {
        [JsonProperty("destinationId")]
        public string DestinationId { get; set; }

        [JsonProperty("publishId")]
        public string PublishId { get; set; }

        [JsonConverter(typeof(UInt32StringConverter))]
        [JsonProperty("multiplexingHint", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public IMultiplexingHint MultiplexingHint { get; set; }

        [JsonProperty("generateAssessment", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public bool ShouldGenerateAssessment { get; set; }

        [JsonProperty("contentType", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string ContentType { get; set; }
    }
}
