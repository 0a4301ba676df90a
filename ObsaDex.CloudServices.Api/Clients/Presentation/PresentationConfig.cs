/*
 * Settings for a presentation client: service URLs, redirect URI, scope and a multiplexing hint,
 * plus the client id, secret and token service URL passed to the base class.
 */
namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    using System;
    using ObsaDex.CloudServices.Sdk.Common;

    public class PresentationConfig : BaseClientConfig
    {

        public Uri RedirectUri { get; private set; }

        public string BasePresentUrl { get; private set; }

        public string BaseStorageUrl { get; private set; }

        public string Scope { get; private set; }

        public IMultiplexingHint MultiplexingHint { get; set; }

        /// <summary>
        /// Runs the other constructor first, so the URLs given here replace the ApiUrls defaults it
        /// sets.
        /// </summary>
        public PresentationConfig(string basePresentUrl, string baseStorageUrl, string clientId, string clientSecret, Uri redirectUri, string stsUrl, string scope) 
            : this(clientId, clientSecret, redirectUri, stsUrl, scope)
        {
            BasePresentUrl = basePresentUrl;
            BaseStorageUrl = baseStorageUrl;
        }

        public PresentationConfig(string clientId, string clientSecret, Uri redirectUri, string stsUrl, string scope) : base(clientId, clientSecret, stsUrl)
        {
            BasePresentUrl = ApiUrls.PresentationBaseUrl;
            BaseStorageUrl = ApiUrls.StorageBaseUrl;
            RedirectUri = redirectUri;
            Scope = scope;

        }
    }
}
