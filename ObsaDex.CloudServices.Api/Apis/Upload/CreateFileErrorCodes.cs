/*
 * Fixed string codes that tell apart file-creation failures: unauthorized access, an unknown
 * shared storage id, or an exceeded storage limit.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public static class CreateFileErrorCodes
    {
        public static readonly string CreateFileUnauthorized = "unauthorized";
        public static readonly string SharedStorageIdNotFound = "shared_storage_id_not_found";
        public static readonly string StorageLimitExceeded = "storage_limit_exceeded";
    }
}
