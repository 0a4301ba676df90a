using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    /// <summary>
    /// Presentation client exception for an unauthorized user; it adds nothing beyond message and
    /// inner exception, so PresentationClientException handlers catch it.
    /// </summary>
    public class PresentationUserUnauthorizedException : PresentationClientException
    {
        public PresentationUserUnauthorizedException()
        {
        }

        public PresentationUserUnauthorizedException(string message) : base(message)
        {
        }

        public PresentationUserUnauthorizedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
