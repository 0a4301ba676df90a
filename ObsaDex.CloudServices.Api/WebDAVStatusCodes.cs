/*
 * Constant HttpStatusCode values for 422 and 429, so switch statements can use them as case
 * labels.
 */
namespace ObsaDex.CloudServices.Api
{
    using System.Net;

    public static class WebDAVStatusCodes
    {
        public const HttpStatusCode UnprocessableEntity = (HttpStatusCode)422;
        public const HttpStatusCode TooManyRequests = (HttpStatusCode) 429;
    }
}
