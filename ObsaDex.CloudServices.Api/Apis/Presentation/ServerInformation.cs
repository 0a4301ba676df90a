/*
 * Holder for the instance description and client id returned by InstanceApi.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class ServerInformation
    {
        public string InstanceDescription { get; set; }

        public string ClientId { get; set; }
    }
}
