/*
 * Returns the shared two-entry list for any token, so callers that change it change the sample
 * data.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    class MockRelayDestinationsService : IRelayDestinationsService
    {
        public RelayDestinations GetDestinations(string oauthToken)
        {
            return MockRelayData.RelayDestinations_1_2;
        }
    }
}
