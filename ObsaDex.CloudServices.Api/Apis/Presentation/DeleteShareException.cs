/*
 * Exception that ShareApi.DeleteShareAsync throws when the server answers anything but 200 OK. It
 * derives directly from Exception, not PresentApiException.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class DeleteShareException : Exception
    {
        public DeleteShareException()
        {
        }

        public DeleteShareException(string message) : base(message)
        {
        }

        public DeleteShareException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
