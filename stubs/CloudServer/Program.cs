/*
 * Starts the stand-in cloud server: CloudServer.exe PORT [DATAFILE]. The data file defaults to
 * cloud-data.json beside the program. It serves until the process ends.
 */
using System;
using System.IO;
using System.Threading;

namespace Stubs.CloudServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8420;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cloud-data.json");
            var server = new CloudServer(port, dataFile);
            server.Start();
            Console.WriteLine("Cloud server on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
