using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelsaTra.ArtistBrowser;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using jData.events.List;
using jData.media;
using ManagedInterfaces;
using SearchMusic;
using VelraTix.Tests.Api;
using Wishlist;
using Xunit;

namespace VelraTix.Tests.Search
{
    [Collection("server stand-in")]
    public class SearchTests
    {
        readonly StandInFixture fixture;

        public SearchTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        // The search tab itself (SearchResultsDataModel, the result rows) holds WPF image types, which
        // Mono cannot load: its groups are not driven here.
        [Fact]
        public void ProposalsForATypedPrefixGiveArtistsAndTracksThatWishAsSuch()
        {
            fixture.NewAnonymousSession();
            SearchProposalResults proposals = ArtistBrowserAPI.getProposalsByName("low lan", 10, Proposals.ARTIST | Proposals.TRACK_ANYARTIST);
            var artist = new ArtistProposal(Assert.Single(proposals.artists));
            Assert.Equal("The Low Lanterns", artist.SearchProposal_DisplayText);
            Assert.Equal("ar1", Assert.IsType<ArtistWish>(((IWishableItem)artist).getWishItem()).WishUid);
            Assert.Equal(5, proposals.tracks.Count);
            Assert.Empty(ArtistBrowserAPI.getProposalsByName("low lan", 10, Proposals.COMPILATION).artists);
        }

        [Fact]
        public void ArtistLookupGivesTheUidOrAnEmptyOneWithTheReason()
        {
            fixture.NewAnonymousSession();
            var provider = new NewArtistBrowser.ArtistsDataProvider("test");
            Assert.Equal("ar2", provider.getArtistUIDbyName("mira vale"));
            var error = new NewArtistBrowser.ArtistErrorState();
            Assert.Equal(string.Empty, provider.getArtistDataByName_Synch("Nobody Here", error).ArtistUID);
            Assert.Equal(NewArtistBrowser.VisualArtistBrowserErrorType.UnknownArtist, error.ArtistError);
        }

        /// <summary>
        /// A search (here of a compilation, which an unlicensed user may search) gives the compilation's tracks as
        /// groups at once; the server has the client's catalogue plugin look for each (DoSearch), and what the plugin
        /// finds comes back as the rows of the search resource, one in each group with the address the plugin found it at
        /// (what Play plays), then the resource ends.
        /// </summary>
        [Fact]
        public void SearchShowsARowPerTrackThatTheCataloguePluginFinds()
        {
            fixture.StartEvents();
            NewSessionResponseData session = fixture.NewAnonymousSession();
            Assert.True(TormeraEventsFacade.Instance.Login(session.jid, session.session_id));
            for (int i = 0; i < 250 && fixture.Server.EventsListeners(session.jid.Substring(0, session.jid.IndexOf('@'))) == 0; i++)
                Thread.Sleep(20);
            ServerControlledSearchManager.Instance.Initialize(() => new CatalogueBackgroundSearcher());
            var rows = new List<TrackSearchResult>();
            bool ended = false;
            MessageEventDelegate listener = e => { lock (rows) { rows.AddRange(e is InsertItems ? ((InsertItems)e).data.OfType<TrackSearchResult>() : new TrackSearchResult[0]); ended |= e is ResourceTerminated; } };
            TormeraEventsFacade.Instance.AddMessageListener("media", "SEARCH_RESOURCE_ID", listener);

            var request = new SearchRequestData { resource = "SEARCH_RESOURCE_ID", dosearch = true };
            request.searchSources.Add(CatalogueSearchPluginsStore.PluginName + ":1.0");
            List<Track> groups = ((TrackResultSet)SearchResultsAPI.searchByCompilation("co1", request).Request()).data;
            for (int i = 0; i < 150 && !ended; i++)
                Thread.Sleep(100);
            TormeraEventsFacade.Instance.RemoveMessageListener("media", "SEARCH_RESOURCE_ID", listener);

            Assert.Equal(new[] { "Tide Line", "Broken Radio", "Northbound" }, groups.Select(track => track.title));
            Assert.True(ended);
            lock (rows)
                Assert.Equal(groups.Select(track => track.itemID + " " + track.title + " " + track.duration + " http://" + TormeraServerBaseAPI.ServerAddress + "/media/" + track.trackUID + ".mp3").OrderBy(row => row),
                    rows.Select(row => row.groupID + " " + row.title + " " + row.duration + " " + row.navigationURL).OrderBy(row => row));
        }
    }
}
