/*
 * Event data for upload progress: the file name, the total bytes and the bytes sent so far,
 * settable only inside the class. Two instances are equal when all three values match, and the
 * hash mixes the same three values, so equal instances hash alike.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Upload
{
    public class UploadProgressEventArgs : EventArgs, IEquatable<UploadProgressEventArgs>
    {
        public string FileName { get; private set; }
        public long TotalBytes { get; private set; }
        public long BytesSent { get; private set; }

        internal UploadProgressEventArgs(string fileName, long totalBytes, long bytesSent)
        {
            FileName = fileName;
            TotalBytes = totalBytes;
            BytesSent = bytesSent;
        }

        public bool Equals(UploadProgressEventArgs other)
        {
            if (ReferenceEquals(null, other)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return string.Equals(FileName, other.FileName) && TotalBytes == other.TotalBytes && BytesSent == other.BytesSent;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap on overflow; e.g. a null name, TotalBytes 10 and
            // BytesSent 5 give (0*397)^10 = 10, then (10*397)^5 = 3975.
            unchecked
            {
                int hashCode = (FileName != null ? FileName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ TotalBytes.GetHashCode();
                hashCode = (hashCode * 397) ^ BytesSent.GetHashCode();
                return hashCode;
            }
        }
    }
}
