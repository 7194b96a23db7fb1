using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using BelsaTra.ArtistBrowser;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using jData.media;
using ManagedInterfaces;
using Newtonsoft.Json.Linq;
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

        [Fact]
        public void DoSearchEventRunsTheBackgroundSearchAndSendsResultsBack()
        {
            fixture.StartEvents();
            var session = JObject.Parse(new WebClient().UploadString(fixture.Server.BaseUrl + "session/new", "{\"user_uuid\":\"s1\",\"machine_uuid\":\"s1\"}"));
            string jid = (string)session["jid"];
            Assert.True(TormeraEventsFacade.Instance.Login(jid, (string)session["session_id"]));
            ServerControlledSearchManager.Instance.Initialize(() => new CatalogueBackgroundSearcher());

            var doSearch = JObject.Parse("{\"$type\":\"jData.events.Search.DoSearch\",\"functionality\":\"tracksearch\",\"searchId\":\"q7\",\"searchString\":\"Velvet\",\"plugins\":[\"Catalogue:1.0\"],\"maximumSearchDuration\":5,\"maximumNumberOfResultPagesToVisit\":1}");
            for (int i = 0; i < 50 && fixture.Server.PostEvents(jid.Substring(0, jid.IndexOf('@')), doSearch) == 0; i++)
                Thread.Sleep(100);
            for (int i = 0; i < 100 && !fixture.Server.SearchReports.Any(r => r.Contains("completed")); i++)
                Thread.Sleep(100);

            List<string> reports;
            lock (fixture.Server.SearchReports) reports = fixture.Server.SearchReports.ToList();
            var results = JObject.Parse(reports.Single(r => r.StartsWith("q7 results ")).Substring("q7 results ".Length));
            Assert.Equal("Velvet Summer", (string)results["results"][0]["titleName"]);
            Assert.Equal("Mira Vale", (string)results["results"][0]["artistName"]);
            Assert.Contains(reports, r => r.StartsWith("q7 status ") && r.Contains("\"Catalogue:1.0\":\"completed\""));
        }
    }
}
