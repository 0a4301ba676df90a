/*
 * Request body that changes the privacy of an existing file share.
 */
namespace ObsaDex.CloudServices.Api.Models
{
    public class UpdateShareRequest
    {
        public string FileId { get; set; }
        public string Privacy { get; set; }
    }
}
