/*
 * Network-free test double for the server calls. Sign-in always succeeds and echoes the given user
 * name, and identity conversion mirrors RelayService but uses the sample auth code. Profiles are
 * the shared sample list, and the login type is always the account login with a fixed URL.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    public class MockRelayService : IRelayService
    {
        public bool Authenticate(string userName, string password, out RelayUser relayUser)
        {
            relayUser = new RelayUser()
            {
                Email = MockRelayData.Email,
                AuthCode = MockRelayData.AuthCode,
                UserDisplayName = MockRelayData.DisplayName,
                UserName = userName
            };
            return true;
        }

        public RelayUser ConvertObsaDexIdentityUserToRelayUser(ObsaDexIdentityUser obsaDexIdentityUser)
        {
            RelayUser relayUser = new RelayUser();
            // As in RelayService, a null identity user yields an empty user that is not
            // authenticated.
            if (obsaDexIdentityUser != null)
            {
                relayUser = RelayUser.CreateFromObsaDexUser(obsaDexIdentityUser);
                relayUser.AuthCode = MockRelayData.AuthCode;
            }
            return relayUser;
        }

        public RelayProfiles GetProfilesForUser(string authCode)
        {
            return MockRelayData.Profiles;
        }

        public LoginTypes GetLoginType(out string loginUrl)
        {
            loginUrl = "https://fake.admin.relayserver.example/login.aspx";
            return LoginTypes.ObsaDexLogin;
        }

        public void ChangeDestination()
        {
        }
    }
}
