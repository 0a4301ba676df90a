using System.IO;
using System.Net;
using System.Net.Sockets;
using Stubs.CloudServer;

namespace Relay.Tests
{
    /// <summary>Starts the stand-in servers of stubs/ in the test process, each on a free port.</summary>
    public static class StubServers
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static CloudServer StartCloud()
        {
            var server = new CloudServer(FreePort(), Path.Combine(Path.GetDirectoryName(typeof(StubServers).Assembly.Location), "cloud-data.json"));
            server.Start();
            return server;
        }
    }
}
