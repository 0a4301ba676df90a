using System.IO;
using System.Net;
using System.Net.Sockets;
using Stubs.CloudServer;

namespace Relay.Tests
{
    /// <summary>Starts the stand-in servers of stubs/ in the test process, each on a free port.</summary>
    public static class StubServers
    {
        public static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "relay-tests-" + System.Guid.NewGuid().ToString("N"));
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The port of RelayLibraryUrl in App.config.</summary>
        public const int ConfiguredCloudPort = 8429;

        public static CloudServer StartCloud(int port = 0)
        {
            var server = new CloudServer(port == 0 ? FreePort() : port, Path.Combine(Path.GetDirectoryName(typeof(StubServers).Assembly.Location), "cloud-data.json"));
            server.Start();
            return server;
        }
    }
}
