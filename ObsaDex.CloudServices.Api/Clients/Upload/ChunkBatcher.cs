/*
 * Splits upload chunks into batches of at most the configured size, one per request.
 */
namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    using System.Collections.Generic;
    using System.Linq;
    using Apis.Upload;

    internal class ChunkBatcher : IChunkBatcher
    {
        private readonly uint _chunksPerRequest;

        public ChunkBatcher(uint chunksPerRequest)
        {
            _chunksPerRequest = chunksPerRequest;
        }

        public IEnumerable<IChunkBatch> PartitionChunksIntoBatches(IEnumerable<ChunkData> chunkData)
        {
            // A size of one wraps each chunk alone, without grouping.
            if (_chunksPerRequest == 1)
            {
                return chunkData.Select((chunk) => new SingleChunkBatch((chunk)));
            }
            
            // Groups by index divided by batch size: size 3 with seven chunks gives indices 0–2,
            // 3–5 and 6, three batches. Both branches are lazy, reading chunkData only on
            // enumeration.
            var intermediaries =
            from data in chunkData.Select((data, index) => new { ChunkIndex = index, Chunk = data })
            group data by data.ChunkIndex/_chunksPerRequest
            into grouping
            select new MultipleChunkBatch(grouping.Select((intermediary => intermediary.Chunk)));

            return intermediaries;
        }

    }
}
