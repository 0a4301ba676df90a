using System;
using System.Linq;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using RestSharp.Portable;
using HttpMethod = System.Net.Http.HttpMethod;
using ObsaDex.CloudServices.Api.RestSharp;

namespace ObsaDex.CloudServices.Api.OAuth
{
    public class SignInTokenCredentialTokenProvider : AbstractTokenProvider
	{
		protected IRestClient _restClient;
		private string _signInToken;
		public SignInTokenCredentialTokenProvider(string signInToken, AccessTokenRequestConfig config)
			: base(config)
		{
			_signInToken = signInToken;
			_restClient = RestClientFactory.Create(_stsBaseUrl);
		}

		/// <summary>
		/// Acquire an access token with a sign in token.
		/// </summary>
		/// <param name="signInToken">The signInToken returned by ObsaDexBrokeredSignInTokenRequest token provider.</param>
		protected Task<ObsaDexAccessToken> GetObsaDexAccessTokenWithSignInTokenAsync(string signInToken)
		{
			var getObsaDexAccessTokenTask = _restClient
				.ExecuteAsync(GetRequest(signInToken));

			return getObsaDexAccessTokenTask.ContinueAndPropagateExceptions(response =>
			{
				HandleErrorsFromResponse(response, null);
				var token = ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody(response.Content());
				return token;
			});
		}

		private RestRequest GetRequest(string signInToken)
		{
			var request = new RestRequest(_accessTokenPath, HttpMethod.Post);
			request.AddParameter("grant_type", "signin_token");
			request.AddParameter("signin_token", signInToken);
			request.AddParameter("client_id", _clientId);
			request.AddParameter("client_secret", _clientSecret);
			if (_scopes.Any())
				request.AddParameter("scope", String.Join(",", _scopes));
			return request;
		}
		
		/// <summary>
		/// Responsible for converting the Sign In Token into an Access Token and returning the new Access Token
		/// In the process, the Sign In Token is discarded.
		/// </summary>
		/// <returns>Access Token</returns>
		protected override Task<ObsaDexAccessToken> GetObsaDexAccessTokenAsync()
		{
			var task = GetObsaDexAccessTokenWithSignInTokenAsync(_signInToken);
			return task.ContinueAndPropagateExceptions(token =>
			{
				_signInToken = null;
				return token;
			});
		}
	}
}
