/*
 * A LibraryApiException subtype with no members of its own. Each constructor forwards its message
 * and inner exception unchanged to the base.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Library
{
    public class UpdateAuthCredentialsException : LibraryApiException
    {
        public UpdateAuthCredentialsException()
        {
        }

        public UpdateAuthCredentialsException(string message)
            : base(message)
        {
        }

        public UpdateAuthCredentialsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
