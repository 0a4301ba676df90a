/*
 * Immutable parameters for fetching a group's media: the group id plus optional Take, From and
 * IsDownloadable values, each left null when not supplied.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GetGroupMediaRequest
    {
        public string Id { get; private set; }

        public int? Take { get; private set; }

        public string From { get; private set; }

        public bool? IsDownloadable { get; private set; }

        public GetGroupMediaRequest(string id, int? take = null, string from = null, bool? isDownloadable = null)
        {
            Id = id;
            Take = take;
            From = from;
            IsDownloadable = isDownloadable;
        }
    }
}
