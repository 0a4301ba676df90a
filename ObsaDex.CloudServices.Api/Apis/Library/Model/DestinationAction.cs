/*
 * Lists the actions a destination may support. NotSet is 0, so it is the value of any field that
 * was never assigned.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public enum DestinationAction
    {
        NotSet,
        Share,
        List,
        Publish,
        IsRelay,
        Captures,
        CreateMedia
    }
}
