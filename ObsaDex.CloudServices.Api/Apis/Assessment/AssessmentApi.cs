/*
 * Client for the version-2 assessment endpoints. It builds its own RestClient from a base URL
 * rather than deriving from BaseApi, sends each request through AuthenticateAndExecuteTaskAsync
 * with the token provider, and checks the status in a continuation before returning typed data.
 * Each call tells HandleErrorResponses which status counts as success: 200 for reads and transfer,
 * 201 for create and 204 for delete. 401 and 404 map to their own exceptions. Deletion first looks
 * at the body of a 404, so that a not-found answer carrying a code becomes false instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RestSharp.Portable;
using RestSharp.Portable.Deserializers;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using Task = System.Threading.Tasks.Task;

namespace ObsaDex.CloudServices.Api.Apis.Assessment
{
	public class AssessmentApi : IAssessmentApi
	{
		private readonly IOauth2AccessTokenProvider _accessTokenProvider;
		private readonly RestClient _restClient;
		/// <summary>
		/// When set, its name and value are sent as a header on create requests only; other
		/// requests ignore it.
		/// </summary>
		public IMultiplexingHint AssessmentMultiplexingHint { get; set; }

		private readonly string _apiVersionPath = "/api/v2";

		public AssessmentApi(IOauth2AccessTokenProvider accessTokenProvider, string baseUrl)
		{
			_accessTokenProvider = accessTokenProvider;

			_restClient = (RestClient)RestClientFactory.Create(baseUrl + _apiVersionPath, accessTokenProvider);

			// One deserializer instance is registered for all three JSON content types, so typed
			// responses labelled with any of them fill response.Data through it.
			var jsonDeserializer = new NewtonSoftJsonDeserializer();
			(_restClient).AddHandler("application/json", jsonDeserializer);
			_restClient.AddHandler("text/json", jsonDeserializer);
			_restClient.AddHandler("text/x-json", jsonDeserializer);
		}

		public Task<AssessmentModel> GetAssessmentAsync(string assessmentId)
		{
			var request = new RestRequest
			{
				Resource = "assessment/{assessmentId}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			}.AddUrlSegment("assessmentId", assessmentId);

			var responseTask = _restClient.AuthenticateAndExecuteTaskAsync<AssessmentModel>(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK);
				return response.Data; 
			});
		}

		public Task<AssessmentResponses> GetAssessmentResponsesAsync(string assessmentId)
		{
			var request = new RestRequest
			{
				Resource = "assessment/{assessmentId}/responses",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			}.AddUrlSegment("assessmentId", assessmentId);

			var responseTask = _restClient.AuthenticateAndExecuteTaskAsync<List<AssessmentGradeResponseModel>>(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK);
				// The raw list of grade responses is wrapped in AssessmentResponses before being
				// returned.
				return new AssessmentResponses(response.Data);
			});
		}

		public Task<AnalyticsReportResponse> GetAnalyticsReportAsync(string id)
		{
			var request = new RestRequest
			{
				Resource = "assessment/{id}/reports/analytics",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			}.AddUrlSegment("id", id);

			var responseTask = _restClient.AuthenticateAndExecuteTaskAsync<AnalyticsReportResponse>(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK);
				return response.Data;
			});
		}

		public Task<CreateAssessmentResponseModel> CreateAssessmentAsync(CreateAssessmentModel createAssessmentModel)
		{
			IRestRequest request = GenerateCreateAssessmentWebRequest(createAssessmentModel);
			Task<IRestResponse<CreateAssessmentResponseModel>> responseTask = _restClient.AuthenticateAndExecuteTaskAsync<CreateAssessmentResponseModel>(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.Created);
				return response.Data;
			});
		}

		/// <summary>
		/// Copies only the six listed fields from the model into the request body.
		/// </summary>
		private IRestRequest GenerateCreateAssessmentWebRequest(CreateAssessmentModel createAssessmentModel)
		{
			var createRequest = new CreateAssessmentRequest
			{
				StorageMediaId = createAssessmentModel.StorageMediaId,
				Title = createAssessmentModel.Title,
				Email = createAssessmentModel.Email,
				GatherViewersIdentity = createAssessmentModel.GatherViewersIdentity,
				ShareUrl = createAssessmentModel.ShareUrl,
				EmbedUrl = createAssessmentModel.EmbedUrl
			};

			var request = new RestRequest
			{
				Resource = "assessment",
				Method = HttpMethod.Post,
				Serializer = new JsonSerializer()
			}.AddBody(createRequest);
			if (AssessmentMultiplexingHint != null)
				request.AddHeader(AssessmentMultiplexingHint.GetName(), AssessmentMultiplexingHint.GetValue());
			return request;
		}

		public Task<bool> DeleteAssessmentAsync(string assessmentId, bool keepAnalytics)
		{
			// The query string sits in the resource template and is filled as a URL segment;
			// bool.ToString gives "True" or "False".
			var request = new RestRequest
			{
				Resource = "assessment/{assessmentId}?keepAnalytics={keepAnalytics}",
				Method = HttpMethod.Delete,
				Serializer = new JsonSerializer()
			}.AddUrlSegment("assessmentId", assessmentId).AddUrlSegment("keepAnalytics", keepAnalytics.ToString());
			var responseTask = _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				// A 404 whose JSON body has a non-empty "code" yields false. A 404 without one
				// falls through and throws AssessmentNotFoundException. A body that is not JSON
				// makes JObject.Parse throw.
				if (response.StatusCode == HttpStatusCode.NotFound) 
				{
					var message = JObject.Parse(response.Content());
					if (!string.IsNullOrEmpty(message.Value<string>("code")))
						return false;
				}
				HandleErrorResponses(response, HttpStatusCode.NoContent);
				return true;
			});
		}

		public Task TransferAssessmentOwnershipAsync(string assessmentId, string newOwnerObsaDexId)
		{
			var request = CreateTransferRequest(assessmentId, newOwnerObsaDexId);

			var responseTask = _restClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK);
				// Returning the response only completes the task after the status check; callers
				// receive a plain Task.
				return response;
			});
		}

		/// <summary>
		/// The new owner's ID string alone is the request body, written by the JSON serializer.
		/// </summary>
		private static RestRequest CreateTransferRequest(string assessmentId, string newOwnerObsaDexId)
		{
			var request = new RestRequest("assessment/{assessmentId}", HttpMethod.Put) { Serializer = new JsonSerializer() };
			request.AddUrlSegment("assessmentId", assessmentId);
			request.AddBody(newOwnerObsaDexId);
			return request;
		}

		/// <summary>
		/// Unauthorized and NotFound throw even when listed in expected. Any other status outside
		/// expected throws AssessmentApiException; for example, 200 throws when 201 is expected.
		/// </summary>
		private static void HandleErrorResponses(IRestResponse response, params HttpStatusCode[] expected)
		{
			switch (response.StatusCode)
			{
				case HttpStatusCode.Unauthorized:
					throw new UnauthorizedException(response.ToErrorString());
				case (HttpStatusCode.NotFound):
					throw new AssessmentNotFoundException(response.ToErrorString());
				default:
					if (!expected.ToList().Contains(response.StatusCode))
					{
						throw new AssessmentApiException(response.ToErrorString());
					}
					break;
			}
		}
	}

	public class AssessmentApiException : Exception
	{
		public AssessmentApiException()
		{
		}

		public AssessmentApiException(string message) : base(message)
		{
		}

		public AssessmentApiException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	public class AssessmentInstance
	{
		public string ObsaDexId { get; set; }
		
		public string Email { get; set; }

		public string DisplayName { get; set; }
		
		public string FirstName { get; set; }
		
		public string LastName { get; set; }
		
		public double Grade { get; set; }

		public DateTime StartTime { get; set; }

		public DateTime QuizFinishTime { get; set; }
	}

	/// <summary>
	/// Derives from AssessmentApiException, so handlers catching the base type also catch
	/// not-found.
	/// </summary>
	public class AssessmentNotFoundException : AssessmentApiException
	{
		public AssessmentNotFoundException()
		{
		}
		
		public AssessmentNotFoundException(string message) : base(message)
		{
		}
		
		public AssessmentNotFoundException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
