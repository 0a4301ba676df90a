/*
 * Fetches named entitlements for the signed-in user as a string-to-string map.
 * GetEntitlementsAsync builds a request to /entitlements with one comma-joined query parameter and
 * sends it on the RestClient that BaseApi sets up with the OAuth token provider. It then checks
 * the status before it deserializes the JSON body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp.Portable;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class EntitlementsApi : BaseApi, IEntitlementsApi
    {
        public EntitlementsApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config)
            : base(accessTokenProvider, config, "api/v1", true)
        {
        }

        public Task<IDictionary<string, string>> GetEntitlementsAsync(string[] whichEntitlements)
        {
            IRestRequest request = CreateEntitlementsRequest(whichEntitlements);

            Task<IRestResponse> responseTask = RestClient.ExecuteAsync(request);
            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                // Error statuses throw before deserializing, so the body is parsed only for 200
                // OK.
                HandleErrorResponse(response);
                var entitlements = JsonConvert.DeserializeObject<IDictionary<string, string>>(response.Content());

                return entitlements;
            });
        }

        private static IRestRequest CreateEntitlementsRequest(string[] whichEntitlements)
        {
            // An empty array is rejected here, before any network call, and the ArgumentException
            // comes straight out of GetEntitlementsAsync rather than through the task.
            if (whichEntitlements.Length == 0)
            {
                throw new ArgumentException("must supply one or more entitlements to get");
            }
            var request = new RestRequest("/entitlements");
            // For example, {"a","b"} becomes items=a,b in the query string.
            string entitlementsString = string.Join(",", whichEntitlements);
            request.AddParameter("items", entitlementsString, ParameterType.QueryString);
            return request;
        }

        private static void HandleErrorResponse(IRestResponse response)
        {
            // Unauthorized is tested first so that it surfaces as UnauthorizedUserException. Every
            // other non-OK code, including other 2xx codes, becomes a plain PresentApiException.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedUserException("user is not authorized");
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new PresentApiException(string.Format("request failed with status code: {0}", response.StatusCode));
            }
        }
    }
}
