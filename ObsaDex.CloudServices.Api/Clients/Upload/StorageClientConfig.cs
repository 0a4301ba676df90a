using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    /// <summary>
    /// Class to set various items for a created StorageClient.
    /// </summary>
    public class StorageClientConfig
    {
        /// <summary>
        /// If you are multiplexing bits across multiple output servers, (or a bimodal service) don't use this configuration option.
        /// Instead create a Storage Sdk from the base protocol you are using. This MultiplexingHint part of the root url,
        /// and then calls just the Storage Sdk to create a storage client with an access token along with the the MultiplexingHint,
        /// and SharedSettingsId.
        /// </summary>
        public IMultiplexingHint MultiplexingHint { get; set; }

        /// <summary>
        /// This setting is used when using a shared storage account. Ask the platform folks if you would like to
        /// use shared storage.
        /// </summary>
        public string SharedStorageId { get; set; }
    }
}
