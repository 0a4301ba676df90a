/*
 * Unknown is 0, so a DestinationType field that was never set reads as Unknown.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public enum DestinationType
    {
        Unknown,
        Library,
        Relay
    }
}
