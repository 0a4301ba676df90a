/*
 * Wraps a REST profile service so callers can create, read, query, upsert and delete user
 * profiles, each keyed by an ObsaDex id and a profile name. Every public method builds a
 * RestRequest against the shared client and sends it. It then passes the response to
 * HandleErrorResponses, which turns status codes into exceptions before any body is parsed. Reads
 * convert JSON into UserProfile objects: a single profile through AsProfileItem, and multi-profile
 * queries through ParseProfileQueryResponse. GetProfileAsync and the two multi-user lookups send
 * through AuthenticateAndExecuteTaskAsync with the stored token provider, while the other calls
 * use ExecuteAsync directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp.Portable;
using RestSharp.Portable.Authenticators;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	public class ProfileApi : IProfileApi
	{
		/// <summary>
		/// Appended to the base url when the client is built, so every resource path below is
		/// relative to it; "profiles/{ObsaDexId}" ends up under "/api/v1/profiles/...".
		/// </summary>
		public static readonly string ProfileApiVersionPath = "/api/v1";
		public static readonly string DefaultProfileName = "default";

		/// <summary>
		/// Null when the single-argument constructor is used; it is handed as is to
		/// RestClientFactory and to AuthenticateAndExecuteTaskAsync.
		/// </summary>
		private readonly IOauth2AccessTokenProvider m_AccessTokenProvider;
		private readonly IRestClient m_RestClient;
		private readonly string m_ProfileApiBaseUrl;

		public ProfileApi(string accountSiteUrl)
			: this(null, accountSiteUrl)
		{
		}

		public ProfileApi(IOauth2AccessTokenProvider accessTokenProvider, string accountSiteUrl)
		{
			// new Uri throws for a null or malformed url, so a bad site url fails at construction
			// rather than on the first request.
			var accountSiteUrlAsURI = new Uri(accountSiteUrl);
			// Only the value returned by GetBaseUri, not the full account site url, becomes the
			// root for requests.
			m_ProfileApiBaseUrl = accountSiteUrlAsURI.GetBaseUri();

			m_AccessTokenProvider = accessTokenProvider;
			m_RestClient = RestClientFactory.Create(m_ProfileApiBaseUrl + ProfileApiVersionPath, accessTokenProvider);
		}

		#region ProfileQuery

		/// <summary>
		/// Creates a new profile
		/// </summary>
		/// <param name="userProfile"></param>
		/// <exception cref="ProfileAlreadyExistsException">Thrown if profile exists</exception>
		/// <returns></returns>
		public Task CreateProfileAsync(UserProfile userProfile)
		{
			var request = new RestRequest
			{
				Resource = "profiles/{ObsaDexId}/{ProfileName}",
				Method = HttpMethod.Post,
				Serializer = new JsonSerializer()
			};

			// Fills the template placeholders in Resource; both values come from the profile, so
			// the URL identifies which profile is created.
			request.AddUrlSegment("ObsaDexId", userProfile.ObsaDexId);
			request.AddUrlSegment("ProfileName", userProfile.ProfileName);

			// The body is the profile data as raw UTF-8 JSON bytes tagged application/json, rather
			// than an object for the serializer to process.
			request.AddParameter(new Parameter
			{
				ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json"),
				Type = ParameterType.RequestBody,
				Value = System.Text.Encoding.UTF8.GetBytes(userProfile.DataAsJson())
			});

			var responseTask = m_RestClient.ExecuteAsync(request);
			// Only 201 Created counts as success; a 409 surfaces as ProfileAlreadyExistsException
			// from HandleErrorResponses. The true result exists only to give the continuation a
			// value; callers see a plain Task.
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.Created);
				return true;
			});
		}

		/// <summary>
		/// Gets an existing profile
		/// </summary>
		/// <param name="obsaDexId"></param>
		/// <param name="profileName"></param>
		/// <exception cref="ProfileNotFoundException">Thrown if profile not found</exception>
		/// <returns></returns>
		public Task<UserProfile> GetProfileAsync(string obsaDexId, string profileName)
		{
			// Checks run synchronously, so a bad argument throws directly from the call instead of
			// producing a faulted task.
			if(string.IsNullOrWhiteSpace(obsaDexId))
			{
				throw new ArgumentException("ObsaDex ID cannot be null or empty", nameof(obsaDexId));
			}
			if(string.IsNullOrWhiteSpace(profileName))
			{
				throw new ArgumentException("Profile name cannot be null or empty", nameof(profileName));
			}

			var request = new RestRequest
			{
				Resource = "profiles/{ObsaDexId}/{ProfileName}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			};

			request.AddUrlSegment("ObsaDexId", obsaDexId);
			request.AddUrlSegment("ProfileName", profileName);

			var responseTask = m_RestClient.AuthenticateAndExecuteTaskAsync(request, m_AccessTokenProvider);
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK);

				// The body is expected to be one JSON object whose top-level properties are the
				// profile's data keys.
				var responseData = JObject.Parse(response.Content());

				var actualObsaDexId = obsaDexId;
				JToken obsaDexIdToken;
				// The "me" alias is matched case-insensitively here. When the response carries
				// "obsaDexId", that real id replaces the alias in the built profile.
				if(actualObsaDexId.ToLowerInvariant() == "me" && responseData.TryGetValue("obsaDexId", out obsaDexIdToken))
				{
					actualObsaDexId = obsaDexIdToken.ToString();
				}
				var userProfile = new UserProfile(actualObsaDexId, profileName);
				// Every property is copied, so an "obsaDexId" property in the response also ends
				// up as a data entry.
				foreach(var pair in responseData)
				{
					var key = pair.Key;
					var itemValue = pair.Value;
					var value = AsProfileItem(itemValue);
					userProfile.Data.Add(key, value);
				}
				return userProfile;
			});
		}

		/// <summary>
		/// Because the method is async, the ArgumentException below is stored in the returned task
		/// rather than thrown at the call site.
		/// </summary>
		public async Task<Dictionary<string, UserProfile>> GetProfilesAsync(string obsaDexId, IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			if(string.IsNullOrWhiteSpace(obsaDexId))
			{
				throw new ArgumentException("ObsaDex ID cannot be null or empty", nameof(obsaDexId));
			}

			var request = new RestRequest
			{
				Resource = "profiles/{ObsaDexId}",
				Method = HttpMethod.Get,
				Serializer = new JsonSerializer()
			};

			request.AddUrlSegment("ObsaDexId", obsaDexId);
			// Lists are only sent when non-empty; profileNames ["a","b"] becomes the query
			// parameter profiles=a,b.
			AddQueryParameter("profiles", profileNames, request);
			AddQueryParameter("keys", keys, request);

			var response = await m_RestClient.ExecuteAsync(request).ConfigureAwait(false);
			HandleErrorResponses(response, HttpStatusCode.OK);
			var responseData = ParseProfileQueryResponse(response);
			// Unlike GetProfileAsync, "me" is matched case-sensitively here. Single() throws
			// InvalidOperationException when the response holds zero ids or more than one.
			if(obsaDexId == "me")
			{
				obsaDexId = responseData.Keys.Single();
			}
			// A 200 response that lacks the requested id is reported as ProfileNotFoundException
			// rather than returning an empty dictionary.
			if(! responseData.ContainsKey(obsaDexId))
			{
				throw new ProfileNotFoundException(string.Format("No profile found for obsaDexId {0}", obsaDexId));
			}
			var profiles = responseData[obsaDexId];
			// Re-keys the list by profile name; ParseProfileQueryResponse merges entries with the
			// same name, so each name appears once.
			return profiles.ToDictionary(p => p.ProfileName, p => p);
		}

		/// <summary>
		/// A null values argument is treated as empty, and an empty list adds no parameter at all,
		/// leaving the server to apply its own default.
		/// </summary>
		private static void AddQueryParameter(string queryParam, IEnumerable<string> values, RestRequest request)
		{
			if(values == null)
			{
				values = new List<string>();
			}
			var valuesList = values.ToList();
			if(valuesList.Any())
			{
				request.AddParameter(queryParam, string.Join(",", valuesList));
			}
		}

		/// <summary>
		/// Gets profiles across multiple users by querying using obsadexId
		/// </summary>
		/// <param name="obsaDexIds"></param>
		/// <param name="profileNames"></param>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Task<Dictionary<string, List<UserProfile>>> GetProfilesByObsaDexIdForMultipleUsersAsync(IEnumerable<string> obsaDexIds, IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			var request = GetRequestForProfilesByObsaDexIds(obsaDexIds, profileNames, keys);

			var responseTask = m_RestClient.AuthenticateAndExecuteTaskAsync(request, m_AccessTokenProvider);
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				// 206 Partial Content is accepted as well, so the returned dictionary may lack
				// some of the requested ids.
				HandleErrorResponses(response, HttpStatusCode.OK, HttpStatusCode.PartialContent);
				var responseData = ParseProfileQueryResponse(response);

				return responseData;
			});
		}

		private static RestRequest GetRequestForProfilesByObsaDexIds(IEnumerable<string> obsaDexIds, IEnumerable<string> profileNames, IEnumerable<string> keys)
		{
			// Each sequence is materialized once, so callers' enumerables are walked only one
			// time; only the id list must be non-empty.
			var k = keys == null ? null : keys.ToList();
			var p = profileNames == null ? null : profileNames.ToList();
			var t = obsaDexIds == null ? null : obsaDexIds.ToList();
			if(t == null || ! t.Any())
			{
				throw new ArgumentException("must specify at least one obsaDexId to look up", nameof(obsaDexIds));
			}

			var request = new RestRequest
			{
				Resource = "profiles",
				Method = HttpMethod.Post,
				Serializer = new JsonSerializer()
			};

			// Values are sent as single comma-joined strings, e.g. ids ["x","y"] become "x,y";
			// optional fields are left out when null or empty.
			var body = new Dictionary<string, object>{ { "obsaDexIds", string.Join(",", t) } };
			if(p != null && p.Any())
			{
				body["profiles"] = string.Join(",", p);
			}

			if(k != null && k.Any())
			{
				body["keys"] = string.Join(",", k);
			}

			request.AddBody(body);

			return request;
		}

		public Task<Dictionary<string, List<UserProfile>>> GetProfilesByEmailAddressForMultipleUsersAsync(IEnumerable<string> emailAddresses, IEnumerable<string> profileNames = null, IEnumerable<string> keys = null)
		{
			var request = GetRequestForProfilesByEmailAddress(emailAddresses, profileNames, keys);

			var responseTask = m_RestClient.AuthenticateAndExecuteTaskAsync(request, m_AccessTokenProvider);
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				// Results come back keyed by the obsaDexId found in each response entry, not by
				// the email address that was queried.
				HandleErrorResponses(response, HttpStatusCode.OK, HttpStatusCode.PartialContent);

				return ParseProfileQueryResponse(response);
			});
		}

		private static RestRequest GetRequestForProfilesByEmailAddress(IEnumerable<string> emailAddresses, IEnumerable<string> profileNames, IEnumerable<string> keys)
		{
			var k = keys == null ? null : keys.ToList();
			var p = profileNames == null ? null : profileNames.ToList();
			// Same shape as the id-based builder; only the body field name and the error message
			// differ.
			var t = emailAddresses == null ? null : emailAddresses.ToList();
			if(t == null || ! t.Any())
			{
				throw new ArgumentException("must specify at least one emailAddress to look up", nameof(emailAddresses));
			}

			var request = new RestRequest
			{
				Resource = "profiles",
				Method = HttpMethod.Post,
				Serializer = new JsonSerializer()
			};

			var body = new Dictionary<string, object>{ { "emailAddresses", string.Join(",", t) } };
			if(p != null && p.Any())
			{
				body["profiles"] = string.Join(",", p);
			}

			if(k != null && k.Any())
			{
				body["keys"] = string.Join(",", k);
			}

			request.AddBody(body);

			return request;
		}

		private static Dictionary<string, List<UserProfile>> ParseProfileQueryResponse(IRestResponse response)
		{
			JArray responseData;
			try
			{
				// Tries an array first. If that fails, a single object is wrapped in a one-element
				// array so the loop below handles both forms. Content that is neither still throws
				// from JObject.Parse.
				responseData = JArray.Parse(response.Content());
			}
			catch(JsonReaderException) //content was missing array brackets and was not valid...so parse as a bare object
			{
				var bracketAndParse = JObject.Parse(response.Content());
				responseData = new JArray { bracketAndParse };
			}
			var profilesDictionary = new Dictionary<string, List<UserProfile>>();

			// the response from the profile service is structed to be very flexible
			// it's a list of responses, one for each TS id that was queried
			// each response has a tsid, and then a list of objects for each key queried; each of those objects has the data and
			// profile name. 
			//
			// this path will go through each returned tsid, find each profile, and aggregate the data into a user profile

			foreach(var userProfileResponse in responseData)
			{
				var userProfileObject = (JObject)userProfileResponse;
				// Each entry must carry "obsaDexId"; a missing property makes the indexer return
				// null and the Value call fails.
				var tsid = userProfileObject["obsaDexId"].Value<string>();
				profilesDictionary[tsid] = new List<UserProfile>();
				foreach(var keys in userProfileObject)
				{
					var key = keys.Key;
					if(key == "obsaDexId")
					{
						continue;
					}

					// Every other property is read as an array of objects with "profile" and
					// "value". For example,
					// {"obsaDexId":"u1","color":[{"profile":"default","value":"red"},{"profile":"work","value":"blue"}]}
					// yields u1 with two profiles, default{color:red} and work{color:blue}.
					foreach(JObject profileResponse in keys.Value)
					{
						var profileName = profileResponse["profile"].Value<string>();
						var profileValue = AsProfileItem(profileResponse["value"]);
						// Looks up an already-built profile by name, so several keys for the same
						// profile name merge into one UserProfile.
						UserProfile userProfile = profilesDictionary[tsid].SingleOrDefault(p => p.ProfileName == profileName);
						if(userProfile == null)
						{
							userProfile = new UserProfile(tsid, profileName);
							profilesDictionary[tsid].Add(userProfile);
						}

						userProfile.Data.Add(key, profileValue);
					}
				}
			}

			return profilesDictionary;
		}

		#endregion

		#region ProfileCommand

		/// <summary>
		/// Upsert data to an existing profile
		/// </summary>
		/// <param name="userProfile"></param>
		/// <returns></returns>
		public Task UpsertProfileAsync(UserProfile userProfile)
		{
			// Sends only the profile's current data as a PATCH; both 200 and 204 count as success.
			var request = new RestRequest
			{
				Resource = "profiles/{ObsaDexId}/{ProfileName}",
				Method = new HttpMethod("PATCH"),
				Serializer = new JsonSerializer()
			};

			request.AddUrlSegment("ObsaDexId", userProfile.ObsaDexId);
			request.AddUrlSegment("ProfileName", userProfile.ProfileName);

			request.AddParameter(new Parameter
			{
				ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json"),
				Type = ParameterType.RequestBody,
				Value = System.Text.Encoding.UTF8.GetBytes(userProfile.DataAsJson())
			});

			var responseTask = m_RestClient.ExecuteAsync(request);
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorResponses(response, HttpStatusCode.OK, HttpStatusCode.NoContent);
				return true;
			});
		}

		/// <summary>
		/// Deletes an existing profile 
		/// </summary>
		/// <param name="userProfile"></param>
		/// <exception cref="ProfileNotFoundException">Thrown if profile not found</exception>
		/// <returns></returns>
		public Task<bool> DeleteProfileAsync(UserProfile userProfile)
		{
			// Delegates to the id/name overload, so both overloads share the same status handling.
			return DeleteProfileAsync(userProfile.ObsaDexId, userProfile.ProfileName);
		}

		public Task<bool> DeleteProfileAsync(string obsaDexId, string profileName)
		{
			var request = new RestRequest
			{
				Resource = "profiles/{ObsaDexId}/{ProfileName}",
				Method = HttpMethod.Delete,
				Serializer = new JsonSerializer()
			};

			request.AddUrlSegment("ObsaDexId", obsaDexId);
			request.AddUrlSegment("ProfileName", profileName);

			var responseTask = m_RestClient.ExecuteAsync(request);
			// A 404 is turned into a false result instead of an exception. Any other failure,
			// including 409 or 401, still faults the task.
			return responseTask.ContinueAndPropagateExceptions(response =>
			{
				try
				{
					HandleErrorResponses(response, HttpStatusCode.NoContent);
					return true;
				}
				catch(ProfileNotFoundException)
				{
					return false;
				}
			});
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Arrays are kept as compact JSON text and tagged Array; any other token is converted with
		/// Value&lt;string&gt;(). For example, ["a","b"] becomes the text ["a","b"] tagged Array,
		/// and the number 5 becomes "5" tagged String.
		/// </summary>
		private static ProfileItem AsProfileItem(JToken itemValue)
		{
			string value;
			ProfileItemType itemValueType;
			if(itemValue.Type == JTokenType.Array)
			{
				itemValueType = ProfileItemType.Array;
				value = itemValue.ToString(Formatting.None, new JsonConverter[0]);
			}
			else
			{
				itemValueType = ProfileItemType.String;
				value = itemValue.Value<string>();
			}

			var profileItem = new ProfileItem(value, itemValueType);
			return profileItem;
		}


		/// <summary>
		/// Handles an http error response by throwing the appropriate exception, if needed.
		/// </summary>
		/// <param name="response">The http response to be handled</param>
		/// <param name="expected">An array of expected HTTP status codes.  If not specified, any response that is not "200 OK" will result in an exception</param>
		/// <exception cref="ProfileApiException">Thrown for all other unexpected error codes</exception>
		private static void HandleErrorResponses(IRestResponse response, params HttpStatusCode[] expected)
		{
			// These codes throw before the expected list is consulted, so listing one of them as
			// expected would still throw.
			switch(response.StatusCode)
			{
				case HttpStatusCode.Conflict:
					throw new ProfileAlreadyExistsException(response.ToErrorString());
				case HttpStatusCode.Unauthorized:
					throw new UnauthorizedException(response.ToErrorString());
				case HttpStatusCode.NotFound:
					throw new ProfileNotFoundException(response.ToErrorString());
				case HttpStatusCode.BadRequest:
				case HttpStatusCode.Forbidden:
					throw new ProfileApiException(response.ToErrorString());
			}

			// Any status not matched above and not in expected throws, e.g. a 500, or a 200
			// returned to a create call. With no expected codes, every response throws.
			if(! expected.Contains(response.StatusCode))
			{
				throw new ProfileApiException(response.ToErrorString());
			}
		}

		#endregion
	}

	/// <summary>
	/// The general failure type, thrown for 400, 403 and any unexpected status code.
	/// </summary>
	public class ProfileApiException : Exception
	{
		public ProfileApiException() { }
		public ProfileApiException(string message) : base(message) { }
		public ProfileApiException(string message, System.Exception inner) : base(message, inner) { }
	}
}
