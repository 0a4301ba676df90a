/*
 * Wraps the group endpoints of the presentation REST API under "api/v1". Each method builds a
 * RestRequest and runs it through the RestClient inherited from BaseApi. A continuation passes the
 * response to HandleErrorResponse before anything is returned, so every non-success status reaches
 * the caller as a faulted task carrying a typed exception. The add and remove calls send the media
 * hash as a JSON body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class GroupApi : BaseApi, IGroupApi
    {
        public GroupApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config)
            : base(accessTokenProvider, config, "api/v1", true) {}

        public Task<List<GroupMember>> GetGroupMembersAsync(string groupId)
        {
            // The {groupId} placeholder is filled by AddUrlSegment on the next line.
            var request = new RestRequest("/group/{groupId}/members");
            request.AddUrlSegment("groupId", groupId);
            return RestClient.ExecuteAsync<List<GroupMember>>(request).ContinueAndPropagateExceptions(response =>
            {
                // Status checking runs before Data is read, so a failing status becomes an
                // exception instead of a returned list.
                HandleErrorResponse(response);
                return response.Data;
            });
        }

        public Task<List<MediaDetails>> GetMediaAsync(GetGroupMediaRequest getGroupMediaRequest)
        {
            // The null check runs synchronously, so this exception comes from the call itself
            // rather than from the returned task.
            if (getGroupMediaRequest == null)
            {
                throw new ArgumentNullException("getGroupMediaRequest", "getGroupMediaRequest cannot be null");
            }
            var request = new RestRequest("/group/{groupId}/media");
            request.AddUrlSegment("groupId", getGroupMediaRequest.Id);
            if (getGroupMediaRequest.Take != null)
            {
                // InvariantCulture keeps the number format independent of the current culture;
                // Take = 50 produces take=50.
                request.AddQueryParameter("take", getGroupMediaRequest.Take.Value.ToString(CultureInfo.InvariantCulture));
            }
            // A null, empty or whitespace-only From is left off the query.
            if (!string.IsNullOrWhiteSpace(getGroupMediaRequest.From))
            {
                request.AddQueryParameter("from", getGroupMediaRequest.From);
            }
            // IsDownloadable has three states: null adds no filter, true sends
            // matchTags=downloadable, and false sends matchTags=notdownloadable.
            if (getGroupMediaRequest.IsDownloadable != null)
            {
                var tags = getGroupMediaRequest.IsDownloadable.Value ? "downloadable" : "notdownloadable";
                request.AddQueryParameter("matchTags", tags);
            }
            return RestClient.ExecuteAsync<List<MediaDetails>>(request).ContinueAndPropagateExceptions(
                response =>
                {
                    HandleErrorResponse(response);
                    return response.Data;
                });
        }

        public Task AddMediaToGroupAsync(string hash, string groupId)
        {
            var request = new RestRequest("/group/{groupId}/videos", HttpMethod.Post);
            request.AddUrlSegment("groupId", groupId);

            request.AddHeader("Accept", "application/json");

            // send the request as JSON
            request.Serializer = new JsonSerializer();

            // the body becomes a newtonsoft encoded json of the hash object
            request.AddBody(new
            {
                hash = hash
            });

            // The continuation returns a dummy 0 so that it has a result type; callers see it only
            // as a plain Task.
            return RestClient.ExecuteAsync(request).ContinueAndPropagateExceptions(response =>
            {
                HandleErrorResponse(response);
                return 0;
            });
        }

        public Task RemoveMediaFromGroupAsync(string hash, string groupId)
        {
            // Removal uses DELETE on the same path with the same hash body as the add call.
            var request = new RestRequest("/group/{groupId}/videos", HttpMethod.Delete);
            request.AddUrlSegment("groupId", groupId);

            request.AddHeader("Accept", "application/json");

            request.Serializer = new JsonSerializer();

            request.AddBody(new
            {
                hash = hash
            });

            return RestClient.ExecuteAsync(request).ContinueAndPropagateExceptions(response =>
            {
                HandleErrorResponse(response);
                return 0;
            });
        }

        public Task AddMemberToGroupAsync(string memberEmail, string role, string groupId)
        {
            // The group id is placed into the path with string.Format rather than with a URL
            // segment.
            var request = new RestRequest(string.Format("group/{0}/members", groupId), HttpMethod.Post);

            request.AddHeader("Accept", "application/json");
            
            request.Serializer = new JsonSerializer();
            
            // The anonymous object's property names, memberEmail and role, become the JSON keys.
            request.AddBody(
                new
                    {
                        memberEmail,
                        role
                    });

            var responseTask = RestClient.ExecuteAsync(request);

            return responseTask.ContinueAndPropagateExceptions(response =>
                                                                  {
                                                                      HandleErrorResponse(response);
                                                                      return true;
                                                                  });
        }

        /// <summary>
        /// Maps statuses to exceptions: 409 gives UserAlreadyInGroupException, 401 and 403 give
        /// UnauthorizedUserException, and 400 and 404 both give EntityNotFoundException. Status 422
        /// gives ArgumentException. Only 200 and 204 pass, so a 201 would fall to the default and
        /// throw PresentApiException.
        /// </summary>
        private static void HandleErrorResponse(IRestResponse response)
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.Conflict:
                    throw new UserAlreadyInGroupException();
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    throw new UnauthorizedUserException("user is not authorized");
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.NotFound:
                    throw new EntityNotFoundException("group was not found");
                case (HttpStatusCode) 422:
                    throw new ArgumentException("media was not found");
                case HttpStatusCode.OK:
                case HttpStatusCode.NoContent:
                    return;
                default:
                    throw new PresentApiException(string.Format("request failed with status code: {0}",response.StatusCode));
            }
        }
    }
}
