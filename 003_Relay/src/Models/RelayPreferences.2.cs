/*
 * Groups the signed-in user, the chosen destination and the profile list. IsAuthenticated
 * tolerates a null RelayUser, but Clear needs RelayUser and Profiles to be non-null.
 */
namespace Relay.Models
{
    public class RelayPreferences
    {
        public RelayPreferences()
        {
            Profiles = new RelayProfiles();
            RelayUser = new RelayUser();
            RelayDestination = new RelayDestination();
        }

        public RelayUser RelayUser { get; set; }

        public RelayDestination RelayDestination { get; set; }
        
        public RelayProfiles Profiles { get; set; }

        public bool IsAuthenticated()
        {
            return RelayUser != null && RelayUser.IsAuthenticated();
        }
        public void Clear()
        {
            // The user and the profiles are emptied in place, so every holder sees the change,
            // while the destination is replaced by a new object.
            RelayUser.Clear();
            RelayDestination = new RelayDestination();
            Profiles.Clear();
        }
    }
}
