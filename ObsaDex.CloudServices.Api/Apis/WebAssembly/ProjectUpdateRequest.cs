/*
 * JSON body for UpdateProjectAsync; ProjectFileData is typed object, so any serializable value,
 * such as a parsed JSON token, can be sent.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ProjectUpdateRequest
    {
        [JsonProperty("projectFileData")]
        public Object ProjectFileData { get; set; }

        [JsonProperty("projectOwner")]
        public string ProjectOwner { get; set; }

        [JsonProperty("projectName")]
        public string ProjectName { get; set; }
    }
}
