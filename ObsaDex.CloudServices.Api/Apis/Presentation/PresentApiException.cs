/*
 * Base exception for Presentation API failures. UnauthorizedUserException,
 * InvalidCredentialsException and EntityNotFoundException derive from it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class PresentApiException : Exception
    {
        public PresentApiException()
        {
        }

        public PresentApiException(string message) : base(message)
        {
        }

        public PresentApiException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
