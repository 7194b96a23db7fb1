/*
 * Drives MusicOrganizerManaged over MP3 files the tests generate in a temporary folder. It covers
 * scanning and matching wished tracks, wishlist sessions and playlists, files dropped from
 * outside, export to a folder device, covers, catalogue autotagging through the shared fixture's
 * server, and movie tags. makeTrack writes silent frames and tags them with TagLib. scanned builds
 * several tracks and returns an organizer over a fresh collection that has scanned them. The
 * dialogs are replaced by static CytaRoCallbacks delegates that each test sets, so a delegate
 * stays in place until another test sets it. Each test's directory is deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AutoTagging;
using IxroVex;
using ManagedInterfaces;
using MOP;
using MOPComponent;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    /// <summary>
    /// The organizer as the other tabs and its own views use it (MoTabHolder.MusicOrganizerManaged), over files
    /// the test makes. The tab and mini player logic above it hold WPF items, which Mono cannot load.
    /// </summary>
    [Collection("server stand-in")]
    public class OrganizerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "organizer-test-" + Guid.NewGuid().ToString("N"));
        private readonly StandInFixture standIn;

        /// <summary>
        /// markTracksAvailableInMO calls setIsAlreadyInMO on the entries it finds in the
        /// collection; InMO records that call.
        /// </summary>
        private class WishedTrack : IArtistTrackInMO
        {
            public string Artist, Title;
            public bool InMO;
            public string getArtist() { return Artist; }
            public string getTitle() { return Title; }
            public void setIsAlreadyInMO() { InMO = true; }
        }

        public OrganizerTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            Directory.CreateDirectory(Path.Combine(dir, "music"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A short MP3 (MPEG-1 layer III frames of silence) with artist and title tags.
        /// </summary>
        private string makeTrack(string folder, string name, string artist, string title)
        {
            string path = Path.Combine(folder, name);
            // 417 bytes is the frame length MusicCollectionTests computes for 128 kbps, and 0x90
            // is bitrate index 9 shifted into the upper four bits as it is there.
            byte[] frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90;
            using (FileStream fs = File.Create(path))
                for (int i = 0; i < 40; i++) fs.Write(frame, 0, frame.Length);
            using (TagLib.File file = TagLib.File.Create(path))
            {
                // A null artist leaves no performer in the tag, which the autotagging test needs
                // for its untagged file.
                file.Tag.Performers = artist == null ? new string[0] : new[] { artist };
                file.Tag.Title = title;
                file.Save();
            }
            return path;
        }

        /// <summary>
        /// Each entry is file name, artist and title; every file lands in the music folder, and the
        /// collection is stored at store.json.
        /// </summary>
        private MusicOrganizerManaged scanned(params string[][] tracks)
        {
            string music = Path.Combine(dir, "music");
            foreach (string[] track in tracks)
                makeTrack(music, track[0], track[1], track[2]);
            MusicOrganizerManaged organizer = new MusicOrganizerManaged(new MusicCollection(Path.Combine(dir, "store.json")));
            organizer.scanMusicCollection(music);
            return organizer;
        }

        [Fact]
        public void ScannedFolderListsBothTaggedFilesInTheOrganizer()
        {
            // A sub folder is scanned too; a file that is no music is left out.
            string music = Path.Combine(dir, "music");
            Directory.CreateDirectory(Path.Combine(music, "sub"));
            makeTrack(music, "a.mp3", "Artist One", "First Song");
            makeTrack(Path.Combine(music, "sub"), "b.mp3", "Artist Two", "Second Song");
            File.WriteAllText(Path.Combine(music, "notes.txt"), "not music");
            MusicOrganizerManaged organizer = new MusicOrganizerManaged(new MusicCollection(Path.Combine(dir, "store.json")));

            Assert.True(organizer.scanMusicCollection(music));

            // The text file adds no artist, and the sub folder's track is included.
            Assert.Equal(new List<string> { "Artist One", "Artist Two" }, organizer.getMusicArtists());
            // The lowercase artist still matches; the other entry has a title from the collection
            // but under the wrong artist, so it does not match.
            WishedTrack have = new WishedTrack { Artist = "artist two", Title = "Second Song" };
            WishedTrack other = new WishedTrack { Artist = "Artist One", Title = "Second Song" };
            organizer.markTracksAvailableInMO(new[] { have, other });
            Assert.True(have.InMO);
            Assert.False(other.InMO);
        }

        [Fact]
        public void WishlistSessionPlaylistIsCreatedFilledAndShown()
        {
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json"));
            mo.MusicFolders = new List<string> { Path.Combine(dir, "music") };
            MusicOrganizerManaged organizer = new MusicOrganizerManaged(mo);
            List<string> shown = new List<string>();
            organizer.ShowPlaylist = shown.Add;

            // The result is 0 before the playlist exists and 1 after one path is added, also when
            // the name is given in lowercase.
            Assert.Equal(0, organizer.startWishlistTormeraSession("Summer"));
            Assert.True(mo.addToPlaylist("Summer", new[] { Path.Combine(dir, "music", "a.mp3") }, -1));
            Assert.Equal(1, organizer.startWishlistTormeraSession("summer"));
            organizer.switchToWishlistSession("Summer", true);

            // A music file dropped from outside is copied into the music folder (a text file is not); its path there
            // is what a playlist it is dropped on gets, and it lands in the last-added playlist, which is shown for a
            // session that does not exist.
            Directory.CreateDirectory(Path.Combine(dir, "downloads"));
            makeTrack(Path.Combine(dir, "downloads"), "c.mp3", "Band", "Song");
            File.WriteAllText(Path.Combine(dir, "downloads", "readme.txt"), "not music");
            // Only the music file is copied, and the returned path is its new place in the music
            // folder.
            Assert.Equal(new[] { Path.Combine(dir, "music", "c.mp3") }, organizer.addFiles(new[] { Path.Combine(dir, "downloads", "c.mp3"), Path.Combine(dir, "downloads", "readme.txt") }));
            Assert.False(File.Exists(Path.Combine(dir, "music", "readme.txt")));
            Assert.False(organizer.hasWishlistSession("Winter"));
            organizer.switchToWishlistSession("Winter", true);
            // Between the two calls for the missing Winter session, only one entry is added to
            // shown.
            organizer.switchToWishlistSession("Winter", false);

            Assert.Equal(new List<string> { "Summer", MusicCollection.Last1000PlaylistName }, shown);
            // A second collection reads the same store.json, so the playlist must have been saved
            // to disk.
            Assert.Equal(new[] { Path.Combine(dir, "music", "c.mp3") }, new MusicCollection(Path.Combine(dir, "store.json")).getPlaylist(MusicCollection.Last1000PlaylistName).Files);
            Assert.True(organizer.isArtistInMusicCollection("band"));
        }

        [Fact]
        public void AddedTracksGoToTheChosenPlaylistAndItIsShown()
        {
            MusicOrganizerManaged organizer = scanned(new[] { "a.mp3", "Band", "One" }, new[] { "b.mp3", "Band", "Two" });
            List<string> shown = new List<string>();
            organizer.ShowPlaylist = shown.Add;
            string a = Path.Combine(dir, "music", "a.mp3"), b = Path.Combine(dir, "music", "b.mp3");
            // The playlist must exist before appending to it by name.
            organizer.Collection.createPlaylist("Road");

            organizer.appendToPlaylist("Road", new[] { a });
            organizer.appendToPlaylist("Road", new[] { b });
            // A null name goes to the last-added playlist; Road still holds just a and b.
            organizer.appendToPlaylist(null, new[] { b });

            Assert.Equal(new[] { a, b }, new MusicCollection(Path.Combine(dir, "store.json")).getPlaylist("Road").Files);
            // Each append shows its target playlist, so Road appears twice.
            Assert.Equal(new List<string> { "Road", "Road", MusicCollection.Last1000PlaylistName }, shown);
        }

        [Fact]
        public void TracksExportToAFolderDeviceAndTheDetailsTellEachFile()
        {
            MusicOrganizerManaged organizer = scanned(new[] { "a.mp3", "Band", "One" });
            // gone.mp3 is never created, so one of the two exports fails.
            string device = Path.Combine(dir, "stick"), a = Path.Combine(dir, "music", "a.mp3"), gone = Path.Combine(dir, "music", "gone.mp3");
            Directory.CreateDirectory(device);
            organizer.setActiveDevice(device);

            organizer.Drop_SecondDeviceActivated(new[] { a, gone }, true);
            // Waits up to 10 s for the cancel button to become a close button, then reads the
            // final status.
            Assert.True(SpinWait.SpinUntil(() => organizer.Copy.Progress.IsCancelButtonClose, 10000));

            Assert.Equal("1 of 2 files copied", organizer.Copy.Progress.StatusText);
            Assert.Equal("Band", Assert.Single(organizer.getSecondDeviceTracks()).Artist);
            organizer.Copy.showDetails();
            // showDetails replaces the status text with one outcome line per file, in the order
            // given.
            Assert.Equal("ExportSucceeded: " + a + Environment.NewLine + "ExportFailed: " + gone, organizer.Copy.Progress.StatusText);
            DeviceConfigDataModel devices = new DeviceConfigDataModel();
            organizer.fillDevices(devices);
            Assert.Equal(device, devices.CurrentDevice.Name);
        }

        [Fact]
        public void CoverIsSetAndReadBackFromTheFile()
        {
            MusicOrganizerManaged organizer = scanned(new[] { "a.mp3", "Band", "One" });
            string a = Path.Combine(dir, "music", "a.mp3"), image = Path.Combine(dir, "music", "front.png");
            // The image's exact bytes are compared after the round trip through the track's tags.
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3, 4 };
            File.WriteAllBytes(image, png);
            CoversViewModel covers = new CoversViewModel();
            organizer.getCovers(a, covers);
            // A freshly generated track carries no cover.
            Assert.Null(covers.OriginalCover);

            // The only available cover is the image found next to the track.
            Assert.True(organizer.Collection.setCover(a, Assert.Single(covers.AvailableCovers).Cover));

            organizer.getCovers(a, covers);
            Assert.Equal(png, File.ReadAllBytes(covers.OriginalCover.Cover));
            // The embedded cover is listed first, then the file in the folder.
            Assert.Equal(new[] { "In the file", "front.png" }, covers.AvailableCovers.Select(c => c.Description));
        }

        [Fact]
        public void AutotaggingFillsMissingTagsFromTheCatalogueAskingThroughTheDialogs()
        {
            // One file is searched by its tags (it lacks the album), one without tags by its file name.
            standIn.NewAnonymousSession();
            MusicOrganizerManaged organizer = scanned(new[] { "a.mp3", "mira vale", "Neon Rain" }, new[] { "Cold Engine.mp3", null, null });
            string a = Path.Combine(dir, "music", "a.mp3"), b = Path.Combine(dir, "music", "Cold Engine.mp3");
            List<string> asked = new List<string>();
            // The tagged file is searched by its tags and every other file by its file name.
            CytaRoCallbacks.Action_SelectTagSearchMethod = dm => dm.FileName == a ? TagsSearchMethodType.ByTags : TagsSearchMethodType.ByFileName;
            // Runs the worker and blocks until it signals its end, for up to 10 s, then reports
            // the dialog as finished.
            CytaRoCallbacks.Action_LaunchAutotaggerProgressDialog = (dm, autotagger) =>
            {
                ManualResetEvent ended = new ManualResetEvent(false);
                autotagger.startAutotaggerWorkerThread(() => ended.Set());
                Assert.True(ended.WaitOne(10000));
                return ProgressDialogResultType.Finished;
            };
            CytaRoCallbacks.Action_ShowNewTagsFromInternetDialog = dm => { asked.Add(dm.Artist + " - " + dm.Title); return UseSingleFileResultType.Use; };
            CytaRoCallbacks.Action_SelectApplyTagsMethod = dm => { asked.Add("apply to " + dm.Artist); return ApplyTagsMethodType.FillEmpty; };

            Assert.Equal(2, organizer.autotag(new[] { a, b }));

            // Only the file that already had tags is asked how to apply them; FillEmpty keeps its
            // lowercase artist.
            Assert.Equal(new[] { "Mira Vale - Neon Rain", "apply to mira vale", "The Low Lanterns - Cold Engine" }, asked);
            using (TagLib.File file = TagLib.File.Create(a))
                Assert.Equal("mira vale|Neon Rain|Velvet Summer|2015", string.Join("|", file.Tag.FirstPerformer, file.Tag.Title, file.Tag.Album, file.Tag.Year));
            // The file with no tags gets its album from the catalogue by its file name, as seen
            // through the collection.
            Assert.Equal("Paper Lights", organizer.Collection.getTracks().Single(t => t.FilePath == b).Album);
        }

        [Fact]
        public void MovieTagsTypedIntoTheDialogAreWrittenIntoTheFile()
        {
            MusicOrganizerManaged organizer = scanned(new[] { "a.mp3", "Band", "One" });
            string a = Path.Combine(dir, "music", "a.mp3");
            // A null answer means the dialog was dismissed, so autotagMovie returns false.
            CytaRoCallbacks.Action_AutotagMovie = p => null;
            Assert.False(organizer.autotagMovie(a, "One"));

            CytaRoCallbacks.Action_AutotagMovie = p =>
            {
                p.searchInput.IsTVSeries = true;
                p.searchInput.Title = "Wild Coasts";
                p.searchInput.SeasonNr = "2";
                p.searchInput.EpisodeNr = "5";
                return new TagsViewModel();
            };
            Assert.True(organizer.autotagMovie(a, "One"));

            using (TagLib.File file = TagLib.File.Create(a))
                Assert.Equal("Wild Coasts 2 5", file.Tag.Title + " " + file.Tag.Disc + " " + file.Tag.Track);
        }
    }
}
