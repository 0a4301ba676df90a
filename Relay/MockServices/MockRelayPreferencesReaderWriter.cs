/*
 * Loading returns the shared sample preferences, not a copy, and saves are ignored, so nothing
 * written is ever read back.
 */
using Relay.Models;
using Relay.Services;

namespace Relay.MockServices
{
    public class MockRelayPreferencesReaderWriter : IRelayPreferencesReaderWriter
    {
        public RelayPreferences LoadRelayPreferences()
        {
            return MockRelayData.RelayPreferences;
        }

        public void SaveRelayPreferences(RelayPreferences relayPreferences)
        {
        }
    }
}
