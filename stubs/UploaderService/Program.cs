/*
 * Starts the stand-in uploader service: UploaderService.exe ENDPOINT [LOGIN_PAGE]. It registers
 * itself, writes its config and serves the pipe until the process ends. Writing HKLM and the
 * common application data folder needs root.
 */
using System;
using System.Threading;

namespace Stubs.UploaderService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var endpoint = args.Length > 0 ? args[0] : "http://127.0.0.1:8420/relay/rest.ashx";
            var service = new UploaderService(endpoint, args.Length > 1 ? args[1] : null);
            service.Start();
            Console.WriteLine("Uploader service on pipe " + PipeServer.PipeName + " for " + endpoint);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
