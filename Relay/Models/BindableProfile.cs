/*
 * One upload profile for binding. GetProfilesForUser fills every property except Selected.
 */
namespace Relay.Models
{
    public class BindableProfile
    {
        public string Title { get; set; }
        public string ProfileId { get; set; }
        public bool Selected { get; set; }
        public bool SupportsImageUploads { get; set; }
        public bool SupportsVideoUploads { get; set; }
    }
}
