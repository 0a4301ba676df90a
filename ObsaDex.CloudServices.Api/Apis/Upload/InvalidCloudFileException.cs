namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using System;

    /// <summary>
    ///     Thrown when an invalid cloud file is requested.
    /// </summary>
    public class InvalidCloudFileException : StorageApiException
    {
        public InvalidCloudFileException()
        {
        }

        public InvalidCloudFileException(string message)
            : base(message)
        {
        }

        public InvalidCloudFileException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
