/*
 * Exception for a failed presentation fetch. It derives directly from Exception, so a handler that
 * catches PresentApiException does not catch it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class GetPresentationException : Exception
    {
        public GetPresentationException()
        {
        }

        public GetPresentationException(string message) : base(message)
        {
        }

        public GetPresentationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
