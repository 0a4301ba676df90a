/*
 * Plain exception type derived straight from Exception, whose three constructors forward an
 * optional message and inner exception to the base.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
    public class ProfileAlreadyExistsException : Exception
    {
        public ProfileAlreadyExistsException()
        {
        }

        public ProfileAlreadyExistsException(string message)
            : base(message)
        {
        }

        public ProfileAlreadyExistsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
