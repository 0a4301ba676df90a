/*
 * Exception type offering the three standard constructors: parameterless, message only, and
 * message with an inner exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    public class UploadFailedException : Exception
    {
        public UploadFailedException()
        {
        }

        public UploadFailedException(string message) : base(message)
        {
        }

        public UploadFailedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
