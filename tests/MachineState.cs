using System;
using Xunit;

namespace Relay.Tests
{
    /// <summary>
    /// Tests of code that uses the machine's registry, the shared uploader config or the user's
    /// folders run one at a time, with the user's folders moved to a temporary one.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class MachineState : ICollectionFixture<MachineState>, IDisposable
    {
        public const string Name = "Machine state";

        private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public MachineState()
        {
            var home = StubServers.NewFolder();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home + "/config");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home + "/data");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
        }
    }
}
