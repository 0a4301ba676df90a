/*
 * The wire form of PublishSummary, with the same fields. PublishType is a string here rather than
 * the PublishType enum.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PublishSummaryResponseModel
    {
        public string PublishId { get; set; }

        public string PublishType { get; set; }

        public string ThumbnailUrl { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }
    }
}
