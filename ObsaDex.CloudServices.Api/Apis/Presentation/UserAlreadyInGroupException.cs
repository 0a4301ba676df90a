/*
 * Thrown by GroupApi on a 409 Conflict; it derives directly from Exception, not from
 * PresentApiException.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UserAlreadyInGroupException : Exception
    {
        public UserAlreadyInGroupException() {}
        public UserAlreadyInGroupException(string message) : base(message) {}
        public UserAlreadyInGroupException(string message, Exception inner) : base(message, inner) {}
    }
}
