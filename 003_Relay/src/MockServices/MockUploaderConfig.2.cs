/*
 * Reports that the uploader is installed and configured. TeamId, Endpoint and IgnoreSsl are read
 * on every access from MockRelayData.RelayDestination_1, so edits to that shared destination
 * change them. The versions, key and computer name are fixed strings, and loading does nothing.
 */
using Relay.Services;

namespace Relay.MockServices
{
    public class MockUploaderConfig : IUploaderConfig
    {
        public bool IsProperUploaderInstalled()
        {
            return true;
        }

        public bool IsUploaderConfigured()
        {
            return true;
        }

        public string TeamId
        {
            get { return MockRelayData.RelayDestination_1.TeamId; }
        }

        public string Endpoint
        {
            get { return MockRelayData.RelayDestination_1.Url; }
        }

        public bool IgnoreSsl
        {
            get { return MockRelayData.RelayDestination_1.IgnoreSsl; }
        }

        public string UploaderVersion
        {
            get { return "2.0.0"; }
        }

        public string ApiKey
        {
            get { return "apikey"; }
        }
        public string ApiVersion
        {
            get { return "2.0.0"; }
        }
        public string ComputerName
        {
            get { return "fake-computer"; }
        }

        public void LoadDataFromUploaderConfig()
        {
            
        }
    }
}
