/*
 * Data contract for the result of creating a file: the new file's id and URI.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using System.Runtime.Serialization;

    [DataContract]
    public class NewResult
    {
        [DataMember(Name = "fileId")]
        public string FileId { get; set; }

        [DataMember(Name = "fileUri")]
        public string FileUri { get; set; }
    }
}
