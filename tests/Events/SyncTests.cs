using System;
using System.IO;
using System.Linq;
using BelsaTra.Utils;
using IxroVex.TormeraSessions;
using IxroVex.TormeraSync;
using IxroVex.TormeraSync.Engine;
using MOPComponent;
using VelraTix.Tests.Api;
using VelraTix.Tests.Wishlist;
using Xunit;

namespace VelraTix.Tests.Events
{
    /// <summary>
    /// Cloud sync against the server stand-in, through the process's one TormeraSync as the login hands it
    /// the account. A fresh profile is the same account signed in without the local sync data.
    /// </summary>
    [Collection("server stand-in")]
    public class SyncTests : IDisposable
    {
        readonly StandInFixture standIn;
        readonly string dir = Path.Combine(Path.GetTempPath(), "synctest-" + Guid.NewGuid().ToString("N"));
        readonly TormeraLoginAccount account;

        public SyncTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            UIDispatcher.Initialize();
            standIn.NewEventsSession();
            account = new TormeraLoginAccount("anon-uuid", "hash", true, null);
            // Nothing kept from earlier runs.
            TormeraSync.Instance().onAccountChanged(null, false);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The mini player's playlists in its collection, kept in step as MiniPlayerBusinessLogic does (its data
        /// model holds WPF types Mono cannot load): each change ends in Reconcile, and so does each refresh the
        /// synchronizers ask for.
        /// </summary>
        static MiniPlayerPlaylistsSync MiniPlayer(MusicCollection mo)
        {
            MiniPlayerPlaylistsSync player = null;
            player = new MiniPlayerPlaylistsSync(mo, new PlaylistsSynchronizer(), new LastPlaylistSynchronizer(), () => player.Reconcile());
            player.Reconcile();
            return player;
        }

        [Fact]
        public void PlaylistsMadeInTheMiniPlayerComeDownIntoAFreshProfile()
        {
            string song = Path.Combine(dir, "song.mp3");
            File.WriteAllBytes(song, new byte[100]);
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "a.json"));
            MiniPlayerPlaylistsSync player = MiniPlayer(mo);
            // As TormeraLogin.firstLogin does once the session runs.
            TormeraSync.Instance().onAccountChanged(account, true);
            // The mini player's new playlist, then a file dropped on it.
            mo.createPlaylist("New Playlist");
            player.Reconcile();
            mo.addFile(song);
            mo.addToPlaylist("New Playlist", new[] { song }, 0);
            player.Reconcile();
            TormeraCloudComunicator stored = new TormeraCloudComunicator(account, eCollection.playlistentries);
            WishlistComponentTests.Pump(() => stored.GetWBOList(0).Count == 1);

            TormeraSync.Instance().onAccountChanged(account, false);
            MusicCollection fresh = new MusicCollection(Path.Combine(dir, "b.json"));
            MiniPlayer(fresh);
            WishlistComponentTests.Pump(() => fresh.getPlaylists().Count == 2 && fresh.getPlaylists().All(p => p.Files.SequenceEqual(new[] { song })));
            Assert.Equal(new[] { MusicCollection.Last1000PlaylistName, "New Playlist" }, fresh.getPlaylists().Select(p => p.Name).OrderBy(n => n));

            // Another device's playlist reaches this one through the change event the server sends.
            PlaylistsCollection device = new PlaylistsCollection(null, Path.Combine(dir, "device"), "device", null, null);
            device.OnLoginStateChange(account, false);
            device.Add(new PlaylistDescription { Name = "Road" });
            WishlistComponentTests.Pump(() => fresh.getPlaylist("Road") != null);
        }

        class Changes : IxroVex.TormeraSync.GenericSync.ISyncCollectionListener
        {
            public int Count;
            public void ItemListModified(ISyncCollection modifiedSyncCollection) { Count++; }
        }

        /// <summary>
        /// The last playlist on two devices of one account: an entry comes down once (a record already held changes
        /// nothing when it comes again), and its removal on the first device reaches the second.
        /// </summary>
        [Fact]
        public void LastPlaylistEntryComesDownOnceAndItsRemovalFollows()
        {
            LastPlaylistEntryCollection device = new LastPlaylistEntryCollection(null, Path.Combine(dir, "device"), "device", null, null);
            LastPlaylistEntryCollection other = new LastPlaylistEntryCollection(null, Path.Combine(dir, "other"), "other", null, null);
            device.OnLoginStateChange(account, false);
            other.OnLoginStateChange(account, false);
            LastPlaylistEntry entry = new LastPlaylistEntry { CreationTime = new DateTime(2026, 12, 14, 10, 0, 0), Path = Path.Combine(dir, "song.mp3") };
            device.Add(entry);
            Func<bool> held = () => { other.Synchronize(); return other.ItemsFromList(string.Empty).Any(e => e.Path == entry.Path); };
            WishlistComponentTests.Pump(held);

            Changes changes = new Changes();
            other.AddListener(changes);
            other.Synchronize();
            Assert.Equal(0, changes.Count);

            device.Remove(entry);
            WishlistComponentTests.Pump(() => !held());
        }

        [Fact]
        public void PinnedCategoryComesDownIntoAFreshProfile()
        {
            TormeraSync.Instance().onAccountChanged(account, true);
            // Breadcrumbs built from labels hold WPF images Mono cannot load: these are the ones a pinned category holds as sync data.
            PinnedCategory pinned = fastJSON.JSON.Instance.ToObject<PinnedCategory>("{\"content\":[{\"DisplayText\":\"Rock\",\"context\":\"genre/rock/\"},{\"DisplayText\":\"Classic\",\"context\":\"genre/rock/classic/\"}]}");
            TormeraSync.Instance().PinnedRadio.Add(pinned);
            TormeraCloudComunicator stored = new TormeraCloudComunicator(account, eCollection.pinnedradio);
            WishlistComponentTests.Pump(() => stored.GetWBOList(0).Count == 1);

            TormeraSync.Instance().onAccountChanged(account, false);
            WishlistComponentTests.Pump(() => TormeraSync.Instance().PinnedRadio.ItemsFromList(string.Empty).Any());
            PinnedCategory received = TormeraSync.Instance().PinnedRadio.ItemsFromList(string.Empty).Single();
            Assert.Equal(new[] { "Rock", "Classic" }, received.content.Select(b => b.DisplayText));
            Assert.Equal(GenUtils.CalculateMD5Hash("genre/rock/classic/"), stored.GetWBOList(0).Single().id);
        }
    }
}
