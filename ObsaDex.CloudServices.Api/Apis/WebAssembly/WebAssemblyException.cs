/*
 * Exception carrying a message and optional inner exception, with the three usual constructors.
 */
using System;
namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class WebAssemblyException : Exception
    {
        public WebAssemblyException()
        {
        }

        public WebAssemblyException(string message) : base(message)
        {
        }

        public WebAssemblyException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
