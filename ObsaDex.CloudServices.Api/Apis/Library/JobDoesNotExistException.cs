/*
 * A LibraryApiException subtype with no members of its own. Each constructor forwards its message
 * and inner exception unchanged to the base.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public class JobDoesNotExistException : LibraryApiException
    {
        public JobDoesNotExistException()
        {
        }

        public JobDoesNotExistException(string message)
            : base(message)
        {
        }

        public JobDoesNotExistException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
