/*
 * Project record returned by the project endpoints, deserialized from their JSON.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ProjectResponse
    {
        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        [JsonProperty("projectName")]
        public string ProjectName { get; set; }

        [JsonProperty("projectOwner")]
        public string ProjectOwner { get; set; }

        [JsonProperty("projectFileId")]
        public string ProjectFileId { get; set; }

        /// <summary>
        /// These dates are non-nullable, so a reply without them comes back as DateTime.MinValue.
        /// </summary>
        [JsonProperty("dateCreated")]
        public DateTime DateCreated { get; set; }

        [JsonProperty("dateModified")]
        public DateTime DateModified { get; set; }

        /// <summary>
        /// This and the properties below marked NullValueHandling.Ignore are left out when this
        /// object is serialized with a null value. Deserializing leaves them null when the JSON
        /// lacks them.
        /// </summary>
        [JsonProperty("projectUri", NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectUri { get; set; }

        [JsonProperty("projectFileData", NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectFileData { get; set; } = null;

        [JsonProperty("thumbnail", NullValueHandling = NullValueHandling.Ignore)]
        public string Thumbnail { get; set; } = null;

        [JsonProperty("etag", NullValueHandling = NullValueHandling.Ignore)]
        public string ETag { get; set; } = null;

        [JsonProperty("outputId", NullValueHandling = NullValueHandling.Ignore)]
        public string OutputId { get; set; } = null;

        [JsonProperty("serverUrl", NullValueHandling= NullValueHandling.Ignore)]
        public string ServerUrl { get; set; } = null;

        [JsonProperty("publishState", NullValueHandling= NullValueHandling.Ignore)]
        public string PublishState { get; set; }
    }
}
