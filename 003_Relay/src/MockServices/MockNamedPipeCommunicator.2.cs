/*
 * Answers every pipe request with success and ignores all inputs. The login-type request reports
 * that the TSC login should be used, along with a fixed login URL. The presentation URL request
 * returns a fixed short URL with error code 0, so callers always take their success path.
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
            tscLoginUrl = @"https://fake.admin.relay.example/login.aspx";
            return true;
        }

        public bool SendUsageData(byte[] getXmlAsByteArray)
        {
            return true;
        }

        public bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl,
                                                  out int errorCode)
        {
            presentationUrl = @"https://fake.relay.example/KJxw";
            errorCode = 0;
            return true;
        }

        public bool SendUploadRequest(byte[] getXmlAsByteArray)
        {
            return true;
        }
    }
}
