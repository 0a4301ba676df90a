/*
 * Exception for a failed presentation creation; its three constructors only pass an optional
 * message and inner exception to Exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
    public class CreatePresentationFailedException : Exception
    {
        public CreatePresentationFailedException()
        {
        }

        public CreatePresentationFailedException(string message) : base(message)
        {
        }

        public CreatePresentationFailedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
