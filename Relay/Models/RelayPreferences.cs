/*
 * Bundles the signed-in user, chosen destination and profiles, all non-null after construction.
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
            return (RelayUser != null && RelayUser.IsAuthenticated());
        }

        public void Clear()
        {
            // The user and profile objects are emptied in place while the destination is replaced,
            // so other holders of the old user or list see them cleared.
            RelayUser.Clear();
            RelayDestination =  new RelayDestination();
            Profiles.Clear();
        }
    }
}
