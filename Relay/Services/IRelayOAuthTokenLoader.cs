/*
 * Exposes a ObsaDex identity user through a read-only property.
 */
using Relay.Models;

namespace Relay.Services
{
    public interface IRelayOAuthTokenLoader
    {
        ObsaDexIdentityUser ObsaDexIdentityUser { get; }
    }
}
