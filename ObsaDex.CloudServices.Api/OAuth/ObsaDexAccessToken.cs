/*
 * Holds an issued access token with its type, scope, refresh token, lifetime and user details, and
 * tells whether its lifetime has run out.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using System;

    public class ObsaDexAccessToken
    {
        public ObsaDexAccessToken() 
        {}

        public DateTime CreationTime { get; set; }

        public string Scope { get; set; }

        /// <summary>
        /// Expiry starts at CreationTime plus ExpiresIn seconds, inclusive: created at 10:00:00
        /// with 3600 means expired from 11:00:00; CreationTime must be local time to match
        /// DateTime.Now.
        /// </summary>
        public bool IsExpired()
        {
            DateTime now = DateTime.Now; // needs to be calculated at time of call for accurate time
            return now >= CreationTime.AddSeconds(ExpiresIn);
        }

        public string AccessToken { get; set; }

        public string TokenType { get; set; }

        public int ExpiresIn { get; set; }

        public string RefreshToken { get; set; }

        public string ObsadexId { get; set; }

        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }

        public string IsActivated { get; set; }
    }
}
