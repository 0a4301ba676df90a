/*
 * One item of a batch metadata reply, pairing a result with its own status; FileMetadataApi keeps
 * only the items whose status is Ok.
 */
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class MultipleMetadataResponse
    {
        [JsonProperty("result")]
        public MetadataResponse Result { get; set; }

        [JsonProperty("statusCode")]
        public BatchItemResultStatusEnum StatusCode { get; set; }
    }
}
