/*
 * Builds a usage-data XML record from a fixed template and hands the upload service a pipe request
 * that points to a copy of it on disk. GetXmlTemplate loads the template into the shared _xml
 * document. CreateNewUsageDataXml then overwrites three version attributes through UpdateNode.
 * GetXmlAsByteArray writes the document to the local app folder and wraps the file's path, not the
 * XML itself, in a UsageData pipe request.
 */
using System;
using System.IO;

using System.Xml;

namespace Relay.Uploader
{
    public class UsageDataXmlFactory : BaseXmlFactory
    {
        public void CreateNewUsageDataXml(string relayVersion, string snagitVersion)
        {
            UpdateNode("recordInfo", "relayVersion", relayVersion);
            // The Windows version is read at call time and replaces the template's placeholder
            // systemVersion.
            UpdateNode("recordInfo", "systemVersion", Environment.OSVersion.Version.ToString());
            UpdateNode("recorderType", "version", snagitVersion);
        }

        protected override void GetXmlTemplate()
        {
            _xml = new XmlDocument();
            _xml.LoadXml(
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n" +
                "<userData>\r\n" +
                "   <recordSet platform=\"win\" recordSetVersion=\"1\">\r\n" +
                "      <presentationList>\r\n" +
                "         <presentation platform=\"win\">\r\n" +
                "            <recordInfo relayVersion=\"4.0.3\" platform=\"win\" systemVersion=\"6.1.7601\" />\r\n" +
                "            <recorderType version=\"11.0.0\">SNAGIT</recorderType>\r\n" +
                "         </presentation>\r\n" +
                "      </presentationList>\r\n" +
                "   </recordSet>\r\n" +
                "</userData>");
        }

        public override byte[] GetXmlAsByteArray()
        {
            var dataPath = Path.Combine(RelayConfiguration.GetLocalAppPath(), "SubmittedLogSnagit.xml");
            // WriteAllText overwrites the file on every call, so only the latest record stays on
            // disk.
            File.WriteAllText(dataPath, _xml.OuterXml);
            var request = new PipeRequest("UsageData", dataPath);
            return request.GetBuffer();
        }
    }
}
