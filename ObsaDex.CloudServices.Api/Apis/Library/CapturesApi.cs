/*
 * Wraps the captures REST endpoints for listing, reading, publishing and deleting a user's
 * captures. Each short overload fills in a null user id or default pagination and forwards to one
 * full overload. The full overload builds a RestRequest through a static Create helper, runs it
 * with the access-token provider, and in a continuation checks the status code and the
 * deserialized body before returning it. When no user id is given, the user segment falls back to
 * "me". The Create helpers validate their arguments synchronously, so bad arguments throw from the
 * call itself before any request task exists.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Apis.Library.Model;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
	///<inheritdoc cref="ICapturesApi"/>
	public class CapturesApi : BaseApi, ICapturesApi
	{
		///<inheritdoc cref="ICapturesApi"/>
		public CapturesApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config) : base(accessTokenProvider, config, "/api/v1", useLocalization: true) { }

		///<inheritdoc cref="ICapturesApi.ListCapturesAsync"/>
		public Task<CaptureListing> ListCapturesAsync()
		{
			// A null user id and default pagination produce a request for captures/me, with only
			// the query parameters that the default pagination reports as set.
			return ListCapturesAsync(null, CapturesApiPaginationOption.Default());
		}

		///<inheritdoc cref="ICapturesApi.ListCapturesAsync(ObsaDex.CloudServices.Api.Apis.Library.Model.CapturesApiPaginationOption)"/>
		public Task<CaptureListing> ListCapturesAsync(CapturesApiPaginationOption pagination)
		{
			return ListCapturesAsync(null, pagination);
		}

		///<inheritdoc cref="ICapturesApi.ListCapturesAsync(string)"/>
		public Task<CaptureListing> ListCapturesAsync(string obsaDexId)
		{
			return ListCapturesAsync(obsaDexId, CapturesApiPaginationOption.Default());
		}

		///<inheritdoc cref="ICapturesApi.ListCapturesAsync(ObsaDex.CloudServices.Api.Apis.Library.Model.CapturesApiPaginationOption)"/>
		public Task<CaptureListing> ListCapturesAsync(string obsaDexId, CapturesApiPaginationOption pagination)
		{
			var request = CreateListCapturesRequest(obsaDexId, pagination);
			var restTask = RestClient.AuthenticateAndExecuteTaskAsync<CaptureListing>(request, _accessTokenProvider);
			// Status handling runs before the body check, so a 404 or 401 becomes its typed
			// exception rather than a deserialization failure.
			return restTask.ContinueAndPropagateExceptions((response) =>
				{
					HandleErrorResponses(response, HttpStatusCode.OK);
					// A null Publishes list counts as a failed deserialization, so callers can
					// rely on Publishes being non-null; an empty list still passes.
					if(response.Data == null || response.Data.Publishes == null)
					{
						throw new DeserializationFailureException("Failed to deserialize CaptureListing from response");
					}
					return response.Data;
				});
		}

		///<inheritdoc cref="ICapturesApi.GetCaptureDetailAsync"/>
		public Task<CaptureDetail> GetCaptureDetailAsync(string publishId)
		{
			return GetCaptureDetailAsync(null, publishId);
		}

		///<inheritdoc cref="ICapturesApi.GetCaptureDetailAsync(string, string)"/>
		public Task<CaptureDetail> GetCaptureDetailAsync(string obsaDexId, string publishId)
		{
			var request = CreateCaptureDetailRequest(obsaDexId, publishId);
			var restTask = RestClient.AuthenticateAndExecuteTaskAsync<CaptureDetail>(request, _accessTokenProvider);
			return restTask.ContinueAndPropagateExceptions((response) =>
				{
					HandleErrorResponses(response, HttpStatusCode.OK);
					// A body without a usable PublishId is rejected, because an unparsed or empty
					// JSON object would still give a non-null Data.
					if(response.Data == null || string.IsNullOrWhiteSpace(response.Data.PublishId))
					{
						throw new DeserializationFailureException("Failed to deserialize CaptureDetail from response");
					}
					return response.Data;
				});
		}

		///<inheritdoc cref="ICapturesApi.PublishCapturesAsync"/>
		public Task<CapturePublishResponse> PublishCapturesAsync(CapturePublishRequest request)
		{
			return PublishCapturesAsync(null, request);
		}

		///<inheritdoc cref="ICapturesApi.PublishCapturesAsync"/>
		public Task<CapturePublishResponse> PublishCapturesAsync(string obsaDexId, CapturePublishRequest request)
		{
			var restRequest = CreatePublishCapturesRequest(obsaDexId, request);
			var restTask = RestClient.AuthenticateAndExecuteTaskAsync<CapturePublishResponse>(restRequest, _accessTokenProvider);
			return restTask.ContinueAndPropagateExceptions((response) =>
				{
					// Publishing expects 202 Accepted; a 200 here is not in the expected list and
					// raises LibraryApiException.
					HandleErrorResponses(response, HttpStatusCode.Accepted);
					// Even with a 202 status, a response with no jobs, whether the list is missing
					// or empty, is treated as a failed deserialization.
					if(response.Data == null || response.Data.Jobs == null || response.Data.Jobs.Count < 1)
					{
						throw new DeserializationFailureException("Failed to deserialize CapturePublishResponse from the response");
					}
					return response.Data;
				});
		}

		///<inheritdoc cref="ICapturesApi.DeleteCaptureAsync"/>
		public Task<bool> DeleteCaptureAsync(string publishId)
		{
			return DeleteCaptureAsync(null, publishId);
		}

		///<inheritdoc cref="ICapturesApi.DeleteCaptureAsync"/>
		public Task<bool> DeleteCaptureAsync(string obsaDexId, string publishId)
		{
			var request = CreateDeleteCaptureRequest(obsaDexId, publishId);
			var restTask = RestClient.AuthenticateAndExecuteTaskAsync<CapturePublishResponse>(request, _accessTokenProvider);
			return restTask.ContinueAndPropagateExceptions((response) =>
				{
					// Only 204 NoContent counts as success, and the response body is never read.
					HandleErrorResponses(response, HttpStatusCode.NoContent);
					// Success is always reported as true; every failure surfaces as an exception
					// rather than false.
					return true;
				});
		}

		#region Helpers

		/// <summary>
		/// Checks the status in a fixed order: 404 first, then 401, then the caller's expected
		/// codes. For example, a 404 on a publish call raises PublishDoesNotExistException even
		/// though 202 is the only expected code.
		/// </summary>
		private static void HandleErrorResponses(IRestResponse response, params HttpStatusCode[] expected)
		{
			//If we got a 404 then this is unsatisfiable regardless of retries
			if(response.StatusCode == HttpStatusCode.NotFound)
			{
	#pragma warning disable 612
				throw new PublishDoesNotExistException(response.ToErrorString());
	#pragma warning restore 612
			}

			if(response.StatusCode == HttpStatusCode.Unauthorized)
			{
				throw new UnauthorizedException(response.ToErrorString());
			}

			// If no expected codes are passed, every status other than 404 and 401 reaches this
			// branch and throws.
			if(!expected.ToList().Contains(response.StatusCode))
			{
				var exception = new LibraryApiException(response.ToErrorString());
				// The actual status is kept in the exception's Data under this key, so catchers
				// can branch on it without parsing the message.
				exception.Data["ResponseHttpStatusCode"] = response.StatusCode;
				throw exception;
			}
		}

		private static RestRequest CreateListCapturesRequest(string obsaDexId, CapturesApiPaginationOption pagination)
		{
            var request = new RestRequest
			{
				Resource = "captures/{obsaDexId}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			};
			// A null or whitespace id becomes the literal segment "me". For example, obsaDexId "
			// " gives captures/me.
			request.AddUrlSegment("obsaDexId", string.IsNullOrWhiteSpace(obsaDexId) ? "me" : obsaDexId);

			// Pagination must not be null because it is dereferenced here. For example, startIndex
			// 20 and take 10 give captures/me?startIndex=20&take=10.
			if(pagination.HasStartIndex())
			{
				request.AddParameter("startIndex", pagination.StartIndex, ParameterType.QueryString);
			}
			if(pagination.HasTakeValue())
			{
				request.AddParameter("take", pagination.Take, ParameterType.QueryString);
			}

	        return request;
		}

		private static RestRequest CreateCaptureDetailRequest(string obsaDexId, string publishId)
		{
            // The publish id is checked before the request is built, so a blank id throws
            // ArgumentException directly from GetCaptureDetailAsync instead of faulting the
            // returned task.
            if(string.IsNullOrWhiteSpace(publishId))
            {
                throw new ArgumentException("The publish id cannot be null or empty", nameof(publishId));
            }
			 var request = new RestRequest
			{
				Resource = "captures/{obsaDexId}/publishes/{publishId}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			};
			request.AddUrlSegment("obsaDexId", string.IsNullOrWhiteSpace(obsaDexId) ? "me" : obsaDexId);
	        request.AddUrlSegment("publishId", publishId);

	        return request;
		}

		private static RestRequest CreatePublishCapturesRequest(string obsaDexId, CapturePublishRequest request)
		{
	        // Both the request and its PublishRequests list must be non-null, or this line throws
	        // NullReferenceException; an empty list is rejected with ArgumentException.
	        if(request.PublishRequests.Count < 1)
	        {
	            throw new ArgumentException("The list of publish requests cannot be empty", nameof(request));
	        }
	        // A single entry with a blank ObsaDexFileId rejects the whole batch before anything
	        // is sent.
	        if(request.PublishRequests.Any(r => string.IsNullOrWhiteSpace(r.ObsaDexFileId)))
	        {
                throw new ArgumentException("The file id cannot be null or empty", nameof(request));
            }

			var restRequest = new RestRequest
			{
				Resource = "captures/{obsaDexId}/publishes",
				Method = HttpMethod.Post,
				Serializer = new JsonSerializer()
			};
	        restRequest.AddUrlSegment("obsaDexId", string.IsNullOrWhiteSpace(obsaDexId) ? "me" : obsaDexId);
	        // The whole CapturePublishRequest object is serialized as the JSON body, not just its
	        // PublishRequests list.
	        restRequest.AddJsonBody(request);

	        return restRequest;
		}

		private static RestRequest CreateDeleteCaptureRequest(string obsaDexId, string publishId)
		{
            // The same blank-id guard as the detail request, so a delete without a publish id
            // never reaches the server.
            if(string.IsNullOrWhiteSpace(publishId))
            {
                throw new ArgumentException("The publish id cannot be null or empty", nameof(publishId));
            }
			var request = new RestRequest
			{
				Resource = "captures/{obsaDexId}/publishes/{publishId}",
				Method = HttpMethod.Delete,
				Serializer = new JsonSerializer()
			};
			request.AddUrlSegment("obsaDexId", string.IsNullOrWhiteSpace(obsaDexId) ? "me" : obsaDexId);
	        request.AddUrlSegment("publishId", publishId);

	        return request;
		}

		#endregion
	}
}

namespace ObsaDex.CloudServices.Api.Apis
{
    /// <summary>
    /// An older version of the data has been passed to a synchronized api methods
    /// </summary>
    public class ObjectModifiedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectModifiedException"/> class.
        /// </summary>
        public ObjectModifiedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectModifiedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ObjectModifiedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectModifiedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ObjectModifiedException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    internal class ODataResponse<T>
    {
        public T Value { get; set; }
    }
}
