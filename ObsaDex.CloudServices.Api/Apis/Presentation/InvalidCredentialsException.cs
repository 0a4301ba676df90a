/*
 * PresentApiException subtype for rejected credentials, so a handler that catches
 * PresentApiException also catches this one.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InvalidCredentialsException : PresentApiException
    {
        public InvalidCredentialsException()
        {
        }

        public InvalidCredentialsException(string message) : base(message)
        {
        }

        public InvalidCredentialsException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
