/*
 * Adapts a raw access-token string to the cloud API's token-provider interface. One
 * ObsaDexAccessToken is built at construction, and both getters return that same object with no
 * refresh. ClientId is always empty.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.OAuth;

namespace Relay.Services
{
    public class Oauth2AccessTokenProvider : IOauth2AccessTokenProvider
    {
        private readonly ObsaDexAccessToken _oauthToken;

        public Oauth2AccessTokenProvider(string accessToken)
        {
            _oauthToken = new ObsaDexAccessToken
            {
                AccessToken = accessToken
            };
        }

        public ObsaDexAccessToken GetAccessToken()
        {
            return _oauthToken;
        }

        public Task<ObsaDexAccessToken> GetAccessTokenAsync()
        {
            return Task.FromResult(_oauthToken);
        }

        public string ClientId => string.Empty;
    }
}
