/*
 * Project-creation request that describes the new project by its source list instead of existing
 * project data.
 */
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class RawSourcesProjectCreationRequest : ProjectCreationParameters
    {
        [JsonProperty("projectSimpleContent")]
        public ProjectSimpleContent ProjectSimpleContent { get; set; }
    }
}
