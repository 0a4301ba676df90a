/*
 * Fetches the Relay destinations available for a given OAuth token.
 */
using Relay.Models;

namespace Relay.Services
{
    public interface IRelayDestinationsService
    {
        RelayDestinations GetDestinations(string oauthToken);
    }
}
