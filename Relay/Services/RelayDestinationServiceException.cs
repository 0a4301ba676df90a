/*
 * Thrown by RelayDestinationsService when it is called without an access token.
 */
using System;

namespace Relay.Services
{
    public class RelayDestinationServiceException : Exception
    {
        public RelayDestinationServiceException(string message) : base(message)
        {
        }
    }
}
