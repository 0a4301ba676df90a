/*
 * PresentApiException subtype that EntitlementsApi throws on 401 Unauthorized, so a handler that
 * catches PresentApiException also catches it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UnauthorizedUserException : PresentApiException
    {
        public UnauthorizedUserException()
        {
        }

        public UnauthorizedUserException(string message) : base(message)
        {
        }

        public UnauthorizedUserException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
