/*
 * Builds the identity user on the first read and returns the same cached object afterwards. Its
 * values come from MockRelayData, but it is a separate instance from
 * MockRelayData.ObsaDexIdentityUser, so a change to one does not reach the other.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    public class MockRelayOAuthTokenLoader: IRelayOAuthTokenLoader
    {
        private ObsaDexIdentityUser _obsaDexIdentityUser;

        public ObsaDexIdentityUser ObsaDexIdentityUser
        { 
            get
            {
                if(_obsaDexIdentityUser == null)
                {
                    ReadObsaDexIdentityUser();
                }
                return _obsaDexIdentityUser;
            }
        }

        private void ReadObsaDexIdentityUser()
        {
            _obsaDexIdentityUser = new ObsaDexIdentityUser
                                         {
                                             DisplayName = MockRelayData.DisplayName,
                                             Email = MockRelayData.Email,
                                             Token = MockRelayData.OAuthToken
                                         };
        }
    }
}
