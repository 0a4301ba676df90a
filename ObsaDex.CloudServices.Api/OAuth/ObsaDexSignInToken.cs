/*
 * Holds a sign-in token string with the time it expires.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using System;

    public class ObsaDexSignInToken
    {
        public string Token { get; set; }

        public DateTime Expiration { get; set; }
    }
}
