/*
 * Presentation client exception for an unavailable service; deriving from
 * PresentationClientException, it is caught by any handler for that base type.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    public class PresentationServiceUnavailableException : PresentationClientException
    {
        public PresentationServiceUnavailableException()
        {
        }

        public PresentationServiceUnavailableException(string message) : base(message)
        {
        }

        public PresentationServiceUnavailableException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
