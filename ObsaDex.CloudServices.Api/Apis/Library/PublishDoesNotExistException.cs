/*
 * A LibraryApiException subtype with no members of its own, so a handler for LibraryApiException
 * also catches it. Constructors forward their arguments unchanged.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public class PublishDoesNotExistException : LibraryApiException
    {
        public PublishDoesNotExistException()
        {
        }

        public PublishDoesNotExistException(string message)
            : base(message)
        {
        }

        public PublishDoesNotExistException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
