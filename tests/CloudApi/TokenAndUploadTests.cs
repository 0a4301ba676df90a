/*
 * Checks how STS response bodies become access tokens and that ThreadSafeAccessTokenProvider lets
 * only one inner request run at a time. It also checks how AccessTokenRequestConfig validates and
 * defaults its scopes, and how ExpectedChunkCalculator splits a file length into upload chunks.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api;
using ObsaDex.CloudServices.Api.Apis.Upload;
using ObsaDex.CloudServices.Api.OAuth;
using Xunit;

namespace Relay.Tests.CloudApi
{
    public class TokenAndUploadTests
    {
        [Fact]
        public void AnStsResponseBecomesATokenThatExpires()
        {
            // The token lives 3600 seconds from its CreationTime, so it is valid when fresh and
            // expired once CreationTime is moved two hours back. Fields the body lacks, such as a
            // display name or refresh token, come out null.
            var token = ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody(
                "{\"access_token\":\"abc\",\"expires_in\":3600,\"refresh_token\":\"r\",\"token_type\":\"bearer\",\"is_activated\":\"true\",\"email_address\":\"ann@example.com\"}");
            Assert.Equal("abc", token.AccessToken);
            Assert.Equal("ann@example.com", token.EmailAddress);
            Assert.Null(token.DisplayName);
            Assert.False(token.IsExpired());

            token.CreationTime = DateTime.Now.AddHours(-2);
            Assert.True(token.IsExpired());
            Assert.Null(ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody("{\"access_token\":\"c\",\"expires_in\":60,\"token_type\":\"bearer\"}").RefreshToken);

            // A body with an error field throws InvalidOperationException whose message is the
            // error value.
            var error = Assert.Throws<InvalidOperationException>(() => ObsaDexAccessTokenHelper.ConvertFromStsTokenResponseBody("{\"error\":\"invalid_grant\"}"));
            Assert.Equal("invalid_grant", error.Message);
        }

        /// <summary>
        /// Counts calls in progress. Interlocked.Increment returns the new count and MostRunning
        /// keeps the highest seen, so any overlap between calls shows as a value above 1.
        /// </summary>
        private class SlowProvider : IOauth2AccessTokenProvider
        {
            public int Running, MostRunning;
            public string ClientId => "client";

            public async Task<ObsaDexAccessToken> GetAccessTokenAsync()
            {
                MostRunning = Math.Max(MostRunning, Interlocked.Increment(ref Running));
                await Task.Delay(20);
                Interlocked.Decrement(ref Running);
                return new ObsaDexAccessToken { AccessToken = "t" };
            }
        }

        [Fact]
        public async Task TheThreadSafeProviderAsksOneAtATime()
        {
            var inner = new SlowProvider();
            using (var provider = new ThreadSafeAccessTokenProvider(inner))
            {
                // Four calls start at once, each inner call takes 20 ms, and MostRunning staying
                // at 1 shows they ran one after another.
                var tokens = await Task.WhenAll(Enumerable.Range(0, 4).Select(_ => provider.GetAccessTokenAsync()));
                Assert.All(tokens, t => Assert.Equal("t", t.AccessToken));
            }
            Assert.Equal(1, inner.MostRunning);
        }

        [Fact]
        public void ScopesMayNotBeBlankAndDefaultToTheStsScope()
        {
            // With no scopes given, the config asks for the STS default scope only, and a blank
            // scope among several is rejected.
            Assert.Equal(new[] { ApiScopes.StsDefaultScope }, new AccessTokenRequestConfig("id", "secret", "https://sts.example").Scopes);
            Assert.Throws<ArgumentException>(() => new AccessTokenRequestConfig("id", "secret", "https://sts.example", "a", " "));
        }

        [Fact]
        public void ChunksCoverTheFileWithAShorterLastOne()
        {
            // Worked example: 10 bytes in 4-byte chunks gives indexes 0, 1 and 2, covering bytes
            // 0–3, 4–7 and 8–9, so the last chunk is 2 bytes. An empty file gives no chunks.
            var chunks = new ExpectedChunkCalculator(4).Calculate(10);
            Assert.Equal(new long[] { 0, 1, 2 }, chunks.Select(c => c.Index));
            Assert.Equal(new[] { 4, 4, 2 }, chunks.Select(c => c.SizeInBytes));
            Assert.Empty(new ExpectedChunkCalculator(4).Calculate(0));
        }
    }
}
