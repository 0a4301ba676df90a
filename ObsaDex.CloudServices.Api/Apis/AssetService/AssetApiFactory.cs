/*
 * Holds one ApiConfig and hands it to every AssetApi and CollectionApi it creates. The overloads
 * that take a token provider build token-backed instances, and the parameterless ones build
 * instances without a provider. Each call returns a new object.
 */
using ObsaDex.CloudServices.Api.OAuth;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public class AssetApiFactory : IAssetApiFactory
    {
        readonly ApiConfig _config;

        public AssetApiFactory(ApiConfig config)
        {
            _config = config;
        }

        public IAssetApi CreateAssetApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new AssetApi(accessTokenProvider, _config);
        }

        public ICollectionApi CreateCollectionApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new CollectionApi(accessTokenProvider, _config);
        }

        public IAssetApi CreateAssetApi()
        {
            return new AssetApi(_config);
        }

        public ICollectionApi CreateCollectionApi()
        {
            return new CollectionApi(_config);
        }
    }
}
