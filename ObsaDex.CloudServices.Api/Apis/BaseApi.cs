/*
 * Shared base for API clients. It stores the token provider and configuration, resolves the
 * version path against the configured base URL, and creates the REST client lazily on first use. A
 * client can be injected through the RestClient setter only before the first read creates the
 * default one.
 */
using System;
using System.Net.Http;
using RestSharp.Portable;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Api.RestSharp;
using Task = System.Threading.Tasks.Task;

namespace ObsaDex.CloudServices.Api.Apis
{
	public abstract class BaseApi
	{
		protected IOauth2AccessTokenProvider _accessTokenProvider;
		protected ApiConfig _config;
		
		private readonly string _apiVersionPath;
		private readonly bool _needsAuthentication;
		
		private IRestClient _restClient;

		protected BaseApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, string apiVersionPath, bool needsAuth = true)
		{
			_accessTokenProvider = accessTokenProvider;
			_config = config;
			_apiVersionPath = apiVersionPath;
			_needsAuthentication = needsAuth;
		}
		
		internal virtual IRestClient RestClient
		{
			get
			{
				return _restClient ?? (_restClient = CreateDefaultRestClient());
			}
			set
			{
				if(value == null)
					throw new ArgumentNullException("value");

				// Once a client exists, whether injected or created by the getter, setting another
				// throws.
				if(_restClient != null)
					throw new InvalidOperationException();

				_restClient = value;
			}
		}

		private IRestClient CreateDefaultRestClient()
		{
			// With needsAuth false, the factory receives null instead of the token provider.
			IOauth2AccessTokenProvider authProvider = _needsAuthentication ? _accessTokenProvider : null;
			return RestClientFactory.Create(BaseApiUrl, authProvider);
		}
		
		internal virtual IRestRequest CreateRequest(string resource, HttpMethod method)
		{
			var request = new RestRequest(resource, method);
			return request;
		}
		
		internal virtual IRestRequest CreateRequest(string resource)
		{
			return CreateRequest(resource, HttpMethod.Get);
		}

		private string BaseApiUrl
		{
			get
			{
				var baseUri = new Uri(_config.BaseUrl);
				var apiUri = new Uri(baseUri, _apiVersionPath);

				return apiUri.AbsoluteUri;
			}
		}
	}
}
