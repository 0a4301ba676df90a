/*
 * Gives callers one entry point to the presentation service. A credential call stores an OAuth2
 * access token provider. Each later operation asks a lazily built API factory for a fresh API
 * object bound to that provider, starts the request and translates service exceptions into
 * presentation-level ones. Creating or fetching a presentation turns the share response into a
 * PresentationUpload whose media, storage and share clients all use that same provider.
 * Credentials must be configured before the operations that check sign-in, and replacement
 * factories must be set before their properties are first read.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
	using Apis.Presentation;
	using Apis.Presentation.Model;
	using OAuth;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using ObsaDex.CloudServices.Api.Apis;
	using ObsaDex.CloudServices.Api.Clients.Upload;
	using ObsaDex.CloudServices.Api.Models;
	using ObsaDex.CloudServices.Sdk.Common;

	public class PresentationClient : IPresentationClient
	{
		/// <summary>
		/// Supplies the service URLs, the OAuth client settings and the storage multiplexing hint;
		/// it is read each time a factory, token config or storage client is built.
		/// </summary>
		private readonly PresentationConfig _config;
		/// <summary>
		/// Set by the Configure methods, and null means not signed in, which VerifySignedIn
		/// rejects. API objects are created per call, so a replaced provider applies from the next
		/// request on.
		/// </summary>
		private IOauth2AccessTokenProvider _accessTokenProvider;
		private IPresentApiFactory _apiFactory;
		private IStorageClientFactory _storageClientFactory;

		/// <summary>
		/// Created on first read from the configured presentation URL. The setter accepts a
		/// non-null factory only while none exists, so a substitute must be set before any read:
		/// once the getter has built the default, setting it throws InvalidOperationException.
		/// </summary>
		public IPresentApiFactory ApiFactory
		{
			get
			{
				return this._apiFactory ??
					(this._apiFactory = new PresentApiFactory(this.GetApiConfig()));
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				if (this._apiFactory != null)
				{
					throw new InvalidOperationException();
				}

				this._apiFactory = value;
			}
		}

		private ApiConfig GetApiConfig()
		{
			return new ApiConfig(this._config.BasePresentUrl);
		}

		/// <summary>
		/// Follows the same lazy, set-once rule as ApiFactory and defaults to a factory for the
		/// configured storage URL.
		/// </summary>
		public IStorageClientFactory StorageClientFactory
		{
			get
			{
				return this._storageClientFactory ?? (this._storageClientFactory = new StorageClientFactory(this._config.BaseStorageUrl));
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				if (this._storageClientFactory != null)
				{
					throw new InvalidOperationException();
				}

				this._storageClientFactory = value;
			}
		}

		public PresentationClient(PresentationConfig config)
		{
			_config = config;
		}

		/// <summary>
		/// Installs a resource owner password credential provider built from these credentials and
		/// the config's OAuth settings.
		/// </summary>
		public void ConfigureUser(string email, string password)
		{
			this.SetAccessTokenProvider(email, password);
		}

		/// <summary>
		/// Installs a client credential provider for the given id instead of an email and password.
		/// </summary>
		public void ConfigureUser(string obsaDexId)
		{
			this.SetAccessTokenProvider(obsaDexId);
		}

		public void ConfigureAccessTokenProvider(IOauth2AccessTokenProvider accessTokenProvider)
		{
			this.SetAccessTokenProvider(accessTokenProvider);
		}

		/// <summary>
		/// Fetching the profile uses the stored credentials, so a bad login shows up as a faulted
		/// task carrying PresentationUserInvalidCredentials.
		/// </summary>
		public Task<PresentProfile> ValidateUserAndGetProfileAsync()
		{
			return this.GetProfileAsync();
		}

		public Task<IDictionary<string, string>> GetEntitlementsAsync(string[] whichEntitlements)
		{
			this.VerifySignedIn();
			var api = this.ApiFactory.CreateEntitlementsApi(this._accessTokenProvider);

			Task<IDictionary<string, string>> getEntitlementsTask = null;
			// Only exceptions thrown while the call is being started are caught and translated; a
			// fault inside the returned task reaches the caller unchanged. Every path of the
			// translation throws, so the null task is never returned.
			try
			{
				getEntitlementsTask = api.GetEntitlementsAsync(whichEntitlements);
			}
			catch (Exception ex)
			{
				PresentationClient.HandleGetEntitlementsException(ex);
			}
			return getEntitlementsTask;
		}

		/// <summary>
		/// Each overload passes its optional limits unchanged to the account API; validFor and
		/// maxUses are not range-checked here.
		/// </summary>
		public Task<RegistrationToken> GetRegistrationTokenAsync()
		{
			return this.ApiFactory.CreateAccountApi(_accessTokenProvider).GetRegistrationTokenAsync();
		}

		public Task<RegistrationToken> GetRegistrationTokenAsync(TimeSpan validFor)
		{
			return this.ApiFactory.CreateAccountApi(_accessTokenProvider).GetRegistrationTokenAsync(validFor);
		}

		public Task<RegistrationToken> GetRegistrationTokenAsync(uint maxUses)
		{
			return this.ApiFactory.CreateAccountApi(_accessTokenProvider).GetRegistrationTokenAsync(maxUses);
		}

		public Task<RegistrationToken> GetRegistrationTokenAsync(TimeSpan validFor, uint maxUses)
		{
			return this.ApiFactory.CreateAccountApi(_accessTokenProvider).GetRegistrationTokenAsync(validFor, maxUses);
		}

		public Task<PresentationUpload> CreatePresentationAsync(string videoTitle, string privacy)
		{
			this.VerifySignedIn();

			// Whitespace-only titles are rejected before any request is made, so this throws
			// directly instead of returning a faulted task, as VerifySignedIn above does.
			if (string.IsNullOrWhiteSpace(videoTitle))
			{
				throw new ArgumentException("The video title cannot be empty", "videoTitle");
			}

			// Both branches wrap the failure in CreatePresentationFailedException and differ only
			// in the message, which tells a share API error apart from any other exception. Handle
			// with a predicate that accepts every inner exception returns without rethrowing, so
			// those exceptions count as handled.
			Action<Task<ShareResponse>, TaskCompletionSource<PresentationUpload>> handleFailedTask =
				(failedTask, taskCompletionSource) =>
					{

						if (failedTask.Exception.InnerException is CreateShareException)
						{
							taskCompletionSource.SetException(
								new CreatePresentationFailedException(
									string.Format(
										"Share API call failed. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
									failedTask.Exception.InnerException));

							failedTask.Exception.Handle(ex => true);

							return;
						}

						taskCompletionSource.SetException(
							new CreatePresentationFailedException(
								string.Format(
									"Share API call request failed with unexpected exception. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);

					};

			// Builds the upload object on success; the storage client gets the config's
			// multiplexing hint.
			Func<ShareResponse, PresentationUpload> onApiCreateShareCompletion = shareResponse =>
				{
					var storageClientConfig = new StorageClientConfig { MultiplexingHint = _config.MultiplexingHint };

					return new PresentationUpload(
						shareResponse,
						ApiFactory.CreateMediaApi(_accessTokenProvider),
						StorageClientFactory.Create(_accessTokenProvider, storageClientConfig),
						ApiFactory.CreateShareApi(this._accessTokenProvider));
				};

			var api = ApiFactory.CreateShareApi(_accessTokenProvider);
			var createShareRequest = new CreateShareRequest { Title = videoTitle };
			// A null or empty privacy leaves Privacy at the request's default;
			// CreatePresentationDefaultPrivacyAsync relies on this by passing null.
			if (!String.IsNullOrEmpty(privacy))
			{
				createShareRequest.Privacy = privacy;
			}
			Task<ShareResponse> apiTask = api.CreateShareAsync(createShareRequest);

			return apiTask.ContinueAndPropagateExceptions(onApiCreateShareCompletion, handleFailedTask);
		}

		public Task<PresentationUpload> CreatePresentationDefaultPrivacyAsync(string videoTitle)
		{
			return CreatePresentationAsync(videoTitle, null);
		}

		public Task<PresentationUpload> GetPresentationAsync(string hash)
		{
			this.VerifySignedIn();

			// Runs after the sign-in check, so a client with no credentials reports not signed in
			// even when the hash is empty.
			if (string.IsNullOrWhiteSpace(hash))
			{
				throw new ArgumentException("The hash cannot be empty", "hash");
			}

			// Uses the same translation as CreatePresentationAsync, with GetShareException marking
			// a share API error and GetPresentationException as the wrapper.
			Action<Task<ShareResponse>, TaskCompletionSource<PresentationUpload>> handleFailedTask =
				(failedTask, taskCompletionSource) =>
				{
					if (failedTask.Exception.InnerException is GetShareException)
					{
						taskCompletionSource.SetException(
							new GetPresentationException(
								string.Format(
									"Share API call failed. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);

						return;
					}

					taskCompletionSource.SetException(
						new GetPresentationException(
							string.Format(
								"Share API call request failed with unexpected exception. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
							failedTask.Exception.InnerException));

					failedTask.Exception.Handle(ex => true);

				};

			// Produces the same kind of PresentationUpload as CreatePresentationAsync, here for an
			// existing share.
			Func<ShareResponse, PresentationUpload> onApiCreateShareCompletion = shareResponse =>
			{
				var storageClientConfig = new StorageClientConfig { MultiplexingHint = _config.MultiplexingHint };

				return new PresentationUpload(
					shareResponse,
					ApiFactory.CreateMediaApi(_accessTokenProvider),
					StorageClientFactory.Create(_accessTokenProvider, storageClientConfig),
					ApiFactory.CreateShareApi(this._accessTokenProvider));
			};

			var api = ApiFactory.CreateShareApi(_accessTokenProvider);
			Task<ShareResponse> apiTask = api.GetShareAsync(hash);

			return apiTask.ContinueAndPropagateExceptions(onApiCreateShareCompletion, handleFailedTask);
		}

		public Task DeletePresentationAsync(string hash)
		{
			// The success callback just returns true, and callers get a plain Task without that
			// value. Failures become DeletePresentationException, and the message tells a
			// DeleteShareException apart from any other exception.
			Action<Task, TaskCompletionSource<Boolean>> handleFailedTask =
				(failedTask, taskCompletionSource) =>
				{
					if (failedTask.Exception.InnerException is DeleteShareException)
					{
						taskCompletionSource.SetException(
							new DeletePresentationException(
								string.Format(
									"Share API call failed. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);

						return;
					}

					taskCompletionSource.SetException(
						new DeletePresentationException(
							string.Format(
								"Share API call request failed with unexpected exception. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
							failedTask.Exception.InnerException));

					failedTask.Exception.Handle(ex => true);

				}; 

			var api = ApiFactory.CreateShareApi(_accessTokenProvider);
			return api.DeleteShareAsync(hash)
				.ContinueAndPropagateExceptions( () => true, handleFailedTask);

		}

		private void SetAccessTokenProvider(string email, string password)
		{
			var accessTokenRequestConfig = GetAccessTokenRequestConfig();
			_accessTokenProvider = new ResourceOwnerPasswordCredentialAccessTokenProvider(accessTokenRequestConfig, email, password);
		}

		private void SetAccessTokenProvider(string obsaDexId)
		{
			var accessTokenRequestConfig = GetAccessTokenRequestConfig();
			_accessTokenProvider = new ClientCredentialAccessTokenProvider(accessTokenRequestConfig, obsaDexId);
		}

		private void SetAccessTokenProvider(IOauth2AccessTokenProvider accessTokenProvider)
		{
			this._accessTokenProvider = accessTokenProvider;
		}

		/// <summary>
		/// Every provider built from this config requests only the storage trusted scope, along
		/// with the client id, secret, token service URL and redirect URI from the config.
		/// </summary>
		private AccessTokenRequestConfig GetAccessTokenRequestConfig()
		{
			var clientId = _config.ClientId;
			var clientSecret = _config.ClientSecret;
			var stsUrl = _config.StsUrl;
			var redirectUri = _config.RedirectUri;

			return new AccessTokenRequestConfig(clientId, clientSecret, stsUrl, redirectUri, new[] { ApiScopes.TscStorageTrustedScope });
		}

		private Task<PresentProfile> GetProfileAsync()
		{
			this.VerifySignedIn();

			var api = this.ApiFactory.CreateUserApi(this._accessTokenProvider);
			var getProfileTask = api.GetProfileAsync();
			// Uses is-checks, so subclasses of these service exceptions match as well, unlike the
			// exact type tests in HandleGetEntitlementsException. Here a generic
			// PresentApiException is reported as service unavailable, whereas the entitlements
			// path reports it as a client exception.
			Action<Task<PresentProfile>, TaskCompletionSource<PresentProfile>> handleFailedTask =
				(failedTask, taskCompletionSource) =>
				{
					if (failedTask.Exception.InnerException is InvalidCredentialsException)
					{
						taskCompletionSource.SetException(
							new PresentationUserInvalidCredentials(
								"the user's credentials are invalid",
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);
					}

					if (failedTask.Exception.InnerException is ServiceUnavailableException)
					{
						taskCompletionSource.SetException(
							new PresentationServiceUnavailableException(
								"Presentation service is not available",
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);
					}

					if (failedTask.Exception.InnerException is UnauthorizedUserException)
					{
						taskCompletionSource.SetException(
							new PresentationUserUnauthorizedException(
								"user is not authorized to access this Presentation service",
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);
					}

					if (failedTask.Exception.InnerException is PresentApiException)
					{
						taskCompletionSource.SetException(
							new PresentationServiceUnavailableException(
								String.Format("an unexpected error occurred. Inner Exception Message: {0}", failedTask.Exception.InnerException.Message),
								failedTask.Exception.InnerException));

						failedTask.Exception.Handle(ex => true);
					}
				};
			// A successful profile passes through unchanged.
			Func<PresentProfile, PresentProfile> handleCompletedTask = profile => profile;

			return getProfileTask.ContinueAndPropagateExceptions(handleCompletedTask, handleFailedTask);
		}

		/// <summary>
		/// Checks only that a provider is configured; it does not contact the service.
		/// </summary>
		private void VerifySignedIn()
		{
			if (_accessTokenProvider == null)
			{
				throw new PresentationClientException("not signed in");
			}
		}

		private static void HandleGetEntitlementsException(Exception ex)
		{
			// Compares exact runtime types, so subclasses are not translated. For example, an
			// ArgumentNullException fails the first test and is rethrown as it is at the end.
			if (ex.GetType() == typeof(ArgumentException))
			{
				throw new PresentationClientException(ex.Message, ex);
			}
			if (ex.GetType() == typeof(ServiceUnavailableException))
			{
				throw new PresentationServiceUnavailableException(
					"Presentation service is not available",
					ex);
			}
			if (ex.GetType() == typeof(UnauthorizedUserException))
			{
				throw new PresentationUserUnauthorizedException(
					"user is not authorized to access this Presentation service",
					ex);
			}
			if (ex.GetType() == typeof(PresentApiException))
			{
				throw new PresentationClientException(String.Format("an unexpected error occurred. Inner Exception Message: {0}", ex.Message), ex);
			}
			throw ex;
		}
	}
}
