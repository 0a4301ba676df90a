/*
 * Internal body for SetTitleAsync, holding only the new title.
 */
using Newtonsoft.Json;
namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    class TitleUpdateRequest
    {
        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
