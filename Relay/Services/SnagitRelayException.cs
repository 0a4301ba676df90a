/*
 * Exception type that only passes a message to the base Exception.
 */
using System;

namespace Relay.Services
{
    public class SnagitRelayException : Exception
    {
        public SnagitRelayException(string message) : base(message)
        {
        }
    }
}
