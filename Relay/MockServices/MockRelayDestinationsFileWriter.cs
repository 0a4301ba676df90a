/*
 * Loading returns the shared two-entry sample list, while saving throws NotImplementedException,
 * so only loading can be exercised.
 */
using Relay.Models;
using Relay.Services;
using System;

namespace Relay.MockServices
{
    class MockRelayDestinationsFileWriter : IRelayDestinationsFileWriter
    {
        public RelayDestinations LoadRelayDestinations()
        {
            return MockRelayData.RelayDestinations_1_2;
        }

        public void SaveRelayDestinations()
        {
            throw new NotImplementedException();
        }
    }
}
