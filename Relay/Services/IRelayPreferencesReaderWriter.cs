/*
 * Loads Relay preferences and saves a given preferences object back.
 */
using Relay.Models;

namespace Relay.Services
{
    public interface IRelayPreferencesReaderWriter
    {
        RelayPreferences LoadRelayPreferences();

        void SaveRelayPreferences(RelayPreferences relayPreferences);
    }
}
