/*
 * Loads Relay destinations and saves them; saving takes no destinations argument.
 */
using Relay.Models;

namespace Relay.Services
{
    public interface IRelayDestinationsFileWriter
    {
        RelayDestinations LoadRelayDestinations();

        void SaveRelayDestinations();
    }
}
