/*
 * Sends one image or video to Relay. OutputAsync shows the Submit dialog over the host window; once
 * the dialog has handed the job to AsyncUploader, it waits for UploadCompleted off the calling
 * thread, where AsyncUploader's completion is posted, and returns the UploadResult that
 * AsyncUploader leaves, fresh for each upload. An uploader that is not the proper one gets the
 * update dialog instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;
using Relay.Properties;
using Relay.Services;
using Relay.UI;
using Relay.ViewModels;

namespace Relay
{
    public class RelayOutput : ObsaDexOutput
    {
        /// <summary>
        /// Set by AsyncUploader when an upload ends.
        /// </summary>
        public static OutputResultInfo UploadResult;

        public static readonly AutoResetEvent UploadCompleted = new AutoResetEvent(false);

        public RelayOutput(ObsaDexPlugin plugin, IAppContextProvider appContextProvider, string moduleId)
            : base(plugin, appContextProvider, moduleId)
        {
        }

        public override bool CanCancel => false;
        public override bool CanReportProgress => false;
        public override bool CanShowOptions => false;
        public override bool CanOutputMultiple => false;
        public override bool HasMenu => false;
        public override OutputThreadingMode ThreadingMode => OutputThreadingMode.OutputUsingAsyncAwait;

        public override IEnumerable<FileFormat> SupportedFileFormats =>
            Enum.GetValues(typeof(FileFormat)).Cast<FileFormat>().Where(f => f.IsOfType(FileFormatType.Image) || f.IsOfType(FileFormatType.Video));

        protected override async Task<IEnumerable<OutputResultInfo>> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            RelayPreferencesReaderWriter.SettingsDirectory = SettingsDirectory;
            var parentHwnd = PluginContext.GetParentWindowHwnd();
            IUploaderConfig uploaderConfig = new UploaderConfig();

            if (!uploaderConfig.IsProperUploaderInstalled())
            {
                var updateDialog = new UpdateRelayDialog();
                Extensions.CenterWindowInNonWPFParent(parentHwnd, updateDialog);
                updateDialog.ShowDialog();
                return FailedResult(Resources.STATUS_WRONG_UPLOADER);
            }

            var viewModel = new RelayDestinationViewModel(new RelayDestinationsFileWriter(), new RelayDestinationsService(),
                new NamedPipeCommunicator(uploaderConfig), new RelayPreferencesReaderWriter(),
                new RelayService(new RelayRestClient()), new RelayOAuthTokenLoader(), uploaderConfig,
                RelayDestinationViewModel.RelayStateGroup.SubmitState, files.First(), parentHwnd);
            var submit = new Submit(viewModel);
            Extensions.CenterWindowInNonWPFParent(parentHwnd, submit);

            UploadResult = new OutputResultInfo();
            if (submit.ShowDialog() == true)
            {
                await Task.Run(() => UploadCompleted.WaitOne());
                return new List<OutputResultInfo> { UploadResult };
            }

            return CancelledResult;
        }
    }
}
