/*
 * Runs in the machine-state collection and checks the files the plug-in keeps on disk: the
 * signed-in identity from a current-user protected token file, the preferences XML in a settings
 * folder set per test, and the shared destinations file. It also checks how destinations merge by
 * URL. Each test first resets its file, either by deleting it or by pointing at a new folder, so
 * files left by earlier runs don't decide the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Relay.MockServices;
using Relay.Models;
using Relay.Services;
using Xunit;

namespace Relay.Tests.Relay
{
    [Collection(MachineState.Name)]
    public class SettingsFilesTests
    {
        private static readonly string TokenFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObsaDex", "Snagit", "{C1B6459E-3DAB-4E81-94DC-69729ADD3CC6}");

        private static void WriteIdentity(string xml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
            // The XML is stored as UTF-8 encrypted for the current user with no extra entropy. The
            // loader reads this form back in the test below.
            File.WriteAllBytes(TokenFile, ProtectedData.Protect(Encoding.UTF8.GetBytes(xml), null, DataProtectionScope.CurrentUser));
        }

        [Fact]
        public void TheSignedInIdentityComesFromTheHostsProtectedFileOnce()
        {
            File.Delete(TokenFile);
            // When there is no file, the loader yields null instead of throwing.
            Assert.Null(new RelayOAuthTokenLoader().ObsaDexIdentityUser);

            WriteIdentity("<IdentityInformation><Token>token-ann</Token><DisplayName>Ann Example</DisplayName><Email>ann@example.com</Email></IdentityInformation>");
            var loader = new RelayOAuthTokenLoader();
            var user = loader.ObsaDexIdentityUser;
            Assert.Equal("token-ann", user.Token);
            Assert.Equal("Ann Example", user.DisplayName);
            // Reading consumes the file: it is deleted once read. A second read on the same loader
            // returns the same object.
            Assert.False(File.Exists(TokenFile));
            Assert.Same(user, loader.ObsaDexIdentityUser);

            File.WriteAllBytes(TokenFile, new byte[] { 1, 2, 3 });
            // Bytes that are not valid protected data raise a CryptographicException, and the file
            // is still removed.
            Assert.ThrowsAny<CryptographicException>(() => new RelayOAuthTokenLoader().ObsaDexIdentityUser);
            Assert.False(File.Exists(TokenFile));
        }

        [Fact]
        public void PreferencesStartAsDefaultsAndAreReadBackAsSaved()
        {
            // A new folder means the first load finds no saved file and yields defaults: not
            // authenticated and an empty destination URL.
            RelayPreferencesReaderWriter.SettingsDirectory = StubServers.NewFolder();
            var preferences = new RelayPreferencesReaderWriter();
            var defaults = preferences.LoadRelayPreferences();
            Assert.False(defaults.IsAuthenticated());
            Assert.Equal(string.Empty, defaults.RelayDestination.Url);

            preferences.SaveRelayPreferences(MockRelayData.RelayPreferences);
            var loaded = preferences.LoadRelayPreferences();
            Assert.True(loaded.IsAuthenticated());
            Assert.Equal("Joe Snagit (j.snagit@mail.example)", loaded.RelayUser.Account);
            Assert.Equal("https://fake.relayserver1.example/relay/rest.ashx", loaded.RelayDestination.Url);
            // Profiles come back in their saved order. The third one allows images but not videos.
            Assert.Equal(new[] { "1", "2", "3" }, loaded.Profiles.Select(p => p.ProfileId));
            Assert.True(loaded.Profiles[2].SupportsImageUploads && !loaded.Profiles[2].SupportsVideoUploads);

            // A truncated XML file makes loading return null instead of throwing.
            File.WriteAllText(Path.Combine(RelayPreferencesReaderWriter.SettingsDirectory, "RelayOutputSettings.xml"), "<broken");
            Assert.Null(preferences.LoadRelayPreferences());
            Assert.False(preferences.LoadRelayPreferences().IsAuthenticated());
        }

        [Fact]
        public void DestinationsAreSavedAndLoadedSortedAndAnUnreadableFileIsReplaced()
        {
            var writer = new RelayDestinationsFileWriter();
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObsaDex", "Uploader", "RelayDestinations.xml");
            File.Delete(path);
            // A missing destinations file loads as empty and is created again.
            Assert.Empty(writer.LoadRelayDestinations());
            Assert.True(File.Exists(path));

            writer.Destinations = new RelayDestinations { MockRelayData.RelayDestination_3, MockRelayData.RelayDestination_1, new RelayDestination { Url = " HTTPS://B.example/relay/rest.ashx " } };
            writer.SaveRelayDestinations();
            var loaded = new RelayDestinationsFileWriter().LoadRelayDestinations();
            Assert.Equal(new[] { "Fake Relay Server 1", "Fake Relay Server 3", "https://b.example" }, loaded.Select(d => d.Description));

            File.WriteAllText(path, "not xml");
            // Contents that can't be read load as empty, and the file is rewritten as XML
            // containing a RelayDestination element.
            Assert.Empty(new RelayDestinationsFileWriter().LoadRelayDestinations());
            Assert.Contains("RelayDestination", File.ReadAllText(path));
        }

        [Fact]
        public void DestinationsMergeByTheirNormalizedUrl()
        {
            var destinations = new RelayDestinations();
            var named = new RelayDestination { Description = "Team", Url = "https://a.example/relay/rest.ashx", TeamId = "t1" };
            // AddUnique stores its own copy, so renaming named afterwards leaves the stored
            // Description as "Team".
            destinations.AddUnique(named, false);
            named.Description = "Changed later";
            Assert.Equal("Team", destinations[0].Description);

            var kept = destinations[0];
            destinations.AddUnique(new RelayDestination { Url = "HTTPS://A.example", TeamId = "t2", IgnoreSsl = true }, true);
            Assert.Same(kept, Assert.Single(destinations));
            Assert.Equal("Team", kept.Description);
            Assert.Equal(new object[] { "https://a.example", "t2", true, true }, new object[] { kept.Url, kept.TeamId, kept.IgnoreSsl, kept.FromDestinationApi });

            // A non-empty Description on a matching URL replaces the stored one.
            destinations.AddUnique(new RelayDestination { Description = "Renamed", Url = "https://a.example/relay/rest.ashx" }, false);
            Assert.Equal("Renamed", kept.Description);

            // The mock collection brings two new entries, for 3 in all.
            destinations.AddUnique(MockRelayData.RelayDestinations_1_2, true);
            Assert.Equal(3, destinations.Count);
            // Deleting null changes nothing. Deleting kept leaves 2.
            destinations.Delete(null);
            destinations.Delete(kept);
            Assert.Equal(2, destinations.Count);
        }
    }
}
