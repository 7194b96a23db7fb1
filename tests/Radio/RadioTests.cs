/*
 * Tests the radio client against the shared server fixture: station lists by genre, favourite
 * lists, banning, recording and listening through StreamRecorder, wish-hunting started by server
 * events, and RipperManager's timer and limit rules. Lists come from BroadcastAPI.Navigate with
 * QueryBuilder's parameters and are turned into RTStreamItem objects as the tiles turn them. Each
 * recorder reports through an Events instance, which adds up bytes, keeps the finished file and
 * the stop code. WaitUntil polls those values for up to 15 s because the reports arrive
 * asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Dialog_API;
using IxroVex.TormeraEvents;
using IxroVex.AutoRipContext;
using IxroVex.TormeraServerAPI;
using jData.broadcast.radio;
using jData.events;
using jData.events.broadcaststream;
using ManagedInterfaces;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Radio
{
    /// <summary>
    /// The radio pieces against the server stand-in. RTBusinessLogic, RTDataModel and the station
    /// tiles (RTListServerItem, which AutoRipServerListParser builds) hold WPF types and do not load
    /// under Mono; what they drive is tested here: the query, the lists, the streams, the recorder,
    /// the wish-hunting events and the limit and timer rules of RipperManager.
    /// </summary>
    [Collection("server stand-in")]
    public class RadioTests
    {
        /// <summary>
        /// Collects one recorder's callbacks: Bytes is added to atomically, File is set when a file
        /// is done, and StopCode stays -1 until the recorder stops.
        /// </summary>
        class Events : IRippingEvents
        {
            public long Bytes;
            public ContinuousTrackEndInfo File;
            public int StopCode = -1;
            /// <summary>
            /// A new GUID per instance keeps the folders of two recorders apart and lets the tests
            /// check whether a folder was ever created.
            /// </summary>
            public string Folder = Path.Combine(Path.GetTempPath(), "radio-test-" + Guid.NewGuid().ToString("N"));
            public void OnDataReceived(string streamUID, long bytes) { Interlocked.Add(ref Bytes, bytes); }
            public void OnServerStatus(string streamUID, AutoRip.eServerStatus status) { }
            public void OnFileDone(ContinuousTrackEndInfo info, bool continuous) { File = info; }
            public void OnRecorderStopped(string streamUID, int stopCode) { StopCode = stopCode; }
        }

        /// <summary>
        /// One static QueryBuilder with default restrictions builds the parameters of every request
        /// in the class.
        /// </summary>
        static readonly QueryBuilder query = new QueryBuilder(new RadioStationsRestrictionsDataModel(), new LeftSideRestrictions(), null);
        readonly StandInFixture standIn;
        readonly NewSessionResponseData session;

        public RadioTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            // The session's jid and session_id are kept for the events login in the wish-hunting
            // test.
            session = standIn.NewAnonymousSession();
        }

        /// <summary>
        /// A station list, asked for with the browsing filters (or the search parameters) as RTBusinessLogic.Navigate asks.
        /// </summary>
        static BrowseListView View(string navigationUrl, System.Collections.Specialized.NameValueCollection parameters = null)
        {
            // When no parameters are given, the browsing filter parameters from
            // GetFilterParams(false, true) are used.
            return (BrowseListView)BroadcastAPI.Navigate("/broadcast/radio/browse/HomeView", navigationUrl, parameters ?? query.GetFilterParams(false, true)).Request();
        }

        static IEnumerable<string> Names(BrowseListView view)
        {
            return view.data.OfType<StreamListItem>().Select(item => item.stream.name);
        }

        /// <summary>
        /// A genre's stations, read the way the tiles read them.
        /// </summary>
        static List<RTStreamItem> Browse(string navigationUrl)
        {
            // Each stream goes through initFromStream, so values such as StreamName and Bitrate
            // are read as the tiles read them.
            return View(navigationUrl).data.OfType<StreamListItem>().Select(item => { var stream = new RTStreamItem(); stream.initFromStream(item.stream); return stream; }).ToList();
        }

        static RipperManager NewRipperManager()
        {
            InterfacesCollector collector = new InterfacesCollector();
            // The licence and validator callbacks do nothing; the manager gets null for its first
            // two arguments and a new config.
            collector.setInterface<IFeaturesValidator>(new FeaturesValidator(new LicenseManager(offer => { }, p => { }), offer => { }));
            return new RipperManager(null, null, new IxroVex.TormeraInterfaces(new TormeraConfig.TormeraConfig(), collector));
        }

        static void WaitUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 20 ms for at most 15 s, then asserts once more, so a timeout fails the
            // test instead of hanging it.
            while (!done() && watch.ElapsedMilliseconds < 15000)
            {
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Home's tiles and left side as AutoRipServerListParser keeps them (labels whose navigation
        /// target type names a jData type); a genre tile is followed as RadioView follows a chosen label.
        /// </summary>
        [Fact]
        public void GenreTileOfHomeGivesItsStations()
        {
            BrowseListView home = View(string.Empty);
            // Keeps only Label items whose navigationTargetType passes
            // IsNavigationTargetTypeValid, dropping all other list items.
            Func<IEnumerable<jData.ListItem>, List<jData.broadcast.Label>> kept = items => items.OfType<jData.broadcast.Label>()
                .Where(label => jData.ValidateJsonHelper.IsNavigationTargetTypeValid(label.navigationTargetType)).ToList();
            List<jData.broadcast.Label> tiles = kept(home.data);
            Assert.Equal(new[] { "Rock", "Pop", "Jazz", "News" }, kept(home.leftSideItems).Select(label => label.text));
            // Home must include a favourites tile and a tile leading to the banned list.
            Assert.Contains(tiles, tile => tile is jData.broadcast.FavList);
            Assert.Contains(tiles, tile => tile.navigationURL == "blacklist/");

            // The Rock genre tile's URL is followed to get its stations.
            List<RTStreamItem> stations = Browse(tiles.OfType<jData.broadcast.Genre>().First(genre => genre.text == "Rock").navigationURL);

            Assert.Equal(new[] { "Harbour Rock FM", "Riverside Rock" }, stations.Select(s => s.StreamName));
            // Bitrates come through initFromStream in the order of the stations.
            Assert.Equal(new[] { 128, 192 }, stations.Select(s => s.Bitrate));
        }

        /// <summary>
        /// RadioFavoritesBusinessLogic asks RTBusinessLogic for its query and reads the replies with
        /// AutoRipServerListParser, neither of which loads under Mono: its calls are made here as it
        /// makes them (AddFavoriteList, SetActiveFavoriteList, AddStationsToActiveFavList, RenameFavoriteList).
        /// </summary>
        [Fact]
        public void StationAddedToAFavouriteListIsReadBackFromItUnderItsNewName()
        {
            StreamListItem station = View("genre/g2/").data.OfType<StreamListItem>().First();
            // A random suffix keeps the list name unique across runs, so creating it does not meet
            // a list left by an earlier run.
            string name = "Night drive " + Guid.NewGuid().ToString("N").Substring(0, 6), newName = name + " renamed";

            Assert.IsType<FavoriteListView>(RadioAPI.CreateFavoriteList(name, query.GetResourceAndTilesParams("radio")).Request());
            Assert.IsType<FavoriteListView>(RadioAPI.ActivateFavoriteList(name, query.GetResourceAndTilesParams("radio")).Request());
            // The station is added to whichever list is active, which after the activation above
            // is the new list.
            BroadcastAPI.AddStreamIDsToActiveFavList(new List<int> { station.itemID }, query.GetResourceAndTilesParams("radio")).Request();
            Assert.IsType<FavoriteListView>(RadioAPI.RenameFavoriteList(name, newName, query.GetResourceAndTilesParams("radio")).Request());

            // The favourites view must name the renamed list as active and hold only this station,
            // flagged isFavorite 1.
            var favorites = (FavoriteListView)View("favorites/");
            Assert.Equal(newName, favorites.activeFavList);
            Assert.Equal(new[] { station.stream.name }, Names(favorites));
            Assert.Equal(1, favorites.data.OfType<StreamListItem>().Single().isFavorite);

            // The default Favorites list is made active again before the test list is deleted.
            RadioAPI.ActivateFavoriteList("Favorites", query.GetResourceAndTilesParams("radio")).Request();
            RadioAPI.DeleteFavoriteList(newName, query.GetResourceAndTilesParams("radio")).Request();
        }

        /// <summary>
        /// The calls RadioFavoritesBusinessLogic.AddStationsBlackList and RemoveStationsFromBlackList make.
        /// </summary>
        [Fact]
        public void BannedStationLeavesItsGenreForTheBannedListUntilUnbanned()
        {
            StreamListItem station = View("genre/g3/").data.OfType<StreamListItem>().First();

            // After the ban the station must be missing from its genre and be the only entry of
            // the banned list.
            BroadcastAPI.AddStreamIDsBlacklist(new List<int> { station.itemID }, query.GetResourceAndTilesParams("radio")).Request();
            Assert.DoesNotContain(station.stream.name, Names(View("genre/g3/")));
            Assert.Equal(new[] { station.stream.name }, Names(Assert.IsType<BlackListView>(View("blacklist/"))));

            // Unbanning puts it back in the genre and leaves the banned list empty.
            BroadcastAPI.RemoveStreamIDsBlacklist(new List<int> { station.itemID }, query.GetResourceAndTilesParams("radio")).Request();
            Assert.Contains(station.stream.name, Names(View("genre/g3/")));
            Assert.Empty(Names(View("blacklist/")));
        }

        [Fact]
        public void ManualRecordingWritesTheStreamToAFileAndStops()
        {
            RTStreamItem station = Browse("genre/g2/").First();
            var events = new Events();
            // The recorder writes into the Events folder and reports through the same Events
            // instance.
            var recorder = new StreamRecorder(station, events.Folder, new BroadcastAPINotificationThread(), new FailedServerManager(), events);

            recorder.StartManual(true);
            // Waits for more than 8000 bytes before stopping with user_request.
            WaitUntil(() => Interlocked.Read(ref events.Bytes) > 8000);
            recorder.Stop((int)RipperManager.eKillItemCode.user_request);
            // The stop code reported back must be the one passed to Stop.
            WaitUntil(() => events.StopCode == (int)RipperManager.eKillItemCode.user_request);

            byte[] bytes = File.ReadAllBytes(events.File.filePath);
            // The finished file must be in the Events folder, hold at least 8000 bytes and start
            // with the two bytes given.
            Assert.Equal(events.Folder, Path.GetDirectoryName(events.File.filePath));
            Assert.True(bytes.Length >= 8000);
            Assert.Equal(new byte[] { 0xFF, 0xFB }, bytes.Take(2));
            Directory.Delete(events.Folder, true);
        }

        /// <summary>
        /// Listening as RipperManager.StartPlay and StopPlay drive the recorder.
        /// </summary>
        [Fact]
        public void ListenedStationIsReadWithoutAFileAndListedAsPlayedUntilStopped()
        {
            RTStreamItem station = Browse("genre/g4/").Single();
            var events = new Events();
            var recorder = new StreamRecorder(station, events.Folder, new BroadcastAPINotificationThread(), new FailedServerManager(), events);

            // StartPlayOnly reads the stream without writing a file; the station must then head
            // the recently played list.
            recorder.StartPlayOnly();
            WaitUntil(() => Interlocked.Read(ref events.Bytes) > 8000);
            Assert.Equal(station.StreamName, Names(View("recent/")).First());
            recorder.Stop((int)RipperManager.eKillItemCode.user_request);
            // Listening ends with Stop and then SetPlay(false).
            recorder.SetPlay(false);
            WaitUntil(() => events.StopCode == (int)RipperManager.eKillItemCode.user_request);

            // No file event and no folder at all: listening writes nothing to disk.
            Assert.Null(events.File);
            Assert.False(Directory.Exists(events.Folder));
        }

        /// <summary>
        /// While this client fulfils a wishlist, the server names the stations playing a wished track
        /// (RTBusinessLogic hands the event to RipperManager.StartListenEventHandler, which records the
        /// stream from the data it carries) and says when that ends (StopListenEventHandler stops the
        /// recording). Stopping the fulfilment while two stations record answers at once.
        /// </summary>
        [Fact]
        public void WishedTrackOnTwoStationsIsRecordedUntilTheFulfilmentStops()
        {
            // Events are started on the server fixture and the client logs in with the session's
            // jid and id.
            standIn.StartEvents();
            Assert.True(TormeraEventsFacade.Instance.Login(session.jid, session.session_id));
            // Waits up to 250 × 20 ms = 5 s for the server to count a listener for the jid's user
            // part, the text before '@'.
            for (int i = 0; i < 250 && standIn.Server.EventsListeners(session.jid.Substring(0, session.jid.IndexOf('@'))) == 0; i++)
                Thread.Sleep(20);
            var received = new List<TormeraAPIEventBase>();
            // Events are added from another thread, so the list is locked both when written and
            // when read.
            MessageEventDelegate listener = e => { lock (received) received.Add(e); };
            TormeraEventsFacade.Instance.AddMessageListener("broadcaststream", null, listener);
            // Returns the first StartListen for the given stream UID, or null while none has
            // arrived.
            Func<string, StartListen> started = uid => { lock (received) return received.OfType<StartListen>().FirstOrDefault(e => e.stream.streamUID == uid); };
            string wishlist = WishlistAPI.createWishlist("Hunt " + Guid.NewGuid().ToString("N").Substring(0, 6));
            WishlistAPI.addWishes(wishlist, new List<string> { "tr1" });
            // Both rock stations play "Northbound" (tr1) now.
            Assert.True(WishlistAPI.startFulfilling(null, wishlist, "anon-uuid"));
            // Both stations must be announced before any recorder starts.
            WaitUntil(() => started("st1") != null && started("st2") != null);

            var notifications = new BroadcastAPINotificationThread();
            var events = new[] { new Events(), new Events() };
            // Each recorder is built from the stream data its StartListen event carries and
            // wish-hunts with that station's extended data.
            var recorders = new[] { "st1", "st2" }.Select((uid, i) =>
            {
                var station = new RTStreamItem();
                station.initFromExtendedStreamBase(started(uid).stream);
                var recorder = new StreamRecorder(station, events[i].Folder, notifications, new FailedServerManager(), events[i]);
                recorder.Start_NEW_WishHunting(station.extendedStreamData);
                return recorder;
            }).ToList();
            // Both recorders must have received more than 8000 bytes before the fulfilment is
            // stopped.
            WaitUntil(() => events.All(e => Interlocked.Read(ref e.Bytes) > 8000));

            Stopwatch watch = Stopwatch.StartNew();
            Assert.True(WishlistAPI.stopFulfilling(false, wishlist, "anon-uuid"));
            // stopFulfilling must answer in under 5 s while two stations record.
            Assert.True(watch.ElapsedMilliseconds < 5000);
            // Exactly two StopListen events, one for st1 and one for st2, are expected.
            WaitUntil(() => { lock (received) return received.OfType<StopListen>().Count(e => e.streamUID == "st1" || e.streamUID == "st2") == 2; });
            // Stops both recorders with the code used for a stop sent by the server.
            recorders.ForEach(recorder => recorder.Stop((int)RipperManager.eKillItemCode.stop_event_from_server));
            // Waits for both stop codes and both finished files before the file sizes are checked.
            WaitUntil(() => events.All(e => e.StopCode == (int)RipperManager.eKillItemCode.stop_event_from_server && e.File != null));
            foreach (Events e in events)
            {
                Assert.True(new FileInfo(e.File.filePath).Length >= 8000);
                Directory.Delete(e.Folder, true);
            }
            // Stops the notification thread, removes the listener and deletes the wishlist so that
            // later tests start clean.
            notifications.Stop();
            TormeraEventsFacade.Instance.RemoveMessageListener("broadcaststream", null, listener);
            WishlistAPI.deleteWishlist(wishlist);
        }

        [Fact]
        public void PlannedRecordingWithoutAStationFailsAndOneAlreadyOverExpires()
        {
            var timers = new RecordingTimerScheduler(NewRipperManager());
            // A job without a station whose window has already begun must be marked failed as soon
            // as it is added.
            var noStation = new RecordingTimerJob(null, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(5), "no station");
            // A job that ended an hour ago must be stopped with time_expired as soon as it is
            // added, with no recording.
            var over = new RecordingTimerJob(Browse("genre/g2/").First(), DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1), "over");

            timers.Add(noStation);
            timers.Add(over);

            Assert.Equal(eRecordingTimerStatus.failed, noStation.RecordingStatus);
            Assert.Equal(eRecordingTimerStatus.stopped, over.RecordingStatus);
            Assert.Equal(eRecordingTimerStopCode.time_expired, over.StopCode);
        }

        [Fact]
        public void WishHuntingPastTheLimitsIsRefused()
        {
            List<RTStreamItem> rock = Browse("genre/g1/");
            RipperManager ripper = NewRipperManager();

            // With limits (2, 150) the second rock station is refused; with (0, 1000) the first is
            // refused through StartItemWishHunting.
            ripper.Set_WishHunting_Limits(2, 150);
            Assert.False(ripper.Start_NEW_ItemWishHunting(rock[1], null));
            ripper.Set_WishHunting_Limits(0, 1000);
            Assert.False(ripper.StartItemWishHunting(rock[0], null));
        }
    }
}
