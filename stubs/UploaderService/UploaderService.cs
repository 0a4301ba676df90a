/*
 * Stand-in for the local Relay uploader service. On start it registers its service key in HKLM
 * (ImagePath: its own path) and writes UploaderService.config under the common application data
 * folder, where the Relay plug-in's UploaderConfig reads them, then serves the pipe:
 *   SetEndpoint, SetTeamId, SetIgnoreSslErrors  update the config file and answer SUCCESS
 *   GetLoginType                                 answers <ObsaDexLogin> with Enabled and LoginPage
 *   Upload                                       records a job whose listed files exist
 *   GetPresentationUrl                           ErrorCode=0;PresentationUrl=... of a recorded job
 *   UsageData                                    reads the usage-data file the payload names
 * Uploads are recorded, not sent on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Stubs.UploaderService
{
    public class UploaderService : IDisposable
    {
        public const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\RelayUploaderService";

        public static readonly string ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObsaDex", "Uploader", "UploaderService.config");

        private readonly Dictionary<string, string> _presentations = new Dictionary<string, string>();
        private readonly PipeServer _pipe;
        private readonly object _lock = new object();

        /// <param name="endpoint">The Relay server's REST endpoint, such as http://127.0.0.1:8420/relay/rest.ashx.</param>
        /// <param name="loginPage">The sign-in page to offer; without one, ObsaDex sign-in is off.</param>
        public UploaderService(string endpoint, string loginPage)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(ServiceKey))
            {
                key.SetValue("ImagePath", "\"" + typeof(UploaderService).Assembly.Location + "\"");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            new XDocument(new XElement("UploaderServiceConfig",
                new XElement("Endpoint", endpoint),
                new XElement("DefaultEndpoint", endpoint),
                new XElement("UploaderVersion", "4.0.0"),
                new XElement("TeamId", "00000000-0000-0000-0000-000000000000"),
                new XElement("IgnoreSslCertificateErrors", "false"),
                new XElement("UseObsaDexLogin", loginPage != null),
                new XElement("LoginPage", loginPage ?? endpoint.ToLowerInvariant().Replace("rest.ashx", "login.aspx")))).Save(ConfigPath);

            _pipe = new PipeServer(Answer);
        }

        public void Start()
        {
            _pipe.Start();
        }

        public void Dispose()
        {
            _pipe.Dispose();
        }

        private string Answer(string method, string payload)
        {
            lock (_lock)
            {
                switch (method)
                {
                    case "SetEndpoint":
                        // The client's XML declaration holds standalone="", which XML parsers refuse.
                        var setEndpoint = XDocument.Parse(payload.Substring(payload.IndexOf("?>", StringComparison.Ordinal) + 2));
                        return SetConfig("Endpoint", setEndpoint.Root.Element("Endpoint").Value);
                    case "SetTeamId":
                        return SetConfig("TeamId", payload);
                    case "SetIgnoreSslErrors":
                        return SetConfig("IgnoreSslCertificateErrors", payload.ToLowerInvariant());
                    case "GetLoginType":
                        var config = XDocument.Load(ConfigPath).Root;
                        return new XElement("ObsaDexLogin",
                            new XElement("Enabled", config.Element("UseObsaDexLogin").Value),
                            new XElement("LoginPage", config.Element("LoginPage").Value)).ToString(SaveOptions.DisableFormatting);
                    case "Upload":
                        return Upload(payload);
                    case "GetPresentationUrl":
                        return "ErrorCode=0;PresentationUrl=" + (_presentations.TryGetValue(payload, out var url) ? url : "Unknown task");
                    case "UsageData":
                        return File.Exists(payload) && XDocument.Load(payload).Root.Name == "userData" ? "SUCCESS" : "FAILED: no usage data at " + payload;
                    default:
                        return "FAILED: unknown method " + method;
                }
            }
        }

        private static string SetConfig(string name, string value)
        {
            var config = XDocument.Load(ConfigPath);
            config.Root.Element(name).Value = value;
            config.Save(ConfigPath);
            return "SUCCESS";
        }

        private string Upload(string jobXml)
        {
            XDocument job;
            try
            {
                job = XDocument.Parse(jobXml);
            }
            catch (XmlException e)
            {
                return "FAILED: " + e.Message;
            }

            var missing = job.Descendants("file").Select(f => f.Value).FirstOrDefault(path => !File.Exists(path));
            if (missing != null)
            {
                return "FAILED: no file at " + missing;
            }

            var endpoint = XDocument.Load(ConfigPath).Root.Element("Endpoint").Value;
            var presentationId = Guid.NewGuid().ToString("N");
            _presentations[job.Descendants("creationdate").Single().Value] = endpoint.ToLowerInvariant().Replace("rest.ashx", "") + "presentation/" + presentationId;
            return "SUCCESS";
        }
    }
}
