/*
 * Declares asynchronous operations that add, delete, list and look up keys, each taking an
 * obsaDexId string.
 */
using System.Threading.Tasks;

namespace ObsaDex.CloudServices.Api.Apis.Activation
{
    public interface IActivationKeyApi
    {
        Task AddKeyAsync(string obsaDexId, string key);

        Task DeleteKeyAsync(string obsaDexId, string key);

        Task<UserKeys> GetKeysAsync(string obsaDexId);

        Task<KeyItem> GetKeyInfoAsync(string obsaDexId, string key);
    }
}
