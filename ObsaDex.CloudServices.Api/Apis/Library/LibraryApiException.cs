/*
 * The shared base of DestinationDoesNotExistException, JobDoesNotExistException,
 * PublishDoesNotExistException and UpdateAuthCredentialsException. Catching it catches all four.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public class LibraryApiException : Exception
    {
        public LibraryApiException()
        {
        }

        public LibraryApiException(string message)
            : base(message)
        {
        }

        public LibraryApiException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
