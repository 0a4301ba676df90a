/*
 * Calls the user endpoints under "api/v1": the profile, owned videos and groups. The owned-videos
 * and groups calls first resolve a user id, either the one given or, for "me" or a blank id, the
 * one carried by the access token. They then chain the HTTP request onto that id task and flatten
 * the nested task. Responses go through this class's own HandleErrorResponse, where only 200
 * counts as success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using RestSharp.Portable;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UserApi : BaseApi, IUserApi
    {
        public UserApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config)
            : base(accessTokenProvider, config, "api/v1", true) {}

        public Task<PresentProfile> GetProfileAsync()
        {
            var request = new RestRequest("/User/Profile");
            return RestClient.ExecuteAsync<PresentProfile>(request).ContinueAndPropagateExceptions(response =>
            {
                HandleErrorResponse(response);
                return response.Data;
            });
        }

        public Task<List<MediaDetails>> GetOwnedVideosAsync(GetOwnedVideosRequest getOwnedVideosRequest)
        {
            // The null check runs synchronously, before any task is created.
            if (getOwnedVideosRequest == null)
            {
                throw new ArgumentNullException("getOwnedVideosRequest", "getOwnedVideosRequest cannot be null");
            }

            // Wrapping the given id in a task lets both branches produce a Task<string> that can
            // be continued the same way.
            var getObsaDexId = Task.Factory.StartNew(() => getOwnedVideosRequest.ObsaDexId);
            // The comparison with "me" is exact and case-sensitive, so "Me" is sent as a literal
            // id. Null or blank ids also fall back to the token's ObsadexId.
            if (getOwnedVideosRequest.ObsaDexId == "me" || string.IsNullOrWhiteSpace(getOwnedVideosRequest.ObsaDexId))
            {
                getObsaDexId = _accessTokenProvider.GetAccessTokenAsync().ContinueAndPropagateExceptions(token =>
                    token.ObsadexId);
            }

            // The continuation itself returns a task, giving Task<Task<List<...>>>; Unwrap
            // flattens it so the caller awaits the HTTP result directly.
            return getObsaDexId.ContinueAndPropagateExceptions(obsaDexId=>
            {
                var request = new RestRequest("/user/{id}/ownedvideos");
            
                request.AddUrlSegment("id", obsaDexId);
                if (getOwnedVideosRequest.Take != null)
                {
                    request.AddQueryParameter("take", getOwnedVideosRequest.Take.Value.ToString(CultureInfo.InvariantCulture));
                }
                // Unlike GroupApi, this uses IsNullOrEmpty, so a whitespace-only From is still
                // sent.
                if (!string.IsNullOrEmpty(getOwnedVideosRequest.From))
                {
                    request.AddQueryParameter("from", getOwnedVideosRequest.From);
                }
                if (getOwnedVideosRequest.IsDownloadable != null)
                {
                    var tags = getOwnedVideosRequest.IsDownloadable.Value ? "downloadable" : "notdownloadable";
                    request.AddQueryParameter("matchTags", tags);
                }
                
                return RestClient.ExecuteAsync<List<MediaDetails>>(request).ContinueAndPropagateExceptions(
                    response =>
                    {
                        HandleErrorResponse(response);
                        return response.Data;
                    });
            }).Unwrap();
        }

        public Task<List<GroupResponse>> GetGroupsAsync(GetUserGroupsRequest getUserGroupsRequest)
        {
            if (getUserGroupsRequest == null)
            {
                throw new ArgumentNullException("getUserGroupsRequest", "getUserGroupsRequest cannot be null");
            }
            var getObsaDexId = Task.Factory.StartNew(() => getUserGroupsRequest.ObsaDexId);
            if (getUserGroupsRequest.ObsaDexId == "me" || string.IsNullOrWhiteSpace(getUserGroupsRequest.ObsaDexId))
            {
                getObsaDexId = _accessTokenProvider.GetAccessTokenAsync().ContinueAndPropagateExceptions(token =>
                    token.ObsadexId);
            }

            return getObsaDexId.ContinueAndPropagateExceptions(obsaDexId =>
            {
                var request = new RestRequest("/user/{id}/groups");
                request.AddUrlSegment("id", obsaDexId);
                if (getUserGroupsRequest.Take != null)
                {
                    request.AddQueryParameter("take",
                                              getUserGroupsRequest.Take.Value.ToString(CultureInfo.InvariantCulture));
                }
                if (!string.IsNullOrEmpty(getUserGroupsRequest.From))
                {
                    request.AddQueryParameter("from", getUserGroupsRequest.From);
                }
                return RestClient.ExecuteAsync<List<GroupResponse>>(request).ContinueAndPropagateExceptions(
                    response =>
                    {
                        HandleErrorResponse(response);
                        return response.Data;
                    });
            }).Unwrap();
        }

        /// <summary>
        /// 401 gives UnauthorizedUserException and 400 gives EntityNotFoundException. Any other
        /// status but 200, including 403, 404 and 204, gives PresentApiException.
        /// </summary>
        private static void HandleErrorResponse(IRestResponse response)
        {
            int statusCode = (int)response.StatusCode;
            if (statusCode == 401)
            {
                throw new UnauthorizedUserException("user is not authorized");
            }
            if (statusCode == 400)
            {
                throw new EntityNotFoundException("user was not found");
            }
            if (statusCode != 200)
            {
                throw new PresentApiException(string.Format("request failed with status code: {0}", response.StatusCode));
            }
        }
    }
}
