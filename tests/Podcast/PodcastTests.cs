/*
 * Runs the podcast, TV-program and music-television clients against the shared server fixture, and
 * drives the podcast download queue (PostProcessingComponent) over a MusicCollection kept in a
 * temp folder. The tests cover browsing to a podcast's episodes, subscribing and downloading new
 * episodes, stopping and cancelling downloads, one episode state shared by two views, and
 * recorded-episode counts saved to a file. Downloads finish on other threads, so the queue tests
 * poll for up to 15 s. Subscriptions, the queue and the temp folder are then undone in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IxroVex;
using IxroVex.TormeraServerAPI;
using jData.broadcast;
using jData.broadcast.podcast;
using ManagedInterfaces;
using MOPComponent;
using Podcast;
using PostProcessing;
using SolneTor;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Podcast
{
    /// <summary>
    /// Sharing this collection with the other fixture users makes xUnit run those classes one after
    /// another instead of in parallel.
    /// </summary>
    [Collection("server stand-in")]
    public class PodcastTests
    {
        private readonly StandInFixture standIn;

        public PodcastTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            // xUnit builds a new instance for each test, so each test starts in a fresh anonymous
            // session.
            standIn.NewAnonymousSession();
        }

        [Fact]
        public void OpeningABrowsedPodcastListsItsEpisodes()
        {
            var home = (BrowseListView)PodcastAPI.navigateHome(new PodcastAPI_ParametersData()).Request();
            PodcastListItem science = home.data.OfType<PodcastListItem>().Single(p => p.podcast.podcastName == "Science Minutes");

            // The item's navigation URL is followed relative to home's basePath; the episode list
            // is then asked for by the podcast UID that the single view returns.
            var single = (SinglePodcastView)PodcastAPI.navigate(science.navigationURL, new PodcastAPI_ParametersData { basePath = home.basePath }).Request();
            var episodes = (EpisodeListView)PodcastAPI.podcastEpisodeList(single.data.podcast.podcastUID, new PodcastAPI_ParametersData()).Request();

            // Assert.Equal compares the sequences element by element, so the server's episode
            // order is part of the check.
            Assert.Equal(new[] { "The speed of light", "Atoms in five minutes", "Why the sky is blue" }, episodes.data.Select(e => e.episode.episodeName));
        }

        /// <summary>
        /// Subscribing queues the episodes ahead of the last recorded one; the queue downloads them
        /// from the stand-in into the collection. An episode the server does not know ends Failed.
        /// </summary>
        [Fact]
        public void SubscribingDownloadsTheNewEpisodesAheadOfTheLastRecordedOneIntoTheCollection()
        {
            var home = (BrowseListView)PodcastAPI.navigateHome(new PodcastAPI_ParametersData()).Request();
            PodcastListItem market = home.data.OfType<PodcastListItem>().Single(p => p.podcast.podcastName == "Market Morning");
            PodcastListItem science = home.data.OfType<PodcastListItem>().Single(p => p.podcast.podcastName == "Science Minutes");
            string dir = Path.Combine(Path.GetTempPath(), "podcast-test-" + Guid.NewGuid().ToString("N"));
            // The store file and the music folder are both under dir, so one recursive Delete in
            // finally removes everything.
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json")) { MusicFolders = new List<string> { dir } };
            ITormeraComponent queue = new PostProcessingComponent(mo);
            // The dispatcher is initialized before the queue's business logic; the stop test below
            // does the same before it uses the queue.
            BelsaTra.Utils.UIDispatcher.Initialize();
            queue.initializeBussinessLogic(null, false);
            // Marks pc1e1 as recorded so that only episodes ahead of it are queued; the count read
            // next is the baseline for the +2 check.
            PodcastRecordedEpisodes.Instance.onEpisodeRecorded("pc1", "pc1e1");
            int recorded = PodcastRecordedEpisodes.Instance.Count("pc1");
            try
            {
                // Subscribes to both podcasts at once. The expected files below hold one Market
                // Morning episode and two Science Minutes episodes, and Why the sky is blue is not
                // among them.
                Assert.True(BroadcastAPI.setFavoriteStatus(TormeraServerBaseAPI.ResourceType.Podcast, new[] { market.itemID, science.itemID }, true, true));
                var subscribed = (SubscribedEpisodes)BroadcastEpisodeAPI.getSubscribedEpisodes().Request();
                // The server's subscribed episodes are handed to the subscription handler, which
                // the test expects to queue the downloads.
                AllSubscribedPodcasts.Instance.onNewSubscribedEpisodes(subscribed.episodes, true);
                // pc1e9 is unknown to the server; queued directly, it must end Failed, and the
                // loop below waits for that.
                PodcastItemState unknown = PodcastItemsStates.Instance.getOrCreateItemState("pc1", "pc1e9", "Science Minutes", "Lost", PodcastItemLocation.PodcastTab);
                ((IPostProcessing)queue).AddPodcastItem(unknown, unknown);
                Stopwatch watch = Stopwatch.StartNew();
                // Polls every 50 ms and stops after 15 s, so a hang shows up as a failing
                // assertion rather than a test that never ends.
                while (!unknown.IsFailed && watch.ElapsedMilliseconds < 15000)
                    Thread.Sleep(50);

                Assert.True(unknown.IsFailed);
                // Names are sorted before comparing, so download order does not matter; each name
                // is the podcast name, " - ", and the episode name.
                Assert.Equal(new[] { "Market Morning - Tuesday markets.mp3", "Science Minutes - Atoms in five minutes.mp3", "Science Minutes - The speed of light.mp3" },
                    mo.getTracks().Select(t => Path.GetFileName(t.FilePath)).OrderBy(n => n));
                // The call returns the state that already exists for pc1e2, as the two-views test
                // shows, and it must now be IsInMO.
                Assert.True(PodcastItemsStates.Instance.getOrCreateItemState("pc1", "pc1e2", "", "", PodcastItemLocation.PodcastTab).IsInMO);
                // Two Science Minutes episodes were downloaded, so pc1's recorded count must be
                // the baseline plus 2.
                Assert.Equal(recorded + 2, PodcastRecordedEpisodes.Instance.Count("pc1"));
            }
            finally
            {
                // Removes the favourites and the subscriptions again, so that later tests in the
                // collection do not see them.
                BroadcastAPI.setFavoriteStatus(TormeraServerBaseAPI.ResourceType.Podcast, new[] { market.itemID, science.itemID }, false, false);
                AllSubscribedPodcasts.Instance.unsubscribePodcasts(new List<string> { "pc1", "pc3" });
                queue.uninitializeComponent();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>Records the item's activity states; once it runs, waits for the gate and then asks it to stop.</summary>
        private class StopWhenRunning : ActivityNotifier.IStateChangeListener
        {
            /// <summary>
            /// The item whose activity changes this listener records and may stop.
            /// </summary>
            public PodcastItemState Item;
            /// <summary>
            /// Starts set, so an instance given no closed gate requests goToStop as soon as its
            /// item runs.
            /// </summary>
            public ManualResetEvent Gate = new ManualResetEvent(true);
            public List<ActivityStateType> Seen = new List<ActivityStateType>();

            public void OnActivityStateChanged()
            {
                // Each state is appended in order; the test compares the list joined with spaces.
                Seen.Add(Item.ActivityState);
                // WaitOne blocks the thread that sent the notification until the test sets the
                // gate, for at most 5 s. goToStop is requested only while the item runs and only
                // if the gate opened in time.
                if (Item.isRunning() && Gate.WaitOne(5000))
                    Item.RequestAction(ManagedItemState.Action.goToStop);
            }

            public void OnProcessingStateChanged()
            {
            }
        }

        /// <summary>
        /// Stop on a running episode (the podcast view's goToStop) stops its download: the item ends Hold and Idle. An
        /// episode cancelled while queued behind it (Remove, as the subscribed podcasts' Cancel) never starts. Neither
        /// leaves a file.
        /// </summary>
        /// <summary>
        /// An episode shown in the podcast tab and on a radio station's page has one state; the tab's cleanup
        /// keeps it while the station's page still shows it.
        /// </summary>
        [Fact]
        public void EpisodeStateShownInTwoViewsOutlivesOneViewsCleanup()
        {
            // A new GUID as the episode ID means the singleton holds no earlier state for it.
            string episode = Guid.NewGuid().ToString();
            PodcastItemState state = PodcastItemsStates.Instance.getOrCreateItemState("pc1", episode, "Science Minutes", "Atoms", PodcastItemLocation.PodcastTab);
            // Asking for the same episode from the radio station location returns the same object,
            // so the two views share one state.
            Assert.Same(state, PodcastItemsStates.Instance.getOrCreateItemState("pc1", episode, "Science Minutes", "Atoms", PodcastItemLocation.RadioSingleStation));

            // Cleaning the podcast tab's idle states must keep this one, because the station
            // location still refers to it.
            PodcastItemsStates.Instance.cleanupIdleItemStates(PodcastItemLocation.PodcastTab);

            Assert.Same(state, PodcastItemsStates.Instance.getOrCreateItemState("pc1", episode, "Science Minutes", "Atoms", PodcastItemLocation.RadioSingleStation));
        }

        [Fact]
        public void AStoppedDownloadEndsHeldAndACancelledQueuedOneNeverStarts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "podcast-test-" + Guid.NewGuid().ToString("N"));
            // Downloads go to a music subfolder, which is checked for leftover files at the end.
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json")) { MusicFolders = new List<string> { Path.Combine(dir, "music") } };
            IPostProcessing queue = new PostProcessingComponent(mo);
            BelsaTra.Utils.UIDispatcher.Initialize();
            // This gate starts closed, so the running item's listener waits inside its Running
            // notification until pc2e2 has been cancelled.
            var running = new StopWhenRunning { Item = new PodcastItemState("pc2", "pc2e1", "Brot backen"), Gate = new ManualResetEvent(false) };
            var queued = new StopWhenRunning { Item = new PodcastItemState("pc2", "pc2e2", "Suppe fuer den Winter") };
            running.Item.AddActivityChangeListener(running);
            queued.Item.AddActivityChangeListener(queued);
            try
            {
                queue.AddPodcastItem(running.Item, running.Item);
                queue.AddPodcastItem(queued.Item, queued.Item);
                // Remove is requested while pc2e2 still waits behind pc2e1, so it must end
                // Cancelled without ever reaching Running.
                queued.Item.RequestAction(ManagedItemState.Action.Remove);
                // Opening the gate lets the running item's listener request goToStop.
                running.Gate.Set();
                Stopwatch watch = Stopwatch.StartNew();
                // Waits until pc2e1 stops processing and no podcast download job remains, for at
                // most 15 s.
                while ((running.Item.IsProcessing || queue.getNumberOfJobs<PodcastDownload_PPQJob>() > 0) && watch.ElapsedMilliseconds < 15000)
                    Thread.Sleep(50);
                // A further 500 ms pause comes before the recorded states are read.
                Thread.Sleep(500);

                // pc2e1 must pass through exactly Running and then Hold, and its processing state
                // must return to Idle.
                Assert.Equal("Running Hold", string.Join(" ", running.Seen));
                Assert.Equal(ProcessingStateType.Idle, running.Item.ProcessingState);
                Assert.Equal("Cancelled", string.Join(" ", queued.Seen));
                Assert.Equal(ProcessingStateType.Idle, queued.Item.ProcessingState);
                // Neither item adds a track to the collection or leaves a file in the music
                // folder.
                Assert.Empty(mo.getTracks());
                Assert.Empty(Directory.GetFiles(Path.Combine(dir, "music")));
            }
            finally
            {
                ((ITormeraComponent)queue).uninitializeComponent();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RecordedEpisodesCountSurvivesAReload()
        {
            // A new file per run, read and written by new instances instead of the shared
            // Instance.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                var changes = new List<int>();
                var recorded = new PodcastRecordedEpisodes();
                // The callback receives the podcast's new count; recording pc2e2 a second time
                // adds no entry, so it sees only 1 and 2.
                recorded.Load(path, (podcast, count) => changes.Add(count));
                recorded.onEpisodeRecorded("pc2", "pc2e1");
                recorded.onEpisodeRecorded("pc2", "pc2e2");
                recorded.onEpisodeRecorded("pc2", "pc2e2");
                recorded.Save();

                var reloaded = new PodcastRecordedEpisodes();
                // Loaded with no callback; the reload must give back the count of 2 and the pc2e1
                // entry.
                reloaded.Load(path, null);
                Assert.Equal(new[] { 1, 2 }, changes);
                Assert.Equal(2, reloaded.Count("pc2"));
                Assert.True(reloaded.IsRecorded("pc2", "pc2e1"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// TVProgramsBusinessLogic's "Apply" refreshes with the new minimal duration; a ticked entry of the filter
        /// column is sent as its item id (TVProgramsLeftViewItem.ValueForServer).
        /// </summary>
        [Fact]
        public void MinimalDurationAndATickedChannelNarrowTheProgramList()
        {
            // Query "e" with no minimum duration is the baseline; the same filter object is then
            // changed and sent again.
            var filter = new TVProgramsAPI_ParametersData { useLeftFilterData = true, minDuration = 0, query = "e" };
            var all = (jData.broadcast.tv.BrowseListView)TVProgramsAPI.search("e", filter).Request();
            // Raising minDuration to 30 and refreshing must drop Kitchen Duel.
            filter.minDuration = 30;
            var longer = (jData.broadcast.tv.BrowseListView)TVProgramsAPI.refresh(filter).Request();
            filter.basePath = longer.basePath;
            // The Nature TV entry of the left column is ticked by adding its item ID as a string,
            // with the basePath of the previous reply.
            filter.leftSelection.Add(longer.leftSideItems.OfType<jData.broadcast.tv.Channel>().Single(c => c.text.StartsWith("Nature TV")).itemID.ToString());
            // Navigating with an empty URL applies the ticked channel, leaving only Wild Coasts.
            var ticked = (jData.broadcast.tv.BrowseListView)TVProgramsAPI.navigate(string.Empty, filter).Request();

            Func<jData.broadcast.tv.BrowseListView, IEnumerable<string>> names = view => view.data.OfType<jData.broadcast.tv.ProgramListItem>().Select(p => p.program.programName);
            Assert.Equal(new[] { "Evening News", "Wild Coasts", "Kitchen Duel" }, names(all));
            Assert.Equal(new[] { "Evening News", "Wild Coasts" }, names(longer));
            Assert.Equal(new[] { "Wild Coasts" }, names(ticked));
        }

        [Fact]
        public void MusicTelevisionChannelListLoads()
        {
            // The reply is a loosely typed dictionary; "channels" arrives as an ArrayList of
            // dictionaries, each with a "name".
            var reply = (Dictionary<string, object>)MusicTelevisionAPI.getChannels("uk").Request();

            Assert.Equal("uk", reply["country"]);
            Assert.Equal(new[] { "Rock TV UK", "Pop TV UK", "Jazz TV UK" },
                ((System.Collections.ArrayList)reply["channels"]).Cast<Dictionary<string, object>>().Select(c => c["name"]));
        }
    }
}
