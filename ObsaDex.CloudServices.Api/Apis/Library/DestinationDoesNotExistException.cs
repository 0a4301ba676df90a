/*
 * A LibraryApiException subtype with no members of its own, so a handler for LibraryApiException
 * also catches it. Each constructor passes its arguments unchanged to the base.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public class DestinationDoesNotExistException : LibraryApiException
    {
        public DestinationDoesNotExistException()
        {
        }

        public DestinationDoesNotExistException(string message)
            : base(message)
        {
        }

        public DestinationDoesNotExistException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
