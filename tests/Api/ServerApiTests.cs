using System.IO;
using System.Linq;
using System.Net;
using IxroVex.TormeraServerAPI;
using jData.media;
using Xunit;

namespace VelraTix.Tests.Api
{
    /// <summary>
    /// Ties the collection name to ICollectionFixture, so xunit builds one StandInFixture for every
    /// class tagged with this name and disposes it once they have all run.
    /// </summary>
    [CollectionDefinition("server stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture> { }

    [Collection("server stand-in")]
    public class ServerApiTests
    {
        private readonly StandInFixture standIn;

        public ServerApiTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void NewSessionAnswersPingsUntilTheServerForgetsIt()
        {
            NewSessionResponseData session = standIn.NewAnonymousSession();
            Assert.False(string.IsNullOrEmpty(session.session_id));
            Assert.Equal(SessionAPI.PingResponseType.OK, SessionAPI.pingCurrentSession("now"));

            SessionAPI.deleteCurrentSession();
            // The ping is made with the deleted session's id set explicitly, so the expected
            // NeedNewSession shows that the server no longer knows it.
            TormeraServerBaseAPI.TormeraSessionID = session.session_id;
            Assert.Equal(SessionAPI.PingResponseType.NeedNewSession, SessionAPI.pingCurrentSession());
        }

        [Fact]
        public void WrongPasswordErrorBodyBecomesError()
        {
            SessionAPI.InitSessionResponseType result = SessionAPI.InitSessionResponseType.Ok;
            // With no current session id, createSession is the call that opens one. The result
            // starts as Ok, so the asserted AuthenticationFailure can only come from
            // createSession.
            TormeraServerBaseAPI.TormeraSessionID = string.Empty;
            NewSessionResponseData session = SessionAPI.createSession(new SessionRequestData { user_uuid = "u1", username = "alice", password = "wrong" }, ref result);

            Assert.Null(session);
            Assert.Equal(SessionAPI.InitSessionResponseType.AuthenticationFailure, result);
        }

        [Fact]
        public void AccountIsCreatedWithTheCaptchaPicturesText()
        {
            UserAPI.GetCaptchaResponse captcha = UserAPI.getNewCaptchaChallenge();
            // The answer is the text after "text=" in the captcha URL; adding 5 skips those five
            // characters, so ".../captcha?text=ab12" gives "ab12".
            string text = captcha.captcha_url.Substring(captcha.captcha_url.IndexOf("text=") + 5);

            // The wrong solution is tried first on the same challenge, and the correct one is then
            // still accepted, so a failed attempt doesn't use the challenge up.
            Assert.Equal(UserAPI.RegisterResponseType.CaptchaSolutionNotValid, UserAPI.registerNewUser("bob_new", "bob@example.org", "secret22", captcha.captcha_challenge, text + "x"));
            Assert.Equal(UserAPI.RegisterResponseType.Success, UserAPI.registerNewUser("bob_new", "bob@example.org", "secret22", captcha.captcha_challenge, text));
            SessionAPI.InitSessionResponseType result = SessionAPI.InitSessionResponseType.UnknownError;
            Assert.NotNull(SessionAPI.createSession(new SessionRequestData { user_uuid = "u2", username = "bob_new", password = "secret22" }, ref result));
        }

        [Fact]
        public void ArtistSearchGivesTheAlbumsTracks()
        {
            standIn.NewAnonymousSession();
            SearchResultsAPI api = SearchResultsAPI.searchByArtist("ar1", "al2", new SearchRequestData { resource = "search" });

            TrackResultSet tracks = api.Request() as TrackResultSet;

            Assert.Equal(new[] { "Tide Line", "Signal Fire" }, tracks.data.Select(track => track.title));
        }
    }
}
