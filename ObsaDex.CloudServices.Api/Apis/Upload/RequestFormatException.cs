/*
 * Storage API exception for badly formed requests; each constructor forwards its optional message
 * and inner exception to StorageApiException.
 */
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using System;

    public class RequestFormatException : StorageApiException
    {
        public RequestFormatException()
        {
        }

        public RequestFormatException(string message)
            : base(message)
        {
        }

        public RequestFormatException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
