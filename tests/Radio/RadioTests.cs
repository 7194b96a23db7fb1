using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Dialog_API;
using IxroVex.AutoRipContext;
using IxroVex.TormeraServerAPI;
using jData.broadcast.radio;
using ManagedInterfaces;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Radio
{
    /// <summary>
    /// The radio pieces against the server stand-in. RTBusinessLogic, RTDataModel and the station
    /// tiles (RTListServerItem, which AutoRipServerListParser builds) hold WPF types and do not load
    /// under Mono; what they drive is tested here: the query, the streams, the recorder and the
    /// limit rules of RipperManager.
    /// </summary>
    [Collection("server stand-in")]
    public class RadioTests
    {
        class Events : IRippingEvents
        {
            public long Bytes;
            public ContinuousTrackEndInfo File;
            public int StopCode = -1;
            public void OnDataReceived(string streamUID, long bytes) { Interlocked.Add(ref Bytes, bytes); }
            public void OnServerStatus(string streamUID, AutoRip.eServerStatus status) { }
            public void OnFileDone(ContinuousTrackEndInfo info, bool continuous) { File = info; }
            public void OnRecorderStopped(string streamUID, int stopCode) { StopCode = stopCode; }
        }

        public RadioTests(StandInFixture standIn)
        {
            standIn.NewAnonymousSession();
        }

        /// <summary>
        /// A genre's stations, asked for with the browsing filters and read the way the tiles read them.
        /// </summary>
        static List<RTStreamItem> Browse(string navigationUrl)
        {
            QueryBuilder query = new QueryBuilder(new RadioStationsRestrictionsDataModel(), new LeftSideRestrictions(), null);
            var view = BroadcastAPI.Navigate("/broadcast/radio/browse/HomeView", navigationUrl, query.GetFilterParams(false, true)).Request() as BrowseListView;
            return view.data.OfType<StreamListItem>().Select(item => { var stream = new RTStreamItem(); stream.initFromStream(item.stream); return stream; }).ToList();
        }

        static void WaitUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 15000)
            {
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        [Fact]
        public void GenreGivesItsStations()
        {
            List<RTStreamItem> stations = Browse("genre/g1/");

            Assert.Equal(new[] { "Harbour Rock FM", "Riverside Rock" }, stations.Select(s => s.StreamName));
            Assert.Equal(new[] { 128, 192 }, stations.Select(s => s.Bitrate));
        }

        /// <summary>
        /// RadioFavoritesBusinessLogic asks RTBusinessLogic for its query and reads the replies with
        /// AutoRipServerListParser, neither of which loads under Mono: its calls are made here as it
        /// makes them (AddFavoriteList, SetActiveFavoriteList, AddStationsToActiveFavList).
        /// </summary>
        [Fact]
        public void StationAddedToAFavouriteListIsReadBackFromIt()
        {
            QueryBuilder query = new QueryBuilder(new RadioStationsRestrictionsDataModel(), new LeftSideRestrictions(), null);
            StreamListItem station = (BroadcastAPI.Navigate("/broadcast/radio/browse/HomeView", "genre/g2/", query.GetFilterParams(false, true)).Request() as BrowseListView).data.OfType<StreamListItem>().First();
            string name = "Night drive " + Guid.NewGuid().ToString("N").Substring(0, 6);

            Assert.IsType<FavoriteListView>(RadioAPI.CreateFavoriteList(name, query.GetResourceAndTilesParams("radio")).Request());
            Assert.IsType<FavoriteListView>(RadioAPI.ActivateFavoriteList(name, query.GetResourceAndTilesParams("radio")).Request());
            BroadcastAPI.AddStreamIDsToActiveFavList(new List<int> { station.itemID }, query.GetResourceAndTilesParams("radio")).Request();

            var favorites = (FavoriteListView)BroadcastAPI.Navigate("/broadcast/radio/browse/HomeView", "favorites/", query.GetFilterParams(false, true)).Request();
            Assert.Equal(name, favorites.activeFavList);
            Assert.Equal(new[] { station.stream.name }, favorites.data.OfType<StreamListItem>().Select(item => item.stream.name));
            Assert.Equal(1, favorites.data.OfType<StreamListItem>().Single().isFavorite);

            RadioAPI.ActivateFavoriteList("Favorites", query.GetResourceAndTilesParams("radio")).Request();
            RadioAPI.DeleteFavoriteList(name, query.GetResourceAndTilesParams("radio")).Request();
        }

        [Fact]
        public void ManualRecordingWritesTheStreamToAFileAndStops()
        {
            RTStreamItem station = Browse("genre/g2/").First();
            string folder = Path.Combine(Path.GetTempPath(), "radio-test-" + Guid.NewGuid().ToString("N"));
            var events = new Events();
            var recorder = new StreamRecorder(station, folder, new BroadcastAPINotificationThread(), new FailedServerManager(), events);

            recorder.StartManual(true);
            WaitUntil(() => Interlocked.Read(ref events.Bytes) > 8000);
            recorder.Stop((int)RipperManager.eKillItemCode.user_request);
            WaitUntil(() => events.StopCode == (int)RipperManager.eKillItemCode.user_request);

            byte[] bytes = File.ReadAllBytes(events.File.filePath);
            Assert.Equal(folder, Path.GetDirectoryName(events.File.filePath));
            Assert.True(bytes.Length >= 8000);
            Assert.Equal(new byte[] { 0xFF, 0xFB }, bytes.Take(2));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WishHuntingPastTheLimitsIsRefused()
        {
            List<RTStreamItem> rock = Browse("genre/g1/");
            InterfacesCollector collector = new InterfacesCollector();
            collector.setInterface<IFeaturesValidator>(new FeaturesValidator(new LicenseManager(offer => { }, p => { }), offer => { }));
            RipperManager ripper = new RipperManager(null, null, new IxroVex.TormeraInterfaces(new TormeraConfig.TormeraConfig(), collector));

            ripper.Set_WishHunting_Limits(2, 150);
            Assert.False(ripper.Start_NEW_ItemWishHunting(rock[1], null));
            ripper.Set_WishHunting_Limits(0, 1000);
            Assert.False(ripper.StartItemWishHunting(rock[0], null));
        }
    }
}
