/*
 * Builds RelayDestinationViewModel from saved preference and destination files, mock services, a
 * mock token loader and uploader config, and a RecordingPipe that logs SetEndpoint requests. Load
 * writes preferences with the mock user, a destination description and the given profiles to a new
 * settings folder. It then saves one mock destination, creates the view model in submit state for
 * the given file, and runs the initial load. The tests check the active view, the profiles and
 * destinations offered, and what the delete and accept commands send to the pipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObsaDex.ExtensibilityFramework.Plugins;
using Relay.MockServices;
using Relay.Models;
using Relay.Services;
using Relay.ViewModels;
using Xunit;
using State = Relay.ViewModels.RelayDestinationViewModel.RelayStateGroup;

namespace Relay.Tests.Relay
{
    [Collection(MachineState.Name)]
    public class ViewModelTests
    {
        /// <summary>
        /// Reimplements only SetEndpoint through the interface, and every other call goes to the
        /// mock base class. Each request is stored as "endpoint|team|ignoreSsl" under a lock,
        /// because accepting a destination sends it asynchronously.
        /// </summary>
        private class RecordingPipe : MockNamedPipeCommunicator, INamedPipeCommunicator
        {
            public readonly List<string> SetEndpoints = new List<string>();

            bool INamedPipeCommunicator.SendSetEndpointRequest(string endpoint, string teamId, bool ignoreSsl)
            {
                lock (SetEndpoints)
                {
                    SetEndpoints.Add(endpoint + "|" + teamId + "|" + ignoreSsl);
                }
                return true;
            }
        }

        private static readonly FileMetadata Image = new ImageMetadata("/tmp/shot.png", 10, new System.Windows.Size(64, 48), FileFormat.PNG);
        private static readonly FileMetadata Video = new VideoMetadata("/tmp/clip.mp4", TimeSpan.FromSeconds(3), 10, new System.Windows.Size(64, 48));

        private readonly RecordingPipe _pipe = new RecordingPipe();
        private readonly RelayDestinationsFileWriter _destinations = new RelayDestinationsFileWriter();

        private RelayDestinationViewModel Load(FileMetadata file, string destination, params BindableProfile[] profiles)
        {
            RelayPreferencesReaderWriter.SettingsDirectory = StubServers.NewFolder();
            var preferences = new RelayPreferencesReaderWriter();
            var saved = new RelayPreferences { RelayUser = MockRelayData.RelayUser, RelayDestination = new RelayDestination { Description = destination } };
            foreach (var profile in profiles)
            {
                saved.Profiles.Add(profile);
            }
            preferences.SaveRelayPreferences(saved);
            _destinations.Destinations = new RelayDestinations { MockRelayData.RelayDestination_3 };
            _destinations.SaveRelayDestinations();

            var viewModel = new RelayDestinationViewModel(_destinations, new MockRelayDestinationsService(), _pipe, preferences,
                new MockRelayService(), new MockRelayOAuthTokenLoader(), new MockUploaderConfig(), State.SubmitState, file, IntPtr.Zero);
            viewModel.GetDestinationsOnInitialLoad();
            return viewModel;
        }

        [Fact]
        public void TheInitialLoadOffersTheSavedChoiceWithTheProfilesForTheFilesKind()
        {
            var image = Load(Image, "Team Relay", MockRelayData.Profiles.ToArray());
            Assert.Equal(State.SubmitState, image.ActiveView);
            Assert.Equal("Team Relay", image.RelayInstance);
            // For an image only profiles 1 and 3 are offered, and the first is selected. A video
            // gets 1 and 2 instead.
            Assert.Equal(new[] { "1", "3" }, image.ProfileList.Select(p => p.ProfileId));
            Assert.Equal("1", image.SelectedProfile.ProfileId);
            Assert.Equal("Relay_Presentations", image.PresentationTitle);
            Assert.True(image.SubmitCommand.CanExecute(null));

            var endpoint = new MockUploaderConfig().Endpoint;
            // The mock uploader config's endpoint is added to the destinations and selected. It is
            // also saved to the file with FromDestinationApi false.
            Assert.Equal(new[] { "Fake Relay Server 3", "https://fake.relayserver1.example" }, image.Destinations.Select(d => d.Description));
            Assert.Equal(endpoint, image.SelectedDestination.Url);
            Assert.Contains(new RelayDestinationsFileWriter().LoadRelayDestinations(), d => d.Url == endpoint && !d.FromDestinationApi);

            Assert.Equal(new[] { "1", "2" }, Load(Video, "Team Relay", MockRelayData.Profiles.ToArray()).ProfileList.Select(p => p.ProfileId));
        }

        [Fact]
        public void WithoutAProfileForTheFilesKindTheMessageShows()
        {
            var image = Load(Image, "Team Relay", MockRelayData.Profiles[1]);
            // Profile 2 alone doesn't allow images, so the message view shows and submitting is
            // disabled. With no profiles at all, a different header and text appear.
            Assert.Equal(State.MessageState, image.ActiveView);
            Assert.Equal("Cannot upload image", image.ErrorHeader);
            Assert.False(image.SubmitCommand.CanExecute(null));

            var video = Load(Video, "Team Relay");
            Assert.Equal("No Profiles Available", video.ErrorHeader);
            Assert.Equal("You do not have access to any profiles.  Please contact your Relay administrator.", video.ErrorText);
        }

        [Fact]
        public void WithoutAChosenDestinationThePickerShowsAndARefreshStarts()
        {
            // A blank description opens the picker and starts a refresh. While the refresh runs,
            // IsBusy is true and the refresh and accept commands are disabled.
            var viewModel = Load(Image, " ", MockRelayData.Profiles.ToArray());
            Assert.Equal(State.ChangeDestinationState, viewModel.ActiveView);
            Assert.True(viewModel.IsBusy);
            Assert.False(viewModel.RefreshDestinationsCommand.CanExecute(null));
            Assert.False(viewModel.AcceptDestinationCommand.CanExecute(null));
        }

        [Fact]
        public void DeletingTheUploadersDestinationResetsTheUploader()
        {
            var viewModel = Load(Image, "Team Relay", MockRelayData.Profiles.ToArray());
            viewModel.DeleteDestinationCommand.Execute(null);
            // Deleting the uploader's own destination sends one request with an empty endpoint and
            // removes it from the file, leaving only the saved mock destination.
            Assert.Equal(new[] { "|00000000-0000-0000-0000-000000000000|False" }, _pipe.SetEndpoints);
            Assert.Equal("Fake Relay Server 3", Assert.Single(new RelayDestinationsFileWriter().LoadRelayDestinations()).Description);

            viewModel.SelectedDestination = viewModel.Destinations.Single();
            // Deleting a destination the uploader isn't using sends nothing more and empties the
            // file. With nothing selected, the command can't run.
            viewModel.DeleteDestinationCommand.Execute(null);
            Assert.Single(_pipe.SetEndpoints);
            Assert.Empty(new RelayDestinationsFileWriter().LoadRelayDestinations());
            viewModel.SelectedDestination = null;
            Assert.False(viewModel.DeleteDestinationCommand.CanExecute(null));
        }

        [Fact]
        public void AcceptingADestinationPointsTheUploaderAtIt()
        {
            var viewModel = Load(Image, "Team Relay", MockRelayData.Profiles.ToArray());
            viewModel.SelectedDestination = viewModel.Destinations.First();
            Assert.True(viewModel.AcceptDestinationCommand.CanExecute(null));
            viewModel.AcceptDestinationCommand.Execute(null);

            // Accept sends its request asynchronously, so the test waits up to 5 seconds for it to
            // appear.
            Assert.True(SpinWait.SpinUntil(() => { lock (_pipe.SetEndpoints) { return _pipe.SetEndpoints.Count > 0; } }, 5000));
            Assert.Equal("https://fake.relayserver3.example/relay/rest.ashx|12345678-abcd-abcd-abcd-1234567890abcedf|False", _pipe.SetEndpoints.Single());
        }
    }
}
