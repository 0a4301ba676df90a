/*
 * Declares asynchronous asset operations addressed by collection name and asset key. Creation
 * instead takes a single request object, and listing takes an optional filter that defaults to
 * null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObsaDex.CloudServices.Api.Models.AssetService;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public interface IAssetApi
    {
        Task<List<Asset>> GetAssetsInCollectionAsync(string collectionName, string filter = null);

        Task<Asset> GetAssetAsync(string collectionName, string assetKey);

        Task<Asset> CreateAssetAsync(CreateAssetRequest createRequest);

        Task DeleteAssetAsync(string collectionName, string assetKey);
    }
}
