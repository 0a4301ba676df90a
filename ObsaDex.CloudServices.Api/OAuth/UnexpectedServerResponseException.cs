/*
 * Exception for a server reply the client did not expect, which can carry the RestSharp response
 * for whoever catches it.
 */
namespace ObsaDex.CloudServices.Api.OAuth
{
    using System;
    using global::RestSharp.Portable;

    public class UnexpectedServerResponseException : Exception
    {
        /// <summary>
        /// Null when the exception was built by a constructor that takes no response.
        /// </summary>
        public IRestResponse Response { get; private set; }

        public UnexpectedServerResponseException()
        {}

        public UnexpectedServerResponseException(string message) : base(message)
        {}

        public UnexpectedServerResponseException(string message, Exception inner) : base(message, inner)
        {}

        /// <summary>
        /// Uses Exception's default message, since none is passed.
        /// </summary>
        public UnexpectedServerResponseException(IRestResponse response)
        {
            Response = response;
        }

        public UnexpectedServerResponseException(string message, IRestResponse response)
            : base(message)
        {
            Response = response;
        }

        public UnexpectedServerResponseException(string message, Exception inner, IRestResponse response)
            : base(message, inner)
        {
            Response = response;
        }
    }

}
