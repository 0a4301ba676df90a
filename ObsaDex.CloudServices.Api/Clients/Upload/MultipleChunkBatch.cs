/*
 * Uploads a group of file chunks in one storage call: each chunk becomes an index-and-size key
 * mapped to its stream. A storage failure is rethrown as UploadFailedException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Upload;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.SystemWrapper;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
	internal class MultipleChunkBatch : IChunkBatch
	{
		private readonly IEnumerable<ChunkData> _chunkData;

		public MultipleChunkBatch(IEnumerable<ChunkData> chunkData)
		{
			_chunkData = chunkData;
		}

		public async Task UploadToAsync(IObsaDexStorageApi storageApi)
		{
			var chunks = _chunkData.ToDictionary(
				chunkData => new ChunkMetadata { Index = chunkData.Index, SizeInBytes = chunkData.Size },
				chunkData => (IReadOnlyStreamWrap)new MemoryStreamWrap(chunkData.GetChunkStream()));

			// The whole batch is sent under the first chunk's FileId; an empty batch makes First
			// throw InvalidOperationException before any request.
			var fileId = _chunkData.First().FileId;

			try
			{
				await storageApi.UploadFileChunkMultipleAsync(fileId, chunks)
					.ConfigureAwait(false);
			}
			catch (StorageApiException ex)
			{
				//wrap in an API specific exception (so consumers of our APIs don't have to understand the semantics of each API).
				throw new UploadFailedException(ex.Message, ex);
			}
		}

		public long Size
		{
			get
			{
				// Recomputed on every read; an empty batch gives 0.
				return _chunkData.Sum(data => data.Size);
			}
		}
	}
}
