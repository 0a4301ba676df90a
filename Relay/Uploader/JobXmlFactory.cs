/*
 * Builds the upload-job message for the uploader service from a fixed XML template.
 * CreateNewJobXml fills in user, presentation, profile and timestamp values, copies each recording
 * file and lists the copies. GetXmlAsByteArray then wraps the document as an Upload pipe request.
 * CreateNewJobXml must run before the bytes are taken. AsyncUploader afterwards reads
 * PresentationCreationDateTime to poll for this job's URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Relay.Models;

namespace Relay.Uploader
{
    public class JobXmlFactory : BaseXmlFactory
    {
        public string PresentationCreationDateTime { get; private set; }

        public void CreateNewJobXml(XmlUserInfo userInfo, SnagitPresentation presentation, string profileId)
        {
            // Kept as a property so the caller can later ask the uploader for this job using the
            // same creation string that is written into the XML.
            PresentationCreationDateTime = DateTime.Now.ToString();

            //user Info
            UpdateNode("userName", userInfo.UserName);
            UpdateNode("authCode", userInfo.Authcode);

            //presentation details
            UpdateNode("trimstart", "0");
            // Trimming covers the full length: start is 0 and end equals Duration.
            UpdateNode("trimend", presentation.Duration.ToString());
            UpdateNode("duration", presentation.Duration.ToString());
            UpdateNode("creationdate", PresentationCreationDateTime);
            UpdateNode("title", presentation.Title);
            UpdateNode("description", presentation.Description);
            UpdateNode("maxresolution", GetMaxResolution(presentation.RecordingFiles));

            //profile Id (what we need to send new style)
            UpdateNode("profileId", profileId);

            //presenter name and user email
            UpdateNode("presenterName", userInfo.UserName);
            UpdateNode("userEmail", userInfo.UserEmail);

            //need current date time
            UpdateNode("uploadJob", "date", DateTime.Now.ToString());

            UpdateNode("productKey", SnagitProductKey.ProductKey);

            // Each file is copied to a new GUID-named file in the local recordings folder, keeping
            // its extension. The copy's path is what goes into the job. File.Copy throws if the
            // source is missing, which aborts the whole job.
            foreach (var file in presentation.RecordingFiles)
            {
                var originalFileInfo = new FileInfo(file.Path);

                //Unique the file name.
                string backupPath = RelayConfiguration.GetLocalAppRecordingsPath();
                string uniqueBackupFilePath = Path.Combine(backupPath, Guid.NewGuid() + originalFileInfo.Extension);

                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                File.Copy(file.Path, uniqueBackupFilePath);

                file.Path = uniqueBackupFilePath;

                // Send the backup file, in the order its original name gives.
                AddFilesToXML(file, GetFileSequence(originalFileInfo.Name));
            }
        }

        #region Overrides of BaseXmlFactory

        protected override void GetXmlTemplate()
        {
            _xml = new XmlDocument();
            _xml.LoadXml(
                "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n<uploaderMsg Version=\"3.0\">\r\n  <authenticate>\r\n    <authCode>00000000-0000-0000-0000-000000000000</authCode>\r\n    <userName>j.doe</userName>\r\n    <userEmail>j.doe@company.com</userEmail>\r\n  </authenticate>\r\n  <uploadJob date=\"Fri Mar 30 12:55:28 2012\">\r\n    <presentation Version=\"1.0\">\r\n      <profileId>2</profileId>\r\n      <title>title</title>\r\n      <description>desc</description>\r\n      <creationdate>2012-03-30 12:52:34 -0400</creationdate>\r\n      <duration>600000</duration>\r\n      <maxresolution>1440x900</maxresolution>\r\n      <diagnostics></diagnostics>\r\n      <trimstart>0</trimstart>\r\n      <trimend>600000</trimend>\r\n      <files>\r\n      </files>\r\n      <productKey>XXXXX-XXXXX-XXXXX-XXXXX-XXXXX</productKey>\r\n    </presentation>\r\n    <presenterName>John Doe</presenterName>\r\n    <presentationId>5</presentationId>\r\n    <endpoint />\r\n  </uploadJob>\r\n</uploaderMsg>\r\n");
        }

        #endregion

        /// <summary>
        /// Picks the file with the largest width times height. Example: 1280x720 and 1920x1080 give
        /// "1920x1080". No files, or only zero-area files, give an empty string. On equal areas the
        /// first file wins.
        /// </summary>
        private static string GetMaxResolution(IEnumerable<SnagitFile> files)
        {
            int area;
            int maxArea = 0;
            string maxResolution = string.Empty;

            foreach (SnagitFile file in files)
            {
                area = file.FileHeight * file.FileWidth;

                if (area > maxArea)
                {
                    maxArea = area;
                    maxResolution = string.Format("{0}x{1}", file.FileWidth, file.FileHeight);
                }
            }

            return maxResolution;
        }

        private void AddFilesToXML(SnagitFile file, string order)
        {
            XmlNodeList fileRecordList = _xml.GetElementsByTagName("files");

            // Nothing is added if the template has no files element.
            if (fileRecordList.Count > 0)
            {
                var recordingNode = _xml.CreateElement("file");
                recordingNode.InnerText = file.Path;
                // The type attribute holds the numeric value of the file type enum.
                recordingNode.Attributes.Append(CreateAttribute("type", ((int)file.FileType).ToString()));
                recordingNode.Attributes.Append(CreateAttribute("order", order));
                recordingNode.Attributes.Append(CreateAttribute("fileWidth", file.FileWidth.ToString()));
                recordingNode.Attributes.Append(CreateAttribute("fileHeight", file.FileHeight.ToString()));
                recordingNode.Attributes.Append(CreateAttribute("fileDuration", file.FileDuration.ToString()));
                fileRecordList[0].AppendChild(recordingNode);
            }
        }

        /// <summary>
        /// Reads the integer between the first '(' and the next ')'. Example: "clip(3).mp4" gives
        /// "3". No parentheses, a '(' at index 0, or non-numeric text between them gives "0".
        /// </summary>
        private static string GetFileSequence(string fileName)
        {
            int sequence = 0;

            int start = fileName.IndexOf("(");

            if (start > 0)
            {
                int end = fileName.IndexOf(")", start);

                if (end > 0)
                {
                    int.TryParse(fileName.Substring(start + 1, end - start - 1), out sequence);
                }
            }

            return sequence.ToString();
        }

        public override byte[] GetXmlAsByteArray()
        {
            var pipeRequest = new PipeRequest("Upload", _xml.OuterXml);

            return pipeRequest.GetBuffer();
        }
    }
}
