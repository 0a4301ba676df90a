/*
 * Exception carrying a message and optional inner exception, with the three usual constructors.
 */
using System;
namespace ObsaDex.CloudServices.Api.Apis.WebAssembly
{
    public class ProjectNotFoundException : Exception
    {
        public ProjectNotFoundException()
        {
        }

        public ProjectNotFoundException(string message) : base(message)
        {
        }

        public ProjectNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
