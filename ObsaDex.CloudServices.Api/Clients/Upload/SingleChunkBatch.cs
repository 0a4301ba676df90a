/*
 * Uploads one chunk as a batch of its own. UploadToAsync wraps the chunk's stream and sends it to
 * the storage API together with the chunk's file id, index and size, and Size reports that same
 * chunk size.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Upload;
using ObsaDex.CloudServices.Api.SystemWrapper;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    class SingleChunkBatch : IChunkBatch
    {
        private readonly ChunkData _chunkData;

        public SingleChunkBatch(ChunkData chunkData)
        {
            _chunkData = chunkData;
        }

        public async Task UploadToAsync(IObsaDexStorageApi storageApi)
        {
            try
            {
                var chunkStream = new MemoryStreamWrap(_chunkData.GetChunkStream());
                await storageApi.UploadFileChunkAsync(_chunkData.FileId, _chunkData.Index, chunkStream,
                    _chunkData.Size).ConfigureAwait(false);
            }
            catch (StorageApiException ex)
            {
                throw new UploadFailedException(ex.Message, ex);
            }
        }

        public long Size { get { return _chunkData.Size; } }
    }
}
