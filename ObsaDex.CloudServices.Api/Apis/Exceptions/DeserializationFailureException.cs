/*
 * An exception type with no members of its own. It derives directly from Exception, so a handler
 * for LibraryApiException does not catch it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class DeserializationFailureException : Exception
    {
        public DeserializationFailureException()
        {
        }

        public DeserializationFailureException(string message)
            : base(message)
        {
        }

        public DeserializationFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
