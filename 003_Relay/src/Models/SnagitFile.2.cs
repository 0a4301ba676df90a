/*
 * Describes one captured file. Name is derived from Path on every read, so "C:\cap\a.png" gives
 * "a.png".
 */
using System.IO;


namespace Relay.Models
{
    public class SnagitFile
    {
        public string Path;
        public string Name { get { return new FileInfo(Path).Name; } }
        
        public long FileDuration;
        public int FileHeight;
        public RelayFileType FileType;
        public int FileWidth;
    }
}
