/*
 * Sends requests over a named pipe to set the endpoint, ask the login type, send usage data or
 * uploads, and fetch a presentation URL, each with a bool result.
 */
namespace Relay.Services
{
    public interface INamedPipeCommunicator
    {
        bool SendSetEndpointRequest(string endpoint, string teamId, bool ignoreSsl);

        bool SendGetLoginTypeRequest(out bool? shouldUseTscLogin, out string tscLoginUrl);

        bool SendUsageData(byte[] getXmlAsByteArray);

        bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl,
            out int errorCode);

        bool SendUploadRequest(byte[] getXmlAsByteArray);
    }
}
