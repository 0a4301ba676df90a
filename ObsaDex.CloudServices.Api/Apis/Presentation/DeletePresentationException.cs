using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// An exception that identifies a problem working with a library presentation.
    /// </summary>
    public class DeletePresentationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeletePresentationException"/> class.
        /// </summary>
        public DeletePresentationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeletePresentationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DeletePresentationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeletePresentationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public DeletePresentationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
