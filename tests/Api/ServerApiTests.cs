using System.Linq;
using IxroVex.TormeraServerAPI;
using jData.media;
using Xunit;

namespace VelraTix.Tests.Api
{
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
            TormeraServerBaseAPI.TormeraSessionID = session.session_id;
            Assert.Equal(SessionAPI.PingResponseType.NeedNewSession, SessionAPI.pingCurrentSession());
        }

        [Fact]
        public void WrongPasswordErrorBodyBecomesError()
        {
            SessionAPI.InitSessionResponseType result = SessionAPI.InitSessionResponseType.Ok;
            TormeraServerBaseAPI.TormeraSessionID = string.Empty;
            NewSessionResponseData session = SessionAPI.createSession(new SessionRequestData { user_uuid = "u1", username = "alice", password = "wrong" }, ref result);

            Assert.Null(session);
            Assert.Equal(SessionAPI.InitSessionResponseType.AuthenticationFailure, result);
        }

        [Fact]
        public void CreatedWishlistIsListed()
        {
            standIn.NewAnonymousSession();
            string uid = WishlistAPI.createWishlist("Road trip");

            Assert.False(string.IsNullOrEmpty(uid));
            Assert.Contains(WishlistAPI.getWishlists().data, wishlist => wishlist.wishlistUID == uid && wishlist.name == "Road trip");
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
