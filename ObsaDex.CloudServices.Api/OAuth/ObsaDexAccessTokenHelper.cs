using Newtonsoft.Json.Linq;
using System;

namespace ObsaDex.CloudServices.Api.OAuth
{
    public static class ObsaDexAccessTokenHelper
    {
        /// <summary>
        /// Converts the given STS token response body to a ObsaDexAccessToken object.
        /// </summary>
        /// <returns>The converted ObsaDexAccessToken.</returns>
        /// <param name="stsTokenResponseBody">STS token response body.</param>
        public static ObsaDexAccessToken ConvertFromStsTokenResponseBody(string stsTokenResponseBody)
        {
            dynamic json = Newtonsoft.Json.JsonConvert.DeserializeObject(stsTokenResponseBody);

            // Check for an error
            if (json["error"] != null)
                throw new InvalidOperationException(Convert.ToString(json["error"]));

            // No error, let's store the token information
            var newToken = new ObsaDexAccessToken {
                CreationTime = DateTime.Now,
                AccessToken = json.access_token.ToString(),
                ExpiresIn = json.expires_in,
                IsActivated = json.is_activated,
                RefreshToken = ToStringOrNull(json.refresh_token),
                TokenType = json.token_type.ToString(),
                ObsadexId = ToStringOrNull(json.obsadex_id),
                EmailAddress = ToStringOrNull(json.email_address),
                DisplayName = ToStringOrNull(json.display_name),
                Scope = ToStringOrNull(json.scope)
            };
            return newToken;
        }

        static string ToStringOrNull(dynamic obj)
        {
            return (obj == null) ? null : obj.ToString();
        }
    }
}
