/*
 * Each test starts a stub cloud server and a stub uploader service that forwards to the cloud's
 * /relay/rest.ashx endpoint, and both are disposed afterwards. xUnit creates a new instance per
 * test, so every test gets fresh stubs. Requests go through a NamedPipeCommunicator built from a
 * new UploaderConfig each time. One test swaps the service for a PipeServer with scripted replies
 * to check how each reply form is parsed. Others call the REST-backed RelayService directly
 * against the stub cloud.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ObsaDex.ExtensibilityFramework.Plugins;
using Relay.Models;
using Relay.Services;
using Relay.Uploader;
using Stubs.CloudServer;
using Stubs.UploaderService;
using Xunit;

namespace Relay.Tests.Relay
{
    /// <summary>Jobs that go through the uploader service's pipe, and the Relay server behind it.</summary>
    [Collection(MachineState.Name)]
    public class UploaderServiceTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so the cloud's BaseUrl is ready when the
        /// uploader is created.
        /// </summary>
        private readonly CloudServer _cloud = StubServers.StartCloud();
        private readonly UploaderService _uploader;

        public UploaderServiceTests()
        {
            _uploader = new UploaderService(_cloud.BaseUrl + "/relay/rest.ashx", null);
            _uploader.Start();
        }

        public void Dispose()
        {
            // The uploader is disposed first, then the cloud it calls.
            _uploader.Dispose();
            _cloud.Dispose();
        }

        private static NamedPipeCommunicator Pipe() => new NamedPipeCommunicator(new UploaderConfig());

        [Fact]
        public void AJobSentOverThePipeGivesItsPresentationUrl()
        {
            var capture = Path.Combine(RelayConfiguration.GetLocalAppPath(), "shot.png");
            File.WriteAllText(capture, "pixels");
            var job = new JobXmlFactory();
            job.CreateNewJobXml(new XmlUserInfo("auth-ann", "Ann Example", "ann@example.com"),
                SnagitPresentation.CreateSnagitImagePresentation("Shot", "", new ImageMetadata(capture, 6, new System.Windows.Size(4, 3), FileFormat.PNG)), "11");
            var usage = new UsageDataXmlFactory();
            usage.CreateNewUsageDataXml(new UploaderConfig().UploaderVersion, "1.0");

            // Before the upload, the creation time names no task. The call fails, the out text
            // reads "unknown task" ignoring case, and status is 0.
            Assert.False(Pipe().SendGetPresentationUrlRequest(job.PresentationCreationDateTime, out var unknown, out var status));
            Assert.Equal("unknown task", unknown.ToLowerInvariant());
            Assert.Equal(0, status);

            // The requests go in this order: upload, usage data, then the URL lookup. The lookup
            // keyed by the same creation time now succeeds with a presentation URL on the stub
            // cloud.
            Assert.True(Pipe().SendUploadRequest(job.GetXmlAsByteArray()));
            Assert.True(Pipe().SendUsageData(usage.GetXmlAsByteArray()));
            Assert.True(Pipe().SendGetPresentationUrlRequest(job.PresentationCreationDateTime, out var url, out status));
            Assert.StartsWith(_cloud.BaseUrl + "/relay/presentation/", url);

            // Once the usage file or the recordings folder is removed, the matching request
            // returns false instead of throwing.
            File.Delete(Path.Combine(RelayConfiguration.GetLocalAppPath(), "SubmittedLogSnagit.xml"));
            Assert.False(Pipe().SendUsageData(new PipeRequest("UsageData", Path.Combine(RelayConfiguration.GetLocalAppPath(), "SubmittedLogSnagit.xml")).GetBuffer()));
            Directory.Delete(RelayConfiguration.GetLocalAppRecordingsPath(), true);
            Assert.False(Pipe().SendUploadRequest(job.GetXmlAsByteArray()));
        }

        [Fact]
        public void TheEndpointTeamAndSslSettingReachTheUploadersConfig()
        {
            // Setting the endpoint through the pipe stores the endpoint, team and SSL flag where a
            // new UploaderConfig reads them.
            Assert.True(Pipe().SendSetEndpointRequest("https://other.example/relay/rest.ashx", "team-7", true));
            var config = new UploaderConfig();
            Assert.Equal("https://other.example/relay/rest.ashx", config.Endpoint);
            Assert.Equal("team-7", config.TeamId);
            Assert.True(config.IgnoreSsl);

            Assert.True(Pipe().SendGetLoginTypeRequest(out var useObsaDexLogin, out var loginPage));
            Assert.False(useObsaDexLogin);
            Assert.Equal(_cloud.BaseUrl + "/relay/login.aspx", loginPage);

            // After the service is disposed, pipe requests return false.
            _uploader.Dispose();
            Assert.False(Pipe().SendSetEndpointRequest("https://third.example/relay/rest.ashx", "t", false));
            Assert.False(Pipe().SendUploadRequest(new PipeRequest("Upload", "<job/>").GetBuffer()));
        }

        [Fact]
        public void TheServicesRepliesAreReadInEachForm()
        {
            // The stub service is stopped so the scripted PipeServer answers instead. Its handler
            // returns FAILED for SetEndpoint and the current value of reply otherwise. Because
            // reply is captured, each reassignment changes the next answer.
            _uploader.Dispose();
            var reply = "<rsp><useObsaDexLogin>true</useObsaDexLogin><ObsaDexLoginUrl>https://sso.example/login</ObsaDexLoginUrl></rsp>";
            using (var server = new PipeServer((method, payload) => method == "SetEndpoint" ? "FAILED" : reply))
            {
                server.Start();
                Assert.True(Pipe().SendGetLoginTypeRequest(out var useObsaDexLogin, out var loginPage));
                Assert.True(useObsaDexLogin);
                Assert.Equal("https://sso.example/login", loginPage);

                // Enabled set to false reports failure. Truncated XML also fails and leaves the
                // login flag null.
                reply = "<ObsaDexLogin><Enabled>false</Enabled></ObsaDexLogin>";
                Assert.False(Pipe().SendGetLoginTypeRequest(out useObsaDexLogin, out loginPage));
                reply = "<ObsaDexLogin><Enabled>";
                Assert.False(Pipe().SendGetLoginTypeRequest(out useObsaDexLogin, out loginPage));
                Assert.Null(useObsaDexLogin);

                // "ErrorCode=5;Busy" yields failure with status 5.
                reply = "ErrorCode=5;Busy";
                Assert.False(Pipe().SendGetPresentationUrlRequest("now", out _, out var status));
                Assert.Equal(5, status);
                // SetEndpoint always gets "FAILED" here, so changing reply to "SUCCESS" doesn't
                // change the result.
                reply = "SUCCESS";
                Assert.False(Pipe().SendSetEndpointRequest("https://third.example/relay/rest.ashx", "t", false));
            }
        }

        [Fact]
        public void TheRelayServerSignsUsInAndListsOurProfiles()
        {
            var relay = new RelayService(new RelayRestClient());

            Assert.True(relay.Authenticate("ann@example.com", "ann-pass", out var user));
            // A password login leaves UserName empty.
            Assert.Equal(new[] { "auth-ann", "ann@example.com", "Ann Example", "" }, new[] { user.AuthCode, user.Email, user.UserDisplayName, user.UserName });
            Assert.False(relay.Authenticate("ann@example.com", "wrong", out var nobody));
            // A failed login still yields a user, with an empty AuthCode.
            Assert.Equal(string.Empty, nobody.AuthCode);

            // The email is trimmed and becomes UserName. A token with no email yields an
            // unauthenticated user.
            var converted = relay.ConvertObsaDexIdentityUserToRelayUser(new ObsaDexIdentityUser { Token = "token-bob", Email = " bob@example.com ", DisplayName = "Bob" });
            Assert.True(converted.IsAuthenticated());
            Assert.Equal("auth-bob", converted.AuthCode);
            Assert.Equal("bob@example.com", converted.UserName);
            Assert.False(relay.ConvertObsaDexIdentityUserToRelayUser(new ObsaDexIdentityUser { Token = "token-eve" }).IsAuthenticated());

            var profiles = relay.GetProfilesForUser("auth-ann");
            Assert.Equal(new[] { "Screen and images", "Lectures" }, profiles.Select(p => p.Title));
            Assert.True(profiles[0].SupportsImageUploads && profiles[0].SupportsVideoUploads);
            Assert.False(profiles[1].SupportsImageUploads);

            Assert.Equal(LoginTypes.ObsaDexLogin, relay.GetLoginType(out var loginUrl));
            Assert.Equal(_cloud.BaseUrl + "/relay/login.aspx", loginUrl);
            // Turning off the stub cloud's flag makes GetLoginType report classic login with an
            // empty URL.
            _cloud.Data.RelayLogin.UseObsaDexLogin = false;
            Assert.Equal(LoginTypes.ClassicRelay, relay.GetLoginType(out loginUrl));
            Assert.Equal(string.Empty, loginUrl);
        }

        [Fact]
        public void WithoutAnEndpointThereIsNoRelayServer()
        {
            var relay = new RelayService(new RelayRestClient());
            // With an empty endpoint set through the pipe, the profile request throws.
            Assert.True(Pipe().SendSetEndpointRequest(string.Empty, "t", false));
            Assert.Throws<SnagitRelayException>(() => relay.GetProfilesForUser("auth-bob"));

            Assert.True(Pipe().SendSetEndpointRequest(_cloud.BaseUrl + "/relay/rest.ashx", "t", false));
            // ChangeDestination is called after the endpoint is restored, and the profile lookup
            // then succeeds.
            relay.ChangeDestination();
            Assert.Equal("Images only", relay.GetProfilesForUser("auth-bob").Single().Title);
        }
    }
}
