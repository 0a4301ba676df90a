/*
 * Immutable parameters for listing a user's groups. ObsaDexId defaults to "me", and Take and From
 * stay null unless the caller supplies them.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GetUserGroupsRequest
    {
        public string ObsaDexId { get; private set; }

        public int? Take { get; private set; }

        public string From { get; private set; }

        public GetUserGroupsRequest(string obsaDexId = "me", int? take = null, string from = null)
        {
            ObsaDexId = obsaDexId;
            Take = take;
            From = from;
        }
    }
}
