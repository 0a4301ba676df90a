/*
 * Creates, reads, updates and deletes shares addressed by a hash. Each public method gets a JSON
 * request for shares or shares/{Hash} from a private static builder and runs it on the
 * OAuth-backed RestClient from BaseApi. Each method accepts exactly one status code as success.
 * Any other status becomes a method-specific exception whose message comes from ToErrorString. The
 * builders run synchronously, so their ArgumentExceptions reach the caller directly, not through
 * the returned task.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class ShareApi : BaseApi, IShareApi
    {
        public ShareApi(IOauth2AccessTokenProvider tokenProvider, ApiConfig config) : base(tokenProvider, config, "api/v1", true)
        {
        }

        public Task<ShareResponse> CreateShareAsync(CreateShareRequest shareRequest)
        {
            IRestRequest request = GetCreateShareRequest(shareRequest);
            Task<IRestResponse<ShareResponse>> responseTask = RestClient.ExecuteAsync<ShareResponse>(request);

            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                // Create succeeds only on 201 Created, so even a 200 OK throws
                // CreateShareException.
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    return response.Data;
                }

                throw new CreateShareException(response.ToErrorString());
            });
        }

        private static IRestRequest GetCreateShareRequest(CreateShareRequest shareRequest)
        {
            var request = new RestRequest
            {
                Resource = "shares",
                Method = HttpMethod.Post,
                Serializer = new JsonSerializer()
            };

            request.AddHeader("Accept", "application/json");
            // The anonymous object means only FileId, Title and Privacy are serialized into the
            // body.
            request.AddBody(new
            {
                FileId = shareRequest.FileId,
                Title = shareRequest.Title,
                Privacy = shareRequest.Privacy
            });

            return request;
        }

        public Task UpdateShareAsync(string hash, UpdateShareRequest shareRequest)
        {
            IRestRequest request = GetUpdateRequest(hash, shareRequest);
            Task<IRestResponse> responseTask = RestClient.ExecuteAsync(request);

            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                // Update expects 204 No Content. There is no body to read, and the 0 only gives
                // the continuation a result.
                if (response.StatusCode == HttpStatusCode.NoContent)
                {
                    return 0;
                }

                throw new UpdateShareException(response.ToErrorString());
            });
        }

        private static IRestRequest GetUpdateRequest(string hash, UpdateShareRequest shareRequest)
        {
            // These checks run inside UpdateShareAsync before any request is sent, so an empty
            // hash or empty fields never reach the server.
            if (string.IsNullOrEmpty(hash))
            {
                throw new ArgumentException("hash cannot be empty");
            }

            // At least one of FileId or Privacy must be set. For example, FileId "f1" with a null
            // Privacy passes, and both empty fails.
            if (string.IsNullOrEmpty(shareRequest.FileId) && string.IsNullOrEmpty(shareRequest.Privacy))
            {
                throw new ArgumentException("FileId and Privacy can't both be empty");
            }

            // HttpMethod has no static PATCH member, so the verb is built from its string. The
            // {Hash} placeholder is filled by AddUrlSegment below.
            var request = new RestRequest
            {
                Resource = "shares/{Hash}",
                Method = new HttpMethod("PATCH"),
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("Hash", hash);
            request.AddHeader("Accept", "application/json");

            // Both fields go into the body, even when one of them is empty.
            request.AddBody(new
            {
                FileId = shareRequest.FileId,
                Privacy = shareRequest.Privacy
            });

            return request;
        }

        public Task DeleteShareAsync(string hash)
        {
            IRestRequest request = GetDeleteRequest(hash);
            // Delete runs as a typed ShareResponse request, but Data is never read; only the
            // status decides the outcome.
            Task<IRestResponse<ShareResponse>> responseTask = RestClient.ExecuteAsync<ShareResponse>(request);
            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                // Delete treats only 200 OK as success, while Update expects 204 No Content.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new DeleteShareException(response.ToErrorString());
                }
                return 0;
            });
        }

        private static IRestRequest GetDeleteRequest(string hash)
        {
            var request = new RestRequest
            {
                Resource = "shares/{Hash}",
                Method = HttpMethod.Delete,
                Serializer = new JsonSerializer()
            };
            request.AddUrlSegment("Hash", hash);
            request.AddHeader("Accept", "application/json");

            return request;
        }

        public Task<ShareResponse> GetShareAsync(string hash)
        {
            IRestRequest request = GetShareRequest(hash);
            Task<IRestResponse<ShareResponse>> responseTask = RestClient.ExecuteAsync<ShareResponse>(request);

            return responseTask.ContinueAndPropagateExceptions(response =>
            {
                // Get returns the deserialized share only on 200 OK. Any other code throws
                // GetShareException.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Data;
                }

                throw new GetShareException(response.ToErrorString());
            });
        }

        private static IRestRequest GetShareRequest(string hash)
        {
            var request = new RestRequest
            {
                Resource = "shares/{Hash}",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer()
            };

            request.AddUrlSegment("Hash", hash);
            request.AddHeader("Accept", "application/json");

            return request;
        }
    }
}
