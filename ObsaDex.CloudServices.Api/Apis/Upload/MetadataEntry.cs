/*
 * One metadata name/value pair, sent by SetAsync and returned inside MetadataResponse.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class MetadataEntry
    {
        public string Name { get; set; }
        public string Value { get; set; }
   }
}
