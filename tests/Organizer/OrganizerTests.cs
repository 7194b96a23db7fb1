using System;
using System.Collections.Generic;
using System.IO;
using ManagedInterfaces;
using MOPComponent;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    /// <summary>
    /// The organizer as the other tabs use it (MoTabHolder.MusicOrganizerManaged), over files the test makes.
    /// </summary>
    public class OrganizerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "organizer-test-" + Guid.NewGuid().ToString("N"));

        private class WishedTrack : IArtistTrackInMO
        {
            public string Artist, Title;
            public bool InMO;
            public string getArtist() { return Artist; }
            public string getTitle() { return Title; }
            public void setIsAlreadyInMO() { InMO = true; }
        }

        public OrganizerTests()
        {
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
            byte[] frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90;
            using (FileStream fs = File.Create(path))
                for (int i = 0; i < 40; i++) fs.Write(frame, 0, frame.Length);
            using (TagLib.File file = TagLib.File.Create(path))
            {
                file.Tag.Performers = new[] { artist };
                file.Tag.Title = title;
                file.Save();
            }
            return path;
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

            Assert.Equal(new List<string> { "Artist One", "Artist Two" }, organizer.getMusicArtists());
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

            Assert.Equal(0, organizer.startWishlistTormeraSession("Summer"));
            Assert.True(mo.addToPlaylist("Summer", new[] { Path.Combine(dir, "music", "a.mp3") }, -1));
            Assert.Equal(1, organizer.startWishlistTormeraSession("summer"));
            organizer.switchToWishlistSession("Summer", true);

            // A file dropped from outside is copied into the music folder and lands in the last-added playlist,
            // which is shown for a session that does not exist.
            Directory.CreateDirectory(Path.Combine(dir, "downloads"));
            makeTrack(Path.Combine(dir, "downloads"), "c.mp3", "Band", "Song");
            organizer.DropToMOTab(ETabButtonsSelection.MOBrowse, new[] { Path.Combine(dir, "downloads", "c.mp3") });
            Assert.False(organizer.hasWishlistSession("Winter"));
            organizer.switchToWishlistSession("Winter", true);
            organizer.switchToWishlistSession("Winter", false);

            Assert.Equal(new List<string> { "Summer", MusicCollection.Last1000PlaylistName }, shown);
            Assert.Equal(new[] { Path.Combine(dir, "music", "c.mp3") }, new MusicCollection(Path.Combine(dir, "store.json")).getPlaylist(MusicCollection.Last1000PlaylistName).Files);
            Assert.True(organizer.isArtistInMusicCollection("band"));
        }
    }
}
