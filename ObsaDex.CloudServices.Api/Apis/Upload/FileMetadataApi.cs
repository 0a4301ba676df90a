/*
 * Wraps the metadata service's api/v4 endpoints: reading metadata for one file or a batch,
 * replacing a file's metadata entries, and refreshing metadata from an XMP file. Each public
 * method builds a RestRequest with a JSON serializer and an Accept header, and sends it through
 * the shared rest client. A continuation then passes the response to HandleErrorResponses before
 * shaping the result. Only SetAsync needs the token provider, and only the two-argument
 * constructor supplies one, so calling SetAsync on an instance built with the one-argument
 * constructor throws before any request is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using HttpMethod = System.Net.Http.HttpMethod;
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class FileMetadataApi : IFileMetadataApi
    {
        /// <summary>
        /// Stays null when the one-argument constructor is used; SetAsync checks this field to
        /// decide whether it can run.
        /// </summary>
        private readonly IOauth2AccessTokenProvider _oauth2AccessTokenProvider;
        private readonly IRestClient _restClient;

        public FileMetadataApi(Uri metadataApiBaseUrl)
        {
            _restClient = RestClientFactory.Create(new Uri(metadataApiBaseUrl, "api/v4").AbsoluteUri);
        }

        public FileMetadataApi(IOauth2AccessTokenProvider oauth2AccessTokenProvider, Uri metadataApiBaseUrl)
        {
            _oauth2AccessTokenProvider = oauth2AccessTokenProvider;
            _restClient = RestClientFactory.Create(new Uri(metadataApiBaseUrl, "api/v4").AbsoluteUri, oauth2AccessTokenProvider);
        }

        public Task<MetadataResponse> GetAsync(string id)
        {
            // The id is used directly as the resource path under api/v4, so GetAsync("abc")
            // requests .../api/v4/abc.
            var request = new RestRequest(id, HttpMethod.Get) { Serializer = new JsonSerializer() };
            request.AddHeader("Accept", "application/json");
            var responseTask = _restClient.ExecuteAsync(request);

            return responseTask.ContinueAndPropagateExceptions(
                response =>
                {
                    HandleErrorResponses(response, HttpStatusCode.OK);
                    // Deserialization throws if the body lacks the required Id of
                    // MetadataResponse; absent metadata or thumbnail lists stay empty because of
                    // its constructor.
                    return JsonConvert.DeserializeObject<MetadataResponse>(response.Content());
                });
        }

        public Task<List<MetadataResponse>> GetAsync(IEnumerable<string> ids)
        {
            var request = new RestRequest("batchQuery", HttpMethod.Post) { Serializer = new JsonSerializer() };
            request.AddHeader("Accept", "application/json");
            // All ids go into one comma-joined query value, e.g. ["a","b"] becomes ids=a,b; an
            // empty sequence sends an empty value.
            request.AddParameter("ids", string.Join(",", ids), ParameterType.QueryString);
            var responseTask = _restClient.ExecuteAsync<List<MultipleMetadataResponse>>(request);

            return responseTask.ContinueAndPropagateExceptions(
                response =>
                {
                    HandleErrorResponses(response, HttpStatusCode.OK);
                    // Items whose status is not Ok are dropped without error, so the list can be
                    // shorter than the ids passed in and does not say which ids were left out.
                    return response.Data.Where(r => r.StatusCode == BatchItemResultStatusEnum.Ok).Select(r => r.Result).ToList();
                });
        }

        public Task SetAsync(string id, MetadataEntry metadata)
        {
            // Wraps the single entry in a list so the body is a JSON array, the same shape the
            // other overload sends.
            return SetAsync(id, new List<MetadataEntry> { metadata });
        }

        public Task SetAsync(string id, IEnumerable<MetadataEntry> metadata)
        {
            // Checked before the request is built, so a missing provider throws at the call itself
            // rather than through the returned task.
            if (_oauth2AccessTokenProvider == null)
            {
                throw new InvalidOperationException("Set calls to Metadata API requires an AccessTokenProvider.");
            }

            var request = new RestRequest("{id}/metadata", HttpMethod.Put) { Serializer = new JsonSerializer() };
            request.AddHeader("Accept", "application/json");
            request.AddUrlSegment("id", id);
            request.AddBody(metadata);
            // Unlike the other calls here, this one goes through AuthenticateAndExecuteTaskAsync
            // with the stored provider.
            var responseTask = _restClient.AuthenticateAndExecuteTaskAsync(request, _oauth2AccessTokenProvider);

            return responseTask.ContinueAndPropagateExceptions(
                response =>
                {
                    HandleErrorResponses(response, HttpStatusCode.OK);
                    return response;
                });
        }

        public Task UpdateFromXmpAsync(string id, string xmpId)
        {
            var request = new RestRequest("{id}/xmp", HttpMethod.Put) { Serializer = new JsonSerializer() };
            request.AddHeader("Accept", "application/json");
            request.AddUrlSegment("id", id);
            // The anonymous object serializes as a body with a single xmpId property.
            request.AddBody(new { xmpId });
            var responseTask = _restClient.ExecuteAsync(request);

            return responseTask.ContinueAndPropagateExceptions(
                response =>
                {
                    // This endpoint expects 204 No Content, so a 200 reply is treated as an error.
                    HandleErrorResponses(response, HttpStatusCode.NoContent);
                    return true;
                });
        }

        /// <summary>
        /// Maps failure statuses to exceptions carrying response.ToErrorString(). 401, 422, 404,
        /// 400 and 403 always throw their mapped type, even if listed in expected. Any other status
        /// throws FileMetadataApiException unless it is in expected. For example, with expected = {
        /// OK }, a 500 throws FileMetadataApiException and a 200 returns normally.
        /// </summary>
        private static void HandleErrorResponses(
            IRestResponse response,
            params HttpStatusCode[] expected)
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException(response.ToErrorString());
                case (HttpStatusCode)422:
                    throw new RequestFormatException(response.ToErrorString());
                case HttpStatusCode.NotFound:
                    throw new IdNotFoundException(response.ToErrorString());
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Forbidden:
                    throw new FileMetadataApiException(response.ToErrorString());
                default:
                    if (!expected.Contains(response.StatusCode))
                    {
                        throw new FileMetadataApiException(response.ToErrorString());
                    }
                    break;
            }
        }
    }
}
