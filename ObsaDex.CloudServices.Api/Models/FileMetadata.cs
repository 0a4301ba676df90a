/*
 * Data contract describing a stored file as it travels as JSON: its name, id, owner, content URI,
 * completeness flag and uploaded chunk list, each bound to a camel-case key.
 */
namespace ObsaDex.CloudServices.Api.Models
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class FileMetadata
    {
        [DataMember(Name = "fileName")]
        public String FileName { get; set; }

        [DataMember(Name = "fileId")]
        public String FileId { get; set; }

        [DataMember(Name = "isComplete")]
        public bool IsComplete { get; set; }

        [DataMember(Name = "contentUri")]
        public Uri ContentUri { get; set; }

        [DataMember(Name = "uploadedChunks")]
        public List<ChunkMetadata> UploadedChunks { get; set; }

        [DataMember(Name = "ownerObsaDexId")]
        public String OwnerObsaDexId { get; set; }
    }
}
