/*
 * Builds storage clients that all point at the single base URL given to the factory, each with the
 * caller's own token provider. The config-taking Create copies the multiplexing hint and shared
 * storage id onto the new client, and the shorter overload passes a fresh config, which leaves
 * both of them null.
 */
using ObsaDex.CloudServices.Api.OAuth;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    public class StorageClientFactory : IStorageClientFactory
    {
        private readonly string _baseStorageUrl;

        /// <summary>
        /// The base url of the storage service.
        /// </summary>
        /// <param name="baseStorageUrl"></param>
        public StorageClientFactory(string baseStorageUrl)
        {
            _baseStorageUrl = baseStorageUrl;
        }

        public IStorageClient Create(IOauth2AccessTokenProvider accessTokenProvider, StorageClientConfig storageClientConfig)
        {
            // A null config throws NullReferenceException here, when its properties are read.
            return new StorageClient(accessTokenProvider, _baseStorageUrl)
            {
                MultiplexingHint = storageClientConfig.MultiplexingHint,
                SharedStorageId = storageClientConfig.SharedStorageId
            };
        }

        public IStorageClient Create(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return Create(accessTokenProvider, new StorageClientConfig());
        }
    }
}
