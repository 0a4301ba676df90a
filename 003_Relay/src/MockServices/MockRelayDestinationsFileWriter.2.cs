/*
 * Loading returns the shared two-destination list from MockRelayData, and saving does nothing, so
 * nothing is written out.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    internal class MockRelayDestinationsFileWriter : IRelayDestinationsFileWriter
    {
        public RelayDestinations LoadRelayDestinations()
        {
            return MockRelayData.RelayDestinations_1_2;
        }
        
        public void SaveRelayDestinations()
        {
        }
    }
}
