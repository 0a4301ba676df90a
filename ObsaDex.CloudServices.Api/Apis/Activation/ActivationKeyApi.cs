/*
 * Wraps the activation-key endpoints under the "/v/1" path. Each public method builds a
 * RestRequest with one of two static builders, sends it through the RestClient inherited from
 * BaseApi, runs HandleErrorResponses on the response, and then returns nothing, a parsed KeyItem
 * or a UserKeys list. The builders reject blank IDs and keys before any request is sent. Key
 * listings arrive as one JSON object keyed by key string and are flattened into ProductKey
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using JsonSerializer = RestSharp.Portable.Serializers.JsonSerializer;
using Task = System.Threading.Tasks.Task;

namespace ObsaDex.CloudServices.Api.Apis.Activation
{
	public class ActivationKeyApi : BaseApi, IActivationKeyApi
	{
		/// <summary>
		/// Passes "/v/1" as the version path, which BaseApi resolves against the configured base
		/// URL.
		/// </summary>
		public ActivationKeyApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config) : base(accessTokenProvider, config, "/v/1") { }
		
		public Task AddKeyAsync(string obsaDexId, string key)
		{
			var request = GetKeyActionRequest(obsaDexId, key, HttpMethod.Post);
			// Sent with ExecuteAsync, unlike the two reads, which call
			// AuthenticateAndExecuteTaskAsync with the token provider.
			Task<IRestResponse> responseTask = RestClient.ExecuteAsync(request);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response);
				return true;
			});
		}

		public Task DeleteKeyAsync(string obsaDexId, string key)
		{
			var request = GetKeyActionRequest(obsaDexId, key, HttpMethod.Delete);
			Task<IRestResponse> responseTask = RestClient.ExecuteAsync(request);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response);
				return true;
			});
		}

		public Task<UserKeys> GetKeysAsync(string obsaDexId)
		{
			var request = GetKeyByObsaDexIdRequest(obsaDexId);
			Task<IRestResponse> responseTask = RestClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response);
				// HandleErrorResponses lets a 404 through, so a 404 with an empty body yields an
				// empty UserKeys rather than an exception.
				return KeysFromResponseContent(response.Content());
			});
		}

		public Task<KeyItem> GetKeyInfoAsync(string obsaDexId, string key)
		{
			var request = GetKeyActionRequest(obsaDexId, key, HttpMethod.Get);
			Task<IRestResponse> responseTask = RestClient.AuthenticateAndExecuteTaskAsync(request, _accessTokenProvider);

			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response);
				// A 404 also reaches this line, so the result depends on whatever body the server
				// sends with it.
				return JsonConvert.DeserializeObject<KeyItem>(response.Content());
			});
		}

		/// <summary>
		/// Shared by add, delete and info; the ID and key fill the two URL segments, so "abc" and
		/// "K-1" give "key/abc/K-1".
		/// </summary>
		private static RestRequest GetKeyActionRequest(string obsaDexId, string key, HttpMethod method)
		{
			if(String.IsNullOrWhiteSpace(obsaDexId))
				throw new ArgumentException("ObsaDex ID cannot be null or empty", "obsaDexId");
			if(String.IsNullOrWhiteSpace(key))
				throw new ArgumentException("Software key cannot be null or empty", "key");

			var request = new RestRequest
			{
				Resource = "key/{ObsaDexId}/{Key}",
				Method = method,
				Serializer = new JsonSerializer()
			};
			request.AddUrlSegment("ObsaDexId", obsaDexId);
			request.AddUrlSegment("Key", key);
			return request;
		}

		private static RestRequest GetKeyByObsaDexIdRequest(string obsaDexId)
		{
			if (String.IsNullOrWhiteSpace(obsaDexId)) 
				throw new ArgumentException("ObsaDex ID cannot be null or empty", "obsaDexId");

			var request = new RestRequest
			{
				Resource = "key/{ObsaDexId}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			};
			request.AddUrlSegment("ObsaDexId", obsaDexId);

			return request;
		}

		/// <summary>
		/// Expects a JSON object whose property names are keys and whose values are KeyItem
		/// objects: {"K-1":{"product":"P",...}} yields one ProductKey with Key "K-1". Null or empty
		/// content returns an empty list, and ObsaDexId on the result is left unset.
		/// </summary>
		private static UserKeys KeysFromResponseContent(string responseContent)
		{
			var keys = new UserKeys();
			if (String.IsNullOrEmpty(responseContent))
				return keys;
			
			// JObject.Parse throws on content that is not a JSON object, such as a top-level
			// array.
			JObject contentDataObject = JObject.Parse(responseContent);
			if (contentDataObject == null)
				throw new ActivationKeyApiException(String.Format("Unable to parse response content: {0}", responseContent));

			foreach (KeyValuePair<string, JToken> pair in contentDataObject)
			{
				var key = new ProductKey { Key = pair.Key, KeyItem = JsonConvert.DeserializeObject<KeyItem>(pair.Value.ToString())};
				keys.Add(key);
			}
		    

			return keys;
		}

		/// <summary>
		/// Only 200 and 404 pass. A 403 and a 406 map to their own exceptions, and any other code,
		/// including other 2xx codes such as 201 or 204, throws UnexpectedServerResponseException.
		/// </summary>
		private static void HandleErrorResponses(IRestResponse response)
		{
			switch (response.StatusCode)
			{
				case HttpStatusCode.OK:
				case HttpStatusCode.NotFound:
					break;
				case HttpStatusCode.Forbidden:
					throw new ActivationKeyApiException(response.ToErrorString());
				case HttpStatusCode.NotAcceptable:
					throw new UnacceptableKeyException(response);
				default:
					throw new UnexpectedServerResponseException("Unexpected HttpStatusCode", response);
			}
		}
	}

	/// <summary>
	/// Response model for one key; LicenseType is read from its enum name given as a string.
	/// </summary>
	public class KeyItem
	{
		[DataMember(Name = "product")]
		public string Product { get; set; }

		[DataMember(Name = "version")]
		public string Version { get; set; }

		[DataMember(Name = "licenseType")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public LicenseType LicenseType { get; set; }

		[DataMember(Name = "generationDate")]
		public DateTime GenerationDate { get; set; }

		[DataMember(Name = "associationDate")]
		public DateTime AssocationDate { get; set; }

		[DataMember(Name = "isCounterfeitKey")]
		public bool IsCounterfeitKey { get; set; }
	}

	public class ProductKey
	{
		public string Key { get; set; }
		public KeyItem KeyItem { get; set; }
	}

	public class ActivationKeyApiException : Exception
	{
		public ActivationKeyApiException() { }
		public ActivationKeyApiException(string message) : base(message) { }
		public ActivationKeyApiException(string message, Exception inner) : base(message, inner) { }
	}

	public class UnacceptableKeyException : Exception
	{
		public UnacceptableKeyException(){}
		public UnacceptableKeyException(string message):base(message){}
		public UnacceptableKeyException(string message, Exception inner):base(message, inner){}
		public UnacceptableKeyException(IRestResponse response):base(response.StatusDescription)
		{
			Response = response;
		}
		public UnacceptableKeyException(IRestResponse response, Exception inner):base(response.StatusDescription, inner)
		{
			Response = response;
		}

		/// <summary>
		/// Response is set only by the constructors that take an IRestResponse; after the other
		/// constructors it stays null, and reading StatusCode throws a NullReferenceException.
		/// </summary>
		public HttpStatusCode StatusCode { get { return Response.StatusCode; } }
		public IRestResponse Response { get; private set; }
	}

	/// <summary>
	/// GetKeysAsync fills the list but never sets ObsaDexId.
	/// </summary>
	public class UserKeys : List<ProductKey>
	{
		public string ObsaDexId { get; set; }
	}
}
