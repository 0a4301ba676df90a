/*
 * Configuration double that reports an installed, configured uploader. Endpoint, team id and SSL
 * flag come from RelayDestination_1, so the endpoint is the lowercased form. Version, key and
 * computer name are fixed, and LoadDataFromUploaderConfig does nothing, so values never change.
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
