/*
 * Turns REST responses from the project API into results or typed exceptions. The three overloads
 * share one rule: the expected status returns the data (or nothing), and any other status throws.
 * 404 gives ProjectNotFoundException and 500 gives WebAssemblyException, both carrying the
 * response's error string, while 409 and 401 give fixed messages.
 */
using System.Collections.Generic;
using System.Net;
using RestSharp.Portable;
using ObsaDex.CloudServices.Api.Apis;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.WebAssembly;
using ObsaDex.CloudServices.Sdk.Common.RestSharp;

namespace ObsaDex.CloudServices.Api
{
    public static class IRestResponseExtensions
    {
        internal static ProjectResponse ReturnOrThrow(this IRestResponse<ProjectResponse> response, HttpStatusCode expectedStatus)
        {
            // Only an exact match counts as success: with OK expected, a 204 or 201 still falls
            // through to the switch and throws WebAssemblyException.
            if (response.StatusCode == expectedStatus)
            {
                return response.Data;
            }

            // The status checks run after the expected-status test, so a call that expects
            // NotFound gets data back instead of ProjectNotFoundException.
            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    throw new ProjectNotFoundException(response.ToErrorString());
                case HttpStatusCode.Conflict:
                    throw new ObjectModifiedException("The object on the server has been modified since it was last retrieved. Refresh the eTag and try the request again.");
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException("The call was rejected due to invalid OAuth credentials.");
                default:
                    throw new WebAssemblyException(response.ToErrorString());
            }
        }

        internal static void ReturnOrThrow(this IRestResponse response, HttpStatusCode expectedStatus)
        {
            if (response.StatusCode == expectedStatus)
            {
                return;
            }

            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    throw new ProjectNotFoundException(response.ToErrorString());
                case HttpStatusCode.Conflict:
                    throw new ObjectModifiedException("The object on the server has been modified since it was last retrieved. Refresh the eTag and try the request again.");
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException("The call was rejected due to invalid OAuth credentials.");
                default:
                    throw new WebAssemblyException(response.ToErrorString());
            }
        }

        internal static IEnumerable<ProjectResponse> ReturnOrThrow(this IRestResponse<ODataResponse<List<ProjectResponse>>> response, HttpStatusCode expectedStatus)
        {
            if (response.StatusCode == expectedStatus)
            {
                // Unwraps the OData envelope and returns its Value list of projects.
                return response.Data.Value;
            }

            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    throw new ProjectNotFoundException(response.ToErrorString());
                case HttpStatusCode.Conflict:
                    throw new ObjectModifiedException("The object on the server has been modified since it was last retrieved. Refresh the eTag and try the request again.");
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedException("The call was rejected due to invalid OAuth credentials.");
                default:
                    throw new WebAssemblyException(response.ToErrorString());
            }
        }
    }
}
