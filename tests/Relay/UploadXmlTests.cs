/*
 * Checks the request buffers built by the job and usage-data factories. Each buffer starts with
 * the method name as UTF-16 in an 80-byte zero-padded field, followed by a zero-padded UTF-8 body.
 * Payload checks the name and parses the body as XML. The job XML carries user, profile, title and
 * video details and points at a copy of the capture in the recordings folder. The usage-data body
 * is only the path of a file that holds the XML.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ObsaDex.ExtensibilityFramework.Plugins;
using Relay.Models;
using Relay.Uploader;
using Xunit;

namespace Relay.Tests.Relay
{
    [Collection(MachineState.Name)]
    public class UploadXmlTests
    {
        public static XmlDocument Payload(byte[] request, string method)
        {
            // 80 bytes of UTF-16 hold up to 40 characters. Trailing NULs are trimmed before
            // comparing.
            Assert.Equal(method, Encoding.Unicode.GetString(request, 0, 80).TrimEnd('\0'));
            var document = new XmlDocument();
            document.LoadXml(Encoding.UTF8.GetString(request, 80, request.Length - 80).TrimEnd('\0'));
            return document;
        }

        [Fact]
        public void TheJobListsTheUserProfileTitleAndCopiesOfTheFiles()
        {
            var capture = Path.Combine(StubServers.NewFolder(), "clip(3).mp4");
            Directory.CreateDirectory(Path.GetDirectoryName(capture));
            File.WriteAllText(capture, "frames");
            // 12,349,000 ticks is 1.2349 s, and the job reports 1234, so durations are whole
            // milliseconds, truncated. The width of 1280.7 is likewise written as 1280.
            var presentation = SnagitPresentation.CreateSnagitVideoPresentation("Demo", "First take",
                new VideoMetadata(capture, TimeSpan.FromTicks(12349000), 6, new System.Windows.Size(1280.7, 720)));

            var factory = new JobXmlFactory();
            factory.CreateNewJobXml(new XmlUserInfo("auth-1", "Ann Example", "ann@example.com"), presentation, "profile-9");
            var job = Payload(factory.GetXmlAsByteArray(), "Upload");

            string Text(string tag) => job.GetElementsByTagName(tag)[0].InnerText;
            // trimend equals duration, and presenterName repeats userName.
            Assert.Equal(new[] { "auth-1", "Ann Example", "ann@example.com", "profile-9", "Demo", "First take", "1234", "1234", "1280x720", "Ann Example" },
                new[] { "authCode", "userName", "userEmail", "profileId", "title", "description", "duration", "trimend", "maxresolution", "presenterName" }.Select(Text));
            Assert.Equal(factory.PresentationCreationDateTime, Text("creationdate"));

            var file = (XmlElement)job.GetElementsByTagName("file").Cast<XmlNode>().Single();
            // The file element names a copy inside the recordings folder, not the original
            // capture, and the copy holds the same contents.
            Assert.Equal(RelayConfiguration.GetLocalAppRecordingsPath(), Path.GetDirectoryName(file.InnerText));
            Assert.Equal("frames", File.ReadAllText(file.InnerText));
            Assert.Equal(new[] { "0", "3", "1280", "720", "1234" },
                new[] { "type", "order", "fileWidth", "fileHeight", "fileDuration" }.Select(file.GetAttribute));

            var missing = SnagitPresentation.CreateSnagitImagePresentation("t", "d", new ImageMetadata(capture + ".png", 1, new System.Windows.Size(1, 1), FileFormat.PNG));
            // If the presentation's file doesn't exist, CreateNewJobXml throws
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new JobXmlFactory().CreateNewJobXml(new XmlUserInfo("a", "b", "c"), missing, "p"));
        }

        [Fact]
        public void UsageDataIsSentAsThePathOfItsFile()
        {
            var factory = new UsageDataXmlFactory();
            factory.CreateNewUsageDataXml("5.1.0", "2024.1");
            var request = factory.GetXmlAsByteArray();

            Assert.Equal("UsageData", Encoding.Unicode.GetString(request, 0, 80).TrimEnd('\0'));
            // The body is a path into the local app folder, not XML, and the version values are
            // attributes inside that file.
            var path = Encoding.UTF8.GetString(request, 80, request.Length - 80).TrimEnd('\0');
            Assert.Equal(Path.Combine(RelayConfiguration.GetLocalAppPath(), "SubmittedLogSnagit.xml"), path);
            var usage = new XmlDocument();
            usage.Load(path);
            Assert.Equal("5.1.0", ((XmlElement)usage.GetElementsByTagName("recordInfo")[0]).GetAttribute("relayVersion"));
            Assert.Equal("2024.1", ((XmlElement)usage.GetElementsByTagName("recorderType")[0]).GetAttribute("version"));
        }
    }
}
