/*
 * Runs one upload on a BackgroundWorker. The worker builds the job and usage XML, sends the job to
 * the uploader service over the named pipe and polls for the presentation URL. If the send fails,
 * it writes a queue file on disk instead. The completion handler turns the outcome into
 * RelayOutput.UploadResult and always signals RelayOutput.UploadCompleted.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using Relay.Models;
using Relay.Properties;
using Relay.Services;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace Relay.Uploader
{
    public class AsyncUploader
    {
        /// <summary>
        /// Bundles both arguments because RunWorkerAsync takes a single object.
        /// </summary>
        private class UploadArgs
        {
            public SnagitPresentation Presentation;
            public string ProfileId;
        }

        private readonly INamedPipeCommunicator _namedPipeCommunicator;
        private BackgroundWorker _worker;

        public AsyncUploader(INamedPipeCommunicator namedPipeCommunicator)
        {
            _namedPipeCommunicator = namedPipeCommunicator;
        }

        public void BeginUpload(SnagitPresentation presentation, string profileId)
        {
            var uploadArgs = new UploadArgs
            {
                Presentation = presentation,
                ProfileId = profileId,
            };

            // A new worker is created on every call; the instance keeps only the latest one.
            _worker = new BackgroundWorker();
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            _worker.RunWorkerAsync(uploadArgs);
        }

        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var args = (UploadArgs)e.Argument;

            string presentationUrl;
            SendToRelayServer(args.Presentation, args.ProfileId, out presentationUrl);

            // The URL becomes e.Result for the completion handler. Exceptions thrown in this
            // method surface as e.Error instead.
            e.Result = presentationUrl;
        }

        private void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                RelayOutput.UploadResult = new OutputResultInfo
                {
                    Result = OutputResult.Failed,
                    Message = Resources.EX_SERIOUS_ERROR,
                };

                RelayLogEvent.SendToEventLog(e.Error, EventLogEntryType.Error);
            }
            else
            {
                var presentationUrl = (string)e.Result;

                // A null or empty URL leaves UploadResult unchanged, but UploadCompleted is still
                // set below.
                if (!string.IsNullOrEmpty(presentationUrl))
                {
                    // A URL that is not absolute is still reported as success, with the offline
                    // description. It is still put on the clipboard and used for the open action.
                    string outputDescription = Uri.IsWellFormedUriString(presentationUrl, UriKind.Absolute) ?
                        Resources.PRESENTATION_STATUS :
                        Resources.OFFLINE_TOASTER_DESCRIPTION;

                    RelayOutput.UploadResult = new OutputResultInfo
                    {
                        Result = OutputResult.Succeeded,
                        ClipboardData = presentationUrl,
                        Message = outputDescription,
                        OpenOutputDestinationAction = () => Process.Start(presentationUrl),
                    };
                }
            }

            RelayOutput.UploadCompleted.Set();
        }

        private void SendToRelayServer(SnagitPresentation presentation, string profileId, out string presentationUrl)
        {
            presentationUrl = string.Empty;

            var preferencesWriter = new RelayPreferencesReaderWriter();
            var preferences = preferencesWriter.LoadRelayPreferences();
            // The user fields come from the saved preferences, so a saved RelayUser is needed
            // before an upload.
            var userInfo = new XmlUserInfo(preferences.RelayUser.AuthCode,
                preferences.RelayUser.UserDisplayName, preferences.RelayUser.Email);

            var jobXmlFactory = new JobXmlFactory();
            jobXmlFactory.CreateNewJobXml(userInfo, presentation, profileId);
            var creationDateTime = jobXmlFactory.PresentationCreationDateTime;
            var usageDataXmlFactory = new UsageDataXmlFactory();

            var uploaderConfig = new UploaderConfig();
            usageDataXmlFactory.CreateNewUsageDataXml(uploaderConfig.UploaderVersion,
                                                      Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion);

            // A true return means the service accepted the job. False takes the offline-queue
            // branch.
            if (_namedPipeCommunicator.SendUploadRequest(jobXmlFactory.GetXmlAsByteArray()))
            {
                _namedPipeCommunicator.SendUsageData(usageDataXmlFactory.GetXmlAsByteArray());
                int status = 0;
                // Polls at most 100 times (count goes from 0 to 9900 in steps of 100), sleeping
                // 100 ms each time, so about ten seconds plus call time. The loop stops when a URL
                // is returned or the status is positive. An "unknown task" reply sets the URL to
                // null and stops the loop.
                for (int count = 0; count < 10000; count += 100)
                {
                    if (_namedPipeCommunicator.SendGetPresentationUrlRequest(creationDateTime, out presentationUrl, out status) || status > 0)
                    {
                        break;
                    }

                    if (presentationUrl.ToLowerInvariant().StartsWith("unknown task"))
                    {
                        presentationUrl = null;

                        break;
                    }

                    Thread.Sleep(100);
                }

                // Status 5 shows a message box from this worker thread and returns the URL left by
                // the last poll.
                if (status == 5)
                {
                    MessageBox.Show("The ObsaDex Relay server you are trying to access only accepts media from enterprise versions of Snagit and Camtasia. Contact your ObsaDex Relay administrator for more details.");

                    return;
                }

                // Runs when no absolute URL came back, and asks the service for its login type.
                // OAuth gives null, so no success result is set; otherwise the configured
                // hyperlink endpoint is used.
                if (!Uri.IsWellFormedUriString(presentationUrl, UriKind.Absolute))
                {
                    bool? useOAuth;
                    string loginUrl;
                    _namedPipeCommunicator.SendGetLoginTypeRequest(out useOAuth, out loginUrl);
                    presentationUrl = useOAuth == true ?
                        null :
                        uploaderConfig.EndpointForHyperlink;
                }
            }
            else
            {
                // presentation failed, save job for later
                string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The ObsaDex Recorder queue folder is preferred. The Camtasia Relay folder is
                // used only when the first folder does not exist.
                string queuedPresentationDirectory = Path.Combine(commonAppData, @"ObsaDex\ObsaDex Recorder\QueuedPresentations");

                // fall back to the old directory if the user hasn't re-installed ObsaDex Recorder
                if (!Directory.Exists(queuedPresentationDirectory))
                {
                    queuedPresentationDirectory = Path.Combine(commonAppData, @"ObsaDex\Camtasia Relay\QueuedPresentations");
                }

                // The GUID in the name keeps each queued file distinct.
                string filePath = Path.Combine(queuedPresentationDirectory, @"snagit_" + Guid.NewGuid() + ".xml");

                jobXmlFactory.SaveJobXml(filePath);
            }
        }
    }
}
