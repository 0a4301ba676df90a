/*
 * Immutable settings for requesting an OAuth access token: client credentials, token service URL,
 * optional redirect URI and scopes. The shorter constructors chain down to the enumerable one,
 * which is the only one that validates. With no scopes given, the default scope is used, and
 * without a redirect URI it stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaDex.CloudServices.Api.OAuth
{
    public class AccessTokenRequestConfig
    {
        IList<string> _scopes;

        public AccessTokenRequestConfig(string clientId, string clientSecret, string stsUrl,
            Uri redirectUri, IEnumerable<string> scopes)
        {
            Scopes = scopes;
            // Checked after the list is copied; an empty list passes, while a null entry or a
            // blank one like " " throws. A null sequence already fails inside ToList.
            if (Scopes.Any(string.IsNullOrWhiteSpace))
            {
                throw new ArgumentException("Scopes list cannot contain a null or empty scope.", "scopes");
            }

            ClientId = clientId;
            ClientSecret = clientSecret;
            StsBaseUrl = stsUrl;
            RedirectUri = redirectUri;
        }

        public AccessTokenRequestConfig(string clientId, string clientSecret, string stsUrl,
            Uri redirectUri, params string[] scopes) : this(clientId, clientSecret, stsUrl, redirectUri, (IEnumerable<string>)scopes)
        {}

        public AccessTokenRequestConfig(string clientId, string clientSecret, string stsUrl,
            params string[] scopes) : this (clientId, clientSecret, stsUrl, null, scopes)
        {}

        public AccessTokenRequestConfig(string clientId, string clientSecret, string stsUrl) : this(
            clientId, clientSecret, stsUrl, new [] {ApiScopes.StsDefaultScope})
        { }

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }
        public string StsBaseUrl { get; private set; }

        public IEnumerable<string> Scopes
        {
            get { return _scopes; }
            // Copying to a list means later changes to the caller's array or collection do not
            // alter the stored scopes.
            private set { _scopes = value.ToList(); }
        }

        public Uri RedirectUri { get; private set; }
    }
}
