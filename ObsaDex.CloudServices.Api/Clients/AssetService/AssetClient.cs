using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObsaDex.CloudServices.Api.Apis;
using ObsaDex.CloudServices.Api.Apis.AssetService;
using ObsaDex.CloudServices.Api.Apis.Upload;
using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.Models.AssetService;
using ObsaDex.CloudServices.Sdk.Common;
using ObsaDex.CloudServices.Api.OAuth;

namespace ObsaDex.CloudServices.Api.Clients.AssetService
{
	/// <summary>
	/// Client for the asset service. Methods return a Task that completes with the result of the request.
	/// </summary>
	public class AssetClient : IAssetClient
	{
		private readonly AssetConfig _config;
		private IOauth2AccessTokenProvider _accessTokenProvider;
		private ICollectionApi _collectionApi;
		private IAssetApi _assetApi;
		private IAssetApiFactory _apiFactory;

		public IAssetApiFactory ApiFactory
		{
			get
			{
				return _apiFactory ?? (_apiFactory = new AssetApiFactory(GetApiConfig())); 
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (_apiFactory != null)
				{
					throw new InvalidOperationException();
				}

				_apiFactory = value;
			}
		}

		private ApiConfig GetApiConfig()
		{
			return new ApiConfig(_config.BaseAssetUrl);
		}

		/// <summary>
		/// Creates an Asset Client
		/// </summary>
		/// <param name="config">Required for OAuth tokens authentication.</param>
		/// <param name="needsAuth">Determines whether the client needs to authenticate with the given keys.</param>
		public AssetClient(AssetConfig config, bool needsAuth = true)
		{
			_config = config;

			if (needsAuth)
			{
				Authenticate();
			}
		}


		/// <summary>
		/// Gets all collecitons the application has access to.
		/// </summary>
		/// <returns>Task with a continuation List of all collections the application has access to.</returns>
		public Task<List<AssetCollection>> GetAllCollectionsAsync()
		{
			this.CreateApisIfNeeded();
			return _collectionApi.GetAllCollectionsAsync();
		}

		/// <summary>
		/// Creates a collection.
		/// </summary>
		/// <param name="name">The name of the collection to create.</param>
		/// <param name="title">The title of the collection.</param>
		/// <param name="description">The description of the collection.</param>
		/// <returns>The result of the create operation.</returns>
		public Task CreateCollectionAsync(String name, string title, string description)
		{
			this.VerifyAuthenticated();

			this.CreateApisIfNeeded();

			var request = new CreateCollectionRequest()
			{
				Name = name,
				Title = title,
				Description = description,
			};

			return _collectionApi.CreateCollectionAsync(request);
		}

		/// <summary>
		/// Deletes a collection.
		/// </summary>
		/// <param name="name">The name of the collection to delete.</param>
		/// <returns>The result of the delete operation.</returns>
		public Task DeleteCollectionAsync(String name)
		{
			this.VerifyAuthenticated();

			this.CreateApisIfNeeded();

			return _collectionApi.DeleteCollectionAsync(name);
		}

		/// <summary>
		/// Gets an asset from a certain collection by name.
		/// </summary>
		/// <param name="collectionName">Name of the collection holding the asset to retrieve.</param>
		/// <param name="assetKey">The key of the asset to retrieve.</param>
		/// <returns>Task with a continuation of the asset, if the retrieval successes.</returns>
		public Task<Asset> GetAssetAsync(string collectionName, string assetKey)
		{
			this.CreateApisIfNeeded();
			return _assetApi.GetAssetAsync(collectionName, assetKey);
		}

		/// <summary>
		/// Gets all assets defined in a collection.
		/// </summary>
		/// <param name="collectionName">The name of the collection to retrieve the assets from.</param>
		/// <returns>Task with a continuation of the list of assets.</returns>
		public Task<List<Asset>> GetAssetsInCollectionAsync(string collectionName)
		{
			this.CreateApisIfNeeded();
			return _assetApi.GetAssetsInCollectionAsync(collectionName, null);
		}

		/// <summary>
		/// Gets assets defined in a collection based on the type filter.
		/// </summary>
		/// <param name="collectionName">The name of the collection to retrieve the assets from.</param>
		/// <param name="filter">Filter based on the type of the asset for example: subtitles</param>
		/// <returns>Task with a continuation of the list of assets.</returns>
		public Task<List<Asset>> GetAssetsInCollectionAsync(string collectionName, string filter)
		{
			this.CreateApisIfNeeded();
			return _assetApi.GetAssetsInCollectionAsync(collectionName, filter);
		}

		/// <summary>
		/// Creates an asset.
		/// </summary>
		/// <param name="collectionName">Collection to create the asset in.</param>
		/// <param name="assetName">The name of the resource.</param>
		/// <param name="startDate">The date from which the asset will be available.</param>
		/// <param name="endDate">The date when the Asset will expire.</param>
		/// <param name="content">The contents of the assets.</param>
		/// <returns>Task with a continuation of the asset.</returns>
		public Task<Asset> CreateAssetAsync(string collectionName, string assetName, DateTime startDate, DateTime endDate, string content)
		{
			this.VerifyAuthenticated();
			this.CreateApisIfNeeded();

			var request = new CreateAssetRequest()
			{
				CollectionName = collectionName,
				Name = assetName,
				IsTextContent = true,
				StartDate = startDate,
				EndDate = endDate,
				Content = content,
			};

			return _assetApi.CreateAssetAsync(request);
		}

		/// <summary>
		/// Deletes an asset from a certain collection by name.
		/// </summary>
		/// <param name="collectionName">Name of the collection holding the asset to delete.</param>
		/// <param name="assetKey">The key of the asset to delete.</param>
		/// <returns>The result of the delete operation.</returns>
		public Task DeleteAssetAsync(string collectionName, string assetKey)
		{
			VerifyAuthenticated();
			CreateApisIfNeeded();

			return _assetApi.DeleteAssetAsync(collectionName, assetKey);
		}

		private void Authenticate()
		{
			AccessTokenRequestConfig tokenRequestConfig = GetAccessTokenRequestConfig();
			_accessTokenProvider = new ClientCredentialAccessTokenProvider( tokenRequestConfig );
		}

		private void CreateApisIfNeeded()
		{
			if (_collectionApi == null)
			{
				if (_accessTokenProvider == null)
				{
					_collectionApi = ApiFactory.CreateCollectionApi();
				}
				else
				{
					_collectionApi = ApiFactory.CreateCollectionApi(_accessTokenProvider);
				}
			}

			if (_assetApi == null)
			{
				if (_accessTokenProvider == null)
				{
					_assetApi = ApiFactory.CreateAssetApi();
				}
				else
				{
					_assetApi = ApiFactory.CreateAssetApi(_accessTokenProvider);
				}
			}
		}

		private AccessTokenRequestConfig GetAccessTokenRequestConfig()
		{
			string clientId = _config.ClientId;
			string clientSecret = _config.ClientSecret;
			string stsUrl = _config.StsUrl;
			Uri redirectUri = _config.RedirectUri;
			return new AccessTokenRequestConfig( clientId, clientSecret, stsUrl, redirectUri, new String[] { _config.Scope } );
		}

		private void VerifyAuthenticated()
		{
			if (_accessTokenProvider == null)
			{
				throw new AssetClientException("You are not authenticated.");
			}
		}
	}
}
