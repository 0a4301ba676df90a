/*
 * Exception that ShareApi.GetShareAsync throws for any status other than 200 OK. It derives from
 * Exception, not PresentApiException.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GetShareException : Exception
    {
        public GetShareException()
        {
        }

        public GetShareException(string message) : base(message)
        {
        }

        public GetShareException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
