/*
 * Immutable parameters for listing owned videos. ObsaDexId defaults to the literal "me", and Take,
 * From and IsDownloadable stay null unless they are given.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GetOwnedVideosRequest
    {
        public string ObsaDexId { get; private set; }

        public int? Take { get; private set; }

        public string From { get; private set; }

        public bool? IsDownloadable { get; private set; }

        public GetOwnedVideosRequest(string obsaDexId = "me", int? take = null, string from = null, bool? isDownloadable = null)
        {
            ObsaDexId = obsaDexId;
            Take = take;
            From = from;
            IsDownloadable = isDownloadable;
        }
    }
}
