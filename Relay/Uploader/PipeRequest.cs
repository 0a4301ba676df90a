/*
 * Packs a method name and a payload into the fixed-size byte layout that is sent over the named
 * pipe.
 */
using System;
using System.Text;

namespace Relay.Uploader
{
    public class PipeRequest
    {
        public const int PIPEBUFFERBYTES = 1024 * 100;
        private const int TASKBUFFERBYTES = 80;
        private readonly string _method;
        private readonly string _payload;

        public PipeRequest(string method, string payload)
        {
            _method = method;
            _payload = payload;
        }

        public byte[] GetBuffer()
        {
            // The buffer is 102480 bytes. The UTF-16 method starts at offset 0 and the UTF-8
            // payload at offset 80. A payload over 102400 bytes makes Array.Copy throw.
            var buffer = new byte[PIPEBUFFERBYTES + TASKBUFFERBYTES];

            Array.Copy(Encoding.Unicode.GetBytes(_method), 0, buffer, 0,
                       Encoding.Unicode.GetBytes(_method).Length);
            Array.Copy(Encoding.UTF8.GetBytes(_payload), 0, buffer, TASKBUFFERBYTES,
                       Encoding.UTF8.GetBytes(_payload).Length);

            return buffer;
        }
    }
}
