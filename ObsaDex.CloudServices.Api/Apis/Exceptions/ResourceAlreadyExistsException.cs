/*
 * Thrown by the create methods of AssetApi and CollectionApi on a 409 Conflict; offers the usual
 * empty, message and message-with-inner constructors.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class ResourceAlreadyExistsException : Exception
    {
        public ResourceAlreadyExistsException()
        {
        }

        public ResourceAlreadyExistsException(string message)
            : base(message)
        {
        }

        public ResourceAlreadyExistsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
