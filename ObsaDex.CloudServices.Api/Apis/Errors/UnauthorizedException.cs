/*
 * Exception for unauthorized requests; its three constructors only pass an optional message and
 * inner exception on to Exception.
 */
namespace ObsaDex.CloudServices.Api.Apis.Errors
{
    using System;

    public class UnauthorizedException : Exception
    {
        public UnauthorizedException()
        {
        }

        public UnauthorizedException(string message)
            : base(message)
        {
        }

        public UnauthorizedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
