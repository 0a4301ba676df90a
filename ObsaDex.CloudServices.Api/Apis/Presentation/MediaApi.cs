/*
 * Posts metadata for a video to media/{videoId}. PostMediaAsync copies fields from MediaInfo into
 * a PostMediaRequest and serializes it as JSON. It sends the request on the OAuth-backed
 * RestClient and completes without error only when the server answers 200 OK.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class MediaApi : BaseApi, IMediaApi
    {
        /// <summary>
        /// Format string whose {0} takes MediaInfo.VideoId, so the id "abc" gives the resource
        /// media/abc.
        /// </summary>
        private const string _mediaApiEndpoint = "media/{0}";
        public MediaApi(IOauth2AccessTokenProvider tokenProvider, ApiConfig config)
            : base(tokenProvider, config, "api/v1", true)
        {
        }

        public Task PostMediaAsync(MediaInfo mediaInfo)
        {
            var request = new RestRequest(string.Format(_mediaApiEndpoint, mediaInfo.VideoId), HttpMethod.Post);
            request.AddHeader("Accept", "application/json");
            request.Serializer = new JsonSerializer();
            // XmpId, PosterId and SpriteId map to the body fields XmpFileId, PosterFileId and
            // SpriteFileId. VideoId goes only into the path, not the body.
            var requestData = new PostMediaRequest()
                                {
                                    Title = mediaInfo.Title,
                                    Description = mediaInfo.Description,
                                    Latitude = mediaInfo.Latitude,
                                    Longitude = mediaInfo.Longitude,
                                    IsReview = mediaInfo.IsReview,
                                    DateRecorded = mediaInfo.DateRecorded,
                                    Tags = mediaInfo.Tags,
                                    XmpFileId = mediaInfo.XmpId,
                                    PosterFileId = mediaInfo.PosterId,
                                    SpriteFileId = mediaInfo.SpriteId
                                };
            request.AddBody(requestData);
            Task<IRestResponse> responseTask = RestClient.ExecuteAsync(request);
            return responseTask.ContinueAndPropagateExceptions(
                response =>
                    {
                        // Only 200 counts as success, so a 201 or 204 also throws
                        // PostMediaException with the code and reason phrase.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw new PostMediaException(string.Format("Server returned: {0} {1}", response.StatusCode.ToString(), response.StatusDescription));
                        }
                        // Callers see only a Task, so this true is never read.
                        return true;
                    });
        }
    }
}
