using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    /// <summary>
    /// Presentation client exception for invalid user credentials; it only forwards message and
    /// inner exception, and base-type handlers catch it.
    /// </summary>
    public class PresentationUserInvalidCredentials : PresentationClientException
    {
        public PresentationUserInvalidCredentials()
        {
        }

        public PresentationUserInvalidCredentials(string message) : base(message)
        {
        }

        public PresentationUserInvalidCredentials(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
