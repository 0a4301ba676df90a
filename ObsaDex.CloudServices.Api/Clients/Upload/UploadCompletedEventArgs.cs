/*
 * Event data naming the file whose upload completed; the constructor is internal, so outside
 * callers can only read FileName.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    public class UploadCompletedEventArgs : EventArgs
    {
        internal UploadCompletedEventArgs(string fileName)
        {
            FileName = fileName;
        }
        public string FileName { get; private set; }
    }
}
