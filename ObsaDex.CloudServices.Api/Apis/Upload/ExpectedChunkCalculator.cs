/*
 * Splits a byte count into indexed chunk descriptors of a fixed size, with the last chunk holding
 * the remainder; zero bytes yields an empty list. For 2500 bytes and a size of 1000, Ceiling(2.5)
 * gives 3 chunks of 1000, 1000 and 500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaDex.CloudServices.Api.Models;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class ExpectedChunkCalculator
    {
        readonly int _chunkSize;

        public ExpectedChunkCalculator(int chunkSize)
        {
            _chunkSize = chunkSize;
        }

        public List<ChunkMetadata> Calculate(long totalBytes)
        {
            var totalChunks = (int) Math.Ceiling(totalBytes/(double) _chunkSize);
            var bytesLeft = totalBytes;
            return Enumerable.Range(0, totalChunks).Select(chunkIndex =>
            {
                var chunk = new ChunkMetadata
                {
                    Index = chunkIndex,
                    SizeInBytes = (int)Math.Min(bytesLeft, _chunkSize)
                };
                // The lambda changes the captured bytesLeft, so the sizes rely on ToList
                // enumerating once, in index order.
                bytesLeft -= _chunkSize;
                return chunk;
            }).ToList();
        }
    }
}
