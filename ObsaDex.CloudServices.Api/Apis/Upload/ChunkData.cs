/*
 * Holds one chunk of a file's bytes with its file id and position, and hands out read streams over
 * those bytes.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using System.IO;

    internal class ChunkData
    {
        private readonly byte[] _chunkBytes;

        public ChunkData(string fileId, long index, byte[] chunkBytes)
        {
            FileId = fileId;
            Index = index;
            _chunkBytes = chunkBytes;
        }

        public string FileId { get; private set; }

        public int Size
        {
            get { return _chunkBytes.Length; }
        }

        public long Index { get; private set; }

        /// <summary>
        /// Each call wraps the same array in a new MemoryStream, so every stream starts at position
        /// zero.
        /// </summary>
        public Stream GetChunkStream()
        {
            return new MemoryStream(_chunkBytes);
        }
    }
}
