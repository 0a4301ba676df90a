using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Apis.Library.Model;
using ObsaDex.CloudServices.Api.Apis.Library.Ramone;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    /// <summary>
    /// Represents the Library API used to retrieve a list of destinations associated with the user and get publishes at each destination.
    /// </summary>
    public class LibraryApi : BaseApi, ILibraryApi
    {
        /// <summary>
        /// Keys used to store data in the Data dictionary on exceptions returned from the API.
        /// </summary>
        public static readonly string UpdateAuthenticationUriKey = "UpdateAuthenticationUri";

        public static readonly string ResponseHttpStatusCodeKey = "ResponseHttpStatusCode";

        public LibraryApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config)
            : base(accessTokenProvider, config, "/api/v1", true)
        {
            AssetScaleFactor = 1;
        }

        /// <summary>
        /// Gets or sets the asset scale factor used to determine what size of images to return.
        /// </summary>
        /// <value>
        /// The asset scale factor. Defaults to 1.
        /// </value>
        /// <seealso cref="Destination.Logo"/>
        /// <seealso cref="Destination.LogoScaleFactor"/>
        /// <seealso cref="Destination.BannerLogo"/>
        /// <seealso cref="Destination.BannerLogoScaleFactor"/>
        public uint AssetScaleFactor { get; set; }

        /// <summary>
        /// Gets the user's Library destinations. Does not apply any filters.
        /// </summary>
        /// <returns>A collection of Library <see cref="Destination"/>s. Will not be <code>null</code> but could be empty.</returns>
        public Task<List<Destination>> GetUserDestinationsAsync()
        {
            return GetUserDestinationsAsync(new DestinationAction[0]);
        }

        /// <summary>
        /// Gets the user's Library destinations based on provided actions. If multiple actions are requested, only Destinations
        /// supporting all actions will be returned.
        /// </summary>
        /// <param name="requiredSupportedActions">A collection of <see cref="DestinationAction"/>s to filter destinations by.</param>
        /// <returns>A collection of Library <see cref="Destination"/>s. Will not be <code>null</code> but could be empty.</returns>
        public Task<List<Destination>> GetUserDestinationsAsync(params DestinationAction[] requiredSupportedActions)
        {
            return GetUserDestinationsAsync(requiredSupportedActions, Enumerable.Empty<DestinationType>());
        }

        /// <summary>
        /// Gets the user's Library destinations based on provided destination types.
        /// </summary>
        /// <param name="destinationTypes">A collection of <see cref="DestinationType"/>s to filter destinations by.</param>
        /// <returns>A collection of Library <see cref="Destination"/>s. Will not be <code>null</code> but could be empty.</returns>
        public Task<List<Destination>> GetUserDestinationsAsync(params DestinationType[] destinationTypes)
        {
            return GetUserDestinationsAsync(Enumerable.Empty<DestinationAction>(), destinationTypes);
        }

        /// <summary>
        /// Gets the user's Library destinations based on provided <see cref="DestinationAction"/>s and <see cref="DestinationType"/>s. If multiple 
        /// actions are requested, only destinations supporting all actions will be returned.
        /// </summary>
        /// <param name="requiredSupportedActions">A collection of actions to filter destinations by.</param>
        /// <param name="destinationTypes">A collection of destination types to filter destinations by.</param>
        /// <returns>A collection of Library <see cref="Destination"/>s. Will not be <code>null</code> but could be empty.</returns>
        public Task<List<Destination>> GetUserDestinationsAsync(IEnumerable<DestinationAction> requiredSupportedActions, IEnumerable<DestinationType> destinationTypes)
        {
            var request = new RestRequest
            {
                Resource = "destinations",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer(),
            };

            request.AddParameter("assetScaleFactor", AssetScaleFactor, ParameterType.QueryString);

            var acts = requiredSupportedActions.ToArray();
            if (acts.Length > 0)
            {
                request.AddParameter("actions", SerializeActionsToCommaSeparatedList(acts), ParameterType.QueryString);
            }

            var destTypes = destinationTypes.ToArray();
            if (destTypes.Length > 0)
            {
                request.AddParameter("destinationTypes", string.Join(",", destTypes));
            }

            return RestClient
                .AuthenticateAndExecuteTaskAsync<List<DestinationResponseModel>>(request, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    HandleErrorResponses(response, HttpStatusCode.OK);
                    VerifyDeserializationSuccess(response, HttpStatusCode.OK);
                    return response.Data.Select(ConvertResponseToDestination).ToList();
                });
        }

        private static string SerializeActionsToCommaSeparatedList(IEnumerable<DestinationAction> actions)
        {
            return string.Join(",", actions.Select(a =>
                {
                    switch (a)
                    {
                        case DestinationAction.Share:
                            return "share";
                        case DestinationAction.List:
                            return "list";
                        case DestinationAction.Publish:
                            return "publish";
                        case DestinationAction.IsRelay:
                            return "isRelay";
                        case DestinationAction.Captures:
                            return "captures";
                        case DestinationAction.CreateMedia:
                            return "createMedia";
                        default:
                            throw new ArgumentOutOfRangeException("actions", string.Format("The destination action {0} was out of range and cannot be serialized", a));
                    }
                }));
        }

        private static Destination ConvertResponseToDestination(DestinationResponseModel responseModel)
        {
            DestinationType destType;
            if (!Enum.TryParse(responseModel.DestinationType, true, out destType))
            {
                destType = DestinationType.Unknown;
            }

            var dest = new Destination
            {
                Description = responseModel.Description,
                AccountName = responseModel.AccountName,
                DestinationId = responseModel.DestinationId,
                Logo = responseModel.Logo,
                LogoScaleFactor = responseModel.LogoScaleFactor,
                BannerLogo = responseModel.BannerLogo,
                BannerLogoScaleFactor = responseModel.BannerLogoScaleFactor,
                Name = responseModel.Name,
                ValidActions = responseModel.ValidActions.Select((action) => Enum.TryParse(action, true, out DestinationAction destAction) ? destAction : DestinationAction.NotSet).ToList(),
                Attributes = responseModel.Attributes,
                DestinationType = destType,
                DestinationTypeRawValue = responseModel.DestinationType
            };
            return dest;
        }

        /// <summary>
        /// Performs a file PUT into at least one destination.
        /// </summary>
        /// <param name="request">A <see cref="PutFileRequest"/>.</param>
        /// <returns>
        /// A <see cref="PutFileResponse"/>. At <see cref="PutFileResponse.JobId"/>, a job that can be polled for job status.
        /// </returns>
        /// <exception cref="ArgumentException">Thrown if <see cref="PutFileRequest.PublishRequests"/> is null or empty.</exception>
        /// <exception cref="ArgumentException">Thrown if <see cref="PublishRequest.ObsaDexFileId"/> is null or empty.</exception>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from HTTP status OK or Accepted
        /// comes back as null.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK and non-Accepted responses from the API.</exception>
        public Task<PutFileResponse> PutFileInDestinationAsync(PutFileRequest request)
        {
            if (request.PublishRequests.Count < 1)
            {
                throw new ArgumentException("The destinations list cannot be empty", "request");
            }

            if (request.PublishRequests.Any((d) => string.IsNullOrWhiteSpace(d.ObsaDexFileId)))
            {
                throw new ArgumentException("The file id cannot be null or empty", "request");
            }

            var restRequest = new RestRequest
            {
                Resource = "publishes",
                Method = HttpMethod.Post,
                Serializer = new JsonSerializer(),
            };
            restRequest.AddBody(request);
            
            return RestClient
                .AuthenticateAndExecuteTaskAsync<PutFileResponse>(restRequest, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    HandleErrorResponses(response, HttpStatusCode.OK, HttpStatusCode.Accepted);
                    VerifyDeserializationSuccess(response, HttpStatusCode.OK, HttpStatusCode.Accepted);
                    return response.Data;
                });
        }

        /// <summary>
        /// Convert the deserialized response into its related model.
        /// </summary>
        /// <param name="summary">The deserialized response.</param>
        /// <returns>The converted model.</returns>
        private PublishSummary ConvertResponseToPublishSummary(PublishSummaryResponseModel summary)
        {
            return new PublishSummary
            {
                PublishId = summary.PublishId,
                PublishType = (Enum.TryParse(summary.PublishType, true, out PublishType type)
                    ? type
                    : PublishType.Unknown),
                ThumbnailUrl = summary.ThumbnailUrl,
                Title = summary.Title,
                FileName = summary.FileName,
            };
        }

        /// <summary>
        /// Get the <see cref="PublishSummary"/>s at the given destination. Starts at index 0 and the maximum number of publishes is 20.
        /// </summary>
        /// <param name="destinationId">The id of the destination.</param>
        /// <returns>A <see cref="PublishListing"/>.</returns>
        /// <seealso cref="ListPublishesAsync(string, string, LibraryApiPaginationOption)"/>
        public Task<PublishListing> ListPublishesAsync(string destinationId)
        {
            return ListPublishesAsync(destinationId, null, LibraryApiPaginationOption.Default());
        }

        /// <summary>
        /// Get the <see cref="PublishSummary"/>s at the given destination, using the given pagination settings.
        /// </summary>
        /// <param name="destinationId">The id of the destination.</param>
        /// <param name="pagination">An option specifying the starting index to get the publishes from and the maximum number to return.</param>
        /// <returns>A <see cref="PublishListing"/>. Will not be null.</returns>
        /// <seealso cref="ListPublishesAsync(string, string, LibraryApiPaginationOption)"/>
        /// <exception cref="ArgumentException">Thrown if the destinationId is null or empty.</exception>
        /// <exception cref="DestinationDoesNotExistException">Thrown if the HTTP status code is 404.</exception>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from the Library API comes back as null.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        public Task<PublishListing> ListPublishesAsync(string destinationId, LibraryApiPaginationOption pagination)
        {
            return ListPublishesAsync(destinationId, null, pagination);
        }

        /// <summary>
        /// Get the <see cref="PublishSummary"/>s at the given destination and folder. Starts at index 0 and the maximum number of publishes is 20.
        /// </summary>
        /// <param name="destinationId">The id of the destination.</param>
        /// <param name="folder">The path to the folder. Null or empty will retrieve publishes from the root folder.</param>
        /// <returns>A <see cref="PublishListing"/>.</returns>
        /// <seealso cref="ListPublishesAsync(string, string, LibraryApiPaginationOption)"/>
        public Task<PublishListing> ListPublishesAsync(string destinationId, string folder)
        {
            return ListPublishesAsync(destinationId, folder, LibraryApiPaginationOption.Default());
        }

        /// <summary>
        /// Get the <see cref="PublishSummary"/>s at the given folder, using the given pagination settings.
        /// </summary>
        /// <param name="destinationId">The id of the destination.</param>
        /// <param name="folder">The path to the folder. Null or empty will retrieve publishes from the root folder.</param>
        /// <param name="pagination">An option specifying the starting index to get the publishes from and the maximum number to return.</param>
        /// <returns>A <see cref="PublishListing"/>. Will not be null.</returns>
        /// <exception cref="ArgumentException">Thrown if the destinationId is null or empty.</exception>
        /// <exception cref="DestinationDoesNotExistException">Thrown if the HTTP status code is 404.</exception>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from the Library API comes back as null.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        public Task<PublishListing> ListPublishesAsync(string destinationId, string folder, LibraryApiPaginationOption pagination)
        {
            if (string.IsNullOrWhiteSpace(destinationId))
            {
                throw new ArgumentException("The destination id cannot be null or empty", "destinationId");
            }

            var request = new RestRequest
            {
                Resource = "destinations/{destinationId}",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer(),
            };
            request.AddUrlSegment("destinationId", destinationId);

            if (!string.IsNullOrWhiteSpace(folder))
            {
                request.AddParameter("folder", folder, ParameterType.QueryString);
            }

            if (pagination.HasStartIndex())
            {
                request.AddParameter("startIndex", pagination.StartIndex, ParameterType.QueryString);
            }

            if (pagination.HasTakeValue())
            {
                request.AddParameter("take", pagination.Take, ParameterType.QueryString);
            }

            return RestClient
                .AuthenticateAndExecuteTaskAsync<PublishListingResponseModel>(request, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new DestinationDoesNotExistException(string.Format("Destination with id {0} does not exist", destinationId));
                    }

                    HandleErrorResponses(response, HttpStatusCode.OK);
                    VerifyDeserializationSuccess(response, HttpStatusCode.OK);

                    return new PublishListing
                    {
                        NextPageStartIndex = response.Data.NextPageStartIndex,
                        Publishes = response.Data.Publishes.Select(ConvertResponseToPublishSummary).ToList(),
                    };
                });
        }

        /// <summary>
        /// Returns a detail of a specific publish given both the destination and publish identifications.
        /// </summary>
        /// <param name="destinationId">The unique identifier of the destination the publish belongs to.</param>
        /// <param name="publishId">The unique identifier of the publish that is to be retrieved.</param>
        /// <returns>A <see cref="PublishDetail"/> that includes metadata about the publish.</returns>
        /// <exception cref="ArgumentException">Thrown if the destination or publish identification is null or empty.</exception>
        /// <exception cref="PublishDoesNotExistException">Thrown if a publish doesn't exist within a destination for the provided unique identifier.</exception>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from the Library API comes back as null.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        public Task<PublishDetail> GetPublishAsync(string destinationId, string publishId)
        {
            if (string.IsNullOrWhiteSpace(destinationId))
            {
                throw new ArgumentException("The destination id cannot be null or empty", "destinationId");
            }

            if (string.IsNullOrWhiteSpace(publishId))
            {
                throw new ArgumentException("The publish id cannot be null or empty", "publishId");
            }

            var request = new RestRequest
            {
                Resource = "destinations/{destinationId}/publishes/{publishId}",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer(),
            };

            request.AddUrlSegment("destinationId", destinationId);
            request.AddUrlSegment("publishId", publishId);

            return RestClient
                .AuthenticateAndExecuteTaskAsync<PublishDetail>(request, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new PublishDoesNotExistException(string.Format("Publish with id {0} at destination with id {1} does not exist", publishId, destinationId));
                    }

                    HandleErrorResponses(response, HttpStatusCode.OK);
                    VerifyDeserializationSuccess(response, HttpStatusCode.OK);

                    response.Data.PublishType = PublishType.File;
                    return response.Data;
                });
        }

        /// <summary>
        /// Returns a <see cref="Job"/> having the provided unique identifier.
        /// </summary>
        /// <param name="jobId">The unique identifier of the job that is to be retrieved.</param>
        /// <returns>A <see cref="Job"/> that includes status about the related job.</returns>
        /// <exception cref="ArgumentException">Thrown if the job id is null or empty.</exception>
        /// <exception cref="JobDoesNotExistException">Thrown if a job isn't found with the provided unique identifier.</exception>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from the Library API comes back as null.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        public Task<Job> GetJobAsync(string jobId)
        {
            if (string.IsNullOrWhiteSpace(jobId))
            {
                throw new ArgumentException("The job id cannot be null or empty", "jobId");
            }

            var request = new RestRequest
            {
                Resource = "jobs/{jobId}",
                Method = HttpMethod.Get,
                Serializer = new JsonSerializer(),
            };

            request.AddUrlSegment("jobId", jobId);

            return RestClient
                .AuthenticateAndExecuteTaskAsync<Job>(request, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new JobDoesNotExistException(string.Format("Job with id {0} does not exist", jobId));
                    }

                    HandleErrorResponses(response, HttpStatusCode.OK);
                    VerifyDeserializationSuccess(response, HttpStatusCode.OK);

                    return response.Data;
                });
        }

        /// <summary>
        /// Removes a <see cref="Destination"/> from the connected destinations.
        /// </summary>
        /// <param name="destinationId">The unique identifier of the destination that is to be removed.</param>
        /// <returns><c>true</c> if the operation is successful, other wise will throw.</returns>
        /// <exception cref="ArgumentException">Thrown if the destination identification is null or empty.</exception>
        /// <exception cref="DestinationDoesNotExistException">Thrown if a destination doesn't exist for the provided unique identifier.</exception>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for server-side (http status code 500) failure.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        public Task<bool> RemoveDestinationAsync(string destinationId)
        {
            if (string.IsNullOrWhiteSpace(destinationId))
            {
                throw new ArgumentException("The destination id cannot be null or empty", "destinationId");
            }

            var request = new RestRequest
            {
                Resource = "destinations/{destinationId}",
                Method = HttpMethod.Delete,
                Serializer = new JsonSerializer(),
            };

            request.AddUrlSegment("destinationId", destinationId);

            return RestClient
                .AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider)
                .ContinueAndPropagateExceptions(response =>
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new DestinationDoesNotExistException(string.Format("Destination with id {0} does not exist", destinationId));
                    }

                    HandleErrorResponses(response, HttpStatusCode.NoContent);

                    return true;
                });
        }

        /// <summary>
        /// Handles all API responses that fail to match up with expected HTTP status codes by throwing the appropriate errors.
        /// </summary>
        /// <param name="response">The API response.</param>
        /// <param name="expected">The expected set of HTTP status codes returned by the API.</param>
        /// <exception cref="LibraryApiException">Thrown if the HTTP status code is 409 without an update_auth link in Link header.</exception>
        /// <exception cref="UpdateAuthCredentialsException">Thrown if an HTTP status code of 409 is returned with an update_auth link in the Link header.</exception>
        /// <exception cref="UnauthorizedException">Thrown if an HTTP status code of 401 is returned.</exception>
        /// <exception cref="LibraryApiException">Thrown for all other non-OK responses from the API.</exception>
        private static void HandleErrorResponses(IRestResponse response, params HttpStatusCode[] expected)
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException(response.ToErrorString());
                case HttpStatusCode.Conflict:
                    ThrowUpdateAuthCredentialsExceptionIfUpdateAuthLinkHeaderPresent(response);
                    if (!expected.ToList().Contains(response.StatusCode))
                    {
                        throw new LibraryApiException(response.ToErrorString());
                    }

                    break;
                default:
                    if (!expected.ToList().Contains(response.StatusCode))
                    {
                        var libException = new LibraryApiException(response.ToErrorString());
                        libException.Data[ResponseHttpStatusCodeKey] = response.StatusCode;
                        throw libException;
                    }

                    break;
            }
        }

        /// <summary>
        /// Verifies that if one of the expected HTTP status codes is returned by the API that deserialization was successful.
        /// </summary>
        /// <typeparam name="T">The type to check if the response's Data is null on.</typeparam>
        /// <param name="response">The API response.</param>
        /// <param name="expected">The expected set of HTTP status codes returned by the API.</param>
        /// <exception cref="DeserializationFailureException">Thrown if a deserialized response from the Library API comes back as null.</exception>
        private static void VerifyDeserializationSuccess<T>(IRestResponse<T> response, params HttpStatusCode[] expected)
            where T : class
        {
            if (expected.Contains(response.StatusCode) && response.Data == null)
            {
                throw new DeserializationFailureException(string.Format("Failed to deserialize server response to type {0}", typeof(T).Name));
            }
        }

        /// <summary>
        /// Throws an <see cref="UpdateAuthCredentialsException"/> if the Link header is found in the response and contains the update_auth rel type.
        /// </summary>
        /// <param name="response">The API response.</param>
        private static void ThrowUpdateAuthCredentialsExceptionIfUpdateAuthLinkHeaderPresent(IRestResponse response)
        {
            var linkHeader = response.Headers.SingleOrDefault(header => header.Key.Equals("Link"));
            if (linkHeader.Value != null)
            {
                var links = WebLinkParser.ParseLinks(null, string.Join(",", linkHeader.Value));
                var updateAuth = links.FirstOrDefault(link => link.RelationTypes.Any(relation => string.Equals(relation, "update_auth", StringComparison.OrdinalIgnoreCase)));
                if (updateAuth == null)
                {
                    return;
                }

                var e = new UpdateAuthCredentialsException(response.Content());
                e.Data[UpdateAuthenticationUriKey] = updateAuth.HRef;
                throw e;
            }
        }
    }
}
