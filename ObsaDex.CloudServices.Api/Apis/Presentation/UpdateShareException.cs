/*
 * Exception that ShareApi.UpdateShareAsync throws when the server answers anything but 204 No
 * Content. It derives directly from Exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UpdateShareException : Exception
    {
        public UpdateShareException()
        {
        }

        public UpdateShareException(string message) : base(message)
        {
        }

        public UpdateShareException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
