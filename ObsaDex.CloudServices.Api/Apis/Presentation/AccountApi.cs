/*
 * Requests app registration tokens. Four public overloads decide which optional limits to send.
 * Each builds an anonymous object whose fields are invariant-culture strings and passes it to one
 * private method, which posts it as JSON to account/RegistrationToken. With no limits, no body is
 * attached at all.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Serializers;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// Client for the account api.
    /// </summary>
    public class AccountApi : BaseApi, IAccountApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountApi"/> class.
        /// </summary>
        /// <param name="accessTokenProvider">The access token provider.</param>
        /// <param name="config">The configuration for the API.</param>
        public AccountApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config) : base(accessTokenProvider, config, "api/v1", useLocalization: true) { }

        /// <summary>
        /// Gets a registration token for the app.
        /// </summary>
        /// <returns>The registration token</returns>
        public Task<RegistrationToken> GetRegistrationTokenAsync()
        {
            return PostRegistrationTokenAsync();
        }

        /// <summary>
        /// Gets a registration token for the app.
        /// </summary>
        /// <param name="validFor">The hours the token will be valid for.</param>
        /// <returns>The registration token</returns>
        public Task<RegistrationToken> GetRegistrationTokenAsync(TimeSpan validFor)
        {
            // TotalHours keeps fractions; for example, 90 minutes gives validForHours "1.5", and
            // the invariant culture keeps the dot even where the current culture would write
            // "1,5".
            return PostRegistrationTokenAsync(new { validForHours = validFor.TotalHours.ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// Gets a registration token for the app.
        /// </summary>
        /// <param name="maxUses">The number of uses the code has before expiring.</param>
        /// <returns>The registration token</returns>
        public Task<RegistrationToken> GetRegistrationTokenAsync(UInt32 maxUses)
        {
            // For example, maxUses 10 is sent as the string "10"; a value of 0 is still sent.
            return PostRegistrationTokenAsync(new { maxUses = maxUses.ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// Gets a registration token for the app.
        /// </summary>
        /// <param name="validFor">The hours the token will be valid for.</param>
        /// <param name="maxUses">The number of uses the code has before expiring.</param>
        /// <returns>The registration token</returns>
        public Task<RegistrationToken> GetRegistrationTokenAsync(TimeSpan validFor, UInt32 maxUses)
        {
            // Both limits go into one body, so the service receives validForHours and maxUses
            // together.
            return PostRegistrationTokenAsync(new { validForHours = validFor.TotalHours.ToString(CultureInfo.InvariantCulture), maxUses = maxUses.ToString(CultureInfo.InvariantCulture) });
        }

        private Task<RegistrationToken> PostRegistrationTokenAsync(object requestBody = null)
        {
            var request = CreateRequest("account/RegistrationToken", HttpMethod.Post);
            request.Serializer = new JsonSerializer();
            // A null body means the parameterless overload was used, so the POST is sent without
            // any body.
            if (requestBody != null)
            {
                request.AddBody(requestBody);
            }

            // This is sent with plain ExecuteAsync; unlike the capture calls, no access-token
            // provider is passed here.
            var restTask = RestClient.ExecuteAsync<RegistrationToken>(request);
            return restTask.ContinueAndPropagateExceptions((response) =>
            {
                // No status check is made; whatever was deserialized into Data, including null, is
                // handed back to the caller.
                return response.Data;
            });
        }
    }
}
