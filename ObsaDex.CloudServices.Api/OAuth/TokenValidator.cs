/*
 * Asks the STS whether an access token is accepted by posting it to the Validate path with the
 * client id, the scopes and the client secret hashed together with the token.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using System.Linq;
    using System.Threading.Tasks;
    using global::RestSharp.Portable;
    using Newtonsoft.Json.Linq;
    using Sdk.Common.RestSharp;
    using RestSharpFactory = RestSharp.RestClientFactory;

    internal static class TokenValidator
    {
        private static readonly string _validateTokenPath = OAuthConstants.OAuthVersionPath + "Validate";

        public static async Task<bool> IsValid(string accessToken, AccessTokenRequestConfig config)
        {
            var request = new RestRequest(_validateTokenPath, System.Net.Http.HttpMethod.Post);
            request.AddParameter("access_token", accessToken);
            request.AddParameter("grant_type", "authorization_code");
            request.AddParameter("client_id", config.ClientId);
            request.AddParameter("detail", "false");
            request.AddParameter("client_secret", HashUtils.HashStringWithSHA512(config.ClientSecret + accessToken));
            if (config.Scopes.Any())
            {
                request.AddParameter("scope", string.Join(",", config.Scopes));
            }
            // A new RestSharp client is made for each check, aimed at the config's STS base URL.
            var restClient = RestSharpFactory.Create(config.StsBaseUrl);

            var response = await restClient.ExecuteAsync(request).ConfigureAwait(false);
            // Only the JSON body decides the result: the token counts as valid when the body has
            // no error property, and a body that is not JSON makes JObject.Parse throw.
            var jsonResponse = JObject.Parse(response.Content());

            return jsonResponse["error"] == null;
        }
    }
}
