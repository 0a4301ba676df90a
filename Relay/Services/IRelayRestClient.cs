/*
 * Makes REST calls by method name, returning a string, and refreshes the endpoint.
 */
namespace Relay.Services
{
    public interface IRelayRestClient
    {
        string DoRestCall(string method, RelayRestParameters relayRestParameters);

        void RefreshEndpoint();
    }
}
