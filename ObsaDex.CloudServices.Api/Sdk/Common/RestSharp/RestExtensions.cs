/*
 * Extension methods that send RestSharp.Portable requests with a bearer token and turn responses
 * into text. Both AuthenticateAndExecuteTaskAsync overloads first await the provider's token and
 * add it to the request as an Authorization header, then execute the request. The token is fetched
 * on every call, and the request object is modified in place. Content and ToErrorString read the
 * raw body, for example to build exception messages.
 */
using System.Text;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.OAuth;
using RestSharp.Portable;

namespace ObsaDex.CloudServices.Sdk.Common.RestSharp
{
    public static class RestExtensions
    {
        public static async Task<IRestResponse<T>> AuthenticateAndExecuteTaskAsync<T>(this IRestClient client, IRestRequest request, IOauth2AccessTokenProvider accessTokenProvider)
        {
            // The header has to be on the request before ExecuteAsync sends it, which is why the
            // token is awaited first.
            await AddBearerTokenAsync(request, accessTokenProvider).ConfigureAwait(false);
            // ConfigureAwait(false) keeps the continuations off the caller's synchronization
            // context.
            return await client.ExecuteAsync<T>(request).ConfigureAwait(false);
        }

        public static async Task<IRestResponse> AuthenticateAndExecuteTaskAsync(this IRestClient client, IRestRequest request, IOauth2AccessTokenProvider accessTokenProvider)
        {
            await AddBearerTokenAsync(request, accessTokenProvider).ConfigureAwait(false);
            return await client.ExecuteAsync(request).ConfigureAwait(false);
        }

        private static async Task AddBearerTokenAsync(IRestRequest request, IOauth2AccessTokenProvider accessTokenProvider)
        {
            // A null provider, or a null token from it, throws NullReferenceException here before
            // anything is sent.
            var token = await accessTokenProvider.GetAccessTokenAsync().ConfigureAwait(false);
            request.AddParameter("Authorization", "Bearer " + token.AccessToken, ParameterType.HttpHeader);
        }

        /// <summary>
        /// The response body as UTF-8 text; empty when there is none.
        /// </summary>
        public static string Content(this IRestResponse response)
        {
            // Null RawBytes gives an empty string rather than throwing. The body is decoded as
            // UTF-8 whatever charset the response declares.
            return response.RawBytes == null ? string.Empty : Encoding.UTF8.GetString(response.RawBytes);
        }

        /// <summary>
        /// The status code, its name and the body, for exception messages.
        /// </summary>
        public static string ToErrorString(this IRestResponse response)
        {
            // A 404 with the body missing gives "404 NotFound: missing".
            return string.Format("{0} {1}: {2}", (int)response.StatusCode, response.StatusCode, response.Content());
        }
    }
}
