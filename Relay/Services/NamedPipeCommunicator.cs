/*
 * Client side of the request/response exchange with the local upload service. Each public method
 * builds one or more PipeRequest buffers and sends each one over its own short-lived connection to
 * the RelayUploaderService pipe, then reads the Unicode text reply. SendRequest is the only
 * transport: it logs any exception and reports failure instead of throwing. Replies come in three
 * shapes: XML for the login type, semicolon-separated key=value pairs for the presentation URL,
 * and the literal SUCCESS for uploads, usage data and settings. _uploaderConfig is used only to
 * reload local configuration when setting the endpoint fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Relay.Uploader;

namespace Relay.Services
{
    public class NamedPipeCommunicator : INamedPipeCommunicator
    {
        private readonly IUploaderConfig _uploaderConfig;

        public NamedPipeCommunicator(IUploaderConfig uploaderConfig)
        {
            _uploaderConfig = uploaderConfig;
        }

        /// <summary>
        /// Asks the service how users should log in. The ObsaDexLogin reply format is tried
        /// first, then the rsp format. Malformed XML is logged and gives false.
        /// </summary>
        public bool SendGetLoginTypeRequest(out bool? shouldUseObsaDexLogin, out string obsaDexLoginUrl)
        {
            shouldUseObsaDexLogin = null;
            obsaDexLoginUrl = null;
            var request = new PipeRequest("GetLoginType", string.Empty);
            var response = string.Empty;
            // If the pipe call fails, both outputs stay null and the final check returns false.
            if (SendRequest(request.GetBuffer(), ref response))
            {
                try
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(response);

                    // Values found by the first parser carry into the second attempt through the
                    // ref parameters, so a reply could supply one value in each format.
                    if (!ParseGetLoginTypeResponse(xmlDocument, ref shouldUseObsaDexLogin, ref obsaDexLoginUrl))
                    {
                        // Legacy fallback code in case the service's the client is talking to
                        // can't respond to the "new way" of doing the get login type request
                        if (!ParseLegacyGetLoginTypeResponse(xmlDocument, ref shouldUseObsaDexLogin, ref obsaDexLoginUrl))
                        {
                            return false;
                        }
                    }
                }
                catch (XmlException e)
                {
                    RelayLogEvent.SendToEventLog(e, EventLogEntryType.Error);
                    RelayLogEvent.SendToEventLog(e, EventLogEntryType.Warning);
                    return false;
                }
            }

            return shouldUseObsaDexLogin != null && (obsaDexLoginUrl != null);
        }

        /// <summary>
        /// Reads the first rsp element's useObsaDexLogin and ObsaDexLoginUrl children.
        /// bool.Parse accepts only true or false, ignoring case. Any other text throws
        /// FormatException, and an empty element makes FirstChild null. Neither exception is an
        /// XmlException, so both pass through SendGetLoginTypeRequest to its caller.
        /// </summary>
        private static bool ParseLegacyGetLoginTypeResponse(XmlDocument xmlDocument, ref bool? shouldUseObsaDexLogin, ref string obsaDexLoginUrl)
        {
            XmlNodeList rsp = xmlDocument.GetElementsByTagName("rsp");
            if (rsp.Count > 0)
            {
                foreach (XmlNode node in rsp[0].ChildNodes)
                {
                    if (node.Name == "useObsaDexLogin")
                    {
                        shouldUseObsaDexLogin = bool.Parse(node.FirstChild.Value);
                    }
                    else if (node.Name == "ObsaDexLoginUrl")
                    {
                        obsaDexLoginUrl = node.FirstChild.Value;
                    }
                }
            }
            return shouldUseObsaDexLogin != null && (obsaDexLoginUrl != null);
        }

        /// <summary>
        /// Reads the first ObsaDexLogin element's Enabled and LoginPage children. Returns true
        /// only when both outputs are set, whether by this call or an earlier one.
        /// </summary>
        private static bool ParseGetLoginTypeResponse(XmlDocument xmlDocument, ref bool? shouldUseObsaDexLogin, ref string obsaDexLoginUrl)
        {
            XmlNodeList rsp = xmlDocument.GetElementsByTagName("ObsaDexLogin");
            if (rsp.Count > 0)
            {
                foreach (XmlNode node in rsp[0].ChildNodes)
                {
                    if (node.Name == "Enabled")
                    {
                        shouldUseObsaDexLogin = bool.Parse(node.FirstChild.Value);
                    }
                    else if (node.Name == "LoginPage")
                    {
                        obsaDexLoginUrl = node.FirstChild.Value;
                    }
                }
            }
            return shouldUseObsaDexLogin != null && (obsaDexLoginUrl != null);
        }

        /// <summary>
        /// Looks up the presentation URL for a creation timestamp. errorCode is filled in before
        /// the URL check, so the caller gets it even when false is returned.
        /// </summary>
        public bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl, out int errorCode)
        {
            presentationUrl = string.Empty;
            errorCode = 0;
            var getPresentationUrlRequest = new PipeRequest("GetPresentationUrl", presentationCreationDateTime);
            var response = string.Empty;
            if (SendRequest(getPresentationUrlRequest.GetBuffer(), ref response))
            {
                if (response == null || String.IsNullOrEmpty(response))
                {
                    return false;
                }

                // Each part is split only at its first '=', so "ErrorCode=0;PresentationUrl=a=b"
                // gives ErrorCode "0" and PresentationUrl "a=b". Parts without '=', such as empty
                // ones from a trailing ';', are dropped. A repeated key throws here, and a missing
                // ErrorCode throws KeyNotFoundException below; a missing PresentationUrl stays empty.
                var deserializedResponse = response.Split(';').Where(item => item.Contains("=")).Select(item => item.Split(new[] { '=' }, 2)).ToDictionary(item => item[0], item => item[1]);

                errorCode = Int32.Parse(deserializedResponse["ErrorCode"]);
                presentationUrl = deserializedResponse.TryGetValue("PresentationUrl", out var url) ? url : string.Empty;

                // True only for a well-formed absolute URI.
                return Uri.IsWellFormedUriString(presentationUrl, UriKind.Absolute);
            }

            return false;
        }

        /// <summary>
        /// The caller supplies a complete PipeRequest buffer. Only the exact reply SUCCESS counts
        /// as success.
        /// </summary>
        public bool SendUploadRequest(byte[] bytes)
        {
            var response = string.Empty;
            if (SendRequest(bytes, ref response))
            {
                if (response == "SUCCESS")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes a ready buffer, such as the one from UsageDataXmlFactory.GetXmlAsByteArray, and
        /// succeeds only on the reply SUCCESS.
        /// </summary>
        public bool SendUsageData(byte[] bytes)
        {
            var response = string.Empty;
            if (SendRequest(bytes, ref response))
            {
                if (response == "SUCCESS")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends three requests in a fixed order, each only after the previous one succeeded: the
        /// endpoint as XML with Sync set to true, then the team id, then the SSL flag as "True" or
        /// "False". Each reply must be SUCCESS.
        /// </summary>
        public bool SendSetEndpointRequest(string endpoint, string teamId, bool ignoreSsl)
        {
            var setServer = new XDocument(
                new XDeclaration("1.0", "UTF-8", string.Empty),
                new XElement(
                    "SetEndpoint",
                    new XElement("Sync", "true"),
                    new XElement("Endpoint", endpoint)));

            // XDocument.ToString leaves out the declaration, so it is prepended by hand.
            // DisableFormatting keeps the XML on one line.
            var p = new StringBuilder(setServer.Declaration.ToString());
            p.Append(setServer.ToString(SaveOptions.DisableFormatting));

            var setEndpoint = new PipeRequest("SetEndpoint", p.ToString());
            var response = string.Empty;
            if (SendRequest(setEndpoint.GetBuffer(), ref response) && response == "SUCCESS")
            {
                var setTeamId = new PipeRequest("SetTeamId", teamId);
                if (SendRequest(setTeamId.GetBuffer(), ref response) && response == "SUCCESS")
                {
                    var setIgnorSslErrors = new PipeRequest("SetIgnoreSslErrors", ignoreSsl.ToString());
                    if (SendRequest(setIgnorSslErrors.GetBuffer(), ref response))
                    {
                        return response == "SUCCESS";
                    }
                }
            }

            // Reached when a send failed or the endpoint or team id was not applied. A SUCCESS
            // mismatch on the last reply returns false above without reloading.
            _uploaderConfig.LoadDataFromUploaderConfig();
            return false;
        }

        /// <summary>
        /// Opens a new client connection for each call, waits at most 60 ms to connect, writes the
        /// whole request and uses a single Read. A reply is therefore at most 102400 bytes, which
        /// is 51200 UTF-16 characters.
        /// </summary>
        private bool SendRequest(byte[] bytes, ref string response)
        {
            var success = false;
            try
            {
                using (var pipeClient = new NamedPipeClientStream(@".", "RelayUploaderService", PipeDirection.InOut))
                {
                    pipeClient.Connect(60);
                    pipeClient.Write(bytes, 0, bytes.Length);
                    var buffer = new byte[PipeRequest.PIPEBUFFERBYTES];
                    var bytesRead = pipeClient.Read(buffer, 0, buffer.Length);
                    // A zero-byte read leaves response unchanged and reports failure.
                    if (bytesRead > 0)
                    {
                        response = Encoding.Unicode.GetString(buffer, 0, bytesRead);
                        // Text from the first NUL onward is cut off, so "SUCCESS\0\0" compares
                        // equal to "SUCCESS".
                        var indexOfNullChar = response.IndexOf('\0');
                        if (indexOfNullChar != -1)
                        {
                            response = response.Remove(indexOfNullChar);
                        }
                        success = true;
                    }
                    pipeClient.Close();
                }
            }
            catch (Exception e)
            {
                RelayLogEvent.SendToEventLog(e, EventLogEntryType.Error);
            }
            return success;
        }
    }
}
