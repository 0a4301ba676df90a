/*
 * Carries only a job id. The job's status and publish ids are then read through
 * ILibraryApi.GetJobAsync.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class PutFileResponse
    {
        public string JobId { get; set; }
    }
}
