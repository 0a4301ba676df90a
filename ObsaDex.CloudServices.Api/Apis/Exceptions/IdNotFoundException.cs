/*
 * Exception for an id that could not be found, with the three usual constructors: none, a message,
 * or a message with an inner exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class IdNotFoundException : Exception
    {
        public IdNotFoundException()
        {
        }

        public IdNotFoundException(string message)
            : base(message)
        {
        }

        public IdNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
