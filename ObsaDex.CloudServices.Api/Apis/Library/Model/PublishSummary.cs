/*
 * One publish as a listing row. Unlike PublishDetail, it has a ThumbnailUrl instead of a Url.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishSummary
    {
        public string PublishId { get; set; }

        public PublishType PublishType { get; set; }

        public string ThumbnailUrl { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }
    }
}
