using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// An exception that identifies a problem working with a library presentation.
    /// </summary>
    public class CreateShareException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateShareException"/> class.
        /// </summary>
        public CreateShareException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateShareException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public CreateShareException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateShareException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public CreateShareException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
