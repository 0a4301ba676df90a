/*
 * Share data returned by create and get: the file id, the share hash, URL, title and privacy.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class ShareResponse
    {
        public string FileId { get; set; }

        public string Hash { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public string Privacy { get; set; }
    }
}
