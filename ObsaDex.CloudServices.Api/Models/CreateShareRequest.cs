/*
 * Request bodies for creating an assessment from stored media and for creating a share of a file
 * with a given title and privacy.
 */
namespace ObsaDex.CloudServices.Api.Models
{
    public class CreateAssessmentModel
    {
        public string StorageMediaId { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public bool GatherViewersIdentity { get; set; }
        public string ShareUrl { get; set; }
        public string EmbedUrl { get; set; }
    }

    public class CreateShareRequest
    {
        public string FileId { get; set; }
        public string Title { get; set; }
        public string Privacy { get; set; }
    }
}
