/*
 * Thrown by FileMetadataApi for 400 and 403 replies and for unexpected statuses that have no more
 * specific exception, with the response's error text as its message.
 */
using System;
namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    public class FileMetadataApiException : Exception
    {
        public FileMetadataApiException()
        {
        }

        public FileMetadataApiException(string message)
            : base(message)
        {
        }

        public FileMetadataApiException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
