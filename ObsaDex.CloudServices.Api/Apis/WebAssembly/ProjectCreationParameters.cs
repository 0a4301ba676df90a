/*
 * Shared JSON body for project creation, extended by the request types that add existing project
 * data or raw sources. ProjectName and ProjectOwner are always written. The transfer URL, file
 * hash, destination and multiplexing hint are left out of the JSON when null.
 */
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public abstract class ProjectCreationParameters
    {
        [JsonProperty("projectName")]
        public string ProjectName { get; set; }

        [JsonProperty("projectOwner")]
        public string ProjectOwner { get; set; }

        [JsonProperty("projectTransferServerUrl", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectTransferServerUrl { get; set; }

        [JsonProperty("projectFileHash", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectFileHash { get; set; }

        [JsonProperty("projectDestination", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectDestination { get; set; }

        /// <summary>
        /// Unlike the upload request types, the hint here is a plain string; CreateProjectAsync
        /// also copies a non-blank value into the tscmultiplexinghint header.
        /// </summary>
        [JsonProperty("multiplexingHint", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string MultiplexingHint { get; set; }
    }
}
