/*
 * Data contract for the server's list of missing chunks, read from the JSON key missingChunks.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using Models;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class MissingChunksResponse
    {
        [DataMember(Name = "missingChunks")]
        public List<ChunkMetadata> MissingChunks { get; set; }
    }
}
