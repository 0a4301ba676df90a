/*
 * Supplies a fixed identity user built from the sample data. It is created lazily on the first
 * read and returned as the same instance afterwards.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    public class MockRelayOAuthTokenLoader : IRelayOAuthTokenLoader
    {
        private ObsaDexIdentityUser _obsaDexIdentityUser;

        public ObsaDexIdentityUser ObsaDexIdentityUser
        {
            get
            {
                // The null check makes the build happen once. The result is a separate object from
                // MockRelayData.ObsaDexIdentityUser.
                if (_obsaDexIdentityUser == null)
                {
                    ReadObsaDexIdentityUser();
                }
                return _obsaDexIdentityUser;
            }
        }

        private void ReadObsaDexIdentityUser()
        {
            _obsaDexIdentityUser = new ObsaDexIdentityUser()
            {
                DisplayName = MockRelayData.DisplayName,
                Email = MockRelayData.Email,
                Token = MockRelayData.OAuthToken
            };
        }

    }
}
