/*
 * Holds the asset service base URL plus the OAuth redirect URI and scope on top of the shared
 * credentials. Every constructor funnels into the five-argument one, which defaults BaseAssetUrl
 * to ApiUrls.AssetBaseUrl. The URL-only and parameterless forms leave all credentials null.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.AssetService
{
	public class AssetConfig : BaseClientConfig
	{
		public Uri RedirectUri { get; private set; }

		public string BaseAssetUrl { get; private set; }

		public string Scope { get; private set; }

		public AssetConfig(string baseAssetUrl, string clientId, string clientSecret, Uri redirectUri, string stsUrl, string scope)
			: this(clientId, clientSecret, redirectUri, stsUrl, scope)
		{
			// Runs after the chained constructor, so it replaces the default base URL set there.
			BaseAssetUrl = baseAssetUrl;
		}

		public AssetConfig(string clientId, string clientSecret, Uri redirectUri, string stsUrl, string scope)
			: base(clientId, clientSecret, stsUrl)
		{
			BaseAssetUrl = ApiUrls.AssetBaseUrl;
			RedirectUri = redirectUri;
			Scope = scope;
		}

		public AssetConfig(string baseAssetUrl)
			: this(null, null, null, null, null)
		{
			BaseAssetUrl = baseAssetUrl;
		}

		public AssetConfig()
			: this(null, null, null, null, null)
		{
			BaseAssetUrl = ApiUrls.AssetBaseUrl;
		}
	}
}
