using System.IO;

namespace Relay.Models
{
    /// <summary>
    /// One media file's size, duration, type and path. Name returns the final path segment through
    /// FileInfo, so Path must be set first.
    /// </summary>
    public class SnagitFile
    {
        public long FileDuration;
        public int FileHeight;
        public RelayFileType FileType;
        public int FileWidth;
        public string Path;

        public string Name
        {
            get
            {

                return new FileInfo(Path).Name;
            }
        }
    }
}
