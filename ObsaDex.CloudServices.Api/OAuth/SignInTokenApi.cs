using System;
using System.Linq;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Authenticators;
using Http = System.Net.Http.HttpMethod;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api.OAuth
{
	public class SignInTokenApi : ISignInTokenApi, IAsyncAuthenticator
	{
		private const string SignInTokenPath = "SignInToken";
		private readonly IOauth2AccessTokenProvider _accessTokenProvider;
		private readonly IRestClient _restClient;

		/// <summary>
		/// A sign in token API client.
		/// </summary>
		public SignInTokenApi(IOauth2AccessTokenProvider accesstokenProvider, string stsBaseUrl)
		{
			_accessTokenProvider = accesstokenProvider;
			_restClient = RestClientFactory.Create(stsBaseUrl + OAuthConstants.OAuthVersionPath, accesstokenProvider);
		}

		/// <summary>
		/// Gets сan be used to exchange for a ObsaDex Sign-in URL via the ObsaDex Sign-In Flow.  Note: the sign-in URL can be used only once.
		/// </summary>
		public Task<ObsaDexSignInToken> GetSignInTokenAsync()
		{
			var request = new RestRequest { Resource = SignInTokenPath, Method = Http.Post };
			var executeAsync = _restClient.ExecuteAsync<ObsaDexSignInToken>(request);
			return executeAsync.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorsFromResponse(response);
				return response.Data;
			});
		}

		/// <summary>
		/// Gets сan be used to exchange for a domain restricted ObsaDex Sign-in URL via the ObsaDex Sign-In Flow.  Note: the sign-in URL can be used only once.
		/// </summary>
		public Task<ObsaDexSignInToken> GetDomainRestrictedSigninTokenAsync()
		{
			return GetDomainRestrictedSigninTokenAsync(string.Empty);
		}

		/// <summary>
		/// Gets сan be used to exchange for a domain restricted ObsaDex Sign-in URL via the ObsaDex Sign-In Flow.  Note: the sign-in URL can be used only once.
		/// </summary>
		/// <param name="sessionAuthorizationRestriction">Parameter that contains a string value to be used for session verification against the authorization 'realm'.</param>
		public Task<ObsaDexSignInToken> GetDomainRestrictedSigninTokenAsync(string sessionAuthorizationRestriction)
		{
			var request = new RestRequest { Resource = SignInTokenPath, Method = Http.Post };
			request.AddParameter("domain_restricted_session", "true");
			if (!string.IsNullOrWhiteSpace(sessionAuthorizationRestriction))
			{
				request.AddParameter("session_authorization_restriction", sessionAuthorizationRestriction);
			}

			var executeAsync = _restClient.ExecuteAsync<ObsaDexSignInToken>(request);
			return executeAsync.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorsFromResponse(response);
				return response.Data;
			});
		}

		protected static void HandleErrorsFromResponse(IRestResponse response)
		{
			var statusCodeInt = (int)response.StatusCode;
			if (statusCodeInt == 403)
			{
				throw new UnauthorizedException("Server returned a forbidden status code to SignInToken call.");
			}
			else if (statusCodeInt != 201)
			{
				throw new UnexpectedServerResponseException(
					$"Server returned unexpected status code of {response.StatusCode} to SignInToken call.", response);
			}
		}

		#region IAsyncAuthenticator
		public async Task Authenticate(IRestClient client, IRestRequest request)
		{
			if (_accessTokenProvider != null
				&& !request.Parameters.Any(p => !String.IsNullOrWhiteSpace(p.Name) && p.Name.Equals("Authorization", System.StringComparison.OrdinalIgnoreCase)))
			{
				var token = await _accessTokenProvider.GetAccessTokenAsync().ConfigureAwait(false);
				var accessToken = token.AccessToken;
				request.AddHeader("Authorization", "Bearer " + accessToken);
			}
		}
		#endregion
	}
}
