/*
 * Carries the inputs for copying an existing file: id, multiplexing hint and assessment flag.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class CopyFileDetails
    {
        public string ExistingFileId { get; set; }
        public string MultiplexingHint { get; set; }
        public bool ShouldGenerateAssessment { get; set; }
    }
}
