/*
 * Loading always returns the one shared preferences object. Saving discards its argument, so edits
 * live only on that in-memory instance.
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
