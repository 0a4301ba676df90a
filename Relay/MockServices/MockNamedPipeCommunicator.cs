/*
 * Test double for the named pipe link that sends nothing and reports success for every request. It
 * says to use the account login with a fixed URL and always returns a fixed presentation link with
 * error code 0.
 */
using Relay.Services;

namespace Relay.MockServices
{
    public class MockNamedPipeCommunicator : INamedPipeCommunicator
    {
        public bool SendSetEndpointRequest(string endpoint, string teamId, bool ignoreSsl)
        {
            return true;
        }

        public bool SendGetLoginTypeRequest(out bool? shouldUseTscLogin, out string tscLoginUrl)
        {
            shouldUseTscLogin = true;
            tscLoginUrl = "https://fake.admin.relayserver.example/login.aspx";
            return true;
        }

        public bool SendUsageData(byte[] getXmlAsByteArray)
        {
            return true;
        }
	    public bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl, out int errorCode)
		{
			presentationUrl = "https://fake.relayserver.example/KJxw";
			errorCode = 0;
			return true;
		}
		public bool SendUploadRequest(byte[] getXmlAsByteArray)
		{
			return true;
		}

    }
}
