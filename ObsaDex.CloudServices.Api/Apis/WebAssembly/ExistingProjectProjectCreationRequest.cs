/*
 * Project-creation request that carries existing project data parsed from JSON text.
 */
using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ExistingProjectProjectCreationRequest : ProjectCreationParameters
    {
        [JsonProperty("projectFileData")]
        public Object ProjectFileData { get; set; }

        /// <summary>
        /// Null, empty or whitespace text leaves ProjectFileData null. Other text is parsed without
        /// a target type, so Newtonsoft yields a JToken such as a JObject, and malformed JSON
        /// throws from this call.
        /// </summary>
        public static ExistingProjectProjectCreationRequest FromJSONString(string jsonString, string projectName)
        {
            // For now we will be dealing with the ProjectFileData as an object.
            var data = string.IsNullOrWhiteSpace(jsonString) ? null : JsonConvert.DeserializeObject(jsonString);

            return new ExistingProjectProjectCreationRequest
            {
                ProjectFileData = data,
                ProjectName = projectName
            };
        }
    }
}
