/*
 * Describes one publish in full. Unlike PublishSummary, it carries a Url but no ThumbnailUrl.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishDetail
    {
        public string PublishId { get; set; }

        public PublishType PublishType { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }

        public string Url { get; set; }
    }
}
