using global::RestSharp.Portable;
using ObsaDex.CloudServices.Api.OAuth;

namespace ObsaDex.CloudServices.Api.RestSharp
{
    public static class RestClientFactory
    {
        /// <summary>
        /// Creates a REST client for the given base URL. The access token is added to each request by
        /// AuthenticateAndExecuteTaskAsync, so the provider is not kept by the client.
        /// </summary>
        public static IRestClient Create(string baseUrl, IOauth2AccessTokenProvider accessTokenProvider = null)
        {
            return new RestClient(baseUrl);
        }
    }
}
