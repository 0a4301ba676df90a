/*
 * Exception that MediaApi.PostMediaAsync throws on any non-OK response, carrying the status code
 * and description. It derives directly from Exception.
 */
using System;

namespace ObsaDex.CloudServices.Api
{
    public class PostMediaException : Exception
    {
        public PostMediaException()
        {
        }

        public PostMediaException(string message) : base(message)
        {
        }

        public PostMediaException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
