/*
 * Exception for a failed access-token request, with the three standard constructors.
 */
using System;

namespace ObsaDex.CloudServices.Api.OAuth
{
    public class AccessTokenRequestFailedException : Exception
    {
        public AccessTokenRequestFailedException() { }

        public AccessTokenRequestFailedException(string message) : base(message)
        { }

        public AccessTokenRequestFailedException(string message, Exception inner) : base(message, inner)
        { }
    }
}
