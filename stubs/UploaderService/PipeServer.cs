/*
 * Stand-in for the local Relay uploader service: serves the pipe RelayUploaderService. A request
 * is a fixed buffer with the method name in UTF-16 in its first 80 bytes and the payload in UTF-8
 * after it; the reply is UTF-16 text. Each connection carries one request.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace Stubs.UploaderService
{
    public class PipeServer : IDisposable
    {
        public const string PipeName = "RelayUploaderService";
        private const int MethodBytes = 80;
        private const int RequestBytes = 1024 * 100 + MethodBytes;

        private readonly Func<string, string, string> _answer;
        private readonly object _lock = new object();
        private bool _stopped;
        private NamedPipeServerStream _waiting;

        /// <param name="answer">Gives the reply to a method and its payload.</param>
        public PipeServer(Func<string, string, string> answer)
        {
            _answer = answer;
        }

        public void Start()
        {
            _waiting = Listen();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening. No pipe instance is left behind, for one would keep the pipe name open
        /// and clients that connect to it would wait for a reply forever.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                _stopped = true;
                _waiting.Dispose();
            }
        }

        private static NamedPipeServerStream Listen()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        private void Serve()
        {
            var pipe = _waiting;
            while (pipe != null)
            {
                try
                {
                    pipe.WaitForConnection();
                }
                catch (Exception)
                {
                    return;
                }

                var connected = pipe;
                lock (_lock)
                {
                    pipe = _stopped ? null : _waiting = Listen();
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(connected));
            }
        }

        private void Answer(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                try
                {
                    var request = new byte[RequestBytes];
                    var read = 0;
                    int count;
                    while (read < request.Length && (count = pipe.Read(request, read, request.Length - read)) > 0)
                    {
                        read += count;
                    }

                    var method = Encoding.Unicode.GetString(request, 0, MethodBytes).TrimEnd('\0');
                    var payload = Encoding.UTF8.GetString(request, MethodBytes, read - MethodBytes).TrimEnd('\0');
                    string answer;
                    try
                    {
                        answer = _answer(method, payload);
                    }
                    catch (Exception e)
                    {
                        answer = "FAILED: " + e.Message;
                    }

                    var reply = Encoding.Unicode.GetBytes(answer);
                    pipe.Write(reply, 0, reply.Length);
                    pipe.Flush();
                }
                catch (IOException)
                {
                    // The client went away; nothing to answer.
                }
            }
        }
    }
}
