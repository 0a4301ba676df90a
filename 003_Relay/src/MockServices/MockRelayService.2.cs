/*
 * Answers relay calls with fixed data and never contacts a server.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    public class MockRelayService : IRelayService
    {
        /// <summary>
        /// The password is ignored and sign-in always succeeds. The returned user keeps the given
        /// userName along with the canned email, display name and AuthCode.
        /// </summary>
        public bool Authenticate(string userName, string password, out RelayUser relayUser)
        {
            relayUser = new RelayUser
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
            // A null identity yields an empty user that fails IsAuthenticated. Otherwise the
            // canned AuthCode is added after conversion, because CreateFromObsaDexUser leaves it
            // empty.
            var relayUser = new RelayUser();
            if(obsaDexIdentityUser != null)
            {
                relayUser = RelayUser.CreateFromObsaDexUser(obsaDexIdentityUser);
                relayUser.AuthCode = MockRelayData.AuthCode;
            }

            return relayUser;
        }

        /// <summary>
        /// The authCode is not checked, and the shared profile list is returned.
        /// </summary>
        public RelayProfiles GetProfilesForUser(string authCode)
        {
            return MockRelayData.Profiles;
        }

        public LoginTypes GetLoginType(out string loginUrl)
        {
            loginUrl = @"https://fake.admin.relay.example/login.aspx";
            return LoginTypes.ObsaDexLogin; 
        }

        public void ChangeDestination()
        {
            
        }
    }
}
