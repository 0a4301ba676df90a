/*
 * Names one destination and one file. A PutFileRequest can carry several of these.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishRequest
    {
        public string DestinationId { get; set; }

        public string ObsaDexFileId { get; set; }

        public string Title { get; set; }
    }
}
