/*
 * Drives the destination-and-submit dialog. It reads saved preferences and destinations, lets the
 * user pick, refresh, accept or delete an upload destination, and submits the captured file. The
 * view moves between three states through ActiveView. DialogResult reports the outcome: true after
 * a submit, false when a refresh or accept fails or no destinations remain. Server calls run on
 * worker tasks whose continuations are scheduled on the synchronization context current when they
 * start, so RefreshData and AcceptDestination must be called from the UI thread. After
 * construction, GetDestinationsOnInitialLoad is the entry point; AcceptDestination saves
 * preferences and reloads through LoadData, and SubmitPresentation hands the job to AsyncUploader.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Relay.Models;
using Relay.Properties;
using Relay.Services;
using Relay.Uploader;
using Relay.UI;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace Relay.ViewModels
{
    public class RelayDestinationViewModel : ViewModelBase
    {
        /// <summary>
        /// Selects which panel the view shows: the submit form, the destination picker, or a
        /// message built from ErrorHeader and ErrorText.
        /// </summary>
        public enum RelayStateGroup
        {
            SubmitState,
            ChangeDestinationState,
            MessageState
        }

        private readonly IRelayDestinationsFileWriter _relayDestinationsFileWriter;
        private readonly IRelayDestinationsService _relayDestinationsService;
        private readonly INamedPipeCommunicator _namedPipeCommunicator;
        private readonly IRelayPreferencesReaderWriter _relayPreferencesReaderWriter;
        private readonly IRelayOAuthTokenLoader _relayOAuthTokenLoader;
        private readonly IRelayService _relayService;
        private readonly IUploaderConfig _uploaderConfig;

        /// <summary>
        /// The captured file being submitted. Its format decides between image and video profiles,
        /// error texts and presentation factories.
        /// </summary>
        private readonly FileMetadata _file;
        /// <summary>
        /// Native owner window, used to centre the ConfigureUploader window that opens when no
        /// destinations exist.
        /// </summary>
        private readonly IntPtr _parentHwnd;

        /// <summary>
        /// The signed-in identity. While it is null, refresh is disabled and AcceptDestination
        /// stores preferences without a user. LoadData assigns it from the token loader only while
        /// it is still null.
        /// </summary>
        private ObsaDexIdentityUser _obsaDexIdentityUser;
        /// <summary>
        /// Starts as an empty list so SubmitCanExecute can read Count before LoadData has run.
        /// </summary>
        private RelayProfiles _profileList = new RelayProfiles();
        private bool _isBusy;
        private bool? _dialogResult;
        private RelayStateGroup _activeView;
        private string _relayInstance;
        private RelayUser _relayUser;
        private string _presentationTitle;
        private string _presentationDescription;
        private string _errorHeader;
        private string _errorText;
        private BindableProfile _selectedProfile;
        private ICommand _submitCommand;
        private RelayDestinations _destinations = new RelayDestinations();
        private ICommand _refreshDestinationsCommand;
        private RelayDestination _selectedDestination;
        private ICommand _changeDestinationCommand;
        private ICommand _acceptDestinationCommand;
        private ICommand _deleteDestinationCommand;

        public RelayDestinationViewModel(IRelayDestinationsFileWriter relayDestinationsFileWriter,
                                          IRelayDestinationsService relayDestinationService,
                                          INamedPipeCommunicator namedPipeCommunicator,
                                          IRelayPreferencesReaderWriter relayPreferencesReaderWriter,
                                          IRelayService relayService, IRelayOAuthTokenLoader relayOAuthTokenLoader,
                                          IUploaderConfig uploaderConfig, RelayStateGroup initialView,
                                          FileMetadata file, IntPtr parentHwnd)
        {
            _relayDestinationsFileWriter = relayDestinationsFileWriter;
            _relayDestinationsService = relayDestinationService;
            _namedPipeCommunicator = namedPipeCommunicator;
            _relayPreferencesReaderWriter = relayPreferencesReaderWriter;
            _relayService = relayService;
            _relayOAuthTokenLoader = relayOAuthTokenLoader;
            _uploaderConfig = uploaderConfig;
            _file = file;
            _parentHwnd = parentHwnd;
            // Set through the property so the view is notified. GetDestinationsOnInitialLoad may
            // switch it afterwards.
            ActiveView = initialView;
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    RaisePropertyChanged("IsBusy");
                }
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }

        public RelayStateGroup ActiveView
        {
            get { return _activeView; }
            set
            {
                if (_activeView != value)
                {
                    _activeView = value;
                    RaisePropertyChanged("ActiveView");
                }
            }
        }

        public string RelayInstance
        {
            get { return _relayInstance; }
            set
            {
                _relayInstance = value;
                RaisePropertyChanged("RelayInstance");
            }
        }

        public RelayUser RelayUser
        {
            get { return _relayUser; }
            set
            {
                _relayUser = value;
                RaisePropertyChanged("RelayUser");
            }
        }

        public string PresentationTitle
        {
            get { return _presentationTitle; }
            set
            {
                _presentationTitle = value;
                RaisePropertyChanged("PresentationTitle");
            }
        }

        public string PresentationDescription
        {
            get { return _presentationDescription; }
            set
            {
                _presentationDescription = value;
                RaisePropertyChanged("PresentationDescription");
            }
        }

        public RelayProfiles ProfileList
        {
            get { return _profileList; }
            set
            {
                _profileList = value;
                RaisePropertyChanged("ProfileList");
            }
        }

        public string ErrorHeader
        {
            get { return _errorHeader; }
            set
            {
                _errorHeader = value;
                RaisePropertyChanged("ErrorHeader");
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        public BindableProfile SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                _selectedProfile = value;
                RaisePropertyChanged("SelectedProfile");
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                // Created on first access and cached, so the view always binds to the same command
                // instance.
                return _submitCommand ?? (_submitCommand = new RelayCommand(x => SubmitPresentation(),
                                                                  y => SubmitCanExecute()));
            }
        }

        public RelayDestinations Destinations
        {
            get { return _destinations; }
            set
            {
                _destinations = value;
                RaisePropertyChanged("Destinations");
            }
        }

        public ICommand RefreshDestinationsCommand
        {
            get
            {
                return _refreshDestinationsCommand ?? (_refreshDestinationsCommand =
                    new RelayCommand(x => RefreshData(), y => RefreshDataCanExecute()));
            }
        }

        public RelayDestination SelectedDestination
        {
            get { return _selectedDestination; }
            set
            {
                _selectedDestination = value;
                RaisePropertyChanged("SelectedDestination");
            }
        }

        public ICommand ChangeDestinationCommand
        {
            get
            {
                return _changeDestinationCommand ?? (_changeDestinationCommand = new RelayCommand(
                    x => { ActiveView = RelayStateGroup.ChangeDestinationState; }, null));
            }
        }

        private bool AcceptDestinationCanExecute()
        {
            // Accept needs a chosen destination and no request in flight, because
            // AcceptDestination reads SelectedDestination on a worker task.
            return SelectedDestination != null && !IsBusy;
        }

        public ICommand AcceptDestinationCommand
        {
            get
            {
                return _acceptDestinationCommand ?? (_acceptDestinationCommand =
                    new RelayCommand(x => AcceptDestination(), y => AcceptDestinationCanExecute()));
            }
        }

        public ICommand DeleteDestinationCommand
        {
            get
            {
                return _deleteDestinationCommand ?? (_deleteDestinationCommand =
                    new RelayCommand(x => DeleteDestination(), y => DeleteDestinationCanExecute()));
            }
        }

        private bool IsImage
        {
            get
            {
                // Image files get image-capable profiles and image error texts; every other format
                // takes the video branch in LoadData and ShowNoProfilesMessage.
                return _file.Format.IsOfType(FileFormatType.Image);
            }
        }

        public void GetDestinationsOnInitialLoad()
        {
            // When the uploader already has a configured endpoint, that endpoint is recorded as a
            // non-API destination, so it is listed even before any refresh.
            if (_uploaderConfig.IsUploaderConfigured())
            {
                var uploaderConfigDestination = new RelayDestination
                {
                    FromDestinationApi = false,
                    TeamId = _uploaderConfig.TeamId,
                    Url = _uploaderConfig.Endpoint,
                    IgnoreSsl = _uploaderConfig.IgnoreSsl
                };

                // AddUnique is used so that repeating this on every load does not add the same
                // destination twice.
                _relayDestinationsFileWriter.LoadRelayDestinations().AddUnique(uploaderConfigDestination, false);
                _relayDestinationsFileWriter.SaveRelayDestinations();
            }

            // Must run before the checks below, which read the RelayInstance and ProfileList it
            // fills.
            LoadData();

            // A blank saved destination description means nothing has been chosen yet, so the
            // picker is shown. A saved destination with no profile for this file type shows the
            // message panel instead.
            if (string.IsNullOrWhiteSpace(RelayInstance))
            {
                ActiveView = RelayStateGroup.ChangeDestinationState;
            }
            else if (ProfileList.Count == 0)
            {
                ShowNoProfilesMessage();
            }

            // Tests ActiveView rather than the branch above, so a picker requested through the
            // constructor's initialView also triggers a refresh. Example: initialView
            // ChangeDestinationState with a saved instance still refreshes.
            if (ActiveView == RelayStateGroup.ChangeDestinationState)
            {
                RefreshData();
            }
        }

        private void LoadData()
        {
            var relayPreferences = _relayPreferencesReaderWriter.LoadRelayPreferences();

            RelayInstance = relayPreferences.RelayDestination.Description;
            RelayUser = relayPreferences.RelayUser;

            ProfileList = new RelayProfiles();

            // Keeps only the profiles that accept this file's kind of upload, so the profile list
            // differs between image and video submits.
            if (IsImage)
            {
                foreach (var profile in relayPreferences.Profiles.Where(p => p.SupportsImageUploads))
                {
                    ProfileList.Add(profile);
                }
            }
            else
            {
                foreach (var profile in relayPreferences.Profiles.Where(p => p.SupportsVideoUploads))
                {
                    ProfileList.Add(profile);
                }
            }

            if (ProfileList.Count > 0)
            {
                // Defaults to the first profile so Submit is enabled. When nothing matches,
                // SelectedProfile keeps its previous value.
                SelectedProfile = ProfileList.First();
            }

            // The default title is the resource format filled with the current local short date
            // and short time.
            PresentationTitle = string.Format(Resources.SNAGIT_PRESENTATION, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            PresentationDescription = string.Empty;

            Destinations = _relayDestinationsFileWriter.LoadRelayDestinations();

            if (Destinations.Count > 0)
            {
                // Preselects the destination whose Url exactly equals the uploader endpoint. If
                // none matches, SelectedDestination becomes null and Accept is disabled.
                SelectedDestination = Destinations.FirstOrDefault(d => d.Url == _uploaderConfig.Endpoint);
            }

            if (_obsaDexIdentityUser == null)
            {
                _obsaDexIdentityUser = _relayOAuthTokenLoader.ObsaDexIdentityUser;
            }
        }

        private void RefreshData()
        {
            if (_obsaDexIdentityUser != null)
            {
                // Set before the task starts so both RefreshDataCanExecute and
                // AcceptDestinationCanExecute block repeat clicks while the request runs.
                IsBusy = true;

                // Fetches the server destinations on a thread-pool task. The continuation runs on
                // the caller's synchronization context, so it can set bound properties.
                Task.Factory.StartNew(() => _relayDestinationsService.GetDestinations(_obsaDexIdentityUser.Token))
                    .ContinueWith(task =>
                    {
                        // Any failure of the fetch is reported as an expired session and ends the
                        // dialog with false.
                        if (task.IsFaulted)
                        {
                            DialogResult = false;
                            MessageBox.Show(Resources.SESSION_EXPIRED,
                                Resources.ERROR_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);

                        }
                        else if (!task.IsCanceled)
                        {
                            // Reloads the saved list, merges the server results into it, and saves
                            // the merged list through the writer.
                            Destinations = _relayDestinationsFileWriter.LoadRelayDestinations();
                            Destinations.AddUnique(task.Result, true);
                            _relayDestinationsFileWriter.SaveRelayDestinations();

                            // A list that is still empty after the merge leaves nowhere to upload.
                            // The dialog ends with false and the uploader configuration window
                            // opens modally over the host window.
                            if (Destinations.Count == 0)
                            {
                                DialogResult = false;
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    var destinationWindow = new ConfigureUploader();
                                    Extensions.CenterWindowInNonWPFParent(_parentHwnd, destinationWindow);
                                    destinationWindow.ShowDialog();
                                });
                            }
                        }

                        // Cleared after both the failure path and the success path.
                        IsBusy = false;
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public bool RefreshDataCanExecute()
        {
            return _obsaDexIdentityUser != null && !IsBusy;
        }

        public bool AcceptDestination()
        {
            IsBusy = true;

            Task.Factory.StartNew(() =>
            {
                // The new preferences start from the chosen destination. The user and profiles are
                // added later.
                var preferences = new RelayPreferences { RelayDestination = SelectedDestination };
                // The order matters: the uploader service is told over the pipe to switch endpoint
                // first, then the relay service changes destination, then the identity is
                // converted to a relay user.
                _namedPipeCommunicator.SendSetEndpointRequest(SelectedDestination.Url, SelectedDestination.TeamId, SelectedDestination.IgnoreSsl);

                _relayService.ChangeDestination();

                if (_obsaDexIdentityUser != null)
                {
                    preferences.RelayUser = _relayService.ConvertObsaDexIdentityUserToRelayUser(_obsaDexIdentityUser);
                }

                return preferences;
            }).ContinueWith(task =>
            {
                // A failure anywhere in the worker steps is reported as an expired session and
                // ends the dialog with false.
                if (task.IsFaulted)
                {
                    DialogResult = false;
                    MessageBox.Show(Resources.SESSION_EXPIRED,
                        Resources.ERROR_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (!task.IsCanceled)
                {
                    var relayPreferences = task.Result;

                    // Preferences that are not authenticated end the continuation here without
                    // saving anything.
                    if (!relayPreferences.IsAuthenticated())
                    {
                        IsBusy = false;
                        return false;
                    }

                    try
                    {
                        ProfileList = _relayService.GetProfilesForUser(relayPreferences.RelayUser.AuthCode);

                        if (ProfileList.Count > 0)
                        {
                            SelectedProfile = ProfileList.First();
                        }

                        // Profiles are stored in the preferences before saving, because LoadData
                        // rebuilds ProfileList from the saved preferences, filtered by file type.
                        relayPreferences.Profiles = ProfileList;

                        _relayPreferencesReaderWriter.SaveRelayPreferences(relayPreferences);
                        LoadData();

                        // This check uses the filtered list rebuilt by LoadData. So a user who has
                        // only video profiles and is submitting an image lands on the message
                        // panel.
                        if (ProfileList.Count == 0)
                        {
                            ShowNoProfilesMessage();
                        }
                        else
                        {
                            ActiveView = RelayStateGroup.SubmitState;
                        }
                    }
                    catch (WebException e)
                    {
                        // Web errors are logged and shown to the user; other exception types are
                        // not caught here.
                        RelayLogEvent.SendToEventLog(e, EventLogEntryType.Error);
                        Utils.DisplayWebExceptionErrorMessage(e);
                        IsBusy = false;
                        return false;
                    }
                }

                IsBusy = false;
                return true;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Returns true as soon as the work is started; the outcome is applied later by the
            // continuation.
            return true;
        }

        private void ShowNoProfilesMessage()
        {
            ActiveView = RelayStateGroup.MessageState;
            // Images get a dedicated cannot-upload-image text; videos get the general no-profiles
            // text.
            ErrorHeader = IsImage ? Resources.ERROR_CANNOT_UPLOAD_IMAGE_HEADER : Resources.ERROR_NOPROFILES_HEADER;
            ErrorText = IsImage ? Resources.ERROR_CANNOT_UPLOAD_IMAGE_BODY : Resources.ERROR_NOPROFILES_BODY ;
        }

        public bool DeleteDestination()
        {
            // Compares the Url with the uploader endpoint, ignoring case. When the deleted entry
            // is the one the uploader service uses, a set-endpoint request is sent before removal.
            // This relies on DeleteDestinationCanExecute having ensured a selection.
            if(SelectedDestination.Url.Equals(_uploaderConfig.Endpoint, StringComparison.CurrentCultureIgnoreCase))
            {
                _namedPipeCommunicator.SendSetEndpointRequest(string.Empty, "00000000-0000-0000-0000-000000000000", false);
            }

            Destinations.Delete(SelectedDestination);
            _relayDestinationsFileWriter.SaveRelayDestinations();

            return true;
        }

        public bool DeleteDestinationCanExecute()
        {
            // The is test is false for null, so delete is enabled only while a destination is
            // selected.
            return SelectedDestination is RelayDestination;
        }

        private void SubmitPresentation()
        {
            try
            {
                SnagitPresentation presentation = null;

                // Video is checked before image. A file that is neither leaves presentation null,
                // and that null is passed on to BeginUpload.
                if (_file.Format.IsOfType(FileFormatType.Video))
                {
                    presentation = SnagitPresentation.CreateSnagitVideoPresentation(PresentationTitle, PresentationDescription, (VideoMetadata)_file);
                }
                else if (_file.Format.IsOfType(FileFormatType.Image))
                {
                    presentation = SnagitPresentation.CreateSnagitImagePresentation(PresentationTitle, PresentationDescription, (ImageMetadata)_file);
                }

                // The upload runs on a background worker, so DialogResult becomes true once the
                // worker starts, not when the upload finishes.
                var asyncUploader = new AsyncUploader(_namedPipeCommunicator);
                asyncUploader.BeginUpload(presentation, SelectedProfile.ProfileId);
                DialogResult = true;
            }
            catch (Exception exception)
            {
                // Any failure while building or starting the job, such as a cast of _file that
                // does not match its format, is logged and shown; DialogResult is left unchanged.
                RelayLogEvent.SendToEventLog(exception, EventLogEntryType.Error);
                MessageBox.Show(Resources.EX_SERIOUS_ERROR);
            }
        }

        public bool SubmitCanExecute()
        {
            // Enabled when exactly one profile exists or a profile is selected. With two profiles
            // and no selection, Submit is disabled.
            return ProfileList.Count == 1 || SelectedProfile != null;
        }
    }
}
