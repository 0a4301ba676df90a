/*
 * Exercises LibraryApi in two ways. The first is against a live cloud server, checking
 * destinations, jobs, publishes and removal. The second is against CannedClient, which answers
 * every request with one fixed status, body and Link header, so the mapping from status to
 * exception can be checked without a server. The live tests rely on destinations and publishes the
 * server already holds for the default and second bearer tokens, plus whatever a test adds through
 * PutFileInDestinationAsync. RelayDestinationsServiceTests drives RelayDestinationsService, which
 * takes only a token, through the same kind of server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Apis.Library;
using ObsaDex.CloudServices.Api.Apis.Library.Model;
using ObsaDex.CloudServices.Api.OAuth;
using Relay.Services;
using RestSharp.Portable;
using Stubs.CloudServer;
using Xunit;

namespace Relay.Tests.CloudApi
{
    public class LibraryApiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a fresh instance of the class for each test, so each test gets its own
        /// server. Publishes added or destinations removed in one test never reach another, and
        /// Dispose stops the server afterwards.
        /// </summary>
        private readonly CloudServer _server = StubServers.StartCloud();

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Builds a new client on each call. The optional token picks whose destinations the server
        /// shows and defaults to the first user's token.
        /// </summary>
        private LibraryApi Api(string token = "token-ann") => new LibraryApi(new Oauth2AccessTokenProvider(token), new ApiConfig(_server.BaseUrl));

        [Fact]
        public async Task DestinationsAreFilteredByActionsAndTypes()
        {
            // Filtering by CreateMedia alone leaves just the relay destination. Its actions arrive
            // in the order CreateMedia, IsRelay, List, and its destinationUrl attribute points
            // back at this server's REST endpoint.
            var relay = Assert.Single(await Api().GetUserDestinationsAsync(DestinationAction.CreateMedia));
            Assert.Equal("relay-main", relay.DestinationId);
            Assert.Equal(DestinationType.Relay, relay.DestinationType);
            Assert.Equal(new[] { DestinationAction.CreateMedia, DestinationAction.IsRelay, DestinationAction.List }, relay.ValidActions.ToArray());
            Assert.Equal(_server.BaseUrl + "/relay/rest.ashx", relay.Attributes["destinationUrl"]);

            // Unfiltered, the default token sees two destinations, and the Library type filter
            // leaves only library-home. Share plus CreateMedia matches nothing, so relay-main,
            // which has CreateMedia but not Share, is dropped: every listed action is required.
            // The second token sees its own relay destination instead.
            Assert.Equal(2, (await Api().GetUserDestinationsAsync()).Count);
            Assert.Equal("library-home", Assert.Single(await Api().GetUserDestinationsAsync(DestinationType.Library)).DestinationId);
            Assert.Empty(await Api().GetUserDestinationsAsync(new[] { DestinationAction.Share, DestinationAction.CreateMedia }, new DestinationType[0]));
            Assert.Equal("relay-bob", Assert.Single(await Api("token-bob").GetUserDestinationsAsync(DestinationAction.CreateMedia)).DestinationId);
        }

        [Fact]
        public async Task AFilePublishedIntoADestinationIsFollowedThroughItsJob()
        {
            // Publishes file-7 into library-home. The job fetched by its id carries exactly one
            // publish id, and that publish echoes the title, reports the file id as FileName and
            // has type File.
            var put = new PutFileRequest { PublishRequests = new List<PublishRequest> { new PublishRequest { DestinationId = "library-home", ObsaDexFileId = "file-7", Title = "Demo" } } };
            var response = await Api().PutFileInDestinationAsync(put);

            var job = await Api().GetJobAsync(response.JobId);
            var publish = await Api().GetPublishAsync("library-home", Assert.Single(job.PublishIds));
            Assert.Equal("Demo", publish.Title);
            Assert.Equal("file-7", publish.FileName);
            Assert.Equal(PublishType.File, publish.PublishType);

            // Record.Exception only calls the method and keeps the task without awaiting it. These
            // checks therefore pass only if argument validation throws synchronously, first for an
            // empty PublishRequests list and then for a blank file id. An unknown job id, by
            // contrast, fails inside the awaited task.
            Assert.IsType<ArgumentException>(Record.Exception(() => { var task = Api().PutFileInDestinationAsync(new PutFileRequest { PublishRequests = new List<PublishRequest>() }); }));
            put.PublishRequests[0].ObsaDexFileId = " ";
            Assert.IsType<ArgumentException>(Record.Exception(() => { var task = Api().PutFileInDestinationAsync(put); }));
            await Assert.ThrowsAsync<JobDoesNotExistException>(() => Api().GetJobAsync("no-such-job"));
        }

        [Fact]
        public async Task PublishesAreListedByFolderAndPage()
        {
            // Adds f0 and f1 after the publish titled Kick-off that relay-main already holds,
            // giving three publishes to page through.
            for (var i = 0; i < 2; i++)
            {
                await Api().PutFileInDestinationAsync(new PutFileRequest { PublishRequests = new List<PublishRequest> { new PublishRequest { DestinationId = "relay-main", ObsaDexFileId = "f" + i } } });
            }

            // Page one takes two from index 0, giving Kick-off and f0 with 2 as the next start.
            // Page two starts at 2 with room for two but gets only f1, and a null
            // NextPageStartIndex marks the end.
            var first = await Api().ListPublishesAsync("relay-main", new LibraryApiPaginationOption { Take = 2 });
            Assert.Equal(new[] { "Kick-off", "f0" }, first.Publishes.Select(p => p.Title));
            Assert.Equal(2, first.NextPageStartIndex);
            var last = await Api().ListPublishesAsync("relay-main", null, new LibraryApiPaginationOption { StartIndex = 2, Take = 2 });
            Assert.Equal("f1", Assert.Single(last.Publishes).Title);
            Assert.Null(last.NextPageStartIndex);

            // The plans folder holds a single file publish, and fetching that publish by id gives
            // its file name, roadmap.png.
            var plans = Assert.Single((await Api().ListPublishesAsync("relay-main", "plans")).Publishes);
            Assert.Equal(PublishType.File, plans.PublishType);
            Assert.Equal("roadmap.png", (await Api().GetPublishAsync("relay-main", plans.PublishId)).FileName);

            // relay-bob belongs to the second token, so it does not exist for the default token.
            // An unknown publish id fails inside the task, while an empty one is rejected
            // synchronously, as above.
            await Assert.ThrowsAsync<DestinationDoesNotExistException>(() => Api().ListPublishesAsync("relay-bob"));
            await Assert.ThrowsAsync<PublishDoesNotExistException>(() => Api().GetPublishAsync("relay-main", "p9"));
            Assert.IsType<ArgumentException>(Record.Exception(() => { var task = Api().GetPublishAsync("relay-main", ""); }));
        }

        [Fact]
        public async Task ADestinationIsRemovedOnce()
        {
            // Removal answers true the first time and leaves relay-main as the only destination. A
            // second removal of the same id throws DestinationDoesNotExistException instead of
            // returning false.
            Assert.True(await Api().RemoveDestinationAsync("library-home"));
            Assert.Equal("relay-main", Assert.Single(await Api().GetUserDestinationsAsync()).DestinationId);
            await Assert.ThrowsAsync<DestinationDoesNotExistException>(() => Api().RemoveDestinationAsync("library-home"));
        }

        /// <summary>
        /// Replaces the REST client so that every request, whatever its path or verb, gets the same
        /// status, body and optional Link header without any network traffic.
        /// </summary>
        private class CannedClient : IRestClient
        {
            public HttpStatusCode Status;
            public string Body = string.Empty;
            public string Link;

            public Uri BaseUrl => new Uri("http://127.0.0.1/");

            public Task<IRestResponse> ExecuteAsync(IRestRequest request) => Task.FromResult<IRestResponse>(Respond<object>());

            public Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest request) => Task.FromResult<IRestResponse<T>>(Respond<T>());

            /// <summary>
            /// RawBytes always hold the UTF-8 body. Data holds the body deserialized as T, or
            /// default(T) when Json.NET rejects it, so a body that isn't JSON reaches LibraryApi as
            /// missing data rather than as an exception thrown here.
            /// </summary>
            private RestResponse<T> Respond<T>()
            {
                var headers = new List<KeyValuePair<string, IEnumerable<string>>>();
                if (Link != null)
                {
                    headers.Add(new KeyValuePair<string, IEnumerable<string>>("Link", new[] { Link }));
                }
                T data = default(T);
                try { data = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Body); } catch (Newtonsoft.Json.JsonException) { }
                return new RestResponse<T> { StatusCode = Status, Headers = headers, RawBytes = Encoding.UTF8.GetBytes(Body), Data = data };
            }
        }

        /// <summary>
        /// The base URL is never contacted, because the canned client replaces the one LibraryApi
        /// would use.
        /// </summary>
        private static LibraryApi Canned(HttpStatusCode status, string body = "", string link = null)
        {
            var api = new LibraryApi(new Oauth2AccessTokenProvider("t"), new ApiConfig("http://127.0.0.1/"));
            api.RestClient = new CannedClient { Status = status, Body = body, Link = link };
            return api;
        }

        [Fact]
        public async Task StatusesMapToExceptions()
        {
            await Assert.ThrowsAsync<UnauthorizedException>(() => Canned(HttpStatusCode.Unauthorized).GetJobAsync("j"));

            // A 409 whose Link header has a link with Update_Auth among its space-separated rel
            // values becomes UpdateAuthCredentialsException. It carries that link's URI under
            // UpdateAuthenticationUriKey and the body as its message. The comma inside the first
            // link's query must not be taken as a separator between links, and the expected URI is
            // the second link's.
            var update = await Assert.ThrowsAsync<UpdateAuthCredentialsException>(() => Canned(HttpStatusCode.Conflict, "reconnect",
                "<https://a.example/next?x=1,2>; rel=next, <https://auth.example/renew>; rel=\"other Update_Auth\"").RemoveDestinationAsync("d"));
            Assert.Equal(new Uri("https://auth.example/renew"), update.Data[LibraryApi.UpdateAuthenticationUriKey]);
            Assert.Equal("reconnect", update.Message);

            // A 409 without an Update_Auth link is a LibraryApiException of exactly that type.
            var conflict = await Assert.ThrowsAsync<LibraryApiException>(() => Canned(HttpStatusCode.Conflict, "", "<https://a.example/>; rel=next").GetUserDestinationsAsync());
            Assert.IsType<LibraryApiException>(conflict);

            // Other failing statuses become LibraryApiException, with the status stored under
            // ResponseHttpStatusCodeKey and the body included in the message.
            var server = await Assert.ThrowsAsync<LibraryApiException>(() => Canned(HttpStatusCode.InternalServerError, "boom").ListPublishesAsync("d"));
            Assert.Equal(HttpStatusCode.InternalServerError, server.Data[LibraryApi.ResponseHttpStatusCodeKey]);
            Assert.Contains("boom", server.Message);

            // A success status whose body does not deserialize raises
            // DeserializationFailureException. Here that is plain text on 200 and an empty body on
            // 202.
            await Assert.ThrowsAsync<DeserializationFailureException>(() => Canned(HttpStatusCode.OK, "not json").GetPublishAsync("d", "p"));
            await Assert.ThrowsAsync<DeserializationFailureException>(() => Canned(HttpStatusCode.Accepted, "").PutFileInDestinationAsync(
                new PutFileRequest { PublishRequests = new List<PublishRequest> { new PublishRequest { ObsaDexFileId = "f" } } }));
        }
    }

    public class RelayDestinationsServiceTests
    {
        [Fact]
        public void RelayAsksForTheDestinationsWhereMediaCanBeCreated()
        {
            // The server starts on ConfiguredCloudPort because the service is given only a token,
            // not an address.
            using (var server = StubServers.StartCloud(StubServers.ConfiguredCloudPort))
            {
                // For the default token, exactly one destination comes back as a relay. It has the
                // description, URL and team id the server supplies, and FromDestinationApi is set.
                var relay = Assert.Single(new RelayDestinationsService().GetDestinations("token-ann"));
                Assert.Equal("Team Relay", relay.Description);
                Assert.Equal(server.BaseUrl + "/relay/rest.ashx", relay.Url);
                Assert.Equal("9b2d1c4e-0000-4000-8000-0000000000aa", relay.TeamId);
                Assert.True(relay.FromDestinationApi);

                // The second token's destination has no team id, which surfaces as an empty
                // string. A blank token is refused with the service's own exception. The third
                // token's rejection arrives as an AggregateException wrapping
                // UnauthorizedException.
                Assert.Equal(string.Empty, Assert.Single(new RelayDestinationsService().GetDestinations("token-bob")).TeamId);
                Assert.Throws<RelayDestinationServiceException>(() => new RelayDestinationsService().GetDestinations(" "));
                var expired = Assert.Throws<AggregateException>(() => new RelayDestinationsService().GetDestinations("token-eve"));
                Assert.IsType<UnauthorizedException>(expired.InnerException);
            }
        }
    }
}
