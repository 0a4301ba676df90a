/*
 * PresentApiException subtype meaning a requested entity was not found, so a handler that catches
 * PresentApiException also catches it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class EntityNotFoundException : PresentApiException
    {
        public EntityNotFoundException()
        {
        }

        public EntityNotFoundException(string message) : base(message)
        {
        }

        public EntityNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
