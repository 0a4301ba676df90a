/*
 * Ignores the token and returns the shared two-destination list itself, not a new list.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    internal class MockRelayDestinationsService : IRelayDestinationsService
    {
        public RelayDestinations GetDestinations(string oauthToken)
        {
            return MockRelayData.RelayDestinations_1_2;
        }
    }
}
