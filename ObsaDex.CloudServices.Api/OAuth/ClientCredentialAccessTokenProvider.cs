/*
 * Gets OAuth access tokens by the client-credentials grant: each request is a POST to the token
 * path on the base class's STS URL, sent through the one RestSharp client made at construction.
 * The reply is checked for errors and its body converted into an ObsaDexAccessToken. With an
 * ObsaDex id, the request carries that id and a hash of the secret plus the id instead of the
 * plain secret.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using global::RestSharp.Portable;
    using System;
    using System.Linq;
    using Sdk.Common;
    using Sdk.Common.RestSharp;
    using System.Threading.Tasks;
    using RestSharpFactory = RestSharp.RestClientFactory;

    public class ClientCredentialAccessTokenProvider : AbstractTokenProvider
    {
        private readonly string _obsadexId;
        private readonly IRestClient _restClient;

        public ClientCredentialAccessTokenProvider(AccessTokenRequestConfig config, string obsadexId)
            : base(config)
        {
            _obsadexId = obsadexId;
            _restClient = RestSharpFactory.Create(_stsBaseUrl);
        }

        public ClientCredentialAccessTokenProvider(AccessTokenRequestConfig config)
            : base(config)
        {
            _restClient = RestSharpFactory.Create(_stsBaseUrl);
        }

        protected override Task<ObsaDexAccessToken> GetObsaDexAccessTokenAsync()
        {
            // HandleErrorsFromResponse sees the reply before its body is parsed into a token,
            // inside the continuation run after the request finishes.
            RestRequest request = GetClientCredentialRequest();
            Task<IRestResponse> response = _restClient.ExecuteAsync(request);
            Func<IRestResponse, ObsaDexAccessToken> handleResponse = content =>
            {
                HandleErrorsFromResponse(content, null);
                ObsaDexAccessToken accessToken = ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody(content.Content());
                return accessToken;
            };

            return response.ContinueAndPropagateExceptions(handleResponse);
        }

        private RestRequest GetClientCredentialRequest()
        {
            _accessTokenPath = OAuthConstants.OAuthVersionPath + "Token";

            var request = new RestRequest(_accessTokenPath, System.Net.Http.HttpMethod.Post);
            request.AddParameter("client_id", _clientId);
            // A null, empty or whitespace id counts as absent, and the secret is then sent
            // unchanged.
            if (string.IsNullOrWhiteSpace(_obsadexId))
            {
                request.AddParameter("client_secret", _clientSecret);
            }
            else
            {
                request.AddParameter("obsadex_id", _obsadexId);
                request.AddParameter("client_secret", HashUtils.HashStringWithSHA512(_clientSecret + _obsadexId));
            }
            // Scopes are joined with commas, so read and write give "read,write"; with no scopes
            // the parameter is left out.
            if (_scopes.Any())
            {
                request.AddParameter("scope", string.Join(",", _scopes));
            }
            request.AddParameter("grant_type", "client_credentials");
            return request;
        }
    }
}
