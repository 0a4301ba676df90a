/*
 * Authenticates users, converts ObsaDex identity users to Relay users, fetches profiles by auth
 * code, reports the login type with its URL, and changes destination.
 */
using Relay.Models;

namespace Relay.Services
{
    public interface IRelayService
    {
        bool Authenticate(string userName, string password, out RelayUser relayUser);

        RelayUser ConvertObsaDexIdentityUserToRelayUser(ObsaDexIdentityUser obsaDexIdentityUser);

        RelayProfiles GetProfilesForUser(string authCode);

        LoginTypes GetLoginType(out string loginUrl);

        void ChangeDestination();
    }
}
