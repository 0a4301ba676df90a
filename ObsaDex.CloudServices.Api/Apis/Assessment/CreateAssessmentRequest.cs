/*
 * Fields for creating an assessment: title, email, storage media id, share and embed URLs, and
 * whether viewers' identity is gathered.
 */
namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
    public class CreateAssessmentRequest
    {
        public string StorageMediaId { get; set; }

        public string Title { get; set; }

        public string Email { get; set; }

        public bool GatherViewersIdentity { get; set; }

        public string ShareUrl { get; set; }

        public string EmbedUrl { get; set; }
    }
}
