/*
 * One source entry, pairing a title with the id of its source file.
 */
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ProjectSimpleContentEntry
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("sourceFileId")]
        public string SourceFileId { get; set; }
   }
}
