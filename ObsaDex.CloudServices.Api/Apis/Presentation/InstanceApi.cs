/*
 * Reads ServerInformation from the instanceinformation resource. The base class is given a null
 * token provider, so no access token provider is involved. The JSON response is deserialized into
 * ServerInformation and returned only on 200 OK. Any other status throws PresentApiException with
 * the status code and the raw body.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable.Serializers;
using RestSharp.Portable;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InstanceApi : BaseApi, IInstanceApi
    {
        public InstanceApi(ApiConfig apiConfig)
            : base(null, apiConfig, "api/v1", false)
        {
        }

        public Task<ServerInformation> GetServerInformationAsync()
        {
            var request = new RestRequest
            {
                Resource = "instanceinformation",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer()
            };

            Task<IRestResponse<ServerInformation>> responseTask = RestClient.ExecuteAsync<ServerInformation>(request);
            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Data;
                }

                throw new PresentApiException(string.Format(
                    "Unexpected response when attempting to retrieve server information. Status code: {0}, Response: {1}",
                    response.StatusCode,
                    response.Content()));
            }
                );
        }
    }
}
