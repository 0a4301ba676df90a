/*
 * Unknown is 0, so a PublishType field that was never set reads as Unknown.
 */
namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public enum PublishType
    {
        Unknown,
        File,
        Folder
    }
}
