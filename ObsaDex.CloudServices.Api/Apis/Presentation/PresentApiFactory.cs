/*
 * Holds one ApiConfig and hands it to every API client it creates. Each Create method returns a
 * new instance on every call, pairing the shared config with the caller's token provider.
 */
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class PresentApiFactory : IPresentApiFactory
    {
        private readonly ApiConfig _config;

        public PresentApiFactory(ApiConfig config)
        {
            _config = config;
        }

        public IUserApi CreateUserApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new UserApi(accessTokenProvider, _config);
        }

        public IAccountApi CreateAccountApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new AccountApi(accessTokenProvider, _config);
        }

        public IShareApi CreateShareApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new ShareApi(accessTokenProvider, _config);
        }

        public IMediaApi CreateMediaApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new MediaApi(accessTokenProvider, _config);
        }

        public IEntitlementsApi CreateEntitlementsApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new EntitlementsApi(accessTokenProvider, _config);
        }

        /// <summary>
        /// The instance client is the only one built without an access token provider.
        /// </summary>
        public IInstanceApi CreateInstanceApi()
        {
            return new InstanceApi(_config);
        }

        public IGroupApi CreateGroupApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new GroupApi(accessTokenProvider, _config);
        }
    }
}
