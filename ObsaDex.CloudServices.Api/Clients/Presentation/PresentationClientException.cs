/*
 * Base exception for presentation client errors; the unavailable-service, invalid-credentials and
 * unauthorized exceptions derive from it, so one catch handles all.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    public class PresentationClientException : Exception
    {
        public PresentationClientException()
        {
        }

        public PresentationClientException(string message) : base(message)
        {
        }

        public PresentationClientException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
