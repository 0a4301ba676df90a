/*
 * Exception derived from PresentApiException, so a handler that catches PresentApiException also
 * catches this; the constructors only forward message and inner exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class ServiceUnavailableException : PresentApiException
    {
        public ServiceUnavailableException()
        {
        }

        public ServiceUnavailableException(string message)
            : base(message)
        {
        }

        public ServiceUnavailableException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
