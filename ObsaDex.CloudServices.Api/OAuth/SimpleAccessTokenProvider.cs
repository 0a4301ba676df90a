using System.Linq;
using System.Threading.Tasks;
using RestSharp.Portable;
using HttpMethod = System.Net.Http.HttpMethod;
using ObsaDex.CloudServices.Api.RestSharp;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;
using System;

namespace ObsaDex.CloudServices.Api.OAuth
{
    public class SimpleAccessTokenProvider : AbstractTokenProvider
    {
        protected readonly Uri _redirectUrl;
        protected IRestClient _restClient;
        private string _authCode;
        public SimpleAccessTokenProvider(string authCode, AccessTokenRequestConfig config) 
            : base(config)
		{
			_authCode = authCode;
			_redirectUrl = config.RedirectUri;
			_restClient = RestClientFactory.Create(_stsBaseUrl);
		}
        
        /// <summary>
		/// Acquire an access token with an authorization code.
		/// </summary>
		/// <param name="authCode">Authorization Code, you can get this from signing in a user in a webview</param>
		protected Task<ObsaDexAccessToken> GetObsaDexAccessTokenWithAuthCodeAsync(string authCode)
        {
			var getObsaDexAccessTokenTask = _restClient
				.ExecuteAsync(GetRequest(authCode));

			return getObsaDexAccessTokenTask.ContinueAndPropagateExceptions(response =>
			{
                HandleErrorsFromResponse(response, null);
                var token = ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody(response.Content());
				return token;
			});
		}
		
        private RestRequest GetRequest(string authCode)
		{
			var request = new RestRequest(_accessTokenPath, HttpMethod.Post);
			request.AddParameter("code", authCode);
			request.AddParameter("client_id", _clientId);
			request.AddParameter("client_secret", _clientSecret);
			request.AddParameter("grant_type", "authorization_code");
			request.AddParameter("redirect_uri", _redirectUrl.AbsoluteUri);
			if (_scopes.Any())
				request.AddParameter("scope", String.Join(",", _scopes));
			return request;
		}
        
        /// <summary>
		/// Responsible for converting the Auth Code into an Access Token and returning the new Access Token
		/// In the process, the Auth Code is discarded.
		/// </summary>
		/// <returns>Access Token</returns>
		protected override Task<ObsaDexAccessToken> GetObsaDexAccessTokenAsync()
		{
			var task = GetObsaDexAccessTokenWithAuthCodeAsync(_authCode);
			return task.ContinueAndPropagateExceptions(token =>
			{
				_authCode = null;
				return token;
			});
		}
	}
}
