/*
 * Lists the source entries, each a title and source file id, for a project created from raw
 * sources.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ProjectSimpleContent
    {
        [JsonProperty("sources")]
        public IEnumerable<ProjectSimpleContentEntry> Sources { get; set; }
   }
}
